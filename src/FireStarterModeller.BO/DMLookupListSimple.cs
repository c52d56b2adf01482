using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMLookupListSimple: a lookup list of a <see cref="DMProperty"/> made of fixed
    /// display/value items (<see cref="DMListItem"/>).
    /// </summary>
    [Serializable]
    public class DMLookupListSimple : BusinessObject
    {
        /// <summary>
        /// Constructor to initialise a new simple lookup list
        /// </summary>
        public DMLookupListSimple() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMLookupListSimple(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMLookupListSimple(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Custom rules are set here.
        /// </summary>
        protected override void LoadBusinessObjectRules(IList<IBusinessObjectRule> boRules)
        {
            base.LoadBusinessObjectRules(boRules);
            // The base rules are loaded first and the item rule is appended after them.
            boRules.Add(new DMLookupListSimpleMustHaveItemRule());
        }

        #region Relationships

        public virtual DMProperty DMProperty
        {
            // This is the property that owns the list. The relationship name must match the class
            // definition.
            get { return Relationships.GetRelatedObject<DMProperty>("DMProperty"); }
            set { Relationships.SetRelatedObject("DMProperty", value); }
        }

        public virtual BusinessObjectCollection<DMListItem> ListItems
        {
            // Holds the items whose relationship points at this list.
            get { return Relationships.GetRelatedCollection<DMListItem>("ListItems"); }
        }

        #endregion Relationships
    }

    /// <summary>
    /// Business object class for DMListItem: one display/value item of a <see cref="DMLookupListSimple"/>.
    /// </summary>
    [Serializable]
    public class DMListItem : BusinessObject
    {
        /// <summary>
        /// Constructor to initialise a new list item
        /// </summary>
        public DMListItem() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMListItem(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMListItem(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public virtual string Display
        {
            // Both keys must match the property names in the class definition. Display and Value
            // are both held as strings.
            get { return (string) GetPropertyValue("Display"); }
            set { SetPropertyValue("Display", value); }
        }

        public virtual string Value
        {
            get { return (string) GetPropertyValue("Value"); }
            set { SetPropertyValue("Value", value); }
        }
    }
}
