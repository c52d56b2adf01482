/*
 * NUnit tests for DMPropertyNameNoSpecialCharsRule, which rejects a DMProperty whose PropertyName
 * contains special characters such as '^' or '@'. Each test starts from an unsaved default
 * property, changes its name, runs IsValid and checks the result and, on failure, the parts of the
 * message. A name made only of letters and digits passes even when it starts with a digit, and a
 * null or empty name also passes.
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
    public class TestDMPropertyNameNoSpecialCharsRule
    {
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // The in-memory data accessor is installed after the domain reset, so every test
            // starts with an empty store.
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
        public void Test_CreateDMPropertyNoSpecialCharsRule()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // The invalid name only shows that building the rule needs no valid property; this
            // test checks just Name and ErrorLevel.
            dmProperty.PropertyName = "^@gghjhg";
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMPropertyNameNoSpecialCharsRule();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMPropertyNameNoSpecialCharsRule", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test]
        public void Test_DMPropertyNoSpecialCharsRule_FailsWhenPropertyNameContainsSpecialChars()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // Appending "^@fghfg" keeps the default name and adds the special characters that
            // should fail validation.
            dmProperty.PropertyName = dmProperty.PropertyName + "^@fghfg";
            IBusinessObjectRule rule = new DMPropertyNameNoSpecialCharsRule();
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            StringAssert.Contains("The Property '", rule.Message);
            StringAssert.Contains("'" + dmProperty + "' on Class '" + dmProperty.Class + "'", rule.Message);
            // The message text is matched exactly as the rule is expected to produce it, including
            // "it's"; changing the wording breaks this assertion.
            StringAssert.Contains("' cannot contain special characters in it's Property Name", rule.Message);

        }

        [Test]
        public void Test_DMPropertyNoSpecialCharsRule_PassesWhenPropertyNameDoesNotContainsSpecialChars()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // A name that starts with a digit passes here, because this rule checks only for
            // special characters and leaves the leading digit to the separate starts-with-number
            // rule.
            dmProperty.PropertyName = "1DFHGFHGF";
            IBusinessObjectRule rule = new DMPropertyNameNoSpecialCharsRule();
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
        [Test]
        public void Test_DMPropertyNoSpecialCharsRule_PassesWhenPropertyNameIsNull()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // A null name is expected to be valid, so the rule must guard against null before
            // scanning characters.
            dmProperty.PropertyName = null ;
            IBusinessObjectRule rule = new DMPropertyNameNoSpecialCharsRule();
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
        [Test]
        public void Test_DMPropertyNoSpecialCharsRule_PassesWhenPropertyNameIsEmpty()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // An empty name has nothing to scan and is expected to pass.
            dmProperty.PropertyName = "";
            IBusinessObjectRule rule = new DMPropertyNameNoSpecialCharsRule();
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
    }
}
