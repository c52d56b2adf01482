/*
 * Checks the UIField business object from several sides. It covers its ToString text and how its
 * IUIFormField and IModelElement members map onto its own properties and onto its UIControlType,
 * UIControlMapperType, UIColumnLayout and UIParameters relationships. It also covers lookup of its
 * DMProperty and its persistence through Broker. Many tests call CheckIfTestShouldBeIgnored first,
 * which reads the calling test's name from the stack and looks it up in _ignoreList. Persistence
 * tests save, then clear BusinessObjectManager's loaded objects and force a garbage collection
 * before reloading by ID, and several also replace BORegistry.DataAccessor with an in-memory
 * accessor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using FireStarter.Base;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Util;
using NUnit.Framework;
using Firestarter.Test.Base;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// This is a test class for TestUIField and is intended
    /// to contain all TestUIField Unit Tests
    /// </summary>
    [TestFixture]
    public class TestUIField : TestBase
    {
        /// <summary>
        /// Maps a test method name to the reason for skipping it. CheckIfTestShouldBeIgnored looks
        /// names up here, so a test listed with a reason is reported as ignored instead of run, and
        /// a test not listed runs normally.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        /// <summary>
        /// NUnit runs this once before the first test of the fixture, so whatever SetupFixture
        /// prepares is shared by the tests below rather than rebuilt for each one.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupTestFixture()
        {
            SetupFixture();
        }

        /// <summary>
        /// Tests that the ToString method returns a string with both UIColumnLayout and PropertyName separated by a dash.
        /// </summary>
        [Test]
        public void Test_ToString()
        {
            //---------------Set up test pack-------------------            
            UIField obj = TestUtilsUIField.CreateUnsavedValidUIField();

            // These checks make sure the valid field comes with a column layout, a tab on that
            // layout and a property name, so the expected string is built from real values and the
            // two-part format is actually exercised.
            Assert.IsNotNull(obj.UIColumnLayout);
            Assert.IsNotNull(obj.UIColumnLayout.UITab);
            Assert.IsNotNull(obj.PropertyName);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string s = obj.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(obj.UIColumnLayout + " - " + obj.PropertyName, s);
        }

        /// <summary>
        /// Clearing the column layout drops both the prefix and the separator: a field whose
        /// property name is, say, Surname and which has no layout is expected to print just
        /// Surname, not " - Surname".
        /// </summary>
        [Test]
        public void Test_ToString_UIColumnLayoutNull()
        {
            //---------------Set up test pack-------------------            
            UIField obj = TestUtilsUIField.CreateUnsavedValidUIField();

            // The layout is cleared through the relationship property on an unsaved object; the
            // follow-up assertions confirm the null took effect while the property name from the
            // valid template remains.
            obj.UIColumnLayout = null;
            Assert.IsNull(obj.UIColumnLayout);
            Assert.IsNotNull(obj.PropertyName);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string s = obj.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(obj.PropertyName, s);
        }

        /// <summary>
        /// With a layout but no property name, the name part falls back to the literal text
        /// Un-named Property, so a layout that prints as L gives "L - Un-named Property".
        /// </summary>
        [Test]
        public void Test_ToString_UIColumnLayoutNotNull_PropertyNull()
        {
            //---------------Set up test pack-------------------            
            UIField obj = TestUtilsUIField.CreateUnsavedValidUIField();

            obj.PropertyName = null;
            Assert.IsNotNull(obj.UIColumnLayout);
            Assert.IsNull(obj.PropertyName);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string s = obj.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(obj.UIColumnLayout + " - " + "Un-named Property", s);
        }

        /// <summary>
        /// When both parts are missing, the fallback text stands alone with no separator,
        /// completing the four combinations of null and non-null layout and property name covered
        /// by these ToString tests.
        /// </summary>
        [Test]
        public void Test_ToString_WhenUIColumnLayoutIsNull_WhenPropertyIsNull_ShouldReturnUnnamedProperty()
        {
            //---------------Set up test pack-------------------
            UIField obj = TestUtilsUIField.CreateUnsavedValidUIField();

            obj.UIColumnLayout = null;
            obj.PropertyName = null;
            Assert.IsNull(obj.UIColumnLayout);
            Assert.IsNull(obj.PropertyName);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string s = obj.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual("Un-named Property", s);
        }

        /// <summary>
        /// A field built with the parameterless constructor lacks compulsory values, so saving must
        /// fail validation; the message is expected to name the UI Control Type field qualified by
        /// the class name UIField.
        /// </summary>
        [Test]
        public void Test_InsertNewUIField_Invalid()
        {
            //---------------Set up test pack-------------------            
            UIField obj = new UIField();
            Assert.IsTrue(obj.Status.IsNew);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            try
            {
                // Reaching the next line would mean the invalid object was accepted, so
                // Assert.Fail turns that outcome into a failure.
                obj.Save();
                Assert.Fail("expected Err");
            }
                //---------------Test Result -----------------------
            catch (BusObjectInAnInvalidStateException ex)
            {
                StringAssert.Contains("UIField.UI Control Type' is a compulsory field and has no value", ex.Message);
            }
            // After the rejected save the object is still marked as new, so a failed validation
            // leaves it unpersisted.
            Assert.IsTrue(obj.Status.IsNew);
        }

        /// <summary>
        /// The valid template satisfies the compulsory rules, so a single Save moves the object out
        /// of the new state; this is the positive counterpart of the invalid insert test above.
        /// </summary>
        [Test]
        public void Test_InsertNewUIField()
        {
            //---------------Set up test pack-------------------            
            UIField obj = TestUtilsUIField.CreateUnsavedValidUIField();
            Assert.IsTrue(obj.Status.IsNew);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            obj.Save();
            //---------------Test Result -----------------------
            Assert.IsFalse(obj.Status.IsNew);
        }

        /// <summary>
        /// Editable is written through the concrete UIField and read through IUIFormField, so the
        /// interface getter must read the same underlying property rather than a value of its own.
        /// </summary>
        [Test]
        public void Test_IUIFormField_Editable_Get()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            ((UIField) uiFormField).Editable = false;
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            bool uiField = uiFormField.Editable;
            //---------------Test Result -----------------------
            Assert.IsFalse(uiField);
        }

        /// <summary>
        /// Here both the write and the read go through IUIFormField, showing the interface setter
        /// stores into the same Editable value its getter returns.
        /// </summary>
        [Test]
        public void Test_IUIFormField_Editable_Set()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            uiFormField.Editable = false;
            //---------------Test Result -----------------------
            bool uiField = uiFormField.Editable;
            //---------------Test Result -----------------------
            Assert.IsFalse(uiField);
        }

        /// <summary>
        /// ShowAsCompulsory is nullable on the interface, so GetValueOrDefault turns it into a
        /// plain bool for the assertion; the value is set on the concrete class first.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ShowAsCompulsory_Get()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            ((UIField) uiFormField).ShowAsCompulsory = false;
            //---------------Test Result -----------------------
            Assert.IsFalse(uiFormField.ShowAsCompulsory.GetValueOrDefault());
        }

        /// <summary>
        /// Mirror of the previous test with the write going through the interface setter instead of
        /// the concrete property.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ShowAsCompulsory_Set()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            uiFormField.ShowAsCompulsory = false;
            //---------------Test Result -----------------------
            Assert.IsFalse(uiFormField.ShowAsCompulsory.GetValueOrDefault());
        }

        /// <summary>
        /// ControlAssemblyName is not stored on the field; the interface derives it from the
        /// related UIControlType, so the expected value is that type's AssemblyName.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ControlAssemblyName_Get()
        {
            //---------------Set up test pack-------------------
            UIControlType unsavedValidUIControlTypeInfo = TestUtilsShared.CreateUnsavedValidUIControlTypeInfo();
            // The object initializer assigns the relationship directly on an unsaved field; no
            // save is needed for the derived interface value to appear.
            IUIFormField uiFormField = new UIField {UIControlType = unsavedValidUIControlTypeInfo};
            Assert.IsNotNull(((UIField) uiFormField).UIControlType);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string controlAssemblyName = uiFormField.ControlAssemblyName;
            //---------------Test Result -----------------------
            Assert.AreEqual(unsavedValidUIControlTypeInfo.AssemblyName, controlAssemblyName);
        }

        /// <summary>
        /// Without a related control type the interface returns an empty string rather than null or
        /// an exception.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ControlAssemblyName_Get_NoUIGridColumnControlType()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            Assert.IsNull(((UIField)uiFormField).UIControlType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string controlAssemblyName = uiFormField.ControlAssemblyName;
            //---------------Test Result -----------------------
            Assert.AreEqual("", controlAssemblyName);
        }

        /// <summary>
        /// The assembly name can only come from the relationship, so the interface setter is
        /// expected to throw NotImplementedException and point the caller at UIControlType.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ControlAssemblyName_Set()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            Assert.IsNull(((UIField)uiFormField).UIControlType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                // Any value triggers the exception; a random string keeps the outcome from
                // depending on a particular name.
                uiFormField.ControlAssemblyName = TestUtilsShared.GetRandomString();
                Assert.Fail("Expected to throw an NotImplementedException");
            }
                //---------------Test Result -----------------------
            catch (NotImplementedException ex)
            {
                StringAssert.Contains("This should be set when the UIControlType is set for the UIField.",
                                      ex.Message);
            }
        }

        /// <summary>
        /// ControlTypeName follows the same derivation as ControlAssemblyName, reading TypeName
        /// from the related UIControlType.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ControlTypeName_Get()
        {
            //---------------Set up test pack-------------------
            UIControlType unsavedValidUIControlTypeInfo = TestUtilsShared.CreateUnsavedValidUIControlTypeInfo();
            IUIFormField uiFormField = new UIField { UIControlType = unsavedValidUIControlTypeInfo };
            Assert.IsNotNull(((UIField)uiFormField).UIControlType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string controlTypeName = uiFormField.ControlTypeName;
            //---------------Test Result -----------------------
            Assert.AreEqual(unsavedValidUIControlTypeInfo.TypeName, controlTypeName);
        }

        /// <summary>
        /// As with the assembly name, a missing control type yields an empty string for the type
        /// name.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ControlTypeName_Get_NoUIColumnControlType()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            Assert.IsNull(((UIField)uiFormField).UIControlType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string controlTypeName = uiFormField.ControlTypeName;
            //---------------Test Result -----------------------
            Assert.AreEqual("", controlTypeName);
        }

        /// <summary>
        /// The type name setter throws the same NotImplementedException message as the assembly
        /// name setter, since both values belong to the UIControlType relationship.
        /// </summary>
        [Test]
        public void Testt_IUIFormField_ControlTypeName_Set()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            Assert.IsNull(((UIField)uiFormField).UIControlType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                uiFormField.ControlTypeName = TestUtilsShared.GetRandomString();
                Assert.Fail("Expected to throw an NotImplementedException");
            }
                //---------------Test Result -----------------------
            catch (NotImplementedException ex)
            {
                StringAssert.Contains("This should be set when the UIControlType is set for the UIField.",
                                      ex.Message);
            }
        }

        /// <summary>
        /// ControlType turns the related control type's assembly and type names into a loaded
        /// System.Type. The valid field is followed back to its solution so that a registered
        /// control type can be looked up there.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ControlType_Get()
        {
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
            // The chain walks from the column layout to the tab, form, view and class, and up to
            // the solution; the cast to DMSolution gives access to GetUIFormFieldControlType.
            DMSolution solution = (DMSolution) uiField.UIColumnLayout.UITab.UIFormInfo.UIView.Class.Solution;
            // Looks up the control type by assembly and type name. With these arguments the
            // expected text below becomes "System.Windows.Forms" + "." + "TextBox", that is
            // System.Windows.Forms.TextBox. Type.ToString returns that same full name here because
            // the namespace matches the assembly name.
            UIControlType uiControlType = solution.GetUIFormFieldControlType("System.Windows.Forms", "TextBox");
            uiField.UIControlType = uiControlType;
            IUIFormField uiFormField = uiField;
            Assert.IsNotNull(uiField.UIControlType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            Type boType = uiFormField.ControlType;
            //---------------Test Result -----------------------
            Assert.AreEqual(uiControlType.AssemblyName + "." + uiControlType.TypeName, boType.ToString());
        }

        /// <summary>
        /// With no control type there is nothing to load, so the derived Type is null rather than
        /// an exception being thrown.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ControlType_Get_NoControlType()
        {
            //---------------Set up test pack-------------------
            UIField uiField = new UIField();
            IUIFormField uiFormField = uiField;
            Assert.IsNull(uiField.UIControlType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            Type boType = uiFormField.ControlType;
            //---------------Test Result -----------------------
            Assert.IsNull(boType);
        }

        /// <summary>
        /// ControlType cannot be assigned through the interface; the setter throws
        /// NotImplementedException and names the UIControlType relationship as the way to set it.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ControlType_Set()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                // TypeLoader.LoadType runs before the property setter, so a real Type is passed in
                // and the exception caught below comes from the setter itself.
                uiFormField.ControlType = TypeLoader.LoadType("System.Windows.Forms", "TextBox");
                Assert.Fail("Expected to throw an ArgumentNullException");
            }
                //---------------Test Result -----------------------
            catch (NotImplementedException ex)
            {
                StringAssert.Contains("Please set this via the UIControlType relationship.",
                                      ex.Message);
            }
        }

        /// <summary>
        /// Parameters is a Hashtable built from the UIParameters collection, keyed by parameter
        /// name with the parameter value as the entry. On a fresh field the counts are compared
        /// directly, and if the collection is empty the loop body does not run.
        /// </summary>
        [Test]
        public void Test_IUIFormField_Parameters_NoParameters()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            Hashtable hashParameters = uiFormField.Parameters;
            BusinessObjectCollection<UIParameter> boParameters = ((UIField) uiFormField).UIParameters;
            //---------------Test Result -----------------------
            Assert.AreEqual(boParameters.Count, hashParameters.Count);
            // For each business object parameter, ContainsKey looks its name up directly while
            // ContainsValue scans every entry of the table for its value.
            foreach (UIParameter parameter in boParameters)
            {
                Assert.IsTrue(hashParameters.ContainsKey(parameter.Name));
                Assert.IsTrue(hashParameters.ContainsValue(parameter.Value));
            }
        }

        /// <summary>
        /// Adds exactly one parameter so the Hashtable conversion is checked with real content, not
        /// only an empty collection.
        /// </summary>
        [Test]
        public void Test_IUIFormField_Parameters()
        {
            //---------------Set up test pack-------------------
            UIField uiField = new UIField();
            // CreateBusinessObject makes the new parameter and adds it to the field's UIParameters
            // in one step, which is why the count is 1 without an explicit Add.
            UIParameter parameter = uiField.UIParameters.CreateBusinessObject();
            TestUtilsShared.UpdateUIParameterInfoWithValidData(parameter);
            IUIFormField uiFormField = uiField;
            // Guards the premise of the test: without the added parameter, the comparison below
            // would only compare two empty collections.
            Assert.AreEqual(1, uiField.UIParameters.Count);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            Hashtable hashParameters = uiFormField.Parameters;
            BusinessObjectCollection<UIParameter> boParameters = uiField.UIParameters;
            //---------------Test Result -----------------------
            Assert.AreEqual(boParameters.Count, hashParameters.Count);
            foreach (UIParameter boParameter in boParameters)
            {
                Assert.IsTrue(hashParameters.ContainsKey(boParameter.Name));
                Assert.IsTrue(hashParameters.ContainsValue(boParameter.Value));
            }
        }

        /// <summary>
        /// GetParameterValue finds a parameter by its Name in UIParameters and returns its Value;
        /// the helper fills the new parameter with a name and value to look up.
        /// </summary>
        [Test]
        public void Test_IUIFormField_GetParameterValue()
        {
            //---------------Set up test pack-------------------
            UIField uiField = new UIField();
            UIParameter parameter = uiField.UIParameters.CreateBusinessObject();
            TestUtilsShared.UpdateUIParameterInfoWithValidData(parameter);
            IUIFormField uiFormField = uiField;
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            object parameterValue = uiFormField.GetParameterValue(parameter.Name);
            //---------------Test Result -----------------------
            Assert.AreEqual(parameter.Value, parameterValue);
        }

        /// <summary>
        /// A random name matches no parameter on a fresh field, so the lookup is expected to throw
        /// ArgumentException whose ParamName is parameterName and whose message quotes the missing
        /// name.
        /// </summary>
        [Test]
        public void Test_IUIFormField_GetParameterValue_ParameterDoesNotExist()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            string parameterName = TestUtilsShared.GetRandomString();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                uiFormField.GetParameterValue(parameterName);
                Assert.Fail("Expected to throw an ArgumentException");
            }
                //---------------Test Result -----------------------
            catch (ArgumentException ex)
            {
                // The message check embeds the generated name: for a name abc the text must
                // include "There is no parameter with the name 'abc' for the UIField".
                StringAssert.Contains("parameterName", ex.ParamName);
                StringAssert.Contains("There is no parameter with the name '" + parameterName + "' for the UIField", ex.Message);
            }
        }
        /// <summary>
        /// A null name is rejected with ArgumentNullException for parameterName; "Value cannot be
        /// null" is the standard opening of that exception's message in .NET.
        /// </summary>
        [Test]
        public void Test_IUIFormField_GetParameterValue_NoParameter()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                uiFormField.GetParameterValue(null);
                Assert.Fail("Expected to throw an ArgumentNullException");
            }
                //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                StringAssert.Contains("parameterName", ex.ParamName);
                StringAssert.Contains("Value cannot be null", ex.Message);
            }
        }

        /// <summary>
        /// HasParameterValue reports whether a parameter with the given name exists on the field;
        /// the Contains precondition confirms the created parameter really sits in the collection
        /// being searched.
        /// </summary>
        [Test]
        public void Test_IUIFormField_HasParameterValue()
        {
            //---------------Set up test pack-------------------
            UIField uiField = new UIField();
            UIParameter parameter = uiField.UIParameters.CreateBusinessObject();
            TestUtilsShared.UpdateUIParameterInfoWithValidData(parameter);
            IUIFormField uiFormField = uiField;
            Assert.IsTrue(uiField.UIParameters.Contains(parameter));
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            bool hasParameterValue = uiFormField.HasParameterValue(parameter.Name);
            //---------------Test Result -----------------------
            Assert.IsTrue(hasParameterValue);
        }
        /// <summary>
        /// HasParameterValue applies the same null-name guard as GetParameterValue, throwing
        /// ArgumentNullException that names parameterName.
        /// </summary>
        [Test]
        public void Test_IUIFormField_HasParameterValue_NoParameter()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                uiFormField.HasParameterValue(null);
                Assert.Fail("Expected to throw an ArgumentNullException");
            }
                //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                StringAssert.Contains("parameterName", ex.ParamName);
                StringAssert.Contains("Value cannot be null", ex.Message);
            }
        }
        /// <summary>
        /// A random, unknown name is passed to the lookup, which is expected to throw
        /// ArgumentException that names parameterName and quotes the unknown name.
        /// </summary>
        [Test]
        public void Test_IUIFormField_HasParameterValue_ParameterDoesNotExist()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            string parameterName = TestUtilsShared.GetRandomString();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                uiFormField.GetParameterValue(parameterName);
                Assert.Fail("Expected to throw an ArgumentException");
            }
                //---------------Test Result -----------------------
            catch (ArgumentException ex)
            {
                StringAssert.Contains("parameterName", ex.ParamName);
                StringAssert.Contains("There is no parameter with the name '" + parameterName + "' for the UIField", ex.Message);
            }
        }
        /// <summary>
        /// GetLabel returns the LabelText stored on the field; a random label rules out a match
        /// with any default text.
        /// </summary>
        [Test]
        public void Test_IUIFormField_GetLabel()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            string controlLabelText = TestUtilsShared.GetRandomString();
            ((UIField) uiFormField).LabelText = controlLabelText;
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string label = uiFormField.GetLabel();
            //---------------Test Result -----------------------
            Assert.AreEqual(controlLabelText, label);
        }

        /// <summary>
        /// MapperAssembly is derived from the related UIControlMapperType, in the same way the
        /// control assembly name comes from UIControlType.
        /// </summary>
        [Test]
        public void Test_IUIFormField_MapperAssembly_Get()
        {
            //---------------Set up test pack-------------------
            UIControlMapperType unsavedValidUIControlMapperTypeInfo = TestUtilsShared.CreateUnsavedValidUIControlMapperTypeInfo();
            IUIFormField uiFormField = new UIField { UIControlMapperType = unsavedValidUIControlMapperTypeInfo };
            Assert.IsNotNull(((UIField)uiFormField).UIControlMapperType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string controlAssemblyName = uiFormField.MapperAssembly;
            //---------------Test Result -----------------------
            Assert.AreEqual(unsavedValidUIControlMapperTypeInfo.AssemblyName, controlAssemblyName);
        }

        /// <summary>
        /// No mapper type relationship gives an empty string for the mapper assembly.
        /// </summary>
        [Test]
        public void Test_IUIFormField_MapperAssembly_Get_NoUIControlMapperType()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            Assert.IsNull(((UIField)uiFormField).UIControlMapperType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string controlAssemblyName = uiFormField.MapperAssembly;
            //---------------Test Result -----------------------
            Assert.AreEqual("", controlAssemblyName);
        }

        /// <summary>
        /// MapperTypeName reads TypeName from the related mapper type.
        /// </summary>
        [Test]
        public void Test_IUIFormField_MapperTypeName_Get()
        {
            //---------------Set up test pack-------------------
            UIControlMapperType unsavedValidUIControlMapperTypeInfo = TestUtilsShared.CreateUnsavedValidUIControlMapperTypeInfo();
            IUIFormField uiFormField = new UIField { UIControlMapperType = unsavedValidUIControlMapperTypeInfo };
            Assert.IsNotNull(((UIField)uiFormField).UIControlMapperType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string controlTypeName = uiFormField.MapperTypeName;
            //---------------Test Result -----------------------
            Assert.AreEqual(unsavedValidUIControlMapperTypeInfo.TypeName, controlTypeName);
        }

        /// <summary>
        /// A missing mapper type again yields an empty string, not null.
        /// </summary>
        [Test]
        public void Test_IUIFormField_MapperTypeName_Get_NoUIControlMapperType()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            Assert.IsNull(((UIField)uiFormField).UIControlMapperType);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string controlTypeName = uiFormField.MapperTypeName;
            //---------------Test Result -----------------------
            Assert.AreEqual("", controlTypeName);
        }

        /// <summary>
        /// Like the control type names, the mapper type name belongs to the relationship, so
        /// setting it through the interface throws NotImplementedException pointing at
        /// UIControlMapperType.
        /// </summary>
        [Test]
        public void Testt_IUIFormField_MapperTypeName_Set()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                uiFormField.MapperTypeName = TestUtilsShared.GetRandomString();
                Assert.Fail("Expected to throw an NotImplementedException");
            }
                //---------------Test Result -----------------------
            catch (NotImplementedException ex)
            {
                StringAssert.Contains("This should be set when the UIControlMapperType is set for the UIField.",
                                      ex.Message);
            }
        }

        /// <summary>
        /// ToolTipText passes straight through the interface; the precondition confirms the
        /// concrete property kept the random value before the interface read.
        /// </summary>
        [Test]
        public void Test_IUIFormField_ToolTipText()
        {
            //---------------Set up test pack-------------------
            UIField uiField = new UIField();
            string value = TestUtilsShared.GetRandomString();
            uiField.ToolTipText = value;
            IUIFormField uiFormField = uiField;
            //---------------Assert Precondition----------------
            Assert.AreEqual(value, uiField.ToolTipText);
            //---------------Execute Test ----------------------
            string toolTipText = uiFormField.ToolTipText;
            //---------------Test Result -----------------------
            Assert.AreEqual(value, toolTipText);
        }

        /// <summary>
        /// IsCompulsory is not stored on the field; it is taken from the Compulsory flag of the
        /// DMProperty that GetDMProperty finds for the field's PropertyName.
        /// </summary>
        [Test]
        public void Test_IUIFormField_IsCompulsory()
        {
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
            // The cast and not-null check make sure the valid template names a property that
            // GetDMProperty can actually find.
            IDMProperty property = uiField.GetDMProperty();
            IUIFormField uiFormField = uiField;
            DMProperty dmProperty = (DMProperty) property;
            Assert.IsNotNull(dmProperty);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            bool isCompulsory = uiFormField.IsCompulsory;
            //---------------Test Result -----------------------
            Assert.AreEqual(dmProperty.Compulsory, isCompulsory);
        }

        /// <summary>
        /// Clearing PropertyName leaves no property to consult, and IsCompulsory then reports false
        /// rather than throwing.
        /// </summary>
        [Test]
        public void Test_IUIFormField_IsCompulsory_NoProperty()
        {
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
            uiField.PropertyName = null;
            IUIFormField uiFormField = uiField;
            Assert.IsNull(uiField.PropertyName);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            bool isCompulsory = uiFormField.IsCompulsory;
            //---------------Test Result -----------------------
            Assert.IsFalse(isCompulsory);
        }

        /// <summary>
        /// UIFormColumn returns the very UIColumnLayout object the field belongs to; AreSame checks
        /// reference identity, not just equality.
        /// </summary>
        [Test]
        public void Test_IUIFormField_UIFormColumn_Get()
        {
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
            UIColumnLayout uiColumnLayout = uiField.UIColumnLayout;
            IUIFormField uiFormField = uiField;
            Assert.IsNotNull(uiColumnLayout);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            IUIFormColumn uiFormColumn = uiFormField.UIFormColumn;
            //---------------Test Result -----------------------
            Assert.AreSame(uiColumnLayout, uiFormColumn);
        }

        /// <summary>
        /// Without a column layout the interface column is null.
        /// </summary>
        [Test]
        public void Test_IUIFormField_UIFormColumn_Get_NoColumnLayout()
        {
            //---------------Set up test pack-------------------
            UIField uiField = new UIField();
            IUIFormField uiFormField = uiField;
            Assert.IsNull(uiField.UIColumnLayout);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            IUIFormColumn uiFormColumn = uiFormField.UIFormColumn;
            //---------------Test Result -----------------------
            Assert.IsNull(uiFormColumn);
        }

        /// <summary>
        /// Assigning UIFormColumn through the interface throws NotImplementedException, and the
        /// message directs the caller to the UIColumnLayout relationship instead.
        /// </summary>
        [Test]
        public void Test_IUIFormField__UIFormColumn_Set()
        {
            //---------------Set up test pack-------------------
            IUIFormField uiFormField = new UIField();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                uiFormField.UIFormColumn = new UIFormColumn();
                Assert.Fail("Expected to throw an NotImplementedException");
            }
                //---------------Test Result -----------------------
            catch (NotImplementedException ex)
            {
                StringAssert.Contains("This should be set via the UIColumnLayout relationship.",
                                      ex.Message);
            }
        }

        /// <summary>
        /// Label on the interface reads LabelText; the length check makes sure the template
        /// supplied a non-empty label to compare.
        /// </summary>
        [Test]
        public void Test_IUIFormField_Label_Get()
        {
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
            IUIFormField uiFormField = uiField;
            Assert.Greater(uiField.LabelText.Length, 0);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string label = uiFormField.Label;
            //---------------Test Result -----------------------
            Assert.AreEqual(uiField.LabelText, label);
        }

        [Test]
        public void Test_IUIFormField_Label_Set()
        {
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
            IUIFormField uiFormField = uiField;
            string label = TestUtilsShared.GetRandomString();
            // A fresh random string differs from the template's label, so the final assertion can
            // only pass if the interface setter actually wrote LabelText.
            Assert.AreNotEqual(label, uiField.LabelText);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            uiFormField.Label = label;
            //---------------Test Result -----------------------
            Assert.AreEqual(label, uiField.LabelText);
        }

        /// <summary>
        /// Layout is stored as text on the field but exposed as the LayoutStyle enum on the
        /// interface; the text GroupBox maps to LayoutStyle.GroupBox, whose ToString gives back the
        /// same text.
        /// </summary>
        [Test]
        public void Test_IUIFormField_Layout_Get()
        {
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
            uiField.Layout = "GroupBox";
            IUIFormField uiFormField = uiField;
            Assert.AreEqual("GroupBox", uiField.Layout);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            LayoutStyle layout = uiFormField.Layout;
            //---------------Test Result -----------------------
            Assert.AreEqual(uiField.Layout, layout.ToString());
        }

        /// <summary>
        /// The reverse conversion: assigning LayoutStyle.GroupBox through the interface stores its
        /// enum name as the field's Layout text.
        /// </summary>
        [Test]
        public void Test_IUIFormField_Layout_Set()
        {
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
            IUIFormField uiFormField = uiField;
            // The template's layout must not already be GroupBox, or the assignment below would
            // leave no visible change to check.
            Assert.AreNotEqual(LayoutStyle.GroupBox.ToString(), uiField.Layout);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            uiFormField.Layout = LayoutStyle.GroupBox;
            //---------------Test Result -----------------------
            Assert.AreSame(LayoutStyle.GroupBox.ToString(), uiField.Layout);
        }

        /// <summary>
        /// Adding the field to a layout's UIFields collection wires the relationship from the
        /// layout side, and IModelElement.Parent then returns that same layout.
        /// </summary>
        [Test]
        public void Test_GetParent()
        {
            //---------------Set up test pack-------------------
            UIColumnLayout uiColumnLayout = new UIColumnLayout();
            UIField uiField = new UIField();
            uiColumnLayout.UIFields.Add(uiField);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            IModelElement modelParent = ((IModelElement) uiField).Parent;
            //---------------Test Result -----------------------
            Assert.AreSame(uiColumnLayout, modelParent);
        }
        /// <summary>
        /// Assigning Parent through IModelElement throws HabaneroDeveloperException, whose message
        /// tells the developer to set the related UIColumnLayout instead.
        /// </summary>
        [Test]
        public void Test_SetParentExceptionThrown()
        {
            //---------------Set up test pack-------------------
            IModelElement modelUIField = new UIField();
            // Catching any exception into this variable lets the assertions below check both that
            // something was thrown and that it is a HabaneroDeveloperException.
            Exception ex = null;
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            try
            {
                modelUIField.Parent = new UIColumnLayout();
            }
                //---------------Test Result -----------------------
            catch (Exception ex1)
            {
                ex = ex1;
            }
            Assert.IsNotNull(ex);
            Assert.IsInstanceOf(typeof(HabaneroDeveloperException), ex);
            StringAssert.Contains("Set the parent of the UIField by setting the related UIColumnLayout object", ex.Message);
        }

        /// <summary>
        /// A new DMProperty is added to the class the field's layout chain leads to; pointing
        /// PropertyName at it must make GetDMProperty return that exact instance.
        /// </summary>
        [Test]
        public void TestGetProperty()
        {
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty(uiField.UIColumnLayout.UITab.
                                                                                         UIFormInfo.UIView.Class);
            // The lookup key is the property name, so this assignment is what connects the field
            // to the new property.
            uiField.PropertyName = dmProperty.PropertyName;
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            IDMProperty foundProperty = uiField.GetDMProperty();
            //---------------Test Result -----------------------
            Assert.That(foundProperty, Is.SameAs(dmProperty));
        }
        #region Getters / Setters / GetPropertyValue Tests

        /// <summary>
        /// Lets a test skip itself at run time. Frame 0 of the new StackTrace is this method, so
        /// frame 1 is the test that called it. It must therefore be called directly from the test
        /// body, because a call through another helper would look up that helper's name instead.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            MethodBase method = new StackTrace().GetFrame(1).GetMethod();
            if (_ignoreList.ContainsKey(method.Name))
            {
                // Assert.Ignore throws to end the test immediately, so NUnit reports it as ignored
                // with the stored reason rather than as passed or failed.
                Assert.Ignore("The developer has chosen to ignore this test: " + method.Name + ", Reason: " +
                              _ignoreList[method.Name]);
            }
        }

        #region CRUD Tests

        /// <summary>
        /// A field straight from the constructor: the generated key and the Editable and Generated
        /// flags are expected to be set, most other fields null, and Layout to default to the text
        /// Label.
        /// </summary>
        [Test]
        public void Test_CreateUIFieldWithDefaults()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIField uiField = new UIField();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            //--------------- Test Result -----------------------
            // Test Defaults for generated primary keys
            Assert.IsNotNull(uiField.UIPropID);
            // Props["UIPropID"].PropertyType gives the declared type of the key property, so this
            // checks the generated value has that type, not merely that it exists.
            Assert.IsInstanceOf(uiField.Props["UIPropID"].PropertyType, uiField.UIPropID);

            // Test DB defaults and object defaults
            Assert.IsNull(uiField.LabelText);
            Assert.IsNull(uiField.PropertyName);
            Assert.IsNull(uiField.UIControlTypeID);
            Assert.IsNull(uiField.UIControlMapperTypeID);
            // Editable and Generated are non-null on a new object, so they receive default values
            // at construction, while ShowAsCompulsory is left null.
            Assert.IsNotNull(uiField.Editable);
            Assert.IsInstanceOf(uiField.Props["Editable"].PropertyType, uiField.Editable);
            Assert.IsNull(uiField.ShowAsCompulsory);
            Assert.IsNull(uiField.ToolTipText);
            Assert.IsNotNull(uiField.Generated);
            Assert.IsInstanceOf(uiField.Props["Generated"].PropertyType, uiField.Generated);
            Assert.IsNull(uiField.UIColumnLayoutID);
            Assert.AreEqual("Label", uiField.Layout);
        }

        [Test]
        public void Test_SaveUIField()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------            
            UIField uiField = TestUtilsUIField.CreateUnsavedValidUIField();
            Assert.IsTrue(uiField.Status.IsNew);

            // LoadAll reads every stored UIField into the collection. It is called before and
            // after saving, so a count going from 0 to 1 shows that exactly this one object was
            // written.
            BusinessObjectCollection<UIField> uiFieldCol = new BusinessObjectCollection<UIField>();
            uiFieldCol.LoadAll();
            // The 0 count is a precondition: the data store must start with no UIField rows, or
            // the 1 after saving would not follow.
            Assert.AreEqual(0, uiFieldCol.Count);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            uiField.Save();
            //---------------Test Result -----------------------
            Assert.IsFalse(uiField.Status.IsNew);
            // LoadAll runs again on the same collection so it picks up the row written by the
            // save.
            uiFieldCol.LoadAll();
            Assert.AreEqual(1, uiFieldCol.Count);
        }

        /// <summary>
        /// Loads by ID the object just saved and compares every persisted property with the
        /// original.
        /// </summary>
        [Test]
        public void Test_LoadUIField()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIField originalUIField = TestUtilsUIField.CreateSavedUIField();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            UIField loadedUIField = Broker.GetBusinessObject<UIField>(originalUIField.ID);
            //---------------Test Result -----------------------
            Assert.AreEqual(originalUIField.UIPropID, loadedUIField.UIPropID);
            Assert.AreEqual(originalUIField.LabelText, loadedUIField.LabelText);
            Assert.AreEqual(originalUIField.PropertyName, loadedUIField.PropertyName);
            Assert.AreEqual(originalUIField.UIControlTypeID, loadedUIField.UIControlTypeID);
            Assert.AreEqual(originalUIField.UIControlMapperTypeID, loadedUIField.UIControlMapperTypeID);
            Assert.AreEqual(originalUIField.Editable, loadedUIField.Editable);
            Assert.AreEqual(originalUIField.ToolTipText, loadedUIField.ToolTipText);
            Assert.AreEqual(originalUIField.ShowAsCompulsory, loadedUIField.ShowAsCompulsory);
            Assert.AreEqual(originalUIField.Generated, loadedUIField.Generated);            
            Assert.AreEqual(originalUIField.UIColumnLayoutID, loadedUIField.UIColumnLayoutID);
        }

        [Test]
        public void Test_DeleteUIField()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIField originalUIField = TestUtilsUIField.CreateSavedUIField();
            // Deletion takes two steps here: MarkForDelete flags the object and Save writes the
            // delete.
            originalUIField.MarkForDelete();
            originalUIField.Save();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            try
            {
                // Loading a deleted ID is expected to throw
                // BusObjDeleteConcurrencyControlException rather than return an object.
                Broker.GetBusinessObject<UIField>(originalUIField.ID);
                Assert.Fail("expected Err");
            }
                //---------------Test Result -----------------------
            catch (BusObjDeleteConcurrencyControlException ex)
            {                
                // Both fragments of the same message are checked: the general explanation that the
                // object was deleted, and the detail naming UIField as the class with no records.
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                StringAssert.Contains("There are no records in the database for the Class: UIField", ex.Message);
            }
        }
        /// <summary>
        /// Tests that the Save method marks the object
        ///   as deleted in memory and saves it to the database 
        /// </summary>
        [Test]
        public void Test_DeleteUIField_MarksAsDeleted()
        {
            //---------------Set up test pack-------------------            
            UIField uiField = TestUtilsUIField.CreateSavedUIField();
            // The object must be saved and deletable first; IsDeletable returns false with an
            // explanation in errMessage when deletion is blocked.
            Assert.IsFalse(uiField.Status.IsNew);
            string errMessage;
            Assert.IsTrue(uiField.IsDeletable(out errMessage));
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            uiField.MarkForDelete();
            // The status expected after this save is IsDeleted together with IsNew, unlike the
            // persisted state the object had beforehand.
            uiField.Save();
            //---------------Test Result -----------------------
            Assert.IsTrue(uiField.Status.IsNew);
            Assert.IsTrue(uiField.Status.IsDeleted);
        }

        /// <summary>
        /// Every writable property gets a new value, the field is saved, the cache is cleared and
        /// the field reloaded, and each reloaded value must match what was set.
        /// </summary>
        [Test]
        public void Test_UpdateUIField()
        {
            CheckIfTestShouldBeIgnored();

            UIField uiField = TestUtilsUIField.CreateSavedUIField();

            //Set new random values for all the properties
            object expectedLabelText = TestUtilsShared.GetRandomString();
            uiField.LabelText = (string) expectedLabelText;
            // Foreign key values come from freshly saved UIControlType, UIControlMapperType and
            // UIColumnLayout objects, so the IDs refer to objects that exist in the store rather
            // than to random Guids.
            Guid? expectedUIControlTypeID = TestUtilsUIControlType.CreateSavedUIControlType().UIControlTypeID;
            uiField.UIControlTypeID = expectedUIControlTypeID;
            Guid? expectedUIControlMapperTypeID = TestUtilsUIControlMapperType.CreateSavedUIControlMapperType().UIControlMapperTypeID;
            uiField.UIControlMapperTypeID = expectedUIControlMapperTypeID;
            // Expected values are kept as object so Assert.AreEqual compares them with the loaded
            // properties as boxed values; the casts turn them back into string or bool for the
            // typed setters.
            object expectedEditable = TestUtilsShared.GetRandomBoolean();
            uiField.Editable = (bool) expectedEditable;
            object expectedShowAsCompulsory = TestUtilsShared.GetRandomBoolean();
            uiField.ShowAsCompulsory = (bool) expectedShowAsCompulsory;
            object expectedToolTipText = TestUtilsShared.GetRandomString();
            uiField.ToolTipText = (string) expectedToolTipText;
            object expectedGenerated = TestUtilsShared.GetRandomBoolean();
            uiField.Generated = (bool) expectedGenerated;
            Guid? expectedUIColumnLayoutID = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout().UIColumnLayoutID;
            uiField.UIColumnLayoutID = expectedUIColumnLayoutID;

            //---------------Execute Test ----------------------                        
            uiField.Save();
            //Ensure the reloaded object is not the same instance as the original object
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            // The reload happens after the cache clear, so the values asserted below come back
            // through the data store instead of from the edited instance.
            UIField loadedUIField = Broker.GetBusinessObject<UIField>(uiField.ID);

            //---------------Test Result -----------------------
            Assert.AreEqual(expectedLabelText, loadedUIField.LabelText);
            Assert.AreEqual(expectedUIControlTypeID, loadedUIField.UIControlTypeID);
            Assert.AreEqual(expectedUIControlMapperTypeID, loadedUIField.UIControlMapperTypeID);
            Assert.AreEqual(expectedEditable, loadedUIField.Editable);
            Assert.AreEqual(expectedShowAsCompulsory, loadedUIField.ShowAsCompulsory);
            Assert.AreEqual(expectedToolTipText, loadedUIField.ToolTipText);
            Assert.AreEqual(expectedGenerated, loadedUIField.Generated);
            Assert.AreEqual(expectedUIColumnLayoutID, loadedUIField.UIColumnLayoutID);
        }

        #endregion //CRUD Tests

        #region Property Getter / Setter and GetPropertyValue tests

        // Tests that all the properties can be randomly set and then retrieved
        [Test]
        public void Test_PropertyGetters()
        {
            // Uses the same random values as the update test, but nothing is saved: this checks
            // only that each typed setter and getter pair round-trips in memory.
            CheckIfTestShouldBeIgnored();

            UIField uiField = new UIField();

            //Set new random values for all the properties
            object expectedLabelText = TestUtilsShared.GetRandomString();
            uiField.LabelText = (string)expectedLabelText;
            Guid? expectedUIControlTypeID = TestUtilsUIControlType.CreateSavedUIControlType().UIControlTypeID;
            uiField.UIControlTypeID = expectedUIControlTypeID;
            Guid? expectedUIControlMapperTypeID = TestUtilsUIControlMapperType.CreateSavedUIControlMapperType().UIControlMapperTypeID;
            uiField.UIControlMapperTypeID = expectedUIControlMapperTypeID;
            object expectedEditable = TestUtilsShared.GetRandomBoolean();
            uiField.Editable = (bool)expectedEditable;
            object expectedShowAsCompulsory = TestUtilsShared.GetRandomBoolean();
            uiField.ShowAsCompulsory = (bool)expectedShowAsCompulsory;
            object expectedToolTipText = TestUtilsShared.GetRandomString();
            uiField.ToolTipText = (string)expectedToolTipText;
            object expectedGenerated = TestUtilsShared.GetRandomBoolean();
            uiField.Generated = (bool)expectedGenerated;
            Guid? expectedUIColumnLayoutID = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout().UIColumnLayoutID;
            uiField.UIColumnLayoutID = expectedUIColumnLayoutID;

            //Get the new values from the UIField and check they are as expected
            Assert.AreEqual(expectedLabelText, uiField.LabelText);
            Assert.AreEqual(expectedUIControlTypeID, uiField.UIControlTypeID);
            Assert.AreEqual(expectedUIControlMapperTypeID, uiField.UIControlMapperTypeID);
            Assert.AreEqual(expectedEditable, uiField.Editable);
            Assert.AreEqual(expectedShowAsCompulsory, uiField.ShowAsCompulsory);
            Assert.AreEqual(expectedToolTipText, uiField.ToolTipText);
            Assert.AreEqual(expectedGenerated, uiField.Generated);
            Assert.AreEqual(expectedUIColumnLayoutID, uiField.UIColumnLayoutID);
        }

        /// <summary>
        /// Sets values through the typed properties and reads them with GetPropertyValue by name,
        /// so a typed property wired to the wrong underlying property name shows up as a mismatch
        /// here.
        /// </summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();

            UIField uiField = new UIField();

            //Set new random values for all the properties
            object expectedLabelText = TestUtilsShared.GetRandomString();
            uiField.LabelText = (string)expectedLabelText;
            Guid? expectedUIControlTypeID = TestUtilsUIControlType.CreateSavedUIControlType().UIControlTypeID;
            uiField.UIControlTypeID = expectedUIControlTypeID;
            Guid? expectedUIControlMapperTypeID = TestUtilsUIControlMapperType.CreateSavedUIControlMapperType().UIControlMapperTypeID;
            uiField.UIControlMapperTypeID = expectedUIControlMapperTypeID;
            object expectedEditable = TestUtilsShared.GetRandomBoolean();
            uiField.Editable = (bool)expectedEditable;
            object expectedShowAsCompulsory = TestUtilsShared.GetRandomBoolean();
            uiField.ShowAsCompulsory = (bool)expectedShowAsCompulsory;
            object expectedToolTipText = TestUtilsShared.GetRandomString();
            uiField.ToolTipText = (string)expectedToolTipText;
            object expectedGenerated = TestUtilsShared.GetRandomBoolean();
            uiField.Generated = (bool)expectedGenerated;
            Guid? expectedUIColumnLayoutID = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout().UIColumnLayoutID;
            uiField.UIColumnLayoutID = expectedUIColumnLayoutID;

            //Get the new values from the UIField and check they are as expected
            Assert.AreEqual(expectedLabelText, uiField.GetPropertyValue("LabelText"));
            Assert.AreEqual(expectedUIControlTypeID, uiField.GetPropertyValue("UIControlTypeID"));
            Assert.AreEqual(expectedUIControlMapperTypeID, uiField.GetPropertyValue("UIControlMapperTypeID"));
            Assert.AreEqual(expectedEditable, uiField.GetPropertyValue("Editable"));
            Assert.AreEqual(expectedShowAsCompulsory, uiField.GetPropertyValue("ShowAsCompulsory"));
            Assert.AreEqual(expectedToolTipText, uiField.GetPropertyValue("ToolTipText"));
            Assert.AreEqual(expectedGenerated, uiField.GetPropertyValue("Generated"));
            Assert.AreEqual(expectedUIColumnLayoutID, uiField.GetPropertyValue("UIColumnLayoutID"));
        }

        /// <summary>
        /// The reverse direction: writes with SetPropertyValue by name and reads through the typed
        /// properties. Expected IDs are kept as object so they can be passed straight to
        /// SetPropertyValue.
        /// </summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();

            UIField uiField = new UIField();

            //Set new random values for all the properties
            object expectedLabelText = TestUtilsShared.GetRandomString();
            uiField.SetPropertyValue("LabelText", expectedLabelText);
            object expectedUIControlTypeID = TestUtilsUIControlType.CreateSavedUIControlType().UIControlTypeID;
            uiField.SetPropertyValue("UIControlTypeID", expectedUIControlTypeID);
            object expectedUIControlMapperTypeID = TestUtilsUIControlMapperType.CreateSavedUIControlMapperType().UIControlMapperTypeID;
            uiField.SetPropertyValue("UIControlMapperTypeID", expectedUIControlMapperTypeID);
            object expectedEditable = TestUtilsShared.GetRandomBoolean();
            uiField.SetPropertyValue("Editable", expectedEditable);
            object expectedShowAsCompulsory = TestUtilsShared.GetRandomBoolean();
            uiField.SetPropertyValue("ShowAsCompulsory", expectedShowAsCompulsory);
            object expectedToolTipText = TestUtilsShared.GetRandomString();
            uiField.SetPropertyValue("ToolTipText", expectedToolTipText);
            object expectedGenerated = TestUtilsShared.GetRandomBoolean();
            uiField.SetPropertyValue("Generated", expectedGenerated);
            object expectedUIColumnLayoutID = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout().UIColumnLayoutID;
            uiField.SetPropertyValue("UIColumnLayoutID", expectedUIColumnLayoutID);

            //Get the new values from the UIField and check they are as expected
            Assert.AreEqual(expectedLabelText, uiField.LabelText);
            Assert.AreEqual(expectedUIControlTypeID, uiField.UIControlTypeID);
            Assert.AreEqual(expectedUIControlMapperTypeID, uiField.UIControlMapperTypeID);
            Assert.AreEqual(expectedEditable, uiField.Editable);
            Assert.AreEqual(expectedShowAsCompulsory, uiField.ShowAsCompulsory);
            Assert.AreEqual(expectedToolTipText, uiField.ToolTipText);
            Assert.AreEqual(expectedGenerated, uiField.Generated);
            Assert.AreEqual(expectedUIColumnLayoutID, uiField.UIColumnLayoutID);
        }

        // Tests that all the properties can be set to null and then retrieved
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            // The properties below are cleared on a saved field, saved and reloaded, showing that
            // a null value survives the round trip through the data store.
            CheckIfTestShouldBeIgnored();

            //Set up saved UIField
            UIField uiField = TestUtilsUIField.CreateSavedUIField();
            //Set all nullable properties to null
            uiField.LabelText = null;            
            uiField.UIControlMapperTypeID = null;
            // Editable and ShowAsCompulsory accept null here, so both are nullable bools even
            // though Editable gets a default value on construction.
            uiField.Editable = null;
            uiField.ShowAsCompulsory = null;
            uiField.ToolTipText = null;

            //Save changes to the UIField in the DB
            uiField.Save();

            //Ensure the reloaded object is not the same instance as the original object
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            UIField loadedUIField = Broker.GetBusinessObject<UIField>(uiField.ID);

            Assert.IsNull(loadedUIField.LabelText);            
            Assert.IsNull(loadedUIField.UIControlMapperTypeID);
            Assert.IsNull(loadedUIField.Editable);
            Assert.IsNull(loadedUIField.ShowAsCompulsory);
            Assert.IsNull(loadedUIField.ToolTipText);
        }
        #endregion //Property Getter / Setter and GetPropertyValue tests
        
        #region ReadWrite Rules Tests
        /// <summary>
        /// Clears compulsory properties on an otherwise valid field and expects one failed save
        /// whose message lists each missing value, so validation reports all the broken rules
        /// together.
        /// </summary>
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();
            // Swaps in an in-memory data accessor; BORegistry.DataAccessor is set on the class, so
            // the change stays in place for later code until it is assigned again.
            BORegistry.DataAccessor = (IDataAccessor) new DataAccessorInMemory();
            //---------------Set up test pack-------------------
            UIField uiField = TestUtilsUIField.CreateUnsavedValidUIField();

            // UIPropID can still be cleared because the object is new, which matches its WriteNew
            // rule; clearing it adds its own compulsory message to the list.
            uiField.UIPropID = null;

            // These will cause an exception
            uiField.PropertyName = null;
            uiField.UIControlTypeID = null;
            uiField.Generated = null;            
            uiField.UIColumnLayoutID = null;            
            uiField.Layout = null;

            //---------------Execute Test ----------------------
            try
            {
                // One Save call produces a single exception, so the five fragments asserted below
                // must all appear in the same message; their order is not checked.
                uiField.Save();
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
                //---------------Test Result -----------------------
            catch (BusObjectInAnInvalidStateException ex)
            {
                StringAssert.Contains("UI Prop ID' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("UI Control Type' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Generated' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("UI Column Layout' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Layout' is a compulsory field and has no value", ex.Message);
            }
        }
        #endregion //ReadWrite Rules Tests

        #region Test Read/Write/WriteNew Rules

        //Tests that all the properties have the correct read write rules set
        [Test]
        public void Test_ReadWriteRules()
        {
            // Checks each property's read-write rule by its text: UIPropID is WriteNew, so it is
            // writable only while the object is new, while the rest are ReadWrite.
            CheckIfTestShouldBeIgnored();

            // PropDefColIncludingInheritance also covers definitions from base classes, so a rule
            // is found wherever the property is declared.
            ClassDef classDef = ClassDef.Get<UIField>();

            Assert.AreEqual("WriteNew", classDef.PropDefColIncludingInheritance["UIPropID"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["LabelText"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["PropertyName"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["UIControlTypeID"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["UIControlMapperTypeID"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Editable"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["ToolTipText"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Generated"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["UIColumnLayoutID"].ReadWriteRule.ToString());
        }
        #endregion // Test Read/Write/WriteNew Rules

        #region Save certain checks for uniqueness ?

        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
        }

        #endregion // Save certain checks for uniqueness ?

        #region Test All possible combinations

        /// <summary>
        /// Persists the UIColumnLayout relationship from the field side and checks that it survives
        /// a reload of both objects.
        /// </summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_UIColumnLayout()
        {
            CheckIfTestShouldBeIgnored();

            //Set up new data access for in-memory use, so as not to confuse integration tests with transactions from the SingleRelationship Save()
            BORegistry.DataAccessor = (IDataAccessor) new DataAccessorInMemory();

            //Set up saved business objects to relate with eachother
            UIField uiField = TestUtilsUIField.CreateSavedUIField();
            // Both objects are saved before being related, so the link is made between two objects
            // that already exist in the store.
            UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();

            //Set the relationship and save
            uiField.UIColumnLayout = uiColumnLayout;
            uiField.Save();

            //Ensure the reloaded objects are not the same instances as the original objects
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            // Both sides are reloaded by ID after the cache clear. The assertions then compare the
            // original and reloaded layouts with the relationship read from the reloaded field and
            // from the original field.
            UIColumnLayout reloadedUIColumnLayout = Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
            UIField loadedUIField = Broker.GetBusinessObject<UIField>(uiField.ID);

            //Check the relationship is set correctly
            Assert.AreEqual(uiColumnLayout, loadedUIField.UIColumnLayout);
            Assert.AreEqual(reloadedUIColumnLayout, loadedUIField.UIColumnLayout);
            // The original field, still held in a local variable, is asked for its layout after
            // the clear as well, and the result must equal the reloaded layout.
            Assert.AreEqual(reloadedUIColumnLayout, uiField.UIColumnLayout);
        }

        /// <summary>
        /// Same save, clear and reload pattern, applied to the UIControlMapperType relationship.
        /// </summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_UIControlMapperType()
        {
            CheckIfTestShouldBeIgnored();

            //Set up new data access for in-memory use, so as not to confuse integration tests with transactions from the SingleRelationship Save()
            BORegistry.DataAccessor = (IDataAccessor) new DataAccessorInMemory();

            //Set up saved business objects to relate with eachother
            UIField uiField = TestUtilsUIField.CreateSavedUIField();
            UIControlMapperType uiControlMapperType = TestUtilsUIControlMapperType.CreateSavedUIControlMapperType();

            //Set the relationship and save
            uiField.UIControlMapperType = uiControlMapperType;
            uiField.Save();

            //Ensure the reloaded objects are not the same instances as the original objects
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            UIControlMapperType reloadedUIControlMapperType = Broker.GetBusinessObject<UIControlMapperType>(uiControlMapperType.ID);
            UIField loadedUIField = Broker.GetBusinessObject<UIField>(uiField.ID);

            //Check the relationship is set correctly
            Assert.AreEqual(uiControlMapperType, loadedUIField.UIControlMapperType);
            Assert.AreEqual(reloadedUIControlMapperType, loadedUIField.UIControlMapperType);
            // As with the layout test, the original field's mapper type read after the clear must
            // equal the one reloaded from the store.
            Assert.AreEqual(reloadedUIControlMapperType, uiField.UIControlMapperType);
        }

        /// <summary>
        /// Same pattern again for UIControlType, the relationship behind the compulsory UI Control
        /// Type rule checked earlier.
        /// </summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_UIControlType()
        {
            CheckIfTestShouldBeIgnored();

            //Set up new data access for in-memory use, so as not to confuse integration tests with transactions from the SingleRelationship Save()
            BORegistry.DataAccessor = (IDataAccessor) new DataAccessorInMemory();

            //Set up saved business objects to relate with eachother
            UIField uiField = TestUtilsUIField.CreateSavedUIField();
            UIControlType uiControlType = TestUtilsUIControlType.CreateSavedUIControlType();

            //Set the relationship and save
            uiField.UIControlType = uiControlType;
            uiField.Save();

            //Ensure the reloaded objects are not the same instances as the original objects
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            UIControlType reloadedUIControlType = Broker.GetBusinessObject<UIControlType>(uiControlType.ID);
            UIField loadedUIField = Broker.GetBusinessObject<UIField>(uiField.ID);

            //Check the relationship is set correctly
            Assert.AreEqual(uiControlType, loadedUIField.UIControlType);
            Assert.AreEqual(reloadedUIControlType, loadedUIField.UIControlType);
            // The original field's control type read after the clear must equal the reloaded
            // control type.
            Assert.AreEqual(reloadedUIControlType, uiField.UIControlType);
        }
        #endregion //Test All possible combinations

        #endregion //Getters / Setters / GetPropertyValue Tests
    }
}
