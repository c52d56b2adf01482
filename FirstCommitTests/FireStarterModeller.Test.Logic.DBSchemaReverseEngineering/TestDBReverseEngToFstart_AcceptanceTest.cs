/*
 * Acceptance tests that build a SQL Server test database from a script, reverse-engineer it into a
 * domain model solution and check the result against an expected .fstart file. Setup runs once per
 * fixture and loads the class definitions, an in-memory data accessor and the mergeable business
 * object registry. Each database test resets FMDataStore, recreates the database, runs the schema
 * merge and then the import of database changes, and loads the expected .fstart. It then merges
 * the expected objects into the store that holds the generated solution and compares the two
 * solutions with the registry's DMSolution merger. Teardown drops the last test database, and the
 * path helpers find the script folders from the test assembly's location.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Logic.FsStartLoading;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using NUnit.Framework;
using Firestarter.DB.Schema.Test.Logic;
using Firestarter.DB_DomainModel.Logic;

#endregion

namespace FireStarterModeller.Test.Logic.DBSchemaReverseEngineering
{
    [TestFixture]
    public class TestDBReverseEngToFstart_AcceptanceTest
    {
        
        /// <summary>
        /// Test database helper for the current test; it is assigned by each database test and
        /// never reset to null, so TearDown drops whichever database was assigned most recently.
        /// </summary>
        private TestUtilsDB_SqlServer _utilsDb;

        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Empties the global class definition collection first, so it ends up holding only the
            // base definitions loaded below plus the schema definitions.
            ClassDef.ClassDefs.Clear();
            string clssDefsXml = FireStarter.Base.BOBroker.GetClassDefsXml();

            // Parses the base business object class definitions from XML, using a DtdLoader for
            // validation, and registers them.
            ClassDef.ClassDefs.Add(new Habanero.BO.Loaders.XmlClassDefsLoader(clssDefsXml, new Habanero.BO.Loaders.DtdLoader()).LoadClassDefs());
            ClassDefLoader.LoadSchemaClassDefs();

            // Runs once for the whole fixture, so when a test swaps in a
            // NonValidatingDataAccessorInMemory, that accessor stays in place for every later test
            // in the run.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // Sets up the mergers that the tests later resolve through
            // MergeableBORegistry.Instance to compare two solutions.
            SchemaMerger.SetupMergeableBORegistry();
        }

        [TearDown]
        public virtual void TearDown()
        {
            // Drops the database named by the helper, if a test has created one.
            if (_utilsDb != null) _utilsDb.DropDatabase();
        }

        [Test]
            public void Test_EmptySolution_DBRevEngFromScript_TestFS_OneTableOneUC_OneUCProp_ExpectedMatchFstartIs_TestFS_OneTableOneUC_OneUCProp()
        {
            // Gives each test a fresh FMDataStore, so the solution created below is the only
            // solution in that store.
            FMDataStore.Reset();
            _utilsDb = new TestUtilsDB_SqlServer {TestDatabaseName = "TestFS_OneTableOneUC_OneUCProp"};
            // Removes any database of the same name before the script runs against master to
            // create it again.
            _utilsDb.DropDatabase();

            var sqlScriptRunner = new SqlScriptRunner(_utilsDb);
            sqlScriptRunner.ExecuteScriptAgainstMasterDB(GetDBRevEngDBScriptsDirectory() + @"TestFS_OneTablesOneUC_OneUCProp.sql");

            var solution = SolutionCreator.CreateSolution();
            // This store holds the newly created solution and its objects; the expected objects
            // are added to it later for the comparison.
            DataStoreInMemory solutionDataStore = FMDataStore.FMDataStoreInMemory;
            var reverseEngineeringCreator = new DBToDMReverseEngineeringController(solution);
            // Creates the reverse engineering record for the solution, with default settings and a
            // connection built from the test database configuration.
            var reverseEngineering = reverseEngineeringCreator.CreateReverseEngineeringForSolution(new ReverseEngineeringSettings(), DatabaseConnectionInfo.CreateFromDatabaseConfig(_utilsDb.CreateTestDatabaseConfig()));
            //from ImportSchemaBOPage
            var controller = new DatabaseReverseEnginneringController(reverseEngineering);
            // The merge runs first because it fills the reverse engineering's StoredDatabase, and
            // the import that follows turns those stored tables into classes on the solution.
            controller.RunMerge();
            controller.ImportDBChanges();


            // The loader returns every object in the .fstart file keyed by its Guid.
            Dictionary<Guid, IBusinessObject> allFstartObjects = new FsStartLoader().LoadDataStoreFromFile(GetDBRevEngExpectedFstartsDirectory() + "TestFS_OneTableOneUC_OneUCProp.fstart");

            //just checking if the fstart is right for the test
            var expectedSolution = (DMSolution)allFstartObjects.Values.OfType<DMSolution>().First();
            var fstartDataStore = new DataStoreInMemory { AllObjects = allFstartObjects };
            var mergeableRegistry = MergeableBORegistry.Instance;
            // Adds every expected object into the store that holds the generated solution, so both
            // object graphs sit in one store during the comparison.
            MergeDataStores(solutionDataStore, fstartDataStore);

            Assert.AreEqual(1, solution.AllClasses.Count);
            Assert.AreEqual("ParentTable", solution.AllClasses[0].ClassNameBO);
            // Each column of the first stored table should have become exactly one property of the
            // generated class.
            Assert.AreEqual(reverseEngineering.StoredDatabase.Tables[0].Columns.Count, solution.AllClasses[0].Properties.Count);

            // Copies the expected directory so the comparison does not report a difference on
            // SolutionDirectory, which depends on where the files live.
            solution.SolutionDirectory = expectedSolution.SolutionDirectory;

            var mergeSolution = mergeableRegistry.Resolve<DMSolution>();
            var compareResult = mergeSolution.CompareBusinessObjects((DMSolution)expectedSolution, (DMSolution)solution);
            // CompareFailures supplies the assertion message that lists every difference the
            // comparison found.
            Assert.IsTrue(compareResult.AreEqual, compareResult.CompareFailures());

            // Drops the database straight away; TearDown drops it again through the same helper.
            _utilsDb.DropDatabase();

        }


        /// <summary>
        /// Each case gives the database name, the script that creates it, and the .fstart expected
        /// after reverse engineering into an empty solution.
        /// </summary>
        [TestCase("TestFS_TwoTablesOneRelationship", "TestFS_TwoTablesOneRelationship.sql", "TestFS_TwoTablesOneRelationship.fstart",
           Description = "C00005 - Import Relationship")]
        [TestCase("TestFS_OneTableOneUC_OneUCProp", "TestFS_OneTablesOneUC_OneUCProp.sql", "TestFS_OneTableOneUC_OneUCProp.fstart",
           Description = "C0001 - Import table with UC")]
         [TestCase("TestFS_TwoTablesTwoRelationshipBetweenThem", "TestFS_TwoTablesTwoRelationshipBetweenThem.sql", "TestFS_TwoTablesTwoRelationshipBetweenThem.fstart",
           Description = "C00005A - Import Relationship")]
        [TestCase("TestFS_OneTablesOneUC_TwoUCProps", "TestFS_OneTablesOneUC_TwoUCProps.sql", "TestFS_OneTablesOneUC_TwoUCProps.fstart",
           Description = "C0001 - Import table with composite UC")]
        public void Test_DBRevEngFromScript_SolutionFromEmptySolution_ShouldMatch_SolutionFromFinalFstart(
           string databaseName, string dbScript, string finalFstart)
        {


            // Follows the same steps as the single empty-solution test above, driven by the case
            // parameters.
            FMDataStore.Reset();
            _utilsDb = new TestUtilsDB_SqlServer { TestDatabaseName = databaseName };
            _utilsDb.DropDatabase();

            var scriptRunner = new SqlScriptRunner(_utilsDb);
            scriptRunner.ExecuteScriptAgainstMasterDB(GetDBRevEngDBScriptsDirectory() + dbScript);


            var solution = SolutionCreator.CreateSolution();
            DataStoreInMemory solutionDataStore = FMDataStore.FMDataStoreInMemory;
            var reverseEngineeringCreator = new DBToDMReverseEngineeringController(solution);

            var reverseEngineering = reverseEngineeringCreator.CreateReverseEngineeringForSolution(new ReverseEngineeringSettings(), DatabaseConnectionInfo.CreateFromDatabaseConfig(_utilsDb.CreateTestDatabaseConfig()));
            var controller = new DatabaseReverseEnginneringController(reverseEngineering);
            controller.RunMerge();
            controller.ImportDBChanges();

            Dictionary<Guid, IBusinessObject> allFstartObjects = new FsStartLoader().LoadDataStoreFromFile(GetDBRevEngExpectedFstartsDirectory() + finalFstart);

            var expectedSolution = (DMSolution)allFstartObjects.Values.OfType<DMSolution>().First();
            var fstartDataStore = new DataStoreInMemory { AllObjects = allFstartObjects };

            var mergeableRegistry = MergeableBORegistry.Instance;
            MergeDataStores(solutionDataStore, fstartDataStore);

            // Copies the expected directory so the comparison does not report a difference on it.
            solution.SolutionDirectory = expectedSolution.SolutionDirectory;

            var mergeSolution = mergeableRegistry.Resolve<DMSolution>();
            var compareResult = mergeSolution.CompareBusinessObjects((DMSolution)expectedSolution, (DMSolution)solution);
            Assert.IsTrue(compareResult.AreEqual, compareResult.CompareFailures());
        }



        /// <summary>
        /// Starts from a solution loaded from the one-UC-property .fstart, with a database that has
        /// two UC properties. It runs SchemaMerger and the importer directly instead of going
        /// through the controller, and checks object identity at each step.
        /// </summary>
        [Test]
        public void Test_C00003_StandardSolution_DBRevEngFromScript_TestFS_OneTableOneUC_OneUCProp_ExpectedMatchFstartIs_TestFS_OneTableOneUC_OneUCProp()
        {
            FMDataStore.Reset();
            _utilsDb = new TestUtilsDB_SqlServer { TestDatabaseName = "TestFS_OneTablesOneUC_TwoUCProps" };
            _utilsDb.DropDatabase();
            var sqlScriptRunner = new SqlScriptRunner(_utilsDb);
            sqlScriptRunner.ExecuteScriptAgainstMasterDB(GetDBRevEngDBScriptsDirectory() + @"TestFS_OneTablesOneUC_TwoUCProps.sql");

            // Loads the starting model, which is later merged with the final expected model.
            var fstartDataStore = LoadDataStoreFromFstart(GetDBRevEngExpectedFstartsDirectory() + @"TestFS_OneTableOneUC_OneUCProp.fstart");

            var solution = (DMSolution)fstartDataStore.AllObjects.Values.OfType<DMSolution>().First();
            // Points data access at the loaded store so that finds return the very instances
            // loaded from the file, as the AreSame checks below expect.
            BORegistry.DataAccessor = new NonValidatingDataAccessorInMemory(fstartDataStore);

            Assert.AreEqual(1, solution.AllClasses.Count);

            var reverseEngineeringCreator = new DBToDMReverseEngineeringController(solution);
            var reverseEngineering = reverseEngineeringCreator.CreateReverseEngineeringForSolution(new ReverseEngineeringSettings(), DatabaseConnectionInfo.CreateFromDatabaseConfig(_utilsDb.CreateTestDatabaseConfig()));

            // The reverse engineering created here must belong to the loaded solution.
            Assert.AreEqual(reverseEngineering.SolutionID, solution.SolutionID);
            var dataAccessor = BORegistry.DataAccessor as NonValidatingDataAccessorInMemory;
            var loadedsolution = dataAccessor.DataStoreInMemory.Find<DMSolution>(Criteria.FromPrimaryKey(solution.ID));
            Assert.AreSame(solution, loadedsolution);

            Assert.IsNotNull(solution.ReverseEngineering.StoredDatabase);
            Assert.AreSame(reverseEngineering.StoredDatabase, solution.ReverseEngineering.StoredDatabase);

            //check that database can be loaded 
            var dbDatabase = reverseEngineering.StoredDatabase;
            Assert.IsNotNull(dbDatabase);
            // Looks up the first stored table by primary key through the accessor; it must be the
            // same instance the database holds.
            var table = dataAccessor.DataStoreInMemory.Find<DBTable>(Criteria.FromPrimaryKey(dbDatabase.Tables[0].ID));
            Assert.AreSame(table, dbDatabase.Tables[0]);
            var dmClass = dataAccessor.DataStoreInMemory.Find<DMClass>(Criteria.FromPrimaryKey(solution.AllClasses[0].ID));
            Assert.AreSame(dmClass, solution.AllClasses[0]);

            var dbConnetion = DatabaseConnectionInfo.CreateFromDatabaseConfig(_utilsDb.CreateTestDatabaseConfig());
            // Replaces the connection info with a new instance built from the same test database
            // configuration.
            reverseEngineering.DatabaseConnectionInfo = dbConnetion;

            var merger = new SchemaMerger(reverseEngineering);
            merger.RunMerge();
            var importedDbDatabase = reverseEngineering.StoredDatabase;
            var importedsolution = reverseEngineering.GetSolution();

            // After the merge, the stored database must hold only the one table from the script.
            Assert.AreEqual(1, importedDbDatabase.Tables.Count);
            Assert.AreEqual("ParentTable", importedDbDatabase.Tables[0].TableName);
            Assert.AreEqual(1, solution.AllClasses.Count);
            // The existing class must already be mapped to the merged table, by its TableID.
            Assert.AreEqual(importedDbDatabase.Tables[0].TableID, solution.AllClasses[0].MappedTableID);

            // Builds the importer with the same kind of type mapper and relationship name
            // generator helpers that GetDBChangesImporter wires together.
            var importer = GetDBChangesImporter(importedsolution);
            importer.ImportDBChanges(importedDbDatabase, importedsolution);

            // The import must update the loaded solution in place and not create a new one.
            Assert.AreSame(importedsolution, solution);
            Assert.AreEqual(1, importedsolution.AllClasses.Count);
            Assert.AreEqual(1, solution.AllClasses.Count);

            var finalFstartDataStore = LoadDataStoreFromFstart(GetDBRevEngExpectedFstartsDirectory() + @"TestFS_OneTablesOneUC_TwoUCProps.fstart");
            var expectedSolution = (DMSolution)finalFstartDataStore.AllObjects.Values.OfType<DMSolution>().First();
            // Copies the name so the comparison does not report a difference on SolutionName.
            expectedSolution.SolutionName = solution.SolutionName;

            // Adds the final expected objects into the store that holds the working solution
            // before the comparison.
            MergeDataStores(fstartDataStore, finalFstartDataStore);

            Assert.AreEqual(1, expectedSolution.AllClasses.Count);
            Assert.IsTrue(solution.AllClasses.Count > 0);
            Assert.IsNotNullOrEmpty(solution.AllClasses[0].ClassNameBO);

            solution.SolutionDirectory = expectedSolution.SolutionDirectory;

            var mergeSolution = MergeableBORegistry.Instance.Resolve<DMSolution>();
            var compareResult = mergeSolution.CompareBusinessObjects(expectedSolution, solution);
            Assert.IsTrue(compareResult.AreEqual, compareResult.CompareFailures());
        }

        /// <summary>
        /// Each case gives the database name, its creation script, the .fstart the solution starts
        /// from and the .fstart expected afterwards. For example, the C00003 case starts from one
        /// UC property, while its database has two.
        /// </summary>
        [TestCase("TestFS_TwoTablesOneRelationship", "TestFS_TwoTablesOneRelationship.sql",
            "TestFS_TwoTablesTwoRelationshipBetweenThem.fstart", "TestFS_TwoTablesOneRelationship.fstart",
            Description = "C00006 - Remove Relationship")]
        [TestCase("TestFS_OneTablesOneUC_TwoUCProps", "TestFS_OneTablesOneUC_TwoUCProps.sql",
            "TestFS_OneTableOneUC_OneUCProp.fstart", "TestFS_OneTablesOneUC_TwoUCProps.fstart",
            Description = "C00003 - Add UC Prop")]
        [TestCase("TestFS_OneTableOneUC_OneUCProp", "TestFS_OneTablesOneUC_OneUCProp.sql",
            "TestFS_OneTablesOneUC_TwoUCProps.fstart",
            "TestFS_OneTableOneUC_OneUCProp.fstart",
            Description = "C00004 - Remove UC Prop")]
        public void Test_DBRevEngFromScript_SolutionFromInitialFstart_ShouldMatch_SolutionFromFinalFstart(
               string databaseName, string dbScript, string initialFstart, string finalFstart)
        {
            //setup database
            //create solution from fstart. (with no reverseEngineering and no storedDatabase)
            //run reverseEngineering controller
            //import DB changes
            //compare solution against final fstart

            FMDataStore.Reset();
            _utilsDb = new TestUtilsDB_SqlServer { TestDatabaseName = databaseName };
            _utilsDb.DropDatabase();
            var sqlScriptRunner = new SqlScriptRunner(_utilsDb);
            sqlScriptRunner.ExecuteScriptAgainstMasterDB(GetDBRevEngDBScriptsDirectory() + dbScript);

            var fstartDataStore = LoadDataStoreFromFstart(GetDBRevEngExpectedFstartsDirectory() + initialFstart);
            // Data access must point at the loaded store before the solution is read and reverse
            // engineering is created, so that lookups return these same instances.
            BORegistry.DataAccessor = new NonValidatingDataAccessorInMemory(fstartDataStore);
            var solution = (DMSolution)fstartDataStore.AllObjects.Values.OfType<DMSolution>().First();

            BORegistry.DataAccessor = new NonValidatingDataAccessorInMemory(fstartDataStore);
            var reverseEngineeringCreator = new DBToDMReverseEngineeringController(solution);
            var reverseEngineering = reverseEngineeringCreator.CreateReverseEngineeringForSolution(new ReverseEngineeringSettings(), DatabaseConnectionInfo.CreateFromDatabaseConfig(_utilsDb.CreateTestDatabaseConfig()));

            // CreateReverseEngineeringForSolution must attach the record it returns to the
            // solution.
            Assert.AreSame(reverseEngineering, solution.ReverseEngineering);
            Assert.AreSame(reverseEngineering.DatabaseConnectionInfo, solution.ReverseEngineering.DatabaseConnectionInfo);
            //we create a different dbconnectioninfo here so we can easily compare the to fstarts with differing DEEngineeringIds and THe filas to the base directory
            var dbConnetion = DatabaseConnectionInfo.CreateFromDatabaseConfig(_utilsDb.CreateTestDatabaseConfig());
            // Makes sure the connection info assigned below is a separate instance from the one
            // that reverse engineering created.
            Assert.AreNotSame(dbConnetion,reverseEngineering.DatabaseConnectionInfo);
            reverseEngineering.DatabaseConnectionInfo = dbConnetion;

            // Captured before the merge and import so the test can check afterwards that the
            // solution instance was kept.
            var loadedSolution = reverseEngineering.GetSolution();

            //from ImportSchemaBOPage
            var controller = new DatabaseReverseEnginneringController(reverseEngineering);
            controller.RunMerge();
            controller.ImportDBChanges();

            Assert.AreSame(loadedSolution, solution);

            var finalFstartDataStore = LoadDataStoreFromFstart(GetDBRevEngExpectedFstartsDirectory() + finalFstart);
            var expectedSolution = (DMSolution)finalFstartDataStore.AllObjects.Values.OfType<DMSolution>().First();
            // Copies the name so the comparison does not report a difference on SolutionName.
            expectedSolution.SolutionName = solution.SolutionName;

            // Merges the final expected objects into the initial store that holds the working
            // solution.
            MergeDataStores(fstartDataStore, finalFstartDataStore);


            Assert.IsTrue(solution.AllClasses.Count > 0);
            Assert.IsNotNullOrEmpty(solution.AllClasses[0].ClassNameBO);

            // Copies the expected directory so the comparison does not report a difference on it.
            solution.SolutionDirectory = expectedSolution.SolutionDirectory;

            var mergeSolution = MergeableBORegistry.Instance.Resolve<DMSolution>();
            var compareResult = mergeSolution.CompareBusinessObjects(expectedSolution, solution);
            Assert.IsTrue(compareResult.AreEqual, compareResult.CompareFailures());
        }

        [Test]
        public void Test_GetFireStarterModellerDirectory_WhenAssemblyDirectoryIsUnderSource_ShouldReturnParentDirectoryOfSource()
        {
            // The path is lowercased and contains "source", so it is cut just before that word,
            // leaving "c:\systems\habanero tools\firestarter_modeller\trunk\".
            const string assemblyDirectory = @"C:\systems\Habanero Tools\FireStarter_Modeller\trunk\source\bin\debug\";
            var modellerDirectory = GetFireStarterModellerDirectory(assemblyDirectory);

            Assert.AreEqual(@"c:\systems\habanero tools\firestarter_modeller\trunk\", modellerDirectory);
        }

        [Test]
        public void Test_GetFireStarterModellerDirectory_WhenAssemblyDirectoryIsNotUnderSource_ShouldReturnParentDirectoryOfBin()
        {
            // No "source" appears here, so the cut falls at the first "bin" and leaves the same
            // trunk directory.
            const string assemblyDirectory = @"C:\systems\Habanero Tools\FireStarter_Modeller\trunk\bin\";
            var modellerDirectory = GetFireStarterModellerDirectory(assemblyDirectory);

            Assert.AreEqual(@"c:\systems\habanero tools\firestarter_modeller\trunk\", modellerDirectory);
        }

        /// <summary>
        /// Adds every object from the second store into the first; the second store itself is left
        /// as it was.
        /// </summary>
        private static void MergeDataStores(DataStoreInMemory mergeToDataStore, DataStoreInMemory mergeFromDataStore)
        {
            foreach (IBusinessObject bo in mergeFromDataStore.AllObjects.Values)
            {
                mergeToDataStore.Add(bo);
            }
        }

        /// <summary>
        /// Builds an importer whose property type mapper stores property types on the given
        /// solution and whose relationship names come from RelationshipNameGenerator.
        /// </summary>
        private static IDBChangesImporter GetDBChangesImporter(DMSolution solution)
        {
            IDBTypeToDMPropertyTypeMapper typeMapper = new DBTypeToDMPropertyTypeMapper(new PropertyTypeStorer(solution));
            DBToDMImporterFactory creator = new DBToDMImporterFactory(typeMapper, new RelationshipNameGenerator());
            return creator.CreateDBChangesImporter();
        }

        /// <summary>
        /// Gives the folder of the executing test assembly as a local path.
        /// </summary>
        private static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, so it is parsed and its path unescaped, for example
                // "%20" back to a space, before the file name is stripped off.
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Returns, in lowercase, everything before the first "source", or if there is none,
        /// everything before the first "bin". Both are matched as plain substrings anywhere in the
        /// path. If neither appears, IndexOf returns -1 and Substring throws an
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string GetFireStarterModellerDirectory(string assemblyDirectory)
        {
            const string sourceDirectory = "source";
            const string binDirectory = "bin";
            string directoryInLowerCase = assemblyDirectory.ToLower();
            return directoryInLowerCase.Substring(0, directoryInLowerCase.Contains(sourceDirectory) ? directoryInLowerCase.IndexOf(sourceDirectory) : directoryInLowerCase.IndexOf(binDirectory));
        }

        private static string GetDBRevEngExpectedFstartsDirectory()
        {
            // Expected .fstart files live under the modeller directory found from the assembly
            // location.
            return GetFireStarterModellerDirectory(AssemblyDirectory) +
                   @"TestScripts\DatabaseReverseEngineering\ExpectedfsStarts\";
        }

        private static string GetDBRevEngDBScriptsDirectory()
        {
            // SQL creation scripts live beside the expected .fstart folder under the same modeller
            // directory.
            return GetFireStarterModellerDirectory(AssemblyDirectory) + @"TestScripts\DatabaseReverseEngineering\DBScripts\";
        }

        [Test]
        [Ignore("This test is just here to figure out how to get the inmemory stuff to play nicely together")]
        public void Test_Method()
        {
            FMDataStore.Reset();
            // Replaces the store's contents with the objects read from an absolute file path.
            FMDataStore.FMDataStoreInMemory.AllObjects =
                new FsStartLoader().LoadDataStoreFromFile("F:\\Systems\\Habanero Tools\\FireStarter_Modeller\\TestScripts\\DatabaseReverseEngineering\\ExpectedfsStarts\\TestFS_OneTableOneUC_OneUCProp.fstart");
            // Finds the solution by its name rather than taking the first DMSolution in the store.
            var solution = FMDataStore.FMDataStoreInMemory.Find<DMSolution>(new Criteria("SolutionName", Criteria.ComparisonOp.Equals, "TestFS_OneTableOneUC_OneUCProp"));
            Assert.AreEqual(1, solution.AllClasses.Count);
        }

        /// <summary>
        /// Wraps the objects read from an .fstart file, keyed by Guid, in a new in-memory store
        /// separate from FMDataStore.
        /// </summary>
        private static DataStoreInMemory LoadDataStoreFromFstart(string fileName)
        {
            Dictionary<Guid, IBusinessObject> allFstartObjects = new FsStartLoader().LoadDataStoreFromFile(fileName);
            return new DataStoreInMemory { AllObjects = allFstartObjects };
        }
    }
}
