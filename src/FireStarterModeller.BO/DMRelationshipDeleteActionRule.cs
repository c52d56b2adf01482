using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule ensuring a Relationship cannot be Dereference Related if its Relationship Type is Composition
    /// </summary>
    public class DMRelationshipDeleteActionRule : IBusinessObjectRule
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
            // The parameterless overload always throws, so the relationship must be passed in.
            throw new HabaneroApplicationException("The IsValid is no longer Valid you should use the IsValid(bo) method");
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid(IBusinessObject bo)
        {
            _dmRelationship = (DMRelationship) bo;
            // Only this exact pair fails. Any other delete action passes, and so does
            // DereferenceRelated with any other relationship type.
            if (_dmRelationship.DeleteAction == DeleteParentAction.DereferenceRelated &&
                //There is a database constraint so you cannot have a DereferenceRelated with a Composition Relationship
                //It would be nice to implement this in the constraint itself; but FireStarter lacks flexibility
                _dmRelationship.RelationshipType == RelationshipType.Composition)
                return false;
            return true;
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMRelationshipDeleteActionRule"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message { get { return "The Delete Action on Relationship '" + _dmRelationship + "' on the class '" + _dmRelationship.ClassDM + "' cannot be Dereference Related because the Relationship Type is Composition."; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
