/*
 * Maps a database type name, with an optional length, to a DMPropertyType. A fixed table built at
 * construction pairs type names with an assembly name and a .NET type name. GetDMPropertyType
 * picks an entry from that table and hands it to the IPropertyTypeStorer, which supplies the
 * actual property type object.
 */
using System;
using System.Collections.Generic;
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    public class DBTypeToDMPropertyTypeMapper : IDBTypeToDMPropertyTypeMapper
    {
        private readonly IPropertyTypeStorer _propertyTypeStorer;
        /// <summary>
        /// Keys use the default string comparer, so lookups are case-sensitive: "varchar" finds no
        /// entry.
        /// </summary>
        private readonly Dictionary<string, TypeDetail> _typeMappings;

        public DBTypeToDMPropertyTypeMapper(IPropertyTypeStorer propertyTypeStorer)
        {
            _propertyTypeStorer = propertyTypeStorer;
            _typeMappings = new Dictionary<string, TypeDetail>();
            SetupDefaultTypeMappings();
        }

        private void SetupDefaultTypeMappings()
        {
            AddTypeMapping("INTEGER", "System", "Int32");
            AddTypeMapping("BIT", "System", "Boolean");
            AddTypeMapping("TIMESTAMP", "System", "DateTime");
            AddTypeMapping("BINARY", "System", "Byte[]");
            AddTypeMapping("VARBINARY", "System", "Byte[]");
            AddTypeMapping("DATETIME", "System", "DateTime");
            AddTypeMapping("DECIMAL", "System", "Decimal");
            AddTypeMapping("NUMERIC", "System", "Decimal");
            AddTypeMapping("DOUBLE", "System", "Double");
            AddTypeMapping("VARCHAR", "System", "String");
            AddTypeMapping("SMALLINT", "System", "Int16");
            AddTypeMapping("BIGINT", "System", "Int64");
            AddTypeMapping("TINYINT", "System", "Byte");
            // Length-qualified keys such as TINYINT(1) take precedence over the plain TINYINT
            // entry when GetDMPropertyType is given that length.
            AddTypeMapping("TINYINT(1)", "System", "Boolean");
            AddTypeMapping("TINYINT(-1)", "System", "Boolean");
            AddTypeMapping("SINGLE", "System", "Single");
            AddTypeMapping("TEXT", "System", "String");
            AddTypeMapping("CHAR", "System", "String");
            AddTypeMapping("LONGVARBINARY", "System", "Byte[]");
            AddTypeMapping("MEDIUMTEXT", "System", "String");
            AddTypeMapping("LONGTEXT", "System", "String");
            AddTypeMapping("TIME", "System", "TimeSpan");
            AddTypeMapping("UNIQUEIDENTIFIER", "System", "Guid");

        }

        private void AddTypeMapping(string universalDataTypeName, string assemblyName, string typeName)
        {
            // Dictionary.Add throws on a duplicate key, so each type name can be registered only
            // once.
            _typeMappings.Add(universalDataTypeName, new TypeDetail(assemblyName, typeName));
        }

        public DMPropertyType GetDMPropertyType(string universalDataTypeName, int? dataLength)
        {
            TypeDetail typeDetail = null;
            // For example, ("TINYINT", 1) looks up "TINYINT(1)" and yields Boolean, while
            // ("TINYINT", 4) misses on "TINYINT(4)" and falls through to "TINYINT", yielding Byte.
            if (dataLength != null)
            {
                string typeName = universalDataTypeName + "(" + dataLength + ")";
                _typeMappings.TryGetValue(typeName, out typeDetail);
            }
            // A null or empty type name defaults to System.String; this check also keeps a null
            // name from reaching TryGetValue, which would throw.
            if (typeDetail == null && string.IsNullOrEmpty(universalDataTypeName))
            {
                typeDetail = new TypeDetail("System", "String");
            }
            if (typeDetail == null) _typeMappings.TryGetValue(universalDataTypeName, out typeDetail);
            if (typeDetail != null)
            {
              return _propertyTypeStorer.GetDMPropertyType(typeDetail.AssemblyName, typeDetail.TypeName);
            }
            // An unknown type name yields null rather than an exception.
            return null;
        }
        internal class TypeDetail
        {
            public string AssemblyName { get; set; }

            public string TypeName { get; set; }

            public TypeDetail(string assemblyName, string typeName)
            {
                AssemblyName = assemblyName;
                TypeName = typeName;
            }
        }

    }
}
