/*
 * Exercises the DMRelationshipMustHaveProperty business-object rule against unsaved DMClass,
 * DMRelationship and DMRelationshipProperty objects. Each test resets shared domain state and
 * installs a new in-memory data accessor before building its objects. It then calls IsValid on the
 * rule and checks the result and the rule's Message. The tests fix the rule's name and its Error
 * level. They require it to fail when the relationship has no owner class, no related class, no
 * relationship properties, or a relationship property missing either its owner or related
 * property. The single passing case is one relationship property that links both sides.
 */
using System;
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO.BusinessObjectRules
{
    [TestFixture]
    public  class TestDMRelationshipMustHaveProperty
    {
        
        #region Setup and teardown methods

        /// <summary>
        /// Runs before every test, so each test starts from freshly reset domain state.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // A new DataAccessorInMemory is assigned per test after the shared reset, so the
            // objects each test creates go to a new in-memory store rather than a database.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        /// <summary>
        /// Runs once before any test in the fixture, ahead of the per-test SetupTest.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            TestUtilsDomain.SetupFixture();
        }
        
        [TearDown]
        public void TearDownTest()
        {
        }
        #endregion

        [Test]
        public void Test_CreateDMRelationshipMustHavePropertyRule()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            IBusinessObjectRule rule;
            //---------------Execute Test ----------------------
            rule = new DMRelationshipMustHaveProperty();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            // The rule reports at Error level, unlike the class rules in the other fixtures, which
            // report warnings, so a relationship failing it counts as an error.
            Assert.AreEqual("DMRelationshipMustHaveProperty", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test]
        public void Test_CreateDMRelationshipMustHavePropertyRule_NoClassDM()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            // Creating the relationship through the class's OwnerRelationships collection attaches
            // it to that class before ClassDM is cleared.
            DMRelationship dmRelationship = dmClass.OwnerRelationships.CreateBusinessObject();
            // Clearing ClassDM shows that constructing the rule depends on no relationship state:
            // the same name and level are expected as in the plain construction test.
            dmRelationship.ClassDM = null;
            Assert.IsNull(dmRelationship.ClassDM);
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMRelationshipMustHaveProperty();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMRelationshipMustHaveProperty", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }
    
        [Test]
        public void Test_DMRelationshipMustHaveProperty_WhenNoOwningClass_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMRelationship dmRelationship = new DMRelationship();
            IBusinessObjectRule rule = new DMRelationshipMustHaveProperty();
            // One relationship property and a related class are supplied so that the missing owner
            // class is the sole reason the rule can fail.
            dmRelationship.RelationshipProperties.CreateBusinessObject();
            dmRelationship.RelatedClass =  TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            Assert.AreEqual(1, dmRelationship.RelationshipProperties.Count);
            Assert.IsNull(dmRelationship.OwnerClass);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmRelationship);
            Assert.IsFalse(valid);
            StringAssert.Contains("The Relationship '", rule.Message);
            // The message embeds the relationship's string form and its ClassDM; if ClassDM is
            // null here, C# concatenation renders it as an empty string, giving "on Class ''".
            StringAssert.Contains("'"+ dmRelationship+ "' on Class '"+ dmRelationship.ClassDM + "'", rule.Message);
            StringAssert.Contains("' must have at least one Property", rule.Message);
        }

        [Test]
        public void Test_DMRelationshipMustHaveProperty_WhenNoRelatedClass_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMClass owner = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            // The owner gets a property so that an empty owner class plays no part in the failure.
            owner.Properties.CreateBusinessObject();
            // Creating through owner.OwnerRelationships is what sets OwnerClass, as the assertion
            // below confirms, while RelatedClass stays unset.
            DMRelationship dmRelationship = owner.OwnerRelationships.CreateBusinessObject();
            IBusinessObjectRule rule = new DMRelationshipMustHaveProperty();
            dmRelationship.RelationshipProperties.CreateBusinessObject();
            Assert.AreEqual(1, dmRelationship.RelationshipProperties.Count);
            Assert.IsNull(dmRelationship.RelatedClass);
            Assert.IsNotNull(dmRelationship.OwnerClass);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmRelationship);
            Assert.IsFalse(valid);
            // Only a non-empty message is required here, not its exact wording.
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test]
        public void Test_DMRelationshipMustHaveProperty_FailsIfHasNoProp()
        {
            //---------------Set up test pack-------------------
            DMClass owner = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            owner.Properties.CreateBusinessObject();
            DMRelationship dmRelationship = owner.OwnerRelationships.CreateBusinessObject();
            IBusinessObjectRule rule = new DMRelationshipMustHaveProperty();
            // A related class is set but no relationship property is created, so the property
            // count of zero is the only gap.
            dmRelationship.RelatedClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            Assert.AreEqual(0, dmRelationship.RelationshipProperties.Count);
            Assert.IsNotNull(dmRelationship.RelatedClass);
            Assert.IsNotNull(dmRelationship.OwnerClass);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmRelationship);
            Assert.IsFalse(valid);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test]
        public void Test_DMRelationshipMustHaveProperty_FailsIfRelationshipDoesNotHaveOwnerProp()
        {
            //---------------Set up test pack-------------------
            DMClass owner = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMRelationship dmRelationship = owner.OwnerRelationships.CreateBusinessObject();
            IBusinessObjectRule rule = new DMRelationshipMustHaveProperty();
            DMRelationshipProperty relationshipProperty = dmRelationship.RelationshipProperties.CreateBusinessObject();
            // The related class is a separate unsaved class; its property is the one linked on the
            // related side.
            DMClass related = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmRelationship.RelatedClass = related;
            DMProperty dmPropertyRelated = related.Properties.CreateBusinessObject();
            // Only the related side of the relationship property is linked; OwnerProperty stays
            // null, which the rule must reject even though both classes exist.
            relationshipProperty.RelatedProperty = dmPropertyRelated;
            Assert.IsNotNull(dmRelationship.RelatedClass);
            Assert.IsNotNull(dmRelationship.OwnerClass);
            BusinessObjectCollection<DMRelationshipProperty> properties = dmRelationship.RelationshipProperties;
            Assert.AreEqual(1, properties.Count);
            // Reads back through the collection to confirm the same single relationship property
            // carries the null OwnerProperty the rule will see.
            DMRelationshipProperty dmRelationshipProperty = properties[0];
            Assert.IsNull(dmRelationshipProperty.OwnerProperty);
            Assert.IsNotNull(dmRelationshipProperty.RelatedProperty);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmRelationship);
            Assert.IsFalse(valid);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test]
        public void Test_DMRelationshipMustHaveProperty_FailsIfRelationshipDoesNotHaveRelatedProp()
        {
            //---------------Set up test pack-------------------
            DMClass owner = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMRelationship dmRelationship = owner.OwnerRelationships.CreateBusinessObject();
            IBusinessObjectRule rule = new DMRelationshipMustHaveProperty();
            DMRelationshipProperty relationshipProperty = dmRelationship.RelationshipProperties.CreateBusinessObject();
            // The owner property comes from the owner class's own Properties, mirroring the
            // previous test with the sides swapped.
            DMProperty dmPropertyOwner = owner.Properties.CreateBusinessObject();
            relationshipProperty.OwnerProperty = dmPropertyOwner;
            // RelatedClass is set, but the relationship property's RelatedProperty is never
            // linked, so that null is the only gap.
            dmRelationship.RelatedClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            Assert.IsNotNull(dmRelationship.RelatedClass);
            Assert.IsNotNull(dmRelationship.OwnerClass);
            BusinessObjectCollection<DMRelationshipProperty> properties = dmRelationship.RelationshipProperties;
            Assert.AreEqual(1, properties.Count);
            DMRelationshipProperty dmRelationshipProperty = properties[0];
            Assert.IsNotNull(dmRelationshipProperty.OwnerProperty);
            Assert.IsNull(dmRelationshipProperty.RelatedProperty);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmRelationship);
            Assert.IsFalse(valid);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        /// <summary>
        /// The one passing case: owner class, related class, and exactly one relationship property
        /// with both OwnerProperty and RelatedProperty set.
        /// </summary>
        [Test]
        public void Test_DMRelationshipMustHaveProperty_PassesIfHasOnePropWithBothOwnerAndRelatedProp()
        {
            //---------------Set up test pack-------------------
            DMClass owner = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMRelationship dmRelationship = owner.OwnerRelationships.CreateBusinessObject();
            IBusinessObjectRule rule = new DMRelationshipMustHaveProperty();
            DMRelationshipProperty relationshipProperty = dmRelationship.RelationshipProperties.CreateBusinessObject();
            DMClass related = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmRelationship.RelatedClass = related;
            DMProperty dmPropertyRelated = related.Properties.CreateBusinessObject();
            // Both links are set on the same relationship property; linking them on two separate
            // properties is not what this test shows passes.
            relationshipProperty.RelatedProperty = dmPropertyRelated;
            DMProperty dmPropertyOwner = owner.Properties.CreateBusinessObject();
            relationshipProperty.OwnerProperty = dmPropertyOwner;
            Assert.IsNotNull(dmRelationship.RelatedClass);
            Assert.IsNotNull(dmRelationship.OwnerClass);
            BusinessObjectCollection<DMRelationshipProperty> properties = dmRelationship.RelationshipProperties;
            Assert.AreEqual(1, properties.Count);
            DMRelationshipProperty dmRelationshipProperty = properties[0];
            Assert.IsNotNull(dmRelationshipProperty.OwnerProperty);
            Assert.IsNotNull(dmRelationshipProperty.RelatedProperty);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmRelationship);
            Assert.IsTrue(valid);
        }
    }
}
