/*
 * Deletes one relationship property and, with it, at most one of the two properties it links. The
 * owner property goes when it is not part of an object identity; otherwise the related property
 * goes when that is not part of one.
 */
using System;
using FireStarterModeller.BO;
using Habanero.Base;

namespace FireStarterModeller.Logic
{
    public class DMRelationshipPropertyDeleter
    {
        private readonly IDMRelationshipProperty _relationshipProperty;

        public DMRelationshipPropertyDeleter(IDMRelationshipProperty relationshipProperty)
        {
            // The null check runs after the assignment and throws ArgumentNullException.
            _relationshipProperty = relationshipProperty;
            if (_relationshipProperty == null)
            {
                throw new ArgumentNullException("relationshipProperty");
            }
        }

        public void Delete()
        {
            // Both linked properties are read before the relationship property is marked.
            IDMProperty ownerProp = _relationshipProperty.OwnerProperty;
            IDMProperty relatedProp = _relationshipProperty.RelatedProperty;
            _relationshipProperty.MarkForDelete();
            // When the owner property is marked, the return leaves the related property alone.
            // When the owner is an identity property, such as a primary key, control falls through
            // to the related side.
            if (ownerProp.IsNotNull() && !ownerProp.IsPartOfObjectIdentity)
            {
                ownerProp.MarkForDelete();
                return;
            }
            if (relatedProp.IsNotNull() && !relatedProp.IsPartOfObjectIdentity)
            {
                relatedProp.MarkForDelete();
            }
        }
    }
}
