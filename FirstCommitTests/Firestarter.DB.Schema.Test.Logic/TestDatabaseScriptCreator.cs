/*
 * Tests how DatabaseScriptCreator turns a DBTable model into a MySQL CREATE TABLE statement
 * through CreateTableSqlBuilder_MySql. Tables are assembled either with DBTableBuilder or by hand
 * from DBTable, DBColumn, DBKey and DBPrimaryKey objects. Each table is then passed to CreateTable
 * together with a builder created for the same table name. The nested stub re-exposes the static
 * helpers that add primary, alternate and foreign keys, so each can be run alone on a builder and
 * checked through GetSql. Expected text quotes names with backticks, separates parts with ", " and
 * closes the statement with ")".
 */
using System;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using FireStarterModeller.Test;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestDatabaseScriptCreator : TestBase
    {

        /// <summary>
        /// Virtual so that a derived fixture can run these same tests against another creator. Each
        /// call returns a new instance.
        /// </summary>
        protected virtual DatabaseScriptCreator CreateDatabaseScriptCreator()
        {
            return new DatabaseScriptCreator();
        }

        /// <summary>
        /// Uses a random table name, for tests that only check text built from table.TableNameDB.
        /// </summary>
        private static DBTableBuilder CreateNewDBTableBuilder()
        {
            return CreateNewDBTableBuilder(TestUtils.GetRandomString());
        }

        private static DBTableBuilder CreateNewDBTableBuilder(string tableName)
        {
            return new DBTableBuilder(new DBTable(tableName));
        }

        /// <summary>
        /// Builds a table with one CHAR(38) column and a single-column unique key named
        /// alternateKeyName over it. The primary key is an empty DBPrimaryKey rather than null.
        /// Test_CreateTable_NoPrimaryKey shows that an empty key yields no PRIMARY KEY clause, and
        /// tests that need the null case set PrimaryKeyDB to null afterwards. Names are used as
        /// given, so a name with a space such as "Some Column" is carried into the backtick-quoted
        /// identifier.
        /// </summary>
        protected static DBTable CreateTableInfoWithSimpleAlternateKey(string tableName, string alternateKeyName, string columnName)
        {
            DBTable dbTable = new DBTable(tableName);
            dbTable.PrimaryKeyDB = new DBPrimaryKey();
            DBColumn dbColumn = new DBColumn(columnName);
            dbColumn.DataType = "CHAR";
            dbColumn.DataLength = 38;
            dbTable.Columns.Add(dbColumn);
            DBKey dbKey = new DBKey();
            dbKey.KeyName = alternateKeyName;
            dbKey.KeyColumns.Add(new DBKeyColumn {Column = dbColumn});
            dbTable.Keys.Add(dbKey);
            return dbTable;
        }

        /// <summary>
        /// Builds ReferencedTable and MyTable, each with a primary key column, plus a foreign key
        /// "MyForeignKey" on MyTable that points at ReferencedTable. The referenced table is
        /// returned through the out parameter so tests can check names on both sides.
        /// Test_CreateTable_WithForeignKey asserts that the result has one foreign key with one
        /// column pair linking a parent column to a related column.
        /// </summary>
        private static DBTable CreateDBTableWithForeignKey(out DBTable referencedDBTable)
        {
            DBTableBuilder referencedDbTableBuilder = CreateNewDBTableBuilder("ReferencedTable");
            referencedDBTable = referencedDbTableBuilder.Table;
            referencedDbTableBuilder.AddPrimaryKeyColumn();
            DBTableBuilder dbTableBuilder = CreateNewDBTableBuilder("MyTable");
            dbTableBuilder.AddPrimaryKeyColumn();
            dbTableBuilder.AddForeignKey("MyForeignKey", referencedDBTable);
            return dbTableBuilder.Table;
        }

        /// <summary>
        /// This is the expected opening of every MySQL CREATE TABLE statement: the backtick-quoted
        /// name, one space, then the opening parenthesis of the column list.
        /// </summary>
        private static string expectedCreateTableBegin(string tableName)
        {
            return string.Format("CREATE TABLE `{0}` (", tableName);
        }

        /// <summary>
        /// Trace: IDColumn CHAR 38 and MyColumn VARCHAR 50 give "CREATE TABLE `t` (`IDColumn`
        /// CHAR(38) NOT NULL, `MyColumn` VARCHAR(50) NULL, PRIMARY KEY(`IDColumn`))". The primary
        /// key column is NOT NULL and the plain column is NULL. The PRIMARY KEY clause follows the
        /// columns, with no space before its parenthesis.
        /// </summary>
        [Test]
        public void Test_CreateTable_WithColumnsAndPrimaryKey()
        {
            // Setup
            DatabaseScriptCreator scriptCreator = CreateDatabaseScriptCreator();
            DBTableBuilder builder = CreateNewDBTableBuilder();
            builder.AddPrimaryKeyColumn("IDColumn", "CHAR", 38);
            builder.AddColumn("MyColumn", "VARCHAR", 50);
            DBTable table = builder.Table;
            // Execute
            string script = scriptCreator.CreateTable(table, new CreateTableSqlBuilder_MySql(table.TableNameDB));
            // Test
            string expectedSql = string.Format("CREATE TABLE `{0}` (`{1}` {2}({3}) NOT NULL, `{4}` {5}({6}) NULL, PRIMARY KEY(`{1}`))",
                                               table.TableNameDB, "IDColumn", "CHAR", 38, "MyColumn", "VARCHAR", 50);
            Assert.AreEqual(expectedSql, script);
        }

        /// <summary>
        /// Without a primary key, every column is NULL and the statement closes right after the
        /// last column, with no trailing separator.
        /// </summary>
        [Test]
        public void Test_CreateTable_WithColumns_NoPrimaryKey()
        {
            // Setup
            DatabaseScriptCreator scriptCreator = CreateDatabaseScriptCreator();
            DBTableBuilder builder = CreateNewDBTableBuilder();
            builder.AddColumn("MyColumn", "VARCHAR", 50);
            builder.AddColumn("MyColumn2", "CHAR", 45);
            DBTable table = builder.Table;
            // Execute
            string script = scriptCreator.CreateTable(table, new CreateTableSqlBuilder_MySql(table.TableNameDB));
            // Test
            string expectedSql = string.Format("CREATE TABLE `{0}` (`{1}` {2}({3}) NULL, `{4}` {5}({6}) NULL)",
                table.TableNameDB, "MyColumn", "VARCHAR", 50, "MyColumn2", "CHAR", 45);
            Assert.AreEqual(expectedSql, script);
        }

        /// <summary>
        /// A null PrimaryKeyDB must still produce a statement: the unique constraint is its last
        /// part and no PRIMARY KEY text appears. Only the prefix and suffix are asserted, so the
        /// column text is not pinned down.
        /// </summary>
        [Test]
        public void Test_CreateTable_WithColumns_AlternateKey_NoPrimaryKey()
        {
            // Setup
            DatabaseScriptCreator scriptCreator = CreateDatabaseScriptCreator();
            DBTable dbTable = CreateTableInfoWithSimpleAlternateKey("testTableName", "AK1", "Some Column");
            dbTable.PrimaryKeyDB = null;
            // Execute
            string script = scriptCreator.CreateTable(dbTable, new CreateTableSqlBuilder_MySql(dbTable.TableNameDB));
            // Test
            string createTableBegin = string.Format("CREATE TABLE `{0}` (", dbTable.TableNameDB);
            string expectedConstaint = string.Format("CONSTRAINT `{0}` UNIQUE (`{1}`)", "AK1", "Some Column");
            Assert.IsTrue(script.EndsWith(", " + expectedConstaint + ")"), script + " should end with , " + expectedConstaint + ")");
            Assert.IsTrue(script.StartsWith(createTableBegin), script + " should start with " + createTableBegin);
            Assert.IsFalse(script.Contains("PRIMARY KEY"), "Should not contain a primary key");
        }

        /// <summary>
        /// With an empty DBPrimaryKey, no PRIMARY KEY clause is added and the only column comes out
        /// as NULL. The whole statement must match exactly.
        /// </summary>
        [Test]
        public void Test_CreateTable_NoPrimaryKey()
        {
            // Setup
            DatabaseScriptCreator scriptCreator = CreateDatabaseScriptCreator();
            DBTable table = new DBTable(TestUtils.GetRandomString());
            table.PrimaryKeyDB = new DBPrimaryKey();
            var dbColumn = new DBColumn("IDColumn") { DataType = "CHAR", DataLength = 38 };
            table.Columns.Add(dbColumn);
            // Execute
            string script = scriptCreator.CreateTable(table, new CreateTableSqlBuilder_MySql(table.TableNameDB));
            // Test
            string expectedSql = string.Format("CREATE TABLE `{0}` (`{1}` {2}({3}) NULL)",
                table.TableNameDB, dbColumn.ColumnName, dbColumn.DataType, dbColumn.DataLength);
            Assert.AreEqual(expectedSql, script);
        }

        [Test]
        [Ignore("This needs to be implemented inside the builder")]
        public void Test_AddForeignKey_ToExistingTable()
        {
            // Setup
            DatabaseScriptCreator scriptCreator = CreateDatabaseScriptCreator();
            DBTable referencedDBTable;
            DBTable myTableWithForeignKeyInfo = CreateDBTableWithForeignKey(out referencedDBTable);
            // Table with the foreign key
            Assert.AreEqual(1, myTableWithForeignKeyInfo.ForeignKeys.Count);
            DBForeignKey fkInfo = myTableWithForeignKeyInfo.ForeignKeys[0];
            Assert.AreSame(myTableWithForeignKeyInfo, fkInfo.ParentTable);
            Assert.AreEqual(1, fkInfo.ForeignKeyColumns.Count);
            DBForeignKeyColumn fkColumn = fkInfo.ForeignKeyColumns[0];
            DBColumn pkColumnInfo = fkColumn.RelatedColumn;
            DBColumn fkColumnInfo = fkColumn.ParentColumn;

            // Referenced table with the primary key
            Assert.AreSame(myTableWithForeignKeyInfo, fkInfo.ParentTable);
            // Execute
            string script = scriptCreator.CreateForeignKey(fkInfo);
            // Test
            string expectedSql = string.Format("ALTER TABLE `{0}` ADD CONSTRAINT `{1}` FOREIGN KEY `{1}` (`{2}`)REFERENCES `{3}` (`{4}`)",
                myTableWithForeignKeyInfo.TableNameDB, fkInfo.ForeignKeyName, fkColumnInfo.ColumnName, referencedDBTable.TableNameDB, pkColumnInfo.ColumnName);
            StringAssert.AreEqualIgnoringCase(expectedSql, script);
        }

        /// <summary>
        /// In MySQL output the foreign key constraint repeats its name after FOREIGN KEY:
        /// "CONSTRAINT `MyForeignKey` FOREIGN KEY `MyForeignKey` (`parent column`) REFERENCES
        /// `ReferencedTable` (`related column`)". It must be the last part of the statement,
        /// preceded by ", ".
        /// </summary>
        [Test]
        public void Test_CreateTable_WithForeignKey()
        {
            // Setup
            DatabaseScriptCreator scriptCreator = CreateDatabaseScriptCreator();
            DBTable referencedDBTable;
            DBTable dbTable = CreateDBTableWithForeignKey(out referencedDBTable);
            Assert.AreEqual(1, dbTable.ForeignKeys.Count);
            DBForeignKey fkInfo = dbTable.ForeignKeys[0];
            Assert.AreSame(dbTable, fkInfo.ParentTable);
            Assert.AreSame(referencedDBTable, fkInfo.RelatedTable);
            Assert.AreEqual(1, fkInfo.ForeignKeyColumns.Count);
            DBForeignKeyColumn fkColumn = fkInfo.ForeignKeyColumns[0];
            DBColumn pkColumnInfo = fkColumn.RelatedColumn;
            DBColumn fkColumnInfo = fkColumn.ParentColumn;
            // Execute
            string script = scriptCreator.CreateTable(dbTable, new CreateTableSqlBuilder_MySql(dbTable.TableNameDB));
            // Test
            string createTableBegin = string.Format("CREATE TABLE `{0}` (", dbTable.TableNameDB);
            string expectedConstaint = string.Format("CONSTRAINT `{0}` FOREIGN KEY `{0}` (`{1}`) REFERENCES `{2}` (`{3}`)",
                fkInfo.ForeignKeyName, fkColumnInfo.ColumnName, referencedDBTable.TableNameDB, pkColumnInfo.ColumnName);
            Assert.IsTrue(script.EndsWith(", " + expectedConstaint + ")"), script + " should end with , " + expectedConstaint + ")");
            Assert.IsTrue(script.StartsWith(createTableBegin), script + " should start with " + createTableBegin);
        }

        /// <summary>
        /// Runs the same check as the null primary key case, but with the empty DBPrimaryKey that
        /// the helper sets. The unique constraint must still come last, right before the closing
        /// parenthesis.
        /// </summary>
        [Test]
        public void Test_CreateTable_WithAlternateKey()
        {
            // Setup
            DatabaseScriptCreator scriptCreator = CreateDatabaseScriptCreator();
            DBTable dbTable = CreateTableInfoWithSimpleAlternateKey("testTableName", "AK1", "Some Column");
            Assert.AreEqual(1, dbTable.Keys.Count);
            DBKey key = dbTable.Keys[0];
            Assert.AreEqual(1, key.KeyColumns.Count);
            Assert.AreEqual("testTableName", dbTable.TableNameDB);
            // Execute
            string script = scriptCreator.CreateTable(dbTable, new CreateTableSqlBuilder_MySql(dbTable.TableNameDB));
            // Test
            string createTableBegin = expectedCreateTableBegin(dbTable.TableNameDB);
            string expectedConstaint = string.Format(", CONSTRAINT `{0}` UNIQUE (`{1}`))", "AK1", "Some Column");
            Assert.IsTrue(script.EndsWith(expectedConstaint), script + " should end with , " + expectedConstaint + ")");
            Assert.IsTrue(script.StartsWith(createTableBegin), script + " should start with " + createTableBegin);
        }

        /// <summary>
        /// Runs the alternate key helper alone on a builder that has no columns added. GetSql
        /// output is checked only by its CREATE TABLE prefix and its unique-constraint suffix.
        /// </summary>
        [Test]
        public void Test_AddAlternateKeyToCreateTableSQLBuilder()
        {
            // Setup
            DatabaseScriptCreatorMySQL_Stub scriptCreator = new DatabaseScriptCreatorMySQL_Stub();
            DBTable dbTable = CreateTableInfoWithSimpleAlternateKey("testTableName", "AK1", "Some Column");
            CreateTableSqlBuilder_MySql createTableSqlBuilderMySql = 
                new CreateTableSqlBuilder_MySql(dbTable.TableNameDB);
            Assert.AreEqual(1, dbTable.Keys.Count);
            DBKey key = dbTable.Keys[0];
            Assert.AreEqual(1, key.KeyColumns.Count);
            Assert.AreEqual("testTableName", dbTable.TableNameDB);
            // Execute
            scriptCreator.AddAlternateKeysToCreateTableSQLBuilder(dbTable, createTableSqlBuilderMySql);
            // Test
            string script = createTableSqlBuilderMySql.GetSql();
            string createTableBegin = string.Format("CREATE TABLE `{0}` (", dbTable.TableNameDB);
            string expectedConstaint = string.Format("CONSTRAINT `{0}` UNIQUE (`{1}`)", "AK1", "Some Column");
            Assert.IsTrue(script.EndsWith(", " + expectedConstaint + ")"), script + " should end with , " + expectedConstaint + ")");
            Assert.IsTrue(script.StartsWith(createTableBegin), script + " should start with " + createTableBegin);
        }

        /// <summary>
        /// With PrimaryKeyDB null, the helper must leave no PRIMARY KEY text in the builder's
        /// output.
        /// </summary>
        [Test]
        public void Test_AddPrimaryKeyToCreateTableSQLBuilder_PrimaryKeyNull()
        {
            // Setup
            DatabaseScriptCreatorMySQL_Stub scriptCreator = new DatabaseScriptCreatorMySQL_Stub();
            DBTable dbTable = CreateTableInfoWithSimpleAlternateKey("testTableName", "AK1", "Some Column");
            CreateTableSqlBuilder_MySql createTableSqlBuilderMySql =
                new CreateTableSqlBuilder_MySql(dbTable.TableNameDB);
            dbTable.PrimaryKeyDB = null;
            Assert.AreEqual(1, dbTable.Keys.Count);
            DBKey key = dbTable.Keys[0];
            Assert.AreEqual(1, key.KeyColumns.Count);
            Assert.AreEqual("testTableName", dbTable.TableNameDB);
            Assert.IsNull(dbTable.PrimaryKeyDB);
            // Execute
            scriptCreator.AddPrimaryKeyToCreateTableSQLBuilder(dbTable, createTableSqlBuilderMySql);
            // Test
            string script = createTableSqlBuilderMySql.GetSql();
            Assert.IsFalse(script.Contains("PRIMARY KEY"));
        }

        /// <summary>
        /// Runs the foreign key helper alone. The expected suffix starts at FOREIGN KEY, so the
        /// check ignores whatever precedes it, including any CONSTRAINT prefix. It only requires
        /// that the REFERENCES clause is followed by the closing parenthesis.
        /// </summary>
        [Test]
        public void Test_AddForeignKeysToCreateTableSqlBuilder()
        {
            // Setup
            DatabaseScriptCreatorMySQL_Stub scriptCreator = new DatabaseScriptCreatorMySQL_Stub();
            DBTable referencedDBTable;
            DBTable dbTable = CreateDBTableWithForeignKey(out referencedDBTable);
            CreateTableSqlBuilder_MySql createTableSqlBuilderMySql = new CreateTableSqlBuilder_MySql(dbTable.TableNameDB);
            Assert.AreEqual(1, dbTable.ForeignKeys.Count);
            DBForeignKey fkInfo = dbTable.ForeignKeys[0];
            Assert.AreSame(dbTable, fkInfo.ParentTable);
            Assert.AreEqual(1, fkInfo.ForeignKeyColumns.Count);
            // Execute
            scriptCreator.AddForeignKeysToCreateTableSqlBuilder(dbTable, createTableSqlBuilderMySql);
            // Test
            string script = createTableSqlBuilderMySql.GetSql();
            DBForeignKeyColumn fkColumn = fkInfo.ForeignKeyColumns[0];
            DBColumn pkColumnInfo = fkColumn.RelatedColumn;
            DBColumn fkColumnInfo = fkColumn.ParentColumn;
            string createTableBegin = string.Format("CREATE TABLE `{0}` (", dbTable.TableNameDB);
            string expectedConstaint = string.Format("FOREIGN KEY `{0}` (`{1}`) REFERENCES `{2}` (`{3}`)",
                fkInfo.ForeignKeyName, fkColumnInfo.ColumnName, referencedDBTable.TableNameDB, pkColumnInfo.ColumnName);
            Assert.IsTrue(script.EndsWith(expectedConstaint + ")"), script + " should end with " + expectedConstaint);
            Assert.IsTrue(script.StartsWith(createTableBegin), script + " should start with " + createTableBegin);
        }

        #region Nested type: DatabaseScriptCreatorMySQL_Stub

        /// <summary>
        /// Hides the base class's static helpers with public instance methods of the same names
        /// that forward to them. Tests can then call each key helper on its own and get back
        /// whatever the helper returns.
        /// </summary>
        public class DatabaseScriptCreatorMySQL_Stub : DatabaseScriptCreator
        {
            public new CreateTableSqlBuilder AddForeignKeysToCreateTableSqlBuilder(DBTable dbTable,
                                                                                   CreateTableSqlBuilder_MySql
                                                                                       createTableSqlBuilderMySql)
            {
                return DatabaseScriptCreator.AddForeignKeysToCreateTableSqlBuilder(dbTable, createTableSqlBuilderMySql);
            }

            public new CreateTableSqlBuilder AddAlternateKeysToCreateTableSQLBuilder(DBTable dbTable,
                                                                                     CreateTableSqlBuilder_MySql
                                                                                         createTableSqlBuilderMySql)
            {
                return DatabaseScriptCreator.AddAlternateKeysToCreateTableSQLBuilder(dbTable, createTableSqlBuilderMySql);
            }

            public new CreateTableSqlBuilder AddPrimaryKeyToCreateTableSQLBuilder(DBTable dbTable, CreateTableSqlBuilder_MySql createTableSqlBuilderMySql)
            {
                return DatabaseScriptCreator.AddPrimaryKeyToCreateTableSQLBuilder(dbTable, createTableSqlBuilderMySql);
            }

        }

        #endregion

    }
}
