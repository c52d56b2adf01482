/*
 * Tests UIFormCreator, which turns a DMProperty into a UIField and a whole DMClass, or a named
 * subset of its properties, into a UIFormInfo made of tabs, column layouts and fields. Each test
 * builds a small model with the TestUtils helpers, calls CreateUIField or one of the two
 * CreateUIForm overloads, and then checks the chosen control types, the links between form parts,
 * their validation status or the exact errors raised. The relationship tests check that a property
 * used as the owner property of a single relationship gets a relationship combo box field in place
 * of its plain field. Fixture setup runs once and per-test setup runs before every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Habanero.Base.Exceptions;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    /// <summary>
    /// Every test makes its own UIFormCreator, so no creator state carries over from one test to
    /// the next; the only shared preparation is done through TestUtilsLogic.
    /// </summary>
    [TestFixture]
    public class TestUIFormCreator
    {
        /// <summary>
        /// Runs once before any test in the fixture; it is virtual so a derived fixture can
        /// override it and still call the base setup.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        /// <summary>
        /// Runs before each test, so every test starts from whatever state TestUtilsLogic.SetupTest
        /// resets.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        /// <summary>
        /// Intentionally empty; kept virtual so a derived fixture can add its own cleanup.
        /// </summary>
        [TearDown]
        public virtual void TearDownTest()
        {
        }

        #region CreateUIField Method

        /// <summary>
        /// The factory property here also has no Class (the next test asserts this for the same
        /// factory), yet the expected error is about the type, so CreateUIField must check the
        /// property type before it checks the class.
        /// </summary>
        [Test]
        public void Test_CreateField_WhenPropTypeNull_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // A random name is given so that the missing type is the only thing wrong with the
            // property.
            prop.PropertyName = TestUtilsShared.GetRandomString();
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            prop.PropertyType = null;
            // Confirms the null assignment actually held before the call, so the failure can only
            // come from the missing type.
            Assert.IsNull(prop.PropertyType);
            //---------------Execute Test ----------------------
            try
            {
                // If this call returns, Assert.Fail throws an NUnit AssertionException, which the
                // HabaneroApplicationException catch below does not handle, so the test fails.
                uiFormCreator.CreateUIField(prop);
                //---------------Test Result -----------------------
                Assert.Fail("expected ArgumentNullException");
            }
            catch (HabaneroApplicationException ex)
            {
                // Only fragments of the message are matched because the property's random name
                // sits between them in the full text.
                StringAssert.Contains("The property Type for", ex.Message);
                // The method name in the message shows the check happens while choosing the
                // control type, inside GetControlType.
                StringAssert.Contains("cannot be null in method 'UIFormCreator.GetControlType'", ex.Message);
            }
        }

        /// <summary>
        /// Property with a valid type but no owning class: CreateUIField must reject it with a
        /// HabaneroArgumentException.
        /// </summary>
        [Test]
        public void Test_CreateField_WhenPropClassNull_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            // Giving the property a string type gets it past the type check, so the class check is
            // the one that fails.
            TestUtilsDMProperty.SetDMPropStringType(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            Assert.IsNull(prop.Class);
            //---------------Execute Test ----------------------
            try
            {
                uiFormCreator.CreateUIField(prop);
                //---------------Test Result -----------------------
                Assert.Fail("expected HabaneroArgumentException");
            }
            catch (HabaneroArgumentException ex)
            {
                // The catch matches only HabaneroArgumentException, so any other exception type
                // escapes and fails the test.
                StringAssert.Contains("You cannot create a formField for a property that is not associated with a class", ex.Message);
            }
        }

        /// <summary>
        /// Property with a type and a class but the class has no Solution; the check order is type,
        /// then class, then solution.
        /// </summary>
        [Test]
        public void Test_CreateField_WhenClassSolutionNull_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            TestUtilsDMProperty.SetDMPropStringType(prop);
            // An unsaved default class has no Solution, as the precondition below asserts, which
            // is what triggers the error.
            prop.Class = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            Assert.IsNull(prop.Class.Solution);
            //---------------Execute Test ----------------------
            try
            {
                // Same pattern as above: returning normally reaches Assert.Fail and fails the
                // test.
                uiFormCreator.CreateUIField(prop);
                //---------------Test Result -----------------------
                Assert.Fail("expected HabaneroArgumentException");
            }
            catch (HabaneroArgumentException ex)
            {
                // The message names the Solution, showing this is a separate check from the class
                // check in the previous test.
                StringAssert.Contains("You cannot create a formField for a property that is not associated with a Solution", ex.Message);
            }
        }

        /// <summary>
        /// Happy path: a property with a type, a class and a solution yields a field bound back to
        /// that property.
        /// </summary>
        [Test]
        public void Test_CreateField_ShouldSetPropertiesRelationship()
        {
            //---------------Set up test pack-------------------
            SolutionCreator solutionCreator = new SolutionCreator();
            // The WithClass helper is given a new solution so the property passes all three
            // precondition checks.
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMPropertyWithClass(SolutionCreator.CreateSolution());
            TestUtilsDMProperty.SetDMPropStringType(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Execute Test ----------------------
            UIField field = uiFormCreator.CreateUIField(prop);
            //---------------Test Result -----------------------
            Assert.IsNotNull(field);
            Assert.IsNotNull(field.PropertyName);
            // AreSame requires the field to hold the very same DMProperty instance, not an equal
            // copy.
            Assert.AreSame(prop, field.Property);
        }

        /// <summary>
        /// Checks every default a new field gets for a plain string property.
        /// </summary>
        [Test]
        public void Test_CreateField_WhenString_ShouldHaveTextBoxPropertyAndControlType()
        {
            //Test logic is not dependent on PropertyType - using string
            //---------------Set up test pack-------------------
            SolutionCreator solutionCreator = new SolutionCreator();
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMPropertyWithClass(SolutionCreator.CreateSolution());
            // A non-default ordinal of 3 is set so the test can see that it is copied onto the
            // field.
            prop.OrdinalPosition = 3;
            TestUtilsDMProperty.SetDMPropStringType(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            UICreatorTestUtils.AssertPropertyTypeIsString(prop);
            Assert.IsNotNull(prop.OrdinalPosition);
            // Greater than 0 ensures the ordinal copied below is a real value rather than an unset
            // default.
            Assert.Greater(prop.OrdinalPosition, 0);
            //---------------Execute Test ----------------------
            UIField formField = uiFormCreator.CreateUIField(prop);
            //---------------Test Result -----------------------
            Assert.IsNotNull(formField);
            Assert.IsNotNull(formField.PropertyName);
            // The field takes the property's name so the form can bind to it by name.
            Assert.AreEqual(prop.PropertyName, formField.PropertyName);
            // A string property maps to a text box.
            UICreatorTestUtils.AssertFieldControlTypeIsTextBox(formField.UIControlType);
            // LabelText stays empty; the message shows it is left to default from the property's
            // display value.
            TestUtilsShared.AssertStringEmpty(formField.LabelText, "formField.LabelText",
                "The LabelText should not be set since it is defaulted to the Property DisplayValue");
            // Editable is nullable, so null ?? false would fail here: the field must be explicitly
            // editable.
            Assert.IsTrue(formField.Editable ?? false);
            // For ShowAsCompulsory and Generated either null or false passes, since both coalesce
            // to false.
            Assert.IsFalse(formField.ShowAsCompulsory ?? false);
            Assert.IsFalse(formField.Generated ?? false);
            // ToolTipText also stays empty and, per the message, falls back to the property
            // description.
            TestUtilsShared.AssertStringEmpty(formField.ToolTipText, "formField.ToolTipText",
                "The tool tip text should not be set it will default to the Property Description");
            // With OrdinalPosition 3 on the property, the field must also report 3.
            Assert.AreEqual(prop.OrdinalPosition, formField.OrdinalPosition);
        }

        /// <summary>
        /// An integer property also maps to a text box, the same control as a string.
        /// </summary>
        [Test]
        public void Test_CreateField_WhenInt_ShouldHaveTextBoxType()
        {
            //Test logic is not dependent on PropertyType - using integer
            //---------------Set up test pack-------------------
            SolutionCreator solutionCreator = new SolutionCreator();
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMPropertyWithClass(SolutionCreator.CreateSolution());
            // Sets an integer type; the precondition below confirms it before the field is built.
            TestUtilsDMProperty.SetDMPropIntType(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            UICreatorTestUtils.AssertPropertyTypeIsInt(prop);
            //---------------Execute Test ----------------------
            UIField formField = uiFormCreator.CreateUIField(prop);
            //---------------Test Result -----------------------
            Assert.IsNotNull(formField);
            Assert.IsNotNull(formField.PropertyName);
            Assert.AreEqual(prop.PropertyName, formField.PropertyName);
            // Checks that the integer type did not select a different control.
            UICreatorTestUtils.AssertFieldControlTypeIsTextBox(formField.UIControlType);
        }

        /// <summary>
        /// Two fields built from one property are distinct objects but must share one control type
        /// instance.
        /// </summary>
        [Test]
        public void Test_CreateTwoFormFieldDefs_String_ShouldBothHaveSameControlType()
        {
            //Test logic is not dependent on PropertyType - using string
            //---------------Set up test pack-------------------
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMPropertyWithClass();
            TestUtilsDMProperty.SetDMPropStringType(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            UICreatorTestUtils.AssertPropertyTypeIsString(prop);
            //---------------Execute Test ----------------------
            UIField formField = uiFormCreator.CreateUIField(prop);
            // The second call on the same creator and the same property must return a new field,
            // not a cached one.
            UIField formField2 = uiFormCreator.CreateUIField(prop);
            //---------------Test Result -----------------------
            Assert.AreNotSame(formField, formField2);
            // AreSame, not AreEqual: the control type object is reused between fields rather than
            // built fresh for each call.
            Assert.AreSame(formField.UIControlType, formField2.UIControlType);
        }

        /// <summary>
        /// Same sharing rule as above for booleans, and the shared control type must be a check
        /// box.
        /// </summary>
        [Test]
        public void Test_CreateTwoFormFieldDefs_Boolean_ShouldBothHaveSameControlType()
        {
            //Test logic is not dependent on PropertyType - using boolean
            //---------------Set up test pack-------------------
            SolutionCreator solutionCreator = new SolutionCreator();
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMPropertyWithClass(SolutionCreator.CreateSolution());
            // Sets a boolean type; the precondition below confirms it before the fields are built.
            TestUtilsDMProperty.SetDMPropBooleanType(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            UICreatorTestUtils.AssertPropertyTypeIsBool(prop);
            //---------------Execute Test ----------------------
            UIField formField = uiFormCreator.CreateUIField(prop);
            // Second call on the same creator and property, to compare control type references.
            UIField formField2 = uiFormCreator.CreateUIField(prop);
            //---------------Test Result -----------------------
            Assert.AreNotSame(formField, formField2);
            // Both boolean fields must point to the identical control type object.
            Assert.AreSame(formField.UIControlType, formField2.UIControlType);
            // Checking one field is enough because the previous assertion proved both share the
            // same control type.
            UICreatorTestUtils.AssertControlTypeIsCheckBox(formField.UIControlType);
        }

        /// <summary>
        /// A boolean property on its own maps to a check box field that keeps the property's name.
        /// </summary>
        [Test]
        public void Test_CreateField_Bool_ShouldBeCheckBoxControlType()
        {
            //Test logic is not dependent on PropertyType - using boolean
            //---------------Set up test pack-------------------
            SolutionCreator solutionCreator = new SolutionCreator();
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMPropertyWithClass(SolutionCreator.CreateSolution());
            // Sets a boolean type so the check box rule applies.
            TestUtilsDMProperty.SetDMPropBooleanType(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            UICreatorTestUtils.AssertPropertyTypeIsBool(prop);
            //---------------Execute Test ----------------------
            UIField formField = uiFormCreator.CreateUIField(prop);
            //---------------Test Result -----------------------
            Assert.AreEqual(prop.PropertyName, formField.PropertyName);
            // Boolean type selects a check box control.
            UICreatorTestUtils.AssertControlTypeIsCheckBox(formField.UIControlType);
        }

        /// <summary>
        /// A property with a lookup list maps to a combo box, whatever its underlying type.
        /// </summary>
        [Test]
        public void Test_CreateField_Lookup_ShouldBeComboBoxControlType()
        {
            //Test logic is not dependent on PropertyType - using lookuplist for value
            //---------------Set up test pack-------------------
            SolutionCreator solutionCreator = new SolutionCreator();
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMPropertyWithClass(SolutionCreator.CreateSolution());
            // Attaching a lookup list is what steers the choice toward a combo box.
            TestUtilsDMProperty.SetDMPropWithLookupList(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            UICreatorTestUtils.AssertPropertyTypeIsLookup(prop);
            //---------------Execute Test ----------------------
            UIField formField = uiFormCreator.CreateUIField(prop);
            //---------------Test Result -----------------------
            UICreatorTestUtils.AssertControlTypeIsComboBox(formField, formField.UIControlType);
        }


        /// <summary>
        /// The control type sharing rule also holds for lookup properties.
        /// </summary>
        [Test]
        public void Test_CreateTwoFormFieldDefs_Lookup_ShouldBothHaveSameControlType()
        {
            //Test logic is not dependent on PropertyType - using lookuplist for value
            //---------------Set up test pack-------------------
            SolutionCreator solutionCreator = new SolutionCreator();
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMPropertyWithClass(SolutionCreator.CreateSolution());
            // Gives the property a lookup list so both fields get the combo box control type.
            TestUtilsDMProperty.SetDMPropWithLookupList(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            UICreatorTestUtils.AssertPropertyTypeIsLookup(prop);
            //---------------Execute Test ----------------------
            UIField formField = uiFormCreator.CreateUIField(prop);
            // Second call on the same creator and property, to compare control type references.
            UIField formField2 = uiFormCreator.CreateUIField(prop);
            //---------------Test Result -----------------------
            Assert.AreNotSame(formField, formField2);
            // Both lookup fields must share one control type instance.
            Assert.AreSame(formField.UIControlType, formField2.UIControlType);
        }

        /// <summary>
        /// A DateTime property maps to a date-time picker control.
        /// </summary>
        [Test]
        public void Test_CreateField_DateTime_ShouldBeDateTimeControlType()
        {
            //Test logic is not dependent on PropertyType - using DateTime for value
            //---------------Set up test pack-------------------
            SolutionCreator solutionCreator = new SolutionCreator();
            DMProperty prop = TestUtilsDMProperty.CreateUnsavedDefaultDMPropertyWithClass(SolutionCreator.CreateSolution());
            // Sets a DateTime type; the precondition below confirms it before the field is built.
            TestUtilsDMProperty.SetDMPropWithDateTime(prop);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            UICreatorTestUtils.AssertPropertyTypeIsDateTime(prop);
            //---------------Execute Test ----------------------
            UIField formField = uiFormCreator.CreateUIField(prop);
            //---------------Test Result -----------------------
            UICreatorTestUtils.AssertControlTypeIsDateTimePicker(formField.UIControlType);
        }

        #endregion

        #region CreateUIForm Method

        /// <summary>
        /// Builds a whole form from a class with one lookup property and checks its shape, links
        /// and validity.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_OneProperty_ShouldHaveAppropriateControlInfo()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = UICreatorTestUtils.CreateClassWithOneLookupProperty();
            // A fresh creator with no state; CreateUIForm reads everything it needs from the class
            // passed in.
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmClass);
            // One property in, so exactly one field is expected out.
            Assert.AreEqual(1, dmClass.Properties.Count);
            //---------------Execute Test ----------------------
            UIFormInfo uiForm = uiFormCreator.CreateUIForm(dmClass);
            ////---------------Test Result -----------------------
            Assert.IsNotNull(uiForm);
            // The form holds a single tab with a single column layout and that one field: 1
            // property gives 1 tab, 1 column and 1 field.
            Assert.AreEqual(1, uiForm.UITabs.Count);
            UITab uiTab = uiForm.UITabs[0];
            Assert.AreEqual(1, uiTab.UIColumnLayouts.Count);
            UIColumnLayout uiColumnLayout = uiTab.UIColumnLayouts[0];
            // The one field sits in the only column layout of the only tab.
            Assert.AreEqual(1, uiColumnLayout.UIFields.Count);
            UIField formField = uiColumnLayout.UIFields[0];
            // The lookup property keeps its combo box control inside a generated form, just as
            // with CreateUIField.
            UICreatorTestUtils.AssertControlTypeIsComboBox(formField, formField.UIControlType);
            // The created form is not flagged Generated; null or false both pass.
            Assert.IsFalse(uiForm.Generated ?? false);
            // Each child must point back to its parent, so the field, column, tab and form links
            // are checked in both directions.
            Assert.AreSame(uiColumnLayout, formField.UIColumnLayout);
            Assert.AreSame(uiTab, uiColumnLayout.UITab);
            // Walking up from the column through its tab must reach the same form object.
            Assert.AreSame(uiForm, uiColumnLayout.UITab.UIFormInfo);
            Assert.AreSame(uiForm, uiTab.UIFormInfo);
            // The status message is passed as the failure text, so a failing test shows why each
            // part is invalid.
            Assert.IsTrue(formField.Status.IsValid(), formField.Status.IsValidMessage);
            Assert.IsTrue(uiColumnLayout.Status.IsValid(), uiColumnLayout.Status.IsValidMessage);
            Assert.IsTrue(uiTab.Status.IsValid(), uiTab.Status.IsValidMessage);
        }

        /// <summary>
        /// Two properties must produce two fields, in the class's property order, each with its own
        /// control type.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_TwoProperty_ShouldHaveAppropriateControlInfo()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = UICreatorTestUtils.CreateClassWithOneLookupProperty();
            // CreateBusinessObject adds the new property to the class's collection, which is why
            // the count below is 2.
            DMProperty booleanProp = dmClass.Properties.CreateBusinessObject();
            // Giving the new property a boolean type means it should get a check box.
            TestUtilsDMProperty.SetDMPropBooleanType(booleanProp);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmClass);
            Assert.AreEqual(2, dmClass.Properties.Count);
            //---------------Execute Test ----------------------
            UIFormInfo uiForm = uiFormCreator.CreateUIForm(dmClass);
            ////---------------Test Result -----------------------
            Assert.IsNotNull(uiForm);
            // UIFields on the form gives the fields directly without walking tabs and column
            // layouts.
            var fields = uiForm.UIFields;
            Assert.AreEqual(2, fields.Count);
            // Index 0 is the lookup property created first and index 1 the boolean added after it,
            // so field order follows property order.
            UIField formField = fields[0];
            UICreatorTestUtils.AssertControlTypeIsComboBox(formField, formField.UIControlType);
            UIField formField2 = fields[1];
            // The second field must be a check box because the second property is a boolean.
            UICreatorTestUtils.AssertControlTypeIsCheckBox(formField2.UIControlType);
        }

        /// <summary>
        /// Making a property the object identity does not drop it from the form: 3 properties still
        /// give 3 fields.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_TwoProperty_OneObjectID_ShouldHaveObjectIDControl()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = UICreatorTestUtils.CreateClassWithOneLookupProperty();
            DMProperty booleanProp = dmClass.Properties.CreateBusinessObject();
            TestUtilsDMProperty.SetDMPropBooleanType(booleanProp);
            DMProperty stringProp = dmClass.Properties.CreateBusinessObject();
            TestUtilsDMProperty.SetDMPropStringType(stringProp);
            // The string property becomes the class's object identity before the form is built.
            dmClass.CreateObjectIdentity(stringProp);
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmClass);
            Assert.AreEqual(3, dmClass.Properties.Count);
            //---------------Execute Test ----------------------
            UIFormInfo uiForm = uiFormCreator.CreateUIForm(dmClass);
            ////---------------Test Result -----------------------
            Assert.IsNotNull(uiForm);
            // The check here is only the field count; no control type is asserted for the identity
            // property.
            Assert.AreEqual(3, uiForm.UIFields.Count);
        }

        /// <summary>
        /// A property marked KeepValuePrivate still gets a field: 3 properties give 3 fields.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_TwoProperty_OneKeepValuePrivate_ShouldHaveKeepvaluePrivateControl()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = UICreatorTestUtils.CreateClassWithOneLookupProperty();
            // This helper attaches the new property to dmClass, which the count of 3 below
            // confirms.
            DMProperty booleanProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            TestUtilsDMProperty.SetDMPropBooleanType(booleanProp);
            DMProperty stringProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            // Only the KeepValuePrivate flag is set on this property; no property type is set on
            // it here.
            stringProp.KeepValuePrivate = true;
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmClass);
            Assert.AreEqual(3, dmClass.Properties.Count);
            // KeepValuePrivate is nullable, so it must be explicitly true for this precondition to
            // pass.
            Assert.IsTrue(stringProp.KeepValuePrivate ?? false);
            //---------------Execute Test ----------------------
            UIFormInfo uiForm = uiFormCreator.CreateUIForm(dmClass);
            ////---------------Test Result -----------------------
            Assert.IsNotNull(uiForm);
            // The check here is only the field count; the private property still counts as one
            // field.
            Assert.AreEqual(3, uiForm.UIFields.Count);
        }

        /// <summary>
        /// A null class must be rejected with an ArgumentNullException naming the dmClass
        /// parameter.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_WhenDMClassNull_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            UIFormCreator uiFormCreator = new UIFormCreator();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                // If no exception is thrown, Assert.Fail runs, and its AssertionException is not
                // caught by the ArgumentNullException catch below.
                uiFormCreator.CreateUIForm(null);
                //---------------Test Result -----------------------
                Assert.Fail("expected ArgumentNullException");
            }
            catch (ArgumentNullException ex)
            {
                // "Value cannot be null" is the standard ArgumentNullException message text, and
                // ParamName pins which argument was rejected.
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("dmClass", ex.ParamName);
            }
        }

        #endregion

        #region CreateUIForm method for subset of properties

        /// <summary>
        /// The subset overload given every property name must build the same shape of form as the
        /// whole-class overload.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_WithSelectedProps_OneProperty_ShouldHaveAppropriateControlInfo()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = UICreatorTestUtils.CreateClassWithOneLookupProperty();
            UIFormCreator uiFormCreator = new UIFormCreator();
            // Takes every property name of the class, so here the subset is the full set of one
            // name.
            IList<string> selectedFormProps = dmClass.Properties.Select(prop => prop.PropertyName).ToList();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmClass);
            // One name is selected, so exactly one field is expected.
            Assert.AreEqual(1, selectedFormProps.Count);
            //---------------Execute Test ----------------------
            UIFormInfo uiForm = uiFormCreator.CreateUIForm(dmClass, selectedFormProps);
            ////---------------Test Result -----------------------
            Assert.IsNotNull(uiForm);
            // Same single tab, single column and single field structure as the whole-class form.
            Assert.AreEqual(1, uiForm.UITabs.Count);
            UITab uiTab = uiForm.UITabs[0];
            Assert.AreEqual(1, uiTab.UIColumnLayouts.Count);
            UIColumnLayout uiColumnLayout = uiTab.UIColumnLayouts[0];
            Assert.AreEqual(1, uiColumnLayout.UIFields.Count);
            UIField formField = uiColumnLayout.UIFields[0];
            // The lookup property keeps its combo box control when chosen by name.
            UICreatorTestUtils.AssertControlTypeIsComboBox(formField, formField.UIControlType);
            Assert.IsFalse(uiForm.Generated ?? false);
            // The same two-way parent links must hold when the form is built from a subset of
            // names.
            Assert.AreSame(uiColumnLayout, formField.UIColumnLayout);
            Assert.AreSame(uiTab, uiColumnLayout.UITab);
            Assert.AreSame(uiForm, uiColumnLayout.UITab.UIFormInfo);
            Assert.AreSame(uiForm, uiTab.UIFormInfo);
            // The status message is passed as the failure text, so a failing test shows why each
            // part is invalid.
            Assert.IsTrue(formField.Status.IsValid(), formField.Status.IsValidMessage);
            Assert.IsTrue(uiColumnLayout.Status.IsValid(), uiColumnLayout.Status.IsValidMessage);
            Assert.IsTrue(uiTab.Status.IsValid(), uiTab.Status.IsValidMessage);
        }

        /// <summary>
        /// Two selected names give two fields, in the order of the name list, which here follows
        /// property order.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_WithSelectedProps_TwoProperty_ShouldHaveAppropriateControlInfo()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = UICreatorTestUtils.CreateClassWithOneLookupProperty();
            DMProperty booleanProp = dmClass.Properties.CreateBusinessObject();
            TestUtilsDMProperty.SetDMPropBooleanType(booleanProp);
            UIFormCreator uiFormCreator = new UIFormCreator();
            // The name list is built after the boolean property is added, so it holds both names.
            IList<string> selectedFormProps = dmClass.Properties.Select(prop => prop.PropertyName).ToList();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmClass);
            Assert.AreEqual(2, dmClass.Properties.Count);
            //---------------Execute Test ----------------------
            UIFormInfo uiForm = uiFormCreator.CreateUIForm(dmClass, selectedFormProps);
            ////---------------Test Result -----------------------
            Assert.IsNotNull(uiForm);
            var fields = uiForm.UIFields;
            Assert.AreEqual(2, fields.Count);
            // Index 0 is the lookup property and index 1 the boolean, matching the name list
            // order.
            UIField formField = fields[0];
            UICreatorTestUtils.AssertControlTypeIsComboBox(formField, formField.UIControlType);
            UIField formField2 = fields[1];
            UICreatorTestUtils.AssertControlTypeIsCheckBox(formField2.UIControlType);
        }

        /// <summary>
        /// An object identity property named in the selection still gets a field: 3 names give 3
        /// fields.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_WithSelectedProps_TwoProperty_OneObjectID_ShouldHaveObjectIDControl()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = UICreatorTestUtils.CreateClassWithOneLookupProperty();
            DMProperty booleanProp = dmClass.Properties.CreateBusinessObject();
            TestUtilsDMProperty.SetDMPropBooleanType(booleanProp);
            DMProperty stringProp = dmClass.Properties.CreateBusinessObject();
            TestUtilsDMProperty.SetDMPropStringType(stringProp);
            dmClass.CreateObjectIdentity(stringProp);
            UIFormCreator uiFormCreator = new UIFormCreator();
            // The name list is built after all three properties and the identity are in place.
            IList<string> selectedFormProps = dmClass.Properties.Select(prop => prop.PropertyName).ToList();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmClass);
            Assert.AreEqual(3, dmClass.Properties.Count);
            //---------------Execute Test ----------------------
            UIFormInfo uiForm = uiFormCreator.CreateUIForm(dmClass, selectedFormProps);
            ////---------------Test Result -----------------------
            Assert.IsNotNull(uiForm);
            // The check here is only the field count, as in the whole-class version of this test.
            Assert.AreEqual(3, uiForm.UIFields.Count);
        }

        /// <summary>
        /// A KeepValuePrivate property named in the selection still gets a field: 3 names give 3
        /// fields.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_WithSelectedProps_TwoProperty_OneKeepValuePrivate_ShouldHaveKeepvaluePrivateControl()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = UICreatorTestUtils.CreateClassWithOneLookupProperty();
            DMProperty booleanProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            TestUtilsDMProperty.SetDMPropBooleanType(booleanProp);
            DMProperty stringProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            stringProp.KeepValuePrivate = true;
            UIFormCreator uiFormCreator = new UIFormCreator();
            // All three property names are selected, including the private one.
            IList<string> selectedFormProps = dmClass.Properties.Select(prop => prop.PropertyName).ToList();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmClass);
            Assert.AreEqual(3, dmClass.Properties.Count);
            // Confirms the private flag is explicitly true before the form is built.
            Assert.IsTrue(stringProp.KeepValuePrivate ?? false);
            //---------------Execute Test ----------------------
            UIFormInfo uiForm = uiFormCreator.CreateUIForm(dmClass, selectedFormProps);
            ////---------------Test Result -----------------------
            Assert.IsNotNull(uiForm);
            Assert.AreEqual(3, uiForm.UIFields.Count);
        }

        /// <summary>
        /// A null class is rejected even when a valid, empty name list is supplied.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_WithSelectedProps_WhenDMClassNull_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            UIFormCreator uiFormCreator = new UIFormCreator();
            // An empty list is passed so the only null argument is the class.
            IList<string> temp = new List<string>();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                // Returning normally reaches Assert.Fail, which is not caught by the catch below.
                uiFormCreator.CreateUIForm(null, temp);
                //---------------Test Result -----------------------
                Assert.Fail("expected ArgumentNullException");
            }
            catch (ArgumentNullException ex)
            {
                StringAssert.Contains("Value cannot be null", ex.Message);
                // ParamName must name dmClass, showing which argument the null check is for.
                StringAssert.Contains("dmClass", ex.ParamName);
            }
        }

        /// <summary>
        /// A null name list is rejected with ParamName selectedFormProps when the class itself is
        /// not null.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_WhenSelectedPropsNull_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            UIFormCreator uiFormCreator = new UIFormCreator();
            IList<string> temp = new List<string>();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                // A plain new DMClass is passed as the class, so the list is the only null
                // argument.
                uiFormCreator.CreateUIForm(new DMClass(), null);
                //---------------Test Result -----------------------
                Assert.Fail("expected ArgumentNullException");
            }
            catch (ArgumentNullException ex)
            {
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("selectedFormProps", ex.ParamName);
            }
        }

        /// <summary>
        /// A selected name that matches no property of the class is expected to surface as an
        /// ArgumentNullException, not as a not-found error.
        /// </summary>
        [Test]
        public void Test_CreateUIForm_WhenSeletedPropIsNotAProp_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            // The class gets one real property, so the selection below is wrong only because of
            // its name.
            DMProperty booleanProp = dmClass.Properties.CreateBusinessObject();
            TestUtilsDMProperty.SetDMPropStringType(booleanProp);
            UIFormCreator uiFormCreator = new UIFormCreator();
            // The one selected name is not the name of any property the class has.
            IList<string> selectedFormProps = new List<string> { "InvalidPropName" };
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dmClass);
            Assert.AreEqual(1, selectedFormProps.Count);
            //---------------Execute Test ----------------------
            try
            {
                uiFormCreator.CreateUIForm(dmClass, selectedFormProps);
                //---------------Test Result -----------------------
                Assert.Fail("Expected to throw an ArgumentNullException");
            }
            catch (ArgumentNullException ex)
            {
                // Only the standard null message is checked here, not a parameter name.
                StringAssert.Contains("Value cannot be null", ex.Message);
            }
        }

        #endregion

        #region Tests Related To Relationships

        /// <summary>
        /// For a property used as the owner property of a single relationship, the form shows a
        /// relationship combo box in place of the plain property field.
        /// </summary>
        [Test]
        public void Test_PropertyInSingleRelationship_AddedToFormFieldsAsRelationship()
        {
            //-------------Setup Test Pack ------------------
            UIFormCreator creator = new UIFormCreator();
            DMRelationship relationship;
            // The helper adds a property that serves as the owner side of a relationship with the
            // given cardinality.
            DMClass dmClass = CreateDMClassWithRelationship(out relationship, Cardinality.SingleCardinal);
            //-------------Execute test ---------------------
            UIFormInfo uiFormInfoReveresed = creator.CreateUIForm(dmClass);
            //-------------Test Result ----------------------
            Assert.AreEqual(dmClass.Properties.Count - 1 + dmClass.OwnerRelationships.Count, uiFormInfoReveresed.UIFields.Count);
            // The test expects the relationship field at index 1.
            UIField field = uiFormInfoReveresed.UIFields[1];
            // AreSame on strings needs the identical string object, so the field's name must be
            // the relationship name itself, not an equal copy.
            Assert.AreSame(field.PropertyName, relationship.RelationshipName);
            // The mapper type's assembly must match the name BOBroker reports for the mapper
            // assembly.
            Assert.AreEqual(BOBroker.GetMapperAssemblyName(), field.UIControlMapperType.AssemblyName);
            // The relationship field uses a mapper that loads the related objects into the combo
            // box.
            Assert.AreEqual("AutoLoadingRelationshipComboBoxMapper", field.UIControlMapperType.TypeName);
            // The control is a ComboBox from the System.Windows.Forms assembly, given as assembly
            // and type names.
            Assert.AreEqual("System.Windows.Forms", field.UIControlType.AssemblyName);
            Assert.AreEqual("ComboBox", field.UIControlType.TypeName);
        }

        /// <summary>
        /// Builds an owner class and a related class in the same assembly, adds a guid-typed
        /// property to the owner and links it through a relationship of the given cardinality to
        /// the related class's first property; the relationship is returned through the out
        /// parameter.
        /// </summary>
        private DMClass CreateDMClassWithRelationship(out DMRelationship relationship, Cardinality cardinality)
        {
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            // Passing the first class's Assembly puts the related class in the same assembly as
            // the owner.
            DMClass dmClassRelated = TestUtilsLogic.CreateClassWithOneGuidProperty(dmClass.Assembly);
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            // A random name keeps the new property distinct from the helper class's existing
            // property.
            prop.PropertyName = TestUtilsShared.GetRandomString();
            // The guid type lines up with the related class's guid property that it is linked to.
            prop.PropertyType = TestUtilsLogic.GetGuidPropertyType();
            prop.DefaultPropRule = null;
            // CreateBusinessObject adds the relationship to the class's OwnerRelationships, which
            // the single-relationship test's count relies on.
            relationship = dmClass.OwnerRelationships.CreateBusinessObject();
            relationship.Cardinality = cardinality;
            relationship.RelationshipName = TestUtilsShared.GetRandomString();
            // The relationship property pairs the new owner property with the related class's
            // property; this pairing is what ties the property to the relationship.
            DMRelationshipProperty dmRelationshipProperty = relationship.RelationshipProperties.CreateBusinessObject();
            dmRelationshipProperty.OwnerProperty = prop;
            // Links to the related class's first property.
            dmRelationshipProperty.RelatedProperty = dmClassRelated.Properties[0];
            return dmClass;
        }

        /// <summary>
        /// With a multiple relationship there is no substitution: the field count equals the
        /// property count, so the linked property keeps its own field and no relationship field is
        /// added.
        /// </summary>
        [Test]
        public void Test_PropertyInMultipleRelationship_AddedToForm()
        {
            //-------------Setup Test Pack ------------------
            UIFormCreator creator = new UIFormCreator();
            // Only the cardinality differs from the single-relationship test, so any difference in
            // field count comes from it.
            const Cardinality cardinality = Cardinality.MultipleCardinal;
            DMRelationship relationship;
            // The same helper builds the class, this time with a multiple relationship.
            DMClass dmClass = CreateDMClassWithRelationship(out relationship, cardinality);
            //-------------Execute test ---------------------
            UIFormInfo uiFormInfoReveresed = creator.CreateUIForm(dmClass);
            //-------------Test Result ----------------------
            Assert.AreEqual(dmClass.Properties.Count, uiFormInfoReveresed.UIFields.Count);
        }

        #endregion

    }
}
