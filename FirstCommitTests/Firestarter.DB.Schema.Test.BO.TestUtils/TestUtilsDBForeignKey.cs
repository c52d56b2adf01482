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
    ///Collection of static helper methods are used to aid in the unit testing of the DBForeignKey object
    /// <para>This includes new instance generation</para>
    /// <para>Checking that the required parameters have been added to the DBForeignKey object
    /// reference objects</para>
    /// <para>Private properties that need to be set in order to test the DBForeignKey object</para>
    ///</summary>
    public class TestUtilsDBForeignKey
    {
        /// <summary>
        /// Gets a test factory for automatic generation of test objects
        /// </summary>
        /// <returns>The test factory</returns>
        public static BOTestFactory<DBForeignKey> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DBForeignKey>();
        }

        /// <summary>
        /// Returns a valid saved populated DBForeignKey object
        /// </summary>
        /// <returns></returns>
        public static DBForeignKey CreateSavedDBForeignKey()
        {
            // The key is saved only after both table IDs refer to tables already persisted.
            var target = CreateUnsavedValidDBForeignKey();
            target.Save();
            return target;

        }

        /// <summary>
        /// Returns a valid unsaved populated DBForeignKey object
        /// </summary>
        /// <returns></returns>
        public static DBForeignKey CreateUnsavedValidDBForeignKey()
        {
            var target = new DBForeignKey();

            // Parent and related tables are two separately saved tables, so one call persists two
            // DBTable rows before the key itself is saved.
            target.ParentTableID =
                TestUtilsDBTable.CreateSavedDBTable().TableID; //Guid

            // A second new table is created rather than reusing the parent table.
            target.RelatedTableID =
                TestUtilsDBTable.CreateSavedDBTable().TableID; //Guid

            target.ForeignKeyName = RandomValueGen.GetRandomString();

            target.Approved = RandomValueGen.GetRandomBoolean();
            return target;

        }

        /// <summary>
        /// Returns an unsaved instance of the DBForeignKey object with default values
        ///</summary>
        public static DBForeignKey CreateUnsavedDefaultDBForeignKey()
        {
            // Nothing is set, so both table IDs hold their default values.
            var target = new DBForeignKey();
            return target;
        }
    }
}
