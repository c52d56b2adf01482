// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;
using Habanero.BO.ClassDefinition;

namespace Habanero.Faces.Base
{
    /// <summary>Shows an error message beside a control.</summary>
    public interface IErrorProvider
    {
        void SetError(IControlHabanero control, string message);
        string GetError(IControlHabanero control);
    }

    /// <summary>Ties a control to a property (or relationship) of a business object: shows its value and writes it back.</summary>
    public interface IControlMapper
    {
        IControlHabanero Control { get; }
        string PropertyName { get; }
        bool IsReadOnly { get; }
        IControlFactory ControlFactory { get; }
        IErrorProvider ErrorProvider { get; }
        IBusinessObject BusinessObject { get; set; }
        void ApplyChangesToBusinessObject();
        void UpdateControlValueFromBusinessObject();
    }

    /// <summary>
    /// The base of the control mappers. The property name may go through single relationships ("Reverse.Name"). The
    /// control writes its value to the business object as the user changes it; a value that the property refuses, or
    /// that breaks its rules, shows its message in the error provider.
    /// </summary>
    public abstract class ControlMapper : IControlMapper
    {
        private IBusinessObject _businessObject;
        private IBusinessObject _target;
        private bool _updatingControl;

        protected ControlMapper(IControlHabanero control, string propertyName, bool isReadOnly, IControlFactory controlFactory)
        {
            Control = control;
            PropertyName = propertyName;
            IsReadOnly = isReadOnly;
            ControlFactory = controlFactory;
            ErrorProvider = controlFactory.CreateErrorProvider();
            Control.Enabled = false;
        }

        public IControlHabanero Control { get; private set; }
        public string PropertyName { get; private set; }
        public bool IsReadOnly { get; private set; }
        public IControlFactory ControlFactory { get; private set; }
        public IErrorProvider ErrorProvider { get; private set; }

        /// <summary>The last part of the property name: the property (or relationship) on the target object.</summary>
        protected string TargetPropertyName { get { return PropertyName.Substring(PropertyName.LastIndexOf('.') + 1); } }

        /// <summary>The object that holds the property: the business object, or the one its relationship path leads to.</summary>
        protected IBusinessObject Target
        {
            get
            {
                IBusinessObject target = _businessObject;
                var path = PropertyName.Split('.');
                for (int i = 0; i < path.Length - 1 && target != null; i++) target = target.Relationships.GetRelatedObject(path[i]);
                return target;
            }
        }

        public IBusinessObject BusinessObject
        {
            get { return _businessObject; }
            set
            {
                if (_target != null) _target.PropertyUpdated -= BusinessObject_PropertyUpdated;
                _businessObject = value;
                _target = Target;
                if (_target != null) _target.PropertyUpdated += BusinessObject_PropertyUpdated;
                ErrorProvider.SetError(Control, "");
                UpdateControlValueFromBusinessObject();
                Control.Enabled = _target != null && !IsReadOnly;
            }
        }

        private void BusinessObject_PropertyUpdated(object sender, BOPropUpdatedEventArgs e)
        {
            UpdateControlValueFromBusinessObject();
        }

        /// <summary>Shows the business object's value in the control.</summary>
        public void UpdateControlValueFromBusinessObject()
        {
            if (_updatingControl) return;
            _updatingControl = true;
            try
            {
                var target = Target;
                ShowValue(target == null ? null : GetValue(target));
            }
            finally
            {
                _updatingControl = false;
            }
        }

        /// <summary>Called by the subclasses when the user changes the control.</summary>
        protected void ControlValueChanged()
        {
            if (!_updatingControl) ApplyChangesToBusinessObject();
        }

        /// <summary>Writes the control's value to the business object and shows the property's error, if any.</summary>
        public void ApplyChangesToBusinessObject()
        {
            var target = Target;
            if (target == null || IsReadOnly) return;
            _updatingControl = true;
            try
            {
                SetValue(target, ControlValue);
                ErrorProvider.SetError(Control, GetErrorMessage(target));
            }
            catch (Exception ex)
            {
                ErrorProvider.SetError(Control, ex.Message);
            }
            finally
            {
                _updatingControl = false;
            }
        }

        protected virtual object GetValue(IBusinessObject target) { return target.GetPropertyValue(TargetPropertyName); }

        protected virtual void SetValue(IBusinessObject target, object value) { target.SetPropertyValue(TargetPropertyName, value); }

        protected virtual string GetErrorMessage(IBusinessObject target)
        {
            return target.Props.Contains(TargetPropertyName) ? target.Props[TargetPropertyName].InvalidReason : "";
        }

        /// <summary>The value the control holds.</summary>
        protected abstract object ControlValue { get; }

        /// <summary>Shows a value in the control.</summary>
        protected abstract void ShowValue(object value);
    }

    /// <summary>Maps a text box to a property.</summary>
    public class TextBoxMapper : ControlMapper
    {
        private readonly ITextBox _textBox;

        public TextBoxMapper(ITextBox textBox, string propertyName, bool isReadOnly, IControlFactory controlFactory)
            : base(textBox, propertyName, isReadOnly, controlFactory)
        {
            _textBox = textBox;
            _textBox.TextChanged += (sender, e) => ControlValueChanged();
        }

        protected override object ControlValue { get { return _textBox.Text; } }

        protected override void ShowValue(object value) { _textBox.Text = value == null ? "" : Convert.ToString(value); }
    }

    /// <summary>Maps a check box to a Boolean property.</summary>
    public class CheckBoxMapper : ControlMapper
    {
        private readonly ICheckBox _checkBox;

        public CheckBoxMapper(ICheckBox checkBox, string propertyName, bool isReadOnly, IControlFactory controlFactory)
            : base(checkBox, propertyName, isReadOnly, controlFactory)
        {
            _checkBox = checkBox;
            _checkBox.CheckedChanged += (sender, e) => ControlValueChanged();
        }

        protected override object ControlValue { get { return _checkBox.Checked; } }

        protected override void ShowValue(object value) { _checkBox.Checked = value is bool && (bool) value; }
    }

    /// <summary>Maps a combo box to a property whose values come from its lookup list, or are its enum's values; a blank item stands for null.</summary>
    public class LookupComboBoxMapper : ControlMapper
    {
        private readonly IComboBox _comboBox;
        private Dictionary<string, object> _lookupList;

        public LookupComboBoxMapper(IComboBox comboBox, string propertyName, bool isReadOnly, IControlFactory controlFactory)
            : base(comboBox, propertyName, isReadOnly, controlFactory)
        {
            _comboBox = comboBox;
            _comboBox.SelectedIndexChanged += (sender, e) => ControlValueChanged();
        }

        /// <summary>The items shown (display text to value), read from the target's property definition.</summary>
        public Dictionary<string, object> LookupList
        {
            get
            {
                if (_lookupList != null) return _lookupList;
                var target = Target;
                var list = new Dictionary<string, object>();
                if (target == null) return list;
                var propDef = (PropDef) target.ClassDef.PropDefcol[TargetPropertyName];
                if (propDef.LookupList != null)
                {
                    foreach (var item in propDef.LookupList.GetLookupList()) list[item.Key] = propDef.ConvertValueToPropertyType(item.Value);
                }
                else if (propDef.PropertyType.IsEnum)
                {
                    // each value once, by the first name the enum declares for it
                    foreach (var enumField in propDef.PropertyType.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                    {
                        if (!list.ContainsValue(enumField.GetValue(null))) list[enumField.Name] = enumField.GetValue(null);
                    }
                }
                _lookupList = list;
                _comboBox.Items.Clear();
                _comboBox.Items.Add("");
                foreach (var text in list.Keys) _comboBox.Items.Add(text);
                return list;
            }
        }

        protected override object ControlValue
        {
            get
            {
                var text = _comboBox.SelectedItem as string;
                object value;
                return text != null && LookupList.TryGetValue(text, out value) ? value : null;
            }
        }

        protected override void ShowValue(object value)
        {
            var text = LookupList.Where(item => Equals(item.Value, value)).Select(item => item.Key).FirstOrDefault();
            _comboBox.SelectedItem = text ?? "";
        }
    }

    /// <summary>Maps a combo box of business objects to a single relationship of the business object.</summary>
    public class RelationshipComboBoxMapper : ControlMapper
    {
        private readonly IComboBox _comboBox;
        private IBusinessObjectCollection _businessObjectCollection;
        private bool _includeBlankItem = true;

        public RelationshipComboBoxMapper(IComboBox comboBox, string relationshipName, bool isReadOnly, IControlFactory controlFactory)
            : base(comboBox, relationshipName, isReadOnly, controlFactory)
        {
            _comboBox = comboBox;
            _comboBox.SelectedIndexChanged += (sender, e) => ControlValueChanged();
        }

        public new IComboBox Control { get { return _comboBox; } }

        public string RelationshipName { get { return PropertyName; } }

        /// <summary>The business objects to choose from.</summary>
        public IBusinessObjectCollection BusinessObjectCollection
        {
            get { return _businessObjectCollection; }
            set
            {
                _businessObjectCollection = value;
                LoadItems();
            }
        }

        /// <summary>Whether the first item is a blank one, standing for no related object.</summary>
        public bool IncludeBlankItem
        {
            get { return _includeBlankItem; }
            set
            {
                _includeBlankItem = value;
                LoadItems();
            }
        }

        private void LoadItems()
        {
            _comboBox.Items.Clear();
            if (_includeBlankItem) _comboBox.Items.Add("");
            if (_businessObjectCollection != null)
            {
                foreach (IBusinessObject bo in _businessObjectCollection) _comboBox.Items.Add(bo);
            }
            UpdateControlValueFromBusinessObject();
        }

        protected override object GetValue(IBusinessObject target) { return target.Relationships.GetRelatedObject(TargetPropertyName); }

        protected override void SetValue(IBusinessObject target, object value)
        {
            if (!ReferenceEquals(value, target.Relationships.GetRelatedObject(TargetPropertyName)))
            {
                target.Relationships.SetRelatedObject(TargetPropertyName, (IBusinessObject) value);
            }
        }

        protected override string GetErrorMessage(IBusinessObject target)
        {
            var relationship = target.Relationships[TargetPropertyName];
            return string.Join(Environment.NewLine, relationship.RelationshipDef.RelKeyDef
                .Select(relProp => target.Props[relProp.OwnerPropertyName].InvalidReason).Where(message => message.Length > 0).ToArray());
        }

        protected override object ControlValue { get { return _comboBox.SelectedItem as IBusinessObject; } }

        protected override void ShowValue(object value)
        {
            if (value != null && !_comboBox.Items.Contains(value)) _comboBox.Items.Add(value);
            if (value != null) _comboBox.SelectedItem = value;
            else _comboBox.SelectedIndex = _includeBlankItem && _comboBox.Items.Count > 0 ? 0 : -1;
        }
    }

    /// <summary>A panel built from a ui form, with the controls and mappers of its fields.</summary>
    public interface IPanelInfo
    {
        IPanel Panel { get; }
        IBusinessObject BusinessObject { get; set; }
        PanelInfo.FieldInfoCollection FieldInfos { get; }
        void ApplyChangesToBusinessObject();
        void ClearErrorProviders();
    }

    /// <summary>A panel built from a ui form, with the controls and mappers of its fields.</summary>
    public class PanelInfo : IPanelInfo
    {
        private IBusinessObject _businessObject;

        public PanelInfo(IPanel panel)
        {
            Panel = panel;
            FieldInfos = new FieldInfoCollection();
        }

        public IPanel Panel { get; private set; }
        public FieldInfoCollection FieldInfos { get; private set; }

        /// <summary>The business object the fields show; setting it shows its values.</summary>
        public IBusinessObject BusinessObject
        {
            get { return _businessObject; }
            set
            {
                _businessObject = value;
                foreach (var fieldInfo in FieldInfos) fieldInfo.ControlMapper.BusinessObject = value;
            }
        }

        /// <summary>Writes every field's value to the business object, showing the errors of the fields.</summary>
        public void ApplyChangesToBusinessObject()
        {
            foreach (var fieldInfo in FieldInfos) fieldInfo.ControlMapper.ApplyChangesToBusinessObject();
        }

        public void ClearErrorProviders()
        {
            foreach (var fieldInfo in FieldInfos) fieldInfo.ControlMapper.ErrorProvider.SetError(fieldInfo.InputControl, "");
        }

        /// <summary>A field of the panel: its label, input control and mapper.</summary>
        public class FieldInfo
        {
            public FieldInfo(string propertyName, ILabel labelControl, IControlMapper controlMapper)
            {
                PropertyName = propertyName;
                LabelControl = labelControl;
                ControlMapper = controlMapper;
            }

            public string PropertyName { get; private set; }
            public ILabel LabelControl { get; private set; }
            public IControlMapper ControlMapper { get; private set; }
            public IControlHabanero InputControl { get { return ControlMapper.Control; } }
        }

        /// <summary>The fields of a panel, by property name.</summary>
        public class FieldInfoCollection : IEnumerable<FieldInfo>
        {
            private readonly List<FieldInfo> _fieldInfos = new List<FieldInfo>();
            public void Add(FieldInfo fieldInfo) { _fieldInfos.Add(fieldInfo); }
            public int Count { get { return _fieldInfos.Count; } }
            public FieldInfo this[string propertyName] { get { return _fieldInfos.FirstOrDefault(info => info.PropertyName == propertyName); } }
            public IEnumerator<FieldInfo> GetEnumerator() { return _fieldInfos.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }
    }

    /// <summary>Builds a panel from a ui form: for each field a label and an input control with its mapper, column by column.</summary>
    public class PanelBuilder
    {
        private const int RowHeight = 27;
        private const int LabelWidth = 140;
        private readonly IControlFactory _controlFactory;

        public PanelBuilder(IControlFactory controlFactory)
        {
            _controlFactory = controlFactory;
        }

        public IPanelInfo BuildPanelForForm(IUIForm uiForm)
        {
            var form = (UIForm) uiForm;
            var panelInfo = new PanelInfo(_controlFactory.CreatePanel());
            int left = 5, height = 0;
            foreach (var column in form.SelectMany(tab => tab))
            {
                int columnWidth = column.Width > 0 ? column.Width : 350;
                int top = 5;
                foreach (var field in column)
                {
                    var label = _controlFactory.CreateLabel(string.IsNullOrEmpty(field.Label) ? field.PropertyName : field.Label);
                    label.Left = left;
                    label.Top = top + 3;
                    var mapper = CreateMapper(field);
                    var control = mapper.Control;
                    control.Left = left + LabelWidth;
                    control.Top = top;
                    control.Width = columnWidth - LabelWidth - 25;
                    panelInfo.Panel.Controls.Add(label);
                    panelInfo.Panel.Controls.Add(control);
                    panelInfo.FieldInfos.Add(new PanelInfo.FieldInfo(field.PropertyName, label, mapper));
                    top += Math.Max(RowHeight, control.Height + 5);
                }
                left += columnWidth;
                height = Math.Max(height, top);
            }
            panelInfo.Panel.Width = left;
            panelInfo.Panel.Height = height + 5;
            panelInfo.Panel.MinimumSize = panelInfo.Panel.Size;
            return panelInfo;
        }

        private IControlMapper CreateMapper(UIFormField field)
        {
            bool readOnly = !field.Editable;
            if (field.MapperTypeName == "RelationshipComboBoxMapper")
            {
                return new RelationshipComboBoxMapper(_controlFactory.CreateComboBox(), field.PropertyName, readOnly, _controlFactory);
            }
            switch (field.ControlTypeName)
            {
                case "ComboBox":
                    return new LookupComboBoxMapper(_controlFactory.CreateComboBox(), field.PropertyName, readOnly, _controlFactory);
                case "CheckBox":
                    return new CheckBoxMapper(_controlFactory.CreateCheckBox(), field.PropertyName, readOnly, _controlFactory);
                default:
                    var numLines = field.Parameters["numLines"] as string;
                    var textBox = numLines == null ? _controlFactory.CreateTextBox() : _controlFactory.CreateTextBoxMultiLine(int.Parse(numLines));
                    return new TextBoxMapper(textBox, field.PropertyName, readOnly, _controlFactory);
            }
        }
    }

    /// <summary>A window that edits a business object with the panel of its ui form, and OK and Cancel buttons.</summary>
    public interface IDefaultBOEditorForm : IFormHabanero
    {
        IPanelInfo PanelInfo { get; }
    }
}
