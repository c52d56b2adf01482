using Habanero.Base;

namespace Firestarter.DB.Schema.BO
{
    /// <summary>
    /// The reverse engineering of a database into a model: it holds the database schema
    /// that is stored for it.
    /// </summary>
    public interface IReverseEngineering : IBusinessObject
    {
        /// <summary>
        /// Null until a merge has stored a schema; SchemaMerger checks for this.
        /// </summary>
        IDBDatabase StoredDatabase { get; }
    }
}
