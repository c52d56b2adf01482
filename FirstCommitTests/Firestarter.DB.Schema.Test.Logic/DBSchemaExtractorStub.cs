/*
 * Minimal DBSchemaExtractor subclass that only hands the connection to the base constructor;
 * SchemaName, CreateDataAdapter and GetDatabasesDataTable all throw NotImplementedException, so a
 * test can use it only where none of these three members is reached.
 */
using System;
using System.Data;
using System.Data.Common;
using Firestarter.DB.Schema.Logic;

namespace Firestarter.DB.Schema.Test.Logic
{
    public class DBSchemaExtractorStub:DBSchemaExtractor
    {
        public DBSchemaExtractorStub(IDbConnection idbConnection) : base(idbConnection)
        { }

        public override string SchemaName
        {
            get { throw new NotImplementedException(); }
        }

        protected override DbDataAdapter CreateDataAdapter(string sql)
        {
            throw new NotImplementedException();
        }

        public override DataTable GetDatabasesDataTable(string catalogName, string schemaName)
        {
            throw new NotImplementedException();
        }
    }
}
