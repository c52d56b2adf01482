/*
 * Exercises DatabaseReverseEngineerer, which turns schema metadata DataTables (databases, tables,
 * columns, primary, unique and foreign keys) into DBDatabase, DBTable, DBView, column and key
 * business objects. Each test builds metadata rows with DBSchemaBuilder and then does one of two
 * things: it hands them to DBSchemaExtractor_Fake, which the engineerer reads from, or it passes
 * them straight to one Populate method. It then inspects the resulting object graph. Class
 * definitions are loaded once per fixture before any test runs. Per-test setup gives every test a
 * fresh fake, engineerer, in-memory data accessor and rethrowing exception notifier, so tests that
 * swap in a DelegatedExceptionNotifier cannot affect later tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Habanero.Base;
using Habanero.BO;
using Habanero.Base.Exceptions;
using Habanero.DB;
using Habanero.BO.ClassDefinition;
using NUnit.Framework;
using Rhino.Mocks;
using Habanero.Testability;


namespace Firestarter.DB.Schema.Test.Logic
{
    /// <summary>
    /// Tests the extraction of DBTable information from a database.
    /// </summary>
    [TestFixture]
    public class TestDBReverseEng_UpdateInfos
    {
        #region Setup
        /// <summary>
        /// Created once per fixture and shared by every test; it builds metadata DataTables and
        /// rows with named columns such as TABLE_SCHEMA, CHARACTER_MAXIMUM_LENGTH, CATALOG_NAME and
        /// SCHEMA_NAME, and it is also handed to each new TestUtilsSchema.
        /// </summary>
        private DBSchemaBuilder _dbSchemaBuilder;
        /// <summary>
        /// Rebuilt before each test from the shared builder; it creates DBTable graphs that already
        /// hold columns, a parent DBDatabase and, where needed, a referenced table, which the key
        /// tests require.
        /// </summary>
        private TestUtilsSchema _testUtilsSchema;
        /// <summary>
        /// The engineerer under test, wired to _schemaExtractorFake with default
        /// ReverseEngineeringSettings. Tests change ImportViews or DBTypeConverter on it directly,
        /// which is safe only because SetupTest replaces it before the next test.
        /// </summary>
        private DatabaseReverseEngineerer _databaseReverseEngineerer;
        /// <summary>
        /// Stands in for the real schema extractor. Tests assign its TablesDataTable,
        /// ColumnsDataTable and DatabasesDataTable, and the engineerer reads those tables instead
        /// of querying a live database.
        /// </summary>
        private DBSchemaExtractor_Fake _schemaExtractorFake;

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // The ClassDefs registry is cleared before the schema class definitions are loaded, so
            // only those definitions are registered when DBTable, DBColumn and the key objects are
            // created.
            ClassDef.ClassDefs.Clear();
            SchemaClassDefLoader.LoadClassDefs();
            _dbSchemaBuilder = new DBSchemaBuilder();
        }

        [SetUp]
        public void SetupTest()
        {
            // The fake is created first because the engineerer built on the next line wraps this
            // exact instance; tests that fill the fake afterwards are therefore seen by
            // _databaseReverseEngineerer.
            _schemaExtractorFake = new DBSchemaExtractor_Fake();
            _databaseReverseEngineerer = CreateDatabaseReverseEngineerer(_schemaExtractorFake);
            _testUtilsSchema = new TestUtilsSchema(_dbSchemaBuilder);
            // Business objects created by the tests go to an in-memory data accessor, so building
            // tables, columns and keys needs no database.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // A rethrowing notifier lets exceptions raised inside the engineerer reach the test's
            // own try/catch blocks. The notifier tests further down replace it, and this line
            // restores it before every test.
            GlobalRegistry.UIExceptionNotifier = new RethrowingExceptionNotifier();
        }


        #endregion

        /// <summary>
        /// ConvertDBNullToNull is expected to turn DBNull.Value into null and hand any other value
        /// back unchanged; a random string checks the pass-through path.
        /// </summary>
        [Test]
        public void Test_ConvertDBNullToNull()
        {
            //---------------Set up test pack-------------------            
            string value = GetRandomString();
            //---------------Execute Test ----------------------
            object convertedDBNull = DBUtilities.ConvertDBNullToNull(DBNull.Value);
            // The same call with an ordinary string must return an equal string, so only DBNull is
            // rewritten.
            object convertedNotDBNull = DBUtilities.ConvertDBNullToNull(value);

            //---------------Test Result -----------------------
            Assert.AreEqual(null, convertedDBNull);
            Assert.AreEqual(value, convertedNotDBNull);
        }

        /// <summary>
        /// The nullable DateTime variant follows the same contract: DBNull becomes null and a real
        /// DateTime value comes back equal to the input.
        /// </summary>
        [Test]
        public void Test_ConvertDBNullToNullDateTime()
        {
            //---------------Set up test pack-------------------            
            DateTime? value = DateTime.Now;

            //---------------Execute Test ----------------------
            object convertedDBNull = DBUtilities.ConvertDBNullToNullDateTime(DBNull.Value);
            object convertedNotDBNull = DBUtilities.ConvertDBNullToNullDateTime(value);

            //---------------Test Result -----------------------
            Assert.AreEqual(null, convertedDBNull);
            Assert.AreEqual(value, convertedNotDBNull);
        }

        #region Converting methods
        /// <summary>
        /// GetCharDataLength takes a single column-metadata row. This case fixes the precedence
        /// between the sources of the length.
        /// </summary>
        [Test]
        public void Test_GetCharDataLength_FromCharMaxLength()
        {
            //---------------Set up test pack-------------------
            DataTable columnDT = DBSchemaBuilder.GetColumnsDataTable();
            // The overload's arguments are column name, data type text and
            // CHARACTER_MAXIMUM_LENGTH. The length 12 deliberately differs from the 38 inside
            // "CHAR(38)", and the expected 12 shows that a non-zero maximum length wins over the
            // number in the type.
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, GetRandomString(), "CHAR(38)", 12);
            Assert.AreEqual(1, columnDT.Rows.Count);
            //---------------Execute Test ----------------------
            long convertedDataLength = DatabaseReverseEngineerer.GetCharDataLength(
                columnDT.Rows[0]);
            //---------------Test Result -----------------------
            Assert.AreEqual(12, convertedDataLength);           
        }

        [Test]
        public void Test_GetCharDataLength_FromDataType_12()
        {
            //---------------Set up test pack-------------------
            DataTable columnDT = DBSchemaBuilder.GetColumnsDataTable();
            // With CHARACTER_MAXIMUM_LENGTH set to 0, the length has to come from the parentheses
            // of the data type: "CHAR(12)" yields 12.
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, GetRandomString(), "CHAR(" + 12 + ")", 0);
            Assert.AreEqual(1, columnDT.Rows.Count);
            //---------------Execute Test ----------------------
            long convertedDataLength = DatabaseReverseEngineerer.GetCharDataLength(columnDT.Rows[0]);
            //---------------Test Result -----------------------
            Assert.AreEqual(12, convertedDataLength);           
        }

        [Test]
        public void Test_GetCharDataLength_FromDataType_33()
        {
            //---------------Set up test pack-------------------
            DataTable columnDT = DBSchemaBuilder.GetColumnsDataTable();
            // A second value, 33, shows that the number is parsed out of the type text rather than
            // being a fixed result.
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, GetRandomString(), "CHAR(" + 33 + ")", 0);
            Assert.AreEqual(1, columnDT.Rows.Count);
            //---------------Execute Test ----------------------
            long convertedDataLength = DatabaseReverseEngineerer.GetCharDataLength(columnDT.Rows[0]);
            //---------------Test Result -----------------------
            Assert.AreEqual(33, convertedDataLength);
        }

        [Test]
        public void Test_GetCharDataLength_FromColumnType_12()
        {
            //---------------Set up test pack-------------------
            DataTable columnDT = DBSchemaBuilder.GetColumnsDataTable();
            // Here the data type is plain "CHAR" and the maximum length is 0, so neither earlier
            // source holds a length.
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, GetRandomString(),"CHAR", 0);
            // GetColumnsDataTable has no ColumnType column, so it is added after the row exists.
            // The new cell holds DBNull until the next line sets it to "CHAR(12)", and
            // GetCharDataLength must then read the length from it.
            columnDT.Columns.Add("ColumnType");
            columnDT.Rows[0]["ColumnType"] = "CHAR(" + 12 + ")";
            Assert.AreEqual(1, columnDT.Rows.Count);
            //---------------Execute Test ----------------------
            long convertedDataLength = DatabaseReverseEngineerer.GetCharDataLength(columnDT.Rows[0]);
            //---------------Test Result -----------------------
            Assert.AreEqual(12, convertedDataLength);
        }

        [Test]
        public void Test_GetCharDataLength_FromColumnType_33()
        {
            //---------------Set up test pack-------------------
            DataTable columnDT = DBSchemaBuilder.GetColumnsDataTable();
            // Repeats the ColumnType fallback with 33, so the test would fail if the result came
            // from anything other than the parsed ColumnType text.
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, GetRandomString(), "CHAR", 0);
            columnDT.Columns.Add("ColumnType");
            columnDT.Rows[0]["ColumnType"] = "CHAR(" + 33 + ")";
            Assert.AreEqual(1, columnDT.Rows.Count);
            //---------------Execute Test ----------------------
            long convertedDataLength = DatabaseReverseEngineerer.GetCharDataLength(columnDT.Rows[0]);
            //---------------Test Result -----------------------
            Assert.AreEqual(33, convertedDataLength);
        }
        #endregion

        #region OpenConnection
        /// <summary>
        /// Tests to see if specifying the incorrect database name will result in an error being thrown
        /// </summary>
        [Test, Ignore("Need clarity as to where this test should go.")]
        public void Test_OpenConnection_DatabaseDoesntExist()
        {
            //---------------Set up test pack-------------------
            DatabaseConfig config = new DatabaseConfig("MySql", "localhost", "bobsdatabasewhichdoesntexist", "root", "root", "3306");
            // This ignored test needs a reachable MySQL server. The catalog is null and the schema
            // is the configured database name, which is chosen so that it does not exist.
            DBDatabase databaseInfo = new DBDatabase(config.GetDatabaseConnection()) {Catalog = null, Schema = (config.Database)};
            _schemaExtractorFake.TablesDataTable = DBSchemaBuilder.GetTablesDataTable();

            //---------------Execute Test ----------------------
            string errorMessage;
            // DatabaseExists reports through its return value and an out message instead of
            // throwing, so the test can assert false before trying a full population.
            bool databaseExists = databaseInfo.DatabaseExists(out errorMessage);

            //---------------Test Result -----------------------
            Assert.IsFalse(databaseExists);
            // Assert.Fail inside the try runs only when no exception is raised. The
            // AssertionException it throws is not a MySqlException, so it escapes the catch and
            // fails the test.
            try
            {
                _databaseReverseEngineerer.PopulateDBDatabase(databaseInfo);
                Assert.Fail("Error should be thrown");
            }
            catch (MySqlException ex)
            {
                // The error is expected to come from the MySQL client itself, so the check is only
                // a substring of its message.
                StringAssert.Contains("Unknown database", ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// The DBTypeConverter property must hand back the very instance that was assigned, and a
        /// converter can be constructed with a null mapping collection.
        /// </summary>
        [Test]
        public void Test_DBTypeConverter_GetSet()
        {
            //---------------Set up test pack-------------------
            DBTypeConverter dbTypeConverter = new DBTypeConverter(null);
            //---------------Execute Test ----------------------
             _databaseReverseEngineerer.DBTypeConverter = dbTypeConverter;
            //---------------Test Result -----------------------
            Assert.AreSame(dbTypeConverter, _databaseReverseEngineerer.DBTypeConverter);
        }

        #region Populate Tables
        /// <summary>
        /// A single "Base Table" row from the fake becomes exactly one DBTable whose TableType is
        /// the string "DBTable".
        /// </summary>
        [Test]
        public void Test_PopulateTables_OneTable()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName", "Base Table");
            // PopulateTables reads its rows from the fake, not from the DBDatabase, which starts
            // with no tables.
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db =new DBDatabase();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, db.Tables.Count);
            DBTable tableInfo = db.Tables[0];
            Assert.AreEqual("TableName", tableInfo.TableName);
            Assert.AreEqual("DBTable", tableInfo.TableType);
        }

        /// <summary>
        /// db.Schema is given a random value, yet the expected SchemaName is the literal
        /// "TEST_SCHEMA". The schema name on the table must therefore come from the metadata row
        /// that the two-argument row overload produces, not from the database object.
        /// </summary>
        [Test]
        public void Test_PopulateTables_WithDefaultSchemaName_ShouldSetSchemaOnTable()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName", "Base Table");
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db = new DBDatabase();
            // The random schema is set only to show that it is not what ends up on the table.
            db.Schema = RandomValueGen.GetRandomString();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, db.Tables.Count);
            DBTable tableInfo = db.Tables[0];
            Assert.AreEqual("TableName", tableInfo.TableName);
            Assert.AreEqual("DBTable", tableInfo.TableType);
            Assert.AreEqual(tableInfo.SchemaName, "TEST_SCHEMA");
        }

        /// <summary>
        /// The view version of the schema test. The row must be recognised as a view and
        /// ImportViews must be on, otherwise the row is skipped, as the ImportViewsIsFalse test
        /// shows.
        /// </summary>
        [Test]
        public void Test_PopulateTables_WithDefaultSchemaName_WhenView_ShouldSetSchemaOnView()
        {
            //---------------Set up test pack-------------------
            
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName", "VIEW");
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db = new DBDatabase();
         
            // ImportViews must be set before PopulateTables runs; the field engineerer starts with
            // default settings, in which views are not imported.
            _databaseReverseEngineerer.ImportViews = true;
            var dataRow = tableData.Rows[0];
            // AssertIsView checks the raw metadata row as a precondition, so a failure here points
            // at the test data rather than at PopulateTables.
            dataRow.AssertIsView();
            Assert.IsTrue(_databaseReverseEngineerer.ImportViews);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, db.Views.Count);
            // Views are held in db.Views and cast to DBView; TableType for them is the string
            // "DBView".
            DBView view = (DBView) db.Views[0];
            Assert.AreEqual("TableName", view.TableName);
            Assert.AreEqual("DBView", view.TableType);
            Assert.AreEqual(view.SchemaName, "TEST_SCHEMA");
        }

        /// <summary>
        /// The five-argument row overload sets the schema explicitly; the test expects that schema
        /// copied to the table's SchemaName.
        /// </summary>
        [Test]
        public void Test_PopulateTables_WithCustomSchemaName_ShouldSetSchemaOnTable()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            string schemaName = GetRandomString();
            // The third argument is the schema, as the view test below confirms by reading
            // TABLE_SCHEMA; the second is only a random value.
            _dbSchemaBuilder.CreateTableDataRow(tableData, GetRandomString(), schemaName, "TableName", "Base Table");
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db = new DBDatabase();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, db.Tables.Count);
            DBTable tableInfo = db.Tables[0];
            Assert.AreEqual("TableName", tableInfo.TableName);
            Assert.AreEqual("DBTable", tableInfo.TableType);
            Assert.AreEqual(schemaName, tableInfo.SchemaName);
        }

        [Test]
        public void Test_PopulateTables_WithCustomSchemaName_WhenView_ShouldSetSchemaOnView()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            string schemaName = GetRandomString();
            // The same explicit-schema row, with type "VIEW", so the schema has to reach a DBView.
            _dbSchemaBuilder.CreateTableDataRow(tableData,  GetRandomString(), schemaName, "TableName", "VIEW");
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db = new DBDatabase();

            _databaseReverseEngineerer.ImportViews = true;
            var dataRow = tableData.Rows[0];
            dataRow.AssertIsView();
            // Confirms the schema landed in the TABLE_SCHEMA column, so the final assertion tests
            // the copy to the view and not the row builder.
            Assert.AreEqual(schemaName, dataRow["TABLE_SCHEMA"].ToString());
            Assert.IsTrue(_databaseReverseEngineerer.ImportViews);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, db.Views.Count);
            DBView view = (DBView)db.Views[0];
            Assert.AreEqual(view.SchemaName, schemaName);
        }

        /// <summary>
        /// Tests if a view is populated from a sql database
        /// </summary>
        [Test]
        public void Test_PopulateTables_OneView_ShouldAddView()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            // The type is given in mixed case ("View"). Both AssertIsView and the result treat it
            // as a view, so the row goes to Views and none goes to Tables.
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName","View");
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db = new DBDatabase();
            _databaseReverseEngineerer.ImportViews = true;

            tableData.Rows[0].AssertIsView();
            Assert.IsTrue(_databaseReverseEngineerer.ImportViews);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);

            //---------------Test Result -----------------------
            Assert.AreEqual(0, db.Tables.Count);
            // The view must appear only in Views, which the zero-tables assertion above makes
            // explicit.
            Assert.AreEqual(1, db.Views.Count);
            DBView viewInfo = (DBView) db.Views[0];
            Assert.AreEqual("TableName", viewInfo.TableName);
            Assert.AreEqual("DBView", viewInfo.TableType);
        }
        

        /// <summary>
        /// Tests if two tables are populated from a sql database
        /// </summary>
        [Test]
        public void Test_PopulateTables_TwoTable()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            // The two-argument overload supplies no type, and the rows are imported as base
            // tables; the tables are then found by name through GetTable.
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName1");
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName2");
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db = new DBDatabase();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);

            //---------------Test Result -----------------------
            Assert.AreEqual(2, db.Tables.Count);
            // GetTable returns the table with that name, or null when none exists, which the
            // system-table tests below rely on.
            DBTable tableInfo = db.GetTable("TableName1");
             Assert.IsNotNull(tableInfo);
            tableInfo = db.GetTable("TableName2");
            Assert.IsNotNull(tableInfo);
        }

        /// <summary>
        /// Tests if two views are populated from a sql database
        /// </summary>
        [Test]
        public void Test_PopulateTables_TwoView()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            // Two "VIEW" rows with ImportViews on give two views that GetView can find by name.
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName1", "VIEW");
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName2", "VIEW");
            _schemaExtractorFake.TablesDataTable = tableData;
            _databaseReverseEngineerer.ImportViews = true;
            DBDatabase db = new DBDatabase();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);

            //---------------Test Result -----------------------
            Assert.AreEqual(2, db.Views.Count);
            DBView viewInfo = db.GetView("TableName1");
            Assert.IsNotNull(viewInfo);
            viewInfo = db.GetView("TableName2");
            Assert.IsNotNull(viewInfo);
        }

        /// <summary>
        /// A row named "sysdiagrams" is dropped during import while the ordinary table next to it
        /// is kept, so the count is 1 and the lookup returns null.
        /// </summary>
        [Test]
        public void Test_PopulateTables_TwoTable_OneTablecalledsysdiagram_ShouldNotImportsysdiagram_FixBug808()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName1");
            // The name is matched exactly as written here; other spellings are not covered by this
            // test.
            _dbSchemaBuilder.CreateTableDataRow(tableData, "sysdiagrams");
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db = new DBDatabase();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, db.Tables.Count);
            DBTable tableInfo = db.GetTable("TableName1");
            Assert.IsNotNull(tableInfo);
            tableInfo = db.GetTable("sysdiagrams");
            Assert.IsNull(tableInfo);
        }

        /// <summary>
        /// "dtproperties" is likewise filtered out of the import, with the same one-of-two result.
        /// </summary>
        [Test]
        public void Test_PopulateTables_TwoTable_OneTablecalleddtproperties_ShouldNotImportdtproperties_FixBug825()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName1");
            _dbSchemaBuilder.CreateTableDataRow(tableData, "dtproperties");
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db = new DBDatabase();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(db);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, db.Tables.Count);
            DBTable tableInfo = db.GetTable("TableName1");
            Assert.IsNotNull(tableInfo);
            tableInfo = db.GetTable("dtproperties");
            Assert.IsNull(tableInfo);
        }

        /// <summary>
        /// This test builds its own engineerer from a fresh ReverseEngineeringSettings, so the test
        /// depends on the default values of the flags rather than on the field engineerer.
        /// </summary>
        [Test]
        public void Test_PopulateTables_OneViewOneTable_ImportViewsIsFalse_ShouldOnlyImportTable()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName1", "BASE TABLE");
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName2", "VIEW");
            _schemaExtractorFake.TablesDataTable = tableData;
            ReverseEngineeringSettings reverseEngineeringSettings = new ReverseEngineeringSettings();
            DBDatabase db = GetDBDatabase();
            DatabaseReverseEngineerer databaseReverseEngineerer = new DatabaseReverseEngineerer(reverseEngineeringSettings, _schemaExtractorFake);

            //---------------Assert Precondition Test ----------------   
            Assert.IsFalse(reverseEngineeringSettings.ImportViews.GetValueOrDefault());
            Assert.IsTrue(reverseEngineeringSettings.ImportTables.GetValueOrDefault());

            //---------------Execute Test ----------------------
            databaseReverseEngineerer.PopulateTables(db);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, db.Tables.Count);
            Assert.IsNotNull(db.GetTable("TableName1"));
            // With views off, the VIEW row is neither added to Views nor turned into a table.
            Assert.AreEqual(0, db.Views.Count);
            Assert.IsNull(db.GetView("TableName2"));
        }

        [Test]
        public void Test_PopulateTables_OneViewOneTable_ImportBothIsTrue_ShouldImportBoth()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName1", "BASE TABLE");
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName2", "VIEW");
            _schemaExtractorFake.TablesDataTable = tableData;
            // Setting only ImportViews leaves ImportTables at its default, so both row kinds are
            // imported.
            ReverseEngineeringSettings reverseEngineeringSettings = new ReverseEngineeringSettings(){ImportViews = true};
            DBDatabase db = GetDBDatabase();
            DatabaseReverseEngineerer databaseReverseEngineerer = new DatabaseReverseEngineerer(reverseEngineeringSettings, _schemaExtractorFake);

            //---------------Assert Precondition Test ----------------    
            Assert.IsTrue(reverseEngineeringSettings.ImportViews.GetValueOrDefault());
            Assert.IsTrue(reverseEngineeringSettings.ImportTables.GetValueOrDefault());

            //---------------Execute Test ----------------------
            databaseReverseEngineerer.PopulateTables(db);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, db.Tables.Count);
            Assert.IsNotNull(db.GetTable("TableName1"));
            Assert.AreEqual(1, db.Views.Count);
            Assert.IsNotNull(db.GetView("TableName2"));
        }

        [Test]
        public void Test_PopulateTables_OneViewOneTable_ImportTablesIsFalse_ShouldImportView()
        {
            //---------------Set up test pack-------------------
            DataTable tableData = DBSchemaBuilder.GetTablesDataTable();
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName1", "BASE TABLE");
            _dbSchemaBuilder.CreateTableDataRow(tableData, "TableName2", "VIEW");
            _schemaExtractorFake.TablesDataTable = tableData;
            DBDatabase db = GetDBDatabase();
            // With ImportTables false and ImportViews true, the base-table row is skipped and only
            // the view is created, which shows the two flags act independently.
            var reverseEngineeringSettings = new ReverseEngineeringSettings() { ImportViews = true, ImportTables = false};
            DatabaseReverseEngineerer databaseReverseEngineerer = new DatabaseReverseEngineerer(reverseEngineeringSettings, _schemaExtractorFake);

            //---------------Assert Precondition Test ----------------    
            Assert.IsTrue(reverseEngineeringSettings.ImportViews.GetValueOrDefault());
            Assert.IsFalse(reverseEngineeringSettings.ImportTables.GetValueOrDefault());

            //---------------Execute Test ----------------------
            databaseReverseEngineerer.PopulateTables(db);

            //---------------Test Result -----------------------
            Assert.AreEqual(0, db.Tables.Count);
            Assert.IsNull(db.GetTable("TableName1"));
            Assert.IsNotNull(db.GetView("TableName2"));
        }

        /// <summary>
        /// Returns a fresh, empty DBDatabase with no tables, views or schema set.
        /// </summary>
        private DBDatabase GetDBDatabase()
        {
            return new DBDatabase();
        }
 
        #endregion
       
        #region PopulateDBDatabase
        /// <summary>
        /// PopulateDBDatabase runs end to end. It reads the table list from the fake and then
        /// attaches each column row whose table name matches, so one table ends up with two
        /// columns.
        /// </summary>
        [Test]
        public void Test_PopulateDBDatabase_TwoColumnsInTable()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            string tableName = GetRandomString();
            DBDatabase dbDatabase = new DBDatabase();
            DataTable columnDT = GetColumnsDataTable_TwoColumns(tableName, columnName1, columnName2);
            DataTable tableDT = GetTableDataTable_OneTable(tableName);
            _schemaExtractorFake.TablesDataTable = tableDT;
            // Both metadata tables are put on the fake before the spy is created, and the spy
            // reads them when PopulateDBDatabase runs.
            _schemaExtractorFake.ColumnsDataTable = columnDT;
            DatabaseReverseEngineererSpy reverseEngineerer = GetDatabaseReverseEngineererSpy();
            // ImportViews is on, but the only row is a base table, so zero views is the expected
            // result and not a sign that views were suppressed.
            reverseEngineerer.ImportViews = true;
            Assert.IsTrue(reverseEngineerer.ImportViews);
            //---------------Execute Test ----------------------
            reverseEngineerer.PopulateDBDatabase(dbDatabase);
            //---------------Test Result -----------------------
            Assert.AreEqual(0, dbDatabase.Views.Count);
            Assert.AreEqual(1, dbDatabase.Tables.Count);
            DBTable tableInfo = dbDatabase.Tables[0];
            Assert.AreEqual(2, tableInfo.Columns.Count);
            Assert.IsNotNull(tableInfo.GetColumn(columnName1));
            Assert.IsNotNull(tableInfo.GetColumn(columnName2));
        }

        [Test]
        public void Test_PopulateDBDatabase_TwoColumnsInView()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            string tableName = GetRandomString();
            DBDatabase dbDatabase = new DBDatabase();
            DataTable columnDT = GetColumnsDataTable_TwoColumns(tableName, columnName1, columnName2);
            // The table list is built as a single view row, so the two columns must attach to a
            // DBView and no table may be created.
            DataTable tableDT = _dbSchemaBuilder.CreateTableDataTable_OneView(tableName);
            _schemaExtractorFake.TablesDataTable = tableDT;
            _schemaExtractorFake.ColumnsDataTable = columnDT;
            DatabaseReverseEngineererSpy reverseEngineerer = GetDatabaseReverseEngineererSpy();
            reverseEngineerer.ImportViews = true;
            Assert.IsTrue(reverseEngineerer.ImportViews);
            //---------------Execute Test ----------------------
            reverseEngineerer.PopulateDBDatabase(dbDatabase);
            //---------------Test Result -----------------------
            Assert.AreEqual(0, dbDatabase.Tables.Count);
            Assert.AreEqual(1, dbDatabase.Views.Count);
            DBView viewInfo = dbDatabase.Views[0];
            Assert.AreEqual(2, viewInfo.Columns.Count);
            Assert.IsNotNull(viewInfo.GetColumn(columnName1));
            Assert.IsNotNull(viewInfo.GetColumn(columnName2));
            Assert.AreEqual(2, viewInfo.Columns.Count);
            Assert.IsNotNull(viewInfo.GetColumn(columnName1));
            Assert.IsNotNull(viewInfo.GetColumn(columnName2));
        }

        private DataTable GetTableDataTable_OneTable(string tableName)
        {
            // A thin wrapper that builds a table list holding one base-table row with the given
            // name.
            return _dbSchemaBuilder.CreateTableDataTable_OneTable(tableName);
        }

        /// <summary>
        /// Both rows carry the same table name, so both columns attach to that table; a different
        /// name would leave that column out.
        /// </summary>
        private DataTable GetColumnsDataTable_TwoColumns(string tableName, string columnName1, string columnName2
            )
        {
            DataTable columnTable = DBSchemaBuilder.GetColumnsDataTable();
            _dbSchemaBuilder.CreateColumnDataRow(columnTable, tableName, columnName1);
            _dbSchemaBuilder.CreateColumnDataRow(columnTable, tableName, columnName2);
            return columnTable;
        }

        [Test]
        public void Test_PopulateDBDatabase_nullDBINfo()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            try
            {
                // A null database must raise ArgumentNullException naming the dbDatabase
                // parameter. The exception reaches the test only because SetupTest installs the
                // rethrowing notifier.
                _databaseReverseEngineerer.PopulateDBDatabase(null);
                //---------------Test Result -----------------------
                Assert.Fail("Should raise an error");
            }
            catch (ArgumentNullException ex)
            {
                StringAssert.Contains("dbDatabase", ex.Message);
            }
        }

        #endregion

        #region PopulateTable
        [Test]
        public void Test_PopulateTable_NoDatabaseInfo_ThrowsException()
        {
            //---------------Set up test pack-------------------
            DBTable tableInfo = new DBTable();
            // A DBTable created without a parent has no Database, which is the precondition for
            // the error below.
            Assert.IsNull(tableInfo.Database);
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            try
            {
                // PopulateTable needs the table's DBDatabase reference and is expected to raise a
                // NullReferenceException with an explanatory message when it is missing.
                _databaseReverseEngineerer.PopulateTable(tableInfo);
                Assert.Fail("Should raise an error");
            }
            catch (NullReferenceException ex)
            {
                StringAssert.Contains("does not have a reference to DBDatabase", ex.Message);
            }
        }

        #endregion

        #region PopulateColumns
        [Test]
        public void Test_PopulateTable_TwoColumnsInTable()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            DataTable columnDT = DBSchemaBuilder.GetColumnsDataTable();
            string tableName = GetRandomString();
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, tableName,columnName1);
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, tableName, columnName2);
            // The table needs a Database, because PopulateTable rejects tables without one, and a
            // TableName, because the column rows are matched to it.
            DBTable dbTable = new DBTable
                                  {
                                      Database = new DBDatabase(),
                                      TableName = tableName
                                  };
            DatabaseReverseEngineererSpy reverseEngineerer = GetDatabaseReverseEngineererSpy();
            // The spy is handed the column metadata before PopulateTable runs, and PopulateTable
            // then adds the two matching columns to dbTable.
            reverseEngineerer.ExtractColumnData(columnDT);
            //---------------Execute Test ----------------------
            reverseEngineerer.PopulateTable(dbTable);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, dbTable.Columns.Count);
            Assert.IsNotNull(dbTable.GetColumn(columnName1));
            Assert.IsNotNull(dbTable.GetColumn(columnName2));
        }

        [Test]
        public void Test_PopulateView_TwoColumnsInTable()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            DataTable columnDT = DBSchemaBuilder.GetColumnsDataTable();
            string tableName = GetRandomString();
            
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, tableName,columnName1);
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, tableName, columnName2);
            DBView viewInfo = new DBView
            {
                Database = new DBDatabase(),
                TableName = tableName
            };
            // The view version: the same prepared column data must populate a DBView through
            // PopulateView.
            DatabaseReverseEngineererSpy reverseEngineerer = GetDatabaseReverseEngineererSpy();
            reverseEngineerer.ExtractColumnData(columnDT);
            //---------------Execute Test ----------------------
            reverseEngineerer.PopulateView(viewInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, viewInfo.Columns.Count);
            Assert.IsNotNull(viewInfo.GetColumn(columnName1));
            Assert.IsNotNull(viewInfo.GetColumn(columnName2));
        }

        [Test]
        public void Test_PopulateView_TwoColumnsInTable_OneNotForTable_ShouldImportOne()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            DataTable columnDT = DBSchemaBuilder.GetColumnsDataTable();
            string tableName = GetRandomString();

            _dbSchemaBuilder.CreateColumnDataRow(columnDT, tableName, columnName1);
            // The second column row belongs to a random other table name, so only the first row
            // may attach to the view.
            _dbSchemaBuilder.CreateColumnDataRow(columnDT, GetRandomString(), columnName2);
            DBView viewInfo = new DBView
            {
                Database = new DBDatabase(),
                TableName = tableName
            };
            DatabaseReverseEngineererSpy reverseEngineerer = GetDatabaseReverseEngineererSpy();
            reverseEngineerer.ExtractColumnData(columnDT);
            //---------------Execute Test ----------------------
            reverseEngineerer.PopulateView(viewInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, viewInfo.Columns.Count);
            Assert.IsNotNull(viewInfo.GetColumn(columnName1));
            Assert.IsNull(viewInfo.GetColumn(columnName2));
        }

        private DatabaseReverseEngineererSpy GetDatabaseReverseEngineererSpy()
        {
            // Every spy gets default settings and the shared fake, so data the test put on the
            // fake is visible to it.
            return new DatabaseReverseEngineererSpy(new ReverseEngineeringSettings(), _schemaExtractorFake);
        }

        /// <summary>
        /// Tests that the ID column for a table is detected correctly
        /// </summary>
        [Test]
        public void Test_PopulateColumns_IdColumn()
        {
            //---------------Set up test pack-------------------
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();
            //create id field
            string columnName = GetRandomString() + "ID";
            //Set first field to be the ID column
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, columnName, "CHAR", 38);
            // The DBTable has no TableName, yet the single column row is still imported with its
            // name, the type "CHAR" and a length of 38 taken from CHARACTER_MAXIMUM_LENGTH.
            DBTable tableInfo = new DBTable();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateColumns(tableInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, tableInfo.Columns.Count);
            DBColumn idColumnInfo = tableInfo.Columns[0];
            Assert.AreEqual(columnName, idColumnInfo.ColumnName);
            Assert.AreEqual("char".ToUpper(), idColumnInfo.DataType);
            Assert.AreEqual(38, idColumnInfo.DataLength);
        }


        [Test]
        public void Test_PopulateColumns_TwoColumnsInTable()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();
            // The two-argument overload sets only a column name; both rows are imported into an
            // unnamed table.
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, columnName1);
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, columnName2);
            DBTable tableInfo = new DBTable();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateColumns(tableInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, tableInfo.Columns.Count);
            Assert.IsNotNull(tableInfo.GetColumn(columnName1));
            Assert.IsNotNull(tableInfo.GetColumn(columnName2));
        }

        /// <summary>
        /// Tests that all the columns for a single table are detected regardless of
        /// the strict ordering of the table
        /// </summary>
        [Test]
        public void Test_PopulateColumns_TwoColumnsInTable_OutOfMany()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            DBTable tableInfo = new DBTable();
            // Once the table has a name, PopulateColumns keeps only rows for that name.
            // columnName2 appears twice, but only the copy belonging to this table is imported,
            // giving 2 columns out of 3 rows.
            tableInfo.TableName = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, tableInfo.TableName, columnName1);
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, GetRandomString(), columnName2);
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, tableInfo.TableName, columnName2);
            // Three rows with one foreign row shows that filtering happens by name and not by
            // position in the table.
            Assert.AreEqual(3, columnInfo.Rows.Count);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateColumns(tableInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, tableInfo.Columns.Count);
            Assert.IsNotNull(tableInfo.GetColumn(columnName1));
            Assert.IsNotNull(tableInfo.GetColumn(columnName2));
        }

        /// <summary>
        /// Tests that custom types are loaded corrected
        /// </summary>
        [Test]
        public void Test_PopulateColumns_ConvertsCustomType()
        {
            //---------------Set up test pack-------------------
            string columnName = GetRandomString();
            string oldDataType = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();
            string newDataType = oldDataType;
            // By argument position, newDataType is the column name and columnName is the data type
            // text of the row. newDataType equals oldDataType, so one random string plays both
            // roles.
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, newDataType, columnName, 38);
            DBTable tableInfo = new DBTable();

            BusinessObjectCollection<TypeMapping> mappingCol = new BusinessObjectCollection<TypeMapping>();

            TypeMapping mapping = new TypeMapping();
            // The mapping is keyed on the row's data type text (held in columnName) and maps it to
            // oldDataType, so a converted DataType of oldDataType proves the converter was applied
            // during PopulateColumns.
            mapping.FromType = columnName;
            mapping.ToType = oldDataType;

            mappingCol.Add(mapping);

            DBTypeConverter typeConverter = new DBTypeConverter(mappingCol);
            // Assigning the converter to the engineerer is what brings the mapping into effect;
            // without it the raw type text would be kept.
            _databaseReverseEngineerer.DBTypeConverter = typeConverter;

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateColumns(tableInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, tableInfo.Columns.Count);
            DBColumn idColumnInfo = tableInfo.Columns[0];
            Assert.AreEqual(newDataType, idColumnInfo.ColumnName);
            Assert.AreEqual(oldDataType, idColumnInfo.DataType);
            Assert.AreEqual(38, idColumnInfo.DataLength);
        }

        /// <summary>
        /// Test to correct an error with the max lenth
        /// </summary>
        [Test]
        public void Test_PopulateColumns_WhenCharLengthGTIntMax_ShouldConvertToIntMax()
        {
            //---------------Set up test pack-------------------
            string columnName = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();

            string newDataType = columnName;
            // The row's type is "Char" and its maximum length is far above int.MaxValue, which the
            // precondition below asserts.
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, newDataType, "Char", 9223372036854775801L);
            DBTable tableInfo = new DBTable();

            BusinessObjectCollection<TypeMapping> mappingCol = new BusinessObjectCollection<TypeMapping>();

            TypeMapping mapping = new TypeMapping();
            // The mapping turns "Char" into the random columnName, so the resulting DataType shows
            // that the type mapping still applies alongside the length clamp.
            mapping.FromType = "Char";
            mapping.ToType = columnName;

            mappingCol.Add(mapping);

            DBTypeConverter typeConverter = new DBTypeConverter(mappingCol);
            _databaseReverseEngineerer.DBTypeConverter = typeConverter;
            // The raw cell is read back as Int64 to prove that the test data really exceeds the
            // int range before PopulateColumns runs.
            DataRow aRow = columnInfo.Rows.OfType<DataRow>().First();
            Assert.IsNotNull(aRow);
            Assert.Greater(Convert.ToInt64(aRow["CHARACTER_MAXIMUM_LENGTH"]), int.MaxValue);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateColumns(tableInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, tableInfo.Columns.Count);
            DBColumn columnInfo1 = tableInfo.Columns[0];
            Assert.AreEqual(newDataType, columnInfo1.ColumnName);
            Assert.AreEqual(columnName, columnInfo1.DataType);
            // DataLength is an int, so the oversized length is expected to be capped at
            // int.MaxValue (2147483647) instead of overflowing or throwing.
            Assert.AreEqual(int.MaxValue, columnInfo1.DataLength);
        }
        #endregion

        #region Converting Data Types
        [Test]
        public void Test_ConvertDataType_NoChangeIfConverterIsNull()
        {
            //---------------Set up test pack-------------------
            string oldDataType1 = GetRandomString();
            //---------------Execute Test ----------------------
            string newDataType1 = DatabaseReverseEngineerer.ConvertDataType(oldDataType1, null);
            //---------------Test Result -----------------------

            Assert.AreEqual(oldDataType1, newDataType1);
        }

        [Test]
        public void Test_ConvertDataType_NoChangeIfMappingNotFound()
        {
            //---------------Set up test pack-------------------
            string oldDataType1 = GetRandomString();
            BusinessObjectCollection<TypeMapping> mappingCol = new BusinessObjectCollection<TypeMapping>();
            
            // A converter over an empty mapping collection finds nothing for the type, and the
            // input is returned as it was.
            DBTypeConverter typeConverter = new DBTypeConverter(mappingCol);
            //---------------Execute Test ----------------------
            string newDataType1 = DatabaseReverseEngineerer.ConvertDataType(oldDataType1, typeConverter);
            //---------------Test Result -----------------------

            Assert.AreEqual(oldDataType1, newDataType1);
        }

        [Test]
        public void Test_ConvertDataType_ChangeToCustomMapping()
        {
            //---------------Set up test pack-------------------
            string oldDataType1 = GetRandomString();
            string newDataType1 = GetRandomString();
            BusinessObjectCollection<TypeMapping> mappingCol = new BusinessObjectCollection<TypeMapping>();
            TypeMapping mapping = new TypeMapping();
            // With a mapping from oldDataType1 to newDataType1, ConvertDataType returns the mapped
            // ToType; the AreNotEqual check rules out an accidental match of two random strings.
            mapping.FromType = oldDataType1;
            mapping.ToType = newDataType1;
            
            mappingCol.Add(mapping);

            DBTypeConverter typeConverter = new DBTypeConverter(mappingCol);
            //---------------Execute Test ----------------------
            string actualOldDataType = DatabaseReverseEngineerer.ConvertDataType(oldDataType1, typeConverter);
            //---------------Test Result -----------------------
            Assert.AreNotEqual(oldDataType1, actualOldDataType);
            Assert.AreEqual(newDataType1, actualOldDataType);
        }

        private static string GetRandomString()
        {
            // Every random name in the fixture comes from RandomValueGen, so names are unique per
            // call and tests never rely on their values.
            return RandomValueGen.GetRandomString();
        }
        
        #endregion

        #region Create database

        [Test]
        public void Test_CreateDatabaseInfo_WhenTwoDBRowReturnedFordatabaseName_ShouldCreateUsingFirstRow()
        {
            //---------------Set up test pack-------------------
            DBSchemaExtractor_Fake dbSchemaExtractor = new DBSchemaExtractor_Fake();
            DataTable dataTable = DBSchemaBuilder.GetDatabasesDataTable();
            dbSchemaExtractor.DatabasesDataTable = dataTable;
            DataRow dataRow1 = CreateRow(dataTable);
            // The second row also gets random catalog and schema names, so picking it instead of
            // the first would change the asserted values.
            CreateRow(dataTable);
            var databaseReverseEngineerer = CreateDatabaseReverseEngineerer(dbSchemaExtractor);
            Assert.AreEqual(2, dataTable.Rows.Count);
            Assert.AreSame(dataTable, dbSchemaExtractor.DatabasesDataTable);
            //---------------Execute Test ----------------------
            DBDatabase details = databaseReverseEngineerer.CreateDatabaseInfo(RandomValueGen.GetRandomString());
            //---------------Test Result -----------------------
            Assert.IsNotNull(details);
            // CATALOG_NAME of the chosen row becomes Catalog and SCHEMA_NAME becomes Schema.
            Assert.AreEqual(GetCatalogueName(dataRow1), details.Catalog);
            Assert.AreEqual(GetSchemaName(dataRow1), details.Schema);
        }



        private Firestarter.DB.Schema.Logic.DatabaseReverseEngineerer CreateDatabaseReverseEngineerer(DBSchemaExtractor_Fake dbSchemaExtractor)
        {
            // Each engineerer built here uses default settings, so only the extractor differs
            // between the callers of this helper.
            return new Firestarter.DB.Schema.Logic.DatabaseReverseEngineerer(new ReverseEngineeringSettings(), dbSchemaExtractor);
        }

        [Test]
        public void Test_CreateDatabaseInfo_WhenOneDBRowReturnedFordatabaseName_ShouldCreateUsingRow()
        {
            //---------------Set up test pack-------------------
            DBSchemaExtractor_Fake dbSchemaExtractor = new DBSchemaExtractor_Fake();
            DataTable dataTable = DBSchemaBuilder.GetDatabasesDataTable();
            dbSchemaExtractor.DatabasesDataTable = dataTable;
            DataRow dataRow = CreateRow(dataTable);

            Firestarter.DB.Schema.Logic.DatabaseReverseEngineerer databaseReverseEngineerer = CreateDatabaseReverseEngineerer(dbSchemaExtractor);
            Assert.AreEqual(1, dataTable.Rows.Count);
            Assert.AreSame(dataTable, dbSchemaExtractor.DatabasesDataTable);
            //---------------Execute Test ----------------------
            DBDatabase details = databaseReverseEngineerer.CreateDatabaseInfo(RandomValueGen.GetRandomString());
            //---------------Test Result -----------------------
            Assert.IsNotNull(details);
            // With exactly one row, that row supplies both Catalog and Schema.
            Assert.AreEqual(GetCatalogueName(dataRow), details.Catalog);
            Assert.AreEqual(GetSchemaName(dataRow), details.Schema);
        }

        [Test]
        public void Test_CreateDatabaseInfo_WhenNoBRowReturnedFordatabaseName_ShouldRetNull()
        {
            //---------------Set up test pack-------------------
            DBSchemaExtractor_Fake dbSchemaExtractor = new DBSchemaExtractor_Fake();
            DataTable dataTable = DBSchemaBuilder.GetDatabasesDataTable();
            dbSchemaExtractor.DatabasesDataTable = dataTable;

            Firestarter.DB.Schema.Logic.DatabaseReverseEngineerer databaseReverseEngineerer = CreateDatabaseReverseEngineerer(dbSchemaExtractor);
            Assert.AreEqual(0, dataTable.Rows.Count);
            Assert.AreSame(dataTable, dbSchemaExtractor.DatabasesDataTable);
            //---------------Execute Test ----------------------
            DBDatabase details = databaseReverseEngineerer.CreateDatabaseInfo(RandomValueGen.GetRandomString());
            //---------------Test Result -----------------------
            Assert.IsNull(details);
        }

        /// <summary>
        /// Gets the schema name of a row from the "Databases" meta data collection
        /// </summary>
        /// <param name="dataRow1"></param>
        /// <returns></returns>
        private static object GetSchemaName(DataRow dataRow1)
        {
            // Returned as object so the comparison with DBDatabase.Schema uses the raw cell value.
            return dataRow1["SCHEMA_NAME"];
        }

        /// <summary>
        /// Gets the catalogue name of a row from the "Databases" meta data collection
        /// </summary>
        /// <param name="dataRow1"></param>
        /// <returns></returns>
        private static object GetCatalogueName(DataRow dataRow1)
        {
            return dataRow1["CATALOG_NAME"];
        }

        private static DataRow CreateRow(DataTable databasesDataTable)
        {
            // NewRow takes the columns of the databases table. Both names are random so rows can
            // be told apart, and the row is added before it is returned so the engineerer sees it
            // through the fake.
            DataRow newRow = databasesDataTable.NewRow();
            newRow["CATALOG_NAME"] = GetRandomString();
            newRow["SCHEMA_NAME"] = GetRandomString();
            databasesDataTable.Rows.Add(newRow);
            return newRow;
        }

        #endregion

        /// <summary>
        /// Test for the Database Reverse Enigneerer constructor to see what the behavious is
        /// if the DBSchemaExtractor has not been assigned
        /// </summary>
        [Test]
        public void Test_CreateReverseEngineering_WhenSchemaExtractorNull_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            IDBSchemaExtractor dbSchemaExtractor = null;
            // A Rhino Mocks stub supplies the settings, so the only null argument is the
            // extractor. The ArgumentNullException must name dbSchemaExtractor in ParamName, not
            // only in the text.
            IReverseEngineeringSettings reverseEngSettings = MockRepository.GenerateStub<IReverseEngineeringSettings>();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            try
            {
                new DatabaseReverseEngineerer(reverseEngSettings, dbSchemaExtractor);
                Assert.Fail("expected ArgumentNullException");
            }
            catch (ArgumentNullException ex)
            {
                // The standard ArgumentNullException text is checked in addition to the parameter
                // name.
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("dbSchemaExtractor", ex.ParamName);
            }
        }

        /// <summary>
        /// Test for the Database Reverse Enigneerer constructor to see what the behavious is
        /// if the <see cref="IReverseEngineeringSettings"/> has not been assigned
        /// </summary>
        [Test]
        public void Test_CreateReverseEngineering_WhenReverseEngineeringSettingNull_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            IDBSchemaExtractor dbSchemaExtractor = MockRepository.GenerateStub<IDBSchemaExtractor>();
            // Here only the settings are null, and the exception must name reverseEngSettings, so
            // each constructor argument is checked separately.
            IReverseEngineeringSettings reverseEngSettings = null;
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            try
            {
                new DatabaseReverseEngineerer(reverseEngSettings, dbSchemaExtractor);
                Assert.Fail("expected ArgumentNullException");
            }
            catch (ArgumentNullException ex)
            {
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("reverseEngSettings", ex.ParamName);
            }
        }

        [Test]
        public void Test_PopulateDBDatabase_WhenInputIsNullAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            DBDatabase input = null;
            // These locals are captured by the notifier lambda. The assertions read them after the
            // call returns, so the notifier must be invoked during the call itself.
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";

            // Replacing the global notifier changes how the engineerer treats its exceptions: they
            // are handed to this delegate instead of being rethrown, so PopulateDBDatabase(null)
            // returns normally. Compare the ArgumentNullException test above, which uses the
            // rethrowing notifier.
            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                 });

            //Assert precondition state
            Assert.IsNull(input);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateDBDatabase(input);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            // The further message names the method that failed, and the title is checked
            // separately by AssertExceptionNotifierWasCalled.
            Assert.AreEqual("Exception occurred in PopulateDBDatabase", errorMessage);
        }

        [Test, Ignore("Test will fail as the inputs are no longer within the try catch in PopulateTables the calling method will however catch this")]
        public void Test_PopulateTables_WhenInputsAreNullAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            DBTable dbTable = null;
            // Both inputs are null; this ignored case would expect PopulateTables to report
            // through the notifier with its own method name.
            DBDatabase dbDatabase = null;
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";

            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                 });

            //Assert precondition state
            Assert.IsNull(dbDatabase);
            Assert.IsNull(dbTable);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTables(dbDatabase);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            Assert.AreEqual("Exception occurred in PopulateTables", errorMessage);
        }

        [Test]
        public void Test_PopulateTable_WhenInputIsNullAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            DBTable input = null;
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";

            // A null table passed to PopulateTable is reported through the notifier with
            // "Exception occurred in PopulateTable" instead of being thrown.
            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                 });

            //Assert precondition state
            Assert.IsNull(input);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateTable(input);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            Assert.AreEqual("Exception occurred in PopulateTable", errorMessage);
        }

        [Test]
        public void Test_PopulateColumns_WhenInputsAreNullAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            DataTable dataTableColumns = null;
            DBTable dbTable = null;
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";

            // PopulateColumns with a null table and null data reports under its own method name.
            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                 });

            //Assert precondition state
            Assert.IsNull(dbTable);
            Assert.IsNull(dataTableColumns);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateColumns(dbTable, dataTableColumns);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            Assert.AreEqual("Exception occurred in PopulateColumns", errorMessage);
        }

        [Test]
        public void Test_PopulatePrimaryKeyInfos_WhenInputsAreNullAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            DataTable dataTablePrimaryKeyColumns = null;
            DBTable dbTable = null;
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";

            // Null inputs to PopulatePrimaryKeyInfos are reported under that method's name.
            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                 });

            //Assert precondition state
            Assert.IsNull(dbTable);
            Assert.IsNull(dataTablePrimaryKeyColumns);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulatePrimaryKeyInfos(dbTable, dataTablePrimaryKeyColumns);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            Assert.AreEqual("Exception occurred in PopulatePrimaryKeyInfos", errorMessage);
        }

        [Test]
        public void Test_PopulatePrimaryKeyInfos_WhenFieldsNotLoadedAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            string columnName = GetRandomString();
            DataTable dataTablePrimaryKeyColumns = DBSchemaBuilder.GetPrimaryKeyColumnsDataTable();
            // The primary-key row names a column, but the DBTable has no columns loaded, so
            // resolving the key fails inside the engineerer.
            _dbSchemaBuilder.CreatePrimaryKeyColumnDataRow(dataTablePrimaryKeyColumns, columnName);
            DBTable dbTable = new DBTable();
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";
            Exception thrownEx = null;

            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                     // The exception itself is captured too, so the test can check both the
                     // notifier message and the underlying cause.
                     thrownEx = ex;
                 });

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulatePrimaryKeyInfos(dbTable, dataTablePrimaryKeyColumns);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            // For this failure the further message names UpdateDBTable, not
            // PopulatePrimaryKeyInfos as in the null-input case, so the reported name depends on
            // where the exception is caught.
            Assert.AreEqual("Exception occurred in UpdateDBTable", errorMessage);
            // The two spaces sit where a table name would appear; this DBTable was never given
            // one.
            StringAssert.Contains("You cannot get the key for the table  since the tables columns have not been loaded yet", thrownEx.Message);
        }

        [Test]
        public void Test_PopulateUniqueKeyInfos_WhenInputsAreNullNullAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            DataTable dataTableUniqueKeys = null;
            DBTable dbTable = null;
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";

            // Null inputs to PopulateUniqueKeyInfos are reported under that method's name.
            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                 });

            //Assert precondition state
            Assert.IsNull(dbTable);
            Assert.IsNull(dataTableUniqueKeys);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateUniqueKeyInfos(dbTable, dataTableUniqueKeys);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            Assert.AreEqual("Exception occurred in PopulateUniqueKeyInfos", errorMessage);
        }

        [Test]
        public void Test_PopulateView_WhenInputIsNullAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            DBView input = null;
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";

            // PopulateView with a null view reports "Exception occurred in PopulateView".
            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                 });

            //Assert precondition state
            Assert.IsNull(input);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateView(input);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            Assert.AreEqual("Exception occurred in PopulateView", errorMessage);
        }

        [Test, Ignore("Test will fail as the inputs are no longer within the try catch in PopulateViewColumns the calling method will however catch this")]
        public void Test_PopulateViewColumns_WhenInputsAreNullAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            DataTable dataTableColumns = null;
            // Ignored: it would expect PopulateViewColumns to report null inputs under its own
            // name.
            DBView dbView = null;
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";

            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                 });

            //Assert precondition state
            Assert.IsNull(dbView);
            Assert.IsNull(dataTableColumns);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateViewColumns(dbView, dataTableColumns);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            Assert.AreEqual("Exception occurred in PopulateViewColumns", errorMessage);
        }

        [Test]
        public void Test_PopulateForeignKeys_WhenInputsAreNullAndDelegatedExceptionNotifierSetup_ShouldNotifyOfException()
        {
            //---------------Set up test pack-------------------
            DataTable dataTableForeignKeys = null;
            DBTable dbTable = null;
            bool wasCalled = false;
            string errorMessage = "";
            string errorTitle = "";

            // Null inputs to PopulateForeignKeys are reported under that method's name.
            GlobalRegistry.UIExceptionNotifier = new DelegatedExceptionNotifier(
                 (ex, furtherMessage, title) =>
                 {
                     wasCalled = true;
                     errorMessage = furtherMessage;
                     errorTitle = title;
                 });

            //Assert precondition state
            Assert.IsNull(dbTable);
            Assert.IsNull(dataTableForeignKeys);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateForeignKeys(dbTable, dataTableForeignKeys);

            //---------------Test Result -----------------------
            AssertExceptionNotifierWasCalled(wasCalled, errorTitle);
            Assert.AreEqual("Exception occurred in PopulateForeignKeys", errorMessage);
        }

        /// <summary>
        /// Asserts that the exception notifier was called with the correct title
        /// </summary>
        /// <param name="wasCalled"></param>
        /// <param name="errorTitle"></param>
        private static void AssertExceptionNotifierWasCalled(bool wasCalled, string errorTitle)
       {
            // The notifier must have run, and every notifier-based test expects the same
            // "SchemaMerger" title whatever method failed.
            Assert.IsTrue(wasCalled);
            Assert.AreEqual("SchemaMerger", errorTitle);
       }

        #region PopulateViewColumns

        /// <summary>
        /// Tests that the ID column for a view is detected correctly
        /// </summary>
        [Test]
        public void TestPopulateColumns_WhenView__IdColumn()
        {
            //---------------Set up test pack-------------------
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();
            //create id field
            string columnName = GetRandomString() + "ID";
            //Set first field to be the ID column
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, columnName, "CHAR", 38);
            // View columns follow the table rules: the single row yields a DBViewColumn with its
            // name, "CHAR" and length 38.
            DBView viewInfo = new DBView();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateViewColumns(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, viewInfo.Columns.Count);
            DBViewColumn idColumnInfo = viewInfo.Columns[0];
            Assert.AreEqual(columnName, idColumnInfo.ColumnName);
            Assert.AreEqual("char".ToUpper(), idColumnInfo.DataType);
            Assert.AreEqual(38, idColumnInfo.DataLength);

        }


        [Test]
        public void TestPopulateColumns_WhenView__TwoColumnsInTable()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();
            // Two rows without a table name are both imported into an unnamed view.
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, columnName1);
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, columnName2);
            DBView viewInfo = new DBView();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateViewColumns(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, viewInfo.Columns.Count);
            Assert.IsNotNull(viewInfo.GetColumn(columnName1));
            Assert.IsNotNull(viewInfo.GetColumn(columnName2));
        }

        /// <summary>
        /// Tests that all the columns for a single view are detected regardless of
        /// the strict ordering of the table
        /// </summary>
        [Test]
        public void TestPopulateColumns_WhenView__TwoColumnsInTable_OutOfMany()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            DBView viewInfo = new DBView();
            // With the view named, only rows for that name are kept: 2 of the 3 rows, even though
            // columnName2 also appears under another table.
            viewInfo.TableName = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, viewInfo.TableName, columnName1);
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, GetRandomString(), columnName2);
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, viewInfo.TableName, columnName2);
            Assert.AreEqual(3, columnInfo.Rows.Count);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateViewColumns(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, viewInfo.Columns.Count);
            Assert.IsNotNull(viewInfo.GetColumn(columnName1));
            Assert.IsNotNull(viewInfo.GetColumn(columnName2));
        }

        /// <summary>
        /// Tests that custom types are loaded corrected
        /// </summary>
        [Test]
        public void TestPopulateColumns_WhenView__ConvertsCustomType()
        {
            //---------------Set up test pack-------------------
            string columnName = GetRandomString();
            string oldDataType = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();
            string newDataType = oldDataType;
            // The roles are the same as in the table test: newDataType is the column name and
            // columnName is the type text that the mapping converts to oldDataType.
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, newDataType, columnName, 38);
            DBView viewInfo = new DBView();

            BusinessObjectCollection<TypeMapping> mappingCol = new BusinessObjectCollection<TypeMapping>();

            TypeMapping mapping = new TypeMapping();
            mapping.FromType = columnName;
            mapping.ToType = oldDataType;

            mappingCol.Add(mapping);

            DBTypeConverter typeConverter = new DBTypeConverter(mappingCol);
            _databaseReverseEngineerer.DBTypeConverter = typeConverter;

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateViewColumns(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, viewInfo.Columns.Count);
            DBViewColumn idColumnInfo = viewInfo.Columns[0];
            Assert.AreEqual(newDataType, idColumnInfo.ColumnName);
            Assert.AreEqual(oldDataType, idColumnInfo.DataType);
            Assert.AreEqual(38, idColumnInfo.DataLength);
        }

        /// <summary>
        /// Test to correct an error with the max lenth
        /// </summary>
        [Test]
        public void TestPopulateColumns_WhenView__WhenCharLengthGTIntMax_ShouldConvertToIntMax()
        {
            //---------------Set up test pack-------------------
            string columnName = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetColumnsDataTable();

            string newDataType = columnName;
            // The oversized length and the "Char" mapping are repeated for views; DataLength must
            // again be capped at int.MaxValue.
            _dbSchemaBuilder.CreateColumnDataRow(columnInfo, newDataType, "Char", 9223372036854775801L);
            DBView viewInfo = new DBView();

            BusinessObjectCollection<TypeMapping> mappingCol = new BusinessObjectCollection<TypeMapping>();

            TypeMapping mapping = new TypeMapping();
            mapping.FromType = "Char";
            mapping.ToType = columnName;

            mappingCol.Add(mapping);

            DBTypeConverter typeConverter = new DBTypeConverter(mappingCol);
            _databaseReverseEngineerer.DBTypeConverter = typeConverter;
            DataRow aRow = columnInfo.Rows.OfType<DataRow>().First();
            Assert.IsNotNull(aRow);
            // The precondition proves the stored value is outside the int range before the view is
            // populated.
            Assert.Greater(Convert.ToInt64(aRow["CHARACTER_MAXIMUM_LENGTH"]), int.MaxValue);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateViewColumns(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, viewInfo.Columns.Count);
            DBViewColumn columnInfo1 = viewInfo.Columns[0];
            Assert.AreEqual(newDataType, columnInfo1.ColumnName);
            Assert.AreEqual(columnName, columnInfo1.DataType);
            Assert.AreEqual(int.MaxValue, columnInfo1.DataLength);
        }
        #endregion

        #region TestUpdatePrimaryKeyInfos 
        
        /// <summary>
        /// Tests to make sure the hasPrimaryKey methods first checks that the prereqs are there for the given method and give a propper error("Fix Defect 811")
        /// </summary>
        [Test]
        public void TestUpdatePrimaryKeyInfos_FieldsNotLoaded()
        {
            //---------------Set up test pack-------------------
            string columnName = GetRandomString();
            // The primary-key row refers to a column that the empty DBTable does not have, so
            // PopulatePrimaryKeyInfos must fail with a HabaneroApplicationException explaining
            // that the columns are not loaded.
            DataTable columnInfo = DBSchemaBuilder.GetPrimaryKeyColumnsDataTable();
            _dbSchemaBuilder.CreatePrimaryKeyColumnDataRow(columnInfo, columnName);
            DBTable viewInfo = new DBTable();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            try
            {
                _databaseReverseEngineerer.PopulatePrimaryKeyInfos(viewInfo, columnInfo);
                // If nothing is thrown, the AssertionException from Assert.Fail is caught by the
                // general handler below, which still fails the test but with its own message.
                Assert.Fail("expected Err");
            }
            catch (HabaneroApplicationException ex)
            {
                StringAssert.Contains("You cannot get the key for the table ", ex.Message);
                StringAssert.Contains("since the tables columns have not been loaded",ex.Message);
            }
            catch (Exception)
            {
                Assert.Fail("HabaneroApplicationException not thrown");
            }
            
        }

        [Test]
        public void TestUpdatePrimaryKeyInfos_OneKey_OneColumn()
        {
            //---------------Set up test pack-------------------
            string columnName = GetRandomString();
            string viewName = GetRandomString();

            DataTable columnInfo = DBSchemaBuilder.GetPrimaryKeyColumnsDataTable();
            // The row names the table and the column, and the table from TestUtilsSchema already
            // holds that one column, so the key can be resolved.
            _dbSchemaBuilder.CreatePrimaryKeyColumnDataRow(columnInfo, viewName, columnName);
            DBTable viewInfo = _testUtilsSchema.CreateTableInfoWithColumn(viewName, columnName);
            Assert.AreEqual(1, viewInfo.Columns.Count);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulatePrimaryKeyInfos(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            DBPrimaryKey primaryKeyInfo = viewInfo.PrimaryKeyDB;

            Assert.IsNotNull(primaryKeyInfo);
            // The primary key must point back at its table, and its single key column must
            // reference the existing DBColumn with the matching name.
            Assert.IsNotNull(primaryKeyInfo.Table);
            BusinessObjectCollection<DBPrimaryKeyColumn> mapColInfo = primaryKeyInfo.PrimaryKeyColumns;

            Assert.AreEqual(1, mapColInfo.Count);
            DBPrimaryKeyColumn keyColumnInfo = mapColInfo[0];
            Assert.AreEqual(columnName, keyColumnInfo.Column.ColumnName);
        }


        /// <summary> 
        /// Tests a table info with two key columns in the primary key
        /// This test in more relevant when a key with two columns is added
        /// as there is a seperate method for when there are more than one
        /// primary key.
        /// </summary>
        [Test]
        public void TestUpdatePrimaryKeyInfos_OneKey_TwoColumn()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetPrimaryKeyColumnsDataTable();
            // These rows carry no table name and the table is built with a null name, so both rows
            // are taken as belonging to it.
            _dbSchemaBuilder.CreatePrimaryKeyColumnDataRow(columnInfo, columnName1);
            _dbSchemaBuilder.CreatePrimaryKeyColumnDataRow(columnInfo, columnName2);
            DBTable viewInfo = _testUtilsSchema.CreateTableInfoWithTwoColumn(null, columnName1, columnName2);
            Assert.AreEqual(2, viewInfo.Columns.Count);
            Assert.AreEqual(2, columnInfo.Rows.Count);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulatePrimaryKeyInfos(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            DBPrimaryKey primaryKeyInfo = viewInfo.PrimaryKeyDB;

            Assert.IsNotNull(primaryKeyInfo);
            Assert.IsNotNull(primaryKeyInfo.Table);
            BusinessObjectCollection<DBPrimaryKeyColumn> mapColInfo = primaryKeyInfo.PrimaryKeyColumns;

            Assert.AreEqual(2, mapColInfo.Count);
            // GetColumnInfo finds each key column by column name, so both columns of the composite
            // key must be present.
            Assert.IsNotNull(primaryKeyInfo.GetColumnInfo(columnName1));
            Assert.IsNotNull(primaryKeyInfo.GetColumnInfo(columnName2));
        }

        [Test]
        public void TestUpdatePrimaryKeyInfos_OneKey_TwoColumn_OutOfMany()
        {
            //---------------Set up test pack-------------------
            string columnName1 = GetRandomString();
            string columnName2 = GetRandomString();
            DBTable viewInfo = _testUtilsSchema.CreateTableInfoWithTwoColumn(null, columnName1, columnName2);
            viewInfo.TableName = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetPrimaryKeyColumnsDataTable();
            _dbSchemaBuilder.CreatePrimaryKeyColumnDataRow(columnInfo, viewInfo.TableName, columnName1);
            _dbSchemaBuilder.CreatePrimaryKeyColumnDataRow(columnInfo, viewInfo.TableName, columnName2);
            // The third row names columnName2 under another random table. Only the two rows for
            // this table may build the key, giving 2 columns out of 3 rows.
            _dbSchemaBuilder.CreatePrimaryKeyColumnDataRow(columnInfo, GetRandomString(), columnName2);
            Assert.AreEqual(3, columnInfo.Rows.Count);
            Assert.AreEqual(2, viewInfo.Columns.Count);

            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulatePrimaryKeyInfos(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            DBPrimaryKey primaryKeyInfo = viewInfo.PrimaryKeyDB;

            Assert.IsNotNull(primaryKeyInfo);
            Assert.IsNotNull(primaryKeyInfo.Table);
            BusinessObjectCollection<DBPrimaryKeyColumn> mapColInfo = primaryKeyInfo.PrimaryKeyColumns;

            Assert.AreEqual(2, mapColInfo.Count);
            Assert.IsNotNull(primaryKeyInfo.GetColumnInfo(columnName1));
            Assert.IsNotNull(primaryKeyInfo.GetColumnInfo(columnName2));
        }

        #endregion

        #region UpdateUniqueKeyInfos
        /// <summary>
        /// Tests to make sure the HasUniqueKeys methods first checks that the prereqs are there for the given method and give a proper error("Fix Defect 810") - Fields are not populated yet
        /// </summary>
        [Test]
        public void TestUpdateUniqueKeyInfos_FieldsNotLoaded()
        {
            //---------------Set up test pack-------------------
            //Set first field
            string columnName = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetUniqueKeyColumnsDataTable();
            // The arguments are the key name and the column. The table has no columns loaded, so
            // the unique-key population must fail with the columns-not-loaded message.
            _dbSchemaBuilder.CreateUniqueKeyColumnDataRow(columnInfo, columnName + "key", columnName);
            DBTable viewInfo = new DBTable();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            try
            {
                _databaseReverseEngineerer.PopulateUniqueKeyInfos(viewInfo, columnInfo);
                Assert.Fail("expected Err");
            }
            catch (HabaneroApplicationException ex)
            {
                StringAssert.Contains("You cannot get the key for the table ", ex.Message);
                StringAssert.Contains("since the tables columns have not been loa", ex.Message);
            }
        }

        /// <summary>
        /// Tests a table info with a unique key constriant with one column
        /// </summary>
        [Test]
        public void TestUpdateUniqueKeyInfos_OneKey_OneColumn()
        {
            //---------------Set up test pack-------------------
            string columnName = GetRandomString();
            string viewName = GetRandomString();
            DataTable columnInfo = DBSchemaBuilder.GetUniqueKeyColumnsDataTable();
            DBTable viewInfo = _testUtilsSchema.CreateTableInfoWithColumn(viewName, columnName);
            string keyName = columnName + "key";
            // The four-argument overload sets table, key name and column. The key is built with
            // that name and a DBKeyColumn pointing at the existing column.
            _dbSchemaBuilder.CreateUniqueKeyColumnDataRow(columnInfo, viewName, keyName, columnName);
            Assert.AreEqual(1, viewInfo.Columns.Count);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateUniqueKeyInfos(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, viewInfo.Keys.Count);
            // Keys is the table's unique-key list, kept apart from PrimaryKeyDB.
            DBKey keyInfo = viewInfo.Keys[0];
            Assert.IsNotNull(keyInfo);
            Assert.IsNotNull(keyInfo.Table);
            Assert.AreEqual(keyName, keyInfo.KeyName);
            IList<DBKeyColumn> columnInfos = keyInfo.KeyColumns;
            Assert.AreEqual(1, columnInfos.Count, "Should be one column");
            DBKeyColumn keyColumnInfo = columnInfos[0];
            Assert.IsNotNull(keyColumnInfo.Column);
            Assert.AreEqual(columnName, keyColumnInfo.Column.ColumnName);
        }

        /// <summary>
        /// Tests a table info with a unique key constriant with two columns (a double column constraint)
        /// </summary>
        [Test]
        public void TestUpdateUniqueKeyInfos_OneKey_TwoColumn()
        {
            //---------------Set up test pack-------------------
            DBTable viewInfo = _testUtilsSchema.CreateTableInfoWithTwoColumn(null, "Column1", "Column2");
            viewInfo.TableName = GetRandomString();
            //Set up the DataInfo with  table
            DataTable columnInfo = DBSchemaBuilder.GetUniqueKeyColumnsDataTable();
            // Both rows share the key name "KeyName", so they merge into a single key with two
            // columns instead of two keys.
            _dbSchemaBuilder.CreateUniqueKeyColumnDataRow(columnInfo, viewInfo.TableName, "KeyName", "Column1");
            _dbSchemaBuilder.CreateUniqueKeyColumnDataRow(columnInfo, viewInfo.TableName, "KeyName", "Column2");
            Assert.AreEqual(2, columnInfo.Rows.Count);
            Assert.AreEqual(2, viewInfo.Columns.Count);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateUniqueKeyInfos(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, viewInfo.Keys.Count);
            DBKey keyInfo = viewInfo.Keys[0];
            Assert.IsNotNull(keyInfo);
            Assert.IsNotNull(keyInfo.Table);
            Assert.AreEqual("KeyName", keyInfo.KeyName);
            IList<DBKeyColumn> columnInfos = keyInfo.KeyColumns;
            Assert.AreEqual(2, columnInfos.Count, "Should be two columns");
            Assert.IsNotNull(keyInfo.GetColumnInfo("Column1"));
            Assert.IsNotNull(keyInfo.GetColumnInfo("Column2"));
        }

        /// <summary>
        /// Tests a table info with a unique key constriant with two columns (a double column constraint)
        /// when other columns / keys may exist in the DataTable
        /// </summary>
        [Test]
        public void TestUpdateUniqueKeyInfos_OneKey_TwoColumn_OutOfMany()
        {
            //---------------Set up test pack-------------------
            DBTable viewInfo = _testUtilsSchema.CreateTableInfoWithTwoColumn(null, "Column1", "Column2");
            viewInfo.TableName = GetRandomString();
            //Set up the DataInfo with  table
            DataTable columnInfo = DBSchemaBuilder.GetUniqueKeyColumnsDataTable();
            // Two fully random rows belong to other tables and are ignored, so the four rows still
            // give one key with two columns.
            _dbSchemaBuilder.CreateUniqueKeyColumnDataRow(columnInfo, GetRandomString(), GetRandomString(), GetRandomString());
            _dbSchemaBuilder.CreateUniqueKeyColumnDataRow(columnInfo, GetRandomString(), GetRandomString(), GetRandomString());
            _dbSchemaBuilder.CreateUniqueKeyColumnDataRow(columnInfo, viewInfo.TableName, "KeyName", "Column1");
            _dbSchemaBuilder.CreateUniqueKeyColumnDataRow(columnInfo, viewInfo.TableName, "KeyName", "Column2");
            Assert.AreEqual(4, columnInfo.Rows.Count);
            Assert.AreEqual(2, viewInfo.Columns.Count);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateUniqueKeyInfos(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, viewInfo.Keys.Count);
            DBKey keyInfo = viewInfo.Keys[0];
            Assert.IsNotNull(keyInfo);
            Assert.IsNotNull(keyInfo.Table);
            Assert.AreEqual("KeyName", keyInfo.KeyName);
            IList<DBKeyColumn> columnInfos = keyInfo.KeyColumns;
            Assert.AreEqual(2, columnInfos.Count, "Should be two columns");
            Assert.IsNotNull(keyInfo.GetColumnInfo("Column1"));
            Assert.IsNotNull(keyInfo.GetColumnInfo("Column2"));
        }
        #endregion

        #region UpdateForeignKeyInfos

        [Test]
        public void TestUpdateForeignKeys_NoneExist()
        {
            //---------------Set up test pack-------------------
            //Set up the DataInfo with  table
            DataTable columnInfo = DBSchemaBuilder.GetForeignKeyColumnsDataTable();
            // An empty foreign-key data table leaves ForeignKeys as an empty collection, not null,
            // and the table needs no parent database for this case.
            DBTable viewInfo = new DBTable();
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateForeignKeys(viewInfo, columnInfo);
            //---------------Test Result -----------------------
            Assert.IsNotNull(viewInfo.ForeignKeys);
            Assert.AreEqual(0, viewInfo.ForeignKeys.Count);
        }

        [Test]
        public void TestUpdateForeignKeys_OneExist_MatchingTableDoesNotExist()
        {
            //---------------Set up test pack-------------------
            //Set up the DataInfo with  table
            DataTable columnDT = DBSchemaBuilder.GetForeignKeyColumnsDataTable();
            // The arguments are foreign key name, owning table, owning column, referenced table
            // and referenced column, followed by a trailing 1.
            _dbSchemaBuilder.CreateForeignKeyColumnDataRow(columnDT, "ForeignKey", "FK_TableName", "FK_Column", "ReferencedTableName", "RefColumnName", 1);
            //Set up a table that match the key, but without the referenced Primary Key Column table
            DBTable tableInfo = _testUtilsSchema.CreateTableInfoWithForeignKeyNoReferencedTable("FK_TableName", "FK_Column");
            Assert.AreEqual(1, tableInfo.Database.Tables.Count);
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            try
            {
                _databaseReverseEngineerer.PopulateForeignKeys(tableInfo, columnDT);
                Assert.Fail("expected Err");
            }
            catch (HabaneroApplicationException ex)
            {
                StringAssert.Contains("You cannot Update the Foreign Key ForeignKey for table FK_TableName", ex.Message);
                StringAssert.Contains("since the referenced table ReferencedTableName", ex.Message);
                StringAssert.Contains("does not exist in the schema", ex.Message);
            }
        }

        [Test]
        public void TestUpdateForeignKeys_OneColumn()
        {
            //---------------Set up test pack-------------------
            //Set up the DataInfo with  table
            DataTable columnDT = DBSchemaBuilder.GetForeignKeyColumnsDataTable();
            _dbSchemaBuilder.CreateForeignKeyColumnDataRow(columnDT, "ForeignKey", "FK_TableName", "FK_Column", "ReferencedTableName", "RefColumnName", 1);
            DBTable referencedTableInfo;
            // The helper also creates the referenced table with its column and returns it through
            // the out parameter, so the database holds both tables.
            DBTable tableInfo = _testUtilsSchema.CreateTableInfoWithForeignKeyWithReferencedTable("FK_TableName", "FK_Column", "ReferencedTableName", "RefColumnName", out referencedTableInfo);
            Assert.AreEqual(1, columnDT.Rows.Count);
            Assert.AreEqual(1, tableInfo.Columns.Count);
            Assert.AreEqual(2, tableInfo.Database.Tables.Count);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateForeignKeys(tableInfo, columnDT);
       
            //---------------Test Result -----------------------
            Assert.IsNotNull(tableInfo.ForeignKeys);
            Assert.AreEqual(1, tableInfo.ForeignKeys.Count);
            DBForeignKey foreignKeyInfo = tableInfo.ForeignKeys[0];
            Assert.AreEqual("ForeignKey", foreignKeyInfo.ForeignKeyName);
            // The foreign key's parent table is the table being populated, and its related table
            // is resolved by name from the same database.
            Assert.AreEqual("FK_TableName", foreignKeyInfo.ParentTable.TableName);
            Assert.AreEqual(1, foreignKeyInfo.ForeignKeyColumns.Count);
            DBForeignKeyColumn foreignKeyColumnInfo = foreignKeyInfo.ForeignKeyColumns[0];
            Assert.IsNotNull(foreignKeyColumnInfo.ParentColumn);
            Assert.IsNotNull(foreignKeyColumnInfo.RelatedColumn);
            // Each foreign-key column pairs the owning column with the referenced column, both
            // resolved to existing DBColumn objects.
            Assert.AreEqual("FK_Column", foreignKeyColumnInfo.ParentColumn.ColumnName);
            Assert.AreEqual("ReferencedTableName", foreignKeyInfo.RelatedTable.TableName);
            Assert.AreEqual("RefColumnName", foreignKeyColumnInfo.RelatedColumn.ColumnName);
        }

        [Test]
        public void TestUpdateForeignKeyInfo_OneForeignKey_TwoColumns()
        {
            //---------------Set up test pack-------------------
            //Set up the DataInfo with  table
            DataTable columnDT = DBSchemaBuilder.GetForeignKeyColumnsDataTable();
            // This builder adds two rows under one foreign key name, pairing FK_Column with
            // RefColumnName and FK_Column_2 with RefColumnName_2.
            _dbSchemaBuilder.CreateForeignKeyRowsWithTwoColumns(columnDT, "ForeignKey", "FK_TableName", "FK_Column", "ReferencedTableName", "RefColumnName", "FK_Column_2", "RefColumnName_2");
            //Set up a match DB table
            DBTable tableInfo = _testUtilsSchema.CreateTableInfoForeignKeyWith2Columns_WithReferencedTable(
                            "FK_TableName", "FK_Column", "ReferencedTableName", "RefColumnName", "FK_Column_2", "RefColumnName_2");
            Assert.AreEqual(2, tableInfo.Database.Tables.Count);
            Assert.AreEqual(2, columnDT.Rows.Count);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateForeignKeys(tableInfo, columnDT);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, tableInfo.ForeignKeys.Count);
            DBForeignKey foreignKeyInfo = tableInfo.ForeignKeys[0];
            Assert.AreEqual(2, foreignKeyInfo.ForeignKeyColumns.Count);
            // GetForeignKeyColumnInfo looks a column pair up by the owning column's name, which
            // checks that each pairing kept its own referenced column.
            DBForeignKeyColumn foreignKeyColumnInfo = foreignKeyInfo.GetForeignKeyColumnInfo("FK_Column");
            Assert.AreEqual("FK_Column", foreignKeyColumnInfo.ParentColumn.ColumnName);
            Assert.AreEqual("RefColumnName", foreignKeyColumnInfo.RelatedColumn.ColumnName);
            DBForeignKeyColumn foreignKeyColumnInfo2 = foreignKeyInfo.GetForeignKeyColumnInfo("FK_Column_2");
            Assert.AreEqual("FK_Column_2", foreignKeyColumnInfo2.ParentColumn.ColumnName);
            Assert.AreEqual("RefColumnName_2", foreignKeyColumnInfo2.RelatedColumn.ColumnName);
        }

        [Test]
        public void TestUpdateForeignKeyInfo_TwoForeignKey_TwoColumns()
        {
            //---------------Set up test pack-------------------
            //Set up the DataInfo with  table
            DataTable columnDT = DBSchemaBuilder.GetForeignKeyColumnsDataTable();
            _dbSchemaBuilder.CreateForeignKeyRowsWithTwoColumns(columnDT, "ForeignKey", "FK_TableName", "FK_Column",
                                                          "ReferencedTableName", "RefColumnName", "FK_Column_2", "RefColumnName_2");
            // A third row with a different key name but the same columns must form a separate
            // foreign key, so rows are grouped by key name and not by the columns they use.
            _dbSchemaBuilder.CreateForeignKeyColumnDataRow(columnDT, "AnotherFK", "FK_TableName", "FK_Column", "ReferencedTableName", "RefColumnName", 1);
            //Set up a match DB table
            DBTable tableInfo = _testUtilsSchema.CreateTableInfoForeignKeyWith2Columns_WithReferencedTable(
                            "FK_TableName", "FK_Column", "ReferencedTableName", "RefColumnName", "FK_Column_2", "RefColumnName_2");
            Assert.AreEqual(2, tableInfo.Database.Tables.Count);
            Assert.AreEqual(3, columnDT.Rows.Count);
            //---------------Execute Test ----------------------
            _databaseReverseEngineerer.PopulateForeignKeys(tableInfo, columnDT);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, tableInfo.ForeignKeys.Count);
            // The two keys must be distinct objects. Looking them up by name gives 2 columns for
            // "ForeignKey" and 1 for "AnotherFK", matching the rows behind each name.
            Assert.AreNotEqual(tableInfo.ForeignKeys[0], tableInfo.ForeignKeys[1]);
            DBForeignKey foreignKeyInfo = tableInfo.GetForeignKeyInfo("ForeignKey");
            Assert.AreEqual(2, foreignKeyInfo.ForeignKeyColumns.Count);
            DBForeignKey foreignKeyInfo2 = tableInfo.GetForeignKeyInfo("AnotherFK");
            Assert.AreEqual(1, foreignKeyInfo2.ForeignKeyColumns.Count);
        }

        #endregion
    }
}
