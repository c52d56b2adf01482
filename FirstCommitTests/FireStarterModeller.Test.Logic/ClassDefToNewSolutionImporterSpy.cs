/*
 * Subclasses ClassDefToNewSolutionImporter for tests. It exposes the protected TempSolution, the
 * progress event raiser and the static UpdateSolutionNames step, and it overrides GetClassDefXML
 * to return fixed XML. Every Call member works on the same TempSolution that the base importer
 * holds, so a test can act on that one solution and then inspect it.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Microsoft.Practices.Unity;

namespace FireStarterModeller.Test.Logic
{
    public class ClassDefToNewSolutionImporterSpy : ClassDefToNewSolutionImporter
    {
        public ClassDefToNewSolutionImporterSpy(IUnityContainer iocContainer, string filename)
            : base(iocContainer, filename)
        {
        }

        public DMSolution CallTempSolutionGetter
        {
            get { return TempSolution; }
        }

        public void CallOnImportProgressChanged(int progressPercentage)
        {
            OnImportProgressChanged(progressPercentage);
        }

        public void CallUpdateSolutionNames()
        {
            ClassDefToSolutionImporter.UpdateSolutionNames(TempSolution);
        }

        /// <summary>
        /// The XML holds one class, ComputerPart, in assembly Replace_it.BO. The class is keyed on
        /// a compulsory Guid ComputerPartID and has a Description property whose rule caps its
        /// length at 500.
        /// </summary>
        protected override string GetClassDefXML()
        {
            return @"
									<classes>
										  <class name=""ComputerPart"" assembly=""Replace_it.BO"" displayName=""Computer Part"">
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
    }
}
