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
    ///Collection of static helper methods are used to aid in the unit testing of the DBColumn object
    /// <para>This includes new instance generation</para>
    /// <para>Checking that the required parameters have been added to the DBColumn object
    /// reference objects</para>
    /// <para>Private properties that need to be set in order to test the DBColumn object</para>
    ///</summary>
    public class TestUtilsDBColumn
    {
        /// <summary>
        /// Gets a test factory for automatic generation of test objects
        /// </summary>
        /// <returns>The test factory</returns>
        public static BOTestFactory<DBColumn> GetTestFactory()
        {
            // Resolves whatever factory is registered for DBColumn in the shared registry, so
            // registrations made elsewhere change what this returns.
            return BOTestFactoryRegistry.Instance.Resolve<DBColumn>();
        }

        /// <summary>
        /// Returns a valid saved populated DBColumn object
        /// </summary>
        /// <returns></returns>
        public static DBColumn CreateSavedDBColumn()
        {
            // Save runs only after every property is filled, including a TableID that already
            // points at a persisted table.
            var target = CreateUnsavedValidDBColumn();
            target.Save();
            return target;

        }

        /// <summary>
        /// Returns a valid unsaved populated DBColumn object
        /// </summary>
        /// <returns></returns>
        public static DBColumn CreateUnsavedValidDBColumn()
        {
            var target = new DBColumn();

            target.ColumnName = RandomValueGen.GetRandomString();

            target.DataType = RandomValueGen.GetRandomString();

            target.DataLength = RandomValueGen.GetRandomInt();

            target.Nullable = RandomValueGen.GetRandomBoolean();

            target.DefaultValue = RandomValueGen.GetRandomString();

            // The table is saved before its ID is read, so each call also persists one extra
            // DBTable; only its Guid is kept, not the table object.
            target.TableID =
                TestUtilsDBTable.CreateSavedDBTable().TableID; //Guid

            target.IsAutoIncrementing = RandomValueGen.GetRandomBoolean();

            target.Comment = RandomValueGen.GetRandomString();

            target.OrdinalPosition = RandomValueGen.GetRandomInt();

			target.Approved = RandomValueGen.GetRandomBoolean();

            return target;

        }

        /// <summary>
        /// Returns an unsaved instance of the DBColumn object with default values
        ///</summary>
        public static DBColumn CreateUnsavedDefaultDBColumn()
        {
            // No property is set, so every value is the class default.
            var target = new DBColumn();
            return target;
        }
    }
}
