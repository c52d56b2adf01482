/*
 * Exercises DMRelationshipDeleteActionRule, a business object rule expected to reject a
 * relationship whose delete action is DereferenceRelated while its type is Composition. Each test
 * builds an unsaved relationship through the test utilities, sets the delete action and
 * relationship type, calls IsValid, then checks the result and the message. SetupTest runs before
 * every test and installs a new DataAccessorInMemory. The fixture setup runs once before any of
 * them. The four combination tests cover every pairing of the two conditions. Only
 * DereferenceRelated together with Composition is expected to fail.
 */
#region Using directives

using System;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

#endregion //Using Directives

namespace FireStarterModeller.Test.BO.BusinessObjectRules
{
    [TestFixture]
    public class TestDeleteActionRestrictionsRule
    {
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // Installed after TestUtilsDomain.SetupTest so that each test starts with its own
            // empty in-memory store rather than one left behind by an earlier test.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            TestUtilsDomain.SetupFixture();
        }
        [Test]
        public void Test_CreateDMRelationshipDeleteActionRule()
        {
            // The relationship created here is never passed to the rule. The assertions below
            // expect the name and error level to be available straight after construction, before
            // IsValid is ever called.
            TestUtilsDMRelationship.CreateUnsavedDefaultDMRelationship();
            IBusinessObjectRule rule;

            //---------------Execute Test ----------------------
            rule = new DMRelationshipDeleteActionRule();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMRelationshipDeleteActionRule", rule.Name);
            // Error level here, whereas the duplicate relationship name rule is expected at
            // Warning.
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test]
        public void Test_CreateDMRelationshipDeleteActionRule_NoClassDM()
        {
            //---------------Set up test pack-------------------
            var dmRel = TestUtilsDMRelationship.CreateUnsavedDefaultDMRelationship();
            // Clearing ClassDM checks that the rule can still build its message for a relationship
            // with no owning class.
            dmRel.ClassDM = null;
            Assert.IsNull(dmRel.ClassDM);
            IBusinessObjectRule rule = new DMRelationshipDeleteActionRule();

            //---------------Execute Test ----------------------
            rule.IsValid(dmRel);
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMRelationshipDeleteActionRule", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
            // Only the message content is asserted in this test, not the boolean returned by the
            // IsValid call above.
            StringAssert.Contains("The Delete Action on Relationship ", rule.Message);
            StringAssert.Contains("'" + dmRel + "'", rule.Message);
            // With ClassDM null, C# string concatenation treats it as empty, so the expected
            // fragment is " on the class '' " with nothing between the quotes.
            StringAssert.Contains(@" on the class '" + dmRel.ClassDM + @"' ",
                                rule.Message);
            StringAssert.Contains(" cannot be Dereference Related because the Relationship Type is Composition.",
                                rule.Message);

        }

        [Test]
        public void Test_DMRelationshipDeleteActionRule_FailsWhenDereferencRelatedAndRelTypeIsComposition()
        {
            //---------------Set up test pack-------------------
            var dmRel = TestUtilsShared.CreateUnsavedValidRelationshipInfo();
            // DereferenceRelated on a Composition is the one combination the rule rejects.
            dmRel.DeleteAction = DeleteParentAction.DereferenceRelated;
            dmRel.RelationshipType = RelationshipType.Composition;
            IBusinessObjectRule rule = new DMRelationshipDeleteActionRule();
            //---------------Assert Preconditions --------------
            Assert.AreEqual(DeleteParentAction.DereferenceRelated,dmRel.DeleteAction);
            Assert.AreEqual(RelationshipType.Composition,dmRel.RelationshipType);
            //---------------Execute Test ----------------------
            var isValid = rule.IsValid(dmRel);
            //---------------Test Result -----------------------
            Assert.IsFalse(isValid);
            // A failing rule must also supply a non-empty message. The exact wording is checked in
            // the NoClassDM test.
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test]
        public void Test_DMRelationshipDeleteActionRule_PassesWhenNotDereferencRelatedAndRelTypeIsComposition()
        {
            //---------------Set up test pack-------------------
            var dmRel = TestUtilsShared.CreateUnsavedValidRelationshipInfo();
            // Both the delete action and the type are moved away from the failing combination, so
            // the rule passes.
            dmRel.DeleteAction = DeleteParentAction.DoNothing;
            dmRel.RelationshipType = RelationshipType.Association;
            IBusinessObjectRule rule = new DMRelationshipDeleteActionRule();
            //---------------Execute Test ----------------------
            var isValid = rule.IsValid(dmRel);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }
        [Test]
        public void Test_DMRelationshipDeleteActionRule_PassesWhenDereferencRelatedAndRelTypeIsNotComposition()
        {
            //---------------Set up test pack-------------------
            var dmRel = TestUtilsShared.CreateUnsavedValidRelationshipInfo();
            // Only the relationship type differs from the failing case. DereferenceRelated on an
            // Association passes.
            dmRel.DeleteAction = DeleteParentAction.DereferenceRelated;
            dmRel.RelationshipType = RelationshipType.Association;
            IBusinessObjectRule rule = new DMRelationshipDeleteActionRule();
            //---------------Execute Test ----------------------
            var isValid = rule.IsValid(dmRel);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }

        [Test]
        public void Test_DMRelationshipDeleteActionRule_PassesWhenNotDereferencRelatedAndRelTypeComposition()
        {
            //---------------Set up test pack-------------------
            var dmRel = TestUtilsShared.CreateUnsavedValidRelationshipInfo();
            // Only the delete action differs from the failing case. A Composition with DoNothing
            // passes, which shows that the type alone does not trigger the rule.
            dmRel.DeleteAction = DeleteParentAction.DoNothing;
            dmRel.RelationshipType = RelationshipType.Composition;
            IBusinessObjectRule rule = new DMRelationshipDeleteActionRule();
            //---------------Execute Test ----------------------
            var isValid = rule.IsValid(dmRel);
            //---------------Test Result -----------------------
            Assert.IsTrue(isValid);
        }
    }
}
