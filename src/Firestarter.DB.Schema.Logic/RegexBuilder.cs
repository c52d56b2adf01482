namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Creates a query string for querying using regex
    /// </summary>
    public class RegexBuilder : RegexBuilder<RegexBuilder>
    {
        ///<summary>
        /// Default constructor
        ///</summary>
        public RegexBuilder() {}
    }
}
