/*
 * Tests the rule DMSortOrderPropMustBeOnRelatedClassRule, which is built from two single
 * relationships of a DMRelationship (its "DMSortOrder" relationship and a "ClassDM" relationship)
 * and then checked with IsValid against that DMRelationship. Each test builds its objects in
 * memory, pulls both relationships out of a Relationships collection by name, constructs the rule
 * and asserts the result of IsValid or of construction. The tests cover the rule's name, error
 * level and message, null constructor arguments, and several validity cases. Those cases are an
 * empty or absent sort order, a missing related class, sort property names that are missing or
 * present on the related class or its superclass, and a dotted name that goes through the reverse
 * relationship. NUnit runs TestFixtureSetup once, then SetupTest before every test, so each test
 * starts with a new in-memory data accessor.
 */
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestDMSortOrderPropMustBeOnRelatedClassRule
    {
        /// <summary>
        /// Setups this instance before each test is run.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            // The shared domain setup runs first. Only after that is the data accessor replaced,
            // so each test gets a new in-memory store and no business objects carry over between
            // tests.
            TestUtilsDomain.SetupTest();
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // Runs once, before the first SetupTest call of this fixture.
            TestUtilsDomain.SetupFixture();
        }
        
        /// <summary>
        /// Cleans up after each test
        /// </summary>
        [TearDown]
        public void TearDownTest()
        {
        }

        /// <summary>
        /// Checks only the rule's identity: its Name string and that a failure counts as
        /// ErrorLevel.Error rather than a warning.
        /// </summary>
        [Test] public void Test_DMSortOrderPropMustBeOnClassRule()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            // The explicit cast needs the entry named "DMSortOrder" to be a
            // SingleRelationship<DMSortOrder>. If it is some other type, an InvalidCastException
            // is thrown and the test fails before any assertion.
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];
            // In this test and the next few, "ClassDM" is read from the new relationship itself,
            // while the later validity tests read it from ReverseRelationship.
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.Relationships["ClassDM"];

            Assert.IsNotNull(relationship);
            Assert.IsNotNull(sortOrderRelationship);
            Assert.IsNotNull(dmClassRelationship);
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            // The expected name leaves out "Related" from the class name, so this exact string has
            // to stay in step with the rule's Name.
            Assert.AreEqual("DMSortOrderPropMustBeOnClass", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test] 
        public void Test_Message_ShouldBuildFromBOAndPropertyName()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.Relationships["ClassDM"];

            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);

            // IsValid is called first and its result is ignored; the test then checks the Message
            // text after an evaluation.
            rule.IsValid(relationship);
            //---------------Test Result -----------------------
            string ruleMsg = rule.Message;
            // The relationship and its OwnerClass are formatted through their ToString. If
            // OwnerClass is null, string.Format renders it as an empty string, so the expected
            // text is still built without error.
            string expectedMsg = string.Format
                    ("The sort columns for Relationship '{0}' on class '{1}' must belong to the class.",
                     relationship, relationship.OwnerClass);
            Assert.AreEqual(expectedMsg, ruleMsg);
        }

        [Test] 
        public void Test_CreateDMSortOrderPropMustBeOnClassRule_NullSortOrderRelationship_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            // Only the class relationship is needed here, because the sort order argument is
            // passed as null.
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.Relationships["ClassDM"];
            
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            try
            {
                // The constructor is expected to throw before it returns. If it does not,
                // Assert.Fail raises an AssertionException, which the ArgumentNullException catch
                // does not handle, so the test fails.
                new DMSortOrderPropMustBeOnRelatedClassRule(null, dmClassRelationship);
                Assert.Fail("expected ArgumentNullException");
            }
            catch (System.ArgumentNullException ex)
            {
                // This is the standard .NET prefix of an ArgumentNullException message.
                StringAssert.Contains("Value cannot be null", ex.Message);
                // ParamName has to name the constructor parameter, so renaming that parameter
                // breaks this assertion.
                StringAssert.Contains("sortOrderRelationship", ex.ParamName);
            }
        }

        [Test] 
        public void Test_CreateDMSortOrderPropMustBeOnClassRule_NullClassRelationship_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            try
            {
                // This mirrors the previous test, with the null in the second argument position
                // instead.
                new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, null);
                Assert.Fail("expected ArgumentNullException");
            }
            catch (System.ArgumentNullException ex)
            {
                StringAssert.Contains("Value cannot be null", ex.Message);
                // The second constructor parameter has to be reported as "dmClassRelationship".
                StringAssert.Contains("dmClassRelationship", ex.ParamName);
            }
        }

        [Test] 
        public void Test_IsValid_True_WhenNoPropsForDMSortOrder()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            // A new DMRelationship already resolves a related DMSortOrder through this
            // relationship; the next lines rely on GetRelatedObject returning it.
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.Relationships["ClassDM"];
            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            // The sort order reached through the relationship object and the one checked by the
            // rule are the same object, so its empty property list is what the rule sees.
            DMSortOrder sortOrder = sortOrderRelationship.GetRelatedObject();
            // Zero sort properties means there is nothing to check against a class, and the rule
            // is expected to pass.
            Assert.AreEqual(0, sortOrder.DMSortProperties.Count);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relationship);

            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test] 
        public void Test_IsValid_True_WhenNoDMSortOrderSet()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];
            // From here on, "ClassDM" is taken from the reverse relationship, which is the side
            // that points back at a class.
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.ReverseRelationship.Relationships["ClassDM"];

            // Clearing the sort order covers the null case: a relationship with no sort order at
            // all has to be valid rather than fail or throw.
            relationship.DMSortOrder = null;

            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            // This confirms the setter really left no sort order before IsValid runs.
            Assert.IsNull(relationship.DMSortOrder);

            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relationship);

            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test] 
        public void Test_IsValid_True_NoRelatedClass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.ReverseRelationship.Relationships["ClassDM"];

            // This uses the default sort order that a new relationship comes with, as asserted in
            // the empty-list test.
            DMSortOrder sortOrder = relationship.DMSortOrder;
            DMSortProperty prop = sortOrder.DMSortProperties.CreateBusinessObject();
            // A random property name cannot match anything, but there is no related class to check
            // it against.
            prop.PropertyName = TestUtilsShared.GetRandomString();

            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            Assert.AreEqual(1, sortOrder.DMSortProperties.Count);
            // With RelatedClass null, the unknown sort property is not reported, and the rule
            // passes.
            Assert.IsNull(relationship.RelatedClass);

            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relationship);

            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test] 
        public void Test_IsValid_False_WhenPropDoesNotExists()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedValidRelationshipInfo();
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];
            // A new DMClass has no properties (asserted below), so no sort property name can be
            // found on it.
            relationship.RelatedClass = new DMClass();

            DMSortOrder sortOrder = relationship.DMSortOrder;
            DMSortProperty prop = sortOrder.DMSortProperties.CreateBusinessObject();
            // This random name is the one sort property that must fail to match.
            prop.PropertyName = TestUtilsShared.GetRandomString();
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.ReverseRelationship.Relationships["ClassDM"];
            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            Assert.AreEqual(1, sortOrder.DMSortProperties.Count);
            // This asserts the empty property list, which proves the related class really has
            // nothing to match against.
            Assert.AreEqual(0, relationship.RelatedClass.Properties.Count);

            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relationship);

            //---------------Test Result -----------------------
            Assert.IsFalse(isValid);
            // Besides returning false, a failed evaluation has to leave a non-empty Message
            // behind.
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test] 
        public void Test_IsValid_True_WhenPropsExists()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedValidRelationshipInfo();
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];

            // The property's own class becomes the related class, so that class holds exactly this
            // one property.
            DMProperty prop1 = TestUtilsShared.CreateUnsavedValidDMProperty();
            relationship.RelatedClass = prop1.Class;

            DMSortOrder sortOrder = relationship.DMSortOrder;
            DMSortProperty sortPropOnSortOrder = sortOrder.DMSortProperties.CreateBusinessObject();
            // The sort property name is copied from the real property, so the lookup succeeds.
            sortPropOnSortOrder.PropertyName = prop1.PropertyName;
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.ReverseRelationship.Relationships["ClassDM"];
            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            Assert.AreEqual(1, sortOrder.DMSortProperties.Count);
            Assert.AreEqual(1, relationship.RelatedClass.Properties.Count);
            // This confirms the names match before IsValid runs, so a failure could only come from
            // the rule.
            Assert.AreEqual(relationship.RelatedClass.Properties[0].PropertyName, relationship.DMSortOrder.DMSortProperties[0].PropertyName);

            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relationship);
            
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test] 
        public void Test_IsValid_True_WhenTwoPropsBothExist()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedValidRelationshipInfo();
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];

            DMProperty prop1 = TestUtilsShared.CreateUnsavedValidDMProperty();
            // Passing prop1.Class puts the second property on the same class, giving it two
            // properties.
            DMProperty prop2 = TestUtilsShared.CreateUnsavedValidDMProperty(prop1.Class);
            relationship.RelatedClass = prop1.Class;


            DMSortOrder sortOrder = relationship.DMSortOrder;
            DMSortProperty prop1OnSortOrder = sortOrder.DMSortProperties.CreateBusinessObject();
            prop1OnSortOrder.PropertyName = prop1.PropertyName;
            DMSortProperty prop2OnSortOrder = sortOrder.DMSortProperties.CreateBusinessObject();
            // Both sort property names exist on the related class, so every entry passes.
            prop2OnSortOrder.PropertyName = prop2.PropertyName;
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.ReverseRelationship.Relationships["ClassDM"];
            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            Assert.AreEqual(2, sortOrder.DMSortProperties.Count);
            Assert.AreEqual(2, relationship.RelatedClass.Properties.Count);

            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relationship);

            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test] 
        public void Test_IsValid_False_WhenTwoPropsSecondOneNotExist()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedValidRelationshipInfo();
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];

            DMProperty prop1 = TestUtilsShared.CreateUnsavedValidDMProperty();
            // A second property is added only so the class has two, as asserted below; its name is
            // never used.
            TestUtilsShared.CreateUnsavedValidDMProperty(prop1.Class);
            relationship.RelatedClass = prop1.Class;

            DMSortOrder sortOrder = relationship.DMSortOrder;
            DMSortProperty prop1OnSortOrder = sortOrder.DMSortProperties.CreateBusinessObject();
            prop1OnSortOrder.PropertyName = prop1.PropertyName;
            DMSortProperty prop2OnSortOrder = sortOrder.DMSortProperties.CreateBusinessObject();
            // The first sort property matches and the second is random, so the rule must check
            // every entry, not just the first.
            prop2OnSortOrder.PropertyName = TestUtilsShared.GetRandomString();
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.ReverseRelationship.Relationships["ClassDM"];
            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            Assert.AreEqual(2, sortOrder.DMSortProperties.Count);
            Assert.AreEqual(2, relationship.RelatedClass.Properties.Count);

            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relationship);

            //---------------Test Result -----------------------
            Assert.IsFalse(isValid);
            // This failure must also leave a non-empty Message.
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test] public void Test_IsValid_True_WhenPropsExistOnSuperClass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedValidRelationshipInfo();
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];
            
            // class1 becomes the related class and owns only prop1.
            DMProperty prop1 = TestUtilsShared.CreateUnsavedValidDMProperty();
            IDMClass class1 = prop1.Class;
            relationship.RelatedClass = class1;

            var class2 = new DMClass();
            // prop2 lives only on class2, which is then made class1's superclass.
            DMProperty prop2 = TestUtilsShared.CreateUnsavedValidDMProperty(class2);
            class1.InheritanceSuperClassRelationship = new DMInheritanceRelationship();
            // The superclass link has to exist before IsValid runs, or prop2's name would be
            // unknown.
            class1.InheritanceSuperClassRelationship.SuperClass = class2;
            
            DMSortOrder sortOrder = relationship.DMSortOrder;
            DMSortProperty sortPropOnSortOrder = sortOrder.DMSortProperties.CreateBusinessObject();
            // The sort property names the inherited prop2, not class1's own property.
            sortPropOnSortOrder.PropertyName = prop2.PropertyName;
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.ReverseRelationship.Relationships["ClassDM"];
            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            Assert.AreEqual(1, sortOrder.DMSortProperties.Count);
            // class1 still lists only its own property, so a true result shows the rule also
            // searches superclass properties.
            Assert.AreEqual(1, relationship.RelatedClass.Properties.Count);

            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test] 
        public void Test_IsValid_True_When_PropIsOnSingleRelationship()
        {
            //---------------Set up test pack-------------------
            DMProperty prop1 = TestUtilsShared.CreateUnsavedValidDMProperty();
            // The cast to DMClass is needed because class1 is used below for Solution and
            // OwnerRelationships.
            var class1 = (DMClass) prop1.Class;
            // prop2 is a second property of class1, the owner class of the relationship built
            // below.
            DMProperty prop2 = TestUtilsShared.CreateUnsavedValidDMProperty(class1);

            // The related class is created in the same solution as class1 and has one property of
            // its own.
            var class2 = CreateClassWithOneProp(class1.Solution);

            // Creating the relationship through class1's OwnerRelationships makes class1 its
            // owner, and it points one-to-one at class2.
            DMRelationship relationship = class1.OwnerRelationships.CreateBusinessObject();
            relationship.RelationshipName = TestUtilsShared.GetRandomString();
            relationship.Cardinality = Cardinality.OneToOne;
            relationship.RelatedClass = class2;
            string reverseName = TestUtilsShared.GetRandomString();
            // The reverse relationship gets its own name, which forms the first segment of the
            // dotted sort property below.
            relationship.ReverseRelationshipName = reverseName;

            DMSortOrder sortOrder = relationship.DMSortOrder;
            DMSortProperty propOnSortOrder = sortOrder.DMSortProperties.CreateBusinessObject();
            // The name is a path: the reverse relationship's name, a dot, then a property of
            // class1. It is set through SortOrderPropertyName rather than PropertyName.
            propOnSortOrder.SortOrderPropertyName = relationship.ReverseRelationshipName + "." + prop2.PropertyName;
            SingleRelationship<DMSortOrder> sortOrderRelationship = (SingleRelationship<DMSortOrder>)relationship.Relationships["DMSortOrder"];
            // The relationships are read only after the reverse name is set, so the reverse
            // relationship used here is the one just named.
            SingleRelationship<DMClass> dmClassRelationship = (SingleRelationship<DMClass>)relationship.ReverseRelationship.Relationships["ClassDM"];
            IBusinessObjectRule rule = new DMSortOrderPropMustBeOnRelatedClassRule(sortOrderRelationship, dmClassRelationship);
            // This guards the premise that the sort property name is a dotted path before the rule
            // is evaluated.
            Assert.IsTrue(propOnSortOrder.SortOrderPropertyName.Contains("."));
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        /// <summary>
        /// Creates a class in the given solution with one property, so it can serve as a related
        /// class that has properties.
        /// </summary>
        private DMClass CreateClassWithOneProp(IDMSolution dmSolution)
        {
            // Using the caller's solution keeps the new class in the same solution as the owner
            // class.
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass(dmSolution);
            TestUtilsShared.CreateUnsavedValidDMProperty(dmClass);
            // The returned class holds exactly the one property created above.
            return dmClass;
        }
    }
}
