/*
 * Shared NUnit tests for project generators, run once for each concrete generator by the fixtures
 * that supply CreateProjectGenerator and CreateProjectReadyToGenerate. CreateSolutionGenerator
 * gives a ready generator a solution generator holding an unsaved valid model solution, a Habanero
 * reference path and a solution directory under TEST_PROJECTS_FOLDER; the fixture then adds the
 * project's own path and name. The failure tests clear one setting at a time and expect Generate
 * to name it in a PropertyMissingException. The remaining tests run Generate and inspect the
 * folders and the project file it writes, using the Assert helpers defined here.
 */
using System;
using System.IO;
using FireStarter.CodeGeneration;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarter.Test.CodeGeneration
{
    [TestFixture()]
    public abstract class TestProjectGeneratorBase : TestGeneratorBase
    {
        /// <summary>
        /// Returns a bare generator with nothing set, so the property tests can check that
        /// ProjectName and ProjectPath start out null.
        /// </summary>
        protected abstract IProjectGenerator CreateProjectGenerator();

        /// <summary>
        /// Returns a generator on which Generate is expected to succeed; each failure test clears
        /// exactly one of its settings, so every setting those tests touch must be filled in here.
        /// </summary>
        protected abstract IProjectGenerator CreateProjectReadyToGenerate();

        /// <summary>
        /// Attaches a solution generator and model solution to the given project generator; every
        /// CreateProjectReadyToGenerate override calls it before setting the project's own path and
        /// name.
        /// </summary>
        protected static void CreateSolutionGenerator(IProjectGenerator projectGenerator)
        {
            DMSolution dmSolution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            dmSolution.GenerationSettings = new GenerationSettings();
            ISolutionGenerator solutionGenerator = new SolutionGenerator();
            // The Habanero folder is a fresh name under the test projects folder, rooted by
            // GetRootedPath; the hint paths the assertions expect are derived from this value.
            solutionGenerator.HabaneroReferencePath = GetRootedPath(Path.Combine(TEST_PROJECTS_FOLDER, GetRandomString()));
            // The solution generator must be attached before the next lines, which reach it
            // through projectGenerator.SolutionGenerator and would throw NullReferenceException if
            // it were still null.
            projectGenerator.SolutionGenerator = solutionGenerator;
            projectGenerator.SolutionGenerator.SolutionDirectory = GetRootedPath(TEST_PROJECTS_FOLDER);
            // ModelSolution must be assigned before the following line can set its
            // ApplicationName.
            projectGenerator.SolutionGenerator.ModelSolution = dmSolution;
            projectGenerator.SolutionGenerator.ModelSolution.ApplicationName = TestUtilsCodeGen.GetRandomString();
        }

        /// <summary>
        /// Checks for a file reference: for "..\lib\Habanero.Base.dll" it expects &lt;Reference
        /// Include="Habanero.Base"&gt;, &lt;HintPath&gt;..\lib\Habanero.Base.dll&lt;/HintPath&gt;
        /// and a closing &lt;/Reference&gt;. Each piece is searched for separately in the whole
        /// text, not as one element.
        /// </summary>
        protected static void AssertHasReference(string projectFileContents, string assemblyFileName)
        {
            // GetFileNameWithoutExtension drops the folder and the ".dll", leaving the name used
            // in the Include attribute.
            string assemblyName = Path.GetFileNameWithoutExtension(assemblyFileName);
            StringAssert.Contains(string.Format("<Reference Include=\"{0}\">", assemblyName), projectFileContents);
            StringAssert.Contains(string.Format("<HintPath>{0}</HintPath>", assemblyFileName), projectFileContents);
            StringAssert.Contains("</Reference>", projectFileContents);
        }

        /// <summary>
        /// Counterpart of AssertHasReference: fails if either the Include element or the hint path
        /// appears anywhere in the text.
        /// </summary>
        protected static void AssertHasNotReference(string projectFileContents, string assemblyFileName)
        {
            string assemblyName = Path.GetFileNameWithoutExtension(assemblyFileName);
            Assert.IsFalse(projectFileContents.Contains(string.Format("<Reference Include=\"{0}\">", assemblyName)));
            Assert.IsFalse(projectFileContents.Contains(string.Format("<HintPath>{0}</HintPath>", assemblyFileName)));
        }

        /// <summary>
        /// Checks for a project-to-project reference whose path, GUID and assembly name all come
        /// from the referenced project's ProjectFileManager.
        /// </summary>
        protected static void AssertHasProjectReference(string projectFileContents, IProjectGenerator projectGenerator, ProjectFileManager referencedProjectFileManager)
        {
            // The expected Include path is computed by Utilities.GetRelativePath from the
            // referenced project file and this generator's ProjectPath.
            string pathToProject = Utilities.GetRelativePath(referencedProjectFileManager.ProjectFileName, projectGenerator.ProjectPath);
            // Format "B" wraps the GUID in braces with hyphens, and ToUpper capitalises its hex
            // digits. The expected text therefore has the form
            // {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}, and a lowercase GUID in the file would not
            // match, because Contains is case-sensitive.
            string projectGuidToUpper = referencedProjectFileManager.ProjectGuid.ToString("B").ToUpper();
            StringAssert.Contains(string.Format("<ProjectReference Include=\"{0}\">", pathToProject), projectFileContents);
            StringAssert.Contains(string.Format("<Project>{0}</Project>", projectGuidToUpper), projectFileContents);
            StringAssert.Contains(string.Format("<Name>{0}</Name>", referencedProjectFileManager.AssemblyName), projectFileContents);
            StringAssert.Contains("</ProjectReference>", projectFileContents);
        }

        /// <summary>
        /// Checks for a self-closing reference with no hint path, e.g. &lt;Reference
        /// Include="System.Data" /&gt;.
        /// </summary>
        protected static void AssertHasSystemReference(string projectFileContents, string assemblyName)
        {
            StringAssert.Contains(string.Format("<Reference Include=\"{0}\" />", assemblyName), projectFileContents);
        }

        [Test]
        public void TestProjectName()
        {
            string projectName = GetRandomString();
            IProjectGenerator testProjectGenerator = CreateProjectGenerator();
            // A fresh generator must start with no name, and the setter must then return the same
            // string it was given.
            Assert.IsNull(testProjectGenerator.ProjectName);
            testProjectGenerator.ProjectName = projectName;
            Assert.AreEqual(projectName, testProjectGenerator.ProjectName);
        }

        /// <summary>
        /// Each failure test starts from a fully ready generator and clears one setting, so the
        /// setting Generate reports should be that one; the expected PropertyName is its dotted
        /// path from the project generator.
        /// </summary>
        [Test]
        public void TestGenerate_Fails_SolutionGeneratorNotSet()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            testProjectGenerator.SolutionGenerator = null;
            Assert.IsNull(testProjectGenerator.SolutionGenerator);
            // Assert.Fail throws an NUnit assertion exception, which the catch below does not
            // take. The test therefore fails if Generate returns normally or throws any other
            // exception type.
            try
            {
                //---------------Execute Test ----------------------
                testProjectGenerator.Generate();

                //---------------Test Result -----------------------
                Assert.Fail("Expected to throw an PropertyMissingException");
            }
            catch (PropertyMissingException ex)
            {
                //---------------Test Result -----------------------
                Assert.AreEqual("SolutionGenerator", ex.PropertyName);
            }
        }

        [Test]
        public void TestGenerate_Fails_ProjectNameNotSet()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            // Same pattern as above, clearing only the project name.
            testProjectGenerator.ProjectName = null;
            Assert.IsNull(testProjectGenerator.ProjectName);
            try
            {
                //---------------Execute Test ----------------------
                testProjectGenerator.Generate();

                //---------------Test Result -----------------------
                Assert.Fail("Expected to throw an PropertyMissingException");
            }
            catch (PropertyMissingException ex)
            {
                //---------------Test Result -----------------------
                Assert.AreEqual("ProjectName", ex.PropertyName);
            }
        }

        [Test]
        public void TestGenerate_Fails_ProjectPathNotSet()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            testProjectGenerator.ProjectPath = null;
            Assert.IsNull(testProjectGenerator.ProjectPath);
            try
            {
                //---------------Execute Test ----------------------
                testProjectGenerator.Generate();

                //---------------Test Result -----------------------
                Assert.Fail("Expected to throw an PropertyMissingException");
            }
            catch (PropertyMissingException ex)
            {
                //---------------Test Result -----------------------
                Assert.AreEqual("ProjectPath", ex.PropertyName);
            }
        }

        /// <summary>
        /// The Habanero path lives on the solution generator, so the reported name carries the
        /// SolutionGenerator prefix.
        /// </summary>
        [Test]
        public void TestGenerate_Fails_HabaneroPathNotSet()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            testProjectGenerator.SolutionGenerator.HabaneroReferencePath = null;
            Assert.IsNull(testProjectGenerator.SolutionGenerator.HabaneroReferencePath);
            try
            {
                //---------------Execute Test ----------------------
                testProjectGenerator.Generate();

                //---------------Test Result -----------------------
                Assert.Fail("Expected to throw an PropertyMissingException");
            }
            catch (PropertyMissingException ex)
            {
                //---------------Test Result -----------------------
                Assert.AreEqual("SolutionGenerator.HabaneroReferencePath", ex.PropertyName);
            }
        }

        [Test]
        public void TestGenerate_Fails_ModelSolutionNotSet()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            // Clearing the model solution leaves the solution generator in place, so the reported
            // name is one level deep.
            testProjectGenerator.SolutionGenerator.ModelSolution = null;
            Assert.IsNull(testProjectGenerator.SolutionGenerator.ModelSolution);
            try
            {
                //---------------Execute Test ----------------------
                testProjectGenerator.Generate();

                //---------------Test Result -----------------------
                Assert.Fail("Expected to throw an PropertyMissingException");
            }
            catch (PropertyMissingException ex)
            {
                //---------------Test Result -----------------------
                Assert.AreEqual("SolutionGenerator.ModelSolution", ex.PropertyName);
            }
        }

        [Test]
        public void TestGenerate_Fails_ApplicationNameNotSet()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            // The reported name goes two levels down, through the solution generator and then the
            // model solution.
            testProjectGenerator.SolutionGenerator.ModelSolution.ApplicationName = null;
            Assert.IsNull(testProjectGenerator.SolutionGenerator.ModelSolution.ApplicationName);
            try
            {
                //---------------Execute Test ----------------------
                testProjectGenerator.Generate();

                //---------------Test Result -----------------------
                Assert.Fail("Expected to throw an PropertyMissingException");
            }
            catch (PropertyMissingException ex)
            {
                //---------------Test Result -----------------------
                Assert.AreEqual("SolutionGenerator.ModelSolution.ApplicationName", ex.PropertyName);
            }
        }

        [Test]
        public void TestProjectPath()
        {
            string projectPath = GetRandomString();
            IProjectGenerator testProjectGenerator = CreateProjectGenerator();
            // A bare generator must start with no path, and the setter must then return the string
            // it was given.
            Assert.IsNull(testProjectGenerator.ProjectPath);
            testProjectGenerator.ProjectPath = projectPath;
            Assert.AreEqual(projectPath, testProjectGenerator.ProjectPath);
        }

        [Test]
        public void TestHabaneroReferencePath()
        {
            string habaneroReferencePath = GetRandomString();
            IProjectGenerator testProjectGenerator = CreateProjectGenerator();
            // A new SolutionGenerator is attached first so the property has an object to live on;
            // it must start unset.
            testProjectGenerator.SolutionGenerator = new SolutionGenerator();
            Assert.IsNull(testProjectGenerator.SolutionGenerator.HabaneroReferencePath);
            testProjectGenerator.SolutionGenerator.HabaneroReferencePath = habaneroReferencePath;
            Assert.AreEqual(habaneroReferencePath, testProjectGenerator.SolutionGenerator.HabaneroReferencePath);
        }

        [Test]
        public void TestGenerate_Creates_ProjectFolder_IfDoesNotExist()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            // ProjectPath is a fresh name from GetRandomString, so the folder is expected not to
            // exist until Generate runs.
            Assert.IsFalse(Directory.Exists(testProjectGenerator.ProjectPath));

            //---------------Execute Test ----------------------
            testProjectGenerator.Generate();

            //---------------Test Result -----------------------
            Assert.IsTrue(Directory.Exists(testProjectGenerator.ProjectPath));
        }

        [Test]
        public void TestGenerate_DoesntChange_ExistingProjectFolderOrExtraContents()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            // The folder is created first because File.AppendAllText creates the file but not its
            // directory.
            Directory.CreateDirectory(testProjectGenerator.ProjectPath);
            // A file the generator knows nothing about is placed in the folder; after Generate,
            // both its existence and its exact text must be unchanged.
            string fileToCheck = Path.Combine(testProjectGenerator.ProjectPath, GetRandomString());
            string text = GetRandomString();
            File.AppendAllText(fileToCheck, text);
            Assert.IsTrue(Directory.Exists(testProjectGenerator.ProjectPath));
            Assert.IsTrue(File.Exists(fileToCheck));

            //---------------Execute Test ----------------------
            testProjectGenerator.Generate();

            //---------------Test Result -----------------------
            Assert.IsTrue(Directory.Exists(testProjectGenerator.ProjectPath));
            Assert.IsTrue(File.Exists(fileToCheck));
            Assert.AreEqual(text, File.ReadAllText(fileToCheck));
        }

        [Test]
        public void TestGenerate_Creates_AssemblyInfo_IfDoesNotExist()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            // The relative path uses a backslash and is combined onto ProjectPath; the file must
            // be absent beforehand, so its presence afterwards shows that Generate wrote it.
            string fileToCheck = Path.Combine(testProjectGenerator.ProjectPath, @"Properties\AssemblyInfo.cs");
            Assert.IsFalse(File.Exists(fileToCheck));
            
            //---------------Execute Test ----------------------
            testProjectGenerator.Generate();

            //---------------Test Result -----------------------
            Assert.IsTrue(Directory.Exists(testProjectGenerator.ProjectPath));
            Assert.IsTrue(File.Exists(fileToCheck));
        }

    }

    /// <summary>
    /// Runs the shared tests against BaseTestProjectGenerator, which is checked only for Habanero
    /// and NUnit file references and has no project references.
    /// </summary>
    [TestFixture()]
    public class TestBaseTestProjectGenerator : TestProjectGeneratorBase
    {
        #region Overrides of TestProjectGeneratorBase

        protected override IProjectGenerator CreateProjectGenerator()
        {
            return new BaseTestProjectGenerator();
        }

        /// <summary>
        /// Builds a ready BaseTestProjectGenerator: the solution generator first, then a fresh
        /// ProjectPath under the test folder and a fixed project name.
        /// </summary>
        protected override IProjectGenerator CreateProjectReadyToGenerate()
        {
            BaseTestProjectGenerator testProjectGenerator = new BaseTestProjectGenerator();
            CreateSolutionGenerator(testProjectGenerator);
            testProjectGenerator.ProjectPath = GetRootedPath(Path.Combine(TEST_PROJECTS_FOLDER, GetRandomString()));
            testProjectGenerator.ProjectName = "TestProject.Test.Base";
            return testProjectGenerator;
        }

        #endregion

        /// <summary>
        /// Verifies the output: the folder and project file exist, the file reads as a Library
        /// project that compiles Properties\AssemblyInfo.cs, and it references the Habanero Base,
        /// BO and DB assemblies and nunit.framework.
        /// </summary>
        private void AssertProjectGeneratedCorrectly(IProjectGenerator testProjectGenerator)
        {
            string habaneroReferencePathRelative = testProjectGenerator.SolutionGenerator.HabaneroReferencePath;
            // The rooted Habanero path is converted with Utilities.GetRelativePath against
            // ProjectPath; each expected HintPath is that result plus a backslash and the DLL
            // name.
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
            AssertHasReference(projectFileContents, string.Format(@"{0}\Habanero.Base.dll", habaneroReferencePathRelative));
            AssertHasReference(projectFileContents, string.Format(@"{0}\Habanero.BO.dll", habaneroReferencePathRelative));
            AssertHasReference(projectFileContents, string.Format(@"{0}\Habanero.DB.dll", habaneroReferencePathRelative));
            AssertHasReference(projectFileContents, string.Format(@"{0}\nunit.framework.dll", habaneroReferencePathRelative));
        }

        [Test]
        public void TestCreateBoProjectGenerator()
        {
            //---------------Execute Test ----------------------
            IProjectGenerator testProjectGenerator = CreateProjectGenerator();

            //---------------Test Result -----------------------
            Assert.IsNotNull(testProjectGenerator);
            // Only the runtime type of the factory result is checked.
            Assert.IsInstanceOf(typeof(BaseTestProjectGenerator), testProjectGenerator);
        }

        [Test]
        public void TestGenerate_Creates_ProjectFile_IfDoesNotExist()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            // The project file must not exist before Generate, so this test covers creating it,
            // not updating an existing one.
            Assert.IsFalse(File.Exists(testProjectGenerator.ProjectFileName));

            //---------------Execute Test ----------------------
            testProjectGenerator.Generate();

            //---------------Test Result -----------------------
            AssertProjectGeneratedCorrectly(testProjectGenerator);
        }

    }

    /// <summary>
    /// Runs the shared tests against LogicTestProjectGenerator, whose project file must also carry
    /// project references to the BO, logic and BO test projects.
    /// </summary>
    [TestFixture()]
    public class TestLogicTestProjectGenerator : TestProjectGeneratorBase
    {
        #region Overrides of TestProjectGeneratorBase

        protected override IProjectGenerator CreateProjectGenerator()
        {
            return new LogicTestProjectGenerator();
        }

        protected override IProjectGenerator CreateProjectReadyToGenerate()
        {
            LogicTestProjectGenerator testProjectGenerator = new LogicTestProjectGenerator();
            CreateSolutionGenerator(testProjectGenerator);
            testProjectGenerator.ProjectPath = GetRootedPath(Path.Combine(TEST_PROJECTS_FOLDER, GetRandomString()));
            testProjectGenerator.ProjectName = "TestProject.Test.Logic";
            // The BO, logic and BO test project names are set on the model solution so that the
            // generate test can create project files under the same names for the new project to
            // reference.
            testProjectGenerator.ModelSolution.BOProjectName = GetRandomString();
            testProjectGenerator.ModelSolution.LogicProjectName = GetRandomString();
            testProjectGenerator.ModelSolution.BOTestProjectName = GetRandomString();
            return testProjectGenerator;
        }

        #endregion

        /// <summary>
        /// Does the same checks as the base fixture, plus project references to the BO and logic
        /// projects, and to the BO test project when its manager is passed.
        /// </summary>
        private void AssertProjectGeneratedCorrectly(IProjectGenerator testProjectGenerator, ProjectFileManager boProjectFileManager, ProjectFileManager logicProjectFileManager, ProjectFileManager testBOProjectFileManager)
        {
            string habaneroReferencePathRelative = testProjectGenerator.SolutionGenerator.HabaneroReferencePath;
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
            AssertHasProjectReference(projectFileContents, testProjectGenerator, logicProjectFileManager);
            // The BO test reference is checked only when a manager is given; the generate test
            // below always passes one.
            if (testBOProjectFileManager != null)
            {
                AssertHasProjectReference(projectFileContents, testProjectGenerator, testBOProjectFileManager);
            }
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
            Assert.IsInstanceOf(typeof(LogicTestProjectGenerator), testProjectGenerator);
        }

        [Test]
        public void TestGenerate_Creates_ProjectFile_IfDoesNotExist()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator testProjectGenerator = CreateProjectReadyToGenerate();
            // CreateRandomProjectFile is called for each referenced name before Generate; the
            // managers it returns supply the file names, GUIDs and assembly names that the
            // assertions expect.
            ProjectFileManager boProjectFileManager = CreateRandomProjectFile(testProjectGenerator.ModelSolution.BOProjectName);
            ProjectFileManager logicProjectFileManager = CreateRandomProjectFile(testProjectGenerator.ModelSolution.LogicProjectName);
            ProjectFileManager testBOProjectFileManager = CreateRandomProjectFile(testProjectGenerator.ModelSolution.BOTestProjectName);
            // The project file must be absent beforehand, so the assertions see only what Generate
            // wrote.
            Assert.IsFalse(File.Exists(testProjectGenerator.ProjectFileName));

            //---------------Execute Test ----------------------
            testProjectGenerator.Generate();

            //---------------Test Result -----------------------
            AssertProjectGeneratedCorrectly(testProjectGenerator, boProjectFileManager, logicProjectFileManager, testBOProjectFileManager);
        }

    }
}
