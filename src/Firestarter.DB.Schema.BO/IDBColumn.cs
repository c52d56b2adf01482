/*
 * Describes a database column as a mergeable business object with its type, size, nullability,
 * default, auto-increment flag, comment and position.
 */
using System;
using FireStarter.Base;
using Habanero.Base;

namespace Firestarter.DB.Schema.BO
{
    public interface IDBColumn : IMergableBo
    {
        Guid? ColumnID { get; }
        string ColumnName { get; }
        string DataType { get; set; }
        int? DataLength { get; set; }
        bool? Nullable { get; set; }
        string DefaultValue { get; }
        bool? IsAutoIncrementing { get; set; }
        string Comment { get; set; }
        int? OrdinalPosition { get; set; }
        /// <summary>
        /// Only a getter is declared, so callers using this interface cannot reassign the owning
        /// table.
        /// </summary>
        IDBTable DBTable { get; }
    }
}
