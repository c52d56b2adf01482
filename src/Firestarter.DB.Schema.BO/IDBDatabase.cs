using FireStarter.Base;
using Habanero.BO;

namespace Firestarter.DB.Schema.BO
{
    /// <summary>
    /// A database whose schema (tables, views, columns and keys) has been read or stored.
    /// </summary>
    public interface IDBDatabase : IMergableBo
    {
        /// <summary>
        /// Gets the tables of the database
        /// </summary>
        BusinessObjectCollection<DBTable> Tables { get; }
    }
}
