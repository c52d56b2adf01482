using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMUniqueConstraintProperty: one property of a <see cref="DMUniqueConstraint"/>.
    /// </summary>
    [Serializable]
    public class DMUniqueConstraintProperty : BusinessObject
    {
        /// <summary>
        /// Constructor to initialise a new unique constraint property
        /// </summary>
        public DMUniqueConstraintProperty() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMUniqueConstraintProperty(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMUniqueConstraintProperty(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Returns the name of the property
        /// </summary>
        public override string ToString()
        {
            // The placeholder covers both an entry with no property linked and a property that has
            // no name.
            return PropertyName ?? "-unnamed UniqueConstraintProperty-";
        }

        /// <summary>
        /// Gets the name of the property
        /// </summary>
        public string PropertyName
        {
            // Nothing is stored here: the name is read from the linked property each time, so
            // renaming the property renames this too. Null when no property is linked.
            get { return Property == null ? null : Property.PropertyName; }
        }

        #region Relationships

        public virtual DMProperty Property
        {
            get { return Relationships.GetRelatedObject<DMProperty>("Property"); }
            // Changing the linked property also changes PropertyName and ToString.
            set { Relationships.SetRelatedObject("Property", value); }
        }

        public virtual DMUniqueConstraint UniqueConstraint
        {
            get { return Relationships.GetRelatedObject<DMUniqueConstraint>("UniqueConstraint"); }
            set { Relationships.SetRelatedObject("UniqueConstraint", value); }
        }

        #endregion Relationships
    }
}
