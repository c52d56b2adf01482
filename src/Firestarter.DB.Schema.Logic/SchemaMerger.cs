using System;
using System.Data;
using Firestarter.DB.Schema.BO;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Reads the schema of the live database of a reverse engineering and merges it into the reverse engineering's
    /// stored database (creating that the first time), marking each table, view, column and key with its pending
    /// change (added, updated, deleted or unchanged); the changes are marked approved, the unchanged not.
    /// Errors are shown through the <see cref="GlobalRegistry.UIExceptionNotifier"/>.
    /// </summary>
    public class SchemaMerger
    {
        /// <summary>
        /// Creates a merger for the reverse engineering.
        /// </summary>
        public SchemaMerger(IReverseEngineering reverseEngineering)
        {
            ReverseEngineering = reverseEngineering;
        }

        /// <summary>
        /// Gets the reverse engineering whose stored database is merged into.
        /// </summary>
        public IReverseEngineering ReverseEngineering { get; private set; }

        /// <summary>
        /// Registers the mergers of the database-schema business objects.
        /// </summary>
        public static void SetupMergeableBORegistry()
        {
            // Must run before RunMerge, which resolves the DBDatabase merger from this registry.
            var registry = MergeableBORegistry.Instance;
            registry.Register<DBDatabase, DBMergeBO<DBDatabase>>();
            registry.Register<DBTable, DBMergeBO<DBTable>>();
            registry.Register<DBView, DBMergeBO<DBView>>();
            registry.Register<DBColumn, DBMergeBO<DBColumn>>();
            registry.Register<DBPrimaryKey, DBMergeBO<DBPrimaryKey>>();
            // Key and foreign key parts have their own mergers so their column and table
            // references point into the stored schema, not the live one.
            registry.Register<DBPrimaryKeyColumn, DBMergeDBPrimaryKeyColumn>();
            registry.Register<DBKey, DBMergeBO<DBKey>>();
            registry.Register<DBKeyColumn, DBMergeDBKeyColumn>();
            registry.Register<DBForeignKey, DBMergeDBForeignKey>();
            registry.Register<DBForeignKeyColumn, DBMergeDBForeignKeyColumn>();
        }

        /// <summary>
        /// Reads the live database's schema through the reverse engineering's connection and settings (without
        /// settings, all tables and views) and merges it into the stored database.
        /// </summary>
        public void RunMerge()
        {
            try
            {
                var reverseEngineering = (ReverseEngineering) ReverseEngineering;
                var databaseConnection = reverseEngineering.DatabaseConnectionInfo.CreateDatabaseConfig().GetDatabaseConnection();
                var liveDatabase = new DBDatabase(databaseConnection);
                // Without settings, every table and view is imported with no filters.
                var settings = reverseEngineering.ReverseEngineeringSettings ?? new ReverseEngineeringSettings {ImportTables = true, ImportViews = true};
                // The connection is disposed once the schema is read; the merge works only on the
                // objects in memory.
                using (IDbConnection connection = databaseConnection.GetConnection())
                {
                    connection.Open();
                    // Always reads with the MySQL extractor and MySQL type mappings.
                    var reverseEngineerer = new DatabaseReverseEngineerer(settings, new DBSchemaExtractorMySQL(connection))
                    {
                        DBTypeConverter = new DBTypeConverter(new DBDataTypeMappingMySQL().GetDefaultTypeMappings())
                    };
                    reverseEngineerer.PopulateDBDatabase(liveDatabase);
                }
                var traverser = new SolutionTraverser();
                var storedDatabase = reverseEngineering.StoredDatabase;
                // Resets every stored mark first, so objects the merge leaves untouched show as
                // unchanged instead of keeping the last run's mark.
                if (storedDatabase != null) traverser.Traverse(storedDatabase, bo => bo.PendingChangeType = ChangeType.NoChange);
                // A null stored database is passed on; the result may be a new object, hence the
                // assignment below.
                storedDatabase = MergeableBORegistry.Instance.Resolve<DBDatabase>().MergeBOFrom(liveDatabase, storedDatabase);
                // Changed objects are approved; unchanged ones are not.
                traverser.Traverse(storedDatabase, bo => bo.PendingChangeApproved = bo.PendingChangeType != ChangeType.NoChange);
                reverseEngineering.StoredDatabase = storedDatabase;
            }
            catch (Exception ex)
            {
                // Any failure, from connecting to merging, is reported and not rethrown.
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "The database schema could not be read and merged.", "SchemaMerger");
            }
        }
    }
}
