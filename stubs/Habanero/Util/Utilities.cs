// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Habanero.Base.Exceptions;

namespace Habanero.Util
{
    /// <summary>Finds types by assembly (or namespace) and type name among the loaded assemblies.</summary>
    public static class TypeLoader
    {
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        /// <summary>The type, throwing if no loaded assembly holds it.</summary>
        public static Type LoadType(string assemblyName, string typeName)
        {
            var type = FindType(assemblyName, typeName);
            if (type == null)
            {
                throw new UnknownTypeNameException(string.Format("The type '{0}' in the assembly '{1}' could not be found.", typeName, assemblyName));
            }
            return type;
        }

        /// <summary>The type, or null if no loaded assembly holds it.</summary>
        public static Type FindType(string assemblyName, string typeName)
        {
            if (string.IsNullOrEmpty(typeName)) return null;
            var key = assemblyName + "|" + typeName;
            Type type;
            lock (_types)
            {
                if (_types.TryGetValue(key, out type) && type != null) return type;
            }
            var names = new List<string>();
            if (!string.IsNullOrEmpty(assemblyName) && !typeName.StartsWith(assemblyName + ".", StringComparison.Ordinal)) names.Add(assemblyName + "." + typeName);
            names.Add(typeName);
            type = names.Select(name => Type.GetType(name, false)).FirstOrDefault(t => t != null);
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (type == null && !string.IsNullOrEmpty(assemblyName))
            {
                var assembly = assemblies.FirstOrDefault(a => string.Equals(a.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase)) ?? TryLoad(assemblyName);
                if (assembly != null) type = names.Select(name => assembly.GetType(name, false)).FirstOrDefault(t => t != null);
            }
            if (type == null)
            {
                type = assemblies.SelectMany(a => names.Select(name => a.GetType(name, false))).FirstOrDefault(t => t != null);
            }
            lock (_types)
            {
                _types[key] = type;
            }
            return type;
        }

        private static Assembly TryLoad(string assemblyName)
        {
            try
            {
                return Assembly.Load(assemblyName);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>Helpers for strings.</summary>
    public static class StringUtilities
    {
        /// <summary>The Guid in braces, upper case.</summary>
        public static string GuidToUpper(Guid guid) { return guid.ToString("B").ToUpperInvariant(); }

        /// <summary>The English plural of a (Pascal-case) noun: Category - Categories, Address - Addresses, Person - People.</summary>
        public static string Pluralize(this string noun)
        {
            if (string.IsNullOrEmpty(noun)) return noun;
            if (noun.EndsWith("Person")) return noun.Substring(0, noun.Length - 6) + "People";
            if (noun.EndsWith("person")) return noun.Substring(0, noun.Length - 6) + "people";
            var lower = noun.ToLowerInvariant();
            if (lower.EndsWith("y") && !IsVowel(lower, lower.Length - 2)) return noun.Substring(0, noun.Length - 1) + "ies";
            if (lower.EndsWith("s") || lower.EndsWith("x") || lower.EndsWith("z") || lower.EndsWith("ch") || lower.EndsWith("sh")) return noun + "es";
            return noun + "s";
        }

        /// <summary>The English singular of a (Pascal-case) noun: Categories - Category, Addresses - Address, People - Person.</summary>
        public static string Singularize(this string noun)
        {
            if (string.IsNullOrEmpty(noun)) return noun;
            if (noun.EndsWith("People")) return noun.Substring(0, noun.Length - 6) + "Person";
            if (noun.EndsWith("people")) return noun.Substring(0, noun.Length - 6) + "person";
            var lower = noun.ToLowerInvariant();
            if (lower.EndsWith("ies") && lower.Length > 3) return noun.Substring(0, noun.Length - 3) + "y";
            if (lower.EndsWith("sses") || lower.EndsWith("xes") || lower.EndsWith("zes") || lower.EndsWith("ches") || lower.EndsWith("shes")) return noun.Substring(0, noun.Length - 2);
            if (lower.EndsWith("s") && !lower.EndsWith("ss") && !lower.EndsWith("us") && !lower.EndsWith("is")) return noun.Substring(0, noun.Length - 1);
            return noun;
        }

        private static bool IsVowel(string text, int index)
        {
            return index >= 0 && "aeiou".IndexOf(text[index]) >= 0;
        }
    }

    /// <summary>Helpers for dates.</summary>
    public static class DateTimeUtilities
    {
        /// <summary>Reads a date (or "Now" / "Today"), in the current or the invariant culture.</summary>
        public static bool TryParseDate(object value, out DateTime? result)
        {
            result = null;
            if (value == null) return false;
            if (value is DateTime)
            {
                result = (DateTime) value;
                return true;
            }
            var text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            if (string.Equals(text, "Now", StringComparison.OrdinalIgnoreCase)) result = DateTime.Now;
            else if (string.Equals(text, "Today", StringComparison.OrdinalIgnoreCase)) result = DateTime.Today;
            else
            {
                DateTime date;
                if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
                    && !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) return false;
                result = date;
            }
            return true;
        }
    }

    /// <summary>Helpers for reflection.</summary>
    public static class ReflectionUtilities
    {
        /// <summary>Sets a property of an object, even one with a non-public setter.</summary>
        public static void SetPropertyValue(object obj, string propertyName, object value)
        {
            var property = obj.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property == null)
            {
                throw new HabaneroDeveloperException("The property '" + propertyName + "' does not exist on '" + obj.GetType().Name + "'.", "");
            }
            property.SetValue(obj, value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, null, null);
        }
    }
}
