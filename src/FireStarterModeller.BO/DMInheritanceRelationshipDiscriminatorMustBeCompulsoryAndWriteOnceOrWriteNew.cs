using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// A rule to specify that the Discriminator Property must be Compulsory and must be WriteOnce and WriteNew
    /// </summary>
    public class DMInheritanceRelationshipDiscriminatorMustBeCompulsoryAndWriteOnceOrWriteNew : IBusinessObjectRule
    {

        /// <summary>
        /// Set by IsValid(bo) and read by Message.
        /// </summary>
        private DMInheritanceRelationship _inheritanceRelationship;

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
            _inheritanceRelationship = (DMInheritanceRelationship) bo;
            // Concrete table inheritance needs no discriminator, so this rule does not apply and
            // passes.
            if (_inheritanceRelationship.InheritanceType == ORMapping.ConcreteTableInheritance)
                return true;
            // Unlike most rules here, incomplete data fails. A missing discriminator name fails,
            // and so does a name that resolves to no property.
            if (_inheritanceRelationship.Discriminator == null)
                return false;
            IDMProperty discriminatorProp = _inheritanceRelationship.GetDiscriminatorProp();
            if (discriminatorProp == null) return false;
            // Both conditions must hold. The property must be compulsory, and its ReadWriteRule
            // must be WriteOnce or WriteNew. Any other ReadWriteRule fails even when the property
            // is compulsory.
            return IsWriteOnceOrWriteNew((DMProperty) discriminatorProp) && discriminatorProp.IsCompulsory;
        }

        private bool IsWriteOnceOrWriteNew(DMProperty dmProperty)
        {
            return dmProperty.ReadWriteRule == PropReadWriteRule.WriteOnce ||
                   dmProperty.ReadWriteRule == PropReadWriteRule.WriteNew;
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMInheritanceRelationshipDiscriminatorMustBeCompulsoryAndWriteOnceOrWriteNew"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            get { return string.Format("The Discriminator Property for the Inheritance Relationship '" + _inheritanceRelationship + "' is a compulsory field and the ReadWriteRule must be WriteOnce or WriteNew", _inheritanceRelationship.SubClass); }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel
        {
            get { return ErrorLevel.Error; }
        }

    }
}
