using System;
using System.Windows.Forms;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.DB.Schema.UI;
using Firestarter.DB_DomainModel.Logic;
using FireStarterModeller.BO;
using FireStarterModeller.UI.ViewEditor;
using FireStarterModeller.UI.Wizards;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Unity;
using Unity.Injection;
using DockStyle = System.Windows.Forms.DockStyle;
using FormStartPosition = System.Windows.Forms.FormStartPosition;
using IUnityContainer = Microsoft.Practices.Unity.IUnityContainer;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// The program's start: the one place that creates and wires the program's parts.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Sets up the program and runs its main window until it is closed.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Visual styles must be set before any form is created. Setup runs before
            // CreateMainForm because the main form reads Solution and
            // GlobalUIRegistry.ControlFactory.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Setup();
            Application.Run(CreateMainForm());
        }

        /// <summary>
        /// Gets the solution (the domain model) that the main window works on.
        /// </summary>
        public static DMSolution Solution { get; private set; }

        /// <summary>
        /// Gets the container that the program's parts resolve their model objects from (e.g. the post-load repair of
        /// a solution creates the reverse relationships it lacks from it).
        /// </summary>
        public static IUnityContainer Container { get; private set; }

        /// <summary>
        /// Loads the class definitions, keeps the business objects in memory, shows errors in a message box and
        /// creates a new solution with one assembly as its default and the common property types. Sets up the
        /// container: a relationship (IDMRelationship) is a new DMRelationship. The screens are Windows Forms controls.
        /// </summary>
        public static void Setup()
        {
            // The class definitions are loaded before any business object is created or any
            // ClassDef.Get is made.
            SchemaClassDefLoader.LoadClassDefs();
            ModelClassDefLoader.LoadClassDefs();
            // Business objects live in memory, so Save keeps them there and nothing is written to
            // a database.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            SchemaMerger.SetupMergeableBORegistry();
            GlobalRegistry.UIExceptionNotifier = new FormExceptionNotifier();
            GlobalUIRegistry.ControlFactory = new ControlFactoryWin();
            Container = new Microsoft.Practices.Unity.UnityContainer();
            // An empty InjectionConstructor makes Unity use DMRelationship's parameterless
            // constructor.
            Container.RegisterType<IDMRelationship, DMRelationship>(new InjectionConstructor());
            Solution = new DMSolution("Solution") {DefaultAssembly = new DMAssembly("Solution.BO")};
            // FindOrCreate leaves a type that already exists alone instead of adding it again.
            foreach (var typeName in new[] {"String", "Int32", "Int64", "Int16", "Byte", "Boolean", "DateTime", "Decimal", "Double", "Single", "Guid", "TimeSpan", "Byte[]"})
            {
                DMPropertyType.FindOrCreate(Solution, "System", typeName);
            }
            // This commits the new solution, its default assembly and the property types together.
            Solution.Save();
        }

        /// <summary>
        /// Creates the main window: the solution's classes on the left; the selected class, its properties (with the
        /// selected property's rule), relationships, unique constraints and UI views, the default assembly and the solution's
        /// tree in tabs on the right.
        /// </summary>
        public static Form CreateMainForm()
        {
            IControlFactory factory = GlobalUIRegistry.ControlFactory;
            var solutionControl = new DMSolutionControl(factory) {Dock = DockStyle.Left, Width = 320};
            var classEditor = new DMClassEditorControl(factory) {Dock = DockStyle.Fill};
            var propertiesGrid = factory.CreateEditableGridControl();
            var propRuleControl = new DMPropRuleControl(factory) {Dock = DockStyle.Bottom, Height = 200};
            var relationshipsControl = new DMRelationshipsControl(factory) {Dock = DockStyle.Fill};
            var uniqueConstraintsGrid = factory.CreateEditableGridControl();
            var uniqueConstraintControl = new DMUniqueConstraintPropertiesControl(factory) {Dock = DockStyle.Bottom, Height = 250};
            var viewsEditor = new XmlUIViewsEditorControl(factory, new FireStarterFormsController(factory));
            var tabs = new TabControl {Dock = DockStyle.Fill};
            AddTab(tabs, "Class", classEditor);
            AddTab(tabs, "Properties", (Control) propertiesGrid, propRuleControl);
            AddTab(tabs, "Relationships", relationshipsControl);
            AddTab(tabs, "Unique Constraints", (Control) uniqueConstraintsGrid, uniqueConstraintControl);
            AddTab(tabs, "Views", viewsEditor);
            AddTab(tabs, "Assembly", new ProjectAssemblyInfoControl(factory) {BusinessObject = Solution.DefaultAssembly, Dock = DockStyle.Fill});
            AddTab(tabs, "Solution", new ViewAllDomainObjectsInSolution(factory) {DMSolution = Solution, Dock = DockStyle.Fill});
            new BOSelectorAndEditorManager(propertiesGrid, propRuleControl);
            uniqueConstraintsGrid.BusinessObjectSelected += delegate
            {
                uniqueConstraintControl.UniqueConstraint = (DMUniqueConstraint) uniqueConstraintsGrid.SelectedBusinessObject;
            };
            // The handler is subscribed before the solution is set at the end, so a selection
            // raised while setting it still reaches the editors.
            solutionControl.BusinessObjectSelected += delegate(object sender, BOEventArgs e)
            {
                var dmClass = (DMClass) e.BusinessObject;
                classEditor.BusinessObject = dmClass;
                relationshipsControl.Class = dmClass;
                // With no class selected, an empty collection clears the grid instead of leaving
                // the previous class's properties in it.
                propertiesGrid.BusinessObjectCollection = dmClass == null ? new BusinessObjectCollection<DMProperty>() : dmClass.Properties;
                // The type column's source is rebuilt on every selection from the solution's
                // current property types, so types added since are listed. This needs a
                // "PropertyTypeID" column and a "ComboLookup" UI definition.
                var typeColumn = (IDataGridViewComboBoxColumn) propertiesGrid.Grid.Columns["PropertyTypeID"];
                typeColumn.DataSource = new ReadOnlyDataSetProvider(Solution.PropertyTypes).GetDataTable(ClassDef.Get<DMPropertyType>().GetUIDef("ComboLookup").UIGrid);
                typeColumn.DisplayMember = "PropertyTypeName";
                typeColumn.ValueMember = "PropertyTypeID";
                uniqueConstraintsGrid.BusinessObjectCollection = dmClass == null ? new BusinessObjectCollection<DMUniqueConstraint>() : dmClass.UniqueConstraints;
                viewsEditor.EditUIViews(dmClass);
            };
            solutionControl.Solution = Solution;
            solutionControl.DeleteClicked += delegate { ShowDeleteClassWizard(solutionControl); };
            var menu = new MenuStrip();
            var modelMenu = new ToolStripMenuItem("&Model");
            modelMenu.DropDownItems.Add("Create &subclass…", null, delegate { solutionControl.CreateSubClass(); });
            modelMenu.DropDownItems.Add("&Reverse engineer database…", null, delegate
            {
                ReverseEngineerDatabase();
                // The solution is reassigned so that the class list shows the imported classes.
                solutionControl.Solution = Solution;
            });
            menu.Items.Add(modelMenu);
            var form = new Form {Text = "FireStarter Modeller", Width = 1100, Height = 768, StartPosition = FormStartPosition.CenterScreen};
            // The Fill control is added first and the menu last. Windows Forms docks the
            // last-added control first, so the menu takes the top, the solution control the left,
            // and the tabs the rest.
            form.Controls.Add(tabs);
            form.Controls.Add(solutionControl);
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;
            return form;
        }

        /// <summary>
        /// Reads a database into the solution with the reverse-engineering wizard: the first time with new settings and
        /// a new connection (which the user fills in, or picks a saved one), later with the solution's reverse
        /// engineering; Finish imports the approved changes.
        /// </summary>
        public static void ReverseEngineerDatabase()
        {
            var controller = new DBToDMReverseEngineeringController(Solution);
            ReverseEngineering reverseEngineering = controller.CreateReverseEngineeringForSolution(new ReverseEngineeringSettings(), new DatabaseConnectionInfo());
            DbSchemaReverseEngineeringWizardControl.ShowDBReverseEngineeringWizard(new FireStarterFormsController(GlobalUIRegistry.ControlFactory),
                reverseEngineering, controller.CreateDBToDMImporterFactory().CreateDBChangesImporter());
        }

        /// <summary>
        /// Shows the wizard that deletes the class selected in the solution control, with what goes with it.
        /// </summary>
        private static void ShowDeleteClassWizard(DMSolutionControl solutionControl)
        {
            DMClass dmClass = solutionControl.DMClass;
            // With no class selected there is nothing to delete, so no wizard opens.
            if (dmClass == null) return;
            IWizardForm wizardForm = GlobalUIRegistry.ControlFactory.CreateWizardForm(new DeleteDMClassWizardController(dmClass));
            wizardForm.Text = "Delete class '" + dmClass + "'";
            wizardForm.Width = 600;
            wizardForm.Height = 400;
            wizardForm.ShowDialog();
        }

        private static void AddTab(TabControl tabs, string text, params Control[] controls)
        {
            var tab = new TabPage(text);
            // At least one control is required. The first always fills, and the later ones keep
            // their own dock. Because they are added after it, they dock first, and the fill takes
            // what remains.
            controls[0].Dock = DockStyle.Fill;
            tab.Controls.AddRange(controls);
            tabs.TabPages.Add(tab);
        }
    }
}
