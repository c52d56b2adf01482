using Firestarter.DB.Schema.BO;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    /// <summary>
    /// Represents information about the columns that are used in the Key for a database table
    /// The Key of a table is the minimum group of columns
    /// that form a unique identifier for a row/object. A primary key
    /// is an example of a Key.
    /// </summary>
    [TestFixture]
    public class TestKeyInfo : TestBase
    {
        // Get Column Infos: returns null when no cols
        [Test]
        public void TestGetColumnInfo_NullWhenNoColumnsExist()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            string colName = TestUtils.GetRandomString();
            // A new DBKey starts with no key columns, so the null result below comes from the
            // empty collection.
            Assert.AreEqual(0, dbKeyToTest.KeyColumns.Count);
            //---------------Execute Test ----------------------
            DBColumn dbColumn = dbKeyToTest.GetColumnInfo(colName);
            //---------------Test Result -----------------------
            Assert.IsNull(dbColumn);
        }
        // Get Column Infos: returns null when col specified doesn't exist
        [Test]
        public void TestGetColumnInfo_NullIfNotFound()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = new DBColumn("TestColumn1") });
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = new DBColumn("TestColumn2") });
            // The test relies on this random name matching neither TestColumn1 nor TestColumn2.
            string colName = TestUtils.GetRandomString();
            //---------------Execute Test ----------------------
            DBColumn dbColumn = dbKeyToTest.GetColumnInfo(colName);
            //---------------Test Result -----------------------
            Assert.IsNull(dbColumn);
        }
        // Get Column Infos: returns teh right one
        [Test]
        public void TestGetColumnInfo_FindsExistingOne()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            // Lookup is by the wrapped column's name. The match is the second of two entries.
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = new DBColumn("TestColumn1") });
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = new DBColumn("TestColumn2") });

            //---------------Execute Test ----------------------
            DBColumn dbColumn = dbKeyToTest.GetColumnInfo("TestColumn2");
            //---------------Test Result -----------------------
            Assert.IsNotNull(dbColumn);
        }

        // Get Column Infos: returns null when no cols
        [Test]
        public void TestGetKeyColumnInfo_NullWhenNoColumnsExist()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            string colName = TestUtils.GetRandomString();
            Assert.AreEqual(0, dbKeyToTest.KeyColumns.Count);
            //---------------Execute Test ----------------------
            DBKeyColumn dbKeyColumn = dbKeyToTest.GetKeyColumnInfo(colName);
            //---------------Test Result -----------------------
            Assert.IsNull(dbKeyColumn);
        }
        // Get Column Infos: returns null when col specified doesn't exist
        [Test]
        public void TestGetKeyColumnInfo_NullIfNotFound()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = new DBColumn("TestColumn1") });
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = new DBColumn("TestColumn2") });
            // The random name must match neither added column for the null result to hold.
            string colName = TestUtils.GetRandomString();
            //---------------Execute Test ----------------------
            DBKeyColumn dbKeyColumn = dbKeyToTest.GetKeyColumnInfo(colName);
            //---------------Test Result -----------------------
            Assert.IsNull(dbKeyColumn);
        }
        // Get Column Infos: returns the right one
        [Test]
        public void TestGetKeyColumnInfo_FindsExistingOne()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = new DBColumn("TestColumn1") });
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = new DBColumn("TestColumn2") });

            //---------------Execute Test ----------------------
            DBKeyColumn keyColumn = dbKeyToTest.GetKeyColumnInfo("TestColumn2");
            //---------------Test Result -----------------------
            Assert.IsNotNull(keyColumn);
        }

        // Add Column Info:  Test param not nullable
        [Test]
        public void Test_AddNullColumnInfo()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            Assert.AreEqual(0, dbKeyToTest.KeyColumns.Count);

            // If AddColumnInfo does not throw, Assert.Fail raises an NUnit assertion exception
            // that this catch does not match, so the test still fails. Any exception type other
            // than ArgumentNullException also escapes and fails it.
            try
            {
                //---------------Execute Test ----------------------
                dbKeyToTest.AddColumnInfo(null);

                //---------------Test Result -----------------------
                Assert.Fail("expected Err");
            }
            catch (System.ArgumentNullException ex)
            {
                // Matched as a substring because the exception message carries more text than this
                // phrase.
                StringAssert.Contains("Value cannot be null", ex.Message);
                // The parameter name is asserted, so renaming AddColumnInfo's argument away from
                // dbColumn breaks this test.
                StringAssert.Contains("dbColumn", ex.ParamName);
            }
        }

        // Add Column Info: Test valid param
        [Test]
        public void Test_AddColumnInfo()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            DBColumn col = new DBColumn("TestColumn1");
            Assert.AreEqual(0, dbKeyToTest.KeyColumns.Count);
            //---------------Execute Test ----------------------
            DBKeyColumn keyColumn = dbKeyToTest.AddColumnInfo(col);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, dbKeyToTest.KeyColumns.Count);
            Assert.IsNotNull(keyColumn);
            // The key column holds the very DBColumn passed in, not a copy.
            Assert.AreSame(col, keyColumn.Column);
        }

        // Add Column Info:  Test a second col is added
        [Test]
        public void Test_AddSecondColumnInfo()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            DBColumn col1 = new DBColumn("TestColumn1");
            // Seeded directly on the collection, so AddColumnInfo must append to existing entries
            // rather than replace them, giving a count of 2.
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = col1 });
            DBColumn col = new DBColumn("TestColumn2");
            Assert.AreEqual(1, dbKeyToTest.KeyColumns.Count);
            //---------------Execute Test ----------------------
            DBKeyColumn keyColumn = dbKeyToTest.AddColumnInfo(col);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, dbKeyToTest.KeyColumns.Count);

            Assert.IsNotNull(keyColumn);
            Assert.AreSame(col, keyColumn.Column);
        }

        // Add column info: ignores if already exists
        [Test]
        public void Test_AddColumnInfoTwice()
        {
            //---------------Set up test pack-------------------
            DBKey dbKeyToTest = new DBKey();
            DBColumn col = new DBColumn("TestColumn1");
            //Add the column directly to my collection
            dbKeyToTest.KeyColumns.Add(new DBKeyColumn { Column = col });
            // The existing entry was put straight into KeyColumns, not through AddColumnInfo. The
            // count staying at 1 shows the duplicate check also finds columns added directly to
            // the collection.
            Assert.AreEqual(1, dbKeyToTest.KeyColumns.Count);
            //---------------Execute Test ----------------------
            DBKeyColumn keyColumn = dbKeyToTest.AddColumnInfo(col);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, dbKeyToTest.KeyColumns.Count);
            Assert.IsNotNull(keyColumn);
            // Only the wrapped column is compared. The test does not require the returned
            // DBKeyColumn to be the entry already in the collection.
            Assert.AreSame(col, keyColumn.Column);
        } 
    }
}
