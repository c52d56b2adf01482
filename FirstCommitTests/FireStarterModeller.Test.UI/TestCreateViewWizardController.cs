/*
 * NUnit tests for the three-step create-view wizard controller, run both directly and through a
 * wizard control built from it. Each test creates a controller and fetches its steps in order with
 * GetFirstStep and GetNextStep: grid properties, then filter properties, then form properties. It
 * sets a Class or Solution, chooses properties through each step's multi-selector model, and then
 * calls Finish directly or clicks the wizard control's buttons. The assertions check the
 * UIGridInfo, UIGridFilter and UIView that end up on the class. SetUp installs a new in-memory
 * data accessor before every test, and a nested spy subclass exposes the controller's form, view
 * and grid builders so they can be tested one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Testability;
using Habanero.Util;
using NUnit.Framework;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Logic.Wizards;
using FireStarterModeller.Test.BO;
using FireStarterModeller.UI;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI
{
    /// <summary>
    /// The fixture holds no fields, so every test builds its own controller, solution and classes
    /// and depends on no state from other tests.
    /// </summary>
    [TestFixture]
    public class TestCreateViewWizardController
    {
        [SetUp]
        public void SetupTest()
        {
            // Per-test UI preparation runs first, before the data accessor is replaced on the next
            // line.
            UITestUtils.SetupTest();
            // A new DataAccessorInMemory is installed before every test, so objects saved by one
            // test, such as the solution from CreateSavedDMSolutionWithTwoClasses, sit in a store
            // that the next test replaces.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // Runs once for the whole fixture, before any SetUp; the work that must be repeated
            // for each test is in SetupTest.
            UITestUtils.SetupFixture();
        }

        [TearDown]
        public void TearDownTest()
        {
        }

        [Test]
        public void Test_ConstructCreateGridController()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            // Steps come back in wizard order, so these casts also check the sequence: grid step,
            // filter step, then form step. If the order changed, an explicit cast would throw
            // InvalidCastException before any assertion ran.
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = (SelectPropertiesFilterWizardStep)createViewWizardController.GetNextStep();
            SelectPropertiesWizardStep selectFormPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetNextStep();
            //-------------Test Precondition ----------------

            //-------------Assert Preconditions -------------

            //--------------Execute Test ---------------------
            //-------------Test Postconditions ----------------
            Assert.IsInstanceOf<IWizardController>(createViewWizardController);
            // StepCount must match the three steps fetched above; a fourth step would change this
            // count and the label numbering below.
            Assert.AreEqual(3, createViewWizardController.StepCount);
            Assert.IsInstanceOf<SelectPropertiesWizardStep>(selectGridPropertiesWizardStep);
            Assert.IsInstanceOf<SelectPropertiesFilterWizardStep>(selectFilterPropertiesWizardStep);
            Assert.IsInstanceOf<SelectPropertiesWizardStep>(selectFormPropertiesWizardStep);
            // The expected labels are numbered 1 to 3 in the same order as the steps, so each
            // label is compared with the step fetched in that position.
            String expectedLabelText1 = "1. Please select an entity and the properties to show in the grid.";
            String expectedLabelText2 = "2. Please select filters to show for the grid.";
            String expectedLabelText3 = "3. Please select properties to show on the form.";
            Assert.AreEqual(expectedLabelText1, selectGridPropertiesWizardStep.Label.Text);
            Assert.AreEqual(expectedLabelText2, selectFilterPropertiesWizardStep.Label.Text);
            Assert.AreEqual(expectedLabelText3, selectFormPropertiesWizardStep.Label.Text);

            // The form step hides its class selector, so the class is chosen only on an earlier
            // step and must reach the form step through the controller or step 1.
            Assert.IsFalse(selectFormPropertiesWizardStep.ClassSelectorControl.Visible);
        }

        [Test]
        public void Test_SetClass_ShouldSetClassToWizardStep()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = (SelectPropertiesFilterWizardStep)createViewWizardController.GetNextStep();
            SelectPropertiesWizardStep selectFormPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetNextStep();            
            // The saved solution holds two classes; index 1 takes the second one, and every step
            // below is expected to receive that instance.
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            // Two properties with random names give the class something to list; this test checks
            // only that the class reaches every step, not the property lists.
            dmClass.Properties.CreateBusinessObject().PropertyName = TestUtilsShared.GetRandomString();
            dmClass.Properties.CreateBusinessObject().PropertyName = TestUtilsShared.GetRandomString();
            //-------------Assert Preconditions -------------
            Assert.IsNull(createViewWizardController.Class);            
            // No class is set yet, so the grid step starts with a null SelectedClass; the later
            // AreSame checks then show that the assignment below is what filled it.
            Assert.IsNull(selectGridPropertiesWizardStep.SelectedClass);
            // These AreNotSame checks make sure the controller returned three separate step
            // objects, so each SelectedClass check below tests a different step.
            Assert.AreNotSame(selectGridPropertiesWizardStep, selectFilterPropertiesWizardStep);
            Assert.AreNotSame(selectFilterPropertiesWizardStep, selectFormPropertiesWizardStep);
            //--------------Execute Test ---------------------
            createViewWizardController.Class = dmClass;
            //-------------Test Postconditions ----------------
            Assert.IsNotNull(createViewWizardController.Class);
            // Assigning Class on the controller is expected to push the same instance into all
            // three steps; AreSame compares references, not equality.
            Assert.AreSame(dmClass, selectGridPropertiesWizardStep.SelectedClass);
            Assert.AreSame(dmClass, selectFilterPropertiesWizardStep.SelectedClass);
            Assert.AreSame(dmClass, selectFormPropertiesWizardStep.SelectedClass);
        }

        [Test]
        public void Test_SetSolution_ShouldSetSolutionToWizardStep()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = (SelectPropertiesFilterWizardStep)createViewWizardController.GetNextStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            dmClass.Properties.CreateBusinessObject().PropertyName = TestUtilsShared.GetRandomString();
            dmClass.Properties.CreateBusinessObject().PropertyName = TestUtilsShared.GetRandomString();
            //-------------Assert Preconditions -------------
            Assert.IsNull(createViewWizardController.Solution);
            // Before the assignment neither the controller nor the grid step has a solution.
            Assert.IsNull(selectGridPropertiesWizardStep.Solution);
            Assert.AreNotSame(selectGridPropertiesWizardStep, selectFilterPropertiesWizardStep);
            //--------------Execute Test ---------------------
            createViewWizardController.Solution = dmSolution;
            //-------------Test Postconditions ----------------
            Assert.IsNotNull(createViewWizardController.Solution);
            Assert.IsNotNull(selectGridPropertiesWizardStep.Solution);
            // Unlike Class, the Solution assignment is expected to reach only the grid step. The
            // filter step's Solution stays null until a class is picked through step 1, as the
            // next test shows.
            Assert.IsNull(selectFilterPropertiesWizardStep.Solution);
            Assert.AreSame(dmSolution, createViewWizardController.Solution);
            // The grid step must hold the very same solution object that was assigned to the
            // controller.
            Assert.AreSame(dmSolution, selectGridPropertiesWizardStep.Solution);
        }

        [Test]
        public void Test_SelectClassForGridCreator_ShouldSetClassForGridFilterCreator()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = (SelectPropertiesFilterWizardStep)createViewWizardController.GetNextStep();
            SelectPropertiesWizardStep selectFormPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetNextStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            // Only the Solution is set here; the class is left for the grid step's selector to
            // choose.
            createViewWizardController.Solution = dmSolution;
            //-------------Assert Preconditions -------------
            Assert.IsNull(selectFilterPropertiesWizardStep.Solution);
            // Before a class is picked, the filter step holds neither a solution nor a class, even
            // though the controller already has a solution.
            Assert.IsNull(selectFilterPropertiesWizardStep.SelectedClass);            
            Assert.AreSame(dmSolution, createViewWizardController.Solution);
            Assert.AreSame(dmSolution, selectGridPropertiesWizardStep.Solution);
            // AllClasses[0] is one of the solution's classes, so the grid step's class selector,
            // which has the solution, can select it.
            DMClass dmClass = dmSolution.AllClasses[0];
            //--------------Execute Test ---------------------
            selectGridPropertiesWizardStep.ClassSelectorControl.SelectedBusinessObject = dmClass;
            //-------------Test Postconditions ----------------
            Assert.IsNotNull(selectGridPropertiesWizardStep.SelectedClass);
            // The class was chosen through the grid step's ClassSelectorControl, not through
            // controller.Class, so this checks that the selector updates the step's SelectedClass.
            Assert.AreSame(dmClass, selectGridPropertiesWizardStep.SelectedClass);
            // A class chosen in step 1's selector is expected to pass the solution and the class
            // to the filter step, and the class to the form step.
            Assert.IsNotNull(selectFilterPropertiesWizardStep.Solution);
            Assert.AreSame(dmClass, selectFilterPropertiesWizardStep.SelectedClass);
            Assert.AreSame(dmClass, selectFormPropertiesWizardStep.SelectedClass);
        }

        [Test]
        public void TestAcceptance_Finish_ShouldCreateUIGridWithSelectedProperties()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            // Two properties are created on the class and only the second is selected below, so
            // the grid must end with exactly one column.
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass, false);
            createViewWizardController.Class = dmClass;
            IMultiSelector<string> propertiesSelectorControl = selectGridPropertiesWizardStep.PropertiesSelectorControl;
            // Selecting through the selector's model puts the property name into the grid step's
            // selected options without a click in the UI.
            propertiesSelectorControl.Model.Select(dmProperty.PropertyName);
            // ObjectIdentity is cleared so the property is no longer part of the object identity,
            // as the precondition asserts before Finish.
            dmProperty.ObjectIdentity = null;

            // The controller is moved forward twice, from the grid step through the filter step to
            // the form step, before Finish is called directly.
            createViewWizardController.GetNextStep();
            createViewWizardController.GetNextStep();

            Assert.IsNotNull(createViewWizardController.Class);
            // UIGrid stays null until Finish runs, so the assertions after Finish show that Finish
            // built it.
            Assert.IsNull(createViewWizardController.UIGrid);
            IList<string> availableOptions = propertiesSelectorControl.Model.AvailableOptions;
            // Example: with two properties created and one selected, the selector is expected to
            // show one option still available and one selected.
            Assert.AreEqual(1, availableOptions.Count);
            IList<string> selectedColumnProperties = propertiesSelectorControl.SelectedOptions;
            Assert.AreEqual(1, selectedColumnProperties.Count);
            Assert.IsFalse(dmProperty.IsPartOfObjectIdentity);
            // KeepValuePrivate is nullable, and GetValueOrDefault counts a null value as false in
            // this precondition.
            Assert.IsFalse(dmProperty.KeepValuePrivate.GetValueOrDefault());

            //--------------Execute Test ----------------------
            createViewWizardController.Finish();
            //-------------Test Postconditions ----------------
            UIGridInfo uiGrid = createViewWizardController.UIGrid;
            Assert.IsNotNull(uiGrid);
            BusinessObjectCollection<UIGridColumnInfo> gridColumnInfos = uiGrid.UIColumns;
            // One selected property gives exactly one grid column, and its PropertyName must match
            // the chosen property.
            Assert.AreEqual(1, gridColumnInfos.Count);
            UIGridColumnInfo gridColInfo = gridColumnInfos[0];
            Assert.AreEqual(dmProperty.PropertyName, gridColInfo.PropertyName);
        }

        [Test]
        public void TestAcceptance_Finish_ShouldCreateUIGridWithSelectedProperties_AndShouldCreateUIGridFilterWithSelectedProperties()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            DMProperty dmPropertyNotToInclude = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            // Random names keep the two properties apart, so selecting by name picks only
            // dmProperty.
            dmPropertyNotToInclude.PropertyName = TestUtilsShared.GetRandomString();
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass, false);
            dmProperty.PropertyName = TestUtilsShared.GetRandomString();
            // Only the Solution is set on the controller; the class is chosen through the grid
            // step's selector below, which also hands the solution and class on to the filter
            // step.
            createViewWizardController.Solution = dmSolution;
            IMultiSelector<string> propertiesSelectorControl = selectGridPropertiesWizardStep.PropertiesSelectorControl;
            selectGridPropertiesWizardStep.ClassSelectorControl.SelectedBusinessObject = dmClass;
            // The property is selected after the class, because the selector only lists properties
            // once a class is chosen.
            propertiesSelectorControl.Model.Select(dmProperty.PropertyName);
            dmProperty.ObjectIdentity = null;
            // The filter step is fetched only after the grid selections are made, which matches
            // how a user reaches step 2.
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = (SelectPropertiesFilterWizardStep)createViewWizardController.GetNextStep();

            // This second GetNextStep moves to the form step, so Finish is called from the last
            // step.
            createViewWizardController.GetNextStep();

            Assert.IsNotNull(createViewWizardController.Class);
            Assert.IsNull(createViewWizardController.UIGrid);
            IList<string> availableOptions = propertiesSelectorControl.Model.AvailableOptions;
            Assert.AreEqual(1, availableOptions.Count);
            IList<string> selectedColumnProperties = propertiesSelectorControl.SelectedOptions;
            Assert.AreEqual(1, selectedColumnProperties.Count);
            Assert.IsFalse(dmProperty.IsPartOfObjectIdentity);
            Assert.IsFalse(dmProperty.KeepValuePrivate.GetValueOrDefault());
            Assert.IsNull(createViewWizardController.GridFilter);
            // The filter step's class selector is hidden, so its class must come from step 1, as
            // the AreSame check confirms.
            Assert.IsFalse(selectFilterPropertiesWizardStep.ClassSelectorControl.Visible);
            Assert.AreSame(selectGridPropertiesWizardStep.SelectedClass, selectFilterPropertiesWizardStep.SelectedClass);
            // The same property is chosen as a filter. Finish builds a UIGridFilter from this
            // selection, while the test that leaves the filter empty expects GridFilter to stay
            // null.
            selectFilterPropertiesWizardStep.PropertiesSelectorControl.Model.Select(dmProperty.PropertyName);

            //--------------Execute Test ----------------------
            createViewWizardController.Finish();
            //-------------Test Postconditions ----------------
            UIGridInfo uiGrid = createViewWizardController.UIGrid;
            Assert.IsNotNull(uiGrid);
            BusinessObjectCollection<UIGridColumnInfo> gridColumnInfos = uiGrid.UIColumns;
            Assert.AreEqual(1, gridColumnInfos.Count);
            UIGridColumnInfo gridColInfo = gridColumnInfos[0];
            Assert.AreEqual(dmProperty.PropertyName, gridColInfo.PropertyName);
            UIGridFilter gridFilter = createViewWizardController.GridFilter;
            Assert.IsNotNull(gridFilter);
            BusinessObjectCollection<UIGridFilterProp> gridFilterProps = gridFilter.UIGridFilterProps;
            // One filter selection gives exactly one UIGridFilterProp, named after the chosen
            // property.
            Assert.AreEqual(1, gridFilterProps.Count);
            UIGridFilterProp gridFilterProp = gridFilterProps[0];
            Assert.AreEqual(dmProperty.PropertyName, gridFilterProp.PropertyName);
            // The filter points back to the grid through UIGridInfo, so the grid and its filter
            // are one linked pair and not separate objects.
            Assert.AreSame(uiGrid, gridFilter.UIGridInfo);
            Assert.IsNotNull(uiGrid.UIView);
            // Finish is expected to add exactly one UIView to the class. That view owns the grid
            // and also gets a form, even though no form properties were picked in this test.
            Assert.AreEqual(1, dmClass.UIViews.Count);
            UIView uiView = dmClass.UIViews[0];
            Assert.AreSame(uiView, uiGrid.UIView);
            Assert.IsNotNull(uiView.UIFormInfo);
        }

        [Test]
        public void TestAcceptance_Finish_ShouldNameViewUniquely()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            // A view made with CreateBusinessObject starts with the name "default", as asserted
            // before Finish, so the view the wizard adds must take a different name.
            UIView uiView = dmClass.UIViews.CreateBusinessObject();
            DMProperty dmPropertyNotToInclude = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            dmPropertyNotToInclude.PropertyName = TestUtilsShared.GetRandomString();
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass, false);
            dmProperty.PropertyName = TestUtilsShared.GetRandomString();
            createViewWizardController.Solution = dmSolution;
            IMultiSelector<string> propertiesSelectorControl = selectGridPropertiesWizardStep.PropertiesSelectorControl;
            selectGridPropertiesWizardStep.ClassSelectorControl.SelectedBusinessObject = dmClass;
            propertiesSelectorControl.Model.Select(dmProperty.PropertyName);
            // ObjectIdentity is cleared so the property counts as outside the object identity,
            // which the precondition checks.
            dmProperty.ObjectIdentity = null;
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = (SelectPropertiesFilterWizardStep)createViewWizardController.GetNextStep();

            createViewWizardController.GetNextStep();
            
            // Only the hand-made view exists before Finish, so the new view will land at index 1.
            Assert.AreEqual(1, dmClass.UIViews.Count);
            Assert.AreEqual("default", uiView.ViewName);
            Assert.IsNotNull(createViewWizardController.Class);
            Assert.IsNull(createViewWizardController.UIGrid);
            IList<string> availableOptions = propertiesSelectorControl.Model.AvailableOptions;
            Assert.AreEqual(1, availableOptions.Count);
            IList<string> selectedColumnProperties = propertiesSelectorControl.SelectedOptions;
            Assert.AreEqual(1, selectedColumnProperties.Count);
            Assert.IsFalse(dmProperty.IsPartOfObjectIdentity);
            Assert.IsFalse(dmProperty.KeepValuePrivate.GetValueOrDefault());
            Assert.IsNull(createViewWizardController.GridFilter);
            Assert.IsFalse(selectFilterPropertiesWizardStep.ClassSelectorControl.Visible);
            Assert.AreSame(selectGridPropertiesWizardStep.SelectedClass, selectFilterPropertiesWizardStep.SelectedClass);
            // A filter selection is made so this test also covers the filter path while it checks
            // naming.
            selectFilterPropertiesWizardStep.PropertiesSelectorControl.Model.Select(dmProperty.PropertyName);

            //--------------Execute Test ----------------------
            createViewWizardController.Finish();
            //-------------Test Postconditions ----------------
            UIGridInfo uiGrid = createViewWizardController.UIGrid;
            Assert.IsNotNull(uiGrid);
            BusinessObjectCollection<UIGridColumnInfo> gridColumnInfos = uiGrid.UIColumns;
            Assert.AreEqual(1, gridColumnInfos.Count);
            UIGridColumnInfo gridColInfo = gridColumnInfos[0];
            Assert.AreEqual(dmProperty.PropertyName, gridColInfo.PropertyName);
            UIGridFilter gridFilter = createViewWizardController.GridFilter;
            Assert.IsNotNull(gridFilter);
            BusinessObjectCollection<UIGridFilterProp> gridFilterProps = gridFilter.UIGridFilterProps;
            Assert.AreEqual(1, gridFilterProps.Count);
            UIGridFilterProp gridFilterProp = gridFilterProps[0];
            Assert.AreEqual(dmProperty.PropertyName, gridFilterProp.PropertyName);
            Assert.AreSame(uiGrid, gridFilter.UIGridInfo);
            Assert.IsNotNull(uiGrid.UIView);
            // Example: the class already holds one view named "default". Finish adds a second view
            // at index 1 and names it "default1" instead of reusing "default".
            Assert.AreEqual(2, dmClass.UIViews.Count);
            UIView resultUIView = dmClass.UIViews[1];
            Assert.AreSame(resultUIView, uiGrid.UIView);
            Assert.AreEqual("default1", resultUIView.ViewName);
        }

        [Test]
        public void TestAcceptance_Finish_ShouldCreateUIGridAndUIGridFilterWithSelectedProperties()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            // The wizard control is built from the controller, so the steps are moved by
            // NextButton and FinishButton clicks rather than by calling GetNextStep and Finish
            // directly.
            IWizardControl wizardControl = GlobalUIRegistry.ControlFactory.CreateWizardControl(createViewWizardController);
            wizardControl.Start();
            // GetFirstStep is called here only to get the grid step object and work on its
            // selectors.
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            createViewWizardController.Class = dmClass;
            IMultiSelector<string> propertiesSelectorControl = selectGridPropertiesWizardStep.PropertiesSelectorControl;
            propertiesSelectorControl.Model.Select(dmProperty.PropertyName);
            dmProperty.ObjectIdentity = null;
            // KeepValuePrivate is set to false explicitly, so the precondition below can read
            // .Value without a null value.
            dmProperty.KeepValuePrivate = false;

            Assert.AreSame(dmClass, createViewWizardController.Class);
            // The class starts with no views, so the single view after Finish must be the one the
            // wizard created.
            Assert.AreEqual(0, dmClass.UIViews.Count);
            Assert.IsNull(createViewWizardController.GridFilter);

            //-------------Assert Preconditions -------------
            IList<string> availableOptions = propertiesSelectorControl.Model.AvailableOptions;
            Assert.AreEqual(1, availableOptions.Count);
            IList<string> selectedColumnProperties = propertiesSelectorControl.SelectedOptions;
            Assert.AreEqual(1, selectedColumnProperties.Count);
            Assert.IsFalse(dmProperty.IsPartOfObjectIdentity);
            Assert.IsFalse(dmProperty.KeepValuePrivate.Value);
            //-------------Assert Preconditions -------------
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = createViewWizardController.SelectFilterPropertiesWizardStep;
            // Before the Next click the filter step still lists every class property. The later
            // count of 1 shows that moving to step 2 narrows the list to the grid selection.
            Assert.AreEqual(dmClass.Properties.Count, selectFilterPropertiesWizardStep.PropertiesSelectorControl.Model.AvailableOptions.Count, "Should have all the class properties available");
            Assert.IsTrue(createViewWizardController.IsFirstStep());
            // The click moves off the first step only because a grid property is selected;
            // IsFirstStep going from true to false confirms the move.
            wizardControl.NextButton.PerformClick();
            Assert.IsFalse(createViewWizardController.IsFirstStep());
            // After the move the filter step offers only the one property chosen for the grid.
            Assert.AreEqual(1, selectFilterPropertiesWizardStep.PropertiesSelectorControl.Model.AvailableOptions.Count);
            IMultiSelector<string> filterPropertiesSelectorControl = selectFilterPropertiesWizardStep.PropertiesSelectorControl;
            filterPropertiesSelectorControl.Model.Select(dmProperty.PropertyName);
            IList<string> selectedFilters = propertiesSelectorControl.SelectedOptions;
            Assert.AreEqual(1, selectedFilters.Count);
            Assert.IsNull(createViewWizardController.UIGrid);
            Assert.IsNull(createViewWizardController.GridFilter);
            //--------------Execute Test ----------------------

            wizardControl.NextButton.PerformClick();
            // One more Next reaches the form step, and Finish then builds the grid, filter and
            // view in a single pass.
            wizardControl.FinishButton.PerformClick();
            //-------------Test Postconditions ----------------
            UIGridInfo uiGridInfoInfo = createViewWizardController.UIGrid;
            Assert.IsNotNull(uiGridInfoInfo);
            // Here the grid itself holds the filter through UIGridFilter, and the next checks show
            // that the controller exposes that same object as GridFilter.
            Assert.IsNotNull(uiGridInfoInfo.UIGridFilter);
            Assert.AreEqual(1, uiGridInfoInfo.UIColumns.Count);
            Assert.IsNotNull(createViewWizardController.GridFilter);
            UIGridFilter resultUIGridFilter = createViewWizardController.GridFilter;
            // The grid's UIGridFilter and the controller's GridFilter must be the same instance,
            // not copies.
            Assert.AreSame(uiGridInfoInfo.UIGridFilter, resultUIGridFilter);
            Assert.AreEqual(1, resultUIGridFilter.UIGridFilterProps.Count);
            Assert.AreEqual(1, dmClass.UIViews.Count);

            UIView uiView = dmClass.UIViews[0];
            Assert.IsNotNull(uiView.UIGridInfo);
            Assert.AreSame(uiGridInfoInfo, uiView.UIGridInfo);
            Assert.IsNotNull(uiView.UIFormInfo);
            // IsNew is false after FinishButton, so the view Finish created has been persisted and
            // not only created in memory.
            Assert.IsFalse(uiView.Status.IsNew);
        }

        [Test]
        public void TestAcceptance_Finish_ShouldCreateUIGridWithSelectedProperties_NoFilterDefIfNoSelectedProperties()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            // This test follows the same button-driven path as the one above, but leaves the
            // filter step without any selection.
            IWizardControl wizardControl = GlobalUIRegistry.ControlFactory.CreateWizardControl(createViewWizardController);
            wizardControl.Start();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            createViewWizardController.Class = dmClass;
            IMultiSelector<string> propertiesSelectorControl = selectGridPropertiesWizardStep.PropertiesSelectorControl;
            propertiesSelectorControl.Model.Select(dmProperty.PropertyName);
            dmProperty.ObjectIdentity = null;
            dmProperty.KeepValuePrivate = false;

            Assert.AreSame(dmClass, createViewWizardController.Class);
            Assert.AreEqual(0, dmClass.UIViews.Count);
            Assert.IsNull(createViewWizardController.GridFilter);

            //-------------Assert Preconditions -------------
            IList<string> availableOptions = propertiesSelectorControl.Model.AvailableOptions;
            Assert.AreEqual(1, availableOptions.Count);
            IList<string> selectedColumnProperties = propertiesSelectorControl.SelectedOptions;
            Assert.AreEqual(1, selectedColumnProperties.Count);
            Assert.IsFalse(dmProperty.IsPartOfObjectIdentity);
            Assert.IsFalse(dmProperty.KeepValuePrivate.Value);
            //-------------Assert Preconditions -------------
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = createViewWizardController.SelectFilterPropertiesWizardStep;
            // Before Next the filter list still matches all of the class's properties; it narrows
            // only once the wizard moves past step 1.
            Assert.AreEqual(dmClass.Properties.Count, selectFilterPropertiesWizardStep.PropertiesSelectorControl.Model.AvailableOptions.Count, "Should have all the Classes Properties available");
            Assert.IsTrue(createViewWizardController.IsFirstStep());
            wizardControl.NextButton.PerformClick();
            Assert.IsFalse(createViewWizardController.IsFirstStep());
            Assert.AreEqual(1, selectFilterPropertiesWizardStep.PropertiesSelectorControl.Model.AvailableOptions.Count);
            IMultiSelector<string> filterPropertiesSelectorControl = selectFilterPropertiesWizardStep.PropertiesSelectorControl;
            //Test that no property has been selected
            filterPropertiesSelectorControl.SelectedOptionsListBox.ClearSelected();
            // The filter step's SelectedOptions is read back and must be empty, so Finish has no
            // filter properties to use.
            IList<string> selectedFilters = filterPropertiesSelectorControl.SelectedOptions;
            Assert.AreEqual(0, selectedFilters.Count);
            Assert.IsNull(createViewWizardController.UIGrid);
            Assert.IsNull(createViewWizardController.GridFilter);
            //--------------Execute Test ----------------------

            wizardControl.NextButton.PerformClick();
            wizardControl.FinishButton.PerformClick();
            //-------------Test Postconditions ----------------
            UIGridInfo uiGridInfoInfo = createViewWizardController.UIGrid;
            Assert.IsNotNull(uiGridInfoInfo);
            Assert.AreEqual(1, uiGridInfoInfo.UIColumns.Count);
            // With no filter selection, Finish is expected to leave both the controller's
            // GridFilter and the grid's UIGridFilter null, while still building the one-column
            // grid and the view.
            Assert.IsNull(createViewWizardController.GridFilter);
            Assert.IsNull(uiGridInfoInfo.UIGridFilter);
            Assert.AreEqual(1, dmClass.UIViews.Count);

            UIView uiView = dmClass.UIViews[0];
            Assert.IsNotNull(uiView.UIGridInfo);
            Assert.AreSame(uiGridInfoInfo, uiView.UIGridInfo);
            // A form is still attached to the view even without a filter, so the form does not
            // depend on the filter step.
            Assert.IsNotNull(uiView.UIFormInfo);
        }

        [Test]
        public void Test_CannotMoveToNextStep_IfNoSelectedColumnProperties()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            dmClass.Properties.CreateBusinessObject().PropertyName = TestUtilsShared.GetRandomString();
            dmClass.Properties.CreateBusinessObject().PropertyName = TestUtilsShared.GetRandomString();
            // Solution and Class are both set, but no property is selected on the grid step.
            createViewWizardController.Solution = dmSolution;
            createViewWizardController.Class = dmClass;
            Assert.IsNotNull(createViewWizardController.Class);
            Assert.IsNotNull(selectGridPropertiesWizardStep.SelectedClass);
            // The grid step starts with no selected properties once a class is set, and that is
            // the state CanMoveOn must reject.
            Assert.AreEqual(0, selectGridPropertiesWizardStep.PropertiesSelectorControl.Model.SelectedOptions.Count);
            //-------------Assert Preconditions -------------

            //--------------Execute Test ---------------------
            string outcome;
            // CanMoveOn returns false and explains why through its out parameter. The message is
            // checked with Contains, so extra text around it does not fail the test.
            bool result = createViewWizardController.CanMoveOn(out outcome);
            //-------------Test Postconditions ----------------
            Assert.IsFalse(result);
            StringAssert.Contains("You must select properties to show in the grid before you can move on", outcome);
        }

        [Test]
        public void Test_FilterStep2_ShouldOnlyShowSelectedOptionsFromStep1()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass, false);
            createViewWizardController.Class = dmClass;
            IMultiSelector<string> propertiesSelectorControl = selectGridPropertiesWizardStep.PropertiesSelectorControl;
            // One of the two new properties is selected for the grid; the filter step should later
            // offer only this one.
            propertiesSelectorControl.Model.Select(dmProperty.PropertyName);

            //--------------Execute Test ---------------------
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = (SelectPropertiesFilterWizardStep)createViewWizardController.GetNextStep();
            // Stepping back makes the grid step current again, so the CanMoveOn call below checks
            // step 1 and refreshes the filter list from it.
            createViewWizardController.GetPreviousStep();
            IMultiSelector<string> propertiesFilterSelectorControl = selectFilterPropertiesWizardStep.PropertiesSelectorControl;
            //-------------Test Postconditions ----------------
            Assert.IsNotNull(createViewWizardController.Class);
            Assert.IsNull(createViewWizardController.UIGrid);

            IList<string> availableOptions = propertiesSelectorControl.Model.AvailableOptions;
            Assert.AreEqual(1, availableOptions.Count);
            IList<string> selectedColumnProperties = propertiesSelectorControl.SelectedOptions;
            Assert.AreEqual(1, selectedColumnProperties.Count);
            Assert.IsFalse(dmProperty.IsPartOfObjectIdentity);
            Assert.IsFalse(dmProperty.KeepValuePrivate.GetValueOrDefault());



            //-------------Test Postconditions ----------------
            IList<string> options = propertiesFilterSelectorControl.Model.AvailableOptions;
            // Before CanMoveOn runs, the filter step still shows both properties, so the list is
            // not narrowed by GetNextStep alone.
            Assert.AreEqual(2, options.Count);
            string message;
            bool isValid = createViewWizardController.CanMoveOn(out message);
            Assert.IsTrue(isValid);
            // A successful check returns true together with an empty message.
            Assert.AreEqual("", message);
            options = propertiesFilterSelectorControl.Model.AvailableOptions;
            // Example: two properties on the class and one selected for the grid leave one filter
            // option after CanMoveOn, and it is the grid-selected property.
            Assert.AreEqual(1, options.Count);
            Assert.IsTrue(options.Contains(dmProperty.PropertyName));
        }

        [Test]
        public void Test_SetClass_ShouldNotRaiseError_WhenClassIsNull()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            // A real class is assigned first, so the later null assignment replaces it. The test
            // passes if that assignment throws nothing and Class reads back as null.
            createViewWizardController.Class = dmClass;
            //-------------Assert Preconditions -------------
            Assert.IsNotNull(createViewWizardController.Class);
            //--------------Execute Test ---------------------

            createViewWizardController.Class = null;

            //-------------Test Postconditions ----------------
            Assert.IsNull(createViewWizardController.Class);
            
        }

        [Test]
        public void TestAcceptance_FixBug_DeleteDMClassAndPropThatHasUIViewCreated_ShouldNotGiveError()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass, false);
            createViewWizardController.Class = dmClass;
            IMultiSelector<string> propertiesSelectorControl = selectGridPropertiesWizardStep.PropertiesSelectorControl;
            // Only dmProperty is selected, so Finish builds one grid column that refers to this
            // property.
            propertiesSelectorControl.Model.Select(dmProperty.PropertyName);
            dmProperty.ObjectIdentity = null;
            createViewWizardController.GetNextStep();
            createViewWizardController.GetNextStep();
            createViewWizardController.Finish();
            // The class is saved after Finish, so the delete below runs on a saved class that
            // already has the wizard-built view.
            dmClass.Save();
            UIGridInfo uiGrid = createViewWizardController.UIGrid;
            Assert.IsNotNull(uiGrid);
            BusinessObjectCollection<UIGridColumnInfo> gridColumnInfos = uiGrid.UIColumns;
            Assert.AreEqual(1, gridColumnInfos.Count);
            UIGridColumnInfo gridColInfo = gridColumnInfos[0];
            Assert.AreEqual(dmProperty.PropertyName, gridColInfo.PropertyName);

            // Deleting through DMClassDeleter is expected to mark the class, its property and the
            // grid column built from that property as deleted, without an exception from the
            // column that refers to the property.
            new DMClassDeleter(dmClass).Delete();
            Assert.IsTrue(dmClass.Status.IsDeleted);
            Assert.IsTrue(dmProperty.Status.IsDeleted);
            Assert.IsTrue(gridColInfo.Status.IsDeleted);
        }

        [Test]
        public void TestAcceptance_Finish_ShouldCreateView_WithUniqueName()
        {
            //-------------Setup Test Pack ------------------
            CreateViewWizardController createViewWizardController = new CreateViewWizardController();
            IWizardControl wizardControl = GlobalUIRegistry.ControlFactory.CreateWizardControl(createViewWizardController);
            wizardControl.Start();
            SelectPropertiesWizardStep selectGridPropertiesWizardStep = (SelectPropertiesWizardStep)createViewWizardController.GetFirstStep();
            DMSolution dmSolution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass = dmSolution.AllClasses[1];
            // An unnamed view created up front takes the name "default", so the wizard must choose
            // the next free name.
            dmClass.UIViews.CreateBusinessObject();
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            createViewWizardController.Class = dmClass;
            IMultiSelector<string> propertiesSelectorControl = selectGridPropertiesWizardStep.PropertiesSelectorControl;
            propertiesSelectorControl.Model.Select(dmProperty.PropertyName);
            dmProperty.ObjectIdentity = null;
            dmProperty.KeepValuePrivate = false;

            Assert.AreSame(dmClass, createViewWizardController.Class);
            Assert.AreEqual(1, dmClass.UIViews.Count);
            // The existing view is named "default", so the view the wizard adds must be named
            // differently.
            Assert.AreEqual("default", dmClass.UIViews[0].ViewName);
            Assert.IsNull(createViewWizardController.GridFilter);

            //-------------Assert Preconditions -------------
            IList<string> availableOptions = propertiesSelectorControl.Model.AvailableOptions;
            Assert.AreEqual(1, availableOptions.Count);
            IList<string> selectedColumnProperties = propertiesSelectorControl.SelectedOptions;
            Assert.AreEqual(1, selectedColumnProperties.Count);
            Assert.IsFalse(dmProperty.IsPartOfObjectIdentity);
            Assert.IsFalse(dmProperty.KeepValuePrivate.Value);
            //-------------Assert Preconditions -------------
            SelectPropertiesFilterWizardStep selectFilterPropertiesWizardStep = createViewWizardController.SelectFilterPropertiesWizardStep;
            // The filter step lists every class property before the move, and only the grid
            // selection after it.
            Assert.AreEqual(dmClass.Properties.Count, selectFilterPropertiesWizardStep.PropertiesSelectorControl.Model.AvailableOptions.Count, "Should have all the Classes Properties available");
            Assert.IsTrue(createViewWizardController.IsFirstStep());
            wizardControl.NextButton.PerformClick();
            Assert.IsFalse(createViewWizardController.IsFirstStep());
            Assert.AreEqual(1, selectFilterPropertiesWizardStep.PropertiesSelectorControl.Model.AvailableOptions.Count);
            IMultiSelector<string> filterPropertiesSelectorControl = selectFilterPropertiesWizardStep.PropertiesSelectorControl;
            //Test that no property has been selected
            filterPropertiesSelectorControl.SelectedOptionsListBox.ClearSelected();
            IList<string> selectedFilters = filterPropertiesSelectorControl.SelectedOptions;
            // No filters are selected, so this test checks the unique view name on the path that
            // builds no filter.
            Assert.AreEqual(0, selectedFilters.Count);
            Assert.IsNull(createViewWizardController.UIGrid);
            Assert.IsNull(createViewWizardController.GridFilter);
            //--------------Execute Test ----------------------

            wizardControl.NextButton.PerformClick();
            wizardControl.FinishButton.PerformClick();
            //-------------Test Postconditions ----------------
            UIGridInfo uiGridInfoInfo = createViewWizardController.UIGrid;
            Assert.IsNotNull(uiGridInfoInfo);
            Assert.AreEqual(1, uiGridInfoInfo.UIColumns.Count);
            Assert.IsNull(createViewWizardController.GridFilter);
            Assert.IsNull(uiGridInfoInfo.UIGridFilter);
            // Example: one existing view "default" plus the wizard's view gives two views, and the
            // new one at index 1 is "default1".
            Assert.AreEqual(2, dmClass.UIViews.Count);
            UIView resultUIView = dmClass.UIViews[1];
            Assert.AreEqual("default1", resultUIView.ViewName);
            Assert.IsNotNull(resultUIView.UIGridInfo);
            Assert.AreSame(uiGridInfoInfo, resultUIView.UIGridInfo);
            // The renamed view still gets a form along with the grid.
            Assert.IsNotNull(resultUIView.UIFormInfo);
        }

        [Test]
        public void Test_CreateForm_WhenNotHasPropsShouldNotCreateForm()
        {
            //---------------Set up test pack-------------------
            CreateViewWizardControllerSpy createViewWizardController = new CreateViewWizardControllerSpy();
            // The factory builds a valid class without single relationships. The precondition
            // shows it has no properties, and with an empty selection CreateForm is expected to
            // return null instead of an empty form.
            DMClass dmClass = TestUtilsDMClass.GetFactory().WithOutSingleRelationships().CreateValidBusinessObject();

            IList<string> selectedProperties = new List<string>();
            //---------------Assert Precondition----------------
            Assert.IsEmpty(dmClass.Properties);
            Assert.AreEqual(0,selectedProperties.Count);
            //---------------Execute Test ----------------------
            UIFormInfo formInfo = createViewWizardController.CallCreateForm(dmClass, selectedProperties );
            
            //---------------Test Result -----------------------
            Assert.IsNull(formInfo);   
        }

        [Test]
        public void Test_CreateForm_WhenHasProps_ShouldCreateForm()
        {
            //---------------Set up test pack-------------------
            CreateViewWizardControllerSpy createViewWizardController = new CreateViewWizardControllerSpy();
    // The class gets several generated properties and is given the solution's DefaultAssembly as
    // its Assembly before the form is built from it.
    DMClass dmClass = TestUtilsDMClass.GetFactory().WithMany(@class => @class.Properties).WithOutSingleRelationships()
                        .WithValue(class1 => class1.Assembly, GetDMSolution().DefaultAssembly).CreateValidBusinessObject();
            // Every property name is selected, so CreateForm receives the class's full property
            // list.
            IList<string> selectedProperties = dmClass.Properties.Select(dmProperty => dmProperty.PropertyName).ToList();
            //---------------Assert Precondition----------------
            Assert.Greater(selectedProperties.Count, 1);
            //---------------Execute Test ----------------------
            UIFormInfo formInfo = createViewWizardController.CallCreateForm(dmClass, selectedProperties);
            //---------------Test Result -----------------------
            Assert.IsNotNull(formInfo);
        }

        /// <summary>
        /// Builds a solution so that the factory can give generated classes its DefaultAssembly;
        /// each call creates a new solution.
        /// </summary>
        private static DMSolution GetDMSolution()
        {
            new SolutionCreator();
            return SolutionCreator.CreateSolution();
        }

        [Test]
        public void Test_CreateForm_WhenSelectedSomeProps_ShouldCreateForm_WithOnlyThoseProps()
        {
            //---------------Set up test pack-------------------
            CreateViewWizardControllerSpy createViewWizardController = new CreateViewWizardControllerSpy();
            DMClass dmClass = TestUtilsDMClass.GetFactory().WithMany(@class => @class.Properties).WithOutSingleRelationships()
                       .WithValue(class1 => class1.Assembly, GetDMSolution().DefaultAssembly).CreateValidBusinessObject();
            IList<string> selectedProperties = new List<string>();
            // Only the first property is chosen, so the form must hold just that one field even
            // though the class has several properties.
            string propName = dmClass.Properties[0].PropertyName;
            selectedProperties.Add(propName);
            Assert.AreEqual(1,selectedProperties.Count);
            //---------------Execute Test ----------------------
            UIFormInfo formInfo = createViewWizardController.CallCreateForm(dmClass, selectedProperties);
            //---------------Test Result -----------------------
            Assert.IsNotNull(formInfo);
            // Example: one selected name out of several properties gives exactly one UIField, and
            // its PropertyName is that name.
            Assert.AreEqual(1,formInfo.UIFields.Count);
            Assert.AreEqual(propName,formInfo.UIFields[0].PropertyName);
        }

        [Test]
        public void Test_CreateUIView_WhenSelectedSomeProps_ShouldCreateUIViewWithUIForm_WithOnlyThoseProps()
        {
            //---------------Set up test pack-------------------
            CreateViewWizardControllerSpy createViewWizardController = new CreateViewWizardControllerSpy();
            // The class is built the same way as in the form tests, with many properties and the
            // solution's default assembly.
            DMClass dmClass = TestUtilsDMClass.GetFactory().WithMany(@class => @class.Properties).WithOutSingleRelationships()
                        .WithValue(class1 => class1.Assembly, GetDMSolution().DefaultAssembly).CreateValidBusinessObject();
            string propName = dmClass.Properties[0].PropertyName;
            IList<string> selectedProperties = new List<string> { propName};
            Assert.AreEqual(1, selectedProperties.Count);
            //---------------Execute Test ----------------------
            UIView view = createViewWizardController.CallCreateUIView(dmClass, selectedProperties);
            //---------------Test Result -----------------------
            UIFormInfo uiForm = view.UIFormInfo;
            Assert.IsNotNull(uiForm);
            Assert.AreEqual(1, uiForm.UIFields.Count);
            Assert.AreEqual(propName, uiForm.UIFields[0].PropertyName);
        }

        [Test]
        public void Test_CreateGrid_WhenSelectedSomeProps_ShouldCreateCreateGrid_WithOnlyThoseProps()
        {
            //---------------Set up test pack-------------------
            CreateViewWizardControllerSpy createViewWizardController = new CreateViewWizardControllerSpy();
            DMClass dmClass = TestUtilsDMClass.GetFactory().WithMany(@class => @class.Properties).WithOutSingleRelationships()
                        .WithValue(class1 => class1.Assembly, GetDMSolution().DefaultAssembly).CreateValidBusinessObject();
            // Only the first property is passed, so the grid must have one column even though the
            // class has more properties.
            string propName = dmClass.Properties[0].PropertyName;
            IList<string> selectedProperties = new List<string> { propName };
            Assert.AreEqual(1, selectedProperties.Count);
            //---------------Execute Test ----------------------
            UIGridInfo uiGrid = createViewWizardController.CallCreateUIGrid(dmClass, selectedProperties);
            //---------------Test Result -----------------------
            Assert.IsNotNull(uiGrid);
            Assert.AreEqual(1, uiGrid.UIColumns.Count);
            // The single column is named after the chosen property, so columns come from the
            // selection and not from all of the class's properties.
            Assert.AreEqual(propName, uiGrid.UIColumns[0].PropertyName);
        }

        [Test]
        public void Test_CreateGrid_WhenNoSelectedSomeProps_ShouldNotCreateUIGrid()
        {
            //---------------Set up test pack-------------------
            CreateViewWizardControllerSpy createViewWizardController = new CreateViewWizardControllerSpy();
            // The class has properties, but none are passed; the empty selection alone is what
            // should stop a grid from being built.
            DMClass dmClass = TestUtilsDMClass.GetFactory().WithMany(@class => @class.Properties).WithOutSingleRelationships()
                        .WithValue(class1 => class1.Assembly, GetDMSolution().DefaultAssembly).CreateValidBusinessObject();
            IList<string> selectedProperties = new List<string>();
            Assert.AreEqual(0, selectedProperties.Count);
            //---------------Execute Test ----------------------
            UIGridInfo uiGrid = createViewWizardController.CallCreateUIGrid(dmClass, selectedProperties);
            //---------------Test Result -----------------------
            Assert.IsNull(uiGrid);
        }

        #region Nested type: CreateViewWizardControllerSpy

        /// <summary>
        /// Subclass that gives the tests access to the controller's builders: CreateForm is called
        /// through the type name, while CreateUIView, CreateGrid and UIGrid are used as inherited
        /// members.
        /// </summary>
        private class CreateViewWizardControllerSpy : CreateViewWizardController
        {
            public UIFormInfo CallCreateForm(DMClass dmClass, IList<string> selectedFormProps)
            {
                // CreateForm is called on the type, so it needs no controller state; this spy's
                // instance fields have no effect on the form.
                return CreateViewWizardController.CreateForm(dmClass, selectedFormProps);
            }

            public UIView CallCreateUIView(DMClass dmClass, IList<string> selectedFormProps)
            {
               // The two empty lists come before the form properties, so the view built here gets
               // no grid or filter selections and only the form selection is checked.
               return CreateUIView(dmClass, new List<string>(), new List<string>(), selectedFormProps);
            }

            public UIGridInfo CallCreateUIGrid(DMClass dmClass, IList<string> selectedProps)
            {
                // The grid is read back through the UIGrid property after CreateGrid runs; with an
                // empty selection UIGrid stays null, as the last test asserts.
                CreateGrid(dmClass, selectedProps);
                return UIGrid;
            }
        }
        #endregion
    }


}
