using System.Globalization;
using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// Edits a property from the information of the database column it is mapped to
    /// </summary>
    public class DBToDMPropertyUpdater : IDBToDMPropertyUpdater
    {
        /// <summary>
        /// The max length given to a string property whose column has no length (a negative data length)
        /// </summary>
        private const int DefaultMaxLength = 500;

        private readonly IDBTypeToDMPropertyTypeMapper _typeMapper;

        public DBToDMPropertyUpdater(IDBTypeToDMPropertyTypeMapper typeMapper)
        {
            _typeMapper = typeMapper;
        }

        /// <summary>
        /// Sets the property's name (if it has none), description, compulsory and auto-incrementing flags, whether
        /// its value is private (for a password column), its ordinal position (if it has none), its type and, for a
        /// string, the max length of its rule, from the column.
        /// </summary>
        public void UpdateValues(IDBColumn fromDBColumn, DMProperty toDMProperty)
        {
            // The name is filled only when empty, so a property that has been renamed keeps its
            // name.
            if (string.IsNullOrEmpty(toDMProperty.PropertyName)) toDMProperty.PropertyName = fromDBColumn.GetPropertyName();
            toDMProperty.Description = fromDBColumn.Comment;
            // An unknown (null) nullability gives a property that is not compulsory. The
            // auto-increment flag is set only when the column's value is true.
            toDMProperty.Compulsory = fromDBColumn.Nullable == false;
            toDMProperty.AutoIncrementing = fromDBColumn.IsAutoIncrementing == true;
            // Any column whose name holds "password" in any case, e.g. UserPassword, gets a
            // private value.
            toDMProperty.KeepValuePrivate = fromDBColumn.ColumnName != null
                                            && fromDBColumn.ColumnName.ToLowerInvariant().Contains("password");
            if (!toDMProperty.OrdinalPosition.HasValue) toDMProperty.OrdinalPosition = fromDBColumn.OrdinalPosition;
            toDMProperty.PropertyType = _typeMapper.GetDMPropertyType(fromDBColumn.DataType, fromDBColumn.DataLength);
            // This reads the type string just set from PropertyType, so the type must be assigned
            // first. A column with no data length leaves the rule as it is.
            if (toDMProperty.PropertyTypeString == DMPropertyType.PROP_TYPE_STRING && fromDBColumn.DataLength.HasValue)
            {
                // A negative length, e.g. -1, becomes 500.
                SetMaxLength(toDMProperty, fromDBColumn.DataLength < 0 ? DefaultMaxLength : fromDBColumn.DataLength.Value);
            }
        }

        private static void SetMaxLength(DMProperty dmProperty, int maxLength)
        {
            // The property's default rule is reused if it has one. Otherwise a new rule named
            // after the property is linked to it through its DMProperty.
            DMPropRule propRule = dmProperty.DefaultPropRule ?? new DMPropRule {DMProperty = dmProperty, PropRuleName = dmProperty.PropertyName};
            DMPropRuleParameter parameter = propRule.PropRuleParameters.Find(ruleParameter => ruleParameter.KeyName == "maxLength")
                                            ?? new DMPropRuleParameter {PropRule = propRule, KeyName = "maxLength"};
            // The invariant culture stores the length as plain digits whatever the current
            // culture.
            parameter.Value = maxLength.ToString(CultureInfo.InvariantCulture);
        }
    }
}
