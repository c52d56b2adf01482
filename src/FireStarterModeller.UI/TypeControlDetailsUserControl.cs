using System;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;


namespace FireStarterModeller.UI
{

    /// <summary>
    /// Control for displaying and editing class details
    /// </summary>
    public class DMClassEditorControl : UserControlWin, IBOEditorControl
    {
        private readonly ITextBox _businessObjectNameTextBox;
        private readonly ITextBox _displayNameTextBox;
        private IDMSolution _solution;

        /// <summary>
        /// Constructor to instantiate the control with a factory used for
        /// generating controls
        /// </summary>
        /// <param name="controlFactory">The control factory</param>
        public DMClassEditorControl(IControlFactory controlFactory)
        {
            // Must be set first, because both group-box helpers below read ControlFactory.
            ControlFactory = controlFactory;
            // Builds DetailPanelInfo, so it must run before the text-box lookups.
            IGroupBox bizObjectPnl = SetupClassDetailsGroupBox();
            // DMClass's default form must have "ClassNameBO" and "DisplayName" fields with
            // text-box inputs, or the constructor throws.
            _businessObjectNameTextBox = (ITextBox)DetailPanelInfo.FieldInfos["ClassNameBO"].InputControl;
            _displayNameTextBox = (ITextBox)DetailPanelInfo.FieldInfos["DisplayName"].InputControl;
            IGroupBox superClassControl = SetupSuperClassGroupBox();
            IPanel mainPanel = ControlFactory.CreatePanel();
            // With the 190-high details box this gives 220. The width is 410 + 10 + the super
            // class box width.
            mainPanel.Height = bizObjectPnl.Height + 30;
            mainPanel.Width = bizObjectPnl.Width + 10 + superClassControl.Width;
            var gridLayoutManager = new GridLayoutManager(mainPanel, ControlFactory);
            // One row and two columns: the details box goes left and the super class box right, in
            // the order they are added.
            gridLayoutManager.SetGridSize(1, 2);
            gridLayoutManager.FixColumnBasedOnContents(0);
            gridLayoutManager.AddControl(bizObjectPnl);
            gridLayoutManager.AddControl(superClassControl);
            var flowLayoutManager = new FlowLayoutManager(this, ControlFactory);
            flowLayoutManager.AddControl(mainPanel);
            // The control height equals the main panel height, 220.
            this.Height = mainPanel.Height;
        }

        private IGroupBox SetupSuperClassGroupBox()
        {
            IGroupBox superClassGroupBox = ControlFactory.CreateGroupBox();
            SuperClassControl = new SuperClassControl(ControlFactory);
            // The group box is 10 wider than the super class control and of equal height.
            superClassGroupBox.Size = System.Drawing.Size.Add(SuperClassControl.Size, new System.Drawing.Size(10, 0)); 
            SuperClassControl.Dock = System.Windows.Forms.DockStyle.Top;
            superClassGroupBox.Controls.Add(SuperClassControl);
            return superClassGroupBox;
        }

        private IGroupBox SetupClassDetailsGroupBox()
        {
            var panelBuilder = new PanelBuilder(ControlFactory);
            DetailPanelInfo = panelBuilder.BuildPanelForForm(ClassDef.Get<DMClass>().UIDefCol["default"].UIForm);
            IPanel detailsPanel = DetailPanelInfo.Panel;
            IGroupBox bizObjectPnl = ControlFactory.CreateGroupBox();
            detailsPanel.Dock = DockStyle.Fill;
            bizObjectPnl.Controls.Add(detailsPanel);
            detailsPanel.Width = 400;
            // These fixed sizes feed the main panel size computed in the constructor.
            bizObjectPnl.Height = 190;
            bizObjectPnl.Width = 410;
            return bizObjectPnl;
        }

        /// <summary>
        /// Gets the <see cref="ControlFactory"></see> used to create the layout
        /// contents of the control
        /// </summary>
        public IControlFactory ControlFactory { get; private set; }

        /// <summary>
        /// Gets the textbox used to represent the Display Name of the class
        /// </summary>
        public ITextBox DisplayNameTextBox
        {
            get { return _displayNameTextBox; }
        }

        /// <summary>
        /// Gets the textbox used to represent the Business Object Name
        /// </summary>
        public ITextBox BusinessObjectNameTextBox
        {
            get { return _businessObjectNameTextBox; }
        }

        /// <summary>
        /// Gets/sets the business object this control operates on
        /// </summary>
        public IBusinessObject BusinessObject
        {
            get { return DetailPanelInfo.BusinessObject; }
            set
            {
                var assemblyComboBoxMapper =
                    (RelationshipComboBoxMapper)DetailPanelInfo.FieldInfos["Assembly"].ControlMapper;
                // A non-null value that is not a DMClass throws InvalidCastException.
                DMClass dmClass = (DMClass) value;
                IDMSolution newSolution = null;
                if (dmClass != null)
                {
                    newSolution = dmClass.Solution;
                }
                // The assembly list is rebound only when a different, non-null solution arrives. A
                // null class or a class without a solution keeps the previous solution's list.
                if (newSolution != null && !ReferenceEquals(_solution, newSolution))
                {
                    _solution = newSolution;
                    // No blank item, so only the solution's assemblies can be chosen.
                    assemblyComboBoxMapper.IncludeBlankItem = false;
                    assemblyComboBoxMapper.BusinessObjectCollection = _solution.Assemblies;
                }
                // The assembly list is updated before the panel binds, so the mapper already holds
                // the new solution's assemblies when it reads the class's Assembly.
                DetailPanelInfo.BusinessObject = value;
                // Receives the same class; null passes through.
                SuperClassControl.SubClass = dmClass;
            }
        }

        /// <summary>
        /// Displays any errors on the entire control
        /// </summary>
        public void DisplayErrors()
        {
            try
            {
                // Exceptions here go to the UI notifier, while ApplyChangesToBusinessObject lets
                // the same call's exceptions propagate.
                DetailPanelInfo.ApplyChangesToBusinessObject();
            }
            catch (Exception e)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(e, "", "Error ");
            }
        }

        /// <summary>
        /// Clears the errors that are displayed
        /// </summary>
        public void ClearErrors()
        {
            try
            {
                DetailPanelInfo.ClearErrorProviders();
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        /// <summary>
        /// Applies the changes made within the control onto the business object
        /// it has a reference to
        /// </summary>
        public void ApplyChangesToBusinessObject()
        {
            DetailPanelInfo.ApplyChangesToBusinessObject();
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

        /// <summary>
        /// Gets the <see cref="IPanelInfo"></see> object that provides access to
        /// the detail panel
        /// </summary>
        public IPanelInfo DetailPanelInfo { get; private set; }

        /// <summary>
        /// Gets the <see cref="SuperClassControl"></see> control that provides control on whether
        /// the class is a super class, and it's given name.
        /// </summary>
        public SuperClassControl SuperClassControl { get; private set; }

        /// <summary>
        /// Gets the <see cref="FireStarterModeller.UI.ViewEditor.IUIViewsEditor"/> control
        /// delegated to handle the creation and modification of the UI forms.
        /// </summary>
        public ViewEditor.IUIViewsEditor UIViewsEditor { get; set; }
    }



}
