/*
 * Tests DMClassDuplicateRelationshipNameRule, which checks a class's OwnerRelationships for two or
 * more relationships sharing a RelationshipName and reports at Warning level. Each test creates an
 * unsaved default class and adds relationships through OwnerRelationships.CreateBusinessObject, so
 * they belong to that class. It names them with TestUtilsShared.GetRandomString and then calls
 * IsValid on the class. Passing cases cover no relationships, one relationship, distinct names,
 * and one empty name beside a named one. Failing cases cover a plain pair, a pair next to an
 * unnamed third relationship, and a duplicate separated by a differently named relationship.
 * Failure messages are checked for the class's ToString value and for the fixed wording.
 */
#region Using directives

using System;
using FireStarterModeller.BO;
using FireStarterModeller.BO.BusinessObjectRules;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;

using NUnit.Framework;

#endregion //Using Directives

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestDMClassDuplicateRelationshipNameRule
    {
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // Gives every test its own empty in-memory store, so relationships created in one test
            // never appear in another.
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
        public void Test_CreateDMClassDuplicateRelationshipNameRule()
        {
            // The class is created but not used; the name and error level are checked straight
            // after the rule is constructed.
            TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            IBusinessObjectRule rule;

            //---------------Execute Test ----------------------
            rule = new DMClassDuplicateRelationshipNameRule();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMClassDuplicateRelationshipName", rule.Name);
            // Warning, whereas the delete action and discriminator rules are expected at Error.
            Assert.AreEqual(ErrorLevel.Warning, rule.ErrorLevel);
        }
        [Test]
        public void Test_IsValid_False_WhenDuplicateRelationshipName()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();

            // CreateBusinessObject both creates each relationship and places it in the class's
            // OwnerRelationships, as the count assertion in the single-relationship test shows.
            DMRelationship dmRelationship1 = dmClass.OwnerRelationships.CreateBusinessObject();
            DMRelationship dmRelationship2 = dmClass.OwnerRelationships.CreateBusinessObject();
            // One random name is given to both relationships, so they collide whatever value is
            // generated.
            string relName = TestUtilsShared.GetRandomString();
            dmRelationship1.RelationshipName = relName;
            dmRelationship2.RelationshipName = relName;

            IBusinessObjectRule rule = new DMClassDuplicateRelationshipNameRule();
            //---------------Execute Test ----------------------
            bool valid1 = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid1);
            StringAssert.Contains("The Entity/Class '", rule.Message);
            // A char plus a string concatenates as a string, so this expects the class's ToString
            // value wrapped in single quotes.
            StringAssert.Contains('\'' + dmClass.ToString() + '\'',rule.Message);
            StringAssert.Contains("' cannot have more than one relationship with the same name('", rule.Message);
        }


        [Test]
        public void Test_IsValid_True_WhenNoRelationships()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            IBusinessObjectRule rule = new DMClassDuplicateRelationshipNameRule();
            // Precondition: a default class starts with no relationships, so this is the
            // empty-collection case.
            Assert.AreEqual(0, dmClass.OwnerRelationships.Count);
            //---------------Execute Test ----------------------
            bool valid1 = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid1);
        }


        [Test]
        public void Test_IsValid_True_WhenOneRelationship()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmClass.OwnerRelationships.CreateBusinessObject();
            IBusinessObjectRule rule = new DMClassDuplicateRelationshipNameRule();
            // Confirms that CreateBusinessObject added exactly one relationship, which cannot have
            // a duplicate.
            Assert.AreEqual(1, dmClass.OwnerRelationships.Count);
            //---------------Execute Test ----------------------
            bool valid1 = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid1);
        }


        [Test]
        public void Test_IsValid_True_WhenNoDuplicateRelationshipName()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();

            DMRelationship dmRelationship1 = dmClass.OwnerRelationships.CreateBusinessObject();
            DMRelationship dmRelationship2 = dmClass.OwnerRelationships.CreateBusinessObject();
            string relName = TestUtilsShared.GetRandomString();
            dmRelationship1.RelationshipName = relName;
            dmRelationship2.RelationshipName = relName + "ss";//force an unequal relationship name and there-for unique
            IBusinessObjectRule rule = new DMClassDuplicateRelationshipNameRule();
            // Guards the setup: the names must really differ for this to test the passing case.
            Assert.AreNotEqual(dmRelationship1.RelationshipName, dmRelationship2.RelationshipName);
            //---------------Execute Test ----------------------
            bool valid1 = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid1);
        }



        [Test]
        public void Test_IsValid_True_WhenRelationshipNameEmpty()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();

            DMRelationship dmRelationship1 = dmClass.OwnerRelationships.CreateBusinessObject();
            DMRelationship dmRelationship2 = dmClass.OwnerRelationships.CreateBusinessObject();
            string relName = TestUtilsShared.GetRandomString();
            // One empty name next to a random one. The names differ, so the rule is expected to
            // pass, and an empty name alone does not fail it.
            dmRelationship1.RelationshipName = "";
            dmRelationship2.RelationshipName = relName;
            IBusinessObjectRule rule = new DMClassDuplicateRelationshipNameRule();
            Assert.AreNotEqual(dmRelationship1.RelationshipName, dmRelationship2.RelationshipName);
            //---------------Execute Test ----------------------
            bool valid1 = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid1);
        }

        [Test]
        public void Test_IsValid_False_WhenDuplicateRelationshipName_AlsoHasRelationshipNameEmpty()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();

            DMRelationship dmRelationship1 = dmClass.OwnerRelationships.CreateBusinessObject();
            DMRelationship dmRelationship2 = dmClass.OwnerRelationships.CreateBusinessObject();
            // A third relationship is created and never named. The duplicate pair must still be
            // found alongside it.
            dmClass.OwnerRelationships.CreateBusinessObject();
            string relName = TestUtilsShared.GetRandomString();
            dmRelationship1.RelationshipName = relName;
            dmRelationship2.RelationshipName = relName;
            IBusinessObjectRule rule = new DMClassDuplicateRelationshipNameRule();
            //---------------Execute Test ----------------------
            bool valid1 = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid1);
            StringAssert.Contains("The Entity/Class '", rule.Message);
            StringAssert.Contains('\'' + dmClass.ToString() + '\'', rule.Message);
            StringAssert.Contains("' cannot have more than one relationship with the same name('", rule.Message);

        }

        [Test]
        public void Test_IsValid_False_WhenManyDuplicateRelationshipName()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();

            DMRelationship dmRelationship1 = dmClass.OwnerRelationships.CreateBusinessObject();
            DMRelationship dmRelationship2 = dmClass.OwnerRelationships.CreateBusinessObject();
            DMRelationship dmRelationship3 = dmClass.OwnerRelationships.CreateBusinessObject();
            string relName = TestUtilsShared.GetRandomString();
            dmRelationship1.RelationshipName = relName;
            // The middle relationship gets a separate random name, so the duplicates are the first
            // and third entries and are not next to each other in the collection.
            dmRelationship2.RelationshipName = TestUtilsShared.GetRandomString();
            dmRelationship3.RelationshipName = relName;
            IBusinessObjectRule rule = new DMClassDuplicateRelationshipNameRule();
            //---------------Execute Test ----------------------
            bool valid1 = rule.IsValid(dmClass);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid1);
            // The message format is the same as in the single-pair case, whatever position the
            // duplicates sit at.
            StringAssert.Contains("The Entity/Class '", rule.Message);
            StringAssert.Contains('\'' + dmClass.ToString() + '\'', rule.Message);
            StringAssert.Contains("' cannot have more than one relationship with the same name('", rule.Message);

        }
    }
}
