/*
 * NUnit tests checking that DBChangesImporter.ImportDBChanges acts on DB schema elements marked
 * with a pending Delete change: approved deletes remove the element and its mapped domain-model
 * object, and unapproved ones leave both in place. Each private helper builds a DBDatabase holding
 * one element approved for add and then runs a first import, so the element gets a mapped DM
 * class, property, object identity, unique constraint or relationship. Each test then marks that
 * element approved or unapproved for delete, checks its preconditions, and runs a second import on
 * the same database and solution. Tests must capture mapped DM objects before the second import,
 * because some links from the DB side are cleared by it.
 */
using System;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.Test.Base;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test;
using FireStarterModeller.Test.BO;
using Habanero.BO;
using NUnit.Framework;
using Habanero.Testability;
using Rhino.Mocks;

namespace Firestarter.DB_DomainModel.Logic.Test.DBChangesImporterTests
{
    /// <summary>
    /// Performs several test scenarios in which DB model elements have a change type 
    /// of delete. Elements can be of any persistent (DB) type.
    /// </summary>
    [TestFixture]
    public class TestDBChangesImporter_ChangeTypeIsDelete : TestBase
    {

        /// <summary>
        /// Creates a DBChangesImporter for unit testing purpose.<br/>
        /// DBChangesImporter is the class undertest.
        /// </summary>
        /// <returns></returns>
        private static DBChangesImporter CreateDBChangesImporter()
        {
            // A Rhino Mocks stub whose members return default values unless set up, so no real
            // DB-to-property-type mapping is done in these tests.
            IDBTypeToDMPropertyTypeMapper mapper = MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>();
            // Each importer gets its own factory and relationship name generator, so separate
            // importers in one test share no state through them.
            IDBToDMImporterFactory factory = new DBToDMImporterFactory(mapper, new RelationshipNameGenerator());
            // The importer gets all its element-level importers from this factory.
            return new DBChangesImporter(
                factory);
        }

        /// <summary>
        /// Create a <see cref="DBTable"/> with no mapped classes to use for various tests.
        /// </summary>
        /// <returns></returns>
        private static DBTable CreateTableWithoutMappedClass()
        {
            // The table is only added to the database and never imported, so it has no mapped
            // DMClass.
            DBDatabase database  = new DBDatabase();
            // ApproveForAdd returns the same table, which lets it be marked and stored in one
            // statement.
            DBTable table = new DBTable(TestUtilsShared.GetRandomString()).ApproveForAdd();
            database.Tables.Add(table);
            // The solution built here is not passed to any importer, so nothing links it to the
            // table.
            TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            return table;
        }
        
        /// <summary>
        /// Creates a <see cref="DBTable"/> with a mapped <see cref="DMClass"/> to use for various tests.
        /// </summary>
        /// <returns></returns>
        private static DBTable CreateTableWithMappedClass()
        {
            // The setup mirrors the previous helper, except that an import runs afterwards.
            DBDatabase database = new DBDatabase();
            DBTable table = new DBTable(TestUtilsShared.GetRandomString()).ApproveForAdd();
            database.Tables.Add(table);
            // This solution becomes the owner of the class that the first import maps to the
            // table.
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            // A fresh importer is used for the setup import, separate from the one each test
            // builds for its own run.
            DBChangesImporter changesImporter = CreateDBChangesImporter();
            // The setup import turns the add-approved table into a mapped DMClass, which the tests
            // later reach through table.GetMappedDMClass().
            changesImporter.ImportDBChanges(database, solution);

            return table;
        }

        /// <summary>
        /// Creates a <see cref="DBColumn"/> with a mapped <see cref="DMProperty"/> to use
        /// for various tests.
        /// </summary>
        /// <returns></returns>
        private static DBColumn CreateColumnWithMappedProperty()
        {
            DBDatabase database = new DBDatabase();
            // Here the table is approved for add on the next line while it is added to the
            // database; the result is the same as in the other helpers.
            DBTable table = new DBTable(TestUtilsShared.GetRandomString());
            database.Tables.Add(table.ApproveForAdd());
            DBTableBuilder builder = new DBTableBuilder(table);
            // The builder adds a primary key column to the table; .Column takes the DBColumn
            // itself from the returned builder result.
            DBColumn column = builder.AddPrimaryKeyColumn().Column;
            // Nullability is random, so the delete behaviour must not depend on it.
            column.Nullable = TestUtilsShared.GetRandomBoolean();
            // The column must be approved for add as well as the table, otherwise the setup import
            // would not give it a mapped property.
            column.ApproveForAdd();
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            // Declared as the interface, so the setup goes through IDBChangesImporter just as the
            // tests do.
            IDBChangesImporter importer = CreateDBChangesImporter();      
            importer.ImportDBChanges(database, solution);

            return column;
        }
        
        /// <summary>
        /// Creates a <see cref="DBPrimaryKey"/> with a mapped <see cref="DMObjectIdentity"/>
        /// to use for various tests.
        /// </summary>
        /// <returns></returns>
        private static DBPrimaryKey CreatePrimaryKeyWithMappedObjectIdentity()
        {
            DBDatabase database = new DBDatabase();
            DBTable table = new DBTable(TestUtilsShared.GetRandomString()).ApproveForAdd();
            database.Tables.Add(table);

            DBTableBuilder builder = new DBTableBuilder(table);
            // Both the primary key column entry and the column itself are approved, so the import
            // can build the mapped property and the object identity that uses it.
            builder.AddPrimaryKeyColumn().ApproveForAdd().Column.ApproveForAdd();
            // The primary key created by the builder is read from the table and approved, so the
            // import maps it to the class's DMObjectIdentity.
            DBPrimaryKey primaryKey = table.PrimaryKeyDB.ApproveForAdd();
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            DBChangesImporter changesImporter = CreateDBChangesImporter();      
            changesImporter.ImportDBChanges(database, solution);

            return primaryKey;
        }

        /// <summary>
        /// Creates a <see cref="DBKey"/> with a mapped <see cref="DMUniqueConstraint"/>
        /// to use for various tests.
        /// </summary>
        /// <returns></returns>
        private static DBKey CreateAlternateKeyWithMappedUniqueConstraint()
        {
            DBDatabase database = new DBDatabase();
            DBTable table = new DBTable(TestUtilsShared.GetRandomString()).ApproveForAdd();
            database.Tables.Add(table);
            DBTableBuilder builder = new DBTableBuilder(table);
            // A single unique-key column is added, which gives the table exactly one DBKey; the
            // tests assert Keys.Count is 1.
            builder.AddUniqueKeyColumn("ExistingAKColumn").ApproveForAdd();
            // Keys[0] is that only key, approved so the import maps it to one DMUniqueConstraint.
            DBKey key = table.Keys[0].ApproveForAdd();
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            
            DBChangesImporter changesImporter = CreateDBChangesImporter();      
            changesImporter.ImportDBChanges(database, solution);

            return key;
        }

        /// <summary>
        /// Creates a <see cref="DBForeignKey"/> with a mapped <see cref="DMRelationship"/>
        /// to use for various tests.
        /// </summary>
        /// <returns></returns>
        private static DBForeignKey CreateForeignKeyWithMappedRelationship()
        {
            DBDatabase database = new DBDatabase();
            // Random names keep the two tables distinct.
            string parentTableName = TestUtilsShared.GetRandomString();
            DBTable parentTable = new DBTable(parentTableName).ApproveForAdd();
            database.Tables.Add(parentTable);
            string childTableName = TestUtilsShared.GetRandomString();
            DBTable childTable = new DBTable(childTableName).ApproveForAdd();
            database.Tables.Add(childTable);
            // The parent table needs a primary key column for the foreign key to refer to.
            DBTableBuilder builder = new DBTableBuilder(parentTable);
            builder.AddPrimaryKeyColumn().ApproveForAdd();
            DBTableBuilder childTableBuilder = new DBTableBuilder(childTable);
            // The foreign key is built on the child table, pointing to the parent table, and
            // approved for add.
            DBForeignKey dbForeignKey =
                childTableBuilder.AddForeignKey(TestUtilsShared.GetRandomString(), parentTable).ApproveForAdd();
            // Both lines approve the first foreign key column and then, in turn, the column it
            // names as ParentColumn and the one it names as RelatedColumn, so the import can map
            // the key to a DMRelationship with one relationship property.
            dbForeignKey.ForeignKeyColumns[0].ApproveForAdd().ParentColumn.ApproveForAdd();
            // ForeignKeyColumns[0] is approved a second time here, on the same object as the line
            // above.
            dbForeignKey.ForeignKeyColumns[0].ApproveForAdd().RelatedColumn.ApproveForAdd();
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            DBChangesImporter changesImporter = CreateDBChangesImporter();      
            changesImporter.ImportDBChanges(database, solution);

            return dbForeignKey;
        }

        /// <summary>
        /// Approved table delete with a mapped class: both the table and its class must go.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBTables_ShouldDeleteApproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();

            // The helper's setup import has already run; ApproveForDelete then marks the table for
            // the second import.
            DBTable table = CreateTableWithMappedClass().ApproveForDelete();

            // The mapped class and its solution are taken before the import, since the table is
            // removed from the database by it.
            DMClass mappedClass = table.GetMappedDMClass();
            IDBDatabase database = table.Database;
            DMSolution solution = mappedClass.Solution as DMSolution;

            Assert.IsNotNull(solution);
            // With one table and one class, both counts are 1 before the import.
            Assert.That(solution.AllClasses.Count, Is.EqualTo(database.Tables.Count));
            // The table has no columns, so the mapped class starts with no properties.
            Assert.That(mappedClass.Properties.Count, Is.EqualTo(0));
            Assert.That(database.Tables.Count, Is.EqualTo(1));
            Assert.That(solution.DefaultAssembly, Is.Not.Null);
            // The solution must have its default assembly registered before the class can be
            // removed from it.
            Assert.That(solution.Assemblies.Contains(solution.DefaultAssembly));
            
            //---------------Execute Test ----------------------
            importer.ImportDBChanges(database, solution);
            //---------------Test Result -----------------------

            Assert.That(solution.AllClasses.Count, Is.EqualTo(0));
            // The table itself must also leave the database, not only the mapped class.
            Assert.That(database.Tables.Count, Is.EqualTo(0));
        }

        /// <summary>
        /// Fixed bug when you import a new db and then delete a table from the db:
        /// Abort due to GurdException the mappedClass was null.  It now just skips/ignores it.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBTables_WithNoMappedDMClass_ShouldDeleteApproved_FIXBUGBug884()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();

            // The table is marked for delete without ever having been imported, so it has no
            // mapped DMClass.
            DBTable table = CreateTableWithoutMappedClass().ApproveForDelete();

            IDBDatabase database = table.Database;
            // An unrelated empty solution is passed, so there is no class to remove.
            DMSolution solution = SolutionCreator.CreateSolution();

            Assert.IsNotNull(solution);
            Assert.That(database.Tables.Count, Is.EqualTo(1));
            // This confirms the precondition that the importer must cope with a table that has no
            // mapped class.
            Assert.IsNull(table.GetMappedDMClass());

            //---------------Execute Test ----------------------
            importer.ImportDBChanges(database, solution);
            //---------------Test Result -----------------------

            Assert.That(solution.AllClasses.Count, Is.EqualTo(0));
            // The table is still removed even though there was no class to delete.
            Assert.That(database.Tables.Count, Is.EqualTo(0));
        }

        /// <summary>
        /// An unapproved delete must change nothing on either side.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBTables_ShouldNotDeleteUnapproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();

            // UnApproveForDelete sets a pending Delete change that is not approved.
            DBTable table = CreateTableWithMappedClass().UnApproveForDelete();
            DMClass mappedClass = table.GetMappedDMClass();
            IDBDatabase database = table.Database;
            IDMSolution solution = mappedClass.Solution;

            // One class and one table exist before the import, and the same counts must hold after
            // it.
            Assert.That(solution.AllClasses.Count, Is.EqualTo(1));
            Assert.That(database.Tables.Count, Is.EqualTo(1));

            //---------------Execute Test ----------------------
            importer.ImportDBChanges(database, (DMSolution) solution);
            //---------------Test Result -----------------------

            Assert.That(solution.AllClasses.Count, Is.EqualTo(1));
            Assert.That(database.Tables.Count, Is.EqualTo(1));
            // The pending change must stay Delete and unapproved, so it can still be approved for
            // a later import.
            table.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Delete);
        }

        /// <summary>
        /// Approved column delete: the column and its mapped property go, while the table and class
        /// stay.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBProps_ShouldDeleteApproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();

            // The column comes from the single-column table of the helper, already mapped to a
            // DMProperty.
            DBColumn column = CreateColumnWithMappedProperty().ApproveForDelete();
            IDMProperty mappedDMProperty = column.GetMappedDMProperty();
            DBTable table = column.Table;
            IDBDatabase database = table.Database;
            // The class and solution are reached through the property before the import, which
            // deletes that property.
            IDMClass mappedClass = mappedDMProperty.Class;
            IDMSolution solution = mappedClass.Solution;

            Assert.That(solution.AllClasses.Count, Is.EqualTo(database.Tables.Count));
            // Before the import there is one property per column, and there is at least one
            // column.
            Assert.That(mappedClass.Properties.Count, Is.EqualTo(table.Columns.Count));
            Assert.That(table.Columns.Count, Is.Not.EqualTo(0));
            Assert.That(solution.DefaultAssembly, Is.Not.Null);

            //---------------Execute Test ----------------------
            importer.ImportDBChanges(database, (DMSolution) solution);
            //---------------Test Result -----------------------

            Assert.That(solution.AllClasses.Count, Is.EqualTo(database.Tables.Count));
            // The class still exists, since solution.AllClasses.Count still equals the unchanged
            // table count, but it has lost its only property.
            Assert.That(mappedClass.Properties.Count, Is.EqualTo(0));
            Assert.That(table.Columns.Count, Is.EqualTo(0));
        }

        /// <summary>
        /// Unapproved column delete: the column, its property and the pending change must all stay.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBProps_ShouldNotDeleteUnapproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();

            // The column stays in the table with a pending Delete that is not approved.
            DBColumn column = CreateColumnWithMappedProperty().UnApproveForDelete();
            IDMProperty mappedDMProperty = column.GetMappedDMProperty();
            DBTable table = column.Table;
            IDBDatabase database = table.Database;
            IDMClass mappedClass = mappedDMProperty.Class;
            DMSolution solution = (DMSolution) mappedClass.Solution;

            Assert.That(solution.AllClasses.Count, Is.EqualTo(database.Tables.Count));
            Assert.That(mappedClass.Properties.Count, Is.EqualTo(table.Columns.Count));
            Assert.That(table.Columns.Count, Is.Not.EqualTo(0));
            Assert.That(solution.DefaultAssembly, Is.Not.Null);
            //---------------Execute Test ----------------------
            importer.ImportDBChanges(database, solution);
            //---------------Test Result -----------------------
            Assert.That(solution.AllClasses.Count, Is.EqualTo(database.Tables.Count));
            Assert.That(mappedClass.Properties.Count, Is.EqualTo(table.Columns.Count));
            Assert.That(table.Columns.Count, Is.Not.EqualTo(0));
            // The column still carries the unapproved pending Delete after the import.
            column.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Delete);
        }
        
        /// <summary>
        /// Approved primary key delete: the object identity is detached and marked deleted, and the
        /// table loses its primary key.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBPrimaryKey_ShouldDeleteApproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();
            DBPrimaryKey dbPrimaryKey = CreatePrimaryKeyWithMappedObjectIdentity().ApproveForDelete();
            DBTable table = dbPrimaryKey.Table;
            DMClass mappedClass = table.GetMappedDMClass();
            // The identity is held in a local, because mappedClass.ObjectIdentity is null after
            // the import.
            DMObjectIdentity mappedObjectIdentity = mappedClass.ObjectIdentity;

            Assert.That(mappedObjectIdentity, Is.Not.Null);
            // The identity holds the property mapped to the key's first column, which confirms the
            // key really was mapped.
            Assert.That(mappedObjectIdentity.Properties.Contains(dbPrimaryKey.PrimaryKeyColumns[0].Column.GetMappedDMProperty()));

            //---------------Execute Test ----------------------
            importer.ImportDBChanges(table.Database, (DMSolution) mappedClass.Solution);
            //---------------Test Result -----------------------
            Assert.That(mappedClass.ObjectIdentity, Is.Null);
            // Status.IsDeleted shows that the identity object was marked deleted, not only
            // detached from the class.
            Assert.IsTrue(mappedObjectIdentity.Status.IsDeleted);
            // The DB side is cleared too: the table no longer has a primary key.
            Assert.IsNull(table.PrimaryKeyDB);
        }

        /// <summary>
        /// Unapproved primary key delete: the identity and the key must both survive.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBPrimaryKey_ShouldNotDeleteUnapproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();
            DBPrimaryKey dbPrimaryKey = CreatePrimaryKeyWithMappedObjectIdentity().UnApproveForDelete();
            DBTable table = dbPrimaryKey.Table;
            DMClass mappedClass = table.GetMappedDMClass();
            DMObjectIdentity mappedObjectIdentity = mappedClass.ObjectIdentity;

            Assert.That(mappedObjectIdentity, Is.Not.Null);
            Assert.That(mappedObjectIdentity.Properties.Contains(dbPrimaryKey.PrimaryKeyColumns[0].Column.GetMappedDMProperty()));

            //---------------Execute Test ----------------------
            importer.ImportDBChanges(table.Database, (DMSolution) mappedClass.Solution);
            //---------------Test Result -----------------------

            Assert.That(mappedClass.ObjectIdentity, Is.Not.Null);
            // The identity object is neither detached nor marked deleted.
            Assert.IsFalse(mappedObjectIdentity.Status.IsDeleted);
            Assert.IsNotNull(table.PrimaryKeyDB);
           
            dbPrimaryKey.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Delete);
        }
        
        /// <summary>
        /// Approved alternate key delete: the unique constraint and the key are removed and both
        /// marked deleted.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBKey_ShouldDeleteApproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();
            DBKey dbKey = CreateAlternateKeyWithMappedUniqueConstraint().ApproveForDelete();
            DBTable table = dbKey.Table;
            DMClass mappedClass = table.GetMappedDMClass();
            // The constraint is read before the import, so it can still be checked after it leaves
            // the class's collection.
            DMUniqueConstraint mappedUniqueConstraint = mappedClass.UniqueConstraints[0];
            Assert.That(mappedClass.UniqueConstraints.Count, Is.EqualTo(1));
            Assert.That(mappedUniqueConstraint, Is.Not.Null);
            Assert.That(mappedUniqueConstraint.Properties.Contains(dbKey.KeyColumns[0].Column.GetMappedDMProperty()));
            Assert.That(table.Keys.Count, Is.EqualTo(1));

            //---------------Execute Test ----------------------
            importer.ImportDBChanges(table.Database, (DMSolution) mappedClass.Solution);
            //---------------Test Result -----------------------
            Assert.AreEqual(0, mappedClass.UniqueConstraints.Count);
            // The removed constraint is marked deleted, not only taken out of the collection.
            Assert.IsTrue(mappedUniqueConstraint.Status.IsDeleted);
            Assert.AreEqual(0, table.Keys.Count);
            // The DBKey object is marked deleted as well as being removed from table.Keys.
            Assert.IsTrue(dbKey.Status.IsDeleted);
        }

        /// <summary>
        /// Unapproved alternate key delete: the key and constraint counts stay at 1.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBKey_ShouldNotDeleteUnapproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();
            DBKey dbKey = CreateAlternateKeyWithMappedUniqueConstraint().UnApproveForDelete();
            DBTable table = dbKey.Table;
            DMClass mappedClass = table.GetMappedDMClass();
            DMUniqueConstraint mappedUniqueConstraint = mappedClass.UniqueConstraints[0];

            Assert.That(mappedClass.UniqueConstraints.Count, Is.EqualTo(1));
            Assert.That(mappedUniqueConstraint, Is.Not.Null);
            Assert.That(mappedUniqueConstraint.Properties.Contains(dbKey.KeyColumns[0].Column.GetMappedDMProperty()));
            Assert.That(table.Keys.Count, Is.EqualTo(1));

            //---------------Execute Test ----------------------
            importer.ImportDBChanges(table.Database, (DMSolution) mappedClass.Solution);
            //---------------Test Result -----------------------

            Assert.That(mappedClass.UniqueConstraints.Count, Is.EqualTo(1));
            Assert.That(table.Keys.Count, Is.EqualTo(1));
            // The key keeps its unapproved pending Delete.
            dbKey.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Delete);
        }

        /// <summary>
        /// Approved foreign key delete: the key leaves the table and the mapped relationship loses
        /// its relationship property.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBForeignKey_ShouldDeleteApproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();
   
            DBForeignKey dbForeignKey = CreateForeignKeyWithMappedRelationship().ApproveForDelete();
            // The table checked here is the one the key reports as ParentTable; the assertion of
            // one foreign key on it ties it to this key.
            DBTable table = dbForeignKey.ParentTable;
            DMClass mappedClass = table.GetMappedDMClass();
            // The relationship is taken before the import, while the key is still mapped to it.
            DMRelationship mappedRelationship = dbForeignKey.GetMappedDMRelationship();
            Assert.AreEqual(1, mappedRelationship.RelationshipProperties.Count);
            Assert.AreEqual(1, table.ForeignKeys.Count);

            //---------------Execute Test ----------------------
            importer.ImportDBChanges(table.Database, (DMSolution) mappedClass.Solution);
            //---------------Test Result -----------------------
            Assert.AreEqual(0, mappedRelationship.RelationshipProperties.Count);
            // Only the relationship's properties are checked on the DM side; the relationship
            // object itself is still in use through the local reference.
            Assert.AreEqual(0, table.ForeignKeys.Count);
        }

        /// <summary>
        /// Unapproved foreign key delete: the key and its relationship property both remain.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_DeletedDBForeignKey_ShouldNotDeleteUnapproved()
        {
            //---------------Set up test pack-------------------
            IDBChangesImporter importer = CreateDBChangesImporter();

            DBForeignKey dbForeignKey = CreateForeignKeyWithMappedRelationship().UnApproveForDelete();
            DBTable table = dbForeignKey.ParentTable;
            DMClass mappedClass = table.GetMappedDMClass();
            DMRelationship mappedRelationship = dbForeignKey.GetMappedDMRelationship();
            Assert.AreEqual(1, mappedRelationship.RelationshipProperties.Count);
            Assert.AreEqual(1, table.ForeignKeys.Count);

            //---------------Execute Test ----------------------
            importer.ImportDBChanges(table.Database, (DMSolution) mappedClass.Solution);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, mappedRelationship.RelationshipProperties.Count);
            Assert.AreEqual(1, table.ForeignKeys.Count);
            // The foreign key keeps its unapproved pending Delete after the import.
            dbForeignKey.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Delete);
        }

    }
}
