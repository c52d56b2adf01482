namespace Firestarter.DB.Schema.UI
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Firestarter.DB.Schema.BO;
    using FireStarter.Base;
    using FireStarter.Base.BusinessObjectMerger;
    using Habanero.Base.Exceptions;
    using Habanero.Faces.Base;
    using Habanero.Faces.Win;

    /// <summary>
    /// The context menu of the schema changes tree: a right click on an added or removed table or column offers to
    /// merge it with the removed or added one it was renamed from or to.
    /// </summary>
    public class DatabaseInfoContextMenuController
    {
        /// <summary>
        /// The item texts also identify the items in GetMenuItem, so the two names must stay
        /// different from each other.
        /// </summary>
        private const string TableMenuItemName = "Merge renamed table...";
        private const string ColumnMenuItemName = "Merge renamed column...";

        /// <summary>
        /// Creates the controller for the tree view and listens to its mouse clicks.
        /// </summary>
        public DatabaseInfoContextMenuController(DatabaseInfoTreeViewWin treeView)
        {
            TreeView = treeView;
            TreeViewContextMenu = new ContextMenu();
            // The menu is shown from the click handler rather than attached to the tree, so it
            // appears only over a table or column node.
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
            // Nodes tagged with anything else get no menu, since GetMenuItemName throws for them.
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
            // The menu is rebuilt on every right click, so the Click handler below is bound only
            // to the object clicked now. Reused items would gather handlers from earlier clicks.
            TreeViewContextMenu.MenuItems.Clear();
            foreach (string itemName in new[] {TableMenuItemName, ColumnMenuItemName})
            {
                MenuItem menuItem = new MenuItem(itemName) {Enabled = false};
                TreeViewContextMenu.MenuItems.Add(menuItem);
            }
            MenuItem selectedItem = GetMenuItem(selectedBo);
            // Only the item for the clicked kind can be enabled; the other item always stays
            // disabled.
            selectedItem.Enabled = MenuItemShouldBeEnabled(selectedBo);
            selectedItem.Click += delegate { MergeRenamed(selectedBo); };
        }

        /// <summary>
        /// Gets the menu item for the kind of the selected object.
        /// </summary>
        public MenuItem GetMenuItem(IMergableBo selectedBo)
        {
            string itemName = GetMenuItemName(selectedBo);
            // Matches by text, so this finds the item only while the texts match the constants
            // used in SetupMenuItem.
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
            // Any other change type, such as a plain change or none, keeps the item disabled.
            return selectedBo.PendingChangeType == ChangeType.Add || selectedBo.PendingChangeType == ChangeType.Delete;
        }

        private void MergeRenamed(IMergableBo selectedBo)
        {
            // Candidates have the opposite change type. A null result means the user cancelled or
            // pressed OK with nothing chosen.
            IMergableBo otherBo = ChooseRenamedBO(selectedBo, GetPotentialRenamedBOsFor(selectedBo));
            if (otherBo == null) return;
            // MergeRenamedBOs takes the removed object first. Whichever half the user
            // right-clicked, the pair is ordered here.
            bool selectedIsRemoved = selectedBo.PendingChangeType == ChangeType.Delete;
            MergeRenamedBOs(selectedIsRemoved ? selectedBo : otherBo, selectedIsRemoved ? otherBo : selectedBo);
        }

        /// <summary>
        /// Lets the user choose, among the candidates, the object that the selected one was renamed from or to;
        /// returns null if the user cancels.
        /// </summary>
        protected virtual IMergableBo ChooseRenamedBO(IMergableBo selectedBo, List<IMergableBo> candidates)
        {
            IControlFactory factory = GlobalUIRegistry.ControlFactory;
            IFormHabanero form = factory.CreateForm();
            // The title is the item text without its trailing dots, e.g. "Merge renamed table".
            form.Text = GetMenuItemName(selectedBo).TrimEnd('.');
            form.Size = new Size(350, 140);
            IComboBox comboBox = factory.CreateComboBox();
            foreach (IMergableBo candidate in candidates) comboBox.Items.Add(candidate);
            IButtonGroupControl buttons = factory.CreateButtonGroupControl();
            buttons.AddButton("Cancel", delegate { form.DialogResult = Habanero.Faces.Base.DialogResult.Cancel; });
            buttons.AddButton("OK", delegate { form.DialogResult = Habanero.Faces.Base.DialogResult.OK; });
            BorderLayoutManager layoutManager = factory.CreateBorderLayoutManager(form);
            layoutManager.AddControl(factory.CreateLabel(selectedBo + " was renamed from or to:"), BorderLayoutManager.Position.North);
            layoutManager.AddControl(comboBox, BorderLayoutManager.Position.Centre);
            layoutManager.AddControl(buttons, BorderLayoutManager.Position.South);
            form.StartPosition = Habanero.Faces.Base.FormStartPosition.CenterParent;
            // A cancelled dialog, or OK with no choice, both give null.
            return form.ShowDialog() == Habanero.Faces.Base.DialogResult.OK ? comboBox.SelectedItem as IMergableBo : null;
        }

        /// <summary>
        /// Merges a removed table or column with the added one it was renamed to: the removed (stored) one takes
        /// the added one's name, values and children, as the schema merge would have merged them, and is marked
        /// renamed; what pointed at the added one points at it; the added one goes.
        /// </summary>
        public static void MergeRenamedBOs(IMergableBo removedBo, IMergableBo addedBo)
        {
            SolutionTraverser traverser = new SolutionTraverser();
            // The removed object and everything it holds are reset to no change before the merge.
            // The change types left afterwards then come from the merge alone.
            traverser.Traverse(removedBo, bo => bo.PendingChangeType = ChangeType.NoChange);
            MergeableBORegistry.Instance.Resolve(removedBo.GetType()).MergeBOFrom(addedBo, removedBo);
            // Set after the merge, so the merged object itself always ends up marked as renamed.
            removedBo.PendingChangeType = ChangeType.Rename;
            // Approves exactly the items left with a change; items the merge did not touch stay
            // unapproved.
            traverser.Traverse(removedBo, bo => bo.PendingChangeApproved = bo.PendingChangeType != ChangeType.NoChange);
            DBTable addedTable = addedBo as DBTable;
            if (addedTable != null)
            {
                DBTable removedTable = (DBTable) removedBo;
                // ToList takes a copy first, because reassigning a key may alter the collection
                // being looped over.
                foreach (DBForeignKey foreignKey in addedTable.RelatedForeignKeys.ToList()) foreignKey.RelatedTable = removedTable;
                foreach (DBColumn column in addedTable.Columns.ToList())
                {
                    // Columns are paired by name. An added column with no same-named removed
                    // column keeps its references and goes with its table.
                    DBColumn removedColumn = removedTable.Columns.Find(dbColumn => dbColumn.ColumnName == column.ColumnName);
                    // Keys owned by the added table are left alone; only keys from other tables
                    // are moved to the kept column.
                    if (removedColumn != null) PointForeignKeyColumnsAt(column, removedColumn, fkColumn => !addedTable.ForeignKeys.Contains(fkColumn.ForeignKey));
                }
                ((DBDatabase) addedTable.Database).Tables.Remove(addedTable);
                return;
            }
            DBColumn addedColumn = (DBColumn) addedBo;
            DBColumn keptColumn = (DBColumn) removedBo;
            // For a single column, every foreign key column referencing it is moved, whichever
            // table owns the key.
            PointForeignKeyColumnsAt(addedColumn, keptColumn, fkColumn => true);
            foreach (DBKeyColumn column in addedColumn.KeyColumns.ToList()) column.Column = keptColumn;
            if (addedColumn.PrimaryKeyColumn != null) addedColumn.PrimaryKeyColumn.Column = keptColumn;
            addedColumn.Table.Columns.Remove(addedColumn);
        }

        private static void PointForeignKeyColumnsAt(DBColumn fromColumn, DBColumn toColumn, System.Func<DBForeignKeyColumn, bool> mustPoint)
        {
            // Copied with ToList, since setting the column may take it out of the list being
            // looped.
            foreach (DBForeignKeyColumn column in fromColumn.ForeignKeyColumnsAsParentColumn.Where(mustPoint).ToList()) column.ParentColumn = toColumn;
            foreach (DBForeignKeyColumn column in fromColumn.ForeignKeyColumnsAsRelatedColumn.Where(mustPoint).ToList()) column.RelatedColumn = toColumn;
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
            // An added object pairs with removed siblings, and a removed one with added siblings.
            // Any other change type cannot be half of a rename and throws.
            if (selectedBo.PendingChangeType == ChangeType.Add) wantedChangeType = ChangeType.Delete;
            else if (selectedBo.PendingChangeType == ChangeType.Delete) wantedChangeType = ChangeType.Add;
            else throw new HabaneroDeveloperException("Only ChangeTypes of Add and Delete are valid in renaming scenarios.");
            DBTable table = selectedBo as DBTable;
            IEnumerable<IMergableBo> siblings = table != null
                ? ((DBDatabase) table.Database).Tables.Cast<IMergableBo>()
                : ((DBColumn) selectedBo).Table.Columns.Cast<IMergableBo>();
            // Filters on change type only. Any sibling of the opposite change is offered, whatever
            // its name.
            return siblings.Where(bo => bo.PendingChangeType == wantedChangeType).ToList();
        }
    }
}
