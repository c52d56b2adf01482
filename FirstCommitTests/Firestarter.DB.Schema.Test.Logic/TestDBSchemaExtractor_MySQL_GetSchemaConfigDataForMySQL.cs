/*
 * NUnit tests of DBSchemaExtractorMySQL's naming rules against a Rhino Mocks stub connection whose
 * Database property returns a random string. CatalogName must come back null, and SchemaName must
 * be the database name lower-cased with the invariant culture.
 */
using System;
using System.Data;
using System.Data.Common;
using Firestarter.DB.Schema.Logic;
using Habanero.Testability;
using NUnit.Framework;
using Rhino.Mocks;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestDBSchemaExtractor_MySQL_GetSchemaConfigDataForMySQL
    {
        [Test]
        public void Test_CatalogName_ShouldReturnNullForMySQL()
        {
            //---------------Set up test pack-------------------
            // ReSharper disable UseIndexedProperty
            IDbConnection connection = MockRepository.GenerateStub<IDbConnection>();
            // The stubbed name is random and non-null, so the null asserted below cannot simply be
            // a passed-through null database name.
            connection.Stub(connection1 => connection1.Database).Return(RandomValueGen.GetRandomString());

            DBSchemaExtractor schemaExtractor = new DBSchemaExtractorMySQL(connection);

            Assert.IsNotNull(connection.Database);
            //---------------Execute Test ----------------------
            string actualCatalogName = schemaExtractor.CatalogName;
            //---------------Test Result -----------------------
            Assert.IsNull(actualCatalogName);
        }

        [Test]
        public void Test_SchemaName_ShouldReturnDatabaseNameForMySQL()
        {
            //---------------Set up test pack-------------------
            // ReSharper disable UseIndexedProperty
            IDbConnection connection = MockRepository.GenerateStub<IDbConnection>();
            // Kept so the assertion can compare against it; for example, a stubbed "AbC" must come
            // back from SchemaName as "abc".
            string expectedDatabaseName = RandomValueGen.GetRandomString();
            connection.Stub(connection1 => connection1.Database).Return(expectedDatabaseName);

            DBSchemaExtractor schemaExtractor = new DBSchemaExtractorMySQL(connection);

            // Checks that the stub is wired before the act step, so a failure here points at the
            // setup rather than at the extractor.
            Assert.IsNotNull(connection.Database);
            //---------------Execute Test ----------------------
            string actualConnectionDatabaseName = schemaExtractor.SchemaName;
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedDatabaseName.ToLowerInvariant(), actualConnectionDatabaseName);
        }
    }
}
