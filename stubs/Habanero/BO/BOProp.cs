// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO.ClassDefinition;

namespace Habanero.BO
{
    /// <summary>A property value of a business object, with the value it had when last persisted.</summary>
    public class BOProp : IBOProp
    {
        private readonly PropDef _propDef;
        private readonly BusinessObject _businessObject;
        private object _value;
        private object _persistedValue;

        public event EventHandler<BOPropEventArgs> Updated;

        public BOProp(PropDef propDef, BusinessObject businessObject)
        {
            _propDef = propDef;
            _businessObject = businessObject;
            _value = _persistedValue = propDef.DefaultValue;
        }

        public string PropertyName { get { return _propDef.PropertyName; } }
        public IPropDef PropDef { get { return _propDef; } }
        internal PropDef PropDefInternal { get { return _propDef; } }
        public Type PropertyType { get { return _propDef.PropertyType; } }
        public string DisplayName { get { return _propDef.DisplayName; } }
        public IBusinessObject BusinessObject { get { return _businessObject; } }
        public object PersistedPropertyValue { get { return _persistedValue; } }
        public bool IsDirty { get { return !Equals(_value, _persistedValue); } }
        public string PropertyValueString { get { return _value == null ? "" : Criteria.ValueKey(_value); } }

        /// <summary>The value; setting it (converted to the property's type) notifies the object and its relationships.</summary>
        public object Value
        {
            get { return _value; }
            set { ChangeValue(_propDef.ConvertValueToPropertyType(value)); }
        }

        public bool IsValid
        {
            get
            {
                string message = null;
                return _propDef.IsValueValid(_value, ref message);
            }
        }

        public string InvalidReason
        {
            get
            {
                string message = "";
                return _propDef.IsValueValid(_value, ref message) ? "" : message;
            }
        }

        private void ChangeValue(object newValue)
        {
            if (Equals(newValue, _value)) return;
            var oldValue = _value;
            _value = newValue;
            if (_businessObject != null) _businessObject.OnPropertyChanged(this, oldValue);
            if (Updated != null) Updated(this, new BOPropEventArgs(this));
        }

        internal void InitialiseValue(object value)
        {
            _value = _persistedValue = _propDef.ConvertValueToPropertyType(value);
        }

        internal void RestorePersistedValue() { ChangeValue(_persistedValue); }
        /// <summary>Makes the current value the persisted one.</summary>
        public void BackupPropValue() { _persistedValue = _value; }

        public override string ToString() { return PropertyValueString; }
    }

    /// <summary>The properties of a business object, by name (any case).</summary>
    public class BOPropCol : IBOPropCol
    {
        private readonly List<IBOProp> _props = new List<IBOProp>();
        private readonly Dictionary<string, IBOProp> _byName = new Dictionary<string, IBOProp>(StringComparer.OrdinalIgnoreCase);

        public void Add(IBOProp prop)
        {
            _props.Add(prop);
            _byName[prop.PropertyName] = prop;
        }

        public IBOProp this[string propName]
        {
            get
            {
                IBOProp prop;
                if (propName == null || !_byName.TryGetValue(propName, out prop))
                {
                    var className = _props.Count == 0 || _props[0].BusinessObject == null ? "" : _props[0].BusinessObject.ClassDef.ClassName;
                    throw new InvalidPropertyNameException(string.Format(
                        "The given property name '{0}' does not exist in the collection of properties for the class '{1}'.", propName, className));
                }
                return prop;
            }
        }

        public bool Contains(string propName) { return propName != null && _byName.ContainsKey(propName); }
        public int Count { get { return _props.Count; } }
        public IEnumerator<IBOProp> GetEnumerator() { return _props.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The persistence status of a business object.</summary>
    public class BOStatus : IBOStatus
    {
        private readonly BusinessObject _businessObject;

        public BOStatus(BusinessObject businessObject) { _businessObject = businessObject; }

        public bool IsNew { get; internal set; }
        public bool IsDirty { get; internal set; }
        public bool IsDeleted { get; internal set; }
        public bool IsEditing { get; internal set; }
        public IBusinessObject BusinessObject { get { return _businessObject; } }

        public bool IsValid()
        {
            string message;
            return IsValid(out message);
        }

        /// <summary>Whether every property is valid and no error-level rule is broken.</summary>
        public bool IsValid(out string message)
        {
            var messages = new List<string>();
            if (_businessObject.Props != null)
            {
                messages.AddRange(_businessObject.Props.Where(prop => !prop.IsValid).Select(prop => prop.InvalidReason));
            }
            string customRuleErrors;
            if (!_businessObject.AreCustomRulesValidInternal(out customRuleErrors))
            {
                messages.Add(string.IsNullOrEmpty(customRuleErrors) ? "A rule of '" + _businessObject.ClassDef.ClassName + "' is broken." : customRuleErrors);
            }
            message = string.Join(Environment.NewLine, messages.ToArray());
            return messages.Count == 0;
        }

        public string IsValidMessage
        {
            get
            {
                string message;
                IsValid(out message);
                return message;
            }
        }

        /// <summary>Whether any rule of warning or suggestion level is broken.</summary>
        public bool HasWarnings(out IList<IBOError> warnings)
        {
            warnings = _businessObject.BusinessObjectRules
                .Where(rule => rule.ErrorLevel != ErrorLevel.Error && !rule.IsValid(_businessObject))
                .Select(rule => (IBOError) new BOError(rule.Message, rule.ErrorLevel) {BusinessObject = _businessObject})
                .ToList();
            return warnings.Count > 0;
        }
    }

    /// <summary>The values of a key of a business object.</summary>
    public class BOKey : IBOKey
    {
        private readonly List<IBOProp> _props;

        public BOKey(KeyDef keyDef, IEnumerable<IBOProp> props)
        {
            KeyDef = keyDef;
            _props = props.ToList();
        }

        public KeyDef KeyDef { get; private set; }
        public string KeyName { get { return KeyDef.KeyName; } }
        public int Count { get { return _props.Count; } }
        public IBOProp this[int index] { get { return _props[index]; } }
        public IBOProp this[string propName] { get { return _props.FirstOrDefault(p => string.Equals(p.PropertyName, propName, StringComparison.OrdinalIgnoreCase)); } }

        /// <summary>Whether any value of the key is null.</summary>
        public bool HasNullValue { get { return _props.Any(p => p.Value == null); } }

        /// <summary>The key's values as criteria.</summary>
        public Criteria GetCriteria()
        {
            Criteria criteria = null;
            foreach (var prop in _props)
            {
                var propCriteria = new Criteria(prop.PropertyName, Criteria.ComparisonOp.Equals, prop.Value);
                criteria = criteria == null ? propCriteria : new Criteria(criteria, Criteria.LogicalOp.And, propCriteria);
            }
            return criteria;
        }

        public IEnumerator<IBOProp> GetEnumerator() { return _props.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString()
        {
            if (_props.Count == 1) return _props[0].PropertyValueString;
            return string.Join(";", _props.Select(p => p.PropertyName + "=" + p.PropertyValueString).ToArray());
        }
    }

    /// <summary>The primary key of a business object.</summary>
    public class BOPrimaryKey : BOKey, IPrimaryKey
    {
        public BOPrimaryKey(PrimaryKeyDef keyDef, IEnumerable<IBOProp> props) : base(keyDef, props) { }

        public Guid ObjectID
        {
            get { return Count > 0 && this[0].BusinessObject != null ? ((BusinessObject) this[0].BusinessObject).ObjectID : Guid.Empty; }
        }

        public object GetAsValue() { return Count == 1 ? this[0].Value : ToString(); }

        public Guid GetAsGuid()
        {
            var value = GetAsValue();
            return value is Guid ? (Guid) value : ObjectID;
        }

        public override bool Equals(object obj)
        {
            var other = obj as IPrimaryKey;
            return other != null && other.Count == Count && ToString() == other.ToString();
        }

        public override int GetHashCode() { return ToString().GetHashCode(); }
    }

    /// <summary>The owner's values of a relationship's key, as criteria on the related class.</summary>
    public class RelKey : IRelKey
    {
        private readonly RelKeyDef _relKeyDef;
        private readonly IBOPropCol _ownerProps;

        public RelKey(RelKeyDef relKeyDef, IBOPropCol ownerProps)
        {
            _relKeyDef = relKeyDef;
            _ownerProps = ownerProps;
        }

        public bool HasRelatedObject()
        {
            return _relKeyDef.Cast<IRelPropDef>().All(def => _ownerProps[def.OwnerPropertyName].Value != null);
        }

        public Criteria Criteria
        {
            get
            {
                Criteria criteria = null;
                foreach (var relPropDef in _relKeyDef)
                {
                    var propCriteria = new Criteria(relPropDef.RelatedClassPropName, Criteria.ComparisonOp.Equals,
                                                    _ownerProps[relPropDef.OwnerPropertyName].Value);
                    criteria = criteria == null ? propCriteria : new Criteria(criteria, Criteria.LogicalOp.And, propCriteria);
                }
                return criteria;
            }
        }
    }
}
