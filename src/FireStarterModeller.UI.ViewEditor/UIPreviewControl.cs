using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// Shows a preview of a UI view's grid (an empty grid with the view's columns) or of its form (the view's fields,
    /// editing a new entity of the class).
    /// </summary>
    public class UIPreviewControl : UserControlWin, IUIPreviewControl
    {
        private readonly IControlFactory _controlFactory;

        /// <summary>
        /// Constructor to initialise the preview
        /// </summary>
        /// <param name="controlFactory">The control factory to use</param>
        public UIPreviewControl(IControlFactory controlFactory)
        {
            _controlFactory = controlFactory;
            // The grid control is created once and reused for every grid preview, whereas a form
            // preview builds a new panel each time.
            GridControl = controlFactory.CreateReadOnlyGridControl();
        }

        /// <summary>
        /// <see cref="IUIPreviewControl.GridControl"/>
        /// </summary>
        public IReadOnlyGridControl GridControl { get; private set; }

        /// <summary>
        /// Gets the panel of the form last previewed
        /// </summary>
        public IPanelInfo FormPanelInfo { get; private set; }

        /// <summary>
        /// <see cref="IUIPreviewControl.PreviewGrid"/>
        /// </summary>
        public void PreviewGrid(IClassDef classDef, IUIGrid gridDef)
        {
            GridControl.Initialise(classDef, gridDef);
            // This is an empty collection of the class, so the preview shows the view's columns
            // with no rows.
            GridControl.BusinessObjectCollection = new BusinessObjectCollection<Entity>(classDef);
            Show(GridControl);
        }

        /// <summary>
        /// Displays a preview of the UI form, its fields showing a new entity of the class.
        /// </summary>
        /// <param name="classDef">The class definition for the UI form</param>
        /// <param name="formDef">The UI form</param>
        public void PreviewForm(IClassDef classDef, IUIForm formDef)
        {
            FormPanelInfo = new PanelBuilder(_controlFactory).BuildPanelForForm(formDef);
            // The new object is never saved; it only gives the form's fields something to bind to.
            FormPanelInfo.BusinessObject = ((ClassDef) classDef).CreateNewBusinessObject();
            Show(FormPanelInfo.Panel);
        }

        private void Show(IControlHabanero control)
        {
            // Clearing first leaves only one preview on the control, so switching between grid and
            // form replaces the old one instead of stacking.
            Controls.Clear();
            _controlFactory.CreateBorderLayoutManager(this).AddControl(control, BorderLayoutManager.Position.Centre);
        }
    }
}
