/*
 * NUnit tests for the DMInheritanceRelationshipDiscriminatorMustBeStringProp business rule, which
 * validates the type of the property named as an inheritance relationship's discriminator. For
 * single-table relationships, the tests take the discriminator property from a saved relationship,
 * change its type in place through TestUtilsDMProperty, and expect an int type to fail, a string
 * type to pass and a custom type to pass. A relationship using concrete-table or class-table
 * mapping passes even when it is new and has no subclass or discriminator set. Each test uses a
 * fresh in-memory DataAccessor, and domain fixture setup runs once for the class.
 */
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestInheritanceRelationshipDiscriminatorMustBeStringProp
    {
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            BORegistry.DataAccessor = new DataAccessorInMemory();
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
        public void Test_CreateInheritanceRelationshipDiscriminator_MustBeStringProp()
        {
            // The relationship built here gets an int-typed discriminator, but IsValid is never
            // called, so only the rule's Name and its Error level are verified.
            DMProperty prop = FireStarterModeller.Test.TestUtilsShared.CreateSavedDMProperty();
            TestUtilsDMProperty.SetDMPropIntType(prop);
            DMInheritanceRelationship rule = new DMInheritanceRelationship();
            DMClass subclass1 = FireStarterModeller.Test.TestUtilsShared.CreateSavedDMClass(prop.Class.Assembly);
            rule.SubClass = subclass1;
            rule.Discriminator = prop.PropertyName;
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceRelationshipDiscriminatorMustBeStringProp();
            Assert.IsNotNull(businessObjectRule);
            Assert.AreEqual("DMInheritanceRelationshipDiscriminatorMustBeStringProp", businessObjectRule.Name);
            Assert.AreEqual(Habanero.Base.ErrorLevel.Error, businessObjectRule.ErrorLevel);
        }

        [Test]
        public void Test_IsValid_FailsIfNotStringPropertyType()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship rule = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationshipWithSuperClassOID();
            // GetDiscriminatorProp resolves the discriminator name to the property object, and
            // changing that property's type in place turns the same saved relationship into an
            // int-discriminator case.
            DMProperty prop = (DMProperty)rule.GetDiscriminatorProp();
            TestUtilsDMProperty.SetDMPropIntType(prop);
            DMClass subclass = rule.SubClass;
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceRelationshipDiscriminatorMustBeStringProp();

            Assert.AreEqual(Habanero.Base.ORMapping.SingleTableInheritance, rule.InheritanceType);
            Assert.IsNotNull(rule.SubClass);
            Assert.IsNotNull(rule.Discriminator);
            // These asserts fix the preconditions that make the rule actually inspect the type:
            // single-table mapping, a subclass and a discriminator present, and a type string
            // other than System.String.
            Assert.AreNotEqual("System.String", prop.PropertyTypeString);

            //---------------Execute Test ----------------------
            bool valid = businessObjectRule.IsValid(rule);

            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            // The expected message names the subclass in quotes and states that the discriminator
            // must be a String property or a custom type that resolves to string.
            StringAssert.Contains("The discriminator for the superclass of '", businessObjectRule.Message);
            StringAssert.Contains("'" + subclass + "'", businessObjectRule.Message);
            StringAssert.Contains("' must be a Property of type 'String' or a CustomType that can be resolved to string", businessObjectRule.Message);
        }

        [Test]
        public void Test_IsValid_WhenCustomPropertyType_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship rule = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationshipWithSuperClassOID();
            DMProperty prop = (DMProperty)rule.GetDiscriminatorProp();
            // SetDMPropCustomType gives the property a type whose assembly name is not System, as
            // asserted below, and the rule is expected to accept it even though it is not
            // System.String.
            TestUtilsDMProperty.SetDMPropCustomType(prop);
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceRelationshipDiscriminatorMustBeStringProp();

            Assert.AreEqual(Habanero.Base.ORMapping.SingleTableInheritance, rule.InheritanceType);
            Assert.IsNotNull(rule.SubClass);
            Assert.IsNotNull(rule.Discriminator);
            Assert.AreNotEqual("System", prop.PropertyType.AssemblyName);

            //---------------Execute Test ----------------------
            bool valid = businessObjectRule.IsValid(rule);

            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_PassesIfInheritanceTypeIsConcrete()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship rule = new DMInheritanceRelationship();
            rule.InheritanceType = Habanero.Base.ORMapping.ConcreteTableInheritance;
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceRelationshipDiscriminatorMustBeStringProp();
            Assert.AreEqual(Habanero.Base.ORMapping.ConcreteTableInheritance, rule.InheritanceType);

            //---------------Execute Test ----------------------
            bool valid = businessObjectRule.IsValid(rule);

            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_WhenClassTableInheritanceAndDiscrimatorEmpty_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship rule = new DMInheritanceRelationship();
            // Class-table mapping with an empty discriminator is expected to pass, so the type
            // check applies only to single-table relationships among the cases tested here.
            rule.InheritanceType = Habanero.Base.ORMapping.ClassTableInheritance;
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceRelationshipDiscriminatorMustBeStringProp();
            TestUtilsShared.AssertStringEmpty(rule.Discriminator, "dmInheritanceRelationship.Discriminator");
            
            //---------------Execute Test ----------------------
            bool valid = businessObjectRule.IsValid(rule);

            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_PassesIfStringPropertyType()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship rule = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationshipWithSuperClassOID();
            DMProperty prop = (DMProperty)rule.GetDiscriminatorProp();
            // This is the positive single-table case: the same setup as the failing test, except
            // the discriminator property is set to System.String, as the assertion below confirms.
            TestUtilsDMProperty.SetDMPropStringType(prop);
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceRelationshipDiscriminatorMustBeStringProp();

            Assert.AreEqual(Habanero.Base.ORMapping.SingleTableInheritance, rule.InheritanceType);
            Assert.IsNotNull(rule.SubClass);
            Assert.IsNotNull(rule.Discriminator);
            Assert.AreEqual("System.String", prop.PropertyTypeString);

            //---------------Execute Test ----------------------
            bool valid = businessObjectRule.IsValid(rule);

            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
    }
}
