using System.Collections.Generic;
using Firestarter.DB.Schema.BO;
using Habanero.BO;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Provides data type mapping for MySQL.
    /// NB: At present this is mainly for informational purposes.
    /// The mappings supplied here are not being utilised
    /// </summary>
    public class DBDataTypeMappingMySQL : IDBDataTypeMapping
    {
        /// <summary>
        /// Returns a list of default data type mappings for use with MySQL
        /// </summary>
        /// <returns>The list of type mappings</returns>
        public BusinessObjectCollection<TypeMapping> GetDefaultTypeMappings()
        {
            /// SQLite.NET, & MySQL.NET TYPES
            /// NB: At present this is mainly informational purposes. 
            /// The mappings supplied here are not being utilised
            string[,] typeArr = new[,] {
                                           { "BLOB", "BINARY" },
                                           { "TINYBLOB", "BINARY" },
                                           { "MEDIUMBLOB", "BINARY" },
                                           { "LONGBLOB", "LONGVARBINARY" },
                                           { "DATE", "DATETIME" },
                                           { "DATETIME", "DATETIME" },
                                           { "TIMESTAMP", "DATETIME" },
                                           { "DECIMAL", "DECIMAL" },
                                           { "DOUBLE", "DOUBLE" },
                                           { "SMALLINT", "SMALLINT" },
                                           { "INT", "INTEGER" },
                                           { "YEAR", "INTEGER" },
                                           { "MEDIUMINT", "INTEGER" },
                                           { "BIGINT", "BIGINT" },
                                           { "TINYINT", "TINYINT" },
                                           { "FLOAT", "SINGLE" },
                                           { "CHAR", "CHAR" },
                                           { "VARCHAR", "VARCHAR" },
                                           { "TINYTEXT", "TEXT" },
                                           { "TEXT", "TEXT" },
                                           { "MEDIUMTEXT", "MEDIUMTEXT" },
                                           { "LONGTEXT", "LONGTEXT" },
                                           { "TIME", "TIME" },
                                           { "BIT", "BIT" },
                                           { "SMALLINT", "SMALLINT" },
                                           { "MEDIUMINT", "INTEGER" },
                                           { "INT", "INTEGER" },
                                           { "BIGINT", "BIGINT" },
                                           { "TINY INT", "TINYINT" }
                                       };

            // A new collection is built on every call, so a caller can change the one it gets
            // without affecting later calls.
            var typeMappingCol = new BusinessObjectCollection<TypeMapping>();

            // A two-dimensional array's Length counts every cell, so dividing by the two columns
            // gives the row count: this table has 29 rows, a Length of 58, and the loop runs 29
            // times.
            for (int i = 0; i < typeArr.Length / 2; i++)
            {
                // Rows are added in table order, duplicates included. SMALLINT, MEDIUMINT, INT and
                // BIGINT each appear twice with the same target, so a lookup gets the same result
                // whichever copy it finds.
                typeMappingCol.Add(new TypeMapping { FromType = typeArr[i, 0], ToType = typeArr[i, 1] });
            }

            return typeMappingCol;
        }

        /// <summary>
        /// Returns the list of data types that use a length
        /// </summary>
        /// <returns>The list of data length data types as a list of strings</returns>
        public IList<string> GetDataLengthDataTypes()
        {
            // A fresh list is built on each call. Only CHAR and VARCHAR are treated as taking a
            // length, so types such as BLOB or DECIMAL are not in it.
            List<string> dataLengthDataTypes = new List<string>();
            dataLengthDataTypes.AddRange(new[] { "CHAR", "VARCHAR" });
            return dataLengthDataTypes;
        }

        /// <summary>
        /// Returns a list of default data type mappings for use with converting from DMs to SQL 
        /// </summary>
        /// <returns>The list of type mappings</returns>
        public BusinessObjectCollection<TypeMapping> GetDMToDBTypeMappings()
        {
            /// SQL TYPES
            string[,] typeArr = new[,] {
                                          { "INTEGER", "INT" },
                                          { "BIT", "BIT" },
                                          { "VARBINARY", "BLOB" },
                                          { "DATETIME", "DATETIME" },
                                          { "DECIMAL", "DECIMAL" },
                                          { "DOUBLE", "DOUBLE" },
                                          { "VARCHAR", "VARCHAR" },
                                          { "SMALLINT", "SMALLINT" },
                                          { "BIGINT", "BIGINT" },
                                          { "TINYINT", "TINYINT" },
                                          { "UNIQUEIDENTIFIER", "CHAR" },
                                          { "SINGLE", "FLOAT" },
                                          { "CHAR", "CHAR" },
                                          { "TIME", "DATETIME" }
                                      };

            var typeMappingCol = new BusinessObjectCollection<TypeMapping>();

            // This table has 14 rows, a Length of 28, so the loop runs 14 times. UNIQUEIDENTIFIER
            // and TIME have no same-named target and map to CHAR and DATETIME.
            for (int i = 0; i < typeArr.Length / 2; i++)
            {
                typeMappingCol.Add(new TypeMapping { FromType = typeArr[i, 0], ToType = typeArr[i, 1] });
            }

            return typeMappingCol;
        }
    }
}
