/*
 * Produces one importer for each stage of bringing a database schema into the domain model, so
 * callers can substitute specialised importers for changes, classes, properties, identities,
 * unique constraints and relationships.
 */
namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// Creates importers that handle specialised or new types
    /// </summary>
    public interface IDBToDMImporterFactory
    {
        IDBChangesImporter CreateDBChangesImporter();
        IDBToDMClassImporter CreateDBToDMClassImporter();
        IDBToDMPropertyImporter CreateDBToDMPropertyImporter();
        IDBToDMObjectIdentityImporter CreateDBToDMObjectIdentityImporter();
        IDBToDMUniqueConstraintImporter CreateDBToDMUniqueConstraintImporter();
        IDBToDMRelationshipImporter CreateDBToDMRelationshipImporter();
    }
}
