/*
 * Drives the reverse-engineering wizard through its real WinForms controls against the live test
 * database. Before each test, SetUp clears loaded business objects, reruns Program.Setup and
 * reloads the database from SchemaMergeTests.sql. It also routes UI exception notifications into a
 * list, so a test can assert that none occurred. Helpers build the wizard as the main window does,
 * fill the connection step's editor fields, click buttons with PerformClick and flatten tree nodes
 * into text. The tests cover a full import into Program.Solution, refusals and back navigation on
 * the first step, the changes tree's context menu, the warnings dialog on Finish, and a second run
 * after the database is altered.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.UI;
using Firestarter.DB_DomainModel.Logic;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using FireStarterModeller.UI.DatabaseConnection;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>The reverse-engineering wizard against the MariaDB test database of App.config (SchemaMergeTests.sql's tables).</summary>
    [TestFixture]
    public class ReverseEngineeringWizardTests : IExceptionNotifier
    {
        /// <summary>
        /// Holds "title: message" for each exception reported through Notify. SetUp installs this
        /// fixture as GlobalRegistry.UIExceptionNotifier and empties the list, so an empty list
        /// after Finish means nothing was reported.
        /// </summary>
        private readonly List<string> _errors = new List<string>();
        /// <summary>
        /// Host window for the control under test; it is created in each SetUp and disposed in
        /// TearDown.
        /// </summary>
        private Form _form;

        /// <summary>
        /// Reads connection details for the test database from the test assembly's appSettings.
        /// </summary>
        private static string Setting(string key) { return ConfigurationManager.AppSettings[key]; }

        /// <summary>
        /// Receives exceptions the UI would otherwise show to the user. furtherMessage is dropped;
        /// only the title and the exception's own message are kept.
        /// </summary>
        public void Notify(Exception ex, string furtherMessage, string title) { _errors.Add(title + ": " + ex.Message); }

        [SetUp]
        public void SetUp()
        {
            // Loaded objects are cleared before Setup so business objects built by an earlier test
            // are not found again through the object manager.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
            GlobalRegistry.UIExceptionNotifier = this;
            _errors.Clear();
            // The script is read from the test output directory and run before every test.
            // RunAgainAfter's ALTER statements change these same tables.
            RunSql(File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "SchemaMergeTests.sql")));
            _form = new Form {Width = 900, Height = 700};
        }

        [TearDown]
        public void TearDown() { _form.Dispose(); }

        /// <summary>
        /// Opens a new connection through the same DatabaseConnectionInfo path the wizard uses. It
        /// sends the whole text as one command, so a script with several semicolon-separated
        /// statements goes through a single ExecuteNonQuery call.
        /// </summary>
        private static void RunSql(string sql)
        {
            var info = new DatabaseConnectionInfo {Vendor = "MySql", Server = Setting("TestDbServer"), Port = Setting("TestDbPort"),
                Database = Setting("TestDbName"), UserName = Setting("TestDbUser"), Password = Setting("TestDbPassword")};
            using (var connection = info.CreateDatabaseConfig().GetDatabaseConnection().GetConnection())
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>The reverse engineering that the main window's command creates: new settings and a new connection.</summary>
        private static ReverseEngineering CreateReverseEngineering()
        {
            return new DBToDMReverseEngineeringController(Program.Solution)
                .CreateReverseEngineeringForSolution(new ReverseEngineeringSettings(), new DatabaseConnectionInfo());
        }

        /// <summary>The wizard as ShowDBReverseEngineeringWizard makes it, on a shown form.</summary>
        private IWizardControl ShowWizard(ReverseEngineering reverseEngineering)
        {
            // The importer passed in is the one Finish uses to turn approved schema changes into
            // classes in Program.Solution, which the tests then inspect.
            var control = new DbSchemaReverseEngineeringWizardControl(new FireStarterFormsController(GlobalUIRegistry.ControlFactory), reverseEngineering,
                new DBToDMReverseEngineeringController(Program.Solution).CreateDBToDMImporterFactory().CreateDBChangesImporter());
            control.Dock = System.Windows.Forms.DockStyle.Fill;
            _form.Controls.Add(control);
            _form.Show();
            // Returns the first WizardControlWin inside the wizard control. That object exposes
            // the buttons and the WizardController the tests drive.
            return Find<WizardControlWin>(control);
        }

        private static T Find<T>(Control control) where T : class
        {
            // Depth-first, pre-order search: the control itself is returned if it matches,
            // otherwise each child subtree is searched in Controls order. Select is lazy, so
            // FirstOrDefault stops at the first subtree that finds a match; the result is null
            // when none does.
            return control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(found => found != null);
        }

        private static void Type(DatabaseConnectionGridAndEditorControl editor, string propertyName, string text)
        {
            // Sets the text of the input control bound to one property, standing in for typing
            // into the editor.
            editor.EditorPanelInfo.FieldInfos[propertyName].InputControl.Text = text;
        }

        private static void EnterConnection(IWizardControl wizard, string password)
        {
            // Valid only while the connection step is current; the cast throws if the wizard is on
            // another step.
            var editor = ((ChooseDatabaseConnectionWizardStep) wizard.WizardController.GetCurrentStep()).DatabaseConnectionInfoControl;
            Type(editor, "Vendor", "MySql");
            Type(editor, "Server", Setting("TestDbServer"));
            Type(editor, "Port", Setting("TestDbPort"));
            Type(editor, "Database", Setting("TestDbName"));
            Type(editor, "UserName", Setting("TestDbUser"));
            // The password is a parameter so a test can enter a wrong one and see the step refuse
            // it.
            Type(editor, "Password", password);
        }

        /// <summary>
        /// Button.PerformClick runs the button's Click handlers as a user click would; the cast
        /// relies on the Windows Forms implementation of IButton.
        /// </summary>
        private static void Click(IButton button) { ((Button) button).PerformClick(); }

        private static List<string> VisibleNodes(TreeNodeCollection nodes)
        {
            // Flattens the tree in pre-order, each node's text followed by its descendants',
            // collapsed nodes included; a customer node with child email gives [customer, email].
            return nodes.Cast<TreeNode>().SelectMany(node => new[] {node.Text}.Concat(VisibleNodes(node.Nodes))).ToList();
        }

        [Test]
        public void Wizard_ConnectionSettingsAndApproval_FinishImportsTheTablesIntoTheSolution()
        {
            var wizard = ShowWizard(CreateReverseEngineering());
            EnterConnection(wizard, Setting("TestDbPassword"));
            Click(wizard.NextButton);
            var settingsStep = (ChooseObjectTypesWizardStep) wizard.WizardController.GetCurrentStep();
            ((CheckBox) settingsStep.ReverseEngineeringSettingsPanelInfo.FieldInfos["ImportViews"].InputControl).Checked = false;
            Click(wizard.NextButton);
            var approveStep = (ApproveSchemaChangesWizardStep) wizard.WizardController.GetCurrentStep();
            var tree = Find<DatabaseInfoTreeViewWin>(approveStep);
            // IsSubsetOf is used because the tree also holds other nodes such as folders and
            // columns; the foreign key is shown with its table in brackets.
            CollectionAssert.IsSubsetOf(new[] {"customer", "basket", "email", "fk_basket_customer (basket)"}, VisibleNodes(tree.Nodes));
            Assert.AreEqual(0, approveStep.StoredDatabase.Views.Count);
            // The approval step must also be the object the ImageStackControl currently shows.
            Assert.AreSame(approveStep, Find<ImageStackControl>(_form).CurrentObject);
            Click(wizard.FinishButton);
            CollectionAssert.IsEmpty(_errors);
            var customer = Program.Solution.AllClasses.Cast<DMClass>().Single(dmClass => dmClass.ClassNameBO == "Customer");
            // Intersect limits the check to these three names, since the class may hold further
            // properties.
            CollectionAssert.AreEquivalent(new[] {"Email", "Name", "Active"}, customer.Properties.Select(property => property.PropertyName).Intersect(new[] {"Email", "Name", "Active"}));
            Assert.AreEqual("Baskets", customer.RelationshipsDM.Single().RelationshipName);
            Assert.AreEqual(2, Program.Solution.AllClasses.Count);
        }

        [Test]
        public void FirstStep_RefusesNoConnectionAndWrongPassword_WithTheirMessages_PreviousGoesBackToIt()
        {
            // Built directly with a null importer and no connection info, so the first Next finds
            // no connection and posts SelectConnectionMessage.
            var reverseEngineering = new ReverseEngineering {ReverseEngineeringSettings = new ReverseEngineeringSettings()};
            var controller = new DbSchemaReverseEngineerWizardController(new FireStarterFormsController(GlobalUIRegistry.ControlFactory), reverseEngineering, null);
            var wizard = GlobalUIRegistry.ControlFactory.CreateWizardControl(controller);
            var messages = new List<string>();
            wizard.MessagePosted += messages.Add;
            _form.Controls.Add((Control) wizard);
            _form.Show();
            wizard.Start();
            Click(wizard.NextButton);
            // Connection info is supplied only after that first refusal, so the next Next reaches
            // the actual login, which fails with the wrong password.
            reverseEngineering.DatabaseConnectionInfo = new DatabaseConnectionInfo();
            EnterConnection(wizard, "wrong");
            Click(wizard.NextButton);
            // Both refusals keep the wizard on Step1. messages[0] comes from the missing
            // connection, messages[1] from the failed login.
            Assert.AreSame(controller.Step1, controller.GetCurrentStep());
            Assert.AreEqual(ChooseDatabaseConnectionWizardStep.SelectConnectionMessage, messages[0]);
            StringAssert.StartsWith(DatabaseConnectionInfo.ConnectionFailedMessage, messages[1]);
            Assert.IsFalse(wizard.FinishButton.Enabled);
            EnterConnection(wizard, Setting("TestDbPassword"));
            Click(wizard.NextButton);
            Assert.AreSame(controller.Step2, controller.GetCurrentStep());
            Click(wizard.PreviousButton);
            Assert.AreSame(controller.Step1, controller.GetCurrentStep());
            Assert.IsFalse(wizard.PreviousButton.Enabled);
            // Going forward with a valid connection and back again posts nothing more, so only the
            // two refusals are recorded.
            Assert.AreEqual(2, messages.Count);
        }

        /// <summary>
        /// Records the call instead of opening the popup menu, so a right click can be tested
        /// without a real menu appearing.
        /// </summary>
        private class ContextMenuControllerWithoutPopup : DatabaseInfoContextMenuController
        {
            public ContextMenuControllerWithoutPopup(DatabaseInfoTreeViewWin treeView) : base(treeView) { }
            public bool Shown;
            protected override void ShowContextMenu(TreeViewWin treeView, System.Drawing.Point clickLocation) { Shown = true; }
        }

        [Test]
        public void ChangesTree_RightClickOnAnAddedColumn_OffersToMergeARenamedColumn()
        {
            var table = new DBTable {TableName = "t", PendingChangeType = FireStarter.Base.ChangeType.Update};
            table.Columns.Add(new DBColumn("c") {PendingChangeType = FireStarter.Base.ChangeType.Add});
            var tree = new DatabaseInfoTreeViewWin {Dock = System.Windows.Forms.DockStyle.Fill};
            new TreeViewController(tree).LoadTreeView(table, 3);
            var contextMenu = new ContextMenuControllerWithoutPopup(tree);
            _form.Controls.Add(tree);
            _form.Show();
            var columnNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(node => node.Text == "Columns").Nodes[0];
            // The click lands five pixels inside the column node's bounds so the tree's hit test
            // finds that node. The right click must both select it and call ShowContextMenu.
            tree.PerformMouseClick(new MouseEventArgs(MouseButtons.Right, 1, columnNode.Bounds.X + 5, columnNode.Bounds.Y + 5, 0));
            Assert.IsTrue(contextMenu.Shown);
            Assert.AreSame(columnNode, tree.SelectedNode);
            // For an added column, the first menu item is disabled and the second enabled.
            Assert.AreEqual(new[] {false, true}, contextMenu.TreeViewContextMenu.MenuItems.Cast<MenuItem>().Select(item => item.Enabled));
        }

        [Test]
        public void Finish_WarningsAnsweredNo_CancelsTheImport()
        {
            var wizard = ShowWizard(CreateReverseEngineering());
            EnterConnection(wizard, Setting("TestDbPassword"));
            Click(wizard.NextButton);
            Click(wizard.NextButton);
            ((ApproveSchemaChangesWizardStep) wizard.WizardController.GetCurrentStep()).StoredDatabase.GetTable("basket").PendingChangeApproved = false;
            var warnings = new List<string>();
            var timer = new Timer {Interval = 200};
            // Finish shows the warnings form and waits on it, so Click does not return until the
            // form closes. This timer ticks on the UI message loop while the form is open, copies
            // its list and answers No. It stops itself first so it acts only once.
            timer.Tick += delegate
            {
                timer.Stop();
                // The most recently opened form is taken to be the warnings form, since it opens
                // after _form.
                var form = Application.OpenForms.Cast<Form>().Last();
                warnings.AddRange(Find<ListBox>(form).Items.Cast<string>());
                Click(Find<ButtonGroupControlWin>(form)["No"]);
            };
            timer.Start();
            Click(wizard.FinishButton);
            StringAssert.Contains("fk_basket_customer", warnings.Single());
            // Answering No cancels the import: the solution has no classes and keeps its default
            // assembly name.
            CollectionAssert.IsEmpty(Program.Solution.AllClasses);
            Assert.AreEqual("Solution.BO", Program.Solution.DefaultAssembly.Name);
        }

        [Test]
        public void ErrorsForm_ListsTheWarnings_YesClosesItWithYes()
        {
            // Builds the form from a single warning-level error; the list shows each error
            // prefixed with its level.
            var form = (Form) new FireStarterFormsController(GlobalUIRegistry.ControlFactory).CreateShowErrorsForm(
                new IBOError[] {new BOError("Class has no key", ErrorLevel.Warning)}, "Warnings Reported", "There were warnings.", "Continue?");
            form.Show();
            Assert.AreEqual("Warning: Class has no key", Find<ListBox>(form).Items[0]);
            Click(Find<ButtonGroupControlWin>(form)["Yes"]);
            Assert.AreEqual(System.Windows.Forms.DialogResult.Yes, form.DialogResult);
        }

        /// <summary>Imports the database with the wizard, alters it, and runs the wizard again up to its last step.</summary>
        private IWizardControl RunAgainAfter(string alterSql)
        {
            var wizard = ShowWizard(CreateReverseEngineering());
            EnterConnection(wizard, Setting("TestDbPassword"));
            Click(wizard.NextButton);
            Click(wizard.NextButton);
            Click(wizard.FinishButton);
            RunSql(alterSql);
            // The first wizard is removed before a second one is built over the same
            // Program.Solution. No connection is entered on this run, so its first Next can only
            // succeed with details kept in the solution from the first import.
            _form.Controls.Clear();
            wizard = ShowWizard(CreateReverseEngineering());
            Click(wizard.NextButton);
            Click(wizard.NextButton);
            return wizard;
        }

        [Test]
        public void SecondRun_RenamedColumnMergedWithItsRemovedColumn_KeepsItsPropertyMappedToTheNewName()
        {
            var wizard = RunAgainAfter("ALTER TABLE customer CHANGE name full_name VARCHAR(50);");
            var table = ((ApproveSchemaChangesWizardStep) wizard.WizardController.GetCurrentStep()).StoredDatabase.GetTable("customer");
            var added = table.Columns.Single(column => column.ColumnName == "full_name");
            var candidates = DatabaseInfoContextMenuController.GetPotentialRenamedBOsFor(added);
            // Merging the added full_name with the removed name it replaces turns the pair into
            // one column marked Rename, named full_name.
            DatabaseInfoContextMenuController.MergeRenamedBOs(candidates.Single(), added);
            Assert.AreEqual("full_name", table.Columns.Single(column => column.PendingChangeType == FireStarter.Base.ChangeType.Rename).ColumnName);
            Click(wizard.FinishButton);
            var customer = Program.Solution.AllClasses.Cast<DMClass>().Single(dmClass => dmClass.ClassNameBO == "Customer");
            // The Name property survives and now maps to full_name. A count of four shows no extra
            // property was made for the renamed column.
            Assert.AreEqual("full_name", customer.Properties.Single(property => property.PropertyName == "Name").MappedDBColumnName);
            Assert.AreEqual(4, customer.Properties.Count);
        }

        [Test]
        public void SecondRun_AfterAlterTable_TreeShowsOnlyTheChangedItems_FinishImportsThem()
        {
            var wizard = RunAgainAfter("ALTER TABLE customer ADD phone VARCHAR(20);");
            var changesControl = ((ApproveSchemaChangesWizardStep) wizard.WizardController.GetCurrentStep()).DatabaseInfoChangesControl;
            ((CheckBox) ((Control) changesControl.FilterPanel).Controls.Cast<Control>().Single(box => box.Text == "Unchanged")).Checked = false;
            var tree = Find<DatabaseInfoTreeViewWin>(changesControl);
            CollectionAssert.DoesNotContain(VisibleNodes(tree.Nodes), "basket");
            CollectionAssert.Contains(VisibleNodes(tree.Nodes), "phone");
            CollectionAssert.DoesNotContain(VisibleNodes(tree.Nodes), "email");
            Click(wizard.FinishButton);
            CollectionAssert.IsEmpty(_errors);
            var customer = Program.Solution.AllClasses.Cast<DMClass>().Single(dmClass => dmClass.ClassNameBO == "Customer");
            Assert.IsNotNull(customer.Properties.SingleOrDefault(property => property.PropertyName == "Phone"));
        }
    }
}
