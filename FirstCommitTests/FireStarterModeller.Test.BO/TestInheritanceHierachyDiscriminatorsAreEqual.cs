/*
 * NUnit tests for the DMInheritanceHierachyDiscriminatorsAreEqual business rule, which judges a
 * DMInheritanceRelationship against the relationship one level above it in the hierarchy. Each
 * test builds a chain of saved classes in an in-memory store, sometimes gives the lower
 * relationship its own discriminator or switches the upper one to concrete-table mapping, and then
 * calls IsValid. Across these cases, only a single-table chain whose lower discriminator differs
 * from the upper one fails. Matching discriminators, a relationship with no grandchild,
 * concrete-table mapping on either level, and a concrete grandparent with mismatched
 * discriminators all pass.
 */
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestInheritanceHierachyDiscriminatorsAreEqual
    {
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // A new in-memory DataAccessor is assigned before every test, so the CreateSaved
            // helpers persist into an empty store and objects saved by earlier tests do not leak
            // into later ones.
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
        public void Test_Constructor()
        {
            // Only the rule's identity is checked here: its Name matches the class name and its
            // ErrorLevel is Error, so a failure is treated as an error rather than a warning.
            Habanero.Base.IBusinessObjectRule rule = new DMInheritanceHierachyDiscriminatorsAreEqual();
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMInheritanceHierachyDiscriminatorsAreEqual", rule.Name);
            Assert.AreEqual(Habanero.Base.ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test]
        public void Test_WhenDiscriminatorNotIdenticalForEntireHierachy_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship parentInheritanceRel = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationshipWithSuperClassOID();
            DMClass child = parentInheritanceRel.SubClass;
            // Despite its name, rule is the DMInheritanceRelationship between child and a new
            // subclass (the grandchild), not the business rule, which is ruleBusRule below.
            var rule = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationship(child);
            
            // Clearing the discriminator and then calling CreateDiscriminator gives the lower
            // relationship its own discriminator, and the assertion below confirms that it now
            // differs from the parent relationship's.
            rule.Discriminator = null;
            DMClass grandchild = rule.SubClass;
            rule.CreateDiscriminator();
            Habanero.Base.IBusinessObjectRule ruleBusRule = new DMInheritanceHierachyDiscriminatorsAreEqual();

            Assert.AreNotEqual(rule.Discriminator, parentInheritanceRel.Discriminator);

            //---------------Execute Test ----------------------
            bool valid = ruleBusRule.IsValid(rule);

            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            // The failure message is checked in three pieces because the grandchild's string form
            // sits between the fixed prefix and suffix.
            StringAssert.Contains("The discriminator for the superclass of '", ruleBusRule.Message);
            StringAssert.Contains("'" + grandchild + "'", ruleBusRule.Message);
            StringAssert.Contains("' must be the same property as the superclass's superclass", ruleBusRule.Message);
        }

        [Test]
        public void Test_WhenDiscriminatorIdenticalForEntireHierachy_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship parentInheritanceRel = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationshipWithSuperClassOID();
            DMClass child = parentInheritanceRel.SubClass;
            // Here the discriminator is left as the helper set it, which the assertion below
            // confirms is equal to the parent relationship's discriminator.
            var rule = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationship(child);
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceHierachyDiscriminatorsAreEqual();

            Assert.AreEqual(rule.Discriminator, parentInheritanceRel.Discriminator);

            //---------------Execute Test ----------------------
            bool valid = businessObjectRule.IsValid(rule);

            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_WhenNoGrandChild_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship parentInheritanceRel = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationshipWithSuperClassOID();
            DMClass child = parentInheritanceRel.SubClass;
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceHierachyDiscriminatorsAreEqual();
            // Preconditions: the top relationship is single-table and child has no subclass
            // relationships, so there is no lower level to compare against when the top
            // relationship is validated.
            Assert.AreEqual(Habanero.Base.ORMapping.SingleTableInheritance, parentInheritanceRel.InheritanceType);
            Assert.AreEqual(0, child.SubClassRelationships.Count);

            //---------------Execute Test ----------------------
            bool valid = businessObjectRule.IsValid(parentInheritanceRel);

            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_WhenNoGrandChildAndConcrete_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship rule = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationshipWithSuperClassOID();
            // A lone concrete-table relationship with no grandchild is expected to pass.
            rule.InheritanceType = Habanero.Base.ORMapping.ConcreteTableInheritance;
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceHierachyDiscriminatorsAreEqual();
            Assert.AreEqual(Habanero.Base.ORMapping.ConcreteTableInheritance, rule.InheritanceType);

            //---------------Execute Test ----------------------
            bool valid = businessObjectRule.IsValid(rule);

            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_WhenGrandParentConcreteTable_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship parentInheritanceRel = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationshipWithSuperClassOID();
            // With the grandparent relationship set to concrete-table, the mismatched
            // discriminators set up below are still expected to be valid, unlike the single-table
            // case above.
            parentInheritanceRel.InheritanceType = Habanero.Base.ORMapping.ConcreteTableInheritance;
            DMClass child = parentInheritanceRel.SubClass;
            var rule = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationship(child);
            rule.Discriminator = null;
            DMClass grandchild = rule.SubClass;
            rule.CreateDiscriminator();
            Habanero.Base.IBusinessObjectRule businessObjectRule = new DMInheritanceHierachyDiscriminatorsAreEqual();
            Assert.AreEqual(Habanero.Base.ORMapping.ConcreteTableInheritance, parentInheritanceRel.InheritanceType);

            Assert.AreNotEqual(parentInheritanceRel.Discriminator, rule.Discriminator);

            //---------------Execute Test ----------------------
            bool valid = businessObjectRule.IsValid(rule);

            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
    }
}
