using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents a given column in a key.
        /// </summary>
        [Serializable]
        public class DBKeyColumn : BusinessObject, IMergableBo
        {
                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DBKeyColumn()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal DBKeyColumn(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBKeyColumn(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Constructor used to create instances of this class for fakes purposes
                /// </summary>
                /// <param name="constructForFakes">Determines whether this constructor has been called for the purposes of creating test classes (fakes).
                /// If true, classes are created that do not automatically add to the object manager.</param>
                protected DBKeyColumn(ConstructForFakes constructForFakes) : base(constructForFakes)
                {
                }

                /// <summary>
                /// Gets a string representation of the key column.
                /// </summary>
                /// <returns>The key followed by the column name, seperated by " - ".</returns>
                public override string ToString()
                {
                        // The placeholder is used only when both sides are missing. With one side
                        // set, the other part is just left blank. For example, no key and column
                        // "Name" gives " - Name".
                        if (Key == null && Column == null) return "-unnamed keycolumn-";
                        // A missing key gives an empty key part rather than throwing, so the
                        // separator still comes first.
                        string keyName = Key == null ? "" : Key.ToString();
                        // ColumnName gives "" when there is no column, so a key without a column
                        // ends in " - ".
                        return keyName + " - " + ColumnName;
                }

                /// <summary>
                /// Gets or sets whether the pending change was approved
                /// </summary>
                public bool PendingChangeApproved
                {
                        // Approved is nullable, so an undecided change reads as not approved. The
                        // setter always stores true or false, so null can never be written back
                        // through this property.
                        get { return Approved ?? false; }
                        set { Approved = value; }
                }

                /// <summary>
                /// Gets the name of the column, or an empty string if there is no column.
                /// </summary>
                public string ColumnName
                {
                        get { return Column != null ? Column.ColumnName : ""; }
                }
                /// <summary>
                /// Gets and sets the ColumnID property value<br />
                /// </summary>
                public virtual Guid? ColumnID
                {
                        // The string names the property in the class definition. It has to stay in
                        // step with that definition, not with the C# property name.
                        get { return (Guid?)this.GetPropertyValue("ColumnID"); }
                        set { this.SetPropertyValue("ColumnID", value); }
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
                /// Gets and sets the Key property value<br />
                /// </summary>
                public virtual DBKey Key
                {
                        // "Key" is the relationship name in the class definition. Renaming the C#
                        // property does not rename it.
                        get { return this.Relationships.GetRelatedObject<DBKey>("Key"); }
                        set { this.Relationships.SetRelatedObject("Key", value); }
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
