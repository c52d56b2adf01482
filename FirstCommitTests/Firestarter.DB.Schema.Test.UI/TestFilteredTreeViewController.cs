/*
 * NUnit tests for the filtered tree view controller, which builds a tree from a database business
 * object and can hide nodes with a predicate. Each test loads a database with three tables to
 * depth 2, giving one database node with Tables and Views children and three table nodes. It then
 * applies a filter that excludes one table. The tests check that the excluded table disappears
 * while the remaining nodes keep their order and their existing node objects, and that a second
 * filter replaces the first rather than adding to it.
 */
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.UI;
using Habanero.Base;
using Habanero.Testability;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.UI
{
    [TestFixture]
    public class TestFilteredTreeViewController : TestBase
    {
        #region Utility Methods

        /// <summary>
        /// Random names keep the tables distinct; the tests pick the excluded table by object
        /// reference, not by name.
        /// </summary>
        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        #endregion

        #region Tests

        [Test] public void Test_ApplyFilter()
        {
            //---------------Set up test pack-------------------
            var treeViewWin = new TreeViewWin();
            var treeViewController = new FilteredTreeViewController(treeViewWin);

            var database = new DBDatabase { DatabaseName = GetRandomString() };

            var tableA = new DBTable(GetRandomString());
            database.Tables.Add(tableA);
            var tableB = new DBTable(GetRandomString());
            database.Tables.Add(tableB);
            var tableC = new DBTable(GetRandomString());
            database.Tables.Add(tableC);

            // With depth 2 the tree holds the database node, its Tables and Views group nodes, and
            // the three table nodes; Views appears even though no views were added.
            treeViewController.LoadTreeView(database, 2);
            Assert.AreEqual(1, treeViewWin.Nodes.Count);
            var databaseNode = treeViewWin.Nodes[0];
            Assert.AreEqual(database.ToString(), databaseNode.Text);
            Assert.AreEqual(2, databaseNode.Nodes.Count);
            var tablesNode = databaseNode.Nodes[0];
            Assert.AreEqual("Tables", tablesNode.Text);
            //---------------Assert Precondition----------------
            var viewsNode = databaseNode.Nodes[1];
            Assert.AreEqual("Views", viewsNode.Text);
            Assert.AreEqual(3, tablesNode.Nodes.Count);
            //---------------Execute Test ----------------------
            treeViewController.ApplyFilter(delegate(IBusinessObject bo) { return !ReferenceEquals(bo, tableB); });
            //---------------Test Result -----------------------
            Assert.AreEqual(1, treeViewWin.Nodes.Count);
            Assert.AreEqual(database.ToString(), databaseNode.Text);
            Assert.AreEqual(2, databaseNode.Nodes.Count, "Views and Tables");
            Assert.AreEqual("Tables", tablesNode.Text);
            Assert.AreEqual(2, tablesNode.Nodes.Count);
            // The filter keeps nodes whose business object returns true. With tableB rejected,
            // tableA and tableC stay in insertion order and are the same nodes the controller maps
            // to those tables.
            Assert.AreEqual(treeViewController.GetBusinessObjectTreeNode(tableA), tablesNode.Nodes[0]);
            Assert.AreEqual(treeViewController.GetBusinessObjectTreeNode(tableC), tablesNode.Nodes[1]);
        }

        /// <summary>
        /// Covers replacing one filter with another on the same loaded tree.
        /// </summary>
        [Test] public void Test_ApplyFilter_ChangeFilter()
        {
            //---------------Set up test pack-------------------
            var treeViewWin = new TreeViewWin();
            var treeViewController = new FilteredTreeViewController(treeViewWin);

            var database = new DBDatabase { DatabaseName = GetRandomString() };

            var tableA = new DBTable(GetRandomString());
            database.Tables.Add(tableA);
            var tableB = new DBTable(GetRandomString());
            database.Tables.Add(tableB);
            var tableC = new DBTable(GetRandomString());
            database.Tables.Add(tableC);
            treeViewController.LoadTreeView(database, 2);
            // The first filter hides tableA, leaving B and C.
            treeViewController.ApplyFilter(delegate(IBusinessObject bo) { return !ReferenceEquals(bo, tableA); });
            Assert.AreEqual(1, treeViewWin.Nodes.Count);
            var databaseNode = treeViewWin.Nodes[0];
            Assert.AreEqual(database.ToString(), databaseNode.Text);
            Assert.AreEqual(2, databaseNode.Nodes.Count, "Should have Tables and Views");
            var tablesNode = databaseNode.Nodes[0];
            Assert.AreEqual("Tables", tablesNode.Text);
            Assert.AreEqual(2, tablesNode.Nodes.Count);
            Assert.AreEqual(treeViewController.GetBusinessObjectTreeNode(tableB), tablesNode.Nodes[0]);
            Assert.AreEqual(treeViewController.GetBusinessObjectTreeNode(tableC), tablesNode.Nodes[1]);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            treeViewController.ApplyFilter(delegate(IBusinessObject bo) { return !ReferenceEquals(bo, tableB); });
            //---------------Test Result -----------------------
            Assert.AreEqual(1, treeViewWin.Nodes.Count);
            Assert.AreEqual(database.ToString(), databaseNode.Text);
            Assert.AreEqual(2, databaseNode.Nodes.Count, "Should have Tables and Views");
            Assert.AreEqual("Tables", tablesNode.Text);
            Assert.AreEqual(2, tablesNode.Nodes.Count);
            // After the second filter tableA is back and tableB is gone, which shows that
            // ApplyFilter evaluates the new predicate on its own rather than combining it with the
            // previous one.
            Assert.AreEqual(treeViewController.GetBusinessObjectTreeNode(tableA), tablesNode.Nodes[0]);
            Assert.AreEqual(treeViewController.GetBusinessObjectTreeNode(tableC), tablesNode.Nodes[1]);
        }

        #endregion
    }
}
