using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using FireStarter.Base;
using Firestarter.DB.Schema.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMUniqueConstraint: an alternate key of a <see cref="DMClass"/>, made up of
    /// one or more of its properties.
    /// </summary>
    [Serializable]
    public class DMUniqueConstraint : BusinessObject, IKeyDef
    {
        /// <summary>
        /// Constructor to initialise a new unique constraint
        /// </summary>
        public DMUniqueConstraint() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMUniqueConstraint(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMUniqueConstraint(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Returns the constraint name, or its ID, or -unnamed UniqueConstraint-
        /// </summary>
        public override string ToString()
        {
            // An empty name counts as no name, so the ID is shown instead.
            if (!string.IsNullOrEmpty(UniqueConstraintName)) return UniqueConstraintName;
            return UniqueConstraintID.HasValue ? UniqueConstraintID.ToString() : "-unnamed UniqueConstraint-";
        }

        /// <summary>
        /// Adds the property to the constraint, unless it is already part of it
        /// </summary>
        public void AddPropertyInfo(DMProperty property)
        {
            // Properties are matched by reference. Adding one that is already present does nothing
            // and raises no error.
            if (UniqueConstraintProperties.Any(ucProperty => ucProperty.Property == property)) return;
            // The entry is created through the collection so that it belongs to this constraint.
            DMUniqueConstraintProperty uniqueConstraintProperty = UniqueConstraintProperties.CreateBusinessObject();
            uniqueConstraintProperty.Property = property;
        }

        /// <summary>
        /// Returns whether the constraint is made up of exactly the given properties
        /// </summary>
        public bool ArePropertiesEqual(IList<DMProperty> properties)
        {
            // The count check comes first, because the check below only proves that each given
            // property is present. Without it, a constraint with extra properties would also pass.
            if (UniqueConstraintProperties.Count != properties.Count) return false;
            // Order is ignored and properties are matched by reference. An empty list matches a
            // constraint with no properties.
            return properties.All(property => UniqueConstraintProperties.Any(ucProperty => ucProperty.Property == property));
        }

        #region IKeyDef Implementation

        void IKeyDef.Add(IPropDef propDef)
        {
            // The cast throws for any IPropDef that is not a DMProperty.
            AddPropertyInfo((DMProperty) propDef);
        }

        string IKeyDef.KeyName
        {
            get { return UniqueConstraintName; }
            set { UniqueConstraintName = value; }
        }

        int IKeyDef.Count
        {
            get { return UniqueConstraintProperties.Count; }
        }

        IPropDef IKeyDef.this[string propName]
        {
            // Names are compared case-sensitively, and entries without a property are skipped.
            // Returns null when no name matches.
            get { return UniqueConstraintProperties.Select(ucProperty => ucProperty.Property).FirstOrDefault(property => property != null && property.PropertyName == propName); }
        }

        IPropDef IKeyDef.this[int index]
        {
            // There is no bounds check here, and the result is null for an entry that has no
            // property linked.
            get { return UniqueConstraintProperties[index].Property; }
        }

        void IKeyDef.Clear()
        {
            // Entries are marked for delete rather than removed, so the deletions take effect when
            // they are saved.
            UniqueConstraintProperties.ForEach(ucProperty => ucProperty.MarkForDelete());
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Yields each entry's DMProperty in collection order, including null for an entry that
            // has no property linked.
            return UniqueConstraintProperties.Select(ucProperty => ucProperty.Property).GetEnumerator();
        }

        #endregion IKeyDef Implementation

        #region Properties

        public virtual Guid? UniqueConstraintID
        {
            get { return (Guid?) GetPropertyValue("UniqueConstraintID"); }
            set { SetPropertyValue("UniqueConstraintID", value); }
        }

        public virtual string UniqueConstraintName
        {
            get { return (string) GetPropertyValue("UniqueConstraintName"); }
            set { SetPropertyValue("UniqueConstraintName", value); }
        }

        public virtual bool? Generated
        {
            get { return (bool?) GetPropertyValue("Generated"); }
            set { SetPropertyValue("Generated", value); }
        }

        #endregion Properties

        #region Relationships

        public virtual DMClass Class
        {
            get { return Relationships.GetRelatedObject<DMClass>("Class"); }
            set { Relationships.SetRelatedObject("Class", value); }
        }

        /// <summary>
        /// Gets or sets the database key (unique index) that this constraint was imported from
        /// </summary>
        public virtual DBKey MappedDBKey
        {
            get { return Relationships.GetRelatedObject<DBKey>("MappedDBKey"); }
            set { Relationships.SetRelatedObject("MappedDBKey", value); }
        }

        public virtual BusinessObjectCollection<DMUniqueConstraintProperty> UniqueConstraintProperties
        {
            get { return Relationships.GetRelatedCollection<DMUniqueConstraintProperty>("UniqueConstraintProperties"); }
        }

        #endregion Relationships
    }
}
