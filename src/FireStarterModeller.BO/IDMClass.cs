using System.Collections.Generic;
using Habanero.Base;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// A class (entity) of the domain model.
    /// </summary>
    public interface IDMClass : IBusinessObject
    {
        /// <summary>Gets the name of the business object class</summary>
        string ClassNameBO { get; }

        /// <summary>Gets the properties defined on this class</summary>
        BusinessObjectCollection<DMProperty> Properties { get; }

        /// <summary>Gets the properties of this class followed by those of its super classes</summary>
        BusinessObjectCollection<DMProperty> AllProperties { get; }

        /// <summary>Gets the object identity (primary key) defined on this class</summary>
        DMObjectIdentity ObjectIdentity { get; }

        /// <summary>Gets the relationships that this class owns</summary>
        BusinessObjectCollection<DMRelationship> RelationshipsDM { get; }

        /// <summary>Gets the unique constraints (alternate keys) of this class</summary>
        BusinessObjectCollection<DMUniqueConstraint> UniqueConstraints { get; }

        /// <summary>Gets the business object lookup lists that look up objects of this class</summary>
        BusinessObjectCollection<DMLookupListBusinessObject> DMLookupListBusinessObjects { get; }

        /// <summary>Gets the inheritance relationships in which this class is the super class</summary>
        BusinessObjectCollection<DMInheritanceRelationship> SubClassRelationships { get; }

        /// <summary>Gets whether the object identity of this class (or its super class) is a single Guid object ID</summary>
        bool PrimaryKeyIsID { get; }

        /// <summary>Returns the object identity of this class, or of its nearest super class that has one</summary>
        DMObjectIdentity GetObjectID();

        /// <summary>Returns the property of this class (or of a super class) with the given name, or null</summary>
        IDMProperty GetDMProperty(string propertyName);

        /// <summary>Returns the property of this class with the given name, or null</summary>
        DMProperty FindPropByName(string propertyName);

        /// <summary>Creates a new (unsaved) unique constraint on this class made up of the given properties</summary>
        DMUniqueConstraint CreateUnsavedUniqueConstraint(IList<DMProperty> properties);
    }
}
