/*
 * Runs the shared project generator tests against UITestProjectGenerator and adds a check of the
 * project file it writes. CreateProjectReadyToGenerate sets the BO, logic, UI and BO test project
 * names on the model solution. The generate test calls CreateRandomProjectFile for each of those
 * names before Generate. The assertion helper then expects the new Library project to reference
 * those projects, along with the Habanero and NUnit assemblies.
 */
using System;
using System.IO;
using FireStarter.CodeGeneration;
using NUnit.Framework;

namespace FireStarter.Test.CodeGeneration
{
    [TestFixture()]
    public class TestUITestProjectGenerator : TestProjectGeneratorBase
    {
        #region Overrides of TestProjectGeneratorBase

        protected override IProjectGenerator CreateProjectGenerator()
        {
            return new UITestProjectGenerator();
        }

        protected override IProjectGenerator CreateProjectReadyToGenerate()
        {
            UITestProjectGenerator testProjectGenerator = new UITestProjectGenerator();
            // CreateSolutionGenerator runs first so that the generator has its solution generator
            // and model solution before the project names are set on ModelSolution below.
            CreateSolutionGenerator(testProjectGenerator);
            testProjectGenerator.ProjectPath = GetRootedPath(Path.Combine(TEST_PROJECTS_FOLDER, GetRandomString()));
            testProjectGenerator.ProjectName = "TestProject.Test.UI";
            // Each name comes from GetRandomString; the generate test uses these names to create
            // the projects that the UI test project is expected to reference.
            testProjectGenerator.ModelSolution.BOProjectName = GetRandomString();
            testProjectGenerator.ModelSolution.LogicProjectName = GetRandomString();
            testProjectGenerator.ModelSolution.UIProjectName = GetRandomString();
            testProjectGenerator.ModelSolution.BOTestProjectName = GetRandomString();
            return testProjectGenerator;
        }

        #endregion

        /// <summary>
        /// Checks that the folder and project file exist, that the file reads as a Library project
        /// compiling Properties\AssemblyInfo.cs, and that it holds the project references plus
        /// Habanero Base, BO, DB and nunit.framework file references.
        /// </summary>
        private void AssertProjectGeneratedCorrectly(IProjectGenerator testProjectGenerator, ProjectFileManager boProjectFileManager, ProjectFileManager logicProjectFileManager, ProjectFileManager testBOProjectFileManager, ProjectFileManager uiProjectFileManager)
        {
            string habaneroReferencePathRelative = testProjectGenerator.SolutionGenerator.HabaneroReferencePath;
            // Hint paths are expected relative to the project, so the rooted Habanero path is
            // converted with Utilities.GetRelativePath against ProjectPath.
            habaneroReferencePathRelative = Utilities.GetRelativePath(habaneroReferencePathRelative, testProjectGenerator.ProjectPath);
            string projectFileName = testProjectGenerator.ProjectFileName;
            Assert.IsTrue(Directory.Exists(testProjectGenerator.ProjectPath));
            Assert.IsTrue(File.Exists(projectFileName));

            //Library project file
            ProjectFileManager testProjectFileManager = new ProjectFileManager(projectFileName, VisualStudioVersion.REGISTRY_VALUE_DEFAULT);
            Assert.AreEqual(OutputType.Library, testProjectFileManager.OutputType);
            string projectFileContents = File.ReadAllText(projectFileName);
            StringAssert.Contains(@"<Compile Include=""Properties\AssemblyInfo.cs"" />", projectFileContents);

            //Has references
            AssertHasProjectReference(projectFileContents, testProjectGenerator, boProjectFileManager);
            AssertHasProjectReference(projectFileContents, testProjectGenerator, uiProjectFileManager);
            if (logicProjectFileManager != null)
            {
            AssertHasProjectReference(projectFileContents, testProjectGenerator, logicProjectFileManager);
            }
            if (testBOProjectFileManager != null)
            {
            AssertHasProjectReference(projectFileContents, testProjectGenerator, testBOProjectFileManager);
            }
            // Each hint path is the relative Habanero folder, a backslash and the DLL name, e.g. a
            // relative folder ..\abc gives ..\abc\Habanero.Base.dll.
            AssertHasReference(projectFileContents, string.Format(@"{0}\Habanero.Base.dll", habaneroReferencePathRelative));
            AssertHasReference(projectFileContents, string.Format(@"{0}\Habanero.BO.dll", habaneroReferencePathRelative));
            AssertHasReference(projectFileContents, string.Format(@"{0}\Habanero.DB.dll", habaneroReferencePathRelative));
            AssertHasReference(projectFileContents, string.Format(@"{0}\nunit.framework.dll", habaneroReferencePathRelative));
        }

        [Test]
        public void TestCreateLogicProjectGenerator()
        {
            //---------------Execute Test ----------------------
            IProjectGenerator testProjectGenerator = CreateProjectGenerator();

            //---------------Test Result -----------------------
            Assert.IsNotNull(testProjectGenerator);
            // Only the runtime type is checked: the factory must return a UITestProjectGenerator.
            Assert.IsInstanceOf(typeof(UITestProjectGenerator), testProjectGenerator);
        }

        [Test]
        public void TestGenerate_Creates_ProjectFile_IfDoesNotExist()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            // CreateRandomProjectFile is called for each of the four names before Generate; the
            // managers it returns supply the paths, GUIDs and assembly names that the assertions
            // expect.
            ProjectFileManager boProjectFileManager = CreateRandomProjectFile(testProjectGenerator.ModelSolution.BOProjectName);
            ProjectFileManager logicProjectFileManager = CreateRandomProjectFile(testProjectGenerator.ModelSolution.LogicProjectName);
            ProjectFileManager uiProjectFileManager = CreateRandomProjectFile(testProjectGenerator.ModelSolution.UIProjectName);
            ProjectFileManager testBOProjectFileManager = CreateRandomProjectFile(testProjectGenerator.ModelSolution.BOTestProjectName);
            // The project file must be absent beforehand, so the assertions see only what Generate
            // wrote.
            Assert.IsFalse(File.Exists(testProjectGenerator.ProjectFileName));

            //---------------Execute Test ----------------------
            testProjectGenerator.Generate();

            //---------------Test Result -----------------------
            AssertProjectGeneratedCorrectly(testProjectGenerator, boProjectFileManager, logicProjectFileManager, testBOProjectFileManager, uiProjectFileManager);
        }

    }
}
