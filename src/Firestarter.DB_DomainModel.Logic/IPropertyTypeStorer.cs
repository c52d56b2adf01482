/*
 * Supplies the property type identified by an assembly name and a type name.
 */
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    public interface IPropertyTypeStorer
    {
        DMPropertyType GetDMPropertyType(string assemblyName, string propertyTypeName);
    }
}
