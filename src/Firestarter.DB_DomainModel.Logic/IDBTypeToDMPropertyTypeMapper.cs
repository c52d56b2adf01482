/*
 * Converts a database type name and an optional length into a property type.
 */
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    public interface IDBTypeToDMPropertyTypeMapper
    {
        DMPropertyType GetDMPropertyType(string universalDataTypeName, int? dataLength);
    }
}
