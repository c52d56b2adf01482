using Habanero.Base;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// Provides an interface for the form that allows the user to choose an element type to add to the view
    /// and drag onto the UI view
    /// </summary>
    public interface IUIViewAddElementForm : IFormHabanero
    {
        /// <summary>
        /// Gets the ComboBox that lists the Element Types that are available
        /// </summary>
        IComboBox ElementsComboBox { get; }

        /// <summary>
        /// Gets the Panel that contains the fields for the selected element type
        /// </summary>
        IPanel FieldsPanel { get; }

        /// <summary>
        /// Gets or sets the business object to add fields for, in the case that the element type is for a field
        /// </summary>
        IBusinessObject BusinessObject { get; set; }

        /// <summary>
        /// Gets the panel info object for the form
        /// </summary>
        IPanelInfo PanelInfo { get; }

        /// <summary>
        /// Gets or sets the piece of XML that's generated, that will describe the new element
        /// </summary>
        string XMLToInsert { get; set; }

        /// <summary>
        /// Gets the button group that contains the confirmation and cancellation buttons
        /// </summary>
        IButtonGroupControl Buttons { get; }

        /// <summary>
        /// Gets the confirmation button on the form
        /// </summary>
        IButton AddButton { get; }

        /// <summary>
        /// Gets the cancellation button on the form
        /// </summary>
        IButton CancellingButton { get; }
    }
}
