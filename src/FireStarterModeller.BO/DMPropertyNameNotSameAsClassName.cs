using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule ensuring Property Name cannot be the same as its Class Name
    /// </summary>
    public class DMPropertyNameNotSameAsClassName : IBusinessObjectRule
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
            // A property not yet attached to a class has nothing to compare against, so it passes.
            if (_dmProperty.Class == null)return true;
            // The comparison is exact and case-sensitive. Property "Customer" on class "Customer"
            // fails, while "customer" passes.
            return _dmProperty.PropertyName != _dmProperty.Class.ClassNameBO;
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMPropertyNameNotSameAsClassName"; } }
        
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message { get { return "The Property '" + _dmProperty + "' cannot have the same name as its Class '" + _dmProperty.Class + "'."; } }     
        
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
