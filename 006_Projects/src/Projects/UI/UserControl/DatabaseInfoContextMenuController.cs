namespace Firestarter.DB.Schema.UI
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Firestarter.DB.Schema.BO;
    using FireStarter.Base;
    using Habanero.Base.Exceptions;
    using Habanero.Faces.Base;
    using Habanero.Faces.Win;

    /// <summary>
    /// The context menu of the schema changes tree: a right click on an added or removed table or column offers to
    /// merge it with the removed or added one it was renamed from or to.
    /// </summary>
    public class DatabaseInfoContextMenuController
    {
        private const string TableMenuItemName = "Merge renamed table...";
        private const string ColumnMenuItemName = "Merge renamed column...";

        /// <summary>
        /// Creates the controller for the tree view and listens to its mouse clicks.
        /// </summary>
        public DatabaseInfoContextMenuController(DatabaseInfoTreeViewWin treeView)
        {
            TreeView = treeView;
            TreeViewContextMenu = new ContextMenu();
            TreeView.MouseClick += MouseClickEventHandler;
        }

        /// <summary>
        /// Gets the tree view whose context menu this is.
        /// </summary>
        public DatabaseInfoTreeViewWin TreeView { get; private set; }

        /// <summary>
        /// Gets the context menu.
        /// </summary>
        public ContextMenu TreeViewContextMenu { get; private set; }

        /// <summary>
        /// Gets and sets the database shown in the tree.
        /// </summary>
        public DBDatabase Database { get; set; }

        private void MouseClickEventHandler(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            ITreeNode treeNode = GetTreeNode(TreeView, e.Location);
            if (treeNode == null) return;
            ((ITreeView) TreeView).SelectedNode = treeNode;
            IMergableBo mergableBo = treeNode.Tag as IMergableBo;
            if (!(mergableBo is DBTable) && !(mergableBo is DBColumn)) return;
            SetupMenuItem(mergableBo);
            ShowContextMenu(TreeView, e.Location);
        }

        /// <summary>
        /// Gets the node at the clicked point.
        /// </summary>
        protected virtual ITreeNode GetTreeNode(TreeViewWin treeView, Point clickLocation)
        {
            return treeView.GetNodeAt(clickLocation) as ITreeNode;
        }

        /// <summary>
        /// Shows the context menu at the clicked point.
        /// </summary>
        protected virtual void ShowContextMenu(TreeViewWin treeView, Point clickLocation)
        {
            TreeViewContextMenu.Show(treeView, clickLocation);
        }

        /// <summary>
        /// Fills the menu with the table and the column item; the selected object's item is enabled if it was added
        /// or removed.
        /// </summary>
        public void SetupMenuItem(IMergableBo selectedBo)
        {
            TreeViewContextMenu.MenuItems.Clear();
            foreach (string itemName in new[] {TableMenuItemName, ColumnMenuItemName})
            {
                MenuItem menuItem = new MenuItem(itemName) {Enabled = false};
                TreeViewContextMenu.MenuItems.Add(menuItem);
            }
            MenuItem selectedItem = GetMenuItem(selectedBo);
            selectedItem.Enabled = MenuItemShouldBeEnabled(selectedBo);
        }

        /// <summary>
        /// Gets the menu item for the kind of the selected object.
        /// </summary>
        public MenuItem GetMenuItem(IMergableBo selectedBo)
        {
            string itemName = GetMenuItemName(selectedBo);
            return TreeViewContextMenu.MenuItems.Cast<MenuItem>().FirstOrDefault(item => item.Text == itemName);
        }

        /// <summary>
        /// Gets the name of the menu item for a table or a column.
        /// </summary>
        public static string GetMenuItemName(IMergableBo selectedBo)
        {
            if (selectedBo is DBTable) return TableMenuItemName;
            if (selectedBo is DBColumn) return ColumnMenuItemName;
            throw new HabaneroDeveloperException("Only DBTable and DBColumn can be used.");
        }

        /// <summary>
        /// Whether the object was added or removed (only those can be the two halves of a rename).
        /// </summary>
        public static bool MenuItemShouldBeEnabled(IMergableBo selectedBo)
        {
            return selectedBo.PendingChangeType == ChangeType.Add || selectedBo.PendingChangeType == ChangeType.Delete;
        }

        /// <summary>
        /// Gets the tables of the same database, or the columns of the same table, with the opposite change
        /// (removed for an added one, added for a removed one).
        /// </summary>
        public static List<IMergableBo> GetPotentialRenamedBOsFor(IMergableBo selectedBo)
        {
            if (!(selectedBo is DBTable) && !(selectedBo is DBColumn))
            {
                throw new HabaneroDeveloperException("Only DBTable and DBColumn mergableBo's should be evaluated.");
            }
            ChangeType wantedChangeType;
            if (selectedBo.PendingChangeType == ChangeType.Add) wantedChangeType = ChangeType.Delete;
            else if (selectedBo.PendingChangeType == ChangeType.Delete) wantedChangeType = ChangeType.Add;
            else throw new HabaneroDeveloperException("Only ChangeTypes of Add and Delete are valid in renaming scenarios.");
            DBTable table = selectedBo as DBTable;
            IEnumerable<IMergableBo> siblings = table != null
                ? ((DBDatabase) table.Database).Tables.Cast<IMergableBo>()
                : ((DBColumn) selectedBo).Table.Columns.Cast<IMergableBo>();
            return siblings.Where(bo => bo.PendingChangeType == wantedChangeType).ToList();
        }
    }
}
