/*
 * Unit tests for the merger that the shared MergeableBORegistry resolves for DBKeyColumn, run
 * against an in-memory data accessor. Fixture setup loads the schema class definitions and
 * registers DBMergeDBKeyColumn once. Each test resolves that merger and casts it to
 * DBMergeBO<DBKeyColumn>, so the registered type must derive from it or the cast throws
 * InvalidCastException. The tests check which props and relationships are merged, that key columns
 * match on column name, and that merging relinks a key column to the same-named column of the
 * target key's table.
 */
using System.Linq;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.DB.Schema.Test.BO;
using Habanero.BO;
using Habanero.Testability;
using NUnit.Framework;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Firestarter.DB.Schema.Test.BO.TestUtils;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestMergeDBKeyColumn
    {
        /// <summary>
        /// Runs once before any test. Class definitions must be loaded before DBKeyColumn or the
        /// test factories can build objects, and this registration decides what every
        /// Resolve&lt;DBKeyColumn&gt;() in the fixture returns.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            SchemaClassDefLoader.LoadClassDefs();
            BORegistry.DataAccessor = new DataAccessorInMemory();
            MergeableBORegistry.Instance.Register<DBKeyColumn, DBMergeDBKeyColumn>();
        }
        [SetUp]
        public virtual void SetupTest()
        {
        }

        /// <summary>
        /// Each case looks the prop up by name on a fresh, unsaved DBKeyColumn and expects the
        /// merger not to copy it across.
        /// </summary>
        [TestCase("KeyID", false)]
        [TestCase("PendingChangeType", false)]
        [TestCase("Approved", false)]
        [TestCase("ColumnID", false)]
        public void Test_MustMergeProp_ShouldBeSetForProp(string propName, bool expectedMustMergeProp)
        {
            //---------------Set up test pack-------------------
            DBMergeBO<DBKeyColumn> keyColFinalizer = (DBMergeBO<DBKeyColumn>)MergeableBORegistry.Instance.Resolve<DBKeyColumn>();
            DBKeyColumn keyColumn = new DBKeyColumn();
            Habanero.Base.IBOProp prop = keyColumn.Props[propName];
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            bool mustMergeProperty = keyColFinalizer.MustMergeProperty(prop);

            //---------------Test Result -----------------------
            Assert.AreEqual(expectedMustMergeProp, mustMergeProperty, "Prop '" + propName + "' should be MustMerge = '" + expectedMustMergeProp + "'");
        }

        /// <summary>
        /// Neither the Key nor the Column relationship is expected to be merged as a related object
        /// or collection.
        /// </summary>
        [TestCase("Key", false)]
        [TestCase("Column", false)]
        public void Test_MustMergeRelationship_ShouleBeSetForRelationships(string relationshipName, bool expectedMustMergeRel)
        {
            //---------------Set up test pack-------------------
            DBMergeBO<DBKeyColumn> keyColFinalizer = (DBMergeBO<DBKeyColumn>)MergeableBORegistry.Instance.Resolve<DBKeyColumn>();
            DBKeyColumn keyColumn = new DBKeyColumn();
            Habanero.Base.IRelationship relationship = keyColumn.Relationships[relationshipName];
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            bool mustMergeProperty = keyColFinalizer.MustMergeRelationship(relationship);

            //---------------Test Result -----------------------
            Assert.AreEqual(expectedMustMergeRel, mustMergeProperty, "Relationship '" + relationship.RelationshipName + "' should be MustMerge = '" + expectedMustMergeRel + "'");
        }


        [Test]
        public void Test_MatchKeyColumn_WhenPropNameSame_AndKeyNameNotSame_ShouldMatch()
        {
            //---------------Set up test pack-------------------
            DBMergeBO<DBKeyColumn> keyColFinalizer = (DBMergeBO<DBKeyColumn>)MergeableBORegistry.Instance.Resolve<DBKeyColumn>();
            // The two key columns get separately generated keys but share one column name, created
            // in each key's own table.
            DBKeyColumn dbKeyColumnFrom = CreateKeyColumnWithKey(RandomValueGen.GetRandomString());
            DBKeyColumn dbKeyColumnTo = CreateKeyColumnWithKey(dbKeyColumnFrom.ColumnName);
            //---------------Assert Precondition----------------
            Assert.IsNotNull(dbKeyColumnTo.Column);
            Assert.IsNotNull(dbKeyColumnFrom.Column);
            Assert.AreEqual(dbKeyColumnTo.ColumnName, dbKeyColumnFrom.ColumnName);
            Assert.AreNotEqual(dbKeyColumnTo.Key.KeyName, dbKeyColumnFrom.Key.KeyName);
            // Differing ToString values mean a match cannot come from comparing ToString; the test
            // expects it from the shared column name.
            Assert.AreNotEqual(dbKeyColumnTo.ToString(), dbKeyColumnFrom.ToString());

            //---------------Execute Test ----------------------
            System.Func<DBKeyColumn, bool> matchBusinessObject = keyColFinalizer.MatchBusinessObject(dbKeyColumnFrom);
            bool match = matchBusinessObject(dbKeyColumnTo);
            //---------------Test Result -----------------------
            Assert.IsTrue(match, "Key Columns should match");
        }

        [Test]
        public void Test_MergeKeyColumn_WhenColumnNull_ShouldDoNothing()
        {
            //---------------Set up test pack-------------------
            DBMergeBO<DBKeyColumn> keyColFinalizer = (DBMergeBO<DBKeyColumn>)MergeableBORegistry.Instance.Resolve<DBKeyColumn>();
            // A null name makes the helper skip creating a column. Setting Column to null again
            // makes the precondition hold regardless of any factory default.
            DBKeyColumn dbKeyColumnFrom = CreateKeyColumnWithKey(null);
            dbKeyColumnFrom.Column = null;
            DBKeyColumn dbKeyColumnTo = CreateKeyColumnWithKey(null);
            dbKeyColumnTo.Column = null;
            //---------------Assert Precondition----------------
            Assert.IsNull(dbKeyColumnFrom.Column);
            Assert.IsNotNull(dbKeyColumnFrom.Key);
            DBTable fromTable = dbKeyColumnFrom.Key.Table;
            Assert.IsNotNull(fromTable);
            Assert.IsNull(dbKeyColumnTo.Column);
            Assert.IsNotNull(dbKeyColumnTo.Key);
            DBTable toTable = dbKeyColumnTo.Key.Table;
            Assert.IsNotNull(toTable);

            //---------------Execute Test ----------------------
            keyColFinalizer.MergeBOFrom(dbKeyColumnFrom, dbKeyColumnTo);

            //---------------Test Result -----------------------
            Assert.Pass("If it got here all is OK");
        }

        [Test]
        public void Test_MergeKeyColumn_WhenColNameSame_WhenToTableHasColumn_ShouldSetColumnRelationshipOnKeyColumn()
        {
            //---------------Set up test pack-------------------
            DBMergeBO<DBKeyColumn> keyColFinalizer = (DBMergeBO<DBKeyColumn>)MergeableBORegistry.Instance.Resolve<DBKeyColumn>();
            DBKeyColumn fromKeyColumn = CreateKeyColumnWithKey(RandomValueGen.GetRandomString());
            // The target is built with the same column name, so its key's table gets a column
            // named like the source's. Clearing Column then leaves the merge to find that column
            // through the table.
            DBKeyColumn toKeyColumn = CreateKeyColumnWithKey(fromKeyColumn.ColumnName);
            toKeyColumn.Column = null;
            //---------------Assert Precondition----------------
            Assert.IsNotNull(fromKeyColumn.Column);
            Assert.IsNotNull(fromKeyColumn.Key);
            DBTable fromTable = fromKeyColumn.Key.Table;
            Assert.IsNotNull(fromTable);
            Assert.IsTrue(fromTable.Columns.Contains(fromKeyColumn.Column));
            Assert.IsNull(toKeyColumn.Column);
            Assert.IsNotNull(toKeyColumn.Key);
            DBTable toTable = toKeyColumn.Key.Table;
            Assert.IsNotNull(toTable);
            // This is the column the merge should link to, located by name in the target key's
            // table.
            DBColumn toColumn = toTable.Columns.Find(column => column.ColumnName == fromKeyColumn.Column.ColumnName);
            Assert.IsNotNull(toColumn);

            //---------------Execute Test ----------------------
            keyColFinalizer.MergeBOFrom(fromKeyColumn, toKeyColumn);

            //---------------Test Result -----------------------
            Assert.AreSame(toColumn, toKeyColumn.Column);
        }


        /// <summary>
        /// Builds a key with a generated KeyName and, when parentColumnName is non-empty, a column
        /// of that name in the key's own table. A null or empty name leaves the key column without
        /// a column.
        /// </summary>
        private static DBKeyColumn CreateKeyColumnWithKey(string parentColumnName)
        {
            DBKey parentDbKey = TestUtilsDBKey.GetTestFactory()
                .WithValueFor(dbKey => dbKey.KeyName)
                .CreateValidBusinessObject();
            DBColumn parentColumn = null;
            if (!string.IsNullOrEmpty(parentColumnName))
            {
                parentColumn = TestUtilsDBColumn.GetTestFactory()
                    .WithValue(column => column.ColumnName, parentColumnName)
                    .WithValue(column => column.Table, parentDbKey.Table)
                    .CreateValidBusinessObject();
            }

            DBKeyColumn dbKeyColumn = TestUtilsDBKeyColumn.GetTestFactory()
                .WithValue(property => property.Key, parentDbKey)
                .WithValue(property => property.Column, parentColumn)
                .CreateValidBusinessObject();
            return dbKeyColumn;
        }
    }
}
