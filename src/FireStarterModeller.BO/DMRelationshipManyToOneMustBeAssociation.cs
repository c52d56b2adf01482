using Habanero.Base;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// DMRelationship Rule - The Many to One must be Association
    /// </summary>
    public class DMRelationshipManyToOneMustBeAssociation : IBusinessObjectRule
    {
        /// <summary>
        /// The relationship that was last checked
        /// </summary>
        public IDMRelationship DMRelationship { get; private set; }

        /// <summary>
        /// No longer supported; use IsValid(IBusinessObject bo)
        /// </summary>
        /// <exception cref="Habanero.Base.Exceptions.HabaneroApplicationException">Thrown if called</exception>
        public bool IsValid()
        {
            // Always throws, so no caller can validate without supplying the relationship.
            throw new Habanero.Base.Exceptions.HabaneroApplicationException("The IsValid is no longer Valid you should use the IsValid(bo) method");
        }

        /// <summary>
        /// Validates that the Many to One must be an association
        /// </summary>
        /// <param name="bo">The business object that is checked to decide if the Business Rule passes</param>
        /// <returns>Returns true if valid</returns>
        public bool IsValid(IBusinessObject bo)
        {
            // The public property is overwritten on each call, so DMRelationship and Message
            // reflect the last relationship checked.
            DMRelationship = (IDMRelationship)bo;
            // Only many-to-one relationships are constrained. Every other kind passes regardless
            // of its type.
            if (!DMRelationship.IsManyToOne) return true;
            return DMRelationship.IsAssociation;
        }

        /// <summary>
        /// Gets the name of the business rule
        /// </summary>
        public string Name { get { return "DMRelationshipManyToOneMustBeAssociation"; } }

        /// <summary>
        /// Returns the details of any violations of the rules.
        /// If no message is supplied, the business object will display a default message.
        /// </summary>
        public string Message { get { return "The Many to One " + DMRelationship.RelationshipType + 
            " Relationship '" + DMRelationship.RelationshipName + "' on class '" + ((IHasOwnerClass)DMRelationship).OwnerClassName + "' must be Association";}}

        /// <summary>
        /// Returns the error level
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
