// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.Util;

namespace Habanero.BO.ClassDefinition
{
    /// <summary>The definition of a property: its name, type, default, compulsory and read-write rules and its rules.</summary>
    public class PropDef : IPropDef
    {
        private Type _propertyType;

        public PropDef(string propertyName, string propertyTypeAssemblyName, string propertyTypeName,
                       PropReadWriteRule readWriteRule, string databaseFieldName, string defaultValueString,
                       bool compulsory, bool autoIncrementing)
        {
            PropertyName = propertyName;
            PropertyTypeAssemblyName = string.IsNullOrEmpty(propertyTypeAssemblyName) ? "System" : propertyTypeAssemblyName;
            TypeName = string.IsNullOrEmpty(propertyTypeName) ? "String" : propertyTypeName;
            ReadWriteRule = readWriteRule;
            DatabaseFieldName = string.IsNullOrEmpty(databaseFieldName) ? propertyName : databaseFieldName;
            DefaultValueString = defaultValueString;
            Compulsory = compulsory;
            AutoIncrementing = autoIncrementing;
            PropRules = new List<PropRule>();
        }

        public PropDef(string propertyName, Type propertyType, PropReadWriteRule readWriteRule, object defaultValue)
            : this(propertyName, propertyType.Namespace, propertyType.Name, readWriteRule, null, null, false, false)
        {
            _propertyType = propertyType;
            if (defaultValue != null) DefaultValueString = Convert.ToString(defaultValue, CultureInfo.InvariantCulture);
        }

        public string PropertyName { get; private set; }
        public string PropertyTypeAssemblyName { get; private set; }
        /// <summary>The type name as the class def gives it.</summary>
        public string TypeName { get; private set; }
        /// <summary>The full name of the property's type, e.g. System.Guid.</summary>
        public string PropertyTypeName { get { return PropertyType.FullName; } }
        public PropReadWriteRule ReadWriteRule { get; set; }
        public string DatabaseFieldName { get; set; }
        public string DefaultValueString { get; set; }
        public bool Compulsory { get; set; }
        public bool AutoIncrementing { get; set; }
        public int Length { get; set; }
        public string Description { get; set; }
        public bool KeepValuePrivate { get; set; }
        private string _displayName;
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(_displayName) ? PropertyName : _displayName; }
            set { _displayName = value; }
        }
        public IList<PropRule> PropRules { get; private set; }
        public ILookupList LookupList { get; set; }
        public ClassDef ClassDef { get; internal set; }

        public Type PropertyType
        {
            get { return _propertyType ?? (_propertyType = TypeLoader.LoadType(PropertyTypeAssemblyName, TypeName)); }
        }

        /// <summary>The value that a new object gets.</summary>
        public object DefaultValue
        {
            get
            {
                if (string.IsNullOrEmpty(DefaultValueString)) return null;
                if (PropertyType == typeof (DateTime))
                {
                    if (string.Equals(DefaultValueString, "Now", StringComparison.OrdinalIgnoreCase)) return DateTime.Now;
                    if (string.Equals(DefaultValueString, "Today", StringComparison.OrdinalIgnoreCase)) return DateTime.Today;
                }
                return ConvertValueToPropertyType(DefaultValueString);
            }
        }

        /// <summary>Converts a value to this property's type (from a string, a number, a business object...).</summary>
        public object ConvertValueToPropertyType(object value)
        {
            if (value == null || value is DBNull) return null;
            var type = PropertyType;
            if (type.IsInstanceOfType(value)) return value;
            if (value is IBusinessObject) return ConvertValueToPropertyType(((IBusinessObject) value).ID.GetAsValue());
            var text = value as string;
            if (text != null && text.Length == 0 && type != typeof (string)) return null;
            try
            {
                if (type == typeof (string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
                if (type == typeof (Guid)) return value is byte[] ? new Guid((byte[]) value) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
                if (type.IsEnum) return text != null ? Enum.Parse(type, text, true) : Enum.ToObject(type, value);
                if (type == typeof (bool) && text != null)
                {
                    var lower = text.Trim().ToLowerInvariant();
                    return lower == "true" || lower == "1" || lower == "yes" || lower == "y" || lower == "t";
                }
                if (type == typeof (TimeSpan)) return TimeSpan.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new HabaneroApplicationException(string.Format("The value '{0}' is not valid for the property '{1}' of type {2}.",
                                                                     value, PropertyName, type.Name), ex);
            }
        }

        /// <summary>Checks a value against the compulsory rule and the property rules.</summary>
        public bool IsValueValid(object value, ref string errorMessage)
        {
            if (Compulsory && (value == null || (value is string && ((string) value).Length == 0)))
            {
                errorMessage = string.Format("'{0}' is a compulsory field and has no value.", DisplayName);
                return false;
            }
            foreach (var rule in PropRules)
            {
                if (!rule.IsPropValueValid(DisplayName, value, ref errorMessage)) return false;
            }
            return true;
        }

        public override string ToString() { return PropertyName; }
    }

    /// <summary>The property definitions of a class, by name.</summary>
    public class PropDefCol : IPropDefCol
    {
        private readonly List<PropDef> _propDefs = new List<PropDef>();

        public void Add(PropDef propDef)
        {
            if (Contains(propDef.PropertyName))
            {
                throw new HabaneroDeveloperException("The property '" + propDef.PropertyName + "' is defined twice.",
                                                     "A property definition with the name '" + propDef.PropertyName + "' is already in the collection.");
            }
            _propDefs.Add(propDef);
        }

        void IPropDefCol.Add(IPropDef propDef) { Add((PropDef) propDef); }
        public bool Contains(IPropDef propDef) { return Contains(propDef.PropertyName); }
        public bool Contains(string propertyName) { return this[propertyName] != null; }

        public PropDef this[string propertyName]
        {
            get { return _propDefs.FirstOrDefault(def => string.Equals(def.PropertyName, propertyName, StringComparison.OrdinalIgnoreCase)); }
        }

        IPropDef IPropDefCol.this[string propertyName] { get { return this[propertyName]; } }
        public int Count { get { return _propDefs.Count; } }
        public IEnumerator<PropDef> GetEnumerator() { return _propDefs.GetEnumerator(); }
        IEnumerator<IPropDef> IEnumerable<IPropDef>.GetEnumerator() { return _propDefs.Cast<IPropDef>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A rule on the value of a property, set by parameters: minLength, maxLength, patternMatch
    /// (with patternMatchMessage) for text, min and max for numbers and dates.</summary>
    public class PropRule
    {
        public PropRule(string name, ErrorLevel errorLevel, IDictionary<string, object> parameters)
        {
            Name = name;
            ErrorLevel = errorLevel;
            Parameters = parameters ?? new Dictionary<string, object>();
        }

        public string Name { get; private set; }
        public ErrorLevel ErrorLevel { get; private set; }
        public IDictionary<string, object> Parameters { get; private set; }

        private string Parameter(string key)
        {
            object value;
            return Parameters.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }

        public bool IsPropValueValid(string displayName, object propValue, ref string errorMessage)
        {
            if (propValue == null) return true;
            var text = propValue as string;
            if (text != null)
            {
                var minLength = Parameter("minLength");
                var maxLength = Parameter("maxLength");
                if (minLength != null && text.Length < int.Parse(minLength, CultureInfo.InvariantCulture))
                {
                    errorMessage = string.Format("'{0}' must be at least {1} characters long.", displayName, minLength);
                    return false;
                }
                if (maxLength != null && text.Length > int.Parse(maxLength, CultureInfo.InvariantCulture))
                {
                    errorMessage = string.Format("'{0}' cannot be longer than {1} characters.", displayName, maxLength);
                    return false;
                }
                var pattern = Parameter("patternMatch");
                if (!string.IsNullOrEmpty(pattern) && !System.Text.RegularExpressions.Regex.IsMatch(text, pattern))
                {
                    errorMessage = Parameter("patternMatchMessage") ?? string.Format("'{0}' does not match the pattern '{1}'.", displayName, pattern);
                    return false;
                }
                return true;
            }
            var min = Parameter("min");
            var max = Parameter("max");
            if (min != null && Comparer.Default.Compare(propValue, Bound(min, propValue)) < 0)
            {
                errorMessage = string.Format("'{0}' cannot be less than {1}.", displayName, min);
                return false;
            }
            if (max != null && Comparer.Default.Compare(propValue, Bound(max, propValue)) > 0)
            {
                errorMessage = string.Format("'{0}' cannot be greater than {1}.", displayName, max);
                return false;
            }
            return true;
        }

        private static object Bound(string bound, object propValue)
        {
            if (propValue is DateTime) return DateTime.Parse(bound, CultureInfo.InvariantCulture);
            return Convert.ChangeType(decimal.Parse(bound, CultureInfo.InvariantCulture), propValue.GetType(), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A list of values that a property can take.</summary>
    public interface ILookupList
    {
        Dictionary<string, string> GetLookupList();
    }

    /// <summary>A lookup list of fixed items, display text to value.</summary>
    public class SimpleLookupList : ILookupList
    {
        private readonly Dictionary<string, string> _items;
        public SimpleLookupList(Dictionary<string, string> items) { _items = items; }
        public Dictionary<string, string> GetLookupList() { return _items; }
    }

    /// <summary>A lookup list of the business objects of a class.</summary>
    public class BusinessObjectLookupList : ILookupList
    {
        public BusinessObjectLookupList(string assemblyName, string className, string criteria, string sort)
        {
            AssemblyName = assemblyName;
            ClassName = className;
            Criteria = criteria;
            Sort = sort;
        }

        public string AssemblyName { get; private set; }
        public string ClassName { get; private set; }
        public string Criteria { get; private set; }
        public string Sort { get; private set; }

        public Dictionary<string, string> GetLookupList()
        {
            var classDef = ClassDef.ClassDefs[AssemblyName, ClassName];
            var items = new Dictionary<string, string>();
            if (classDef == null) return items;
            // The Criteria property is not passed on here, since null goes in its place, so every
            // object of the class is listed in sort order; Habanero's business-object lookup list
            // loads only the objects that match its criteria.
            foreach (var bo in BORegistry.DataAccessor.BusinessObjectLoader.GetBusinessObjectCollection(classDef, null, Sort))
            {
                var text = bo.ToString();
                if (!items.ContainsKey(text)) items.Add(text, Habanero.Base.Criteria.ValueKey(bo.ID.GetAsValue()));
            }
            return items;
        }
    }
}
