using System.Linq;
using FireStarter.Base;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// Converts the domain model to the class definitions of <see cref="Entity"/> objects (Entity_ClassName), and
    /// loads them (in place of earlier ones of the same classes) so that entities of the model's classes can be created.
    /// </summary>
    public class DMToEntityClassDefsConverter : IConverter<DMSolution, ClassDefCol>
    {
        /// <summary>
        /// Returns the entity class definitions of all the classes of the solution, after loading them.
        /// </summary>
        public ClassDefCol Convert(DMSolution solution)
        {
            // The solution goes through class-def XML so that Habanero's own loader builds the
            // definitions.
            string xml = new DMToEntityClassDefsXmlConverter().ConvertToXml(solution);
            ClassDefCol classDefs = new XmlClassDefsLoader(xml, new DtdLoader()).LoadClassDefs();
            foreach (ClassDef classDef in classDefs)
            {
                // Every entity class is named Entity, so the type parameter (the model class's
                // name) is what tells them apart.
                var loadedClassDef = ClassDef.ClassDefs.Cast<ClassDef>().FirstOrDefault(def => def.AssemblyName == classDef.AssemblyName
                    && def.ClassName == classDef.ClassName && def.TypeParameter == classDef.TypeParameter);
                // Removing before adding leaves the new definition in place of the earlier one,
                // not beside it.
                if (loadedClassDef != null) ClassDef.ClassDefs.Remove(loadedClassDef);
                ClassDef.ClassDefs.Add(classDef);
            }
            return classDefs;
        }
    }
}
