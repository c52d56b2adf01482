// ReSharper disable InconsistentNaming
using FireStarterModeller.BO;
using Firestarter.Test.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// Each test builds a simple lookup list and a property through shared helpers and attaches
    /// them. It then checks the name, error level, message and IsValid result of
    /// DMLookupListSimpleMustHaveItemRule.
    /// </summary>
    [TestFixture]
    public class TestDMLookupListSimpleMustHaveItem
    // ReSharper restore InconsistentNaming
    {
        [SetUp]
        public void SetupTest()
        {
            // Shared domain setup runs first. Then the global BORegistry.DataAccessor is replaced
            // with a new in-memory accessor, so each test starts with its own store instead of
            // objects left by an earlier test.
            TestUtilsDomain.SetupTest();
            var dataAccessor = new DataAccessorInMemory();
            BORegistry.DataAccessor = dataAccessor;
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // Runs once for the whole fixture, before any per-test SetUp.
            TestUtilsDomain.SetupFixture();
        }

        [TearDown]
        public void TearDownTest()
        {
        }

        [Test]
        public void Test_CreateTestDMLookupListSimpleMustHaveItem()
        {
            //---------------Set up test pack-------------------
            DMLookupListSimple lookupListSimple = TestUtilsShared.CreateUnsavedValidSimpleLookupListInfo();
            DMProperty property1 = TestUtilsShared.CreateUnsavedValidDMProperty();
            // Assigning the list to the property links them in both directions. The next assertion
            // relies on lookupListSimple.DMProperty now being set; the NoProperty test shows it is
            // null before such an assignment.
            property1.LookupList = lookupListSimple;
            Assert.IsNotNull(lookupListSimple.DMProperty);
            Assert.IsNotNull(property1.Class);

            // The rule is built with no arguments and the object to check is only passed later to
            // IsValid, so its name and error level cannot depend on the list.
            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSimpleMustHaveItemRule();
            Assert.IsNotNull(tester);
            Assert.AreEqual("DMLookupListSimpleMustHaveItem", tester.Name);
            //---------------Test Result -----------------------
            Assert.AreEqual(Habanero.Base.ErrorLevel.Error, tester.ErrorLevel);
        }

        [Test]
        public void Test_CreateTestDMLookupListSimpleMustHaveItem_NoClass()
        {
            //---------------Set up test pack-------------------
            DMLookupListSimple lookupListSimple = TestUtilsShared.CreateUnsavedValidSimpleLookupListInfo();
            DMProperty property1 = TestUtilsShared.CreateUnsavedValidDMProperty();
            // Class is cleared before the list is attached, so the rule sees a list whose property
            // belongs to no class, which is the case the expected message describes.
            property1.Class = null;
            property1.LookupList = lookupListSimple;
            Assert.IsNotNull(lookupListSimple.DMProperty);
            Assert.IsNull(property1.Class);

            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSimpleMustHaveItemRule();
            // IsValid runs before Message is read because the assertions below expect the message
            // to name this property. The return value is not checked in this test.
            tester.IsValid(lookupListSimple);
            Assert.IsNotNull(tester);
            Assert.AreEqual("DMLookupListSimpleMustHaveItem", tester.Name);
            //---------------Test Result -----------------------
            Assert.AreEqual(Habanero.Base.ErrorLevel.Error, tester.ErrorLevel);
            // Taken together, the three fragments expect a message shaped like The Lookup List for
            // the Property 'X' with no related Class must have at least one item, where X is the
            // property's ToString text.
            StringAssert.Contains("The Lookup List for the Property '", tester.Message);
            StringAssert.Contains("'" + property1 + "'", tester.Message);
            StringAssert.Contains("' with no related Class must have at least one item.", tester.Message);
        }

        [Test]
        public void Test_CreateTestDMLookupListSimpleMustHaveItem_NoProperty()
        {
            //---------------Set up test pack-------------------
            // Create a DMLookupListSimpleInfo with no associated DMProperty
            DMLookupListSimple lookupListSimple = TestUtilsShared.CreateUnsavedValidSimpleLookupListInfo();
            // The list is never attached to a property, so DMProperty stays null. This test only
            // checks that the rule can be built and named, without calling IsValid.
            Assert.IsNull(lookupListSimple.DMProperty);

            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSimpleMustHaveItemRule();
            Assert.IsNotNull(tester);
            Assert.AreEqual("DMLookupListSimpleMustHaveItem", tester.Name);
        }

        [Test]
        public void Test_TestDMLookupListSimpleMustHaveItem_FailsWhenLookupListSimpleHasNoItems()
        {
            //---------------Set up test pack-------------------
            DMLookupListSimple lookupListSimple = new DMLookupListSimple();
            DMProperty property = TestUtilsShared.CreateUnsavedValidDMProperty();
            property.LookupList = lookupListSimple;
            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSimpleMustHaveItemRule();
            Assert.AreEqual(0, lookupListSimple.ListItems.Count);

            //---------------Execute Test ----------------------
            bool isValid = tester.IsValid(lookupListSimple);

            //---------------Test Result -----------------------
            Assert.IsFalse(isValid);
            // A failed check is also expected to leave a non-empty message.
            TestUtilsShared.AssertStringNotEmpty(tester.Message, "rule.Message");
        }

        [Test]
        public void Test_TestDMLookupListSimpleMustHaveItem_PassesWhenLookupListSimpleHasItem()
        {
            //---------------Set up test pack-------------------
            DMLookupListSimple lookupListSimple = TestUtilsShared.CreateUnsavedValidSimpleLookupListInfo();
            // The helper-built list already holds one item, so after this Add the count is 2, as
            // asserted below.
            lookupListSimple.ListItems.Add(new DMListItem());
            DMProperty property = TestUtilsShared.CreateUnsavedValidDMProperty();
            property.LookupList = lookupListSimple;
            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSimpleMustHaveItemRule();
            Assert.AreEqual(2, lookupListSimple.ListItems.Count);

            //---------------Execute Test ----------------------
            bool isValid = tester.IsValid(lookupListSimple);

            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }
    }
}
