using System.Data;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Reads the schema of a database (its tables and views, their columns and their keys) through an open
    /// connection, as data tables with the column names of the SQL information_schema views.
    /// </summary>
    public abstract class DBSchemaExtractor
    {
        /// <summary>
        /// Creates an extractor that reads through the given open connection.
        /// </summary>
        protected DBSchemaExtractor(IDbConnection dbConnection)
        {
            // Must already be open; nothing here opens or closes it.
            Connection = dbConnection;
        }

        /// <summary>
        /// Gets the connection that the schema is read through.
        /// </summary>
        protected IDbConnection Connection { get; private set; }

        /// <summary>
        /// Gets the name of the schema that is read.
        /// </summary>
        public abstract string SchemaName { get; }

        /// <summary>
        /// Gets the tables and views: TABLE_SCHEMA, TABLE_NAME, TABLE_TYPE ("VIEW" for a view) and TABLE_COMMENT.
        /// </summary>
        public abstract DataTable GetTablesDataTable();

        /// <summary>
        /// Gets the columns: TABLE_NAME, COLUMN_NAME, ORDINAL_POSITION, COLUMN_DEFAULT, IS_NULLABLE ("YES" or "NO"),
        /// DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, COLUMN_TYPE (the type with its length), EXTRA and COLUMN_COMMENT.
        /// </summary>
        public abstract DataTable GetColumnsDataTable();

        /// <summary>
        /// Gets the columns of the constraints of a type ("PRIMARY KEY", "UNIQUE" or "FOREIGN KEY"), in order:
        /// TABLE_NAME, CONSTRAINT_NAME, COLUMN_NAME, REFERENCED_TABLE_NAME and REFERENCED_COLUMN_NAME.
        /// </summary>
        public abstract DataTable GetKeyColumnsDataTable(string constraintType);

        /// <summary>
        /// Runs the query, with the parameter @schema set to the schema name, and returns its rows.
        /// </summary>
        protected DataTable GetDataTable(string sql)
        {
            // Only the command and reader are disposed, leaving the connection open for the next
            // query.
            using (IDbCommand command = Connection.CreateCommand())
            {
                command.CommandText = sql;
                IDbDataParameter parameter = command.CreateParameter();
                // Every query gets @schema, whether or not its text uses it.
                parameter.ParameterName = "@schema";
                parameter.Value = SchemaName;
                command.Parameters.Add(parameter);
                var dataTable = new DataTable();
                using (IDataReader reader = command.ExecuteReader())
                {
                    // Load reads every row before the reader is disposed.
                    dataTable.Load(reader);
                }
                return dataTable;
            }
        }
    }
}
