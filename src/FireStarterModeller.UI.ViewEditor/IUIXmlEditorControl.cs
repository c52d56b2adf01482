using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// Provides the interface for the UIView XML Editor
    /// </summary>
    public interface IUIXmlEditorControl : IControlHabanero
    {
        /// <summary>
        /// Gets or sets the current UI View
        /// </summary>
        UIView CurrentUIView { get; set; }

        /// <summary>
        /// Gets the current UI Def
        /// </summary>
        IUIDef CurrentUIDef { get; }

        /// <summary>
        /// Gets the UI view xml editor
        /// </summary>
        IControlHabanero UIViewXmlEditor { get; }
    }
}
