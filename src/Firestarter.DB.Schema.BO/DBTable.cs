using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents a table in a database.
        /// </summary>
        [Serializable]
        public class DBTable : BusinessObject, IDBTable
        {
                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DBTable()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal DBTable(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBTable(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Constructor used to create instances of this class for fakes purposes
                /// </summary>
                /// <param name="constructForFakes">Determines whether this constructor has been called for the purposes of creating test classes (fakes).
                /// If true, classes are created that do not automatically add to the object manager.</param>
                protected DBTable(ConstructForFakes constructForFakes) : base(constructForFakes)
                {
                }

                /// <summary>
                /// Gets a string representation of the table.
                /// </summary>
                /// <returns>The table name, or if blank, the table ID.</returns>
                public override string ToString()
                {
                        // Null and "" are both treated as blank. This makes sure the display text
                        // is never empty.
                        if (string.IsNullOrEmpty(TableName))
                        {
                                // The Guid is shown in its standard hyphenated text form.
                                if (TableID.HasValue) return Convert.ToString(TableID);
                                return "-unnamed table-";
                        }
                        return TableName;
                }

                /// <summary>
                /// Gets the name of the class that this table maps to: the table name without the
                /// table name prefix, starting with a capital. Where the table has a one-column primary
                /// key whose name, less the primary key column suffix, is the same name in other casing,
                /// that name is used, since it shows where the words start.
                /// </summary>
                /// <param name="tableNamePrefix">The prefix of the table names (Hungarian notation), e.g. "tb"</param>
                /// <param name="primaryKeyColumnSuffix">The suffix of the primary key columns, e.g. "ID"</param>
                /// <returns>The class name</returns>
                public string GetClassName(string tableNamePrefix, string primaryKeyColumnSuffix)
                {
                        // A null table name is treated as "", so the steps below need no null
                        // checks. In that case the result is "".
                        string className = TableName ?? "";
                        // The prefix matches ignoring case. For example, prefix "tb" strips "TB"
                        // from "TBcustomer", leaving "customer". A null or empty prefix strips
                        // nothing.
                        if (!string.IsNullOrEmpty(tableNamePrefix) && className.StartsWith(tableNamePrefix, StringComparison.OrdinalIgnoreCase))
                        {
                                // A table name equal to the prefix leaves "" here, and the method
                                // then returns "".
                                className = className.Substring(tableNamePrefix.Length);
                        }
                        // For example, a single primary key column "CustomerOrderID" with suffix
                        // "ID" gives "CustomerOrder". In any other case this is null.
                        string nameFromPrimaryKey = GetNameFromPrimaryKeyColumn(primaryKeyColumnSuffix);
                        // The key name is used only when it has the same letters as the table
                        // name, ignoring case. A null key name never equals a string, so the
                        // table-derived name is kept.
                        if (string.Equals(nameFromPrimaryKey, className, StringComparison.OrdinalIgnoreCase))
                        {
                                // For example, table "tbcustomerorder" and key column
                                // "CustomerOrderID" give "CustomerOrder". The key column's casing
                                // shows where the words start.
                                className = nameFromPrimaryKey;
                        }
                        // An empty name is returned as is, because indexing [0] would throw.
                        if (className.Length == 0) return className;
                        // Only the first character is changed. Without a matching key column,
                        // "customerorder" becomes "Customerorder". char.ToUpper follows the
                        // current culture.
                        return char.ToUpper(className[0]) + className.Substring(1);
                }

                /// <summary>
                /// This returns null unless there is a primary key of exactly one column whose name
                /// ends with the suffix, ignoring case. A null or empty suffix also gives null.
                /// </summary>
                private string GetNameFromPrimaryKeyColumn(string primaryKeyColumnSuffix)
                {
                        if (string.IsNullOrEmpty(primaryKeyColumnSuffix) || PrimaryKeyDB == null) return null;
                        // A composite or empty key gives no name, since no single column stands
                        // for the table.
                        if (PrimaryKeyDB.PrimaryKeyColumns.Count != 1) return null;
                        // ColumnName is "" when the key column has no column, so EndsWith below is
                        // not called on null.
                        string columnName = PrimaryKeyDB.PrimaryKeyColumns[0].ColumnName;
                        if (!columnName.EndsWith(primaryKeyColumnSuffix, StringComparison.OrdinalIgnoreCase)) return null;
                        // The suffix keeps its original length even if its casing differs. A
                        // column named just "ID" gives "", which can only match an empty class
                        // name.
                        return columnName.Substring(0, columnName.Length - primaryKeyColumnSuffix.Length);
                }

                /// <summary>
                /// Gets or sets whether the pending change was approved
                /// </summary>
                public bool PendingChangeApproved
                {
                        // An undecided (null) Approved reads as false. The setter always stores
                        // true or false.
                        get { return Approved ?? false; }
                        set { Approved = value; }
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
                /// Gets and sets the TableName property value<br />
                /// </summary>
                public virtual string TableName
                {
                        get { return (string)this.GetPropertyValue("TableName"); }
                        // GetClassName reads this, so a null value gives an empty class name.
                        set { this.SetPropertyValue("TableName", value); }
                }
                /// <summary>
                /// Gets and sets the SchemaName property value<br />
                /// </summary>
                public virtual string SchemaName
                {
                        get { return (string)this.GetPropertyValue("SchemaName"); }
                        set { this.SetPropertyValue("SchemaName", value); }
                }
                /// <summary>
                /// Gets and sets the TableComment property value<br />
                /// </summary>
                public virtual string TableComment
                {
                        get { return (string)this.GetPropertyValue("TableComment"); }
                        set { this.SetPropertyValue("TableComment", value); }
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
                /// Gets and sets the database this table is in<br />
                /// </summary>
                public virtual IDBDatabase Database
                {
                        get { return this.Relationships.GetRelatedObject<DBDatabase>("Database"); }
                        set { this.Relationships.SetRelatedObject("Database", value); }
                }
                /// <summary>
                /// Gets the columns of this table<br />
                /// </summary>
                public virtual BusinessObjectCollection<DBColumn> Columns
                {
                        get { return this.Relationships.GetRelatedCollection<DBColumn>("Columns"); }
                }
                /// <summary>
                /// Gets and sets the primary key of this table<br />
                /// </summary>
                public virtual DBPrimaryKey PrimaryKeyDB
                {
                        get { return this.Relationships.GetRelatedObject<DBPrimaryKey>("PrimaryKeyDB"); }
                        set { this.Relationships.SetRelatedObject("PrimaryKeyDB", value); }
                }
                /// <summary>
                /// Gets the (unique) keys of this table<br />
                /// </summary>
                public virtual BusinessObjectCollection<DBKey> Keys
                {
                        get { return this.Relationships.GetRelatedCollection<DBKey>("Keys"); }
                }
                /// <summary>
                /// Gets the foreign keys that point to this table (this table is their ParentTable)<br />
                /// </summary>
                public virtual BusinessObjectCollection<DBForeignKey> ForeignKeys
                {
                        get { return this.Relationships.GetRelatedCollection<DBForeignKey>("ForeignKeys"); }
                }
                /// <summary>
                /// Gets the foreign keys that are in this table (this table is their RelatedTable)<br />
                /// </summary>
                public virtual BusinessObjectCollection<DBForeignKey> RelatedForeignKeys
                {
                        get { return this.Relationships.GetRelatedCollection<DBForeignKey>("RelatedForeignKeys"); }
                }
        }
}
