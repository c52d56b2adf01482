/*
 * Runs a dialog that turns a chosen UI view element into class-def XML. Picking a type in the
 * combo box creates a new object of that type and shows its "default" UI form in the fields panel.
 * Pressing Add applies the edited values, converts the object through the injected converter, and
 * leaves the XML in XMLToInsert with an OK result. Cancel leaves an empty string with a Cancel
 * result. Choosing another type replaces the object and panel, so anything entered for the earlier
 * type is dropped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// The form on which the user chooses an element type of a UI view (grid column, form field...), fills in its
    /// fields and adds it: the element's class-def XML is then <see cref="XMLToInsert"/>; on cancel it is empty.
    /// </summary>
    public class UIViewAddElementForm : FormWin, IUIViewAddElementForm
    {
        /// <summary>
        /// Maps each name listed in the combo box to a factory that makes a new, unsaved element.
        /// Both parameter entries build a UIParameter, so they only differ in the label the user
        /// picks.
        /// </summary>
        private static readonly Dictionary<string, Func<IBusinessObject>> ElementTypes = new Dictionary<string, Func<IBusinessObject>>
        {
            {"Grid Column", () => new UIGridColumnInfo()},
            {"Form Field", () => new UIField()},
            {"Grid", () => new UIGridInfo()},
            {"Form", () => new UIFormInfo()},
            {"Grid Filter", () => new UIGridFilter()},
            {"Grid Filter Property", () => new UIGridFilterProp()},
            {"UI", () => new UIView()},
            {"Form Tab", () => new UITab()},
            {"Form Column", () => new UIColumnLayout()},
            {"Form Field Parameter", () => new UIParameter()},
            {"Grid Column Parameter", () => new UIParameter()},
        };

        private readonly IControlFactory _controlFactory;
        private readonly IDMToClassDefsXmlConverter _converter;

        /// <summary>
        /// Constructor to initialise the form
        /// </summary>
        /// <param name="controlFactory">The control factory to use</param>
        /// <param name="converter">The converter that writes the new element as class-def XML</param>
        public UIViewAddElementForm(IControlFactory controlFactory, IDMToClassDefsXmlConverter converter)
        {
            _controlFactory = controlFactory;
            _converter = converter;
            Text = "Add Element";
            ClientSize = new System.Drawing.Size(420, 330);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

            ILabel label = controlFactory.CreateLabel("Element type:");
            label.Location = new System.Drawing.Point(10, 13);
            ElementsComboBox = controlFactory.CreateComboBox();
            ElementsComboBox.Location = new System.Drawing.Point(110, 10);
            ElementsComboBox.Width = 300;
            ((ComboBox) ElementsComboBox).DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are exactly the dictionary's keys. With the drop-down-list style set
            // above, the selected item is always a key that ShowElementFields can look up.
            foreach (string elementType in ElementTypes.Keys) ElementsComboBox.Items.Add(elementType);
            FieldsPanel = controlFactory.CreatePanel();
            FieldsPanel.Location = new System.Drawing.Point(10, 40);
            FieldsPanel.Size = new System.Drawing.Size(400, 245);
            ((Control) FieldsPanel).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Buttons = controlFactory.CreateButtonGroupControl();
            // Closing with an empty string tells the caller there is nothing to insert.
            CancellingButton = Buttons.AddButton("Cancel", (sender, e) => CloseWith("", Habanero.Faces.Base.DialogResult.Cancel));
            AddButton = Buttons.AddButton("Add", (sender, e) => AddElement());
            // Add must stay disabled until a type is chosen, because AddElement uses PanelInfo and
            // BusinessObject, which only ShowElementFields sets.
            AddButton.Enabled = false;
            Controls.Add((Control) label);
            Controls.Add((Control) ElementsComboBox);
            Controls.Add((Control) FieldsPanel);
            Controls.Add((Control) Buttons);
            Buttons.Dock = Habanero.Faces.Base.DockStyle.Bottom;
            ((ComboBox) ElementsComboBox).SelectedIndexChanged += (sender, e) => ShowElementFields();
        }

        public IComboBox ElementsComboBox { get; private set; }
        public IPanel FieldsPanel { get; private set; }
        public IBusinessObject BusinessObject { get; set; }
        public IPanelInfo PanelInfo { get; private set; }
        public string XMLToInsert { get; set; }
        public IButtonGroupControl Buttons { get; private set; }
        public IButton AddButton { get; private set; }
        public IButton CancellingButton { get; private set; }

        private void ShowElementFields()
        {
            // Each selection builds a fresh object, even if the same type is chosen again.
            BusinessObject = ElementTypes[(string) ElementsComboBox.SelectedItem]();
            IUIForm uiForm = ((ClassDef) BusinessObject.ClassDef).GetUIDef("default").UIForm;
            PanelInfo = new PanelBuilder(_controlFactory).BuildPanelForForm(uiForm);
            PanelInfo.BusinessObject = BusinessObject;
            FieldsPanel.Controls.Clear();
            FieldsPanel.Controls.Add(PanelInfo.Panel);
            AddButton.Enabled = true;
        }

        private void AddElement()
        {
            // Copies the values in the controls onto the object first, so the XML reflects what
            // the user typed rather than the object's defaults.
            PanelInfo.ApplyChangesToBusinessObject();
            // The cast requires every element type in ElementTypes to be a model element. An entry
            // whose object is not one would throw here instead of closing.
            CloseWith(_converter.ConvertToXml((IModelElement) BusinessObject), Habanero.Faces.Base.DialogResult.OK);
        }

        private void CloseWith(string xmlToInsert, Habanero.Faces.Base.DialogResult dialogResult)
        {
            // The XML is stored before the form closes, so the caller can read it once the dialog
            // returns, alongside the dialog result.
            XMLToInsert = xmlToInsert;
            ((IFormHabanero) this).DialogResult = dialogResult;
            Close();
        }
    }
}
