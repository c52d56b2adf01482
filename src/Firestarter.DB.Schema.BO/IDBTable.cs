/*
 * Describes a database table as a mergeable business object, giving its name, identifier, comment,
 * schema and owning database, and deriving a class name from it.
 */
using System;
using FireStarter.Base;
using Habanero.Base;

namespace Firestarter.DB.Schema.BO
{
    public interface IDBTable : IMergableBo
    {
        string TableName { get; set; }
        Guid? TableID { get; set; }
        string TableComment { get; set; }
        string GetClassName(string tableNamePrefix, string primaryKeyColumnSuffix);
        IDBDatabase Database { get; set; }
        string SchemaName { get; set; }
    }
}
