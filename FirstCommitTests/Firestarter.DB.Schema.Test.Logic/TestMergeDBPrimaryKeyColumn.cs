/*
 * NUnit tests for DBMergeDBPrimaryKeyColumn, resolved from the shared MergeableBORegistry after
 * the fixture setup registers it. The tests check that the base DBMergeBO rules merge none of the
 * listed properties or relationships. They check that two key columns match when their column
 * names are equal. They also check that a merge survives null columns on both sides. Finally, they
 * check that a target key column with no column is relinked to the column of the same name already
 * in its table. Each test builds its key columns through CreatePKColumnWithPK, which gives every
 * key column a new key of its own.
 */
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
    [TestFixtureAttribute]
    public class TestMergeDBPrimaryKeyColumn
    {
        #region Setup/Teardown

        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Class definitions must be loaded before the Props and Relationships lookups by name
            // below.
            SchemaClassDefLoader.LoadClassDefs();
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // Every test that casts Resolve<DBPrimaryKeyColumn>() to DBMergeDBPrimaryKeyColumn
            // depends on this mapping in the singleton registry.
            MergeableBORegistry.Instance.Register<DBPrimaryKeyColumn, DBMergeDBPrimaryKeyColumn>();
        }

        [SetUp]
        public virtual void SetupTest()
        {
        }

        #endregion

        /// <summary>
        /// The key column's ID, its key and column links, its approval flag and its pending change
        /// type are all excluded from merging.
        /// </summary>
        [TestCase("PendingChangeType", false)]
        [TestCase("PrimaryKeyID", false)]
        [TestCase("Approved", false)]
        [TestCase("ColumnID", false)]
        public void Test_MustMergeProp_ShouldBeSetForProp(string propName, bool expectedMustMergeProp)
        {
            //---------------Set up test pack-------------------
            var mergeBORel = new DBMergeBO<DBPrimaryKeyColumn>();
            var dbPrimaryKeyColumn = new DBPrimaryKeyColumn();
            IBOProp prop = dbPrimaryKeyColumn.Props[propName];
            //---------------Execute Test ----------------------
            bool mustMergeProp = mergeBORel.MustMergeProperty(prop);
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedMustMergeProp, mustMergeProp, "Prop '" + propName + "' should be MustMerge = '" + expectedMustMergeProp + "'");
        }

        /// <summary>
        /// Neither the link to the column nor the link back to the key is followed when a key
        /// column is merged.
        /// </summary>
        [TestCase("Column", false)]
        [TestCase("PrimaryKeyDB", false)]
        public void Test_MustMergeRelationship_ShouleBeSetForRelationships(string relationshipName, bool expectedMustMergeRel)
        {
            //---------------Set up test pack-------------------
            var mergeBORel = new DBMergeBO<DBPrimaryKeyColumn>();
            var dbPrimaryKeyColumn = new DBPrimaryKeyColumn();
            IRelationship relationship = dbPrimaryKeyColumn.Relationships[relationshipName];
            //---------------Execute Test ----------------------
            bool mustMergeProp = mergeBORel.MustMergeRelationship(relationship);
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedMustMergeRel, mustMergeProp, "Relationship '" + relationship.RelationshipName + "' should be MustMerge = '" + expectedMustMergeRel + "'");
        }

        [Test]
        public void Test_MatchPKColumn_WhenPropNameSame_ShouldMatch()
        {
            //---------------Set up test pack-------------------
            var mergeBO = (DBMergeDBPrimaryKeyColumn)MergeableBORegistry.Instance.Resolve<DBPrimaryKeyColumn>();

            // Each call makes a separate key, so the two key columns belong to different keys and
            // tables and share only the column name.
            DBPrimaryKeyColumn boFrom = CreatePKColumnWithPK(RandomValueGen.GetRandomString());
            DBPrimaryKeyColumn boTo = CreatePKColumnWithPK(boFrom.ColumnName);
            //---------------Assert Precondition----------------
            Assert.IsNotNull(boTo.Column);
            Assert.IsNotNull(boFrom.Column);
            Assert.AreEqual(boTo.ColumnName, boFrom.ColumnName);
            // A match therefore cannot come from equal ToString output, only from the column name.
            Assert.AreNotEqual(boTo.ToString(), boFrom.ToString());
            //---------------Execute Test ----------------------
            var res = mergeBO.MatchBusinessObject(boFrom);
            // The predicate is bound to boFrom and is tested against boTo, its intended
            // counterpart.
            bool success = res(boTo);
            //---------------Test Result -----------------------
            Assert.IsTrue(success, "PK Columns should match");
        }

        [Test]
        public void Test_MergePKColumn_WhenColumnNull_ShouldDoNothing()
        {
            //---------------Set up test pack-------------------
            var mergeBO = (DBMergeDBPrimaryKeyColumn)MergeableBORegistry.Instance.Resolve<DBPrimaryKeyColumn>();

            // A null name skips column creation in the helper, and the next line clears Column
            // explicitly so the precondition holds either way.
            DBPrimaryKeyColumn fromPKColumn = CreatePKColumnWithPK(null);
            fromPKColumn.Column = null;

            DBPrimaryKeyColumn toPKColumn = CreatePKColumnWithPK(null);
            toPKColumn.Column = null;
            //---------------Assert Precondition----------------
            Assert.IsNull(fromPKColumn.Column);
            Assert.IsNotNull(fromPKColumn.PrimaryKeyDB);
            var fromTable = fromPKColumn.PrimaryKeyDB.Table;
            Assert.IsNotNull(fromTable);
            Assert.IsNull(toPKColumn.Column);
            Assert.IsNotNull(toPKColumn.PrimaryKeyDB);
            var toTable = toPKColumn.PrimaryKeyDB.Table;
            Assert.IsNotNull(toTable);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(fromPKColumn, toPKColumn);
            //---------------Test Result -----------------------
            Assert.Pass("If it got here all is OK");
        }

        [Test]
        public void Test_MergePKColumn_WhenPropNameSame_WhenToTableHasProp_ShouldSetColumnRelationshipOnPKColumn()
        {
            //---------------Set up test pack-------------------
            var mergeBO = (DBMergeDBPrimaryKeyColumn)MergeableBORegistry.Instance.Resolve<DBPrimaryKeyColumn>();

            DBPrimaryKeyColumn fromPKColumn = CreatePKColumnWithPK(Habanero.Testability.RandomValueGen.GetRandomString());
            // The helper also puts a column with this name in the target key's table.
            DBPrimaryKeyColumn toPKColumn = CreatePKColumnWithPK(fromPKColumn.ColumnName);
            // Clearing the link leaves that column in the table, so the merge has an existing
            // column to find.
            toPKColumn.Column = null;
            //---------------Assert Precondition----------------
            Assert.IsNotNull(fromPKColumn.Column);
            Assert.IsNotNull(fromPKColumn.PrimaryKeyDB);
            var fromTable = fromPKColumn.PrimaryKeyDB.Table;
            Assert.IsNotNull(fromTable);
            Assert.IsTrue(fromTable.Columns.Contains(fromPKColumn.Column));
            Assert.IsNull(toPKColumn.Column);
            Assert.IsNotNull(toPKColumn.PrimaryKeyDB);
            var toTable = toPKColumn.PrimaryKeyDB.Table;
            Assert.IsNotNull(toTable);
            // This is the column the merge is expected to relink, located by the source column's
            // name.
            DBColumn column = toTable.Columns.Find(c => c.ColumnName == fromPKColumn.Column.ColumnName);
            Assert.IsNotNull(column);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(fromPKColumn, toPKColumn);
            //---------------Test Result -----------------------
            Assert.AreSame(column, toPKColumn.Column);

        }

        private static DBPrimaryKeyColumn CreatePKColumnWithPK(string parentColumnName)
        {
            // Each call makes a new valid key, and the table it reads from pk.Table holds any
            // column created below.
            DBPrimaryKey pk = TestUtilsDBPrimaryKey.GetTestFactory().CreateValidBusinessObject();
            DBColumn parentColumn = null;
            // A null or empty name leaves parentColumn null, so no column is created in the key's
            // table.
            if (!string.IsNullOrEmpty(parentColumnName))
            {
                parentColumn = TestUtilsDBColumn.GetTestFactory().WithValue(column => column.ColumnName, parentColumnName).WithValue(column => column.Table, pk.Table).CreateValidBusinessObject();
            }
            DBPrimaryKeyColumn pkColumn = TestUtilsDBPrimaryKeyColumn
              .GetTestFactory()
              .WithValue(property => property.PrimaryKeyDB, pk)
              .WithValue(property => property.Column, parentColumn)
              .CreateValidBusinessObject();
            return pkColumn;
        }
    }
}
