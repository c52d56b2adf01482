/*
 * Tests the DMClassMustHaveObjectID rule, which reports at Warning level. It fails when a class
 * has no ObjectIdentity and no superclass, or when its ObjectIdentity holds no properties. It
 * passes when the class's own ObjectIdentity holds a property. It also passes when the class has
 * none but a superclass one or two inheritance levels up has an identity with properties. Each
 * test resets domain state and uses a new in-memory data accessor before building unsaved classes.
 */
using System;
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public  class TestDMClassMustHaveObjectID
    {
        
        #region Setup and teardown methods

        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // A new in-memory data accessor per test keeps the classes each test creates in memory
            // rather than in a database.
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
        #endregion

        [Test]
        public void Test_CreateDMClassMustHaveObjectIDRule()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            IBusinessObjectRule rule;
            //---------------Execute Test ----------------------
            rule = new DMClassMustHaveObjectID();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMClassMustHaveObjectID", rule.Name);
            // Warning level means a class failing this rule can still be valid; TestDMClassRules
            // shows this through Status.HasWarnings.
            Assert.AreEqual(ErrorLevel.Warning, rule.ErrorLevel);
        }

        [Test]
        public void Test_DMClassMustHaveObjectID_FailsIfNoObjectID_AndNoSuperClass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            // The class gets a property so that only the missing ObjectIdentity can make the rule
            // fail.
            dmClass.Properties.CreateBusinessObject();
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMClassMustHaveObjectID();
            Assert.IsNull(dmClass.ObjectIdentity);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmClass);
            Assert.IsFalse(valid);
            StringAssert.Contains("The Entity/Class '", rule.Message);
            StringAssert.Contains("'" + dmClass + "'", rule.Message);
            // The message names the class through its string form between quotes.
            StringAssert.Contains("' must have an ObjectID with at least one Property", rule.Message);
        }

        [Test]
        public void Test_DMClassIfNoObjectID_UseFromSuperClass()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship dmInheritanceRelationship = new DMInheritanceRelationship();
            DMClass dmClassSuper = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty(dmClassSuper);
            // CreateObjectIdentity with one property gives the superclass an identity with a
            // property count above zero, as asserted before the rule runs.
            dmClassSuper.CreateObjectIdentity(dmProperty);
            DMClass dmClassSub = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmInheritanceRelationship.SuperClass = dmClassSuper;
            dmInheritanceRelationship.SubClass = dmClassSub;

            dmClassSub.Properties.CreateBusinessObject();
            IBusinessObjectRule rule = new DMClassMustHaveObjectID();
            //---------------Execute Test ----------------------
            Assert.IsNull(dmClassSub.ObjectIdentity);
            Assert.IsNotNull(dmClassSuper.ObjectIdentity);
            Assert.Greater(dmClassSuper.ObjectIdentity.Properties.Count, 0);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmClassSub);
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_DMClassIfNoObjectID_UseFromSuperClass_2ndLevel()
        {
            //---------------Set up test pack-------------------
            DMClass dmClassSuper = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty(dmClassSuper);
            dmClassSuper.CreateObjectIdentity(dmProperty);
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMClass dmClassSub = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            // Builds a chain dmClassSuper -> dmClass -> dmClassSub in which only the top class has
            // an identity, so the rule must walk past the middle class that has none.
            DMInheritanceRelationship relationship1 = new DMInheritanceRelationship();
            relationship1.SuperClass = dmClassSuper;
            relationship1.SubClass = dmClass;
            DMInheritanceRelationship relationship2 = new DMInheritanceRelationship();
            relationship2.SuperClass = dmClass;
            relationship2.SubClass = dmClassSub;

            dmClassSub.Properties.CreateBusinessObject();
            IBusinessObjectRule rule = new DMClassMustHaveObjectID();
            //---------------Execute Test ----------------------
            Assert.IsNull(dmClassSub.ObjectIdentity);
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.IsNotNull(dmClassSuper.ObjectIdentity);
            Assert.Greater(dmClassSuper.ObjectIdentity.Properties.Count, 0);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmClassSub);
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_DMClassMustHaveObjectID_FailsIfHasObjectIDWithNoProp()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmClass.Properties.CreateBusinessObject();
            // An ObjectIdentity that exists but is empty still fails; the rule requires at least
            // one property in it, not just its presence.
            dmClass.ObjectIdentity = new DMObjectIdentity();
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMClassMustHaveObjectID();
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmClass.ObjectIdentity.Properties.Count);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmClass);
            Assert.IsFalse(valid);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test]
        public void Test_DMClassMustHaveObjectID_PassesIfHasObjectIDWithOneProp()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty dmProperty = dmClass.Properties.CreateBusinessObject();
            dmClass.ObjectIdentity = new DMObjectIdentity();
            // The class's own property is added straight into the identity's Properties, giving a
            // count of one, which is enough to pass.
            dmClass.ObjectIdentity.Properties.Add(dmProperty);
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMClassMustHaveObjectID();
            Assert.AreEqual(1, dmClass.Properties.Count);
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(1, dmClass.ObjectIdentity.Properties.Count);
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmClass);
            Assert.IsTrue(valid);
        }
    }
}
