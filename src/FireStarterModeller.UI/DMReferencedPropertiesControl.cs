/*
 * Edits the property pairs of one relationship in an editable grid, where each row matches a
 * property of the owner class with a property of the related class. The Relationship setter binds
 * the relationship's properties to the grid. It refills the two combo-box columns with the owner's
 * and the related class's properties and sets whether the grid may be edited. It also listens to
 * the ClassID property of the reverse relationship, so a change there rebuilds the
 * related-property column. Generated relationships stay visible but read-only.
 */
using System;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.BO.ClassDefinition;
using FireStarterModeller.BO;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Control for displaying and editing class details
    /// </summary>
    public class DMRelatedPropertiesControl : UserControlWin, IFormControl, IBusinessObjectControl
    {
        private DMRelationship _dmRelationship;

        /// <summary>
        /// Gets the control that is used to select and edit the properties
        /// of the related class that this class is going to show as be managed
        /// by this related class
        /// </summary>
        public IGridControl SelectorAndBOEditorControl { get; private set; }

        public DMRelatedPropertiesControl(IControlFactory controlFactory)
        {
            if (controlFactory == null) throw new ArgumentNullException("controlFactory");
            IGroupBox obRelPropsGroup = controlFactory.CreateGroupBox("Relationship Properties");
            SelectorAndBOEditorControl = controlFactory.CreateEditableGridControl();
            // The Save button and the filter are hidden. The grid sits at 5,15 with width 340
            // inside a group box 360 wide, leaving a margin inside the group box.
            SelectorAndBOEditorControl.Buttons["Save"].Visible = false;
            obRelPropsGroup.Controls.Add(SelectorAndBOEditorControl);
            obRelPropsGroup.Width = 360;
            SelectorAndBOEditorControl.Top = 15;
            SelectorAndBOEditorControl.Left = 5;
            SelectorAndBOEditorControl.Width = 340;
            SelectorAndBOEditorControl.FilterControl.Visible = false;
            BorderLayoutManager layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(obRelPropsGroup, BorderLayoutManager.Position.North);
            // The minimum width follows the group box, 360, with a fixed minimum height of 100.
            this.MinimumSize = new System.Drawing.Size(obRelPropsGroup.Width, 100);
            // This runs with no relationship yet, so the control starts disabled and read-only.
            UpdateState();
        }

        public DMRelationship Relationship
        {
            get { return _dmRelationship; }
            set
            {
                // Any exception in the setter goes to the UI exception notifier instead of the
                // caller, so a failure can leave the control part-way updated.
                try
                {
                    // The handler is removed from the old reverse relationship before the field
                    // changes. That way only the current relationship's reverse ClassID triggers a
                    // refresh, and an old relationship does not keep calling into this control.
                    if (_dmRelationship != null && _dmRelationship.ReverseRelationship != null)
                    {
                        _dmRelationship.ReverseRelationship.Props["ClassID"].Updated -= ReverseRelationship_OnClassPropertyUpdated;
                    }
                    _dmRelationship = value;
                    if (_dmRelationship != null && _dmRelationship.ReverseRelationship != null)
                    {
                        _dmRelationship.ReverseRelationship.Props["ClassID"].Updated += ReverseRelationship_OnClassPropertyUpdated;
                    }

                    BusinessObjectCollection<DMRelationshipProperty> relProps;
                    if (_dmRelationship != null)
                    {
                        relProps = _dmRelationship.RelationshipProperties;
                    }
                    else
                    {
                        // A null relationship binds a new empty collection so the grid clears.
                        relProps = new BusinessObjectCollection<DMRelationshipProperty>();
                    }
                    SelectorAndBOEditorControl.BusinessObjectCollection = relProps;
                    // The combo columns are refilled after the collection is bound. Both methods
                    // find their column in the grid by name.
                    SetupOwnerPropertyColumn();
                    SetupRelatedPropertyColumn();
                    UpdateState();
                }
                catch (Exception ex)
                {
                    GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                }
            }
        }

        /// <summary>
        /// Uses all properties of the related class, or an empty collection when either the
        /// relationship or its related class is null. It targets the grid column named
        /// ReverseRelationshipProperty.PropertyID.
        /// </summary>
        private void SetupRelatedPropertyColumn()
        {
            BusinessObjectCollection<DMProperty> dmClassCol = null;
            if (_dmRelationship != null)
            {
                var relatedClass = _dmRelationship.RelatedClass;
                if (relatedClass != null)
                {
                    dmClassCol = relatedClass.AllProperties;
                }
            }
            if (dmClassCol == null)
            {
                dmClassCol = new BusinessObjectCollection<DMProperty>();
            }
            SetupColumnLookupWithProperties(dmClassCol, "ReverseRelationshipProperty.PropertyID");
        }

        /// <summary>
        /// Raised when the reverse relationship's ClassID changes. Only the related-property column
        /// is rebuilt; the owner column and the bound rows stay as they are.
        /// </summary>
        private void ReverseRelationship_OnClassPropertyUpdated(object sender, BOPropEventArgs e)
        {
            SetupRelatedPropertyColumn();
        }

        private void SetupOwnerPropertyColumn()
        {
            //assume that the business class this property belongs to is defined by the relationship
            BusinessObjectCollection<DMProperty> properties = null;
            if (_dmRelationship != null)
            {
                var ownerClass = _dmRelationship.OwnerClass;
                if (ownerClass != null)
                {
                    properties = ownerClass.AllProperties;
                }
            }
            if (properties == null)
            {
                properties = new BusinessObjectCollection<DMProperty>();
            }
            SetupColumnLookupWithProperties(properties, "PropertyID");
        }

        /// <summary>
        /// Turns the properties into a read-only DataTable shaped by DMProperty's ComboLookup grid
        /// definition and makes it the combo column's source, showing PropertyName and storing
        /// PropertyID. If the grid has no column with that name, nothing changes.
        /// </summary>
        private void SetupColumnLookupWithProperties(BusinessObjectCollection<DMProperty> properties, string columnName)
        {
            var propDataSetProvider = new ReadOnlyDataSetProvider(properties);
            IUIGrid uiGrid = ClassDef.Get<DMProperty>().GetUIDef("ComboLookup").UIGrid;
            var propertiesDataTable = propDataSetProvider.GetDataTable(uiGrid);

            var comboBoxColumn = (IDataGridViewComboBoxColumn)SelectorAndBOEditorControl.Grid.Columns[columnName];
            if (comboBoxColumn == null) return;
            comboBoxColumn.DataSource = propertiesDataTable;
            comboBoxColumn.DisplayMember = "PropertyName";
            comboBoxColumn.ValueMember = "PropertyID";
        }

        /// <summary>
        /// Gets the collection associated with the grid
        /// </summary>
        public IBusinessObjectCollection BusinessObjectCollection
        {
            get { return SelectorAndBOEditorControl.BusinessObjectCollection; }
        }
        
        private void UpdateState()
        {
            this.Enabled = _dmRelationship != null;
            // Example: a set relationship whose Generated value is true gives an enabled control
            // with adding, deleting and editing all off. A non-generated relationship turns all
            // three on.
            if (_dmRelationship == null || _dmRelationship.Generated.Value)
            {
                EnableGridForEditing(false);
                return;
            }
            EnableGridForEditing(true);
        }

        private void EnableGridForEditing(bool enableEditing)
        {
            SelectorAndBOEditorControl.AllowUsersToAddBO = enableEditing;
            SelectorAndBOEditorControl.AllowUsersToDeleteBO = enableEditing;
            SelectorAndBOEditorControl.AllowUsersToEditBO = enableEditing;
        }

        public void SetForm(IFormHabanero form)
        {
        }

        public IBusinessObject BusinessObject
        {
            get { return Relationship; }
            set { Relationship = (DMRelationship) value; }
        }
    }
}
