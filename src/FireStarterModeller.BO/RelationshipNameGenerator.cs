using Habanero.Util;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Generates the name of a relationship.
    /// </summary>
    public interface IRelationshipNameGenerator
    {
        /// <summary>
        /// Creates a name for the relationship from its related class and its cardinality.
        /// </summary>
        string CreateRelationshipName(IDMRelationship relationship);
    }

    /// <summary>
    /// Names a relationship after its related class: the plural of the class name for a multiple relationship,
    /// the singular for a single one.
    /// </summary>
    public class RelationshipNameGenerator : IRelationshipNameGenerator
    {
        /// <summary>
        /// Creates a name for the relationship from its related class and its cardinality, or null if it has no related class.
        /// </summary>
        public string CreateRelationshipName(IDMRelationship relationship)
        {
            // Without a related class there is nothing to name the relationship after.
            if (relationship == null || relationship.RelatedClass == null) return null;
            string className = relationship.RelatedClass.ClassNameBO;
            if (string.IsNullOrEmpty(className)) return null;
            // Only Multiple is pluralised; any other cardinality, including null, gets the
            // singular. For example, class "Customer" with Multiple gives "Customers".
            return relationship.Cardinality == Cardinality.Multiple ? className.Pluralize() : className.Singularize();
        }
    }
}
