using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Firestarter.DB.Schema.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Builds the schema of a database as a <see cref="DBDatabase"/> from what a <see cref="DBSchemaExtractor"/> reads,
    /// honouring the reverse engineering settings: whether tables and views are imported, and the name and schema
    /// filters, which are SQL LIKE patterns (% for any text, _ for one character; case is ignored).
    /// </summary>
    public class DatabaseReverseEngineerer
    {
        private readonly IReverseEngineeringSettings _reverseEngineeringSettings;
        private readonly DBSchemaExtractor _dbSchemaExtractor;

        /// <summary>
        /// Creates a reverse engineerer that reads through the extractor and honours the settings.
        /// </summary>
        public DatabaseReverseEngineerer(IReverseEngineeringSettings reverseEngSettings, DBSchemaExtractor dbSchemaExtractor)
        {
            _reverseEngineeringSettings = reverseEngSettings;
            _dbSchemaExtractor = dbSchemaExtractor;
        }

        /// <summary>
        /// Gets and sets the converter of the database's data types (none leaves them as they are read).
        /// </summary>
        public DBTypeConverter DBTypeConverter { get; set; }

        /// <summary>
        /// Fills the database with the tables and views that the settings allow, the tables' columns,
        /// primary keys, unique keys and foreign keys.
        /// </summary>
        public void PopulateDBDatabase(DBDatabase dbDatabase)
        {
            // Set first so the database carries its schema even if no table passes the filters.
            dbDatabase.Schema = _dbSchemaExtractor.SchemaName;
            // Tables must exist before columns and keys, because those rows are matched to tables
            // by name.
            PopulateTables(dbDatabase);
            // Each data table is read once and then filtered per table, not queried per table.
            var columns = _dbSchemaExtractor.GetColumnsDataTable();
            var primaryKeyColumns = _dbSchemaExtractor.GetKeyColumnsDataTable("PRIMARY KEY");
            var uniqueKeyColumns = _dbSchemaExtractor.GetKeyColumnsDataTable("UNIQUE");
            foreach (var dbTable in dbDatabase.Tables)
            {
                PopulateColumns(dbTable, columns);
                PopulatePrimaryKeyInfos(dbTable, primaryKeyColumns);
                PopulateUniqueKeyInfos(dbTable, uniqueKeyColumns);
            }
            // Read after every table has its columns, because a foreign key looks up columns in
            // the table it references, which may come later in the list.
            var foreignKeyColumns = _dbSchemaExtractor.GetKeyColumnsDataTable("FOREIGN KEY");
            foreach (var dbTable in dbDatabase.Tables)
            {
                PopulateForeignKeys(dbTable, foreignKeyColumns);
            }
        }

        /// <summary>
        /// Adds to the database a table or a view for each that the settings allow.
        /// </summary>
        private void PopulateTables(DBDatabase dbDatabase)
        {
            foreach (DataRow row in _dbSchemaExtractor.GetTablesDataTable().Rows)
            {
                string name = (string) row["TABLE_NAME"];
                string schemaName = (string) row["TABLE_SCHEMA"];
                // Any type other than VIEW, such as BASE TABLE, is treated as a table.
                if (string.Equals((string) row["TABLE_TYPE"], "VIEW", StringComparison.OrdinalIgnoreCase))
                {
                    // A null ImportViews or ImportTables counts as false.
                    if (_reverseEngineeringSettings.ImportViews.GetValueOrDefault() && IsLike(name, _reverseEngineeringSettings.ViewNameFilter)
                        && IsLike(schemaName, _reverseEngineeringSettings.ViewSchemaFilter))
                    {
                        // Views get only a name; no columns or keys are read for them.
                        dbDatabase.Views.Add(new DBView {TableName = name});
                    }
                }
                else if (_reverseEngineeringSettings.ImportTables.GetValueOrDefault() && IsLike(name, _reverseEngineeringSettings.TableNameFilter)
                         && IsLike(schemaName, _reverseEngineeringSettings.TableSchemaFilter))
                {
                    dbDatabase.Tables.Add(new DBTable {TableName = name, SchemaName = schemaName, TableComment = row["TABLE_COMMENT"] as string});
                }
            }
        }

        private static bool IsLike(string name, string filter)
        {
            // A null or empty filter matches every name.
            if (string.IsNullOrEmpty(filter)) return true;
            // Escaping first makes regex characters in the filter literal; % and _ are not
            // escaped, so they survive to be replaced. For example, "tbl_%" becomes ^tbl..*$,
            // which matches "tblXorder".
            string pattern = "^" + Regex.Escape(filter).Replace("%", ".*").Replace("_", ".") + "$";
            // Singleline lets .* also match newlines.
            return Regex.IsMatch(name, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>
        /// Adds to the table its columns, from the rows of the columns data table that are for the table.
        /// </summary>
        private void PopulateColumns(DBTable dbTable, DataTable columns)
        {
            foreach (var row in RowsOf(dbTable, columns))
            {
                // Upper-cased so the converter always receives upper-case names, for example
                // varchar as VARCHAR.
                string dataType = ((string) row["DATA_TYPE"]).ToUpperInvariant();
                dbTable.Columns.Add(new DBColumn((string) row["COLUMN_NAME"])
                {
                    DataType = DBTypeConverter == null ? dataType : DBTypeConverter.Convert(dataType),
                    DataLength = GetCharDataLength(row),
                    Nullable = (string) row["IS_NULLABLE"] == "YES",
                    DefaultValue = row["COLUMN_DEFAULT"] as string,
                    IsAutoIncrementing = ((string) row["EXTRA"]).IndexOf("auto_increment", StringComparison.OrdinalIgnoreCase) >= 0,
                    Comment = row["COLUMN_COMMENT"] as string,
                    OrdinalPosition = Convert.ToInt32(row["ORDINAL_POSITION"])
                });
            }
        }

        /// <summary>
        /// Gets a column's length: its maximum character length, else the number in brackets after its type
        /// (e.g. 1 for "tinyint(1)"), else none. A length past the largest Int32 becomes the largest Int32.
        /// </summary>
        private static int? GetCharDataLength(DataRow columnRow)
        {
            // Read as Int64 because MySQL reports 4294967295 for LONGTEXT; that clamps to
            // 2147483647.
            var maxLength = columnRow["CHARACTER_MAXIMUM_LENGTH"];
            if (maxLength != DBNull.Value && Convert.ToInt64(maxLength) > 0) return (int) Math.Min(Convert.ToInt64(maxLength), int.MaxValue);
            // Only the first bracketed number counts, so decimal(10,2) gives 10.
            var match = Regex.Match((string) columnRow["COLUMN_TYPE"], @"\((\d+)");
            if (match.Success) return (int) Math.Min(long.Parse(match.Groups[1].Value), int.MaxValue);
            return null;
        }

        /// <summary>
        /// Gives the table its primary key, from the rows of the primary key columns data table that are for the table.
        /// </summary>
        private void PopulatePrimaryKeyInfos(DBTable dbTable, DataTable primaryKeyColumns)
        {
            // Materialised so the count check and the loop share one pass.
            var rows = RowsOf(dbTable, primaryKeyColumns).ToList();
            // With no rows, PrimaryKeyDB is left as it was.
            if (rows.Count == 0) return;
            var primaryKey = new DBPrimaryKey();
            dbTable.PrimaryKeyDB = primaryKey;
            foreach (var row in rows)
            {
                // Rows arrive in key order. A name not among the table's columns gives a null
                // Column.
                primaryKey.PrimaryKeyColumns.Add(new DBPrimaryKeyColumn {Column = GetColumn(dbTable, row["COLUMN_NAME"])});
            }
        }

        /// <summary>
        /// Adds to the table its unique keys, from the rows of the unique key columns data table that are for the table.
        /// </summary>
        private void PopulateUniqueKeyInfos(DBTable dbTable, DataTable uniqueKeyColumns)
        {
            // GroupBy keeps the order in which groups are first seen, and the order of rows within
            // each group.
            foreach (var keyRows in RowsOf(dbTable, uniqueKeyColumns).GroupBy(row => (string) row["CONSTRAINT_NAME"]))
            {
                var key = new DBKey {KeyName = keyRows.Key};
                dbTable.Keys.Add(key);
                foreach (var row in keyRows) key.AddColumnInfo(GetColumn(dbTable, row["COLUMN_NAME"]));
            }
        }

        /// <summary>
        /// Adds the table's foreign keys, from the rows of the foreign key columns data table that are for the table.
        /// As DBForeignKey and the DB-to-model importer have it, a foreign key's ParentTable is the table it points to
        /// and its RelatedTable the table it is in (each column pairs the referenced column with the key's column).
        /// A foreign key whose referenced table is not in the database is left out, and the error shown
        /// through the <see cref="GlobalRegistry.UIExceptionNotifier"/>.
        /// </summary>
        private void PopulateForeignKeys(DBTable dbTable, DataTable foreignKeyColumns)
        {
            var database = (DBDatabase) dbTable.Database;
            foreach (var keyRows in RowsOf(dbTable, foreignKeyColumns).GroupBy(row => (string) row["CONSTRAINT_NAME"]))
            {
                try
                {
                    // All rows of one constraint share the referenced table, so the first row's
                    // value serves.
                    string relatedTableName = (string) keyRows.First()["REFERENCED_TABLE_NAME"];
                    var relatedTable = database.GetTable(relatedTableName);
                    // Thrown so the catch below reports this key while the table's other foreign
                    // keys are still read.
                    if (relatedTable == null)
                    {
                        throw new HabaneroApplicationException(string.Format("You cannot Update the Foreign Key {0} for table {1} since the referenced table {2} does not exist in the schema",
                                                                             keyRows.Key, dbTable.TableName, relatedTableName));
                    }
                    var foreignKey = new DBForeignKey {ForeignKeyName = keyRows.Key, ParentTable = relatedTable, RelatedTable = dbTable};
                    foreach (var row in keyRows)
                    {
                        // The referenced table's column comes first, then this table's own column.
                        foreignKey.AddColumnInfo(GetColumn(relatedTable, row["REFERENCED_COLUMN_NAME"]), GetColumn(dbTable, row["COLUMN_NAME"]));
                    }
                }
                catch (Exception ex)
                {
                    // Reported, not rethrown, so one bad key does not stop the rest.
                    GlobalRegistry.UIExceptionNotifier.Notify(ex, "Exception occurred in PopulateForeignKeys", "SchemaMerger");
                }
            }
        }

        private static IEnumerable<DataRow> RowsOf(DBTable dbTable, DataTable dataTable)
        {
            // Exact, case-sensitive table name match.
            return dataTable.Rows.Cast<DataRow>().Where(row => (string) row["TABLE_NAME"] == dbTable.TableName);
        }

        private static DBColumn GetColumn(DBTable dbTable, object columnName)
        {
            // Null when the table has no column of that name.
            return dbTable.Columns.Find(column => column.ColumnName == (string) columnName);
        }
    }
}
