/*
 * Base class for NUnit test fixtures. Once per fixture it reloads the schema class definitions and
 * switches business-object persistence to an in-memory data accessor. Per-test setup is an empty
 * hook for subclasses. A static helper builds a copy of a database configuration with selected
 * fields replaced.
 */
namespace Firestarter.DB.Schema.Test.Logic
{
    public class TestBase
    {
        [NUnit.Framework.TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Clearing before loading keeps definitions left by an earlier fixture from mixing
            // with the schema definitions.
            Habanero.BO.ClassDefinition.ClassDef.ClassDefs.Clear();
            Firestarter.DB.Schema.BO.SchemaClassDefLoader.LoadClassDefs();

            Habanero.BO.BORegistry.DataAccessor = new Habanero.BO.DataAccessorInMemory();
        }

        /// <summary>
        /// Empty virtual hook that subclasses can override for per-test setup.
        /// </summary>
        [NUnit.Framework.SetUp]
        public virtual void SetupTest()
        {
        }

        /// <summary>
        /// Each null or empty argument keeps the matching value from databaseConfig. For example,
        /// passing only newServer "localhost" yields a copy that differs only in its server.
        /// </summary>
        public static Habanero.DB.DatabaseConfig CloneDatabaseConfig(Habanero.DB.DatabaseConfig databaseConfig,
                                                                     string newVendor, 
                                                                     string newServer, 
                                                                     string newDatabase,
                                                                     string newUserName, 
                                                                     string newPassword, 
                                                                     string newPort)
        {
            string vendor = databaseConfig.Vendor;
            string server = databaseConfig.Server;
            string database = databaseConfig.Database;
            string userName = databaseConfig.UserName;
            string password = databaseConfig.Password;
            string port = databaseConfig.Port;

            if (!string.IsNullOrEmpty(newVendor))
            {
                vendor = newVendor;
            }
            if (!string.IsNullOrEmpty(newServer))
            {
                server = newServer;
            }
            if (!string.IsNullOrEmpty(newDatabase))
            {
                database = newDatabase;
            }
            if (!string.IsNullOrEmpty(newUserName))
            {
                userName = newUserName;
            }
            if (!string.IsNullOrEmpty(newPassword))
            {
                password = newPassword;
            }
            if (!string.IsNullOrEmpty(newPort))
            {
                port = newPort;
            }

            // A new instance is built, so the passed-in config is only read and never changed.
            Habanero.DB.DatabaseConfig dbConf = new Habanero.DB.DatabaseConfig(vendor, server, database, userName, password, port); 

            return dbConf;
        }
    }
}
