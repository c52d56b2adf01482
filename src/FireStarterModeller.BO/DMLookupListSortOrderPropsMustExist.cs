using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Ensures that the SortOrder's SortProperties that are part of the LookupList's Business Objects
    /// </summary>
    public class DMLookupListSortOrderPropsMustExist : IBusinessObjectRule
    {
        /// <summary>
        /// Set by IsValid(bo) and read by Message.
        /// </summary>
        private DMLookupListBusinessObject _dmLookupList;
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
            _dmLookupList = (DMLookupListBusinessObject)bo;
            // With no sort order or no lookup class there is nothing to compare, so the rule
            // passes.
            if (_dmLookupList.DMSortOrder == null) return true;
            if (_dmLookupList.DMClass == null) return true;
            // Every sort property name must equal a property name on the lookup class exactly,
            // including case. The first miss fails. For example, sorting by "Surname" on a class
            // that has only "LastName" fails. An empty sort order passes.
            foreach (DMSortProperty dmSortProperty in _dmLookupList.DMSortOrder.DMSortProperties)
            {
                var prop = _dmLookupList.DMClass.Properties.Find(property => property.PropertyName == dmSortProperty.PropertyName);
                if (prop == null) return false;
            }
            return true;
        }

        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Name { get { return "DMLookupListSortOrderPropsMustExist"; } }
        
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public string Message { get { return "The LookupList '" + _dmLookupList + "' for property '" + _dmLookupList.DMProperty.PropertyName + 
                " for Business Object '" + _dmLookupList.DMClass + "' cannot have a properties of its sort order that do not exist in the LookupList's Business Object"; } }
        /// <summary>
        /// See method in superclass for documentation
        /// </summary>
        public ErrorLevel ErrorLevel { get { return ErrorLevel.Error; } }
    }
}
