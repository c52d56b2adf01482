namespace Firestarter.DB.Schema.UI
{
    using System;
    using Habanero.Base;
    using Habanero.Faces.Base;

    /// <summary>
    /// Filtered Tree view controller
    /// </summary>
    public class FilteredTreeViewController : TreeViewController
    {
        private Predicate<IBusinessObject> _currentFilterPredicate;

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public FilteredTreeViewController(ITreeView treeView) : base(treeView)
        {
        }

        /// <summary>
        /// Applies a filter to the toolset tree view
        /// </summary>
        public void ApplyFilter(Predicate<IBusinessObject> predicate)
        {
            _currentFilterPredicate = predicate;
            // Only nodes already in ObjectNodes are checked, and the predicate is called once for
            // each, so it must not be null.
            foreach (IBusinessObject boToCheck in ObjectNodes.Keys)
            {
                // A node's visibility follows the predicate's result for its object.
                SetVisibility(boToCheck, predicate(boToCheck));
            }
        }
    }
}
