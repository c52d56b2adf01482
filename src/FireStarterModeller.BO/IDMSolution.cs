using Habanero.Base;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// A solution: the root of a domain model, holding its assemblies, classes and property types.
    /// </summary>
    public interface IDMSolution : IBusinessObject
    {
        /// <summary>
        /// Gets or sets the assembly that new classes are put in. Setting it adds it to the <see cref="Assemblies"/>.
        /// </summary>
        DMAssembly DefaultAssembly { get; set; }

        /// <summary>
        /// Gets the assemblies of the solution
        /// </summary>
        BusinessObjectCollection<DMAssembly> Assemblies { get; }

        /// <summary>
        /// Gets the property types that the properties of the solution's classes use
        /// </summary>
        BusinessObjectCollection<DMPropertyType> PropertyTypes { get; }

        /// <summary>
        /// Gets the classes of all the assemblies, sorted by class name
        /// </summary>
        BusinessObjectCollection<DMClass> AllClasses { get; }
    }
}
