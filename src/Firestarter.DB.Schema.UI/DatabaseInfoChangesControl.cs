/*
 * Shows a database schema as a checkbox tree and lets the user pick which pending schema changes
 * to approve. A FilteredTreeViewController builds the nodes from a DBDatabase. Each node for an
 * IMergableBo gets an icon for its pending change type and a check state that mirrors its
 * approval. When the user checks or unchecks a node, the approval is written back through
 * SolutionTraverser. Filter checkboxes along the top hide nodes whose change type is not ticked,
 * and a bottom panel offers expand, collapse and select-all. The static _cascadingCheck flag is
 * raised around every programmatic change to Checked, so the AfterCheck handler leaves approvals
 * alone.
 */
namespace Firestarter.DB.Schema.UI
{
    using System;
    using System.Linq;
    using Firestarter.DB.Schema.BO;
    using FireStarter.Base;
    using BusinessObjectMerger = FireStarter.Base.BusinessObjectMerger;
    using Habanero.Base;
    using Habanero.BO;
    using Habanero.Faces.Base;
    using Habanero.Faces.Win;

    /// <summary>
    /// User control to display and select the changes to the database schema
    /// </summary>
    public class DatabaseInfoChangesControl : UserControlWin, IFormControl
    {
        private DatabaseInfoTreeViewWin _treeView;
        private readonly IControlFactory _factory;
        private FilteredTreeViewController _treeViewController;
        private IPanel _expandCollapsePanel;
        private ICheckBox _unchangedCheckbox;
        private ICheckBox _addedCheckbox;
        private ICheckBox _removedCheckbox;
        private ICheckBox _upadtedCheckbox;
        /// <summary>
        /// Static, so it is shared by every instance of this control. While true, AfterCheck
        /// returns at once, which keeps code-driven check changes from being recorded as approvals.
        /// </summary>
        private static bool _cascadingCheck;
        private System.Windows.Forms.ImageList _imageList;
        private IPanel _treeViewHelperPanel;
        private CheckBoxWin _checkBoxAll;
        /// <summary>
        /// Set true after the select-all box handles a click, and reset to false on every mouse
        /// down in the tree. ResetCheckBoxAllToThreeState only goes back to indeterminate when this
        /// is false.
        /// </summary>
        private bool _checkBoxAllClickFired;
        private DatabaseInfoContextMenuController _contextMenuController;

        /// <summary>
        /// Creates a DatabaseInfoChangesControl
        /// </summary>
        public DatabaseInfoChangesControl()
        {
            // The setup calls must run before the layout lines, because they create FilterPanel,
            // _treeView and _treeViewHelperPanel.
            _factory = GlobalUIRegistry.ControlFactory;
            SetupTreeView();
            SetupFilterPanel();
            SetupExpandCollapsePanel();
            SetupTreeHelperPanel();
            BorderLayoutManager borderLayoutManager = _factory.CreateBorderLayoutManager(this);
            borderLayoutManager.AddControl(FilterPanel, BorderLayoutManager.Position.North);
            borderLayoutManager.AddControl(_treeView, BorderLayoutManager.Position.Centre);
            borderLayoutManager.AddControl(_treeViewHelperPanel, BorderLayoutManager.Position.South);
        }

        private void SetupTreeHelperPanel()
        {
            _treeViewHelperPanel = _factory.CreatePanel();
            FlowLayoutManager flowLayoutManager = new FlowLayoutManager(_treeViewHelperPanel, _factory);
            PictureButton expandButton = ControlUtilities.CreateToolstripButton("Expand", "Expand All", Images._7_expand_default, Images._7_expand_hover, Images._7_expand_clicked,
                                                       delegate
                                                       {
                                                           ExpandAll();
                                                       });
            PictureButton collapseButton = ControlUtilities.CreateToolstripButton("Collapse", "Collapse to Tables and Views", Images._6_collapse_default, Images._6_collapse_hover, Images._6_collapse_clicked,
                                                        delegate
                                                        {
                                                            CollapseToTableNodes();
                                                            CollapseToViewNodes();
                                                        });
            flowLayoutManager.AddControl(expandButton);
            flowLayoutManager.AddControl(collapseButton);
            // Starts as a three-state box in the indeterminate state, meaning the nodes are a mix
            // of checked and unchecked.
            _checkBoxAll = new CheckBoxWin
                      {
                          ThreeState = true,
                          Text = "Select / deselect All",
                          Width = 200,
                          CheckState = System.Windows.Forms.CheckState.Indeterminate
                      };
            _checkBoxAll.Click += delegate
                                {
                                    // Only the Checked state selects every node; unchecked and
                                    // indeterminate both deselect. ThreeState is then turned off,
                                    // so the box cycles between two states until a check made in
                                    // the tree restores the indeterminate state.
                                    if (_checkBoxAll.CheckState == System.Windows.Forms.CheckState.Checked)
                                    {
                                        SelectAll();
                                    }
                                    else
                                    {
                                        UnselectAll();
                                    }
                                    _checkBoxAll.ThreeState = false;
                                    _checkBoxAllClickFired = true;
                                };
            flowLayoutManager.AddControl(_checkBoxAll);
            flowLayoutManager.GapSize = 5;
        }

        private void SelectAll()
        {
            // Starts from the first root node and lets UpdateTreeViewCheckboxes walk down from
            // there.
            ITreeNode node = _treeViewController.TreeView.Nodes[0];
            UpdateTreeViewCheckboxes(node, true);
        }

        private void UnselectAll()
        {
            ITreeNode node = _treeViewController.TreeView.Nodes[0];
            UpdateTreeViewCheckboxes(node, false);
        }

        /// <summary>
        /// Recursively checks/unchecks the checkbox for all the tree nodes starting at the given node.
        /// </summary>
        protected void UpdateTreeViewCheckboxes(ITreeNode treeNode, bool check)
        {
            // Each node set here fires BeforeCheck, which can cancel the change, and then
            // AfterCheck, which may record approval. Each child is first set checked and then
            // recursed with check. With check false, every child is therefore checked and then
            // unchecked, and AfterCheck runs for both changes.
            if (treeNode == null) return;
            treeNode.Checked = check;
            foreach (ITreeNode childNode in treeNode.Nodes)
            {
                childNode.Checked = true;
                UpdateTreeViewCheckboxes(childNode, check);
            }
        }

        private void SetupExpandCollapsePanel()
        {
            _expandCollapsePanel = _factory.CreatePanel();
            FlowLayoutManager flowLayoutManager = new FlowLayoutManager(_expandCollapsePanel, _factory);
            // Builds the public ExpandButton and CollapseButton on their own small panel. Their
            // handlers match the picture buttons in the helper panel.
            ExpandButton = _factory.CreateButton("Expand");
            ExpandButton.Click += delegate
                                  {
                                      ExpandAll();
                                  };
            CollapseButton = _factory.CreateButton("Collapse");
            CollapseButton.Click += 
                delegate
                    {
                        CollapseToTableNodes();
                        CollapseToViewNodes();
                    };
            flowLayoutManager.AddControl(ExpandButton);
            flowLayoutManager.AddControl(CollapseButton);
            _expandCollapsePanel.Height = ExpandButton.Height + 5;
        }

        /// <summary>
        /// Returns the collapse all button
        /// </summary>
        public IButton CollapseButton { get; private set; }

        /// <summary>
        /// Returns the expand all button
        /// </summary>
        public IButton ExpandButton { get; private set; }

        private void ExpandAll()
        {
            _treeView.ExpandAll();
        }

        private void CollapseToTableNodes()
        {
            // Collapses only the table nodes and view nodes, which leaves the levels above them
            // open so the user sees the list of tables and views.
            CollapseAllChildNodesFor(Database.Tables);
        }

        private void CollapseToViewNodes()
        {
            CollapseAllChildNodesFor(Database.Views);
        }

        private void CollapseAllChildNodesFor(IBusinessObjectCollection tables)
        {
            // Looks up each table or view's node through the controller's map of business objects
            // to nodes, then collapses it.
            foreach (IBusinessObject tableOrView in tables)
            {
                ITreeNode node = GetTreeNode(tableOrView);
                node.Collapse();
            }
        }

        private ITreeNode GetTreeNode(IBusinessObject table)
        {
            return _treeViewController.GetBusinessObjectTreeNode(table);
        }

        private void SetupFilterPanel()
        {
            FilterPanel = _factory.CreatePanel();
            FlowLayoutManager flowLayoutManager = new FlowLayoutManager(FilterPanel, _factory);
            // Every filter box starts checked, so nothing is hidden at first. Any toggle reruns
            // UpdateFilter over the whole tree.
            _unchangedCheckbox = CreateAndAddFilterCheckbox(flowLayoutManager, "Unchanged");
            _addedCheckbox = CreateAndAddFilterCheckbox(flowLayoutManager, "Added");
            _removedCheckbox = CreateAndAddFilterCheckbox(flowLayoutManager, "Removed");
            _upadtedCheckbox = CreateAndAddFilterCheckbox(flowLayoutManager, "Updated");
            FilterPanel.Height = _unchangedCheckbox.Height + 5;
        }

        private ICheckBox CreateAndAddFilterCheckbox(LayoutManager flowLayoutManager, string text)
        {
            ICheckBox checkbox = _factory.CreateCheckBox(true);
            checkbox.Text = text;
            checkbox.CheckedChanged += (sender, e) => UpdateFilter();
            flowLayoutManager.AddControl(checkbox);
            return checkbox;
        }

        private void UpdateFilter()
        {
            // Works out the pending change type of every object under the root once. The predicate
            // then only looks values up.
            IBusinessObject bo = _treeViewController.RootNodeBusinessObject;
            var changeTypes = Logic.ChangeTypeTreeInspector.GetAllPendingChangeTypes(bo);
            _treeViewController.ApplyFilter(
                boToCheck =>
                    {
                        IMergableBo mergableBo = boToCheck as IMergableBo;
                        // Objects that are not IMergableBo have no change type and always stay
                        // visible.
                        if (mergableBo == null) return true;
                        ChangeType changeType = changeTypes[mergableBo];

                        // A node stays visible if any ticked box matches its change type. For
                        // example, with only Added ticked, a node whose type includes AddToSystem
                        // stays and one that is only Update is hidden.
                        if (_unchangedCheckbox.Checked && HasChangeType(changeType, ChangeType.NoChange))
                        {
                            return true;
                        }
                        if (_addedCheckbox.Checked && HasChangeType(changeType, ChangeType.AddToSystem))
                        {
                            return true;
                        }
                        if (_removedCheckbox.Checked && HasChangeType(changeType, ChangeType.RemoveFromSystem))
                        {
                            return true;
                        }
                        if (_upadtedCheckbox.Checked && HasChangeType(changeType, ChangeType.Update))
                        {
                            return true;
                        }
                        return false;
                    });
        }

        private static bool HasChangeType(ChangeType changeType, ChangeType checkChangeType)
        {
            // Passes when every bit of checkChangeType is also set in changeType, so a combined
            // value matches each of its parts.
            return (changeType & checkChangeType) == checkChangeType;
        }

        private void SetupTreeView()
        {
            _treeView = new DatabaseInfoTreeViewWin();
            _treeView.CheckBoxes = true;
            _treeView.SuppressDoubleClickEvent = true;
            
            // The keys added here are the names that SetNodeImage looks up through GetImageIndex.
            _imageList = new System.Windows.Forms.ImageList();
            _imageList.Images.Add("None", Icons.None);
            _imageList.Images.Add("Add", Icons.Add);
            _imageList.Images.Add("Delete", Icons.Delete);
            _imageList.Images.Add("Change", Icons.Change);
            _imageList.Images.Add("Rename", Icons.Rename);
            _treeView.ImageList = _imageList;

            _treeViewController = new FilteredTreeViewController(_treeView);
            //For Dot Net we need to use a MouseDown only as the Before Check event is not fired after this control is set as the 
            //Selected Object in the Object Selector
            _treeView.MouseDown += delegate { _checkBoxAllClickFired = false; };
            _contextMenuController = new DatabaseInfoContextMenuController(_treeView);
            // Each time the control becomes visible with a database loaded, the context menu is
            // given the current database.
            this.VisibleChanged += (sender, e) =>
                                       {
                                           if (!Visible) return;
                                           if (Database == null) return;
                                           _contextMenuController.Database = Database;
                                       };

            // A node's check can change only if its Tag is null or an IMergableBo; the change is
            // cancelled for any other tag.
            _treeView.BeforeCheck += (sender, e) =>
            {
                if (e.Node.Tag == null) return;
                if (e.Node.Tag is IMergableBo) return;
                e.Cancel = true;
            };
            _treeView.AfterCheck += (sender, e) =>
            {
                // Only user-driven changes get this far. They put the select-all box back to
                // indeterminate and store the node's new state as the object's approval.
                if (_cascadingCheck) return;
                ResetCheckBoxAllToThreeState();
                ITreeNode node = e.Node;
                IMergableBo mergableBo = node.Tag as IMergableBo;
                if (mergableBo != null)
                {
                    BusinessObjectMerger.SolutionTraverser traverser = new BusinessObjectMerger.SolutionTraverser();
                    traverser.SetPendingChangeApproved(mergableBo, node.Checked);
                }
            };

            // Called by the controller for each node that represents a business object. Checked is
            // set from the stored approval under the guard, so loading the tree does not write the
            // same approval back.
            _treeViewController.SetupNodeWithBusinessObject =
                (node, businessObject) =>
                    {
                        IMergableBo mergableBo = businessObject as IMergableBo;
                        if (mergableBo == null) return;
                        try
                        {
                            _cascadingCheck = true;
                            node.Checked = mergableBo.PendingChangeApproved;
                            SetNodeImage(mergableBo.PendingChangeType, node);
                            SetNodeText(node, businessObject);
                        }
                        finally
                        {
                            _cascadingCheck = false;
                        }
                    };

            // Works out one icon for a relationship node from its related objects. For a multiple
            // relationship, children with NoChange are skipped. The first changed child gives
            // AddToSystem or RemoveFromSystem if it has that type, and any other first type, or
            // any further changed child, gives Update. For example, [Add, NoChange] gives Add,
            // while [Add, Remove] gives Update.
            _treeViewController.SetupNodeWithRelationship =
                (node, relationship) =>
                    {
                        ChangeType pendingChangeType = ChangeType.NoChange;
                        if (relationship is IMultipleRelationship)
                        {
                            IMultipleRelationship multiRelationship = ((IMultipleRelationship) relationship);
                            foreach (IMergableBo mergableBo in
                                multiRelationship.BusinessObjectCollection.OfType<IMergableBo>()
                                .Where(mergableBo => mergableBo.PendingChangeType != ChangeType.NoChange))
                            {
                                if (pendingChangeType == ChangeType.NoChange)
                                {
                                    if (mergableBo.PendingChangeType == ChangeType.AddToSystem)
                                    {
                                        pendingChangeType = ChangeType.AddToSystem;
                                        continue;
                                    }
                                    if (mergableBo.PendingChangeType == ChangeType.RemoveFromSystem)
                                    {
                                        pendingChangeType = ChangeType.RemoveFromSystem;
                                        continue;
                                    }
                                }
                                pendingChangeType = ChangeType.Update;
                            }
                        }
                        else if (relationship is ISingleRelationship)
                        {
                            // A single relationship takes the change type of its related object,
                            // or NoChange when there is no mergeable related object.
                            ISingleRelationship singleRelationship = ((ISingleRelationship) relationship);
                            IMergableBo mergableBo = singleRelationship.GetRelatedObject() as IMergableBo;
                            if (mergableBo != null)
                            {
                                pendingChangeType = mergableBo.PendingChangeType;
                            }
                        }
                        try
                        {
                            _cascadingCheck = true;
                            // Relationship nodes are always left unchecked, under the guard so
                            // that nothing is recorded.
                            node.Checked = false;
                        }
                        finally
                        {
                            _cascadingCheck = false;
                        }
                        SetNodeImage(pendingChangeType, node);
                    };
        }

        private void ResetCheckBoxAllToThreeState()
        {
            // Resets the box only when the last click was not on the select-all box and the box
            // has been switched to two-state by a click.
            if (!_checkBoxAllClickFired && !_checkBoxAll.ThreeState)
            {
                _checkBoxAll.ThreeState = true;
                _checkBoxAll.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            }
        }

        private void SetNodeText(ITreeNode node, IBusinessObject businessObject)
        {
            // The checks run in this order and stop at the first type that matches. An object that
            // matches none of them keeps the text its node already has.
            if (DoSetNodeText<DBColumn>(node, businessObject, bo => bo.ColumnName)) return;
            if (DoSetNodeText<DBPrimaryKey>(node, businessObject, bo => "Primary")) return;
            if (DoSetNodeText<DBPrimaryKeyColumn>(node, businessObject, bo => bo.ColumnName)) return;
            if (DoSetNodeText<DBKey>(node, businessObject, bo => bo.KeyName)) return;
            if (DoSetNodeText<DBKeyColumn>(node, businessObject, bo => bo.ColumnName)) return;
            if (DoSetNodeText<DBForeignKey>(node, businessObject, bo => string.Format("{0} ({1})", bo.ForeignKeyName, bo.RelatedTableName))) return;
            if (DoSetNodeText<DBForeignKeyColumn>(node, businessObject, bo => string.Format("{0} -> {1}",
                bo.ParentColumn != null ? bo.ParentColumnName : "(Unspecified)",
                bo.RelatedColumn != null ? bo.RelatedColumnName : "(Unspecified)"))) return;
        }

        private bool DoSetNodeText<TBusinessObject>(ITreeNode node, IBusinessObject businessObject, Func<TBusinessObject, string> getTextFunc)
        {
            // Returns whether the object was of the requested type, which lets SetNodeText stop at
            // the first match.
            if (businessObject is TBusinessObject)
            {
                node.Text = getTextFunc((TBusinessObject)businessObject);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns or sets the object at the root of the tree
        /// </summary>
        public DBDatabase Database
        {
            // The root business object is cast to DBDatabase. Setting this property reloads the
            // whole tree seven levels deep and then sorts it.
            get { return (DBDatabase)_treeViewController.RootNodeBusinessObject; }
            set
            {
                _treeViewController.LoadTreeView(value, 7);
                _treeView.Sort();
            }
        }

        /// <summary>
        /// Returns the tree view controller which is managing the tree
        /// </summary>
        public TreeViewController TreeViewController
        {
            get { return _treeViewController; }
        }

        /// <summary>
        /// Returns the filter panel containing the filter checkboxes.
        /// </summary>
        public IPanel FilterPanel { get; private set; }


        private void SetNodeImage(ChangeType pendingChangeType, ITreeNode node)
        {
            string nodeImageName;
            switch (pendingChangeType)
            {
                // NoChange also unchecks the node under the guard, so unchanged items are never
                // left approved by loading.
                case ChangeType.NoChange:
                    nodeImageName = "None";
                    try
                    {
                        _cascadingCheck = true;
                        node.Checked = false;
                    }
                    finally
                    {
                        _cascadingCheck = false;
                    }
                    break;
                case ChangeType.AddToSystem:
                    nodeImageName = "Add";
                    break;
                case ChangeType.RemoveFromSystem:
                    nodeImageName = "Delete";
                    break;
                case ChangeType.Update:
                    nodeImageName = "Change";
                    break;
                case ChangeType.Rename:
                    nodeImageName = "Rename";
                    break;
                // Any value outside these five cases throws, including a value made by combining
                // flags.
                default: throw new ArgumentOutOfRangeException();
            }
            // The selected and normal images are set to the same icon, so selecting a node does
            // not change its icon.
            node.SelectedImageIndex = GetImageIndex(nodeImageName);
            node.ImageIndex = GetImageIndex(nodeImageName);
        }

        private int GetImageIndex(string imageName)
        {
            // Returns -1 if the key is not in the image list.
            return _imageList.Images.IndexOfKey(imageName);
        }

        /// <summary>
        /// Not required
        /// </summary>
        public void SetForm(IFormHabanero form)
        {

        }
    }
}
