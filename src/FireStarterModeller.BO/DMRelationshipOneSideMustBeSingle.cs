using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Check the rule ensuring at least one side of the relationship has a multiplicity of one
    /// Once multiplicity, multiplicity is business logic done in code not via the database.
    /// </summary>
    public class DMRelationshipOneSideMustBeSingle : IBusinessObjectRule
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
            return IsOneSideSingle();
        }

        private bool IsOneSideSingle()
        {
            // Passes when this side is single, or when a reverse exists and is single. The reverse
            // is read only after HasReverseRelationship is true. A many side with no reverse
            // fails, and so does many-to-many.
            return _dmRelationship.IsSingle || (_dmRelationship.HasReverseRelationship && _dmRelationship.ReverseRelationship.IsSingle);
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMRelationshipOneSideMustBeSingle"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            // A null reverse is formatted as empty text by string.Format, giving names like
            // "Orders-".
            get { return string.Format("One side of the relationship '{0}-{1}' on Classes '{2}-{3}' must be Single", 
                _dmRelationship, _dmRelationship.ReverseRelationship, _dmRelationship.ClassDM, _dmRelationship.RelatedClass); }
        }
     
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
