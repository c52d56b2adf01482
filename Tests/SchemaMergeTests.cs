/*
 * Tests that run the schema merger against the live test database named in App.config, plus
 * in-memory tests of the change-tracking helpers. SetUp resets the loaded objects and the
 * solution, then reruns SchemaMergeTests.sql so each test starts from the same schema. It also
 * registers the fixture as the UI exception notifier, so errors the merger reports land in _errors
 * instead of being shown. Merge runs a SchemaMerger on a ReverseEngineering whose StoredDatabase
 * keeps the merged tables, each with a pending change type and approval flag, which the tests walk
 * with SolutionTraverser.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.DB_DomainModel.Logic;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>Reads the MariaDB test database of App.config (made by create-test-database.sql) after SchemaMergeTests.sql.</summary>
    [TestFixture]
    public class SchemaMergeTests : IExceptionNotifier
    {
        /// <summary>
        /// One "title: message" entry per notification, cleared in SetUp; tests expect it to be
        /// empty or to hold exactly one entry.
        /// </summary>
        private readonly List<string> _errors = new List<string>();
        private static string Setting(string key) { return ConfigurationManager.AppSettings[key]; }

        /// <summary>
        /// Drops furtherMessage and leads with the title, which is why tests can match the
        /// "SchemaMerger: " prefix.
        /// </summary>
        public void Notify(Exception ex, string furtherMessage, string title) { _errors.Add(title + ": " + ex.Message); }

        [SetUp]
        public void SetUp()
        {
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
            // Registered before the SQL script runs, so any failure reported during a test reaches
            // this fixture's list.
            GlobalRegistry.UIExceptionNotifier = this;
            _errors.Clear();
            RunSql(File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "SchemaMergeTests.sql")));
        }

        /// <summary>
        /// A null argument keeps the App.config value. The connection tests pass one wrong value to
        /// make only that setting fail.
        /// </summary>
        private static DatabaseConnectionInfo ConnectionInfo(string password = null, string database = null)
        {
            return new DatabaseConnectionInfo {Vendor = "MySql", Server = Setting("TestDbServer"), Port = Setting("TestDbPort"),
                Database = database ?? Setting("TestDbName"), UserName = Setting("TestDbUser"), Password = password ?? Setting("TestDbPassword")};
        }

        private static void RunSql(string sql)
        {
            using (var connection = ConnectionInfo().CreateDatabaseConfig().GetDatabaseConnection().GetConnection())
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Without an argument it merges into a new ReverseEngineering on the test database.
        /// Passing an existing one merges again into the StoredDatabase it already holds, as the
        /// second-merge test does.
        /// </summary>
        private static ReverseEngineering Merge(ReverseEngineering reverseEngineering = null)
        {
            reverseEngineering = reverseEngineering ?? new ReverseEngineering {DatabaseConnectionInfo = ConnectionInfo()};
            new SchemaMerger(reverseEngineering).RunMerge();
            return reverseEngineering;
        }

        private static DBColumn Column(DBTable table, string name) { return table.Columns.Find(column => column.ColumnName == name); }

        [Test]
        public void FirstMerge_StoresTablesKeysAndView_AllAddedAndApproved()
        {
            var database = Merge().StoredDatabase;
            CollectionAssert.IsEmpty(_errors);
            CollectionAssert.AreEquivalent(new[] {"basket", "customer"}, database.Tables.Select(table => table.TableName));
            Assert.AreEqual("customer_view", database.Views.Single().TableName);
            var customer = database.GetTable("customer");
            Assert.AreEqual(4, customer.Columns.Count);
            Assert.AreSame(Column(customer, "id"), customer.PrimaryKeyDB.PrimaryKeyColumns.Single().Column);
            Assert.AreSame(Column(customer, "email"), customer.Keys.Single(key => key.KeyName == "uq_customer_email").KeyColumns.Single().Column);
            var foreignKey = customer.ForeignKeys.Single();
            Assert.AreSame(database.GetTable("basket"), foreignKey.RelatedTable);
            Assert.AreEqual("fk_basket_customer - id_customer_id", foreignKey.ForeignKeyColumns.Single().ToString());
            var name = Column(customer, "name");
            // Expected values in order: type VARCHAR, length 50, nullable, default "anon", comment
            // "full name", ordinal position 3, not auto-incrementing.
            Assert.AreEqual(new object[] {"VARCHAR", 50, true, "anon", "full name", 3, false},
                            new object[] {name.DataType, name.DataLength, name.Nullable, name.DefaultValue, name.Comment, name.OrdinalPosition, name.IsAutoIncrementing});
            var active = Column(customer, "active");
            // A TINYINT(1) column is read with length 1 and its default value as the string "1".
            Assert.AreEqual(new object[] {"TINYINT", 1, false, "1"}, new object[] {active.DataType, active.DataLength, active.Nullable, active.DefaultValue});
            Assert.AreEqual(new object[] {"INTEGER", true}, new object[] {Column(customer, "id").DataType, Column(customer, "id").IsAutoIncrementing});
            new SolutionTraverser().Traverse(database, bo =>
            {
                Assert.AreEqual(ChangeType.Add, bo.PendingChangeType, bo.ToString());
                Assert.IsTrue(bo.PendingChangeApproved, bo.ToString());
            });
        }

        [Test]
        public void MergedSchema_ImportsIntoTheModel_ReferencedTableGetsTheMultipleSide()
        {
            var reverseEngineering = Merge();
            Program.Solution.ReverseEngineering = reverseEngineering;
            var errors = new DBToDMReverseEngineeringController(Program.Solution).CreateDBToDMImporterFactory().CreateDBChangesImporter()
                .ImportDBChanges(reverseEngineering.StoredDatabase, reverseEngineering.GetSolution());
            CollectionAssert.IsEmpty(errors);
            var baskets = Program.Solution.AllClasses.Cast<DMClass>().Single(dmClass => dmClass.ClassNameBO == "Customer").RelationshipsDM.Single();
            Assert.AreEqual(new object[] {"Baskets", Cardinality.Multiple, "Customer", Cardinality.Single},
                            new object[] {baskets.RelationshipName, baskets.Cardinality, baskets.ReverseRelationship.RelationshipName, baskets.ReverseRelationship.Cardinality});
            Program.Solution.Save();
        }

        [Test]
        public void SecondMerge_MarksAddedDeletedAndUpdated_LeavesTheRestUnchanged()
        {
            var reverseEngineering = Merge();
            var customer = reverseEngineering.StoredDatabase.GetTable("customer");
            RunSql("ALTER TABLE customer ADD phone VARCHAR(20); ALTER TABLE basket DROP COLUMN note, MODIFY amount DOUBLE;");
            var database = Merge(reverseEngineering).StoredDatabase;
            CollectionAssert.IsEmpty(_errors);
            Assert.AreSame(customer, database.GetTable("customer"));
            var changes = new Dictionary<string, ChangeType>();
            new SolutionTraverser().Traverse(database, bo =>
            {
                // Dictionary.Add throws on a repeated key, so every changed object must also have
                // its own text.
                if (bo.PendingChangeType != ChangeType.NoChange) changes.Add(bo.ToString(), bo.PendingChangeType);
                // Approval must be set exactly for the objects that have a change.
                Assert.AreEqual(bo.PendingChangeType != ChangeType.NoChange, bo.PendingChangeApproved, bo.ToString());
            });
            CollectionAssert.AreEquivalent(new Dictionary<string, ChangeType>
            {
                {Setting("TestDbName"), ChangeType.Update}, {"customer", ChangeType.Update}, {"customer - phone", ChangeType.Add},
                {"basket", ChangeType.Update}, {"basket - note", ChangeType.Delete}, {"basket - amount", ChangeType.Update}
            }, changes);
            Assert.AreEqual("DOUBLE", Column(database.GetTable("basket"), "amount").DataType);
        }

        [Test]
        public void SettingsFilters_LeaveOutViewsAndUnmatchedTables_AndForeignKeysToThem()
        {
            var settings = new ReverseEngineeringSettings {ImportViews = false, TableNameFilter = "BASK%"};
            var database = Merge(new ReverseEngineering {DatabaseConnectionInfo = ConnectionInfo(), ReverseEngineeringSettings = settings}).StoredDatabase;
            Assert.AreEqual("basket", database.Tables.Single().TableName);
            Assert.AreEqual(0, database.Views.Count);
            Assert.AreEqual(0, database.Tables[0].RelatedForeignKeys.Count);
            StringAssert.Contains("SchemaMerger: You cannot Update the Foreign Key fk_basket_customer", _errors.Single());
        }

        [Test]
        public void ConnectionCheck_ValidForLiveDatabase_FailsForWrongPasswordOrUnknownDatabase()
        {
            string message;
            Assert.IsTrue(ConnectionInfo().IsDatabaseConnectionValid(out message), message);
            Assert.IsFalse(ConnectionInfo(password: "wrong").IsDatabaseConnectionValid(out message));
            StringAssert.StartsWith(DatabaseConnectionInfo.ConnectionFailedMessage, message);
            Assert.IsFalse(ConnectionInfo(database: "no_such_database").IsDatabaseConnectionValid(out message));
            StringAssert.StartsWith(DatabaseConnectionInfo.ConnectionFailedMessage, message);
        }

        [Test]
        public void RunMerge_WhenTheConnectionFails_NotifiesAndStoresNothing()
        {
            var reverseEngineering = Merge(new ReverseEngineering {DatabaseConnectionInfo = ConnectionInfo(password: "wrong")});
            Assert.IsNull(reverseEngineering.StoredDatabase);
            StringAssert.StartsWith("SchemaMerger: ", _errors.Single());
        }

        [Test]
        public void ChangesTree_CombinesChildChanges_ApprovalCascadesToChildren()
        {
            var database = new DBDatabase();
            var table = new DBTable {TableName = "t", PendingChangeType = ChangeType.Update};
            database.Tables.Add(table);
            var column = new DBColumn("c") {PendingChangeType = ChangeType.Add};
            table.Columns.Add(column);
            var changeTypes = ChangeTypeTreeInspector.GetAllPendingChangeTypes(database);
            Assert.AreEqual(ChangeType.Update | ChangeType.Add, changeTypes[database]);
            Assert.AreEqual(ChangeType.Add, changeTypes[column]);
            new SolutionTraverser().SetPendingChangeApproved(table, true);
            Assert.IsTrue(column.PendingChangeApproved);
            Assert.IsFalse(database.PendingChangeApproved);
        }

        [Test]
        public void Merge_LeavesTheIgnoredPropertiesAlone_OnTheMergedChildrenToo()
        {
            Func<string, string, DBDatabase> database = (comment, dataType) =>
            {
                var table = new DBTable {TableName = "customer"};
                table.Columns.Add(new DBColumn("name") {Comment = comment, DataType = dataType});
                var newDatabase = new DBDatabase();
                newDatabase.Tables.Add(table);
                return newDatabase;
            };
            var fromDatabase = database("new comment", "VARCHAR");
            var toDatabase = database("old comment", "CHAR");
            var merger = MergeableBORegistry.Instance.Resolve<DBDatabase>();
            merger.IgnorePropertyDelegate = prop => prop.PropertyName == "Comment";
            merger.MergeBOFrom(fromDatabase, toDatabase);
            // The two tables and columns must match up for this read to find the merged column;
            // otherwise a new column would be created and the old one only marked deleted.
            var column = toDatabase.Tables[0].Columns[0];
            Assert.AreEqual(new object[] {"old comment", "VARCHAR"}, new object[] {column.Comment, column.DataType});
        }
    }
}
