/*
 * Tests the DMClassMustHaveOneProp rule, which reports at Warning level. The rule fails on a class
 * with no properties and passes with one property. It also passes for a class with no properties
 * of its own whose superclass has one. Each test resets domain state and installs a new in-memory
 * data accessor first.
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
    public  class TestDMClassMustHaveOneProp
    {
        
        #region Setup and teardown methods

        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // A new in-memory data accessor is assigned per test, so classes created in a test go
            // to a new in-memory store.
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
        public void Test_CreateDMClassMustHaveOnePropRule()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            IBusinessObjectRule rule;
            //---------------Execute Test ----------------------
            rule = new DMClassMustHaveOneProp();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            // The rule's name lacks the DM prefix that the class name has, so anything matching on
            // rule.Name must use this exact string.
            Assert.AreEqual("ClassMustHaveOneProp", rule.Name);
            Assert.AreEqual(ErrorLevel.Warning, rule.ErrorLevel);
        }

        [Test]
        public void Test_DMClassMustHaveOneProp_FailsIfNoProp()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMClassMustHaveOneProp();
            //---------------Test Result -----------------------
            bool valid = rule.IsValid(dmClass);
            // A default unsaved class starts with no properties, so the rule fails without further
            // setup.
            Assert.IsFalse(valid);
            StringAssert.Contains("The Entity/Class '", rule.Message);
            // The class appears in the message through its string form between quotes.
            StringAssert.Contains("'" + dmClass + "'", rule.Message);
            StringAssert.Contains("' must have at least one Property", rule.Message);
        }

        [Test]
        public void Test_DMClassMustHaveOneProp_PassesIfOneProp()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            dmClass.Properties.CreateBusinessObject();
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMClassMustHaveOneProp();
            //---------------Test Result -----------------------
            Assert.AreEqual(1, dmClass.Properties.Count);
            bool valid = rule.IsValid(dmClass);
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_DMClassMustHaveOneProp_Passes_WhenHasNoProps_AndHasSuperClassWithProp()
        {
            //---------------Set up test pack-------------------
            DMClass dmClassSub = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMClass dmClassSuper = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMInheritanceRelationship dmInheritanceRelationship = new DMInheritanceRelationship();
            dmInheritanceRelationship.SuperClass = dmClassSuper;
            dmInheritanceRelationship.SubClass = dmClassSub;
            // The property is added only to the superclass, after the inheritance link is made, so
            // the subclass keeps a count of zero.
            dmClassSuper.Properties.CreateBusinessObject();

            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMClassMustHaveOneProp();
            //---------------Test Result -----------------------
            Assert.AreEqual(0, dmClassSub.Properties.Count);
            Assert.AreEqual(1, dmClassSuper.Properties.Count);
            // Setting SuperClass and SubClass on the relationship is what makes the subclass's
            // InheritanceSuperClassRelationship point at the superclass, as these assertions
            // confirm.
            Assert.IsNotNull(dmClassSub.InheritanceSuperClassRelationship);
            Assert.AreSame(dmClassSuper, dmClassSub.InheritanceSuperClassRelationship.SuperClass);
            bool valid = rule.IsValid(dmClassSub);
            // Passing with zero own properties shows the rule also counts properties reachable
            // through the superclass.
            Assert.IsTrue(valid);
        }
    }
}
