using System.Text.RegularExpressions;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule to ensure the Property Name does not contain any special characters
    /// </summary>
    public class DMPropertyNameNoSpecialCharsRule : IBusinessObjectRule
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
            // A null or empty name passes. Otherwise only ASCII letters, digits and underscores
            // are allowed. "First Name", "First-Name" and accented letters fail, while
            // "First_Name2" passes. Leading digits are not judged here.
            if (string.IsNullOrEmpty(_dmProperty.PropertyName)) return true;
            //Check if Property Name has invalid character
            return Regex.IsMatch(_dmProperty.PropertyName, "^[a-zA-Z0-9_]*$");
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMPropertyNameNoSpecialCharsRule"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message { get { return "The Property '" + _dmProperty + "' on Class '" + _dmProperty.Class + "' cannot contain special characters in it's Property Name."; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
