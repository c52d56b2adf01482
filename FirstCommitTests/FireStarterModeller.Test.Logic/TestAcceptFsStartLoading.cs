/*
 * Acceptance tests for saving business-object data stores to .fstart files and loading them back.
 * GetStandardSolutionWithTestData builds a solution that covers tables, a view, imported classes,
 * lookup lists and UI definitions, saving through whatever DataAccessor is registered in
 * BORegistry at the time. One test writes that store to a temp file with FsStartLoader, reloads it
 * into a new DataStoreInMemory and compares solutions with the registered merger. Another loads
 * the same file name from the non-temp directory and compares it with a freshly built solution.
 * BORegistry.DataAccessor is global state, so each test sets it before building data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Logic.FsStartLoading;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.DB_DomainModel.Logic;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    [TestFixture]
    public class TestAcceptFsStartLoading
    {
        const string STANDARD_PROJECT_FILENAME = "standardProject.fstart";

        [TestFixtureSetUp]
        public void SetupFixture()
        {
            TestUtilsLogic.SetupFixture();
        }

        [TestFixtureTearDown]
        public void TearDownFixture()
        {
            // Only the temp copy written by the round-trip test is removed; the file of the same
            // name in the non-temp loading directory is left in place.
            if (File.Exists(GetFsStartLoadingTempDirectory() + STANDARD_PROJECT_FILENAME))
            {
                File.Delete(GetFsStartLoadingTempDirectory() + STANDARD_PROJECT_FILENAME);
            }
        }

        [SetUp]
        public void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_CanLoad_fsart_FromMemoryResourceFile()
        {
            // Reset clears the shared FMDataStore so the count of 1 below reflects only what the
            // resource stream produced.
            FMDataStore.Reset();
            Assert.IsEmpty(FMDataStore.FMDataStoreInMemory.AllObjects);

            //---------------Load FStart File String-------------------------

            FMDataStore.FMDataStoreInMemory.AllObjects =
                FsStartLoaderSpy.CallLoadDataStore(new MemoryStream(ResourcesForTesting.standardCodeTemplateLibrary));

            //------------Assert Results-----------------
            Assert.IsNotNull(FMDataStore.FMDataStoreInMemory.AllObjects);
            //This is just an existence assertion, the reader and files could contain anything.
            Assert.AreEqual(1, FMDataStore.FMDataStoreInMemory.AllObjects.Count);
        }

        [Test]
        public void Test_CreateSaveStandardProject_LoadProject_AndCompareToStandardProject()
        {
            //---------------Setup In Memory Data Accessor -------------------------
            DataStoreInMemory dataStoreInMemory = CreateInMemoryDataAccessor();

            //---------------Create Standard DataStore -------------------------
            var solution = GetStandardSolutionWithTestData();
            // The solution's Save calls went into dataStoreInMemory because
            // CreateInMemoryDataAccessor registered it first; swapping these two steps would leave
            // the saved file without the solution.
            SaveDataStoreToTempFstart(dataStoreInMemory, STANDARD_PROJECT_FILENAME);

            //------------Assert Results-----------------
            Assert.IsNotNull(solution);
            //---------------Load FStart File Path -------------------------

            DataStoreInMemory loadedDataStore = LoadDataStoreFromTempFstart(STANDARD_PROJECT_FILENAME);
            var dmSolution = loadedDataStore.Find<DMSolution>(solution.ID); // Assuming that the IDs persist, this should be the right records!

            //------------Assert Results-----------------
            Assert.IsNotNull(dmSolution);
            //This is just an existence assertion, the reader and files could contain anything.
            Assert.AreEqual(1, dmSolution.Assemblies.Count, "Solution should have one assembly");
            // The merger is looked up per business-object type, and CompareBusinessObjects returns
            // a result whose AreEqual flag drives the assertion.
            var businessObjectMerger = MergeableBORegistry.Instance.Resolve<DMSolution>();
            
            //---------------Test Result -----
            var areEqual = businessObjectMerger.CompareBusinessObjects(solution, dmSolution).AreEqual;
            Assert.IsTrue(areEqual);
        }

        [Test]
        public void Test_LoadDataStoreFromFile_AndCompareToCreatedStandardProject_ShouldBeSame()
        {
            //---------------Load FStart File Path -------------------------
            DataStoreInMemory loadedDataStore = LoadDataStoreFromFstart(STANDARD_PROJECT_FILENAME);
            
            // Registering the loaded store here means the standard solution built below is saved
            // into this same store rather than a separate one.
            BORegistry.DataAccessor =
                new NonValidatingDataAccessorInMemory(loadedDataStore);

            //---------------Create some Data
            var crit = new Criteria("SolutionName", Criteria.ComparisonOp.Equals, "StdSolutionName");
            // The lookup must run before GetStandardSolutionWithTestData adds a second solution
            // named StdSolutionName to this store.
            var dmSolution = loadedDataStore.Find<DMSolution>(crit);
            // The threshold of 30 objects checks that the file held a populated project, not just
            // a bare solution.
            Assert.Greater(loadedDataStore.AllObjects.Count, 30  , "There should be more than one object in the Datastore");
            Assert.IsNotNull(dmSolution);
            Assert.AreEqual(1, dmSolution.Assemblies.Count, "Solution should have one assembly");

            //------------Assert Results-----------------
            var standardSolutionWithTestData = GetStandardSolutionWithTestData();


            var businessObjectMerger = MergeableBORegistry.Instance.Resolve<DMSolution>();

            var objectsAreEqual = businessObjectMerger.CompareBusinessObjects(standardSolutionWithTestData, dmSolution).AreEqual;
            //---------------Test Result -----
            Assert.IsTrue(objectsAreEqual);
        }


        //-----------------------------Private Methods--------------------------

        private static DMSolution GetStandardSolutionWithTestData()
        {
            var solution = SolutionCreator.CreateSolution();
            // This name is the value the file-load test queries by through its SolutionName
            // criteria.
            solution.SolutionName = "StdSolutionName";
            solution.Save();
            Assert.IsNotNull(solution.DefaultAssembly);
            Assert.AreEqual(1, solution.Assemblies.Count);

            //---------------Create DB Related Tables to be able to create Foreign keys --------------

            DBTable relatedDBTable = new DBTable("RelatedTable");
            // The related table gets only a primary key so that it can serve as the target of the
            // foreign key added to "Table".
            var relatedTableBuilder = new DBTableBuilder(relatedDBTable);
            relatedTableBuilder.AddPrimaryKeyColumn("RelatedTableID");
            //---------------Create DB Tables --------------
            var dbTableBuilder1 = new DBTableBuilder(new DBTable("Table"));
            dbTableBuilder1.AddColumnWithAllPropsSet();
            // These two column names are looked up again by SetupBOLookupList and
            // SetupDBLookupList, so renaming them here breaks those helpers.
            dbTableBuilder1.AddColumn("BOLookupList");
            dbTableBuilder1.AddColumn("DBLookupList");
            dbTableBuilder1.AddForeignKey("FKName", relatedDBTable);
            dbTableBuilder1.AddPrimaryKeyColumn("TableID");
            dbTableBuilder1.AddUniqueKeyColumn("UCColumn");
            dbTableBuilder1.AddAutoIncrementingColumn();
            //---------------Create DB Views --------------
            var dbViewBuilder = new DbViewBuilder(new DBView("DBView"));
            dbViewBuilder.AddColumn("SomeViewColumn");
            //---------------Create DB Database --------------
            var db = TestUtilsDBDatabase.CreateUnsavedValidDBDatabase();
            
            // Both tables and the view must be in the database before it is marked and imported,
            // or no classes are generated for them.
            db.Tables.Add(relatedDBTable);
            db.Tables.Add(dbTableBuilder1.Table);
            db.Views.Add(dbViewBuilder.View);
            //---------------Create Project Stucture -------------------------  
            db.Save();
            //------------Assert Results-----------------
            Assert.AreEqual(2, db.Tables.Count);
            // Two tables and one view confirm the builders' objects were attached before the
            // import step.
            Assert.AreEqual(1, db.Views.Count);

            // Marking every item in the database with the Add change type makes the importer treat
            // the tables and view as new and create classes for them.
            new SolutionTraverser().MarkChangeTypeAdd(db);
            IDBChangesImporter dbChangesImporter = GetDBChangesImporter(solution);
            dbChangesImporter.ImportDBChanges(db, solution);

            // At least two classes are required, consistent with one class for each of the two
            // tables.
            Assert.Greater(solution.AllClasses.Count, 1, "There should be some classes created");
            var dmClass = solution.FindClassByMappedTableName("Table");
            Assert.IsNotNull(dmClass);
            // The assertion requires the import to have produced a property for a column named
            // "DBColumnName" on the class mapped to "Table".
            var dmProperty1 = dmClass.FindBOPropertyByColumnName("DBColumnName");
            Assert.IsNotNull(dmProperty1);
            AssertRulesAreSetOnProperty(dmProperty1);
            
            // Each kind of lookup list goes on a different property: simple on dmProperty1,
            // business-object on the BOLookupList column, database on the DBLookupList column, so
            // all three persist in the file.
            SetupSimpleLookupList(dmProperty1);
            SetupBOLookupList(dmClass);
            SetupDBLookupList(dmClass);
            solution.Save();
            //---------------Create UI -------------------------   
            UIViewCreator uiViewCreator = new UIViewCreator();
            Assert.GreaterOrEqual(dmClass.Properties.Count, 1);
            Assert.GreaterOrEqual(dmClass.Properties.Count, 1);
            // CreateUIView builds the form, tabs, column layouts, grid and grid filter that the
            // assertions below check.
            var uiView = uiViewCreator.CreateUIView(dmClass);
            Assert.IsNotNull(uiView);
            Assert.IsNotNull(uiView.Class);
            Assert.AreEqual(1, dmClass.UIViews.Count);
          
            UIFormInfo uiForm = uiView.UIFormInfo;
            //------------Assert Results-----------------
            Assert.IsNotNull(uiForm);
            Assert.GreaterOrEqual(uiForm.UIFields.Count, 1);
            // Adds one parameter to the first form field so UI parameters are part of the saved
            // data; this relies on the field count checked just above.
            CreateUIParamenter(uiForm);
            Assert.GreaterOrEqual(uiForm.UITabs.Count, 1);
            Assert.GreaterOrEqual(uiForm.UITabs[0].UIColumnLayouts.Count, 1);
            UIGridFilter uiGridFilter = uiView.UIGridInfo.UIGridFilter;
            Assert.IsNotNull(uiGridFilter);
            Assert.GreaterOrEqual(uiGridFilter.UIGridFilterProps.Count, 1);
            //------------Assert Results-----------------
            UIGridInfo uiGridInfo = uiView.UIGridInfo;
            Assert.IsNotNull(uiGridInfo);
            Assert.GreaterOrEqual(uiGridInfo.UIColumns.Count, 1);

            // A final save persists the UI objects created after the previous save.
            solution.Save();
            return solution;
        }

        private static DataStoreInMemory LoadDataStoreFromTempFstart(string fileName)
        {
            // The loader returns a dictionary of business objects keyed by Guid, which is wrapped
            // in a new DataStoreInMemory so it stays separate from the registered store.
            Dictionary<Guid, IBusinessObject> loadedDataStore
                = CreateFstartLoader().LoadDataStoreFromFile(GetFsStartLoadingTempDirectory() +  fileName);
            return new DataStoreInMemory() {AllObjects = loadedDataStore};
        }


        /// <summary>
        /// Same as LoadDataStoreFromTempFstart, but reads from the non-temp loading directory.
        /// </summary>
        private static DataStoreInMemory LoadDataStoreFromFstart(string fileName)
        {
            Dictionary<Guid, IBusinessObject> loadedDataStore
                = CreateFstartLoader().LoadDataStoreFromFile(GetFsStartLoadingDirectory() + fileName);
            return new DataStoreInMemory() { AllObjects = loadedDataStore };
        }

        private static void SaveDataStoreToTempFstart(DataStoreInMemory dataStoreInMemory, string fileName)
        {
            FsStartLoader fsStartLoader = CreateFstartLoader();
            // The path is built by plain concatenation, so the directory string must already end
            // with a separator.
            fsStartLoader.SaveDataStoreToFile(dataStoreInMemory, GetFsStartLoadingTempDirectory() + fileName);
        }
        private static void SaveDataStoreToFstart(DataStoreInMemory dataStoreInMemory, string fileName)
        {
            FsStartLoader fsStartLoader = CreateFstartLoader();
            fsStartLoader.SaveDataStoreToFile(dataStoreInMemory, GetFsStartLoadingDirectory() + fileName);
        }

        private static FsStartLoader CreateFstartLoader()
        {
            // A new loader is created for each call, so no loader state carries between saves and
            // loads.
            return new FsStartLoader();
        }

        private static DataStoreInMemory CreateInMemoryDataAccessor()
        {
            var dataStoreInMemory = new DataStoreInMemory();
            // Sets the global data accessor; every business-object Save after this call writes
            // into the returned store until another accessor is registered.
            BORegistry.DataAccessor = new NonValidatingDataAccessorInMemory(dataStoreInMemory);
            return dataStoreInMemory;
        }

        private static void SetupDBLookupList(DMClass dmClass)
        {
            var dmPropertyWithDBLookupList = dmClass.FindBOPropertyByColumnName("DBLookupList");
            Assert.IsNotNull(dmPropertyWithDBLookupList);
            // Assumes the import created a property for the "DBLookupList" column added in
            // GetStandardSolutionWithTestData.
            dmPropertyWithDBLookupList.LookupList = TestUtilsDMLookupListDatabase.CreateStandardDMLookupListDB();
        }

        private static void SetupBOLookupList(DMClass dmClass)
        {
            var dmPropertyWithBOLookupList = dmClass.FindBOPropertyByColumnName("BOLookupList");
            Assert.IsNotNull(dmPropertyWithBOLookupList);
            // Assumes the import created a property for the "BOLookupList" column added in
            // GetStandardSolutionWithTestData.
            dmPropertyWithBOLookupList.LookupList = TestUtilsDMLookupLisBusinessObject.CreateStandardDMLookupListBO();
        }

        private static void AssertRulesAreSetOnProperty(DMProperty dmProperty1)
        {
            // A default property rule with at least one parameter makes sure rule data is part of
            // the saved solution.
            Assert.IsNotNull(dmProperty1.DefaultPropRule);
            Assert.GreaterOrEqual(dmProperty1.DefaultPropRule.PropRuleParameters.Count, 1);
        }

        private static void SetupSimpleLookupList(DMProperty dmProperty)
        {
            // The simple lookup list is built for the given property and left unsaved; the
            // caller's solution.Save follows.
            dmProperty.LookupList = TestUtilsDMLookupListSimple.CreateUnsavedStandardDMLookupListSimple(dmProperty);
        }

        private static void CreateUIParamenter(UIFormInfo formInfo)
        {
            // Uses the first UI field, so the form must have at least one field before this is
            // called.
            var uiParameter = formInfo.UIFields[0].UIParameters.CreateBusinessObject();
            uiParameter.Name = "UIParameterName";
            uiParameter.Value = "UIParameterValue";
        }

        private static IDBChangesImporter GetDBChangesImporter(DMSolution dmSolution)
        {
            // The type mapper stores property types against the given solution, and the
            // relationship name generator names the relationships created from foreign keys.
            DBToDMImporterFactory dbToDMImporterFactory = new DBToDMImporterFactory(
                new DBTypeToDMPropertyTypeMapper(new PropertyTypeStorer(dmSolution)),
                new RelationshipNameGenerator());
            
            return dbToDMImporterFactory.CreateDBChangesImporter();
        }

        private static string GetFsStartLoadingDirectory()
        {
            // Returns the directory holding the .fstart files that are read as input, as opposed
            // to the temp directory used for round-trip output.
            return FsStartTestindDirectory.GetFsStartLoadingDirectory();
        }

        private static string GetFsStartLoadingTempDirectory()
        {
            return FsStartTestindDirectory.GetFsStartLoadingTempDirectory();
        }
    }
}
