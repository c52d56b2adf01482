/*
 * Tests the DMRelationshipPropertyTypesAreSame rule, which compares the property type of a
 * relationship property with that of its reverse relationship property. Each IsValid test builds
 * an unsaved relationship with two related properties and then changes one link in the chain
 * relProp → Property → PropertyType, or relProp → ReverseRelationshipProperty → Property →
 * PropertyType. It then validates the first relationship property. A null at any link is expected
 * to pass, and the same type instance on both sides passes. Different types fail, with a message
 * naming both properties and both type strings.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestDMRelationshipPropertyTypesAreSame
    {
        /// <summary>
        /// Runs before every test, after the fixture setup. Each test gets a new in-memory data
        /// accessor, so objects created by the test pack are kept in memory only.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            // The domain reset runs first so that the accessor assigned on the next line is the
            // one in effect for the test, whatever the reset configured.
            TestUtilsDomain.SetupTest();

            //Use an in memory DA just to test display messages which can now occur during loading.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        /// <summary>
        /// Runs once, before any test in the fixture, to prepare the shared domain setup that
        /// SetupTest relies on.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            TestUtilsDomain.SetupFixture();
        }

        /// <summary>
        /// Left empty, because SetupTest installs a new accessor before the next test anyway.
        /// </summary>
        [TearDown]
        public void TearDownTest()
        {
        }

        /// <summary>
        /// Checks only the rule's identity. Name must equal the class's simple name, and ErrorLevel
        /// must be Warning rather than Error.
        /// </summary>
        [Test]
        public void Test_CreateDMRelationshipPropertyTypesAreSameRule()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedRelationshipInfoWithTwoRelatedProperties();
            // The test pack is expected to link its first relationship property to a reverse one;
            // these asserts confirm that link exists.
            var relProp = relationship.RelationshipProperties[0];
            Assert.IsNotNull(relProp);
            var reverseRelProp = relProp.ReverseRelationshipProperty;
            Assert.IsNotNull(reverseRelProp);
            
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMRelationshipPropertyTypesAreSame();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            // typeof(...).Name gives the class name without its namespace, so a rename of the
            // class changes the expected rule name too.
            Assert.AreEqual(typeof(DMRelationshipPropertyTypesAreSame).Name, rule.Name);
            Assert.AreEqual(ErrorLevel.Warning, rule.ErrorLevel);
        }

        [Test]
        public void Test_IsValid_WhenNoProperty_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedRelationshipInfoWithTwoRelatedProperties();
            var relProp = relationship.RelationshipProperties[0];
            // With no Property there is nothing to compare, so the rule must return true rather
            // than throw on the missing link.
            relProp.Property = null;
            var rule = new DMRelationshipPropertyTypesAreSame();
            Assert.IsNull(relProp.Property);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relProp);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test]
        public void Test_IsValid_WhenNoPropertyType_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedRelationshipInfoWithTwoRelatedProperties();
            var relProp = relationship.RelationshipProperties[0];
            // Property itself stays set from the test pack; only its type is cleared, so the rule
            // must check the type for null as well.
            relProp.Property.PropertyType = null;
            var rule = new DMRelationshipPropertyTypesAreSame();
            Assert.IsNull(relProp.Property.PropertyType);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relProp);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }
        
        [Test]
        public void Test_IsValid_WhenNoReverseRelationshipProp_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedRelationshipInfoWithTwoRelatedProperties();
            var relProp = relationship.RelationshipProperties[0];
            // Clears the reverse link entirely, so the rule has no second side to compare and must
            // pass.
            relProp.ReverseRelationshipProperty = null;
            var rule = new DMRelationshipPropertyTypesAreSame();
            Assert.IsNull(relProp.ReverseRelationshipProperty);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relProp);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }
        
        [Test]
        public void Test_IsValid_WhenReverseRelationshipPropHasNoProperty_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedRelationshipInfoWithTwoRelatedProperties();
            var relProp = relationship.RelationshipProperties[0];
            // The reverse relationship property still exists, but it points at no property.
            relProp.ReverseRelationshipProperty.Property = null;
            var rule = new DMRelationshipPropertyTypesAreSame();
            Assert.IsNull(relProp.ReverseRelationshipProperty.Property);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relProp);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }
        
        [Test]
        public void Test_IsValid_WhenReverseRelationshipProp_PropertyHasNoPropertyType_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedRelationshipInfoWithTwoRelatedProperties();
            var relProp = relationship.RelationshipProperties[0];
            // Both properties exist here; only the reverse side's type is missing.
            relProp.ReverseRelationshipProperty.Property.PropertyType = null;
            var rule = new DMRelationshipPropertyTypesAreSame();
            Assert.IsNull(relProp.ReverseRelationshipProperty.Property.PropertyType);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relProp);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test]
        public void Test_IsValid_WhenPropertyTypesAreSame_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedRelationshipInfoWithTwoRelatedProperties();
            var relProp = relationship.RelationshipProperties[0];
            var reverseRelProp = relProp.ReverseRelationshipProperty;
            // Assigns the reverse side's type object to this side, so both properties refer to one
            // instance; AreSame below checks reference identity, not equal names.
            relProp.Property.PropertyType = reverseRelProp.Property.PropertyType;
            var rule = new DMRelationshipPropertyTypesAreSame();
            Assert.IsNotNull(relProp.Property.PropertyType);
            Assert.AreSame(relProp.Property.PropertyType, reverseRelProp.Property.PropertyType);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relProp);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test]
        public void Test_IsValid_WhenPropertyTypesAreNotSame_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = TestUtilsShared.CreateUnsavedRelationshipInfoWithTwoRelatedProperties();
            var relProp = relationship.RelationshipProperties[0];
            var reverseRelProp = relProp.ReverseRelationshipProperty;
            // The cast to DMSolution gives access to the PropertyTypes collection and to the
            // GetDMPropertyType lookup.
            var dmSolution = (DMSolution) relationship.ClassDM.Solution;
            // Creates a new property type in the same solution with random assembly and type
            // names, so it cannot be the System.String type assigned on the other side.
            var newPropertyType = dmSolution.PropertyTypes.CreateBusinessObject();
            newPropertyType.AssemblyName = TestUtilsShared.GetRandomString();
            newPropertyType.PropertyTypeName = TestUtilsShared.GetRandomString();
            relProp.Property.PropertyType = dmSolution.GetDMPropertyType("System", "String");
            reverseRelProp.Property.PropertyType = newPropertyType;
            var rule = new DMRelationshipPropertyTypesAreSame();
            Assert.IsNotNull(relProp.Property.PropertyType);
            Assert.IsNotNull(reverseRelProp.Property.PropertyType);
            Assert.AreNotSame(relProp.Property.PropertyType,  reverseRelProp.Property.PropertyType);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(relProp);
            //---------------Test Result -----------------------
            Assert.IsFalse(isValid);
            // The message is checked in fragments, not as one string. The expected text reads:
            // Relationship Property '<relProp>' property type('<type>') is not the same as its
            // Related Relationship Property '<reverseRelProp>' property type('<type>'). The
            // property objects appear through their ToString.
            StringAssert.Contains("Relationship Property '" + relProp, rule.Message);
            StringAssert.Contains("' property type('" + relProp.Property.PropertyTypeString + "') is not the same ", rule.Message);
            StringAssert.Contains("as its Related Relationship Property '" + reverseRelProp + "'" , rule.Message);
            StringAssert.Contains("' property type('" + reverseRelProp.Property.PropertyTypeString + "')", rule.Message);
        }
    }
}
