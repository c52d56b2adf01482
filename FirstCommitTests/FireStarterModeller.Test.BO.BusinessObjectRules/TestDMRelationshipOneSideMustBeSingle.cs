/*
 * Checks with NUnit that the rule fails a relationship only when both it and its reverse have
 * Multiple cardinality. Before each test an in-memory data accessor is installed. Each test then
 * builds a DMRelationship, sets the cardinality of it and of its reverse, and calls IsValid. It
 * checks the boolean result and, for the failing case, the text of rule.Message. A missing reverse
 * relationship counts as valid.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;
using Firestarter.DB.Schema.BO;
using Firestarter.Test.Base;
using System.Linq;

namespace FireStarterModeller.Test.BO.BusinessObjectRules
{
    /// <summary>
    /// Tests the <see cref="DMRelationshipOneSideMustBeSingle"/> business object rule
    /// </summary>
    [TestFixture]
    public class TestDMRelationshipOneSideMustBeSingle
    {
        /// <summary>
        /// Runs before every test; the in-memory accessor is assigned after
        /// TestUtilsDomain.SetupTest, so it is the accessor in force for the test whatever that
        /// call sets.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }
        /// <summary>
        /// Runs once before any test in the fixture.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            TestUtilsDomain.SetupFixture();
        }

        [TearDown]
        public void TearDownTest()
        { }

        /// <summary>
        /// Checks only the rule's identity: Name equals the class name and ErrorLevel is Error. The
        /// relationship created on the class is never passed to the rule.
        /// </summary>
        [Test]
        public void Test_CreateDMRelationshipOneSideMustBeSingleRule()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmClass.OwnerRelationships.CreateBusinessObject();

            //---------------Execute Test ----------------------

            IBusinessObjectRule rule = new DMRelationshipOneSideMustBeSingle();

            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMRelationshipOneSideMustBeSingle", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test]
        public void Test_DMRelationshipOneSideMustBeSingleRule_WhenReverseRelationNull_ShouldRetTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMRelationship dmRelationship = dmClass.OwnerRelationships.CreateBusinessObject();
            // The assert below confirms the reverse really is null, so IsValid is exercised on the
            // missing-reverse branch rather than on a default reverse.
            dmRelationship.ReverseRelationship = null;
            var rule = new DMRelationshipOneSideMustBeSingle();
            Assert.IsNull(dmRelationship.ReverseRelationship);

            //---------------Execute Test ----------------------
            bool actual = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(actual, "Although the object is in an invalid state " +
                "you should return true since the compulsory reverse rel rule should be validated elsewhere");
        }

        /// <summary>
        /// From here the tests build a DMRelationship directly and set its reverse's Cardinality at
        /// once, so they rely on a new DMRelationship already holding a ReverseRelationship object.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenReverseSingle_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            IBusinessObjectRule rule = new DMRelationshipOneSideMustBeSingle();
            relationship.Cardinality = Cardinality.Multiple;
            relationship.ReverseRelationship.Cardinality = Cardinality.One;
            //---------------Execute Test ----------------------
            bool actual = rule.IsValid(relationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(actual);
        }

        [Test]
        public void Test_IsValid_WhenRelationshipSingle_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            IBusinessObjectRule rule = new DMRelationshipOneSideMustBeSingle();
            relationship.Cardinality = Cardinality.One;
            relationship.ReverseRelationship.Cardinality = Cardinality.Multiple;
            //---------------Execute Test ----------------------
            bool actual = rule.IsValid(relationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(actual);
        }

        /// <summary>
        /// Multiple on both sides is the only combination in this fixture that fails.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenBothRelationshipMultiple_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            IBusinessObjectRule rule = new DMRelationshipOneSideMustBeSingle();
            relationship.Cardinality = Cardinality.Multiple;
            relationship.ReverseRelationship.Cardinality = Cardinality.Multiple;
            //---------------Execute Test ----------------------
            bool actual = rule.IsValid(relationship);
            //---------------Test Result -----------------------
            Assert.IsFalse(actual);
            StringAssert.Contains("One side of the relationship '", rule.Message);
            // The expected fragments come from ToString of the relationship and its reverse joined
            // by a hyphen, for example 'rel-rev', followed by the owning and related classes in
            // the same form.
            StringAssert.Contains("'" + relationship + "-" + relationship.ReverseRelationship + "'", rule.Message);
            StringAssert.Contains("' on Classes '" + relationship.ClassDM + "-" + relationship.RelatedClass + "'", rule.Message);
            StringAssert.Contains("must be Single", rule.Message);
        }

        /// <summary>
        /// With Cardinality.One and no reverse the rule passes, as in the earlier null-reverse
        /// test.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenNoReverseAndRelSingle_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship = new DMRelationship();
            IBusinessObjectRule rule = new DMRelationshipOneSideMustBeSingle();
            relationship.Cardinality = Cardinality.One;
            relationship.ReverseRelationship = null;
            //---------------Assert Precondition----------------
            Assert.IsNull(relationship.ReverseRelationship);
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(relationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
    }
}
