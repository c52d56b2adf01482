/*
 * Displays the properties of one unique constraint in an editable grid inside a group box. An Edit
 * button opens a modal form that hosts a DMUniqueConstraintPropertySelectorControl for the same
 * constraint. Assigning UniqueConstraint, directly or through BusinessObject, puts the
 * constraint's UniqueConstraintProperties into the grid and rebuilds the lookup list of the
 * "PropertyID" combo box column from the owning class's properties. The control is enabled only
 * while a constraint is set. Errors raised while assigning a constraint or handling Edit are
 * reported through GlobalRegistry.UIExceptionNotifier instead of being thrown to the caller.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Base;
using Habanero.Base.Exceptions;
using FireStarterModeller.BO;
using Microsoft.Practices.Unity;


namespace FireStarterModeller.UI
{
    /// <summary>
    /// This is a model view control used to manage the properties of a unique constraint.
    /// </summary>
    public class DMUniqueConstraintPropertiesControl : UserControlWin, IFormControl
    {
        private DMUniqueConstraint _dmUniqueConstraint;
        /// <summary>
        /// Created once in the constructor and never replaced; only its BusinessObjectCollection
        /// changes when the constraint changes.
        /// </summary>
        private readonly IGridControl _selectorAndBOEditorControl;
        /// <summary>
        /// Replaced by a new form on every Edit click, and kept in a field so the selector's Save
        /// and Close delegates can close it.
        /// </summary>
        private IFormHabanero _uniqueConstraintPropertyForm;

        /// <summary>
        /// The control factory used to create the controls.
        /// </summary>
        public IControlFactory ControlFactory { get; set; }

        public DMUniqueConstraintPropertiesControl(IControlFactory controlFactory)
        {
            // The factory is checked before any control is created from it.
            if (controlFactory == null) throw new ArgumentNullException("controlFactory");
            this.ControlFactory = controlFactory;
            IGroupBox gbx = controlFactory.CreateGroupBox("Constraint Properties");
            _selectorAndBOEditorControl = controlFactory.CreateEditableGridControl();
            IButtonGroupControl buttonControl = _selectorAndBOEditorControl.Buttons;
            // Edit is added to the grid control's own button group, and that group's built-in Save
            // button is then hidden.
            buttonControl.AddButton("Edit", EditButton_ClickHandler);
            ((Button)buttonControl["Save"]).Visible = false;
            // An empty typed collection is assigned so the grid holds a DMUniqueConstraintProperty
            // collection before any constraint is set.
            _selectorAndBOEditorControl.BusinessObjectCollection = new BusinessObjectCollection<DMUniqueConstraintProperty>();

            gbx.Controls.Add(SelectorAndBOEditorControl);
            gbx.Width = 400;
            gbx.Height = 180;
            SelectorAndBOEditorControl.Top = 15;
            SelectorAndBOEditorControl.Left = 5;
            SelectorAndBOEditorControl.Width = 380;
            SelectorAndBOEditorControl.FilterControl.Visible = false;
            BorderLayoutManager layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(gbx, BorderLayoutManager.Position.North);
            // The control takes the group box's 400 by 180 size and uses it as its minimum size.
            this.Size = new Size(gbx.Width,180);
            this.MinimumSize = this.Size;

            // No constraint is set yet, so this leaves the control disabled.
            UpdateState();
        }

        private void EditButton_ClickHandler(object sender, EventArgs e)
        {
            try
            {
                ShowUniqueContraintPropertySelectorForm();
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        private void ShowUniqueContraintPropertySelectorForm()
        {
            // Without a constraint the Edit click does nothing and no form is built.
            if (UniqueConstraint == null) return;
            // The form is built from scratch for each click, so the selector inside it always
            // loads the current constraint.
            CreateUniqueConstraintForm();
            _uniqueConstraintPropertyForm.ShowDialog();
        }

        private void CreateUniqueConstraintForm()
        {
            DMUniqueConstraint uniqueConstraint = UniqueConstraint;
            _uniqueConstraintPropertyForm = ControlFactory.CreateForm();
            DMUniqueConstraintPropertySelectorControl constraintPropertyControl = new DMUniqueConstraintPropertySelectorControl(ControlFactory);
            constraintPropertyControl.BusinessObject = uniqueConstraint;
            _uniqueConstraintPropertyForm.Controls.Add(constraintPropertyControl);
            // Save and Close on the selector both close the dialog; the selector saves its
            // collection itself before raising SaveClicked.
            constraintPropertyControl.SaveClicked += delegate(object sender, EventArgs e) { _uniqueConstraintPropertyForm.Close(); };
            constraintPropertyControl.CloseClicked += delegate(object sender, EventArgs e) { _uniqueConstraintPropertyForm.Close(); };
            _uniqueConstraintPropertyForm.Width = 610;
            _uniqueConstraintPropertyForm.Height = 300;

        }

        /// <summary>
        /// Handles the value of the unique constraint to be
        /// managed and loads the datagrid in the 
        /// control with the <see cref="DMUniqueConstraintProperty"/> in the
        /// <see cref="UniqueConstraint"/> 
        /// </summary>
        public DMUniqueConstraint UniqueConstraint
        {
            get { return _dmUniqueConstraint; }
            set
            {
                try
                {
                    // The field is set first because SetupPropertyColumn and UpdateState both read
                    // it.
                    _dmUniqueConstraint = value;
                    BusinessObjectCollection<DMUniqueConstraintProperty> col;
                    // A null constraint gives an empty collection, which clears the grid.
                    if (_dmUniqueConstraint != null) col = _dmUniqueConstraint.UniqueConstraintProperties;
                    else col = new BusinessObjectCollection<DMUniqueConstraintProperty>();
                    SelectorAndBOEditorControl.BusinessObjectCollection = col;
                    // The combo lookup is rebuilt on every assignment because the new constraint
                    // may belong to a different class.
                    SetupPropertyColumn();
                    UpdateState();
                }
                catch (Exception ex)
                {
                    GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                }
            }
        }

        private void SetupPropertyColumn()
        {
            // Stays null when the constraint or its Class is missing, and the empty collection
            // below is used instead, so the combo still gets a data source with no rows.
            BusinessObjectCollection<DMProperty> properties = null;
            if(_dmUniqueConstraint!=null)
            {
                DMClass dmClass = _dmUniqueConstraint.Class;
                if(dmClass!=null)
                {
                    properties = dmClass.Properties;
                }
            }
            if (properties == null) properties = new BusinessObjectCollection<DMProperty>();
            SetupColumnLookupWithProperties(properties, "PropertyID");
            
        }

        private void SetupColumnLookupWithProperties(BusinessObjectCollection<DMProperty> properties, string columnName)
        {
            DataTable dataTable = GetDataTableForPropertiesCol(properties);
            SetupComboBoxWithPropertiesDatatable(columnName, dataTable);
        }

        private void SetupComboBoxWithPropertiesDatatable(string columnName, DataTable dataTable)
        {
            IDataGridViewComboBoxColumn cboColumn = GetComboBoxColumnForProperty(columnName);
            // A missing column raises HabaneroDeveloperException; when this runs from the
            // UniqueConstraint setter, the setter catches it and reports it.
            if (cboColumn == null)
            {
                string errMessage = String.Format("The '{0}' could not be set up because no column could be found in " +
                                                  "the Grid for the column named '{1}'", this.GetType().Name, columnName);
                throw new HabaneroDeveloperException(errMessage, errMessage);
            }
            // Each row's PropertyID value is shown as the matching PropertyName from the table;
            // with ComboBoxClickOnce off, the grid does not open the drop-down on the first click.
            cboColumn.DataSource = dataTable;
            cboColumn.DisplayMember = "PropertyName";
            cboColumn.ValueMember = "PropertyID";
            ((EditableGridWin)SelectorAndBOEditorControl.Grid).ComboBoxClickOnce = false;
        }

        private IDataGridViewComboBoxColumn GetComboBoxColumnForProperty(string columnName)
        {
            IDataGridView grid = _selectorAndBOEditorControl.Grid;
            // The cast raises InvalidCastException if the named column is not a combo box column.
            return (IDataGridViewComboBoxColumn)grid.Columns[columnName];
        }

        private DataTable GetDataTableForPropertiesCol(BusinessObjectCollection<DMProperty> properties)
        {
            // The table's columns come from the "ComboLookup" grid definition, which has to
            // include PropertyName and PropertyID for the combo mapping to work.
            ReadOnlyDataSetProvider dataSetProvider = new ReadOnlyDataSetProvider(properties);
            return dataSetProvider.GetDataTable(GetGridDefForProperty());
        }

        private static IUIGrid GetGridDefForProperty()
        {
            IClassDef classDef = ClassDef.Get<DMProperty>();
            // The grid definition is read from DMProperty's class definition, so that class
            // definition must be loaded before any constraint is assigned.
            return classDef.GetUIDef("ComboLookup").UIGrid;
        }

        /// <summary>
        /// The <see cref="IBusinessObjectCollection"/> that is within the <see cref="IGridControl.BusinessObjectCollection"/>
        /// </summary>
        public IBusinessObjectCollection BusinessObjectCollection
        {
            get { return this.SelectorAndBOEditorControl.BusinessObjectCollection; }
        }

        private void UpdateState()
        {
            // Enabled exactly when a constraint is assigned, whether or not it has any properties.
            Enabled = _dmUniqueConstraint != null;
        }

        /// <summary>
        /// Sets the <see cref="IFormHabanero"/> for the control,this control does not utilise it
        /// as it is a <see cref="UserControlWin"/>
        /// </summary>
        ///<param name="form"></param>
        public void SetForm(IFormHabanero form)
        {
}

        /// <summary>
        /// Gets or sets the <see cref="IBusinessObject"/> for this control.
        /// </summary>
        public IBusinessObject BusinessObject
        {
            get { return UniqueConstraint; }
            set
            {
                // A value that is not a DMUniqueConstraint throws InvalidCastException here,
                // outside the setter's error handling.
                UniqueConstraint = (DMUniqueConstraint)value;
            }
        }

        /// <summary>
        /// The <see cref="IGridControl"/> that is used within the <see cref="DMUniqueConstraintPropertiesControl"/>
        /// </summary>
        public IGridControl SelectorAndBOEditorControl
        {
            get { return _selectorAndBOEditorControl; }
        }
    }
}
