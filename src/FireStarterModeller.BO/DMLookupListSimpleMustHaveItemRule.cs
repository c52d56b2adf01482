using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Checks the rule ensuring a LookupIDList has at least one item
    /// </summary>
    public class DMLookupListSimpleMustHaveItemRule : IBusinessObjectRule
    {
        /// <summary>
        /// Kept from IsValid(bo) so Message can describe the list that was checked.
        /// </summary>
        private DMLookupListSimple _dmLookupListSimple;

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
            _dmLookupListSimple = (DMLookupListSimple)bo;
            // Fails only when there are zero items. A single item is enough. The result is
            // reported at Warning level.
            return _dmLookupListSimple.ListItems.Count > 0;
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name
        {
            get { return "DMLookupListSimpleMustHaveItem"; }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message
        {
            get
            {
                // The wording becomes less specific when the list has no property, or the property
                // has no class, so the message never reads through a null.
                DMProperty dmProperty = _dmLookupListSimple.DMProperty;
                if (dmProperty == null)
                    return "The Lookup List which has no related Property must have at least one item.";
                if (dmProperty.Class == null)
                    return "The Lookup List for the Property '" + dmProperty + "' with no related Class must have at least one item.";
                return "The Lookup List for the Property '" + dmProperty + "' on Class '" + dmProperty.Class + "' must have at least one item.";
            }
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel
        {
            get { return ErrorLevel.Warning; }
        }
    }
}
