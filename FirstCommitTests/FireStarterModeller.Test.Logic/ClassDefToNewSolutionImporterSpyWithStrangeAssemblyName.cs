/*
 * Subclasses ClassDefToNewSolutionImporter with the same ComputerPart XML as
 * ClassDefToNewSolutionImporterSpy, except that the class's assembly is Replace_it.BOL. Each Call
 * method runs a single protected or static import step against the importer's TempSolution. A test
 * can therefore invoke loading, renaming, processing and marking assemblies for delete one at a
 * time, and check the solution between calls.
 */
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Microsoft.Practices.Unity;

namespace FireStarterModeller.Test.Logic
{
    public class ClassDefToNewSolutionImporterSpyWithStrangeAssemblyName : ClassDefToNewSolutionImporter
    {
        public ClassDefToNewSolutionImporterSpyWithStrangeAssemblyName(IUnityContainer iocContainer, string filename)
            : base(iocContainer, filename)
        {
        }

        protected override string GetClassDefXML()
        {
            return @"
									<classes>
										  <class name=""ComputerPart"" assembly=""Replace_it.BOL"" displayName=""Computer Part"">
											<property name=""ComputerPartID"" type=""Guid"" readWriteRule=""WriteNew"" compulsory=""true"" />
											<property name=""Description"">
											  <rule name=""Description"">
												<add key=""maxLength"" value=""500"" />
											  </rule>
											</property>
											<primaryKey>
											  <prop name=""ComputerPartID"" />
											</primaryKey>
										  </class>
										</classes>";
        }

        public DMSolution CallLoadClassDefsToSolutionForImport()
        {
            // Loads the XML classes into TempSolution, then returns that same instance so the test
            // can inspect what the load added.
            LoadClassDefsToSolutionForImport(TempSolution);
            return TempSolution;
        }

        public void CallUpdateSolutionNames()
        {
            ClassDefToSolutionImporter.UpdateSolutionNames(TempSolution);
        }

        public void CallProcessLoadedSolution(IUnityContainer container)
        {
            ClassDefToSolutionImporter.ProcessLoadedSolution(TempSolution,container);
        }

        public void CallMarkAllSolutionAssembliesForDelete()
        {
            ClassDefToSolutionImporter.MarkAllSolutionAssembliesForDelete(TempSolution);
        }
    }
}
