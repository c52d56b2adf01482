using Habanero.Base;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// A property of a class of the domain model.
    /// </summary>
    public interface IDMProperty : IBusinessObject
    {
        /// <summary>Gets the name of the property</summary>
        string PropertyName { get; }

        /// <summary>Gets the class that the property belongs to</summary>
        IDMClass Class { get; }

        /// <summary>Gets the type of the property</summary>
        DMPropertyType PropertyType { get; }

        /// <summary>Gets the full name of the property's type (e.g. System.String)</summary>
        string PropertyTypeString { get; }

        /// <summary>Gets whether the property is compulsory</summary>
        bool IsCompulsory { get; }

        /// <summary>Gets whether the property is part of its class's object identity</summary>
        bool IsPartOfObjectIdentity { get; }

        /// <summary>Gets the relationship properties that use this property as their owner property</summary>
        BusinessObjectCollection<DMRelationshipProperty> RelationshipProperties { get; }

        /// <summary>Gets the unique constraint properties that use this property</summary>
        BusinessObjectCollection<DMUniqueConstraintProperty> DMUniqueConstraintProperties { get; }
    }
}
