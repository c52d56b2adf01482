/*
 * NUnit fixture that pins down how BusinessObjectMerger reconciles an incoming DBDatabase graph
 * into an existing one, asserting on object identity, collection counts and each object's
 * PendingChangeType. Most tests build two in-memory graphs, construct the merger around the
 * existing side plus an optional IBOProp predicate, call Import once with the incoming side and
 * then inspect both graphs. Objects found only in the incoming graph are expected to be moved, not
 * copied, into the existing graph and marked Added together with their children. Objects found
 * only in the existing graph stay where they are and are marked Deleted. Matching objects keep the
 * existing instance and receive incoming property values; they are marked Updated when they or a
 * child changed, and that status carries up to their parents.
 */
using System;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.Logic;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.Test.Base.BusinessObjectMerger
{
    /// <summary>
    /// Tests to confirm
    /// that Merger Behaves correctly
    /// by Exluding Supplied Properties
    /// </summary>
    [TestFixture]
	public class TestBusinessObjectMerger : TestBase
	{
        /// <summary>
        /// Checks construction only. The first argument is exposed unchanged as ExistingMergableBo,
        /// and passing null as the property predicate is accepted without an exception.
        /// </summary>
        [Test]
        public void Test_Constructor()
        {
            //---------------Set up test pack-------------------
            DBDatabase existing = new DBDatabase();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Assert Result ----------------------
            Assert.AreSame(existing, merger.ExistingMergableBo);
        }

        /// <summary>
        /// Import with no existing object and a null incoming object is expected to finish without
        /// throwing and leave ExistingMergableBo null. Nothing is created from two absent sides.
        /// </summary>
        [Test]
        public void Test_Import_BothNull()
        {
            //---------------Set up test pack-------------------
            BusinessObjectMerger merger = new BusinessObjectMerger(null, null);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            merger.Import(null);
            //---------------Assert Result ----------------------
            Assert.IsNull(merger.ExistingMergableBo);
        }

        /// <summary>
        /// When the merger starts without an existing object, Import adopts the incoming database
        /// itself as the root, not a copy, and stamps it Added.
        /// </summary>
        [Test]
        public void Test_Import_ExistingIsNull()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            BusinessObjectMerger merger = new BusinessObjectMerger(null, null);
            //---------------Assert Precondition----------------
            Assert.AreEqual(0, incoming.Tables.Count);
            // A fresh DBDatabase starts at ChangeType.None, so the later Added status can only
            // have come from Import.
            Assert.AreEqual(ChangeType.None, incoming.PendingChangeType);
            Assert.IsNull(merger.ExistingMergableBo);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.IsNotNull(merger.ExistingMergableBo);
            // AreSame rather than AreEqual: the incoming instance itself becomes the merge root.
            Assert.AreSame(incoming, merger.ExistingMergableBo);
            Assert.AreEqual(ChangeType.Added, incoming.PendingChangeType);
        }

        /// <summary>
        /// Mirror of the previous case. Importing null against an existing database keeps that same
        /// instance as the root but flags it Deleted, so an absent incoming side marks the existing
        /// root for removal rather than clearing the reference.
        /// </summary>
        [Test]
        public void Test_Import_NewIsNull()
        {
            //---------------Set up test pack-------------------
            DBDatabase existing = new DBDatabase();
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Assert Precondition----------------
            Assert.AreEqual(0, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, existing.PendingChangeType);
            //---------------Execute Test ----------------------
            merger.Import(null);
            // ExistingMergableBo is still set after Import(null); the Deleted root stays reachable
            // through the merger.
            Assert.IsNotNull(merger.ExistingMergableBo);
            Assert.AreSame(existing, merger.ExistingMergableBo);
            Assert.AreEqual(ChangeType.Deleted, existing.PendingChangeType);
        }

        /// <summary>
        /// Two empty databases merge into two empty databases. Neither table collection gains or
        /// loses entries, and the call still succeeds with nothing to iterate.
        /// </summary>
        [Test]
        public void Test_Import_BothDatabasesEmpty()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBDatabase existing = new DBDatabase();
            // Only the existing side goes to the constructor and the incoming side goes to Import,
            // which is the call order every merge test here follows.
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Assert Precondition----------------
            Assert.AreEqual(0, incoming.Tables.Count);
            Assert.AreEqual(0, existing.Tables.Count);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(0, incoming.Tables.Count);
            // Both counts stay 0: nothing was moved in either direction.
            Assert.AreEqual(0, existing.Tables.Count);
        }

        /// <summary>
        /// The two root databases pair up regardless of their names. All three values are
        /// independently random on each side, yet Import copies DatabaseName, Catalog and Schema
        /// from the incoming database onto the existing one. The root's pending change type is not
        /// asserted here.
        /// </summary>
        [Test]
        public void Test_Import_Databases_Updated()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            incoming.DatabaseName = GetRandomString();
            incoming.Catalog = GetRandomString();
            incoming.Schema = GetRandomString();
            DBDatabase existing = new DBDatabase();
            existing.DatabaseName = GetRandomString();
            existing.Catalog = GetRandomString();
            existing.Schema = GetRandomString();
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(incoming.DatabaseName, existing.DatabaseName);
            // Each assert compares against the incoming value, so a merge that copied in the other
            // direction or skipped a property would fail here.
            Assert.AreEqual(incoming.Catalog, existing.Catalog);
            Assert.AreEqual(incoming.Schema, existing.Schema);
        }

        /// <summary>
        /// Here the object named incoming, preset to Added, is the one the merger wraps, and the
        /// object named existing, with the same three values and None, is the one imported. The
        /// expectation is that a root already marked Added keeps Added when no compared value
        /// differs. Import is therefore not expected to reset a pending Added status to None or
        /// Updated.
        /// </summary>
        [Test]
        public void Test_Import_Databases_Same_PendingChangeTypeDiffers()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            incoming.DatabaseName = GetRandomString();
            incoming.Catalog = GetRandomString();
            incoming.Schema = GetRandomString();
            incoming.PendingChangeType = ChangeType.Added;
            DBDatabase existing = new DBDatabase();
            // The values are copied from the other instance, so the two roots differ only in
            // PendingChangeType.
            existing.DatabaseName = incoming.DatabaseName;
            existing.Catalog = incoming.Catalog;
            existing.Schema = incoming.Schema;
            existing.PendingChangeType = ChangeType.None;
            // The arguments are swapped compared with the other tests: the Added object is the
            // merge root here.
            BusinessObjectMerger merger = new BusinessObjectMerger(incoming, null);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            merger.Import(existing);
            //---------------Assert Result ----------------------
            Assert.AreEqual(ChangeType.Added, incoming.PendingChangeType);
        }

        /// <summary>
        /// Thin wrapper over Habanero.Testability's RandomValueGen so the tests read shorter. Tests
        /// that want the two sides to differ, such as the table and column comment tests, rely on
        /// two calls returning different strings.
        /// </summary>
        private string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        /// <summary>
        /// Tables are paired by TableName. Two separate DBTable instances with the same random name
        /// match up. The existing instance stays in place and the incoming one stays in the
        /// incoming database. With no other difference, the table remains at ChangeType.None.
        /// </summary>
        [Test]
        public void Test_Import_DatabasesEqual_SameTable()
        {
            //---------------Set up test pack-------------------
            var classDefs = ClassDef.ClassDefs;
            DBDatabase incoming = new DBDatabase();
            string tableName = GetRandomString();
            // The shared random name is the only link between the two tables.
            DBTable incomingTable = new DBTable(tableName);
            incoming.Tables.Add(incomingTable);

            DBDatabase existing = new DBDatabase();
            // Same name but a different instance, so the merge has to pair by name rather than by
            // reference.
            DBTable existingTable = new DBTable(tableName);
            existing.Tables.Add(existingTable);

            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            // Baseline for the no-change outcome: the status has to stay None, not merely end up
            // at None.
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            // AreSame guards against the merger swapping the incoming table into the existing
            // collection.
            Assert.AreSame(existingTable, existing.Tables[0]);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
        }

        /// <summary>
        /// A table present only on the incoming side is transferred. It leaves incoming.Tables,
        /// appears as the very same instance in existing.Tables and is marked Added. Callers cannot
        /// expect the incoming graph to come out of Import intact.
        /// </summary>
        [Test]
        public void Test_Import_TableAdded()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBDatabase existing = new DBDatabase();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, existing.Tables.Count);
            // The table starts at None, so Added in the result can only have come from Import.
            Assert.AreEqual(ChangeType.None, incomingTable.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(incomingTable, existing.Tables[0]);
            // One table before, none after: the move empties the incoming collection rather than
            // copying from it.
            Assert.AreEqual(0, incoming.Tables.Count, "Table should have been moved");
            Assert.AreEqual(ChangeType.Added, incomingTable.PendingChangeType);
        }

        /// <summary>
        /// Children of a moved table come along with it. The column attached under the incoming
        /// table is expected to be Added too, so the Added status is applied down the subtree and
        /// not only to the table.
        /// </summary>
        [Test]
        public void Test_Import_TableAdded_WithColumns()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBColumn dbColumn = new DBColumn(GetRandomString());
            // The column is attached before Import so that it is part of the subtree being moved.
            incomingTable.Columns.Add(dbColumn);

            DBDatabase existing = new DBDatabase();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, incomingTable.PendingChangeType);
            Assert.AreEqual(1, incomingTable.Columns.Count);
            // A new DBColumn also starts at None, like tables and databases.
            Assert.AreEqual(ChangeType.None, dbColumn.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(incomingTable, existing.Tables[0]);
            Assert.AreEqual(0, incoming.Tables.Count, "Table should have been moved");
            Assert.AreEqual(ChangeType.Added, incomingTable.PendingChangeType);
            // The column is checked separately from the table; a merge that flagged only the
            // top-level object would fail here.
            Assert.AreEqual(ChangeType.Added, dbColumn.PendingChangeType);
        }

        /// <summary>
        /// Same move-and-flag rule for a primary key that hangs off PrimaryKeyDB. The
        /// single-reference child is also expected to end as Added.
        /// </summary>
        [Test]
        public void Test_Import_TableAdded_WithPrimaryKey()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBPrimaryKey dbPrimaryKey = new DBPrimaryKey();
            // Unlike Columns, Keys and ForeignKeys, this child is attached through a single
            // property rather than a collection.
            incomingTable.PrimaryKeyDB = dbPrimaryKey;

            DBDatabase existing = new DBDatabase();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.None, dbPrimaryKey.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(incomingTable, existing.Tables[0]);
            Assert.AreEqual(0, incoming.Tables.Count, "Table should have been moved");
            Assert.AreEqual(ChangeType.Added, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.Added, dbPrimaryKey.PendingChangeType);
        }

        /// <summary>
        /// Three levels are moved and flagged together: the table, its primary key, and the
        /// primary-key column entry that AddColumnInfo created to link the key to the table's
        /// column.
        /// </summary>
        [Test]
        public void Test_Import_TableAdded_WithPrimaryKey_WithPKColumns()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBColumn dbColumn = new DBColumn(GetRandomString());
            incomingTable.Columns.Add(dbColumn);
            DBPrimaryKey dbPrimaryKey = new DBPrimaryKey();
            incomingTable.PrimaryKeyDB = dbPrimaryKey;
            // AddColumnInfo returns the new DBPrimaryKeyColumn; keeping the reference lets the
            // test check its status after the move.
            DBPrimaryKeyColumn dbPrimaryKeyColumn = dbPrimaryKey.AddColumnInfo(dbColumn);

            DBDatabase existing = new DBDatabase();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.None, dbPrimaryKey.PendingChangeType);
            Assert.AreEqual(ChangeType.None, dbPrimaryKeyColumn.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(incomingTable, existing.Tables[0]);
            Assert.AreEqual(0, incoming.Tables.Count, "Table should have been moved");
            Assert.AreEqual(ChangeType.Added, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.Added, dbPrimaryKey.PendingChangeType);
            // This is the deepest level of the primary-key chain: table, key and key column all
            // carry Added.
            Assert.AreEqual(ChangeType.Added, dbPrimaryKeyColumn.PendingChangeType);
        }


        /// <summary>
        /// Alternate keys live in the Keys collection and are given a KeyName. A key reached
        /// through a new table is expected to be Added along with that table.
        /// </summary>
        [Test]
        public void Test_Import_TableAdded_WithAlternateKey()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            // The SameTable key tests further down pair keys that share this name.
            DBKey dbKey = new DBKey {KeyName = GetRandomString()};
            incomingTable.Keys.Add(dbKey);

            DBDatabase existing = new DBDatabase();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.None, dbKey.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(incomingTable, existing.Tables[0]);
            Assert.AreEqual(0, incoming.Tables.Count, "Table should have been moved");
            Assert.AreEqual(ChangeType.Added, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.Added, dbKey.PendingChangeType);
        }

        /// <summary>
        /// Extends the previous case by one level. The DBKeyColumn that AddColumnInfo creates for
        /// the table's column is expected to be Added as well.
        /// </summary>
        [Test]
        public void Test_Import_TableAdded_WithAlternateKey_WithAKColumns()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBColumn dbColumn = new DBColumn(GetRandomString());
            incomingTable.Columns.Add(dbColumn);
            DBKey dbKey = new DBKey {KeyName = GetRandomString()};
            incomingTable.Keys.Add(dbKey);
            // The key column refers to a column of the same incoming table, so the whole linked
            // set moves as one unit.
            DBKeyColumn dbKeyColumn = dbKey.AddColumnInfo(dbColumn);

            DBDatabase existing = new DBDatabase();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.None, dbKey.PendingChangeType);
            Assert.AreEqual(ChangeType.None, dbKeyColumn.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(incomingTable, existing.Tables[0]);
            Assert.AreEqual(0, incoming.Tables.Count, "Table should have been moved");
            Assert.AreEqual(ChangeType.Added, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.Added, dbKey.PendingChangeType);
            // This is the deepest level of the alternate-key chain: table, key and key column all
            // carry Added.
            Assert.AreEqual(ChangeType.Added, dbKeyColumn.PendingChangeType);
        }



        /// <summary>
        /// Foreign keys in the ForeignKeys collection follow the same rule. The key is created with
        /// no name and no columns set, and it is still expected to move with its table and be
        /// Added.
        /// </summary>
        [Test]
        public void Test_Import_TableAdded_WithForeignKey()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBForeignKey dbForeignKey = new DBForeignKey();
            incomingTable.ForeignKeys.Add(dbForeignKey);

            DBDatabase existing = new DBDatabase();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.None, dbForeignKey.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(incomingTable, existing.Tables[0]);
            Assert.AreEqual(0, incoming.Tables.Count, "Table should have been moved");
            Assert.AreEqual(ChangeType.Added, incomingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.Added, dbForeignKey.PendingChangeType);
        }

        /// <summary>
        /// Opposite of the added-table case. A table present only on the existing side is not
        /// removed from existing.Tables. It stays as the same instance and is marked Deleted.
        /// </summary>
        [Test]
        public void Test_Import_TableDeleted()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(GetRandomString());
            existing.Tables.Add(existingTable);
            //---------------Assert Precondition----------------
            Assert.AreEqual(0, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(0, incoming.Tables.Count);
            // The count stays at 1: the deletion is recorded as a status, not by removing the
            // entry.
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(existingTable, existing.Tables[0]);
            Assert.AreEqual(ChangeType.Deleted, existingTable.PendingChangeType);
        }

        /// <summary>
        /// A matched table whose TableComment differs takes the incoming comment and is marked
        /// Updated. The existing instance is kept, and the incoming table is not moved because a
        /// match was found.
        /// </summary>
        [Test]
        public void Test_Import_TableUpdated()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            string tableName = GetRandomString();
            DBTable incomingTable = new DBTable(tableName);
            string newComment = GetRandomString();
            // The new comment is kept in a variable so the result can be compared with the exact
            // incoming text.
            incomingTable.TableComment = newComment;
            incoming.Tables.Add(incomingTable);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(tableName);
            existingTable.TableComment = GetRandomString();
            existing.Tables.Add(existingTable);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(existingTable, existing.Tables[0]);
            Assert.AreEqual(newComment, existingTable.TableComment);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// Same name and identical TableComment on both sides. The merge should find no difference
        /// and leave the existing table at None, so Updated is set only when a compared value
        /// actually differs.
        /// </summary>
        [Test]
        public void Test_Import_TableUnchanged()
        {
            //---------------Set up test pack-------------------
            string tableName = GetRandomString();
            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(tableName);
            existingTable.TableComment = GetRandomString();
            existing.Tables.Add(existingTable);
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(tableName);
            // Copying the existing value means any difference could only come from the merge
            // itself.
            incomingTable.TableComment = existingTable.TableComment;
            incoming.Tables.Add(incomingTable);

            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(existingTable, existing.Tables[0]);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
        }

        /// <summary>
        /// Exercises the second constructor argument, a predicate over IBOProp that returns true
        /// for "Approved". Approved differs, true against false, but the table still ends at None.
        /// Properties for which the predicate returns true are therefore left out of the change
        /// comparison.
        /// </summary>
        [Test]
        public void Test_Import_TableUnchanged_WithIgnoredPropDifferent()
        {
            //---------------Set up test pack-------------------
            string tableName = GetRandomString();
            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(tableName);
            existingTable.TableComment = GetRandomString();
            // Approved is the only property that differs between the two tables; name and comment
            // match.
            existingTable.Approved = true;
            existing.Tables.Add(existingTable);
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(tableName);
            incomingTable.TableComment = existingTable.TableComment;
            incomingTable.Approved = false;
            incoming.Tables.Add(incomingTable);

            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
            // The predicate receives an IBOProp and matches on its PropertyName string, so only
            // the property named exactly "Approved" is excluded here.
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, delegate(IBOProp prop) { return prop.PropertyName == "Approved"; });
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreSame(existingTable, existing.Tables[0]);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
        }

        /// <summary>
        /// A column is added to a matched table. The column moves from incoming to existing as the
        /// same instance and is marked Added. Its existing parent table becomes Updated even though
        /// none of the table's own properties changed, because the child change carries up one
        /// level.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_ColumnAdded()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBColumn dbColumn = new DBColumn(GetRandomString());
            incomingTable.Columns.Add(dbColumn);

            DBDatabase existing = new DBDatabase();
            // The existing table is created from incomingTable.TableName so that the two tables
            // pair up.
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].Columns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            // The existing table starts with no columns, so the incoming column has nothing to
            // pair with.
            Assert.AreEqual(0, existing.Tables[0].Columns.Count);
            Assert.AreEqual(ChangeType.None, dbColumn.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existingTable.Columns.Count);
            Assert.AreSame(dbColumn, existingTable.Columns[0]);
            // The incoming table keeps its place in the incoming database but loses the column to
            // the existing side.
            Assert.AreEqual(0, incomingTable.Columns.Count, "Column should have been moved");
            Assert.AreEqual(ChangeType.Added, dbColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// A column present only on the existing side stays in existingTable.Columns and is marked
        /// Deleted. The table is marked Updated because one of its children changed.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_ColumnDeleted()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            DBColumn dbColumn = new DBColumn(GetRandomString());
            existingTable.Columns.Add(dbColumn);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, incoming.Tables[0].Columns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Columns.Count);
            Assert.AreEqual(ChangeType.None, dbColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            // The incoming side is untouched: nothing moves when the difference is a deletion.
            Assert.AreEqual(0, incoming.Tables[0].Columns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Columns.Count);
            Assert.AreEqual(ChangeType.Deleted, dbColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// Columns are paired by ColumnName inside matched tables. The differing Comment is copied
        /// onto the existing column, which becomes Updated, and the table becomes Updated through
        /// its child.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_ColumnUpdated()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBColumn incomingColumn = new DBColumn(GetRandomString());
            incomingTable.Columns.Add(incomingColumn);
            string newComment = GetRandomString();
            incomingColumn.Comment = newComment;

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            // The existing column takes the incoming column's name so that the two pair up; only
            // Comment differs.
            DBColumn existingColumn = new DBColumn(incomingColumn.ColumnName);
            existingTable.Columns.Add(existingColumn);
            existingColumn.Comment = GetRandomString();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].Columns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Columns.Count);
            Assert.AreEqual(ChangeType.None, existingColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].Columns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Columns.Count);
            // The existing column now carries the exact incoming comment text.
            Assert.AreEqual(newComment, existingColumn.Comment);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingColumn.PendingChangeType);
        }

        
        /// <summary>
        /// Same added-child rule for an alternate key inside a matched table: the key moves across,
        /// is marked Added, and the table becomes Updated.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_KeyAdded()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBKey dbKey = new DBKey(){KeyName = GetRandomString()};
            incomingTable.Keys.Add(dbKey);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].Keys.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            // The existing table starts with no keys, so the incoming key is unmatched.
            Assert.AreEqual(0, existing.Tables[0].Keys.Count);
            Assert.AreEqual(ChangeType.None, dbKey.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existingTable.Keys.Count);
            Assert.AreSame(dbKey, existingTable.Keys[0]);
            // Moved, not copied: the incoming table's Keys collection is now empty.
            Assert.AreEqual(0, incomingTable.Keys.Count, "DBKey should have been moved");
            Assert.AreEqual(ChangeType.Added, dbKey.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// A key present only on the existing table is kept in its collection and marked Deleted,
        /// and the table becomes Updated.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_KeyDeleted()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            DBKey dbKey = new DBKey {KeyName = GetRandomString()};
            existingTable.Keys.Add(dbKey);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, incoming.Tables[0].Keys.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Keys.Count);
            Assert.AreEqual(ChangeType.None, dbKey.PendingChangeType);
            Assert.AreEqual(ChangeType.None, existingTable.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, incoming.Tables[0].Keys.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Keys.Count);
            Assert.AreEqual(ChangeType.Deleted, dbKey.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// The status carries up two levels. A key column that exists only under the incoming key
        /// moves into the existing key, which is matched by KeyName, and is marked Added. The
        /// existing key then becomes Updated, and so does its table. The DBKeyColumn is created
        /// bare, with no column attached, and the existing key has no key columns, so it can only
        /// be treated as new.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_KeyColumnAdded()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBKey incomingKey = new DBKey {KeyName = GetRandomString()};
            incomingTable.Keys.Add(incomingKey);
            DBKeyColumn dbKeyColumn = new DBKeyColumn();
            incomingKey.KeyColumns.Add(dbKeyColumn);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            // Same KeyName as the incoming key, so the two keys pair up.
            DBKey existingKey = new DBKey {KeyName = incomingKey.KeyName};
            existingTable.Keys.Add(existingKey);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].Keys.Count);
            Assert.AreEqual(1, incoming.Tables[0].Keys[0].KeyColumns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Keys.Count);
            Assert.AreEqual(0, existing.Tables[0].Keys[0].KeyColumns.Count);
            Assert.AreEqual(ChangeType.None, dbKeyColumn.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].Keys.Count);
            // Moved rather than copied, which leaves the incoming key with no key columns.
            Assert.AreEqual(0, incoming.Tables[0].Keys[0].KeyColumns.Count, "This is expected to be moved");
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Keys.Count);
            Assert.AreEqual(1, existing.Tables[0].Keys[0].KeyColumns.Count);
            Assert.AreEqual(ChangeType.Added, dbKeyColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingKey.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// Reverse of the previous case. A key column present only under the existing key is kept
        /// and marked Deleted, and Updated carries up to the key and then to the table.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_KeyColumnDeleted()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBKey incomingKey = new DBKey {KeyName = GetRandomString()};
            incomingTable.Keys.Add(incomingKey);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            DBKey existingKey = new DBKey {KeyName = incomingKey.KeyName};
            existingTable.Keys.Add(existingKey);
            DBKeyColumn dbKeyColumn = new DBKeyColumn();
            existingKey.KeyColumns.Add(dbKeyColumn);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].Keys.Count);
            Assert.AreEqual(0, incoming.Tables[0].Keys[0].KeyColumns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Keys.Count);
            Assert.AreEqual(1, existing.Tables[0].Keys[0].KeyColumns.Count);
            Assert.AreEqual(ChangeType.None, dbKeyColumn.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].Keys.Count);
            Assert.AreEqual(0, incoming.Tables[0].Keys[0].KeyColumns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].Keys.Count);
            Assert.AreEqual(1, existing.Tables[0].Keys[0].KeyColumns.Count);
            // The key column is kept and flagged, not removed, matching the other deletion cases.
            Assert.AreEqual(ChangeType.Deleted, dbKeyColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingKey.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }


        /// <summary>
        /// A primary key present only on the incoming matched table is moved across through
        /// PrimaryKeyDB. The existing table ends up with the same instance, the incoming table's
        /// PrimaryKeyDB becomes null, the key is Added and the table is Updated.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_PrimaryKeyAdded()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBPrimaryKey dbPrimaryKey = new DBPrimaryKey();
            incomingTable.PrimaryKeyDB = dbPrimaryKey;

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.IsNotNull(incomingTable.PrimaryKeyDB);
            Assert.IsNotNull(incoming.Tables[0].PrimaryKeyDB);
            Assert.AreEqual(1, existing.Tables.Count);
            // A new DBTable has no primary key, so the existing side has nothing for the incoming
            // key to pair with.
            Assert.IsNull(existingTable.PrimaryKeyDB);
            Assert.AreEqual(ChangeType.None, dbPrimaryKey.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.IsNotNull(existingTable.PrimaryKeyDB);
            Assert.AreSame(dbPrimaryKey, existingTable.PrimaryKeyDB);
            // Null afterwards: the key is detached from the incoming table, not shared between the
            // two tables.
            Assert.IsNull(incomingTable.PrimaryKeyDB, "DBKey should have been moved");
            Assert.AreEqual(ChangeType.Added, dbPrimaryKey.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// Not a merger test. It checks that assigning PrimaryKeyDB and reading it back returns the
        /// same instance, which the primary key merge tests rely on when they set up and assert
        /// through this property.
        /// </summary>
        [Test]
        public void Test_SetPrimaryKey()
        {
            //---------------Set up test pack-------------------

            DBTable dbTable = new DBTable(GetRandomString());
            DBPrimaryKey dbPrimaryKey = new DBPrimaryKey();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dbPrimaryKey);
            //---------------Execute Test ----------------------
            dbTable.PrimaryKeyDB = dbPrimaryKey;
            //---------------Assert Result ----------------------
            Assert.IsNotNull(dbTable.PrimaryKeyDB, "Primary key should not be null");
            Assert.AreSame(dbPrimaryKey, dbTable.PrimaryKeyDB);
        }

        /// <summary>
        /// A primary key present only on the existing matched table stays assigned and is marked
        /// Deleted, and the table becomes Updated. A null PrimaryKeyDB on the incoming side counts
        /// as a deletion rather than being skipped.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_PrimaryKeyDeleted()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            DBPrimaryKey dbPrimaryKey = new DBPrimaryKey();
            existingTable.PrimaryKeyDB = dbPrimaryKey;
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            // The incoming table never had a primary key assigned, so this single reference is
            // null.
            Assert.IsNull(incoming.Tables[0].PrimaryKeyDB);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.IsNotNull(existingTable.PrimaryKeyDB);
            Assert.AreEqual(ChangeType.None, dbPrimaryKey.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.IsNotNull(existingTable.PrimaryKeyDB);
            Assert.AreSame(dbPrimaryKey, existingTable.PrimaryKeyDB);
            Assert.AreEqual(ChangeType.Deleted, dbPrimaryKey.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// Both tables have a primary key, and the incoming one holds a bare DBPrimaryKeyColumn.
        /// That column moves into the existing primary key as Added. The existing key becomes
        /// Updated and so does the table, the same two-level pattern as for alternate keys.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_PrimaryKeyColumnAdded()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            incomingTable.PrimaryKeyDB = new DBPrimaryKey();
            DBPrimaryKeyColumn pkColumn = new DBPrimaryKeyColumn();
            incomingTable.PrimaryKeyDB.PrimaryKeyColumns.Add(pkColumn);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            existingTable.PrimaryKeyDB = new DBPrimaryKey();
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            // Both sides have a key object, so the primary keys themselves pair up and only their
            // column lists differ.
            Assert.AreEqual(1, incoming.Tables[0].PrimaryKeyDB.PrimaryKeyColumns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(0, existing.Tables[0].PrimaryKeyDB.PrimaryKeyColumns.Count);
            Assert.AreEqual(ChangeType.None, pkColumn.PendingChangeType);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            // The incoming primary key stays on its table; only its column entry is moved.
            Assert.AreEqual(0, incoming.Tables[0].PrimaryKeyDB.PrimaryKeyColumns.Count, "This is expected to be moved");
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].PrimaryKeyDB.PrimaryKeyColumns.Count);
            Assert.AreEqual(ChangeType.Added, pkColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PrimaryKeyDB.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// Reverse of the previous case. A column present only in the existing primary key is kept
        /// and marked Deleted, and the key and the table become Updated.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_PrimaryKeyColumnDeleted()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            incomingTable.PrimaryKeyDB = new DBPrimaryKey();

            DBDatabase existing = new DBDatabase();
            DBTable table = new DBTable(incomingTable.TableName);
            existing.Tables.Add(table);
            table.PrimaryKeyDB = new DBPrimaryKey();
            DBPrimaryKeyColumn pkColumn = new DBPrimaryKeyColumn();
            table.PrimaryKeyDB.PrimaryKeyColumns.Add(pkColumn);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            // The incoming primary key exists but is empty, so the existing column has no
            // counterpart.
            Assert.AreEqual(0, incoming.Tables[0].PrimaryKeyDB.PrimaryKeyColumns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].PrimaryKeyDB.PrimaryKeyColumns.Count);
            Assert.AreEqual(ChangeType.None, pkColumn.PendingChangeType);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(0, incoming.Tables[0].PrimaryKeyDB.PrimaryKeyColumns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].PrimaryKeyDB.PrimaryKeyColumns.Count);
            Assert.AreEqual(ChangeType.Deleted, pkColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, table.PrimaryKeyDB.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, table.PendingChangeType);
        }


        /// <summary>
        /// Each table has one foreign key, created without a name on both sides, and the two are
        /// still expected to pair. The FK column present only on the incoming side moves across as
        /// Added, the existing FK becomes Updated and the table becomes Updated.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_ForeignKey_ColumnAdded()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBForeignKey incomingFK = new DBForeignKey();
            incomingTable.ForeignKeys.Add(incomingFK);
            DBForeignKeyColumn dbForeignKeyColumn = new DBForeignKeyColumn();
            incomingFK.ForeignKeyColumns.Add(dbForeignKeyColumn);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            DBForeignKey existingFK = new DBForeignKey();
            existingTable.ForeignKeys.Add(existingFK);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].ForeignKeys.Count);
            Assert.AreEqual(1, incoming.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys.Count);
            // There is one FK per table on each side, so each unnamed key has a single candidate
            // to pair with.
            Assert.AreEqual(0, existing.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            Assert.AreEqual(ChangeType.None, dbForeignKeyColumn.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].ForeignKeys.Count);
            // The incoming FK remains, but the move empties its column list.
            Assert.AreEqual(0, incoming.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count, "This is expected to be moved");
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys.Count);
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            Assert.AreEqual(ChangeType.Added, dbForeignKeyColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingFK.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// Reverse of the previous case. An FK column present only on the existing FK stays, marked
        /// Deleted, and the FK and the table become Updated.
        /// </summary>
        [Test]
        public void Test_Import_SameTable_ForeignKey_ColumnDeleted()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBForeignKey incomingFK = new DBForeignKey();
            incomingTable.ForeignKeys.Add(incomingFK);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            DBForeignKey existingFK = new DBForeignKey();
            existingTable.ForeignKeys.Add(existingFK);
            DBForeignKeyColumn dbForeignKeyColumn = new DBForeignKeyColumn();
            existingFK.ForeignKeyColumns.Add(dbForeignKeyColumn);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].ForeignKeys.Count);
            Assert.AreEqual(0, incoming.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys.Count);
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            Assert.AreEqual(ChangeType.None, dbForeignKeyColumn.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].ForeignKeys.Count);
            Assert.AreEqual(0, incoming.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys.Count);
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            // The column is kept in the existing FK; only its status records the deletion.
            Assert.AreEqual(ChangeType.Deleted, dbForeignKeyColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingFK.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

        /// <summary>
        /// [Ignore] makes NUnit skip this test, so its expectations are not enforced. It sets up
        /// two incoming FK columns against one existing column. It expects one incoming column to
        /// be moved, the existing FK and its table to become Updated, and incomingFKColumn to end
        /// as Deleted.
        /// </summary>
        [Ignore]
        [Test]
        public void Test_Import_SameTable_ForeignKey_ColumnChanged()
        {
            //---------------Set up test pack-------------------
            DBDatabase incoming = new DBDatabase();
            DBTable incomingTable = new DBTable(GetRandomString());
            incoming.Tables.Add(incomingTable);
            DBForeignKey incomingFK = new DBForeignKey();
            incomingTable.ForeignKeys.Add(incomingFK);
            DBForeignKeyColumn incomingFKColumn = new DBForeignKeyColumn();
            DBForeignKeyColumn dbForeignKeyColumn = new DBForeignKeyColumn();
            incomingFK.ForeignKeyColumns.Add(incomingFKColumn);
            incomingFK.ForeignKeyColumns.Add(dbForeignKeyColumn);

            DBDatabase existing = new DBDatabase();
            DBTable existingTable = new DBTable(incomingTable.TableName);
            existing.Tables.Add(existingTable);
            DBForeignKeyColumn existingFKColumn = new DBForeignKeyColumn();
            DBForeignKey existingFK = new DBForeignKey();
            existingTable.ForeignKeys.Add(existingFK);
            existingFK.ForeignKeyColumns.Add(existingFKColumn);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].ForeignKeys.Count);
            Assert.AreEqual(2, incoming.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys.Count);
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            Assert.AreEqual(ChangeType.None, incomingFKColumn.PendingChangeType);
            BusinessObjectMerger merger = new BusinessObjectMerger(existing, null);
            //---------------Execute Test ----------------------
            merger.Import(incoming);
            //---------------Assert Result ----------------------
            Assert.AreEqual(1, incoming.Tables.Count);
            Assert.AreEqual(1, existing.Tables.Count);
            Assert.AreEqual(1, incoming.Tables[0].ForeignKeys.Count);
            // Expected counts: 2 incoming minus 1 moved leaves 1, and the existing 1 plus the 1
            // moved gives 2.
            Assert.AreEqual(1, incoming.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count, "OneColumn Info Moved");
            Assert.AreEqual(1, existing.Tables[0].ForeignKeys.Count);
            Assert.AreEqual(2, existing.Tables[0].ForeignKeys[0].ForeignKeyColumns.Count);
            Assert.AreEqual(ChangeType.Deleted, incomingFKColumn.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingFK.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, existingTable.PendingChangeType);
        }

    }
}
