using System.Collections.Generic;
using Firestarter.DB.Schema.BO;
using Habanero.BO;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Provides the data type mappings of a database vendor.
    /// </summary>
    public interface IDBDataTypeMapping
    {
        /// <summary>
        /// Returns a list of default data type mappings for use with the vendor
        /// </summary>
        BusinessObjectCollection<TypeMapping> GetDefaultTypeMappings();

        /// <summary>
        /// Returns the list of data types that use a length
        /// </summary>
        IList<string> GetDataLengthDataTypes();

        /// <summary>
        /// Returns a list of default data type mappings for use with converting from DMs to SQL
        /// </summary>
        BusinessObjectCollection<TypeMapping> GetDMToDBTypeMappings();
    }
}
