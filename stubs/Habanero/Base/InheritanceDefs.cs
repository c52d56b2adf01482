// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
namespace Habanero.Base
{
    /// <summary>How a class hierarchy is mapped to database tables.</summary>
    public enum ORMapping
    {
        ClassTableInheritance,
        SingleTableInheritance,
        ConcreteTableInheritance
    }

    /// <summary>The definition of the super class of a class.</summary>
    public interface ISuperClassDef
    {
        /// <summary>The assembly (namespace) of the super class.</summary>
        string AssemblyName { get; }
        /// <summary>The name of the super class.</summary>
        string ClassName { get; }
        /// <summary>The name of the sub class's property that holds the super class's ID, if any.</summary>
        string ID { get; }
    }
}
