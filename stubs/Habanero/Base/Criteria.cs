// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Habanero.Base
{
    /// <summary>A condition on the property values of business objects, used to find them.</summary>
    public class Criteria
    {
        public enum ComparisonOp { Equals, NotEquals, GreaterThan, LessThan, GreaterThanEqual, LessThanEqual, Like, Is, IsNot }
        public enum LogicalOp { And, Or, Not }

        private readonly string _propertyName;
        private readonly ComparisonOp _comparisonOp;
        private readonly object _value;
        private readonly Criteria _left;
        private readonly Criteria _right;
        private readonly LogicalOp _logicalOp;

        public Criteria(string propertyName, ComparisonOp comparisonOp, object value)
        {
            _propertyName = propertyName;
            _comparisonOp = comparisonOp;
            _value = value;
        }

        public Criteria(Criteria left, LogicalOp logicalOp, Criteria right)
        {
            _left = left;
            _logicalOp = logicalOp;
            _right = right;
        }

        public Criteria(LogicalOp logicalOp, Criteria criteria) : this(null, logicalOp, criteria) { }

        /// <summary>A criteria string; the stand-in reads only the empty one (no criteria: all objects).</summary>
        public static implicit operator Criteria(string criteria)
        {
            if (!string.IsNullOrEmpty(criteria))
            {
                throw new Exceptions.HabaneroDeveloperException("The stand-in reads no criteria strings: '" + criteria + "'.");
            }
            return null;
        }

        /// <summary>Criteria that match the objects with the given primary key's values.</summary>
        public static Criteria FromPrimaryKey(IPrimaryKey primaryKey)
        {
            Criteria criteria = null;
            foreach (var prop in primaryKey)
            {
                var propCriteria = new Criteria(prop.PropertyName, ComparisonOp.Equals, prop.Value);
                criteria = criteria == null ? propCriteria : new Criteria(criteria, LogicalOp.And, propCriteria);
            }
            return criteria;
        }

        public bool IsMatch(IBusinessObject bo)
        {
            if (_propertyName == null)
            {
                switch (_logicalOp)
                {
                    case LogicalOp.And: return _left.IsMatch(bo) && _right.IsMatch(bo);
                    case LogicalOp.Or: return _left.IsMatch(bo) || _right.IsMatch(bo);
                    default: return !_right.IsMatch(bo);
                }
            }
            var propValue = bo.GetPropertyValue(_propertyName);
            switch (_comparisonOp)
            {
                case ComparisonOp.Is: return propValue == null;
                case ComparisonOp.IsNot: return propValue != null;
                case ComparisonOp.Equals: return AreEqual(propValue, _value);
                case ComparisonOp.NotEquals: return !AreEqual(propValue, _value);
                case ComparisonOp.Like:
                    if (propValue == null || _value == null) return false;
                    var pattern = "^" + Regex.Escape(Convert.ToString(_value, CultureInfo.InvariantCulture)).Replace("%", ".*") + "$";
                    return Regex.IsMatch(Convert.ToString(propValue, CultureInfo.InvariantCulture), pattern, RegexOptions.IgnoreCase);
                default:
                    if (propValue == null || _value == null) return false;
                    int comparison = Comparer.Default.Compare(propValue, ConvertTo(_value, propValue.GetType()));
                    switch (_comparisonOp)
                    {
                        case ComparisonOp.GreaterThan: return comparison > 0;
                        case ComparisonOp.LessThan: return comparison < 0;
                        case ComparisonOp.GreaterThanEqual: return comparison >= 0;
                        default: return comparison <= 0;
                    }
            }
        }

        internal static bool AreEqual(object propValue, object value)
        {
            if (propValue == null || value == null) return propValue == null && value == null;
            if (propValue.Equals(value)) return true;
            return string.Equals(ValueKey(propValue), ValueKey(value), StringComparison.OrdinalIgnoreCase);
        }

        internal static string ValueKey(object value)
        {
            if (value == null) return "";
            if (value is Guid) return ((Guid) value).ToString("D");
            if (value is IBusinessObject) return ValueKey(((IBusinessObject) value).ID.GetAsValue());
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object ConvertTo(object value, Type type)
        {
            try
            {
                return type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return value;
            }
        }

        public override string ToString()
        {
            if (_propertyName == null)
            {
                return _left == null ? "NOT (" + _right + ")" : "(" + _left + ") " + _logicalOp.ToString().ToUpper() + " (" + _right + ")";
            }
            return _propertyName + " " + _comparisonOp + " '" + ValueKey(_value) + "'";
        }
    }

    /// <summary>The order in which business objects are sorted, made of property fields.</summary>
    public class OrderCriteria : IOrderCriteria
    {
        private readonly System.Collections.Generic.List<IOrderCriteriaField> _fields = new System.Collections.Generic.List<IOrderCriteriaField>();

        public class Field : IOrderCriteriaField
        {
            public Field(string propertyName, SortDirection sortDirection)
            {
                PropertyName = propertyName;
                SortDirection = sortDirection;
            }

            public string PropertyName { get; private set; }
            public SortDirection SortDirection { get; private set; }
        }

        /// <summary>Reads an order such as "Surname, Age DESC".</summary>
        public static OrderCriteria FromString(string orderCriteriaString)
        {
            var orderCriteria = new OrderCriteria();
            if (string.IsNullOrEmpty(orderCriteriaString)) return orderCriteria;
            foreach (var part in orderCriteriaString.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                var words = part.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
                var direction = words.Length > 1 && words[1].StartsWith("DESC", StringComparison.OrdinalIgnoreCase)
                    ? SortDirection.Descending : SortDirection.Ascending;
                orderCriteria.Add(words[0], direction);
            }
            return orderCriteria;
        }

        public IOrderCriteria Add(string field) { return Add(field, SortDirection.Ascending); }
        public IOrderCriteria Add(string field, SortDirection sortDirection) { return Add(new Field(field, sortDirection)); }

        public IOrderCriteria Add(IOrderCriteriaField orderCriteriaField)
        {
            _fields.Add(orderCriteriaField);
            return this;
        }

        public System.Collections.Generic.List<IOrderCriteriaField> Fields { get { return _fields; } }

        public int Compare<T>(T bo1, T bo2) where T : IBusinessObject
        {
            foreach (var field in _fields)
            {
                int comparison = Comparer.Default.Compare(bo1.GetPropertyValue(field.PropertyName), bo2.GetPropertyValue(field.PropertyName));
                if (comparison != 0) return field.SortDirection == SortDirection.Ascending ? comparison : -comparison;
            }
            return 0;
        }

        public int Compare(object x, object y) { return Compare((IBusinessObject) x, (IBusinessObject) y); }

        public override string ToString()
        {
            return string.Join(", ", _fields.Select(f => f.PropertyName + (f.SortDirection == SortDirection.Descending ? " DESC" : "")).ToArray());
        }
    }
}
