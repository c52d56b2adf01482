namespace Firestarter.DB.Schema.UI
{
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// The pictures of the reverse-engineering wizard (blank placeholders of the sizes the wizard uses).
    /// Each picture is made once, so that a name always gives the same bitmap.
    /// </summary>
    public static class Images
    {
        /// <summary>
        /// One bitmap per name is shared by every caller. Disposing a returned bitmap spoils it for
        /// all later calls with that name.
        /// </summary>
        private static readonly Dictionary<string, Bitmap> _images = new Dictionary<string, Bitmap>();

        /// <summary>
        /// Returns the picture of the given name, a blank bitmap of the given size made on first use.
        /// </summary>
        internal static Bitmap Get(string name, int width, int height)
        {
            Bitmap image;
            // The size matters only on the first request for a name. Later requests get the first
            // bitmap whatever size they ask for.
            if (!_images.TryGetValue(name, out image))
            {
                image = new Bitmap(width, height);
                _images[name] = image;
            }
            return image;
        }

        /// <summary>
        /// Wizard step pictures are 120 by 90; the collapse and expand button pictures below are 24
        /// by 24.
        /// </summary>
        public static Bitmap _1_database_selected { get { return Get("_1_database_selected", 120, 90); } }
        public static Bitmap _1_database_unselected { get { return Get("_1_database_unselected", 120, 90); } }
        public static Bitmap _2_selecttable_selected { get { return Get("_2_selecttable_selected", 120, 90); } }
        public static Bitmap _2_selecttable_unselected { get { return Get("_2_selecttable_unselected", 120, 90); } }
        public static Bitmap _3_import_selected { get { return Get("_3_import_selected", 120, 90); } }
        public static Bitmap _3_import_unselected { get { return Get("_3_import_unselected", 120, 90); } }
        public static Bitmap _5_summary_selected { get { return Get("_5_summary_selected", 120, 90); } }
        public static Bitmap _5_summary_unselected { get { return Get("_5_summary_unselected", 120, 90); } }
        public static Bitmap _6_collapse_default { get { return Get("_6_collapse_default", 24, 24); } }
        public static Bitmap _6_collapse_hover { get { return Get("_6_collapse_hover", 24, 24); } }
        public static Bitmap _6_collapse_clicked { get { return Get("_6_collapse_clicked", 24, 24); } }
        public static Bitmap _7_expand_default { get { return Get("_7_expand_default", 24, 24); } }
        public static Bitmap _7_expand_hover { get { return Get("_7_expand_hover", 24, 24); } }
        public static Bitmap _7_expand_clicked { get { return Get("_7_expand_clicked", 24, 24); } }
    }

    /// <summary>
    /// The change-type icons of the schema changes tree (blank placeholders).
    /// </summary>
    public static class Icons
    {
        /// <summary>
        /// The "Icons." prefix keeps these names apart from the wizard pictures in the shared
        /// cache. Icons are 16 by 16.
        /// </summary>
        public static Bitmap None { get { return Images.Get("Icons.None", 16, 16); } }
        public static Bitmap Add { get { return Images.Get("Icons.Add", 16, 16); } }
        public static Bitmap Delete { get { return Images.Get("Icons.Delete", 16, 16); } }
        public static Bitmap Change { get { return Images.Get("Icons.Change", 16, 16); } }
        public static Bitmap Rename { get { return Images.Get("Icons.Rename", 16, 16); } }
    }
}
