using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule to ensure Property Types are the same for all Business Object Lookup Lists
    /// </summary>
    public class DMPropertyPropertyTypeSameAsBOLookupListClassIDType : IBusinessObjectRule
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
            _dmProperty = (DMProperty) bo;
            // Only business object lookup lists are checked. Simple lists, or no lookup at all,
            // pass.
            DMLookupListBusinessObject gimbo = _dmProperty.LookupList as DMLookupListBusinessObject;
            if (gimbo == null) return true;
            // Each missing piece (type, lookup class, object identity) means there is nothing to
            // compare yet, so the rule passes.
            if (_dmProperty.PropertyType == null) return true;
            DMClass dmClass = gimbo.DMClass;
            if (dmClass == null) return true;
            DMObjectIdentity dmObjectIdentity = dmClass.GetObjectID();
            if (dmObjectIdentity == null) return true;
            // A composite key cannot match one property's type, so it always fails.
            if (dmObjectIdentity.IsCompositeKey) return false;
            if (!dmObjectIdentity.HasProperties) return true;
            // Compares the type strings of the sole ID property and this property. For example,
            // Guid against Guid passes, but Guid against Int32 fails.
            if (dmObjectIdentity.Properties[0].PropertyTypeString == _dmProperty.PropertyTypeString) return true;
            return false;
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMPropertyPropertyTypeSameAsBOLookupListClassIDType"; } }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            get
            {
                // Message expects to follow a failed IsValid(bo), when the lookup list was a
                // business object list.
                DMLookupListBusinessObject gimbo = (DMLookupListBusinessObject)_dmProperty.LookupList;
                return "The property '" + _dmProperty + "' on Class '" + _dmProperty.Class + "' and the ID of its Business Object Lookup Class '" +
                       gimbo.DMClass + "' do not have the same property type.";
            }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Error; } }
    }
}
