/*
 * Checks the rule that rejects a DMInheritanceRelationship whose inheritance type is
 * SingleTableInheritance while its SubClass has an ObjectIdentity. IsValid is expected to return
 * true for a null argument, for an object that is not an inheritance relationship, for a
 * relationship with no SubClass, for a SubClass without an identity, and for another inheritance
 * type even when the SubClass has an identity. The failing case and one Message test use
 * GetSubClassWithSuperClassRelationship, which builds saved classes whose subclass carries an
 * identity. The Message tests check that the text names the subclass after IsValid, and uses an
 * empty name when IsValid has not run.
 */
using System;
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Testability;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.BO
{

    [TestFixture]
    public class TestDMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity
    {

        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();

            // Assigned after the shared setup, so each test starts with a new, empty in-memory
            // accessor.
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
        public void Test_Construct_ShouldSetupRuleNameAndErrorLevelToError()
        {
            //---------------Set up test pack-------------------
            DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity rule =
                new DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(rule);
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual("DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity", rule.Name);
            // Only the constructor has run here; the rule's name and Error level are fixed before
            // any validation.
            Assert.AreEqual(Habanero.Base.ErrorLevel.Error, rule.ErrorLevel);
        }


        [Test]
        public void Test_IsValid_WhenSubClassHasPrimaryKey_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMClass subClass;
            // The helper hands back the relationship and, through the out parameter, the saved
            // class set as its SubClass.
            DMInheritanceRelationship inheritanceRelationship = GetSubClassWithSuperClassRelationship(out subClass);
            //---------------Assert Precondition----------------
            Assert.IsNotNull(subClass.ObjectIdentity,
                             "The PrimaryKey/ObjectIdentity should not be null for the sub class");
            // The helper never sets InheritanceType, so this confirms a new relationship starts as
            // SingleTableInheritance, the type the rule acts on.
            Assert.AreEqual(ORMapping.SingleTableInheritance, inheritanceRelationship.InheritanceType);
            //---------------Execute Test ----------------------
            DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity rule =
                new DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity();
            // Single table inheritance plus an identity on the subclass is the combination this
            // fixture expects to fail.
            Boolean valid = rule.IsValid(inheritanceRelationship);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
        }

        [Test]
        public void Test_IsValid_WhenNoSubClassDefined_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship inheritanceRelationship = new DMInheritanceRelationship();
            // The relationship above is bare, with no SubClass, so there is nothing to inspect and
            // the rule must pass rather than throw.
            DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity rule =
                new DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity();
            //---------------Assert Precondition----------------
            Assert.IsNull(inheritanceRelationship.SubClass);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(inheritanceRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid, "Should be valid");
        }

        [Test]
        public void Test_IsValid_WhenInheritanceRelNull_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship inheritanceRelationship = null;
            // Null is passed straight to IsValid below, which must report valid rather than throw.
            DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity rule =
                new DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity();
            //---------------Assert Precondition----------------
            Assert.IsNull(inheritanceRelationship);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(inheritanceRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid, "Should be valid");
        }

        [Test]
        public void Test_IsValid_WhenBONotInheritanceRel_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass subClass = new DMClass();
            DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity rule =
                new DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(subClass);
            // The argument is a DMClass, not a relationship, so the rule is expected to ignore it
            // and pass.
            Assert.IsNotInstanceOf(typeof (DMInheritanceRelationship), subClass);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(subClass);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid, "Should be valid");
        }

        [Test]
        public void Test_IsValid_WhenSubClassDoesNotHavePrimaryKey_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass subClass = new DMClass();
            // A new DMClass has no ObjectIdentity (asserted below), and the initializer makes it
            // the relationship's SubClass.
            DMInheritanceRelationship inheritanceRelationship = new DMInheritanceRelationship {SubClass = subClass};
            DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity rule =
                new DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity();
            //---------------Assert Precondition----------------
            Assert.IsNull(subClass.ObjectIdentity, "The PrimaryKey/ObjectIdentity should be null for the sub class");
            Assert.AreSame(subClass, inheritanceRelationship.SubClass);
            // The type stays at SingleTableInheritance, so the missing identity alone is why this
            // case passes.
            Assert.AreEqual(ORMapping.SingleTableInheritance, inheritanceRelationship.InheritanceType);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(inheritanceRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid, "Should be valid");
        }

        [Test]
        public void Test_IsValid_WhenNotSingleTableInheritance_AndSubClassHasPrimaryKey_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass subClass = new DMClass();
            // Gives the subclass an identity, keeping that half of the failing combination.
            subClass.CreateObjectIdentity();
            DMInheritanceRelationship inheritanceRelationship = new DMInheritanceRelationship {SubClass = subClass};
            // Switching to concrete table inheritance removes the other half, so the same identity
            // is allowed.
            inheritanceRelationship.InheritanceType = ORMapping.ConcreteTableInheritance;

            DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity rule =
                new DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(subClass.ObjectIdentity, "The PrimaryKey/ObjectIdentity should be null for the sub class");
            Assert.AreSame(subClass, inheritanceRelationship.SubClass);
            Assert.AreNotEqual(ORMapping.SingleTableInheritance, inheritanceRelationship.InheritanceType);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(inheritanceRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid, "Should be valid");
        }

        /// <summary>
        /// Creates and saves a DMProperty, sets it to an int type and saves again so the change is
        /// stored, then creates a saved class in the same assembly as the property's owning class
        /// and sets it as the relationship's SubClass. The owning class is used only for its
        /// Assembly; the relationship's super class is not set. The relationship itself is new and
        /// unsaved.
        /// </summary>
        private DMInheritanceRelationship GetSubClassWithSuperClassRelationship(out DMClass childClass)
        {
            DMProperty dmPropertyResponse = TestUtilsShared.CreateSavedDMProperty();
            TestUtilsDMProperty.SetDMPropIntType(dmPropertyResponse);
            dmPropertyResponse.Save();
            DMInheritanceRelationship inheritanceRelationship = new DMInheritanceRelationship();
            IDMClass parentClass = dmPropertyResponse.Class;
            childClass = TestUtilsShared.CreateSavedDMClass(parentClass.Assembly);
            inheritanceRelationship.SubClass = childClass;
            return inheritanceRelationship;
        }

        [Test]
        public void Test_Message_WhenIsValidWasCalled_ShouldReturnCorrectMessage()
        {
            //---------------Set up test pack-------------------
            DMClass childClass;
            DMInheritanceRelationship inheritanceRelationship =
                GetSubClassWithSuperClassRelationship(out childClass);
            DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity rule =
                new DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity();
            //---------------Execute Test ----------------------
            rule.IsValid(inheritanceRelationship);
            //---------------Test Result -----------------------
            string validationMessageStart = string.Format(
                "The Single Table Inheritance relationship is invalid. The SubClass '{0}' should not have a PrimaryKeyDefined/ObjectIdentifier.",
                childClass.ClassNameBO);
            // Message is read after IsValid and must hold the expected text built from the
            // subclass's ClassNameBO, so it names the subclass of the relationship that was
            // checked.
            string ruleMessage = rule.Message;
            StringAssert.Contains(validationMessageStart, ruleMessage);
            // The sentence explaining why single table subclasses need no key of their own must
            // also appear in the message.
            StringAssert.Contains("(With Single Table Inheritance the SubClasses are stored in the same table as the SuperClass and therefore should not have their own PrimaryKey)", ruleMessage);
        }

        [Test]
        public void Test_Message_WhenIsValidWasNotCalled_ShouldReturnValidMessage()
        {
            //---------------Set up test pack-------------------
            DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity rule =
                new DMSingleTableInheritanceSubClassShouldNotHaveObjectIdentity();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            string validationMessageStart = string.Format(
                "The Single Table Inheritance relationship is invalid. The SubClass '{0}' should not have a PrimaryKeyDefined/ObjectIdentifier.",
                "");
            // No IsValid call has run, so the expected text fills the class name with an empty
            // string, giving SubClass ''; Message must still return the full text.
            string ruleMessage = rule.Message;
            StringAssert.Contains(validationMessageStart, ruleMessage);
            // The explanatory sentence is present even before any validation has run.
            StringAssert.Contains("(With Single Table Inheritance the SubClasses are stored in the same table as the SuperClass and therefore should not have their own PrimaryKey)", ruleMessage);
        }
    }
}
