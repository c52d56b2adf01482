/*
 * Runs the shared CreateTableSqlBuilder test suite against the SQL Server builder and overrides
 * the column and foreign key tests with SQL Server expectations. Two overrides of the base
 * fixture's hooks supply the builder and the quoting: CreateBuilder returns a SQL Server builder
 * and Enclose wraps names in square brackets. The tests here use both to build their expected
 * strings, with auto-increment written as IDENTITY(1,1). Each test uses a fresh random table name.
 */
using Firestarter.DB.Schema.Logic;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestCreateTableSqlBuilder_SQLServer : TestCreateTableSqlBuilder
    {

        /// <summary>
        /// Returns a new SQL Server builder on each call. The asserts on Columns[0] and on a
        /// ForeignKeys count of 1 rely on each test getting its own builder.
        /// </summary>
        protected override CreateTableSqlBuilder CreateBuilder(string tableName)
        {
            return new CreateTableSqlBuilder_SqlServer(tableName);
        }

        /// <summary>
        /// SQL Server quotes identifiers in square brackets, so Enclose("field1") gives "[field1]".
        /// Expected strings are built through this method rather than with literal brackets.
        /// </summary>
        protected override string Enclose(string name)
        {
            return string.Format("[{0}]", name);
        }

        /// <summary>
        /// A false fifth AddColumn argument gives NOT NULL and a false sixth argument gives no
        /// identity clause, so the column renders as "[name] int NOT NULL" with nothing after it.
        /// </summary>
        [Test]
        public override void Test_AddColumn_NotNullable_NotAutoIncrement()
        {
            // Setup---------------------
            string tableName = TestUtils.GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(tableName);
            string columnName = TestUtils.GetRandomString();
            // Execute-------------------
            builder.AddColumn(columnName
                , "int"
                , null
                , null
                , false
                , false);

            // Test----------------------
            string expectedColumnString = string.Format("{0} {1} NOT NULL", Enclose(columnName), "int");
            // Columns holds one rendered definition per AddColumn call, so the single call lands
            // at index 0.
            Assert.AreEqual(expectedColumnString, builder.Columns[0]);
        }
        /// <summary>
        /// With the sixth argument true, auto-increment is written as IDENTITY(1,1), with seed 1
        /// and step 1. It is placed after the nullability clause.
        /// </summary>
        [Test]
        public override void Test_AddColumn_NotNullable_AutoIncrement()
        {
            // Setup---------------------
            string tableName = TestUtils.GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(tableName);
            string columnName = TestUtils.GetRandomString();
            // Execute-------------------
            builder.AddColumn(columnName
                , "int"
                , null
                , null
                , false
                , true);

            // Test----------------------
            string expectedColumnString = string.Format("{0} {1} NOT NULL IDENTITY(1,1)", Enclose(columnName), "int");
            Assert.AreEqual(expectedColumnString, builder.Columns[0]);
        }

        /// <summary>
        /// A nullable column gets an explicit NULL rather than no clause at all, e.g. "[c] int
        /// NULL".
        /// </summary>
        [Test]
        public override void Test_AddColumn_Nullable_NotAutoIncrement()
        {
            // Setup---------------------
            string tableName = TestUtils.GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(tableName);
            string columnName = TestUtils.GetRandomString();
            // Execute-------------------
            builder.AddColumn(columnName
                , "int"
                , null
                , null
                , true
                , false);

            // Test----------------------
            string expectedColumnString = string.Format("{0} {1} NULL", Enclose(columnName), "int");
            Assert.AreEqual(expectedColumnString, builder.Columns[0]);
        }
        
        /// <summary>
        /// With both flags true, nullability comes first and IDENTITY(1,1) follows, giving "[c] int
        /// NULL IDENTITY(1,1)". The builder is expected to accept a nullable identity column here.
        /// </summary>
        [Test]
        public override void Test_AddColumn_Nullable_AutoIncrement()
        {
            // Setup---------------------
            string tableName = TestUtils.GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(tableName);
            string columnName = TestUtils.GetRandomString();
            // Execute-------------------
            builder.AddColumn(columnName
                , "int"
                , null
                , null
                , true
                , true);

            // Test----------------------
            string expectedColumnString = string.Format("{0} {1} NULL IDENTITY(1,1)", Enclose(columnName), "int");
            Assert.AreEqual(expectedColumnString, builder.Columns[0]);
        }

        /// <summary>
        /// AddForeignKey takes each column list as one comma-separated string. The builder must
        /// split it and bracket each name, so "field1FK, field2FK" becomes "[field1FK],
        /// [field2FK]".
        /// </summary>
        [Test]
        public override void Test_AddForeignKey()
        {
            // Setup---------------------
            string tableName = TestUtils.GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(tableName);
            string relatedTableName = TestUtils.GetRandomString();
            string foreignKeyName = TestUtils.GetRandomString();
            string expectedFK = Enclose("field1FK") + ", " + Enclose("field2FK");
            string expectedKey = Enclose("field1") + ", " + Enclose("field2");

            // Execute-------------------
            builder.AddForeignKey(foreignKeyName, "field1FK, field2FK", relatedTableName, "field1, field2");

            // Test----------------------
            Assert.AreEqual(1, builder.ForeignKeys.Count);
            // The constraint name and the related table name are bracketed too, and the owning
            // table's name does not appear in the constraint text.
            string expectedForeignKeyString = string.Format("CONSTRAINT {0} FOREIGN KEY ({1}) REFERENCES {2} ({3})", Enclose(foreignKeyName), expectedFK, Enclose(relatedTableName), expectedKey);
            Assert.AreEqual(expectedForeignKeyString, builder.ForeignKeys[0]);
        }
        /// <summary>
        /// Uses the same setup as Test_AddForeignKey but checks that GetSql carries the constraint
        /// into the full statement. Contains is used because the surrounding CREATE TABLE text is
        /// not asserted.
        /// </summary>
        [Test]
        public override void Test_ForeignKeyGetSQL()
        {
            // Setup---------------------
            string tableName = TestUtils.GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(tableName);
            string relatedTableName = TestUtils.GetRandomString();
            string foreignKeyName = TestUtils.GetRandomString();
            string expectedFK = Enclose("field1FK") + ", " + Enclose("field2FK");
            string expectedKey = Enclose("field1") + ", " + Enclose("field2");

            // Execute-------------------
            builder.AddForeignKey(foreignKeyName, "field1FK, field2FK", relatedTableName, "field1, field2");

            // Test----------------------
            Assert.AreEqual(1, builder.ForeignKeys.Count);

            const string expected = "CONSTRAINT {0} FOREIGN KEY ({1}) REFERENCES {2} ({3})"; 
            // e.g. CONSTRAINT `myTable_myRelatedTable_FK` FOREIGN KEY (`field1FK`, `field2FK`) REFERENCES `myRelatedTable` (`field1`, `field2`)
            // e.g. CONSTRAINT [myTable_myRelatedTable_FK] FOREIGN KEY ([field1FK], [field2FK]) REFERENCES [myRelatedTable] ([field1], [field2])
            string expectedForeignKeyString = string.Format(expected, Enclose(foreignKeyName), expectedFK, Enclose(relatedTableName), expectedKey);
            string sql = builder.GetSql();
            StringAssert.Contains(expectedForeignKeyString, sql);

        }
    }
}
