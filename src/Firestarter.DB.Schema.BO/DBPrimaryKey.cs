using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents the primary key of a database table.
        /// </summary>
        [Serializable]
        public class DBPrimaryKey : BusinessObject, IMergableBo
        {
                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DBPrimaryKey()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal DBPrimaryKey(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBPrimaryKey(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Constructor used to create instances of this class for fakes purposes
                /// </summary>
                /// <param name="constructForFakes">Determines whether this constructor has been called for the purposes of creating test classes (fakes).
                /// If true, classes are created that do not automatically add to the object manager.</param>
                protected DBPrimaryKey(ConstructForFakes constructForFakes) : base(constructForFakes)
                {
                }

                /// <summary>
                /// Gets or sets whether the pending change was approved
                /// </summary>
                public bool PendingChangeApproved
                {
                        // An undecided (null) Approved reads as false. Setting through here always
                        // stores a definite value.
                        get { return Approved ?? false; }
                        set { Approved = value; }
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
                        // This is nullable so that "not yet decided" can be kept apart from an
                        // explicit false.
                        get { return (Boolean?)this.GetPropertyValue("Approved"); }
                        set { this.SetPropertyValue("Approved", value); }
                }
                /// <summary>
                /// Gets the columns of this primary key<br />
                /// </summary>
                public virtual BusinessObjectCollection<DBPrimaryKeyColumn> PrimaryKeyColumns
                {
                        // DBTable.GetClassName uses this collection only when it holds exactly one
                        // column. Adding a second column stops the primary key from supplying the
                        // class name's casing.
                        get { return this.Relationships.GetRelatedCollection<DBPrimaryKeyColumn>("PrimaryKeyColumns"); }
                }
                /// <summary>
                /// Gets and sets the table this primary key is on<br />
                /// </summary>
                public virtual DBTable Table
                {
                        // "Table" must match the relationship name in this class's definition.
                        // DBTable reaches its primary key through its own relationship named
                        // "PrimaryKeyDB".
                        get { return this.Relationships.GetRelatedObject<DBTable>("Table"); }
                        set { this.Relationships.SetRelatedObject("Table", value); }
                }
        }
}
