using Habanero.Base;
using Habanero.BO;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// One side of a relationship between two classes of the domain model. Each side knows its reverse.
    /// </summary>
    public interface IDMRelationship : IBusinessObject
    {
        /// <summary>Gets or sets the name of the relationship</summary>
        string RelationshipName { get; set; }

        /// <summary>Gets or sets the class that owns the relationship</summary>
        IDMClass OwnerClass { get; set; }

        /// <summary>Gets or sets the class that owns the relationship (the same as <see cref="OwnerClass"/>)</summary>
        IDMClass ClassDM { get; set; }

        /// <summary>Gets or sets the class at the far end of the relationship</summary>
        IDMClass RelatedClass { get; set; }

        /// <summary>Gets the name of the related class</summary>
        string RelatedClassName { get; }

        /// <summary>Gets the name of the assembly of the related class</summary>
        string RelatedAssemblyName { get; }

        /// <summary>Gets the name of the assembly of the owner class</summary>
        string OwnerClassAssemblyName { get; }

        /// <summary>Gets or sets the relationship at the far end that is the reverse of this one</summary>
        IDMRelationship ReverseRelationship { get; set; }

        /// <summary>Gets the name of the reverse relationship</summary>
        string ReverseRelationshipName { get; }

        /// <summary>Gets or sets the number of related objects</summary>
        Cardinality? Cardinality { get; set; }

        /// <summary>Gets or sets what happens to the related objects when the owner is deleted</summary>
        DeleteParentAction? DeleteAction { get; set; }

        /// <summary>Gets or sets whether the relationship is an association, aggregation or composition</summary>
        RelationshipType? RelationshipType { get; set; }

        /// <summary>Gets or sets whether code is generated for the relationship</summary>
        bool? GenerateCode { get; set; }

        /// <summary>Gets the pairs of properties that the relationship joins on</summary>
        BusinessObjectCollection<DMRelationshipProperty> RelationshipProperties { get; }

        /// <summary>Gets whether there is one related object</summary>
        bool IsSingle { get; }

        /// <summary>Gets whether this side and its reverse both have one related object</summary>
        bool IsOneToOne { get; }

        /// <summary>Gets whether this side has one related object and its reverse many</summary>
        bool IsManyToOne { get; }

        /// <summary>Gets whether the relationship is a composition or an aggregation</summary>
        bool IsCompositionOrAggregation { get; }

        /// <summary>Gets whether the relationship is an association</summary>
        bool IsAssociation { get; }

        /// <summary>Gets whether the foreign key properties are on the related class</summary>
        bool RelatedBOHasForeignKey { get; }
    }
}
