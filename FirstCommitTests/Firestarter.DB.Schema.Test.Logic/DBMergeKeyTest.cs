/*
 * Unit tests for the DBKey merger resolved from the shared MergeableBORegistry, run against an
 * in-memory data accessor. Fixture setup registers DBMergeDBKey for DBKey and DBMergeDBKeyColumn
 * for DBKeyColumn, because merging a key also merges its KeyColumns collection, as the
 * relationship test expects. The tests fix which props and relationships are merged and show that
 * keys match on KeyName alone, even across different tables. They also check that merging a key
 * carrying a new key column creates a matching key column, plus a new column marked Added in the
 * target key's table.
 */
using System;
using System.Linq;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.DB.Schema.Test.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.Test.Base;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;
using Habanero.BO;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestMergeDBKey
    {
        /// <summary>
        /// Loads class definitions and registers both mergers once per fixture. The registry is a
        /// single shared instance, so these registrations stay in it after this fixture unless
        /// replaced.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            SchemaClassDefLoader.LoadClassDefs();
            BORegistry.DataAccessor = new DataAccessorInMemory();
            MergeableBORegistry.Instance.Register<DBKey, DBMergeDBKey>();
            MergeableBORegistry.Instance.Register<DBKeyColumn, DBMergeDBKeyColumn>();
        }

        [SetUp]
        public virtual void SetupTest()
        {
        }

        /// <summary>
        /// Among these props only KeyName is expected to be merged. The ids, Approved and
        /// PendingChangeType stay as they are on the target.
        /// </summary>
        [TestCase("TableID", false)]
        [TestCase("Approved", false)]
        [TestCase("PendingChangeType", false)]
        [TestCase("KeyID", false)]
        [TestCase("KeyName", true)]
        public void Test_MustMergeProp_ShouldBeSetForProp(string propName, bool expectedMustMergeProp)
        {
            //---------------Set up test pack-------------------
            DBMergeBO<DBKey> keyFinalizer = (DBMergeBO<DBKey>)GetKeyMerger();
            DBKey key = new DBKey();

            Habanero.Base.IBOProp prop = key.Props[propName];
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            bool mustMergeProperty = keyFinalizer.MustMergeProperty(prop);

            //---------------Test Result -----------------------
            Assert.AreEqual(expectedMustMergeProp, mustMergeProperty, "Prop '" + propName + "' should be MustMerge = '" + expectedMustMergeProp + "'");
        }

        /// <summary>
        /// KeyColumns is merged as a child collection, while the Table relationship is not
        /// followed.
        /// </summary>
        [TestCase("Table", false)]
        [TestCase("KeyColumns", true)]
        public void Test_MustMergeRelationship_ShouleBeSetForRelationships(string relationshipName, bool expectedMustMergeRel)
        {
            //---------------Set up test pack-------------------
            DBMergeBO<DBKey> keyFinalizer = (DBMergeBO<DBKey>)GetKeyMerger();
            DBKey key = new DBKey();

            Habanero.Base.IRelationship relationship = key.Relationships[relationshipName];
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            bool mustMergeProperty = keyFinalizer.MustMergeRelationship(relationship);

            //---------------Test Result -----------------------
            Assert.AreEqual(expectedMustMergeRel, mustMergeProperty, "Relationship '" + relationship.RelationshipName + "' should be MustMerge = '" + expectedMustMergeRel + "'");
        }

        [Test]
        public void Test_MatchBusinessObject_WhenKeyNameEqual_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DBKey keyFrom = new DBKey { KeyName = RandomValueGen.GetRandomString() };
            DBKey keyTo = new DBKey { KeyName = keyFrom.KeyName };
            DBMergeBO<DBKey> keyFinalizer = (DBMergeBO<DBKey>)GetKeyMerger();

            //---------------Assert Precondition----------------
            Assert.AreEqual(keyFrom.KeyName, keyTo.KeyName);
            Assert.AreEqual(keyFrom.ToString(), keyTo.ToString());

            //---------------Execute Test ----------------------
            Func<DBKey, bool> matchBusinessObject = keyFinalizer.MatchBusinessObject(keyFrom);
            bool match = matchBusinessObject(keyTo);
            

            //---------------Test Result -----------------------
            Assert.IsTrue(match);
        }

        [Test]
        public void Test_MatchBusinessObject_WhenKeyNameNotEqual_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DBKey keyFrom = new DBKey { KeyName = RandomValueGen.GetRandomString() };
            // These are two independent random strings, which the precondition asserts differ.
            DBKey keyTo = new DBKey { KeyName = RandomValueGen.GetRandomString() };
            DBMergeBO<DBKey> keyFinalizer = (DBMergeBO<DBKey>)GetKeyMerger();

            //---------------Assert Precondition----------------
            Assert.AreNotEqual(keyFrom.KeyName, keyTo.KeyName);
            Assert.AreNotEqual(keyFrom.ToString(), keyTo.ToString());

            //---------------Execute Test ----------------------
            Func<DBKey, bool> matchBusinessObject = keyFinalizer.MatchBusinessObject(keyFrom);
            bool match = matchBusinessObject(keyTo);
            

            //---------------Test Result -----------------------
            Assert.IsFalse(match);
        }

        [Test]
        public void Test_MatchBO_WhenTableNameNotEqual_ButKeyNameEqual_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DBKey keyFrom = TestUtilsDBKey.GetTestFactory().CreateValidBusinessObject();
            DBKey keyTo = TestUtilsDBKey.GetTestFactory()
                .WithValue(foreignKey => foreignKey.KeyName, keyFrom.KeyName)
                .CreateValidBusinessObject();
            DBMergeBO<DBKey> keyFinalizer = (DBMergeBO<DBKey>)GetKeyMerger();

            //---------------Assert Precondition----------------
            Assert.AreEqual(keyFrom.KeyName, keyTo.KeyName);
            Assert.AreNotEqual(keyFrom.Table, keyTo.Table);
            Assert.AreNotEqual(keyFrom.Table.TableName, keyTo.Table.TableName);

            //---------------Execute Test ----------------------
            Func<DBKey, bool> matchBusinessObject = keyFinalizer.MatchBusinessObject(keyFrom);
            bool match = matchBusinessObject(keyTo);
            

            //---------------Test Result -----------------------
            Assert.IsTrue(match);
        }

        [Test]
        public void Test_MergeKey_WithAddedKeyColumn_ShouldCreateMergedKeyColumn_AndCreateColumns()
        {
            //---------------Set up test pack-------------------
            DBKey keyFrom = CreateKey();
            // Merging into null yields a new target key built from keyFrom. At this point keyFrom
            // has no key columns yet, so keyTo starts with none.
            DBKey keyTo = GetKeyMerger().MergeBOFrom(keyFrom, null);
            // The target key gets an empty table of its own to receive any columns the merge
            // creates.
            keyTo.Table = new DBTable();
            // The key column, and its column in keyFrom's table, are added only after keyTo
            // exists, so they are new relative to keyTo.
            DBKeyColumn dbKeyColumnFrom = CreateKeyColumn(keyFrom);
            
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, keyFrom.KeyColumns.Count);
            Assert.IsNotNull(dbKeyColumnFrom.Column);
            Assert.IsNotNull(keyFrom.Table);

            Assert.AreEqual(0, keyTo.KeyColumns.Count);
            Assert.IsNotNull(keyTo.Table);

            //---------------Execute Test ----------------------
            IMergeBO<DBKey> keyFinalizer = GetKeyMerger();
            // This second merge finds that keyFrom's key column has no match in keyTo, so it is
            // expected to create one along with a column for it.
            keyFinalizer.MergeBOFrom(keyFrom, keyTo);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, keyTo.KeyColumns.Count);
            DBKeyColumn dbKeyColumnTo = keyTo.KeyColumns[0];
            Assert.IsNotNull(dbKeyColumnTo.Column, "Column should have been linked to the pkColumn");
            Assert.AreEqual(dbKeyColumnFrom.ColumnName, dbKeyColumnTo.ColumnName, "Column should have been linked to the pkColumn");
            // The created column is expected to carry ChangeType.Added in its PendingChangeType.
            Assert.AreEqual(ChangeType.Added, dbKeyColumnTo.Column.PendingChangeType);
        }


        [Test]
        public void Test_MergeKey_WithAddedKeyColumn_ShouldAddCreatedColumnsToParentAndRelatedTables()
        {
            //---------------Set up test pack-------------------
            DBKey keyFrom = CreateKey();
            // Same setup as the previous test: the key column is added to keyFrom after keyTo is
            // created, so keyTo begins with none.
            DBKey keyTo = GetKeyMerger().MergeBOFrom(keyFrom, null);
            keyTo.Table = new DBTable();
            DBKeyColumn dbKeyColumnFrom = CreateKeyColumn(keyFrom);
            
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, keyFrom.KeyColumns.Count);
            Assert.IsNotNull(dbKeyColumnFrom.Column);
            Assert.IsNotNull(keyFrom.Table);

            Assert.AreEqual(0, keyTo.KeyColumns.Count);
            Assert.IsNotNull(keyTo.Table);

            //---------------Execute Test ----------------------
            DBMergeBO<DBKey> keyFinalizer = (DBMergeBO<DBKey>)GetKeyMerger();
            keyFinalizer.MergeBOFrom(keyFrom, keyTo);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, keyTo.KeyColumns.Count);
            DBKeyColumn dbKeyColumnTo = keyTo.KeyColumns[0];
            // The created column must belong to keyTo's own, initially empty table, not to
            // keyFrom's.
            Assert.IsTrue(keyTo.Table.Columns.Contains(dbKeyColumnTo.Column), "The Column should have been added to the table");
        }

        /// <summary>
        /// Returns the merger registered for DBKey in fixture setup. Tests that call
        /// MustMergeProperty, MustMergeRelationship or MatchBusinessObject cast it to
        /// DBMergeBO&lt;DBKey&gt;, which throws InvalidCastException if the registered type isn't
        /// one.
        /// </summary>
        private static IMergeBO<DBKey> GetKeyMerger()
        {
            return MergeableBORegistry.Instance.Resolve<DBKey>();
        }

        /// <summary>
        /// Builds a key inside a new valid table whose Database is explicitly null.
        /// </summary>
        private static DBKey CreateKey()
        {
            DBTable parentTable = TestUtilsDBTable.GetTestFactory()
                .WithValue(table => table.Database, null)
                .CreateValidBusinessObject();
            return CreateKey(parentTable);
        }

        private static DBKey CreateKey(DBTable parentTable)
        {
            DBKey testDBKey = TestUtilsDBKey.GetTestFactory()
                .WithValue(relationship => relationship.Table, parentTable)
                .CreateValidBusinessObject();
            return testDBKey;
        }

        /// <summary>
        /// Every other CreateKeyColumn overload ends here with a concrete column.
        /// </summary>
        private static DBKeyColumn CreateKeyColumn(DBKey pk, DBColumn parentColumn)
        {
            return TestUtilsDBKeyColumn.GetTestFactory()
                .WithValue(relProp => relProp.Key, pk)
                .WithValue(relProp => relProp.Column, parentColumn)
                .CreateValidBusinessObject();
        }

        /// <summary>
        /// Gives the key column a new, randomly named column in pk's table.
        /// </summary>
        private static DBKeyColumn CreateKeyColumn(DBKey pk)
        {
            return CreateKeyColumn(pk, GetRandomString());
        }

        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        /// <summary>
        /// Creates the named column in pk's table first, so the key's table already contains the
        /// column the key column points to.
        /// </summary>
        private static DBKeyColumn CreateKeyColumn(DBKey pk, string parentColumnName)
        {
            DBColumn parentColumn = TestUtilsDBColumn.GetTestFactory()
                .WithValue(column => column.ColumnName, parentColumnName)
                .WithValue(column => column.Table, pk.Table)
                .CreateValidBusinessObject();
            return CreateKeyColumn(pk, parentColumn);
        }
    }
}
