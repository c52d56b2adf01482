/*
 * Tests the DMRelationshipManyToOneMustBeAssociation rule, which is expected to reject many-to-one
 * relationships that are composition or aggregation. The construction, name, error-level and
 * message tests use real DMClass and DMRelationship objects from the test utilities. The IsValid
 * tests use Rhino Mocks mocks of IDMRelationship, whose flags are set by the private SetAs
 * helpers. Only the stubbed members return the values set there; unstubbed members return their
 * default, so unstubbed bool flags read false. Many-to-one with composition or aggregation must
 * fail with a non-empty message. Many-to-one association, one-to-many composition and one-to-one
 * composition must pass.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestDmRelationshipManyToOneMustBeAssociation
    {
        /// <summary>
        /// Runs before every test; it resets domain state and then installs a new in-memory data
        /// accessor, which is left in effect for the test.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();

            //Use an in memory DA just to test display messages which can now occur during loading.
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

        /// <summary>
        /// The rule takes no constructor arguments; the test only checks that construction
        /// succeeds.
        /// </summary>
        [Test]
        public void Test_Construct_ShouldSetupRuleWithRelationship()
        {
            DMClass dmOwnerClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmOwnerClass.OwnerRelationships.CreateBusinessObject();
            //---------------Execute Test ----------------------

            DMRelationshipManyToOneMustBeAssociation rule = new DMRelationshipManyToOneMustBeAssociation();
            
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
        }

        [Test]
        public void Test_Construct_ShouldSupport_IBusinessObjectRule()
        {
            //---------------Set up test pack-------------------
            DMClass dmOwnerClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmOwnerClass.OwnerRelationships.CreateBusinessObject();
            //---------------Execute Test ----------------------

            DMRelationshipManyToOneMustBeAssociation rule = new DMRelationshipManyToOneMustBeAssociation();
            
            //---------------Test Result -----------------------
            TestUtilsShared.AssertIsInstanceOf<IBusinessObjectRule>(rule);
        }

        [Test]
        public void Test_Name_ShouldBeCorrect()
        {
            //---------------Set up test pack-------------------
            DMClass dmOwnerClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmOwnerClass.OwnerRelationships.CreateBusinessObject();
            //---------------Execute Test ----------------------

            IBusinessObjectRule rule = new DMRelationshipManyToOneMustBeAssociation();
            // The expected name is the literal class name, so renaming the rule class breaks this
            // test.
            var ruleName = rule.Name;
            //---------------Test Result -----------------------
            Assert.AreEqual("DMRelationshipManyToOneMustBeAssociation", ruleName);
        }

        /// <summary>
        /// Expects Error, unlike the property-type rule in the other fixture, which reports at
        /// Warning level.
        /// </summary>
        [Test]
        public void Test_ErrorLevel_ShouldBeError()
        {
            //---------------Set up test pack-------------------
            DMClass dmOwnerClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmOwnerClass.OwnerRelationships.CreateBusinessObject();
            //---------------Execute Test ----------------------

            IBusinessObjectRule rule = new DMRelationshipManyToOneMustBeAssociation();
            var ruleName = rule.ErrorLevel;
            //---------------Test Result -----------------------
            Assert.AreEqual(ErrorLevel.Error, ruleName);
        }

        /// <summary>
        /// Uses CreateUnsavedValidDMClass so the new relationship gets an owner class name, which
        /// the message must contain.
        /// </summary>
        [Test]
        public void Test_Message_ShouldSetupRuleWithRelationship()
        {
            //---------------Set up test pack-------------------
            DMClass dmOwnerClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMRelationship dmRelationship = dmOwnerClass.OwnerRelationships.CreateBusinessObject();
            var rule = new DMRelationshipManyToOneMustBeAssociation();
            dmRelationship.RelationshipName = TestUtilsShared.GetRandomString();
            // The relationship type is random, so the message test does not depend on one
            // particular type being written into the text.
            dmRelationship.RelationshipType = TestUtilsShared.GetRandomEnum<RelationshipType>(RelationshipType.Aggregation);

            Assert.IsNotNull(dmRelationship.RelationshipType);
            Assert.IsNotNull(dmRelationship.RelationshipName);
            Assert.IsNotNull(dmRelationship.OwnerClassName);
            //---------------Execute Test ----------------------
            rule.IsValid(dmRelationship);
            var message = rule.Message;
            //---------------Test Result -----------------------
            StringAssert.Contains("The Many to One " + dmRelationship.RelationshipType +
                           " Relationship '" + dmRelationship.RelationshipName +
                           "' on class '" + dmRelationship.OwnerClassName + "' must be Association",
                           message);
        }

        [Test]
        public void Test_IsValid_WhenHaveManyToOneComposition_ShouldFail()
        {
            //---------------Set up test pack-------------------
            var dmRelationship = CreateRelationship();
            // Stubs IsManyToOne true, then IsCompositionOrAggregation true; together these are the
            // state the rule must reject.
            SetAsManyToOne(dmRelationship);
            SetAsComposition(dmRelationship);

            // The helper returns without stubbing when given null, so passing the mock's
            // ReverseRelationship cannot throw here.
            SetAsAssocation(dmRelationship.ReverseRelationship);


            IBusinessObjectRule rule = new DMRelationshipManyToOneMustBeAssociation();

            // Asserts the stub took effect before the rule runs, so a failure points at the setup
            // rather than the rule.
            AssertIsCompostion(dmRelationship);
            Assert.IsTrue(dmRelationship.IsManyToOne);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsFalse(isValid);
            // A failing rule must also leave a non-empty Message for display.
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test]
        public void Test_IsValid_WhenHaveManyToOneAggregation_ShouldFail()
        {
            //---------------Set up test pack-------------------
            IDMRelationship dmRelationship = CreateRelationship();

            SetAsManyToOne(dmRelationship);
            // SetAsAggregation stubs the same IsCompositionOrAggregation flag as SetAsComposition,
            // so this mock presents the same state as the composition test.
            SetAsAggregation(dmRelationship);

            SetAsAssocation(dmRelationship.ReverseRelationship);

            var rule = new DMRelationshipManyToOneMustBeAssociation();

            AssertIsAggregation(dmRelationship);
            Assert.IsTrue(dmRelationship.IsManyToOne);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsFalse(isValid);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test]
        public void Test_IsValid_WhenHaveManyToOneAssociation_ShouldPass()
        {
            //---------------Set up test pack-------------------
            IDMRelationship dmRelationship = CreateRelationship();

            SetAsManyToOne(dmRelationship);
            // Only IsAssociation is stubbed true; IsCompositionOrAggregation keeps its default
            // false, which is what AssertIsAssociation checks.
            SetAsAssocation(dmRelationship);

            var rule = new DMRelationshipManyToOneMustBeAssociation();

            AssertIsAssociation(dmRelationship);
            Assert.IsTrue(dmRelationship.IsManyToOne);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test]
        public void Test_IsValid_WhenHaveOneToMany_Composition_ShouldPass()
        {
            //---------------Set up test pack-------------------
            var dmRelationship = CreateRelationship();

            // Stubs IsManyToOne false explicitly, along with IsOneToMany true. Composition is then
            // allowed, because the rule's many-to-one condition does not hold.
            SetAsOneToMany(dmRelationship);
            SetAsComposition(dmRelationship);

            var rule = new DMRelationshipManyToOneMustBeAssociation();

            Assert.IsTrue(dmRelationship.IsOneToMany, "Should be one to many");
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test]
        public void Test_IsValid_WhenHaveOneToOne_Composition_ShouldPass()
        {
            //---------------Set up test pack-------------------
            var dmRelationship = CreateRelationship();

            // One-to-one also stubs IsManyToOne false, so composition must pass here too.
            SetAsOneToOne(dmRelationship);
            SetAsComposition(dmRelationship);

            var rule = new DMRelationshipManyToOneMustBeAssociation();

            AssertIsCompostion(dmRelationship);
            Assert.IsTrue(dmRelationship.IsOneToOne);
            //---------------Execute Test ----------------------
            bool isValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        /// <summary>
        /// Checks the combined IsCompositionOrAggregation flag, because the mock has no separate
        /// composition flag stubbed.
        /// </summary>
        private static void AssertIsCompostion(IDMRelationship dmRelationship)
        {
            Assert.IsTrue(dmRelationship.IsCompositionOrAggregation, "Relationship should be composition or aggregation");
        }

        /// <summary>
        /// Same check as AssertIsCompostion, since aggregation and composition are stubbed through
        /// one shared flag.
        /// </summary>
        private static void AssertIsAggregation(IDMRelationship dmRelationship)
        {
            Assert.IsTrue(dmRelationship.IsCompositionOrAggregation, "Relationship should be composition or aggregation");
        }

        /// <summary>
        /// Association is asserted as the absence of composition or aggregation, not through
        /// IsAssociation.
        /// </summary>
        private static void AssertIsAssociation(IDMRelationship dmRelationship)
        {
            Assert.IsTrue(!dmRelationship.IsCompositionOrAggregation, "Relationship should be association");
        }

        /// <summary>
        /// GenerateMock returns a mock whose unstubbed members return default values: false for
        /// bools and null for references.
        /// </summary>
        private static IDMRelationship CreateRelationship()
        {
            return MockRepository.GenerateMock<IDMRelationship>();
        }

        /// <summary>
        /// Stubs only IsAssociation; other flags keep their defaults.
        /// </summary>
        private static void SetAsAssocation(IDMRelationship dmRelationship)
        {
            if (dmRelationship == null) return;
            dmRelationship.Stub(relationship => relationship.IsAssociation).Return(true);
        }

        private static void SetAsComposition(IDMRelationship dmRelationship)
        {
            if (dmRelationship == null) return;
            dmRelationship.Stub(relationship => relationship.IsCompositionOrAggregation).Return(true);
        }

        private static void SetAsAggregation(IDMRelationship dmRelationship)
        {
            if (dmRelationship == null) return;
            dmRelationship.Stub(relationship => relationship.IsCompositionOrAggregation).Return(true);
        }

        /// <summary>
        /// Stubs IsManyToOne true; IsOneToMany and IsOneToOne stay at their default false.
        /// </summary>
        private static void SetAsManyToOne(IDMRelationship dmRelationship)
        {
            dmRelationship.Stub(relationship => relationship.IsManyToOne).Return(true);
        }

        /// <summary>
        /// IsManyToOne is set false explicitly as well as IsOneToMany true, so the mock states both
        /// values outright.
        /// </summary>
        private static void SetAsOneToMany(IDMRelationship dmRelationship)
        {
            dmRelationship.Stub(relationship => relationship.IsManyToOne).Return(false);
            dmRelationship.Stub(relationship => relationship.IsOneToMany).Return(true);
        }
        private static void SetAsOneToOne(IDMRelationship dmRelationship)
        {
            dmRelationship.Stub(relationship => relationship.IsManyToOne).Return(false);
            dmRelationship.Stub(relationship => relationship.IsOneToOne).Return(true);
        }
    }
}
