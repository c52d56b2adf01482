using Firestarter.DB.Schema.BO;
using Habanero.BO;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Provides the ability to convert between two data types.
    /// </summary>
    public class DBTypeConverter
    {
        private readonly BusinessObjectCollection<TypeMapping> _typeMappings;

        /// <summary>
        /// Constructor to initialise a new conversion with a list of conversion type mappings
        /// </summary>
        /// <param name="typeMappings">The list of type mappings to implement.  This is a collection
        /// of strings and their respective conversion types</param>
        public DBTypeConverter(BusinessObjectCollection<TypeMapping> typeMappings)
        {
            // The collection is kept by reference, so mappings added to it later, including
            // through TypeMappings, affect later Convert calls.
            _typeMappings = typeMappings;
        }

        /// <summary>
        /// Gets the collection of type mappings this conversion uses as a collection TypeMappings
        /// </summary>
        public BusinessObjectCollection<TypeMapping> TypeMappings
        {
            get { return _typeMappings; }
        }

        /// <summary>
        /// Converts one type of database data type to another
        /// </summary>
        /// <param name="fromType">The data type to convert from</param>
        /// <returns>The new data type converted from the one passed in</returns>
        public string Convert(string fromType)
        {
            // The match ignores case but not whitespace, so "varchar" finds the VARCHAR row, while
            // "TINY INT" and "TINYINT" are separate keys.
            TypeMapping typetomap = _typeMappings.Find(mapping => System.String.Compare(mapping.FromType, fromType, true) == 0);

            // A type with no mapping is returned unchanged, so "ENUM" comes back as "ENUM" instead
            // of failing.
            return typetomap != null ? typetomap.ToType : fromType;
        }
    }

    /// <summary>
    /// Shortcuts for common database data types.
    /// </summary>
    public class DBDataTypes
    {
        /// <summary>
        /// These are constants, so their values are compiled into the code that uses them.
        /// </summary>
        public const string BIT = "BIT";
        public const string TIMESTAMP = "TIMESTAMP";
        public const string BINARY = "BINARY";
        public const string VARBINARY = "VARBINARY";
        public const string DATETIME = "DATETIME";
        public const string DECIMAL = "DECIMAL";
        public const string NUMERIC = "NUMERIC";
        public const string DOUBLE = "DOUBLE";
        public const string VARCHAR = "VARCHAR";
        public const string SMALLINT = "SMALLINT";
        public const string INTEGER = "INTEGER";
        public const string BIGINT = "BIGINT";
        public const string TINYINT = "TINYINT";
        public const string SINGLE = "SINGLE";
        public const string TEXT = "TEXT";
        public const string CHAR = "CHAR";
        public const string LONGVARBINARY = "LONGVARBINARY";
        public const string MEDIUMTEXT = "MEDIUMTEXT";
        public const string LONGTEXT = "LONGTEXT";
        public const string TIME = "TIME";
        public const string UNIQUEIDENTIFIER = "UNIQUEIDENTIFIER";
    }
}
