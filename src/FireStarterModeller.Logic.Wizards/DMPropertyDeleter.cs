/*
 * Marks a modelled property and what refers to it for deletion, and Delete saves the property
 * afterwards. MarkForDelete first marks whole relationships that link by this property alone. It
 * then marks the property's relationship properties, unique-constraint properties and UI props,
 * and the property itself last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FireStarterModeller.BO;

namespace FireStarterModeller.Logic.Wizards
{
    public class DMPropertyDeleter : IDeleter
    {
        public IDMProperty DMProperty { get; private set; }

        public DMPropertyDeleter(IDMProperty dmProperty)
        {
            if (dmProperty == null)
            {
                throw new ArgumentNullException("dmProperty");
            }
            DMProperty = dmProperty;
        }

        public void Delete()
        {
            MarkForDelete();
            DMProperty.Save();
        }

        public void MarkForDelete()
        {
            // A relationship that links by this one property alone is marked whole. A relationship
            // with more properties loses only this link in the next loop.
            IEnumerable<DMRelationshipProperty> simpleRelationships = DMProperty.RelationshipProperties.Where(IsSimpleRelationshipFk);
            foreach (DMRelationshipProperty dmRelationshipProperty in simpleRelationships.ToList())
            {
                dmRelationshipProperty.Relationship.MarkForDelete();
            }

            foreach (DMRelationshipProperty relationshipProperty in DMProperty.RelationshipProperties.ToArray())
            {
                relationshipProperty.MarkForDelete();
            }
            foreach (DMUniqueConstraintProperty uniqueConstraintProperty in DMProperty.DMUniqueConstraintProperties.ToArray())
            {
                uniqueConstraintProperty.MarkForDelete();
            }
            // The cast to the concrete DMProperty is needed to reach UIProps. Any other
            // IDMProperty implementation throws InvalidCastException here.
            foreach (UIProp uiProp in ((DMProperty)DMProperty).UIProps.ToArray())
            {
                uiProp.MarkForDelete();
            }
            DMProperty.MarkForDelete();
        }

        /// <summary>
        /// A relationship with one property gives true, a composite relationship with two gives
        /// false, and a missing relationship gives false.
        /// </summary>
        private static bool IsSimpleRelationshipFk(DMRelationshipProperty relProp)
        {
            if (relProp.Relationship == null) return false;
            return relProp.Relationship.RelationshipProperties.Count == 1;
        }

    }
}
