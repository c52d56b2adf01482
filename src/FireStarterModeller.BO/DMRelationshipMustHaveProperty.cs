using System.Linq;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule ensuring that there is at least one relationship property for the relationship
    /// </summary>
    public class DMRelationshipMustHaveProperty : IBusinessObjectRule
    {
        /// <summary>
        /// Set by IsValid(bo) and read by Message.
        /// </summary>
        private DMRelationship _dmRelationship;
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid()
        {
            throw new HabaneroApplicationException("The IsValid is no longer Valid you should use the IsValid(bo) method");
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid(IBusinessObject bo)
        {
            _dmRelationship = (DMRelationship)bo;
            // Unlike most rules here, a missing owner or related class fails outright instead of
            // passing.
            bool hasOwnerAndRelatedClass = (_dmRelationship.OwnerClass != null) && (_dmRelationship.RelatedClass != null);
            if (!hasOwnerAndRelatedClass) return false;
            var relationships = _dmRelationship.RelationshipProperties;
            // No relationship properties at all fails.
            if (relationships.Count == 0)
                return false;
            // Every pair needs both its owner and related property. One half-mapped pair fails the
            // relationship even when the rest are complete.
            return relationships.All(relationshipProperty => relationshipProperty.OwnerProperty != null && relationshipProperty.RelatedProperty != null);
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMRelationshipMustHaveProperty"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message { get { return "The Relationship '" + _dmRelationship + "' on Class '" + _dmRelationship.ClassDM + "' must have at least one Property"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
