// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;

namespace Habanero.Faces.Base
{
    /// <summary>A node of a tree view.</summary>
    public interface ITreeNode
    {
        string Text { get; set; }
        object Tag { get; set; }
        bool Checked { get; set; }
        int ImageIndex { get; set; }
        int SelectedImageIndex { get; set; }
        ITreeNodeCollection Nodes { get; }
        ITreeNode Parent { get; }
        void Expand();
        void Collapse();
    }

    /// <summary>The child nodes of a tree view or node.</summary>
    public interface ITreeNodeCollection : IEnumerable
    {
        int Count { get; }
        ITreeNode this[int index] { get; }
        void Add(ITreeNode node);
        void Insert(int index, ITreeNode node);
        void Remove(ITreeNode node);
        void Clear();
    }

    /// <summary>A tree view.</summary>
    public interface ITreeView : IControlHabanero
    {
        ITreeNodeCollection Nodes { get; }
        ITreeNode SelectedNode { get; set; }
        /// <summary>Creates a node of the tree's kind, not yet in the tree.</summary>
        ITreeNode CreateTreeNode(string text);
        event EventHandler<TreeViewCancelEventArgs> BeforeExpand;
        event EventHandler<TreeViewCancelEventArgs> BeforeCheck;
        event EventHandler<TreeViewEventArgs> AfterCheck;
    }

    /// <summary>An event about a node.</summary>
    public class TreeViewEventArgs : EventArgs
    {
        public TreeViewEventArgs(ITreeNode node) { Node = node; }
        public ITreeNode Node { get; private set; }
    }

    /// <summary>An event about a node that the handler may cancel.</summary>
    public class TreeViewCancelEventArgs : TreeViewEventArgs
    {
        public TreeViewCancelEventArgs(ITreeNode node) : base(node) { }
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Shows a business object and its relationships in a tree: under an object's node, a node per relationship (its
    /// multiple relationships and the single compositions and aggregations it holds), under which are the
    /// related objects. The given number of levels is loaded at once, deeper ones when their parent is expanded. The
    /// nodes follow added, removed and edited objects.
    /// </summary>
    public class TreeViewController
    {
        private readonly Dictionary<ITreeNode, Action> _unsubscribers = new Dictionary<ITreeNode, Action>();
        private readonly Dictionary<IBusinessObject, NodeState> _hidden = new Dictionary<IBusinessObject, NodeState>();
        private const string NotLoaded = "...";

        private class NodeState
        {
            public ITreeNodeCollection ParentNodes;
            public int Index;
        }

        public TreeViewController(ITreeView treeView)
        {
            TreeView = treeView;
            ObjectNodes = new Dictionary<IBusinessObject, ITreeNode>();
            TreeView.BeforeExpand += (sender, e) => LoadChildren(e.Node, 1);
        }

        public ITreeView TreeView { get; private set; }

        /// <summary>The node of each business object shown.</summary>
        protected Dictionary<IBusinessObject, ITreeNode> ObjectNodes { get; private set; }

        public IBusinessObject RootNodeBusinessObject { get; private set; }

        /// <summary>Called for each node made for a business object.</summary>
        public Action<ITreeNode, IBusinessObject> SetupNodeWithBusinessObject { get; set; }

        /// <summary>Called for each node made for a relationship.</summary>
        public Action<ITreeNode, IRelationship> SetupNodeWithRelationship { get; set; }

        /// <summary>Shows the business object and its relationships, the given number of object levels deep.</summary>
        public void LoadTreeView(IBusinessObject businessObject, int levelsToDisplay)
        {
            CleanUp();
            RootNodeBusinessObject = businessObject;
            if (businessObject == null) return;
            var rootNode = CreateObjectNode(businessObject);
            TreeView.Nodes.Add(rootNode);
            LoadChildren(rootNode, levelsToDisplay * 2);
            ExpandLoaded(rootNode);
        }

        public ITreeNode GetBusinessObjectTreeNode(IBusinessObject businessObject)
        {
            ITreeNode node;
            return businessObject != null && ObjectNodes.TryGetValue(businessObject, out node) ? node : null;
        }

        /// <summary>Shows or hides the node of a business object.</summary>
        protected void SetVisibility(IBusinessObject businessObject, bool visible)
        {
            var node = GetBusinessObjectTreeNode(businessObject);
            if (node == null) return;
            NodeState state;
            if (!visible && !_hidden.ContainsKey(businessObject))
            {
                var parentNodes = node.Parent == null ? TreeView.Nodes : node.Parent.Nodes;
                int index = 0;
                while (index < parentNodes.Count && !ReferenceEquals(parentNodes[index], node)) index++;
                _hidden[businessObject] = new NodeState {ParentNodes = parentNodes, Index = index};
                parentNodes.Remove(node);
            }
            else if (visible && _hidden.TryGetValue(businessObject, out state))
            {
                _hidden.Remove(businessObject);
                state.ParentNodes.Insert(Math.Min(state.Index, state.ParentNodes.Count), node);
            }
        }

        /// <summary>Empties the tree and stops following the business objects.</summary>
        public void CleanUp()
        {
            foreach (var unsubscribe in _unsubscribers.Values) unsubscribe();
            _unsubscribers.Clear();
            ObjectNodes.Clear();
            _hidden.Clear();
            TreeView.Nodes.Clear();
            RootNodeBusinessObject = null;
        }

        private ITreeNode CreateObjectNode(IBusinessObject businessObject)
        {
            var node = TreeView.CreateTreeNode(businessObject.ToString());
            node.Tag = businessObject;
            ObjectNodes[businessObject] = node;
            SetupObjectNode(node, businessObject);
            EventHandler<BOEventArgs> updated = (sender, e) => SetupObjectNode(node, businessObject);
            businessObject.Updated += updated;
            businessObject.Saved += updated;
            _unsubscribers[node] = () =>
            {
                businessObject.Updated -= updated;
                businessObject.Saved -= updated;
            };
            if (ChildRelationships(businessObject).Any()) node.Nodes.Add(TreeView.CreateTreeNode(NotLoaded));
            return node;
        }

        private void SetupObjectNode(ITreeNode node, IBusinessObject businessObject)
        {
            node.Text = businessObject.ToString();
            if (SetupNodeWithBusinessObject != null) SetupNodeWithBusinessObject(node, businessObject);
        }

        private ITreeNode CreateRelationshipNode(IRelationship relationship)
        {
            var node = TreeView.CreateTreeNode(relationship.RelationshipName);
            node.Tag = relationship;
            if (SetupNodeWithRelationship != null) SetupNodeWithRelationship(node, relationship);
            node.Nodes.Add(TreeView.CreateTreeNode(NotLoaded));
            return node;
        }

        private static IEnumerable<IRelationship> ChildRelationships(IBusinessObject businessObject)
        {
            return businessObject.Relationships.Where(relationship => relationship is IMultipleRelationship
                || relationship.RelationshipType != RelationshipType.Association && !relationship.RelationshipDef.OwningBOHasForeignKey);
        }

        /// <summary>Fills a node that is not loaded yet, and the given number of levels under it.</summary>
        private void LoadChildren(ITreeNode node, int levels)
        {
            if (levels <= 0) return;
            if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null && node.Nodes[0].Text == NotLoaded)
            {
                node.Nodes.Clear();
                var businessObject = node.Tag as IBusinessObject;
                if (businessObject != null)
                {
                    foreach (var relationship in ChildRelationships(businessObject)) node.Nodes.Add(CreateRelationshipNode(relationship));
                }
                var relationshipOfNode = node.Tag as IRelationship;
                if (relationshipOfNode != null) LoadRelatedObjects(node, relationshipOfNode);
            }
            foreach (ITreeNode child in node.Nodes) LoadChildren(child, levels - 1);
        }

        private void LoadRelatedObjects(ITreeNode node, IRelationship relationship)
        {
            var single = relationship as ISingleRelationship;
            if (single != null)
            {
                var related = single.GetRelatedObject();
                if (related != null) node.Nodes.Add(CreateObjectNode(related));
                EventHandler<BOEventArgs> changed = (sender, e) =>
                {
                    RemoveChildNodes(node);
                    if (e.BusinessObject != null) node.Nodes.Add(CreateObjectNode(e.BusinessObject));
                };
                single.RelatedBusinessObjectChanged += changed;
                _unsubscribers[node] = () => single.RelatedBusinessObjectChanged -= changed;
                return;
            }
            var collection = ((IMultipleRelationship) relationship).BusinessObjectCollection;
            foreach (IBusinessObject related in collection) node.Nodes.Add(CreateObjectNode(related));
            EventHandler<BOEventArgs> added = (sender, e) =>
            {
                if (GetBusinessObjectTreeNode(e.BusinessObject) == null) node.Nodes.Add(CreateObjectNode(e.BusinessObject));
            };
            EventHandler<BOEventArgs> removed = (sender, e) =>
            {
                var child = GetBusinessObjectTreeNode(e.BusinessObject);
                if (child != null && ReferenceEquals(child.Parent, node)) RemoveNode(child);
            };
            _unsubscribers[node] = SubscribeToCollection(collection, added, removed);
        }

        /// <summary>Follows the added and removed events of a typed collection; returns what stops following them.</summary>
        private static Action SubscribeToCollection(object collection, EventHandler<BOEventArgs> added, EventHandler<BOEventArgs> removed)
        {
            var addedEvent = collection.GetType().GetEvent("BusinessObjectAdded");
            var removedEvent = collection.GetType().GetEvent("BusinessObjectRemoved");
            var addedHandler = Delegate.CreateDelegate(addedEvent.EventHandlerType, added.Target, added.Method);
            var removedHandler = Delegate.CreateDelegate(removedEvent.EventHandlerType, removed.Target, removed.Method);
            addedEvent.AddEventHandler(collection, addedHandler);
            removedEvent.AddEventHandler(collection, removedHandler);
            return () =>
            {
                addedEvent.RemoveEventHandler(collection, addedHandler);
                removedEvent.RemoveEventHandler(collection, removedHandler);
            };
        }

        private void RemoveChildNodes(ITreeNode node)
        {
            foreach (var child in node.Nodes.Cast<ITreeNode>().ToList()) RemoveNode(child);
        }

        private void RemoveNode(ITreeNode node)
        {
            foreach (var child in node.Nodes.Cast<ITreeNode>().ToList()) RemoveNode(child);
            Action unsubscribe;
            if (_unsubscribers.TryGetValue(node, out unsubscribe))
            {
                unsubscribe();
                _unsubscribers.Remove(node);
            }
            var businessObject = node.Tag as IBusinessObject;
            if (businessObject != null && ReferenceEquals(GetBusinessObjectTreeNode(businessObject), node)) ObjectNodes.Remove(businessObject);
            if (node.Parent != null) node.Parent.Nodes.Remove(node);
        }

        private static void ExpandLoaded(ITreeNode node)
        {
            if (node.Nodes.Count == 0 || node.Nodes[0].Text == NotLoaded && node.Nodes[0].Tag == null) return;
            node.Expand();
            foreach (ITreeNode child in node.Nodes) ExpandLoaded(child);
        }
    }
}
