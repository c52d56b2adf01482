/*
 * Creates DBViewColumn test objects in three states: bare and unsaved, unsaved with random values,
 * or saved. The valid path calls CreateSavedDBTable to get TableID, and that in turn calls the
 * database helper. So one saved column leads to a saved table and a database helper call before
 * the column's own Save.
 */
using System;
using Firestarter.DB.Schema.BO;
using Habanero.Testability;

namespace Firestarter.DB.Schema.Test.BO.TestUtils
{
    public class TestUtilsDBViewColumn
    {
        public static BOTestFactory<DBViewColumn> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DBViewColumn>();
        }

        public static DBViewColumn CreateSavedDBColumn()
        {
            DBViewColumn dBColumn = CreateUnsavedValidDBColumn();
            dBColumn.Save();
            return dBColumn;
        }

        public static DBViewColumn CreateUnsavedValidDBColumn()
        {

            DBViewColumn dBColumn = new DBViewColumn();
            dBColumn.ColumnName = RandomValueGen.GetRandomString();
            dBColumn.DataType = RandomValueGen.GetRandomString();
            // DataLength and OrdinalPosition take whatever GetRandomInt returns, because no bounds
            // are passed.
            dBColumn.DataLength = RandomValueGen.GetRandomInt();
            dBColumn.Nullable = RandomValueGen.GetRandomBoolean();
            dBColumn.DefaultValue = RandomValueGen.GetRandomString();
            dBColumn.TableID = TestUtilsDBTable.CreateSavedDBTable().TableID;
            dBColumn.IsAutoIncrementing = RandomValueGen.GetRandomBoolean();
            dBColumn.Comment = RandomValueGen.GetRandomString();
            dBColumn.OrdinalPosition = RandomValueGen.GetRandomInt();
            dBColumn.Approved = RandomValueGen.GetRandomBoolean(); ;
            return dBColumn;

        }

        /// <summary>
        /// Leaves every property unset, so the object holds only what the DBViewColumn constructor
        /// gives it.
        /// </summary>
        public static DBViewColumn CreateUnsavedDefaultDBColumn()
        {
            DBViewColumn dBColumn = new DBViewColumn();
            
            return dBColumn;
        }
    }
}
