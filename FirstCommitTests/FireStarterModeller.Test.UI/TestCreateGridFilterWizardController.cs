/*
 * NUnit tests for two wizard controllers that build grid definitions for a DMClass.
 * CreateGridWizardController has two steps, grid property selection and filter property selection.
 * Setting its Class reaches both steps, while setting its Solution reaches only the first.
 * Choosing a class in the first step's class selector passes the class and solution on to the
 * second step. CreateGridFilterWizardController builds a UIGridFilter on Finish, and the last test
 * clicks through the full grid wizard to check the UIGrid, its filter and the UIView it adds to
 * the class.
 */
using System.Collections.Generic;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using FireStarterModeller.UI;
using Habanero.Faces.Base;
using NUnit.Framework;
using Habanero.BO;
using Habanero.Base;

namespace FireStarterModeller.Test.UI
{
    /// <summary>
    /// This is the test class for <see cref="CreateGridWizardController"/>
    /// </summary>
    [TestFixture]
    public class TestCreateGridFilterWizardController
    {
        /// <summary>
        /// This setup of the test harness is used to operatingResult the faces layer with the Win test facade layer.
        /// i.e. placement is now managed by the Win facade. 
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            // Runs before every test so each one starts from the UI state that UITestUtils
            // prepares.
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Runs once for the whole fixture, before any SetUp, to set up what every test in the
        /// class shares.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Nothing is undone per test; each test builds its own controller and solution.
        /// </summary>
        [TearDown]
        public void TearDownTest()
        {
        }

        [Test]
        public void Test_ConstructCreateGridFilterController()
        {
            //---------------Set up test pack-------------------
            CreateGridWizardController controller = new CreateGridWizardController();
            //---------------Assert Precondition----------------
            Assert.IsInstanceOf(typeof(IWizardController), controller);

            //---------------Execute Test ----------------------
            Assert.AreEqual(2, controller.StepCount);

            //---------------Test Result -----------------------
            Assert.IsInstanceOf<SelectPropertiesWizardStep>(controller.GetFirstStep());
            // GetNextStep moves the controller on from the step GetFirstStep returned, so the call
            // order matters: first, then next, gives the two steps that StepCount reports.
            Assert.IsInstanceOf<SelectPropertiesFilterWizardStep>(controller.GetNextStep());
        }

        [Test]
        public void Test_SetClass_ShouldSetClassToWizardStep()
        {
            //---------------Set up test pack-------------------
            CreateGridWizardController controller = new CreateGridWizardController();
            // Both steps are fetched and kept before any class is set, so the asserts below can
            // see the class reach each step.
            SelectPropertiesWizardStep step1 = (SelectPropertiesWizardStep)controller.GetFirstStep();
            SelectPropertiesFilterWizardStep step2 = (SelectPropertiesFilterWizardStep)controller.GetNextStep();
            DMSolution expectedSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass expectedClass = expectedSolution.AllClasses[1];
            // Two named properties are added so the class has something for the property steps to
            // list.
            expectedClass.Properties.CreateBusinessObject().PropertyName = TestUtilsShared.GetRandomString();
            expectedClass.Properties.CreateBusinessObject().PropertyName = TestUtilsShared.GetRandomString();

            //---------------Assert Precondition----------------
            Assert.IsNull(controller.Class);
            // Only step1 is checked as a precondition; step2 is checked after the class is set.
            Assert.IsNull(step1.SelectedClass);
            // The steps are distinct objects, so a non-null SelectedClass on each proves the class
            // was passed to both.
            Assert.AreNotSame(step1, step2);

            //---------------Execute Test ----------------------
            controller.Class = expectedClass;

            //---------------Test Result -----------------------
            Assert.IsNotNull(controller.Class);
            // Setting the controller's Class fills SelectedClass on both steps.
            Assert.IsNotNull(step1.SelectedClass);
            Assert.IsNotNull(step2.SelectedClass);
        }

        [Test]
        public void Test_SetSolution_ShouldSetSolutionToWizardStep()
        {
            //---------------Set up test pack-------------------
            CreateGridWizardController controller = new CreateGridWizardController();
            SelectPropertiesWizardStep step1 = (SelectPropertiesWizardStep) controller.GetFirstStep();
            SelectPropertiesFilterWizardStep step2 = (SelectPropertiesFilterWizardStep) controller.GetNextStep();
            DMSolution expectedSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass expectedClass = expectedSolution.AllClasses[1];
            // Unnamed properties are enough here, since only the solution is checked.
            expectedClass.Properties.CreateBusinessObject();
            expectedClass.Properties.CreateBusinessObject();

            //---------------Assert Precondition----------------
            Assert.IsNull(controller.Solution);
            Assert.IsNull(step1.Solution);
            Assert.AreNotSame(step1, step2);

            //---------------Execute Test ----------------------
            controller.Solution = expectedSolution;

            //---------------Test Result -----------------------
            Assert.IsNotNull(controller.Solution);
            Assert.IsNotNull(step1.Solution);
            // The solution setter reaches the first step only, and the second step's Solution
            // stays null. The next test shows how the second step gets it.
            Assert.IsNull(step2.Solution);
            Assert.AreSame(expectedSolution, controller.Solution);
            Assert.AreSame(expectedSolution, step1.Solution);
        }

        [Test]
        public void Test_SelectClassForGridCreator_ShouldSetClassForGridFilterCreator()
        {
            //---------------Set up test pack-------------------
            CreateGridWizardController controller = new CreateGridWizardController();
            SelectPropertiesWizardStep step1 = (SelectPropertiesWizardStep) controller.GetFirstStep();
            SelectPropertiesFilterWizardStep step2 = (SelectPropertiesFilterWizardStep) controller.GetNextStep();
            DMSolution expectedSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();

            //---------------Assert Precondition----------------
            controller.Solution = expectedSolution;
            // The second step has neither solution nor class yet, even though the controller's
            // Solution is set.
            Assert.IsNull(step2.Solution);
            Assert.IsNull(step2.SelectedClass);
            Assert.AreSame(expectedSolution, controller.Solution);
            Assert.AreSame(expectedSolution, step1.Solution);

            //---------------Execute Test ----------------------
            DMClass selectedClass = expectedSolution.AllClasses[0];
            // Selecting a class in step1's selector is what passes both the class and the solution
            // to step2. No controller property is set.
            step1.ClassSelectorControl.SelectedBusinessObject = (IBusinessObject)selectedClass;

            //---------------Test Result -----------------------
            Assert.IsNotNull(step2.Solution);
            // step2 receives exactly the class picked in step1.
            Assert.AreSame(selectedClass, step2.SelectedClass);
        }

        [Test]
        public void TestAcceptance_Finish_ShouldCreateUIGridFilterWithSelectedProperties() 
        {
            //---------------Set up test pack-------------------
            CreateGridFilterWizardController controller = new CreateGridFilterWizardController();
            // In this controller the filter selection step is the first step, with no grid
            // property step before it.
            SelectPropertiesFilterWizardStep step0 = (SelectPropertiesFilterWizardStep)controller.GetFirstStep();
            DMSolution solution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass classWithPropWithSpecialTables = solution.AllClasses[1];
            // The class gets two valid properties, and the second is kept as the one to select.
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(classWithPropWithSpecialTables);
            DMProperty selectedProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(classWithPropWithSpecialTables);
            
            //---------------Assert Precondition----------------
            controller.Class = classWithPropWithSpecialTables;
            IMultiSelector<string> multiSelectorControl = step0.PropertiesSelectorControl;
            // The property is selected by name through the selector's model, as a user pick would
            // be.
            multiSelectorControl.Model.Select(selectedProperty.PropertyName);
            // Clearing ObjectIdentity makes the selected property not part of the object identity,
            // which the assert below checks.
            selectedProperty.ObjectIdentity = null; 
            Assert.AreEqual(2, classWithPropWithSpecialTables.Properties.Count);
            Assert.IsNotNull(controller.Class);
            Assert.IsNull(controller.GridFilter);
            IList<string> availablePropertiesNames = multiSelectorControl.Model.AvailableOptions;
            // The class has 2 properties but only 1 stays available, because the selected name is
            // no longer listed as available.
            Assert.AreEqual(1, availablePropertiesNames.Count);
            IList<string> selectedPropertiesNames = multiSelectorControl.SelectedOptions;
            Assert.AreEqual(1, selectedPropertiesNames.Count);
            Assert.IsFalse(selectedProperty.IsPartOfObjectIdentity);

            //---------------Execute Test ----------------------
            controller.Finish();
            // GridFilter is null until Finish builds it.
            UIGridFilter createdGridFilter = controller.GridFilter;
            
            //---------------Test Result -----------------------
            Assert.IsNotNull(createdGridFilter);
            BusinessObjectCollection<UIGridFilterProp> gridPropertyCol = createdGridFilter.UIGridFilterProps;
            Assert.AreEqual(1, gridPropertyCol.Count);
            UIGridFilterProp firstGridFilterProp = gridPropertyCol[0];
            // The single filter prop carries the name of the one property selected in the step.
            Assert.AreSame(selectedProperty.PropertyName, firstGridFilterProp.PropertyName);
        }

        [Test]
        public void TestAcceptance_Finish_ShouldCreateUIGridAndUIGridFilterWithSelectedProperties()
        {
            //---------------Set up test pack-------------------
            CreateGridWizardController controller = new CreateGridWizardController();
            // A real wizard control is created and started so that NextButton clicks drive the
            // controller the way a user would.
            IWizardControl control = GlobalUIRegistry.ControlFactory.CreateWizardControl(controller);
            control.Start();
            SelectPropertiesWizardStep step0 = (SelectPropertiesWizardStep)controller.GetFirstStep();
            DMSolution solution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass classWithPropWithSpecialTables = solution.AllClasses[1];
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(classWithPropWithSpecialTables);
            DMProperty selectedProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(classWithPropWithSpecialTables);

            //---------------Assert Precondition----------------
            controller.Class = classWithPropWithSpecialTables;
            IMultiSelector<string> step0MultiSelector = step0.PropertiesSelectorControl;
            step0MultiSelector.Model.Select(selectedProperty.PropertyName);
            // ObjectIdentity and KeepValuePrivate are set so the selected property meets the
            // preconditions checked below.
            selectedProperty.ObjectIdentity = null; 
            selectedProperty.KeepValuePrivate = false;
            Assert.AreSame(classWithPropWithSpecialTables, controller.Class);
            // The class starts with no UIViews, so a count of 1 at the end shows the wizard added
            // one.
            Assert.AreEqual(0, classWithPropWithSpecialTables.UIViews.Count);
            Assert.IsNull(controller.GridFilter);
            IList<string> availablePropertiesNames = step0MultiSelector.Model.AvailableOptions;
            Assert.AreEqual(1, availablePropertiesNames.Count);
            IList<string> selectedPropertiesNames = step0MultiSelector.SelectedOptions;
            Assert.AreEqual(1, selectedPropertiesNames.Count);
            Assert.IsFalse(selectedProperty.IsPartOfObjectIdentity);
            Assert.IsFalse(selectedProperty.KeepValuePrivate.Value);
            SelectPropertiesFilterWizardStep filterStep = controller.SelectFilterPropertiesWizardStep;
            // Before moving on, the filter step lists all of the class's properties, which is 2
            // here.
            Assert.AreEqual(classWithPropWithSpecialTables.Properties.Count, filterStep.PropertiesSelectorControl.Model.AvailableOptions.Count, "Should have all the Classes Properties available");
            // The wizard must still be on the first step for the first Next click to move to the
            // filter step.
            Assert.IsTrue(controller.IsFirstStep());
            // The first Next click moves to the filter step. There, available options drop from 2
            // to 1.
            control.NextButton.PerformClick();
            Assert.IsFalse(controller.IsFirstStep());
            Assert.AreEqual(1, filterStep.PropertiesSelectorControl.Model.AvailableOptions.Count);
            IMultiSelector<string> filterStepPropertiesSelectorControl = filterStep.PropertiesSelectorControl;
            // The same property is selected for the filter as for the grid.
            filterStepPropertiesSelectorControl.Model.Select(selectedProperty.PropertyName);
            IList<string> step0SelectedPropertiesNames = step0MultiSelector.SelectedOptions;
            // Moving to the next step does not change step0's selection.
            Assert.AreEqual(1, step0SelectedPropertiesNames.Count);
            // Neither the grid nor the filter exists until the click on the last step.
            Assert.IsNull(controller.UIGrid);
            Assert.IsNull(controller.GridFilter);

            //---------------Execute Test ----------------------
            control.NextButton.PerformClick();

            //---------------Test Result -----------------------
            UIGridInfo createdUIGrid = controller.UIGrid;
            // The final Next click builds the grid, its filter and the view together.
            Assert.IsNotNull(createdUIGrid);
            Assert.IsNotNull(createdUIGrid.UIGridFilter);
            // One column is made from the one property selected in step0.
            Assert.AreEqual(1, createdUIGrid.UIColumns.Count);
            Assert.IsNotNull(controller.GridFilter);
            UIGridFilter createdGridFilter = controller.GridFilter;
            // The controller's GridFilter and the grid's UIGridFilter are the same object, not two
            // copies.
            Assert.AreSame(createdUIGrid.UIGridFilter, createdGridFilter);
            Assert.AreEqual(1, createdGridFilter.UIGridFilterProps.Count);

            // The new grid is stored in a single UIView added to the class.
            Assert.AreEqual(1, classWithPropWithSpecialTables.UIViews.Count);
            UIView createdUIView = classWithPropWithSpecialTables.UIViews[0];
            Assert.IsNotNull(createdUIView.UIGridInfo);
            Assert.AreSame(createdUIGrid, createdUIView.UIGridInfo);
            Assert.IsNotNull(createdUIView.UIFormInfo);
            // The form has 2 fields, which equals the class's property count, while the grid has
            // only 1 column from the single selection.
            Assert.AreEqual(2, createdUIView.UIFormInfo.UIFields.Count);
        }
    }
}
