using System;
using Firestarter.DB.Schema.BO;
using Firestarter.Test.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.BO.TestUtils
{
    /// <summary>
    ///Collection of static helper methods are used to aid in the unit testing of the DBKey object
    /// <para>This includes new instance generation</para>
    /// <para>Checking that the required parameters have been added to the DBKey object
    /// reference objects</para>
    /// <para>Private properties that need to be set in order to test the DBKey object</para>
    ///</summary>
    public class TestUtilsDBKey
    {
        /// <summary>
        /// Gets a test factory for automatic generation of test objects
        /// </summary>
        /// <returns>The test factory</returns>
        public static BOTestFactory<DBKey> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DBKey>();
        }

        /// <summary>
        /// Returns a valid saved populated DBKey object
        /// </summary>
        /// <returns></returns>
        public static DBKey CreateSavedDBKey()
        {
            // Save relies on the TableID already referring to a stored table.
            var target = CreateUnsavedValidDBKey();
            target.Save();
            return target;

        }

        /// <summary>
        /// Returns a valid unsaved populated DBKey object
        /// </summary>
        /// <returns></returns>
        public static DBKey CreateUnsavedValidDBKey()
        {
            var target = new DBKey();
            target.KeyName = RandomValueGen.GetRandomString();

            // The table is persisted first and only its ID is kept, so each call leaves one extra
            // DBTable row.
            target.TableID =
                TestUtilsDBTable.CreateSavedDBTable().TableID; //Guid

			target.Approved = RandomValueGen.GetRandomBoolean();
            return target;

        }

        /// <summary>
        /// Returns an unsaved instance of the DBKey object with default values
        ///</summary>
        public static DBKey CreateUnsavedDefaultDBKey()
        {
            // Nothing is set, including TableID.
            var target = new DBKey();
            return target;
        }
    }
}
