using System;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// Provides the interface for a UIViewDefSelectorControl, which lists all available
    /// view definitions and previews the currently selected one
    /// </summary>
    public interface IUIViewSelectorControl : IControlHabanero
    {
        /// <summary>
        /// Gets or sets the collection view definitions that will be available for selection
        /// </summary>
        BusinessObjectCollection<UIView> UIViews { get; set; }

        /// <summary>
        /// Gets or sets the currently selected UI view definition
        /// </summary>
        UIView SelectedUIView { get; set; }

        /// <summary>
        /// Raised when the selection has changed
        /// </summary>
        event EventHandler<BOEventArgs<UIView>> UIViewSelected;
        
        /// <summary>
        /// Raised when an XML fragment describing a new element has been generated for insertion
        /// into the view; the event arguments carry that XML as a string.
        /// </summary>
        event EventHandler<StringEventArgs> XMLCreatedToInsert;
    }
}
