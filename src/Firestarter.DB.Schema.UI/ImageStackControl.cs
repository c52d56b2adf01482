namespace Firestarter.DB.Schema.UI
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Habanero.Faces.Win;

    /// <summary>
    /// Shows a column of pictures, one per object (e.g. per wizard step): the current object's picture in its
    /// selected form, the others unselected.
    /// </summary>
    public class ImageStackControl : UserControlWin
    {
        private readonly List<object> _objects = new List<object>();
        private readonly List<Image[]> _images = new List<Image[]>();
        private readonly List<PictureBox> _pictureBoxes = new List<PictureBox>();

        /// <summary>
        /// Adds a picture for the object below the others, shown unselected.
        /// </summary>
        public void AddObjectImages(object obj, Image unselectedImage, Image selectedImage)
        {
            // The box takes its picture's size and starts at the bottom of the last box. For
            // example, two 120 by 90 pictures put the third at top 180.
            PictureBox pictureBox = new PictureBox
                                        {
                                            Image = unselectedImage,
                                            SizeMode = PictureBoxSizeMode.AutoSize,
                                            Left = 0,
                                            Top = _pictureBoxes.Count == 0 ? 0 : _pictureBoxes[_pictureBoxes.Count - 1].Bottom
                                        };
            _objects.Add(obj);
            // Index 0 holds the unselected picture and index 1 the selected one; SetCurrentObject
            // relies on this order.
            _images.Add(new[] {unselectedImage, selectedImage});
            _pictureBoxes.Add(pictureBox);
            Controls.Add(pictureBox);
        }

        /// <summary>
        /// Gets the object whose picture is shown selected.
        /// </summary>
        public object CurrentObject { get; private set; }

        /// <summary>
        /// Shows the object's picture selected and the others unselected.
        /// </summary>
        public void SetCurrentObject(object obj)
        {
            CurrentObject = obj;
            for (int i = 0; i < _objects.Count; i++)
            {
                // Objects are compared by reference. An object that was never added leaves every
                // picture unselected.
                _pictureBoxes[i].Image = _images[i][ReferenceEquals(_objects[i], obj) ? 1 : 0];
            }
        }
    }
}
