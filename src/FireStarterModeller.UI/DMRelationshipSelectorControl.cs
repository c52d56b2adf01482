using System;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Shows the relationships of a class in a grid and lets the user select one; its Add button creates a
    /// relationship (with its reverse), Delete deletes the selected one and Save saves the class's relationships
    /// together with their reverse relationships.
    /// </summary>
    public class DMRelationshipSelectorControl : UserControlWin, IBOParentChildrenSelector
    {
        private readonly IReadOnlyGridControl _gridControl;
        private DMClass _dmClass;

        /// <summary>
        /// Constructor to initialise a new <see cref="DMRelationshipSelectorControl"/>
        /// </summary>
        public DMRelationshipSelectorControl(IControlFactory controlFactory)
        {
            if (controlFactory == null) throw new ArgumentNullException("controlFactory");
            _gridControl = controlFactory.CreateReadOnlyGridControl();
            _gridControl.FilterControl.Visible = false;
            _gridControl.Buttons.AddButton("Save", SaveButton_ClickHandler);
            BorderLayoutManager layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(_gridControl, BorderLayoutManager.Position.Centre);
            // Null shows an empty collection and disables the control until a class is assigned.
            BusinessObject = null;
        }

        private void SaveButton_ClickHandler(object sender, EventArgs e)
        {
            try
            {
                // With no class shown, Save does nothing.
                if (_dmClass == null) return;
                // All of the class's relationships and their reverse relationships are committed
                // together in one transaction.
                ITransactionCommitter committer = BORegistry.DataAccessor.CreateTransactionCommitter();
                foreach (DMRelationship relationship in _dmClass.OwnerRelationships)
                {
                    committer.AddBusinessObject(relationship);
                    // A relationship may have no reverse, so only an existing reverse is added.
                    if (relationship.ReverseRelationship != null) committer.AddBusinessObject(relationship.ReverseRelationship);
                }
                committer.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of leaving the click handler.
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        /// <summary>
        /// The class whose relationships are shown
        /// </summary>
        public IBusinessObject BusinessObject
        {
            get { return _dmClass; }
            set
            {
                // A business object that is not a DMClass fails the cast. Null is accepted.
                _dmClass = (DMClass) value;
                _gridControl.BusinessObjectCollection = _dmClass == null ? new BusinessObjectCollection<DMRelationship>() : _dmClass.OwnerRelationships;
                // Disabled while no class is shown.
                Enabled = _dmClass != null;
            }
        }

        /// <summary>
        /// Raised when a relationship is selected
        /// </summary>
        public event EventHandler<BOEventArgs> BusinessObjectSelected
        {
            add { _gridControl.BusinessObjectSelected += value; }
            remove { _gridControl.BusinessObjectSelected -= value; }
        }

        /// <summary>
        /// The relationships shown
        /// </summary>
        public IBusinessObjectCollection BusinessObjectCollection
        {
            get { return _gridControl.BusinessObjectCollection; }
            // Replacing the shown collection leaves the class unchanged, so Save still commits the
            // class's own relationships.
            set { _gridControl.BusinessObjectCollection = value; }
        }

        /// <summary>
        /// The selected relationship
        /// </summary>
        public IBusinessObject SelectedBusinessObject
        {
            get { return _gridControl.SelectedBusinessObject; }
            set { _gridControl.SelectedBusinessObject = value; }
        }

        /// <summary>
        /// Clears the grid
        /// </summary>
        public void Clear()
        {
            _gridControl.Clear();
        }

        /// <summary>
        /// The number of relationships shown
        /// </summary>
        public int NoOfItems
        {
            get { return _gridControl.NoOfItems; }
        }

        /// <summary>
        /// The relationship shown in the given row
        /// </summary>
        public IBusinessObject GetBusinessObjectAtRow(int row)
        {
            return _gridControl.GetBusinessObjectAtRow(row);
        }

        /// <summary>
        /// Whether the first relationship is selected when a class is shown
        /// </summary>
        public bool AutoSelectFirstItem
        {
            get { return _gridControl.AutoSelectFirstItem; }
            set { _gridControl.AutoSelectFirstItem = value; }
        }

        /// <summary>
        /// Whether the control is enabled
        /// </summary>
        public bool ControlEnabled
        {
            // Same as Enabled. Every assignment to BusinessObject overwrites it.
            get { return Enabled; }
            set { Enabled = value; }
        }
    }
}
