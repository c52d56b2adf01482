using System;
using System.Collections.Generic;
using System.Diagnostics;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.BO
{
    /// <summary>
    /// This is a test class for DBKeyColumn and is intended
    /// to contain all DBKeyColumn Unit Tests
    /// </summary>
    [TestFixture]
    public class TestDBKeyColumn
    {
        /// <summary>
        /// Keys are test method names as returned by reflection, and values are the reason text
        /// shown when that test is skipped. An entry takes effect only in tests that call
        /// CheckIfTestShouldBeIgnored.
        /// </summary>
        readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Runs once per fixture before any per-test setup, so shared environment setup stays
            // in the test base rather than here.
            Logic.TestBase.TestFixtureSetup();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            // Runs before every test. Tests such as Test_SaveDBKeyColumn rely on it to start each
            // test from a known, empty DBKeyColumn store.
            Logic.TestBase.SetupTest();
        }

        /// <summary>
        ///A test for ToString
        ///</summary>
        [Test]
        public void Test_ToString()
        {
            DBKeyColumn obj = TestUtilsDBKeyColumn.CreateUnsavedValidDBKeyColumn();
            Assert.IsNotNull(obj.Column);
            Assert.IsNotNull(obj.Key);
            string s = obj.ToString();
            // The expected text uses Key.KeyName and Column.ColumnName joined by " - ".
            Assert.AreEqual(obj.Key.KeyName + " - " + obj.Column.ColumnName, s);
        }

        [Test]
        public void Test_ToString_KeyIsNull()
        {
            DBKeyColumn obj = TestUtilsDBKeyColumn.CreateUnsavedValidDBKeyColumn();
            // Only Key is cleared, and Column stays set. The expected result keeps the separator
            // and shows an empty string where the key name was.
            obj.Key = null;
            Assert.IsNull(obj.Key);
            Assert.IsNotNull(obj.Column);
            string s = obj.ToString();
            Assert.AreEqual(" - " + obj.Column.ColumnName, s);
        }

        [Test]
        public void Test_ToString_ColumnIsNull()
        {
            DBKeyColumn obj = TestUtilsDBKeyColumn.CreateUnsavedValidDBKeyColumn();
            obj.Column = null;
            Assert.IsNull(obj.Column);
            Assert.IsNotNull(obj.Key);
            string s = obj.ToString();
            // This expectation uses Key's own ToString rather than Key.KeyName, unlike
            // Test_ToString.
            Assert.AreEqual(obj.Key + " - ", s);
        }

        [Test]
        public void Test_ToString_KeyNameIsNull_KeyIdIsNull()
        {
            DBKeyColumn obj = TestUtilsDBKeyColumn.CreateUnsavedValidDBKeyColumn();
            // KeyID is cleared here instead of Key. The assert below shows that Key follows KeyID
            // and becomes null with it.
            obj.Column = null;
            obj.KeyID = null;
            Assert.IsNull(obj.Key);
            Assert.IsNull(obj.Column);
            string s = obj.ToString();
            // When both Key and Column are null, a fixed placeholder replaces the " - " form
            // entirely.
            Assert.AreEqual("-unnamed keycolumn-", s);
        }

        [Test]
        public void Test_ColumnName_WhenColumnNull_ShouldRetEmptyString()
        {
            DBKeyColumn obj = new DBKeyColumn();
            Assert.IsNotNull(obj);
            Assert.IsNull(obj.Column);

            string result = obj.ColumnName;
            // ColumnName gives an empty string rather than null when no Column is set.
            Assert.IsEmpty(result);
        }

        [Test]
        public void Test_ColumnName_WhenColumnNotNull_ShouldRetDBColumnName()
        {
            DBKeyColumn obj = new DBKeyColumn();
            string expectedResult = GetRandomString();
            obj.Column = new DBColumn(expectedResult);
            Assert.IsNotNull(obj);
            Assert.IsNotNull(obj.Column);
            Assert.IsNotNullOrEmpty(obj.Column.ColumnName);

            string result = obj.ColumnName;
            Assert.AreEqual(expectedResult, result);
        }

        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

         private void CheckIfTestShouldBeIgnored()
        {
            //Check if this test has been set to ignore, if
            //  so then check if it has a bug id associated
            //  with it and ignore the test.
            //Use reflection to get the name of the currently executing
            //  test, because I'd rather not hard-code it
            //  (this involves getting the 'stack trace' and using
            //  the name of the method that called this method)
            StackTrace st = new StackTrace();
            // Frame 1 is the direct caller, so this must be called straight from the test method.
            // Called through another helper, it would look up that helper's name instead.
            string currentTestName = st.GetFrame(1).GetMethod().Name;
            if (_ignoreList.ContainsKey(currentTestName))
            {
                // Assert.Ignore throws, so nothing after the call runs in the ignored test.
                Assert.Ignore("The developer has chosen to ignore this test: " + currentTestName + ", Reason: " +
                              _ignoreList[currentTestName]);
            }
        }

        /// <summary>
        ///</summary>
        [Test]
        public void Test_CreateDBKeyColumnWithDefaults()
        {
            CheckIfTestShouldBeIgnored();
            //Test that the object was created correctly
            DBKeyColumn keyColumn = new DBKeyColumn();
            Assert.IsNull(keyColumn.ColumnID);
            Assert.IsNull(keyColumn.KeyID);
            Assert.IsNotNull(keyColumn.PendingChangeType);
            // Checks that the default PendingChangeType is of the type declared for that property
            // in the class definition.
            Assert.IsInstanceOf(keyColumn.Props["PendingChangeType"].PropertyType, keyColumn.PendingChangeType);
            Assert.IsNotNull(keyColumn.Approved);
        }	//Test_Create

        /// <summary>
        ///</summary>
        [Test]
        public void Test_SaveDBKeyColumn()
        {
            CheckIfTestShouldBeIgnored();
            DBKeyColumn keyColumn = TestUtilsDBKeyColumn.CreateUnsavedValidDBKeyColumn();

            //Test that the object is in the correct state
            Assert.IsTrue(keyColumn.Status.IsNew);

            // CreateUnsavedValidDBKeyColumn saves a DBColumn and a DBKey but no DBKeyColumn, so
            // the count below must still be 0.
            BusinessObjectCollection<DBKeyColumn> keyColumns = new BusinessObjectCollection<DBKeyColumn>();
            keyColumns.LoadAll();
            Assert.AreEqual(0, keyColumns.Count);

            //Test that the object is saved correctly
            keyColumn.Save();
            Assert.IsFalse(keyColumn.Status.IsNew);

            // Reloading the same collection after the save should show exactly one row, proving
            // the save added one record.
            keyColumns.LoadAll();
            Assert.AreEqual(1, keyColumns.Count);
        }	//Test_Save 

        /// <summary>
        /// Tests that loading an existing DBKeyColumn
        /// object from the database works correctly
        ///</summary>
        [Test]
        public void Test_LoadDBKeyColumn()
        {
            CheckIfTestShouldBeIgnored();
            //Create and save a new DBKeyColumn
            DBKeyColumn keyColumn = TestUtilsDBKeyColumn.CreateSavedDBKeyColumn();

            //Load the new DBKeyColumn back in from database
            DBKeyColumn keyColumnLoaded = Broker.GetBusinessObject<DBKeyColumn>(keyColumn.ID);
            Assert.AreEqual(keyColumn.ColumnID, keyColumnLoaded.ColumnID);
            Assert.AreEqual(keyColumn.KeyID, keyColumnLoaded.KeyID);
            Assert.AreEqual(keyColumn.PendingChangeType, keyColumnLoaded.PendingChangeType);
            Assert.AreEqual(keyColumn.Approved, keyColumnLoaded.Approved);
        }	//Test_Load 

        /// <summary>
        /// Tests that the delete functionality of DBKeyColumn works correctly
        ///</summary>
        [Test]
        public void Test_DeleteDBKeyColumn()
        {
            CheckIfTestShouldBeIgnored();

            //Create and save a new DBKeyColumn
            DBKeyColumn keyColumn = TestUtilsDBKeyColumn.CreateSavedDBKeyColumn();

            //Delete the DBKeyColumn object through Delete method
            keyColumn.MarkForDelete();
            // Saving after MarkForDelete is what removes the record from the store.
            keyColumn.Save();

            //Test that the object does not exist
            try
            {
                //The below line of code should throw an error
                Broker.GetBusinessObject<DBKeyColumn>(keyColumn.ID);
                // Reached only if the deleted object could still be loaded.
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // Both checks match the framework's exception text word for word, so any change to
                // that wording breaks this test.
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                StringAssert.Contains("There are no records in the database for the Class: DBKeyColumn", ex.Message);
            }
        }	//Test_Delete 

        /// <summary>
        /// Tests that the update functionality of DBKeyColumn works correctly
        ///</summary>
        [Test]
        public void Test_UpdateDBKeyColumn()
        {
            CheckIfTestShouldBeIgnored();

            //Create and save a new DBKeyColumn
            DBKeyColumn keyColumn = TestUtilsDBKeyColumn.CreateSavedDBKeyColumn();

            //Update the DBKeyColumn object through Update method
            object expectedColumnID = TestUtilsDBColumn.CreateSavedDBColumn().ColumnID;
            // The expected values are held as object so that Assert.AreEqual compares them the
            // same way as the loaded values. Each one is cast back to its nullable type only for
            // the setter.
            keyColumn.ColumnID = (Guid?)expectedColumnID;
            object expectedKeyID = TestUtilsDBKey.CreateSavedDBKey().KeyID;
            keyColumn.KeyID = (Guid?)expectedKeyID;
            object expectedApproved = RandomValueGen.GetRandomBoolean();
            keyColumn.Approved = (bool?)expectedApproved;
            keyColumn.Save();

            //Make sure object is updated in memory
            BusinessObjectManager.Instance.ClearLoadedObjects();
            // Clearing the loaded objects, collecting, and then waiting means the load below
            // cannot return the instance still in memory. It must come back from the data store.
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            //Test that object is updated in database
            DBKeyColumn keyColumnLoaded = Broker.GetBusinessObject<DBKeyColumn>(keyColumn.ID);
            // Each compared value comes from a newly saved DBColumn or DBKey, or is a fresh random
            // boolean. None of them depends on the values the object was first saved with.
            Assert.AreEqual(expectedColumnID, keyColumnLoaded.ColumnID);
            Assert.AreEqual(expectedKeyID, keyColumnLoaded.KeyID);
            Assert.AreEqual(expectedApproved, keyColumnLoaded.Approved);
        }	//Test_Update  

        /// <summary>
        ///</summary>
        [Test]
        public void Test_PropertyGetters()
        {
            CheckIfTestShouldBeIgnored();
            DBKeyColumn keyColumn = new DBKeyColumn();
            object expectedColumnID = TestUtilsDBColumn.CreateSavedDBColumn().ColumnID;
            keyColumn.ColumnID = (Guid?)expectedColumnID;
            object expectedKeyID = TestUtilsDBKey.CreateSavedDBKey().KeyID;
            keyColumn.KeyID = (Guid?)expectedKeyID;
            object expectedApproved = RandomValueGen.GetRandomBoolean();
            keyColumn.Approved = (bool?)expectedApproved;

            //---------------Test that the correct values were set on the business object-------------------
            Assert.AreEqual(expectedColumnID, keyColumn.ColumnID);
            Assert.AreEqual(expectedKeyID, keyColumn.KeyID);
            Assert.AreEqual(expectedApproved, keyColumn.Approved);
        }	//Test_PropertyGetters 

        /// <summary>
        ///</summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            DBKeyColumn keyColumn = new DBKeyColumn();
            object expectedColumnID = TestUtilsDBColumn.CreateSavedDBColumn().ColumnID;
            keyColumn.ColumnID = (Guid?)expectedColumnID;
            object expectedKeyID = TestUtilsDBKey.CreateSavedDBKey().KeyID;
            keyColumn.KeyID = (Guid?)expectedKeyID;
            object expectedApproved = RandomValueGen.GetRandomBoolean();
            keyColumn.Approved = (bool?)expectedApproved;

            //---------------Test that the correct values were set on the business object-------------------
            Assert.AreEqual(expectedColumnID, keyColumn.GetPropertyValue("ColumnID"));
            // The string names here must match the property names in the class definition, and the
            // typed getters must read those same properties.
            Assert.AreEqual(expectedKeyID, keyColumn.GetPropertyValue("KeyID"));
            Assert.AreEqual(expectedApproved, keyColumn.GetPropertyValue("Approved"));
        }	//Test_PropertyGettersUseCorrectPropertyNames 

        /// <summary>
        ///</summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            DBKeyColumn keyColumn = new DBKeyColumn();
            object expectedColumnID = TestUtilsDBColumn.CreateSavedDBColumn().ColumnID;
            // Sets values by name only, and then checks them through the typed getters. This
            // catches a getter bound to the wrong property name.
            keyColumn.SetPropertyValue("ColumnID", expectedColumnID);
            object expectedKeyID = TestUtilsDBKey.CreateSavedDBKey().KeyID;
            keyColumn.SetPropertyValue("KeyID", expectedKeyID);
            object expectedApproved = RandomValueGen.GetRandomBoolean();
            keyColumn.SetPropertyValue("Approved", expectedApproved);

            //---------------Test that the correct values were set on the business object-------------------
            Assert.AreEqual(expectedColumnID, keyColumn.ColumnID);
            Assert.AreEqual(expectedKeyID, keyColumn.KeyID);
            Assert.AreEqual(expectedApproved, keyColumn.Approved);
        }	//Test_PropertySettersUseCorrectPropertyNames 

        /// <summary>
        /// Tests that a null value set on a nullable property
        /// is saved and loaded back from the database
        ///</summary>
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            CheckIfTestShouldBeIgnored();
            
            //---------------Set up test pack-------------------
            DBKeyColumn keyColumn = TestUtilsDBKeyColumn.CreateSavedDBKeyColumn();
            // Approved is nullable, so null must survive a full save and reload, not just stay set
            // in memory.
            keyColumn.Approved = null;

            //---------------Execute Test ----------------------
            keyColumn.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            DBKeyColumn keyColumnLoaded = Broker.GetBusinessObject<DBKeyColumn>(keyColumn.ID);
            
            //---------------Test Result -----------------------
            Assert.IsNull(keyColumnLoaded.Approved);
        }	//Test_SetPropertyValue_Null 

        /// <summary>
        /// Tests that correct exception is thrown when
        /// object is not in a valid state (ie compulsory
        /// properties have not been set)
        /// </summary>
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // The object is valid when built. Clearing both compulsory IDs afterwards should make
            // the save fail validation before anything is stored.
            DBKeyColumn keyColumn = TestUtilsDBKeyColumn.CreateUnsavedValidDBKeyColumn();
            keyColumn.ColumnID = null;
            keyColumn.KeyID = null;

            //---------------Execute Test ----------------------
            try
            {
                keyColumn.Save();
                //---------------Test Result -----------------------
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                //---------------Test Result -----------------------
                StringAssert.Contains("Column ID' is a compulsory field and has no value", ex.Message);
                // Both missing fields are expected in a single exception message, so validation
                // must report every broken compulsory rule at once.
                StringAssert.Contains("Key ID' is a compulsory field and has no value", ex.Message);
            }
        }	//Test_NotSettingCompulsoryPropertiesThrowsException 

        /// <summary>
        /// Tests that the ReadWriteRules are loaded correctly
        /// </summary>
        [Test]
        public void Test_ReadWriteRules()
        {
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            ClassDef classDef = ClassDef.Get<DBKeyColumn>();

            //---------------Test Result -----------------------
            Assert.AreEqual("ReadWrite",
                ((ISingleValueDef)classDef.PropDefColIncludingInheritance["ColumnID"]).ReadWriteRule.ToString());
            // Read-write rules are compared through their string form.
            Assert.AreEqual("ReadWrite",
                ((ISingleValueDef)classDef.PropDefColIncludingInheritance["KeyID"]).ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite",
                ((ISingleValueDef)classDef.PropDefColIncludingInheritance["PendingChangeType"]).ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite",
                ((ISingleValueDef)classDef.PropDefColIncludingInheritance["Approved"]).ReadWriteRule.ToString());
        }	//Test_ReadWriteRules 

        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
            
            //---------------Set up test pack-------------------
            DBKeyColumn keyColumn = TestUtilsDBKeyColumn.CreateSavedDBKeyColumn();

            // This object gets its own new DBColumn and DBKey first, but both IDs are then
            // overwritten with the saved object's pair.
            DBKeyColumn dbKeyColumn = TestUtilsDBKeyColumn.CreateUnsavedValidDBKeyColumn();
            dbKeyColumn.ColumnID = keyColumn.ColumnID;
            // Matching ColumnID and KeyID is enough for the save to be treated as a duplicate of
            // the saved object.
            dbKeyColumn.KeyID = keyColumn.KeyID;
            //---------------Execute Test ----------------------
            try
            {
                dbKeyColumn.Save();
                //---------------Test Result -----------------------
                Assert.Fail("Should raise err");
            }
            catch (BusObjDuplicateConcurrencyControlException ex)
            {
                // The message uses the display name "DB Key Column" rather than the class name.
                StringAssert.Contains("A 'DB Key Column' already exists with the same identifier:", ex.Message);
            }
        }

        /// <summary>
        /// Tests that an object that is related through a single relationship for Column can be successfully loaded.
        /// </summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_Column()
        {
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DBKeyColumn dbKeyColumn = TestUtilsDBKeyColumn.CreateSavedDBKeyColumn();
            DBColumn dbColumn = TestUtilsDBColumn.CreateSavedDBColumn();
            // Assigning the relationship object replaces the ColumnID given by
            // CreateSavedDBKeyColumn. The save below then stores the new link.
            dbKeyColumn.Column = dbColumn;
            dbKeyColumn.Save();

            // Clearing the loaded objects and waiting for collection makes both loads below come
            // from the data store.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            DBColumn dbColumnOriginal = Broker.GetBusinessObject<DBColumn>(dbColumn.ID);
            DBKeyColumn dbKeyColumnLoaded = Broker.GetBusinessObject<DBKeyColumn>(dbKeyColumn.ID);

            //---------------Test Result -----------------------
            Assert.AreEqual(dbColumn, dbKeyColumnLoaded.Column);//Test that the dbKeyColumnLoaded has dbColumn set through the relationship
            Assert.AreEqual(dbColumnOriginal, dbKeyColumnLoaded.Column);//Test that the dbKeyColumnLoaded has dbColumnOriginal set through the relationship
            // The old in-memory dbKeyColumn must still compare equal through its relationship
            // after the reload.
            Assert.AreEqual(dbColumnOriginal, dbKeyColumn.Column);//Test that the dbKeyColumn has dbColumnOriginal set through the relationship
        }	//Test_LoadThroughSingleRelationship_Column 
        /// <summary>
        /// Tests that an object that is related through a single relationship for Key can be successfully loaded.
        /// </summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_Key()
        {
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DBKeyColumn dbKeyColumn = TestUtilsDBKeyColumn.CreateSavedDBKeyColumn();
            DBKey dbKey = TestUtilsDBKey.CreateSavedDBKey();
            // Assigning the relationship object replaces the KeyID given by CreateSavedDBKeyColumn
            // before saving.
            dbKeyColumn.Key = dbKey;
            dbKeyColumn.Save();

            // Forces the loads below to read from the data store rather than reuse instances in
            // memory.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            DBKey dbKeyOriginal = Broker.GetBusinessObject<DBKey>(dbKey.ID);
            DBKeyColumn dbKeyColumnLoaded = Broker.GetBusinessObject<DBKeyColumn>(dbKeyColumn.ID);

            //---------------Test Result -----------------------
            Assert.AreEqual(dbKey, dbKeyColumnLoaded.Key);//Test that the dbKeyColumnLoaded has dbKey set through the relationship
            Assert.AreEqual(dbKeyOriginal, dbKeyColumnLoaded.Key);//Test that the dbKeyColumnLoaded has dbKeyOriginal set through the relationship
            Assert.AreEqual(dbKeyOriginal, dbKeyColumn.Key);//Test that the dbKeyColumn has dbKeyOriginal set through the relationship
        }	//Test_LoadThroughSingleRelationship_Key 
    }
}
