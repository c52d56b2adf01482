/*
 * Tests for DMPropertyEditorControl. They check its layout: two top-level controls, a detail panel
 * with a PropertyName text box, and a "Property Rules" group box whose tab control holds Extended
 * Props, Prop Rules and Lookup List pages. They also check that assigning BusinessObject passes
 * the property on to the detail panel, the extended-props panel, the prop rule control, the lookup
 * type selector and the property type mapper. That assignment loads the property type combo from
 * the property's solution and enables or disables AutoIncrementing by property type. Every test
 * builds its own editor from the globally registered control factory after the shared fixture and
 * per-test setup has run.
 */
using System;
using FireStarter.Base;
using FireStarter.CodeGeneration;
using Firestarter.DB.Schema.BO;
using Firestarter.DB_DomainModel.Logic;
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using FireStarterModeller.Test.BO;
using FireStarterModeller.UI;
using FireStarterModeller.UI.LookupLists;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.Faces.Base;
using Habanero.Faces.Test.Win;
using Habanero.Test;
using Habanero.Util;
using NUnit.Framework;
using Rhino.Mocks;
using Rhino.Mocks.Constraints;

namespace FireStarterModeller.Test.UI
{
    /// <summary>
    /// NUnit runs the fixture setup once, then SetupTest before each test, so each test starts from
    /// the state UITestUtils.SetupTest leaves.
    /// </summary>
    [TestFixture]
    public class TestDMPropertyEditorControl
    {
        /// <summary>
        /// Runs once before any test in the fixture; all shared environment preparation is
        /// delegated to UITestUtils.SetupFixture.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Because this is virtual, a derived fixture can override it; an override that does not
        /// call it skips the per-test reset done by UITestUtils.SetupTest.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Every test builds its editor through this helper, so all of them use whatever control
        /// factory is registered in GlobalUIRegistry when the test runs.
        /// </summary>
        private static IControlFactory GetControlFactory()
        {
            return GlobalUIRegistry.ControlFactory;
        }

        /// <summary>
        /// Pins the top-level structure at exactly two child controls; adding or removing a
        /// top-level control in the editor breaks this test.
        /// </summary>
        [Test]
        public void TestMainLayout()
        {
            //---------------Set up test pack-------------------
            DMPropertyEditorControl propertyEditorControl = new DMPropertyEditorControl(GetControlFactory());
            //---------------Test Result -----------------------
            Assert.AreEqual(2, propertyEditorControl.Controls.Count);
        }

        /// <summary>
        /// Checks that the editor builds its detail panel in the constructor, before any business
        /// object is assigned.
        /// </summary>
        [Test]
        public void TestDetailPanelLayout_HasPropertyName()
        {
            //---------------Set up test pack-------------------
            DMPropertyEditorControl propertyEditorControl = new DMPropertyEditorControl(GetControlFactory());
            //---------------Assert Precondition----------------
            IPanelInfo lPanelInfo = propertyEditorControl.DetailPanelInfo;
            // DetailPanelInfo must already exist on a freshly constructed editor; the field
            // lookups below would throw on null otherwise.
            Assert.IsNotNull(lPanelInfo);
            //---------------Execute Test ----------------------
            PanelInfo.FieldInfoCollection fieldInfos = lPanelInfo.FieldInfos;
            //---------------Test Result -----------------------
            Assert.IsNotNull(fieldInfos);
            // The indexer looks the field up by property name, so renaming the PropertyName field
            // in the detail layout fails here before the type check.
            Assert.IsInstanceOf(typeof(ITextBox), fieldInfos["PropertyName"].ControlMapper.Control);
            // The extended-props panel must also be built at construction time, not lazily on the
            // first BusinessObject assignment.
            Assert.IsNotNull(propertyEditorControl.ExtendedPropsPanelInfo);
        }

        /// <summary>
        /// Verifies that the editor's BusinessObject and both panel infos stay in step, both before
        /// and after an assignment.
        /// </summary>
        [Test]
        public void TestBusinessObjectIsSameAsOneInPanelInfo()
        {
            //---------------Set up test pack-------------------
            DMPropertyEditorControl propertyEditorControl = new DMPropertyEditorControl(GetControlFactory());
            //---------------Assert Pre-conditions---------------
            Assert.AreEqual(propertyEditorControl.BusinessObject,
                            propertyEditorControl.DetailPanelInfo.BusinessObject);
            //---------------Execute Test ----------------------
            DMProperty clIsPropertyTest = new DMProperty();
            // A bare new DMProperty with no class or solution is enough here; the assertions only
            // compare object identity.
            propertyEditorControl.BusinessObject = clIsPropertyTest;
            //---------------Test Result -----------------------
            Assert.AreSame(clIsPropertyTest, propertyEditorControl.BusinessObject);
            // AreSame checks reference identity, so the panel must hold the very object assigned,
            // not a copy.
            Assert.AreSame(clIsPropertyTest, propertyEditorControl.DetailPanelInfo.BusinessObject);
            // The extended-props panel receives the same instance as the detail panel from the one
            // assignment.
            Assert.AreSame(clIsPropertyTest, propertyEditorControl.ExtendedPropsPanelInfo.BusinessObject);
        }

        /// <summary>
        /// Marked Ignore, so NUnit reports it as ignored and never runs the body. It checks that
        /// the ClassNameBO error text is empty before DisplayErrors and non-empty after it.
        /// </summary>
        [Test, Ignore("Changing how this works")]
        public void Test_DisplayErrors()
        {
            //---------------Set up test pack-------------------
            DMPropertyEditorControl propertyEditorControl = new DMPropertyEditorControl(GetControlFactory());
            // A DMClass, not a DMProperty, is assigned here as the business object.
            DMClass clIsClass = new DMClass();
            propertyEditorControl.BusinessObject = clIsClass;
            // The error provider on the field's control mapper is what DisplayErrors and
            // ClearErrors are expected to write to and clear.
            PanelInfo.FieldInfo classNameField = propertyEditorControl.DetailPanelInfo.FieldInfos["ClassNameBO"];
            //---------------Assert Precondition----------------
            Assert.IsFalse(classNameField.ControlMapper.ErrorProvider.GetError(classNameField.InputControl).Length > 0);
            //---------------Execute Test ----------------------
            propertyEditorControl.DisplayErrors();
            //---------------Test Result -----------------------
            Assert.IsTrue(classNameField.ControlMapper.ErrorProvider.GetError(classNameField.InputControl).Length > 0);
        }

        /// <summary>
        /// Also ignored. It first puts error text in place with DisplayErrors, then expects
        /// ClearErrors to empty it.
        /// </summary>
        [Test, Ignore("Changing how this works")]
        public void Test_ClearErrors()
        {
            //---------------Set up test pack-------------------
            DMPropertyEditorControl propertyEditorControl = new DMPropertyEditorControl(GetControlFactory());
            DMClass clIsClass = new DMClass();
            propertyEditorControl.BusinessObject = clIsClass;
            PanelInfo.FieldInfo classNameField = propertyEditorControl.DetailPanelInfo.FieldInfos["ClassNameBO"];
            // DisplayErrors must run before the precondition, or the assertion that error text
            // exists would fail before ClearErrors is reached.
            propertyEditorControl.DisplayErrors();
            //---------------Assert Precondition----------------
            Assert.IsTrue(classNameField.ControlMapper.ErrorProvider.GetError(classNameField.InputControl).Length > 0);
            //---------------Execute Test ----------------------
            propertyEditorControl.ClearErrors();
            //---------------Test Result -----------------------
            Assert.IsFalse(classNameField.ControlMapper.ErrorProvider.GetError(classNameField.InputControl).Length > 0);
        }

        /// <summary>
        /// Builds saved DMPropertyType records, then checks that the combo gets one item per loaded
        /// type plus one extra.
        /// </summary>
        [Test]
        public void Test_PropertyTypeComboBox_HasCorrectNoItems()
        {
            //---------------Set up test pack-------------------
            ClassDef.ClassDefs.Clear();
            // The class definitions are cleared and reloaded from the BOBroker XML so the loader
            // below has a DMPropertyType definition to work from.
            ClassDef.ClassDefs.Add(new XmlClassDefsLoader(BOBroker.GetClassDefsXml(), new DtdLoader())
                                       .LoadClassDefs());
            // Three types are saved, so the loader below finds at least three records.
            TestUtilsShared.CreateSavedPropertyTypeInfo();
            TestUtilsShared.CreateSavedPropertyTypeInfo();
            TestUtilsShared.CreateSavedPropertyTypeInfo();
            // Empty criteria and empty order string load every saved DMPropertyType.
            BusinessObjectCollection<DMPropertyType> typeTypes = BORegistry.DataAccessor.BusinessObjectLoader.GetBusinessObjectCollection<DMPropertyType>("", "");
            DMPropertyEditorControl propertyEditorControl = new DMPropertyEditorControl(GetControlFactory());
            IPanelInfo detailPanelInfo = propertyEditorControl.DetailPanelInfo;
            PanelInfo.FieldInfo typeFld = detailPanelInfo.FieldInfos["PropertyTypeID"];
            // Without at least one type the count check below would compare against a count of
            // only one and prove little.
            Assert.IsTrue(typeTypes.Count > 0);
            //---------------Execute Test ----------------------
            propertyEditorControl.BusinessObject = new DMProperty();
            // The field's control is an extended combo, so the cast reaches the inner ComboBox to
            // count its items. For example, with three types loaded the combo must hold four
            // items.
            int comboboxItemsCount = ((IExtendedComboBox)typeFld.ControlMapper.Control).ComboBox.Items.Count;
            //---------------Test Result -----------------------
            Assert.AreEqual(typeTypes.Count + 1, comboboxItemsCount, "Should have loaded the PropertyTypes into the Combo Box");
        }

        /// <summary>
        /// Unlike the test above, the types come from the owning solution's PropertyTypes
        /// collection, not from a database load.
        /// </summary>
        [Test]
        public void Test_SetProperty_ShouldLoadPropertyTypeCombo_WithSolutionPropertyTypes()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            // Creating the property through the class's Properties collection links it to dmClass,
            // and through dmClass to its solution.
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            IDMSolution dmSolution = dmClass.Solution;
            BusinessObjectCollection<DMPropertyType> propTypes = dmSolution.PropertyTypes;
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            IComboBox propertyTypeCombo = ctl.PropertyTypeCombo;
            //---------------Assert Precondition----------------
            Assert.AreEqual(0, propertyTypeCombo.Items.Count);
            // A valid class's solution must already carry property types, so the +1 comparison
            // below tests a real load.
            Assert.IsTrue(propTypes.Count > 0);
            //---------------Execute Test ----------------------
            ctl.BusinessObject = prop;
            //---------------Test Result -----------------------
            Assert.AreEqual(propTypes.Count + 1, propertyTypeCombo.Items.Count);
            // The tests read index 1 as the first real type, so the extra item counted by the +1
            // sits at index 0.
            ComboPair comboPair = (ComboPair)propertyTypeCombo.Items[1];
            object val = comboPair.Value;
            // The combo value must be a string holding a Guid; new Guid throws FormatException on
            // any other string, and a non-string value fails the cast.
            Guid guid = new Guid((string) val);
            // Find looks the type up by its Guid; a null result means the combo holds a type that
            // is not in this solution.
            DMPropertyType propTyypeInCollection = propTypes.Find(guid);
            Assert.IsNotNull(propTyypeInCollection);
        }

        /// <summary>
        /// Checks that assigning the property also hands it to the prop rule control.
        /// </summary>
        [Test]
        public void Test_SetProperty_ShouldSetPropertyRules()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            //---------------Assert Precondition----------------
            Assert.AreNotSame(prop, ctl.BusinessObject);
            // The precondition proves the rule control did not already hold this property before
            // the assignment.
            Assert.AreNotSame(prop, ctl.PropRuleControl.BusinessObject);
            //---------------Execute Test ----------------------
            ctl.BusinessObject = prop;
            //---------------Test Result -----------------------
            Assert.AreSame(prop, ctl.BusinessObject);
            Assert.AreSame(prop, ctl.PropRuleControl.BusinessObject);
        }

        /// <summary>
        /// Reaches the lookup selector by walking the control tree instead of through a property
        /// accessor.
        /// </summary>
        [Test]
        public void Test_SetProperty_ShouldSetLookupListControl()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            // This walk depends on the group box being named "Property Rules", the tab control
            // being its first child, the Lookup List tab sitting at index 2 and the selector being
            // that page's first control. Any reordering throws InvalidCastException or an index
            // error.
            IGroupBox groupBox = (IGroupBox)ctl.Controls["Property Rules"];
            ITabControl tabControl = (ITabControl)groupBox.Controls[0];
            ITabPage tabPage = tabControl.TabPages[2];
            LookupTypeSelectorControl ctlPropRule = (LookupTypeSelectorControl)tabPage.Controls[0];
            //---------------Assert Precondition----------------
            Assert.AreNotSame(prop, ctlPropRule.DMProperty);
            //---------------Execute Test ----------------------
            ctl.BusinessObject = prop;
            //---------------Test Result -----------------------
            Assert.AreSame(prop, ctlPropRule.DMProperty);
        }

        /// <summary>
        /// Reassignment case: after a first property is shown, a second one from the same class
        /// must replace it everywhere.
        /// </summary>
        [Test]
        public void Test_SetProperty_WhenSetToPreviousProp_ShouldSetPropertyRules()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            // The first assignment happens before prop2 exists, so the preconditions check that
            // the sub-controls still show the old property.
            ctl.BusinessObject = prop;
            DMProperty prop2 = dmClass.Properties.CreateBusinessObject();
            //---------------Assert Precondition----------------
            Assert.AreNotSame(prop2, ctl.BusinessObject);
            Assert.AreNotSame(prop2, ctl.PropRuleControl.BusinessObject);
            // The extended-props panel is checked as well, since it also has to follow each
            // reassignment.
            Assert.AreNotSame(prop2, ctl.ExtendedPropsPanelInfo.BusinessObject);
            //---------------Execute Test ----------------------
            ctl.BusinessObject = prop2;
            //---------------Test Result -----------------------
            Assert.AreSame(prop2, ctl.BusinessObject);
            Assert.AreSame(prop2, ctl.PropRuleControl.BusinessObject);
            // All three places must move to prop2 together after the one assignment.
            Assert.AreSame(prop2, ctl.ExtendedPropsPanelInfo.BusinessObject);
        }

        /// <summary>
        /// Same reassignment case for the lookup selector, reached through the same control-tree
        /// walk as above.
        /// </summary>
        [Test]
        public void Test_SetProperty_WhenSetToPreviousProp_ShouldSetLookupList()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            ctl.BusinessObject = prop;
            DMProperty prop2 = dmClass.Properties.CreateBusinessObject();
            IGroupBox groupBox = (IGroupBox)ctl.Controls["Property Rules"];
            ITabControl tabControl = (ITabControl)groupBox.Controls[0];
            ITabPage tabPage = tabControl.TabPages[2];
            LookupTypeSelectorControl ctlPropRule = (LookupTypeSelectorControl)tabPage.Controls[0];
            //---------------Assert Precondition----------------
            Assert.AreNotSame(prop2, ctlPropRule.DMProperty);
            // Confirms the first assignment really reached the selector, so the later change to
            // prop2 proves a reassignment rather than a first assignment.
            Assert.AreSame(prop, ctlPropRule.DMProperty);
            //---------------Execute Test ----------------------
            ctl.BusinessObject = prop2;
            //---------------Test Result -----------------------
            Assert.AreSame(prop2, ctlPropRule.DMProperty);
        }

        /// <summary>
        /// Switching to a property from another solution must reload the combo with that solution's
        /// types.
        /// </summary>
        [Test]
        public void Test_ResetProperty_WithDiffSolution_ShouldLoadPropertyTypeCombo_WithSolutionPropertyTypes()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            DMSolution dmSolution = (DMSolution) dmClass.Solution;
            BusinessObjectCollection<DMPropertyType> propTypes = dmSolution.PropertyTypes;
            // The object initializer sets BusinessObject right after construction, so the combo is
            // already loaded when the preconditions run.
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory()){ BusinessObject = prop};
            IComboBox propertyTypeCombo = ctl.PropertyTypeCombo;
            //---------------Assert Precondition----------------
            Assert.AreEqual(propTypes.Count + 1, propertyTypeCombo.Items.Count);
            ComboPair comboPair = (ComboPair)propertyTypeCombo.Items[1];
            object val = comboPair.Value;
            Guid guid = new Guid((string) val);
            DMPropertyType propTyypeInCollection = propTypes.Find(guid);
            Assert.IsNotNull(propTyypeInCollection);
            //---------------Execute Test ----------------------
            DMClass dmClass2 = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop2 = dmClass2.Properties.CreateBusinessObject();
            DMSolution dmSolution2 = (DMSolution)dmClass2.Solution;
            propTypes = dmSolution2.PropertyTypes;
            ctl.BusinessObject = prop2;
            // PropertyTypeCombo is read again after the reassignment rather than reusing the
            // earlier reference.
            propertyTypeCombo = ctl.PropertyTypeCombo;
            //---------------Test Result -----------------------
            Assert.AreEqual(propTypes.Count + 1, propertyTypeCombo.Items.Count);
            ComboPair comboPair2 = (ComboPair)propertyTypeCombo.Items[1];
            object val2 = comboPair2.Value;
            Guid guid2 = new Guid((string) val2);
            DMPropertyType propTyypeInCollection2 = propTypes.Find(guid2);
            Assert.IsNotNull(propTyypeInCollection2);
            // The first item now comes from the second solution's collection, so it must be a
            // different object from the first solution's type.
            Assert.AreNotSame(propTyypeInCollection, propTyypeInCollection2);
        }

        /// <summary>
        /// Reassigning to a property of the same solution must leave the combo holding the same
        /// types.
        /// </summary>
        [Test]
        public void Test_ResetProperty_SameSolution_ShouldNotChangePropertyTypeItems()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            DMSolution dmSolution = (DMSolution)dmClass.Solution;
            BusinessObjectCollection<DMPropertyType> propTypes = dmSolution.PropertyTypes;
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            // The combo reference is taken before any assignment and never read again, so the
            // checks after the reassignment inspect that same combo.
            IComboBox propertyTypeCombo = ctl.PropertyTypeCombo;

            // After this assignment the combo holds one item per type in the solution plus the
            // extra entry at index 0.
            ctl.BusinessObject = prop;
            //---------------Assert Precondition----------------
            Assert.AreEqual(propTypes.Count + 1, propertyTypeCombo.Items.Count);
            ComboPair comboPair = (ComboPair)propertyTypeCombo.Items[1];
            object val = comboPair.Value;
            Guid guid = new Guid((string) val);
            DMPropertyType propTyypeInCollection = propTypes.Find(guid);
            Assert.IsNotNull(propTyypeInCollection);
            //---------------Execute Test ----------------------
            DMProperty prop2 = dmClass.Properties.CreateBusinessObject();
            // prop2 shares dmClass and so the same solution; the count and first-item checks that
            // follow must still match propTypes.
            ctl.BusinessObject = prop2;
            //---------------Test Result -----------------------
            Assert.AreEqual(propTypes.Count + 1, propertyTypeCombo.Items.Count);
            comboPair = (ComboPair)propertyTypeCombo.Items[1];
            val = comboPair.Value;
            guid = new Guid((string) val);
            propTyypeInCollection = propTypes.Find(guid);
            Assert.IsNotNull(propTyypeInCollection);
        }

        /// <summary>
        /// Pins the order, names, captions and contents of the three tab pages that other tests
        /// reach by index.
        /// </summary>
        [Test]
        public void Test_RulesGroupBox_ShouldContainTabControlWithRulesAndLLUp()
        {
            //---------------Set up test pack-------------------
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            // The group box is found by its control name; a rename leaves null here and the next
            // line fails.
            IGroupBox groupBox = (IGroupBox)ctl.Controls["Property Rules"];
            Assert.IsInstanceOf(typeof(ITabControl), groupBox.Controls[0]);
            ITabControl tabControl = (ITabControl)groupBox.Controls[0];
            //---------------Execute Test ----------------------
            Assert.AreEqual(3, tabControl.TabPages.Count);
            ITabPage propertyPage = tabControl.TabPages[0];
            //---------------Test Result -----------------------
            Assert.AreEqual("Extended Props", propertyPage.Name);
            // Each page's Name and Text are the same string.
            Assert.AreEqual("Extended Props", propertyPage.Text);
            //---------------Execute Test ----------------------
            ITabPage propRulePage = tabControl.TabPages[1];
            //---------------Test Result -----------------------
            Assert.AreEqual("Prop Rules", propRulePage.Name);
            Assert.AreEqual("Prop Rules", propRulePage.Text);
            Assert.IsInstanceOf(typeof(DMPropRuleControl), propRulePage.Controls[0]);
            //---------------Execute Test ----------------------
            ITabPage lookupListPage = tabControl.TabPages[2];
            //---------------Test Result -----------------------
            Assert.AreEqual("Lookup List", lookupListPage.Name);
            Assert.AreEqual("Lookup List", lookupListPage.Text);
            Assert.IsInstanceOf(typeof(LookupTypeSelectorControl), lookupListPage.Controls[0]);
            // The Extended Props page holds a plain panel as its first control, which the
            // extended-props panel info lays out its fields on.
            Assert.IsInstanceOf(typeof(IPanel), propertyPage.Controls[0]);
        }

        /// <summary>
        /// The property type mapper needs the solution to know which property types to offer; this
        /// checks that assigning a property supplies it.
        /// </summary>
        [Test]
        public void Test_SetBusinessObject_ShouldSetDMSolution_ForPropertyTypeMapper()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            //---------------Assert Preconditions----------------
            PanelInfo.FieldInfo fieldInfo = ctl.PropertyTypeFieldInfo;
            // ControlMapper is checked to be a PropertyTypeMapper before the cast, so a different
            // mapper fails the assertion instead of throwing InvalidCastException.
            Assert.IsInstanceOf(typeof (PropertyTypeMapper), fieldInfo.ControlMapper);
            PropertyTypeMapper mapper = (PropertyTypeMapper) fieldInfo.ControlMapper;
            // A new editor has no solution on the mapper until a property is assigned.
            Assert.IsNull(mapper.DMSolution);
            //---------------Execute Test ----------------------
            ctl.BusinessObject = prop;
            //---------------Test Result -----------------------
            Assert.IsNotNull(mapper.DMSolution);
            // The mapper gets the solution that owns the property's class, reached through
            // dmClass.Solution.
            Assert.AreSame(dmClass.Solution, mapper.DMSolution);
        }

        /// <summary>
        /// A property created this way defaults to System.String, which must leave the
        /// AutoIncrementing field disabled.
        /// </summary>
        [Test]
        public void Test_SetBusinessObject_ShouldDisableAutoIncrementingField_WhenNotIntPropertyType()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            //---------------Assert Preconditions----------------
            Assert.AreEqual("System.String", prop.PropertyTypeString);
            //---------------Execute Test ----------------------
            ctl.BusinessObject = prop;
            //---------------Test Result -----------------------
            PanelInfo.FieldInfo fieldInfo = ctl.ExtendedPropsPanelInfo.FieldInfos["AutoIncrementing"];
            // The AutoIncrementing field lives in the extended-props panel, not the detail panel.
            Assert.IsNotNull(fieldInfo);
            // Both the label and the input control are disabled, not only the input.
            Assert.IsFalse(fieldInfo.LabelControl.Enabled);
            Assert.IsFalse(fieldInfo.InputControl.Enabled);
        }

        /// <summary>
        /// Setting the type to System.Int64 before assignment must leave both the AutoIncrementing
        /// label and input enabled.
        /// </summary>
        [Test]
        public void Test_SetBusinessObject_ShouldEnableAutoIncrementingField_WhenIntPropertyType()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMProperty prop = dmClass.Properties.CreateBusinessObject();
            // The type is set before the editor sees the property, so this checks the state
            // applied during the assignment, not a reaction to a later change.
            prop.PropertyTypeString = "System.Int64";
            DMPropertyEditorControl ctl = new DMPropertyEditorControl(GetControlFactory());
            //---------------Assert Preconditions----------------
            Assert.AreEqual("System.Int64", prop.PropertyTypeString);
            //---------------Execute Test ----------------------
            ctl.BusinessObject = prop;
            //---------------Test Result -----------------------
            PanelInfo.FieldInfo fieldInfo = ctl.ExtendedPropsPanelInfo.FieldInfos["AutoIncrementing"];
            // Looked up by name, so a rename of the AutoIncrementing field fails here before the
            // enabled checks.
            Assert.IsNotNull(fieldInfo);
            // Both the label and the input must be enabled for an integer property type.
            Assert.IsTrue(fieldInfo.LabelControl.Enabled);
            Assert.IsTrue(fieldInfo.InputControl.Enabled);
        }
    }
}
