using Habanero.Base;
using Habanero.Base.Exceptions;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// A relationship property check to ensure property types are the same
    /// </summary>
    public class DMRelationshipPropertyTypesAreSame : IBusinessObjectRule
    {
        /// <summary>
        /// Set by IsValid(bo) and read by Message.
        /// </summary>
        private DMRelationshipProperty _relProp;
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid()
        {
            // The parameterless overload always throws, so the relationship property must be
            // passed in.
            throw new HabaneroApplicationException("The IsValid is no longer Valid you should use the IsValid(bo) method");
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid(IBusinessObject bo)
        {
            _relProp = (DMRelationshipProperty)bo;
            // Until both ends are chosen there is nothing to compare, so the rule passes.
            if (_relProp.RelatedProperty == null || _relProp.OwnerProperty == null)  return true;
            // Likewise, the rule passes while either end has no property type.
            if (_relProp.RelatedProperty.PropertyType == null || _relProp.OwnerProperty.PropertyType == null)return true;
            return _relProp.AreBothPropTypesSame();
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMRelationshipPropertyTypesAreSame"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message {get
            {
                // Message expects a reverse relationship property to exist, and reads both types
                // through Property rather than OwnerProperty and RelatedProperty.
                IDMRelationshipProperty reverseRelationshipProperty = _relProp.ReverseRelationshipProperty;
                IDMProperty property = _relProp.Property;
                return string.Format("The Relationship Property '{0}' property type('{1}') is not the same as its Related Relationship Property '{2}' property type('{3}')",
                    _relProp, property.PropertyTypeString, reverseRelationshipProperty, reverseRelationshipProperty.Property.PropertyTypeString);
            }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Error; } }
    }
}
