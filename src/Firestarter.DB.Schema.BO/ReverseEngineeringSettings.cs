using System;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;
using FireStarter.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

// ReSharper disable once CheckNamespace
namespace Firestarter.DB.Schema.BO
{
    /// <summary>
    /// Handles the ReverseEngineeringSettings business object, which holds the
    /// options used when importing a database schema.
    /// </summary>
    [Serializable]
    public class ReverseEngineeringSettings : BusinessObject, IReverseEngineeringSettings, IMergableBo
    {
        #region Properties

        /// <summary>
        /// Each accessor reads and writes through Habanero's property store by name; the string
        /// must match a property in the loaded class definition, or the call fails.
        /// </summary>
        public virtual System.Nullable<System.Guid> ReverseEngineeringSettingsID
        {
            get
            {
                // The unboxing cast expects a Guid or null; a stored value of any other type
                // throws InvalidCastException.
                return ((System.Nullable<System.Guid>)(this.GetPropertyValue("ReverseEngineeringSettingsID")));
            }
            set
            {
                this.SetPropertyValue("ReverseEngineeringSettingsID", value);
            }
        }

        
        public virtual System.Nullable<bool> ImportTables
        {
            get
            {
                return ((System.Nullable<bool>)(this.GetPropertyValue("ImportTables")));
            }
            set
            {
                this.SetPropertyValue("ImportTables", value);
            }
        }

        public virtual System.Nullable<bool> ImportViews
        {
            get
            {
                return ((System.Nullable<bool>)(this.GetPropertyValue("ImportViews")));
            }
            set
            {
                this.SetPropertyValue("ImportViews", value);
            }
        }

        public virtual string TableNameFilter
        {
            get
            {
                return ((string)(this.GetPropertyValue("TableNameFilter")));
            }
            set
            {
                this.SetPropertyValue("TableNameFilter", value);
            }
        }

        public virtual string ViewNameFilter
        {
            get
            {
                return ((string)(this.GetPropertyValue("ViewNameFilter")));
            }
            set
            {
                this.SetPropertyValue("ViewNameFilter", value);
            }
        }

        public virtual string ViewSchemaFilter
        {
            get
            {
                return ((string)(this.GetPropertyValue("ViewSchemaFilter")));
            }
            set
            {
                this.SetPropertyValue("ViewSchemaFilter", value);
            }
        }

        public virtual string TableSchemaFilter
        {
            get
            {
                return ((string)(this.GetPropertyValue("TableSchemaFilter")));
            }
            set
            {
                this.SetPropertyValue("TableSchemaFilter", value);
            }
        }

        #endregion
        #region Relationships

        /// <summary>
        /// Resolved by relationship name, which must match the relationship declared in the class
        /// definition.
        /// </summary>
        public virtual ReverseEngineering ReverseEngineering
        {
            get
            {
                return (this.Relationships.GetRelatedObject<ReverseEngineering>("ReverseEngineering"));
            }
            set
            {
                Relationships.SetRelatedObject("ReverseEngineering", value);
            }
        }

        #endregion

        /// <summary>
        /// Looks up the class definition registered for this type, so class defs must be loaded
        /// before one is created.
        /// </summary>
        public ReverseEngineeringSettings() : base() 
        {
        }


        /// <summary>
        /// Constructor to initialise a new object with a particular class definition (used by 
        /// subclasses). This allows subclasses of this class to have a different class
        /// definition.
        /// </summary>
        /// <param name="def">The class definition to use for this object</param>
        protected internal ReverseEngineeringSettings(ClassDef def) : base(def)
        {
        }


        /// <summary>
        /// Constructor to initialise a new object with deserialization; necessary as
        /// ReverseEngineeringSettings inherits from the serializable BusinessObject
        /// </summary>
        protected ReverseEngineeringSettings(SerializationInfo info, StreamingContext context) : base(info,context) {}

        /// <summary>
        /// These two are plain auto-properties outside the property store, so they are not tracked
        /// as property changes or persisted with the object.
        /// </summary>
        public ChangeType PendingChangeType { get; set; }
        public bool PendingChangeApproved { get; set; }
    }
}
