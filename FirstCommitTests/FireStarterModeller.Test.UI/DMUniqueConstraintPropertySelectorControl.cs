/*
 * Checks the control that edits which class properties belong to a unique constraint: a composite
 * of a multi-selector over DMProperty and a button group with Save, Cancel and Close buttons. The
 * tests assign the UniqueConstraint property and then read the selector. The owning class's
 * properties should become AllOptions and the constraint's properties the SelectedOptions. The
 * selector's buttons should write back to the constraint and mark it dirty, adding or removing
 * class properties should refresh the lists without a reassignment, and null should empty both
 * lists. Each test builds its own control after the shared UITestUtils fixture and per-test setup
 * have run.
 */
using System;
using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using NUnit.Framework;

namespace FireStarterModeller.Test.UI
{
    [TestFixture]
    public class TestDMUniqueConstraintPropertySelectorControl
    {
        /// <summary>
        /// Button captions double as keys into the button group's indexer, so these must match the
        /// names the control gives its buttons.
        /// </summary>
        private const string _saveButton = "Save";
        private const string _closeButton = "Close";
        private const string _cancelButton = "Cancel";

        /// <summary>
        /// Runs once before any test so the UI registry and business-object environment that the
        /// control relies on are ready.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Virtual so a derived fixture can extend per-test setup; it resets shared test state
        /// before every test.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        [Test]
        public void Test_NullControlFactory_RaisesError()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            try
            {
                // The cast picks the IControlFactory constructor overload, since a bare null could
                // be ambiguous between overloads.
                new DMUniqueConstraintPropertySelectorControl((IControlFactory)null);

                // Assert.Fail throws an NUnit assertion exception, which the catch below does not
                // handle, so the test fails if construction succeeds.
                Assert.Fail("expected Err");
                //---------------Test Result -----------------------
            }
            catch (ArgumentNullException ex)
            {
                // The parameter name must mention controlFactory, showing the guard is on the
                // factory argument itself.
                StringAssert.Contains("controlFactory", ex.ParamName);
                StringAssert.Contains("Value cannot be null", ex.Message);
            }
        }

        [Test]
        public void Test_Construction()
        {
            //---------------Set up test pack-------------------

            //---------------Execute Test ----------------------
            var displayPropertyMultiSelectorControl = new DMUniqueConstraintPropertySelectorControl(GlobalUIRegistry.ControlFactory);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, displayPropertyMultiSelectorControl.Controls.Count);
            // Child order is fixed: index 0 is the multi-selector and index 1 the button group,
            // and there are exactly two children.
            Assert.IsInstanceOf(typeof(IMultiSelector<DMProperty>), displayPropertyMultiSelectorControl.Controls[0]);
            Assert.IsInstanceOf(typeof(IButtonGroupControl), displayPropertyMultiSelectorControl.Controls[1]);
            // Each indexer lookup returns the button registered under that caption, so a renamed
            // button makes its assertion fail.
            var btnControl = ((IButtonGroupControl)displayPropertyMultiSelectorControl.Controls[1]);
            Assert.IsNotNull(btnControl[_saveButton]);
            Assert.IsNotNull(btnControl[_cancelButton]);
            Assert.IsNotNull(btnControl[_closeButton]);
        }

        /// <summary>
        /// A bare DMUniqueConstraint has no owning class, so the setter must cope with nothing to
        /// load options from and still keep the reference.
        /// </summary>
        [Test]
        public void Test_SetUniqueConstraint_NoParentClass_DoesNotRaiseError()
        {
            //---------------Set up test pack-------------------
            var uniqueConstraint = new DMUniqueConstraint();
            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.UniqueConstraint = uniqueConstraint;
            //---------------Test Result -----------------------
            Assert.AreSame(uniqueConstraint, uniqueConstraintPropertySelectorControl.UniqueConstraint);
        }


        [Test]
        public void Test_SetUniqueConstraint()
        {
            //---------------Set up test pack-------------------
            var uniqueConstraint = new DMUniqueConstraint();
            // Same assignment as the test above; the constraint is again unparented and only
            // reference retention is checked.
            var uniqueConstraintPropertySelectorControl = new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.UniqueConstraint = uniqueConstraint;
            //---------------Test Result -----------------------
            Assert.AreSame(uniqueConstraint, uniqueConstraintPropertySelectorControl.UniqueConstraint);
        }

        [Test]
        public void Test_SetUniqueConstraintWithTwoProps()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateSavedDMClassWithProps();
            // Creating the constraint through the class's UniqueConstraints collection ties it to
            // dmClass, so the control can read dmClass.Properties as the options.
            var dMUniqueConstraint = dmClass.UniqueConstraints.CreateBusinessObject();

            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(GlobalUIRegistry.ControlFactory);
            //---------------Assert Precondition----------------
            Assert.AreEqual(2, dmClass.Properties.Count);
            // An empty constraint means every class property should land in the available list and
            // none in the selected list.
            Assert.AreEqual(0, dMUniqueConstraint.Properties.Count);
            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.UniqueConstraint = dMUniqueConstraint;
            //---------------Test Result -----------------------
            IMultiSelector<DMProperty> iMultiSelector = uniqueConstraintPropertySelectorControl.MultiSelector;
            Assert.IsNotNull(iMultiSelector);
            // With nothing selected, the available list box shows all class properties: 2 here.
            Assert.AreEqual(dmClass.Properties.Count, iMultiSelector.AvailableOptionsListBox.Items.Count);
            Assert.AreEqual(0, iMultiSelector.SelectedOptionsListBox.Items.Count);
        }

        [Test]
        public void Test_SetUniqueConstraint_HasProperties()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateSavedDMClassWithProps();
            // The helper class already has 2 properties; this third one is added to the class and
            // then to the constraint, giving 3 class properties and 1 constraint property.
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass);
            var dmUniqueConstraint = dmClass.UniqueConstraints.CreateBusinessObject();
            dmUniqueConstraint.AddPropertyInfo(dmProperty);
            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(GlobalUIRegistry.ControlFactory);
            //---------------Assert Precondition----------------
            Assert.AreEqual(3, dmClass.Properties.Count);
            Assert.AreEqual(1, dmUniqueConstraint.Properties.Count);
            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.UniqueConstraint = dmUniqueConstraint;
            //---------------Test Result -----------------------
            IMultiSelector<DMProperty> iMultiSelector = uniqueConstraintPropertySelectorControl.MultiSelector;
            Assert.IsNotNull(iMultiSelector);
            // Available shows class properties minus selected ones: 3 − 1 = 2 available, 1
            // selected.
            Assert.AreEqual(2, iMultiSelector.AvailableOptionsListBox.Items.Count);
            Assert.AreEqual(1, iMultiSelector.SelectedOptionsListBox.Items.Count);
        }

        [Test]
        public void Test_SetUniqueConstraintLoadsProperties()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateSavedDMClassWithProps();
            // Kept as a reference so the test can check that these exact DMProperty instances, not
            // copies, are offered as options.
            BusinessObjectCollection<DMProperty> classProps = dmClass.Properties;

            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            //---------------Assert Precondition----------------
            Assert.AreEqual(2, classProps.Count);
            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.UniqueConstraint = dmClass.UniqueConstraints.CreateBusinessObject();
            //---------------Test Result -----------------------
            var availableProperties = new System.Collections.Generic.List<DMProperty>(uniqueConstraintPropertySelectorControl.MultiSelector.AllOptions);
            // AllOptions is copied into a List so NUnit's Assert.Contains can search it; both
            // class properties must be present by reference.
            Assert.AreEqual(classProps.Count, availableProperties.Count);
            Assert.Contains(classProps[0], availableProperties);
            Assert.Contains(classProps[1], availableProperties);
            // A fresh constraint from the collection has no properties, so nothing starts
            // selected.
            Assert.AreEqual(0, uniqueConstraintPropertySelectorControl.MultiSelector.SelectedOptions.Count);
        }

        /// <summary>
        /// Assigning null on a new control must leave both option lists empty rather than throw.
        /// </summary>
        [Test]
        public void Test_SetNullUniqueConstraint_DoesNotRaiseError()
        {
            //---------------Set up test pack-------------------
            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.UniqueConstraint = null;
            //---------------Test Result -----------------------
            Assert.AreEqual(0, uniqueConstraintPropertySelectorControl.MultiSelector.AllOptions.Count);
            Assert.AreEqual(0, uniqueConstraintPropertySelectorControl.MultiSelector.SelectedOptions.Count);
        }

        [Test]
        public void Test_SetUniqueContraint_ThenSetNullUniqueConstraint_ClearsOptions()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateSavedDMClassWithProps();
            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            // Populates the selector first so the null assignment below has options to clear.
            uniqueConstraintPropertySelectorControl.UniqueConstraint = dmClass.UniqueConstraints.CreateBusinessObject();
            //---------------Assert Precondition----------------
            Assert.AreEqual(dmClass.Properties.Count, uniqueConstraintPropertySelectorControl.MultiSelector.AllOptions.Count);
            Assert.AreEqual(0, uniqueConstraintPropertySelectorControl.MultiSelector.SelectedOptions.Count);
            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.UniqueConstraint = null;
            //---------------Test Result -----------------------
            Assert.AreEqual(0, uniqueConstraintPropertySelectorControl.MultiSelector.AllOptions.Count);
            // Clearing works on both lists: after null, neither all options nor selected options
            // hold the previous class's properties.
            Assert.AreEqual(0, uniqueConstraintPropertySelectorControl.MultiSelector.SelectedOptions.Count);
        }

        [Test]
        public void Test_SetUniqueConstraintSetsSelectedOptions()
        {
            //---------------Set up test pack-------------------
            var dMUniqueConstraint = TestUtilsShared.CreateSavedUniqueConstraintInfoWithProperties();
            // The helper-built constraint already belongs to a class with 3 properties, 2 of which
            // are in the constraint.
            var currClass = dMUniqueConstraint.Class;
            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            //---------------Assert Precondition----------------
            Assert.AreEqual(2, dMUniqueConstraint.UniqueConstraintProperties.Count);
            Assert.AreEqual(3, currClass.Properties.Count);
            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.UniqueConstraint = dMUniqueConstraint;
            //---------------Test Result -----------------------
            Assert.AreEqual(3, uniqueConstraintPropertySelectorControl.MultiSelector.AllOptions.Count);
            // Selected options mirror the constraint's 2 properties; the available list box holds
            // the remaining 3 − 2 = 1.
            Assert.AreEqual(2, uniqueConstraintPropertySelectorControl.MultiSelector.SelectedOptions.Count);
            Assert.AreEqual(2, uniqueConstraintPropertySelectorControl.MultiSelector.SelectedOptionsListBox.Items.Count);
            Assert.AreEqual(1, uniqueConstraintPropertySelectorControl.MultiSelector.AvailableOptionsListBox.Items.Count);
        }

        [Test]
        public void Test_AddUniqueConstaintProperty_UpdatesUniqueConstraint()
        {
            //---------------Set up test pack-------------------
            var dMUniqueConstraint = TestUtilsShared.CreateSavedUniqueConstraintInfoWithProperties();
            var currClass = dMUniqueConstraint.Class;
            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            // The constraint is bound before the click so the selector's changes flow back into
            // it.
            uniqueConstraintPropertySelectorControl.UniqueConstraint = dMUniqueConstraint;
            //---------------Assert Precondition----------------
            Assert.AreEqual(2, dMUniqueConstraint.UniqueConstraintProperties.Count);
            // Selecting all moves the 1 remaining available property across, so the constraint
            // should go from 2 to 3 properties.
            Assert.AreEqual(3, currClass.Properties.Count);

            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.MultiSelector.GetButton(MultiSelectorButton.SelectAll).
                PerformClick();
            //---------------Test Result -----------------------
            Assert.AreEqual(3, dMUniqueConstraint.UniqueConstraintProperties.Count);
            // Dirty status shows the change reached the business object as an unsaved edit, not
            // just the list boxes.
            Assert.IsTrue(dMUniqueConstraint.Status.IsDirty);
        }

        [Test]
        public void Test_RemoveUniqueConstaintProperty_UpdatesUniqueConstraint()
        {
            //---------------Set up test pack-------------------
            var dMUniqueConstraint = TestUtilsShared.CreateSavedUniqueConstraintInfoWithProperties();
            var currClass = dMUniqueConstraint.Class;
            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            // Binding first means deselecting all acts on the constraint's 2 existing properties.
            uniqueConstraintPropertySelectorControl.UniqueConstraint = dMUniqueConstraint;
            //---------------Assert Precondition----------------
            Assert.AreEqual(2, dMUniqueConstraint.UniqueConstraintProperties.Count);
            Assert.AreEqual(3, currClass.Properties.Count);

            //---------------Execute Test ----------------------
            uniqueConstraintPropertySelectorControl.MultiSelector.GetButton(MultiSelectorButton.DeselectAll).
                PerformClick();
            //---------------Test Result -----------------------
            Assert.AreEqual(0, dMUniqueConstraint.UniqueConstraintProperties.Count);
            // Removing every property leaves the constraint with 0 properties, again as an unsaved
            // edit.
            Assert.IsTrue(dMUniqueConstraint.Status.IsDirty);
        }

        [Test]
        public void Test_AddDMPropertyUpdatesSelectorList()
        {
            //---------------Set up test pack-------------------
            var dMUniqueConstraint = TestUtilsShared.CreateSavedUniqueConstraintInfoWithProperties();
            // The class is used to add a property after binding, without reassigning
            // UniqueConstraint.
            var currClass = dMUniqueConstraint.Class;
            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            uniqueConstraintPropertySelectorControl.UniqueConstraint = dMUniqueConstraint;
            var iMultiSelector = uniqueConstraintPropertySelectorControl.MultiSelector;
            //---------------Assert Precondition----------------
            Assert.AreEqual(3, iMultiSelector.AllOptions.Count);
            // Baseline: 3 options, 2 selected, so 1 is available before the new property appears.
            Assert.AreEqual(2, iMultiSelector.SelectedOptions.Count);
            //---------------Execute Test ----------------------
            var dmProperty = currClass.Properties.CreateBusinessObject();
            //---------------Test Result -----------------------
            Assert.AreEqual(4, iMultiSelector.AllOptions.Count);
            // Only AllOptions grows (3 → 4); the new property is not selected, so selected stays
            // at 2.
            Assert.AreEqual(2, iMultiSelector.SelectedOptions.Count);
            Assert.Contains(dmProperty, new System.Collections.Generic.List<DMProperty>(iMultiSelector.AllOptions));
            // Available list box grows from 1 to 2 because the new property is added as an
            // unselected option.
            Assert.AreEqual(2, uniqueConstraintPropertySelectorControl.MultiSelector.AvailableOptionsListBox.Items.Count);
            Assert.AreEqual(2, uniqueConstraintPropertySelectorControl.MultiSelector.SelectedOptionsListBox.Items.Count);
        }

        [Test]
        public void Test_RemoveDMPropertyUpdatesSelectorList()
        {
            //---------------Set up test pack-------------------
            var dMUniqueConstraint = TestUtilsShared.CreateSavedUniqueConstraintInfoWithProperties();
            var currClass = dMUniqueConstraint.Class;
            // The extra property is added before binding, so the selector starts with 4 options: 2
            // selected, 2 available.
            var dmProperty = currClass.Properties.CreateBusinessObject();
            var uniqueConstraintPropertySelectorControl =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            uniqueConstraintPropertySelectorControl.UniqueConstraint = dMUniqueConstraint;

            var iMultiSelector = uniqueConstraintPropertySelectorControl.MultiSelector;
            //---------------Assert Precondition----------------
            Assert.AreEqual(4, iMultiSelector.AllOptions.Count);
            // The baseline confirms the pre-bound extra property was picked up as an option.
            Assert.AreEqual(2, iMultiSelector.SelectedOptions.Count);
            Assert.Contains(dmProperty, new System.Collections.Generic.List<DMProperty>(iMultiSelector.AllOptions));
            Assert.AreEqual(2, uniqueConstraintPropertySelectorControl.MultiSelector.AvailableOptionsListBox.Items.Count);
            Assert.AreEqual(2, uniqueConstraintPropertySelectorControl.MultiSelector.SelectedOptionsListBox.Items.Count);

            //---------------Execute Test ----------------------
            currClass.Properties.Remove(dmProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual(3, iMultiSelector.AllOptions.Count);
            // Removing an unselected property drops AllOptions from 4 to 3 while the 2 selected
            // ones stay.
            Assert.AreEqual(2, iMultiSelector.SelectedOptions.Count);
            Assert.IsFalse(iMultiSelector.AllOptions.Contains(dmProperty));
            // The available list box loses only the removed property: 2 → 1.
            Assert.AreEqual(1, uniqueConstraintPropertySelectorControl.MultiSelector.AvailableOptionsListBox.Items.Count);
            Assert.AreEqual(2, uniqueConstraintPropertySelectorControl.MultiSelector.SelectedOptionsListBox.Items.Count);
        }

        [Test]
        public void Test_CloseButtonClick()
        {
            //---------------Set up test pack-------------------
            var selector =
                new DMUniqueConstraintPropertySelectorControl(new ControlFactoryWin());
            // The flag is captured by the anonymous delegate so the test can see whether
            // CloseClicked was raised.
            bool closeEventFired = false;
            // No UniqueConstraint is set; the Close button raises its event without one.
            selector.CloseClicked += delegate { closeEventFired = true; };
            // The button group is reached through the ButtonGroupControl property here rather than
            // the Controls collection.
            IButton button = selector.ButtonGroupControl[_closeButton];
            Assert.IsNotNull(button);
            //---------------Assert Precondition----------------
            Assert.IsFalse(closeEventFired);
            //---------------Execute Test ----------------------
            button.PerformClick();
            //---------------Test Result -----------------------
            Assert.IsTrue(closeEventFired);
        }
    }
}
