using System;
using System.Linq;
using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// Finds the domain model objects that database schema objects were imported into, through the model's
    /// Mapped... properties (e.g. <see cref="DMClass.MappedTableID"/>), and the property names that columns give.
    /// </summary>
    public static class DBToDMMappingExtensions
    {
        /// <summary>
        /// Returns the class that the table is mapped to, or null
        /// </summary>
        public static DMClass GetMappedDMClass(this IDBTable dbTable)
        {
            // The lookup goes through the table's relationship named "MappedDMClass" and gives
            // null when no class is mapped.
            return dbTable.Relationships.GetRelatedObject<DMClass>("MappedDMClass");
        }

        /// <summary>
        /// Returns the class mapped to the foreign key's parent table (the table the key points to), or null
        /// </summary>
        public static IDMClass ParentDMClass(this DBForeignKey dbForeignKey)
        {
            // A key with no parent table gives null rather than throwing.
            return dbForeignKey.ParentTable == null ? null : dbForeignKey.ParentTable.GetMappedDMClass();
        }

        /// <summary>
        /// Returns the class mapped to the foreign key's related table (the table the key is in), or null
        /// </summary>
        public static IDMClass RelatedDMClass(this DBForeignKey dbForeignKey)
        {
            return dbForeignKey.RelatedTable == null ? null : dbForeignKey.RelatedTable.GetMappedDMClass();
        }

        /// <summary>
        /// Returns the relationship that the foreign key is mapped to, or null
        /// </summary>
        public static DMRelationship GetMappedDMRelationship(this DBForeignKey dbForeignKey)
        {
            return dbForeignKey.Relationships.GetRelatedObject<DMRelationship>("MappedDMRelationship");
        }

        /// <summary>
        /// Returns the unique constraint that the key is mapped to, or null
        /// </summary>
        public static DMUniqueConstraint GetMappedDMUniqueConstraint(this DBKey dbKey)
        {
            return dbKey.Relationships.GetRelatedObject<DMUniqueConstraint>("MappedDMUniqueConstraint");
        }

        /// <summary>
        /// Returns the property that the column is mapped to, or null
        /// </summary>
        public static DMProperty GetMappedDMProperty(this IDBColumn dbColumn)
        {
            return dbColumn.Relationships.GetRelatedObject<DMProperty>("MappedDMProperty");
        }

        /// <summary>
        /// Returns the property of the class that is mapped to the column: by the column's ID, else by its name
        /// </summary>
        public static DMProperty FindBOProperty(this IDBColumn dbColumn, DMClass dmClass)
        {
            // The ID match is tried first, so a renamed column still finds its property. HasValue
            // stops a property with no mapped ID from matching a column whose ID is null, since
            // null == null is true for nullables. The name fallback ignores case and returns the
            // first match.
            return dmClass.Properties.Find(property => property.MappedDBColumnID.HasValue && property.MappedDBColumnID == dbColumn.ColumnID)
                   ?? dmClass.Properties.Find(property => string.Equals(property.MappedDBColumnName, dbColumn.ColumnName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the name that a property imported from the column gets: the column name without white space
        /// and with each word that an underscore or hyphen starts in capitals, e.g. FieldName for field_name
        /// </summary>
        public static string GetPropertyName(this IDBColumn dbColumn)
        {
            return ToPropertyName(dbColumn.ColumnName);
        }

        /// <summary>
        /// Returns the name that a property imported from the key column's column gets
        /// </summary>
        public static string GetPropertyName(this DBKeyColumn dbKeyColumn)
        {
            return ToPropertyName(dbKeyColumn.ColumnName);
        }

        /// <summary>
        /// Returns the name of the property mapped to the parent column, or else the name that it would be imported as
        /// </summary>
        public static string GetParentPropertyName(this DBForeignKeyColumn dbForeignKeyColumn)
        {
            return GetPropertyName(dbForeignKeyColumn.ParentColumn, dbForeignKeyColumn.ParentColumnName);
        }

        /// <summary>
        /// Returns the name of the property mapped to the related column, or else the name that it would be imported as
        /// </summary>
        public static string GetRelatedPropertyName(this DBForeignKeyColumn dbForeignKeyColumn)
        {
            return GetPropertyName(dbForeignKeyColumn.RelatedColumn, dbForeignKeyColumn.RelatedColumnName);
        }

        private static string GetPropertyName(DBColumn dbColumn, string columnName)
        {
            // A mapped property's own name wins over the column-derived one. This keeps names
            // matching relationship properties after a property is renamed.
            DMProperty property = dbColumn == null ? null : dbColumn.GetMappedDMProperty();
            return property != null ? property.PropertyName : ToPropertyName(columnName);
        }

        private static string ToPropertyName(string columnName)
        {
            // A null column name gives a null property name.
            if (columnName == null) return null;
            // Separators in a row or at either end give empty entries that are dropped, so word[0]
            // always exists. A name made only of separators gives an empty string.
            string[] words = columnName.Split(new[] {' ', '\t', '_', '-'}, StringSplitOptions.RemoveEmptyEntries);
            // Only the first letter of each word changes. "order_line-id" gives OrderLineId, while
            // "ID_no" gives IDNo.
            return string.Concat(words.Select(word => char.ToUpper(word[0]) + word.Substring(1)).ToArray());
        }
    }
}
