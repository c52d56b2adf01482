using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents a view in a database.
        /// </summary>
        [Serializable]
        public class DBView : BusinessObject, IMergableBo
        {
                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DBView()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal DBView(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBView(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Constructor used to create instances of this class for fakes purposes
                /// </summary>
                /// <param name="constructForFakes">Determines whether this constructor has been called for the purposes of creating test classes (fakes).
                /// If true, classes are created that do not automatically add to the object manager.</param>
                protected DBView(ConstructForFakes constructForFakes) : base(constructForFakes)
                {
                }

                /// <summary>
                /// Gets a string representation of the view.
                /// </summary>
                /// <returns>The view name, or if blank, the view ID.</returns>
                public override string ToString()
                {
                        // The view's name is held in TableName. Null and "" both fall back to the
                        // ID.
                        if (string.IsNullOrEmpty(TableName))
                        {
                                // The Guid is shown in its standard hyphenated text form when the
                                // view has no name.
                                if (ViewID.HasValue) return Convert.ToString(ViewID);
                                return "-unnamed View-";
                        }
                        // The name is returned exactly as stored. No prefix is stripped and no
                        // capitalisation is applied here.
                        return TableName;
                }

                /// <summary>
                /// Gets or sets whether the pending change was approved
                /// </summary>
                public bool PendingChangeApproved
                {
                        // Approved is nullable. An undecided change reads as false, and setting
                        // here always stores a definite value.
                        get { return Approved ?? false; }
                        set { Approved = value; }
                }

                /// <summary>
                /// Gets and sets the ViewID property value<br />
                /// </summary>
                public virtual Guid? ViewID
                {
                        get { return (Guid?)this.GetPropertyValue("ViewID"); }
                        set { this.SetPropertyValue("ViewID", value); }
                }
                /// <summary>
                /// Gets and sets the TableName property value, which is the name of the view<br />
                /// </summary>
                public virtual string TableName
                {
                        // "TableName" must match the property name in this class's definition,
                        // even though it holds a view name. Renaming only the C# side would break
                        // the lookup.
                        get { return (string)this.GetPropertyValue("TableName"); }
                        set { this.SetPropertyValue("TableName", value); }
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
                        // This is nullable so that "not yet decided" can be stored apart from
                        // false.
                        get { return (Boolean?)this.GetPropertyValue("Approved"); }
                        set { this.SetPropertyValue("Approved", value); }
                }
        }
}
