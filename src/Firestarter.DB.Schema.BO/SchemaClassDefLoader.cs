using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Firestarter.DB.Schema.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;

namespace Firestarter.DB.Schema.BO
{
    /// <summary>
    /// Manages the loading of classdef definition XML into the app.
    /// </summary>
    public static class SchemaClassDefLoader
    {
        /// <summary>
        /// Loads the class definitions, clearing out any existing ones.
        /// </summary>
        public static void LoadClassDefs()
        {
            // Clearing first makes this a replacement of every registered class definition
            // process-wide, not an addition.
            ClassDef.ClassDefs.Clear();
            var loaded = GetLoadedClassDefs();
            ClassDef.ClassDefs.Add(loaded);
        }

        /// <summary>
        /// Gets the class definitions that are loaded from the DBSchemaClassDefs.xml file embedded
        /// as a resource in the Firestarter.DB.Schema.BO namespace
        /// </summary>
        /// <returns>The class definitions</returns>
        public static IEnumerable<IClassDef> GetLoadedClassDefs()
        {
            var defClassDefLoader = new DtdLoader();
            var classDefsLoader = new XmlClassDefsLoader(GetClassDefsXml(), defClassDefLoader);
            var classDefCol = classDefsLoader.LoadClassDefs();
            return classDefCol;
        }

        private static string GetClassDefsXml()
        {
            // The lookup uses DBTable's assembly and the full resource name; renaming the file or
            // namespace, or moving DBTable to another assembly, breaks it.
            Stream stream = typeof (DBTable).Assembly.GetManifestResourceStream("Firestarter.DB.Schema.BO.DBSchemaClassDefs.xml");
            if (stream != null)
            {
                var reader = new StreamReader(stream);
                return reader.ReadToEnd();
            }
            // A missing resource yields an empty string, not null, and that is passed on to the
            // XML loader.
            return "";
        }
    }
}
