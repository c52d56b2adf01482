namespace Firestarter.DB.Schema.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Habanero.Faces.Win;

    /// <summary>
    /// A flat button showing a picture that changes when the mouse is over it and when it is pressed.
    /// </summary>
    public class PictureButton : ButtonWin
    {
        private readonly Image _defaultImage;
        private readonly Image _hoverImage;
        private readonly Image _clickedImage;

        /// <summary>
        /// Creates the button with its three pictures.
        /// </summary>
        public PictureButton(Image defaultImage, Image hoverImage, Image clickedImage)
        {
            _defaultImage = defaultImage;
            _hoverImage = hoverImage;
            _clickedImage = clickedImage;
            FlatStyle = FlatStyle.Flat;
            // A flat style with no border leaves only the picture visible.
            FlatAppearance.BorderSize = 0;
            Image = defaultImage;
            // Four extra pixels leave two on each side, e.g. 28 by 28 for a 24 by 24 picture.
            Size = new Size(defaultImage.Width + 4, defaultImage.Height + 4);
            MouseEnter += delegate { Image = _hoverImage; };
            MouseLeave += delegate { Image = _defaultImage; };
            MouseDown += delegate { Image = _clickedImage; };
            // On release the mouse is still over the button, so it returns to the hover picture;
            // MouseLeave restores the default.
            MouseUp += delegate { Image = _hoverImage; };
        }
    }

    /// <summary>
    /// Helpers that create controls.
    /// </summary>
    public static class ControlUtilities
    {
        /// <summary>
        /// Creates a picture button with the name, a tool tip and the click handler.
        /// </summary>
        public static PictureButton CreateToolstripButton(string name, string toolTipText, Image defaultImage, Image hoverImage,
                                                          Image clickedImage, EventHandler clickHandler)
        {
            PictureButton button = new PictureButton(defaultImage, hoverImage, clickedImage) {Name = name};
            // The tool tip is not kept in a field; it stays tied to the button it was set on.
            new ToolTip().SetToolTip(button, toolTipText);
            button.Click += clickHandler;
            return button;
        }
    }
}
