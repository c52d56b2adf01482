/*
 * Exercises the schema business objects without a database server, using the in-memory data
 * accessor that Program.Setup installs. The tests build a database of tables, keys and foreign
 * keys and read it back after Save. They also cover lookups by name, duplicate handling in key
 * column lists, ToString formats, validation on save, connection detail checks and type-name
 * conversion. Each test clears loaded objects first, and the save test clears them again so that
 * reading back by ID must rebuild objects from the store.
 */
using System.Linq;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    [TestFixture]
    public class SchemaModelTests
    {
        [SetUp]
        public void SetUp()
        {
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
        }

        /// <summary>
        /// Adds the table to the database before its columns and gives every column the type INT;
        /// with no names given, the table has no columns.
        /// </summary>
        private static DBTable AddTable(DBDatabase database, string name, params string[] columnNames)
        {
            var table = new DBTable {TableName = name};
            database.Tables.Add(table);
            foreach (var columnName in columnNames) table.Columns.Add(new DBColumn(columnName) {DataType = "INT"});
            return table;
        }

        [Test]
        public void SchemaModel_BuiltSavedAndReadBack()
        {
            var database = new DBDatabase {DatabaseName = "shop"};
            var customer = AddTable(database, "customer", "id", "email");
            var order = AddTable(database, "order", "id", "customer_id");
            customer.PrimaryKeyDB = new DBPrimaryKey();
            // The primary key wraps the table's first column, id.
            customer.PrimaryKeyDB.PrimaryKeyColumns.Add(new DBPrimaryKeyColumn {Column = customer.Columns[0]});
            var uniqueKey = new DBKey {KeyName = "uq_email"};
            customer.Keys.Add(uniqueKey);
            uniqueKey.AddColumnInfo(customer.Columns[1]);
            var foreignKey = new DBForeignKey {ForeignKeyName = "fk_order_customer", ParentTable = customer, RelatedTable = order};
            // Pairs customer's id with order's customer_id, which gives the "id_customer_id" text
            // checked after reload.
            foreignKey.AddColumnInfo(customer.Columns[0], order.Columns[1]);

            // Saving the database stores the whole tree. Clearing loaded objects afterwards makes
            // Broker rebuild it from the data store instead of returning the same instances.
            database.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects();

            var loaded = Broker.GetBusinessObject<DBDatabase>(database.ID);
            // IsNew being false shows the object came from the store rather than from memory.
            Assert.IsFalse(loaded.Status.IsNew);
            var loadedCustomer = loaded.GetTable("customer");
            Assert.AreEqual(2, loaded.Tables.Count);
            Assert.AreEqual("id", loadedCustomer.PrimaryKeyDB.PrimaryKeyColumns.Single().Column.ColumnName);
            Assert.AreEqual("email", loadedCustomer.Keys.Single().Columns.Single().ColumnName);
            var loadedForeignKey = loadedCustomer.ForeignKeys.Single();
            Assert.AreSame(loaded.GetTable("order"), loadedForeignKey.RelatedTable);
            Assert.AreEqual("fk_order_customer - id_customer_id", loadedForeignKey.ForeignKeyColumns.Single().ToString());
        }

        [Test]
        public void GetTableAndGetView_FindByName()
        {
            var database = new DBDatabase();
            var table = AddTable(database, "customer");
            var view = new DBView {TableName = "customer_view"};
            database.Views.Add(view);
            Assert.AreSame(table, database.GetTable("customer"));
            Assert.AreSame(view, database.GetView("customer_view"));
            Assert.IsNull(database.GetTable("customer_view"));
            Assert.IsNull(database.GetView("customer"));
        }

        [Test]
        public void KeyAddColumnInfo_SameColumnTwiceKeepsOne_OtherColumnOfSameNameIsAnError()
        {
            var database = new DBDatabase();
            var customer = AddTable(database, "customer", "id");
            var key = new DBKey();
            customer.Keys.Add(key);
            var keyColumn = key.AddColumnInfo(customer.Columns[0]);
            // Adding the same column object again returns the existing entry and adds nothing.
            Assert.AreSame(keyColumn, key.AddColumnInfo(customer.Columns[0]));
            Assert.AreEqual(1, key.KeyColumns.Count);
            // A different column object with the same name is rejected with an exception naming
            // the table, and the list stays at one entry.
            var ex = Assert.Throws<HabaneroDeveloperException>(() => key.AddColumnInfo(new DBColumn("id")));
            StringAssert.Contains("'customer'", ex.Message);
            Assert.AreEqual(1, key.KeyColumns.Count);
        }

        [Test]
        public void ForeignKeyAddColumnInfo_SameParentColumnKeepsOne()
        {
            var database = new DBDatabase();
            var order = AddTable(database, "order", "customer_id");
            var customer = AddTable(database, "customer", "id");
            var foreignKey = new DBForeignKey {ForeignKeyName = "fk"};
            var column = foreignKey.AddColumnInfo(customer.Columns[0], order.Columns[0]);
            Assert.AreSame(column, foreignKey.AddColumnInfo(customer.Columns[0], order.Columns[0]));
            Assert.AreEqual(1, foreignKey.ForeignKeyColumns.Count);
            // Lookup is by the parent column's name: id finds the pair, while a name no pair has
            // gives null.
            Assert.AreSame(column, foreignKey.GetForeignKeyColumnInfo("id"));
            Assert.IsNull(foreignKey.GetForeignKeyColumnInfo(""));
        }

        [Test]
        public void ToString_NamesTheObject()
        {
            var database = new DBDatabase {DatabaseName = "shop"};
            var table = AddTable(database, "customer", "email");
            var key = new DBKey();
            Assert.AreEqual("shop", database.ToString());
            Assert.AreEqual("customer - email", table.Columns[0].ToString());
            // A column not yet in a table reports an empty table name, and an unnamed key falls
            // back to its KeyID text.
            Assert.AreEqual("", new DBColumn("x").TableName);
            Assert.AreEqual(key.KeyID.ToString(), key.ToString());
            key.KeyName = "uq";
            Assert.AreEqual("uq", key.ToString());
        }

        [Test]
        public void Save_WithCompulsoryPropertyEmpty_FailsNamingIt()
        {
            var table = new DBTable {TableName = "customer"};
            // Saving a table that belongs to no database fails validation on the compulsory
            // DatabaseID and leaves the table new.
            var ex = Assert.Throws<BusObjectInAnInvalidStateException>(table.Save);
            StringAssert.Contains("DatabaseID", ex.Message);
            Assert.IsTrue(table.Status.IsNew);
        }

        [Test]
        public void IsDatabaseConnectionValid_ReportsMissingVendorAndBadDetails()
        {
            string message;
            // Without a vendor, the check stops with SelectVendorMessage. With a vendor but no
            // server, or a non-numeric port, the message starts with InvalidConnectionMessage.
            Assert.IsFalse(new DatabaseConnectionInfo().IsDatabaseConnectionValid(out message));
            Assert.AreEqual(DatabaseConnectionInfo.SelectVendorMessage, message);

            var noServer = new DatabaseConnectionInfo {Vendor = "MySql", Database = "shop"};
            Assert.IsFalse(noServer.IsDatabaseConnectionValid(out message));
            StringAssert.StartsWith(DatabaseConnectionInfo.InvalidConnectionMessage, message);

            var badPort = new DatabaseConnectionInfo {Vendor = "MySql", Server = "localhost", Port = "port"};
            Assert.IsFalse(badPort.IsDatabaseConnectionValid(out message));
            StringAssert.StartsWith(DatabaseConnectionInfo.InvalidConnectionMessage, message);
        }

        [Test]
        public void TypeConverter_ConvertsIgnoringCase_AndPassesUnknownTypesThrough()
        {
            // Lookup in the MySQL default mappings ignores case, so int and LongBlob both match;
            // GEOMETRY comes back as given.
            var converter = new DBTypeConverter(new DBDataTypeMappingMySQL().GetDefaultTypeMappings());
            Assert.AreEqual("INTEGER", converter.Convert("int"));
            Assert.AreEqual("LONGVARBINARY", converter.Convert("LongBlob"));
            Assert.AreEqual("GEOMETRY", converter.Convert("GEOMETRY"));
        }
    }
}
