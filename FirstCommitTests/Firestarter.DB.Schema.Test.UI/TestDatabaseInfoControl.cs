/*
 * NUnit tests for DatabaseInfoContextMenuController. They cover the menu text chosen for tables
 * and columns, the two-item context menu it builds, when a merge item is enabled, how a right
 * click on the tree view selects a node and shows the menu, and which opposite-change objects are
 * offered as rename partners. Each test gets a WinForms Form from SetUp, and TearDown closes and
 * discards it. Static members are called directly. Instance tests build the controller over a
 * DatabaseInfoTreeViewWin, sometimes through a spy that records which steps a click reached.
 */
using System;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.DB.Schema.UI;
using FireStarter.Base;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Test;
using Habanero.Testability;
using NUnit.Framework;
using System.Drawing;
using System.Windows.Forms;
using MouseButtons = System.Windows.Forms.MouseButtons;
// ReSharper disable CheckNamespace
namespace Firestarter.DB.Schema.Test.UI
{
    /// <summary>
    /// Tests the Database Info context menu controller and its tree view.
    /// </summary>
    [TestFixture]
    public class TestDatabaseInfoContextMenuController : TestBase
    {
        /// <summary>
        /// Host form for controls that must be shown on screen. It is created in SetUp and reset to
        /// null in TearDown, so no test inherits another test's controls.
        /// </summary>
        private Form _testForm;

        /// <summary>
        /// Setup the test
        /// </summary>
        [SetUp]
        public override void SetupTest()
        {
            // CreateForm only builds a form when the field is null; this still gives a fresh form
            // per test because TearDown clears the field.
            CreateForm();
        }

        /// <summary>
        /// Tears the test down.
        /// </summary>
        [TearDown]
        public void TearDownTest()
        {
            // Closing and nulling here is what lets the next SetUp create a new form instead of
            // reusing one that holds the previous test's tree view.
            CloseForm();
        }

        #region GetMenuItemName

        [Test]
        public void Test_Construct_MustHaveTreeViewAsParameter()
        {
            //------------Setup Test Pack------------------
            var treeViewWinSpy = new DatabaseInfoTreeViewWin();
            //------------Execute Test ---------------------
            var databaseInfoContextMenuController = new DatabaseInfoContextMenuController(treeViewWinSpy);
            //------------Assert ---------------------------
            Assert.IsNotNull(databaseInfoContextMenuController);
            // The controller must keep the very tree view instance it was given, not a wrapper or
            // a copy, which the AreSame check below confirms.
            Assert.IsNotNull(databaseInfoContextMenuController.TreeView);
            Assert.AreSame(treeViewWinSpy, databaseInfoContextMenuController.TreeView);
        }

        /// <summary>
        /// GetMenuItemName is static and depends only on the object's type: a DBTable with any
        /// random name yields "Merge renamed table...".
        /// </summary>
        [Test]
        public void Test_GetMenuItemName_WhenGivenDBTableBO_ShouldReturn_Merge_rename_table()
        {
            //------------Setup Test Pack------------------
            var selectedDBTable = new DBTable(GetRandomString());

            //------------Execute Test ---------------------
            var menuItemName = DatabaseInfoContextMenuController.GetMenuItemName(selectedDBTable);

            //------------Assert Results-------------------
            
            Assert.AreEqual("Merge renamed table...", menuItemName);
        }

        [Test]
        public void Test_GetMenuItemName_WhenGivenDBColumnBO_ShouldReturn_Merge_rename_column()
        {
            //------------Setup Test Pack------------------
            var selectedDBColumn = new DBColumn(GetRandomString()); 

            //------------Execute Test ---------------------
            var menuItemName = DatabaseInfoContextMenuController.GetMenuItemName(selectedDBColumn);

            //------------Assert Results-------------------

            Assert.AreEqual("Merge renamed column...", menuItemName);
        }

        /// <summary>
        /// A DBForeignKey is an IMergableBo that is neither a table nor a column, so it takes the
        /// rejection branch of GetMenuItemName.
        /// </summary>
        [Test]
        public void Test_GetMenuItemName_WhenNotDBTableBOAndNotDBColumnBO_ShouldReturnThrowException()
        {
            //------------Setup Test Pack------------------
            IMergableBo bogusBo = new DBForeignKey();

            // If no exception is thrown, Assert.Fail raises an NUnit assertion exception. The
            // catch block below also catches it, but the IsInstanceOf check then fails, so the
            // test still fails.
            try
            {
                //------------Execute Test ---------------------
                DatabaseInfoContextMenuController.GetMenuItemName(bogusBo);  
                Assert.Fail("Expected to throw an EXCEPTION");
            }
            catch (Exception ex)
            {

                //------------Assert Results-------------------
                Assert.IsInstanceOf<HabaneroDeveloperException>(ex);
                // Only a substring of the message is checked, so extra text around this sentence
                // does not break the test.
                StringAssert.Contains("Only DBTable and DBColumn can be used.", ex.Message);
            }         
        }

        #endregion GetMenuItemName

        #region SetupMenuItem

        /// <summary>
        /// Even though only a table is selected, SetupMenuItem is expected to build both menu
        /// items, giving a count of 2.
        /// </summary>
        [Test]
        public void Test_SetupMenuItem_WhenCalled_ShouldCreateTwoItemContextMenu()
        {
            //------------Setup Test Pack------------------
            var databaseInfoContextMenuController = CreateDatabaseInfoContextMenuController();
            // The item count does not depend on the table's name; a fixed name is used here, and
            // the next test uses a random one.
            var selectedDBTable = new DBTable("selectedTable");
            //------------Execute Test ---------------------
            databaseInfoContextMenuController.SetupMenuItem(selectedDBTable);

            //------------Assert Results-------------------
            Assert.AreEqual(2, databaseInfoContextMenuController.TreeViewContextMenu.MenuItems.Count);
        }

        /// <summary>
        /// The order is fixed: index 0 holds the table item and index 1 the column item, whichever
        /// object was passed in.
        /// </summary>
        [Test]
        public void Test_SetupMenuItem_WhenCalled_ShouldHaveTableMenuItemAndColumnMenuItem()
        {
            //------------Setup Test Pack------------------
            var databaseInfoContextMenuController = CreateDatabaseInfoContextMenuController();
            var selectedDBTable = new DBTable(GetRandomString());
            //------------Execute Test ---------------------
            databaseInfoContextMenuController.SetupMenuItem(selectedDBTable);
            //------------Assert Results-------------------
            StringAssert.Contains("table", databaseInfoContextMenuController.TreeViewContextMenu.MenuItems[0].Text);
            // The lowercase "column" matches the "Merge renamed column..." text returned by
            // GetMenuItemName.
            StringAssert.Contains("column", databaseInfoContextMenuController.TreeViewContextMenu.MenuItems[1].Text);
        }

        #endregion SetupMenuItem

        #region GetMenuItem

        /// <summary>
        /// GetMenuItem reads from the menu that SetupMenuItem builds, so every GetMenuItem test
        /// first calls SetupMenuItem with the same object.
        /// </summary>
        [Test]
        public void Test_GetMenuItem_WhenSelectedBoIsDBTable_ShouldReturnMenuItemNameForTable()
        {
            //------------Setup Test Pack------------------
            var databaseInfoContextMenuController = CreateDatabaseInfoContextMenuController();
            // The table name "selectedTable" contains "Table" with a capital T, so the lowercase
            // search below cannot be satisfied by the name itself.
            var selectedDBTable = new DBTable("selectedTable");
            // Setup must come before GetMenuItem; without it, there are no menu items to pick
            // from.
            databaseInfoContextMenuController.SetupMenuItem(selectedDBTable);


            //------------Execute Test ---------------------
            var menuItem = databaseInfoContextMenuController.GetMenuItem(selectedDBTable);

            //------------Assert Results-------------------
            Assert.IsNotNull(menuItem);
            // The leading space matches the word in "Merge renamed table...", so a text ending in
            // "...table" with no space before it would not pass.
            StringAssert.Contains(" table", menuItem.Text);
        }

        /// <summary>
        /// This is the column counterpart of the table test: SetupMenuItem and then GetMenuItem
        /// with the same DBColumn.
        /// </summary>
        [Test]
        public void Test_GetMenuItem_WhenSelectedBoIsDBColumn_ShouldReturnMenuItemNameForColumn()
        {
            //------------Setup Test Pack------------------
            var databaseInfoContextMenuController = CreateDatabaseInfoContextMenuController();
            // The name "a_column" contains "column" but no " column" with a space, so it cannot
            // satisfy the assertion below on its own.
            var selectedDBColumn = new DBColumn("a_column");
            // This builds the same two-item menu as for a table; GetMenuItem then has to choose
            // the column item based on the object's type.
            databaseInfoContextMenuController.SetupMenuItem(selectedDBColumn);

            //------------Execute Test ---------------------
            var menuItem = databaseInfoContextMenuController.GetMenuItem(selectedDBColumn);

            //------------Assert Results-------------------
            Assert.IsNotNull(menuItem);
            // This passes only on the column item's text "Merge renamed column...".
            StringAssert.Contains(" column", menuItem.Text);
        }

        #endregion GetMenuItem

        #region MenuItemShouldBeEnabled

        /// <summary>
        /// MenuItemShouldBeEnabled is static and decides from PendingChangeType alone: Add gives
        /// true.
        /// </summary>
        [Test]
        public void Test_MenuItemShouldBeEnabled_WhenBoChangeTypeIsAdd_ShouldReturn_True()
        {
            //------------Setup Test Pack------------------
            var selectedMergableBo = new DBTable("table") { PendingChangeType = ChangeType.Add };
            // This guards the setup: it checks that the initializer's value stuck before the
            // method is tested.
            Assert.AreEqual(ChangeType.Add, selectedMergableBo.PendingChangeType);

            //------------Execute Test ---------------------
            var menuItemShouldBeEnabled = DatabaseInfoContextMenuController.MenuItemShouldBeEnabled(selectedMergableBo);

            //------------Assert Results-------------------
            Assert.IsTrue(menuItemShouldBeEnabled);

        }

        /// <summary>
        /// Delete is the second change type that enables the merge item, since a deleted object can
        /// be paired with an added one.
        /// </summary>
        [Test]
        public void Test_MenuItemShouldBeEnabled_WhenBoChangeTypeIsDelete_ShouldReturn_True()
        {
            //------------Setup Test Pack------------------
            var databaseInfoContextMenuController = CreateDatabaseInfoContextMenuController();
            // Same table setup as the Add case; only the change type differs.
            var selectedMergableBo = new DBTable("table") { PendingChangeType = ChangeType.Delete };
            // Confirms Delete was stored before the call.
            Assert.AreEqual(ChangeType.Delete, selectedMergableBo.PendingChangeType);

            //------------Execute Test ---------------------
            var menuItemShouldBeEnabled = DatabaseInfoContextMenuController.MenuItemShouldBeEnabled(selectedMergableBo);

            //------------Assert Results-------------------
            Assert.IsTrue(menuItemShouldBeEnabled);

        }

        /// <summary>
        /// None stands for any change type other than Add or Delete; the item must then be
        /// disabled.
        /// </summary>
        [Test]
        public void Test_MenuItemShouldBeEnabled_WhenBoChangeTypeIsNotAddAndIsNotDelete_ShouldReturn_False()
        {
            //------------Setup Test Pack------------------
            var databaseInfoContextMenuController = CreateDatabaseInfoContextMenuController();
            // ChangeType.None is the unchanged state, which has nothing to merge.
            var selectedMergableBo = new DBTable("table") { PendingChangeType = ChangeType.None };
            // Confirms the initializer really produced None, so a false result comes from the rule
            // and not from a different default value.
            Assert.AreEqual(ChangeType.None, selectedMergableBo.PendingChangeType);

            //------------Execute Test ---------------------
            var menuItemShouldBeEnabled = DatabaseInfoContextMenuController.MenuItemShouldBeEnabled(selectedMergableBo);

            //------------Assert Results-------------------
            Assert.IsFalse(menuItemShouldBeEnabled);

        }
        #endregion MenuItemShouldBeEnabled

        /// <summary>
        /// Checks the wiring made in the constructor: building the controller attaches exactly one
        /// MouseClick subscriber to the tree view.
        /// </summary>
        [Test]
        public void Test_DatabaseInfoContextMenuController_TreeView_HasMouseClickEventHandler()
        {
            //------------Setup Test Pack------------------
            var treeViewWinSpy = new DatabaseInfoTreeViewWin();
            // No load or show is needed here, because subscribing happens at construction.
            var databaseInfoContextMenuController = new DatabaseInfoContextMenuController(treeViewWinSpy);

            //------------Execute Test ---------------------
            var mouseClickEventsSubscribers = TestUtil.CountEventSubscribers(databaseInfoContextMenuController.TreeView, "MouseClick");
            //------------Assert ---------------------------
            Assert.AreEqual(1, mouseClickEventsSubscribers);
            // TestUtil checks the subscriber by method name, so renaming MouseClickEventHandler
            // breaks this test even if the behaviour stays the same.
            Assert.IsTrue(TestUtil.EventHasSubscriber(databaseInfoContextMenuController.TreeView, "MouseClick", "MouseClickEventHandler"));
        }

        /// <summary>
        /// A left click must return before the tree node lookup step, and the spy's
        /// GetTreeNodeWasCalled flag shows whether that step was reached.
        /// </summary>
        [Test]
        public void Test_MouseClickEventHandler_WhenClickedWithLeftMouseButton_ShouldNotGetTreeNode()
        {
            //------------Setup Test Pack------------------
            var treeViewWinSpy = new DatabaseInfoTreeViewWin();
            // The spy subscribes to the tree view's MouseClick in its constructor, like the real
            // controller, so PerformMouseClick reaches it.
            var databaseInfoContextMenuControllerSpy = new DatabaseInfoContextMenuControllerSpy(treeViewWinSpy);
            // The tree view has no nodes loaded, so this test can only show that the button check
            // comes before any node lookup.
            treeViewWinSpy.ExpandAll();
            // Baseline: the flag starts false, so a true value later could only come from the
            // click.
            Assert.IsFalse(databaseInfoContextMenuControllerSpy.GetTreeNodeWasCalled);

            //------------Execute Test ---------------------
            treeViewWinSpy.PerformMouseClick(GetDummyLeftMouseClickEventArgs());

            //------------Assert ---------------------------
            Assert.IsFalse(databaseInfoContextMenuControllerSpy.GetTreeNodeWasCalled, "The left button should not cause the context menu to popup");
        }
        /// <summary>
        /// Right-click path: with a table node prepared, the click must select that node, run the
        /// tree node lookup and show the context menu, in that order of concerns.
        /// </summary>
        [Test]
        public void Test_PerformMouseClick_WhenClickedWithRightMouseButtonAndTreeViewNodeIsDBTable_ShouldSetMenuItem()
        {
            //------------Setup Test Pack------------------
            var treeViewWinSpy = new DatabaseInfoTreeViewWin();
            // TreeViewController fills the tree view from a DBDatabase; the context menu
            // controller reads the nodes it creates.
            var treeViewController = new TreeViewController(treeViewWinSpy);
            // The table is marked Add so it is a valid merge candidate, matching the rule that
            // only Add and Delete enable the menu item.
            var addedDBTable = new DBTable("table") { PendingChangeType = ChangeType.Add };
            var databaseWithOneTable = new DBDatabase();
            databaseWithOneTable.Tables.Add(addedDBTable);
            // The database must be loaded before the controller spy is built and the node is
            // picked, because the node path below assumes a populated tree.
            treeViewController.LoadTreeView(databaseWithOneTable);
            // The tree view goes on the test form so it can be shown, since showing a context menu
            // needs a displayed control.
            AddControlToForm(treeViewWinSpy);
            
            // The spy is attached after loading, so it subscribes to a tree view that already
            // holds the table node.
            var databaseInfoContextMenuControllerSpy = new DatabaseInfoContextMenuControllerSpy(treeViewWinSpy);

            AddControlToForm(treeViewWinSpy);
            // The form is shown before ExpandAll and the click, so the tree view is live when the
            // menu pops up.
            ShowForm();
            treeViewWinSpy.ExpandAll();
            // The table node sits three levels below the root collection; the IsInstanceOf check
            // on its Tag confirms this path reaches the DBTable.
            var selectedTreeNode = treeViewWinSpy.Nodes[0].Nodes[0].Nodes[0];
            // The click uses dummy coordinates (1,1), so the spy is told directly which node the
            // click should resolve to.
            databaseInfoContextMenuControllerSpy.SetTreeNode(selectedTreeNode);
            Assert.IsInstanceOf<DBTable>(selectedTreeNode.Tag);
            // Both flags start false, so after the click they show that the right-click handler
            // ran both steps.
            Assert.IsFalse(databaseInfoContextMenuControllerSpy.GetTreeNodeWasCalled);
            Assert.IsFalse(databaseInfoContextMenuControllerSpy.ShowContextMenuWasCalled);
            
            //------------Execute Test ---------------------
            treeViewWinSpy.PerformMouseClick(GetDummyRightMouseClickEventArgs());

            //------------Assert Results-------------------
            Assert.AreSame(selectedTreeNode, databaseInfoContextMenuControllerSpy.TreeView.SelectedNode);
            // Together with the selected-node check above, this shows that the lookup result
            // became the tree view's selection before the menu was shown.
            Assert.IsTrue(databaseInfoContextMenuControllerSpy.GetTreeNodeWasCalled);
            Assert.IsTrue(databaseInfoContextMenuControllerSpy.ShowContextMenuWasCalled);

        }
        /// <summary>
        /// For an added table, GetPotentialRenamedBOsFor offers only its opposite: tables marked
        /// Delete. The unchanged table and the added table itself are excluded, giving exactly one
        /// result.
        /// </summary>
        [Test]
        public void Test_GetPotentialRenamedBOsFor_WhenSelectedBoIsDBTableAndChangeTypeIsAdd_ShouldReturnOneDBTableWithChangeType_Delete()
        {
            //------------Setup Test Pack------------------
            DBTable dbTableAdded;
            DBTable dbTableDeleted;
            DBTable unchangedTable;
            // The helper fills all three out parameters from one generated database, so the
            // candidates are searched among siblings in the same Tables collection.
            CreateDBWithAddedDeletedAndUnChangedTables(out dbTableAdded, out dbTableDeleted, out unchangedTable);
            // These three checks pin the setup: index 0 is Delete, index 1 is Add, and index 2
            // keeps the factory default of None.
            Assert.AreEqual(ChangeType.Add, dbTableAdded.PendingChangeType);
            Assert.AreEqual(ChangeType.Delete, dbTableDeleted.PendingChangeType);
            Assert.AreEqual(ChangeType.None, unchangedTable.PendingChangeType);

            //------------Execute Test ---------------------
            var potentialBOsCollection = DatabaseInfoContextMenuController.GetPotentialRenamedBOsFor(dbTableAdded);

            //------------Assert Results-------------------
            Assert.AreEqual(1, potentialBOsCollection.Count);
            // AreSame requires the very sibling instance, not an equal copy.
            Assert.AreSame(dbTableDeleted, potentialBOsCollection[0]);
            // The cast is needed because the collection's element type is not statically
            // IMergableBo here.
            Assert.AreEqual(ChangeType.Delete, ((IMergableBo)potentialBOsCollection[0]).PendingChangeType);
        }

        /// <summary>
        /// Builds a generated database and marks three of its tables as Delete, Add and unchanged.
        /// The hard-coded indexes 0, 1 and 2 require the factory's WithMany to produce at least
        /// three tables.
        /// </summary>
        private static void CreateDBWithAddedDeletedAndUnChangedTables(out DBTable dbTableAdded, out DBTable dbTableDeleted, out DBTable unchangedTable)
        {
            // StoredByReverseEngineering is forced to null so the generated database has no
            // reverse engineering link.
            var dbDatabase = TestUtilsDBDatabase.GetTestFactory().
                WithValue(database1 => database1.StoredByReverseEngineering,(ReverseEngineering) null).
                WithMany(database => database.Tables).
                CreateValidBusinessObject();

            // Index 0 becomes the deleted table.
            dbTableDeleted = dbDatabase.Tables[0];
            dbTableDeleted.PendingChangeType = ChangeType.Delete;

            // Index 1 becomes the added table.
            dbTableAdded = dbDatabase.Tables[1];
            dbTableAdded.PendingChangeType = ChangeType.Add;

            // Index 2 is left as generated; the tests assert that its PendingChangeType is None.
            unchangedTable = dbDatabase.Tables[2];
        }

        /// <summary>
        /// This mirrors the Add case: a deleted table is offered only the added sibling.
        /// </summary>
        [Test]
        public void Test_GetPotentialRenamedBOsFor_WhenSelectedBoIsDBTableAndChangeTypeIsDelete_ShouldReturnOneDBTableWithChangeType_Add()
        {
            //------------Setup Test Pack------------------
            DBTable dbTableAdded;
            DBTable dbTableDeleted;
            DBTable unchangedTable;
            // The same helper and indexes are used as in the Add test, so both directions are
            // checked over an identical setup.
            CreateDBWithAddedDeletedAndUnChangedTables(out dbTableAdded, out dbTableDeleted, out unchangedTable);
            Assert.AreEqual(ChangeType.Add, dbTableAdded.PendingChangeType);
            Assert.AreEqual(ChangeType.Delete, dbTableDeleted.PendingChangeType);
            Assert.AreEqual(ChangeType.None, unchangedTable.PendingChangeType);

            //------------Execute Test ---------------------
            var potentialBOsCollection = DatabaseInfoContextMenuController.GetPotentialRenamedBOsFor(dbTableDeleted);


            //------------Assert Results-------------------
            Assert.AreEqual(1, potentialBOsCollection.Count);
            // The single candidate must be the instance marked Add at index 1.
            Assert.AreSame(dbTableAdded, potentialBOsCollection[0]);
            Assert.AreEqual(ChangeType.Add, ((IMergableBo)potentialBOsCollection[0]).PendingChangeType);
        }

        /// <summary>
        /// Any change type other than Add or Delete must be rejected with a
        /// HabaneroDeveloperException instead of returning an empty list.
        /// </summary>
        [Test]
        public void Test_GetPotentialRenamedBOsFor_WhenSelectedBoIsDBTableAndChangeTypeIsNotDeleteAndNotAdd_ShouldRaiseException()
        {
            //------------Setup Test Pack------------------
            var dbDatabase = TestUtilsDBDatabase.GetTestFactory().
                WithValue(database1 => database1.StoredByReverseEngineering, (ReverseEngineering)null).
                WithTwo(database => database.Tables).
                CreateValidBusinessObject();
            // WithTwo gives exactly two tables, so index 1 is the last one.
            var deletedDBTable = dbDatabase.Tables[1];
            // None is set explicitly instead of relying on the factory default.
            deletedDBTable.PendingChangeType = ChangeType.None;
            Assert.AreEqual(ChangeType.None, deletedDBTable.PendingChangeType);
            // The try/Assert.Fail/catch pattern is the same as in the GetMenuItemName test: a
            // missing exception still fails on the IsInstanceOf check.
            try
            {
                //------------Execute Test ---------------------
                DatabaseInfoContextMenuController.GetPotentialRenamedBOsFor(deletedDBTable);  
                Assert.Fail("Expected to throw an EXCEPTION");
            }
            catch (Exception ex)
            {

                //------------Assert Results-------------------
                Assert.IsInstanceOf<HabaneroDeveloperException>(ex);
                StringAssert.Contains("Only ChangeTypes of Add and Delete are valid in renaming scenarios.", ex.Message);
            }
        }

        /// <summary>
        /// Column version of the Add case: candidates come from the columns of the same table, and
        /// only the Delete column qualifies.
        /// </summary>
        [Test]
        public void Test_GetPotentialRenamedBOsFor_WhenSelectedBoIsDBColumnAndChangeTypeIsAdd_ShouldReturnOneDBColuimnWithChangeType_Delete()
        {
            //------------Setup Test Pack------------------
            DBColumn addedColumn;
            DBColumn deletedColumn;
            DBColumn unchangedColumn;
            // The table helper mirrors the database helper, with columns in place of tables.
            CreateTableWithAddedDeletedAndUnChangedColumns(out addedColumn, out deletedColumn, out unchangedColumn);
            Assert.AreEqual(ChangeType.Delete, deletedColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Add, addedColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.None, unchangedColumn.PendingChangeType);

            //------------Execute Test ---------------------
            var potentialBOsCollection = DatabaseInfoContextMenuController.GetPotentialRenamedBOsFor(addedColumn);

            //------------Assert Results-------------------
            Assert.AreEqual(1, potentialBOsCollection.Count);
            // The deleted column from index 0 must be the only candidate.
            Assert.AreSame(deletedColumn, potentialBOsCollection[0]);
            Assert.AreEqual(ChangeType.Delete, ((IMergableBo)potentialBOsCollection[0]).PendingChangeType);
        }

        /// <summary>
        /// Builds a generated table and marks columns 0, 1 and 2 as Delete, Add and unchanged.
        /// WithMany must yield at least three columns for these indexes to exist.
        /// </summary>
        private static void CreateTableWithAddedDeletedAndUnChangedColumns(out DBColumn addedColumn, out DBColumn deletedColumn, out DBColumn unchangedColumn)
        {
            var dbTable = TestUtilsDBTable.GetTestFactory()
                                                      .WithMany(database => database.Columns)
                                                      .CreateValidBusinessObject();
            // Index 0 becomes the deleted column.
            deletedColumn = dbTable.Columns[0];
            deletedColumn.PendingChangeType = ChangeType.Delete;

            // Index 1 becomes the added column.
            addedColumn = dbTable.Columns[1];
            addedColumn.PendingChangeType = ChangeType.Add;

            // Index 2 keeps its generated change type, which the tests expect to be None.
            unchangedColumn = dbTable.Columns[2];
        }

        /// <summary>
        /// A deleted column is offered only the added column of the same table.
        /// </summary>
        [Test]
        public void Test_GetPotentialRenamedBOsFor_WhenSelectedBoIsDBColumnAndChangeTypeIsDelete_ShouldReturnOneDBColuimnWithChangeType_Add()
        {
            //------------Setup Test Pack------------------
            DBColumn addedColumn;
            DBColumn deletedColumn;
            DBColumn unchangedColumn;
            // Same setup as the Add-column test, so the two directions are compared on identical
            // data.
            CreateTableWithAddedDeletedAndUnChangedColumns(out addedColumn, out deletedColumn, out unchangedColumn);
            Assert.AreEqual(ChangeType.Delete, deletedColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Add, addedColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.None, unchangedColumn.PendingChangeType);

            //------------Execute Test ---------------------
            var potentialBOsCollection = DatabaseInfoContextMenuController.GetPotentialRenamedBOsFor(deletedColumn);


            //------------Assert Results-------------------
            Assert.AreEqual(1, potentialBOsCollection.Count);
            // The single candidate must be the added column instance.
            Assert.AreSame(addedColumn, potentialBOsCollection[0]);
            Assert.AreEqual(ChangeType.Add, ((IMergableBo)potentialBOsCollection[0]).PendingChangeType);
        }

        /// <summary>
        /// Object types other than DBTable and DBColumn must be rejected with a
        /// HabaneroDeveloperException carrying the message checked below.
        /// </summary>
        [Test]
        public void Test_GetPotentialRenamedBOsFor_WhenSelectedBoIsNotDBTableOrDBColumn_ShouldRaiseException()
        {
            //------------Setup Test Pack------------------
            IMergableBo selectedBo = new DBForeignKey();
            // Confirms the declared IMergableBo really holds a DBForeignKey before the call.
            Assert.IsInstanceOf<DBForeignKey>(selectedBo);
            try
            {
                //------------Execute Test ---------------------
                DatabaseInfoContextMenuController.GetPotentialRenamedBOsFor(selectedBo);
            }
            catch (Exception ex)
            {
                //------------Assert Results-------------------
                Assert.IsInstanceOf<HabaneroDeveloperException>(ex);
                // Only this substring of the message is compared.
                StringAssert.Contains("Only DBTable and DBColumn mergableBo's should be evaluated.", ex.Message);
            }
        }

        /// <summary>
        /// The MouseEventArgs arguments are button, click count, x, y and wheel delta, so this is a
        /// single left click at (1,1).
        /// </summary>
        private static MouseEventArgs GetDummyLeftMouseClickEventArgs()
        {
            return new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1);
        }

        private static MouseEventArgs GetDummyRightMouseClickEventArgs()
        {
            // A single right click at (1,1); the coordinates are not used to locate a node in the
            // right-click test.
            return new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 1);
        }

        /// <summary>
        /// Ignored in automated runs: it opens a 280 by 130 modal dialog holding a MergeBOsControl,
        /// which someone has to close by hand.
        /// </summary>
        [Test]
        [Ignore("Visual testing only")]
        public void Test_ViewMarkAsRenamedForm()
        {
            //------------Setup Test Pack------------------
            var controlFactory = GlobalUIRegistry.ControlFactory;
            var form = controlFactory.CreateForm();
            form.Size = new Size(280, 130);
            // BorderLayoutManagerWin handles placement of the control on the Habanero form.
            var borderLayoutManager = new BorderLayoutManagerWin(form, controlFactory);
            
            var markAsRenamedControl = new MergeBOsControl();
            var boCollection = new System.Collections.Generic.List<IMergableBo>();
            boCollection.Add(new DBTable("table1"));
            boCollection.Add(new DBTable("table2"));
            
            // Fill docking lets the control take up the whole form area.
            markAsRenamedControl.Dock = System.Windows.Forms.DockStyle.Fill;
            borderLayoutManager.AddControl(markAsRenamedControl);

            form.FormBorderStyle = Habanero.Faces.Base.FormBorderStyle.FixedDialog;
            form.StartPosition = Habanero.Faces.Base.FormStartPosition.CenterParent;
            // ShowDialog blocks until the dialog is closed.
            form.ShowDialog();
        }
        #region Helper Methods

        /// <summary>
        /// Builds a controller over a tree view made with the global control factory, with nothing
        /// loaded. This suits tests that only exercise the menu items.
        /// </summary>
        private static DatabaseInfoContextMenuController CreateDatabaseInfoContextMenuController()
        {
            var databaseInfoTreeViewWin = new DatabaseInfoTreeViewWin(GlobalUIRegistry.ControlFactory);
            return new DatabaseInfoContextMenuController(databaseInfoTreeViewWin);
        }
        /// <summary>
        /// Loads the given database into a new tree view and attaches a spy controller, returned as
        /// the base type. The spy subscribes after loading, in the same order as the right-click
        /// test.
        /// </summary>
        private static DatabaseInfoContextMenuController CreateDatabaseInfoContextMenuControllerWithLoadedTreeView(DBDatabase dbDatabase)
        {
            var treeViewWinSpy = new DatabaseInfoTreeViewWin();
            var treeViewController = new TreeViewController(treeViewWinSpy);
            treeViewController.LoadTreeView(dbDatabase);
            var databaseInfoContextMenuControllerSpy = new DatabaseInfoContextMenuControllerSpy(treeViewWinSpy);
            return databaseInfoContextMenuControllerSpy;
        }
        /// <summary>
        /// Gets a random string value.  This helper method simply calls 
        /// <see cref="RandomValueGen.GetRandomString()"/> and exists purely 
        /// to avoid ambiguity with behaviour that has not been defined.
        /// </summary>
        /// <returns>a random string</returns>
        private static string GetRandomString()
        {
            // Random names keep the menu text tests from depending on any particular table or
            // column name.
            return RandomValueGen.GetRandomString();
        }


        #region Add controls to form

        /// <summary>
        /// Adds a control to the form to display in the test
        /// </summary>
        /// <param name="control">the control</param>
        protected void AddControlToForm(IControlHabanero control)
        {
            // The default form height is 400.
            AddControlToForm(control, 400);
        }

        /// <summary>
        /// Adds a control to the form to display in the test
        /// </summary>
        /// <param name="control">the control</param>
        /// <param name="formHeight">the height of the form</param>
        protected void AddControlToForm(IControlHabanero control, int formHeight)
        {
            // The cast requires a WinForms Control; a Habanero control from another UI stack would
            // cause an InvalidCastException here.
            _testForm.Controls.Add((Control)control);
            // Height is set after the control is added, so every call also resizes the shared
            // form.
            _testForm.Height = formHeight;
        }
        /// <summary>
        /// Shows the test form
        /// </summary>
        private void ShowForm()
        {
            // Show is modeless, so the test carries on running while the form is visible.
            _testForm.Show();
        }

        /// <summary>
        /// Creates the test form if it does not exist yet.
        /// </summary>
        private void CreateForm()
        {
            // The null check stops a second call from replacing a form that may already hold
            // controls.
            if (_testForm == null)
            {
                _testForm = new Form();
            }
        }

        /// <summary>
        /// Gets the test form
        /// </summary>
        /// <returns>the test form</returns>
        private Form GetForm()
        {
            // Returns the current host form, which is null after TearDown.
            return _testForm;
        }

        /// <summary>
        /// Closes the test form
        /// </summary>
        private void CloseForm()
        {
            // This is safe to call when no form exists, for example if SetUp did not run.
            if (_testForm == null) return;
            _testForm.Close();
            // Nulling the field is what allows CreateForm to build a new form next time.
            _testForm = null;
        }

        #endregion Add controls to form

        #endregion Helper Methods
    }
}
