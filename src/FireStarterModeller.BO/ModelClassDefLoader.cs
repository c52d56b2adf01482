using System.Collections.Generic;
using System.IO;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Loads the class definitions of the domain-model business objects into the app.
    /// </summary>
    public static class ModelClassDefLoader
    {
        /// <summary>
        /// The name of the embedded resource that holds the class definitions
        /// </summary>
        public const string ResourceName = "FireStarterModeller.BO.FireStarterModellerClassDefs.xml";

        /// <summary>
        /// Adds the domain-model class definitions to <see cref="ClassDef.ClassDefs"/>, next to those already loaded
        /// (e.g. the database-schema class definitions, which the model's classes relate to).
        /// </summary>
        public static void LoadClassDefs()
        {
            // The definitions are added to the shared ClassDef.ClassDefs, and those already loaded
            // stay in place.
            ClassDef.ClassDefs.Add(GetLoadedClassDefs());
        }

        /// <summary>
        /// Gets the class definitions that are loaded from the embedded FireStarterModellerClassDefs.xml
        /// </summary>
        public static IEnumerable<IClassDef> GetLoadedClassDefs()
        {
            var classDefsLoader = new XmlClassDefsLoader(GetClassDefsXml(), new DtdLoader());
            return classDefsLoader.LoadClassDefs();
        }

        private static string GetClassDefsXml()
        {
            // The resource is read from the assembly that holds DMClass, so ResourceName must
            // match that assembly's embedded file name exactly.
            using (Stream stream = typeof (DMClass).Assembly.GetManifestResourceStream(ResourceName))
            {
                // A missing resource gives the loader an empty string instead of a null stream.
                if (stream == null) return "";
                return new StreamReader(stream).ReadToEnd();
            }
        }
    }
}
