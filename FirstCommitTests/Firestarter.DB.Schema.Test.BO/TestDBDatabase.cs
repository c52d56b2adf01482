using System;
using System.Collections.Generic;
using System.Diagnostics;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.Test.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.DB;
using NUnit.Framework;
using RandomValueGen = Habanero.Testability.RandomValueGen;

namespace Firestarter.DB.Schema.Test.BO
{
    /// <summary>
    /// This is the test class for Firestarter.DB.Schema.BO.DBDatabase
    /// 
    /// 
    /// </summary>
    [TestFixture]
    public class TestDBDatabase : Logic.TestBase
    {
        #region Setup & Teardown

        /// <summary>
        /// This method is run once for the test fixture.
        /// Sets the app config and clears the object manager
        /// </summary>
        [TestFixtureSetUp]
        public void SetupTestFixture()
        {
            TestFixtureSetup();
        }

        #endregion

        /// <summary>
        /// Keys are exact test method names and values are the reason shown by Assert.Ignore.
        /// Nothing in this class adds entries, so every test runs unless one is added here.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        /// <summary>
        /// Tests the ToString of the DBDatabase class to ensure the correct properties are displayed.
        /// In this case, the DatabaseName is displayed.
        /// </summary>
        [Test]
        public void Test_ToString()
        {
            //--------------Setup test pack------------------
            DBDatabase dbDatabase = TestUtilsDBDatabase.CreateUnsavedValidDBDatabase();
            // Without a non-null name, a null ToString result would match a null name and the test
            // would pass trivially.
            Assert.IsNotNull(dbDatabase.DatabaseName);
            //--------------Execute Test ---------------------
            String result = dbDatabase.ToString();
            //--------------Test Result ----------------------
            //expect the database name
            Assert.AreEqual(dbDatabase.DatabaseName, result);
        }

        [Test]
        public void Test_GetTable_WhenHasTableShouldReturnTable()
        {
            //--------------Setup Test ----------------------
            DBDatabase dbDatabase = TestUtilsDBDatabase.GetTestFactory()
                .WithOne<DBTable>(database => database.Tables)
                .CreateValidBusinessObject();
            // The lookup uses the table's own generated name, so the test does not depend on what
            // the factory generates.
            DBTable dbTable = dbDatabase.Tables[0];
            string tableName = dbTable.TableName;

            //--------------Assert PreConditions--------------
            Assert.AreEqual(1, dbDatabase.Tables.Count);
            //--------------Execute Test ---------------------
            DBTable returnedTable = dbDatabase.GetTable(tableName);
            //--------------Test Results ---------------------
            Assert.AreSame(dbTable, returnedTable);
        }

        [Test]
        public void Test_GetTable_WhenOneTable_DiffName_ShouldReturnNull()
        {
            //--------------Setup Test ----------------------
            DBDatabase dbDatabase = TestUtilsDBDatabase.GetTestFactory()
                .WithOne<DBTable>(database => database.Tables)
                .CreateValidBusinessObject();
            // The table must exist so that the miss comes from the name and not from an empty
            // Tables list.
            DBTable dbTable = dbDatabase.Tables[0]; //Just let this one be created.  Don't need to use it.
            // This relies on the random name differing from the generated table name.
            string tableName = GetRandomString();

            //--------------Assert PreConditions--------------
            Assert.AreEqual(1, dbDatabase.Tables.Count);
            //--------------Execute Test ---------------------
            DBTable returnedTable = dbDatabase.GetTable(tableName);
            //--------------Test Results ---------------------
            Assert.IsNull(returnedTable);
        }

        [Test]
        public void Test_GetView_WhenHasViewShouldReturnView()
        {
            //--------------Setup Test ----------------------
            DBDatabase dbDatabase = TestUtilsDBDatabase.GetTestFactory()
                .WithOne<DBView>(database => database.Views)
                .CreateValidBusinessObject();
            DBView dbView = dbDatabase.Views[0];
            // GetView is looked up by the view's TableName property, the same property tables use.
            string tableName = dbView.TableName;

            //--------------Assert PreConditions--------------
            Assert.AreEqual(1, dbDatabase.Views.Count);
            //--------------Execute Test ---------------------
            DBView returnedView = dbDatabase.GetView(tableName);
            //--------------Test Results ---------------------
            Assert.AreSame(dbView, returnedView);
        }

        [Test]
        public void Test_GetView_WhenOneView_DiffName_ShouldReturnNull()
        {
            //--------------Setup Test ----------------------
            DBDatabase dbDatabase = TestUtilsDBDatabase.GetTestFactory()
                .WithOne<DBView>(database => database.Views)
                .CreateValidBusinessObject();
            // The view must exist so that the null comes from the name mismatch and not from an
            // empty Views list.
            DBView dbView = dbDatabase.Views[0];//Just let this one be created.  Don't need to use it.
            string tableName = GetRandomString();

            //--------------Assert PreConditions--------------
            Assert.AreEqual(1, dbDatabase.Views.Count);
            //--------------Execute Test ---------------------
            DBView returnedView = dbDatabase.GetView(tableName);
            //--------------Test Results ---------------------
            Assert.IsNull(returnedView);
        }

        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        private void CheckIfTestShouldBeIgnored()
        {
            // GetFrame(1) is the method that called this one, so the lookup only works when a test
            // calls it directly. A call through another helper would look up that helper's name
            // instead.
            string testName = new StackTrace().GetFrame(1).GetMethod().Name;
            // The lookup is case-sensitive and needs the whole method name, e.g.
            // "Test_SaveDBDatabase".
            if (_ignoreList.ContainsKey(testName))
                Assert.Ignore("The developer has chosen to ignore this test: " + testName + ", Reason: " + _ignoreList[testName]);
        }

        /// <summary>
        /// Tests the construction of the class with default values
        /// </summary>
        [Test]
        public void Test_CreateDBDatabaseWithDefaults()
        {
            CheckIfTestShouldBeIgnored();

            DBDatabase dbDatabase = new DBDatabase();

            //check the default values of the properties
            Assert.IsNotNull(dbDatabase.DatabaseID);
            // The generated default ID must have the type declared in the property definition.
            Assert.IsInstanceOf(dbDatabase.Props["DatabaseID"].PropertyType, dbDatabase.DatabaseID);
            Assert.IsNull(dbDatabase.DatabaseName);
            Assert.IsNull(dbDatabase.Catalog);
            Assert.IsNull(dbDatabase.Schema);
            // Unlike the name, catalog and schema, PendingChangeType gets a non-null default on
            // construction.
            Assert.IsNotNull(dbDatabase.PendingChangeType);
            Assert.IsInstanceOf(dbDatabase.Props["PendingChangeType"].PropertyType, dbDatabase.PendingChangeType);
        }

        /// <summary>
        /// Tests inserting a new DBDatabase business object into the database
        /// </summary>
        [Test]
        public void Test_SaveDBDatabase()
        {
            CheckIfTestShouldBeIgnored();

            DBDatabase dbDatabase = TestUtilsDBDatabase.CreateUnsavedValidDBDatabase();
            // A new object is required here so that the save below is an insert and not an update.
            Assert.IsTrue(dbDatabase.Status.IsNew);

            // Determine the number of entries in the database before adding
            BusinessObjectCollection<DBDatabase> dbDatabaseCol = new BusinessObjectCollection<DBDatabase>();
            dbDatabaseCol.LoadAll();
            // This expects an empty store at the start. A DBDatabase left behind by another test
            // makes the count 1 here and 2 after the save.
            Assert.AreEqual(0, dbDatabaseCol.Count);

            //**Save**

            //Save the DBDatabase object to the database
            dbDatabase.Save();
            // After a successful save the object is no longer new, so a second Save would update
            // it.
            Assert.IsFalse(dbDatabase.Status.IsNew);

            //Check that the new object is in the database by comparing the number of entries
            dbDatabaseCol.LoadAll();
            // The collection is reloaded from the store, so the count reflects the save and not
            // the instance held in memory.
            Assert.AreEqual(1, dbDatabaseCol.Count);
        }

        
        /// <summary>
        /// Tests loading a new DBDatabase business object from the database
        /// </summary>
        [Test]
        public void Test_LoadDBDatabase()
        {
            CheckIfTestShouldBeIgnored();

            //------Setup------
            DBDatabase dbDatabase = TestUtilsDBDatabase.CreateSavedDBDatabase();

            //**Load**
            DBDatabase loadedDBDatabase = Broker.GetBusinessObject<DBDatabase>(dbDatabase.ID);

            //Test that the objects properties are set correctly
            Assert.AreEqual(dbDatabase.DatabaseID, loadedDBDatabase.DatabaseID);
            Assert.AreEqual(dbDatabase.DatabaseName, loadedDBDatabase.DatabaseName);
            Assert.AreEqual(dbDatabase.Catalog, loadedDBDatabase.Catalog);
            Assert.AreEqual(dbDatabase.Schema, loadedDBDatabase.Schema);
            Assert.AreEqual(dbDatabase.PendingChangeType, loadedDBDatabase.PendingChangeType);
            // Approved is a nullable bool, so equality also covers a null value that round-trips.
            Assert.AreEqual(dbDatabase.Approved, loadedDBDatabase.Approved);
        }

        /// <summary>
        /// Tests attempting to delete a DBDatabase business object from the database
        /// </summary>
        [Test]
        public void Test_DeleteDBDatabase()
        {
            CheckIfTestShouldBeIgnored();

            //------Setup------
            DBDatabase dbDatabase = TestUtilsDBDatabase.CreateSavedDBDatabase();

            //delete the business object and save
            dbDatabase.MarkForDelete();
            dbDatabase.Save();

            //Check that the object is removed in the database
            try
            {
                Broker.GetBusinessObject<DBDatabase>(dbDatabase.ID);
                // Assert.Fail throws an assertion exception, not
                // BusObjDeleteConcurrencyControlException, so it is not swallowed by the catch
                // below when the load does not throw.
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // Both fragments are matched verbatim against the framework message, so any
                // rewording of that message breaks this test.
                StringAssert.Contains(
                    "A Error has occured since the object you are trying to refresh has been deleted by another user",
                    ex.Message
                    );
                StringAssert.Contains(
                    "There are no records in the database for the Class: DBDatabase",
                    ex.Message
                    );
            }
        }

        /// <summary>
        /// Tests updating a DBDatabase business object and saving it to the database
        /// </summary>
        [Test]
        public void Test_UpdateDBDatabase()
        {
            CheckIfTestShouldBeIgnored();

            //------Setup------
            DBDatabase dbDatabase = TestUtilsDBDatabase.CreateSavedDBDatabase();

            //--update the properties--
            object databaseName = RandomValueGen.GetRandomString(1, 255);
            // A minimum length of 1 guarantees a non-empty name. The values are held as object so
            // that AreEqual compares them boxed against the loaded properties.
            dbDatabase.DatabaseName = (string) databaseName;

            object catalog = RandomValueGen.GetRandomString();
            dbDatabase.Catalog = (string) catalog;

            object schema = RandomValueGen.GetRandomString();
            dbDatabase.Schema = (string) schema;

            object approved = RandomValueGen.GetRandomBoolean();
            // Unboxing a boxed bool to bool? is valid, so this cast never fails.
            dbDatabase.Approved = (bool?) approved;

            //save the propeties
            dbDatabase.Save();

            //clear the objects and garbage collect to make sure the old object is reloaded
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            // This runs after the manager is cleared and collection is forced, so the load below
            // reads from the store instead of reusing the cached instance.
            TestUtilsDomain.WaitForGC();

            //**Update**
            DBDatabase loadedDBDatabase = Broker.GetBusinessObject<DBDatabase>(dbDatabase.ID);

            //Test that the objects properties are set correctly
            Assert.AreEqual(databaseName, loadedDBDatabase.DatabaseName);
            Assert.AreEqual(catalog, loadedDBDatabase.Catalog);
            Assert.AreEqual(schema, loadedDBDatabase.Schema);
            Assert.AreEqual(approved, loadedDBDatabase.Approved);
        }    
        
        /// <summary>
        /// Tests the setters and getters
        /// </summary>
        [Test]
        public void Test_PropertyGetters()
        {
            CheckIfTestShouldBeIgnored();
            DBDatabase dbDatabase = new DBDatabase();

            //--update the properties--
            object databaseName = RandomValueGen.GetRandomString(1, 255);
            // This test uses only typed properties in both directions; the name-based tests below
            // cover the string property names.
            dbDatabase.DatabaseName = (string) databaseName;

            object catalog = RandomValueGen.GetRandomString();
            dbDatabase.Catalog = (string) catalog;

            object schema = RandomValueGen.GetRandomString();
            dbDatabase.Schema = (string) schema;

            object approved = RandomValueGen.GetRandomBoolean();
            dbDatabase.Approved = (bool?) approved;

            //Test that the objects properties are correct
            Assert.AreEqual(databaseName, dbDatabase.DatabaseName);
            Assert.AreEqual(catalog, dbDatabase.Catalog);
            Assert.AreEqual(schema, dbDatabase.Schema);
            Assert.AreEqual(approved, dbDatabase.Approved);
        }

        /// <summary>
        /// Tests the setters and getters use the correct property names
        /// </summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            DBDatabase dbDatabase = new DBDatabase();

            //--update the properties--
            object databaseName = RandomValueGen.GetRandomString(1, 255);
            dbDatabase.DatabaseName = (string) databaseName;

            object catalog = RandomValueGen.GetRandomString();
            dbDatabase.Catalog = (string) catalog;

            object schema = RandomValueGen.GetRandomString();
            dbDatabase.Schema = (string) schema;

            object approved = RandomValueGen.GetRandomBoolean();
            dbDatabase.Approved = (bool?) approved;

            //Test that the objects properties are correct
            Assert.AreEqual(databaseName, dbDatabase.GetPropertyValue("DatabaseName"));
            Assert.AreEqual(catalog, dbDatabase.GetPropertyValue("Catalog"));
            Assert.AreEqual(schema, dbDatabase.GetPropertyValue("Schema"));
            Assert.AreEqual(approved, dbDatabase.GetPropertyValue("Approved"));
        }      
      
        /// <summary>
        /// Tests the setters use the correct property names
        /// </summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            DBDatabase dbDatabase = new DBDatabase();

            //--update the properties--
            object databaseName = RandomValueGen.GetRandomString(1, 255);
            // Setting by name and reading through typed getters catches a getter wired to the
            // wrong property name.
            dbDatabase.SetPropertyValue("DatabaseName", databaseName);

            object catalog = RandomValueGen.GetRandomString();
            dbDatabase.SetPropertyValue("Catalog", catalog);

            object schema = RandomValueGen.GetRandomString();
            dbDatabase.SetPropertyValue("Schema", schema);

            object approved = RandomValueGen.GetRandomBoolean();
            dbDatabase.SetPropertyValue("Approved", approved);

            //Test that the objects properties are correct
            Assert.AreEqual(databaseName, dbDatabase.DatabaseName);
            Assert.AreEqual(catalog, dbDatabase.Catalog);
            Assert.AreEqual(schema, dbDatabase.Schema);
            Assert.AreEqual(approved, dbDatabase.Approved);
        }

        /// <summary>
        /// Tests setting some properties to null
        /// </summary>
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            CheckIfTestShouldBeIgnored();

            //------Setup------
            DBDatabase dbDatabase = TestUtilsDBDatabase.CreateSavedDBDatabase();

            //--update the properties--
            dbDatabase.Catalog = null;
            dbDatabase.Schema = null;
            // Approved is nullable, so null must be stored and reloaded as null rather than false.
            dbDatabase.Approved = null;

            //save the propeties
            dbDatabase.Save();

            //clear the objects and garbage collect to make sure the old object is reloaded
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            // Like the update test, this forces a reload from the store so the nulls are checked
            // after persistence.
            TestUtilsDomain.WaitForGC();

            //**Update**
            DBDatabase loadedDBDatabase = Broker.GetBusinessObject<DBDatabase>(dbDatabase.ID);

            //Test that the objects properties are set correctly
            Assert.IsNull(loadedDBDatabase.Catalog);
            Assert.IsNull(loadedDBDatabase.Schema);
            Assert.IsNull(loadedDBDatabase.Approved);
        }

        /// <summary>
        /// Tests not setting the compulsory properties
        /// </summary>
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();

            // BORegistry.DataAccessor is static, so this in-memory accessor stays in place for
            // later tests unless the base setup replaces it.
            BORegistry.DataAccessor = new DataAccessorInMemory();

            DBDatabase dbDatabase = TestUtilsDBDatabase.CreateUnsavedValidDBDatabase();

            //no DatabaseID is set.
            dbDatabase.DatabaseID = null;

            //try to save the object without the compulsory properties set
            try
            {
                dbDatabase.Save();
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                // This matches only part of the validation message, so the test is tied to that
                // wording and that field label.
                StringAssert.Contains("FSDatabaseID' is a compulsory field and has no value", ex.Message);
            }
        }

        ///<summary>
        /// Tests the read write rules of the properties to ensure properties that should not be changed could not be changed.
        ///</summary>
        [Test]
        public void Test_ReadWriteRules()
        {
            CheckIfTestShouldBeIgnored();

            ClassDef classDef = ClassDef.Get<DBDatabase>();
            // WriteNew means DatabaseID can be set only before the object is first saved. All the
            // other listed properties stay ReadWrite. The rules are compared by their enum names
            // as text.
            Assert.AreEqual("WriteNew", classDef.PropDefColIncludingInheritance["DatabaseID"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["DatabaseName"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Catalog"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Schema"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["PendingChangeType"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Approved"].ReadWriteRule.ToString());
        }


        /// <summary>
        /// Tests the reset of a non-ID primary key. The reset of this type of primary key should use
        ///  a search on the the primary key to check that the new primary key value does not
        ///  already exist in the database.
        /// Note: On save/insert, the reset uses unique ID rather than checking that the
        ///  primary key value already exist (see tests: Test_SaveInsertNewBo_*ID_UniquenessNotChecked
        /// </summary>
        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
        }      
      
        /// <summary>
        /// Test loading a single related property using stored by relationship
        /// </summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_StoredByReverseEngineering()
        {
            CheckIfTestShouldBeIgnored();

            // Tests that replace the data accessor keep their saves in memory, so the reload
            // proves the broker resolves relationships from that store.
            BORegistry.DataAccessor = new DataAccessorInMemory();

            //------Setup------
            DBDatabase database1 = TestUtilsDBDatabase.CreateSavedDBDatabase();
            ReverseEngineering reverseEngineering1 = TestUtilsReverseEngineering.CreateSavedReverseEngineering();

            database1.StoredByReverseEngineering = reverseEngineering1;   //creates the related object in memory
            // Saving persists the relationship's key so that the reload below can resolve
            // StoredByReverseEngineering from the store.
            database1.Save();

            //clear loaded objects to test that the related objects are reloaded
            BusinessObjectManager.Instance.ClearLoadedObjects();

            //garbage collect to make sure the old objects are reloaded
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            //**Load**

            ReverseEngineering reloadedReverseEngineering = Broker.GetBusinessObject<ReverseEngineering>(reverseEngineering1.ID);
            DBDatabase loadedDatabase = Broker.GetBusinessObject<DBDatabase>(database1.ID);

            // database1 and reverseEngineering1 are still referenced by locals, so GC.Collect
            // cannot reclaim them. These asserts compare those old instances with the ones loaded
            // after the manager was cleared.
            Assert.AreEqual(reverseEngineering1, loadedDatabase.StoredByReverseEngineering);
            Assert.AreEqual(reloadedReverseEngineering, loadedDatabase.StoredByReverseEngineering);
            Assert.AreEqual(reloadedReverseEngineering, database1.StoredByReverseEngineering);
        }
        
         /// <summary>
        /// Test loading a multiple related property using table
        /// </summary>
        [Test]
        public void Test_LoadThroughMultipleRelationship_Tables()
        {
            CheckIfTestShouldBeIgnored();

            BORegistry.DataAccessor = new DataAccessorInMemory();

            //------Setup------
            DBDatabase database1 = TestUtilsDBDatabase.CreateSavedDBDatabase();
            DBTable table1 = TestUtilsDBTable.CreateUnsavedValidDBTable();
            // The foreign key is set directly rather than by adding to Tables, so the count below
            // shows that the relationship is resolved from DatabaseID.
            table1.DatabaseID = database1.DatabaseID;

            table1.Save();

            //clear loaded objects to test that the related objects are reloaded
            BusinessObjectManager.Instance.ClearLoadedObjects();

            //garbage collect to make sure the old objects are reloaded
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            //relationship should be saved
            Assert.AreEqual(1, database1.Tables.Count);
            
            //**Load**
            DBTable reloadedTable = Broker.GetBusinessObject<DBTable>(table1.ID);
            DBDatabase loadedDatabase = Broker.GetBusinessObject<DBDatabase>(database1.ID);

            Assert.AreEqual(1, loadedDatabase.Tables.Count);
            Assert.AreEqual(table1, loadedDatabase.Tables[0]);
            // Both the pre-clear table and the freshly loaded table must match the entry the
            // reloaded database exposes.
            Assert.AreEqual(reloadedTable, loadedDatabase.Tables[0]);
            // database1 was loaded before the manager was cleared, yet its Tables must equal the
            // freshly loaded table.
            Assert.AreEqual(reloadedTable, database1.Tables[0]);
        }

        /// <summary>
        /// Test loading a multiple related property using view
        /// </summary>
        [Test]
        public void Test_LoadThroughMultipleRelationship_Views()
        {
            CheckIfTestShouldBeIgnored();

            BORegistry.DataAccessor = new DataAccessorInMemory();

            //------Setup------
            DBDatabase database1 = TestUtilsDBDatabase.CreateSavedDBDatabase();
            DBView view1 = TestUtilsDBView.CreateUnsavedValidDBView();
            // The foreign key is set directly, so Views must be resolved from DatabaseID rather
            // than from an in-memory add.
            view1.DatabaseID = database1.DatabaseID;

            view1.Save();

            //clear loaded objects to test that the related objects are reloaded
            BusinessObjectManager.Instance.ClearLoadedObjects();

            //garbage collect to make sure the old objects are reloaded
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            //relationship should be saved
            Assert.AreEqual(1, database1.Views.Count);

            //**Load**
            DBView reloadedView = Broker.GetBusinessObject<DBView>(view1.ID);
            DBDatabase loadedDatabase = Broker.GetBusinessObject<DBDatabase>(database1.ID);

            Assert.AreEqual(1, loadedDatabase.Views.Count);
            // Both the pre-clear view and the freshly loaded view must match the entry the
            // reloaded database exposes.
            Assert.AreEqual(view1, loadedDatabase.Views[0]);
            Assert.AreEqual(reloadedView, loadedDatabase.Views[0]);
            // database1 was loaded before the manager was cleared, yet its Views must equal the
            // freshly loaded view.
            Assert.AreEqual(reloadedView, database1.Views[0]);
        }


    }
}
