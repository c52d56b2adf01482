/*
 * Tests the rule that a one-to-one relationship must have at least one side that is an association
 * rather than a composition or an aggregation. Some tests use Rhino Mocks stubs of IDMRelationship
 * whose reverse is a second mock. The SetAs helpers switch the cardinality and type flags on those
 * mocks. Other tests use real DMRelationship objects with Cardinality and RelationshipType set on
 * both sides. Each test calls IsValid. Failing cases also check rule.Message. A null reverse and a
 * relationship that is not one-to-one both pass.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Testability;
using NUnit.Framework;
using Firestarter.Test.Base;
using Rhino.Mocks;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// Tests the <see cref="DMRelationshipOneToOneOneSideMustBeAssociation"/> business object rule
    /// </summary>
    [TestFixture]
    public class TestDMRelationshipOneToOneOneSideMustBeAssociation
    {
        /// <summary>
        /// Runs before every test and swaps in a fresh in-memory data accessor after the domain
        /// test setup.
        /// </summary>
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
        { }

        /// <summary>
        /// Checks only the rule's Name and its Error level; the relationship created on the class
        /// plays no part.
        /// </summary>
        [Test]
        public void Test_CreateDMRelationshipManyOneRelationshipMustBeAssociationRule()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmClass.OwnerRelationships.CreateBusinessObject();

            //---------------Execute Test ----------------------

            IBusinessObjectRule rule = new DMRelationshipOneToOneOneSideMustBeAssociation();

            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMRelationshipOneToOneOneSideMustBeAssociation", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        /// <summary>
        /// Both sides are composition, but the relationship is many-to-one and its reverse
        /// one-to-many, so the one-to-one condition does not hold and IsValid returns true.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenOneToMany_BothComposition_ShouldRetTrue()
        {
            //---------------Set up test pack-------------------
            IDMRelationship dmRelationship = CreateRelationship();

            SetAsComposition(dmRelationship);
            SetAsManyToOne(dmRelationship);
            // The ReverseRelationship stub in CreateRelationship returns one fixed mock, so stubs
            // added to rev here are what the rule sees when it reads the reverse.
            IDMRelationship rev = dmRelationship.ReverseRelationship;
            SetAsComposition(rev);
            SetAsOneToMany(rev);
            
            IBusinessObjectRule rule = new DMRelationshipOneToOneOneSideMustBeAssociation();
            //---------------Assert Preconditions --------------
            AssertIsCompostion(dmRelationship);
            AssertIsManyToOne(dmRelationship);
            AssertIsCompostion(rev);
            //---------------Execute Test ----------------------
           
            var isValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid, "Should be valid");

        }

        /// <summary>
        /// Both mocks report one-to-one and composition, which is the combination the rule rejects.
        /// </summary>
        [Test]
        public void Test_IsValid_OneToOne_WhenBothHaveComposition_ShouldFail()
        {
            //---------------Set up test pack-------------------
            IDMRelationship dmRelationship = CreateRelationship();
            SetAsComposition(dmRelationship);
            SetAsOneToOne(dmRelationship);
            IDMRelationship rev = dmRelationship.ReverseRelationship;
            SetAsComposition(rev);
            SetAsOneToOne(rev);

            
            IBusinessObjectRule rule = new DMRelationshipOneToOneOneSideMustBeAssociation();
            //---------------Assert Preconditions --------------
            AssertIsCompostion(dmRelationship);
            AssertIsOneToOne(dmRelationship);
            AssertIsCompostion(rev);
            AssertIsOneToOne(rev);
            //---------------Execute Test ----------------------
            var isValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsFalse(isValid);
            StringAssert.Contains("either the Relationship '", rule.Message);
            // The expected message names each relationship with its own class, for example 'rel'
            // on Class 'A', then the reverse 'rev' on Class 'B', and states that one of them must
            // be 'Association'.
            StringAssert.Contains("'" + dmRelationship + "' on Class '" + dmRelationship.ClassDM + "'", rule.Message);
            StringAssert.Contains("' or the reverse relationship '" + dmRelationship.ReverseRelationship + "'", rule.Message);
            StringAssert.Contains("' on Class '" + dmRelationship.RelatedClass + "' must be 'Association'", rule.Message);
        }

        [Test]
        public void Test_IsValid_WhenReverseRelationshipNull_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship dmRelationship = new DMRelationship() { RelationshipType = RelationshipType.Composition, ReverseRelationship = null };
            IBusinessObjectRule rule = new DMRelationshipOneToOneOneSideMustBeAssociation();
            //---------------Assert Preconditions --------------
            Assert.IsNull(dmRelationship.ReverseRelationship);
            //---------------Execute Test ----------------------
            bool actual = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(actual, "If there is no reverse rel it should always pass");
        }

        /// <summary>
        /// Aggregation is treated like composition. A one-to-one pair that is aggregation on both
        /// sides fails, and only a non-empty message is checked.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenBothHaveAggregation_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMRelationship dmRelationship = new DMRelationship();
            dmRelationship.Cardinality = Cardinality.One;
            dmRelationship.ReverseRelationship.Cardinality = Cardinality.One;
            dmRelationship.RelationshipType = RelationshipType.Aggregation;
            dmRelationship.ReverseRelationship.RelationshipType = RelationshipType.Aggregation;
            IBusinessObjectRule rule = new DMRelationshipOneToOneOneSideMustBeAssociation();
            //---------------Execute Test ----------------------
            bool actual = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsFalse(actual);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        /// <summary>
        /// A mixed pair, aggregation on one side and composition on the other, also fails because
        /// neither side is an association.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenHaveBothAggregationAndComposition_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMRelationship dmRelationship = new DMRelationship();
            IBusinessObjectRule rule = new DMRelationshipOneToOneOneSideMustBeAssociation();
            dmRelationship.Cardinality = Cardinality.One;
            dmRelationship.ReverseRelationship.Cardinality = Cardinality.One;
            dmRelationship.RelationshipType = RelationshipType.Aggregation;
            dmRelationship.ReverseRelationship.RelationshipType = RelationshipType.Composition;
            //---------------Execute Test ----------------------
            bool actual = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsFalse(actual);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        /// <summary>
        /// One association side is enough for a one-to-one pair to pass, even when the other side
        /// is a composition.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenOneAssociation_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            IBusinessObjectRule rule = new DMRelationshipOneToOneOneSideMustBeAssociation();
            relationship.Cardinality = Cardinality.One;
            relationship.ReverseRelationship.Cardinality = Cardinality.One;
            relationship.RelationshipType = RelationshipType.Composition;
            relationship.ReverseRelationship.RelationshipType = RelationshipType.Association;
            Assert.AreEqual(RelationshipType.Association, relationship.ReverseRelationship.RelationshipType);
            //---------------Execute Test ----------------------
            bool actual = rule.IsValid(relationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(actual);
        }

        /// <summary>
        /// These assertion helpers read the same flags that the SetAs helpers stub. They serve as
        /// precondition checks on the mock setup before the rule runs.
        /// </summary>
        private static void AssertIsOneToMany(IDMRelationship relationship)
        {
            Assert.IsTrue(relationship.IsOneToMany, "Should be one to Many");
        }

        private static void AssertIsManyToOne(IDMRelationship relationship)
        {
            Assert.IsTrue(relationship.IsManyToOne, "Should be many to one");
        }

        private static void AssertIsOneToOne(IDMRelationship relationship)
        {
            Assert.IsTrue(relationship.IsOneToOne, "Should be one to One");
        }

        /// <summary>
        /// Passes for aggregation as well, because it only reads IsCompositionOrAggregation.
        /// </summary>
        private static void AssertIsCompostion(IDMRelationship dmRelationship)
        {
            Assert.IsTrue(dmRelationship.IsCompositionOrAggregation, 
                "Relationship should be composition or aggregation");
        }

        private static void AssertIsAggregation(IDMRelationship dmRelationship)
        {
            Assert.IsTrue(dmRelationship.IsCompositionOrAggregation, 
                "Relationship should be composition or aggregation");
        }

        private static void AssertIsAssociation(IDMRelationship dmRelationship)
        {
            Assert.IsTrue(!dmRelationship.IsCompositionOrAggregation,
                "Relationship should be association");
        }

        /// <summary>
        /// Builds a mock whose ReverseRelationship stub returns a second mock. Boolean properties
        /// that are not stubbed on these mocks return false. For example, the reverse reports
        /// IsOneToOne as false until a SetAs helper changes it.
        /// </summary>
        private static IDMRelationship CreateRelationship()
        {
            var mock = MockRepository.GenerateMock<IDMRelationship>();
            mock.Stub(dmRelationship => dmRelationship.ReverseRelationship)
                .Return(MockRepository.GenerateMock<IDMRelationship>());
            return mock;
        }
        private static void SetAsAssocation(IDMRelationship dmRelationship)
        {
            // A null relationship is ignored, so no stub is attempted on it.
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
        /// Stubs all three cardinality flags so that exactly one is true. After this call
        /// IsOneToOne is false, which keeps the one-to-one rule from applying.
        /// </summary>
        private static void SetAsManyToOne(IDMRelationship dmRelationship)
        {
            dmRelationship.Stub(relationship => relationship.IsManyToOne).Return(true);
            dmRelationship.Stub(relationship => relationship.IsOneToMany).Return(false);
            dmRelationship.Stub(relationship => relationship.IsOneToOne).Return(false);
        }
        private static void SetAsOneToMany(IDMRelationship dmRelationship)
        {
            dmRelationship.Stub(relationship => relationship.IsManyToOne).Return(false);
            dmRelationship.Stub(relationship => relationship.IsOneToMany).Return(true);
            dmRelationship.Stub(relationship => relationship.IsOneToOne).Return(false);
        }

        /// <summary>
        /// After this call only IsOneToOne reports true, which is the shape the rule inspects for
        /// composition or aggregation on both sides.
        /// </summary>
        private static void SetAsOneToOne(IDMRelationship dmRelationship)
        {
            dmRelationship.Stub(relationship => relationship.IsManyToOne).Return(false);
            dmRelationship.Stub(relationship => relationship.IsOneToMany).Return(false);
            dmRelationship.Stub(relationship => relationship.IsOneToOne).Return(true);
        }
    }
}
