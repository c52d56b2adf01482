/*
 * Builds DBTable test objects in three states: a bare unsaved instance, an unsaved instance with
 * every listed property filled with random values, or that filled instance after Save. The saved
 * path runs the valid builder first and only then calls Save. The valid builder calls the database
 * helper on every call, so each table gets the DatabaseID from that call.
 */
using Firestarter.DB.Schema.BO;
using Habanero.Testability;

namespace Firestarter.DB.Schema.Test.BO.TestUtils
{
    public class TestUtilsDBTable
    {
        public static BOTestFactory<DBTable> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DBTable>();
        }

        /// <summary>
        /// Each call makes a new table and a new database helper call. Save runs only after every
        /// property is set.
        /// </summary>
        public static DBTable CreateSavedDBTable()
        {
            DBTable dBTable = CreateUnsavedValidDBTable();
            dBTable.Save();
            return dBTable;
        }

        public static DBTable CreateUnsavedValidDBTable()
        {

            DBTable dBTable = new DBTable();
            dBTable.DateCreated = RandomValueGen.GetRandomDate();
            dBTable.Owner = RandomValueGen.GetRandomString();
            dBTable.TableName = RandomValueGen.GetRandomString(1, 255);
            dBTable.DatabaseID = TestUtilsDBDatabase.CreateSavedDBDatabase().DatabaseID;
            dBTable.TableType = RandomValueGen.GetRandomString();
            dBTable.TableComment = RandomValueGen.GetRandomString();
            dBTable.CreateTime = RandomValueGen.GetRandomDate();;
            dBTable.UpdateTime = RandomValueGen.GetRandomDate();;
            dBTable.Approved = RandomValueGen.GetRandomBoolean();;
            
            return dBTable;

        }

        public static DBTable CreateUnsavedDefaultDBTable()
        {
            DBTable dBTable = new DBTable();
            
            return dBTable;
        }
    }
}
