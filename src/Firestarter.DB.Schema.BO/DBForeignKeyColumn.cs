using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents a give column in a foreign key.
        /// </summary>
        [Serializable]
        public class DBForeignKeyColumn : BusinessObject, IMergableBo
        {
                
                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DBForeignKeyColumn()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal DBForeignKeyColumn(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBForeignKeyColumn(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Constructor used to create instances of this class for fakes purposes
                /// </summary>
                /// <param name="constructForFakes">Determines whether this constructor has been called for the purposes of creating test classes (fakes).
                /// If true, classes are created that do not automatically add to the object manager.</param>
                protected DBForeignKeyColumn(ConstructForFakes constructForFakes) : base(constructForFakes)
                {
                }

                /// <summary>
                /// Gets a string representation of the foreign key column info.
                /// </summary>
                /// <returns>The foreign key name followed by the parent column name and the
                /// related column name seperated by an underscore.</returns>
                public override string ToString()
                {
                        // E.g. key "FK_A", parent column "Id", related column "AId" gives "FK_A -
                        // Id_AId". With nothing attached the result is " - _".
                        return ForeignKeyName() + " - " + ParentColumnName + "_" + RelatedColumnName;
                }

                private string ForeignKeyName()
                {
                        // Empty string when the column is not yet attached to a key, so ToString
                        // can be called at any time.
                        if (ForeignKey == null) return "";
                        return ForeignKey.ForeignKeyName;
                }

                /// <summary>
                /// Gets or sets whether the pending change was approved
                /// </summary>
                public virtual bool PendingChangeApproved
                {
                        // A null Approved reads as not approved. Setting always stores a non-null
                        // value.
                        get { return Approved ?? false; }
                        set { Approved = value; }
                }

                /// <summary>
                /// Gets the parent column name.
                /// </summary>
                public string ParentColumnName
                {
                        // DBForeignKey.GetForeignKeyColumnInfo compares against this value, so
                        // every entry without a parent column reports "".
                        get { return ParentColumn != null ? ParentColumn.ColumnName : ""; }
                }

                /// <summary>
                /// Gets the related column name.
                /// </summary>
                public virtual string RelatedColumnName
                {
                        get { return RelatedColumn != null ? RelatedColumn.ColumnName : ""; }
                }

                /// <summary>
                /// Gets the related table name.
                /// </summary>
                public string RelatedTableName
                {
                        // Taken from the related column itself, not from the owning key's
                        // RelatedTable. The two agree only if both are set consistently.
                        get { return RelatedColumn != null ? RelatedColumn.TableName : ""; }
                }
                /// <summary>
                /// Gets and sets the ForeignKeyColumnID property value<br />
                /// </summary>
                public virtual Guid? ForeignKeyColumnID
                {
                        get { return (Guid?)this.GetPropertyValue("ForeignKeyColumnID"); }
                        set { this.SetPropertyValue("ForeignKeyColumnID", value); }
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
                /// Gets and sets the ParentColumnID property value<br />
                /// </summary>
                public virtual Guid? ParentColumnID
                {
                        get { return (Guid?)this.GetPropertyValue("ParentColumnID"); }
                        set { this.SetPropertyValue("ParentColumnID", value); }
                }
                /// <summary>
                /// Gets and sets the RelatedColumnID property value<br />
                /// </summary>
                public virtual Guid? RelatedColumnID
                {
                        get { return (Guid?)this.GetPropertyValue("RelatedColumnID"); }
                        set { this.SetPropertyValue("RelatedColumnID", value); }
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
                        get { return (Boolean?)this.GetPropertyValue("Approved"); }
                        set { this.SetPropertyValue("Approved", value); }
                }
                /// <summary>
                /// Gets and sets the ForeignKey property value<br />
                /// </summary>
                public virtual DBForeignKey ForeignKey
                {
                        // The relationship name strings here must match those defined for this
                        // class.
                        get { return this.Relationships.GetRelatedObject<DBForeignKey>("ForeignKey"); }
                        set { this.Relationships.SetRelatedObject("ForeignKey", value); }
                }
                /// <summary>
                /// Gets and sets the ParentColumn property value<br />
                /// </summary>
                public virtual DBColumn ParentColumn
                {
                        get { return this.Relationships.GetRelatedObject<DBColumn>("ParentColumn"); }
                        set { this.Relationships.SetRelatedObject("ParentColumn", value); }
                }
                /// <summary>
                /// Gets and sets the RelatedColumn property value<br />
                /// </summary>
                public virtual DBColumn RelatedColumn
                {
                        get { return this.Relationships.GetRelatedObject<DBColumn>("RelatedColumn"); }
                        set { this.Relationships.SetRelatedObject("RelatedColumn", value); }
                }
        }
}
