using System;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;

namespace FireStarterModeller.UI
{

    /// <summary>
    /// Control for displaying and editing assembly details
    /// </summary>
    public class ProjectAssemblyInfoControl : UserControlWin, IBOEditorControl
    {
        private IPanelInfo _panelInfo;
        private readonly IControlFactory _controlFactory;

        /// <summary>
        /// Constructor to initialise a new control
        /// </summary>
        /// <param name="controlFactory">The control factory</param>
        public ProjectAssemblyInfoControl(IControlFactory controlFactory)
        {
            // The factory is used at once by InitialiseControl, so it must be non-null.
            this._controlFactory = controlFactory;
            InitialiseControl();
        }

        private void InitialiseControl()
        {
            var tabPanelBuilder = new PanelBuilder(_controlFactory);
            // The panel is built from the form of DMAssembly's "default" UI def, so that def must
            // exist.
            _panelInfo =
                tabPanelBuilder.BuildPanelForForm(ClassDef.Get<DMAssembly>().UIDefCol["default"].UIForm);
            BorderLayoutManager borderLayoutManager = _controlFactory.CreateBorderLayoutManager(this);
            borderLayoutManager.AddControl(_panelInfo.Panel, BorderLayoutManager.Position.North);
        }

        /// <summary>
        /// Gets the <see cref="IPanelInfo"/> object that provides access to the
        /// detail panel
        /// </summary>
        public IPanelInfo BusObjectPanelBuilderInfo
        {
            get { return _panelInfo; }
        }

        /// <summary>
        /// Gets/sets the business object the control has affect on
        /// </summary>
        public IBusinessObject BusinessObject
        {
            get { return _panelInfo.BusinessObject; }
            // The value passes straight to the panel, which binds its field controls to it.
            set { _panelInfo.BusinessObject = value; }
        }

        /// <summary>
        /// Displays any errors on the entire control
        /// </summary>
        public void DisplayErrors()
        {
            // Applies the panel's values to the business object, the same call that
            // ApplyChangesToBusinessObject makes.
            BusObjectPanelBuilderInfo.ApplyChangesToBusinessObject();
        }

        /// <summary>
        /// Clears the errors that are displayed
        /// </summary>
        public void ClearErrors()
        {
            BusObjectPanelBuilderInfo.ClearErrorProviders();
        }

        /// <summary>
        /// Applies the changes made within the control onto the business object
        /// it has a reference to
        /// </summary>
        public void ApplyChangesToBusinessObject()
        {
            _panelInfo.ApplyChangesToBusinessObject();
        }

        /// <summary>
        /// Checks whether the business object has errors
        /// </summary>
        public bool HasErrors
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Checks whether the business object has warning
        /// </summary>
        public bool HasWarning
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Returns a list of the errors for the control
        /// </summary>
        public ErrorList Errors
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Returns a bool indicating whether the control or any of the controls
        /// within the control have been modified
        /// </summary>
        public bool IsDirty
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Returns the warnings for the control
        /// </summary>
        public ErrorList Warnings
        {
            get { throw new NotImplementedException(); }
        }
    }
}
