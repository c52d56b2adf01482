using System;
using System.IO;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// The data files of the configuration export, on this machine: the modeller's data file, beside the program, that a
    /// new configuration starts as a copy of, and the configuration's data file, in the user's application data folder.
    /// </summary>
    public class DataFileSettings
    {
        /// <summary>
        /// One shared instance; setting a path through Default changes it for every user of
        /// Default.
        /// </summary>
        private static readonly DataFileSettings DefaultSettings = new DataFileSettings();

        private DataFileSettings()
        {
            // Taken from the program's base directory, so it does not depend on the current
            // directory.
            SourceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SerialiseData", "FireStarterModeller.db4o");
            // Under the user's application data folder, so each user has a separate configuration
            // file.
            CopyFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FireStarterModeller", "SerialiseData", "FireStarterModeller.db4o");
        }

        /// <summary>
        /// Gets the settings of the program.
        /// </summary>
        public static DataFileSettings Default
        {
            get { return DefaultSettings; }
        }

        /// <summary>
        /// Gets or sets the path of the modeller's data file that a new configuration is copied from.
        /// </summary>
        public string SourceFile { get; set; }

        /// <summary>
        /// Gets or sets the path of the configuration's data file.
        /// </summary>
        public string CopyFile { get; set; }
    }
}
