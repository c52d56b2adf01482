/*
 * Pushes each approved pending change of a database's tables into a DM solution, using importers
 * taken from the factory for every class, property, object identity, unique constraint and
 * relationship. All tables, with their columns, primary key and keys, are imported in a first
 * pass, and foreign keys only in a second pass, so no relationship is imported before every
 * table's class is. An approved delete marks the mapped model objects and the database object for
 * delete instead of importing. Error messages from the key and foreign key importers are gathered
 * into one list for the caller. Any item imported without errors is reset to approved with change
 * type None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firestarter.DB.Schema.BO;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic.Wizards;
using Habanero.Base;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// Imports the approved changes of a database (its tables, columns, primary keys, keys and foreign keys)
    /// into a DM solution. Each item whose change is applied is then marked as approved with no pending change;
    /// an item with an unapproved change is left as it is, with the items it holds.
    /// </summary>
    public class DBChangesImporter : IDBChangesImporter
    {
        /// <summary>
        /// A new importer is asked of this factory for every item imported; none is kept between
        /// calls.
        /// </summary>
        private readonly IDBToDMImporterFactory _importerFactory;

        /// <param name="importerFactory">Creates the importers for each kind of database object</param>
        public DBChangesImporter(IDBToDMImporterFactory importerFactory)
        {
            _importerFactory = importerFactory;
        }

        /// <summary>
        /// Imports new changes found in a database that have not been recorded in a DM solution.
        /// </summary>
        /// <param name="database">The database with the new changes</param>
        /// <param name="solution">The DM solution that requires updating with changes from the database</param>
        /// <returns>The errors, each on the database object that could not be imported</returns>
        public IList<IBOError> ImportDBChanges(IDBDatabase database, DMSolution solution)
        {
            if (database == null) throw new ArgumentNullException("database");
            if (solution == null) throw new ArgumentNullException("solution");
            var errors = new List<IBOError>();
            // The one array feeds both passes, so the foreign key pass walks exactly the tables
            // the first pass did.
            DBTable[] tables = database.Tables.ToArray();
            foreach (DBTable table in tables)
            {
                ImportTable(table, solution, errors);
            }
            // Skips tables that are deleted or carry an unapproved change, so a table with an
            // unapproved Add, for example, has none of its foreign keys imported.
            foreach (DBTable table in tables.Where(table => !table.Status.IsDeleted
                && (table.PendingChangeType == ChangeType.None || table.PendingChangeApproved)))
            {
                // Only foreign keys whose own change is approved are taken; the array copy keeps
                // the loop off the live collection while keys are marked for delete.
                foreach (DBForeignKey foreignKey in table.ForeignKeys.Where(HasApprovedChange).ToArray())
                {
                    ImportForeignKey(foreignKey, errors);
                }
            }
            return errors;
        }

        private void ImportTable(DBTable table, DMSolution solution, IList<IBOError> errors)
        {
            // A table with an unapproved change is left whole: even approved changes on its
            // columns and keys are not imported.
            if (table.PendingChangeType != ChangeType.None && !table.PendingChangeApproved) return;
            // An approved table delete removes the mapped class and the table without visiting its
            // columns or keys.
            if (IsApprovedDelete(table))
            {
                DMClass mappedClass = table.GetMappedDMClass();
                if (mappedClass != null) new DMClassDeleter(mappedClass).MarkForDelete();
                table.MarkForDelete();
                return;
            }
            // A table with no pending change (None) is not re-imported but still yields its mapped
            // class, so its changed columns and keys can be imported.
            DMClass dmClass = HasApprovedChange(table)
                                  ? _importerFactory.CreateDBToDMClassImporter().Import(solution, table)
                                  : table.GetMappedDMClass();
            // An unchanged table that maps to no class gets nothing imported, and its children
            // keep their pending changes.
            if (dmClass == null) return;
            foreach (DBColumn column in table.Columns.Where(HasApprovedChange).ToArray())
            {
                ImportColumn(dmClass, column);
            }
            DBPrimaryKey primaryKey = table.PrimaryKeyDB;
            if (primaryKey != null && HasApprovedChange(primaryKey)) ImportPrimaryKey(dmClass, primaryKey, errors);
            foreach (DBKey key in table.Keys.Where(HasApprovedChange).ToArray())
            {
                ImportKey(dmClass, key, errors);
            }
            // The table is marked last, after its children; an unchanged table is not touched.
            if (HasApprovedChange(table)) MarkImported(table);
        }

        private void ImportColumn(DMClass dmClass, DBColumn column)
        {
            if (IsApprovedDelete(column))
            {
                DMProperty mappedProperty = column.GetMappedDMProperty();
                if (mappedProperty != null) new DMPropertyDeleter(mappedProperty).MarkForDelete();
                column.MarkForDelete();
                return;
            }
            // Add, Change and any other approved non-delete type all go through the property
            // importer, which finds or creates the property.
            _importerFactory.CreateDBToDMPropertyImporter().Import(dmClass, column);
            MarkImported(column);
        }

        private void ImportPrimaryKey(DMClass dmClass, DBPrimaryKey primaryKey, IList<IBOError> errors)
        {
            if (IsApprovedDelete(primaryKey))
            {
                // Deleting the primary key deletes the class's object identity, if it has one.
                if (dmClass.ObjectIdentity != null) dmClass.ObjectIdentity.MarkForDelete();
                primaryKey.MarkForDelete();
                return;
            }
            IList<string> errorMessages;
            _importerFactory.CreateDBToDMObjectIdentityImporter().Import(dmClass, primaryKey, out errorMessages);
            // Any error leaves the key and its columns with their pending change instead of
            // marking them imported.
            if (AddErrors(primaryKey, errorMessages, errors)) return;
            MarkImported(primaryKey);
            // The key's columns are reset too, so they do not show as pending once the key is
            // imported.
            MarkImported(primaryKey.PrimaryKeyColumns);
        }

        private void ImportKey(DMClass dmClass, DBKey key, IList<IBOError> errors)
        {
            if (IsApprovedDelete(key))
            {
                DMUniqueConstraint mappedUniqueConstraint = key.GetMappedDMUniqueConstraint();
                if (mappedUniqueConstraint != null) mappedUniqueConstraint.MarkForDelete();
                key.MarkForDelete();
                return;
            }
            IList<string> errorMessages;
            _importerFactory.CreateDBToDMUniqueConstraintImporter().Import(dmClass, key, out errorMessages);
            if (AddErrors(key, errorMessages, errors)) return;
            MarkImported(key);
            MarkImported(key.KeyColumns);
        }

        private void ImportForeignKey(DBForeignKey foreignKey, IList<IBOError> errors)
        {
            if (IsApprovedDelete(foreignKey))
            {
                DMRelationship mappedRelationship = foreignKey.GetMappedDMRelationship();
                if (mappedRelationship != null)
                {
                    // The reverse relationship is marked first and then the relationship, each
                    // with its relationship properties; a null reverse is skipped by
                    // MarkForDelete.
                    MarkForDelete(mappedRelationship.ReverseRelationship);
                    MarkForDelete(mappedRelationship);
                }
                foreignKey.MarkForDelete();
                return;
            }
            IList<string> errorMessages;
            _importerFactory.CreateDBToDMRelationshipImporter().Import(foreignKey, out errorMessages);
            if (AddErrors(foreignKey, errorMessages, errors)) return;
            MarkImported(foreignKey);
            MarkImported(foreignKey.ForeignKeyColumns);
        }

        private static void MarkForDelete(IDMRelationship relationship)
        {
            if (relationship == null) return;
            // Properties are marked before the relationship itself, from a copy of the list since
            // marking may change it.
            foreach (DMRelationshipProperty relationshipProperty in relationship.RelationshipProperties.ToArray())
            {
                relationshipProperty.MarkForDelete();
            }
            relationship.MarkForDelete();
        }

        /// <summary>
        /// Adds an error on the database object for each message; returns whether there were any
        /// </summary>
        private static bool AddErrors(IMergableBo mergableBo, IEnumerable<string> errorMessages, IList<IBOError> errors)
        {
            // Compares the count before and after, e.g. 2 errors already held plus 1 message gives
            // 3 > 2 and true; no messages gives false.
            int errorCount = errors.Count;
            foreach (string errorMessage in errorMessages)
            {
                errors.Add(new BOError(errorMessage, ErrorLevel.Error) {BusinessObject = mergableBo});
            }
            return errors.Count > errorCount;
        }

        private static bool HasApprovedChange(IMergableBo mergableBo)
        {
            // Both parts are needed: an approved item of type None, as MarkImported leaves it,
            // counts as having no change.
            return mergableBo.PendingChangeApproved && mergableBo.PendingChangeType != ChangeType.None;
        }

        private static bool IsApprovedDelete(IMergableBo mergableBo)
        {
            // An unapproved Delete is false here, so callers never delete on it.
            return mergableBo.PendingChangeApproved && mergableBo.PendingChangeType == ChangeType.Delete;
        }

        private static void MarkImported(IEnumerable<IMergableBo> mergableBos)
        {
            // Copies the items first so that setting their values does not disturb the
            // enumeration.
            foreach (IMergableBo mergableBo in mergableBos.ToArray()) MarkImported(mergableBo);
        }

        private static void MarkImported(IMergableBo mergableBo)
        {
            // Approved true with type None is the state ImportTable's first check lets through as
            // unchanged.
            mergableBo.PendingChangeApproved = true;
            mergableBo.PendingChangeType = ChangeType.None;
        }
    }
}
