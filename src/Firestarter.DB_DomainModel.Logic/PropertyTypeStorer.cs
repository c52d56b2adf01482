/*
 * Returns a solution's property type for a given assembly name and type name, creating the type
 * when the solution has none.
 */
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    public class PropertyTypeStorer : IPropertyTypeStorer
    {
        public IDMSolution Solution { get; private set; }

        public PropertyTypeStorer(IDMSolution solution)
        {
            Solution = solution;
        }

        public DMPropertyType GetDMPropertyType(string assemblyName, string propertyTypeName)
        {
            // Both names must match exactly; when none matches, a new type is added to
            // Solution.PropertyTypes, so later calls with the same pair return that same instance.
            DMPropertyType propertyType = Solution.PropertyTypes.Find(
                type => type.AssemblyName == assemblyName &&
                        type.PropertyTypeName == propertyTypeName);
            if (propertyType != null) return propertyType;
            propertyType = new DMPropertyType() { AssemblyName = assemblyName, PropertyTypeName = propertyTypeName };
            Solution.PropertyTypes.Add(propertyType);
            return propertyType;
        }
    }
}
