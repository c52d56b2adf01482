/*
 * Subclass of DatabaseInfoChangesControl that wraps the protected UpdateTreeViewCheckboxes in a
 * public method, so tests can run checkbox updates on any tree node.
 */
using Firestarter.DB.Schema.UI;
using Habanero.Faces.Base;
// ReSharper disable CheckNamespace
namespace Firestarter.DB.Schema.Test.UI
{
    internal class DatabaseInfoChangesControlSpy : DatabaseInfoChangesControl
    {
        public void CallUpdateTreeViewCheckboxes(ITreeNode treeNode, bool check) 
        {
            base.UpdateTreeViewCheckboxes(treeNode, check);
        }
    }
}
#pragma warning restore 1591
