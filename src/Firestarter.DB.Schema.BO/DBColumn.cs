using System;
using System.Runtime.Serialization;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents a column in a database.
        /// </summary>
        [Serializable]
        public class DBColumn : BusinessObject, IDBColumn
        {
                /// <summary>
                /// Constructor to initialise a new DBColumn
                /// </summary>
                public DBColumn(string columnName)
                {
                        // The name goes through the ColumnName property, so it is stored in the
                        // business object's property values like any later assignment.
                        SetColumnName(columnName);
                }

                /// <summary>
                /// Constructor used to create instances of this class for fakes purposes
                /// </summary>
                /// <param name="constructForFakes">Determines whether this constructor has been called for the purposes of creating test classes (fakes).
                /// If true, classes are created that do not automatically add to the object manager.</param>
                protected DBColumn(ConstructForFakes constructForFakes) : base(constructForFakes)
                {
                }

                private void SetColumnName(string columnName)
                {
                        this.ColumnName = columnName;
                }
                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                public DBColumn()
                {
                }
                
                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBColumn(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Gets or sets the DBTable to which this column belongs.
                /// </summary>
                public virtual IDBTable DBTable
                {
                        // This exposes Table through the interface type and has no setter. It is
                        // null when the column is not related to a table.
                        get { return Table; }
                }

                /// <summary>
                /// Gets or sets the DBTable to which this column belongs.
                /// </summary>
                public virtual DBTable Table
                {
                        get
                        {
                                // "Table" must match the relationship name in this class's
                                // definition. The result is null when nothing is related.
                                return this.Relationships.GetRelatedObject<DBTable>("Table");
                        }
                        set
                        {
                                this.Relationships.SetRelatedObject("Table", value);
                        }
                }


                /// <summary>
                /// Gets a string representation of the column.
                /// </summary>
                /// <returns>A string representation of the column.</returns>
                public override string ToString()
                {
                        // With no table, the result still starts with the separator. For example,
                        // a column "Id" with no table gives " - Id", and a null ColumnName gives a
                        // trailing " - ".
                        string tableName = Table == null ? "" : Table.ToString();
                        return tableName + " - " + ColumnName;
                }

                /// <summary>
                /// Gets or sets whether the pending change was approved
                /// </summary>
                public bool PendingChangeApproved
                {
                        // An unset (null) Approved reads as false. Assigning through here always
                        // stores a non-null value.
                        get { return Approved ?? false; }
                        set { Approved = value; }
                }

                /// <summary>
                /// Gets the name of the table to which this column belongs.
                /// </summary>
                public string TableName
                { 
                        // Returns an empty string rather than null when the column has no table,
                        // so callers can concatenate or compare without a null check.
                        get { return Table != null ? Table.TableName : ""; }
                }
                /// <summary>
                /// Gets and sets the ColumnID property value<br />
                /// </summary>
                public virtual Guid? ColumnID
                {
                        // The string keys in these accessors must match the property names in the
                        // class definition. The casts fail if the stored value is of another type.
                        // A null value casts to a null nullable.
                        get { return (Guid?)this.GetPropertyValue("ColumnID"); }
                        set { this.SetPropertyValue("ColumnID", value); }
                }
                /// <summary>
                /// Gets and sets the ColumnName property value<br />
                /// </summary>
                public virtual string ColumnName
                {
                        get { return (string)this.GetPropertyValue("ColumnName"); }
                        set { this.SetPropertyValue("ColumnName", value); }
                }
                /// <summary>
                /// Gets and sets the DataType property value<br />
                /// </summary>
                public virtual string DataType
                {
                        get { return (string)this.GetPropertyValue("DataType"); }
                        set { this.SetPropertyValue("DataType", value); }
                }
                /// <summary>
                /// Gets and sets the DataLength property value<br />
                /// </summary>
                public virtual Int32? DataLength
                {
                        get { return (Int32?)this.GetPropertyValue("DataLength"); }
                        set { this.SetPropertyValue("DataLength", value); }
                }
                /// <summary>
                /// Gets and sets the Nullable property value<br />
                /// <br />
                /// If true, null values are allowed for this column, otherwise false
                /// </summary>
                public virtual Boolean? Nullable
                {
                        get { return (Boolean?)this.GetPropertyValue("Nullable"); }
                        set { this.SetPropertyValue("Nullable", value); }
                }
                /// <summary>
                /// Gets and sets the DefaultValue property value<br />
                /// </summary>
                public virtual string DefaultValue
                {
                        get { return (string)this.GetPropertyValue("DefaultValue"); }
                        set { this.SetPropertyValue("DefaultValue", value); }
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
                /// Gets and sets the IsAutoIncrementing property value<br />
                /// </summary>
                public virtual Boolean? IsAutoIncrementing
                {
                        get { return (Boolean?)this.GetPropertyValue("IsAutoIncrementing"); }
                        set { this.SetPropertyValue("IsAutoIncrementing", value); }
                }
                /// <summary>
                /// Gets and sets the Comment property value<br />
                /// </summary>
                public virtual string Comment
                {
                        get { return (string)this.GetPropertyValue("Comment"); }
                        set { this.SetPropertyValue("Comment", value); }
                }
                /// <summary>
                /// Gets and sets the OrdinalPosition property value<br />
                /// </summary>
                public virtual Int32? OrdinalPosition
                {
                        get { return (Int32?)this.GetPropertyValue("OrdinalPosition"); }
                        set { this.SetPropertyValue("OrdinalPosition", value); }
                }
                /// <summary>
                /// Gets and sets the PendingChangeType property value<br />
                /// </summary>
                public virtual ChangeType PendingChangeType
                { 
                        // Unboxing to the non-nullable ChangeType throws if the stored value is
                        // null, so PendingChangeType must hold a value before it is read.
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
                /// Gets the ForeignKeyColumns which this column is a parent of.
                /// </summary>
                public virtual BusinessObjectCollection<DBForeignKeyColumn> ForeignKeyColumnsAsParentColumn
                {
                        // A column can be on both sides of foreign keys. The parent and related
                        // roles are separate relationships, so the same DBForeignKeyColumn is not
                        // counted twice here.
                        get { return this.Relationships.GetRelatedCollection<DBForeignKeyColumn>("ForeignKeyColumnsAsParentColumn"); }
                }
                /// <summary>
                /// Gets the ForeignKeyColumns which this column is a related to.
                /// </summary>
                public virtual BusinessObjectCollection<DBForeignKeyColumn> ForeignKeyColumnsAsRelatedColumn
                {
                        get { return this.Relationships.GetRelatedCollection<DBForeignKeyColumn>("ForeignKeyColumnsAsRelatedColumn"); }
                }
                /// <summary>
                /// Gets the KeyColumns that this column is in.
                /// </summary>
                public virtual BusinessObjectCollection<DBKeyColumn> KeyColumns
                {
                        // Key membership is a collection because one column can belong to several
                        // keys.
                        get { return this.Relationships.GetRelatedCollection<DBKeyColumn>("KeyColumns"); }
                }
                /// <summary>
                /// Gets the primary key columns that this column is in
                /// </summary>
                public virtual DBPrimaryKeyColumn PrimaryKeyColumn
                {
                        // The primary key link is a single related object, null when the column is
                        // not in the primary key.
                        get { return this.Relationships.GetRelatedObject<DBPrimaryKeyColumn>("PrimaryKeyColumn"); }
                        set { Relationships.SetRelatedObject("PrimaryKeyColumn", value); }
                }
        }
}
