using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule ensuring any Property that uses Auto-Incrementing cannot be non-Integer
    /// </summary>
    public class DMPropertyAutoIncrementingMustBeOfTypeInt : IBusinessObjectRule
    {
        /// <summary>
        /// Set by IsValid(bo) and read by Message.
        /// </summary>
        private DMProperty _dmProperty;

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
            _dmProperty = (DMProperty)bo;
            // With no property type the rule cannot judge, so it passes.
            if (_dmProperty.PropertyType == null) return true;
            return !IsAutoIncrementingNonInteger();
        }

        /// <summary>
        /// A property that is not auto-incrementing always passes, whatever its type.
        /// </summary>
        private bool IsAutoIncrementingNonInteger()
        {
            return IsAutoIncrementing() && !IsInteger;
        }

        private bool IsAutoIncrementing()
        {
            return _dmProperty.AutoIncrementing == true;
        }

        /// <summary>
        /// Matching is by a case-sensitive name prefix, so "Int32", "Int64" and "Integer" all
        /// count, while "int32" and "Decimal" do not. A null or empty type name counts as
        /// non-integer.
        /// </summary>
        private bool IsInteger
        {
            get
            {
                string ptName = _dmProperty.PropertyType.PropertyTypeName;
                return !string.IsNullOrEmpty(ptName) && ptName.StartsWith("Int");
            }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMPropertyAutoIncrementingMustBeOfTypeInt"; } }
        
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message { get { return "The Property '" + _dmProperty + "' on class '" + _dmProperty.Class + "' with Property Type '" + _dmProperty.PropertyType + "' cannot be AutoIncrementing"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
