using System;
using System.Windows.Forms;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Win;
using Unity;
using Unity.Injection;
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
        /// creates a new solution with one assembly as its default; the screens draw Windows Forms controls. Sets up the container: a relationship
        /// (IDMRelationship) is a new DMRelationship.
        /// </summary>
        public static void Setup()
        {
            SchemaClassDefLoader.LoadClassDefs();
            ModelClassDefLoader.LoadClassDefs();
            BORegistry.DataAccessor = new DataAccessorInMemory();
            SchemaMerger.SetupMergeableBORegistry();
            GlobalRegistry.UIExceptionNotifier = new FormExceptionNotifier();
            Container = new Microsoft.Practices.Unity.UnityContainer();
            Container.RegisterType<IDMRelationship, DMRelationship>(new InjectionConstructor());
            Solution = new DMSolution("Solution") {DefaultAssembly = new DMAssembly("Solution.BO")};
            Habanero.Faces.Base.GlobalUIRegistry.ControlFactory = new ControlFactoryWin();
        }

        /// <summary>
        /// Creates the main window.
        /// </summary>
        public static Form CreateMainForm()
        {
            return new Form {Text = "FireStarter Modeller", Width = 1024, Height = 768, StartPosition = FormStartPosition.CenterScreen};
        }
    }
}
