/*
 * Tests for the dialog that adds a UI element: each test builds its own UIViewAddElementForm from
 * a partially mocked Windows control factory, picks an element type in ElementsComboBox, and
 * checks what the form does in response. Choosing an item fills FieldsPanel, creates a business
 * object of the matching type shared with PanelInfo, and enables AddButton. Clicking a button sets
 * XMLToInsert. The XML tests must select an element before they read or cast BusinessObject, set
 * values on it, and call Show before PerformClick. Only those tests pass a
 * DMToClassDefsXmlConverter; the others pass null.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.UI.ViewEditor;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Test;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI.ViewEditor
{
    /// <summary>
    /// Tests the <see cref="UIViewAddElementForm"/> class
    /// </summary>
    [TestFixture]
    public class TestUIViewAddElementForm
    {
        /// <summary>
        /// Runs once before any test in the fixture, ahead of the per-test setup below.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            // Shared UI test preparation is kept in UITestUtils so this fixture and others start
            // from the same state.
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Runs before every test, so each test starts from the state UITestUtils sets up rather
        /// than from whatever an earlier test left behind.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Every test builds its form with this factory, so every form gets the same canned
        /// message-box answer.
        /// </summary>
        private static IControlFactory GetControlFactory()
        {
            // A Rhino Mocks partial mock runs the real ControlFactoryWin code for any call that is
            // not stubbed, so the form still gets real Windows controls.
            ControlFactoryWin win = MockRepository.GeneratePartialMock<ControlFactoryWin>();
            // Stubs match on argument values, so only a call with exactly this text, caption,
            // buttons and icon is answered Yes without a dialog appearing; any other message box
            // goes to the real implementation.
            win.Stub(dl => dl.ShowMessageBox("Are you sure you want to delete this UI View?", "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Error)).Return(DialogResult.Yes);
            return win;
        }

        /// <summary>
        /// Empty arrange, precondition, act, verify and tear-down layout that the other tests
        /// follow; with no asserts it always passes.
        /// </summary>
        [Test]
        public void Test_Template()
        {
            //---------------Set up test pack-------------------

            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------

            //---------------Test Result Verification----------

            //---------------Tear Down -------------------------
        }

        [Test]
        public void Test_Construction()
        {
            //---------------Set up test pack-------------------

            //---------------Execute Test ----------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            
            //---------------Test Result Verification----------
            Assert.IsInstanceOf(typeof(IFormHabanero), form);
            // Four top-level controls are expected. Indices 1 to 3 are matched to the exposed
            // properties below, and the control at index 0 is only counted.
            Assert.AreEqual(4, form.Controls.Count);
            // AreSame checks reference identity, so the property must return the very child
            // control at that index, not a copy or a new wrapper.
            Assert.AreSame(form.Controls[1], form.ElementsComboBox);
            Assert.AreSame(form.Controls[2], form.FieldsPanel);
            Assert.AreSame(form.Controls[3], form.Buttons);
            // The button strip holds exactly two buttons, with Cancel at index 0 and Add at index
            // 1.
            Assert.AreEqual(2, form.Buttons.Controls.Count);
            Assert.AreSame(form.Buttons.Controls[0], form.CancellingButton);
            Assert.AreSame(form.Buttons.Controls[1], form.AddButton);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// The eleven names listed here must all be offered. The count check plus a per-item
        /// membership check makes the order of items irrelevant.
        /// </summary>
        [Test]
        public void Test_Construction_ComboBoxContainsElements()
        {
            //---------------Set up test pack-------------------
            string[] contents = new[] { "Grid Column", 
                                                        "Form Field", 
                                                        "Grid", 
                                                        "Form", 
                                                        "Grid Filter", 
                                                        "Grid Filter Property",
                                                        "UI", 
                                                        "Form Tab", 
                                                        "Form Column",
                                                        "Form Field Parameter",
                                                        "Grid Column Parameter" };

            //---------------Execute Test ----------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);

            //---------------Test Result Verification----------
            Assert.AreEqual(contents.Length, form.ElementsComboBox.Items.Count);
            // Each item is compared by its ToString text, so items may be plain strings or objects
            // whose ToString gives the display name.
            foreach(var item in form.ElementsComboBox.Items)
            {
                // NUnit's Assert.Contains takes the expected item first and the collection second.
                Assert.Contains(item.ToString(), contents);
            }
            //---------------Tear Down -------------------------          
        }

        /// <summary>
        /// Choosing "Grid Column" must build at least one editing control inside the first child of
        /// FieldsPanel.
        /// </summary>
        [Test]
        public void Test_ChooseColumn_CreatesFields()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // The panel must be empty before a choice is made. The controls read after selection
            // therefore come from the selection, and Controls[0] would throw if nothing had been
            // added.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);
            
            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Grid Column";

            //---------------Test Result Verification----------
            IControlCollection fieldControls = form.FieldsPanel.Controls[0].Controls;
            // LessOrEqual(1, n) asserts 1 <= n, so this requires at least one field control, not
            // at most one.
            Assert.LessOrEqual(1, fieldControls.Count);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Same check as the Grid Column test, for the "Form Field" element.
        /// </summary>
        [Test]
        public void Test_ChooseField_CreatesFields()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, as in the other CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Form Field";

            //---------------Test Result Verification----------
            IControlCollection fieldControls = form.FieldsPanel.Controls[0].Controls;
            // At least one field control must appear for the chosen element.
            Assert.LessOrEqual(1, fieldControls.Count);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Same check for the "Grid" element.
        /// </summary>
        [Test]
        public void Test_ChooseGrid_CreatesFields()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, as in the other CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Grid";

            //---------------Test Result Verification----------
            IControlCollection fieldControls = form.FieldsPanel.Controls[0].Controls;
            // At least one field control must appear for the chosen element.
            Assert.LessOrEqual(1, fieldControls.Count);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Same check for the "Form" element.
        /// </summary>
        [Test]
        public void Test_ChooseForm_CreatesFields()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, as in the other CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Form";

            //---------------Test Result Verification----------
            IControlCollection fieldControls = form.FieldsPanel.Controls[0].Controls;
            // At least one field control must appear for the chosen element.
            Assert.LessOrEqual(1, fieldControls.Count);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Same check for the "Grid Filter" element.
        /// </summary>
        [Test]
        public void Test_ChooseFilter_CreatesFields()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, as in the other CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Grid Filter";

            //---------------Test Result Verification----------
            IControlCollection fieldControls = form.FieldsPanel.Controls[0].Controls;
            // At least one field control must appear for the chosen element.
            Assert.LessOrEqual(1, fieldControls.Count);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Same check for the "Grid Filter Property" element.
        /// </summary>
        [Test]
        public void Test_ChooseFilterProp_CreatesFields()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, as in the other CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Grid Filter Property";

            //---------------Test Result Verification----------
            IControlCollection fieldControls = form.FieldsPanel.Controls[0].Controls;
            // At least one field control must appear for the chosen element.
            Assert.LessOrEqual(1, fieldControls.Count);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Same check for the "UI" element.
        /// </summary>
        [Test]
        public void Test_ChooseUI_CreatesFields()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, as in the other CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "UI";

            //---------------Test Result Verification----------
            IControlCollection fieldControls = form.FieldsPanel.Controls[0].Controls;
            // At least one field control must appear for the chosen element.
            Assert.LessOrEqual(1, fieldControls.Count);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Same check for the "Form Field Parameter" element.
        /// </summary>
        [Test]
        public void Test_ChooseFormFieldParameter_CreatesFields()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, as in the other CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Form Field Parameter";

            //---------------Test Result Verification----------
            IControlCollection fieldControls = form.FieldsPanel.Controls[0].Controls;
            // At least one field control must appear for the chosen element.
            Assert.LessOrEqual(1, fieldControls.Count);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Same check for the "Grid Column Parameter" element.
        /// </summary>
        [Test]
        public void Test_ChooseGridColumnParameter_CreatesFields()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, as in the other CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Grid Column Parameter";

            //---------------Test Result Verification----------
            IControlCollection fieldControls = form.FieldsPanel.Controls[0].Controls;
            // At least one field control must appear for the chosen element.
            Assert.LessOrEqual(1, fieldControls.Count);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Selecting "Grid Column" must create a UIGridColumnInfo as the form's business object.
        /// </summary>
        [Test]
        public void Test_ChooseColumn_CreatesBO()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, matching the CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Grid Column";

            //---------------Test Result Verification----------
            Assert.IsNotNull(form.BusinessObject);
            // Comparing GetType exactly, rather than IsInstanceOf, means a subclass of
            // UIGridColumnInfo would fail this check.
            Assert.AreEqual(typeof(UIGridColumnInfo), form.BusinessObject.GetType());
            // The panel edits the same instance the form exposes, so values typed into the fields
            // land on the object the Add button later turns into XML.
            Assert.AreSame(form.BusinessObject, form.PanelInfo.BusinessObject);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Selecting "Form Field" must create a UIField bound to the panel.
        /// </summary>
        [Test]
        public void Test_ChooseField_CreatesBO()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Empty before the choice, matching the CreatesFields tests.
            Assert.AreEqual(0, form.FieldsPanel.Controls.Count);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Form Field";

            //---------------Test Result Verification----------
            Assert.IsNotNull(form.BusinessObject);
            // An exact type check, as in the column test.
            Assert.AreEqual(typeof(UIField), form.BusinessObject.GetType());
            // The panel and the form must share this one object.
            Assert.AreSame(form.BusinessObject, form.PanelInfo.BusinessObject);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// XMLToInsert is null until a button is clicked, and Cancel sets it to an empty string, so
        /// null and "" mark different outcomes.
        /// </summary>
        [Test]
        public void Test_CancelButton_ReturnsEmptyString()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);

            //---------------Assert Precondition----------------
            Assert.IsNull(form.XMLToInsert);

            //---------------Execute Test ----------------------
            form.Show();
            // The form is shown first because a WinForms button's PerformClick raises Click only
            // when the button can be selected, which requires it to be visible.
            form.CancellingButton.PerformClick();

            //---------------Test Result Verification----------
            Assert.AreEqual("", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// With nothing chosen in the combo box, there is nothing to build, and Add must start
        /// disabled.
        /// </summary>
        [Test]
        public void Test_AddButton_NoElement_AddDisabled()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);

            //---------------Assert Precondition----------------
            

            //---------------Execute Test ----------------------

            //---------------Test Result Verification----------
            Assert.IsFalse(form.AddButton.Enabled); 
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Enabling is driven by the combo selection: choosing any element turns Add on.
        /// </summary>
        [Test]
        public void Test_AddButton_BecomesEnabledWhenElementChosen()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), null);
            // Confirms the disabled starting state, so the later true comes from the selection.
            Assert.IsFalse(form.AddButton.Enabled);

            //---------------Execute Test ----------------------
            form.ElementsComboBox.SelectedItem = "Form Field";

            //---------------Test Result Verification----------
            Assert.IsTrue(form.AddButton.Enabled);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// The XML tests pass a real DMToClassDefsXmlConverter instead of null, since clicking Add
        /// must produce XML.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForField()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // The selection must come first, because it creates the business object that the lines
            // below cast and fill.
            form.ElementsComboBox.SelectedItem = "Form Field";

            // Random values keep the assertions from passing by chance on a default value.
            String prop = TestUtilsShared.GetRandomString();
            // A nullable bool holds the random value to match the type of the Editable property.
            bool? editable = TestUtilsShared.GetRandomBoolean();
            // The cast throws InvalidCastException if the selection made another type, before the
            // type assertion further down can run.
            UIField assignment = (UIField)form.BusinessObject;
            assignment.PropertyName = prop;
            // These edits go straight to the business object, skipping the panel controls, which
            // works because the panel shares the same instance.
            assignment.Editable = editable;

            // Re-checks after the edits that the selection still holds a UIField.
            Assert.AreEqual(typeof(UIField), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // The assertions look only for attribute fragments, so element names, attribute order
            // and the rest of the XML are not checked.
            form.AddButton.PerformClick();

            //---------------Test Result Verification----------
            StringAssert.Contains("property=\"" + prop + "\"", form.XMLToInsert);
            // bool? ToString gives "True" or "False", so it is lowercased to match the XML form; a
            // null value would give "" and expect editable="".
            StringAssert.Contains("editable=\"" + editable.ToString().ToLower() + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// The same flow for "Grid Column", whose PropertyName and Editable must appear as property
        /// and editable attributes.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForColumn()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // Selecting first creates the UIGridColumnInfo used below.
            form.ElementsComboBox.SelectedItem = "Grid Column";

            // A random property name and flag, as in the field test.
            String prop = TestUtilsShared.GetRandomString();
            bool? editable = TestUtilsShared.GetRandomBoolean();
            // The cast depends on the selection above having produced this type.
            UIGridColumnInfo assignment = (UIGridColumnInfo)form.BusinessObject;
            assignment.PropertyName = prop;
            assignment.Editable = editable;

            // Confirms the object type before the click.
            Assert.AreEqual(typeof(UIGridColumnInfo), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // Shown before the click, as in the other button tests.
            form.AddButton.PerformClick();

            //---------------Test Result Verification----------
            StringAssert.Contains("property=\"" + prop + "\"", form.XMLToInsert);
            // Lowercasing matches the XML spelling of the boolean.
            StringAssert.Contains("editable=\"" + editable.ToString().ToLower() + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// "Grid" maps to UIGridInfo, and its SortColumn must appear as a sortColumn attribute.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForGrid()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // Selecting first creates the UIGridInfo used below.
            form.ElementsComboBox.SelectedItem = "Grid";

            // Cast to set a grid-only property.
            UIGridInfo assignment = (UIGridInfo)form.BusinessObject;
            string sortColumn = TestUtilsShared.GetRandomString();
            // Random sort column text, so the match cannot come from a default.
            assignment.SortColumn = sortColumn;

            // Confirms the object type before the click.
            Assert.AreEqual(typeof(UIGridInfo), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // Shown before the click so PerformClick raises Click.
            form.AddButton.PerformClick();

            
            //---------------Test Result Verification----------
            StringAssert.Contains("sortColumn=\"" + sortColumn + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// "Form" maps to UIFormInfo, whose Title must appear as a title attribute.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForForm()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // Selecting first creates the UIFormInfo used below.
            form.ElementsComboBox.SelectedItem = "Form";

            // Cast to reach the Title property.
            UIFormInfo assignment = (UIFormInfo)form.BusinessObject;
            string title = TestUtilsShared.GetRandomString();
            // A random title value.
            assignment.Title = title;

            // Confirms the object type before the click.
            Assert.AreEqual(typeof(UIFormInfo), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // Shown before the click so PerformClick raises Click.
            form.AddButton.PerformClick();

            //---------------Test Result Verification----------
            StringAssert.Contains("title=\"" + title + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// "Grid Filter" maps to UIGridFilter; an integer Columns value must appear as a columns
        /// attribute.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForFilter()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // Selecting first creates the UIGridFilter used below.
            form.ElementsComboBox.SelectedItem = "Grid Filter";

            // Cast to reach the Columns property.
            UIGridFilter assignment = (UIGridFilter)form.BusinessObject;
            // Bounded between 1 and 10, for example 3, so the expected fragment is columns="3".
            int columns = TestUtilsShared.GetRandomInt(1, 10);
            assignment.Columns = columns;

            // Confirms the object type before the click.
            Assert.AreEqual(typeof(UIGridFilter), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // Shown before the click so PerformClick raises Click.
            form.AddButton.PerformClick();

            //---------------Test Result Verification----------
            StringAssert.Contains("columns=\"" + columns + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// "Grid Filter Property" maps to UIGridFilterProp, and its LabelText is written out under
        /// the attribute name label.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForFilterProp()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // Selecting first creates the UIGridFilterProp used below.
            form.ElementsComboBox.SelectedItem = "Grid Filter Property";

            // Cast to reach LabelText.
            UIGridFilterProp assignment = (UIGridFilterProp)form.BusinessObject;
            string label = TestUtilsShared.GetRandomString();
            // The property name differs from the attribute name, which is what this test pins
            // down.
            assignment.LabelText = label;

            // Confirms the object type before the click.
            Assert.AreEqual(typeof(UIGridFilterProp), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // Shown before the click so PerformClick raises Click.
            form.AddButton.PerformClick();

            //---------------Test Result Verification----------
            StringAssert.Contains("label=\"" + label + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// "UI" maps to UIView, and its ViewName is written out as a name attribute.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForUI()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // Selecting first creates the UIView used below.
            form.ElementsComboBox.SelectedItem = "UI";

            // Cast to reach ViewName.
            UIView assignment = (UIView)form.BusinessObject;
            string name = TestUtilsShared.GetRandomString();
            // A random view name.
            assignment.ViewName = name;

            // Confirms the object type before the click.
            Assert.AreEqual(typeof(UIView), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // Shown before the click so PerformClick raises Click.
            form.AddButton.PerformClick();

            //---------------Test Result Verification----------
            StringAssert.Contains("name=\"" + name + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// "Form Tab" maps to UITab, whose Name must appear as a name attribute.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForFormTab()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // Selecting first creates the UITab used below.
            form.ElementsComboBox.SelectedItem = "Form Tab";

            // Cast to reach Name.
            UITab assignment = (UITab)form.BusinessObject;
            string name = TestUtilsShared.GetRandomString();
            // A random tab name.
            assignment.Name = name;

            // Confirms the object type before the click.
            Assert.AreEqual(typeof(UITab), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // Shown before the click so PerformClick raises Click.
            form.AddButton.PerformClick();

            //---------------Test Result Verification----------
            StringAssert.Contains("name=\"" + name + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// "Form Column" maps to UIColumnLayout, whose integer Width must appear as a width
        /// attribute.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForFormColumn()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // Selecting first creates the UIColumnLayout used below.
            form.ElementsComboBox.SelectedItem = "Form Column";

            // Cast to reach Width.
            UIColumnLayout assignment = (UIColumnLayout)form.BusinessObject;
            // An unbounded random int. It is concatenated into the expected text with int's
            // ToString, so 250 becomes width="250".
            int width = TestUtilsShared.GetRandomInt();
            assignment.Width = width;

            // Confirms the object type before the click.
            Assert.AreEqual(typeof(UIColumnLayout), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // Shown before the click so PerformClick raises Click.
            form.AddButton.PerformClick();

            //---------------Test Result Verification----------
            StringAssert.Contains("width=\"" + width + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// "Form Field Parameter" maps to UIParameter, whose Name must appear as a name attribute.
        /// </summary>
        [Test]
        public void Test_AddButton_GeneratesXMLForFormFieldParameter()
        {
            //---------------Set up test pack-------------------
            IUIViewAddElementForm form = new UIViewAddElementForm(GetControlFactory(), new DMToClassDefsXmlConverter());
            // Selecting first creates the UIParameter used below.
            form.ElementsComboBox.SelectedItem = "Form Field Parameter";

            // Cast to reach Name.
            UIParameter assignment = (UIParameter)form.BusinessObject;
            string name = TestUtilsShared.GetRandomString();
            // A random parameter name.
            assignment.Name = name;

            // Confirms the object type before the click.
            Assert.AreEqual(typeof(UIParameter), form.BusinessObject.GetType());
            //---------------Execute Test ----------------------
            form.Show();
            // Shown before the click so PerformClick raises Click.
            form.AddButton.PerformClick();

            //---------------Test Result Verification----------
            StringAssert.Contains("name=\"" + name + "\"", form.XMLToInsert);
            //---------------Tear Down -------------------------
        }
    }
}
