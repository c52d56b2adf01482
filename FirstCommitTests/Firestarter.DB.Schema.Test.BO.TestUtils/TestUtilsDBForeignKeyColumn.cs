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
    ///Collection of static helper methods are used to aid in the unit testing of the DBForeignKeyColumn object
    /// <para>This includes new instance generation</para>
    /// <para>Checking that the required parameters have been added to the DBForeignKeyColumn object
    /// reference objects</para>
    /// <para>Private properties that need to be set in order to test the DBForeignKeyColumn object</para>
    ///</summary>
    public class TestUtilsDBForeignKeyColumn
    {
        /// <summary>
        /// Gets a test factory for automatic generation of test objects
        /// </summary>
        /// <returns>The test factory</returns>
        public static BOTestFactory<DBForeignKeyColumn> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DBForeignKeyColumn>();
        }

        /// <summary>
        /// Returns a valid saved populated DBForeignKeyColumn object
        /// </summary>
        /// <returns></returns>
        public static DBForeignKeyColumn CreateSavedDBForeignKeyColumn()
        {
            // Saving this persists a whole chain of prerequisites, as the next method shows.
            var target = CreateUnsavedValidDBForeignKeyColumn();
            target.Save();
            return target;

        }

        /// <summary>
        /// Returns a valid unsaved populated DBForeignKeyColumn object
        /// </summary>
        /// <returns></returns>
        public static DBForeignKeyColumn CreateUnsavedValidDBForeignKeyColumn()
        {
            var target = new DBForeignKeyColumn();
            // The saved foreign key brings its own two saved tables with it.
            target.ForeignKeyID =
                TestUtilsDBForeignKey.CreateSavedDBForeignKey().ForeignKeyID; //Guid

            // Each column is created with its own new table, unrelated to the foreign key's
            // tables; one call therefore saves 1 key, 2 columns and 4 tables in total.
            target.ParentColumnID =
                TestUtilsDBColumn.CreateSavedDBColumn().ColumnID; //Guid

            target.RelatedColumnID =
                TestUtilsDBColumn.CreateSavedDBColumn().ColumnID; //Guid

			target.Approved = RandomValueGen.GetRandomBoolean();
            return target;

        }

        /// <summary>
        /// Returns an unsaved instance of the DBForeignKeyColumn object with default values
        ///</summary>
        public static DBForeignKeyColumn CreateUnsavedDefaultDBForeignKeyColumn()
        {
            // Nothing is set, so the key and column IDs are left at their defaults.
            var target = new DBForeignKeyColumn();
            return target;
        }
    }
}
