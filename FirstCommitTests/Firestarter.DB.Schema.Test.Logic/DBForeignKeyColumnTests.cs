/*
 * These NUnit tests pin down how the merge object for foreign-key columns behaves: which props and
 * relationships it merges, when two columns count as a match, and how a missing parent or related
 * column on the target is filled in during a merge. Each test builds a "from" and a "to"
 * foreign-key column with the local CreateFKColumnWithFK helpers, which create a foreign key, its
 * tables and its columns through the test factories. The tests then resolve the merger from
 * MergeableBORegistry and call either MatchBusinessObject or MergeBOFrom on it. The merger
 * registration and the class definitions are set up once per fixture, and every test depends on
 * them.
 */
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.DB.Schema.Logic;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;
using Habanero.Testability;
using System.Linq;
using System;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestMergeDBForeignKeyColumn
    {
        /// <summary>
        /// Runs once before any test in the fixture, so the state it sets up is shared by all
        /// tests.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Class definitions must be loaded before any DBForeignKeyColumn is constructed,
            // because the tests index bo.Props and bo.Relationships by name.
            SchemaClassDefLoader.LoadClassDefs();
            // The in-memory data accessor lets the test factories create and link business objects
            // without a real database.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // Without this registration the Resolve calls in the tests cannot return a
            // DBMergeDBForeignKeyColumn. The "as DBMergeBO" casts would then leave mergeBO null
            // and fail on first use.
            MergeableBORegistry.Instance.Register<DBForeignKeyColumn, DBMergeDBForeignKeyColumn>();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            
        }

        /// <summary>
        /// Each case gives a prop name and whether the generic merger should merge it. All listed
        /// props, including ID and approval fields, are expected not to be merged.
        /// </summary>
        [TestCase("PendingChangeType", false)]
        [TestCase("ForeignKeyColumnID", false)]
        [TestCase("ForeignKeyID", false)]
        [TestCase("ParentColumnID", false)]
        [TestCase("RelatedColumnID", false)]
        [TestCase("Approved", false)]
        public void Test_MustMergeProp_ShouldBeSetForProp(string propName, bool expectedMustMergeProp)
        {
            // ---------------- Setup -------------------------
            var mergeBO = new DBMergeBO<DBForeignKeyColumn>();
            // A freshly constructed column is enough here, because only its prop definitions are
            // read, not its values.
            var bo = new DBForeignKeyColumn();
            // Indexing Props with a name that is not defined on the class makes this test fail
            // before the merger is called.
            IBOProp boProp = bo.Props[propName];

            // --------------- Execute ------------------------
            var mustMergeProperty = mergeBO.MustMergeProperty(boProp);

            // --------------- Assert -------------------------
            Assert.AreEqual(expectedMustMergeProp, mustMergeProperty,
                "Prop '" + propName + "' should be MustMerge = '" + expectedMustMergeProp + "'");
        }
        
        /// <summary>
        /// The expected value is false for every listed relationship, so the generic merger must
        /// not follow these relationships on its own.
        /// </summary>
        [TestCase("ParentColumn", false)]
        [TestCase("ForeignKey", false)]
        [TestCase("ParentColumn", false)]
        public void Test_MustMergeRelationship_ShouleBeSetForRelationships(string relationshipName, bool expectedMustMergeRel)
        {
            // ---------------- Setup -------------------------
            var mergeBO = new DBMergeBO<DBForeignKeyColumn>();
            var bo = new DBForeignKeyColumn();
            // Relationships are looked up by name, so a case name that is not defined on the class
            // fails at this line, not at the assert.
            IRelationship boRelationship = bo.Relationships[relationshipName];

            // --------------- Execute ------------------------
            var mustMergeRelationship = mergeBO.MustMergeRelationship(boRelationship);

            // --------------- Assert -------------------------
            Assert.AreEqual(expectedMustMergeRel, mustMergeRelationship,
                "Relationship '" + boRelationship.RelationshipName + "' should be MustMerge = '" + expectedMustMergeRel + "'");
        }

        /// <summary>
        /// Two columns with the same foreign key name, parent column name and related column name
        /// must match, even though they belong to separately created foreign keys and tables.
        /// </summary>
        [Test]
        public void Test_MatchFKColumn_WhenFKNameAndOwnerPropSame_ShouldMatch()
        {
            // ---------------- Setup -------------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<DBForeignKeyColumn>() as DBMergeBO<DBForeignKeyColumn>;
            // The helper only gets a fresh related-column name here, so the "to" column below
            // copies the name from fromFKColumn to keep all three names equal.
            DBForeignKeyColumn fromFKColumn = CreateFKColumnWithFK(RandomValueGen.GetRandomString(), RandomValueGen.GetRandomString());
            var toFKColumn = CreateFKColumnWithFK(fromFKColumn.ForeignKey.ForeignKeyName, fromFKColumn.ParentColumnName, fromFKColumn.RelatedColumnName);

            Assert.IsNotNull(toFKColumn.ParentColumn);
            Assert.IsNotNull(fromFKColumn.ParentColumn);
            Assert.AreEqual(toFKColumn.ParentColumnName, fromFKColumn.ParentColumnName);
            Assert.AreEqual(toFKColumn.ForeignKey.ForeignKeyName, fromFKColumn.ForeignKey.ForeignKeyName);
            // The two columns must print identically. This shows the setup really produced
            // equivalent columns before matching is tested.
            Assert.AreEqual(toFKColumn.ToString(), fromFKColumn.ToString());

            // --------------- Execute ------------------------
            Func<DBForeignKeyColumn, bool> matchBusinessObject = mergeBO.MatchBusinessObject(fromFKColumn);
            // MatchBusinessObject returns a predicate built from the source column, and it is
            // applied to candidate target columns one at a time.
            bool bo1IsMatch = matchBusinessObject(toFKColumn);

            // --------------- Assert -------------------------
            Assert.IsTrue(bo1IsMatch, "FK Columns should match");
        }

        /// <summary>
        /// Despite the differing foreign key names, the expected result is a match, so matching
        /// must rest on the parent and related column names rather than on the key name.
        /// </summary>
        [Test]
        public void Test_MatchFKColumn_WhenFKNameAndOwnerPropSame_ButKeyNameNotSame_ShouldMatch()
        {
            // ---------------- Setup -------------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<DBForeignKeyColumn>() as DBMergeBO<DBForeignKeyColumn>;
            DBForeignKeyColumn fromFKColumn = CreateFKColumnWithFK(RandomValueGen.GetRandomString(), RandomValueGen.GetRandomString());
            // A fresh random key name is used while the parent and related column names are
            // copied, so only the key name differs.
            var toFKColumn = CreateFKColumnWithFK(GetRandomString(), fromFKColumn.ParentColumnName, fromFKColumn.RelatedColumnName);

            Assert.IsNotNull(toFKColumn.ParentColumn);
            Assert.IsNotNull(fromFKColumn.ParentColumn);
            Assert.AreEqual(toFKColumn.ParentColumnName, fromFKColumn.ParentColumnName);
            Assert.AreEqual(toFKColumn.RelatedColumnName, fromFKColumn.RelatedColumnName);
            // The key names and ToString output are both expected to differ, so the match asserted
            // below cannot rely on ToString text.
            Assert.AreNotEqual(toFKColumn.ForeignKey.ForeignKeyName, fromFKColumn.ForeignKey.ForeignKeyName);
            Assert.AreNotEqual(toFKColumn.ToString(), fromFKColumn.ToString());

            // --------------- Execute ------------------------
            Func<DBForeignKeyColumn, bool> matchBusinessObject = mergeBO.MatchBusinessObject(fromFKColumn);
            bool bo1IsMatch = matchBusinessObject(toFKColumn);

            // --------------- Assert -------------------------
            Assert.IsTrue(bo1IsMatch, "FK Columns should match");
        }

        /// <summary>
        /// Same key name but a different parent column name must not match.
        /// </summary>
        [Test]
        public void Test_MatchFKColumn_WhenFKNameNotMatchAndOwnerPropSame_ShouldNotMatch()
        {
            // ---------------- Setup -------------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<DBForeignKeyColumn>() as DBMergeBO<DBForeignKeyColumn>;
            DBForeignKeyColumn fromFKColumn = CreateFKColumnWithFK(RandomValueGen.GetRandomString(), RandomValueGen.GetRandomString());
            // The parent column name is new and random, and the related column name is random too
            // because the two-argument overload draws one. As a result both column names differ
            // from the source.
            var toFKColumn = CreateFKColumnWithFK(fromFKColumn.ForeignKey.ForeignKeyName, RandomValueGen.GetRandomString());

            Assert.AreNotEqual(toFKColumn.ParentColumnName, fromFKColumn.ParentColumnName);
            Assert.AreEqual(toFKColumn.ForeignKey.ForeignKeyName, fromFKColumn.ForeignKey.ForeignKeyName);
            Assert.AreNotEqual(toFKColumn.ToString(), fromFKColumn.ToString());

            // --------------- Execute ------------------------
            Func<DBForeignKeyColumn, bool> matchBusinessObject = mergeBO.MatchBusinessObject(fromFKColumn);
            bool bo1IsMatch = matchBusinessObject(toFKColumn);

            // --------------- Assert -------------------------
            Assert.IsFalse(bo1IsMatch, "FK Columns should not match");
        }

        /// <summary>
        /// Same key name and parent column name but a different related column name must not match,
        /// so the related column takes part in matching.
        /// </summary>
        [Test]
        public void Test_MatchFKColumn_WhenFKNametMatchAndOwnerPropMatch_ButRelatedPropNoMatch_ShouldNotMatch()
        {
            // ---------------- Setup -------------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<DBForeignKeyColumn>() as DBMergeBO<DBForeignKeyColumn>;
            DBForeignKeyColumn fromFKColumn = CreateFKColumnWithFK(RandomValueGen.GetRandomString(), RandomValueGen.GetRandomString());
            // Only the related column name is replaced, which isolates it as the single difference
            // between the two columns.
            var toFKColumn = CreateFKColumnWithFK(fromFKColumn.ForeignKey.ForeignKeyName, fromFKColumn.ParentColumnName, RandomValueGen.GetRandomString());

            Assert.AreEqual(toFKColumn.ParentColumnName, fromFKColumn.ParentColumnName);
            Assert.AreNotEqual(toFKColumn.RelatedColumnName, fromFKColumn.RelatedColumnName);
            Assert.AreEqual(toFKColumn.ForeignKey.ForeignKeyName, fromFKColumn.ForeignKey.ForeignKeyName);
            Assert.AreNotEqual(toFKColumn.ToString(), fromFKColumn.ToString());

            // --------------- Execute ------------------------
            Func<DBForeignKeyColumn, bool> matchBusinessObject = mergeBO.MatchBusinessObject(fromFKColumn);
            bool bo1IsMatch = matchBusinessObject(toFKColumn);

            // --------------- Assert -------------------------
            Assert.IsFalse(bo1IsMatch, "FK Columns should not match");
        }
        
        /// <summary>
        /// When the source has neither a parent nor a related column, the merge is expected to
        /// leave the target's existing column links in place rather than clear them.
        /// </summary>
        [Test]
        public void Test_MergeFKColumn_WhenParentColumnNull_AndRelatedColNull_ShouldDoNothing()
        {
            // ---------------- Setup -------------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<DBForeignKeyColumn>() as DBMergeBO<DBForeignKeyColumn>;
            DBForeignKeyColumn fromFKColumn = CreateFKColumnWithFK();
            // Clearing the relationships on the source only. The source's foreign key and its
            // parent table stay set, as the asserts below check.
            fromFKColumn.ParentColumn = null;
            fromFKColumn.RelatedColumn = null;
            // The target is fully populated with its own random names, so it shares nothing with
            // the source.
            DBForeignKeyColumn toFKColumn = CreateFKColumnWithFK();

            Assert.IsNull(fromFKColumn.ParentColumn);
            Assert.IsNull(fromFKColumn.RelatedColumn);
            Assert.IsNotNull(fromFKColumn.ForeignKey);
            var fromParentTable = fromFKColumn.ForeignKey.ParentTable;
            Assert.IsNotNull(fromParentTable);
            Assert.IsNotNull(toFKColumn.ParentColumn);
            Assert.IsNotNull(toFKColumn.RelatedColumn);
            Assert.IsNotNull(toFKColumn.ForeignKey);
            var toParentTable = toFKColumn.ForeignKey.ParentTable;
            Assert.IsNotNull(toParentTable);

            // --------------- Execute ------------------------
            mergeBO.MergeBOFrom(fromFKColumn, toFKColumn);

            // --------------- Assert -------------------------
            Assert.IsNotNull(toFKColumn.ParentColumn);
            Assert.IsNotNull(toFKColumn.RelatedColumn);
            Assert.IsNotNull(toFKColumn.ForeignKey);
        }

        /// <summary>
        /// The target lacks a parent column. After merging, it must point at the column in its own
        /// foreign key's parent table that has the source's parent column name, not at the source's
        /// column object.
        /// </summary>
        [Test]
        public void Test_MergeFKColumn_WhenParentColumnNotNull_AndRelatedColNull_ShouldMapParentColumn()
        {
            // ---------------- Setup -------------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<DBForeignKeyColumn>() as DBMergeBO<DBForeignKeyColumn>;
            DBForeignKeyColumn fromFKColumn = CreateFKColumnWithFK(GetRandomString(), GetRandomString());
            // With the related column removed on the source, only the parent column is available
            // to be carried over.
            fromFKColumn.RelatedColumn = null;
            // Reusing the key name and parent column name makes the helper create a column with
            // that name in the target's parent table. The merge can then find it there.
            DBForeignKeyColumn toFKColumn = CreateFKColumnWithFK(fromFKColumn.ForeignKey.ForeignKeyName, fromFKColumn.ParentColumnName);
            // Clearing the target's link leaves the column itself in the target parent table,
            // where the merge has to look it up by name.
            toFKColumn.ParentColumn = null;

            Assert.IsNotNull(fromFKColumn.ParentColumn);
            Assert.IsNull(fromFKColumn.RelatedColumn);
            Assert.IsNotNull(fromFKColumn.ForeignKey);
            var fromParentTable = fromFKColumn.ForeignKey.ParentTable;
            Assert.IsNotNull(fromParentTable);
            Assert.IsNull(toFKColumn.ParentColumn);
            Assert.IsNotNull(toFKColumn.RelatedColumn);
            Assert.IsNotNull(toFKColumn.ForeignKey);
            var toParentTable = toFKColumn.ForeignKey.ParentTable;
            Assert.IsNotNull(toParentTable);
            DBColumn toParentColumn = toParentTable.Columns.Find(column => column.ColumnName == fromFKColumn.ParentColumnName);
            Assert.IsNotNull(toParentColumn);
            
            // --------------- Execute ------------------------
            mergeBO.MergeBOFrom(fromFKColumn, toFKColumn);

            // --------------- Assert -------------------------
            Assert.IsNotNull(toFKColumn.ParentColumn);
            Assert.AreSame(toParentColumn, toFKColumn.ParentColumn);
            Assert.IsNotNull(toFKColumn.RelatedColumn);
            Assert.IsNotNull(toFKColumn.ForeignKey);
        }

        /// <summary>
        /// The mirror case: the source lacks a parent column and the target lacks a related column.
        /// The merge must fill the target's related column from the target foreign key's related
        /// table by name.
        /// </summary>
        [Test]
        public void Test_MergeFKColumn_WhenParentColumnNull_AndRelatedColNotNull_ShouldMapParentColumn()
        {
            // ---------------- Setup -------------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<DBForeignKeyColumn>() as DBMergeBO<DBForeignKeyColumn>;
            DBForeignKeyColumn fromFKColumn = CreateFKColumnWithFK();
            // Only the source's parent link is cleared. ParentColumnName is still read on the next
            // line, which passes a name through to the helper.
            fromFKColumn.ParentColumn = null;
            DBForeignKeyColumn toFKColumn = CreateFKColumnWithFK(fromFKColumn.ForeignKey.ForeignKeyName, fromFKColumn.ParentColumnName, fromFKColumn.RelatedColumnName);
            // The helper created the related column in the target's related table, so clearing the
            // link here leaves a same-named column to be found.
            toFKColumn.RelatedColumn = null;

            Assert.IsNull(fromFKColumn.ParentColumn);
            Assert.IsNotNull(fromFKColumn.RelatedColumn);
            Assert.IsNotNull(fromFKColumn.ForeignKey);
            var fromParentTable = fromFKColumn.ForeignKey.ParentTable;
            Assert.IsNotNull(fromParentTable);
            Assert.IsNotNull(toFKColumn.ParentColumn);
            Assert.IsNull(toFKColumn.RelatedColumn);
            Assert.IsNotNull(toFKColumn.ForeignKey);
            // The variable name is kept from the parent-column test, but the value is the target
            // foreign key's related table, where the related column lives.
            var toParentTable = toFKColumn.ForeignKey.RelatedTable;
            Assert.IsNotNull(toParentTable);
            DBColumn toRelatedColumn = toParentTable.Columns.Find(column => column.ColumnName == fromFKColumn.RelatedColumnName);
            Assert.IsNotNull(toRelatedColumn);

            // --------------- Execute ------------------------
            mergeBO.MergeBOFrom(fromFKColumn, toFKColumn);

            // --------------- Assert -------------------------
            Assert.IsNotNull(toFKColumn.ParentColumn);
            Assert.IsNotNull(toFKColumn.RelatedColumn);
            // AreSame demands the very object from the target's related table, not an equal copy
            // or the source's column.
            Assert.AreSame(toRelatedColumn, toFKColumn.RelatedColumn);
            Assert.IsNotNull(toFKColumn.ForeignKey);
        }

        /// <summary>
        /// Both parent and related columns exist on the source, and only the target's parent link
        /// is cleared. The merge must re-link it to the same-named column already in the target's
        /// parent table.
        /// </summary>
        [Test]
        public void Test_MergeFKColumn_WhenPropNameSame_WhenToTableDoesNotHaveProp_ShouldSetColumnRelationshipOnFKColumn()
        {
            // ---------------- Setup -------------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<DBForeignKeyColumn>() as DBMergeBO<DBForeignKeyColumn>;
            DBForeignKeyColumn fromFKColumn = CreateFKColumnWithFK();
            DBForeignKeyColumn toFKColumn = CreateFKColumnWithFK(fromFKColumn.ForeignKey.ForeignKeyName,
                fromFKColumn.ParentColumnName, fromFKColumn.RelatedColumnName);
            toFKColumn.ParentColumn = null;

            Assert.IsNotNull(fromFKColumn.ParentColumn);
            Assert.IsNotNull(fromFKColumn.ForeignKey);
            var fromParentTable = fromFKColumn.ForeignKey.ParentTable;
            Assert.IsNotNull(fromParentTable);
            // Confirms the helper put the source's parent column into its foreign key's parent
            // table, which the name lookup in the merge relies on.
            Assert.IsTrue(fromParentTable.Columns.Contains(fromFKColumn.ParentColumn), "From Parent Table should contain FK.ParentColumn");
            Assert.IsNull(toFKColumn.ParentColumn);
            Assert.IsNotNull(toFKColumn.ForeignKey);
            var toParentTable = toFKColumn.ForeignKey.ParentTable;
            Assert.IsNotNull(toParentTable);
            // The column is found by the source parent column's name, so this is the instance the
            // merged target is expected to reference.
            DBColumn column = toParentTable.Columns.Find(col => col.ColumnName == fromFKColumn.ParentColumn.ColumnName);
            Assert.IsNotNull(column);

            // --------------- Execute ------------------------
            mergeBO.MergeBOFrom(fromFKColumn, toFKColumn);

            // --------------- Assert -------------------------
            Assert.AreSame(column, toFKColumn.ParentColumn);
        }

        #region Test Case Utility Methods

        /// <summary>
        /// A thin wrapper so tests and overloads can draw random names without naming
        /// RandomValueGen each time.
        /// </summary>
        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        /// <summary>
        /// Builds a foreign-key column together with its foreign key, with a parent column in the
        /// key's parent table and optionally a related column in the key's related table. Two calls
        /// with the same names produce distinct objects and tables that agree only on those names,
        /// which is what the match and merge tests compare.
        /// </summary>
        private static DBForeignKeyColumn CreateFKColumnWithFK(string fkName, string parentColumnName, string relatedColumnName)
        {
            var foreignKey = TestUtilsDBForeignKey.GetTestFactory()
                .WithValue(relationship => relationship.ForeignKeyName, fkName)
                .CreateValidBusinessObject();
            // The factory-built key may come without a related table. One is created so a related
            // column always has a table to belong to, and so the related-table lookups in the
            // tests do not meet null.
            if (foreignKey.RelatedTable == null)
            {
                foreignKey.RelatedTable = TestUtilsDBTable.GetTestFactory().CreateValidBusinessObject();
            }
            // The parent column is always created and placed in the key's parent table, even when
            // parentColumnName is null or empty.
            DBColumn parentColumn =
                TestUtilsDBColumn.GetTestFactory()
                    .WithValue(column => column.ColumnName, parentColumnName)
                    .WithValue(column => column.Table, foreignKey.ParentTable)
                    .CreateValidBusinessObject();
            // A null or empty relatedColumnName gives an FK column whose related column is null.
            // No related column is created in that case.
            DBColumn relatedColumn = null;
            if (!string.IsNullOrEmpty(relatedColumnName))
            {
                relatedColumn =
                    TestUtilsDBColumn.GetTestFactory()
                        .WithValue(column => column.ColumnName, relatedColumnName)
                        .WithValue(column => column.Table, foreignKey.RelatedTable)
                        .CreateValidBusinessObject();
            }
            // The factory links the key, the related column and the parent column on the new FK
            // column and returns it as a valid business object.
            var fkColumn = TestUtilsDBForeignKeyColumn.GetTestFactory()
                .WithValue(property => property.ForeignKey, foreignKey)
                .WithValue(property => property.RelatedColumn, relatedColumn)
                .WithValue(property => property.ParentColumn, parentColumn)
                .CreateValidBusinessObject();
            return fkColumn;
        }

        /// <summary>
        /// Draws random names for the key, the parent column and the related column, so two calls
        /// produce columns that are not expected to match.
        /// </summary>
        private static DBForeignKeyColumn CreateFKColumnWithFK()
        {
            return CreateFKColumnWithFK(GetRandomString(), GetRandomString(), GetRandomString());
        }

        /// <summary>
        /// Keeps the given key name and draws random parent and related column names.
        /// </summary>
        private static DBForeignKeyColumn CreateFKColumnWithFK(string fkName)
        {
            return CreateFKColumnWithFK(fkName, GetRandomString(), GetRandomString());
        }

        /// <summary>
        /// The related column name is random, so two columns made with the same key and parent
        /// names still differ in their related column and, as the mismatch test shows, do not
        /// match.
        /// </summary>
        private static DBForeignKeyColumn CreateFKColumnWithFK(string fkName, string parentColumnName)
        {
            return CreateFKColumnWithFK(fkName, parentColumnName, RandomValueGen.GetRandomString());
        }

        #endregion
    }
}
