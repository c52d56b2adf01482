/*
 * Placeholder DBSchemaExtractor subclass whose constructor throws NotImplementedException right
 * after the base constructor runs, so no instance can be created; every override shown throws as
 * well.
 */
using System;
using System.Data;
using System.Data.Common;
using Firestarter.DB.Schema.Logic;

namespace Firestarter.DB.Schema.Test.Logic
{
    internal class DBSchemaExtractorOracle : DBSchemaExtractor
    {
        #region Overrides of DBSchemaExtractor

        public DBSchemaExtractorOracle(IDbConnection dbConnection) : base(dbConnection)
        {
            // Because this throws unconditionally, the overrides below cannot be reached through
            // an ordinary instance.
            throw new NotImplementedException();
        }

        public override string CatalogName
        {
            get { throw new NotImplementedException(); }
        }

        public override string SchemaName
        {
            get { throw new NotImplementedException(); }
        }

        public override DataTable GetDatabasesDataTable(string catalogName, string schemaName)
        {
            throw new NotImplementedException();
        }

        protected override DbDataAdapter CreateDataAdapter(string sql)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
