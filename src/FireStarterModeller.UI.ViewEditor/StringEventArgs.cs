using System;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// Event arguments carrying a string (e.g. the XML of a new UI view element to insert into the editor)
    /// </summary>
    public class StringEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor to initialise the arguments with their string
        /// </summary>
        public StringEventArgs(string value)
        {
            // The value is stored as given, with no null check; the selector raises this event
            // only with non-empty XML.
            Value = value;
        }

        /// <summary>
        /// Gets the string
        /// </summary>
        public string Value { get; private set; }
    }
}
