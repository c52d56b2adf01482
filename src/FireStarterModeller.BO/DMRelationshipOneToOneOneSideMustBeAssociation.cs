using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Ensures that there is at least one side of the relationship that is 'Association'
    /// </summary>
    public class DMRelationshipOneToOneOneSideMustBeAssociation : IBusinessObjectRule
    {
        /// <summary>
        /// Set by IsValid(bo) and read by Message.
        /// </summary>
        private IDMRelationship _dmRelationship;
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
            _dmRelationship = (IDMRelationship)bo;
            // Without a reverse there is no second side to compare, so the rule passes.
            if (_dmRelationship.ReverseRelationship == null) return true;
            // Fails only for a one-to-one where both sides are composition or aggregation. For
            // example, composition with an association reverse passes, but composition both ways
            // fails. A relationship that is not one-to-one always passes.
            return !(_dmRelationship.IsOneToOne && !IsOneDirectionAssociation());
        }

        private bool IsOneDirectionAssociation()
        {
            // A side counts as association when it is neither composition nor aggregation.
            return (!_dmRelationship.IsCompositionOrAggregation) || (!_dmRelationship.ReverseRelationship.IsCompositionOrAggregation);
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMRelationshipOneToOneOneSideMustBeAssociation"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            get
            {
                string reverseMsg = "";
                // The reverse may be null, in which case the message names only this relationship.
                IDMRelationship reverseRelationship = _dmRelationship.ReverseRelationship;
                if (reverseRelationship != null)
                {
                    reverseMsg = " or the reverse relationship '" + reverseRelationship + "' on Class '" + reverseRelationship.ClassDM + "'";
                }
                return "For a One To One Relationship either the Relationship '" + _dmRelationship + "' on Class '" + _dmRelationship.ClassDM + "'" +
                    reverseMsg + " must be 'Association'";
            }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
