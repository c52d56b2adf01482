using System.Text.RegularExpressions;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule ensuring the Property Name cannot start of with number
    /// </summary>
    public class DMPropertyNameDoesNotStartWithNumberRule : IBusinessObjectRule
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
            // The parameterless overload always throws, so the property must be passed in.
            throw new HabaneroApplicationException("The IsValid is no longer Valid you should use the IsValid(bo) method");
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public bool IsValid(IBusinessObject bo)
        {
            _dmProperty = (DMProperty)bo;
            // A null or empty name passes. Otherwise the first character must be an ASCII letter,
            // so "1stName" and "_Name" both fail while "Name1" passes.
            if (string.IsNullOrEmpty(_dmProperty.PropertyName)) return true;
            //Check if Property Name is starting with a number
            return Regex.IsMatch(_dmProperty.PropertyName, "^[a-zA-Z]{1}.*$");
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMPropertyNameDoesNotStartWithNumber"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message { get { return "The Property Name '" + _dmProperty + "' on Class '" + _dmProperty.Class + "' cannot start with a number."; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
