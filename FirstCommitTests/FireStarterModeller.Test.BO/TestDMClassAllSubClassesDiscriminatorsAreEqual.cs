/*
 * Tests DMClassAllSubClassesDiscriminatorsAreEqual, a rule run against a super class that compares
 * the Discriminator on the DMInheritanceRelationship objects in its SubClassRelationships. Three
 * private builders each create an unsaved super class, two sub classes and one string property on
 * the super class. They then link the sub classes through inheritance relationships whose
 * discriminator is either that property's name, the literal TestProp, or empty. After IsValid, the
 * rule exposes SuperClass and, on failure, the offending SubClass. The tests read these by casting
 * the interface back to the concrete rule type. SetupTest gives each test a fresh in-memory data
 * accessor.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.BO.BusinessObjectRules;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestDMClassAllSubClassesDiscriminatorsAreEqual
    {
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // Reset for each test so that the classes built by the helpers never share a store
            // with objects from earlier tests.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [TearDown]
        public void TearDownTest()
        {
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            TestUtilsDomain.SetupFixture();
        }

        [Test]
        public void Test_CreateDMClassAllSubClassesDiscriminatorsAreEqualRule()
        {
            // The hierarchy is built but never handed to the rule. Only the name and error level
            // are asserted.
            CreateSuperClassAndTwoSubClassesWithTheSameDiscriminators();
            IBusinessObjectRule rule;

            //---------------Execute Test ----------------------
            rule = new DMClassAllSubClassesDiscriminatorsAreEqual();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            // The expected rule name lacks the DMClass prefix that the rule's class name carries.
            Assert.AreEqual("AllSubClassesDiscriminatorsAreEqual", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test]
        public void Test_DMClass_SubClassesHaveDifferentDiscriminators()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateSuperClassAndTwoSubClassesWithOneDifferentDiscriminators();
            // Index 1 is the second relationship added by the builder, the one given TestProp
            // instead of the property name. That makes it the sub class the rule should report.
            DMClass subClass = dmClass.SubClassRelationships[1].SubClass;
            IBusinessObjectRule rule = new DMClassAllSubClassesDiscriminatorsAreEqual();
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.AreEqual(dmClass, ((DMClassAllSubClassesDiscriminatorsAreEqual)rule).SuperClass);
            Assert.IsFalse(isValid);
            // The rule is expected to name the sub class whose discriminator is TestProp, not the
            // one that uses the property name.
            Assert.AreEqual(subClass, ((DMClassAllSubClassesDiscriminatorsAreEqual) rule).SubClass);
             StringAssert.Contains("The SubClass '" + subClass.ClassNameBO + "'s", rule.Message);
            StringAssert.Contains("discriminator is not ", rule.Message);
            // The super class appears in the message through its ToString value.
            StringAssert.Contains("the same as the other SubClasses of the Entity/Class '" + dmClass + "'.", rule.Message);
        }

        [Test]
        public void Test_DMClass_WhenOneSubClassHasNoDiscriminator_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateSuperClassAndTwoSubClassesOneWithNoDiscriminator();
            // The first sub class has an empty discriminator and the second has TestProp, yet the
            // rule is expected to pass. So an empty discriminator is not counted as a mismatch.
            IBusinessObjectRule rule = new DMClassAllSubClassesDiscriminatorsAreEqual();
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.AreEqual(dmClass, ((DMClassAllSubClassesDiscriminatorsAreEqual)rule).SuperClass);
            Assert.IsTrue(isValid);
        }

        [Test]
        public void Test_DMClass_SubClassesHaveSameDiscriminators()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateSuperClassAndTwoSubClassesWithTheSameDiscriminators();
            IBusinessObjectRule rule = new DMClassAllSubClassesDiscriminatorsAreEqual();
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        //Create 3 classes and set the super/sub inheritance hierarchy with a discriminator
        private DMClass CreateSuperClassAndTwoSubClassesWithTheSameDiscriminators()
        {
            DMClass classDM = TestUtilsDMClass.CreateUnsavedDefaultDMClass("TestSuperClass");
            DMClass subClass1 = TestUtilsDMClass.CreateUnsavedDefaultDMClass("TestSubClass1");
            DMClass subClass2 = TestUtilsDMClass.CreateUnsavedDefaultDMClass("TestSubClass2");

            // SetDMPropStringType configures a new property as a string type. Its PropertyName is
            // then reused as the discriminator for both sub classes, so the two discriminators
            // match.
            DMProperty dmProp = TestUtilsDMProperty.SetDMPropStringType(new DMProperty());
            classDM.Properties.Add(dmProp);

            // The rule is run on classDM, so the sub classes are reached through this collection.
            // The order in which relationships are added fixes the index the tests use to pick out
            // a sub class.
            classDM.SubClassRelationships.Add(GetDmInheritanceRelationship(classDM, subClass1, dmProp.PropertyName));
            classDM.SubClassRelationships.Add(GetDmInheritanceRelationship(classDM, subClass2, dmProp.PropertyName));

            return classDM;
        }


        //Create 3 classes and set the super/sub inheritance hierarchy with a discriminator
        private DMClass CreateSuperClassAndTwoSubClassesWithOneDifferentDiscriminators()
        {
            DMClass classDM = TestUtilsDMClass.CreateUnsavedDefaultDMClass("TestSuperClass");
            DMClass subClass1 = TestUtilsDMClass.CreateUnsavedDefaultDMClass("TestSubClass1");
            DMClass subClass2 = TestUtilsDMClass.CreateUnsavedDefaultDMClass("TestSubClass2");

            DMProperty dmProp = TestUtilsDMProperty.SetDMPropStringType(new DMProperty());
            classDM.Properties.Add(dmProp);

            classDM.SubClassRelationships.Add(GetDmInheritanceRelationship(classDM, subClass1, dmProp.PropertyName));
            // The second sub class gets the literal TestProp instead of the property name, so the
            // two discriminators differ.
            classDM.SubClassRelationships.Add(GetDmInheritanceRelationship(classDM, subClass2, "TestProp"));

            return classDM;
        }

        /// <summary>
        /// Differs from the other builders only in its discriminators: empty for the first sub
        /// class and TestProp for the second. The string property added to the super class is not
        /// used as a discriminator here.
        /// </summary>
        private DMClass CreateSuperClassAndTwoSubClassesOneWithNoDiscriminator()
        {
            DMClass classDM = TestUtilsDMClass.CreateUnsavedDefaultDMClass("TestSuperClass");
            DMClass subClass1 = TestUtilsDMClass.CreateUnsavedDefaultDMClass("TestSubClass1");
            DMClass subClass2 = TestUtilsDMClass.CreateUnsavedDefaultDMClass("TestSubClass2");

            DMProperty dmProp = TestUtilsDMProperty.SetDMPropStringType(new DMProperty());
            classDM.Properties.Add(dmProp);

            classDM.SubClassRelationships.Add(GetDmInheritanceRelationship(classDM, subClass1, ""));
            classDM.SubClassRelationships.Add(GetDmInheritanceRelationship(classDM, subClass2, "TestProp"));

            return classDM;
        }

        //Create a SuperClass and SubClass1 relationship
        private DMInheritanceRelationship GetDmInheritanceRelationship(DMClass superClass, DMClass subClass1,
                                                                        string discriminatorProp)
        {
            // The object initializer sets Discriminator, SubClass and SuperClass on a new unsaved
            // relationship. It is not added to any collection here; the callers add it to
            // SubClassRelationships.
            return new DMInheritanceRelationship
                       {
                           Discriminator = discriminatorProp,
                           SubClass = subClass1,
                           SuperClass = superClass
                       };
        }
    }
}
