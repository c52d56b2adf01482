using Firestarter.DB.Schema.BO;
using NUnit.Framework;

namespace Firestarter.DB_DomainModel.Logic.Test
{
    /// <summary>
    /// This class runs the same tests as the TestDBToDMPropertyUpdater class, but uses DBViewColumns when
    /// the DBC olumns are called for.  This allows Views to have the same test coverage as database columns.
    /// </summary>
    [TestFixture]
    public class TestDBToDMPropertyUpdaterForViewColumns : TestDBToDMPropertyUpdater
    {
        /// <summary>
        /// Every test inherited from TestDBToDMPropertyUpdater builds its columns through these two
        /// overrides, so each one runs against a DBViewColumn.
        /// </summary>
        protected override IDBColumn GetDBColumn()
        {
            return new DBViewColumn();
        }

        protected override IDBColumn GetDBColumn(string columnName)
        {
            return new DBViewColumn(columnName);
        }
    }
}
