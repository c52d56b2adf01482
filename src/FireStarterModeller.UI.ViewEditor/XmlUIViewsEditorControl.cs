using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// The UI views editor of a class: a <see cref="UIViewsEditorControl"/> made of a view selector, an XML editor and a
    /// preview, over the class-def XML of the model (<see cref="DMToClassDefsXmlConverter"/>) and the entity class defs
    /// that the preview shows (<see cref="DMToEntityClassDefsConverter"/>). The XML of an element made with the selector's
    /// add-element form is inserted into the XML editor.
    /// </summary>
    public class XmlUIViewsEditorControl : UserControlWin, IUIViewsEditor
    {
        /// <summary>
        /// Constructor to initialise the editor
        /// </summary>
        /// <param name="controlFactory">The control factory to use</param>
        /// <param name="formsController">The forms controller that shows the solution's errors before a preview</param>
        public XmlUIViewsEditorControl(IControlFactory controlFactory, IFireStarterFormsController formsController)
        {
            ControlFactory = controlFactory;
            FormsController = formsController;
            // One converter is shared by the selector and the XML editor, so copied views, added
            // elements and edited views are all written the same way.
            var converter = new DMToClassDefsXmlConverter();
            var xmlEditor = (TextBoxWin) controlFactory.CreateTextBoxMultiLine(20);
            // No wrapping, both scroll bars and a monospace font keep XML lines and indentation as
            // typed.
            xmlEditor.WordWrap = false;
            xmlEditor.ScrollBars = ScrollBars.Both;
            xmlEditor.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, xmlEditor.Font.Size);
            UIViewSelectorControl = new UIViewSelectorControl(controlFactory, converter);
            UIXmlEditorControl = new UIXmlEditorControl(controlFactory, converter, xmlEditor);
            UIViewsEditorControl = new UIViewsEditorControl(controlFactory, formsController, UIXmlEditorControl,
                new UIPreviewControl(controlFactory), UIViewSelectorControl, new DMToEntityClassDefsConverter());
            // The added element's XML replaces the editor's current selection, or is inserted at
            // the caret when nothing is selected.
            UIViewSelectorControl.XMLCreatedToInsert += (sender, e) => xmlEditor.SelectedText = e.Value;
            controlFactory.CreateBorderLayoutManager(this).AddControl(UIViewsEditorControl, BorderLayoutManager.Position.Centre);
            // The editor stays disabled until EditUIViews is given a class.
            Enabled = false;
        }

        /// <summary>
        /// Gets the control factory that creates the editor's controls
        /// </summary>
        public IControlFactory ControlFactory { get; private set; }

        /// <summary>
        /// Gets the forms controller that shows the solution's errors before a preview
        /// </summary>
        public IFireStarterFormsController FormsController { get; private set; }

        /// <summary>
        /// Gets or sets the control that edits the views
        /// </summary>
        public IUIViewsEditorControl UIViewsEditorControl { get; set; }

        /// <summary>
        /// Gets the control that selects, creates and deletes the views
        /// </summary>
        public UIViewSelectorControl UIViewSelectorControl { get; private set; }

        /// <summary>
        /// Gets the control that edits the XML of the selected view
        /// </summary>
        public UIXmlEditorControl UIXmlEditorControl { get; private set; }

        /// <summary>
        /// Shows the views of the class for editing; with no class the editor is disabled.
        /// </summary>
        public void EditUIViews(DMClass dmClass)
        {
            // A null class passes a null collection, which clears the selection and leaves the
            // selector disabled.
            UIViewsEditorControl.EditUIViews(dmClass == null ? null : dmClass.UIViews);
            Enabled = dmClass != null;
        }
    }
}
