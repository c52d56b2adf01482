/*
 * NUnit tests for the DatabaseConnectionInfo business object: construction defaults, property
 * access, persistence through the Habanero broker, class-definition rules, its relationship to
 * ReverseEngineering, and conversion to a Habanero DatabaseConfig. The fixture setup runs once
 * before any test. Most tests begin by calling CheckIfTestShouldBeIgnored, which looks up the
 * calling test's name in _ignoreList and skips the test if it is listed. Persistence tests build
 * objects through the TestUtilsDatabaseConnectionInfo helpers and save them through whatever data
 * accessor is registered in BORegistry. Tests that must prove a value came from storage clear the
 * object manager and force garbage collection before loading again. Two tests replace the
 * registry-wide data accessor with a fresh in-memory one, which also affects tests that run after
 * them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.DB.Schema.Test.Logic;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using NUnit.Framework;
namespace Firestarter.DB.Schema.Test.BO
{
    [TestFixture]
    public class TestDatabaseConnectionInfo
    {
        /// <summary>
        /// Maps a test method name to the reason it should be skipped; read by
        /// CheckIfTestShouldBeIgnored, which ignores any test whose name is a key here.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();
        /// <summary>
        /// Setup the unit test fixture
        /// </summary>
        [TestFixtureSetUp]
        public void SetupTestFixture()
        {
            // Runs once for the whole fixture, not before each test, so any state a test leaves in
            // the registered data store remains visible to later tests.
            TestBase.TestFixtureSetup();
        }

        /// <summary>
        /// Checks that CreateDatabaseConfig copies Vendor, Server, Database, UserName and Password
        /// into the new DatabaseConfig; Port is neither set nor compared here.
        /// </summary>
        [Test]
        public void Test_CreateDatabaseConfig()
        {
            // The new object is never saved, so this test needs no data store.
            DatabaseConnectionInfo databaseConnectionInfo = new DatabaseConnectionInfo();
            databaseConnectionInfo.Vendor = GetRandomString();
            databaseConnectionInfo.Server = GetRandomString();
            databaseConnectionInfo.Database = GetRandomString();
            databaseConnectionInfo.UserName = GetRandomString();
            databaseConnectionInfo.Password = GetRandomString();
            
            // The config is built from the object's current property values, so the random strings
            // set above should appear unchanged on the result.
            Habanero.DB.DatabaseConfig databaseConfig = databaseConnectionInfo.CreateDatabaseConfig();
            Assert.IsNotNull(databaseConfig);
            Assert.AreEqual(databaseConnectionInfo.Vendor, databaseConfig.Vendor);
            Assert.AreEqual(databaseConnectionInfo.Server, databaseConfig.Server);
            Assert.AreEqual(databaseConnectionInfo.Database, databaseConfig.Database);
            Assert.AreEqual(databaseConnectionInfo.UserName, databaseConfig.UserName);
            Assert.AreEqual(databaseConnectionInfo.Password, databaseConfig.Password);

        }

        /// <summary>
        /// Wrapper that keeps the property assignments above short; each call yields a new random
        /// string from Habanero.Testability.
        /// </summary>
        private string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        /// <summary>
        /// ToString joins Vendor, Server, Database and UserName with hyphens and leaves out Port
        /// and Password; for example "A", "B", "C" and "D" give "A-B-C-D".
        /// </summary>
        [Test]
        public void Test_ToString()
        {
            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();

            // Guards the test's precondition: with an empty Vendor, the expected string would
            // start with a hyphen and the check would no longer show that Vendor is included.
            Assert.IsFalse(string.IsNullOrEmpty(databaseConnectionInfo.Vendor), "Vendor Should Not b null");

            string toString = databaseConnectionInfo.ToString();
            string expectedString = databaseConnectionInfo.Vendor + "-" + databaseConnectionInfo.Server + "-" +
                                    databaseConnectionInfo.Database + "-" + databaseConnectionInfo.UserName;
            Assert.AreEqual(expectedString, toString);
        }

        /// <summary>
        /// A DatabaseConnectionInfo is expected to have no parent object.
        /// </summary>
        [Test]
        public void Test_Parent_ReturnsNull()
        {
            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();
            Assert.IsNull(databaseConnectionInfo.Parent);
        }

        /// <summary>
        /// Skips the calling test when its name is a key in _ignoreList, using the dictionary value
        /// as the reason.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            // Frame 0 is this helper and frame 1 is its caller, so the name lookup only works when
            // a test method calls this helper directly; a call through another helper would look
            // up that helper's name instead. For example, a call from Test_ReadWriteRules looks up
            // "Test_ReadWriteRules".
            StackTrace stackTrace = new StackTrace();
            string methodName = stackTrace.GetFrame(1).GetMethod().Name;
            if (_ignoreList.ContainsKey(methodName))
            {
                // Assert.Ignore throws, so the rest of the calling test does not run and NUnit
                // reports it as ignored with this message.
                Assert.Ignore("The developer has chosen to ignore this test: " + methodName + ", Reason: " + _ignoreList[methodName]);
            }
        }

        /// <summary>
        /// Test that the business object has the correct defaults
        /// </summary>
        [Test]
        public void Test_CreateDatabaseConnectionInfoWithDefaults()
        {
            CheckIfTestShouldBeIgnored();

            DatabaseConnectionInfo databaseConnectionInfo = new DatabaseConnectionInfo();
            // The ID is expected to be assigned at construction, while every other property starts
            // out null.
            Assert.IsNotNull(databaseConnectionInfo.DatabaseConnectionID);
            // The ID's runtime type must match the type declared for the DatabaseConnectionID
            // property in the class definition.
            Assert.IsInstanceOf(databaseConnectionInfo.Props["DatabaseConnectionID"].PropertyType, databaseConnectionInfo.DatabaseConnectionID);
            Assert.IsNull(databaseConnectionInfo.Vendor);
            Assert.IsNull(databaseConnectionInfo.Server);
            Assert.IsNull(databaseConnectionInfo.Port);
            Assert.IsNull(databaseConnectionInfo.Database);
            Assert.IsNull(databaseConnectionInfo.UserName);
            Assert.IsNull(databaseConnectionInfo.Password);
        }

        /// <summary>
        /// Test saving a new business object
        /// </summary>
        [Test]
        public void Test_SaveDatabaseConnectionInfo()
        {
            CheckIfTestShouldBeIgnored();

            // The object comes back valid but unsaved, so Status.IsNew is still true before Save.
            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();
            Assert.IsTrue(databaseConnectionInfo.Status.IsNew);

            // The collection reads from the registered data store. The test needs that store to
            // start with no DatabaseConnectionInfo rows, so a row left by an earlier test makes
            // the first count check fail.
            BusinessObjectCollection<DatabaseConnectionInfo> col = new BusinessObjectCollection<DatabaseConnectionInfo>();
            col.LoadAll();
            Assert.AreEqual(0, col.Count);

            // Saving inserts the row and clears IsNew; reloading the collection afterwards shows
            // exactly one stored object.
            databaseConnectionInfo.Save();

            Assert.IsFalse(databaseConnectionInfo.Status.IsNew);
            col.LoadAll();
            Assert.AreEqual(1, col.Count);
        }

        /// <summary>
        /// Test loading a business object
        /// </summary>
        [Test]
        public void Test_LoadDatabaseConnectionInfo()
        {
            CheckIfTestShouldBeIgnored();

            // Saves a valid object and then loads it back by ID; each persisted property must
            // match the saved instance.
            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateSavedDatabaseConnectionInfo();
            // No loaded objects are cleared before this load, so the broker may return the same
            // in-memory instance; this test shows the object can be found by ID, not that each
            // value made a round trip through storage.
            DatabaseConnectionInfo loadedDatabaseConnectionInfo = Broker.GetBusinessObject<DatabaseConnectionInfo>(databaseConnectionInfo.ID);

            Assert.AreEqual(databaseConnectionInfo.DatabaseConnectionID, loadedDatabaseConnectionInfo.DatabaseConnectionID);
            Assert.AreEqual(databaseConnectionInfo.Vendor, loadedDatabaseConnectionInfo.Vendor);
            Assert.AreEqual(databaseConnectionInfo.Server, loadedDatabaseConnectionInfo.Server);
            Assert.AreEqual(databaseConnectionInfo.Port, loadedDatabaseConnectionInfo.Port);
            Assert.AreEqual(databaseConnectionInfo.Database, loadedDatabaseConnectionInfo.Database);
            Assert.AreEqual(databaseConnectionInfo.UserName, loadedDatabaseConnectionInfo.UserName);
            Assert.AreEqual(databaseConnectionInfo.Password, loadedDatabaseConnectionInfo.Password);

        }

        /// <summary>
        /// Test deleting a business object
        /// </summary>
        [Test]
        public void Test_DeleteDatabaseConnectionInfo()
        {
            CheckIfTestShouldBeIgnored();

            // Deleting takes two steps: MarkForDelete only flags the object, and Save carries out
            // the delete.
            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateSavedDatabaseConnectionInfo();
            databaseConnectionInfo.MarkForDelete();
            databaseConnectionInfo.Save();

            try
            {
                // Loading a deleted ID is expected to throw
                // BusObjDeleteConcurrencyControlException rather than return null; reaching the
                // next line means no exception was thrown, and the test fails.
                Broker.GetBusinessObject<DatabaseConnectionInfo>(databaseConnectionInfo.ID);

                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // The message is checked for both the concurrency wording and the class name of
                // the missing record.
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                StringAssert.Contains("There are no records in the database for the Class: DatabaseConnectionInfo", ex.Message);
            }

        }

        /// <summary>
        /// Test updating a property of a business object
        /// </summary>
        [Test]
        public void Test_UpdateDatabaseConnectionInfo()
        {
            CheckIfTestShouldBeIgnored();

            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateSavedDatabaseConnectionInfo();

            // Values are held as object so they can be compared directly against the loaded
            // properties later; the cast to string is needed only for the typed setters.
            object newVendor = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Vendor = (string)newVendor;

            object newServer = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Server = (string)newServer;

            object newPort = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Port = (string)newPort;

            object newDatabase = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Database = (string)newDatabase;

            object newUserName = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.UserName = (string)newUserName;

            object newPassword = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Password = (string)newPassword;

            // This single Save writes all six changed properties together.
            databaseConnectionInfo.Save();

            // Clearing the object manager and forcing collection keeps the broker from handing
            // back the cached instance, so the values checked below have to come from the data
            // store.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            // The saved instance is still referenced here, but only its ID is used to run a fresh
            // load.
            DatabaseConnectionInfo loadedDatabaseConnectionInfo = Broker.GetBusinessObject<DatabaseConnectionInfo>(databaseConnectionInfo.ID);

            Assert.AreEqual(newVendor, loadedDatabaseConnectionInfo.Vendor);
            Assert.AreEqual(newServer, loadedDatabaseConnectionInfo.Server);
            Assert.AreEqual(newPort, loadedDatabaseConnectionInfo.Port);
            Assert.AreEqual(newDatabase, loadedDatabaseConnectionInfo.Database);
            Assert.AreEqual(newUserName, loadedDatabaseConnectionInfo.UserName);
            Assert.AreEqual(newPassword, loadedDatabaseConnectionInfo.Password);

        }

        /// <summary>
        /// Test that the properties of the business object are set correctly
        /// </summary>
        [Test]
        public void Test_PropertyGetters()
        {
            CheckIfTestShouldBeIgnored();

            // Never saved, so this test only covers the in-memory setters and getters.
            DatabaseConnectionInfo databaseConnectionInfo = new DatabaseConnectionInfo();

            object newVendor = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Vendor = (string)newVendor;
            
            object newServer = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Server = (string)newServer;
            
            object newPort = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Port = (string)newPort;
            
            object newDatabase = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Database = (string)newDatabase;
            
            object newUserName = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.UserName = (string)newUserName;
            
            object newPassword = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Password = (string)newPassword;
            
            Assert.AreEqual(newVendor, databaseConnectionInfo.Vendor);
            Assert.AreEqual(newServer, databaseConnectionInfo.Server);
            Assert.AreEqual(newPort, databaseConnectionInfo.Port);
            Assert.AreEqual(newDatabase, databaseConnectionInfo.Database);
            Assert.AreEqual(newUserName, databaseConnectionInfo.UserName);
            Assert.AreEqual(newPassword, databaseConnectionInfo.Password);

        }

        /// <summary>
        /// Test that the correct property names are used (koLeanProperty makes use of the old EditableProperty property names
        /// but with less strict checking)
        /// </summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();

            // The typed setters below write values that are then read back with GetPropertyValue
            // by string name, so each property name must match its class-definition name exactly.
            DatabaseConnectionInfo databaseConnectionInfo = new DatabaseConnectionInfo();

            object newVendor = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Vendor = (string)newVendor;
            
            object newServer = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Server = (string)newServer;
            
            object newPort = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Port = (string)newPort;
            
            object newDatabase = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Database = (string)newDatabase;
            
            object newUserName = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.UserName = (string)newUserName;
            
            object newPassword = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.Password = (string)newPassword;
            
            // The same random value must come back whether it is read through the typed getter or
            // through GetPropertyValue.
            Assert.AreEqual(newVendor, databaseConnectionInfo.GetPropertyValue("Vendor"));
            Assert.AreEqual(newServer, databaseConnectionInfo.GetPropertyValue("Server"));
            Assert.AreEqual(newPort, databaseConnectionInfo.GetPropertyValue("Port"));
            Assert.AreEqual(newDatabase, databaseConnectionInfo.GetPropertyValue("Database"));
            Assert.AreEqual(newUserName, databaseConnectionInfo.GetPropertyValue("UserName"));
            Assert.AreEqual(newPassword, databaseConnectionInfo.GetPropertyValue("Password"));

        }

        /// <summary>
        /// Test that the correct property names are used (setPropertyValue also has the old EditableProperty feature of
        /// less strict property name checking
        /// </summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();

            // The reverse of the previous test: values are written by string name through
            // SetPropertyValue and read back through the typed getters.
            DatabaseConnectionInfo databaseConnectionInfo = new DatabaseConnectionInfo();

            object newVendor = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.SetPropertyValue("Vendor", newVendor);
            
            object newServer = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.SetPropertyValue("Server", newServer);
            
            object newPort = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.SetPropertyValue("Port", newPort);
            
            object newDatabase = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.SetPropertyValue("Database", newDatabase);
            
            object newUserName = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.SetPropertyValue("UserName", newUserName);
            
            object newPassword = Habanero.Testability.RandomValueGen.GetRandomString();
            databaseConnectionInfo.SetPropertyValue("Password", newPassword);
            
            Assert.AreEqual(newVendor, databaseConnectionInfo.Vendor);
            Assert.AreEqual(newServer, databaseConnectionInfo.Server);
            Assert.AreEqual(newPort, databaseConnectionInfo.Port);
            Assert.AreEqual(newDatabase, databaseConnectionInfo.Database);
            Assert.AreEqual(newUserName, databaseConnectionInfo.UserName);
            Assert.AreEqual(newPassword, databaseConnectionInfo.Password);

        }

        /// <summary>
        /// Test that Null (Nothing in vb) properties can be saved properly.  
        /// Note that if a property is set to null, then the property must be saved AND the object reloaded
        /// for the null property value to be correct.
        /// </summary>
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            CheckIfTestShouldBeIgnored();

            // Starts from a saved object so that clearing the fields is an update to an existing
            // row, not an insert.
            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateSavedDatabaseConnectionInfo();

            // Vendor is left unchanged, since the class treats it as compulsory and Save would
            // reject a null value.
            databaseConnectionInfo.Server = null;
            databaseConnectionInfo.Port = null;
            databaseConnectionInfo.Database = null;
            databaseConnectionInfo.UserName = null;
            databaseConnectionInfo.Password = null;
            databaseConnectionInfo.Save();

            // The reload is needed to prove the nulls were stored; without it the checks would
            // only read the in-memory values set above.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            DatabaseConnectionInfo loadedDatabaseConnectionInfo = Broker.GetBusinessObject<DatabaseConnectionInfo>(databaseConnectionInfo.ID);

            Assert.IsNull(loadedDatabaseConnectionInfo.Server);
            Assert.IsNull(loadedDatabaseConnectionInfo.Port);
            Assert.IsNull(loadedDatabaseConnectionInfo.Database);
            Assert.IsNull(loadedDatabaseConnectionInfo.UserName);
            Assert.IsNull(loadedDatabaseConnectionInfo.Password);

        }

        /// <summary>
        /// Test that not setting values in required properties throws an error
        /// </summary>
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();

            // Replaces the registry-wide data accessor with an empty in-memory one. The
            // replacement stays in effect for tests that run afterwards.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();

            // Both compulsory properties are cleared, so validation at Save time should report
            // both together in one exception.
            databaseConnectionInfo.DatabaseConnectionID = null;
            databaseConnectionInfo.Vendor = null;

            try
            {
                // Validation runs before anything is written, so Save throws
                // BusObjectInAnInvalidStateException and the Fail line is only reached if
                // validation passed.
                databaseConnectionInfo.Save();
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                // The messages use display names with spaces, such as "Database Connection ID",
                // rather than the raw property names.
                StringAssert.Contains("Database Connection ID' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Vendor' is a compulsory field and has no value", ex.Message);
            }

        }

        /// <summary>
        /// Test whether readwrite rule has been correctly configured
        /// </summary>
        [Test]
        public void Test_ReadWriteRules()
        {
            CheckIfTestShouldBeIgnored();

            // Reads the rules from the class definition, not from object behaviour;
            // PropDefColIncludingInheritance also covers properties declared on any base class.
            ClassDef classDef = ClassDef.Get<DatabaseConnectionInfo>();
            // WriteNew lets the ID be set only while the object is new, while every other property
            // here stays ReadWrite after saving.
            Assert.AreEqual("WriteNew", classDef.PropDefColIncludingInheritance["DatabaseConnectionID"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Vendor"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Server"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Port"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Database"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["UserName"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Password"].ReadWriteRule.ToString());
        }

        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            // Beyond the ignore check, this test makes no assertions, so it passes whenever it is
            // not skipped.
            CheckIfTestShouldBeIgnored();
        }

        /// <summary>
        /// Test that multiple relationship properties have the proper reference to the related objects 
        /// - Test that multiple relationships (eg a->bs) are loaded correctly when the relationship has the foreign
        ///   key in the related class.
        /// </summary>
        [Test]
        public void Test_LoadThroughMultipleRelationship_ReverseEngineeringsUsingThisConnection()
        {
            CheckIfTestShouldBeIgnored();

            // Uses a fresh in-memory store so that the one-to-many count below sees only the
            // ReverseEngineering created in this test.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            
            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateSavedDatabaseConnectionInfo();
            ReverseEngineering reverseEngineering = TestUtilsReverseEngineering.CreateUnsavedValidReverseEngineering();
            // The foreign key sits on ReverseEngineering, so linking is done by copying the
            // connection's ID onto the child before saving the child.
            reverseEngineering.DatabaseConnectionID = databaseConnectionInfo.DatabaseConnectionID;
            reverseEngineering.Save();
            
            // The local variables keep both original objects alive, but clearing the object
            // manager forces the relationship and the broker loads below to read from the store.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            
            // The relationship on the original instance must still find the child by its foreign
            // key after the object manager is cleared.
            Assert.AreEqual(1, databaseConnectionInfo.ReverseEngineeringsUsingThisConnection.Count);
            
            ReverseEngineering loadedReverseEngineering = Broker.GetBusinessObject<ReverseEngineering>(reverseEngineering.ID);
            DatabaseConnectionInfo loadedDatabaseConnectionInfo = Broker.GetBusinessObject<DatabaseConnectionInfo>(databaseConnectionInfo.ID);
            Assert.AreEqual(1, loadedDatabaseConnectionInfo.ReverseEngineeringsUsingThisConnection.Count);
            // The collection item from the reloaded parent must equal both the originally saved
            // child and the child loaded separately by ID.
            Assert.AreEqual(reverseEngineering, loadedDatabaseConnectionInfo.ReverseEngineeringsUsingThisConnection[0]);
            Assert.AreEqual(loadedReverseEngineering, loadedDatabaseConnectionInfo.ReverseEngineeringsUsingThisConnection[0]);
            
            // The original parent's collection must hold an item equal to the separately loaded
            // child, so the two lookups agree.
            Assert.AreEqual(loadedReverseEngineering, databaseConnectionInfo.ReverseEngineeringsUsingThisConnection[0]);
        }

        /// <summary>
        /// Test that multiple relationship genuine 'prevent deletes when child items exist'
        /// ie. relationship 'delete' rule set to 'prevent'.
        /// </summary>
        [Test]
        public void Test_MultipleRelationshipDeletion_PreventDelete_ReverseEngineeringsUsingThisConnection()
        {
            CheckIfTestShouldBeIgnored();

            // Does not replace the data accessor, so it runs against whichever one is currently
            // registered in BORegistry.
            DatabaseConnectionInfo databaseConnectionInfo = TestUtilsDatabaseConnectionInfo.CreateSavedDatabaseConnectionInfo();
            ReverseEngineering reverseEngineering = TestUtilsReverseEngineering.CreateUnsavedValidReverseEngineering();
            reverseEngineering.DatabaseConnectionID = databaseConnectionInfo.DatabaseConnectionID;
            reverseEngineering.Save();
            
            Assert.AreEqual(1, databaseConnectionInfo.ReverseEngineeringsUsingThisConnection.Count);
            
            
            // Confirms in the class definition that the relationship's delete rule is Prevent
            // before the test relies on that rule's behaviour.
            IRelationshipDef relDef = ClassDef.Get<DatabaseConnectionInfo>().RelationshipDefCol["ReverseEngineeringsUsingThisConnection"];
            Assert.AreEqual(DeleteParentAction.Prevent, relDef.DeleteParentAction);
            
            // The exception is captured rather than expected by an attribute, so the assertion
            // after the block can report a clear failure message when nothing is thrown.
            BusObjDeleteException caughtException = null;
            try
            {
                // MarkForDelete alone is expected to succeed; the Prevent rule is expected to take
                // effect when Save runs, because a linked ReverseEngineering still exists.
                databaseConnectionInfo.MarkForDelete();
                databaseConnectionInfo.Save();
            }
            catch(BusObjDeleteException ex)
            {
                caughtException = ex;
            }
            Assert.IsNotNull(caughtException, "Should have thrown exception due to deletion prevention");
            
        }
    }
}
