using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMSortProperty: one property (with its direction) of a <see cref="DMSortOrder"/>.
    /// Sort properties compare by their <see cref="SortPosition"/>.
    /// </summary>
    [Serializable]
    public class DMSortProperty : BusinessObject, IComparable<DMSortProperty>
    {
        /// <summary>
        /// Constructor to initialise a new sort property
        /// </summary>
        public DMSortProperty() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMSortProperty(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMSortProperty(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Returns the property name, followed by " DESC" when sorting descending
        /// </summary>
        public override string ToString()
        {
            // Only an exact, case-sensitive "DESC" gets the suffix. "ASC", null or "desc" show the
            // name alone.
            return SortDirection == "DESC" ? PropertyName + " " + SortDirection : PropertyName;
        }

        /// <summary>
        /// Compares by sort position
        /// </summary>
        public int CompareTo(DMSortProperty other)
        {
            // Nullable.Compare puts a null position before any value, and two nulls compare equal.
            // A null other counts as a null position, so any sort property with a position sorts
            // after it.
            return Nullable.Compare(SortPosition, other == null ? null : other.SortPosition);
        }

        #region Properties

        public virtual string PropertyName
        {
            get { return (string) GetPropertyValue("PropertyName"); }
            set { SetPropertyValue("PropertyName", value); }
        }

        /// <summary>
        /// Gets or sets the direction: ASC (the default) or DESC
        /// </summary>
        public virtual string SortDirection
        {
            get { return (string) GetPropertyValue("SortDirection"); }
            set { SetPropertyValue("SortDirection", value); }
        }

        public virtual int? SortPosition
        {
            get { return (int?) GetPropertyValue("SortPosition"); }
            set { SetPropertyValue("SortPosition", value); }
        }

        #endregion Properties
    }
}
