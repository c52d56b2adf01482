/*
 * NUnit tests that take the DMProperty business object through its persistence lifecycle: insert,
 * rejection of an invalid save, delete, update and reload. Two more tests check that setting
 * PropertyName fills in the mapped column name and the display name. The tests build their classes
 * and properties through TestUtilsShared, act on them, then assert on the object's Status flags.
 * Per-test setup, fixture setup and teardown all defer to TestBase, so the state it prepares is in
 * place around every test.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using Habanero.BO;
using Habanero.Testability;
using Habanero.Util;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    ///<summary>
    /// Handles the testing of the <see cref="DMProperty">BusinessObjectProperty</see>
    /// business object
    ///</summary>
    public class TestBusinessObjectProperty : FireStarterModeller.Test.TestBase
    {
        /// <summary>
        /// Runs the code before each test to ensure that each test
        /// is running  on a clean database and new version of the
        /// object manager.
        /// </summary>
        [SetUp]
        public override void SetupTest()
        {
            base.SetupTest();
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            base.SetupFixture();
        }

        [TearDown]
        public override void TearDownTest()
        {
            base.TearDownTest();
        }

        [Test]
        public void Test_InsertNewDMProperty()
        {
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            //Test inserting a dmProperty      
            Assert.IsTrue(dmProperty.Status.IsNew);
            dmProperty.Save();
            Assert.IsFalse(dmProperty.Status.IsNew);
        }

        [Test]
        public void Test_InsertNewDMProperty_Invalid()
        {
            DMProperty dmProperty = new DMProperty();
            Assert.IsTrue(dmProperty.Status.IsNew);

            try
            {
                dmProperty.Save();
                // If Save succeeds, Assert.Fail throws an assertion exception, which the catch
                // below does not handle, so the test fails.
                Assert.Fail("expected Err");
            } catch (BusObjectInAnInvalidStateException ex)
            {
                // A single save reports both missing compulsory fields in one message, so both
                // substrings are checked. Any exception type other than
                // BusObjectInAnInvalidStateException escapes the catch and fails the test.
                StringAssert.Contains("Class ID' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Property Name' is a compulsory field and has no value", ex.Message);
            }
            // A rejected save must leave the object unpersisted, so it still reports itself as
            // new.
            Assert.IsTrue(dmProperty.Status.IsNew);

        }



        [Test]
        ///<summary>
        /// Tests business object property deletion
        ///</summary>
        public void Test_DeleteDMProperty()
        {
            IDMClass dmClass = TestUtilsShared.CreateSavedDMClass();

            DMProperty dmProperty = TestUtilsShared.CreateSavedDMProperty(dmClass);
            Assert.IsFalse(dmProperty.Status.IsNew);

            //Test Deleting the object
            string errMsg;
            // The deletability check runs first so that, if it fails, its reason is shown in the
            // assertion message.
            Assert.IsTrue(dmProperty.IsDeletable(out errMsg), "Should be deletable : " + errMsg);
            dmProperty.MarkForDelete();
            dmProperty.Save();
            // After a delete is saved, the object is expected to report both IsNew and IsDeleted
            // as true.
            Assert.IsTrue(dmProperty.Status.IsNew);
            Assert.IsTrue(dmProperty.Status.IsDeleted);

        }


        [Test]
        ///<summary>
        /// Tests the updating of a business object property
        ///</summary>
        public void Test_UpdateDMProperty()
        {
            IDMClass dmClass = TestUtilsShared.CreateSavedDMClass();
            DMProperty dmProperty = TestUtilsShared.CreateSavedDMProperty(dmClass);
            Assert.IsFalse(dmProperty.Status.IsNew);

            string errMsg;
            Assert.IsTrue(dmProperty.IsEditable(out errMsg));

            // Random values make the edited fields differ from the saved ones, so the save has
            // real changes to write.
            dmProperty.PropertyName = TestUtilsShared.GetRandomString();
            dmProperty.DisplayName = TestUtilsShared.GetRandomString();
            dmProperty.Generated = true;

            dmProperty.Save();
            Assert.IsFalse(dmProperty.Status.IsNew);
        }



        [Test]
        ///<summary>
        /// Tests the getting of a dmProperty
        ///</summary>
        public void Test_LoadDMProperty()
        {
            IDMClass dmClass = TestUtilsShared.CreateSavedDMClass();
            DMProperty dmProperty = TestUtilsShared.CreateSavedDMProperty(dmClass);

            // Clearing the loaded objects stops the broker from handing back the cached instance,
            // so the load below has to read the stored record.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            DMProperty loadedDMProperty = Broker.GetBusinessObject<DMProperty>(dmProperty.ID);

            Assert.IsFalse(loadedDMProperty.Status.IsNew);
            Assert.AreEqual(loadedDMProperty.ID, dmProperty.ID);
        }

        [Test]
        public void TestLink_PropertyNameToMappedDBColumnName()
        {
            DMProperty  dmProperty = new DMProperty();
            // Only PropertyName is set and nothing is saved, so the mapped column name must be
            // derived from it straight away.
            dmProperty.PropertyName = "TestAutoComplete";
            
            Assert.AreEqual("TestAutoComplete", dmProperty.MappedDBColumnName);
        }

        [Test]
        public void TestLink_PropertyNameToDisplayName()
        {
            DMProperty  dmProperty = new DMProperty();
            dmProperty.PropertyName = "TestAutoComplete";

            // The expected display name comes from the same delimiting utility rather than from a
            // literal string.
            Assert.AreEqual(StringUtilities.DelimitPascalCase("TestAutoComplete", " "), dmProperty.DisplayName);
        }
    }
}
