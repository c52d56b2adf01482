/*
 * Shared helpers for the schema tests: random names and numbers, Habanero class definition
 * loading, and setup of a local MySQL test database. CreateTestDatabase and ClearDatabase both
 * drop and recreate a database by name through ExecuteSql. ExecuteSql opens the connection on
 * demand and leaves it open for later calls. Database names are backtick-quoted by QuoteIdentifier
 * before they are placed in the SQL.
 */
using System;
using System.Data;
using FireStarter.Base;
using Firestarter.DB.Schema.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.DB;

namespace Firestarter.DB.Schema.Test.Logic
{
    public class TestUtils
    {
        /// <summary>
        /// Clears the global Habanero class definition registry before loading the schema
        /// definitions, so definitions left by an earlier test don't remain alongside them.
        /// </summary>
        public static void LoadClassDefs()
        {
            ClassDef.ClassDefs.Clear();
            ClassDef.ClassDefs.Add(SchemaClassDefLoader.GetLoadedClassDefs());
        }

        /// <summary>
        /// One generator is shared by all GetRandomInt overloads.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// A GUID in "N" format is 32 hex digits with no hyphens, so each call gives a distinct
        /// name made only of letters and digits.
        /// </summary>
        public static string GetRandomString()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static int GetRandomInt()
        {
            return GetRandomInt(1000000);
        }

        /// <summary>
        /// Random.Next excludes the upper bound, so the default range is 0 to 999999. Note that
        /// GetRandomInt(5, 5) returns 5.
        /// </summary>
        public static int GetRandomInt(int max)
        {
            return GetRandomInt(0, max);
        }

        public static int GetRandomInt(int min, int max)
        {
            return _random.Next(min, max);
        }

        public static DatabaseConnectionInfo CreateValidDatabaseConnectionInfo()
        {
            var connection = new DatabaseConnectionInfo{Vendor = "MySql",
                Server = "localhost",
                Database = "information_schema", 
                UserName = "root", 
                Password = "root"};
            return connection;
        }

        /// <summary>
        /// Drops any database of that name before creating it, so each call starts with an empty
        /// database. The statements run on an information_schema connection, and the final USE
        /// switches that connection to the new database.
        /// </summary>
        public static void CreateTestDatabase(string databaseName)
        {
            IDbConnection testConnection = CreateTestDBConnection("information_schema");
            if (testConnection.State == ConnectionState.Closed) testConnection.Open();
            ExecuteSql(testConnection, string.Format("DROP DATABASE IF EXISTS {0};", QuoteIdentifier(databaseName)));
            ExecuteSql(testConnection, string.Format(@"
                    CREATE DATABASE IF NOT EXISTS {0};
                    USE {0};
                    ", QuoteIdentifier(databaseName)));
        }

        /// <summary>
        /// Uses a plain DROP DATABASE without IF EXISTS, so the database must already exist for
        /// this call to succeed.
        /// </summary>
        public static void ClearDatabase(IDbConnection connection, string databaseName)
        {

            string sql = string.Format(@"
                DROP DATABASE {0};
                CREATE DATABASE {0};
                USE {0};
                ", QuoteIdentifier(databaseName));
            ExecuteSql(connection, sql);
        }

        /// <summary>
        /// Doubles any embedded backtick and wraps the result in backticks, so a`b becomes `a``b`.
        /// A null name is treated as empty.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "`" + (name ?? string.Empty).Replace("`", "``") + "`";
        }

        /// <summary>
        /// Opens the connection only if it is closed and does not close it afterwards, so the
        /// caller owns the connection's lifetime.
        /// </summary>
        public static void ExecuteSql(IDbConnection connection, string sql)
        {
            if (connection.State == ConnectionState.Closed) connection.Open();
            IDbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Builds a MySQL connection on the local server through Habanero's DatabaseConfig. The
        /// connection is not opened here; ExecuteSql or the caller opens it.
        /// </summary>
        public static IDbConnection CreateTestDBConnection(string databaseName)
        {
            var config = new DatabaseConfig("Mysql", "localhost", databaseName, "root", "root", null);
            var connection = config.GetDatabaseConnection().GetConnection();
            return connection;
        }
    }
}
