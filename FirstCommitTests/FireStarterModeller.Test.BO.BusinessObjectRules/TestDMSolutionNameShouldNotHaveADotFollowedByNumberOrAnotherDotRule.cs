/*
 * Checks the rule object that validates a DMSolution's SolutionName against a dot followed by a
 * digit or by a second dot. Each test builds an unsaved default solution through
 * TestUtilsDMSolution, sets SolutionName to a chosen value, creates a fresh rule and calls
 * IsValid, then checks the result and, for failures, the rule's Message. Per-test setup resets
 * domain state and installs a new in-memory data accessor, so no test sees objects left by
 * another. Null and empty names are expected to pass.
 */
using Firestarter.Test.Base;
using FireStarterModeller.Test.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Testability;
using NUnit.Framework;
using Rhino.Mocks;
using FireStarterModeller.BO;
using FireStarterModeller.BO.BusinessObjectRules;

namespace FireStarterModeller.Test.BO.BusinessObjectRules
{
    /// <summary>
    /// Every test constructs its own rule, so the Message left by one IsValid call does not carry
    /// into another test.
    /// </summary>
    [TestFixture]
    public class TestDMSolutionNameShouldNotHaveADotFollowedByNumberOrAnotherDotRule
    {
        [SetUp]
        public void SetupTest()
        {
            // Runs before each test; the data accessor is assigned after this call, so the new
            // in-memory accessor is the one in force for the test.
            TestUtilsDomain.SetupTest();

            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // Runs once, before the first test in the fixture.
            TestUtilsDomain.SetupFixture();
        }

        [TearDown]
        public void TearDownTest()
        {
        }

        [Test]
        public void Test_CreateDMSolutionNameDoesNotContainDotFollowedByANumberOrAnotherDot()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMSolution.CreateUnsavedDefaultDMSolution();
            // The solution created above is not used; this test only checks the name and error
            // level the constructor gives the rule.
            IBusinessObjectRule _rule = new DMSolutionNameShouldNotHaveADotFollowedByNumberOrAnotherDotRule();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(_rule);
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual("DMSolutionNameShouldNotHaveADotFollowedByNumberOrAnotherDot", _rule.Name);
            Assert.AreEqual(Habanero.Base.ErrorLevel.Error, _rule.ErrorLevel);

        }

        [Test]
        public void Test_DMSolutionNameDoesNotContainDotFollowedByANumberOrAnotherDot_FailsWhenDMSolutionNameContainsDotFollowedByANumber()
        {
            //---------------Set up test pack-------------------
            DMSolution _solution = TestUtilsDMSolution.CreateUnsavedDefaultDMSolution();
            // The dot at index 5 is followed by the digit 1, so the rule must reject this name.
            _solution.SolutionName = "tESTS.1HSDFHG";
            IBusinessObjectRule _rule = new DMSolutionNameShouldNotHaveADotFollowedByNumberOrAnotherDotRule();

            //---------------Execute Test ----------------------
            bool valid = _rule.IsValid(_solution);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            StringAssert.Contains("The Solution '", _rule.Message);
            // The message must hold the solution's ToString result wrapped in single quotes, so
            // the test follows whatever ToString returns rather than a fixed name.
            StringAssert.Contains("'" + _solution.ToString() + "'", _rule.Message);
            // This fragment must match the rule's text character for character, including the
            // quoted dot and the apostrophe, so any edit to the rule's wording has to be repeated
            // here.
            StringAssert.Contains("' cannot contain a dot'.' followed by a number or another dot in it's Name.", _rule.Message);

        }

        [Test]
        public void Test_DMSolutionNameDoesNotContainDotFollowedByANumberOrAnotherDot_FailsWhenDMSolutionNameContainsDotFollowedAnotherDot()
        {
            //---------------Set up test pack-------------------
            DMSolution _solution = TestUtilsDMSolution.CreateUnsavedDefaultDMSolution();
            // Two dots in a row at indexes 5 and 6 give the second-dot case, which fails with the
            // same message as the digit case.
            _solution.SolutionName = "tESTS..HSDFHG";
            IBusinessObjectRule _rule = new DMSolutionNameShouldNotHaveADotFollowedByNumberOrAnotherDotRule();

            //---------------Execute Test ----------------------
            bool valid = _rule.IsValid(_solution);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            StringAssert.Contains("The Solution '", _rule.Message);
            StringAssert.Contains("'" + _solution.ToString() + "'", _rule.Message);
            StringAssert.Contains("' cannot contain a dot'.' followed by a number or another dot in it's Name.", _rule.Message);
        }
        [Test]
        public void Test_DMSolutionNameDoesNotContainDotFollowedByANumberOrAnotherDot_PassWhenDMSolutionNameDoesNotContainsDotFollowedByANumberOrAnotherDot()
        {
            //---------------Set up test pack-------------------
            DMSolution _solution = TestUtilsDMSolution.CreateUnsavedDefaultDMSolution();
            // The name has no dot at all, so nothing can follow one and it must pass.
            _solution.SolutionName = "WEJJQERJRJY";
            IBusinessObjectRule _rule = new DMSolutionNameShouldNotHaveADotFollowedByNumberOrAnotherDotRule();

            //---------------Execute Test ----------------------
            bool valid = _rule.IsValid(_solution);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);

        }
        [Test]
        public void Test_DMSolutionNameDoesNotContainDotFollowedByANumberOrAnotherDot_PassesWhenSolutionNameIsNull()
        {
            //---------------Set up test pack-------------------
            DMSolution _solution = TestUtilsDMSolution.CreateUnsavedDefaultDMSolution();
            // A null name must be treated as valid rather than making IsValid throw.
            _solution.SolutionName = null;
            IBusinessObjectRule _rule = new DMSolutionNameShouldNotHaveADotFollowedByNumberOrAnotherDotRule();

            //---------------Execute Test ----------------------
            bool valid = _rule.IsValid(_solution);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
        [Test]
        public void Test_DMSolutionNameDoesNotContainDotFollowedByANumberOrAnotherDot_PassesWhenSolutionNameIsEmpty()
        {
            //---------------Set up test pack-------------------
            DMSolution _solution = TestUtilsDMSolution.CreateUnsavedDefaultDMSolution();
            // An empty string also passes; it holds no dot to test.
            _solution.SolutionName = "";
            IBusinessObjectRule _rule = new DMSolutionNameShouldNotHaveADotFollowedByNumberOrAnotherDotRule();

            //---------------Execute Test ----------------------
            bool valid = _rule.IsValid(_solution);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
    }
}
