using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Builds a regular expression a part at a time; each part returns the builder so that parts can be chained.
    /// </summary>
    /// <typeparam name="T">The concrete builder</typeparam>
    public class RegexBuilder<T> where T : RegexBuilder<T>, new()
    {
        private readonly StringBuilder _pattern = new StringBuilder();

        /// <summary>
        /// Creates a new, empty builder
        /// </summary>
        public static T Create()
        {
            return new T();
        }

        /// <summary>
        /// Matches the start of the text
        /// </summary>
        public T StartText
        {
            get { return Append("^"); }
        }

        /// <summary>
        /// Matches the end of the text
        /// </summary>
        public T EndText
        {
            get { return Append("$"); }
        }

        /// <summary>
        /// Matches the given text exactly
        /// </summary>
        public T Specific(string text)
        {
            return Append(Regex.Escape(text));
        }

        /// <summary>
        /// Matches between minOccurs and maxOccurs of the item, separated by the delimiter
        /// </summary>
        public T Delimited(RegexBuilder<T> item, string delimiter, int minOccurs, int maxOccurs)
        {
            // A maximum of zero or less adds nothing.
            if (maxOccurs <= 0) return (T) this;
            // The item is wrapped in a non-capturing group so the quantifier applies to all of it.
            string itemPattern = "(?:" + item + ")";
            // One item, then up to maxOccurs-1 more, each after a delimiter. For example, min 2
            // and max 4 with "," gives (?:a)(?:,(?:a)){1,3}.
            string list = itemPattern + "(?:" + Regex.Escape(delimiter) + itemPattern + "){" + Math.Max(minOccurs - 1, 0) + "," + (maxOccurs - 1) + "}";
            // With minOccurs 0 or less the whole list is optional, including the first item.
            return Append(minOccurs <= 0 ? "(?:" + list + ")?" : list);
        }

        private T Append(string pattern)
        {
            _pattern.Append(pattern);
            // Returns this as T so chained calls keep the concrete builder type.
            return (T) this;
        }

        /// <summary>
        /// The regular expression built so far
        /// </summary>
        public override string ToString()
        {
            return _pattern.ToString();
        }
    }
}
