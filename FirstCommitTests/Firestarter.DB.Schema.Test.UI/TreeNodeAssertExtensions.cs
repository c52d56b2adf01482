/*
 * Assertion helpers for tree view tests. One walks a node and all its descendants to check they
 * are expanded; the other two check whether a node collection holds a node tagged with a given
 * DBTable. The table checks only scan the direct nodes of the collection passed in, so callers
 * must pass the level where table nodes live.
 */
using System.Linq;
using Firestarter.DB.Schema.BO;
using Habanero.Faces.Base;
using NUnit.Framework;

// ReSharper disable CheckNamespace
namespace Firestarter.DB.Schema.Test.UI
{
    internal static class TreeNodeAssertExtensions
    {
        /// <summary>
        /// Depth first: the node itself is checked before its children, so the failure message
        /// names the topmost collapsed node.
        /// </summary>
        internal static void AssertAllNodesAreExpanded(this ITreeNode node)
        {
            Assert.IsTrue(node.IsExpanded, "Node '" + node + "' should be expanded");
            foreach (ITreeNode childNode in node.Nodes)
            {
                AssertAllNodesAreExpanded(childNode);
            }
        }

        internal static void AssertNotContainsTable(this ITreeNodeCollection nodesCollection, DBTable table)
        {
            // This compares each direct node's Tag with the table using ==; child nodes are not
            // searched.
            bool tableFound = nodesCollection.Cast<ITreeNode>().Any(node => node.Tag == table);
            Assert.IsFalse(tableFound, "The Table '" + table.TableName + " ' should not be present in the Nodes Collection");
        }

        internal static void AssertContainsTable(this ITreeNodeCollection nodesCollection, DBTable table)
        {
            // This uses the same direct-level scan as AssertNotContainsTable, with the opposite
            // expectation.
            bool tableFound = nodesCollection.Cast<ITreeNode>().Any(node => node.Tag == table);
            Assert.IsTrue(tableFound, "The Table '" + table.TableName + " ' should be present in the Nodes Collection");
        }
    }
}
#pragma warning restore 1591
