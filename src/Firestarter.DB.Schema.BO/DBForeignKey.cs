using System;
using System.Linq;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents the foreign key constraint on a database table.
        /// </summary>
        [Serializable]
        public class DBForeignKey : BusinessObject, IMergableBo
        {
                
                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DBForeignKey()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBForeignKey(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Constructor used to create instances of this class for fakes purposes
                /// </summary>
                /// <param name="constructForFakes">Determines whether this constructor has been called for the purposes of creating test classes (fakes).
                /// If true, classes are created that do not automatically add to the object manager.</param>
                protected DBForeignKey(ConstructForFakes constructForFakes) : base(constructForFakes)
                {
                }

                /// <summary>
                /// Gets a string representation of the key.
                /// </summary>
                /// <returns>The foreign key name.</returns>
                public override string ToString()
                {
                        // Returns ForeignKeyName as stored, which may be null for an unnamed key.
                        return ForeignKeyName;
                }

                /// <summary>
                /// Gets information about a particular column in this foreign key.
                /// </summary>
                /// <param name="columnName">The column name</param>
                /// <returns>The column info if found, or null if not</returns>
                public DBForeignKeyColumn GetForeignKeyColumnInfo(string columnName)
                {
                        // A null or empty name returns null without searching. So an entry whose
                        // parent column is missing, and therefore reports "", is never found this
                        // way.
                        if (String.IsNullOrEmpty(columnName)) return null;
                        // Matches on the parent column's name with ordinal, case-sensitive
                        // comparison, and returns the first match only.
                        return ForeignKeyColumns
                                        .FirstOrDefault(foreignKeyColumnInfo => foreignKeyColumnInfo.ParentColumnName == columnName);
                }

                /// <summary>
                /// Adds column info to the foreign key.
                /// </summary>
                /// <param name="parentColumn">The parent column this foreign key points to</param>
                /// <param name="relatedColumn">The related column the foreign key is in</param>
                /// <returns>The foreign key column info that was added.</returns>
                public DBForeignKeyColumn AddColumnInfo(DBColumn parentColumn, DBColumn relatedColumn)
                {
                        // Only the parent column is required. relatedColumn may be null and is
                        // stored as given.
                        if (parentColumn == null) throw new ArgumentNullException("parentColumn");
                        DBForeignKeyColumn columnInfo = GetForeignKeyColumnInfo(parentColumn.ColumnName);
                        // Entries are unique by parent column name. If one already exists it is
                        // returned unchanged, and the relatedColumn passed in is ignored even when
                        // it differs.
                        if (columnInfo != null) return columnInfo;

                        columnInfo = new DBForeignKeyColumn
                        {
                                ParentColumn = parentColumn,
                                RelatedColumn = relatedColumn
                        };

                        // The new entry is added to ForeignKeyColumns, so a later call with the
                        // same parent column name finds it and does not add a second one.
                        ForeignKeyColumns.Add(columnInfo);
                        return columnInfo;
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
                /// Gets the name of the related table.
                /// </summary>
                public virtual string RelatedTableName
                { 
                        // Empty string rather than null when no related table is set, so callers
                        // can concatenate or compare without a null check.
                        get { return RelatedTable != null ? RelatedTable.TableName : ""; } 
                }
                /// <summary>
                /// Gets and sets the ForeignKeyID property value<br />
                /// </summary>
                public virtual Guid? ForeignKeyID
                {
                        get { return (Guid?)this.GetPropertyValue("ForeignKeyID"); }
                        set { this.SetPropertyValue("ForeignKeyID", value); }
                }
                /// <summary>
                /// Gets and sets the ParentTableID property value<br />
                /// </summary>
                public virtual Guid? ParentTableID
                {
                        get { return (Guid?)this.GetPropertyValue("ParentTableID"); }
                        set { this.SetPropertyValue("ParentTableID", value); }
                }
                /// <summary>
                /// Gets and sets the RelatedTableID property value<br />
                /// </summary>
                public virtual Guid? RelatedTableID
                {
                        get { return (Guid?)this.GetPropertyValue("RelatedTableID"); }
                        set { this.SetPropertyValue("RelatedTableID", value); }
                }
                /// <summary>
                /// Gets and sets the ForeignKeyName property value<br />
                /// </summary>
                public virtual string ForeignKeyName
                {
                        get { return (string)this.GetPropertyValue("ForeignKeyName"); }
                        set { this.SetPropertyValue("ForeignKeyName", value); }
                }
                /// <summary>
                /// Gets and sets the PendingChangeType property value<br />
                /// </summary>
                public virtual ChangeType PendingChangeType
                { 
                        // Unboxing to the enum needs a stored value. Reading this while the
                        // property is null throws.
                        get { return (ChangeType) this.GetPropertyValue("PendingChangeType"); } 
                        set { this.SetPropertyValue("PendingChangeType", value); } 
                }
                /// <summary>
                /// Gets and sets the Approved property value<br />
                /// </summary>
                public virtual Boolean? Approved
                {
                        // Nullable so that "not yet decided" can be told apart from an explicit
                        // false. PendingChangeApproved folds null into false.
                        get { return (Boolean?)this.GetPropertyValue("Approved"); }
                        set { this.SetPropertyValue("Approved", value); }
                }
                /// <summary>
                /// Gets and sets the ForeignKeyColumns property value<br />
                /// </summary>
                public virtual BusinessObjectCollection<DBForeignKeyColumn> ForeignKeyColumns
                {
                        get { return this.Relationships.GetRelatedCollection<DBForeignKeyColumn>("ForeignKeyColumns"); }
                }
                /// <summary>
                /// Gets and sets the ParentTable property value which is the table the key points to<br />
                /// </summary>
                public virtual DBTable ParentTable
                {
                        get { return this.Relationships.GetRelatedObject<DBTable>("ParentTable"); }
                        set { this.Relationships.SetRelatedObject("ParentTable", value); }
                }
                /// <summary>
                /// Gets and sets the RelatedTable property value, which is the table the key is in<br />
                /// </summary>
                public virtual DBTable RelatedTable
                {
                        get { return this.Relationships.GetRelatedObject<DBTable>("RelatedTable"); }
                        set { this.Relationships.SetRelatedObject("RelatedTable", value); }
                }
        }
}
