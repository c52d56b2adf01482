using System;
using System.Collections.Generic;
using System.Diagnostics;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.DB.Schema.Test.Logic;
using Firestarter.Test.Base;
using FireStarter.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.BO
{
    /// <summary>
    /// Tests the DBView business object: ToString fallbacks, column lookup, class-name derivation,
    /// and save, load, update and delete through the configured data accessor.
    /// </summary>
    [TestFixture]
    public class TestDBView
    {
        /// <summary>
        /// Maps a test method name to the reason shown when that test is skipped by
        /// CheckIfTestShouldBeIgnored.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Shared fixture setup runs once. SetupTest runs before every test, and the
            // store-based tests depend on the state it leaves.
            TestBase.TestFixtureSetup();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            TestBase.SetupTest();
        }

        /// <summary>
        /// Test to ensure that ToString is overriden to show the Table Name
        /// </summary>
        [Test]
        public void Test_ToString()
        {
            //---------------Set up test pack-------------------
            DBView TestDBView = TestUtilsDBView.CreateUnsavedValidDBView();
            // This guards the premise of the test: the helper must produce a non-empty TableName,
            // or the ToString comparison would not be checking the name path.
            Assert.IsFalse(string.IsNullOrEmpty(TestDBView.TableName), "TableName Should not be null");
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string tostring = TestDBView.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(TestDBView.TableName, tostring);
        }

        /// <summary>
        /// Test to ensure that ToString when the property TableName is Empty
        /// </summary>
        [Test]
        public void Test_ToString_TableNameNull()
        {
            //---------------Set up test pack-------------------
            DBView TestDBView = TestUtilsDBView.CreateUnsavedValidDBView();
            // With TableName null, ToString falls back to the ViewID text.
            TestDBView.TableName = null;
            Assert.IsTrue(string.IsNullOrEmpty(TestDBView.TableName), "TableName Should be null");
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string tostring = TestDBView.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(TestDBView.ViewID.ToString(), tostring);
        }

        /// <summary>
        /// Test to ensure that ToString when Table Name and Table ID are Empty
        /// </summary>
        [Test]
        public void Test_ToString_TableNameNull_TableIDNull()
        {
            //---------------Set up test pack-------------------
            DBView TestDBView = TestUtilsDBView.CreateUnsavedValidDBView();
            TestDBView.TableName = null;
            // With both TableName and ViewID null, ToString uses the fixed placeholder. The full
            // fallback order is TableName, then ViewID, then "-unnamed View-".
            TestDBView.ViewID = null;
            Assert.IsTrue(string.IsNullOrEmpty(TestDBView.TableName), "TableName Should be null");
            Assert.IsNull(TestDBView.ViewID);
            //---------------Execute Test ----------------------
            string tostring = TestDBView.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual("-unnamed View-", tostring);
        }

        /// <summary>
        /// A freshly constructed DBView is treated as a pending addition.
        /// </summary>
        [Test]
        public void Test_DefaultPropertyValues()
        {
            //---------------Set up test pack-------------------
            var strategyType = new DBView();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------

            //---------------Test Result -----------------------
            Assert.AreEqual(ChangeType.Add, strategyType.PendingChangeType);
        }

        [Test]
        public void TestGetColumnInfo_NullWhenNoColumnsExist()
        {
            //---------------Set up test pack-------------------
            var dbView = new DBView();
            // A new DBView starts with no columns, and GetColumn on an empty list returns null
            // rather than throwing.
            Assert.AreEqual(0, dbView.Columns.Count);
            string columnName = RandomValueGen.GetRandomString();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            var dbViewColumn = dbView.GetColumn(columnName);
            //---------------Test Result -----------------------
            Assert.IsNull(dbViewColumn);
        }

        [Test]
        public void TestGetColumnInfo_NullIfNotFound()
        {
            //---------------Set up test pack-------------------
            var dbView = new DBView();
            var columnInfo1 = new DBViewColumn();
            columnInfo1.ColumnName = "TestColumn1";
            dbView.Columns.Add(columnInfo1);
            var columnInfo2 = new DBViewColumn();
            columnInfo2.ColumnName = "TestColumn2";
            dbView.Columns.Add(columnInfo2);
            // A random name is used so it cannot be expected to equal either "TestColumn1" or
            // "TestColumn2", which forces the not-found path.
            string columnName = RandomValueGen.GetRandomString();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            var dbViewColumn = dbView.GetColumn(columnName);
            //---------------Test Result -----------------------
            Assert.IsNull(dbViewColumn);
        }

        [Test]
        public void TestGetColumnInfo_ReturnsCorrectColumnInfoIfExists()
        {
            //---------------Set up test pack-------------------
            var dbView = new DBView();
            var columnInfo1 = new DBViewColumn();
            columnInfo1.ColumnName = "TestColumn1";
            dbView.Columns.Add(columnInfo1);
            var columnInfo2 = new DBViewColumn();
            columnInfo2.ColumnName = "TestColumn2";
            dbView.Columns.Add(columnInfo2);
            // The lookup uses the exact stored name, and the returned column must carry that same
            // name.
            string columnName = columnInfo1.ColumnName;
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            var dbViewColumn = dbView.GetColumn(columnName);
            //---------------Test Result -----------------------
            Assert.IsNotNull(dbViewColumn);
            Assert.AreEqual(columnName, dbViewColumn.ColumnName);
        }

        /// <summary>
        /// GetClassName strips the given prefix and upper-cases only the first remaining letter.
        /// For example, "tbmyClass" with prefix "tb" gives "myClass", then "MyClass".
        /// </summary>
        [Test]
        public void Test_GetClassName_WhenNameFromTableNameAlreadyPascalCased_ShouldReturnNameFromTableName()
        {
            //---------------Set up test pack-------------------
            var dbView = new DBView("tbmyClass");
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            var className = dbView.GetClassName("tb");
            //---------------Test Result -----------------------
            Assert.AreEqual("MyClass", className);
        }

        /// <summary>
        /// The rest of the name keeps its casing, so no word boundaries are inferred. For example,
        /// "tbmyclass" gives "Myclass", not "MyClass".
        /// </summary>
        [Test]
        public void Test_GetClassName_WhenNameFromTableNameNotPascalCased_WithCompositePK_ShouldReturnNameFromTableName()
        {
            //---------------Set up test pack-------------------
            var dbView = new DBView("tbmyclass");
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            var className = dbView.GetClassName("tb");
            //---------------Test Result -----------------------
            Assert.AreEqual("Myclass", className);
        }

        private void CheckIfTestShouldBeIgnored()
        {
            // Frame 1 is the direct caller, so this must be called straight from the test method
            // and not through another helper. If either method is inlined, the frame can belong to
            // a different method and the lookup silently misses.
            var method = new StackTrace().GetFrame(1).GetMethod();
            var callingMethod = method.Name;
            // The key is the bare method name, without class or parameters, so overloads with the
            // same name share one entry.
            if (_ignoreList.ContainsKey(callingMethod))
            {
                string ignoreReason = "The developer has chosen to ignore this test: " + callingMethod +
                                      ", Reason: " + _ignoreList[callingMethod];
                // Assert.Ignore throws, so nothing after the CheckIfTestShouldBeIgnored call in
                // the test runs, and the test is reported as ignored rather than passed.
                Assert.Ignore(ignoreReason);
            }
        }

        #region Generated Code

        /// <summary>
        ///A test for creating a DBView with default parameters
        ///</summary>
        [Test]
        public void Test_CreateDBViewWithDefaults()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            //---------------Execute Test ----------------------
            DBView businessObject = new DBView();
            //---------------Test Result -----------------------
            Assert.IsNull(businessObject.DateCreated);
            Assert.IsNull(businessObject.Owner);
            Assert.IsNull(businessObject.TableName);
            // A new DBView already has a ViewID, so an unsaved view is identifiable before it is
            // saved. Its type must match the prop def.
            Assert.IsNotNull(businessObject.ViewID);
            Assert.IsInstanceOf(businessObject.Props["ViewID"].PropertyType, businessObject.ViewID);
            Assert.IsNull(businessObject.DatabaseID);
            // TableType defaults to "DBView" on construction, and every other descriptive field
            // starts null.
            Assert.AreEqual("DBView", businessObject.TableType);
            Assert.IsNull(businessObject.TableComment);
            Assert.IsNull(businessObject.CreateTime);
            Assert.IsNull(businessObject.UpdateTime);
            // PendingChangeType is never null on a new object; Test_DefaultPropertyValues pins its
            // default to ChangeType.Add.
            Assert.IsNotNull(businessObject.PendingChangeType);
            Assert.IsInstanceOf(businessObject.Props["PendingChangeType"].PropertyType, businessObject.PendingChangeType);
            Assert.IsNotNull(businessObject.Approved);
        }

        /// <summary>
        ///A test for SaveDBView
        ///</summary>
        [Test]
        public void Test_SaveDBView()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            // doesn't need set up;
            //---------------Assert Precondition----------------
            DBView businessObject = TestUtilsDBView.CreateUnsavedValidDBView();
            // This precondition assumes each test starts with an empty store; SetupTest is
            // expected to provide that. A leftover DBView from another test would make the count
            // non-zero.
            Assert.IsTrue(businessObject.Status.IsNew);

            var col = new BusinessObjectCollection<DBView>();
            col.LoadAll();
            Assert.AreEqual(0, col.Count);

            //---------------Execute Test ----------------------

            businessObject.Save();

            //---------------Test Result -----------------------

            Assert.IsFalse(businessObject.Status.IsNew);

            // The same collection is reloaded after the save. A count of exactly 1 shows one row
            // was written, and no more.
            col.LoadAll();
            Assert.AreEqual(1, col.Count);
        }

        /// <summary>
        ///A test for Save and then Load
        ///</summary>
        [Test]
        public void Test_LoadDBView()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DBView businessObject = TestUtilsDBView.CreateSavedDBView();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            DBView loadedBusinessObject = Broker.GetBusinessObject<DBView>(businessObject.ID);
            //---------------Test Result -----------------------

            Assert.AreEqual(businessObject.DateCreated, loadedBusinessObject.DateCreated);
            Assert.AreEqual(businessObject.Owner, loadedBusinessObject.Owner);
            Assert.AreEqual(businessObject.TableName, loadedBusinessObject.TableName);
            Assert.AreEqual(businessObject.ViewID, loadedBusinessObject.ViewID);
            Assert.AreEqual(businessObject.DatabaseID, loadedBusinessObject.DatabaseID);
            Assert.AreEqual(businessObject.TableType, loadedBusinessObject.TableType);
            Assert.AreEqual(businessObject.TableComment, loadedBusinessObject.TableComment);
            Assert.AreEqual(businessObject.CreateTime, loadedBusinessObject.CreateTime);
            Assert.AreEqual(businessObject.UpdateTime, loadedBusinessObject.UpdateTime);
            Assert.AreEqual(businessObject.PendingChangeType, loadedBusinessObject.PendingChangeType);
            Assert.AreEqual(businessObject.Approved, loadedBusinessObject.Approved);
        }

        /// <summary>
        ///A test for Save and Delete
        ///</summary>
        [Test]
        public void Test_DeleteDBView()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DBView businessObject = TestUtilsDBView.CreateSavedDBView();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            businessObject.MarkForDelete();
            // MarkForDelete alone only flags the object; the row is removed from the store by this
            // Save.
            businessObject.Save();

            // Assert.Fail inside the try throws an assertion exception, which the catch below does
            // not handle. So if the load unexpectedly succeeds, the test still fails.
            try
            {
                Broker.GetBusinessObject<DBView>(businessObject.ID);
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                //---------------Test Result -----------------------
                StringAssert.Contains(
                    "A Error has occured since the object you are trying to refresh has been deleted by another user",
                    ex.Message);
                // Both asserts match the framework's exact message wording, so any change to that
                // text breaks this test.
                StringAssert.Contains("There are no records in the database for the Class: DBView", ex.Message);
            }
        }

        /// <summary>
        ///A test to check if existant item has been updated
        ///</summary>
        [Test]
        public void Test_UpdateDBView()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DBView businessObject = TestUtilsDBView.CreateSavedDBView();

            //Modify object

            DateTime? dateCreatedNewValue = RandomValueGen.GetRandomDate();
            businessObject.DateCreated = dateCreatedNewValue;
            string ownerNewValue = RandomValueGen.GetRandomString();
            businessObject.Owner = ownerNewValue;
            // ViewID, DatabaseID and TableType are not changed on this saved object.
            // Test_ReadWriteRules expects them to be WriteNew or WriteOnce, not ReadWrite.
            string tableNameNewValue = RandomValueGen.GetRandomString(1, 255);
            businessObject.TableName = tableNameNewValue;
            string tableCommentNewValue = RandomValueGen.GetRandomString();
            businessObject.TableComment = tableCommentNewValue;
            DateTime? createTimeNewValue = RandomValueGen.GetRandomDate();
            businessObject.CreateTime = createTimeNewValue;
            DateTime? updateTimeNewValue = RandomValueGen.GetRandomDate();
            businessObject.UpdateTime = updateTimeNewValue;
            bool? approvedNewValue = RandomValueGen.GetRandomBoolean();
            businessObject.Approved = approvedNewValue;
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            businessObject.Save();

            // Dropping the loaded objects and forcing a collection means the Broker call below has
            // to read the row back from the store. Without this it could hand back the same
            // instance that was just saved, and the asserts would compare the object with itself.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            DBView retrievedBusinessObject = Broker.GetBusinessObject<DBView>(businessObject.ID);
            //---------------Test Result -----------------------

            Assert.AreEqual(dateCreatedNewValue, retrievedBusinessObject.DateCreated);
            Assert.AreEqual(ownerNewValue, retrievedBusinessObject.Owner);
            Assert.AreEqual(tableNameNewValue, retrievedBusinessObject.TableName);
            Assert.AreEqual(tableCommentNewValue, retrievedBusinessObject.TableComment);
            Assert.AreEqual(createTimeNewValue, retrievedBusinessObject.CreateTime);
            Assert.AreEqual(updateTimeNewValue, retrievedBusinessObject.UpdateTime);
            Assert.AreEqual(approvedNewValue, retrievedBusinessObject.Approved);
        }

        ///<summary>
        ///A test to test all the property getters and setters
        ///</summary>
        [Test]
        public void Test_PropertyGetters()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            DBView businessObject = new DBView();
            DateTime? dateCreatedValue = RandomValueGen.GetRandomDate();
            businessObject.DateCreated = dateCreatedValue;
            string ownerValue = RandomValueGen.GetRandomString();
            businessObject.Owner = ownerValue;
            string tableNameValue = RandomValueGen.GetRandomString(1, 255);
            businessObject.TableName = tableNameValue;
            // The ID comes from a saved DBDatabase rather than a random Guid, so DatabaseID refers
            // to a database row that exists.
            System.Guid? databaseIDValue = TestUtilsDBDatabase.CreateSavedDBDatabase().DatabaseID;
            businessObject.DatabaseID = databaseIDValue;
            string tableTypeValue = RandomValueGen.GetRandomString();
            businessObject.TableType = tableTypeValue;
            string tableCommentValue = RandomValueGen.GetRandomString();
            businessObject.TableComment = tableCommentValue;
            DateTime? createTimeValue = RandomValueGen.GetRandomDate();
            businessObject.CreateTime = createTimeValue;
            DateTime? updateTimeValue = RandomValueGen.GetRandomDate();
            businessObject.UpdateTime = updateTimeValue;
            bool? approvedValue = RandomValueGen.GetRandomBoolean();
            businessObject.Approved = approvedValue;
            //---------------Execute Test ----------------------
            Assert.AreEqual(dateCreatedValue, businessObject.DateCreated);
            Assert.AreEqual(ownerValue, businessObject.Owner);
            Assert.AreEqual(tableNameValue, businessObject.TableName);
            Assert.AreEqual(databaseIDValue, businessObject.DatabaseID);
            Assert.AreEqual(tableTypeValue, businessObject.TableType);
            Assert.AreEqual(tableCommentValue, businessObject.TableComment);
            Assert.AreEqual(createTimeValue, businessObject.CreateTime);
            Assert.AreEqual(updateTimeValue, businessObject.UpdateTime);
            Assert.AreEqual(approvedValue, businessObject.Approved);
        }

        ///<summary>
        ///A test to test all the properties in the GetPropertyValue method
        /// (Of class Habanero.Base.BusinessObject)
        ///</summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            // SchemaName is covered by this test and the setter test, but not by
            // Test_PropertyGetters.
            DBView businessObject = new DBView();
            DateTime? dateCreatedValue = RandomValueGen.GetRandomDate();
            businessObject.DateCreated = dateCreatedValue;
            string ownerValue = RandomValueGen.GetRandomString();
            businessObject.Owner = ownerValue;
            string tableNameValue = RandomValueGen.GetRandomString(1, 255);
            businessObject.TableName = tableNameValue;
            string schemaNameValue = RandomValueGen.GetRandomString(1, 255);
            businessObject.SchemaName = schemaNameValue;
            System.Guid? databaseIDValue = TestUtilsDBDatabase.CreateSavedDBDatabase().DatabaseID;
            businessObject.DatabaseID = databaseIDValue;
            string tableTypeValue = RandomValueGen.GetRandomString();
            businessObject.TableType = tableTypeValue;
            string tableCommentValue = RandomValueGen.GetRandomString();
            businessObject.TableComment = tableCommentValue;
            DateTime? createTimeValue = RandomValueGen.GetRandomDate();
            businessObject.CreateTime = createTimeValue;
            DateTime? updateTimeValue = RandomValueGen.GetRandomDate();
            businessObject.UpdateTime = updateTimeValue;
            bool? approvedValue = RandomValueGen.GetRandomBoolean();
            businessObject.Approved = approvedValue;


            //---------------Execute Test ----------------------
            Assert.AreEqual(dateCreatedValue, businessObject.GetPropertyValue("DateCreated"));
            Assert.AreEqual(ownerValue, businessObject.GetPropertyValue("Owner"));
            Assert.AreEqual(tableNameValue, businessObject.GetPropertyValue("TableName"));
            Assert.AreEqual(schemaNameValue, businessObject.GetPropertyValue("SchemaName"));
            Assert.AreEqual(databaseIDValue, businessObject.GetPropertyValue("DatabaseID"));
            Assert.AreEqual(tableTypeValue, businessObject.GetPropertyValue("TableType"));
            Assert.AreEqual(tableCommentValue, businessObject.GetPropertyValue("TableComment"));
            Assert.AreEqual(createTimeValue, businessObject.GetPropertyValue("CreateTime"));
            Assert.AreEqual(updateTimeValue, businessObject.GetPropertyValue("UpdateTime"));
            Assert.AreEqual(approvedValue, businessObject.GetPropertyValue("Approved"));
        }

        ///<summary>
        ///A test to test all the properties in the SetPropertyValue method
        /// (Of class Habanero.Base.BusinessObject)
        ///</summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            DBView businessObject = new DBView();
            DateTime? dateCreatedValue = RandomValueGen.GetRandomDate();
            // Every value goes in through SetPropertyValue by name and is read back through the
            // typed property. A mismatch between a property and its registered name shows up here.
            businessObject.SetPropertyValue("DateCreated", dateCreatedValue);
            string ownerValue = RandomValueGen.GetRandomString();
            businessObject.SetPropertyValue("Owner", ownerValue);
            string tableNameValue = RandomValueGen.GetRandomString(1, 255);
            businessObject.SetPropertyValue("TableName", tableNameValue);
            string schemaNameValue = RandomValueGen.GetRandomString(1, 255);
            businessObject.SetPropertyValue("SchemaName", schemaNameValue);
            System.Guid? databaseIDValue = TestUtilsDBDatabase.CreateSavedDBDatabase().DatabaseID;
            businessObject.SetPropertyValue("DatabaseID", databaseIDValue);
            string tableTypeValue = RandomValueGen.GetRandomString();
            businessObject.SetPropertyValue("TableType", tableTypeValue);
            string tableCommentValue = RandomValueGen.GetRandomString();
            businessObject.SetPropertyValue("TableComment", tableCommentValue);
            DateTime? createTimeValue = RandomValueGen.GetRandomDate();
            businessObject.SetPropertyValue("CreateTime", createTimeValue);
            DateTime? updateTimeValue = RandomValueGen.GetRandomDate();
            businessObject.SetPropertyValue("UpdateTime", updateTimeValue);
            bool? approvedValue = RandomValueGen.GetRandomBoolean();
            businessObject.SetPropertyValue("Approved", approvedValue);
            //---------------Execute Test ----------------------
            Assert.AreEqual(dateCreatedValue, businessObject.DateCreated);
            Assert.AreEqual(ownerValue, businessObject.Owner);
            Assert.AreEqual(tableNameValue, businessObject.TableName);
            Assert.AreEqual(schemaNameValue, businessObject.SchemaName);
            Assert.AreEqual(databaseIDValue, businessObject.DatabaseID);
            Assert.AreEqual(tableTypeValue, businessObject.TableType);
            Assert.AreEqual(tableCommentValue, businessObject.TableComment);
            Assert.AreEqual(createTimeValue, businessObject.CreateTime);
            Assert.AreEqual(updateTimeValue, businessObject.UpdateTime);
            Assert.AreEqual(approvedValue, businessObject.Approved);
        }

        /// <summary>
        ///A test to test setting the property values to null.
        /// (Of class Habanero.Base.BusinessObject)
        ///</summary>
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            //---------------Check if test should be ignored-------
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DBView businessObject = TestUtilsDBView.CreateSavedDBView();
            // TableName, ViewID and DatabaseID are left set here.
            // Test_NotSettingCompulsoryPropertiesThrowsException shows they are compulsory, so
            // nulling them would make the Save below throw.
            businessObject.DateCreated = null;
            businessObject.Owner = null;

            businessObject.TableComment = null;
            businessObject.CreateTime = null;
            businessObject.UpdateTime = null;

            businessObject.Approved = null;
            businessObject.Save();
            //---------------Assert Precondition----------------
            BusinessObjectManager.Instance.ClearLoadedObjects();
            // GC.Collect together with WaitForGC makes sure no released instance is still
            // reachable when the Broker loads the object again.
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            //---------------Execute Test ----------------------
            DBView retrievedBusinessObject = Broker.GetBusinessObject<DBView>(businessObject.ID);
            //---------------Test Result -----------------------
            Assert.IsNull(retrievedBusinessObject.DateCreated);
            Assert.IsNull(retrievedBusinessObject.Owner);
            Assert.IsNull(retrievedBusinessObject.TableComment);
            Assert.IsNull(retrievedBusinessObject.CreateTime);
            Assert.IsNull(retrievedBusinessObject.UpdateTime);
            Assert.IsNull(retrievedBusinessObject.Approved);
        }

        /// <summary>
        ///A test to ensure that saving the object throws
        /// an exception if compulsory properties are not set
        ///</summary>
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // The in-memory accessor set on the line above lets the compulsory-field check run
            // without a real database.
            DBView dbview2 = TestUtilsDBView.CreateUnsavedValidDBView();

            // All three compulsory fields are nulled together. The catch checks that a single
            // exception names every one of them, so validation must report all missing fields, not
            // just the first.
            dbview2.TableName = null;
            dbview2.ViewID = null;
            dbview2.DatabaseID = null;
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                dbview2.Save();
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
                //---------------Test Result -----------------------
            catch (BusObjectInAnInvalidStateException ex)
            {
                // The message uses the label "Table Name" with a space, not the property name. The
                // opening quote is left out of each expected fragment so only the closing quote
                // has to match.
                StringAssert.Contains("Table Name' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("ViewID' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("DatabaseID' is a compulsory field and has no value", ex.Message);
            }
        }

        /// <summary>
        ///A test to ensure that the prop def objects are set up
        /// correctly using the reflection getter call to
        /// GetClassDefinition.
        /// (Of class Habanero.Base.BusinessObject)
        ///</summary>
        [Test]
        public void Test_ReadWriteRules()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            ClassDef classDef = ClassDef.Get<DBView>();

            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["DateCreated"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Owner"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["TableName"].ReadWriteRule.ToString());
            // ViewID, DatabaseID and TableType are the only properties here that are not
            // ReadWrite. The update test avoids writing them for this reason.
            Assert.AreEqual("WriteNew", classDef.PropDefColIncludingInheritance["ViewID"].ReadWriteRule.ToString());
            Assert.AreEqual("WriteNew", classDef.PropDefColIncludingInheritance["DatabaseID"].ReadWriteRule.ToString());
            Assert.AreEqual("WriteOnce", classDef.PropDefColIncludingInheritance["TableType"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["TableComment"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["CreateTime"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["UpdateTime"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["PendingChangeType"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Approved"].ReadWriteRule.ToString());
        }

        /// <summary>
        ///A test to ensure that CheckForUniqueness returns
        /// true when a non-id non-parent Primary Key property is
        /// changed
        ///</summary>
        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            //---------------Check if test should be ignored since not relevant for this class----
            CheckIfTestShouldBeIgnored();
        }

        /// <summary>
        ///A test to load the related database through the single relationship
        ///</summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_Database()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // The Database relationship is resolved before the cache is cleared. So dbDatabase is
            // the pre-clear instance, while the two Broker loads below return freshly read
            // objects.
            var dbview = TestUtilsDBView.CreateSavedDBView();
            var dbDatabase = dbview.Database;
            //---------------Assert Precondition----------------
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            // Each object is loaded separately by ID, so both sides of the Database relationship
            // come from the store.
            DBDatabase dbDatabaseRetrieved = Broker.GetBusinessObject<DBDatabase>(dbDatabase.ID);
            DBView dbviewRetrieved = Broker.GetBusinessObject<DBView>(dbview.ID);
            //---------------Execute Test ----------------------
            Assert.AreEqual(dbDatabase, dbviewRetrieved.Database);
            Assert.AreEqual(dbDatabaseRetrieved, dbviewRetrieved.Database);
            Assert.AreEqual(dbDatabaseRetrieved, dbview.Database);
        }

        /// <summary>
        ///A test to load the related columns through the multiple relationship
        ///</summary>
        [Test]
        public void Test_LoadThroughMultipleRelationship_Columns()
        {
            //---------------Check if test should be ignored since code may not be generated-----
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // The in-memory accessor lets the view and its column be saved and reloaded without a
            // database.
            var dbview = TestUtilsDBView.CreateSavedDBView();
            var dbColumn = TestUtilsDBViewColumn.CreateUnsavedValidDBColumn();

            // The column belongs to the view only through TableID matching ViewID; the Columns
            // relationship is resolved from that link.
            dbColumn.TableID = dbview.ViewID;
            dbColumn.Save();
            //---------------Assert Precondition----------------
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            // The column was saved after the view was loaded. The view's Columns must still see
            // it, so the relationship is read from the store rather than fixed when the view was
            // created.
            Assert.AreEqual(1, dbview.Columns.Count);

            DBViewColumn dbColumnRetrived = Broker.GetBusinessObject<DBViewColumn>(dbColumn.ID);
            DBView dbviewRetrived = Broker.GetBusinessObject<DBView>(dbview.ID);
            //---------------Execute Test ----------------------
            Assert.AreEqual(1, dbviewRetrived.Columns.Count);
            // The single related column must be the one saved above, both as the original instance
            // and as the freshly loaded one.
            Assert.AreEqual(dbColumn, dbviewRetrived.Columns[0]);
            Assert.AreEqual(dbColumnRetrived, dbviewRetrived.Columns[0]);
            Assert.AreEqual(dbColumnRetrived, dbview.Columns[0]);
        }

        #endregion Generated Code
    }
}
