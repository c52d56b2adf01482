/*
 * Holds the column type mapper and the relationship name generator and returns a new importer on
 * each Create call. The mapper goes only to the property importer, through its updater, and the
 * generator only to the relationship importer. The changes importer it creates is given this
 * factory, so it takes all its item importers from here.
 */
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// Creates the importers that turn database schema objects into domain model objects
    /// </summary>
    public class DBToDMImporterFactory : IDBToDMImporterFactory
    {
        private readonly IDBTypeToDMPropertyTypeMapper _dbTypeToDMPropertyTypeMapper;
        private readonly IRelationshipNameGenerator _relationshipNameGenerator;

        /// <param name="dbTypeToDMPropertyTypeMapper">Maps the columns' data types to property types</param>
        /// <param name="relationshipNameGenerator">Names the relationships imported from foreign keys</param>
        public DBToDMImporterFactory(IDBTypeToDMPropertyTypeMapper dbTypeToDMPropertyTypeMapper, IRelationshipNameGenerator relationshipNameGenerator)
        {
            _dbTypeToDMPropertyTypeMapper = dbTypeToDMPropertyTypeMapper;
            _relationshipNameGenerator = relationshipNameGenerator;
        }

        public IDBChangesImporter CreateDBChangesImporter()
        {
            // Passing this factory means the changes importer shares its mapper and name
            // generator.
            return new DBChangesImporter(this);
        }

        public IDBToDMClassImporter CreateDBToDMClassImporter()
        {
            return new DBToDMClassImporter();
        }

        public IDBToDMPropertyImporter CreateDBToDMPropertyImporter()
        {
            // Each property importer gets a new updater, both using the same mapper.
            return new DBToDMPropertyImporter(new DBToDMPropertyUpdater(_dbTypeToDMPropertyTypeMapper));
        }

        public IDBToDMObjectIdentityImporter CreateDBToDMObjectIdentityImporter()
        {
            return new DBToDMObjectIdentityImporter();
        }

        public IDBToDMUniqueConstraintImporter CreateDBToDMUniqueConstraintImporter()
        {
            return new DBToDMUniqueConstraintImporter();
        }

        public IDBToDMRelationshipImporter CreateDBToDMRelationshipImporter()
        {
            return new DBToDMRelationshipImporter(_relationshipNameGenerator);
        }
    }
}
