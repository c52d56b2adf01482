/*
 * NUnit tests for CreateSubClassWizardController, run with an in-memory data accessor that is set
 * up before each test. The only test checks that a new controller is an IWizardController with
 * exactly one step, of type CreateSubClassWizardStep.
 */
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test;
using FireStarterModeller.Test.Logic;
using FireStarterModeller.UI;
using FireStarterModeller.UI.Wizards;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Test.Win;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI.Wizards
{
    [TestFixture]
    internal class TestCreateSubClassWizardController
    {
        #region Setup/Teardown

        [SetUp]
        public void SetUpTest()
        {
            UITestUtils.SetupTest();
            // This is assigned after UITestUtils.SetupTest, so the in-memory accessor is the one
            // in place when each test runs.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [TestFixtureSetUp]
        public void TestFixtureSetUp()
        {
            UITestUtils.SetupFixture();
        }

        [TearDown]
        public void TearDownTest()
        {
        }

        #endregion Setup/Teardown

        [Test]
        public void Test_ConstructCreateSubClassWizardController()
        {
            //---------------Set up test pack-------------------

            //---------------Execute Test ----------------------
            var wizardController = new CreateSubClassWizardController();
            // The explicit cast throws before any assertion if the first step is some other type.
            var step = (CreateSubClassWizardStep)wizardController.GetFirstStep();
            //---------------Test Result -----------------------
            Assert.IsInstanceOfType(typeof(IWizardController), wizardController);
            Assert.AreEqual(1, wizardController.StepCount);
            Assert.IsInstanceOfType(typeof(CreateSubClassWizardStep), step);
        }
    }

    /// <summary>
    /// Has no members and no NUnit attributes, so no tests run from it.
    /// </summary>
    public class TestCreateSubClassWizardStep
    {
        #region Setup/Teardown

        #endregion Setup/Teardown
    }
}
