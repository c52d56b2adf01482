using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents a given column in a primary key.
        /// </summary>
        [Serializable]
        public class DBPrimaryKeyColumn : BusinessObject, IMergableBo
        {
                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DBPrimaryKeyColumn()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal DBPrimaryKeyColumn(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBPrimaryKeyColumn(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Constructor used to create instances of this class for fakes purposes
                /// </summary>
                /// <param name="constructForFakes">Determines whether this constructor has been called for the purposes of creating test classes (fakes).
                /// If true, classes are created that do not automatically add to the object manager.</param>
                protected DBPrimaryKeyColumn(ConstructForFakes constructForFakes) : base(constructForFakes)
                {
                }

                /// <summary>
                /// Gets or sets whether the pending change was approved
                /// </summary>
                public bool PendingChangeApproved
                {
                        // An undecided (null) Approved reads as false. Writing here never stores
                        // null.
                        get { return Approved ?? false; }
                        set { Approved = value; }
                }

                /// <summary>
                /// Gets the name of the column, or an empty string if there is no column.
                /// </summary>
                public string ColumnName
                {
                        // This returns "" rather than null, so callers such as DBTable can call
                        // string methods on it without a null check. With no column, "" never ends
                        // with a non-empty suffix, so no name is taken from it.
                        get { return Column != null ? Column.ColumnName : ""; }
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
                        // This is nullable so that "not yet decided" is kept apart from false.
                        // PendingChangeApproved folds it to false.
                        get { return (Boolean?)this.GetPropertyValue("Approved"); }
                        set { this.SetPropertyValue("Approved", value); }
                }
                /// <summary>
                /// Gets and sets the primary key this column is in<br />
                /// </summary>
                public virtual DBPrimaryKey PrimaryKeyDB
                {
                        // DBTable also uses the relationship name "PrimaryKeyDB". Each string is
                        // looked up in its own class's definition.
                        get { return this.Relationships.GetRelatedObject<DBPrimaryKey>("PrimaryKeyDB"); }
                        set { this.Relationships.SetRelatedObject("PrimaryKeyDB", value); }
                }
                /// <summary>
                /// Gets and sets the Column property value<br />
                /// </summary>
                public virtual DBColumn Column
                {
                        get { return this.Relationships.GetRelatedObject<DBColumn>("Column"); }
                        set { this.Relationships.SetRelatedObject("Column", value); }
                }
        }
}
