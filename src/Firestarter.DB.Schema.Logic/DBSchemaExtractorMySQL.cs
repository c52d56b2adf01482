using System.Data;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Reads the schema of a MySQL (or MariaDB) database from its information_schema: the schema is the
    /// database that the connection is to.
    /// </summary>
    public class DBSchemaExtractorMySQL : DBSchemaExtractor
    {
        /// <summary>
        /// Sorted by name so tables are always added in the same order.
        /// </summary>
        private const string TablesSql =
            "SELECT TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE, TABLE_COMMENT FROM information_schema.TABLES " +
            "WHERE TABLE_SCHEMA = @schema ORDER BY TABLE_NAME";

        // MariaDB gives a default as SQL (quoted text, NULL for none); MySQL gives the bare value.
        private const string ColumnsSql =
            "SELECT TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, TRIM(BOTH '''' FROM NULLIF(COLUMN_DEFAULT, 'NULL')) AS COLUMN_DEFAULT, " +
            "IS_NULLABLE, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, COLUMN_TYPE, EXTRA, COLUMN_COMMENT FROM information_schema.COLUMNS " +
            "WHERE TABLE_SCHEMA = @schema ORDER BY TABLE_NAME, ORDINAL_POSITION";

        /// <summary>
        /// The join also uses table name because MySQL names every primary key PRIMARY.
        /// ORDINAL_POSITION keeps a composite key's columns in key order, which the reverse
        /// engineerer relies on.
        /// </summary>
        private const string KeyColumnsSql =
            "SELECT KCU.TABLE_NAME, KCU.CONSTRAINT_NAME, KCU.COLUMN_NAME, KCU.REFERENCED_TABLE_NAME, KCU.REFERENCED_COLUMN_NAME " +
            "FROM information_schema.TABLE_CONSTRAINTS TAB_CONST JOIN information_schema.KEY_COLUMN_USAGE KCU " +
            "ON KCU.CONSTRAINT_SCHEMA = TAB_CONST.CONSTRAINT_SCHEMA AND KCU.TABLE_NAME = TAB_CONST.TABLE_NAME " +
            "AND KCU.CONSTRAINT_NAME = TAB_CONST.CONSTRAINT_NAME " +
            "WHERE TAB_CONST.TABLE_SCHEMA = @schema AND TAB_CONST.CONSTRAINT_TYPE = '{0}' " +
            "ORDER BY KCU.TABLE_NAME, KCU.CONSTRAINT_NAME, KCU.ORDINAL_POSITION";

        /// <summary>
        /// Creates an extractor that reads through the given open connection.
        /// </summary>
        public DBSchemaExtractorMySQL(IDbConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Gets the name of the schema, which for MySQL is the name of the connection's database.
        /// </summary>
        public override string SchemaName
        {
            // The schema is always the connection's current database.
            get { return Connection.Database; }
        }

        public override DataTable GetTablesDataTable()
        {
            return GetDataTable(TablesSql);
        }

        public override DataTable GetColumnsDataTable()
        {
            return GetDataTable(ColumnsSql);
        }

        public override DataTable GetKeyColumnsDataTable(string constraintType)
        {
            // Only {0} is filled here; GetDataTable sets @schema.
            return GetDataTable(string.Format(KeyColumnsSql, constraintType));
        }
    }
}
