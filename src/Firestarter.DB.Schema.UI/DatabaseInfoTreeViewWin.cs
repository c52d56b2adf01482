namespace Firestarter.DB.Schema.UI
{
    using System;
    using System.Windows.Forms;
    using Habanero.Faces.Win;

    /// <summary>
    /// The tree of a database's tables, columns, keys and views with their change types and approve check boxes.
    /// </summary>
    public class DatabaseInfoTreeViewWin : TreeViewWin
    {
        /// <summary>
        /// Gets and sets whether a double click is ignored (it would otherwise expand or collapse the node and
        /// toggle its check box).
        /// </summary>
        public bool SuppressDoubleClickEvent { get; set; }

        /// <summary>
        /// Raises the mouse click as if the user had clicked.
        /// </summary>
        public void PerformMouseClick(MouseEventArgs e)
        {
            // Raises MouseClick through OnMouseClick, so handlers such as the context menu
            // controller's run without a real click.
            OnMouseClick(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // Both the control's double click and the node's double click are blocked. Blocking
            // only one would still let the other act.
            if (!SuppressDoubleClickEvent) base.OnDoubleClick(e);
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            if (!SuppressDoubleClickEvent) base.OnNodeMouseDoubleClick(e);
        }
    }
}
