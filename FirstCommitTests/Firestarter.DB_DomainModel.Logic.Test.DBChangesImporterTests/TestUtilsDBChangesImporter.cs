/*
 * Test helpers that build DBChangesImporter instances and Rhino Mocks stubs of
 * IDBToDMImporterFactory for the importer tests. CreateDBChangesImporter and
 * CreateStandardImporterFactoryStub use a real DBToDMImporterFactory whose type mapper is an
 * unconfigured stub. The SetupFactoryWith… methods make one importer report given error messages.
 * The Create…WithMapped… builders add DB objects marked approved for add to a new DBDatabase and
 * run ImportDBChanges against a fresh unsaved DMSolution so each object gets a mapped DM
 * counterpart. Most then change the DB object, so tests start from an already-imported object that
 * differs from what was imported.
 */
using System.Collections.Generic;
using Firestarter.DB.Schema.BO;
using Firestarter.Test.Base;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using FireStarterModeller.Test.BO;
using NUnit.Framework;
using Rhino.Mocks;

namespace Firestarter.DB_DomainModel.Logic.Test.DBChangesImporterTests
{
    /// <summary>
    /// Shared, stateless helpers; every call builds new objects, so tests do not affect each other
    /// through this class.
    /// </summary>
    internal static class TestUtilsDBChangesImporter
    {
        /// <summary>
        /// Nothing is configured on the mapper stub, so Rhino Mocks hands back default values for
        /// any type mapping it is asked for.
        /// </summary>
        internal static DBChangesImporter CreateDBChangesImporter()
        {
            return CreateDBChangesImporter(MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>());

        }

        /// <summary>
        /// Lets a test pass its own mapper when property types matter, while the rest of the
        /// factory stays real.
        /// </summary>
        internal static DBChangesImporter CreateDBChangesImporter(IDBTypeToDMPropertyTypeMapper propertyTypeMapper)
        {
            // The importer gets all its sub-importers from this factory, so the mapper and name
            // generator passed here are the ones used throughout an import.
            var dbToDMObjectIdentityImporterFactory = new DBToDMImporterFactory(propertyTypeMapper,
                                                                                 new RelationshipNameGenerator());

            return new DBChangesImporter(dbToDMObjectIdentityImporterFactory);
        }

        /// <summary>
        /// Only an Import call for this exact primary key instance matches: it returns a new
        /// DMObjectIdentity and hands back errorMessages through the out parameter, whatever
        /// DMClass is given.
        /// </summary>
        internal static void SetupFactoryWithObjectIdentityImporterErrorMessages(IDBToDMImporterFactory dbToDMImporterFactory, DBPrimaryKey dbPrimaryKey, List<string> errorMessages)
        {
            var dbToDMObjectIdentityImporter = MockRepository.GenerateStub<IDBToDMObjectIdentityImporter>();
            // Is.Same matches by reference, not by equality, and Out(...).Dummy is the Rhino Mocks
            // way to assign the list to the out argument.
            dbToDMObjectIdentityImporter.Stub(t => t.Import(Arg<DMClass>.Is.Anything, Arg<DBPrimaryKey>.Is.Same(dbPrimaryKey), out Arg<IList<string>>.Out(errorMessages).Dummy))
                .Return(new DMObjectIdentity());
            // Repeat.Any makes the factory return the same importer stub each time it is asked,
            // not just on the first call.
            dbToDMImporterFactory.Stub(t => t.CreateDBToDMObjectIdentityImporter())
                .Return(dbToDMObjectIdentityImporter).Repeat.Any();
        }

        /// <summary>
        /// Same arrangement as the object identity setup, but for unique constraints: Import on
        /// this exact DBKey returns a new DMUniqueConstraint and outputs errorMessages.
        /// </summary>
        internal static void SetupFactoryWithUniqueConstraintImporterErrorMessages(IDBToDMImporterFactory dbToDMImporterFactory, DBKey dbKey, List<string> errorMessages)
        {
            var dbToDMUniqueConstraintImporter = MockRepository.GenerateStub<IDBToDMUniqueConstraintImporter>();
            dbToDMUniqueConstraintImporter.Stub(t => t.Import(Arg<DMClass>.Is.Anything, Arg<DBKey>.Is.Same(dbKey), out Arg<IList<string>>.Out(errorMessages).Dummy))
                .Return(new DMUniqueConstraint());
            dbToDMImporterFactory.Stub(t => t.CreateDBToDMUniqueConstraintImporter())
                .Return(dbToDMUniqueConstraintImporter).Repeat.Any();
        }

        /// <summary>
        /// Relationship importers take only the foreign key, so the stub matches on that instance
        /// alone and returns a new DMRelationship with errorMessages as output.
        /// </summary>
        internal static void SetupFactoryWithRelationshipImporterErrorMessages(IDBToDMImporterFactory dbToDMImporterFactory, DBForeignKey dbForeignKey, List<string> errorMessages)
        {
            var dbToDMRelationshipImporter = MockRepository.GenerateStub<IDBToDMRelationshipImporter>();
            dbToDMRelationshipImporter.Stub(t => t.Import(Arg<DBForeignKey>.Is.Same(dbForeignKey), out Arg<IList<string>>.Out(errorMessages).Dummy))
                .Return(new DMRelationship());
            dbToDMImporterFactory.Stub(t => t.CreateDBToDMRelationshipImporter())
                .Return(dbToDMRelationshipImporter).Repeat.Any();
        }

        /// <summary>
        /// Returns a stub that behaves like the real factory: each Create method forwards to a real
        /// DBToDMImporterFactory. Because it is a stub of the interface, tests can pass it wherever
        /// an IDBToDMImporterFactory is expected.
        /// </summary>
        internal static IDBToDMImporterFactory CreateStandardImporterFactoryStub()
        {
            var dbToDMImporterFactory = new DBToDMImporterFactory(MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>(), new RelationshipNameGenerator());
            var importerFactoryStub = MockRepository.GenerateStub<IDBToDMImporterFactory>();
            // Return(null) only completes the Rhino Mocks setup syntax; the WhenCalled delegate
            // replaces the return value on every call, so each call gets a fresh importer from the
            // real factory, not one fixed instance.
            importerFactoryStub.Stub(t => t.CreateDBChangesImporter()).WhenCalled(delegate(MethodInvocation invocation)
                                                                                 {
                                                                                     invocation.ReturnValue =
                                                                                         dbToDMImporterFactory.CreateDBChangesImporter();
                                                                                 }).Return(null);
            importerFactoryStub.Stub(t => t.CreateDBToDMClassImporter()).WhenCalled(delegate(MethodInvocation invocation)
                                                                                {
                                                                                    invocation.ReturnValue =
                                                                                        dbToDMImporterFactory.CreateDBToDMClassImporter();
                                                                                }).Return(null);
            importerFactoryStub.Stub(t => t.CreateDBToDMObjectIdentityImporter()).WhenCalled(delegate(MethodInvocation invocation)
                {
                    invocation.ReturnValue =
                        dbToDMImporterFactory.CreateDBToDMObjectIdentityImporter();
                }).Return(null);
            importerFactoryStub.Stub(t => t.CreateDBToDMPropertyImporter()).WhenCalled(delegate(MethodInvocation invocation)
                {
                    invocation.ReturnValue =
                        dbToDMImporterFactory.CreateDBToDMPropertyImporter();
                }).Return(null);
            importerFactoryStub.Stub(t => t.CreateDBToDMRelationshipImporter()).WhenCalled(delegate(MethodInvocation invocation)
                {
                    invocation.ReturnValue =
                        dbToDMImporterFactory.CreateDBToDMRelationshipImporter();
                }).Return(null);
            importerFactoryStub.Stub(t => t.CreateDBToDMUniqueConstraintImporter()).WhenCalled(delegate(MethodInvocation invocation)
                {
                    invocation.ReturnValue =
                        dbToDMImporterFactory.CreateDBToDMUniqueConstraintImporter();
                }).Return(null);
            return importerFactoryStub;
        }

        /// <summary>
        /// The table is approved for add so the import maps it to a new class in the solution.
        /// TableComment is changed only afterwards, so the table now differs from what was
        /// imported.
        /// </summary>
        internal static DBTable CreateUpdatedTableWithMappedClass()
        {
            var dbDatabase = new DBDatabase();
            // ApproveForAdd returns the table typed as DBTable, so it can be added straight to the
            // database's Tables.
            var dbTable = new DBTable(FireStarterModeller.Test.TestUtilsShared.GetRandomString()).ApproveForAdd();
            dbDatabase.Tables.Add(dbTable);
            DMSolution dmSolution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            var dbChangesImporter = CreateDBChangesImporter();

            dbChangesImporter.ImportDBChanges(dbDatabase, dmSolution);
            dbTable.TableComment = FireStarterModeller.Test.TestUtilsShared.GetRandomString();
            return dbTable;
        }

        /// <summary>
        /// Builds a table with one primary key column, imports it, then changes every listed column
        /// attribute so the column differs from its mapped property.
        /// </summary>
        internal static DBColumn CreateUpdatedColumnWithMappedProperty()
        {
            var dbDatabase = new DBDatabase();
            var dbTable = new DBTable(FireStarterModeller.Test.TestUtilsShared.GetRandomString());
            dbDatabase.Tables.Add(dbTable.ApproveForAdd());
            var dbTableBuilder = new DBTableBuilder(dbTable);
            DBColumn dbColumn = dbTableBuilder.AddPrimaryKeyColumn().Column;
            // Nullable starts random; it is flipped after the import, so it differs from the
            // imported value either way.
            dbColumn.Nullable = FireStarterModeller.Test.TestUtilsShared.GetRandomBoolean();
            dbColumn.ApproveForAdd();
            DMSolution dmSolution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            IDBChangesImporter dbChangesImporter = CreateDBChangesImporter();
            dbChangesImporter.ImportDBChanges(dbDatabase, dmSolution);
            dbColumn.Comment = FireStarterModeller.Test.TestUtilsShared.GetRandomString();
            dbColumn.DataType = FireStarterModeller.Test.TestUtilsShared.GetRandomString();
            // Negating the current values, rather than setting fixed ones, makes both flags differ
            // from what was imported whatever they started as.
            dbColumn.IsAutoIncrementing = !dbColumn.IsAutoIncrementing;
            dbColumn.Nullable = !dbColumn.Nullable;
            dbColumn.OrdinalPosition = FireStarterModeller.Test.TestUtilsShared.GetRandomInt(2, 5);
            return dbColumn;
        }

        /// <summary>
        /// After import, the key's first entry is pointed at NewPKColumn, which was imported as an
        /// ordinary column. The primary key then no longer matches the object identity mapped from
        /// it.
        /// </summary>
        internal static DBPrimaryKey CreateUpdatedPrimaryKeyWithMappedObjectIdentity()
        {
            var dbDatabase = new DBDatabase();
            var dbTable = new DBTable(FireStarterModeller.Test.TestUtilsShared.GetRandomString()).ApproveForAdd();
            dbDatabase.Tables.Add(dbTable);
            var dbTableBuilder = new DBTableBuilder(dbTable);
            // The primary key column entry and the DBColumn behind it carry separate pending
            // changes, so both are approved for add.
            DBPrimaryKeyColumn existingPkDBPrimaryKeyColumn = dbTableBuilder.AddPrimaryKeyColumn("ExistingPKColumn").ApproveForAdd();
            existingPkDBPrimaryKeyColumn.Column.ApproveForAdd();
            DBColumn newPkDbColumn = dbTableBuilder.AddColumn("NewPKColumn").ApproveForAdd();
            // The primary key itself is approved too; otherwise only its columns would be
            // imported.
            DBPrimaryKey dbPrimaryKey = dbTable.PrimaryKeyDB.ApproveForAdd();
            DMSolution dmSolution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            var dbChangesImporter = CreateDBChangesImporter();

            dbChangesImporter.ImportDBChanges(dbDatabase, dmSolution);
            dbPrimaryKey.PrimaryKeyColumns[0].Column = newPkDbColumn;
            return dbPrimaryKey;
        }

        /// <summary>
        /// Same pattern as the primary key builder, for an alternate key: after import, its first
        /// key column is switched to NewAKColumn.
        /// </summary>
        internal static DBKey CreateUpdatedAlternateKeyWithMappedUniqueConstraint()
        {
            var dbDatabase = new DBDatabase();
            var dbTable = new DBTable(FireStarterModeller.Test.TestUtilsShared.GetRandomString()).ApproveForAdd();
            dbDatabase.Tables.Add(dbTable);
            var dbTableBuilder = new DBTableBuilder(dbTable);
            dbTableBuilder.AddUniqueKeyColumn("ExistingAKColumn").ApproveForAdd();
            DBColumn newAkDbColumn = dbTableBuilder.AddColumn("NewAKColumn").ApproveForAdd();
            // AddUniqueKeyColumn is the only call here that creates a key, so Keys[0] is that
            // unique key.
            DBKey dbKey = dbTable.Keys[0].ApproveForAdd();
            DMSolution dmSolution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            var dbChangesImporter = CreateDBChangesImporter();

            dbChangesImporter.ImportDBChanges(dbDatabase, dmSolution);
            dbKey.KeyColumns[0].Column = newAkDbColumn;
            return dbKey;
        }

        /// <summary>
        /// Builds a parent table with a primary key column and a child table with a foreign key to
        /// it, approves all of them for add, and imports. The foreign key is returned unchanged,
        /// with a relationship mapped from it.
        /// </summary>
        internal static DBForeignKey CreateForeignKeyWithMappedRelationship()
        {
            var dbDatabase = new DBDatabase();
            string parentTableName = FireStarterModeller.Test.TestUtilsShared.GetRandomString();
            DBTable parentDBTable = new DBTable(parentTableName).ApproveForAdd();
            dbDatabase.Tables.Add(parentDBTable);
            string childTableName = FireStarterModeller.Test.TestUtilsShared.GetRandomString();
            DBTable childDBTable = new DBTable(childTableName).ApproveForAdd();
            dbDatabase.Tables.Add(childDBTable);
            var existingfbTableBuilder = new DBTableBuilder(parentDBTable);
            existingfbTableBuilder.AddPrimaryKeyColumn().ApproveForAdd();

            DBTableBuilder childTableBuilder = new DBTableBuilder(childDBTable);
            DBForeignKey dbForeignKey = childTableBuilder.AddForeignKey(FireStarterModeller.Test.TestUtilsShared.GetRandomString(), parentDBTable).ApproveForAdd();
            // Indexing [0] relies on AddForeignKey having created at least one foreign key column.
            // The entry and both of its columns are approved so the relationship's columns are
            // imported with it.
            dbForeignKey.ForeignKeyColumns[0].ApproveForAdd().ParentColumn.ApproveForAdd();
            dbForeignKey.ForeignKeyColumns[0].ApproveForAdd().RelatedColumn.ApproveForAdd();

            DMSolution dmSolution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            var dbChangesImporter = CreateDBChangesImporter(); ;

            dbChangesImporter.ImportDBChanges(dbDatabase, dmSolution);
            return dbForeignKey;
        }

        /// <summary>
        /// Takes an imported foreign key and points its first column's ParentColumn at a new column
        /// NewFKColumn. The foreign key then differs from its mapped relationship.
        /// </summary>
        internal static DBForeignKey CreateUpdatedForeignKeyWithMappedRelationship()
        {
            DBForeignKey dbForeignKey = CreateForeignKeyWithMappedRelationship();
            DBTable parentDBTable = dbForeignKey.ParentTable;
            // Returns the class created for the parent table by the import above; without that
            // import there would be no mapped class to add a property to.
            DMClass parentDMClass = parentDBTable.GetMappedDMClass();
            DBColumn addedColumn = new DBColumn("NewFKColumn");
            parentDBTable.Columns.Add(addedColumn);
            // The new column is added directly, not through an import, so a property mapped to it
            // is added by hand to keep the parent class consistent with the table.
            var addedProperty = new DMProperty { MappedDBColumn = addedColumn };
            parentDMClass.Properties.Add(addedProperty);
            dbForeignKey.ForeignKeyColumns[0].ParentColumn = addedColumn;
            return dbForeignKey;
        }

    }
}
