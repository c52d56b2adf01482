// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Windows.Forms;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;

namespace Habanero.Faces.Win
{
    /// <summary>Shows an error icon, with its message as a tool tip, beside a control.</summary>
    public class ErrorProviderWin : ErrorProvider, IErrorProvider
    {
        void IErrorProvider.SetError(IControlHabanero control, string message) { SetError((Control) control, message); }

        string IErrorProvider.GetError(IControlHabanero control) { return GetError((Control) control); }
    }

    /// <summary>
    /// Edits a business object with the panel of one of its ui forms. OK applies the edits and saves the object (a
    /// refused save is shown and the form stays open); Cancel cancels the edits.
    /// </summary>
    public class DefaultBOEditorFormWin : FormWin, IDefaultBOEditorForm
    {
        private readonly IBusinessObject _businessObject;

        public DefaultBOEditorFormWin(IBusinessObject businessObject, string uiDefName, IControlFactory controlFactory)
        {
            _businessObject = businessObject;
            var classDef = (ClassDef) businessObject.ClassDef;
            var uiForm = classDef.GetUIDef(uiDefName).UIForm;
            PanelInfo = new PanelBuilder(controlFactory).BuildPanelForForm(uiForm);
            PanelInfo.BusinessObject = businessObject;
            var buttons = controlFactory.CreateButtonGroupControl();
            CancelButton = (Button) buttons.AddButton("Cancel", (sender, e) => CancelEditsAndClose());
            AcceptButton = (Button) buttons.AddButton("OK", (sender, e) => SaveAndClose());
            var layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(PanelInfo.Panel, BorderLayoutManager.Position.Centre);
            layoutManager.AddControl(buttons, BorderLayoutManager.Position.South);
            Text = string.IsNullOrEmpty(uiForm.Title) ? classDef.DisplayName : uiForm.Title;
            ClientSize = new System.Drawing.Size(Math.Max(uiForm.Width, PanelInfo.Panel.Width), Math.Max(uiForm.Height, PanelInfo.Panel.Height + buttons.Height));
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        }

        public IPanelInfo PanelInfo { get; private set; }

        private void SaveAndClose()
        {
            PanelInfo.ApplyChangesToBusinessObject();
            try
            {
                _businessObject.Save();
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "There was a problem saving for the following reason(s):", "Saving Problem");
                return;
            }
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void CancelEditsAndClose()
        {
            _businessObject.CancelEdits();
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
    }

    /// <summary>A node of a Windows Forms tree view.</summary>
    public class TreeNodeWin : TreeNode, ITreeNode
    {
        public TreeNodeWin(string text) : base(text) { }

        ITreeNodeCollection ITreeNode.Nodes { get { return new TreeNodeCollectionWin(Nodes); } }
        ITreeNode ITreeNode.Parent { get { return Parent as ITreeNode; } }
    }

    /// <summary>The nodes of a Windows Forms tree view or node.</summary>
    public class TreeNodeCollectionWin : ITreeNodeCollection
    {
        private readonly TreeNodeCollection _nodes;

        public TreeNodeCollectionWin(TreeNodeCollection nodes) { _nodes = nodes; }

        public int Count { get { return _nodes.Count; } }
        public ITreeNode this[int index] { get { return (ITreeNode) _nodes[index]; } }
        public void Add(ITreeNode node) { _nodes.Add((TreeNode) node); }
        public void Insert(int index, ITreeNode node) { _nodes.Insert(index, (TreeNode) node); }
        public void Remove(ITreeNode node) { _nodes.Remove((TreeNode) node); }
        public void Clear() { _nodes.Clear(); }
        public IEnumerator GetEnumerator() { return _nodes.GetEnumerator(); }
    }

    /// <summary>A Windows Forms tree view whose node events give Habanero's nodes.</summary>
    public class TreeViewWin : TreeView, ITreeView
    {
        public new event EventHandler<Base.TreeViewCancelEventArgs> BeforeExpand;
        public new event EventHandler<Base.TreeViewCancelEventArgs> BeforeCheck;
        public new event EventHandler<Base.TreeViewEventArgs> AfterCheck;

        ITreeNodeCollection ITreeView.Nodes { get { return new TreeNodeCollectionWin(Nodes); } }
        ITreeNode ITreeView.SelectedNode { get { return SelectedNode as ITreeNode; } set { SelectedNode = (TreeNode) value; } }
        public ITreeNode CreateTreeNode(string text) { return new TreeNodeWin(text); }

        protected override void OnBeforeExpand(System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            e.Cancel = RaiseCancelEvent(BeforeExpand, e.Node, e.Cancel);
        }

        protected override void OnBeforeCheck(System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            base.OnBeforeCheck(e);
            e.Cancel = RaiseCancelEvent(BeforeCheck, e.Node, e.Cancel);
        }

        protected override void OnAfterCheck(System.Windows.Forms.TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            if (AfterCheck != null && e.Node is ITreeNode) AfterCheck(this, new Base.TreeViewEventArgs((ITreeNode) e.Node));
        }

        private bool RaiseCancelEvent(EventHandler<Base.TreeViewCancelEventArgs> handler, TreeNode node, bool cancel)
        {
            if (handler == null || !(node is ITreeNode)) return cancel;
            var args = new Base.TreeViewCancelEventArgs((ITreeNode) node) {Cancel = cancel};
            handler(this, args);
            return args.Cancel;
        }

        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        Base.DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }
}
