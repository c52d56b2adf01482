/*
 * Spy subclass of the context menu controller for tests: each overridden hook only sets a flag,
 * and node lookup returns a preset node instead of hit-testing the tree, so menu behaviour can be
 * driven without real mouse positions.
 */
using Firestarter.DB.Schema.UI;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using System.Windows.Forms;
using System.Drawing;

namespace Firestarter.DB.Schema.Test.UI
{
    internal class DatabaseInfoContextMenuControllerSpy : DatabaseInfoContextMenuController
    {
        public bool GetTreeNodeWasCalled { get; private set; }
        public bool ShowContextMenuWasCalled { get; private set; }
        private ITreeNode _treeNode;

        public DatabaseInfoContextMenuControllerSpy(DatabaseInfoTreeViewWin treeView) : base(treeView)
        {
        }

        internal void SetTreeNode(ITreeNode treeNode)
        {
            this._treeNode = treeNode;
        }

        protected override void ShowContextMenu(TreeViewWin treeView, Point clickLocation)
        {
            ShowContextMenuWasCalled = true;
        }

        protected override ITreeNode GetTreeNode(TreeViewWin treeView, Point clickLocation)
        {
            GetTreeNodeWasCalled = true;
            // This is null until SetTreeNode has been called.
            return _treeNode;
        }
    }
}
