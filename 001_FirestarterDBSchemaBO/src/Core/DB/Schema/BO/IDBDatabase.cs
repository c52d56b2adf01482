using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
    /// <summary>
    /// A database whose schema (tables, views, columns and keys) has been read or stored.
    /// </summary>
    public interface IDBDatabase : IMergableBo
    {
    }
}
