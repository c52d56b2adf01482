using Habanero.Base;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// One pair of properties (owner and related) that a <see cref="IDMRelationship"/> joins on.
    /// </summary>
    public interface IDMRelationshipProperty : IBusinessObject
    {
        /// <summary>Gets the name of the property on the relationship's owner class</summary>
        string OwnerPropertyName { get; }

        /// <summary>Gets the name of the property on the related class</summary>
        string RelatedPropertyName { get; }

        /// <summary>Gets the property on the relationship's owner class</summary>
        IDMProperty OwnerProperty { get; }

        /// <summary>Gets the property on the related class</summary>
        IDMProperty RelatedProperty { get; }

        /// <summary>Gets or sets the property (the owner property) of this relationship property</summary>
        IDMProperty Property { get; set; }

        /// <summary>Gets or sets the relationship property of the reverse relationship</summary>
        IDMRelationshipProperty ReverseRelationshipProperty { get; set; }

        /// <summary>Gets or sets the relationship this relationship property belongs to</summary>
        IDMRelationship Relationship { get; set; }
    }
}
