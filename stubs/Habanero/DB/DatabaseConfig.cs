// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Data;
using Habanero.Base;
using Habanero.Base.Exceptions;
using MySql.Data.MySqlClient;

namespace Habanero.DB
{
    /// <summary>The settings of a database connection: vendor, server, database, user, password and port.</summary>
    public class DatabaseConfig
    {
        public const string MySql = "MySql";
        public const string SqlServer = "SqlServer";
        public const string Oracle = "Oracle";
        public const string Access = "Access";
        public const string PostgreSql = "PostgreSql";
        public const string SQLite = "SQLite";
        public const string Firebird = "Firebird";

        public DatabaseConfig(string vendor, string server, string database, string userName, string password, string port)
        {
            Vendor = vendor;
            Server = server;
            Database = database;
            UserName = userName;
            Password = password;
            Port = port;
        }

        public string Vendor { get; set; }
        public string Server { get; set; }
        public string Database { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Port { get; set; }

        /// <summary>
        /// A connection for the vendor, or null when no vendor is given. Throws when the details can't make a
        /// connection string (no server, a bad port) or when the vendor is not one this build connects to.
        /// </summary>
        public IDatabaseConnection GetDatabaseConnection()
        {
            if (string.IsNullOrEmpty(Vendor)) return null;
            if (string.IsNullOrEmpty(Server)) throw new ArgumentException("The database server must be given.");
            if (string.Equals(Vendor, MySql, StringComparison.OrdinalIgnoreCase))
            {
                return new DatabaseConnectionMySql(GetMySqlConnectionString());
            }
            throw new HabaneroDeveloperException("Connecting to a " + Vendor + " database is not supported; use " + MySql + ".",
                                                 "Only the MySql vendor (MySQL or MariaDB) has a connection in this build.");
        }

        private string GetMySqlConnectionString()
        {
            var builder = new MySqlConnectionStringBuilder {Server = Server, Database = Database ?? "", UserID = UserName ?? "", Password = Password ?? ""};
            if (!string.IsNullOrEmpty(Port)) builder.Port = uint.Parse(Port);
            builder.SslMode = MySqlSslMode.Disabled;
            return builder.ConnectionString;
        }
    }

    /// <summary>A connection to a MySQL or MariaDB database, through MySql.Data.</summary>
    public class DatabaseConnectionMySql : IDatabaseConnection
    {
        public DatabaseConnectionMySql(string connectionString)
        {
            ConnectionString = connectionString;
            DatabaseName = new MySqlConnectionStringBuilder(connectionString).Database;
        }

        public string ConnectionString { get; private set; }
        public string DatabaseName { get; private set; }

        /// <summary>A new, closed connection to the server and database.</summary>
        public IDbConnection GetConnection() { return new MySqlConnection(ConnectionString); }
    }
}
