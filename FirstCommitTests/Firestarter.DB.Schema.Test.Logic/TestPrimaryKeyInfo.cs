/*
 * NUnit tests that fix how DBPrimaryKey finds and adds its columns. Each test builds a fresh
 * DBPrimaryKey, fills PrimaryKeyColumns either directly or through AddColumnInfo, then looks
 * columns up by name: GetColumnInfo returns the DBColumn and GetPrimaryKeyColumnInfo returns the
 * DBPrimaryKeyColumn wrapping it. A name that is not stored must give null, whether the key is
 * empty or holds other columns. AddColumnInfo must reject null with ArgumentNullException, add one
 * new wrapper per new column, and on a repeated column return the wrapper already stored instead
 * of adding another.
 */
using Firestarter.DB.Schema.BO;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    ///<summary>
    /// Represents information about the columns that make a table primary key
    ///</summary>
    [TestFixture]
    public class TestPrimaryKeyInfo : TestBase
    {
        // Get Column Infos: returns null when no cols
        [Test]
        public void TestGetColumnInfo_NullWhenNoColumnsExist()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey dbPrimaryKeyToTest = new DBPrimaryKey();
            // The random name stands for any name; the count check confirms a new DBPrimaryKey
            // starts with no columns, so the null result comes from the empty case.
            string colName = TestUtils.GetRandomString();
            Assert.AreEqual(0, dbPrimaryKeyToTest.PrimaryKeyColumns.Count);
            //---------------Execute Test ----------------------
            DBColumn dbColumn = dbPrimaryKeyToTest.GetColumnInfo(colName);
            //---------------Test Result -----------------------
            Assert.IsNull(dbColumn);
        }
        // Get Column Infos: returns null when col specified doesn't exist
        [Test]
        public void TestGetColumnInfo_NullIfNotFound()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey dbPrimaryKeyToTest = new DBPrimaryKey();
            // Columns go straight into the collection, bypassing AddColumnInfo, so the lookup is
            // tested apart from the add logic.
            dbPrimaryKeyToTest.PrimaryKeyColumns.Add(new DBPrimaryKeyColumn { Column = new DBColumn("TestColumn1") });
            dbPrimaryKeyToTest.PrimaryKeyColumns.Add(new DBPrimaryKeyColumn { Column = new DBColumn("TestColumn2") });
            // Looking up the random name among two stored columns exercises the not-found path
            // rather than the empty one.
            string colName = TestUtils.GetRandomString();
            //---------------Execute Test ----------------------
            DBColumn dbColumn = dbPrimaryKeyToTest.GetColumnInfo(colName);
            //---------------Test Result -----------------------
            Assert.IsNull(dbColumn);
        }
        // Get Column Infos: returns teh right one
        [Test]
        public void TestGetColumnInfo_FindsExistingOne()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey dbPrimaryKeyToTest = new DBPrimaryKey();
            // Placing the wanted column second shows the lookup reaches entries past the first
            // one.
            dbPrimaryKeyToTest.PrimaryKeyColumns.Add(new DBPrimaryKeyColumn { Column = new DBColumn("TestColumn1") }); 
            // A reference to the expected column is kept so the result can be checked by identity,
            // not just for non-null.
            DBColumn expectedCol = new DBColumn("TestColumn2");
            dbPrimaryKeyToTest.PrimaryKeyColumns.Add(new DBPrimaryKeyColumn { Column = expectedCol });
      
            //---------------Execute Test ----------------------
            DBColumn actualCol = dbPrimaryKeyToTest.GetColumnInfo("TestColumn2");
            //---------------Test Result -----------------------
            Assert.IsNotNull(actualCol);
            // AreSame requires the lookup to return the stored DBColumn instance itself, not
            // another object with the same name.
            Assert.AreSame(expectedCol, actualCol);
        }

        // Get Column Infos: returns null when no cols
        [Test]
        public void TestGetPrimaryKeyColumnInfo_NullWhenNoColumnsExist()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey PrimaryKeyToTest = new DBPrimaryKey();
            string colName = TestUtils.GetRandomString();
            // As in the GetColumnInfo tests, the count check makes sure the null below comes from
            // an empty key.
            Assert.AreEqual(0, PrimaryKeyToTest.PrimaryKeyColumns.Count);
            //---------------Execute Test ----------------------
            DBPrimaryKeyColumn primaryKeyColumn = PrimaryKeyToTest.GetPrimaryKeyColumnInfo(colName);
            //---------------Test Result -----------------------
            Assert.IsNull(primaryKeyColumn);
        }
        // Get Column Infos: returns null when col specified doesn't exist
        [Test]
        public void TestGetPrimaryKeyColumnInfo_NullIfNotFound()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey PrimaryKeyToTest = new DBPrimaryKey();
            PrimaryKeyToTest.PrimaryKeyColumns.Add(new DBPrimaryKeyColumn { Column = new DBColumn("TestColumn1") });
            PrimaryKeyToTest.PrimaryKeyColumns.Add(new DBPrimaryKeyColumn { Column = new DBColumn("TestColumn2") });
            // With "TestColumn1" and "TestColumn2" stored, the random name exercises the not-found
            // path of GetPrimaryKeyColumnInfo.
            string colName = TestUtils.GetRandomString();
            //---------------Execute Test ----------------------
            DBPrimaryKeyColumn primaryKeyColumn = PrimaryKeyToTest.GetPrimaryKeyColumnInfo(colName);
            //---------------Test Result -----------------------
            Assert.IsNull(primaryKeyColumn);
        }
        // Get Column Infos: returns the right one
        [Test]
        public void TestGetPrimaryKeyColumnInfo_FindsExistingOne()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey PrimaryKeyToTest = new DBPrimaryKey();
            PrimaryKeyToTest.PrimaryKeyColumns.Add(new DBPrimaryKeyColumn { Column = new DBColumn("TestColumn1") });
            // The wrapper is built here and kept so the found wrapper's column can be compared
            // with it.
            DBPrimaryKeyColumn expectedPrimaryKeyColumn = new DBPrimaryKeyColumn { Column = new DBColumn("TestColumn2") };
            PrimaryKeyToTest.PrimaryKeyColumns.Add(expectedPrimaryKeyColumn);
         
            //---------------Execute Test ----------------------
            DBPrimaryKeyColumn actualPrimaryKeyColumn = PrimaryKeyToTest.GetPrimaryKeyColumnInfo("TestColumn2");
            //---------------Test Result -----------------------
            Assert.IsNotNull(actualPrimaryKeyColumn);
            // The check is on the Column of each wrapper, so it requires the found wrapper to hold
            // the very DBColumn that was stored under "TestColumn2".
            Assert.AreSame(expectedPrimaryKeyColumn.Column, actualPrimaryKeyColumn.Column);
        }

        // Add Column Info:  Test param not nullable
        [Test]
        public void Test_AddNullColumnInfo()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey primaryKeyToTest = new DBPrimaryKey();
            // The null argument is passed to an empty key, so the exception cannot come from any
            // existing entry.
            Assert.AreEqual(0, primaryKeyToTest.PrimaryKeyColumns.Count);

            // Assert.Fail runs only if AddColumnInfo does not throw; the assertion exception it
            // raises is not an ArgumentNullException, so it escapes the catch and fails the test.
            try
            {
                //---------------Execute Test ----------------------
                primaryKeyToTest.AddColumnInfo(null);

                //---------------Test Result -----------------------
                Assert.Fail("expected Err");
            }
            catch (System.ArgumentNullException ex)
            {
                // This relies on the runtime's default ArgumentNullException message text, not
                // text built by the caller.
                StringAssert.Contains("Value cannot be null", ex.Message);
                // ParamName must contain "dbColumn", so renaming that parameter breaks this test.
                StringAssert.Contains("dbColumn", ex.ParamName);
            }
        }

        // Add Column Info: Test valid param
        [Test]
        public void Test_AddColumnInfo()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey primaryKeyToTest = new DBPrimaryKey();
            DBColumn col = new DBColumn("TestColumn1");
            //---------------Execute Test ----------------------
            DBPrimaryKeyColumn primaryKeyColumn = primaryKeyToTest.AddColumnInfo(col);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, primaryKeyToTest.PrimaryKeyColumns.Count);
            // Fetching the wrapper back by name and comparing with AreSame proves AddColumnInfo
            // returns the wrapper held in the collection, not a detached one.
            DBPrimaryKeyColumn actualPrimaryKeyColumn = primaryKeyToTest.GetPrimaryKeyColumnInfo("TestColumn1");
            Assert.AreSame(primaryKeyColumn, actualPrimaryKeyColumn);
            Assert.IsNotNull(actualPrimaryKeyColumn);
            Assert.AreEqual("TestColumn1", actualPrimaryKeyColumn.Column.ColumnName);
            Assert.AreSame(col, actualPrimaryKeyColumn.Column);
        }

        // Add Column Info: ignores if already exists
        [Test]
        public void Test_AddColumnInfo_Twice()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey primaryKeyToTest = new DBPrimaryKey();
            DBColumn col = new DBColumn("TestColumn1");
            // The first add goes through AddColumnInfo, so the repeated call meets a collection
            // built by the method itself.
            primaryKeyToTest.AddColumnInfo(col); 
            Assert.AreEqual(1, primaryKeyToTest.PrimaryKeyColumns.Count);
            DBPrimaryKeyColumn existingPrimaryKeyColumn = primaryKeyToTest.GetPrimaryKeyColumnInfo("TestColumn1");
            Assert.IsNotNull(existingPrimaryKeyColumn);
            Assert.AreEqual("TestColumn1", existingPrimaryKeyColumn.Column.ColumnName);
            Assert.AreSame(col, existingPrimaryKeyColumn.Column);
            //---------------Execute Test ----------------------
            DBPrimaryKeyColumn actualColumn = primaryKeyToTest.AddColumnInfo(col);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, primaryKeyToTest.PrimaryKeyColumns.Count);
            // The wrapper is fetched again after the second add; a count still at 1 plus AreSame
            // below show the repeated call returned the stored wrapper instead of creating a new
            // one.
            existingPrimaryKeyColumn = primaryKeyToTest.GetPrimaryKeyColumnInfo("TestColumn1");
            Assert.IsNotNull(actualColumn);
            Assert.AreSame(actualColumn, existingPrimaryKeyColumn);
            Assert.AreEqual("TestColumn1", existingPrimaryKeyColumn.Column.ColumnName);
            Assert.AreSame(col, existingPrimaryKeyColumn.Column);
        }

        // Add Column Info:  Test a second col is added
        [Test]
        public void Test_Add_SecondColumnInfo()
        {
            //---------------Set up test pack-------------------
            DBPrimaryKey primaryKeyToTest = new DBPrimaryKey();
            DBColumn col1 = new DBColumn("TestColumn1");
            // col1 is added through AddColumnInfo so both entries come from the method under test.
            primaryKeyToTest.AddColumnInfo(col1);
            DBColumn col = new DBColumn("TestColumn2");

            //---------------Execute Test ----------------------
            DBPrimaryKeyColumn keyColumn2 = primaryKeyToTest.AddColumnInfo(col);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, primaryKeyToTest.PrimaryKeyColumns.Count);
            DBPrimaryKeyColumn keyColumn1 = primaryKeyToTest.GetPrimaryKeyColumnInfo("TestColumn1");
            Assert.IsNotNull(keyColumn2);
            // AreNotSame shows each column gets its own wrapper rather than one shared object.
            Assert.AreNotSame(keyColumn2, keyColumn1);

            Assert.AreEqual("TestColumn1", keyColumn1.Column.ColumnName);
            Assert.AreSame(col1, keyColumn1.Column);
            // Each name must resolve to its own entry: "TestColumn2" gives keyColumn2 holding col,
            // while "TestColumn1" gave keyColumn1 holding col1.
            DBPrimaryKeyColumn actualColumn = primaryKeyToTest.GetPrimaryKeyColumnInfo("TestColumn2");
            Assert.IsNotNull(actualColumn);
            Assert.AreSame(keyColumn2, actualColumn);
            Assert.AreEqual("TestColumn2", actualColumn.Column.ColumnName);
            Assert.AreSame(col, actualColumn.Column);
        }
    }
}
