using System;
using System.Windows.Forms;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Base;
using FireStarterModeller.BO;

namespace FireStarterModeller.UI
{
    ///<summary>
    /// Control to view the solution 
    ///</summary>
    public class DMSolutionControl : UserControlWin, IFormControl, IBOParentChildrenSelector
    {
        // ReSharper disable InconsistentNaming
        private readonly DMClassGridSelectorControl _dmClassGridSelectorControl;
        private DMSolution _dmSolution;
        private IControlFactory ControlFactory { get; set; }

        public EventHandler DeleteClicked;

        public event EventHandler<BOEventArgs> BusinessObjectSelected;

        public EventHandler<BOEventArgs> CancelClicked;

        public bool ControlEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        private readonly EventHandler<BOEventArgs> _grid_OnSelectedHandler;
        private DMClass _dmClass;


        ///<summary>
        /// Constructor to initialise a new <see cref="DMSolutionControl"/>
        ///</summary>
        ///<param name="controlFactory"></param>
        ///<exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="ArgumentNullException"></exception>
        public DMSolutionControl(IControlFactory controlFactory)
        {
           ControlFactory = controlFactory; 
            if (controlFactory == null) throw new ArgumentNullException("controlFactory");
            BorderLayoutManager layoutManager = controlFactory.CreateBorderLayoutManager(this);
            _dmClassGridSelectorControl = new DMClassGridSelectorControl(controlFactory);
            // Stored in a field so the finalizer can remove the very delegate instance that was
            // subscribed. It must be assigned before SetUpSelectorPanel, which subscribes it.
            _grid_OnSelectedHandler = ClassGridSelectorControl_OnBusinessObjectSelected;
            IPanel buttonPanel = SetUpSelectorPanel(controlFactory);
            layoutManager.AddControl(buttonPanel, BorderLayoutManager.Position.Centre);
            // Stays disabled until a non-null Solution is assigned.
            Enabled = false;
        }

        private void ClassGridSelectorControl_OnBusinessObjectSelected(object sender, BOEventArgs e)
        {
            try
            {
                // A non-DMClass object throws here, and the error is reported below. A null
                // business object passes through and is announced as null.
                DMClass dmClass = (DMClass) e.BusinessObject;
                FireClassSelected(dmClass);
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        /// <summary>
        /// Destructor to ensure no memory leaks
        /// </summary>
        ~DMSolutionControl()
        {
            _dmClassGridSelectorControl.BusinessObjectSelected-=_grid_OnSelectedHandler;
        }

        private IPanel SetUpSelectorPanel(IControlFactory controlFactory)
        {
            IPanel panel = controlFactory.CreatePanel();
            IButtonGroupControl buttonGroupControl = controlFactory.CreateButtonGroupControl();
            buttonGroupControl.AddButton("Delete","&Delete",DeleteClass_ClickHandler);
            buttonGroupControl.AddButton("New", "&New", delegate(object sender, EventArgs e) { CreateNewClass(); });

            // WinForms docks controls from the last added to the first. The button group therefore
            // takes the right edge first, and the grid fills what remains.
            panel.Controls.Add(_dmClassGridSelectorControl);
            panel.Controls.Add(buttonGroupControl);
            _dmClassGridSelectorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            buttonGroupControl.Dock = Habanero.Faces.Base.DockStyle.Right;
            _dmClassGridSelectorControl.Visible = true;
            _dmClassGridSelectorControl.BusinessObjectSelected += _grid_OnSelectedHandler;
            return panel;
        }

        private void DeleteClass_ClickHandler(object sender, EventArgs e)
        {
            if (DeleteClicked != null) DeleteClicked(this, new EventArgs());
            // Runs after the DeleteClicked handlers. If they emptied the grid, the selection is
            // cleared so DMClass does not keep the deleted class.
            if( _dmClassGridSelectorControl.BusinessObjectCollection.Count==0)
            {
                SelectClass(null);
            }
        }

        ///<summary>
        /// Create a subclass of the <see cref="DMClass"/> selected in the <see cref="DMSolutionControl"/>
        ///</summary>
        public void CreateSubClass()
        {
            IControlFactory cf = GlobalUIRegistry.ControlFactory;
            FireStarterModeller.UI.Wizards.CreateSubClassWizardController wizController = new FireStarterModeller.UI.Wizards.CreateSubClassWizardController();
            IWizardForm form = cf.CreateWizardForm(wizController);
            form.Text = "Create the subclass of your class";
            form.Height = 800;
            form.Width = 800;
            form.ShowDialog();
        }

        ///<summary>
        /// Create a new <see cref="DMClass"/>
        ///</summary>
        public void CreateNewClass()
        {
            try
            {
                if (Solution == null) return;
                // With no default assembly, the first assembly is made the default and kept on the
                // solution. With no assemblies, no class is created.
                if (Solution.DefaultAssembly == null)
                {
                    if (Solution.Assemblies.Count > 0) Solution.DefaultAssembly = Solution.Assemblies[0];
                    else return;
                }
                Habanero.BO.BusinessObjectCollection<DMClass> dmClasses = Solution.DefaultAssembly.Classes;
                DMClass newDMClass = dmClasses.CreateBusinessObject();
                IDefaultBOEditorForm frm = GetDefaultBOEditorForm(newDMClass);
                // Attached before the form is shown, because ShowDialog blocks until the form
                // closes.
                frm.Closed += delegate
                {
                    // If the class was never saved, it is marked for delete and saved so it is
                    // removed again.
                    if (newDMClass.Status.IsNew)
                    {
                        newDMClass.MarkForDelete();
                        newDMClass.Save();
                    }
                    else newDMClass.CreateObjectIdWithDefaultProp();
                };
                // Virtual so a subclass can change how the form is shown. The Closed handler above
                // still runs when the form closes.
                ShowDMClassForm(frm);
            }
            catch(Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        ///<summary>
        /// Shows a <see cref="IDefaultBOEditorForm"/> used to create a new <see cref="DMClass"/>
        ///</summary>
        ///<param name="defaultBOEditorForm"></param>
        public virtual void ShowDMClassForm(IDefaultBOEditorForm defaultBOEditorForm)
        {
            defaultBOEditorForm.ShowDialog();
        }

        /// <summary>
        /// Selects the given <see cref="DMClass"/> 
        /// </summary>
        /// <param name="newDMClass"></param>
        public void SelectClass(DMClass newDMClass)
        {
            _dmClassGridSelectorControl.SelectedBusinessObject = newDMClass;
            // Assigned after the grid so DMClass ends up as newDMClass even if the grid raises
            // selection handlers during the set.
            _dmClass = newDMClass;
        }

        ///<summary>
        /// Returns the IDefault form used to create a new <see cref="DMClass"/>
        ///</summary>
        public IDefaultBOEditorForm GetDefaultBOEditorForm(DMClass newDMClass)
        {
            IDefaultBOEditorForm frm = ControlFactory.CreateBOEditorForm(newDMClass, "default");
            IPanelInfo panelInfo = frm.PanelInfo;
            // The cast requires the "default" UI definition's Assembly field to use a
            // RelationshipComboBoxMapper; any other mapper type throws here. Solution must be
            // non-null at this point.
            RelationshipComboBoxMapper cboMapper = (RelationshipComboBoxMapper)(panelInfo.FieldInfos["Assembly"].ControlMapper);
            // Limits the assembly combo box to this solution's assemblies.
            cboMapper.BusinessObjectCollection = Solution.Assemblies;
            cboMapper.Control.TabIndex = 8;
            return frm;
        }

        private void FireClassSelected(DMClass dmClass)
        {
            // The current class is recorded even when there are no subscribers.
            _dmClass = dmClass;
            if (BusinessObjectSelected == null) return;
            BusinessObjectSelected(this, new BOEventArgs(dmClass));
        }

        public DMClass DMClass { get { return _dmClass; } }

        /// <summary>
        /// The <see cref="DMSolution"/> that is being controlled
        /// </summary>
        public DMSolution Solution
        {
            get { return _dmSolution; }
            set {
                _dmSolution = value;
                // Only a non-null solution is passed to the grid, so setting null disables the
                // control but the grid keeps the last solution it was given.
                if(_dmSolution!=null)
                {
                    this.Enabled = true;
                    this.DMClassGridSelectorControl.Solution = _dmSolution;
                }else
                {
                    this.Enabled = false;
                }
            }
        }
        /// <summary>
        /// <see cref="IBusinessObject"/> Solution of the <see cref="DMSolutionControl"/>
        /// </summary>
        public IBusinessObject BusinessObject
        {
            get { return Solution; }
            set
            {
                Solution = (DMSolution) value;
                // Re-raises the grid's current selection after the solution changes so listeners
                // stay in step. Nothing fires when the grid has no selection.
                if(_dmClassGridSelectorControl.SelectedBusinessObject!=null)FireClassSelected((DMClass) _dmClassGridSelectorControl.SelectedBusinessObject);
            }
        }

        /// <summary>
        /// <see cref="DMClassGridSelectorControl"/> used within the <see cref="DMSolutionControl"/>
        /// </summary>
        public DMClassGridSelectorControl DMClassGridSelectorControl
        {
            get { return _dmClassGridSelectorControl; }
        }

        /// <summary>
        /// Sets the <see cref="IFormHabanero"/> base for the <see cref="DMSolutionControl"/>, <see cref="DMSolutionControl"/>'s base class <see cref="UserControlWin"/> does not utilize this method.
        /// </summary>
        /// <param name="form"></param>
        public void SetForm(IFormHabanero form)
        {
        }

        /// <summary>
        /// For this control this method is not used. This
        /// control uses the strategy for a <see cref="IBOColSelector"/>
        /// to manage the Businessobjects of the <see cref="IBOColSelector"/>
        /// </summary>
        public IBusinessObject GetBusinessObjectAtRow(int row)
        {
            // This and the members below return neutral values. The class grid holds the
            // collection and the selection.
            return null;
        }

        /// <summary>
        /// For this control this method is not used. This
        /// control uses the strategy for a <see cref="IBOColSelector"/>
        /// to manage the Businessobjects of the <see cref="IBOColSelector"/>
        /// </summary>
        public IBusinessObjectCollection BusinessObjectCollection
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// For this control this method is not used. This
        /// control uses the strategy for a <see cref="IBOColSelector"/>
        /// to manage the Businessobjects of the <see cref="IBOColSelector"/>
        /// </summary>
        public IBusinessObject SelectedBusinessObject
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// For this control this method is not used. This
        /// control uses the strategy for a <see cref="IBOColSelector"/>
        /// to manage the Businessobjects of the <see cref="IBOColSelector"/>
        /// </summary>
        public void Clear()
        {
        }

        /// <summary>
        /// For this control this method is not used. This
        /// control uses the strategy for a <see cref="IBOColSelector"/>
        /// to manage the Businessobjects of the <see cref="IBOColSelector"/>
        /// </summary>
        public bool AutoSelectFirstItem
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// For this control this method is not used. This
        /// control uses the strategy for a <see cref="IBOColSelector"/>
        /// to manage the Businessobjects of the <see cref="IBOColSelector"/>
        /// </summary>
        public int NoOfItems
        {
            get { return 0; }
        }
    }
}
