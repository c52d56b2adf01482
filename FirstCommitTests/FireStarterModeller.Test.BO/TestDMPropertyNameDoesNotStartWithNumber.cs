/*
 * NUnit tests for DMPropertyNameDoesNotStartWithNumberRule, which rejects a DMProperty whose
 * PropertyName begins with a digit. Each test creates an unsaved default property, sets its
 * PropertyName, and checks IsValid and, on failure, the message. Other characters are allowed as
 * long as the first one is not a digit, and a null or empty name is expected to pass.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestDMPropertyNameDoesNotStartWithNumber
    {
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // Each test gets a new in-memory data accessor after the domain reset, so state does
            // not carry over between tests.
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
        public void Test_CreateDMPropertyNameDoesNotStartWithNumber()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            dmProperty.PropertyName = TestUtilsShared.GetRandomString();
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMPropertyNameDoesNotStartWithNumberRule();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            // The rule's Name omits the "Rule" suffix that its class name has, so it is checked as
            // a literal.
            Assert.AreEqual("DMPropertyNameDoesNotStartWithNumber", rule.Name);
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test]
        public void Test_DMPropertyNameDoesNotStartWithNumber_FailsWhenPropertyNameStartsWithNumber()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // The leading '2' is what should trip the rule; the later digits and symbols are not
            // relevant to this check.
            dmProperty.PropertyName = "2e5ete$#$^";
            IBusinessObjectRule rule = new DMPropertyNameDoesNotStartWithNumberRule();
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            StringAssert.Contains("The Property Name '", rule.Message);
            StringAssert.Contains("'" + dmProperty.PropertyName + "'", rule.Message);
            // The expected message quotes the name and the class; dmProperty.Class is concatenated
            // through its ToString, so an unset class adds nothing between the quotes.
            StringAssert.Contains("' on Class '" + dmProperty.Class + "' cannot start with a number.", rule.Message);

        }

        [Test]
        public void Test_DMPropertyNameDoesNotStartWithNumber_PassesWhenPropertyNameDoesNotStartWithNumber()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // A name made of letters, spaces and symbols is expected to pass, because this rule
            // looks only at whether the name starts with a digit.
            dmProperty.PropertyName = "sdg$ ^$##";
            IBusinessObjectRule rule = new DMPropertyNameDoesNotStartWithNumberRule();
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
        [Test]
        public void Test_DMPropertyNameDoesNotStartWithNumber_PassesWhenPropertyNameIsNull()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // A null name has no first character and is expected to pass instead of causing an
            // exception.
            dmProperty.PropertyName = null ;
            IBusinessObjectRule rule = new DMPropertyNameDoesNotStartWithNumberRule();
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
        [Test]
        public void Test_DMPropertyNameDoesNotStartWithNumber_PassesWhenPropertyNameIsEmpty()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // An empty name is expected to pass in the same way as null.
            dmProperty.PropertyName = "";
            IBusinessObjectRule rule = new DMPropertyNameDoesNotStartWithNumberRule();
            //---------------Execute Test ----------------------
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
    }
}
