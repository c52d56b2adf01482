/*
 * Tests BusinessObjectLookupListControl, a Windows Forms lookup-list editor, by building it
 * through a ControlFactoryWin and checking its layout, its Property and LookupList behaviour, and
 * its class combo mapper. Most tests find child controls by position: Controls[0] is a single
 * panel, and its nine children follow the order that AssertAllControlsWereCreated checks, so
 * indices such as 1, 4 and 7 depend on that order. The Property setter decides LookupList: a
 * DMLookupListBusinessObject already on the property is reused, any other lookup list type gets a
 * fresh one, and null clears it and disables the panel. Setting Property also creates a sort order
 * when the lookup list has none, and it reloads the class combo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using FireStarterModeller.UI.LookupLists;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI.LookupLists
{
    /// <summary>
    /// Every test builds its own control, so no control state carries from one test to the next.
    /// Only the environment prepared by UITestUtils is shared.
    /// </summary>
    [TestFixture]
    public class TestBusinessObjectLookupListControl
    {
        #region Setup/Teardown

        /// <summary>
        /// Runs once, before any test in this fixture.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            // Prepares the shared UI test environment once for the whole fixture, before any
            // control is created.
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Runs before each test. It is virtual, so a derived fixture can override it, and that
        /// override decides whether the base reset still runs.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            // Resets the per-test environment so that business objects created by one test do not
            // reach the next test's controls.
            UITestUtils.SetupTest();
        }

        #endregion

        /// <summary>
        /// Every test goes through this helper, so the control is always built on the Windows Forms
        /// factory. This is what lets later tests treat Controls[0] as a System.Windows.Forms
        /// Control and cast children to ExtendedTextBoxWin.
        /// </summary>
        private static IControlFactory CreateControlFactory()
        {
            return new ControlFactoryWin();
        }

        /// <summary>
        /// Checks that the constructor keeps the exact factory instance it was given, and that the
        /// control can be used wherever an ILookupListControl is expected.
        /// </summary>
        [Test]
        public void Test_Construct()
        {
            //---------------Set up test pack-------------------
            IControlFactory controlFactory = CreateControlFactory();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            BusinessObjectLookupListControl businessObjectLookupListControl = new BusinessObjectLookupListControl(controlFactory);
            //---------------Test Result -----------------------
            Assert.AreSame(controlFactory, businessObjectLookupListControl.ControlFactory);
            // IsInstanceOf passes for the interface because the control implements
            // ILookupListControl; no separate base class check is made.
            Assert.IsInstanceOf(typeof (ILookupListControl), businessObjectLookupListControl);
        }

        /// <summary>
        /// The constructor must reject a null factory before it builds any child control.
        /// </summary>
        [Test]
        public void Test_Construct_WhenNullControlFactorySet_ShouldThrowException()
        {
            //---------------Set up test pack-------------------
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                // If this line does not throw, Assert.Fail raises an NUnit AssertionException.
                // That exception is not an ArgumentNullException, so the catch below lets it
                // through and the test fails.
                new BusinessObjectLookupListControl(null);
                Assert.Fail("expected ArgumentNullException");
            }
                //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                // Checks the framework's standard ArgumentNullException wording rather than a
                // custom message.
                StringAssert.Contains("Value cannot be null", ex.Message);
                // ParamName must name the constructor parameter, so renaming that parameter
                // without updating it breaks this test.
                StringAssert.Contains("controlFactory", ex.ParamName);
            }
        }

        /// <summary>
        /// The control should build all its child controls during construction, before any Property
        /// is assigned.
        /// </summary>
        [Test]
        public void Test_Consturct_ShouldLoadPanelWithAllControls()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMClass.CreateUnsavedValidDMClass();
            // Three unsaved classes exist in memory when the control is built, so the layout is
            // checked with class data already present.
            TestUtilsDMClass.CreateUnsavedValidDMClass();
            TestUtilsDMClass.CreateUnsavedValidDMClass();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            //---------------Test Result -----------------------
            Assert.AreEqual(1, businessObjectLookupListControl.Controls.Count);
            // Everything the control shows sits inside one panel, which is its only direct child.
            IPanel businessObjectLookupListPanel = TestUtilsShared.AssertIsInstanceOf<IPanel>(businessObjectLookupListControl.Controls[0]);
            // The nine children are three groups of label, input and panel. That gives indices 0
            // to 8, which AssertAllControlsWereCreated walks in the same order.
            Assert.AreEqual(9, businessObjectLookupListPanel.Controls.Count);
            // Checks the type at each of the nine positions. Changing the order of construction in
            // the control breaks this check and every index-based lookup in later tests.
            AssertAllControlsWereCreated(businessObjectLookupListControl);
        }

        /// <summary>
        /// Checks that the criteria and display-property boxes start disabled. They are found at
        /// positions 4 and 7, and the class combo at position 1.
        /// </summary>
        [Test]
        public void Test_ClassComboBox_WhenSelectedBusinessObjectNull_ShouldDisableSortComboBoxAscendingCheckBoxAndCriteriaTextBox()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            //---------------Assert Precondition----------------
            IComboBox classComboBox = TestUtilsShared.AssertIsInstanceOf<IComboBox>(businessObjectLookupListControl.Controls[0].Controls[1]);
            // Position 4 must be the Windows-specific ExtendedTextBoxWin, not just an ITextBox,
            // because the cast is to the concrete type.
            ExtendedTextBoxWin criteriaTextBox = TestUtilsShared.AssertIsInstanceOf<ExtendedTextBoxWin>(businessObjectLookupListControl.Controls[0].Controls[4]);
            // Position 7 is the display-property text box. It follows the label at 6 and comes
            // before the last panel at 8.
            ITextBox displayPropertyTextBox = TestUtilsShared.AssertIsInstanceOf<ITextBox>(businessObjectLookupListControl.Controls[0].Controls[7]);
            // Only the combo's presence is checked before SelectedItem is cleared; the disabled
            // state is asserted afterwards, not before.
            Assert.IsNotNull(classComboBox);
            //---------------Execute Test ----------------------
            classComboBox.SelectedItem = null;
            //---------------Test Result -----------------------
            Assert.IsFalse(criteriaTextBox.Enabled);
            // Both boxes stay disabled while no class is selected and no Property has been set.
            Assert.IsFalse(displayPropertyTextBox.Enabled);
        }

        /// <summary>
        /// Asserts only the type at each position, not the count; the count of nine is asserted by
        /// the caller.
        /// </summary>
        private void AssertAllControlsWereCreated(BusinessObjectLookupListControl businessObjectLookupListControl)
        {
            // Cast to Control, not IPanel, so that the Windows Forms Controls collection can be
            // indexed directly.
            Control panel = businessObjectLookupListControl.Controls[0];
            // The post-increment moves index from 0 to 8 over nine asserts. Adding or removing a
            // child means adding or removing an assert in the matching place.
            int index = 0;
            // Position 0 is the label of the first group.
            TestUtilsShared.AssertIsInstanceOf<ILabel>(panel.Controls[index++]);
            // Position 1 is the class combo that other tests select from.
            TestUtilsShared.AssertIsInstanceOf<IComboBox>(panel.Controls[index++]);
            // Positions 2, 5 and 8 are panels, one closing each label-and-input group.
            TestUtilsShared.AssertIsInstanceOf<IPanel>(panel.Controls[index++]);
            TestUtilsShared.AssertIsInstanceOf<ILabel>(panel.Controls[index++]);
            // The criteria input at position 4 is checked against the concrete Windows type.
            TestUtilsShared.AssertIsInstanceOf<ExtendedTextBoxWin>(panel.Controls[index++]);
            TestUtilsShared.AssertIsInstanceOf<IPanel>(panel.Controls[index++]);
            TestUtilsShared.AssertIsInstanceOf<ILabel>(panel.Controls[index++]);
            // Position 7 is the display-property text box, checked only against the ITextBox
            // interface.
            TestUtilsShared.AssertIsInstanceOf<ITextBox>(panel.Controls[index++]);
            TestUtilsShared.AssertIsInstanceOf<IPanel>(panel.Controls[index++]);
        }

        /// <summary>
        /// NUnit skips this test and reports it as ignored, showing the text given in the
        /// attribute.
        /// </summary>
        [Ignore("No Sort Property any longer")]
        [Test]
        public void Test_ClassPropUpdated_WhenClassSelected_ShouldLoadSelectedClassPropertiesForSortProperty()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMClass.CreateSavedDMClass();
            // Two properties are added to this class. Other classes and properties are created
            // around it, so the combo must be filtered to the selected class.
            DMClass selectedDMClass = TestUtilsDMClass.CreateSavedDMClass();
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(selectedDMClass);
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(selectedDMClass);
            // The property given to the control belongs to a different class from selectedDMClass,
            // so the sort combo depends on the class set on the lookup list, not on the property's
            // own class.
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            TestUtilsDMClass.CreateSavedDMClass();
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            // Setting Property is what creates or attaches the lookup list that LookupList returns
            // below.
            businessObjectLookupListControl.Property = dmProperty;
            //---------------Assert Precondition----------------
            DMLookupList lookupList = businessObjectLookupListControl.LookupList;
            Assert.IsNotNull(lookupList);
            // The control always exposes a business-object lookup list, so this cast is expected
            // to succeed.
            DMLookupListBusinessObject dmLookupListBusinessObject =
                TestUtilsShared.AssertIsInstanceOf<DMLookupListBusinessObject>(lookupList);
            //---------------Execute Test ----------------------
            dmLookupListBusinessObject.DMClass = selectedDMClass;
            //---------------Test Result -----------------------
            Assert.IsNotNull(dmLookupListBusinessObject.DMClass);
            Assert.AreSame(selectedDMClass, dmLookupListBusinessObject.DMClass);
            // Finds the sort input by field name through PanelInfo instead of by position.
            PanelInfo.FieldInfo fieldInfo = businessObjectLookupListControl.PanelInfo.FieldInfos["SortPropertyID"];
            IComboBox comboBox = (IComboBox) fieldInfo.InputControl;
            // Three items are expected after selecting a class that has two properties created for
            // it in this test.
            const int expectedNumberOfProperties = 3;
            Assert.AreEqual(expectedNumberOfProperties, comboBox.Items.Count);
        }


        /// <summary>
        /// Skipped by NUnit in the same way. It checks that the combo shrinks when the class is
        /// cleared.
        /// </summary>
        [Ignore("No Sort Property any longer")]
        [Test]
        public void Test_ClassPropUpdated_WhenNullClassSelected_ShouldClearSortPropertyCombo()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMClass.CreateSavedDMClass();
            DMClass selectedDMClass = TestUtilsDMClass.CreateSavedDMClass();
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(selectedDMClass);
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(selectedDMClass);
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            TestUtilsDMClass.CreateSavedDMClass();
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            businessObjectLookupListControl.Property = dmProperty;
            DMLookupList lookupList = businessObjectLookupListControl.LookupList;
            DMLookupListBusinessObject dmLookupListBusinessObject =
                TestUtilsShared.AssertIsInstanceOf<DMLookupListBusinessObject>(lookupList);
            // The class is selected during setup so that the precondition can confirm the combo
            // was filled first.
            dmLookupListBusinessObject.DMClass = selectedDMClass;
            PanelInfo.FieldInfo fieldInfo = businessObjectLookupListControl.PanelInfo.FieldInfos["SortPropertyID"];
            IComboBox comboBox = (IComboBox) fieldInfo.InputControl;
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmLookupListBusinessObject.DMClass);
            Assert.AreSame(selectedDMClass, dmLookupListBusinessObject.DMClass);
            const int expectedNumberOfProperties = 3;
            // The same three items as in the previous test must be present before the class is
            // cleared.
            Assert.AreEqual(expectedNumberOfProperties, comboBox.Items.Count);
            //---------------Execute Test ----------------------
            dmLookupListBusinessObject.DMClass = null;
            //---------------Test Result -----------------------
            Assert.IsNull(dmLookupListBusinessObject.DMClass);
            const int expectedNumberOfPropertiesWhenSelectedClassNull = 1;
            // After the class is set to null, the combo falls from three items to one, so one item
            // remains even when no class is selected.
            Assert.AreEqual(expectedNumberOfPropertiesWhenSelectedClassNull, comboBox.Items.Count);
        }

        /// <summary>
        /// Checks that the control's top level holds only the single layout panel.
        /// </summary>
        [Test]
        public void Test_Layout()
        {
            //---------------Set up test pack-------------------
            //---------------Assert Precondition----------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual(1, businessObjectLookupListControl.Controls.Count);
        }

        /// <summary>
        /// LookupTypeName is the fixed display name that identifies this kind of lookup list.
        /// </summary>
        [Test]
        public void Test_LookupTypeName_ShouldReturn_BusinessObject()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string typeName = businessObjectLookupListControl.LookupTypeName;
            //---------------Test Result -----------------------
            Assert.AreEqual(typeName, "Business Object");
        }

        /// <summary>
        /// Property starts as null and, once set, returns the same property it was given.
        /// </summary>
        [Test]
        public void Test_Property_GetAndSet()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            // The property has no lookup list assigned here, so this test only covers storing the
            // property.
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            //---------------Assert Precondition----------------
            Assert.IsNull(businessObjectLookupListControl.Property);
            //---------------Execute Test ----------------------
            businessObjectLookupListControl.Property = dmProperty;
            //---------------Test Result -----------------------
            Assert.IsNotNull(businessObjectLookupListControl.Property);
            Assert.AreEqual(dmProperty, businessObjectLookupListControl.Property);
        }

        /// <summary>
        /// If the property already has a business-object lookup list, the control edits that same
        /// instance.
        /// </summary>
        [Test]
        public void Test_Property_WhenSet_WithMatchingLookupListType_ShouldUseDmPropLookupList()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            // A saved lookup list is used, so reuse is shown for a persisted object.
            DMLookupListBusinessObject dmLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            dmProperty.LookupList = dmLookupListBusinessObject;
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            businessObjectLookupListControl.Property = dmProperty;
            //---------------Test Result -----------------------
            DMLookupList lookupList = businessObjectLookupListControl.LookupList;
            Assert.IsInstanceOf(typeof(DMLookupListBusinessObject), lookupList);
            // AreEqual is used here; the next test uses AreNotSame to show the opposite case.
            Assert.AreEqual(dmProperty.LookupList, lookupList);
        }

        /// <summary>
        /// If the property's lookup list is of another type, the control does not use it and
        /// creates a business-object lookup list of its own.
        /// </summary>
        [Test]
        public void Test_Property_WhenSet_WithOtherLookupListType_ShouldCreateNewLookupList()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            // A database lookup list is a different DMLookupList type, which triggers creation of
            // a fresh list.
            DMLookupListDatabase dmLookupListDatabase = TestUtilsDMDatabaseLookupList.CreateUnsavedValidDMDatabaseLookupList();
            dmProperty.LookupList = dmLookupListDatabase;
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            businessObjectLookupListControl.Property = dmProperty;
            //---------------Test Result -----------------------
            DMLookupList lookupList = businessObjectLookupListControl.LookupList;
            // The property's own lookup list is not the one the control exposes.
            Assert.AreNotSame(dmProperty.LookupList, lookupList);
            Assert.IsInstanceOf(typeof(DMLookupListBusinessObject), lookupList);
        }

        /// <summary>
        /// A new list is made for each Property assignment, so the list from one property is not
        /// reused for the next.
        /// </summary>
        [Test]
        public void Test_Property_WhenSetWithOtherLookupListType_ThenSetWithOtherLookupListType_ShouldCreateNewLookupList()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            DMProperty dmPropertyWithDatabaseLookupList = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            DMProperty dmPropertyWithOtherDatabaseLookupList = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            // Only the first property gets a database lookup list in this test; the second has
            // none assigned here.
            dmPropertyWithDatabaseLookupList.LookupList = TestUtilsDMDatabaseLookupList.CreateUnsavedValidDMDatabaseLookupList();
            businessObjectLookupListControl.Property = dmPropertyWithDatabaseLookupList;
            DMLookupList lookupList = businessObjectLookupListControl.LookupList;
            // These checks repeat the previous test's result as the starting state.
            Assert.AreNotSame(dmPropertyWithDatabaseLookupList.LookupList, lookupList);
            Assert.IsInstanceOf(typeof(DMLookupListBusinessObject), lookupList);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            businessObjectLookupListControl.Property = dmPropertyWithOtherDatabaseLookupList;
            //---------------Test Result -----------------------
            DMLookupList newLookupList = businessObjectLookupListControl.LookupList;
            Assert.AreNotSame(dmPropertyWithOtherDatabaseLookupList.LookupList, newLookupList);
            // The second assignment gives a different object from the first, so each property gets
            // its own new list.
            Assert.AreNotSame(lookupList, newLookupList);
            Assert.IsInstanceOf(typeof(DMLookupListBusinessObject), newLookupList);
        }

        /// <summary>
        /// After a property that needed a new list, setting a property that already holds a
        /// business-object list switches the control to that existing list.
        /// </summary>
        [Test]
        public void Test_Property_WhenSetWithOtherLookupListType_ThenSetWithMatchingLookupListType_ShouldUseSecondDMPropLookupList()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            DMProperty dmPropertyWithDatabaseLookupList = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            DMProperty dmPropertyWithOtherDatabaseLookupList = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            DMLookupListBusinessObject dmLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            // Only the second property has a lookup list assigned in this test, and it is the
            // matching business-object type.
            dmPropertyWithOtherDatabaseLookupList.LookupList = dmLookupListBusinessObject;
            // The first property has no lookup list assigned here, so the control creates its own.
            businessObjectLookupListControl.Property = dmPropertyWithDatabaseLookupList;
            DMLookupList lookupList = businessObjectLookupListControl.LookupList;
            Assert.AreNotSame(dmPropertyWithDatabaseLookupList.LookupList, lookupList);
            Assert.IsInstanceOf(typeof(DMLookupListBusinessObject), lookupList);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            businessObjectLookupListControl.Property = dmPropertyWithOtherDatabaseLookupList;
            //---------------Test Result -----------------------
            DMLookupList newLookupList = businessObjectLookupListControl.LookupList;
            // AreSame shows that the property's list is used directly.
            Assert.AreSame(dmPropertyWithOtherDatabaseLookupList.LookupList, newLookupList);
            // The list created for the first property is not carried over to the second one.
            Assert.AreNotSame(lookupList, newLookupList);
            Assert.IsInstanceOf(typeof(DMLookupListBusinessObject), newLookupList);
        }

        /// <summary>
        /// Clearing Property disables the whole panel and drops the lookup list, so a stale list
        /// cannot stay on screen.
        /// </summary>
        [Test]
        public void Test_Property_WhenSetToNull_ShouldDisableControlsAndHaveNullLookupList()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();

            //---------------Assert Precondition----------------
            businessObjectLookupListControl.Property = dmProperty;
            // The panel is taken before Property is cleared and checked again afterwards, so the
            // same panel object is seen going from enabled to disabled.
            IPanel panel = TestUtilsShared.AssertIsInstanceOf<IPanel>(businessObjectLookupListControl.Controls[0]);
            Assert.AreSame(dmProperty, businessObjectLookupListControl.Property);
            // A valid property enables the panel; this is the starting state for the null case.
            Assert.IsTrue(panel.Enabled);

            //---------------Execute Test ----------------------
            businessObjectLookupListControl.Property = null;
            //---------------Test Result -----------------------
            Assert.IsNull(businessObjectLookupListControl.Property);
            // LookupList follows Property, so it is null once the property is null.
            Assert.IsNull(businessObjectLookupListControl.LookupList);
            Assert.IsFalse(panel.Enabled);
        }

        /// <summary>
        /// If the property's business-object lookup list has no sort order, setting Property gives
        /// it one.
        /// </summary>
        [Test]
        public void Test_Property_WhenSet_ShouldCreateNewSortOrder_WhenNoExistingSortOrderForLookupList()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl =
                new BusinessObjectLookupListControl(CreateControlFactory());
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            // A new, unsaved lookup list starts with DMSortOrder null, which the precondition
            // confirms.
            dmProperty.LookupList = new DMLookupListBusinessObject();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmProperty.LookupList);
            Assert.IsNull(((DMLookupListBusinessObject) dmProperty.LookupList).DMSortOrder);
            //---------------Execute Test ----------------------
            businessObjectLookupListControl.Property = dmProperty;
            //---------------Test Result -----------------------
            Assert.AreSame(dmProperty, businessObjectLookupListControl.Property);
            // The sort order is created on the property's own lookup list, because that list
            // matches the type and is reused.
            Assert.IsNotNull(((DMLookupListBusinessObject)dmProperty.LookupList).DMSortOrder);
        }

        /// <summary>
        /// An existing sort order must be kept, not replaced by a new one.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSet_ShouldNotCreateNewSortOrder_WhenHasExistingSortOrder()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            DMSortOrder dmSortOrder = new DMSortOrder();
            DMLookupListBusinessObject dmLookupListBusinessObject = new DMLookupListBusinessObject();
            dmProperty.LookupList = dmLookupListBusinessObject;
            // The sort order is attached before the control is created, so it is already there
            // when Property is set.
            dmLookupListBusinessObject.DMSortOrder = dmSortOrder;
            BusinessObjectLookupListControl businessObjectLookupListControl = new BusinessObjectLookupListControl(CreateControlFactory());
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmLookupListBusinessObject.DMSortOrder);
            //---------------Execute Test ----------------------
            businessObjectLookupListControl.Property = dmProperty;
            //---------------Test Result -----------------------
            Assert.AreSame(dmProperty, businessObjectLookupListControl.Property);
            // AreSame shows that the same instance stays in place.
            Assert.AreSame(dmSortOrder, dmLookupListBusinessObject.DMSortOrder);
        }
        
        /// <summary>
        /// The class combo's lookup is rebuilt when Property is set, so a class added afterwards
        /// only shows up once Property is assigned again.
        /// </summary>
        [Test]
        public void Test_WhenAddNewClass_ShouldBeAddedToClassCombo()
        {
            //---------------Set up test pack-------------------
            BusinessObjectLookupListControl businessObjectLookupListControl = new BusinessObjectLookupListControl(CreateControlFactory());
            // The class and assembly come from the shared test utilities, so the new class below
            // is created in the same assembly as the property's class.
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMAssembly dmAssembly = dmProperty.Class.Assembly;
            businessObjectLookupListControl.Property = dmProperty;
            //---------------Assert Precondition----------------
            DMClass newDMClass = TestUtilsShared.CreateSavedDMClass(dmAssembly);
            // The mapper's LookupList maps the text shown in the combo to the class ID as a
            // string.
            Dictionary<string, string> lookupList = businessObjectLookupListControl.ClassComboBoxMapper.LookupList;
            // At the start, only the single class that already exists in this assembly is listed.
            Assert.AreEqual(1, lookupList.Count);
            Assert.IsFalse(lookupList.ContainsKey(newDMClass.ID.ToString()));
            //---------------Execute Test ----------------------
            businessObjectLookupListControl.Property = dmProperty;
            //---------------Test Result -----------------------
            lookupList = businessObjectLookupListControl.ClassComboBoxMapper.LookupList;
            // The count goes from one to two, which matches the one newly saved class.
            Assert.AreEqual(2, lookupList.Count);
            // Values hold the class ID as a string, so the new class's ID must appear among the
            // values.
            Assert.IsTrue(lookupList.ContainsValue(newDMClass.ID.ToString()));
            // Keys hold the class's ToString text, which is what the combo displays.
            Assert.IsTrue(lookupList.ContainsKey(newDMClass.ToString()));
        }
    }
}
