using System.Drawing;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// The images of the modeller's screens (blank placeholders)
    /// </summary>
    public static class FMResources
    {
        /// <summary>
        /// The image of a folder (a relationship in the tree)
        /// </summary>
        public static Image Folder
        {
            // Each get returns a new blank 16 by 16 bitmap, so every caller gets its own image and
            // none of them is shared.
            get { return new Bitmap(16, 16); }
        }

        /// <summary>
        /// The image of a module (an assembly)
        /// </summary>
        public static Image Module
        {
            get { return new Bitmap(16, 16); }
        }

        /// <summary>
        /// The image of an entity (a class)
        /// </summary>
        public static Image entityimage2
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
