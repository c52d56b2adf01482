using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule to ensure the relationship delete action is DoNothing
    /// </summary>
    public class DMRelationshipOneDirectionMustBeDoNothing : IBusinessObjectRule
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
            // One-to-many relationships always pass. For every other relationship, the result
            // rests entirely on IsOneDeleteActionDoNothing.
            return _dmRelationship.IsOneToMany || _dmRelationship.IsOneDeleteActionDoNothing;
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMRelationshipOneDirectionMustBeDoNothing"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            get
            {
                string message = "";
                // The reverse may be null. In that case the clause about it is left out of the
                // message.
                DMRelationship reverseRelationship = (DMRelationship)_dmRelationship.ReverseRelationship;
                if (reverseRelationship != null)
                    message = " which is a reverse of the Many Relationship '" + reverseRelationship + "' on Class '" + reverseRelationship.ClassDM + "'";
                return "The Single Relationship '" + _dmRelationship + "' on Class '" + _dmRelationship.ClassDM + "'" + message + " must be 'DoNothing'";
            }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
