/*
 * Tests that fix how DatabaseInfoChangesControl shows a DBDatabase's pending schema changes as a
 * tree. Each test builds a small in-memory graph of database, tables, columns and keys. It assigns
 * that graph to the control's Database property, then reads nodes back through
 * TreeViewController.GetBusinessObjectTreeNode or by index under the root. The assertions cover
 * node text, change-type icons, the four filter check boxes, the link between a node's check state
 * and PendingChangeApproved, cascading checks to child nodes, and the collapse and expand buttons.
 * Private helpers compare image indexes and check box captions, and build a column pending
 * deletion.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.DB.Schema.UI;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Test;
using FireStarter.Base;
using Firestarter.Test.Base;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.UI
{
    /// <summary>
    /// Every test builds its own control and business objects, so no tree, filter or approval state
    /// carries from one test to the next. No test places the control on a form.
    /// </summary>
    [TestFixture]
    public class TestDatabaseInfoChangesControl : TestBase
    {

        /// <summary>
        /// Only construction is exercised here: no Database is assigned, yet the tree and its
        /// double-click setting must already exist.
        /// </summary>
        [Test]
        public void Test_Construct_ShouldSetupTreeViewToSuppressDoubleClick()
        {
            DatabaseInfoChangesControl control = new DatabaseInfoChangesControl();
            // The cast to TreeViewWin throws InvalidCastException if the controller hands back
            // another ITreeView implementation, so this test also pins the Windows Forms tree.
            TreeViewWin treeView = (TreeViewWin) control.TreeViewController.TreeView;
            Assert.IsNotNull(treeView);
            Assert.IsTrue(treeView.SuppressDoubleClickEvent);
        }

        /// <summary>
        /// Checks only that the Database setter keeps the same instance. An empty DBDatabase with
        /// no tables is enough for binding to succeed.
        /// </summary>
        [Test]
        public void Test_DatabaseInfo()
        {
            //---------------Set up test pack-------------------
            DBDatabase databaseDB = new DBDatabase();
            DatabaseInfoChangesControl uc = new DatabaseInfoChangesControl();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            uc.Database = databaseDB;

            //---------------Test Result -----------------------
            Assert.AreSame(databaseDB, uc.Database);
        }

        /// <summary>
        /// Builds one database, one table and four columns, one column per ChangeType, so each
        /// node's icon can be checked against the key expected for its type. The expected mapping
        /// is Update to "Change", Add to "Add", Delete to "Delete" and None to "None". The database
        /// and the table are both Update, so both expect "Change".
        /// </summary>
        [Test]
        public void Test_NodeImages()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase() { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);
            // Each column is added to dbTable before the control exists, so all four column nodes
            // are created in the first build of the tree.
            var updatedColumnDB = new DBColumn("UpdatedColumn") { PendingChangeType = ChangeType.Update };
            dbTable.Columns.Add(updatedColumnDB);
            var addedColumnDB = new DBColumn("AddedColumn") { PendingChangeType = ChangeType.Add };
            dbTable.Columns.Add(addedColumnDB);
            var deletedColumnDB = new DBColumn("DeletedColumn") { PendingChangeType = ChangeType.Delete };
            dbTable.Columns.Add(deletedColumnDB);
            var unchangedColumnDB = new DBColumn("UnchangedColumn") { PendingChangeType = ChangeType.None };
            dbTable.Columns.Add(unchangedColumnDB);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            // The controller is read before Database is assigned. The test relies on the same
            // controller instance still serving the tree after binding, not a replacement.
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;

            //---------------Test Result -----------------------
            AssertColumnImageKeyCorrect("Change", treeViewController, dbDatabase);
            AssertColumnImageKeyCorrect("Change", treeViewController, dbTable);
            AssertColumnImageKeyCorrect("Change", treeViewController, updatedColumnDB);
            // The added, deleted and unchanged columns sit beside the updated one under the same
            // table. A wrong mapping therefore shows up as two sibling columns sharing one icon.
            AssertColumnImageKeyCorrect("Add", treeViewController, addedColumnDB);
            AssertColumnImageKeyCorrect("Delete", treeViewController, deletedColumnDB);
            AssertColumnImageKeyCorrect("None", treeViewController, unchangedColumnDB);
        }

        /// <summary>
        /// No Database reassignment happens between the two assertions, so the node icon is
        /// expected to refresh from the business object's property change alone. Example:
        /// PendingChangeType None shows the "None" icon, and then setting Update must switch the
        /// same node to "Change".
        /// </summary>
        [Test]
        public void Test_NodeImages_ChangeWhenBoUpdated()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase() { PendingChangeType = ChangeType.None };
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            // Binding happens before the precondition so that the later change is made to an
            // object the tree is already showing.
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Assert Precondition----------------
            AssertColumnImageKeyCorrect("None", treeViewController, dbDatabase);
            //---------------Execute Test ----------------------
            dbDatabase.PendingChangeType = ChangeType.Update;
            //---------------Test Result -----------------------
            AssertColumnImageKeyCorrect("Change", treeViewController, dbDatabase);
        }

        /// <summary>
        /// Finds the expected key's position in the tree's ImageList and requires both ImageIndex
        /// and SelectedImageIndex to match it, so the node shows the same icon whether or not it is
        /// selected.
        /// </summary>
        private static void AssertColumnImageKeyCorrect(string expectedImageKey, TreeViewController treeViewController, IBusinessObject businessObject)
        {
            // The cast to System.Windows.Forms.TreeView depends on the Windows tree checked in the
            // construction test. The ImageList read from it is the one the control fills with the
            // change-type images.
            var imageList = ((TreeView) treeViewController.TreeView).ImageList;
            var expectedImageIndex = imageList.Images.IndexOfKey(expectedImageKey);
            Assert.AreEqual(expectedImageIndex, treeViewController.GetBusinessObjectTreeNode(businessObject).SelectedImageIndex);
            Assert.AreEqual(expectedImageIndex, treeViewController.GetBusinessObjectTreeNode(businessObject).ImageIndex);
        }

        /// <summary>
        /// Table nodes are labelled with the plain TableName, "MyUpdatedTable" here, with no change
        /// marker added to the text.
        /// </summary>
        [Test]
        public void Test_NodeText_Table()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase() { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);
            // The control is built only after the table has joined the database, so the table node
            // exists as soon as Database is set.
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            var tableNode = treeViewController.GetBusinessObjectTreeNode(dbTable);
            //---------------Test Result -----------------------
            Assert.AreEqual(dbTable.TableName, tableNode.Text);
        }

        /// <summary>
        /// Column nodes likewise show only ColumnName, "UpdatedColumn" in this setup, even though
        /// the column sits two levels below the table under a grouping node.
        /// </summary>
        [Test]
        public void Test_NodeText_Column()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase() { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);
            var updatedColumnDB = new DBColumn("UpdatedColumn") { PendingChangeType = ChangeType.Update };
            dbTable.Columns.Add(updatedColumnDB);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            var columnNode = treeViewController.GetBusinessObjectTreeNode(updatedColumnDB);
            //---------------Test Result -----------------------
            Assert.AreEqual(updatedColumnDB.ColumnName, columnNode.Text);
        }


        /// <summary>
        /// Uses DBTableBuilder.AddPrimaryKeyColumn to create a one-column primary key. The key node
        /// is expected to read the fixed text "Primary" rather than any key name.
        /// </summary>
        [Test]
        public void Test_NodeText_PrimaryKey()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);
            // The builder wraps the existing dbTable, so the key and its column are added to a
            // table that is already in dbDatabase.Tables; PrimaryKeyDB is read from that same
            // table afterwards.
            var dbTableBuilder = new DBTableBuilder(dbTable);
            var pKColumnBuilder = dbTableBuilder.AddPrimaryKeyColumn();
            var pKColumnDB = pKColumnBuilder.Column;
            var pkDB = dbTable.PrimaryKeyDB;
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            // These asserts run before Database is assigned. They confirm the builder produced
            // exactly one key column, so a failure here points at the test data rather than at the
            // control.
            Assert.IsNotNull(pKColumnDB);
            Assert.IsNotNull(pkDB);
            Assert.AreEqual(1, pkDB.Columns.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Test Result -----------------------
            var pkNode = treeViewController.GetBusinessObjectTreeNode(pkDB);
            Assert.AreEqual("Primary", pkNode.Text);
        }

        /// <summary>
        /// Same setup as the primary key case, but this test looks up the column node under the
        /// key. That node is expected to show the column's own name, not "Primary".
        /// </summary>
        [Test]
        public void Test_NodeText_PrimaryKeyColumn()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);
            var dbTableBuilder = new DBTableBuilder(dbTable);
            var pKColumnBuilder = dbTableBuilder.AddPrimaryKeyColumn();
            var pKColumnDB = pKColumnBuilder.Column;
            var pkDB = dbTable.PrimaryKeyDB;
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            Assert.IsNotNull(pKColumnDB);
            Assert.IsNotNull(pkDB);
            Assert.AreEqual(1, pkDB.Columns.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Test Result -----------------------
            var pkNode = treeViewController.GetBusinessObjectTreeNode(pKColumnDB);
            Assert.AreEqual(pKColumnDB.ColumnName, pkNode.Text);
        }

        /// <summary>
        /// Unlike the primary key node, a unique key node shows its KeyName. After
        /// AddUniqueKeyColumn the new key is the first entry of dbTable.Keys, which the test reads
        /// at index 0.
        /// </summary>
        [Test]
        public void Test_NodeText_UniqueKey()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);
            var dbTableBuilder = new DBTableBuilder(dbTable);
            var akColumnDB = dbTableBuilder.AddUniqueKeyColumn("ExistingAKColumn");
            var akDB = dbTable.Keys[0];
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            // The builder call returns the column, and the key is read separately from
            // dbTable.Keys; both must be non-null and the key must hold exactly one column before
            // binding.
            Assert.IsNotNull(akColumnDB);
            Assert.IsNotNull(akDB);
            Assert.AreEqual(1, akDB.Columns.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Test Result -----------------------
            var akNode = treeViewController.GetBusinessObjectTreeNode(akDB);
            Assert.AreEqual(akDB.KeyName, akNode.Text);
        }

        /// <summary>
        /// The column inside the unique key is labelled by its ColumnName, the same rule as for
        /// ordinary column nodes.
        /// </summary>
        [Test]
        public void Test_NodeText_UniqueKeyColumn()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);
            var dbTableBuilder = new DBTableBuilder(dbTable);
            var akColumnDB = dbTableBuilder.AddUniqueKeyColumn("ExistingAKColumn");
            var akDB = dbTable.Keys[0];
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            Assert.IsNotNull(akColumnDB);
            Assert.IsNotNull(akDB);
            Assert.AreEqual(1, akDB.Columns.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Test Result -----------------------
            var akNode = treeViewController.GetBusinessObjectTreeNode(akColumnDB);
            Assert.AreEqual(akColumnDB.ColumnName, akNode.Text);
        }
        
        /// <summary>
        /// A lookup table with a primary key is added to the same database so that AddForeignKey
        /// has a target. The foreign key node joins the key name with the related table's name in
        /// brackets. With ForeignKeyName "MyForeignKey" and the lookup table here, the text reads
        /// "MyForeignKey (MyLookupTable)".
        /// </summary>
        [Test]
        public void Test_NodeText_ForeignKey()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase() { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);

            var lookupDbTable = new DBTable("MyLookupTable") { PendingChangeType = ChangeType.Update };
            var lookupDbTableBuilder = new DBTableBuilder(lookupDbTable);
            // The lookup table gets its primary key column before AddForeignKey is called. The
            // foreign key column test below expects the new key's related column to be this
            // primary key column.
            lookupDbTableBuilder.AddPrimaryKeyColumn();
            dbDatabase.Tables.Add(lookupDbTable);

            var tableDB = new DBTableBuilder(dbTable);
            var fkDB = tableDB.AddForeignKey("MyForeignKey", lookupDbTable);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            Assert.IsNotNull(fkDB);
            // ParentTable and RelatedTable must both be set, because the expected text is built
            // from RelatedTable.TableName.
            Assert.IsNotNull(fkDB.ParentTable);
            Assert.IsNotNull(fkDB.RelatedTable);
            // Exactly one foreign key on dbTable means GetBusinessObjectTreeNode has a single
            // foreign key node to find for fkDB.
            Assert.AreEqual(1, dbTable.ForeignKeys.Count);
            //---------------Assert Precondition----------------
            
            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Test Result -----------------------
            var fkNode = treeViewController.GetBusinessObjectTreeNode(fkDB);
            Assert.AreEqual(fkDB.ForeignKeyName + " (" + fkDB.RelatedTable.TableName + ")", fkNode.Text);
        }

        /// <summary>
        /// Foreign key column nodes read "parent -&gt; related". The parent column is renamed to
        /// "MyForeignKeyIDColumn", so the expected text is "MyForeignKeyIDColumn -&gt; " followed
        /// by the lookup table's primary key column name.
        /// </summary>
        [Test]
        public void Test_NodeText_ForeignKeyColumn()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase() { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);

            var lookupDbTable = new DBTable("MyLookupTable") { PendingChangeType = ChangeType.Update };
            var lookupDbTableBuilder = new DBTableBuilder(lookupDbTable);
            var pk = lookupDbTableBuilder.AddPrimaryKeyColumn();
            var lookupColumnDB = pk.Column;
            dbDatabase.Tables.Add(lookupDbTable);

            var tableDB = new DBTableBuilder(dbTable);
            var fkDB = tableDB.AddForeignKey("MyForeignKey", lookupDbTable);
            // AddForeignKey creates one foreign key column. Its ParentColumn is the column on
            // dbTable, and its RelatedColumn is expected to be the lookup primary key column.
            var fkColumnDB = fkDB.ForeignKeyColumns[0];
            var parentColumnDB = fkColumnDB.ParentColumn;
            // The rename happens before the control is built, so the node is created with the new
            // name already in place.
            parentColumnDB.ColumnName = "MyForeignKeyIDColumn";
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            Assert.IsNotNull(fkDB);
            Assert.AreEqual(1, fkDB.ForeignKeyColumns.Count);
            Assert.IsNotNull(fkColumnDB);
            Assert.IsNotNull(parentColumnDB);
            Assert.IsNotNull(lookupColumnDB);
            Assert.AreEqual(1, dbTable.ForeignKeys.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Test Result -----------------------
            var fkColumnNode = treeViewController.GetBusinessObjectTreeNode(fkColumnDB);
            Assert.AreEqual(string.Format("{0} -> {1}", parentColumnDB.ColumnName, lookupColumnDB.ColumnName), fkColumnNode.Text);
        }

        /// <summary>
        /// Clearing RelatedColumn makes the right-hand side fall back to a placeholder, so the
        /// expected text becomes "MyForeignKeyIDColumn -&gt; (Unspecified)". The control must not
        /// dereference the null column while building it.
        /// </summary>
        [Test]
        public void Test_NodeText_ForeignKeyColumn_WhenRelatedColumnNull()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);

            var lookupDbTable = new DBTable("MyLookupTable") { PendingChangeType = ChangeType.Update };
            var lookupDbTableBuilder = new DBTableBuilder(lookupDbTable);
            var pk = lookupDbTableBuilder.AddPrimaryKeyColumn();
            var lookupColumnDB = pk.Column;
            dbDatabase.Tables.Add(lookupDbTable);

            var tableDB = new DBTableBuilder(dbTable);
            var fkDB = tableDB.AddForeignKey("MyForeignKey", lookupDbTable);
            var fkColumnDB = fkDB.ForeignKeyColumns[0];
            var parentColumnDB = fkColumnDB.ParentColumn;
            parentColumnDB.ColumnName = "MyForeignKeyIDColumn";
            // Only the foreign key column's link is cleared. lookupColumnDB still exists in the
            // lookup table, which the not-null assert below confirms.
            fkColumnDB.RelatedColumn = null;
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            Assert.IsNotNull(fkDB);
            Assert.AreEqual(1, fkDB.ForeignKeyColumns.Count);
            Assert.IsNotNull(fkColumnDB);
            Assert.IsNotNull(parentColumnDB);
            Assert.IsNotNull(lookupColumnDB);
            Assert.AreEqual(1, dbTable.ForeignKeys.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Test Result -----------------------
            var fkColumnNode = treeViewController.GetBusinessObjectTreeNode(fkColumnDB);
            Assert.AreEqual(string.Format("{0} -> {1}", parentColumnDB.ColumnName, "(Unspecified)"), fkColumnNode.Text);
        }

        /// <summary>
        /// Clearing ParentColumn instead puts the placeholder on the left: the text is
        /// "(Unspecified) -&gt; " followed by the lookup column name.
        /// </summary>
        [Test]
        public void Test_NodeText_ForeignKeyColumn_WhenParentColumnNull()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);

            var lookupDbTable = new DBTable("MyLookupTable") { PendingChangeType = ChangeType.Update };
            var lookupDbTableBuilder = new DBTableBuilder(lookupDbTable);
            var pk = lookupDbTableBuilder.AddPrimaryKeyColumn();
            var lookupColumnDB = pk.Column;
            dbDatabase.Tables.Add(lookupDbTable);

            var tableDB = new DBTableBuilder(dbTable);
            var fkDB = tableDB.AddForeignKey("MyForeignKey", lookupDbTable);
            var fkColumnDB = fkDB.ForeignKeyColumns[0];
            var parentColumnDB = fkColumnDB.ParentColumn;
            parentColumnDB.ColumnName = "MyForeignKeyIDColumn";
            // The local parentColumnDB still refers to the column object after the link is
            // dropped, so its not-null assert below still passes.
            fkColumnDB.ParentColumn = null;
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            Assert.IsNotNull(fkDB);
            Assert.AreEqual(1, fkDB.ForeignKeyColumns.Count);
            Assert.IsNotNull(fkColumnDB);
            Assert.IsNotNull(parentColumnDB);
            Assert.IsNotNull(lookupColumnDB);
            Assert.AreEqual(1, dbTable.ForeignKeys.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Test Result -----------------------
            var fkColumnNode = treeViewController.GetBusinessObjectTreeNode(fkColumnDB);
            Assert.AreEqual(string.Format("{0} -> {1}", "(Unspecified)", lookupColumnDB.ColumnName), fkColumnNode.Text);
        }

        /// <summary>
        /// With both ends cleared, each side uses the placeholder, giving "(Unspecified) -&gt;
        /// (Unspecified)". The " -&gt; " separator is kept even when neither column is known.
        /// </summary>
        [Test]
        public void Test_NodeText_ForeignKeyColumn_WhenParentColumnNullAndRelatedColumnNull()
        {
            //---------------Set up test pack-------------------
            var dbDatabase = new DBDatabase { PendingChangeType = ChangeType.Update };
            var dbTable = new DBTable("MyUpdatedTable") { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(dbTable);

            var lookupDbTable = new DBTable("MyLookupTable") { PendingChangeType = ChangeType.Update };
            var lookupDbTableBuilder = new DBTableBuilder(lookupDbTable);
            var pk = lookupDbTableBuilder.AddPrimaryKeyColumn();
            var lookupColumnDB = pk.Column;
            dbDatabase.Tables.Add(lookupDbTable);

            var tableDB = new DBTableBuilder(dbTable);
            var fkDB = tableDB.AddForeignKey("MyForeignKey", lookupDbTable);
            var fkColumnDB = fkDB.ForeignKeyColumns[0];
            var parentColumnDB = fkColumnDB.ParentColumn;
            parentColumnDB.ColumnName = "MyForeignKeyIDColumn";
            fkColumnDB.ParentColumn = null;
            fkColumnDB.RelatedColumn = null;
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            Assert.IsNotNull(fkDB);
            Assert.AreEqual(1, fkDB.ForeignKeyColumns.Count);
            Assert.IsNotNull(fkColumnDB);
            Assert.IsNotNull(parentColumnDB);
            Assert.IsNotNull(lookupColumnDB);
            Assert.AreEqual(1, dbTable.ForeignKeys.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = dbDatabase;
            //---------------Test Result -----------------------
            var fkColumnNode = treeViewController.GetBusinessObjectTreeNode(fkColumnDB);
            Assert.AreEqual(string.Format("{0} -> {1}", "(Unspecified)", "(Unspecified)"), fkColumnNode.Text);
        }


        /// <summary>
        /// A new control's filter panel holds exactly four check boxes, in the order Unchanged,
        /// Added, Removed, Updated, all checked so that every change type shows at first. Later
        /// tests reach the boxes by index 0 to 3, so reordering the panel breaks them.
        /// </summary>
        [Test]
        public void Test_Filter_Defaults()
        {
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var filterPanel = databaseInfoChangesControl.FilterPanel;
            Assert.IsNotNull(filterPanel);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            Assert.AreEqual(4, filterPanel.Controls.Count);
            //---------------Test Result -----------------------
            AssertCheckBoxDetails("Unchanged", true, filterPanel.Controls[0]);
            AssertCheckBoxDetails("Added", true, filterPanel.Controls[1]);
            AssertCheckBoxDetails("Removed", true, filterPanel.Controls[2]);
            AssertCheckBoxDetails("Updated", true, filterPanel.Controls[3]);
        }

        /// <summary>
        /// The type is checked first, so a control that is not a check box fails with an assertion
        /// message instead of an InvalidCastException on the cast. Checked and Text are then
        /// compared against the expected values.
        /// </summary>
        private static void AssertCheckBoxDetails(string expectedText, bool checkedValue, IControlHabanero control)
        {
            Assert.IsInstanceOf(typeof(ICheckBox), control);
            var checkbox = (ICheckBox)control;
            Assert.AreEqual(checkedValue, checkbox.Checked);
            Assert.AreEqual(expectedText, checkbox.Text);
        }


        /// <summary>
        /// Builds one table per change type through the database helpers, which gives four table
        /// nodes under the Tables grouping node at treeView.Nodes[0].Nodes[0]. Unchecking Unchanged
        /// must drop only the ChangeType.None table, so 4 nodes become 3.
        /// </summary>
        [Test]
        public void Test_FilterUnchangedIsUnchecked_ShouldRemoveUnchangedTableFromTablesNodes()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = database.CreateUnchangedTable();
            database.CreateAddedTable();
            database.CreateDeletedTable();
            database.CreateUpdatedTable();

            // The object initialiser assigns Database during construction, so the tree is already
            // built by the time the nodes are read on the next lines.
            var databaseInfoChangesControl = new DatabaseInfoChangesControl { Database = database };
            var treeView = databaseInfoChangesControl.TreeViewController.TreeView;
            // The root is the database node, and its first child is the Tables grouping node whose
            // children are the table nodes.
            var tablesNode = treeView.Nodes[0].Nodes[0];
            var unchangedCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[0];
            var tableNodes = tablesNode.Nodes;

            //---------------Assert Precondition----------------
            Assert.AreEqual("Unchanged", unchangedCheckBox.Text);
            Assert.AreEqual(true, unchangedCheckBox.Checked);
            Assert.AreEqual(4, tablesNode.Nodes.Count);
            // AssertContainsTable and AssertNotContainsTable are extension assertions over a node
            // collection. They bracket the change so the test proves that this particular table
            // went away, not merely that the count fell.
            tableNodes.AssertContainsTable(table);
            //---------------Execute Test ----------------------

            unchangedCheckBox.Checked = false;

            //---------------Test Result -----------------------

            Assert.AreEqual(3, tablesNode.Nodes.Count);
            tableNodes.AssertNotContainsTable(table);
        }

        /// <summary>
        /// Added is index 1 in the panel and filters ChangeType.Add tables. Clearing it leaves the
        /// unchanged, deleted and updated tables, 3 of the 4.
        /// </summary>
        [Test]
        public void Test_FilterAddedIsUnchecked_ShouldRemoveAddedTableFromTablesNodes()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            database.CreateUnchangedTable();
            var addedTable = database.CreateAddedTable();
            database.CreateDeletedTable();
            database.CreateUpdatedTable();

            var databaseInfoChangesControl = new DatabaseInfoChangesControl { Database = database };
            var treeView = databaseInfoChangesControl.TreeViewController.TreeView;
            var tablesNode = treeView.Nodes[0].Nodes[0];
            // The caption is asserted in the precondition so that a reordered panel fails here
            // rather than silently unchecking the wrong filter.
            var addedCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[1];
            var tableNodes = tablesNode.Nodes;

            //---------------Assert Precondition----------------
            Assert.AreEqual("Added", addedCheckBox.Text);
            Assert.AreEqual(true, addedCheckBox.Checked);
            Assert.AreEqual(4, tablesNode.Nodes.Count);
            tableNodes.AssertContainsTable(addedTable);
            //---------------Execute Test ----------------------

            addedCheckBox.Checked = false;

            //---------------Test Result -----------------------

            Assert.AreEqual(3, tablesNode.Nodes.Count);
            tableNodes.AssertNotContainsTable(addedTable);
        }

        /// <summary>
        /// The box at index 2 is captioned "Removed" but governs tables whose change type is
        /// Delete. Clearing it removes only the deleted table.
        /// </summary>
        [Test]
        public void Test_FilterDeletedIsUnchecked_ShouldRemoveDeletedTableFromTablesNodes()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            database.CreateUnchangedTable();
            database.CreateAddedTable();
            var deletedTable = database.CreateDeletedTable();
            database.CreateUpdatedTable();

            var databaseInfoChangesControl = new DatabaseInfoChangesControl { Database = database };
            var treeView = databaseInfoChangesControl.TreeViewController.TreeView;
            var tablesNode = treeView.Nodes[0].Nodes[0];
            var deleteCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[2];
            var tableNodes = tablesNode.Nodes;

            //---------------Assert Precondition----------------
            Assert.AreEqual("Removed", deleteCheckBox.Text);
            Assert.AreEqual(true, deleteCheckBox.Checked);
            Assert.AreEqual(4, tablesNode.Nodes.Count);
            tableNodes.AssertContainsTable(deletedTable);
            //---------------Execute Test ----------------------
            deleteCheckBox.Checked = false;

            //---------------Test Result -----------------------
            Assert.AreEqual(3, tablesNode.Nodes.Count);
            tableNodes.AssertNotContainsTable(deletedTable);
        }

        /// <summary>
        /// Index 3, "Updated", governs ChangeType.Update tables. The four single-filter tests
        /// together cover every box-to-type pairing once.
        /// </summary>
        [Test]
        public void Test_FilterUpdatedIsUnchecked_ShouldRemoveUpdatedFromTablesNodes()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            database.CreateUnchangedTable();
            database.CreateAddedTable();
            database.CreateDeletedTable();
            var updatedTable = database.CreateUpdatedTable();
            var databaseInfoChangesControl = new DatabaseInfoChangesControl { Database = database };
            var treeView = databaseInfoChangesControl.TreeViewController.TreeView;
            var tablesNode = treeView.Nodes[0].Nodes[0];
            var updateCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[3];
            var tableNodes = tablesNode.Nodes;

            //---------------Assert Precondition----------------
            Assert.AreEqual("Updated", updateCheckBox.Text);
            Assert.AreEqual(true, updateCheckBox.Checked);
            Assert.AreEqual(4, tablesNode.Nodes.Count);
            tableNodes.AssertContainsTable(updatedTable);
            //---------------Execute Test ----------------------

            updateCheckBox.Checked = false;

            //---------------Test Result -----------------------

            Assert.AreEqual(3, tablesNode.Nodes.Count);
            tableNodes.AssertNotContainsTable(updatedTable);
        }

        /// <summary>
        /// Tables are built by hand here, one per ChangeType, rather than through the helpers.
        /// After all four boxes are cleared no table passes the filter, so the Tables node ends
        /// with 0 children. The grouping node itself was read before the changes and is still
        /// queried after them.
        /// </summary>
        [Test]
        public void Test_Filter_UncheckAll()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var unchangedTable = new DBTable("UnchangedTable") { PendingChangeType = ChangeType.None };
            database.Tables.Add(unchangedTable);
            var addedTable = new DBTable("AddedTable") { PendingChangeType = ChangeType.Add };
            database.Tables.Add(addedTable);
            var deletedTable = new DBTable("DeletedTable") { PendingChangeType = ChangeType.Delete };
            database.Tables.Add(deletedTable);
            var updatedTable = new DBTable("UpdatedTable") { PendingChangeType = ChangeType.Update };
            database.Tables.Add(updatedTable);

            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            databaseInfoChangesControl.Database = database;
            var treeView = databaseInfoChangesControl.TreeViewController.TreeView;
            var tablesNode = treeView.Nodes[0].Nodes[0];
            var unchangedCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[0];
            var addedCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[1];
            var deleteCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[2];
            var updateCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[3];
            //---------------Assert Precondition----------------
            Assert.AreEqual(4, tablesNode.Nodes.Count);
            //---------------Execute Test ----------------------

            unchangedCheckBox.Checked = false;
            // Each assignment refilters the tree. After the first two changes only the deleted and
            // updated tables would remain, and the last two clear those as well.
            addedCheckBox.Checked = false;
            deleteCheckBox.Checked = false;
            updateCheckBox.Checked = false;

            //---------------Test Result -----------------------
            Assert.AreEqual(0, tablesNode.Nodes.Count);
        }
        

        /// <summary>
        /// Only Added stays checked. The table itself is Update, yet it is expected to remain
        /// because it has an added column, while its Columns node shrinks from 2 children to 1.
        /// </summary>
        [Test]
        public void Test_Filter_WithChildren_AddedOnly()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var dbTable1 = new DBTable("UpdatedTable") { PendingChangeType = ChangeType.Update };
            database.Tables.Add(dbTable1);
            var dbTable1Builder = new DBTableBuilder(dbTable1);
            // AddColumn returns the new column, so its PendingChangeType is set in the same
            // statement before the control is built.
            dbTable1Builder.AddColumn("AddedColumn").PendingChangeType = ChangeType.Add;
            dbTable1Builder.AddColumn("UpdatedColumn").PendingChangeType = ChangeType.Update;

            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            databaseInfoChangesControl.Database = database;

            var treeView = databaseInfoChangesControl.TreeViewController.TreeView;
            var tablesNode = treeView.Nodes[0].Nodes[0];
            // The first child of the table node is the Columns grouping node, as the precondition
            // confirms by its text.
            var columnsNode = tablesNode.Nodes[0].Nodes[0];
            //---------------Assert Precondition----------------
            Assert.AreEqual("Tables", tablesNode.Text);
            Assert.AreEqual(1, tablesNode.Nodes.Count);
            Assert.AreEqual("Columns", columnsNode.Text);
            Assert.AreEqual(2, columnsNode.Nodes.Count);
            //---------------Execute Test ----------------------
            var unchangedCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[0];
            // Three of the four boxes are cleared and Added, at index 1, is left untouched.
            unchangedCheckBox.Checked = false;
            var deleteCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[2];
            deleteCheckBox.Checked = false;
            var updateCheckBox = (ICheckBox)databaseInfoChangesControl.FilterPanel.Controls[3];
            updateCheckBox.Checked = false;
            //---------------Test Result -----------------------
            Assert.AreEqual(1, tablesNode.Nodes.Count);
            Assert.AreEqual(1, columnsNode.Nodes.Count);
            Assert.AreEqual(dbTable1, tablesNode.Nodes[0].Tag);
            Assert.AreEqual(dbTable1, tablesNode.Nodes[0].Tag);
        }

        /// <summary>
        /// A table node's check box follows Approved when the tree is built. Here false gives an
        /// unchecked node.
        /// </summary>
        [Test]
        public void Test_SetupNode_ApprovedIsFalse()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = new DBTable("UpdatedTable") { PendingChangeType = ChangeType.Update, Approved = false };
            database.Tables.Add(table);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;

            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = database;
            //---------------Test Result -----------------------
            var treeNode = treeViewController.GetBusinessObjectTreeNode(table);
            Assert.IsFalse(treeNode.Checked);
        }

        /// <summary>
        /// The mirror case: Approved true in the initialiser gives a checked node as soon as the
        /// database is bound.
        /// </summary>
        [Test]
        public void Test_SetupNode_ApprovedIsTrue()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = new DBTable("UpdatedTable") { PendingChangeType = ChangeType.Update, Approved = true };
            database.Tables.Add(table);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;

            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Database = database;
            //---------------Test Result -----------------------
            var treeNode = treeViewController.GetBusinessObjectTreeNode(table);
            Assert.IsTrue(treeNode.Checked);
        }

        /// <summary>
        /// Toggling the node's check box writes back to the business object: checking it sets
        /// PendingChangeApproved to true. The precondition also shows that Approved = false in the
        /// initialiser leaves PendingChangeApproved false.
        /// </summary>
        [Test]
        public void Test_NodeCheckChanged_ToTrue_ShouldUpdateApproved()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = new DBTable("UpdatedTable") { PendingChangeType = ChangeType.Update, Approved = false };
            database.Tables.Add(table);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = database;
            //---------------Assert Precondition----------------
            var treeNode = treeViewController.GetBusinessObjectTreeNode(table);
            Assert.IsFalse(treeNode.Checked);
            Assert.IsFalse(table.PendingChangeApproved);
            //---------------Execute Test ----------------------
            treeNode.Checked = true;
            //---------------Test Result -----------------------
            Assert.IsTrue(treeNode.Checked);
            Assert.IsTrue(table.PendingChangeApproved);
        }

        /// <summary>
        /// Clearing the check of an approved table's node must set PendingChangeApproved back to
        /// false, so the link works in both directions.
        /// </summary>
        [Test]
        public void Test_NodeCheckChanged_ToFalse_ShouldUpdateApproved()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = new DBTable("UpdatedTable") { PendingChangeType = ChangeType.Update, Approved = true };
            database.Tables.Add(table);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = database;
            //---------------Assert Precondition----------------
            var treeNode = treeViewController.GetBusinessObjectTreeNode(table);
            Assert.IsTrue(treeNode.Checked);
            Assert.IsTrue(table.PendingChangeApproved);
            //---------------Execute Test ----------------------
            treeNode.Checked = false;
            //---------------Test Result -----------------------
            Assert.IsFalse(treeNode.Checked);
            Assert.IsFalse(table.PendingChangeApproved);
        }

        /// <summary>
        /// The table node's Parent is the "Tables" grouping node. That node stays unchecked even
        /// though its only child table is approved, so a grouping node's check state is not derived
        /// from its children.
        /// </summary>
        [Test]
        public void Test_SetupNode_ForRelationshipNode_WhenChildNodeApprovedIsTrue_ShouldStillBeFalse()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = new DBTable("UpdatedTable") { PendingChangeType = ChangeType.Update, Approved = true };
            database.Tables.Add(table);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = database;
            //---------------Assert Precondition----------------
            ITreeNode treeNode = treeViewController.GetBusinessObjectTreeNode(table);
            // ITreeNode.Parent is used instead of indexing from the root, so the test follows
            // whatever node actually holds the table.
            ITreeNode relationshipTreeNode = treeNode.Parent;
            Assert.AreEqual("Tables", relationshipTreeNode.Text, "(Precondition)Should be the correct node");
            Assert.IsFalse(relationshipTreeNode.Checked);

        }

        /// <summary>
        /// Setting a grouping node's Checked to true is expected to be undone, leaving it
        /// unchecked, and must not approve the table beneath it.
        /// </summary>
        [Test]
        public void Test_RelationshipNode_WhenCheckChanged_ToTrue_ShouldDoNothing()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = new DBTable("UpdatedTable") { PendingChangeType = ChangeType.Update, Approved = false };
            database.Tables.Add(table);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = database;
            //---------------Assert Precondition----------------
            ITreeNode treeNode = treeViewController.GetBusinessObjectTreeNode(table);
            ITreeNode relationshipTreeNode = treeNode.Parent;
            Assert.AreEqual("Tables", relationshipTreeNode.Text);
            Assert.IsFalse(relationshipTreeNode.Checked);
            Assert.IsFalse(table.PendingChangeApproved);
            //---------------Execute Test ----------------------
            relationshipTreeNode.Checked = true;
            //---------------Test Result -----------------------
            Assert.IsFalse(relationshipTreeNode.Checked);
            Assert.IsFalse(table.PendingChangeApproved);
        }

        /// <summary>
        /// Setting it to false is likewise a no-op. The grouping node stays unchecked and the child
        /// table keeps PendingChangeApproved true, so unchecking does not cascade down from a
        /// grouping node.
        /// </summary>
        [Test]
        public void Test_RelationshipNode_WhenCheckChanged_ToFalse_ShouldDoNothing()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = new DBTable("UpdatedTable") { PendingChangeType = ChangeType.Update, Approved = true };
            database.Tables.Add(table);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = database;
            //---------------Assert Precondition----------------
            ITreeNode treeNode = treeViewController.GetBusinessObjectTreeNode(table);
            ITreeNode relationshipTreeNode = treeNode.Parent;
            Assert.AreEqual("Tables", relationshipTreeNode.Text);
            Assert.IsFalse(relationshipTreeNode.Checked);
            Assert.IsTrue(table.PendingChangeApproved);
            //---------------Execute Test ----------------------
            relationshipTreeNode.Checked = false;
            //---------------Test Result -----------------------
            Assert.IsFalse(relationshipTreeNode.Checked);
            Assert.IsTrue(table.PendingChangeApproved);
        }

        /// <summary>
        /// The test factory builds a valid database with exactly one table and
        /// StoredByReverseEngineering set to null. After binding, both the table node and its
        /// Tables parent are expanded. CollapseButton must collapse the table node yet leave the
        /// Tables node open, so the collapse stops at the table level instead of folding the whole
        /// tree.
        /// </summary>
        [Test]
        public void Test_CollapseButtonClick_WhenExpanded_ShouldCollapseAllTableNodes_AndNotCollapseAllNodesHigherInTheTree()
        {
            //---------------Set up test pack-------------------
            var database = TestUtilsDBDatabase.GetTestFactory().WithValue(database1 => database1.StoredByReverseEngineering, null).WithOne(database => database.Tables).CreateValidBusinessObject();
            var table = database.Tables[0];

            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = database;
            //---------------Assert Precondition----------------
            var treeNode = treeViewController.GetBusinessObjectTreeNode(table);
            var parentTreeNode = treeNode.Parent;
            // The preconditions show that binding alone leaves these nodes expanded, so the
            // collapse is a visible change.
            Assert.IsTrue(treeNode.IsExpanded);
            Assert.IsTrue(parentTreeNode.IsExpanded);
            //---------------Execute Test ----------------------
            databaseInfoChangesControl.CollapseButton.PerformClick();
            //---------------Test Result -----------------------
            Assert.IsFalse(treeNode.IsExpanded);
            Assert.IsTrue(parentTreeNode.IsExpanded);
        }

        /// <summary>
        /// Same check for views: the factory adds one view, and that view's node must collapse
        /// while its parent grouping node stays expanded.
        /// </summary>
        [Test]
        public void Test_CollapseButtonClick_WhenExpanded_ShouldCollapseAllViewNodes_AndNotCollapseAllNodesHigherInTheTree()
        {
            //---------------Set up test pack-------------------
            var database = TestUtilsDBDatabase.GetTestFactory().WithValue(database1 => database1.StoredByReverseEngineering, null).WithOne(database => database.Views).CreateValidBusinessObject();
            var view = database.Views[0];

            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = database;
            //---------------Assert Precondition----------------
            var treeNode = treeViewController.GetBusinessObjectTreeNode(view);
            var parentTreeNode = treeNode.Parent;
            Assert.IsTrue(treeNode.IsExpanded);
            Assert.IsTrue(parentTreeNode.IsExpanded);
            //---------------Execute Test ----------------------
            databaseInfoChangesControl.CollapseButton.PerformClick();
            //---------------Test Result -----------------------
            Assert.IsFalse(treeNode.IsExpanded);
            Assert.IsTrue(parentTreeNode.IsExpanded);
        }

        /// <summary>
        /// Collapses the root database node first, then expects ExpandButton to leave every node
        /// under it expanded, as checked by the AssertAllNodesAreExpanded extension.
        /// </summary>
        [Test]
        public void Test_ExpandButtonClick_WhenCollapsed_ShouldExpandToLowestLevelNodes()
        {
            //---------------Set up test pack-------------------
            var database = TestUtilsDBDatabase.GetTestFactory().WithValue(database1 => database1.StoredByReverseEngineering, null).WithOne(database => database.Tables).CreateValidBusinessObject();

            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            var treeViewController = databaseInfoChangesControl.TreeViewController;
            databaseInfoChangesControl.Database = database;
            var rootBusinessObject = treeViewController.RootNodeBusinessObject;
            var databaseTreeNode = treeViewController.GetBusinessObjectTreeNode(rootBusinessObject);
            databaseTreeNode.Collapse();
            //---------------Assert Precondition----------------
            Assert.IsFalse(databaseTreeNode.IsExpanded);
            //---------------Execute Test ----------------------
            databaseInfoChangesControl.ExpandButton.PerformClick();
            //---------------Test Result -----------------------
            databaseTreeNode = treeViewController.GetBusinessObjectTreeNode(rootBusinessObject);
            databaseTreeNode.AssertAllNodesAreExpanded();
        }

        /// <summary>
        /// The column is added through the builder after Database is set, and its node is still
        /// found, so the tree is expected to pick up columns added to a bound table. Both nodes are
        /// unchecked first. Checking the table must then check the Update column's node and set
        /// that column's PendingChangeApproved.
        /// </summary>
        [Test]
        public void Test_SelectTableCheckBox_WithCheck_ShouldCascadeToChildrenWithChangeType_Update()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var updatedTable = database.CreateUpdatedTable();
            var databaseInfoChangesControl = new DatabaseInfoChangesControl { Database = database };
            var dbTableBuilder = new DBTableBuilder(updatedTable);
            var updatedColumn = dbTableBuilder.AddColumn("UpdatedColumn");
            updatedColumn.PendingChangeType = ChangeType.Update;
            var updatedTableNode = databaseInfoChangesControl.TreeViewController.GetBusinessObjectTreeNode(updatedTable);
            // The table node is unchecked before the column node is looked up, so the column's
            // unchecked state does not come from a cascade that runs later.
            updatedTableNode.Checked = false;
            var updatedColumnNode = databaseInfoChangesControl.TreeViewController.GetBusinessObjectTreeNode(updatedColumn);
            updatedColumnNode.Checked = false;

            //---------------Assert Precondition----------------
            Assert.That(updatedTableNode.Checked, Is.False);
            Assert.That(updatedColumnNode.Checked, Is.False);

            //---------------Execute Test ----------------------
            updatedTableNode.Checked = true;

            //---------------Test Result -----------------------
            Assert.That(updatedTableNode.Checked, Is.True, "Table Node has been not been set to true");
            // The failure messages separate the two effects: the table's own approval, and the
            // cascade to the child node and its business object.
            Assert.That(updatedTable.PendingChangeApproved, Is.True, "updatedDBTable has not had PendingChangeApproved");

            Assert.That(updatedColumnNode.Checked, Is.True, "Cascade true to child node failed");
            Assert.That(updatedColumn.PendingChangeApproved, Is.True, "updatedColumn has not had PendingChangeApproved");
        }

        /// <summary>
        /// Same cascade for an added table and an added column, which shows that ChangeType.Add
        /// children are approved along with their parent.
        /// </summary>
        [Test]
        public void Test_SelectTableCheckBox_WithCheck_ShouldCascadeToChildrenWithChangeType_Add()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var addedTable = database.CreateAddedTable();
            var databaseInfoChangesControl = new DatabaseInfoChangesControl { Database = database };
            var dbTableBuilder = new DBTableBuilder(addedTable);
            var addedColumn = dbTableBuilder.AddColumn("AddedColumn");
            addedColumn.PendingChangeType = ChangeType.Add;
            var addedTableNode = databaseInfoChangesControl.TreeViewController.GetBusinessObjectTreeNode(addedTable);
            addedTableNode.Checked = false;
            var addedColumnNode = databaseInfoChangesControl.TreeViewController.GetBusinessObjectTreeNode(addedColumn);
            addedColumnNode.Checked = false;

            //---------------Assert Precondition----------------
            Assert.That(addedTableNode.Checked, Is.False);
            Assert.That(addedColumnNode.Checked, Is.False);

            //---------------Execute Test ----------------------
            addedTableNode.Checked = true;

            //---------------Test Result -----------------------
            Assert.That(addedTableNode.Checked, Is.True, "Table Node has been not been set to true");
            Assert.That(addedTable.PendingChangeApproved, Is.True, "updatedDBTable has not had PendingChangeApproved");

            Assert.That(addedColumnNode.Checked, Is.True, "Cascade true to child node failed");
            Assert.That(addedColumn.PendingChangeApproved, Is.True, "updatedColumn has not had PendingChangeApproved");
        }

        /// <summary>
        /// The database and the table are both new, unapproved Add objects. The node at
        /// Nodes[0].Nodes[0] is the Tables grouping node. Checking the database node is expected to
        /// leave that grouping node unchecked.
        /// </summary>
        [Test]
        public void Test_SelectTableCheckBox_ShouldNotCheckColumnsNotOfType_IMergableBO()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase { PendingChangeApproved = false, PendingChangeType = ChangeType.Add };
            var table = new DBTable { PendingChangeApproved = false , PendingChangeType = ChangeType.Add };
            database.Tables.Add(table);
            var databaseInfoChangesControl = new DatabaseInfoChangesControl { Database = database };
            var databaseNode = databaseInfoChangesControl.TreeViewController.TreeView.Nodes[0];
            var tableNode = databaseInfoChangesControl.TreeViewController.TreeView.Nodes[0].Nodes[0];
            var fTable = databaseInfoChangesControl.TreeViewController.TreeView.Nodes[0].Nodes[0].Nodes[0];
            // The as cast yields null rather than throwing when the Tag is of another type. The
            // test relies on that null to show that the grouping node carries no IMergableBo both
            // before and after the check.
            var mergable = tableNode.Tag as IMergableBo;
            Assert.That(mergable, Is.Null);
            Assert.That(tableNode.Checked, Is.False);

            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            databaseNode.Checked = true;

            //---------------Test Result -----------------------
            var mergable2 = tableNode.Tag as IMergableBo;
            Assert.That(mergable2, Is.Null);
            Assert.That(tableNode.Checked, Is.False);
        }

        [Test]
        [Ignore("REASON")]
        public void Test_SelectTableCheckBox_ShouldCascadeToUCProp()
        {
            var database = new DBDatabase();
            var updatedTable = database.CreateUpdatedTable();
            var dbTableBuilder = new DBTableBuilder(updatedTable);
            dbTableBuilder.AddUniqueKeyColumn("UniqueKeyColumn");
            var uniqueKey = updatedTable.Keys[0];
            var uniqueKeyColumn = uniqueKey.KeyColumns[0];
            uniqueKey.PendingChangeType = ChangeType.Update;
            uniqueKeyColumn.PendingChangeType = ChangeType.Update;
            var databaseInfoChangesControl = new DatabaseInfoChangesControl { Database = database };
            databaseInfoChangesControl.TreeViewController.TreeView.ExpandAll();

            var updatedTableNode = databaseInfoChangesControl.TreeViewController.GetBusinessObjectTreeNode(updatedTable);
            updatedTableNode.Checked = false;
            var updatedUniqueKeyNode = databaseInfoChangesControl.TreeViewController.GetBusinessObjectTreeNode(uniqueKey);
            updatedUniqueKeyNode.Checked = false;
            var updatedUniqueKeyColumnNode = databaseInfoChangesControl.TreeViewController.GetBusinessObjectTreeNode(uniqueKeyColumn);
            updatedUniqueKeyColumnNode.Checked = false;

            Assert.That(uniqueKey.PendingChangeType, Is.Not.EqualTo(ChangeType.None));
            Assert.That(uniqueKeyColumn.PendingChangeType, Is.Not.EqualTo(ChangeType.None));

            //---------------Assert Precondition----------------
            Assert.That(updatedTableNode.Checked, Is.False);
            Assert.That(updatedUniqueKeyColumnNode.Checked, Is.False);
            Assert.That(updatedUniqueKeyNode.Checked, Is.False);

            //---------------Execute Test ----------------------
            updatedTableNode.Checked = true;

            //---------------Test Result -----------------------
            Assert.That(updatedTableNode.Checked, Is.True, "Table Node has been not been set to true");
            Assert.That(updatedUniqueKeyNode.Checked, Is.True, "Cascade true to Unique Key node failed");
            Assert.That(updatedUniqueKeyColumnNode.Checked, Is.True, "Cascade true to Unique Key Column failed");
        }

        [Test]
        [Ignore("REASON")]
        public void Test_CheckTableTrue_ShouldNotCheckColumnsThatHavePendingChangeTypeNone()
        {
            Assert.Fail("Not Yet Implemented");
        }

        [Ignore("REASON")]
        [Test]
        public void Test_WhenUncheckTable_ShouldUncheckAllChildren()
        {
            Assert.Fail("Not Yet Implemented");
        }

        /// <summary>
        /// The tree is fully expanded before the lookup. PendingChangeApproved is set false before
        /// binding, so the node starts unchecked, and checking it must then approve the table.
        /// </summary>
        [Test]
        public void Test_CheckTableNodeTrue_ShouldSetTablePendingChangeApproved_True()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = database.CreateUpdatedTable();
            table.PendingChangeApproved = false;
            var control = new DatabaseInfoChangesControl{Database = database};
            control.TreeViewController.TreeView.ExpandAll();
            var treeNode = control.TreeViewController.GetBusinessObjectTreeNode(table);
            //---------------Assert Precondition----------------
            Assert.IsFalse(table.PendingChangeApproved, "Pre: Should not be approved");
            Assert.IsFalse(treeNode.Checked, "Pre: Should not be checked");
            //---------------Execute Test ----------------------
            treeNode.Checked = true;
            //---------------Test Result -----------------------
            Assert.IsTrue(table.PendingChangeApproved, "Post: Should be approved");
            Assert.IsTrue(treeNode.Checked, "Post: Should be checked");
        }

        /// <summary>
        /// Reverse of the previous test: the table is approved before binding, so its node starts
        /// checked, and clearing the check must set PendingChangeApproved to false.
        /// </summary>
        [Test]
        public void Test_CheckTableFalse_ShouldSetTablePendingChangeApproved_False()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = database.CreateUpdatedTable();
            table.PendingChangeApproved = true;
            var control = new DatabaseInfoChangesControl { Database = database };
            control.TreeViewController.TreeView.ExpandAll();
            var treeNode = control.TreeViewController.GetBusinessObjectTreeNode(table);
            //---------------Assert Precondition----------------
            Assert.IsTrue(table.PendingChangeApproved, "Pre: Should be approved");
            Assert.IsTrue(treeNode.Checked, "Pre: Should be checked");
            //---------------Execute Test ----------------------
            treeNode.Checked = false;
            //---------------Test Result -----------------------
            Assert.IsFalse(table.PendingChangeApproved, "Post: Should not be approved");
            Assert.IsFalse(treeNode.Checked, "Post: Should not be checked");
        }

        /// <summary>
        /// GetColumnWithTable supplies a Delete column with PendingChangeApproved false under an
        /// updated table, so the column node starts unchecked. Checking that node alone must
        /// approve the column.
        /// </summary>
        [Test]
        public void Test_CheckColumnNodeTrue_ShouldSetColumnPendingChangeApproved_True()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var column = this.GetColumnWithTable(database);
            var control = new DatabaseInfoChangesControl { Database = database };
            control.TreeViewController.TreeView.ExpandAll();
            var treeNode = control.TreeViewController.GetBusinessObjectTreeNode(column);
            //---------------Assert Precondition----------------
            Assert.IsFalse(column.PendingChangeApproved, "Pre: Should not be approved");
            Assert.IsFalse(treeNode.Checked, "Pre: Should not be checked");
            //---------------Execute Test ----------------------
            treeNode.Checked = true;
            //---------------Test Result -----------------------
            Assert.IsTrue(treeNode.Checked, "Post: Should be checked");
            Assert.IsTrue(column.PendingChangeApproved, "Post: Should be approved");
        }

        /// <summary>
        /// Uses the same data as the column test above. The node looked up and checked is the
        /// column node, and the column's approval is what the test reads back.
        /// </summary>
        [Test]
        public void Test_CheckTableNodeTrue_WhenHasColumn_ShouldSetColumnPendingChangeApproved_True()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var column = this.GetColumnWithTable(database);
            var control = new DatabaseInfoChangesControl { Database = database };
            control.TreeViewController.TreeView.ExpandAll();
            var treeNode = control.TreeViewController.GetBusinessObjectTreeNode(column);
            //---------------Assert Precondition----------------
            Assert.IsFalse(column.PendingChangeApproved, "Pre: Should not be approved");
            Assert.IsFalse(treeNode.Checked, "Pre: Should not be checked");
            //---------------Execute Test ----------------------
            treeNode.Checked = true;
            //---------------Test Result -----------------------
            Assert.IsTrue(column.PendingChangeApproved, "Post: Should be approved");
            Assert.IsTrue(treeNode.Checked, "Post: Should be checked");
        }

        /// <summary>
        /// ExpandAll runs both before and after the node lookup. Clearing the table node's check
        /// must clear the table's PendingChangeApproved.
        /// </summary>
        [Test]
        public void Test_CheckTableFalse_WhenHasColumn_ShouldSetColumnPendingChangeApproved_False()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var table = database.CreateUpdatedTable();
            table.PendingChangeApproved = true;
            var control = new DatabaseInfoChangesControl { Database = database };
            control.TreeViewController.TreeView.ExpandAll();
            var treeNode = control.TreeViewController.GetBusinessObjectTreeNode(table);
            control.TreeViewController.TreeView.ExpandAll();
            //---------------Assert Precondition----------------
            Assert.IsTrue(table.PendingChangeApproved, "Pre: Should not be approved");
            Assert.IsTrue(treeNode.Checked, "Pre: Should not be checked");
            //---------------Execute Test ----------------------
            treeNode.Checked = false;
            //---------------Test Result -----------------------
            Assert.IsFalse(table.PendingChangeApproved, "Post: Should be approved");
            Assert.IsFalse(treeNode.Checked, "Post: Should be checked");
        }

        /// <summary>
        /// The reverse direction: setting PendingChangeApproved on the column directly, without
        /// touching the tree, must tick its node. The control therefore follows property changes on
        /// the business objects.
        /// </summary>
        [Test]
        public void Test_SetColumnPendingChangeApproved_True_ShouldSetCheckBoxCheckedTrue()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var column = this.GetColumnWithTable(database);
            var control = new DatabaseInfoChangesControl { Database = database };
            control.TreeViewController.TreeView.ExpandAll();
            var treeNode = control.TreeViewController.GetBusinessObjectTreeNode(column);
            //---------------Assert Precondition----------------
            Assert.IsFalse(column.PendingChangeApproved, "Pre: Should not be approved");
            Assert.IsFalse(treeNode.Checked, "Pre: Should not be checked");
            //---------------Execute Test ----------------------
            column.PendingChangeApproved = true;
            //---------------Test Result -----------------------
            Assert.IsTrue(treeNode.Checked, "Post: Should be checked");
            Assert.IsTrue(column.PendingChangeApproved, "Post: Should be approved");
        }

        /// <summary>
        /// Adds a column named "Column" to the given table through DBTableBuilder and marks it as
        /// an unapproved pending delete. Callers rely on the false approval for their unchecked
        /// preconditions.
        /// </summary>
        private DBColumn GetColumn(DBTable dbTable)
        {
            var dbTableBuilder = new DBTableBuilder(dbTable);
            var column = dbTableBuilder.AddColumn("Column");
            column.PendingChangeApproved = false;
            column.PendingChangeType = ChangeType.Delete;
            return column;
        }

        /// <summary>
        /// Creates an updated table in the database and puts the helper column on it, so the column
        /// sits under a table node once the database is bound.
        /// </summary>
        private DBColumn GetColumnWithTable(DBDatabase dbDatabase)
        {
            var table = dbDatabase.CreateUpdatedTable();
            return this.GetColumn(table);
        }

        /// <summary>
        /// DatabaseInfoChangesControlSpy is what the following tests use to call
        /// CallUpdateTreeViewCheckboxes directly. This test checks only that it can be constructed
        /// without a database.
        /// </summary>
        [Test]
        public void Test_Construct_DatabaseIfoChangesControlSpy()
        {
            //---------------Set up test pack-------------------
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            var control = new DatabaseInfoChangesControlSpy();
            //---------------Test Result -----------------------
            Assert.That(control, Is.Not.Null);
        }

        /// <summary>
        /// A database with no tables still yields a single root node. Passing true for that root
        /// must leave it checked, and the call must not add or remove root nodes.
        /// </summary>
        [Test]
        public void Test_CallUpdateTreeViewCheckBoxes_WithTrue_ShouldCheck_Node()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var control = new DatabaseInfoChangesControlSpy {Database = database};
            control.TreeViewController.TreeView.ExpandAll();
            Assert.That(control.TreeViewController.TreeView.Nodes.Count, Is.EqualTo(1));
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            control.CallUpdateTreeViewCheckboxes(control.TreeViewController.TreeView.Nodes[0], true);
            //---------------Test Result -----------------------
            Assert.That(control.TreeViewController.TreeView.Nodes.Count, Is.EqualTo(1));
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Checked, Is.True);
        }

        /// <summary>
        /// Passing false leaves the root unchecked. The count check again guards against the update
        /// rebuilding the top level of the tree.
        /// </summary>
        [Test]
        public void Test_CallUpdateTreeViewCheckBoxes_WithFalse_ShouldUnCheck_Node()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var control = new DatabaseInfoChangesControlSpy { Database = database };
            control.TreeViewController.TreeView.ExpandAll();
            Assert.That(control.TreeViewController.TreeView.Nodes.Count, Is.EqualTo(1));
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            control.CallUpdateTreeViewCheckboxes(control.TreeViewController.TreeView.Nodes[0], false);
            //---------------Test Result -----------------------
            Assert.That(control.TreeViewController.TreeView.Nodes.Count, Is.EqualTo(1));
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Checked, Is.False);
        }

        /// <summary>
        /// With one table, the root has two child nodes, and the first of them holds the one table
        /// node. Passing true for the root must reach two levels down and check the node at
        /// Nodes[0].Nodes[0].Nodes[0], so the update applies to descendants and not only to the
        /// node passed in.
        /// </summary>
        [Test]
        public void Test_CallUpdateTreeViewCheckBoxes_WithTrue_Should_CheckCurrentNodeAndChildren_Nodes()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var dBTable = new DBTable("mytable");
            database.Tables.Add(dBTable);
            
            var control = new DatabaseInfoChangesControlSpy { Database = database };
            Assert.That(control.TreeViewController.TreeView.Nodes.Count, Is.EqualTo(1));
            // These structure asserts fix the indexes used in the result check. If the root's
            // children or their order change, the test fails here first.
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Nodes.Count, Is.EqualTo(2));
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Nodes[0].Nodes.Count, Is.EqualTo(1));
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            control.CallUpdateTreeViewCheckboxes(control.TreeViewController.TreeView.Nodes[0], true);
            //---------------Test Result -----------------------
            Assert.That(control.TreeViewController.TreeView.Nodes.Count, Is.EqualTo(1));
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Checked, Is.True);
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Nodes[0].Nodes[0].Checked, Is.True);
        }

        /// <summary>
        /// Passing false must clear both the root and the table node two levels below it, using the
        /// same tree shape as the previous test.
        /// </summary>
        [Test]
        public void Test_CallUpdateTreeViewCheckBoxes_WithFalse_Should_UnCheckCurrentNodeAndChildrenNodes()
        {
            //---------------Set up test pack-------------------
            var database = new DBDatabase();
            var dBTable = new DBTable("mytable");
            database.Tables.Add(dBTable);

            var control = new DatabaseInfoChangesControlSpy { Database = database };
            Assert.That(control.TreeViewController.TreeView.Nodes.Count, Is.EqualTo(1));
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Nodes.Count, Is.EqualTo(2));
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Nodes[0].Nodes.Count, Is.EqualTo(1));
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            control.CallUpdateTreeViewCheckboxes(control.TreeViewController.TreeView.Nodes[0], false);
            //---------------Test Result -----------------------
            Assert.That(control.TreeViewController.TreeView.Nodes.Count, Is.EqualTo(1));
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Checked, Is.False);
            Assert.That(control.TreeViewController.TreeView.Nodes[0].Nodes[0].Nodes[0].Checked, Is.False);
        }

        /// <summary>
        /// The control is not hosted on a form, and a new control reports Visible as true. Hiding
        /// it must not throw from any handler run on the visibility change, and Visible must then
        /// read back false.
        /// </summary>
        [Test]
        public void Test_VisibleSetter_WhenSetFalse_DoesNotThrowExceptionInVisibleChangeEvent()
        {
            //---------------Set up test pack-------------------
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            Assert.IsTrue(databaseInfoChangesControl.Visible);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Visible = false;
            //---------------Test Result -----------------------
            Assert.IsFalse(databaseInfoChangesControl.Visible);
        }

        /// <summary>
        /// Hides the control and shows it again. The round trip must complete without an exception
        /// and leave Visible true.
        /// </summary>
        [Test]
        public void Test_VisibleSetter_WhenSetTrue_DoesNotThrowExceptionInVisibleChangeEvent()
        {
            //---------------Set up test pack-------------------
            var databaseInfoChangesControl = new DatabaseInfoChangesControl();
            databaseInfoChangesControl.Visible = false;
            Assert.IsFalse(databaseInfoChangesControl.Visible);
            //---------------Assert Precondition----------------
            
            //---------------Execute Test ----------------------
            databaseInfoChangesControl.Visible = true;
            //---------------Test Result -----------------------
            Assert.IsTrue(databaseInfoChangesControl.Visible);
        }

    }
}
