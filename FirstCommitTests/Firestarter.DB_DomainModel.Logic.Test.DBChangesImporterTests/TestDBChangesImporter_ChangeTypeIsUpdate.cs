/*
 * NUnit tests check how DBChangesImporter.ImportDBChanges handles database objects whose pending
 * change type is Update: tables, columns, primary keys, alternate keys and foreign keys that are
 * already mapped to a domain-model class, property, object identity, unique constraint or
 * relationship. Each test builds its fixture through TestUtilsDBChangesImporter and marks it
 * approved or unapproved for update. It records the mapped domain object's state, runs the import
 * over the table's database and the class's solution, then checks that domain object again.
 * Approved items must carry database values across and end approved with no pending change, while
 * unapproved items must leave the domain model untouched and keep their pending Update. The last
 * six tests plug in a stubbed importer factory that reports chosen messages, and check that those
 * messages come back as error-level results tied to the database object.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using FireStarter.Base;
using FireStarterModeller.BO;
using System.Linq;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.BO.Test;
using FireStarterModeller.Test.BO.Test;
using Habanero.Base;
using NUnit.Framework;
using Rhino.Mocks;
#endregion

namespace Firestarter.DB_DomainModel.Logic.Test.DBChangesImporterTests
{
    /// <summary>
    /// The fixture has no fields. Each test creates its own importer and its own fixture objects,
    /// so no test depends on data another test built through this class.
    /// </summary>
    [TestFixture]
    public class TestDBChangesImporter_ChangeTypeIsUpdate : TestBase
    {

        /// <summary>
        /// Approved table update. The class already mapped to the table must receive the table
        /// comment as its description.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBTables_ShouldUpdateApproved()
        {
            //---------------Set up test pack-------------------
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();
            // ApproveForUpdate is chained onto the fixture and returns the same table. The
            // approval is therefore in place before the mapped class is read or the import runs.
            var dbTable = TestUtilsDBChangesImporter.CreateUpdatedTableWithMappedClass().ApproveForUpdate();
            var dmClass = dbTable.GetMappedDMClass();
            // The description starts null. After the import it must equal TableComment, which
            // shows the comment was copied onto the existing class.
            Assert.That(dmClass.ClassDescription, Is.Null);
            //---------------Execute Test ----------------------
            databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.That(dmClass.ClassDescription, Is.EqualTo(dbTable.TableComment));
            // A successful update is consumed: the table is approved again and no longer carries a
            // pending change type.
            dbTable.AssertIsBackToApprovedAndPendingChangeTypeIsNone();
        }
        /// <summary>
        /// Same fixture as the approved table test but unapproved. The class description must stay
        /// null and the table's pending Update must survive the import.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBTables_ShouldNotUpdateUnapproved()
        {
            //---------------Set up test pack-------------------
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();
            // UnApproveForUpdate keeps the Update change pending but marks it as not approved, so
            // the importer must skip it.
            var dbTable = TestUtilsDBChangesImporter.CreateUpdatedTableWithMappedClass().UnApproveForUpdate();
            var dmClass = dbTable.GetMappedDMClass();
            // Taken together with the null check after the import, this shows the table comment
            // was never copied.
            Assert.That(dmClass.ClassDescription, Is.Null);
            //---------------Execute Test ----------------------
            databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.That(dmClass.ClassDescription, Is.Null);
            // expected for the table, and its children (indexes and columns) to remain unchanged
            dbTable.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Update);
        }

        /// <summary>
        /// Approved column update. Four fields of the mapped property must be synchronised:
        /// Description from Comment, PropertyType from the type mapper, AutoIncrementing from
        /// IsAutoIncrementing, and Compulsory as the inverse of Nullable.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBProps_ShouldUpdateApproved()
        {
            //---------------Set up test pack-------------------
            var dbColumn = TestUtilsDBChangesImporter.CreateUpdatedColumnWithMappedProperty().ApproveForUpdate();
            // The property mapped to the column is captured before the import, so every check
            // afterwards is made on that same instance.
            var dmProperty = dbColumn.GetMappedDMProperty();
            // The type mapper is a stub, so the test decides which DMPropertyType the importer
            // gets back.
            var dbTypeToDMPropertyTypeMapper = MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>();
            // This is a fresh instance, so the reference comparison after the import can only
            // match if the importer used the mapper's result.
            var dmPropertyType = new DMPropertyType();
            // The stub returns dmPropertyType only for this exact data type together with 38. If
            // the importer asks with other arguments, the stub hands back its default and the
            // SameAs check below fails.
            dbTypeToDMPropertyTypeMapper.Stub(t => t.GetDMPropertyType(dbColumn.DataType, 38)).Return(dmPropertyType);
            // The importer is built after the stub is configured and is handed the stub, so this
            // is the mapper the import consults.
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter(dbTypeToDMPropertyTypeMapper);

            // Every precondition differs from what the column implies, so each check after the
            // import proves a real change. For example, a column with Nullable false implies
            // Compulsory true, and the property starts with Compulsory not true.
            Assert.That(dmProperty.Description, Is.Null);
            Assert.That(dmProperty.PropertyType, Is.Not.SameAs(dmPropertyType));
            Assert.That(dmProperty.AutoIncrementing, Is.Not.EqualTo(dbColumn.IsAutoIncrementing));
            Assert.That(dmProperty.Compulsory, Is.Not.EqualTo(!dbColumn.Nullable));
            // The ordinal position starts at 1 and is checked again afterwards. Updating a column
            // must not renumber its property.
            Assert.That(dmProperty.OrdinalPosition, Is.EqualTo(1));
            //---------------Execute Test ----------------------
            // Update the dm types for table, column and property
            databaseImporter.ImportDBChanges(dbColumn.Table.Database, dmProperty.Class.Solution);
            //---------------Test Result -----------------------

            Assert.That(dmProperty.Description, Is.EqualTo(dbColumn.Comment));
            // Reference equality: the property must hold the very instance the stubbed mapper
            // returned, not an equal copy.
            Assert.That(dmProperty.PropertyType, Is.SameAs(dmPropertyType));
            Assert.That(dmProperty.AutoIncrementing, Is.EqualTo(dbColumn.IsAutoIncrementing));
            // Compulsory is compared with the negation of Nullable. A nullable column gives a
            // non-compulsory property, and vice versa.
            Assert.That(dmProperty.Compulsory, Is.EqualTo(!dbColumn.Nullable));
            Assert.That(dmProperty.OrdinalPosition, Is.EqualTo(1));
            // After the column's update is applied it returns to approved with no pending change.
            dbColumn.AssertIsBackToApprovedAndPendingChangeTypeIsNone();
        }
        /// <summary>
        /// Unapproved column update. Every property field checked in the approved test must keep
        /// its starting value.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBProps_ShouldNotUpdateUnapproved()
        {
            //---------------Set up test pack-------------------
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();
            // The column is left unapproved, so the importer must not analyse it or copy anything
            // onto its property.
            var dbColumn = TestUtilsDBChangesImporter.CreateUpdatedColumnWithMappedProperty().UnApproveForUpdate();
            var dmProperty = dbColumn.GetMappedDMProperty();
            var dbTypeToDMPropertyTypeMapper = MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>();
            var dmPropertyType = new DMPropertyType();
            dbTypeToDMPropertyTypeMapper.Stub(t => t.GetDMPropertyType(dbColumn.DataType, null)).Return(dmPropertyType);

            // These preconditions match the approved test exactly, so finding the same values
            // after the import shows that nothing was copied.
            Assert.That(dmProperty.Description, Is.Null);
            Assert.That(dmProperty.PropertyType, Is.Not.SameAs(dmPropertyType));
            Assert.That(dmProperty.AutoIncrementing, Is.Not.EqualTo(dbColumn.IsAutoIncrementing));
            Assert.That(dmProperty.Compulsory, Is.Not.EqualTo(!dbColumn.Nullable));
            Assert.That(dmProperty.OrdinalPosition, Is.EqualTo(1));
            //---------------Execute Test ----------------------
            // Update the dm types for table, column and property
            databaseImporter.ImportDBChanges(dbColumn.Table.Database, dmProperty.Class.Solution);
            //---------------Test Result -----------------------

            Assert.That(dmProperty.Description, Is.Null);
            // The property type is still not the new instance, and the description, auto-increment
            // and compulsory values remain unequal to the column's.
            Assert.That(dmProperty.PropertyType, Is.Not.SameAs(dmPropertyType));
            Assert.That(dmProperty.AutoIncrementing, Is.Not.EqualTo(dbColumn.IsAutoIncrementing));
            Assert.That(dmProperty.Compulsory, Is.Not.EqualTo(!dbColumn.Nullable));
            // The ordinal position is unchanged here as well.
            Assert.That(dmProperty.OrdinalPosition, Is.EqualTo(1));
            // Expected to be unapproved for the domain because the property / column should not have been anaylsed and not saved,
            // becasue it was unapproved
            dbColumn.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Update);
        }

        /// <summary>
        /// Approved primary key update. The class keeps its ObjectIdentity instance, but that
        /// identity's single property must become the one mapped to the key's first column.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBPrimaryKey_ShouldUpdateApproved()
        {
            //---------------Set up test pack-------------------
            var dbPrimaryKey = TestUtilsDBChangesImporter.CreateUpdatedPrimaryKeyWithMappedObjectIdentity().ApproveForUpdate();
            var dbTable = dbPrimaryKey.Table;// Set up of test always guarantees that columns are contained in the OI guaranteeing the OI came from this PK
            var dmClass = dbTable.GetMappedDMClass();
            // The identity is captured before the import, so the SameAs check afterwards proves it
            // was updated in place rather than replaced.
            var dmObjectIdentity = dmClass.ObjectIdentity;
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();

            Assert.That(dmObjectIdentity, Is.Not.Null);
            Assert.AreEqual(1, dmObjectIdentity.Properties.Count);
            // Before the import, the identity holds exactly one property, and it is not the
            // property mapped to the key column.
            Assert.IsFalse(dmObjectIdentity.Properties.Contains(dbPrimaryKey.PrimaryKeyColumns[0].Column.GetMappedDMProperty()));
            //---------------Execute Test ----------------------
            databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.That(dmClass.ObjectIdentity, Is.SameAs(dmObjectIdentity));
            // The count is still 1 and the key column's property is now present, so the old member
            // was swapped out rather than kept alongside the new one.
            Assert.AreEqual(1, dmObjectIdentity.Properties.Count);
            Assert.IsTrue(dmObjectIdentity.Properties.Contains(dbPrimaryKey.PrimaryKeyColumns[0].Column.GetMappedDMProperty()));
            // Once the key update is applied, the key returns to approved with no pending change.
            dbPrimaryKey.AssertIsBackToApprovedAndPendingChangeTypeIsNone();
        }
        /// <summary>
        /// Unapproved primary key update. The identity must keep both its instance and its original
        /// single property.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBPrimaryKey_ShouldNotUpdateUnapproved()
        {
            //---------------Set up test pack-------------------
            var dbPrimaryKey = TestUtilsDBChangesImporter.CreateUpdatedPrimaryKeyWithMappedObjectIdentity().UnApproveForUpdate();
            var dbTable = dbPrimaryKey.Table;// Set up of test always guarantees that columns are contained in the OI guaranteeing the OI came from this PK
            var dmClass = dbTable.GetMappedDMClass();
            var dmObjectIdentity = dmClass.ObjectIdentity;
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();

            Assert.That(dmObjectIdentity, Is.Not.Null);
            Assert.AreEqual(1, dmObjectIdentity.Properties.Count);
            Assert.IsFalse(dmObjectIdentity.Properties.Contains(dbPrimaryKey.PrimaryKeyColumns[0].Column.GetMappedDMProperty()));
            //---------------Execute Test ----------------------
            databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.That(dmClass.ObjectIdentity, Is.SameAs(dmObjectIdentity));
            Assert.AreEqual(1, dmObjectIdentity.Properties.Count);
            // The membership is unchanged: the key column's mapped property is still absent from
            // the identity.
            Assert.IsFalse(dmObjectIdentity.Properties.Contains(dbPrimaryKey.PrimaryKeyColumns[0].Column.GetMappedDMProperty()));
            // Because the key was skipped, its Update stays pending and unapproved.
            dbPrimaryKey.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Update);
        }

        /// <summary>
        /// Approved alternate key update. It targets the class's only unique constraint.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBKey_ShouldUpdateApproved()
        {
            //---------------Set up test pack-------------------
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();
            var dbKey = TestUtilsDBChangesImporter.CreateUpdatedAlternateKeyWithMappedUniqueConstraint().ApproveForUpdate();
            var dbTable = dbKey.Table;// Set up of test always guarantees that columns are contained in the OI guaranteeing the OI came from this PK
            var dmClass = dbTable.GetMappedDMClass();
            // The first unique constraint is taken as the one mapped from the key. The count check
            // that follows confirms there is exactly one.
            var dmUniqueConstraint = dmClass.UniqueConstraints[0];
            Assert.That(dmClass.UniqueConstraints.Count, Is.EqualTo(1));
            Assert.That(dmUniqueConstraint, Is.Not.Null);
            // Before the import, the constraint does not yet contain the property mapped to the
            // key's first column.
            Assert.IsFalse(dmUniqueConstraint.Properties.Contains(dbKey.KeyColumns[0].Column.GetMappedDMProperty()));
            // The table has only one key, so the import has just this key to process.
            Assert.That(dbTable.Keys.Count, Is.EqualTo(1));
            //---------------Execute Test ----------------------
            databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------

            Assert.AreEqual(1, dmClass.UniqueConstraints.Count);
            // Both the count and the instance are unchanged. The import modifies the existing
            // constraint instead of adding or replacing one.
            Assert.That(dmClass.UniqueConstraints[0], Is.SameAs(dmUniqueConstraint));
            Assert.AreEqual(1, dmUniqueConstraint.Properties.Count);
            // The constraint now holds exactly one property, and it is the key column's mapped
            // property, so its previous member was replaced.
            Assert.IsTrue(dmUniqueConstraint.Properties.Contains(dbKey.KeyColumns[0].Column.GetMappedDMProperty()));
            // The applied key update returns the key to approved with no pending change.
            dbKey.AssertIsBackToApprovedAndPendingChangeTypeIsNone();
        }
        /// <summary>
        /// Unapproved alternate key update. The unique constraint must keep its count and its
        /// original membership.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBKey_ShouldNotUpdateUnapproved()
        {
            //---------------Set up test pack-------------------
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();
            var dbKey = TestUtilsDBChangesImporter.CreateUpdatedAlternateKeyWithMappedUniqueConstraint().UnApproveForUpdate();
            var dbTable = dbKey.Table;// Set up of test always guarantees that columns are contained in the OI guaranteeing the OI came from this PK
            var dmClass = dbTable.GetMappedDMClass();
            var dmUniqueConstraint = dmClass.UniqueConstraints[0];
            Assert.That(dmClass.UniqueConstraints.Count, Is.EqualTo(1));
            Assert.That(dmUniqueConstraint, Is.Not.Null);
            Assert.IsFalse(dmUniqueConstraint.Properties.Contains(dbKey.KeyColumns[0].Column.GetMappedDMProperty()));
            Assert.That(dbTable.Keys.Count, Is.EqualTo(1));
            //---------------Execute Test ----------------------
            databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------

            Assert.That(dmClass.UniqueConstraints.Count, Is.EqualTo(1));
            Assert.That(dmUniqueConstraint, Is.Not.Null);
            // The key column's property is still missing from the constraint, so the skipped
            // update changed nothing.
            Assert.IsFalse(dmUniqueConstraint.Properties.Contains(dbKey.KeyColumns[0].Column.GetMappedDMProperty()));
            Assert.That(dbTable.Keys.Count, Is.EqualTo(1));
            // The key remains unapproved with Update still pending.
            dbKey.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Update);
        }

        /// <summary>
        /// Approved foreign key update. The class mapped to the foreign key's parent table owns the
        /// relationship being checked.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBForeignKey_ShouldUpdateApproved()
        {
            //---------------Set up test pack-------------------
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();
            var foreignKey = TestUtilsDBChangesImporter.CreateUpdatedForeignKeyWithMappedRelationship().ApproveForUpdate();
            // ParentTable is the table that holds the foreign key. The class mapped to it is the
            // owner of the relationship.
            var dbTable = foreignKey.ParentTable;// Set up of test always guarantees that columns are contained in the OI guaranteeing the OI came from this PK
            var dmClass = dbTable.GetMappedDMClass();
            // The relationship is looked up from the foreign key itself and is compared later
            // against the class's only owner relationship.
            var dmRelationship = foreignKey.GetMappedDMRelationship();
            Assert.That(dmClass.OwnerRelationships.Count, Is.EqualTo(1));
            Assert.That(dmRelationship, Is.Not.Null);
            Assert.AreEqual(1, dmRelationship.RelationshipProperties.Count);
            // Exists with ReferenceEquals checks object identity, so the owner property must be
            // exactly the DMProperty instance mapped to the key's first parent column.
            Assert.IsFalse(dmRelationship.RelationshipProperties.Exists(
                relationshipProperty => ReferenceEquals(relationshipProperty.OwnerProperty,
                                                        foreignKey.ForeignKeyColumns[0].ParentColumn.GetMappedDMProperty())));
            // The parent table has a single foreign key, matching the class's single owner
            // relationship.
            Assert.That(dbTable.ForeignKeys.Count, Is.EqualTo(1));
            //---------------Execute Test ----------------------
            databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.That(dmClass.OwnerRelationships.Count, Is.EqualTo(1));
            // It is the same relationship instance, so the import updated it in place.
            Assert.That(dmClass.OwnerRelationships[0], Is.SameAs(dmRelationship));
            Assert.AreEqual(1, dmRelationship.RelationshipProperties.Count);
            // Afterwards the relationship still has one property, and its owner property is the
            // parent column's mapped property.
            Assert.IsTrue(dmRelationship.RelationshipProperties.Exists(relationshipProperty => ReferenceEquals(relationshipProperty.OwnerProperty, foreignKey.ForeignKeyColumns[0].ParentColumn.GetMappedDMProperty())));
            // After the update is applied, the foreign key is approved with no pending change.
            foreignKey.AssertIsBackToApprovedAndPendingChangeTypeIsNone();
        }
        /// <summary>
        /// Unapproved foreign key update. The relationship's single property must keep its original
        /// owner property.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_UpdatedDBForeignKey_ShouldNotUpdateUnapproved()
        {
            //---------------Set up test pack-------------------
            var databaseImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();
            var foreignKey = TestUtilsDBChangesImporter.CreateUpdatedForeignKeyWithMappedRelationship().UnApproveForUpdate();
            var dbTable = foreignKey.ParentTable;// Set up of test always guarantees that columns are contained in the OI guaranteeing the OI came from this PK
            var dmClass = dbTable.GetMappedDMClass();
            var dmRelationship = foreignKey.GetMappedDMRelationship();
            Assert.That(dmClass.OwnerRelationships.Count, Is.EqualTo(1));
            Assert.That(dmRelationship, Is.Not.Null);
            Assert.AreEqual(1, dmRelationship.RelationshipProperties.Count);
            Assert.IsFalse(dmRelationship.RelationshipProperties.Exists(
                relationshipProperty => ReferenceEquals(relationshipProperty.OwnerProperty,
                                                        foreignKey.ForeignKeyColumns[0].ParentColumn.GetMappedDMProperty())));
            Assert.That(dbTable.ForeignKeys.Count, Is.EqualTo(1));
            //---------------Execute Test ----------------------
            databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.That(dmClass.OwnerRelationships.Count, Is.EqualTo(1));
            Assert.That(dmRelationship, Is.Not.Null);
            Assert.AreEqual(1, dmRelationship.RelationshipProperties.Count);
            // No relationship property points at the parent column's mapped property, so nothing
            // was copied across.
            Assert.IsFalse(dmRelationship.RelationshipProperties.Exists(relationshipProperty => ReferenceEquals(relationshipProperty.OwnerProperty, foreignKey.ForeignKeyColumns[0].ParentColumn.GetMappedDMProperty())));
            Assert.That(dbTable.ForeignKeys.Count, Is.EqualTo(1));
            // The foreign key stays unapproved with Update pending.
            foreignKey.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Update);
        }

        /// <summary>
        /// Success path through a stubbed factory. The object-identity importer reports no
        /// messages, so ImportDBChanges must return an empty error list.
        /// </summary>
        [Test]
        public void Test_ImportDB_NewDBPrimaryKey_WhenSuccessful_ShouldReturnNoErrors()
        {
            //---------------Set up test pack-------------------
            var dbPrimaryKey = TestUtilsDBChangesImporter.CreateUpdatedPrimaryKeyWithMappedObjectIdentity().ApproveForUpdate();
            var dbTable = dbPrimaryKey.Table;
            var dmClass = dbTable.GetMappedDMClass();
            var messages = new List<string>();
            // The standard factory stub provides the importers that DBChangesImporter draws on.
            // Only the object-identity importer is customised on the next line.
            var factory = TestUtilsDBChangesImporter.CreateStandardImporterFactoryStub();
            // The given list decides what the stubbed object-identity importer reports for this
            // primary key. An empty list stands for success.
            TestUtilsDBChangesImporter.SetupFactoryWithObjectIdentityImporterErrorMessages(factory, dbPrimaryKey, messages);
            // The importer is constructed directly from the factory so that the stubbed importers
            // are the ones used.
            var databaseImporter = new DBChangesImporter(factory);
            //--------------------Assert PreConditions----------------
            Assert.AreEqual(0, messages.Count);

            //---------------Execute Test ----------------------
            var errors = databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.AreEqual(0, errors.Count);
        }
        /// <summary>
        /// Failure path. One message reported by the object-identity importer must come back as one
        /// error-level result.
        /// </summary>
        [Test]
        public void Test_ImportDB_NewDBPrimaryKey_WhenHasErrors_ShouldReturnErrors()
        {
            //---------------Set up test pack-------------------
            var dbPrimaryKey = TestUtilsDBChangesImporter.CreateUpdatedPrimaryKeyWithMappedObjectIdentity().ApproveForUpdate();
            var dbTable = dbPrimaryKey.Table;
            var dmClass = dbTable.GetMappedDMClass();
            // The text is random, so matching it afterwards proves the message is passed through
            // unchanged rather than replaced with a fixed text.
            var message = FireStarterModeller.Test.TestUtilsShared.GetRandomString();
            var messages = new List<string> {message};
            var factory = TestUtilsDBChangesImporter.CreateStandardImporterFactoryStub();
            TestUtilsDBChangesImporter.SetupFactoryWithObjectIdentityImporterErrorMessages(factory, dbPrimaryKey, messages);
            var databaseImporter = new DBChangesImporter(factory);
            //--------------------Assert PreConditions----------------
            Assert.AreEqual(1, messages.Count);
            //---------------Execute Test ----------------------
            var errors = databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.That(errors.Count, Is.EqualTo(1));
            // The error must point to the very primary key object whose import produced the
            // message.
            Assert.That(errors[0].BusinessObject, Is.SameAs(dbPrimaryKey));
            Assert.That(errors[0].Message, Is.EqualTo(message));
            // Messages from the sub-importer surface at ErrorLevel.Error.
            Assert.That(errors[0].Level, Is.EqualTo(ErrorLevel.Error));
            // Unlike the success tests, the key stays approved with Update still pending. A failed
            // import does not clear the pending change.
            dbPrimaryKey.AssertIsApprovedAndPendingChangeTypeIs(ChangeType.Update);
        }

        /// <summary>
        /// Success path for an alternate key. The unique-constraint importer reports nothing, so no
        /// errors are returned.
        /// </summary>
        [Test]
        public void Test_ImportDB_NewDBKey_WhenSuccessful_ShouldReturnNoErrors()
        {
            //---------------Set up test pack-------------------
            var dbKey = TestUtilsDBChangesImporter.CreateUpdatedAlternateKeyWithMappedUniqueConstraint().ApproveForUpdate();
            var dbTable = dbKey.Table;
            var dmClass = dbTable.GetMappedDMClass();
            var messages = new List<string>();
            var factory = TestUtilsDBChangesImporter.CreateStandardImporterFactoryStub();
            // The empty list fixes the stubbed unique-constraint importer's output for this key.
            TestUtilsDBChangesImporter.SetupFactoryWithUniqueConstraintImporterErrorMessages(factory, dbKey, messages);
            var databaseImporter = new DBChangesImporter(factory);
            //--------------------Assert PreConditions----------------
            Assert.AreEqual(0, messages.Count);
            //---------------Execute Test ----------------------
            var errors = databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.AreEqual(0, errors.Count);
        }
        /// <summary>
        /// Failure path for an alternate key. The one reported message becomes one error tied to
        /// the key.
        /// </summary>
        [Test]
        public void Test_ImportDB_NewDBKey_WhenHasErrors_ShouldReturnErrors()
        {
            //---------------Set up test pack-------------------
            var dbKey = TestUtilsDBChangesImporter.CreateUpdatedAlternateKeyWithMappedUniqueConstraint().ApproveForUpdate();
            var dbTable = dbKey.Table;
            var dmClass = dbTable.GetMappedDMClass();
            var message = FireStarterModeller.Test.TestUtilsShared.GetRandomString();
            var messages = new List<string> { message };
            var factory = TestUtilsDBChangesImporter.CreateStandardImporterFactoryStub();
            // The list holds the single random message that the stubbed unique-constraint importer
            // reports for this key.
            TestUtilsDBChangesImporter.SetupFactoryWithUniqueConstraintImporterErrorMessages(factory, dbKey, messages);
            var databaseImporter = new DBChangesImporter(factory);
            //--------------------Assert PreConditions----------------
            Assert.AreEqual(1, messages.Count);
            //---------------Execute Test ----------------------
            var errors = databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, errors.Count);
            // The error references the same key object that was set up on the factory.
            Assert.That(errors[0].BusinessObject, Is.SameAs(dbKey));
            Assert.That(errors[0].Message, Is.EqualTo(message));
            Assert.That(errors[0].Level, Is.EqualTo(ErrorLevel.Error));
            // After the error the key is still approved with Update pending, so its change is not
            // marked as done.
            dbKey.AssertIsApprovedAndPendingChangeTypeIs(ChangeType.Update);
        }

        /// <summary>
        /// Success path for a foreign key. The relationship importer reports nothing, so the error
        /// list is empty.
        /// </summary>
        [Test]
        public void Test_ImportDB_NewDBForeignKey_WhenSuccessful_ShouldReturnNoErrors()
        {
            //---------------Set up test pack-------------------
            var dbForeignKey = TestUtilsDBChangesImporter.CreateUpdatedForeignKeyWithMappedRelationship().ApproveForUpdate();
            var dbTable = dbForeignKey.ParentTable;
            var dmClass = dbTable.GetMappedDMClass();
            var messages = new List<string>();
            var factory = TestUtilsDBChangesImporter.CreateStandardImporterFactoryStub();
            // The empty list fixes the stubbed relationship importer's output for this foreign
            // key.
            TestUtilsDBChangesImporter.SetupFactoryWithRelationshipImporterErrorMessages(factory, dbForeignKey, messages);
            var databaseImporter = new DBChangesImporter(factory);
            //--------------------Assert PreConditions----------------
            Assert.AreEqual(0, messages.Count);
            //---------------Execute Test ----------------------
            var errors = databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.AreEqual(0, errors.Count);
        }
        /// <summary>
        /// Failure path for a foreign key. One reported message must come back as one error-level
        /// result for that key.
        /// </summary>
        [Test]
        public void Test_ImportDB_NewDBForeignKey_WhenHasErrors_ShouldReturnErrors()
        {
            //---------------Set up test pack-------------------
            var dbForeignKey = TestUtilsDBChangesImporter.CreateUpdatedForeignKeyWithMappedRelationship().ApproveForUpdate();
            var dbTable = dbForeignKey.ParentTable;
            var dmClass = dbTable.GetMappedDMClass();
            var message = FireStarterModeller.Test.TestUtilsShared.GetRandomString();
            var messages = new List<string> { message };
            var factory = TestUtilsDBChangesImporter.CreateStandardImporterFactoryStub();
            // The list holds the single random message that the stubbed relationship importer
            // reports for this foreign key.
            TestUtilsDBChangesImporter.SetupFactoryWithRelationshipImporterErrorMessages(factory, dbForeignKey, messages);
            var databaseImporter = new DBChangesImporter(factory);
            //--------------------Assert PreConditions----------------
            Assert.AreEqual(1, messages.Count);
            //---------------Execute Test ----------------------
            var errors = databaseImporter.ImportDBChanges(dbTable.Database, dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, errors.Count);
            // The error references the same foreign key object that was passed to the factory
            // setup.
            Assert.That(errors[0].BusinessObject, Is.SameAs(dbForeignKey));
            Assert.That(errors[0].Message, Is.EqualTo(message));
            Assert.That(errors[0].Level, Is.EqualTo(ErrorLevel.Error));
            // The foreign key stays approved with Update pending after the failed import, matching
            // the other failure tests.
            dbForeignKey.AssertIsApprovedAndPendingChangeTypeIs(ChangeType.Update);
        }
    }
}
