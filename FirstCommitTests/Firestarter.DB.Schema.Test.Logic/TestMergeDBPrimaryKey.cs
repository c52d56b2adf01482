/*
 * NUnit tests for merging DBPrimaryKey business objects through the shared MergeableBORegistry.
 * The fixture setup registers the primary key and primary key column mergers, and every test that
 * resolves DBPrimaryKey depends on that registration. Other tests check which properties and
 * relationships the base DBMergeBO rules merge. The remaining tests check how a key is matched to
 * its counterpart by table name. They also check that merging a source key with a new column
 * creates the column on the target key and on its table.
 */
using System;
using System.Linq;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Habanero.Base;
using Habanero.BO;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestMergeDBPrimaryKey
    {
        #region Setup/Teardown

        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Class definitions are loaded before any test builds a schema object, because the
            // Props and Relationships lookups below are resolved by name.
            SchemaClassDefLoader.LoadClassDefs();
            // Business objects made by the test factories are held in memory for the fixture
            // rather than in a database.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // MergeableBORegistry.Instance is a singleton shared with other fixtures. The casts of
            // Resolve<DBPrimaryKey>() to DBMergeBO<DBPrimaryKey> depend on this mapping to
            // DBMergeDBPrimaryKey.
            MergeableBORegistry.Instance.Register<DBPrimaryKey, DBMergeDBPrimaryKey>();
            // The merge tests expect PrimaryKeyColumns to be merged, so the column type's merger
            // is registered here too.
            MergeableBORegistry.Instance.Register<DBPrimaryKeyColumn, DBMergeDBPrimaryKeyColumn>();
        }

        [SetUp]
        public virtual void SetupTest()
        {
        }

        #endregion

        /// <summary>
        /// None of these properties (the table link, the approval flag, the pending change type and
        /// the key's own ID) is copied by a merge.
        /// </summary>
        [TestCase("TableID", false)]
        [TestCase("Approved", false)]
        [TestCase("PendingChangeType", false)]
        [TestCase("PrimaryKeyID", false)]
        public void Test_MustMergeProp_ShouldBeSetForProp(string propName, bool expectedMustMergeProp)
        {
            //---------------Set up test pack-------------------
            var mergeBORel = new DBMergeBO<DBPrimaryKey>();
            // The merger above is built directly rather than resolved, so these cases check the
            // base DBMergeBO rules alone.
            var dbPrimaryKey = new DBPrimaryKey();
            IBOProp prop = dbPrimaryKey.Props[propName];
            //---------------Execute Test ----------------------
            bool mustMergeProp = mergeBORel.MustMergeProperty(prop);
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedMustMergeProp, mustMergeProp, "Prop '" + propName + "' should be MustMerge = '"+ expectedMustMergeProp +"'");
        }

        /// <summary>
        /// Only the child collection of key columns is merged; the parent Table relationship is not
        /// followed.
        /// </summary>
        [TestCase("Table", false)]
        [TestCase("PrimaryKeyColumns", true)]
        public void Test_MustMergeRelationship_ShouleBeSetForRelationships(string relationshipName, bool expectedMustMergeRel)
        {
            //---------------Set up test pack-------------------
            var mergeBORel = new DBMergeBO<DBPrimaryKey>();
            var dbPrimaryKey = new DBPrimaryKey();
            IRelationship relationship = dbPrimaryKey.Relationships[relationshipName];
            //---------------Execute Test ----------------------
            bool mustMergeProp = mergeBORel.MustMergeRelationship(relationship);
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedMustMergeRel, mustMergeProp, "Relationship '" + relationship.RelationshipName + "' should be MustMerge = '" + expectedMustMergeRel + "'");
        }

        [TestAttribute]
        public void Test_MatchBusinessObject_WhenTableNameEquals_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            var bo = TestUtilsDBPrimaryKey.GetTestFactory().WithOne(key => key.PrimaryKeyColumns).CreateValidBusinessObject();

            // The candidate key shares nothing with bo except a new DBTable that has the same
            // table name.
            var primaryKeyFrom = new DBPrimaryKey();
            primaryKeyFrom.Table = new DBTable(bo.Table.TableName);

            var mergeRel = (DBMergeBO<DBPrimaryKey>)MergeableBORegistry.Instance.Resolve<DBPrimaryKey>();
            //---------------Assert Precondition----------------
            Assert.AreEqual(bo.Table.TableName, primaryKeyFrom.Table.TableName);
            // These two preconditions show that a match cannot come from the same table instance
            // or from equal ToString output, only from the table name.
            Assert.AreNotSame(bo.Table, primaryKeyFrom.Table);
            Assert.AreNotEqual(bo.ToString(), primaryKeyFrom.ToString());
            //---------------Execute Test ----------------------
            var res = mergeRel.MatchBusinessObject(bo);
            // MatchBusinessObject returns a predicate bound to bo, and applying it to a candidate
            // gives true when the candidate is bo's counterpart.
            bool success = res(primaryKeyFrom);
            //---------------Test Result -----------------------
            Assert.IsTrue(success);
        }

        [Test]
        public void Test_MatchBusinessObject_WhenPKNameNotEqual_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            var bo = TestUtilsDBPrimaryKey.GetTestFactory().WithOne(key => key.PrimaryKeyColumns).CreateValidBusinessObject();

            var primaryKeyFrom = new DBPrimaryKey();
            // A random name makes the table names differ, so the predicate must reject the
            // candidate.
            primaryKeyFrom.Table = new DBTable(GetRandomString());

            var mergeRel = (DBMergeBO<DBPrimaryKey>)MergeableBORegistry.Instance.Resolve<DBPrimaryKey>();
            //---------------Assert Precondition----------------
            Assert.AreNotEqual(bo.TableName, primaryKeyFrom.TableName);
            //---------------Execute Test ----------------------
            var res = mergeRel.MatchBusinessObject(bo);
            bool success = res(primaryKeyFrom);
            //---------------Test Result -----------------------
            Assert.IsFalse(success);
        }

        [Test]
        public void Test_MergePK_WithAddedPKColumn_ShouldCreateMergedPKColumn_AndCreateColumns()
        {
            //---------------Set up test pack-------------------
            var pkFrom = CreatePK();
            // Merging into null creates the target key. This happens before pkColFrom exists, so
            // the target starts with no key columns.
            var pkTo = GetPKMerger().MergeBOFrom(pkFrom, null);
            // A new, empty table on the target means the source column has no counterpart there
            // and must be created.
            pkTo.Table = new DBTable();

            var pkColFrom = CreatePKColumn(pkFrom);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, pkFrom.PrimaryKeyColumns.Count);
            Assert.IsNotNull(pkColFrom.Column);
            Assert.IsNotNull(pkFrom.Table);
            Assert.AreEqual(0, pkTo.PrimaryKeyColumns.Count);
            Assert.IsNotNull(pkTo.Table);
            //---------------Execute Test ----------------------
            var mergeBo = GetPKMerger();
            // The second merge finds a key column on the source with no match on the target, so it
            // adds one.
            mergeBo.MergeBOFrom(pkFrom, pkTo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, pkTo.PrimaryKeyColumns.Count);
            DBPrimaryKeyColumn pkColTo = pkTo.PrimaryKeyColumns[0];
            Assert.AreEqual(pkColFrom.ColumnName, pkColTo.ColumnName, "Column should have been linked to the pkColumn");
            // The created column is marked as pending addition, which shows it was newly made
            // rather than found.
            Assert.AreEqual(ChangeType.Added, pkColTo.Column.PendingChangeType);
        }

        [Test]
        public void Test_MergePK_WithAddedPKColumn_ShouldAddCreatedColumnsToParentAndRelatedTables()
        {
            //---------------Set up test pack-------------------
            var pkFrom = CreatePK();
            // Same setup as the previous test, but the registry is resolved directly instead of
            // through GetPKMerger.
            var pkTo = MergeableBORegistry.Instance.Resolve<DBPrimaryKey>().MergeBOFrom(pkFrom, null);
            pkTo.Table = new DBTable();

            var pkColFrom = CreatePKColumn(pkFrom);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, pkFrom.PrimaryKeyColumns.Count);
            Assert.IsNotNull(pkColFrom.Column);
            Assert.IsNotNull(pkFrom.Table);
            Assert.AreEqual(0, pkTo.PrimaryKeyColumns.Count);
            Assert.IsNotNull(pkTo.Table);
            //---------------Execute Test ----------------------
            var mergeBO = (DBMergeBO<DBPrimaryKey>)MergeableBORegistry.Instance.Resolve<DBPrimaryKey>();
            mergeBO.MergeBOFrom(pkFrom, pkTo);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, pkTo.PrimaryKeyColumns.Count);
            DBPrimaryKeyColumn pkColTo = pkTo.PrimaryKeyColumns[0];
            // Besides being linked to the new key column, the created column must also be placed
            // in the target key's table.
            Assert.IsTrue(pkTo.Table.Columns.Contains(pkColTo.Column), "The Column should have been added to the table");
        }

        private static IMergeBO<DBPrimaryKey> GetPKMerger()
        {
            return MergeableBORegistry.Instance.Resolve<DBPrimaryKey>();
        }

        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        private static DBPrimaryKey CreatePK()
        {
            // The table is detached from any database by setting Database to null.
            DBTable def = TestUtilsDBTable.GetTestFactory().WithValue(t => t.Database, (IDBDatabase)null).CreateValidBusinessObject();
            return CreatePK(def);
        }

        private static DBPrimaryKey CreatePK(DBTable parentTable)
        {
            return TestUtilsDBPrimaryKey.GetTestFactory().WithValue(relationship => relationship.Table, parentTable).CreateValidBusinessObject();
        }

        private static DBPrimaryKeyColumn CreatePKColumn(DBPrimaryKey pk, DBColumn parentColumn)
        {
            return TestUtilsDBPrimaryKeyColumn.GetTestFactory().WithValue(relProp => relProp.PrimaryKeyDB, pk)
                .WithValue(relProp => relProp.Column, parentColumn).CreateValidBusinessObject();
        }

        private static DBPrimaryKeyColumn CreatePKColumn(DBPrimaryKey pk)
        {
            string parentColumnName = GetRandomString();
            return CreatePKColumn(pk, parentColumnName);
        }

        private static DBPrimaryKeyColumn CreatePKColumn(DBPrimaryKey pk, string parentColumnName)
        {
            // The column is put on the key's own table, so the source table contains the column
            // behind the key column.
            DBColumn parentColumn = TestUtilsDBColumn.GetTestFactory().WithValue(column => column.ColumnName, parentColumnName)
                .WithValue(column => column.Table, pk.Table).CreateValidBusinessObject();
            return CreatePKColumn(pk, parentColumn);
        }
    }
}
