using Firestarter.DB.Schema.BO;
using Firestarter.Test.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.BO.TestUtils
{
    /// <summary>
    ///Collection of static helper methods are used to aid in the unit testing of the DatabaseConnectionInfo object
    /// <para>This includes new instance generation</para>
    /// <para>Checking that the required parameters have been added to the DatabaseConnectionInfo object
    /// reference objects</para>
    /// <para>Private properties that need to be set in order to test the DatabaseConnectionInfo object</para>
    ///</summary>
    public class TestUtilsDatabaseConnectionInfo
    {
        /// <summary>
        /// Returns a valid saved populated DatabaseConnectionInfo object
        /// </summary>
        /// <returns></returns>
        public static DatabaseConnectionInfo CreateSavedDatabaseConnectionInfo()
        {
            // No related object is needed, so Save persists only this record.
            var target = CreateUnsavedValidDatabaseConnectionInfo();
            target.Save();
            return target;

        }

        /// <summary>
        /// Returns a valid unsaved populated DatabaseConnectionInfo object
        /// </summary>
        /// <returns></returns>
        public static DatabaseConnectionInfo CreateUnsavedValidDatabaseConnectionInfo()
        {
            var target = new DatabaseConnectionInfo();

            target.Vendor = RandomValueGen.GetRandomString();

            target.Server = RandomValueGen.GetRandomString();

            // Port is held as a string, so it gets random text rather than a number.
            target.Port = RandomValueGen.GetRandomString();

            target.Database = RandomValueGen.GetRandomString();

            target.UserName = RandomValueGen.GetRandomString();

            // Password is random text like the other fields.
            target.Password = RandomValueGen.GetRandomString();

            return target;

        }

        /// <summary>
        /// Returns an unsaved instance of the DatabaseConnectionInfo object with default values
        ///</summary>
        public static DatabaseConnectionInfo CreateUnsavedDefaultDatabaseConnectionInfo()
        {
            // Nothing is set, so every connection field is the class default.
            var target = new DatabaseConnectionInfo();
            return target;
        }
    }
}
