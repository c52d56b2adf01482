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
    ///Collection of static helper methods are used to aid in the unit testing of the DBPrimaryKey object
    /// <para>This includes new instance generation</para>
    /// <para>Checking that the required parameters have been added to the DBPrimaryKey object
    /// reference objects</para>
    /// <para>Private properties that need to be set in order to test the DBPrimaryKey object</para>
    ///</summary>
    public class TestUtilsDBPrimaryKey
    {
        /// <summary>
        /// Gets a test factory for automatic generation of test objects
        /// </summary>
        /// <returns>The test factory</returns>
        public static BOTestFactory<DBPrimaryKey> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DBPrimaryKey>();
        }

        /// <summary>
        /// Returns a valid saved populated DBPrimaryKey object
        /// </summary>
        /// <returns></returns>
        public static DBPrimaryKey CreateSavedDBPrimaryKey()
        {
            // Save relies on the TableID already referring to a stored table.
            var target = CreateUnsavedValidDBPrimaryKey();
            target.Save();
            return target;

        }

        /// <summary>
        /// Returns a valid unsaved populated DBPrimaryKey object
        /// </summary>
        /// <returns></returns>
        public static DBPrimaryKey CreateUnsavedValidDBPrimaryKey()
        {
            var target = new DBPrimaryKey();
            // The table is saved first, so each call persists one extra DBTable; only its Guid is
            // kept.
            target.TableID =
                TestUtilsDBTable.CreateSavedDBTable().TableID; //Guid

				target.Approved = RandomValueGen.GetRandomBoolean();
            return target;

        }

        /// <summary>
        /// Returns an unsaved instance of the DBPrimaryKey object with default values
        ///</summary>
        public static DBPrimaryKey CreateUnsavedDefaultDBPrimaryKey()
        {
            // Nothing is set, including TableID.
            var target = new DBPrimaryKey();
            return target;
        }
    }
}
