using System;
using System.Data;
using System.Runtime.Serialization;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.DB;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents the database connection settings specified for adding to the Reverse Engineering.
        /// </summary>
        [Serializable]
        public class DatabaseConnectionInfo : BusinessObject, IModelDatabaseSettings
        {
                /// <summary>
                /// Message used to select the database vendor/enter database connection details, if need be.
                /// </summary>
                public const string SelectVendorMessage = "Please select a database vendor and fill in the connection details.";
                /// <summary>
                /// Message used when the connection details given are invalid.
                /// </summary>
                public const string InvalidConnectionMessage = "Please fill in valid database connection details." +
                                                                                                           "\r\n" + "An error ocurred when creating a connection for the specified vendor:";
                /// <summary>
                /// Message used when the database connection fails.
                /// </summary>
                public const string ConnectionFailedMessage = "Connection to Database Failed. The following error was given:";

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal DatabaseConnectionInfo(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DatabaseConnectionInfo(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DatabaseConnectionInfo()
                {
                }

                /// <summary>
                /// Arguments go in the order the DatabaseConfig constructor takes them: vendor,
                /// server, database, user name, password, port. Values are passed on as they stand,
                /// so blank or null settings are not checked here.
                /// </summary>
                public Habanero.DB.DatabaseConfig CreateDatabaseConfig()
                {
                        return new DatabaseConfig(this.Vendor, this.Server, this.Database, this.UserName, this.Password, this.Port);
                }


                /// <summary>
                /// Creates <see cref="DatabaseConnectionInfo"/> from the given database config object.
                /// </summary>
                /// <param name="databaseConfig"></param>
                /// <returns></returns>
                public static DatabaseConnectionInfo CreateFromDatabaseConfig(Habanero.DB.DatabaseConfig databaseConfig)
                {
                        // Copies only the six connection settings. DatabaseConnectionID, Parent
                        // and the pending-change flags keep their defaults. A null databaseConfig
                        // throws on the first member access.
                        DatabaseConnectionInfo connectionInfo = new DatabaseConnectionInfo();
                        connectionInfo.Vendor = databaseConfig.Vendor;
                        connectionInfo.Server = databaseConfig.Server;
                        connectionInfo.Database = databaseConfig.Database;
                        connectionInfo.UserName = databaseConfig.UserName;
                        connectionInfo.Password = databaseConfig.Password;
                        connectionInfo.Port = databaseConfig.Port;
                        return connectionInfo;
                }


                /// <summary>
                /// Creates a database connection from the database connection info. 
                /// </summary>
                /// <param name="errorMessage">The error message if the connection failed to be created</param>
                /// <returns>The database connection, or null if one could not be created</returns>
                public IDatabaseConnection CreateDatabaseConnection(out string errorMessage)
                {
                        // Starts as null so that a failed creation returns null with errorMessage
                        // set. Callers must check errorMessage to tell a creation error apart from
                        // a null connection.
                        IDatabaseConnection connection = null;
                        errorMessage = null;
                        try
                        {
                                // Any exception becomes just its message text. The exception type
                                // and stack trace are not passed on to the caller.
                                connection = CreateDatabaseConnection();
                        }
                        catch(Exception ex)
                        {
                                errorMessage = ex.Message;
                        }
                        return connection;
                }

                /// <summary>
                /// Creates a database connection from the database connection info.
                /// </summary>
                /// <returns></returns>
                private IDatabaseConnection CreateDatabaseConnection()
                {
                        DatabaseConfig dbConfig = CreateDatabaseConfig();
                        // A null result with no exception is read by IsDatabaseConnectionValid as
                        // no vendor having been selected.
                        IDatabaseConnection databaseConnection = dbConfig.GetDatabaseConnection();
                        return databaseConnection;
                }


                /// <summary>
                /// Gets or sets the pending change type
                /// </summary>
                public ChangeType PendingChangeType { get; set; }

                /// <summary>
                /// Gets or sets whether the pending chagne was approved
                /// </summary>
                public bool PendingChangeApproved { get; set; }

                /// <summary>
                /// Checks whether the database connection settings are valid.
                /// </summary>
                public bool IsDatabaseConnectionValid(out string message)
                {
                        string errorMessage;
                        IDatabaseConnection dbConnection = CreateDatabaseConnection(out errorMessage);
                        // This check must come before the null check. A creation error also leaves
                        // the connection null, so testing null first would show the select-vendor
                        // message in place of the real error.
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                                message = InvalidConnectionMessage;
                                message += Environment.NewLine + errorMessage;
                                return false;
                        }
                        // Null with no error message means nothing was built, which is reported as
                        // a missing vendor or missing details.
                        if (dbConnection == null)
                        {
                                message = SelectVendorMessage;
                                return false;
                        }
                        try
                        {
                                IDbConnection connection = dbConnection.GetConnection();
                                // Opening the connection is the actual test. Any exception here is
                                // reported as ConnectionFailedMessage followed by the exception
                                // text on a new line.
                                connection.Open();
                        }
                        catch (Exception ex)
                        {
                                message = ConnectionFailedMessage;
                                message += Environment.NewLine + ex.Message;
                                return false;
                        }
                        // On success the message is null, so callers should test the return value
                        // rather than the message.
                        message = null;
                        return true;
                }

                /// <summary>
                /// Gets a string representation of the database connection settings.
                /// </summary>
                /// <returns>The '-' delimited list of connection settings</returns>
                public override string ToString()
                {
                        // Password and Port are left out. Null parts concatenate as empty strings,
                        // e.g. Vendor "v", Server "srv", Database null, UserName "u" gives
                        // "v-srv--u".
                        return Vendor + "-" + Server + "-" + Database + "-" + UserName;
                }

                /// <summary>
                /// Gets or sets the parent of the model element.
                /// </summary>
                public IModelElement Parent { get; set; }

                /// <summary>
                /// Gets and sets the DatabaseConnectionID property value<br />
                /// </summary>
                public virtual Guid? DatabaseConnectionID
                {
                        // Each property name string must match the property defined for this
                        // class, since values are read and written by name.
                        get { return (Guid?)this.GetPropertyValue("DatabaseConnectionID"); }
                        set { this.SetPropertyValue("DatabaseConnectionID", value); }
                }
                /// <summary>
                /// Gets and sets the Vendor property value<br />
                /// </summary>
                public virtual string Vendor
                {
                        get { return (string)this.GetPropertyValue("Vendor"); }
                        set { this.SetPropertyValue("Vendor", value); }
                }
                /// <summary>
                /// Gets and sets the Server property value<br />
                /// </summary>
                public virtual string Server
                {
                        get { return (string)this.GetPropertyValue("Server"); }
                        set { this.SetPropertyValue("Server", value); }
                }
                /// <summary>
                /// Gets and sets the Port property value<br />
                /// </summary>
                public virtual string Port
                {
                        get { return (string)this.GetPropertyValue("Port"); }
                        set { this.SetPropertyValue("Port", value); }
                }
                /// <summary>
                /// Gets and sets the Database property value<br />
                /// </summary>
                public virtual string Database
                {
                        get { return (string)this.GetPropertyValue("Database"); }
                        set { this.SetPropertyValue("Database", value); }
                }
                /// <summary>
                /// Gets and sets the UserName property value<br />
                /// </summary>
                public virtual string UserName
                {
                        get { return (string)this.GetPropertyValue("UserName"); }
                        set { this.SetPropertyValue("UserName", value); }
                }
                /// <summary>
                /// Gets and sets the Password property value<br />
                /// </summary>
                public virtual string Password
                {
                        get { return (string)this.GetPropertyValue("Password"); }
                        set { this.SetPropertyValue("Password", value); }
                }

                /// <summary>
                /// Gets the ReverseEngineering objects using this database connection.
                /// </summary>
                public virtual BusinessObjectCollection<ReverseEngineering> ReverseEngineeringsUsingThisConnection
                {
                        // The relationship name must match the one defined for this class, or the
                        // collection cannot be resolved.
                        get { return this.Relationships.GetRelatedCollection<ReverseEngineering>("ReverseEngineeringsUsingThisConnection"); }
                }



        }
}
