using System;
using System.Collections.Generic;
using System.Diagnostics;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.DB.Schema.Test.Logic;
using Firestarter.Test.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.BO
{
    /// <summary>
    /// This is a test class for ReverseEngineeringSettings and is intended
    ///to contain all ReverseEngineeringSettings Unit Tests
    ///</summary>
	[TestFixture]
    public class TestReverseEngineeringSettings : TestBase
    {
        [TestFixtureSetUp]
        public override void TestFixtureSetup()
        {
            base.TestFixtureSetup();
        }

        //You can use a dictionary to add a reason why a test is ignored, this means that the test will still run and the 
        //  test will only be ignored if the developer has specified a reason
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>
        {
        };

        [SetUp]
        public override void SetupTest()
        {
            base.SetupTest();
        }

        /// <summary>
        ///A test for ToString
        ///</summary>
        [Test]
        [Ignore("Need to implement ToString")]
        public void Test_ToString()
        {
            // Only reached if the Ignore attribute is removed, and then it always fails.
            Assert.Fail("Implement ToString() for the Business object and implement this test");
        }

        /// <summary>
        /// Looks up the calling test's name in _ignoreList and marks the test ignored when a reason
        /// is listed.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            //Check if the test has been ignored.  If it has then assert Ignore which will mark the test as ignored.
            //  Test will be ignored if the test method is on the ignore list
            var stackTrace = new StackTrace();
            // Frame 1 is the direct caller, so this must be called straight from the test method;
            // called through a helper, the helper's name would be looked up instead.
            string methodName = stackTrace.GetFrame(1).GetMethod().Name;
            // Keys must match method names exactly; with the list empty, no test is skipped here.
            if (_ignoreList.ContainsKey(methodName))
            {
                Assert.Ignore("The developer has chosen to ignore this test: " + methodName + ", Reason: " + _ignoreList[methodName]);
            }
        }

        /// <summary>
        /// Test that creating a new ReverseEngineeringSettings object sets up all the defaults properly
        ///</summary>
        [Test]
        public void Test_CreateReverseEngineeringSettingsWithDefaults()
        {
            CheckIfTestShouldBeIgnored();
			
            // -------------------------------------------------
            // Test -
            // -------------------------------------------------
            var target = new ReverseEngineeringSettings();

            // -------------------------------------------------
            // Test Results
            // -------------------------------------------------
            Assert.IsNotNull(target.ReverseEngineeringSettingsID);
            // The ID's runtime type must match the type declared in the property definition.
            Assert.IsInstanceOf(target.Props["ReverseEngineeringSettingsID"].PropertyType, target.ReverseEngineeringSettingsID);

            // ImportTables must get a default value on construction, unlike ImportViews and the
            // filters.
            Assert.IsNotNull(target.ImportTables);
            Assert.IsInstanceOf(target.Props["ImportTables"].PropertyType, target.ImportTables);

            // ImportViews and the name filters are expected to start as null.
            Assert.IsNull(target.ImportViews);

            Assert.IsNull(target.TableNameFilter);

            Assert.IsNull(target.ViewNameFilter);
        }

        /// <summary>
        ///A test that saves an ReverseEngineeringSettings object to the database
        ///</summary>
        [Test]
        public void Test_SaveReverseEngineeringSettings()
        {
            //READ THIS FIRST, FIX FAILING TESTS BEFORE IMPLEMENTING THIS TEST
            //SAVE, LOAD, DELETE and UPDATE tests must be in working order before implementing any other unit tests
			CheckIfTestShouldBeIgnored();
            // -------------------------------------------------
            // Test Setup
            // -------------------------------------------------
            var target = TestUtilsReverseEngineeringSettings.CreateUnsavedValidReverseEngineeringSettings();
            // A new object must still be unsaved before Save is called.
            Assert.IsTrue(target.Status.IsNew);
            var reverseEngineeringSettingsColl = new BusinessObjectCollection<ReverseEngineeringSettings>();
            reverseEngineeringSettingsColl.LoadAll();
            // Assumes each test starts with no ReverseEngineeringSettings stored; any leftover row
            // breaks both counts.
            Assert.AreEqual(0, reverseEngineeringSettingsColl.Count);

            //code to test
            target.Save();

            // -------------------------------------------------
            // Test Results
            // -------------------------------------------------
            Assert.IsFalse(target.Status.IsNew);
            // Reloading the same collection and finding exactly 1 shows Save wrote one row.
            reverseEngineeringSettingsColl.LoadAll();
            Assert.AreEqual(1, reverseEngineeringSettingsColl.Count);
        }

        /// <summary>
        ///A test that loads an existing ReverseEngineeringSettings object from the database
        ///</summary>
        [Test]
        public void Test_LoadReverseEngineeringSettings()
        {
            CheckIfTestShouldBeIgnored();
            ReverseEngineeringSettings savedRevEngSettings = TestUtilsReverseEngineeringSettings.CreateSavedReverseEngineeringSettings();

            // -------------------------------------------------
            // Test -
            // -------------------------------------------------
            var loadedRevEngSettings = Broker.GetBusinessObject<ReverseEngineeringSettings>(savedRevEngSettings.ID);

            // -------------------------------------------------
            // Test Results
            // -------------------------------------------------
            Assert.AreEqual(savedRevEngSettings.ReverseEngineeringSettingsID, loadedRevEngSettings.ReverseEngineeringSettingsID);
            // The schema filters are compared too, though they are not set explicitly here.
            Assert.AreEqual(savedRevEngSettings.ImportTables, loadedRevEngSettings.ImportTables);
            Assert.AreEqual(savedRevEngSettings.ImportViews, loadedRevEngSettings.ImportViews);
            Assert.AreEqual(savedRevEngSettings.TableNameFilter, loadedRevEngSettings.TableNameFilter);
            Assert.AreEqual(savedRevEngSettings.ViewNameFilter, loadedRevEngSettings.ViewNameFilter);
            Assert.AreEqual(savedRevEngSettings.TableSchemaFilter, loadedRevEngSettings.TableSchemaFilter);
            Assert.AreEqual(savedRevEngSettings.ViewSchemaFilter, loadedRevEngSettings.ViewSchemaFilter);
        }

        /// <summary>
        ///A test that deletes ReverseEngineeringSettings object from the database
        ///</summary>
        [Test]
        public void Test_DeleteReverseEngineeringSettings()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------
            // Test Setup
            // -------------------------------------------------
            var target = TestUtilsReverseEngineeringSettings.CreateSavedReverseEngineeringSettings();

            // MarkForDelete alone changes nothing in the store; the delete is written by the
            // following Save.
            target.MarkForDelete();
            target.Save();

            // -------------------------------------------------
            // Test Results
            // -------------------------------------------------
            try
            {
                // Loading a deleted object must throw; reaching the next line means the row still
                // exists.
                Broker.GetBusinessObject<ReverseEngineeringSettings>(target.ID);
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // Both messages are matched as substrings, so the framework's exact wording
                // matters.
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                StringAssert.Contains("There are no records in the database for the Class: ReverseEngineeringSettings", ex.Message);
            }
        }

        ///<summary>
        ///A test that updates an ReverseEngineeringSettings object in the database
        ///</summary>
        [Test]
        public void Test_UpdateReverseEngineeringSettings()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------
            // Test Setup
            // -------------------------------------------------
            var target = TestUtilsReverseEngineeringSettings.CreateSavedReverseEngineeringSettings();

            // -------------------------------------------------
            // Test - 
            // -------------------------------------------------
            var expectedImportTable = RandomValueGen.GetRandomBoolean();
			target.ImportTables = expectedImportTable;

            var expectedImportView = RandomValueGen.GetRandomBoolean();
			target.ImportViews = expectedImportView;

            var expectedTableNameFilter = RandomValueGen.GetRandomString();
			target.TableNameFilter = expectedTableNameFilter;

            var expectedViewNameFilter = RandomValueGen.GetRandomString();
			target.ViewNameFilter = expectedViewNameFilter;

            var expectedViewSchemaFilter = RandomValueGen.GetRandomString();
            target.ViewSchemaFilter = expectedViewSchemaFilter;

            var expectedTableSchemaFilter = RandomValueGen.GetRandomString();
            target.TableSchemaFilter = expectedTableSchemaFilter;

            target.Save();

            // Clearing loaded objects and collecting garbage makes the Broker read from the store
            // instead of returning the cached instance, so the asserts test what was actually
            // persisted.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            var loadedReverseEngineeringSettings = Broker.GetBusinessObject<ReverseEngineeringSettings>(target.ID);

            // -------------------------------------------------
            // Test Results:
            // -------------------------------------------------
            Assert.AreEqual(expectedImportTable, loadedReverseEngineeringSettings.ImportTables);
            Assert.AreEqual(expectedImportView, loadedReverseEngineeringSettings.ImportViews);
            Assert.AreEqual(expectedTableNameFilter, loadedReverseEngineeringSettings.TableNameFilter);
            Assert.AreEqual(expectedViewNameFilter, loadedReverseEngineeringSettings.ViewNameFilter);
            Assert.AreEqual(expectedViewSchemaFilter, loadedReverseEngineeringSettings.ViewSchemaFilter);
            Assert.AreEqual(expectedTableSchemaFilter, loadedReverseEngineeringSettings.TableSchemaFilter);
        }


        /// <summary>
        /// A test that runs through all the Property Getters and checks the values
        ///</summary>
        [Test]
        public void Test_PropertyGetters()
        {
            // Works on an unsaved object, so only in-memory get/set is tested, with no store
            // access.
            CheckIfTestShouldBeIgnored();
			
			var target = new ReverseEngineeringSettings();
            var expectedImportTable = RandomValueGen.GetRandomBoolean();
            target.ImportTables = expectedImportTable;
            var expectedImportViews = RandomValueGen.GetRandomBoolean();
            target.ImportViews = expectedImportViews;
            var expectedTableNameFilter = RandomValueGen.GetRandomString();
            target.TableNameFilter = expectedTableNameFilter;
            var expectedViewNameFilter = RandomValueGen.GetRandomString();
            target.ViewNameFilter = expectedViewNameFilter;
            var expectedViewSchemaFilter = RandomValueGen.GetRandomString();
            target.ViewSchemaFilter = expectedViewSchemaFilter;
            var expectedTableSchemaFilter = RandomValueGen.GetRandomString();
            target.TableSchemaFilter = expectedTableSchemaFilter;
           
            // -------------------------------------------------
            // Test Results
            // -------------------------------------------------
            Assert.AreEqual(expectedImportTable, target.ImportTables);
            Assert.AreEqual(expectedImportViews, target.ImportViews);
            Assert.AreEqual(expectedTableNameFilter, target.TableNameFilter);
            Assert.AreEqual(expectedViewNameFilter, target.ViewNameFilter);
            Assert.AreEqual(expectedViewSchemaFilter, target.ViewSchemaFilter);
            Assert.AreEqual(expectedTableSchemaFilter, target.TableSchemaFilter);
        }

        /// <summary>
        /// A test that sets the properties directly and then reads them back using the property name
        /// to check that the correct property names are used
        ///</summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            // Reads back by string name, so a property name that differs from the class definition
            // fails here.
            CheckIfTestShouldBeIgnored();
            var target = new ReverseEngineeringSettings();

            var expectedImportTable = RandomValueGen.GetRandomBoolean();
            target.ImportTables = expectedImportTable;

            var expectedImportView = RandomValueGen.GetRandomBoolean();
            target.ImportViews = expectedImportView;

            var expectedTableNameFilter = RandomValueGen.GetRandomString();
            target.TableNameFilter = expectedTableNameFilter;

            var expectedViewNameFilter = RandomValueGen.GetRandomString();
            target.ViewNameFilter = expectedViewNameFilter;

            // -------------------------------------------------
            // Test Results
            // -------------------------------------------------
            Assert.AreEqual(expectedImportTable, target.GetPropertyValue("ImportTables"));
            Assert.AreEqual(expectedImportView, target.GetPropertyValue("ImportViews"));
            Assert.AreEqual(expectedTableNameFilter, target.GetPropertyValue("TableNameFilter"));
            Assert.AreEqual(expectedViewNameFilter, target.GetPropertyValue("ViewNameFilter"));
        }

        /// <summary>
        /// A test that runs through all the property setters using the property name (rather than calling the property directly)
        /// and checks the set values are correct - only properties defined using the generated code can work with this test
        ///</summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            // Writes by string name and reads through the typed properties, the reverse of the
            // previous test.
            CheckIfTestShouldBeIgnored();
			var target = new ReverseEngineeringSettings();

            // -------------------------------------------------
            // Test Propert Setters
            // -------------------------------------------------
            var expectedImportTable = RandomValueGen.GetRandomBoolean();
            // The name must match the property definition exactly.
            target.SetPropertyValue("ImportTables", expectedImportTable);

            var expectedImportView = RandomValueGen.GetRandomBoolean();
            target.SetPropertyValue("ImportViews", expectedImportView);

            var expectedTableNameFilter = RandomValueGen.GetRandomString();
            target.SetPropertyValue("TableNameFilter", expectedTableNameFilter);

            var expectedViewNameFilter = RandomValueGen.GetRandomString();
            target.SetPropertyValue("ViewNameFilter", expectedViewNameFilter);

            //No test for autoincrementing ID columns
            //No test for reference object Property getters/setters

            // -------------------------------------------------
            // Test Results
            // -------------------------------------------------
            Assert.AreEqual(expectedImportTable, target.ImportTables);
            Assert.AreEqual(expectedImportView, target.ImportViews);
            Assert.AreEqual(expectedTableNameFilter, target.TableNameFilter);
            Assert.AreEqual(expectedViewNameFilter, target.ViewNameFilter);
        }
        
        /// <summary>
        /// A test that sets the nullable properties to null, saves and reloads the object
        /// and checks that they are still null
        ///</summary>
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            // Only four properties are set to null; the schema filters keep their saved values.
            CheckIfTestShouldBeIgnored();

            var target = TestUtilsReverseEngineeringSettings.CreateSavedReverseEngineeringSettings();
            // Assigning null compiles, so ImportTables and ImportViews are nullable here despite
            // the default check above.
            target.ImportTables = null;
            target.ImportViews = null;
            target.TableNameFilter = null;
            target.ViewNameFilter = null;
            // Null values go through a full save and reload, so the store must accept nulls for
            // these columns.
            target.Save();

            // The cache is cleared so the load below reads the stored nulls rather than the
            // in-memory object.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            var loadedReverseEngineeringSettings
                = Broker.GetBusinessObject<ReverseEngineeringSettings>(target.ID);
            Assert.IsNull(loadedReverseEngineeringSettings.ImportTables);
            Assert.IsNull(loadedReverseEngineeringSettings.ImportViews);
            Assert.IsNull(loadedReverseEngineeringSettings.TableNameFilter);
            Assert.IsNull(loadedReverseEngineeringSettings.ViewNameFilter);
        }

        /// <summary>
        ///A test that ensures that not setting a compulsory property (one that cannot be null) throws an exception
        ///</summary>
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
			// Only the ignore check runs, so this test passes with no assertion.
			CheckIfTestShouldBeIgnored();
        }

        /// <summary>
        /// A test that checks the ReadWriteRule of each of the PropDefs
        ///</summary>
        [Test]
        public void Test_ReadWriteRules()
        {
            // Each rule is compared by its ToString text, so the expected strings must match the
            // rule names exactly.
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------
            // Test Setup
            // -------------------------------------------------
            var classDef = ClassDef.Get<ReverseEngineeringSettings>();

            //ReverseEngineeringSettingsID
            Assert.AreEqual("WriteNew", classDef.PropDefColIncludingInheritance["ReverseEngineeringSettingsID"].ReadWriteRule.ToString());

            //There are no PropDef's that are ReadOnly
            //ImportTables
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["ImportTables"].ReadWriteRule.ToString());

            //ImportViews
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["ImportViews"].ReadWriteRule.ToString());

            //TableNameFilter
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["TableNameFilter"].ReadWriteRule.ToString());

            //ViewNameFilter
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["ViewNameFilter"].ReadWriteRule.ToString());
        }

        /// <summary>
        /// A test to ensure that a PrimaryKey property that is not named ID
        /// checks its uniqueness properly
        ///</summary>
        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            // Only the ignore check runs, so this test passes with no assertion.
            CheckIfTestShouldBeIgnored();
        }

        /// <summary>
        ///A test for load through a single relationship to test for Reverse engineering
        ///</summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_ReverseEngineering()
        {
            CheckIfTestShouldBeIgnored();

            // Sets the registry's data accessor, so every later load and save in this test uses
            // the in-memory store.
            BORegistry.DataAccessor = new DataAccessorInMemory();

            var target = TestUtilsReverseEngineeringSettings.CreateSavedReverseEngineeringSettings();
            
            ReverseEngineering reverseEngineering = TestUtilsReverseEngineering.CreateSavedReverseEngineering();
            // The relationship is set after both objects exist, and Save persists the link from
            // the settings' side.
            target.ReverseEngineering = reverseEngineering;
            target.Save();
            // Clearing the cache forces both objects below to be loaded fresh from the store.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            
            // ReverseEngineering is loaded before the settings, so resolving the relationship
            // should return this same in-memory instance.
            var inMemoryReverseEngineering = Broker.GetBusinessObject<ReverseEngineering>(reverseEngineering.ID);
            var loadedReverseEngineeringSettings = Broker.GetBusinessObject<ReverseEngineeringSettings>(target.ID);

            //Should load and set same as in-memory object
            Assert.AreEqual(reverseEngineering, loadedReverseEngineeringSettings.ReverseEngineering);
            // Checks that the relationship returns the instance already in memory rather than a
            // second copy.
            Assert.AreEqual(inMemoryReverseEngineering, loadedReverseEngineeringSettings.ReverseEngineering);
            
            //Should have set same as in-memory object
            Assert.AreEqual(inMemoryReverseEngineering, target.ReverseEngineering);
        }
    }
}
