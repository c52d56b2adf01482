/*
 * NUnit tests for the reverse-engineering wizard controller, which builds a schema from a live
 * database. Fixture setup loads class definitions and registers the Windows control factory once.
 * Each test then swaps in an in-memory data accessor and recreates the MySQL test database. The
 * constructor and property tests check that injected collaborators and the shared
 * ReverseEngineering object reach the wizard steps. The acceptance tests drive a real wizard
 * control through Start and Next and collect any posted message, and because the RunToStep helpers
 * chain, reaching step 3 depends on step 2 succeeding with a valid connection.
 */
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.Logic;
using Firestarter.DB.Schema.UI;
using Firestarter.DB_DomainModel.Logic;
using FireStarterModeller.UI;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.DB;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Test;
using NUnit.Framework;
using Rhino.Mocks;

namespace Firestarter.DB.Schema.Test.UI
{
    //Test ReverseEngineerWizardController
    [TestFixture]
    public class TestDbSchemaReverseEngineerWizardController
    {
        
#pragma warning disable 169
        /// <summary>
        /// The name is read once per type from the MySQL test utilities and reused both for
        /// creating the database and for CreateTestDatabaseConnectionInfo, so the two name the same
        /// database.
        /// </summary>
        private static string _testDatabaseName = new TestUtilsDB_MySql().TestDatabaseName;
#pragma warning restore 169


        /// <summary>
        /// This runs once before any test: class definitions are loaded before business objects are
        /// created, and the control factory is set because the helpers read it from
        /// GlobalUIRegistry.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            TestUtilsDBSchema.LoadClassDefs();
            GlobalUIRegistry.ControlFactory = new ControlFactoryWin();
        }

        /// <summary>
        /// This runs before each test so that every test starts with a fresh in-memory store and a
        /// newly created test database, which RunToStep2 then connects to.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            BORegistry.DataAccessor = new DataAccessorInMemory();
            TestUtilsDBSchema.CreateTestDatabase(_testDatabaseName);
        }

        private static IControlFactory GetControlFactory()
        {
            return GlobalUIRegistry.ControlFactory;
        }

        /// <summary>
        /// Builds connection info through DatabaseConfig with vendor "Mysql", localhost and the
        /// test database name; this is the connection the acceptance helpers hand to the wizard.
        /// </summary>
        public DatabaseConnectionInfo CreateTestDatabaseConnectionInfo()
        {
            var config = new DatabaseConfig("Mysql", "localhost", _testDatabaseName, "root", "root", null);
            return DatabaseConnectionInfo.CreateFromDatabaseConfig(config);
        }

        private static DatabaseConnectionInfo CreateTestDatabaseConnection()
        {
            var connectionInfo = new DatabaseConnectionInfo
                                     {
                                         Vendor = "MySql",
                                         Server = "localhost",
                                         //This is currently because I can't work out the connection isolation stuff
                                         Database = "SchemaInfo_test0",
                                         UserName = "root",
                                         Password = "root"
                                     };

            return connectionInfo;
        }

        private IDBToDMPropertyUpdater GeneratePropertyUpdater()
        {
            return MockRepository.GenerateStub<IDBToDMPropertyUpdater>();
        }

        #region Test Constructor

        /// <summary>
        /// Checks that the constructor keeps the exact instances passed in, comparing by reference
        /// rather than by equality.
        /// </summary>
        [Test] public void Test_Construct()
        {
            //---------------Set up test pack-------------------
            var reverseEngineering = new ReverseEngineering();
            var changesImporter = MockRepository.GenerateStub<IDBChangesImporter>();
            var fireStarterFormsController = MockRepository.GenerateStub<IFireStarterFormsController>();
            GeneratePropertyUpdater();

            //---------------Execute Test ----------------------
            var wizardController = new DbSchemaReverseEngineerWizardController(fireStarterFormsController, reverseEngineering, changesImporter);
            //---------------Test Result -----------------------
            Assert.AreSame(fireStarterFormsController, wizardController.FireStarterFormsController);
            Assert.AreSame(reverseEngineering, wizardController.ReverseEngineering);
            Assert.AreSame(changesImporter, wizardController.DbChangesImporter);
        }
        #endregion

        #region Test SetReverseEngineeringSettings

        /// <summary>
        /// Assigning ReverseEngineering on the controller must also push that same instance into
        /// step 2 and step 3, and both are checked by reference.
        /// </summary>
        [Test] public void Test_SetReverseEngineeringSettings()
        {
            //---------------Set up test pack-------------------
            var reverseEngineering1 = new ReverseEngineering();
            var fireStarterFormsController = MockRepository.GenerateStub<IFireStarterFormsController>();
            // Null is passed for the changes importer, and this test never advances the wizard.
            var reWizardController = new DbSchemaReverseEngineerWizardController(fireStarterFormsController, reverseEngineering1, null);

            //---------------Execute Test ----------------------
            reWizardController.ReverseEngineering = reverseEngineering1;
            //---------------Test Result -----------------------
            Assert.AreSame(reverseEngineering1, reWizardController.ReverseEngineering);
            Assert.AreSame(reverseEngineering1, reWizardController.Step2.ReverseEngineering);
            Assert.AreSame(reverseEngineering1, reWizardController.Step3.ReverseEngineering);
        }

        #endregion

        #region Test WizardController

        /// <summary>
        /// Without any wizard control, the controller is already positioned on the
        /// connection-choosing step, and that step shares the controller's ReverseEngineering
        /// instance.
        /// </summary>
        [Test] public void Test_WizardController_Step1()
        {
            //---------------Set up test pack-------------------
            var reverseEngineering = new ReverseEngineering();
            var fireStarterFormsController = MockRepository.GenerateStub<IFireStarterFormsController>();
            var wizardController = new DbSchemaReverseEngineerWizardController(fireStarterFormsController, reverseEngineering, null);

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreNotEqual(0, wizardController.StepCount);
            Assert.IsInstanceOf(typeof(ChooseDatabaseConnectionWizardStep), wizardController.GetFirstStep());
            Assert.IsInstanceOf(typeof(ChooseDatabaseConnectionWizardStep), wizardController.GetCurrentStep());
            Assert.IsTrue(wizardController.IsFirstStep());
            Assert.IsNotNull(wizardController.ReverseEngineering);
            var chooseDatabaseStep = (ChooseDatabaseConnectionWizardStep)wizardController.GetFirstStep();
            Assert.AreSame(wizardController.ReverseEngineering, chooseDatabaseStep.ReverseEngineering);
        }
        /// <summary>
        /// Start through a real wizard control must leave the wizard on the connection step with
        /// the same ReverseEngineering object attached.
        /// </summary>
        [Test] public void Test_Acceptance_RunToStep1()
        {
            //---------------Set up test pack-------------------
            var reverseEngineering1 = new ReverseEngineering();
            var fireStarterFormsController = MockRepository.GenerateStub<IFireStarterFormsController>();
            var wizardController = new DbSchemaReverseEngineerWizardController(fireStarterFormsController, reverseEngineering1, null);

            //---------------Execute Test ----------------------
            RunToStep1(wizardController);
            //---------------Test Result -----------------------

            Assert.IsInstanceOf(typeof (ChooseDatabaseConnectionWizardStep), wizardController.GetCurrentStep());
            var currentStep = (ChooseDatabaseConnectionWizardStep) wizardController.GetCurrentStep();
            Assert.IsNotNull(currentStep.ReverseEngineering);
            Assert.AreSame(wizardController.ReverseEngineering, currentStep.ReverseEngineering);
        }

        [Test] public void Test_Acceptance_RunToStep2()
        {
            //---------------Set up test pack-------------------
            var reverseEngineering1 = new ReverseEngineering();
            var fireStarterFormsController = MockRepository.GenerateStub<IFireStarterFormsController>();
            var wizardController = new DbSchemaReverseEngineerWizardController(fireStarterFormsController, reverseEngineering1, null);
            string message;

            //---------------Execute Test ----------------------
            RunToStep2(wizardController, out message); //this is last we want to actually set the DatabaseInfo and create the transaction
            //---------------Test Result -----------------------
            Assert.IsNull(message);

            // Having posted no message, the wizard must have advanced to the object-type step,
            // carrying the shared ReverseEngineering instance.
            Assert.IsInstanceOf(typeof (ChooseObjectTypesWizardStep), wizardController.GetCurrentStep());
            var currentStep = (ChooseObjectTypesWizardStep) wizardController.GetCurrentStep();
            Assert.IsNotNull(currentStep.ReverseEngineering);
            Assert.AreSame(wizardController.ReverseEngineering, currentStep.ReverseEngineering);
        }

        /// <summary>
        /// Unlike the earlier acceptance tests, this one gives ReverseEngineering a settings object
        /// before running, and the run moves past the object-type step.
        /// </summary>
        [Test] public void Test_Acceptance_RunToStep3()
        {
            //---------------Set up test pack-------------------
            var reverseEngineering1 = new ReverseEngineering{ReverseEngineeringSettings = new ReverseEngineeringSettings()};
            var fireStarterFormsController = MockRepository.GenerateStub<IFireStarterFormsController>();
            var wizardController = new DbSchemaReverseEngineerWizardController(fireStarterFormsController, reverseEngineering1,
                                                                     null);
            string message;

            //---------------Execute Test ----------------------
            RunToStep3(wizardController, out message); //this is last we want to actually set the DatabaseInfo and create the transaction
            //---------------Test Result -----------------------
            Assert.IsNull(message);
            Assert.IsInstanceOf(typeof (ApproveSchemaChangesWizardStep), wizardController.GetCurrentStep());
            var currentStep = (ApproveSchemaChangesWizardStep) wizardController.GetCurrentStep();
        }

        #endregion

        #region RunToStep Helper Methods

        /// <summary>
        /// Creates a wizard control from the globally registered factory and starts it, which
        /// leaves the controller on its first step; SetupFixture must have set the factory first.
        /// </summary>
        private static IWizardControl RunToStep1(DbSchemaReverseEngineerWizardController wizardController)
        {
            var wizardControl = GlobalUIRegistry.ControlFactory.CreateWizardControl(wizardController);
            wizardControl.Start();
            return wizardControl;
        }

        /// <summary>
        /// Starts the wizard, gives it connection info for the newly created test database, then
        /// calls Next once. The message is whatever the control posted during that Next, or null if
        /// nothing was posted.
        /// </summary>
        private IWizardControl RunToStep2(DbSchemaReverseEngineerWizardController wizardController, out string message)
        {
            //---------------Set up test pack-------------------
            IWizardControl wizardControl = RunToStep1(wizardController);
            string messagePosted = null;
            // The handler keeps only the latest posted string, so if several are posted only the
            // last one is reported.
            wizardControl.MessagePosted += s => messagePosted = s;

            //---------------Execute Test ----------------------
            
            DatabaseConnectionInfo info = CreateTestDatabaseConnectionInfo();
            // The connection is set on the shared ReverseEngineering before Next, so it is in
            // place when the wizard leaves the connection step.
            wizardController.ReverseEngineering.DatabaseConnectionInfo = info;

            wizardControl.Next();
            message = messagePosted;
            //---------------Test Result -----------------------
            return wizardControl;
        }

        /// <summary>
        /// Builds on RunToStep2 and calls Next once more; the message is seeded with step 2's
        /// result, so an earlier message survives when this Next posts nothing.
        /// </summary>
        private IWizardControl RunToStep3(DbSchemaReverseEngineerWizardController wizardController, out string message)
        {
            //---------------Set up test pack-------------------
            IWizardControl wizardControl = RunToStep2(wizardController, out message);
            string messagePosted = message;
            // This adds a second handler; the one from RunToStep2 still fires but writes to its
            // own captured variable, which is no longer read.
            wizardControl.MessagePosted += s => messagePosted = s;

            //---------------Execute Test ----------------------

            wizardControl.Next();
            message = messagePosted;
            //---------------Test Result -----------------------
            return wizardControl;
        }

        #endregion
    }

}
