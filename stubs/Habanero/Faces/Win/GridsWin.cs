// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;

namespace Habanero.Faces.Win
{
    /// <summary>A Windows Forms grid column.</summary>
    public class DataGridViewColumnWin : IDataGridViewColumn
    {
        public DataGridViewColumnWin(DataGridViewColumn column) { DataGridViewColumn = column; }
        public DataGridViewColumn DataGridViewColumn { get; private set; }
        public string Name { get { return DataGridViewColumn.Name; } }
    }

    /// <summary>
    /// A Windows Forms grid column of combo boxes listing the rows of a data table: each row gives an item that shows
    /// its DisplayMember and stands for its ValueMember (Mono's column does not read a data source itself).
    /// </summary>
    public class DataGridViewComboBoxColumnWin : DataGridViewColumnWin, IDataGridViewComboBoxColumn
    {
        private class ItemsSource
        {
            public object DataSource;
            public string DisplayMember;
            public string ValueMember;
        }

        public DataGridViewComboBoxColumnWin(DataGridViewComboBoxColumn column) : base(column) { }
        private DataGridViewComboBoxColumn Column { get { return (DataGridViewComboBoxColumn) DataGridViewColumn; } }
        private ItemsSource Source { get { return (ItemsSource) (Column.Tag ?? (Column.Tag = new ItemsSource())); } }
        public object DataSource { get { return Source.DataSource; } set { Source.DataSource = value; LoadItems(); } }
        public string DisplayMember { get { return Source.DisplayMember; } set { Source.DisplayMember = value; LoadItems(); } }
        public string ValueMember { get { return Source.ValueMember; } set { Source.ValueMember = value; LoadItems(); } }

        private void LoadItems()
        {
            Column.Items.Clear();
            var table = Source.DataSource as DataTable;
            if (table != null && table.Columns.Contains(Source.DisplayMember ?? "") && table.Columns.Contains(Source.ValueMember ?? ""))
            {
                foreach (DataRow row in table.Rows)
                {
                    var value = row[Source.ValueMember];
                    Column.Items.Add(new ComboBoxColumnItem(value is DBNull ? null : value, Convert.ToString(row[Source.DisplayMember])));
                }
            }
            var grid = Column.DataGridView as GridBaseWin;
            if (grid != null) grid.RefreshRows();
        }
    }

    /// <summary>An item of a grid's combo-box column: a value, shown by its display text.</summary>
    public class ComboBoxColumnItem
    {
        public ComboBoxColumnItem(object value, string display)
        {
            Value = value;
            Display = display;
        }

        public object Value { get; private set; }
        public string Display { get; private set; }
        public override string ToString() { return Display; }
    }

    /// <summary>The columns of a Windows Forms grid, by name.</summary>
    public class DataGridViewColumnCollectionWin : IDataGridViewColumnCollection
    {
        private readonly DataGridViewColumnCollection _columns;
        public DataGridViewColumnCollectionWin(DataGridViewColumnCollection columns) { _columns = columns; }
        public bool Contains(string columnName) { return this[columnName] != null; }

        public IDataGridViewColumn this[string columnName]
        {
            get
            {
                var column = _columns.Cast<DataGridViewColumn>().FirstOrDefault(col => col.Name == columnName);
                if (column == null) return null;
                var comboBoxColumn = column as DataGridViewComboBoxColumn;
                return comboBoxColumn != null ? new DataGridViewComboBoxColumnWin(comboBoxColumn) : new DataGridViewColumnWin(column);
            }
        }
    }

    /// <summary>
    /// A grid showing a business-object collection, one row per object, with the columns of the "default" ui grid of
    /// the collection's class. Follows the collection (objects added and removed) and the objects' property changes.
    /// Cell edits are written to the objects; a row typed into the new row creates an object in the collection and
    /// a deleted row marks its object for delete. A value that the object refuses is put back and the error shown.
    /// </summary>
    public class GridBaseWin : DataGridView, IGridBase
    {
        private IBusinessObjectCollection _collection;
        private IClassDef _columnsClassDef;
        private bool _loading;
        private bool _changingCollection;
        private IBusinessObject _lastSelected;
        private string _filterText = "";

        public event EventHandler<BOEventArgs> BusinessObjectSelected;

        public GridBaseWin()
        {
            AutoGenerateColumns = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            AutoSelectFirstItem = true;
            SelectionChanged += (sender, e) => { if (!_loading) FireBusinessObjectSelected(); };
            CellValueChanged += (sender, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0) WriteCell(Rows[e.RowIndex], Columns[e.ColumnIndex]); };
            CellEndEdit += (sender, e) => PushRows();
            CurrentCellChanged += (sender, e) => PushRows();
            CurrentCellDirtyStateChanged += (sender, e) => { if (CurrentCell is DataGridViewCheckBoxCell && IsCurrentCellDirty) CommitEdit(DataGridViewDataErrorContexts.Commit); };
            RowsRemoved += (sender, e) => MarkRemovedRowsForDelete();
            DataError += (sender, e) => e.ThrowException = false;
            EditingControlShowing += (sender, e) =>
            {
                // The combo box starts on the cell's item (Mono's starts on none, and would commit none).
                var comboBox = e.Control as ComboBox;
                if (comboBox != null) comboBox.SelectedIndex = comboBox.FindStringExact(Convert.ToString(CurrentCell.FormattedValue));
            };
        }

        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        Base.DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
        IDataGridViewColumnCollection IDataGridView.Columns { get { return new DataGridViewColumnCollectionWin(Columns); } }

        public bool AutoSelectFirstItem { get; set; }
        public bool ControlEnabled { get { return Enabled; } set { Enabled = value; } }
        public int NoOfItems { get { return BusinessObjectRows.Count(); } }

        private IEnumerable<DataGridViewRow> BusinessObjectRows
        {
            get { return Rows.Cast<DataGridViewRow>().Where(row => row.Tag is IBusinessObject); }
        }

        public IBusinessObject GetBusinessObjectAtRow(int row)
        {
            return row >= 0 && row < Rows.Count ? Rows[row].Tag as IBusinessObject : null;
        }

        public void Clear() { BusinessObjectCollection = null; }

        /// <summary>The collection shown; setting it builds the columns from its class's "default" ui grid.</summary>
        public IBusinessObjectCollection BusinessObjectCollection
        {
            get { return _collection; }
            set
            {
                SubscribeToCollection(false);
                _collection = value;
                if (value != null && !ReferenceEquals(value.ClassDef, _columnsClassDef))
                {
                    _loading = true;
                    try
                    {
                        CreateColumns(value.ClassDef);
                    }
                    finally
                    {
                        _loading = false;
                    }
                }
                SubscribeToCollection(true);
                LoadRows();
            }
        }

        public IBusinessObject SelectedBusinessObject
        {
            get
            {
                var row = SelectedRows.Cast<DataGridViewRow>().FirstOrDefault() ?? CurrentRow;
                return row == null ? null : row.Tag as IBusinessObject;
            }
            set
            {
                _loading = true;
                try
                {
                    var row = value == null ? null : RowOf(value);
                    ClearSelection();
                    var column = Columns.Cast<DataGridViewColumn>().FirstOrDefault(col => col.Visible);
                    if (row == null || !row.Visible) CurrentCell = null;
                    else
                    {
                        if (column != null) CurrentCell = row.Cells[column.Index];
                        row.Selected = true;
                    }
                }
                finally
                {
                    _loading = false;
                }
                FireBusinessObjectSelected();
            }
        }

        private void FireBusinessObjectSelected()
        {
            var selected = SelectedBusinessObject;
            if (ReferenceEquals(selected, _lastSelected)) return;
            _lastSelected = selected;
            if (BusinessObjectSelected != null) BusinessObjectSelected(this, new BOEventArgs(selected));
        }

        /// <summary>Keeps the selected object when the grid's window is created or it is bound (which move the current cell to the first row).</summary>
        protected override void OnHandleCreated(EventArgs e) { KeepSelection(() => base.OnHandleCreated(e)); }

        protected override void OnBindingContextChanged(EventArgs e) { KeepSelection(() => base.OnBindingContextChanged(e)); }

        private void KeepSelection(Action action)
        {
            var selected = _lastSelected;
            var wasLoading = _loading;
            _loading = true;
            try
            {
                action();
            }
            finally
            {
                _loading = wasLoading;
            }
            if (!wasLoading) SelectedBusinessObject = selected;
        }

        private DataGridViewRow RowOf(IBusinessObject bo)
        {
            return Rows.Cast<DataGridViewRow>().FirstOrDefault(row => ReferenceEquals(row.Tag, bo));
        }

        /// <summary>Shows objects of the class with the columns of the given ui grid instead of its "default" one.</summary>
        public void Initialise(IClassDef classDef, IUIGrid uiGrid)
        {
            CreateColumns(classDef, (UIGrid) uiGrid);
        }

        private void CreateColumns(IClassDef classDef)
        {
            var uiDef = ((ClassDef) classDef).GetUIDef("default");
            if (uiDef == null || uiDef.UIGrid == null)
            {
                throw new HabaneroDeveloperException("The class '" + classDef.ClassName + "' has no default ui grid definition to show it in a grid.");
            }
            CreateColumns(classDef, uiDef.UIGrid);
        }

        private void CreateColumns(IClassDef classDef, UIGrid uiGrid)
        {
            Columns.Clear();
            _columnsClassDef = classDef;
            foreach (var gridColumn in uiGrid)
            {
                var propDef = ((ClassDef) classDef).PropDefColIncludingInheritance.FirstOrDefault(def => def.PropertyName == gridColumn.PropertyName);
                DataGridViewColumn column;
                if (gridColumn.GridControlTypeName == "DataGridViewComboBoxColumn") column = new DataGridViewComboBoxColumn();
                else if (propDef != null && propDef.PropertyType == typeof (bool)) column = new DataGridViewCheckBoxColumn();
                else column = new DataGridViewTextBoxColumn {ValueType = typeof (string)};
                column.Name = gridColumn.PropertyName;
                column.HeaderText = gridColumn.Heading ?? (propDef != null ? propDef.DisplayName : gridColumn.PropertyName);
                column.Width = gridColumn.Width;
                column.ReadOnly = !gridColumn.Editable;
                Columns.Add(column);
            }
        }

        private void LoadRows()
        {
            var selected = SelectedBusinessObject;
            _loading = true;
            try
            {
                foreach (var row in BusinessObjectRows) ((IBusinessObject) row.Tag).PropertyUpdated -= OnBusinessObjectPropertyUpdated;
                Rows.Clear();
                if (_collection != null)
                {
                    foreach (IBusinessObject bo in _collection) AddRow(bo);
                }
            }
            finally
            {
                _loading = false;
            }
            ApplyFilter(_filterText);
            if (selected != null && RowOf(selected) != null) SelectedBusinessObject = selected;
            else if (AutoSelectFirstItem && NoOfItems > 0) SelectedBusinessObject = (IBusinessObject) BusinessObjectRows.First().Tag;
            else SelectedBusinessObject = null;
        }

        private void AddRow(IBusinessObject bo)
        {
            var row = Rows[Rows.Add()];
            row.Tag = bo;
            FillRow(row);
            bo.PropertyUpdated += OnBusinessObjectPropertyUpdated;
        }

        internal void RefreshRows()
        {
            foreach (var row in BusinessObjectRows) FillRow(row);
        }

        private void FillRow(DataGridViewRow row)
        {
            var wasLoading = _loading;
            _loading = true;
            try
            {
                var bo = (IBusinessObject) row.Tag;
                foreach (DataGridViewColumn column in Columns)
                {
                    var value = GetValue(bo, column.Name);
                    var comboBoxColumn = column as DataGridViewComboBoxColumn;
                    if (comboBoxColumn != null) value = comboBoxColumn.Items.OfType<ComboBoxColumnItem>().FirstOrDefault(item => Equals(item.Value, value));
                    else if (column is DataGridViewTextBoxColumn && value != null) value = Convert.ToString(value);
                    else if (column is DataGridViewCheckBoxColumn) value = value ?? false;
                    row.Cells[column.Index].Value = value;
                }
            }
            finally
            {
                _loading = wasLoading;
            }
        }

        /// <summary>The value of a property of an object, of a related object's property ("Relationship.Property"),
        /// or of a .NET property of the object.</summary>
        private static object GetValue(IBusinessObject bo, string propertyName)
        {
            var dot = propertyName.IndexOf('.');
            if (dot > 0)
            {
                var related = bo.Relationships.GetRelatedObject(propertyName.Substring(0, dot));
                return related == null ? null : GetValue(related, propertyName.Substring(dot + 1));
            }
            if (bo.Props.Contains(propertyName)) return bo.GetPropertyValue(propertyName);
            var property = bo.GetType().GetProperty(propertyName);
            return property == null ? null : property.GetValue(bo, null);
        }

        private static void SetValue(IBusinessObject bo, string propertyName, object value)
        {
            var dot = propertyName.IndexOf('.');
            if (dot > 0)
            {
                var related = bo.Relationships.GetRelatedObject(propertyName.Substring(0, dot));
                if (related != null) SetValue(related, propertyName.Substring(dot + 1), value);
                return;
            }
            bo.SetPropertyValue(propertyName, value is DBNull ? null : value);
        }

        /// <summary>Writes what the user typed in the grid's rows to their objects (creating objects for rows typed into the new row).</summary>
        internal void PushRows()
        {
            foreach (var row in Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).ToList())
            {
                foreach (var column in Columns.Cast<DataGridViewColumn>().Where(col => !col.ReadOnly)) WriteCell(row, column);
            }
        }

        private void WriteCell(DataGridViewRow row, DataGridViewColumn column)
        {
            if (_loading || ReadOnly || _collection == null || row.IsNewRow || row.Index < 0) return;
            var value = CellValueToPropertyValue(column, row.Cells[column.Index].Value);
            var bo = row.Tag as IBusinessObject;
            if (bo == null && (value == null || "".Equals(value) || false.Equals(value))) return;
            object oldValue = null;
            try
            {
                if (bo == null)
                {
                    _changingCollection = true;
                    try
                    {
                        bo = _collection.CreateBusinessObject();
                    }
                    finally
                    {
                        _changingCollection = false;
                    }
                    row.Tag = bo;
                    bo.PropertyUpdated += OnBusinessObjectPropertyUpdated;
                }
                oldValue = GetValue(bo, column.Name);
                if (Convert.ToString(oldValue ?? (value is bool ? (object) false : null)) == Convert.ToString(value)) return;
                SetValue(bo, column.Name, value);
                if (!IsCurrentCellInEditMode) FillRow(row);
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                if (bo != null)
                {
                    if (!Equals(GetValue(bo, column.Name), oldValue)) SetValue(bo, column.Name, oldValue);
                    FillRow(row);
                }
            }
            if (ReferenceEquals(row.Tag, bo) && row.Selected) FireBusinessObjectSelected();
        }

        /// <summary>The value of a combo-box item (the cell holds the item, or its text once the user picks it).</summary>
        private static object CellValueToPropertyValue(DataGridViewColumn column, object cellValue)
        {
            var comboBoxColumn = column as DataGridViewComboBoxColumn;
            if (comboBoxColumn == null) return cellValue;
            var item = cellValue as ComboBoxColumnItem ?? comboBoxColumn.Items.OfType<ComboBoxColumnItem>().FirstOrDefault(it => Equals(it.Display, cellValue));
            return item != null ? item.Value : cellValue;
        }

        /// <summary>Marks for delete the objects whose rows the user deleted (an object that may not be deleted gets its row back).</summary>
        private void MarkRemovedRowsForDelete()
        {
            if (_loading || _collection == null || !AllowUserToDeleteRows) return;
            foreach (var bo in _collection.Cast<IBusinessObject>().Where(bo => RowOf(bo) == null).ToList())
            {
                bo.PropertyUpdated -= OnBusinessObjectPropertyUpdated;
                _changingCollection = true;
                try
                {
                    bo.MarkForDelete();
                }
                catch (Exception ex)
                {
                    GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                    _loading = true;
                    AddRow(bo);
                    _loading = false;
                }
                finally
                {
                    _changingCollection = false;
                }
            }
        }

        private void OnBusinessObjectPropertyUpdated(object sender, BOPropUpdatedEventArgs e)
        {
            var row = RowOf(e.BusinessObject);
            if (row != null && !IsCurrentCellInEditMode) FillRow(row);
        }

        private void SubscribeToCollection(bool subscribe)
        {
            if (_collection == null) return;
            foreach (var names in new[] {new[] {"BusinessObjectAdded", "OnCollectionAdded"}, new[] {"BusinessObjectRemoved", "OnCollectionRemoved"}})
            {
                var eventInfo = _collection.GetType().GetEvent(names[0]);
                if (eventInfo == null) continue;
                var method = typeof (GridBaseWin).GetMethod(names[1], BindingFlags.Instance | BindingFlags.NonPublic);
                var handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
                if (subscribe) eventInfo.AddEventHandler(_collection, handler);
                else eventInfo.RemoveEventHandler(_collection, handler);
            }
        }

        private void OnCollectionAdded(object sender, BOEventArgs e)
        {
            if (_changingCollection || RowOf(e.BusinessObject) != null) return;
            _loading = true;
            try
            {
                AddRow(e.BusinessObject);
            }
            finally
            {
                _loading = false;
            }
        }

        private void OnCollectionRemoved(object sender, BOEventArgs e)
        {
            var row = RowOf(e.BusinessObject);
            if (_changingCollection || row == null) return;
            e.BusinessObject.PropertyUpdated -= OnBusinessObjectPropertyUpdated;
            _loading = true;
            try
            {
                Rows.Remove(row);
            }
            finally
            {
                _loading = false;
            }
            FireBusinessObjectSelected();
        }

        /// <summary>Shows only the rows with a cell whose text contains the given text.</summary>
        public void ApplyFilter(string filterText)
        {
            _filterText = filterText ?? "";
            foreach (var row in BusinessObjectRows)
            {
                row.Visible = _filterText.Length == 0 || row.Cells.Cast<DataGridViewCell>().Any(cell =>
                    Convert.ToString(cell.FormattedValue).IndexOf(_filterText, StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }
    }

    /// <summary>A grid whose cells the user edits, adding and deleting rows.</summary>
    public class EditableGridWin : GridBaseWin
    {
        public EditableGridWin()
        {
            ComboBoxClickOnce = true;
            CellClick += (sender, e) =>
            {
                if (!ComboBoxClickOnce || e.RowIndex < 0 || e.ColumnIndex < 0 || !(Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)) return;
                BeginEdit(false);
                var comboBox = EditingControl as ComboBox;
                if (comboBox != null) comboBox.DroppedDown = true;
            };
        }

        /// <summary>Whether one click on a combo-box cell opens its list.</summary>
        public bool ComboBoxClickOnce { get; set; }
    }

    /// <summary>A grid that shows the objects without editing them.</summary>
    public class ReadOnlyGridWin : GridBaseWin
    {
        public ReadOnlyGridWin()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
        }
    }

    /// <summary>A grid with a filter above and a row of buttons below.</summary>
    public abstract class GridControlWin : UserControlWin, IGridControl
    {
        private readonly GridBaseWin _grid;

        protected GridControlWin(IControlFactory controlFactory, GridBaseWin grid)
        {
            _grid = grid;
            Buttons = controlFactory.CreateButtonGroupControl();
            var filterPanel = new PanelWin {Height = 28};
            var filterLabel = new LabelWin {Text = "Filter:", AutoSize = true, Left = 3, Top = 7};
            var filterTextBox = new TextBoxWin {Left = 50, Top = 4, Width = 150};
            filterTextBox.TextChanged += (sender, e) => _grid.ApplyFilter(filterTextBox.Text);
            filterPanel.Controls.Add(filterLabel);
            filterPanel.Controls.Add(filterTextBox);
            FilterControl = filterPanel;
            var layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(FilterControl, BorderLayoutManager.Position.North);
            layoutManager.AddControl(_grid, BorderLayoutManager.Position.Centre);
            layoutManager.AddControl(Buttons, BorderLayoutManager.Position.South);
        }

        public IGridBase Grid { get { return _grid; } }
        public void Initialise(IClassDef classDef, IUIGrid uiGrid) { _grid.Initialise(classDef, uiGrid); }
        public IButtonGroupControl Buttons { get; private set; }
        public IControlHabanero FilterControl { get; private set; }
        public abstract bool AllowUsersToAddBO { get; set; }
        public abstract bool AllowUsersToDeleteBO { get; set; }
        public abstract bool AllowUsersToEditBO { get; set; }

        public event EventHandler<BOEventArgs> BusinessObjectSelected
        {
            add { _grid.BusinessObjectSelected += value; }
            remove { _grid.BusinessObjectSelected -= value; }
        }

        public IBusinessObjectCollection BusinessObjectCollection
        {
            get { return _grid.BusinessObjectCollection; }
            set { _grid.BusinessObjectCollection = value; }
        }

        public IBusinessObject SelectedBusinessObject
        {
            get { return _grid.SelectedBusinessObject; }
            set { _grid.SelectedBusinessObject = value; }
        }

        public void Clear() { _grid.Clear(); }
        public int NoOfItems { get { return _grid.NoOfItems; } }
        public IBusinessObject GetBusinessObjectAtRow(int row) { return _grid.GetBusinessObjectAtRow(row); }
        public bool AutoSelectFirstItem { get { return _grid.AutoSelectFirstItem; } set { _grid.AutoSelectFirstItem = value; } }
        public bool ControlEnabled { get { return Enabled; } set { Enabled = value; } }

        protected static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }
    }

    /// <summary>An editable grid whose Save button saves the collection and Cancel button cancels its edits.</summary>
    public class EditableGridControlWin : GridControlWin, IEditableGridControl
    {
        public EditableGridControlWin(IControlFactory controlFactory) : base(controlFactory, new EditableGridWin())
        {
            Buttons.AddButton("Cancel", (sender, e) => Try(() =>
            {
                BusinessObjectCollection.CancelEdits();
                BusinessObjectCollection = BusinessObjectCollection;
            }));
            Buttons.AddButton("Save", (sender, e) => Try(() =>
            {
                EditableGrid.EndEdit();
                EditableGrid.PushRows();
                BusinessObjectCollection.SaveAll();
            }));
        }

        private EditableGridWin EditableGrid { get { return (EditableGridWin) Grid; } }

        public override bool AllowUsersToAddBO { get { return EditableGrid.AllowUserToAddRows; } set { EditableGrid.AllowUserToAddRows = value; } }
        public override bool AllowUsersToDeleteBO { get { return EditableGrid.AllowUserToDeleteRows; } set { EditableGrid.AllowUserToDeleteRows = value; } }
        public override bool AllowUsersToEditBO { get { return !EditableGrid.ReadOnly; } set { EditableGrid.ReadOnly = !value; } }
    }

    /// <summary>A read-only grid whose Add button creates an object in the collection and selects it, and whose
    /// Delete button deletes the selected object.</summary>
    public class ReadOnlyGridControlWin : GridControlWin, IReadOnlyGridControl
    {
        public ReadOnlyGridControlWin(IControlFactory controlFactory) : base(controlFactory, new ReadOnlyGridWin())
        {
            Buttons.AddButton("Delete", (sender, e) => Try(() =>
            {
                var bo = SelectedBusinessObject;
                if (bo == null) return;
                bo.MarkForDelete();
                bo.Save();
            }));
            Buttons.AddButton("Add", (sender, e) => Try(() => SelectedBusinessObject = BusinessObjectCollection.CreateBusinessObject()));
        }

        private bool _allowUsersToAddBO = true;
        private bool _allowUsersToDeleteBO = true;

        public override bool AllowUsersToAddBO
        {
            get { return _allowUsersToAddBO; }
            set { Buttons["Add"].Visible = _allowUsersToAddBO = value; }
        }

        public override bool AllowUsersToDeleteBO
        {
            get { return _allowUsersToDeleteBO; }
            set { Buttons["Delete"].Visible = _allowUsersToDeleteBO = value; }
        }

        public override bool AllowUsersToEditBO { get; set; }
    }
}
