// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Habanero.Base;
using Habanero.BO.ClassDefinition;

namespace Habanero.Faces.Base
{
    /// <summary>Shows a collection of business objects and lets the user select one.</summary>
    public interface IBOColSelector
    {
        IBusinessObjectCollection BusinessObjectCollection { get; set; }
        IBusinessObject SelectedBusinessObject { get; set; }
        event EventHandler<BOEventArgs> BusinessObjectSelected;
        void Clear();
        int NoOfItems { get; }
        IBusinessObject GetBusinessObjectAtRow(int row);
        bool AutoSelectFirstItem { get; set; }
        bool ControlEnabled { get; set; }
    }

    /// <summary>A control that selects a business object from a collection.</summary>
    public interface IBOColSelectorControl : IBOColSelector, IControlHabanero { }

    /// <summary>A combo box of the business objects of a collection.</summary>
    public interface IBOComboBoxSelector : IBOColSelectorControl, IComboBox { }

    /// <summary>A column of a grid.</summary>
    public interface IDataGridViewColumn
    {
        string Name { get; }
    }

    /// <summary>A grid column whose cells are combo boxes of the rows of a data source.</summary>
    public interface IDataGridViewComboBoxColumn : IDataGridViewColumn
    {
        object DataSource { get; set; }
        string DisplayMember { get; set; }
        string ValueMember { get; set; }
    }

    /// <summary>The columns of a grid, by name.</summary>
    public interface IDataGridViewColumnCollection
    {
        bool Contains(string columnName);
        IDataGridViewColumn this[string columnName] { get; }
    }

    /// <summary>A grid of rows and columns.</summary>
    public interface IDataGridView : IControlHabanero
    {
        bool AllowUserToAddRows { get; set; }
        bool AllowUserToDeleteRows { get; set; }
        IDataGridViewColumnCollection Columns { get; }
    }

    /// <summary>A grid that shows a business-object collection with the columns of its class's ui grid.</summary>
    public interface IGridBase : IDataGridView, IBOColSelectorControl { }

    /// <summary>A grid with its buttons and filter.</summary>
    public interface IGridControl : IBOColSelectorControl
    {
        IGridBase Grid { get; }
        void Initialise(IClassDef classDef, IUIGrid uiGrid);
        IButtonGroupControl Buttons { get; }
        IControlHabanero FilterControl { get; }
        bool AllowUsersToAddBO { get; set; }
        bool AllowUsersToDeleteBO { get; set; }
        bool AllowUsersToEditBO { get; set; }
    }

    /// <summary>A read-only grid whose Add and Delete buttons create and delete business objects.</summary>
    public interface IReadOnlyGridControl : IGridControl { }

    /// <summary>An editable grid whose Save and Cancel buttons save or cancel the collection.</summary>
    public interface IEditableGridControl : IGridControl { }

    /// <summary>The buttons of a multi selector.</summary>
    public enum MultiSelectorButton { Select, SelectAll, Deselect, DeselectAll }

    /// <summary>Two lists, the options available and those selected, with buttons to move options between them.</summary>
    public interface IMultiSelector<T> : IControlHabanero
    {
        MultiSelectorModel<T> Model { get; }
        IList<T> AllOptions { get; set; }
        IList<T> SelectedOptions { get; set; }
        IListBox AvailableOptionsListBox { get; }
        IListBox SelectedOptionsListBox { get; }
        IButton GetButton(MultiSelectorButton buttonType);
    }

    /// <summary>A list box.</summary>
    public interface IListBox : IControlHabanero
    {
        System.Collections.IList Items { get; }
    }

    /// <summary>The options of a multi selector and which of them are selected; tells when an option is selected or deselected.</summary>
    public class MultiSelectorModel<T>
    {
        private readonly ObservableCollection<T> _allOptions = new ObservableCollection<T>();
        private readonly ObservableCollection<T> _selectedOptions = new ObservableCollection<T>();

        public MultiSelectorModel()
        {
            _allOptions.CollectionChanged += (sender, e) => OnChanged();
            _selectedOptions.CollectionChanged += (sender, e) => OnChanged();
        }

        /// <summary>An option that was selected or deselected.</summary>
        public class ModelEventArgs<TItem> : EventArgs
        {
            public ModelEventArgs(TItem item) { Item = item; }
            public TItem Item { get; private set; }
        }

        public event EventHandler<ModelEventArgs<T>> Selected;
        public event EventHandler<ModelEventArgs<T>> Deselected;
        /// <summary>Raised whenever the options or the selection change.</summary>
        public event EventHandler Changed;

        /// <summary>All the options; setting them keeps only the selected options that are among them.</summary>
        public IList<T> AllOptions
        {
            get { return _allOptions; }
            set
            {
                Replace(_allOptions, value ?? new List<T>());
                Replace(_selectedOptions, _selectedOptions.Where(_allOptions.Contains).ToList());
            }
        }

        /// <summary>The selected options; setting them replaces the selection without raising Selected or Deselected.</summary>
        public IList<T> SelectedOptions
        {
            get { return _selectedOptions; }
            set { Replace(_selectedOptions, value == null ? new List<T>() : value.Where(_allOptions.Contains).ToList()); }
        }

        /// <summary>The options that are not selected.</summary>
        public IEnumerable<T> AvailableOptions { get { return _allOptions.Where(option => !_selectedOptions.Contains(option)); } }

        public void AddOption(T option) { _allOptions.Add(option); }

        public void RemoveOption(T option)
        {
            _selectedOptions.Remove(option);
            _allOptions.Remove(option);
        }

        public void Select(T option)
        {
            if (!_allOptions.Contains(option) || _selectedOptions.Contains(option)) return;
            _selectedOptions.Add(option);
            if (Selected != null) Selected(this, new ModelEventArgs<T>(option));
        }

        public void Deselect(T option)
        {
            if (!_selectedOptions.Remove(option)) return;
            if (Deselected != null) Deselected(this, new ModelEventArgs<T>(option));
        }

        public void SelectAll() { foreach (var option in AvailableOptions.ToList()) Select(option); }

        public void DeselectAll() { foreach (var option in _selectedOptions.ToList()) Deselect(option); }

        private static void Replace(ObservableCollection<T> list, IList<T> items)
        {
            var copy = items.ToList();
            list.Clear();
            foreach (var item in copy) list.Add(item);
        }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>Shows the business object selected in a selector in an editor control.</summary>
    public class BOSelectorAndEditorManager
    {
        public BOSelectorAndEditorManager(IBOColSelectorControl boColSelector, IBusinessObjectControl boEditor)
        {
            if (boColSelector == null) throw new ArgumentNullException("boColSelector");
            if (boEditor == null) throw new ArgumentNullException("boEditor");
            boEditor.BusinessObject = boColSelector.SelectedBusinessObject;
            boColSelector.BusinessObjectSelected += (sender, e) => boEditor.BusinessObject = boColSelector.SelectedBusinessObject;
        }
    }
}

namespace Habanero.Faces.Base
{
    /// <summary>Gives the objects of a collection as a data table with a column per column of a ui grid.</summary>
    public class ReadOnlyDataSetProvider
    {
        private readonly IBusinessObjectCollection _collection;

        public ReadOnlyDataSetProvider(IBusinessObjectCollection collection) { _collection = collection; }

        /// <summary>A table with a column named for each grid column's property, and a row of values per object.</summary>
        public System.Data.DataTable GetDataTable(IUIGrid uiGrid)
        {
            var table = new System.Data.DataTable();
            var gridColumns = ((BO.ClassDefinition.UIGrid) uiGrid).ToList();
            var classDef = (BO.ClassDefinition.ClassDef) _collection.ClassDef;
            foreach (var gridColumn in gridColumns)
            {
                var propDef = classDef == null ? null : classDef.PropDefColIncludingInheritance.FirstOrDefault(def => def.PropertyName == gridColumn.PropertyName);
                var type = propDef == null ? typeof (object) : propDef.PropertyType;
                table.Columns.Add(gridColumn.PropertyName, type);
            }
            foreach (IBusinessObject bo in _collection)
            {
                table.Rows.Add(gridColumns.Select(col => bo.GetPropertyValue(col.PropertyName) ?? DBNull.Value).ToArray());
            }
            return table;
        }
    }
}

namespace Habanero.Base
{
    /// <summary>Finds the UI definitions of a class def.</summary>
    public static class ClassDefUIExtensions
    {
        /// <summary>The class's UI definition of the given name (or that of its nearest super class).</summary>
        public static IUIDef GetUIDef(this IClassDef classDef, string uiDefName)
        {
            return ((BO.ClassDefinition.ClassDef) classDef).GetUIDef(uiDefName);
        }
    }
}
