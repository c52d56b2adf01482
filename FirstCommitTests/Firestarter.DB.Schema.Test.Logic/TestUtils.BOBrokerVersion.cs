/*
 * Helpers for database schema tests: they load the business-object class definitions into the
 * global registry, produce random strings and integers, and build MySQL connections to a local
 * server. CreateTestDatabase and ClearDatabase both send their SQL through ExecuteSql, which opens
 * a closed connection before running the command. The connections they create are not closed here.
 */
using System;
using System.Data;
using FireStarter.Base;
using Firestarter.DB.Schema.BO;
using Habanero.DB;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;

namespace Firestarter.DB.Schema.Test.Logic
{
    public class TestUtils
    {
        private static readonly Random _random = new Random();

        public static void LoadClassDefs()
        {
            // Clearing first means repeated calls replace the registry's definitions rather than
            // adding duplicates to it.
            ClassDef.ClassDefs.Clear();

            string classDefsXml = BOBroker.GetClassDefsXml();
            ClassDef.ClassDefs.Add(new XmlClassDefsLoader(classDefsXml, new DtdLoader()).LoadClassDefs());
        }

        public static string GetRandomString()
        {
            // The "N" format gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }

        public static int GetRandomInt()
        {
            return GetRandomInt(1000000);
        }

        public static int GetRandomInt(int max)
        {
            return GetRandomInt(0, max);
        }

        /// <summary>
        /// The max value is exclusive, so the parameterless overload returns 0 to 999999; min equal
        /// to max returns min, and min greater than max throws.
        /// </summary>
        public static int GetRandomInt(int min, int max)
        {
            return _random.Next(min, max);
        }

        public static DatabaseConnectionInfo CreateValidDatabaseConnectionInfo()
        {
            var databaseConnectionInfo = new DatabaseConnectionInfo
            {
                Vendor = "MySql",
                Server = "localhost",
                Database = "information_schema",
                UserName = "root",
                Password = "root"
            };
            return databaseConnectionInfo;
        }

        /// <summary>
        /// The connection goes to information_schema because the target database may not exist yet.
        /// </summary>
        public static void CreateTestDatabase(string databaseName)
        {
            var connection = CreateTestDBConnection("information_schema");
            if (connection.State == ConnectionState.Closed) connection.Open();

            string quotedName = QuoteMySqlIdentifier(databaseName);
            // Dropping first means each call starts from an empty database.
            ExecuteSql(connection, "DROP DATABASE IF EXISTS " + quotedName + ";");
            ExecuteSql(connection,
                       "\r\n                    CREATE DATABASE IF NOT EXISTS " + quotedName + ";\r\n                    USE " +
                       quotedName + ";\r\n                    ");
        }

        public static void ClearDatabase(IDbConnection connection, string databaseName)
        {
            // A plain DROP DATABASE fails if the database is missing, so it must already exist.
            string sql = "\r\n                DROP DATABASE " + databaseName + ";\r\n                CREATE DATABASE " +
                         databaseName +
                         ";\r\n                USE " + databaseName + ";\r\n                ";
            ExecuteSql(connection, sql);
        }

        public static void ExecuteSql(IDbConnection connection, string sql)
        {
            if (connection.State == ConnectionState.Closed) connection.Open();
            var cmd = connection.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        public static IDbConnection CreateTestDBConnection(string databaseName)
        {
            var databaseConfig = new DatabaseConfig("Mysql", "localhost", databaseName, "root", "root", null);
            var conn = databaseConfig.GetDatabaseConnection().GetConnection();
            return conn;
        }

        private static string QuoteMySqlIdentifier(string identifier)
        {
            // Embedded backticks are doubled, so a`b becomes `a``b`; null becomes an empty quoted
            // name.
            return "`" + (identifier ?? "").Replace("`", "``") + "`";
        }
    }
}
