/*
 * NUnit tests pinning the shape of the empty schema tables that DBSchemaBuilder's static
 * Get...DataTable methods return: each test checks the table name, the exact column count and the
 * name at every column index. Column names are compared with DBSchemaTemplate constants except in
 * the DataTypes table, which uses string literals. Each test first constructs a DBSchemaTemplate
 * and discards it; the assertions read only the builder's result. Because positions are asserted,
 * reordering, inserting or renaming a column in the builder breaks these tests.
 */
using System.Data;
using Firestarter.DB.Schema.Logic;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestDBSchemaTemplate : TestBase
    {
        /// <summary>
        /// Databases table: two columns, catalog name then schema name.
        /// </summary>
        [Test]
        public void Test_CreateDatabasesDataTable()
        {
            //---------------Set up test pack-------------------
            new DBSchemaTemplate();
            //---------------Execute Test ----------------------
            DataTable databasesDataTable = DBSchemaBuilder.GetDatabasesDataTable();
            //---------------Test Result -----------------------
            Assert.IsNotNull(databasesDataTable);
            // AreEqual on strings is case-sensitive, so a table named "databases" would fail.
            Assert.AreEqual("Databases", databasesDataTable.TableName);
            // The count is asserted before the names, so an extra trailing column fails here even
            // when every named position still matches.
            Assert.AreEqual(2, databasesDataTable.Columns.Count);
            Assert.AreEqual(DBSchemaTemplate.CATALOG_NAME, databasesDataTable.Columns[0].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.SCHEMA_NAME, databasesDataTable.Columns[1].ColumnName);
        }

        /// <summary>
        /// DataTypes table: 22 columns identified by literal names, so a rename in the builder is
        /// caught only when these tests run, not by the compiler.
        /// </summary>
        [Test]
        public void Test_CreateDataTypesDataTable()
        {
            //---------------Set up test pack-------------------
            new DBSchemaTemplate();
            //---------------Execute Test ----------------------
            DataTable dataTypesDataTable = DBSchemaBuilder.GetDataTypesDataTable();
            //---------------Test Result -----------------------
            Assert.IsNotNull(dataTypesDataTable);
            Assert.AreEqual("DataTypes", dataTypesDataTable.TableName);
            // The 22 indexed checks below cover positions 0 to 21, so together with this count
            // every column of the table is pinned.
            Assert.AreEqual(22, dataTypesDataTable.Columns.Count);
            Assert.AreEqual("TypeName", dataTypesDataTable.Columns[0].ColumnName);
            Assert.AreEqual("ProviderDbType", dataTypesDataTable.Columns[1].ColumnName);
            Assert.AreEqual("ColumnSize", dataTypesDataTable.Columns[2].ColumnName);
            Assert.AreEqual("CreateFormat", dataTypesDataTable.Columns[3].ColumnName);
            Assert.AreEqual("CreateParameters", dataTypesDataTable.Columns[4].ColumnName);
            Assert.AreEqual("DataType", dataTypesDataTable.Columns[5].ColumnName);
            Assert.AreEqual("IsAutoIncrementable", dataTypesDataTable.Columns[6].ColumnName);
            Assert.AreEqual("IsBestMatch", dataTypesDataTable.Columns[7].ColumnName);
            Assert.AreEqual("IsCaseSensitive", dataTypesDataTable.Columns[8].ColumnName);
            Assert.AreEqual("IsFixedLength", dataTypesDataTable.Columns[9].ColumnName);
            Assert.AreEqual("IsFixedPrecisionScale", dataTypesDataTable.Columns[10].ColumnName);
            Assert.AreEqual("IsLong", dataTypesDataTable.Columns[11].ColumnName);
            Assert.AreEqual("IsNullable", dataTypesDataTable.Columns[12].ColumnName);
            Assert.AreEqual("IsSearchable", dataTypesDataTable.Columns[13].ColumnName);
            Assert.AreEqual("IsSearchableWithLike", dataTypesDataTable.Columns[14].ColumnName);
            Assert.AreEqual("IsUnsigned", dataTypesDataTable.Columns[15].ColumnName);
            // MaximumScale and MinimumScale come after IsUnsigned, interrupting the run of Is...
            // columns, and IsConcurrencyType and IsLiteralSupported follow them.
            Assert.AreEqual("MaximumScale", dataTypesDataTable.Columns[16].ColumnName);
            Assert.AreEqual("MinimumScale", dataTypesDataTable.Columns[17].ColumnName);
            Assert.AreEqual("IsConcurrencyType", dataTypesDataTable.Columns[18].ColumnName);
            Assert.AreEqual("IsLiteralSupported", dataTypesDataTable.Columns[19].ColumnName);
            // The literal prefix and suffix are the last two columns, at indexes 20 and 21.
            Assert.AreEqual("LiteralPrefix", dataTypesDataTable.Columns[20].ColumnName);
            Assert.AreEqual("LiteralSuffix", dataTypesDataTable.Columns[21].ColumnName);
        }

        /// <summary>
        /// Tables table: catalog, schema and name identify each table, followed by TABLE_TYPE, the
        /// cell that DataTableAssertExtensions.AssertIsView reads.
        /// </summary>
        [Test]
        public void Test_CreateTablesDataTable()
        {
            //---------------Set up test pack-------------------
            new DBSchemaTemplate();
            //---------------Execute Test ----------------------
            DataTable tablesDataTable = DBSchemaBuilder.GetTablesDataTable();
            //---------------Test Result -----------------------
            Assert.IsNotNull(tablesDataTable);
            Assert.AreEqual("Tables", tablesDataTable.TableName);
            Assert.AreEqual(4, tablesDataTable.Columns.Count);
            Assert.AreEqual(DBSchemaTemplate.TABLE_CATALOG, tablesDataTable.Columns[0].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_SCHEMA, tablesDataTable.Columns[1].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_NAME, tablesDataTable.Columns[2].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_TYPE, tablesDataTable.Columns[3].ColumnName);
        }

        /// <summary>
        /// Columns table: 12 columns, the three table-identifying columns first, then the column's
        /// details from name and position through nullability, type and sizes to IS_AUTO_INCREMENT.
        /// </summary>
        [Test]
        public void Test_CreateColumnsDataTable()
        {
            //---------------Set up test pack-------------------
            new DBSchemaTemplate();
            //---------------Execute Test ----------------------
            DataTable columnsDataTable = DBSchemaBuilder.GetColumnsDataTable();
            //---------------Test Result -----------------------
            Assert.IsNotNull(columnsDataTable);
            Assert.AreEqual("Columns", columnsDataTable.TableName);
            Assert.AreEqual(12, columnsDataTable.Columns.Count);
            // Indexes 0 to 2 use the same three constants, in the same order, as the Tables table.
            Assert.AreEqual(DBSchemaTemplate.TABLE_CATALOG, columnsDataTable.Columns[0].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_SCHEMA, columnsDataTable.Columns[1].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_NAME, columnsDataTable.Columns[2].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.COLUMN_NAME, columnsDataTable.Columns[3].ColumnName);
            // ORDINAL_POSITION sits at index 4 here, while the key tables place the same constant
            // at index 7 and ForeignKeyColumns at index 11.
            Assert.AreEqual(DBSchemaTemplate.ORDINAL_POSITION, columnsDataTable.Columns[4].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.COLUMN_DEFAULT, columnsDataTable.Columns[5].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.IS_NULLABLE, columnsDataTable.Columns[6].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.DATA_TYPE, columnsDataTable.Columns[7].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.CHARACTER_MAXIMUM_LENGTH, columnsDataTable.Columns[8].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.NUMERIC_PRECISION, columnsDataTable.Columns[9].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.NUMERIC_SCALE, columnsDataTable.Columns[10].ColumnName);
            // IS_AUTO_INCREMENT is last, at index 11, after the three size columns.
            Assert.AreEqual(DBSchemaTemplate.IS_AUTO_INCREMENT, columnsDataTable.Columns[11].ColumnName);
        }

        /// <summary>
        /// PrimaryKeys table: eight columns, the owning table's three identifiers, then
        /// KEY_CATALOG, KEY_SCHEMA and KEY_NAME, then COLUMN_NAME and ORDINAL_POSITION.
        /// </summary>
        [Test]
        public void Test_CreatePrimaryKeysDataTable()
        {
            //---------------Set up test pack-------------------
            new DBSchemaTemplate();
            //---------------Execute Test ----------------------
            DataTable primaryKeysDataTable = DBSchemaBuilder.GetPrimaryKeyColumnsDataTable();
            //---------------Test Result -----------------------
            Assert.IsNotNull(primaryKeysDataTable);
            Assert.AreEqual("PrimaryKeys", primaryKeysDataTable.TableName);
            // Eight columns, the same count and order the UniqueKeys test below asserts.
            Assert.AreEqual(8, primaryKeysDataTable.Columns.Count);
            // Indexes 0 to 2 hold the owning table's identifiers, the same three constants as the
            // Tables and Columns tables.
            Assert.AreEqual(DBSchemaTemplate.TABLE_CATALOG, primaryKeysDataTable.Columns[0].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_SCHEMA, primaryKeysDataTable.Columns[1].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_NAME, primaryKeysDataTable.Columns[2].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.KEY_CATALOG, primaryKeysDataTable.Columns[3].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.KEY_SCHEMA, primaryKeysDataTable.Columns[4].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.KEY_NAME, primaryKeysDataTable.Columns[5].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.COLUMN_NAME, primaryKeysDataTable.Columns[6].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.ORDINAL_POSITION, primaryKeysDataTable.Columns[7].ColumnName);
        }

        /// <summary>
        /// UniqueKeys table: the column layout asserted is identical to the PrimaryKeys one, so
        /// only the table name differs between the two tests.
        /// </summary>
        [Test]
        public void Test_CreateUniqueKeysDataTable()
        {
            //---------------Set up test pack-------------------
            new DBSchemaTemplate();
            //---------------Execute Test ----------------------
            DataTable uniqueKeysDataTable = DBSchemaBuilder.GetUniqueKeyColumnsDataTable();
            //---------------Test Result -----------------------
            Assert.IsNotNull(uniqueKeysDataTable);
            Assert.AreEqual("UniqueKeys", uniqueKeysDataTable.TableName);
            Assert.AreEqual(8, uniqueKeysDataTable.Columns.Count);
            Assert.AreEqual(DBSchemaTemplate.TABLE_CATALOG, uniqueKeysDataTable.Columns[0].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_SCHEMA, uniqueKeysDataTable.Columns[1].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_NAME, uniqueKeysDataTable.Columns[2].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.KEY_CATALOG, uniqueKeysDataTable.Columns[3].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.KEY_SCHEMA, uniqueKeysDataTable.Columns[4].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.KEY_NAME, uniqueKeysDataTable.Columns[5].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.COLUMN_NAME, uniqueKeysDataTable.Columns[6].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.ORDINAL_POSITION, uniqueKeysDataTable.Columns[7].ColumnName);
        }

        /// <summary>
        /// ForeignKeyColumns table: its first seven columns repeat the key tables' first seven,
        /// then four REFERENCED_* columns give the referenced catalog, schema, table and column.
        /// </summary>
        [Test]
        public void Test_CreateForeignKeyColumnsDataTable()
        {
            //---------------Set up test pack-------------------
            new DBSchemaTemplate();
            //---------------Execute Test ----------------------
            DataTable foreignKeyColumnsDataTable = DBSchemaBuilder.GetForeignKeyColumnsDataTable();
            //---------------Test Result -----------------------
            Assert.IsNotNull(foreignKeyColumnsDataTable);
            Assert.AreEqual("ForeignKeyColumns", foreignKeyColumnsDataTable.TableName);
            // 12 columns: the seven shared ones, the four REFERENCED_* columns and
            // ORDINAL_POSITION.
            Assert.AreEqual(12, foreignKeyColumnsDataTable.Columns.Count);
            Assert.AreEqual(DBSchemaTemplate.TABLE_CATALOG, foreignKeyColumnsDataTable.Columns[0].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_SCHEMA, foreignKeyColumnsDataTable.Columns[1].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.TABLE_NAME, foreignKeyColumnsDataTable.Columns[2].ColumnName);
            // KEY_CATALOG, KEY_SCHEMA and KEY_NAME at indexes 3 to 5 identify the key, separate
            // from the table identifiers at 0 to 2.
            Assert.AreEqual(DBSchemaTemplate.KEY_CATALOG, foreignKeyColumnsDataTable.Columns[3].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.KEY_SCHEMA, foreignKeyColumnsDataTable.Columns[4].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.KEY_NAME, foreignKeyColumnsDataTable.Columns[5].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.COLUMN_NAME, foreignKeyColumnsDataTable.Columns[6].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.REFERENCED_TABLE_CATALOG, foreignKeyColumnsDataTable.Columns[7].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.REFERENCED_TABLE_SCHEMA, foreignKeyColumnsDataTable.Columns[8].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.REFERENCED_TABLE_NAME, foreignKeyColumnsDataTable.Columns[9].ColumnName);
            Assert.AreEqual(DBSchemaTemplate.REFERENCED_COLUMN_NAME, foreignKeyColumnsDataTable.Columns[10].ColumnName);
            // ORDINAL_POSITION moves to the last index here, 11, whereas the PrimaryKeys and
            // UniqueKeys tables hold it at index 7, so any lookup by index must allow for this.
            Assert.AreEqual(DBSchemaTemplate.ORDINAL_POSITION, foreignKeyColumnsDataTable.Columns[11].ColumnName);
        }
    }
}
