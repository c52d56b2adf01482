using System;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.DB.Schema.Logic.Util;
using Firestarter.DB_DomainModel.Logic.BO;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic.BO;
using Habanero.BO;
using Habanero.Base;
using Habanero.Smooth;
using Habanero.Testability;
using Habanero.Util;
using NUnit.Framework;
using Rhino.Mocks;

namespace Firestarter.DB_DomainModel.Logic.Test.DBChangesImporterTests
{
    /// <summary>
    /// This will test that the Database Schema importer is able to read in Database changes that have a type of rename correctly.
    /// 
    /// The Affected Database Changes Read in are DBTable and DBColumn.
    /// 
    /// The Importing will handle the renaming of DBTables and DBColumns by updating any mappings that 
    /// they have and resetting their PendingChangeApproved and PendingChangeType
    /// </summary>
    [TestFixture]
    public class TestDBChangesImporter_ChangeTypeIsRename : TestBase
    {

        #region Renamed Tables Importer Tests

        /// <summary>
        /// Checks that an approved table change copies the table comment into the mapped class
        /// description. The precondition below makes sure the two differ first; otherwise the final
        /// equality would pass even if the importer did nothing.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_RenamedDBTables_WhenChangeApprovedTrue_ShouldUpdateMappedDMClass()
        {
            // --------------------------------------------------------------------------------
            // SetUp
            // --------------------------------------------------------------------------------
            IDBChangesImporter importerUnderTest = TestUtilsDBChangesImporter.CreateDBChangesImporter();

            // 1 - Create a Table that has a mapped DMClass and is now approved.
            // 1.a - We Know its true, it has already been approved, a better way would be to have something else approve this.
            DBTable approvedDBTable = TestUtilsDBChangesImporter.CreateUpdatedTableWithMappedClass().ApproveForRename();
            // 2 - Get the Mapped DMClass before we run the Importer so that we know it has not changed
            DMClass oldMappedDMClass = approvedDBTable.GetMappedDMClass();
            
            // 3 - Check that our class description is not yet the same as the DBTable Comment
            Assert.That(oldMappedDMClass.ClassDescription, Is.Not.EqualTo(approvedDBTable.TableComment));

            // --------------------------------------------------------------------------------
            // Exercise
            // --------------------------------------------------------------------------------

            // Import the Changes to the mapped DMClass's description
            importerUnderTest.ImportDBChanges(approvedDBTable.Database, (DMSolution)oldMappedDMClass.Solution);

            // --------------------------------------------------------------------------------
            // Verify
            // --------------------------------------------------------------------------------

            // Now that the Importer has run the description of our DMClass should be Updated too
            Assert.That(oldMappedDMClass.ClassDescription, Is.EqualTo(approvedDBTable.TableComment));
        }

        /// <summary>
        /// Beyond copying the comment, the importer must clear the change afterwards. The null
        /// precondition on ClassDescription relies on the fixture creating the mapped class without
        /// a description.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_RenamedDBTables_ShouldUpdateApproved()
        {
            // --------------------------------------------------------------------------------
            // SetUp
            // --------------------------------------------------------------------------------
            IDBChangesImporter importerUnderTest = TestUtilsDBChangesImporter.CreateDBChangesImporter();

            // 1 - Create a Table that has a mapped DMClass and is now approved.
            // 1.a - We Know its true, it has already been approved, a better way would be to have something else approve this.
            DBTable approvedDBTable = TestUtilsDBChangesImporter.CreateUpdatedTableWithMappedClass().ApproveForRename();
            // 2 - Get the Mapped DMClass before we run the Importer so that we know it has not changed
            DMClass oldMappedDMClass = approvedDBTable.GetMappedDMClass();

            // 3 - Check that our ClassDescription is null before the test this way we know when it has changed
            Assert.That(oldMappedDMClass.ClassDescription, Is.Null);

            // --------------------------------------------------------------------------------
            // Exercise
            // --------------------------------------------------------------------------------

            // Import the Changes to the mapped DMClass's description
            importerUnderTest.ImportDBChanges(approvedDBTable.Database, (DMSolution)oldMappedDMClass.Solution);

            // --------------------------------------------------------------------------------
            // Verify
            // --------------------------------------------------------------------------------

            // Now that the Importer has run the value of our DMClass should be Updated too
            Assert.That(oldMappedDMClass.ClassDescription, Is.EqualTo(approvedDBTable.TableComment));

            // Now that our Table has already been updated and approved, we should also be back to approved and our
            // PendingChange to None.
            approvedDBTable.AssertIsBackToApprovedAndPendingChangeTypeIsNone();
        }

        /// <summary>
        /// An unapproved change must be left exactly as found. The flag and change type asserted
        /// before the import are asserted again unchanged after it.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_RenamedDBTables_WhenChangeApprovedFalse_ShouldNotUpdateApprovedAndNotUpdateChangeType()
        {
            // --------------------------------------------------------------------------------
            // SetUp
            // --------------------------------------------------------------------------------
            IDBChangesImporter importerUnderTest = TestUtilsDBChangesImporter.CreateDBChangesImporter();

            // 1 - Create a Table that has a mapped DMClass and is now approved but is later updated to
            // PendingChangeApproved to be false, this way we can check if the approved flag stays false.
            DBTable pendingChangeUnApprovedDBTable = TestUtilsDBChangesImporter.CreateUpdatedTableWithMappedClass().ApproveForRename();
            // ApproveForRename sets the change approved, so it is switched back off here to build
            // the unapproved case. The change type stays Update, as the assertion below shows.
            pendingChangeUnApprovedDBTable.PendingChangeApproved = false;

            // Taken before the import so the solution passed in is the one that owns this table's
            // mapping.
            var oldMappedDMClass = pendingChangeUnApprovedDBTable.GetMappedDMClass();

            // Pins the starting state. The identical assertion after the import then shows the
            // importer did not touch it.
            pendingChangeUnApprovedDBTable.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Update);

            // --------------------------------------------------------------------------------
            // Exercise
            // --------------------------------------------------------------------------------

            // Import the Changes to the mapped DMClass's description
            importerUnderTest.ImportDBChanges(pendingChangeUnApprovedDBTable.Database, (DMSolution)oldMappedDMClass.Solution);

            // --------------------------------------------------------------------------------
            // Verify
            // --------------------------------------------------------------------------------

            // We do not change the database changes as it has not been approved.
            // We should still have the Database Change information still set.
            pendingChangeUnApprovedDBTable.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Update);
            
        }

        /// <summary>
        /// The final AreNotEqual is only meaningful because TableComment is checked as non-empty
        /// and ClassDescription as null. If the fixture left both null, the check would fail for
        /// the wrong reason.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_RenamedDBTables_WhenChangeApprovedFalse_ShouldNotUpdateMappedDMClass()
        {
            // --------------------------------------------------------------------------------
            // SetUp
            // --------------------------------------------------------------------------------
            IDBChangesImporter importerUnderTest = TestUtilsDBChangesImporter.CreateDBChangesImporter();

            // 1 - Create a Table that has a mapped DMClass and is now approved but is later updated to
            // PendingChangeApproved to be false, this way we can check if the approved flag stays false.
            DBTable pendingChangeUnApprovedDBTable = TestUtilsDBChangesImporter.CreateUpdatedTableWithMappedClass().ApproveForRename();
            // Same rollback of approval as in the test above. ApproveForRename alone would make
            // the importer apply the change.
            pendingChangeUnApprovedDBTable.PendingChangeApproved = false;
                        
            // 2 - Get the Mapped DMClass before we run the Importer so that we know it has not changed
            DMClass oldMappedDMClass = pendingChangeUnApprovedDBTable.GetMappedDMClass();

            // 3 - Check that our ClassDescription is not yet the same as the database table comment
            Assert.That(oldMappedDMClass.ClassDescription, Is.Null);

            // 4 - Check that the TableComment is not null (it should get copied to the ClassDescription)
            Assert.IsNotNullOrEmpty(pendingChangeUnApprovedDBTable.TableComment, "The Table Comment Should not be null since it is copied to the ClassDescription");

            // 5 - Check that our Table is not yet Approved and is now set to Update type.
            pendingChangeUnApprovedDBTable.AssertPendingChangeIsNotApproved();
            // The importer is expected to skip this table because the change type is Update but
            // not approved.
            pendingChangeUnApprovedDBTable.AssertPendingChangeTypeIs(ChangeType.Update);

            // --------------------------------------------------------------------------------
            // Exercise
            // --------------------------------------------------------------------------------

            // Import the Changes to the mapped DMClass's description
            importerUnderTest.ImportDBChanges(pendingChangeUnApprovedDBTable.Database, (DMSolution)oldMappedDMClass.Solution);

            // --------------------------------------------------------------------------------
            // Verify
            // --------------------------------------------------------------------------------

            // The description is not updated since the change has not been approved.
            Assert.AreNotEqual(pendingChangeUnApprovedDBTable.TableComment, oldMappedDMClass.ClassDescription, "Should not have been updated");
        }

        #endregion

        #region Renamed Column Importer Tests

        /// <summary>
        /// For columns, an approved change must end with the pending change cleared and approval
        /// reset.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_RenamedDBColumns_ShouldUpdateApproved()
        {
            // --------------------------------------------------------------------------------
            // SetUp
            // --------------------------------------------------------------------------------
            DBColumn column = TestUtilsDBChangesImporter
                .CreateUpdatedColumnWithMappedProperty()
                .ApproveForRename();

            // Fetched before the import so the solution of the mapped property's class is the one
            // the importer is given.
            DMProperty dmProperty = column.GetMappedDMProperty();

            // A stub is used so the property type is a known instance rather than whatever a real
            // mapper would build.
            IDBTypeToDMPropertyTypeMapper typeMapper = MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>();
            DMPropertyType propertyType = new DMPropertyType();
            // The stub only answers for the column's DataType together with 38. Any other
            // arguments get the default null from Rhino Mocks. The importer therefore has to ask
            // with exactly these values for the property type to be set.
            typeMapper.Stub(t => t.GetDMPropertyType(column.DataType, 38)).Return(propertyType);
            
            // The importer must be built with the stubbed mapper. The default one from the other
            // overload would not return propertyType.
            IDBChangesImporter changesImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter(typeMapper);

            // --------------------------------------------------------------------------------
            // Verify Initial State
            // --------------------------------------------------------------------------------

            // Check that our PendingChangeApproved is true
            column.AssertIsApprovedAndPendingChangeTypeIs(ChangeType.Update);

            // --------------------------------------------------------------------------------
            // Exercise
            // --------------------------------------------------------------------------------

            // Import the Change into the The mapped DMProperty
            changesImporter.ImportDBChanges(column.Table.Database, (DMSolution) dmProperty.Class.Solution);

            // --------------------------------------------------------------------------------
            // Verify the Changes
            // --------------------------------------------------------------------------------

            // Check that our PendingChangeApproved resets to true

            column.AssertIsBackToApprovedAndPendingChangeTypeIsNone();

        }

        /// <summary>
        /// Checks every field the importer copies from the column to the mapped property, plus one
        /// it must leave alone.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_RenamedDBColumns_ShouldUpdateMappedDMProperty()
        {
            // --------------------------------------------------------------------------------
            // SetUp
            // --------------------------------------------------------------------------------
            DBColumn column = TestUtilsDBChangesImporter
                .CreateUpdatedColumnWithMappedProperty()
                .ApproveForRename();

            DMProperty dmProperty = column.GetMappedDMProperty();

            IDBTypeToDMPropertyTypeMapper typeMapper = MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>();
            DMPropertyType propertyType = new DMPropertyType();
            typeMapper.Stub(t => t.GetDMPropertyType(column.DataType, 38)).Return(propertyType);
            
            IDBChangesImporter changesImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter(typeMapper);

            // --------------------------------------------------------------------------------
            // Verify Initial State
            // --------------------------------------------------------------------------------

            // Check that the mapped DMProperty has not yet been updated
            Assert.That(dmProperty.Description, Is.Null);
            // SameAs compares references. A freshly created DMPropertyType can never already be
            // assigned, so this always holds before the import.
            Assert.That(dmProperty.PropertyType, Is.Not.SameAs(propertyType));

            // These inequalities ensure the fixture's values differ from the column's, so the
            // matching checks after the import prove the importer copied them. Compulsory is
            // expected to be the inverse of Nullable.
            Assert.That(dmProperty.AutoIncrementing, Is.Not.EqualTo(column.IsAutoIncrementing));
            Assert.That(dmProperty.Compulsory, Is.Not.EqualTo(!column.Nullable));
            // OrdinalPosition is asserted as 1 both before and after, so the import must not
            // renumber the property.
            Assert.That(dmProperty.OrdinalPosition, Is.EqualTo(1));

            // --------------------------------------------------------------------------------
            // Exercise
            // --------------------------------------------------------------------------------

            // Import the Change into the The mapped DMProperty
            changesImporter.ImportDBChanges(column.Table.Database, (DMSolution) dmProperty.Class.Solution);

            // --------------------------------------------------------------------------------
            // Verify the Changes
            // --------------------------------------------------------------------------------

            // Check that the mapped DMProperty has been updated
            Assert.That(dmProperty.Description, Is.EqualTo(column.Comment));
            // Reference identity shows the importer assigned the mapper's result itself.
            Assert.That(dmProperty.PropertyType, Is.SameAs(propertyType));

            Assert.That(dmProperty.AutoIncrementing, Is.EqualTo(column.IsAutoIncrementing));
            Assert.That(dmProperty.Compulsory, Is.EqualTo(!column.Nullable));
            // Unchanged from the value before the import.
            Assert.That(dmProperty.OrdinalPosition, Is.EqualTo(1));

            // After a successful import the column's pending change must be cleared, the same as
            // for tables.
            column.AssertIsBackToApprovedAndPendingChangeTypeIsNone();
        }

        /// <summary>
        /// Only the approval flag and change type are checked here, so no type mapper is passed to
        /// the importer.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_RenamedDBColumns_WhenChangeApprovedFalse_ShouldNotUpdateApprovedAndNotUpdateChangeType()
        {
            // --------------------------------------------------------------------------------
            // SetUp
            // --------------------------------------------------------------------------------

            IDBChangesImporter changesImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter();

            // ApproveForRename is used only to build an updated column with a mapped property.
            // Approval is then turned off on the next line.
            DBColumn unApprovedPendingChangeColumn = TestUtilsDBChangesImporter
                .CreateUpdatedColumnWithMappedProperty()
                .ApproveForRename();
            // Without this reset the importer would treat the change as approved and clear it.
            unApprovedPendingChangeColumn.PendingChangeApproved = false;

            DMProperty dmProperty = unApprovedPendingChangeColumn.GetMappedDMProperty();

            // Repeated unchanged after the import to show nothing was reset.
            unApprovedPendingChangeColumn.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Update);

            // --------------------------------------------------------------------------------
            // Exercise
            // --------------------------------------------------------------------------------

            // Import the Change into the The mapped DMProperty
            changesImporter.ImportDBChanges(unApprovedPendingChangeColumn.Table.Database, (DMSolution) dmProperty.Class.Solution);

            // --------------------------------------------------------------------------------
            // Verify the Changes
            // --------------------------------------------------------------------------------

            // Check that our PendingChangeApproved is still set to false (we didn't change it)
            // also the ChangeType should still be set to Update
            unApprovedPendingChangeColumn.AssertIsUnApprovedAndPendingChangeTypeIs(ChangeType.Update);

        }

        /// <summary>
        /// Mirrors the approved property test but with approval off. Every field checked before the
        /// import must still hold afterwards.
        /// </summary>
        [Test]
        public void Test_ImportDBChanges_RenamedDBColumns_WhenChangeApprovedFalse_ShouldNotUpdateMappedDMProperty()
        {
            // --------------------------------------------------------------------------------
            // SetUp
            // --------------------------------------------------------------------------------


            DBColumn column = TestUtilsDBChangesImporter
                .CreateUpdatedColumnWithMappedProperty()
                .ApproveForRename();
            // Approval is turned off before the stub and importer are created. The importer
            // therefore sees only an unapproved Update change.
            column.PendingChangeApproved = false;

            // Kept so the same instance can be checked for being left untouched.
            DMProperty dmProperty = column.GetMappedDMProperty();

            IDBTypeToDMPropertyTypeMapper typeMapper = MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>();
            DMPropertyType propertyType = new DMPropertyType();
            // The stub matches the same arguments as in the approved test. If propertyType shows
            // up on the property, the importer applied an unapproved change.
            typeMapper.Stub(t => t.GetDMPropertyType(column.DataType, 38)).Return(propertyType);
            
            IDBChangesImporter changesImporter = TestUtilsDBChangesImporter.CreateDBChangesImporter(typeMapper);

            // --------------------------------------------------------------------------------
            // Verify Initial State
            // --------------------------------------------------------------------------------

            // Check that the mapped DMProperty has not yet been updated
            Assert.That(dmProperty.Description, Is.Null);
            Assert.That(dmProperty.PropertyType, Is.Not.SameAs(propertyType));

            Assert.That(dmProperty.AutoIncrementing, Is.Not.EqualTo(column.IsAutoIncrementing));
            Assert.That(dmProperty.Compulsory, Is.Not.EqualTo(!column.Nullable));
            Assert.That(dmProperty.OrdinalPosition, Is.EqualTo(1));

            // Confirms the starting state the importer has to respect: not approved, type Update.
            column.AssertPendingChangeIsNotApproved();
            column.AssertPendingChangeTypeIs(ChangeType.Update);

            // --------------------------------------------------------------------------------
            // Exercise
            // --------------------------------------------------------------------------------

            // Import the Change into the The mapped DMProperty
            changesImporter.ImportDBChanges(column.Table.Database, (DMSolution) dmProperty.Class.Solution);

            // --------------------------------------------------------------------------------
            // Verify the Changes
            // --------------------------------------------------------------------------------

            // Check that the mapped DMProperty has still not been updated
            Assert.That(dmProperty.Description, Is.Null);
            // Still a different instance, so the mapper's result was not assigned.
            Assert.That(dmProperty.PropertyType, Is.Not.SameAs(propertyType));
            // Both values still differ from the column, so neither was copied.
            Assert.That(dmProperty.AutoIncrementing, Is.Not.EqualTo(column.IsAutoIncrementing));
            Assert.That(dmProperty.Compulsory, Is.Not.EqualTo(!column.Nullable));
            // Unchanged at 1, as in every column test here.
            Assert.That(dmProperty.OrdinalPosition, Is.EqualTo(1));
        }
        #endregion

    }

}
