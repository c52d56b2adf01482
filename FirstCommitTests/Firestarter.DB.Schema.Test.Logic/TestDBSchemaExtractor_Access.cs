using System.Data;
using Firestarter.DB.Schema.Logic;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    ///<summary>
    /// Tests the Microsoft Access specific functionality provided by the <see cref="DBSchemaExtractor"/> class
    ///</summary>
    [TestFixture]
    public class TestDBSchemaExtractor_Access : TestDBSchemaExtractor
    {
        #region Setup/Teardown

        /// <summary>
        /// These two factory overrides make the inherited TestDBSchemaExtractor tests run with the
        /// Access test utilities and the Access extractor.
        /// </summary>
        protected override TestUtilsDB CreateSchemaTestDbUtil()
        {
            return new TestUtilsDB_Access();
        }

        protected override DBSchemaExtractor CreateDBSchemaExtractor(IDbConnection connection)
        {
            return new DBSchemaExtractor_Access(connection);
        }

        #endregion
    }
}
