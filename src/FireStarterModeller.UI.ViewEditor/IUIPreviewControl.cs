using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// Provides the interface for a UIPreviewControl, showing previews of the UI layout and
    /// configuration
    /// </summary>
    public interface IUIPreviewControl : IControlHabanero
    {
        /// <summary>
        /// Gets the grid control used to preview the a UI Grid design
        /// </summary>
        IReadOnlyGridControl GridControl { get; }
        /// <summary>
        /// Gets the panel info for the form preview, giving access to its controls and field
        /// mappings.
        /// </summary>
        IPanelInfo FormPanelInfo { get; }

        /// <summary>
        /// Displays a preview of the UI Grid, applying the columns defined for each class property.
        /// </summary>
        /// <param name="classDef">The class definition for the UI grid</param>
        /// <param name="gridDef">The UI Grid</param>
        void PreviewGrid(IClassDef classDef, IUIGrid gridDef);
        /// <summary>
        /// Displays a preview of the UI form for the given class definition, laid out as the form
        /// definition describes.
        /// </summary>
        void PreviewForm(IClassDef classDef, IUIForm formDef);
    }
}
