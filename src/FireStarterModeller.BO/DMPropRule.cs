using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMPropRule: the rule of a <see cref="DMProperty"/>, whose
    /// <see cref="DMPropRuleParameter"/>s (e.g. minLength, maxLength, min, max) limit the property's values.
    /// </summary>
    [Serializable]
    public class DMPropRule : BusinessObject, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new property rule
        /// </summary>
        public DMPropRule() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMPropRule(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMPropRule(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Returns the rule name, or its ID, or -unnamed PropRule-
        /// </summary>
        public override string ToString()
        {
            // The name is used first, then the ID, then a placeholder. An empty name counts as
            // missing.
            if (!string.IsNullOrEmpty(PropRuleName)) return PropRuleName;
            return PropRuleID.HasValue ? PropRuleID.ToString() : "-unnamed PropRule-";
        }

        IModelElement IModelElement.Parent
        {
            get { return DMProperty; }
            // The parent cannot be set through IModelElement. It follows the DMProperty
            // relationship.
            set { throw new HabaneroDeveloperException("Set the parent of the Property rule by setting the related Property object", ""); }
        }

        #region Properties

        public virtual Guid? PropRuleID
        {
            get { return (Guid?) GetPropertyValue("PropRuleID"); }
            set { SetPropertyValue("PropRuleID", value); }
        }

        public virtual string PropRuleName
        {
            get { return (string) GetPropertyValue("PropRuleName"); }
            set { SetPropertyValue("PropRuleName", value); }
        }

        #endregion Properties

        #region Relationships

        public virtual DMProperty DMProperty
        {
            get { return Relationships.GetRelatedObject<DMProperty>("DMProperty"); }
            set { Relationships.SetRelatedObject("DMProperty", value); }
        }

        public virtual BusinessObjectCollection<DMPropRuleParameter> PropRuleParameters
        {
            // DMPropRuleParameter validation scans this collection to compare a min value with its
            // max partner.
            get { return Relationships.GetRelatedCollection<DMPropRuleParameter>("PropRuleParameters"); }
        }

        #endregion Relationships
    }
}
