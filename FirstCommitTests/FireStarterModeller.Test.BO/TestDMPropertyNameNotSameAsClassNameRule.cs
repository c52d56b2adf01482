/*
 * NUnit tests for the DMPropertyNameNotSameAsClassName rule, which rejects a DMProperty whose
 * PropertyName equals the ClassNameBO of the class that owns it. Failing and passing cases use
 * TestUtilsShared.CreateUnsavedValidDMProperty, which yields a property that already has a Class.
 * The no-class case uses a default property whose Class is null. Before each test, the domain is
 * reset and a new in-memory data accessor is installed.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestDMPropertyNameNotSameAsClassNameRule
    {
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
        {
        }
        /// <summary>
        /// Constructing the rule needs no property, so no test pack is built before checking Name
        /// and ErrorLevel.
        /// </summary>
        [Test]
        public void Test_CreateDMPropertyNotSameAsClassName()
        {
            //---------------Set up test pack-------------------
            
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMPropertyNameNotSameAsClassName();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMPropertyNameNotSameAsClassName", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test]
        public void Test_DMPropertyNotSameAsClassName_FailsWhenPropertyNameIsSameAsClassName()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            // Copying ClassNameBO into PropertyName produces exactly the clash the rule must
            // reject.
            dmProperty.PropertyName = dmProperty.Class.ClassNameBO;
            IBusinessObjectRule rule = new DMPropertyNameNotSameAsClassName();
            Assert.IsNotNull(dmProperty.Class);
            // These asserts check the precondition, not the rule: the property must have a class
            // and the two names must match before IsValid runs.
            Assert.AreEqual(dmProperty.Class.ClassNameBO, dmProperty.PropertyName);
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            StringAssert.Contains("The Property '", rule.Message);
            StringAssert.Contains("'" + dmProperty + "'", rule.Message);
            // The message is expected to name both the property and its class through their
            // ToString values.
            StringAssert.Contains("' cannot have the same name as its Class '" + dmProperty.Class + "'.", rule.Message);
        }

        [Test]
        public void Test_DMPropertyNotSameAsClassName_PassesWhenPropertyHasNoClass()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            IBusinessObjectRule rule = new DMPropertyNameNotSameAsClassName();
            // With no class there is nothing to compare against, so the property is expected to be
            // valid.
            Assert.IsNull(dmProperty.Class);
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_DMPropertyNotSameAsClassName_PassesWhenPropertyNameIsNotSameAsClassName()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            // A fixed name different from the class name should pass; the next assert checks that
            // the two names really differ.
            dmProperty.PropertyName = "DFHGFHGF";IBusinessObjectRule rule = new DMPropertyNameNotSameAsClassName();
            Assert.IsNotNull(dmProperty.Class);
            Assert.AreNotEqual(dmProperty.Class.ClassNameBO, dmProperty.PropertyName);
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
    }
}
