/*
 * Tests DBMergeDBTable, used through its DBMergeBO<DBTable> base type, on two things: which
 * DBTable props and relationships it reports as needing a merge, and how MergeBOFrom copies a
 * source table into a current table. The merge tests start from an empty current table, except
 * where a foreign key is already in place. Each checks that the keys copied into the current table
 * point at that table's own columns, found by name. Private helpers build fully wired source
 * tables with the Habanero test factories. The fixture setup must run first, because tables and
 * their named props and relationships depend on the loaded class defs.
 */
using FireStarter.Base.BusinessObjectMerger;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.DB.Schema.Test.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Habanero.BO;
using Habanero.Base;
using Habanero.Testability;
using NUnit.Framework;
using Rhino.Mocks;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestMergeDBTable
    {
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Must run before any DBTable is constructed: the name lookups on Props and
            // Relationships in the tests only resolve once these class defs are loaded.
            SchemaClassDefLoader.LoadClassDefs();
            // Points Habanero's data access at memory for the whole fixture, so the
            // factory-created objects need no database.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [SetUp]
        public virtual void SetupTest()
        {
        }

        /// <summary>
        /// Each case pairs a DBTable prop name with the MustMergeProperty answer expected for it. A
        /// name missing from the class defs fails at the Props lookup, before the merger is ever
        /// asked.
        /// </summary>
        [TestCase("TableID", false)]
        [TestCase("DateCreated", true)]
        [TestCase("Owner", true)]
        [TestCase("TableNameDB", true)]
        [TestCase("TableType", false)]
        [TestCase("TableComment", true)]
        [TestCase("CreateTime", true)]
        [TestCase("UpdateTime", true)]
        [TestCase("Approved", false)]
        [TestCase("DatabaseID", false)]
        [TestCase("PendingChangeType", false)]
        public void Test_MustMergeProp_ShouldBeSetForProp(string propName, bool expectedMustMergeProp)
        {
            // arrange
            DBMergeBO<DBTable> dbMergeTable = GetDBMergeDBTable();
            // A fresh table with default values is enough here, since the test only fetches the
            // prop by name and passes it to the merger.
            DBTable newTable = new DBTable();
            IBOProp newTableProp = newTable.Props[propName];
            // act
            bool mustMergeProp = dbMergeTable.MustMergeProperty(newTableProp);
            // assert
            Assert.AreEqual(expectedMustMergeProp, mustMergeProp, "Prop '" + propName + "' should be MustMerge = '" + expectedMustMergeProp + "'");
        }

        /// <summary>
        /// Every test gets its merger here, so all of them exercise DBMergeDBTable through the
        /// base-class MustMerge and MergeBOFrom members.
        /// </summary>
        private DBMergeBO<DBTable> GetDBMergeDBTable()
        {
            return new DBMergeDBTable();
        }

        /// <summary>
        /// Columns, ForeignKeys, Keys and PrimaryKeyDB are expected to be merged. The Database link
        /// and RelatedForeignKeys are expected not to be.
        /// </summary>
        [TestCase("Columns", true)]
        [TestCase("ForeignKeys", true)]
        [TestCase("Keys", true)]
        [TestCase("PrimaryKeyDB", true)]
        [TestCase("Database", false)]
        [TestCase("RelatedForeignKeys", false)]
        public void Test_MustMergeRelationship_ShouleBeSetForRelationships(string relationshipName, bool expectedMustMergeRel)
        {
            // arrange
            DBMergeBO<DBTable> dbMergeTable = GetDBMergeDBTable();
            DBTable newTable = new DBTable();
            IRelationship newTableRelationship = newTable.Relationships[relationshipName];
            // act
            bool mustMergeRel = dbMergeTable.MustMergeRelationship(newTableRelationship);
            // assert
            Assert.AreEqual(expectedMustMergeRel, mustMergeRel, "Relationship '" + newTableRelationship.RelationshipName + "' should be MustMerge = '" + expectedMustMergeRel + "'");
        }

        [Test]
        public void Test_Merge_ShouldMergePKColumns()
        {
            // arrange
            DBMergeBO<DBTable> dbMergeTable = GetDBMergeDBTable();
            DBTable newTable = CreateTableWithPK();
            DBTable currTable = new DBTable();
            // These preconditions stop the test passing vacuously. The source must have more than
            // two columns and a primary key with exactly one column, while the target starts with
            // no columns and no primary key.
            Assert.Greater(newTable.Columns.Count, 2);
            Assert.IsNotNull(newTable.PrimaryKeyDB);
            Assert.AreEqual(1, newTable.PrimaryKeyDB.PrimaryKeyColumns.Count);

            Assert.AreEqual(0, currTable.Columns.Count);
            Assert.IsNull(currTable.PrimaryKeyDB);
            // act
            currTable = dbMergeTable.MergeBOFrom(newTable, currTable);
            // assert
            Assert.AreEqual(newTable.Columns.Count, currTable.Columns.Count);
            Assert.IsNotNull(currTable.PrimaryKeyDB);
            Assert.AreEqual(1, currTable.PrimaryKeyDB.PrimaryKeyColumns.Count);
            // Counts alone are not enough here. The copied primary key column must reference the
            // very column object owned by currTable, found by matching ColumnName, and not the
            // source table's column.
            DBPrimaryKeyColumn toPKColumn = currTable.PrimaryKeyDB.PrimaryKeyColumns[0];
            Assert.IsNotNull(toPKColumn.Column, "PrimaryKeyColumn.Column should have been linked to the tables Column");
            DBColumn dbColumn = currTable.Columns.Find(dbcolumn => dbcolumn.ColumnName == toPKColumn.ColumnName);
            Assert.AreSame(dbColumn, toPKColumn.Column, "The column on the table should be the same one referenced by the PrimaryKeyColumn");
        }

        [Test]
        public void Test_Merge_ShouldMergeKeyColumns()
        {
            // arrange
            DBMergeBO<DBTable> dbMergeTable = GetDBMergeDBTable();
            DBTable newTable = CreateTableWithKey();
            DBTable currTable = new DBTable();
            // The helper points the key column at Columns[1], so the source needs at least two
            // columns; checking for more than two covers that.
            Assert.Greater(newTable.Columns.Count, 2);
            Assert.AreEqual(1, newTable.Keys.Count);
            DBKey dbKey = newTable.Keys[0];
            Assert.AreEqual(1, dbKey.KeyColumns.Count);

            Assert.AreEqual(0, currTable.Columns.Count);
            Assert.IsNull(currTable.PrimaryKeyDB);
            // act
            currTable = dbMergeTable.MergeBOFrom(newTable, currTable);
            // assert
            Assert.AreEqual(newTable.Columns.Count, currTable.Columns.Count);
            Assert.AreEqual(1, currTable.Keys.Count);
            DBKey currDBKey = currTable.Keys[0];
            Assert.AreEqual(1, currDBKey.KeyColumns.Count);
            DBKeyColumn toKeyColumn = currDBKey.KeyColumns[0];
            // As with the primary key, the merged key column must be relinked to the column
            // instance held by the current table.
            Assert.IsNotNull(toKeyColumn.Column, "KeyColumn.Column should have been linked to the tables Column");
            DBColumn dbColumn = currTable.Columns.Find(dbcolumn => dbcolumn.ColumnName == toKeyColumn.ColumnName);
            Assert.AreSame(dbColumn, toKeyColumn.Column, "The column on the table should be the same one referenced by the KeyColumn");
        }

        [Test]
        public void Test_Merge_ShouldMergeForeignKeyColumns()
        {
            // arrange
            DBMergeBO<DBTable> dbMergeTable = GetDBMergeDBTable();
            DBTable newTable = CreateTableWithForeignKey();
            DBTable currTable = new DBTable();
            Assert.Greater(newTable.Columns.Count, 2);
            Assert.AreEqual(1, newTable.ForeignKeys.Count);
            DBForeignKey dbForeignKey = newTable.ForeignKeys[0];
            Assert.AreEqual(1, dbForeignKey.ForeignKeyColumns.Count);

            Assert.AreEqual(0, currTable.Columns.Count);
            Assert.AreEqual(0, currTable.ForeignKeys.Count);
            // act
            currTable = dbMergeTable.MergeBOFrom(newTable, currTable);
            // assert
            Assert.AreEqual(newTable.Columns.Count, currTable.Columns.Count);
            Assert.AreEqual(1, currTable.ForeignKeys.Count);
            DBForeignKey currDBForeignKey = currTable.ForeignKeys[0];
            Assert.AreEqual(1, currDBForeignKey.ForeignKeyColumns.Count);
            DBForeignKeyColumn toKeyColumn = currDBForeignKey.ForeignKeyColumns[0];
            // For a foreign key, the parent side is checked: ParentColumn must be currTable's own
            // column, looked up by ParentColumnName.
            Assert.IsNotNull(toKeyColumn.ParentColumn, "KeyColumn.Column should have been linked to the tables Column");
            DBColumn dbColumn = currTable.Columns.Find(dbcolumn => dbcolumn.ColumnName == toKeyColumn.ParentColumnName);
            Assert.AreSame(dbColumn, toKeyColumn.ParentColumn, "The column on the table should be the same one referenced by the KeyColumn");
        }

        [Test]
        public void Test_Merge_ShouldMergeForeignKeyColumnsAndRelatedColumns()
        {
            // arrange
            DBMergeBO<DBTable> dbMergeTable = GetDBMergeDBTable();
            // Unlike the other merge tests, the current table already holds a foreign key here. It
            // has the same ForeignKeyName as the source and points at a separate related table
            // whose single column carries the source's related column name.
            DBTable newTable = CreateTableWithForeignKey();
            DBForeignKey dbForeignKeyNew = newTable.ForeignKeys[0];
            DBTable currTable = new DBTable();
            string relatedColumnName = dbForeignKeyNew.ForeignKeyColumns[0].RelatedColumnName;
            DBColumn expectedToRelatedColumn;
            DBTable relatedTable = CreateRelatedTable(out expectedToRelatedColumn, relatedColumnName);
            // Setting ParentTable attaches this foreign key to currTable.ForeignKeys, which the
            // count assertion below confirms is 1 before the merge.
            DBForeignKey dbForeignKeyCurrent = new DBForeignKey {ParentTable = currTable, RelatedTable = relatedTable, ForeignKeyName = dbForeignKeyNew.ForeignKeyName};
            Assert.Greater(newTable.Columns.Count, 2);
            Assert.AreEqual(1, newTable.ForeignKeys.Count);
            Assert.AreEqual(1, dbForeignKeyNew.ForeignKeyColumns.Count);
            Assert.AreEqual(0, currTable.Columns.Count);
            Assert.AreEqual(1, currTable.ForeignKeys.Count);
            Assert.AreEqual(1, relatedTable.Columns.Count);
            Assert.AreEqual(relatedColumnName, relatedTable.Columns[0].ColumnName);
            // act
            currTable = dbMergeTable.MergeBOFrom(newTable, currTable);
            // assert
            Assert.AreEqual(newTable.Columns.Count, currTable.Columns.Count);
            Assert.AreEqual(1, currTable.ForeignKeys.Count);
            DBForeignKey currDBForeignKey = currTable.ForeignKeys[0];
            // The merge must reuse the existing foreign key instance rather than add a second one;
            // the shared ForeignKeyName is the only link between the two.
            Assert.AreSame(dbForeignKeyCurrent, currDBForeignKey);
            Assert.AreEqual(1, currDBForeignKey.ForeignKeyColumns.Count);
            DBForeignKeyColumn toKeyColumn = currDBForeignKey.ForeignKeyColumns[0];
            Assert.IsNotNull(toKeyColumn.ParentColumn, "KeyColumn.Column should have been linked to the tables Column");
            DBColumn dbColumn = currTable.Columns.Find(dbcolumn => dbcolumn.ColumnName == toKeyColumn.ParentColumnName);
            Assert.AreSame(dbColumn, toKeyColumn.ParentColumn, "The column on the table should be the same one referenced by the KeyColumn");
            // The related column must come from relatedTable, the table the existing current
            // foreign key points at, not from the source's related table.
            Assert.AreSame(expectedToRelatedColumn, toKeyColumn.RelatedColumn);
        }

        /// <summary>
        /// Builds a bare table holding one column with the given name. CreateBusinessObject adds
        /// the column to the table's Columns collection, and the out parameter hands the test that
        /// exact instance for its identity check.
        /// </summary>
        private DBTable CreateRelatedTable(out DBColumn expectedToRelatedColumn, string relatedColumnName)
        {
            DBTable relatedTable = new DBTable();
            expectedToRelatedColumn = relatedTable.Columns.CreateBusinessObject();
            expectedToRelatedColumn.ColumnName = relatedColumnName;
            return relatedTable;
        }

        /// <summary>
        /// Builds a foreign key column with everything wired up, then walks back through its
        /// foreign key to the parent table, which is the table under test.
        /// </summary>
        private DBTable CreateTableWithForeignKey()
        {
            DBForeignKeyColumn fkColumn = CreateFKColumnWithFK();
            return fkColumn.ForeignKey.ParentTable;
        }

        /// <summary>
        /// Random names keep the tests from depending on any particular values.
        /// </summary>
        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        private static DBForeignKeyColumn CreateFKColumnWithFK()
        {
            return CreateFKColumnWithFK(GetRandomString(), GetRandomString(), GetRandomString());
        }

        /// <summary>
        /// Builds a parent table with many columns, a separate related table, and a foreign key
        /// named fkName between them. It then adds one more column to the parent table and,
        /// optionally, a column to the related table, and returns a foreign key column that ties
        /// them together.
        /// </summary>
        private static DBForeignKeyColumn CreateFKColumnWithFK(string fkName, string parentColumnName, string relatedColumnName)
        {
            DBTable parentTable = TestUtilsDBTable.GetTestFactory()
                .WithMany<DBColumn>(table => table.Columns)
                .CreateValidBusinessObject();
            DBTable relatedTable = TestUtilsDBTable.GetTestFactory()
                .CreateValidBusinessObject();
            DBForeignKey fk = TestUtilsDBForeignKey.GetTestFactory()
                .WithValue(relationship => relationship.ForeignKeyName, fkName)
                .WithValue(relationship => relationship.ParentTable, parentTable)
                .WithValue(relationship => relationship.RelatedTable, relatedTable)
                .CreateValidBusinessObject();
            // This column is added on top of the columns WithMany created, so the parent table
            // ends up with one extra column, named parentColumnName.
            DBColumn parentColumn = TestUtilsDBColumn.GetTestFactory()
                .WithValue(column => column.ColumnName, parentColumnName)
                .WithValue(column => column.Table, fk.ParentTable)
                .CreateValidBusinessObject();
            DBColumn relatedColumn = null;
            // When the name is null or empty, no related column is created and the foreign key
            // column's RelatedColumn is left null.
            if (!string.IsNullOrEmpty(relatedColumnName))
            {
                relatedColumn = TestUtilsDBColumn.GetTestFactory()
                    .WithValue(column => column.ColumnName, relatedColumnName)
                    .WithValue(column => column.Table, fk.RelatedTable)
                    .CreateValidBusinessObject();
            }
            DBForeignKeyColumn fkColumn = TestUtilsDBForeignKeyColumn.GetTestFactory()
                .WithValue(property => property.ForeignKey, fk )
                .WithValue(property => property.RelatedColumn, relatedColumn)
                .WithValue(property => property.ParentColumn, parentColumn)
                .CreateValidBusinessObject();
            return fkColumn;
        }

        /// <summary>
        /// Creates a table with many columns and one key holding a single key column. That key
        /// column is then pointed at one of the same table's columns.
        /// </summary>
        private DBTable CreateTableWithKey()
        {
            DBTable table = TestUtilsDBTable.GetTestFactory()
                .WithMany<DBColumn>(dbTable => dbTable.Columns)
                .CreateValidBusinessObject();
            DBKey key = TestUtilsDBKey.GetTestFactory()
                .WithOne<DBKeyColumn>(key1 => key1.KeyColumns)
                .WithValue(key1 => key1.Table, table)
                .CreateValidBusinessObject();
            DBKeyColumn keyColumn = key.KeyColumns[0];
            // Index 1 needs at least two columns from WithMany; the calling test asserts more than
            // two. Linking into the same table gives the merge a column reference it must
            // translate to the target's column.
            keyColumn.Column = table.Columns[1];
            return table;
        }

        /// <summary>
        /// The primary key is built first, with one column, and handed to the table factory. Its
        /// column is then pointed at the table's second column, so the source primary key refers to
        /// a column the table itself owns.
        /// </summary>
        private static DBTable CreateTableWithPK()
        {
            DBPrimaryKey pk = TestUtilsDBPrimaryKey.GetTestFactory()
                .WithOne<DBPrimaryKeyColumn>(key => key.PrimaryKeyColumns)
                .CreateValidBusinessObject();
            DBTable table = TestUtilsDBTable.GetTestFactory()
                .WithMany<DBColumn>(dbTable => dbTable.Columns)
                .WithValue( dbTable => dbTable.PrimaryKeyDB, pk)
                .CreateValidBusinessObject();
            DBPrimaryKeyColumn pkColumn = pk.PrimaryKeyColumns[0];
            pkColumn.Column = table.Columns[1];
            return table;
        }
    }
}
