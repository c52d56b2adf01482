using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule to make sure all the DMObjectIdentity properties are compulsory
    /// </summary>
    public class DMObjectIdentityAllPropsCompulsoryRule : IBusinessObjectRule
    {
        /// <summary>
        /// Set by IsValid(bo) and read by Message.
        /// </summary>
        private DMObjectIdentity _dmObjectIdentity;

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
            _dmObjectIdentity = (DMObjectIdentity)bo;
            BusinessObjectCollection<DMProperty> dmProperties = _dmObjectIdentity.Properties;
            // The exemption applies only to a single-property identity. With two or more
            // properties, each must be compulsory even if one auto-increments.
            if (dmProperties.Count == 1)
            {
                //Autoincrementing IDs must be Compulsory themselves
                if (dmProperties[0].AutoIncrementing == true) return true;
            }
            // An identity with no properties passes, because the loop never runs. Any Compulsory
            // value other than true fails the rule.
            foreach (DMProperty dmProperty in dmProperties)
            {
                if (dmProperty.Compulsory != true) return false;
            }
            return true;
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMObjectIdentityAllPropsCompulsory"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            get { return "All the properties that form the DMObjectIdentity for Entity/Class '" + _dmObjectIdentity.Class + "' must be compulsory."; }
        }   
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Warning; } }
    }
}
