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
    ///Collection of static helper methods are used to aid in the unit testing of the DBPrimaryKeyColumn object
    /// <para>This includes new instance generation</para>
    /// <para>Checking that the required parameters have been added to the DBPrimaryKeyColumn object
    /// reference objects</para>
    /// <para>Private properties that need to be set in order to test the DBPrimaryKeyColumn object</para>
    ///</summary>
    public class TestUtilsDBPrimaryKeyColumn
    {
        /// <summary>
        /// Gets a test factory for automatic generation of test objects
        /// </summary>
        /// <returns>The test factory</returns>
        public static BOTestFactory<DBPrimaryKeyColumn> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DBPrimaryKeyColumn>();
        }

        /// <summary>
        /// Returns a valid saved populated DBPrimaryKeyColumn object
        /// </summary>
        /// <returns></returns>
        public static DBPrimaryKeyColumn CreateSavedDBPrimaryKeyColumn()
        {
            // Saving this persists a primary key, a column and one table for each of them.
            var target = CreateUnsavedValidDBPrimaryKeyColumn();
            target.Save();
            return target;

        }

        /// <summary>
        /// Returns a valid unsaved populated DBPrimaryKeyColumn object
        /// </summary>
        /// <returns></returns>
        public static DBPrimaryKeyColumn CreateUnsavedValidDBPrimaryKeyColumn()
        {
            var target = new DBPrimaryKeyColumn();
            // The primary key and the column each come with their own saved table, so one call
            // persists two tables, and the column does not belong to the primary key's table.
            target.PrimaryKeyID =
                TestUtilsDBPrimaryKey.CreateSavedDBPrimaryKey().PrimaryKeyID; //Guid

            target.ColumnID =
                TestUtilsDBColumn.CreateSavedDBColumn().ColumnID; //Guid

			target.Approved = RandomValueGen.GetRandomBoolean();
            return target;

        }

        /// <summary>
        /// Returns an unsaved instance of the DBPrimaryKeyColumn object with default values
        ///</summary>
        public static DBPrimaryKeyColumn CreateUnsavedDefaultDBPrimaryKeyColumn()
        {
            // Nothing is set, so both IDs are left at their defaults.
            var target = new DBPrimaryKeyColumn();
            return target;
        }
    }
}
