/*
 * NUnit tests of the foreign-key SQL text that DBSchemaExtractor.BuildForeignKeyColumnsSql builds,
 * covering all four null and non-null combinations of schema and table name. A nested stub
 * subclass exposes the method publicly and forwards to the base. Each test passes a null catalog
 * with includeCatalog true, and checks only whether TAB_CONST.TABLE_NAME and
 * TAB_CONST.TABLE_SCHEMA filters appear in the result.
 */
using System;
using System.Data;
using Firestarter.DB.Schema.Logic;
using NUnit.Framework;
using Rhino.Mocks;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestDBSchemaExtractor_SQL
    {
        /// <summary>
        /// Both filters present: each supplied value must appear as a quoted literal compared
        /// against its TAB_CONST column.
        /// </summary>
        [Test]
        public void Test_CreateSqlForRelationships_TableNameNonNull_SchemaNonNull()
        {
            //---------------Set up test pack-------------------
            DBSchemaExtractor_Stub schemaExtractor = new DBSchemaExtractor_Stub();
            //---------------Execute Test ----------------------
            string sqlForRelationships = schemaExtractor.BuildForeignKeyColumnsSql(null, "some schema", "some table", true);
            //---------------Test Result -----------------------
            StringAssert.Contains("TAB_CONST.TABLE_NAME = 'some table'", sqlForRelationships);
            // The assertions expect the values inlined into the SQL text in single quotes, so the
            // result is checked as a plain string.
            StringAssert.Contains("TAB_CONST.TABLE_SCHEMA = 'some schema'", sqlForRelationships);
        }

        /// <summary>
        /// A null table name must drop the table filter entirely while the schema filter stays.
        /// </summary>
        [Test]
        public void Test_CreateSqlForRelationships_TableNameNull_SchemaNonNull()
        {
            //---------------Set up test pack-------------------
            DBSchemaExtractor_Stub schemaExtractor = new DBSchemaExtractor_Stub();
            //---------------Execute Test ----------------------
            string sqlForRelationships = schemaExtractor.BuildForeignKeyColumnsSql(null, "some schema", null, true);
            //---------------Test Result -----------------------
            Assert.IsFalse(sqlForRelationships.Contains("TAB_CONST.TABLE_NAME = '"), sqlForRelationships + " should not contain 'TAB_CONST.TABLE_NAME = '");
            StringAssert.Contains("TAB_CONST.TABLE_SCHEMA = 'some schema'", sqlForRelationships);
        }

        /// <summary>
        /// Mirror case: a null schema drops the schema filter while the table filter stays.
        /// </summary>
        [Test]
        public void Test_CreateSqlForRelationships_TableNameNonNull_SchemaNull()
        {
            //---------------Set up test pack-------------------
            DBSchemaExtractor_Stub schemaExtractor = new DBSchemaExtractor_Stub();
            //---------------Execute Test ----------------------
            string sqlForRelationships = schemaExtractor.BuildForeignKeyColumnsSql(null, null, "some table", true);
            //---------------Test Result -----------------------
            StringAssert.Contains("TAB_CONST.TABLE_NAME = 'some table'", sqlForRelationships);
            Assert.IsFalse(sqlForRelationships.Contains("TAB_CONST.TABLE_SCHEMA = '"), sqlForRelationships + " should not contain 'TAB_CONST.TABLE_NAME = '");
        }

        /// <summary>
        /// With both null, neither filter may appear, so the SQL is not narrowed to any table or
        /// schema.
        /// </summary>
        [Test]
        public void Test_CreateSqlForRelationships_TableNameNull_SchemaNull()
        {
            //---------------Set up test pack-------------------
            DBSchemaExtractor_Stub schemaExtractor = new DBSchemaExtractor_Stub();
            //---------------Execute Test ----------------------
            string sqlForRelationships = schemaExtractor.BuildForeignKeyColumnsSql(null, null, null, true);
            //---------------Test Result -----------------------
            Assert.IsFalse(sqlForRelationships.Contains("TAB_CONST.TABLE_NAME = '"), sqlForRelationships + " should not contain 'TAB_CONST.TABLE_NAME = '");
            // The search text stops at the opening quote, so any comparison of this column with a
            // literal fails the test, whatever the value.
            Assert.IsFalse(sqlForRelationships.Contains("TAB_CONST.TABLE_SCHEMA = '"), sqlForRelationships + " should not contain 'TAB_CONST.TABLE_SCHEMA = '");
        }

        #region Nested type: DBSchemaExtractor_Stub

        /// <summary>
        /// Test-only extractor built on a Rhino Mocks stub connection, so no database is needed;
        /// its overrides throw NotImplementedException, leaving only the SQL builder usable.
        /// </summary>
        internal class DBSchemaExtractor_Stub : DBSchemaExtractor
        {
            internal DBSchemaExtractor_Stub() : base(MockRepository.GenerateStub<IDbConnection>()) {}

            #region Overrides of DBSchemaExtractor

            public override string CatalogName
            {
                get { throw new NotImplementedException(); }
            }

            public override string SchemaName
            {
                get { throw new NotImplementedException(); }
            }

            protected override System.Data.Common.DbDataAdapter CreateDataAdapter(string sql)
            {
                throw new NotImplementedException();
            }

            public override DataTable GetDatabasesDataTable(string catalogName, string schemaName)
            {
                throw new NotImplementedException();
            }

            #endregion

            /// <summary>
            /// Hides the base method with new and widens it to public, forwarding the arguments
            /// unchanged so the tests see exactly the SQL the base builds.
            /// </summary>
            public new string BuildForeignKeyColumnsSql(string catalogName, string schemaName, string tableName, bool includeCatalog)
            {
                return base.BuildForeignKeyColumnsSql(catalogName, schemaName, tableName, includeCatalog);
            }
        }

        #endregion
    }
}
