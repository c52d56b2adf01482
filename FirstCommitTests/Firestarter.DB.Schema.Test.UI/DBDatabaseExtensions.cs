/*
 * Test helpers that add one DBTable with a fixed name and a chosen pending change type to a
 * database's Tables collection and return it. Tests use them to build databases that mix updated,
 * deleted, added and unchanged tables. The Update variant builds its table inline, and the other
 * three share CreateTable. Each call adds a new table, so calling the same helper twice gives two
 * tables with the same name.
 */
using Firestarter.DB.Schema.BO;
using FireStarter.Base;

namespace Firestarter.DB.Schema.Test.UI
{
    static class DBDatabaseExtensions
    {
        internal static DBTable CreateUpdatedTable(this DBDatabase dbDatabase)
        {
            const string tableName = "UpdatedTable";

            var updatedDBTable = new DBTable(tableName) { PendingChangeType = ChangeType.Update };
            dbDatabase.Tables.Add(updatedDBTable);
            return updatedDBTable;
        }

        internal static DBTable CreateDeletedTable(this DBDatabase dbDatabase)
        {
            const string tableName = "DeletedTable";
            return CreateTable(dbDatabase, tableName, ChangeType.Delete);
        }

        internal static DBTable CreateAddedTable(this DBDatabase dbDatabase)
        {
            const string tableName = "AddedTable";
            return CreateTable(dbDatabase, tableName, ChangeType.Add);
        }

        internal static DBTable CreateUnchangedTable(this DBDatabase dbDatabase)
        {
            const string tableName = "UnchangedTable";
            return CreateTable(dbDatabase, tableName, ChangeType.None);
        }

        /// <summary>
        /// Shared builder for the Delete, Add and None variants. It sets PendingChangeType before
        /// adding the table to the collection, so the table already has its change type when it
        /// joins the database.
        /// </summary>
        private static DBTable CreateTable(DBDatabase dbDatabase, string tableName, ChangeType pendingChangeType)
        {
            var deletedDBTable = new DBTable(tableName) { PendingChangeType = pendingChangeType };
            dbDatabase.Tables.Add(deletedDBTable);
            return deletedDBTable;
        }
    }
}
