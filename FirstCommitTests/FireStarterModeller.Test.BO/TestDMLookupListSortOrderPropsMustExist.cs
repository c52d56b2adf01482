// ReSharper disable InconsistentNaming
using FireStarterModeller.BO;
using Firestarter.Test.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// Each test creates a saved business-object lookup list, may give it a sort order whose sort
    /// properties name properties of the list's DMClass, and runs
    /// DMLookupListSortOrderPropsMustExist. It is expected to fail when a sort property names
    /// something absent from that class, and to pass when there is no sort order, no sort property
    /// or no class to check against.
    /// </summary>
    [TestFixture]
    public class TestDMLookupListSortOrderPropsMustExist
    // ReSharper restore InconsistentNaming
    {
        [SetUp]
        public void SetupTest()
        {
            // A new in-memory accessor per test keeps saved lookup lists from one test out of the
            // next.
            TestUtilsDomain.SetupTest();
            var dataAccessor = new DataAccessorInMemory();
            BORegistry.DataAccessor = dataAccessor;
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            TestUtilsDomain.SetupFixture();
        }

        [TearDown]
        public void TearDownTest()
        {
        }

        [Test]
        public void Test_CreateDMLookupListSortOrderPropsMustExist()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            // Unlike the must-have-item and identity rules, this rule is expected to report at
            // Warning level rather than Error.
            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSortOrderPropsMustExist();
            Assert.IsNotNull(tester);
            Assert.AreEqual("DMLookupListSortOrderPropsMustExist", tester.Name);
            //---------------Test Result -----------------------
            Assert.AreEqual(Habanero.Base.ErrorLevel.Warning, tester.ErrorLevel);
        }

        [Test]
        public void Test_IsValid_True_WhenPropsExists()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject lookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();

            // Sort property names are checked against the properties of this class, the lookup
            // list's own DMClass.
            DMClass bo = lookupListBusinessObject.DMClass;
            // The helper adds the new property to bo. Since the helper-built class starts empty
            // (see the zero-count test), the count asserted below is 1.
            DMProperty prop1 = TestUtilsDMProperty.CreateUnsavedValidDMProperty(bo);
            DMSortOrder sortOrder = new DMSortOrder();
            // CreateBusinessObject both creates the sort property and adds it to the sort order's
            // collection. Giving it prop1's name makes the lookup in bo succeed.
            DMSortProperty sortProperty = sortOrder.DMSortProperties.CreateBusinessObject();
            sortProperty.PropertyName = prop1.PropertyName;
            // The sort order is attached only after it has been filled in.
            lookupListBusinessObject.DMSortOrder = sortOrder;

            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSortOrderPropsMustExist();
            Assert.AreEqual(1, bo.Properties.Count);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(lookupListBusinessObject);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_True_WhenTwoPropsBothExist()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject lookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            DMClass bo = lookupListBusinessObject.DMClass;
            DMProperty prop1 = TestUtilsDMProperty.CreateUnsavedValidDMProperty(bo);
            DMProperty prop2 = TestUtilsDMProperty.CreateUnsavedValidDMProperty(bo);
            DMSortOrder sortOrder = new DMSortOrder();
            DMSortProperty sortProperty = sortOrder.DMSortProperties.CreateBusinessObject();
            sortProperty.PropertyName = prop1.PropertyName;
            DMSortProperty sortProperty2 = sortOrder.DMSortProperties.CreateBusinessObject();
            // Each sort property names a different one of the two class properties, so every name
            // resolves.
            sortProperty2.PropertyName = prop2.PropertyName;

            lookupListBusinessObject.DMSortOrder = sortOrder;

            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSortOrderPropsMustExist();
            Assert.AreEqual(2, bo.Properties.Count);
            // Two class properties and two sort properties; the rule must match each sort
            // property, not just the first.
            Assert.AreEqual(2, sortOrder.DMSortProperties.Count);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(lookupListBusinessObject);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }


        [Test]
        public void Test_IsValid_False_WhenTwoPropsSecondOneNotExist()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject lookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            DMClass bo = lookupListBusinessObject.DMClass;
            DMProperty prop1 = TestUtilsDMProperty.CreateUnsavedValidDMProperty(bo);
            // A second property is added so the class has two. Neither of them is called
            // SomeUnknownProp, so one matching sort property does not rescue the check.
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(bo);
            DMSortOrder sortOrder = new DMSortOrder();
            DMSortProperty sortProperty = sortOrder.DMSortProperties.CreateBusinessObject();
            sortProperty.PropertyName = prop1.PropertyName;
            DMSortProperty sortPropertyNotExist = sortOrder.DMSortProperties.CreateBusinessObject();
            // This name matches no property of bo, so this single entry is enough for IsValid to
            // return false.
            sortPropertyNotExist.PropertyName = "SomeUnknownProp";
            lookupListBusinessObject.DMSortOrder = sortOrder;

            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSortOrderPropsMustExist();
            Assert.AreEqual(2, bo.Properties.Count);
            Assert.AreEqual(2, sortOrder.DMSortProperties.Count);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(lookupListBusinessObject);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            // The fragments together expect a message of the form The LookupList 'L' for property
            // '…' for Business Object '…' cannot have a properties of its sort order that do not
            // exist in the LookupList's Business Object, where L is the list's ToString text.
            StringAssert.Contains("The LookupList '", tester.Message);
            StringAssert.Contains("'" + lookupListBusinessObject + "' for property '", tester.Message);
            StringAssert.Contains(" for Business Object '", tester.Message);
            StringAssert.Contains("' cannot have a properties of its sort order that do not exist in the LookupList's Business Object", tester.Message);
        }


        [Test]
        public void Test_IsValid_False_WhenPropsDoesNotExists()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject lookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            DMClass bo = lookupListBusinessObject.DMClass;
            DMSortOrder sortOrder = new DMSortOrder();
            DMSortProperty sortProperty = sortOrder.DMSortProperties.CreateBusinessObject();
            // The class has no properties at all (asserted below), so any name fails the lookup.
            sortProperty.PropertyName = "SomeOtherProperty";
            lookupListBusinessObject.DMSortOrder = sortOrder;

            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSortOrderPropsMustExist();
            Assert.AreEqual(0, bo.Properties.Count);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(lookupListBusinessObject);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            TestUtilsShared.AssertStringNotEmpty(tester.Message, "rule.Message");
        }

        [Test]
        public void Test_IsValid_True_WhenNoPropsForDMSortOrder()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject lookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            // An empty sort order has no sort properties, so there is nothing to look up and the
            // rule is expected to pass.
            lookupListBusinessObject.DMSortOrder = new DMSortOrder();
            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSortOrderPropsMustExist();
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(lookupListBusinessObject);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
 
        [Test]
        public void Test_IsValid_True_WhenNoDMSortOrderSet()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject lookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            // No sort order is assigned at all. The rule is expected to treat this as valid rather
            // than fail on the missing sort order.
            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSortOrderPropsMustExist();
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(lookupListBusinessObject);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_True_WhenLookupListHasNoDMClass()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject lookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            // With DMClass null there is no property list to check against. The test expects a
            // pass even though SomeProperty exists nowhere.
            lookupListBusinessObject.DMClass = null;
            DMSortOrder sortOrder = new DMSortOrder();
            // Here the sort order is attached before its sort property is created, the reverse of
            // the other tests.
            lookupListBusinessObject.DMSortOrder = sortOrder;
            DMSortProperty sortProperty = sortOrder.DMSortProperties.CreateBusinessObject();
            sortProperty.PropertyName = "SomeProperty";
            Habanero.Base.IBusinessObjectRule tester = new DMLookupListSortOrderPropsMustExist();
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(lookupListBusinessObject);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
    }
}
