using System;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Shows the classes of a solution (those of all its assemblies) in a grid and lets the user select one.
    /// The grid follows the classes added to and removed from the solution's assemblies.
    /// </summary>
    public class DMClassGridSelectorControl : UserControlWin
    {
        private readonly IReadOnlyGridControl _gridControl;
        private DMSolution _solution;

        /// <summary>
        /// Constructor to initialise a new <see cref="DMClassGridSelectorControl"/>
        /// </summary>
        public DMClassGridSelectorControl(IControlFactory controlFactory)
        {
            if (controlFactory == null) throw new ArgumentNullException("controlFactory");
            _gridControl = controlFactory.CreateReadOnlyGridControl();
            // The grid's buttons are hidden because this control only selects.
            _gridControl.Buttons.Visible = false;
            BorderLayoutManager layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(_gridControl, BorderLayoutManager.Position.Centre);
        }

        /// <summary>
        /// Raised when the user selects a class in the grid
        /// </summary>
        public event EventHandler<BOEventArgs> BusinessObjectSelected
        {
            add { _gridControl.BusinessObjectSelected += value; }
            remove { _gridControl.BusinessObjectSelected -= value; }
        }

        /// <summary>
        /// The solution whose classes are shown
        /// </summary>
        public DMSolution Solution
        {
            get { return _solution; }
            set
            {
                // Handlers are detached from the old solution first, so its assemblies and classes
                // no longer reload this grid.
                if (_solution != null)
                {
                    _solution.Assemblies.BusinessObjectAdded -= Assembly_Added;
                    foreach (DMAssembly assembly in _solution.Assemblies) SubscribeToClasses(assembly, false);
                }
                _solution = value;
                if (_solution != null)
                {
                    _solution.Assemblies.BusinessObjectAdded += Assembly_Added;
                    foreach (DMAssembly assembly in _solution.Assemblies) SubscribeToClasses(assembly, true);
                }
                // Reloaded on every assignment. A null solution shows an empty collection.
                LoadClasses();
            }
        }

        private void Assembly_Added(object sender, BOEventArgs<DMAssembly> e)
        {
            // The new assembly's classes are watched as well, so classes added to it later also
            // reload the grid.
            SubscribeToClasses(e.BusinessObject, true);
            LoadClasses();
        }

        private void SubscribeToClasses(DMAssembly assembly, bool subscribe)
        {
            // Removing before adding leaves at most one subscription per handler, even if this is
            // called twice for the same assembly.
            assembly.Classes.BusinessObjectAdded -= Classes_Changed;
            assembly.Classes.BusinessObjectRemoved -= Classes_Changed;
            if (!subscribe) return;
            assembly.Classes.BusinessObjectAdded += Classes_Changed;
            assembly.Classes.BusinessObjectRemoved += Classes_Changed;
        }

        private void Classes_Changed(object sender, BOEventArgs<DMClass> e)
        {
            LoadClasses();
        }

        private void LoadClasses()
        {
            // The grid is given a collection each time rather than having its rows edited in
            // place.
            _gridControl.BusinessObjectCollection = _solution == null ? new BusinessObjectCollection<DMClass>() : _solution.AllClasses;
        }

        /// <summary>
        /// The classes shown in the grid
        /// </summary>
        public IBusinessObjectCollection BusinessObjectCollection
        {
            get { return _gridControl.BusinessObjectCollection; }
        }

        /// <summary>
        /// The class selected in the grid
        /// </summary>
        public IBusinessObject SelectedBusinessObject
        {
            get { return _gridControl.SelectedBusinessObject; }
            set { _gridControl.SelectedBusinessObject = value; }
        }
    }
}
