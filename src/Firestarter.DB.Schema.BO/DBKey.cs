using System;
using System.Runtime.Serialization;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using System.Collections;
using System.Collections.Generic;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents a key on a database table.
        /// </summary>
        [Serializable]
        public class DBKey : BusinessObject, IMergableBo
        {
                
                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DBKey()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal DBKey(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBKey(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Gets a string representation of the key.
                /// </summary>
                /// <returns>The key name, or if blank (e.g. for the primary key), the key ID.</returns>
                public override string ToString()
                {
                        // Falls back in order: key name, then key ID, then a fixed label. An empty
                        // name counts as missing.
                        if (string.IsNullOrEmpty(KeyName))
                        {
                                // The Guid is shown in its default string form.
                                if (KeyID.HasValue) return Convert.ToString(KeyID);
                                return "-unnamed key-";
                        }
                        return KeyName;
                }

                /// <summary>
                /// Gets the key column info object for the column with the given name in this key.
                /// </summary>
                /// <param name="columnName">The column name</param>
                /// <returns>The key column info, or null if not found.</returns>
                public DBKeyColumn GetKeyColumnInfo(string columnName)
                {
                        // Linear scan that returns the first match, using ordinal, case-sensitive
                        // comparison. Every entry must have a Column set, or this throws on the
                        // first entry that has none.
                        foreach (DBKeyColumn keyColumn in KeyColumns)
                        {
                                if (keyColumn.Column.ColumnName == columnName) return keyColumn;
                        }
                        return null;
                }


                /// <summary>
                /// Gets the column with the given name.
                /// </summary>
                /// <param name="columnName">The column name</param>
                /// <returns>The column if found, or null if not found.</returns>
                public DBColumn GetColumnInfo(string columnName)
                {
                        // Null either when no entry matches or when the matching entry has no
                        // column.
                        DBKeyColumn keyColumn = GetKeyColumnInfo(columnName);
                        return keyColumn == null ? null : keyColumn.Column;
                }

                /// <summary>
                /// Adds column info to the key.
                /// </summary>
                /// <param name="dbColumn">The column to add</param>
                /// <returns>The key column info for the newly added column.</returns>
                public DBKeyColumn AddColumnInfo(DBColumn dbColumn)
                {
                        // Column names are kept unique within a key. Re-adding the same column
                        // returns the existing entry, and a different column with the same name
                        // throws.
                        if (dbColumn == null) throw new ArgumentNullException("dbColumn");
                        DBKeyColumn keyColumn = GetKeyColumnInfo(dbColumn.ColumnName);
                        if (keyColumn != null)
                        {
                                // Compared with ==. Only the same column object counts as already
                                // present; an equal-named different column falls through to the
                                // error.
                                if (keyColumn.Column == dbColumn) return keyColumn;
                                // Empty table name when the key is unattached, so the error
                                // message can still be built.
                                string tableName = Table == null ? "" : Table.TableName;
                                string msg = string.Format("A dbColumn with name '{0}' could not be added to the Key Info for the business object '{1}' since it already exists in the business object", dbColumn.ColumnName, tableName);
                                throw new HabaneroDeveloperException(msg, msg);
                        }
                        // The new entry is appended to KeyColumns, so Columns lists it after those
                        // already present.
                        keyColumn = new DBKeyColumn {Column = dbColumn};
                        KeyColumns.Add(keyColumn);
                        return keyColumn;
                }

                /// <summary>
                /// Gets a list of DBColumns included in this key.
                /// </summary>
                public IList<DBColumn> Columns
                {
                        get
                        {
                                // A new list is built on every call. Changing it does not add or
                                // remove key columns; use AddColumnInfo or KeyColumns for that.
                                List<DBColumn> columns = new List<DBColumn>();
                                foreach (DBKeyColumn columnInfo in KeyColumns)
                                {
                                        // Adds whatever Column holds, so an entry without a column
                                        // contributes a null.
                                        columns.Add(columnInfo.Column);
                                }
                                return columns;
                        }
                }

                /// <summary>
                /// Gets or sets whether the pending change was approved
                /// </summary>
                public bool PendingChangeApproved
                {
                        // A null Approved reads as not approved. Setting always stores a non-null
                        // value.
                        get { return Approved ?? false; }
                        set { Approved = value; }
                }

                /// <summary>
                /// Gets the name of the table this key is in
                /// </summary>
                public string TableName
                {
                        // Empty string rather than null when the key has no table.
                        get { return Table != null ? Table.TableName : ""; }
                }
                /// <summary>
                /// Gets and sets the KeyID property value<br />
                /// </summary>
                public virtual Guid? KeyID
                {
                        get { return (Guid?)this.GetPropertyValue("KeyID"); }
                        set { this.SetPropertyValue("KeyID", value); }
                }
                /// <summary>
                /// Gets and sets the KeyName property value<br />
                /// </summary>
                public virtual string KeyName
                {
                        get { return (string)this.GetPropertyValue("KeyName"); }
                        set { this.SetPropertyValue("KeyName", value); }
                }
                /// <summary>
                /// Gets and sets the TableID property value<br />
                /// </summary>
                public virtual Guid? TableID
                {
                        get { return (Guid?)this.GetPropertyValue("TableID"); }
                        set { this.SetPropertyValue("TableID", value); }
                }
                /// <summary>
                /// Gets and sets the PendingChangeType property value<br />
                /// </summary>
                public virtual ChangeType PendingChangeType
                { 
                        get { return (ChangeType) this.GetPropertyValue("PendingChangeType"); } 
                        set { this.SetPropertyValue("PendingChangeType", value); } 
                }
                /// <summary>
                /// Gets and sets the Approved property value<br />
                /// </summary>
                public virtual Boolean? Approved
                {
                        get { return (Boolean?)this.GetPropertyValue("Approved"); }
                        set { this.SetPropertyValue("Approved", value); }
                }
                /// <summary>
                /// Gets and sets the KeyColumns property value<br />
                /// </summary>
                public virtual BusinessObjectCollection<DBKeyColumn> KeyColumns
                {
                        get { return this.Relationships.GetRelatedCollection<DBKeyColumn>("KeyColumns"); }
                }
                /// <summary>
                /// Gets and sets the Table property value<br />
                /// </summary>
                public virtual DBTable Table
                {
                        get { return this.Relationships.GetRelatedObject<DBTable>("Table"); }
                        set { this.Relationships.SetRelatedObject("Table", value); }
                }

        }
}
