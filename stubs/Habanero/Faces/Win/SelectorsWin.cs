// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Habanero.Base;
using Habanero.Faces.Base;

namespace Habanero.Faces.Win
{
    /// <summary>A combo box listing the business objects of a collection; its value is the selected object.</summary>
    public class ComboBoxSelectorWin : ComboBoxWin, IBOComboBoxSelector
    {
        private IBusinessObjectCollection _collection;
        private bool _loading;

        public event EventHandler<BOEventArgs> BusinessObjectSelected;
        private event EventHandler SelectedBusinessObjectChanged;

        public ComboBoxSelectorWin()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            AutoSelectFirstItem = true;
            SelectedIndexChanged += (sender, e) =>
            {
                if (_loading) return;
                if (SelectedBusinessObjectChanged != null) SelectedBusinessObjectChanged(this, EventArgs.Empty);
                if (BusinessObjectSelected != null) BusinessObjectSelected(this, new BOEventArgs(SelectedBusinessObject));
            };
        }

        object IComboBox.SelectedValue { get { return SelectedBusinessObject; } set { SelectedBusinessObject = value as IBusinessObject; } }

        event EventHandler IComboBox.SelectedValueChanged
        {
            add { SelectedBusinessObjectChanged += value; }
            remove { SelectedBusinessObjectChanged -= value; }
        }

        public bool AutoSelectFirstItem { get; set; }
        public bool ControlEnabled { get { return Enabled; } set { Enabled = value; } }
        public int NoOfItems { get { return Items.Count; } }
        public IBusinessObject GetBusinessObjectAtRow(int row) { return (IBusinessObject) Items[row]; }
        public void Clear() { BusinessObjectCollection = null; }

        /// <summary>The collection listed; setting it selects the first object if AutoSelectFirstItem, else none.</summary>
        public IBusinessObjectCollection BusinessObjectCollection
        {
            get { return _collection; }
            set
            {
                _collection = value;
                _loading = true;
                try
                {
                    Items.Clear();
                    if (value != null) foreach (IBusinessObject bo in value) Items.Add(bo);
                }
                finally
                {
                    _loading = false;
                }
                SelectedBusinessObject = AutoSelectFirstItem && Items.Count > 0 ? (IBusinessObject) Items[0] : null;
            }
        }

        /// <summary>The selected object; setting it first lists the collection's objects again if they changed since.</summary>
        public IBusinessObject SelectedBusinessObject
        {
            get { return SelectedItem as IBusinessObject; }
            set
            {
                if (_collection != null && !Items.Cast<object>().SequenceEqual(_collection.Cast<object>()))
                {
                    _loading = true;
                    Items.Clear();
                    foreach (IBusinessObject bo in _collection) Items.Add(bo);
                    _loading = false;
                }
                var index = value == null ? -1 : Items.IndexOf(value);
                if (index == SelectedIndex) return;
                SelectedIndex = index;
            }
        }
    }

    /// <summary>A list box.</summary>
    public class ListBoxWin : ListBox, IListBox
    {
        System.Collections.IList IListBox.Items { get { return Items; } }
        IControlCollection IControlHabanero.Controls { get { return new ControlCollectionWin(Controls); } }
        Base.DockStyle IControlHabanero.Dock { get { return DockStyleWin.GetDockStyle(Dock); } set { Dock = DockStyleWin.GetDockStyle(value); } }
        IControlHabanero IControlHabanero.Parent { get { return Parent as IControlHabanero; } }
    }

    /// <summary>Two list boxes, the available options and the selected ones, with buttons between them that
    /// select or deselect the highlighted options or all of them through the model.</summary>
    public class MultiSelectorWin<T> : UserControlWin, IMultiSelector<T>
    {
        private readonly Dictionary<MultiSelectorButton, IButton> _buttons = new Dictionary<MultiSelectorButton, IButton>();
        private readonly ListBoxWin _available = new ListBoxWin {SelectionMode = SelectionMode.MultiExtended};
        private readonly ListBoxWin _selected = new ListBoxWin {SelectionMode = SelectionMode.MultiExtended};

        public MultiSelectorWin(IControlFactory controlFactory)
        {
            Model = new MultiSelectorModel<T>();
            Model.Changed += (sender, e) => UpdateListBoxes();
            var buttonPanel = new FlowLayoutPanel {FlowDirection = FlowDirection.TopDown, Dock = System.Windows.Forms.DockStyle.Fill};
            AddButton(controlFactory, buttonPanel, MultiSelectorButton.Select, ">", () => _available.SelectedItems.Cast<T>().ToList().ForEach(Model.Select));
            AddButton(controlFactory, buttonPanel, MultiSelectorButton.SelectAll, ">>", Model.SelectAll);
            AddButton(controlFactory, buttonPanel, MultiSelectorButton.Deselect, "<", () => _selected.SelectedItems.Cast<T>().ToList().ForEach(Model.Deselect));
            AddButton(controlFactory, buttonPanel, MultiSelectorButton.DeselectAll, "<<", Model.DeselectAll);
            _available.DoubleClick += (sender, e) => GetButton(MultiSelectorButton.Select).PerformClick();
            _selected.DoubleClick += (sender, e) => GetButton(MultiSelectorButton.Deselect).PerformClick();
            var table = new TableLayoutPanel {Dock = System.Windows.Forms.DockStyle.Fill, ColumnCount = 3, RowCount = 2};
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 66));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.Controls.Add(new Label {Text = "Available", AutoSize = true}, 0, 0);
            table.Controls.Add(new Label {Text = "Selected", AutoSize = true}, 2, 0);
            table.Controls.Add(_available, 0, 1);
            table.Controls.Add(buttonPanel, 1, 1);
            table.Controls.Add(_selected, 2, 1);
            _available.Dock = _selected.Dock = System.Windows.Forms.DockStyle.Fill;
            Controls.Add(table);
        }

        private void AddButton(IControlFactory controlFactory, Control panel, MultiSelectorButton buttonType, string text, Action action)
        {
            var button = controlFactory.CreateButton(text, (sender, e) => action());
            button.Width = 50;
            _buttons[buttonType] = button;
            panel.Controls.Add((Control) button);
        }

        private void UpdateListBoxes()
        {
            _available.Items.Clear();
            _available.Items.AddRange(Model.AvailableOptions.Cast<object>().ToArray());
            _selected.Items.Clear();
            _selected.Items.AddRange(Model.SelectedOptions.Cast<object>().ToArray());
        }

        public MultiSelectorModel<T> Model { get; private set; }
        public IList<T> AllOptions { get { return Model.AllOptions; } set { Model.AllOptions = value; } }
        public IList<T> SelectedOptions { get { return Model.SelectedOptions; } set { Model.SelectedOptions = value; } }
        public IListBox AvailableOptionsListBox { get { return _available; } }
        public IListBox SelectedOptionsListBox { get { return _selected; } }
        public IButton GetButton(MultiSelectorButton buttonType) { return _buttons[buttonType]; }
    }
}
