/*
 * Pairs each relationship property with a reverse partner that belongs to the reverse
 * relationship, and keeps the two in step. The parameterless constructor creates the partner
 * unless the static Loading flag is set. Both constructors hook the "Relationship" link, so moving
 * this property to a relationship moves its partner to that relationship's reverse. The owner and
 * related property names fall back to stored strings when no property object is linked, and the
 * related property is the partner's own Property. The collection class exposes these properties as
 * a key definition that supports adding, lookup by owner property name and enumeration.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.BO;
using Habanero.Base;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object collection class for a DMRelationshipProperty business object.
    /// </summary>
    public class DMRelationshipPropertyCollection : BusinessObjectCollection<DMRelationshipProperty>, IRelKeyDef, IEnumerable<IRelPropDef>
    {
        public void Add(IRelPropDef relPropDef)
        {
            base.Add((DMRelationshipProperty)relPropDef);
        }

        /// <summary>
        /// Throws NotSupportedException, so code reaching this collection through IRelKeyDef must
        /// not call it.
        /// </summary>
        public IRelKey CreateRelKey(IBOPropCol lBoPropCol)
        {
            throw new NotSupportedException();
        }

        public bool Contains(string propName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the first property whose owner property name equals propName, matched through
        /// OwnerPropertyName and its stored-name fallback.
        /// </summary>
        public IRelPropDef this[string propName] => Find(property => property.OwnerPropertyName == propName);

        /// <summary>
        /// Copies the properties into a new list first, so the returned enumerator works on that
        /// copy rather than on the live collection.
        /// </summary>
        IEnumerator<IRelPropDef> IEnumerable<IRelPropDef>.GetEnumerator()
        {
            var propDefs = new List<IRelPropDef>();
            for (int i = 0; i < Count; i++)
            {
                propDefs.Add(this[i]);
            }
            return propDefs.GetEnumerator();
        }
    }

    /// <summary>
    /// Business object class for a RelationshipProperty.
    /// </summary>
    [Serializable]
    public class DMRelationshipProperty : BusinessObject, IRelPropDef, IDMRelationshipProperty, IMergableBo
    {
        private string _relatedPropertyName;
        private string _ownerPropertyName;

        /// <summary>
        /// Chains to the def constructor, then builds the partner through the reverse-property
        /// constructor, which links the two both ways. The partner does not create a partner of its
        /// own.
        /// </summary>
        public DMRelationshipProperty() : this((IClassDef)null)
        {
            // While Loading is set, no partner is created, so the partner link can be set
            // separately.
            if(!Loading)
            {
                new DMRelationshipProperty(this);
            }
            SetupRelationshipLinkLogic();
        }

        /// <summary>
        /// A null argument gives a property without a partner; otherwise both sides are set to
        /// point at each other.
        /// </summary>
        public DMRelationshipProperty(IDMRelationshipProperty reverseRelationshipProperty)
            : this((IClassDef)null)
        {
            ReverseRelationshipProperty = reverseRelationshipProperty;
            if (reverseRelationshipProperty != null)
            {
                reverseRelationshipProperty.ReverseRelationshipProperty = this;
            }
            SetupRelationshipLinkLogic();
        }


        protected internal DMRelationshipProperty(IClassDef def) : base(def) { }

        protected DMRelationshipProperty(ConstructForFakes constructForFakes) : base(constructForFakes) { }

        protected DMRelationshipProperty(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Static, so it is shared by every instance. While it is set, the parameterless
        /// constructor creates no partner and the relationship-change handler does nothing.
        /// </summary>
        public static bool Loading { private get; set; }

        /// <summary>
        /// For example, relationship "Orders" with owner property "CustomerID" gives "Orders -
        /// CustomerID". With neither relationship nor owner property set, the ID or a placeholder
        /// is returned.
        /// </summary>
        public override string ToString()
        {
            if (Relationship == null && OwnerProperty == null)
            {
                return RelationshipPropertyID.HasValue ? Convert.ToString(RelationshipPropertyID) : "-unnamed RelationshipProperty-";
            }
            return RelationshipName + " - " + OwnerPropertyName;
        }

        public string RelationshipName => Relationship != null ? Relationship.RelationshipName : "";

        private void SetupRelationshipLinkLogic()
        {
            // Returns early when there is no relationship set or no "Relationship" link, so no
            // handler is attached.
            if (Relationships == null) return;
            var relatedBOSingleRel = (ISingleRelationship) Relationships["Relationship"];
            if (relatedBOSingleRel == null) return;
            relatedBOSingleRel.RelatedBusinessObjectChanged += (sender, e) =>
            {
                // Moving this property to a relationship moves the partner to that relationship's
                // reverse; a null relationship gives a null target.
                if (Loading) return;
                var rel = Relationship;
                DMRelationship reverseRel = null;
                if (rel != null)
                {
                    reverseRel = (DMRelationship) rel.ReverseRelationship;
                }
                // The inequality check keeps the partner's own handler from setting the
                // relationship again once it already points at the reverse.
                if (ReverseRelationshipProperty != null &&
                    ReverseRelationshipProperty.Relationship != reverseRel)
                {
                    ReverseRelationshipProperty.Relationship = reverseRel;
                }
            };
        }

        protected override void LoadBusinessObjectRules(IList<IBusinessObjectRule> boRules)
        {
            base.LoadBusinessObjectRules(boRules);
            boRules.Add(new DMRelationshipPropertyTypesAreSame());
        }

        string IRelPropDef.RelatedClassPropName => RelatedPropertyName;

        #region IDMRelationshipProperty Members

        public IPropDef OwnerPropDef => (IPropDef) OwnerProperty;

        public virtual string RelatedPropertyName
        {
            get { return RelatedProperty == null ? _relatedPropertyName : RelatedProperty.PropertyName; }
            set { _relatedPropertyName = value; }
        }

        public virtual string OwnerPropertyName
        {
            get { return OwnerProperty == null ? _ownerPropertyName : OwnerProperty.PropertyName; }
            set { _ownerPropertyName = value; }
        }

        public virtual IDMProperty OwnerProperty { get { return Property; } set { Property = value; } }

        /// <summary>
        /// Reads the partner's Property, so it is null when there is no partner. The setter writes
        /// straight to the partner.
        /// </summary>
        public virtual IDMProperty RelatedProperty
        {
            get { return ReverseRelationshipProperty == null ? null : ReverseRelationshipProperty.Property; }
            set { ReverseRelationshipProperty.Property = value; }
        }

        /// <summary>
        /// Null when no owner property is linked.
        /// </summary>
        public virtual DMClass OwnerClass => (DMClass) (OwnerProperty == null ? null : OwnerProperty.Class);

        /// <summary>
        /// Returns false if either side is missing. Otherwise it compares the type strings: for
        /// example, "System.Guid" on both sides gives true.
        /// </summary>
        public bool AreBothPropTypesSame()
        {
            if (RelatedProperty == null || OwnerProperty == null) return false;
            return OwnerProperty.PropertyTypeString == RelatedProperty.PropertyTypeString;
        }

        public virtual IDMRelationshipProperty ReverseRelationshipProperty
        {
            get { return this.Relationships.GetRelatedObject<DMRelationshipProperty>("ReverseRelationshipProperty"); }
            set { this.Relationships.SetRelatedObject("ReverseRelationshipProperty", value); }
        }

        public virtual IDMProperty Property
        {
            get { return this.Relationships.GetRelatedObject<DMProperty>("Property"); }
            set { this.Relationships.SetRelatedObject("Property", value); }
        }

        public virtual IDMRelationship Relationship
        {
            get { return this.Relationships.GetRelatedObject<DMRelationship>("Relationship"); }
            set { this.Relationships.SetRelatedObject("Relationship", value); }
        }

        ChangeType IMergableBo.PendingChangeType { get; set; }

        bool IMergableBo.PendingChangeApproved
        {
            get { return true; }
            set { } // PendingChangeApproved is always true since we don't want to handle RelationshipProperty approval separately.
        }

        /// <summary>
        /// False when no owner property is linked.
        /// </summary>
        public bool IsOwnerPropCompulsory => OwnerProperty != null && OwnerProperty.IsCompulsory;

        #endregion

        #region Generated Code

        /// <summary>
        /// Gets and sets the value of the RelationshipPropertyID property
        /// </summary>
        /// ///<valuedomain min-length="36" max-length="36">uniqueidentifier</valuedomain>
        public virtual Guid? RelationshipPropertyID
        {
            get { return (Guid?)GetPropertyValue("RelationshipPropertyID"); }
            set { SetPropertyValue("RelationshipPropertyID", value); }
        }

        /// <summary>
        /// Gets and sets the value of the RelationshipID property
        /// </summary>
        public virtual Guid? RelationshipID
        {
            get { return (Guid?)GetPropertyValue("RelationshipID"); }
            set { SetPropertyValue("RelationshipID", value); }
        }

        /// <summary>
        /// Gets and sets the value of the PropertyID property
        /// </summary>
        public virtual Guid? PropertyID
        {
            get { return (Guid?)GetPropertyValue("PropertyID"); }
            set { SetPropertyValue("PropertyID", value); }
        }

        /// <summary>
        /// Gets and sets the value of the Generated property
        /// </summary>
        public virtual bool? Generated
        {
            get { return (bool?)GetPropertyValue("Generated"); }
            set { SetPropertyValue("Generated", value); }
        }

        #endregion
    }
}
