/*
 * Exercises BOTestProjectGenerator through the IProjectGenerator interface. Each test builds a
 * generator with CreateProjectReadyToGenerate, optionally swaps in a one-class model from
 * CreateDMSolution, calls Generate, and then checks which files exist under ProjectPath. Per-class
 * output is steered by two DMClass flags, GenerateCode and NeedsRegeneration. The active tests
 * expect the Test{class}.cs pair to be absent when GenerateCode is false and present when it is
 * true, with NeedsRegeneration reading false after every Generate. AssertProjectGeneratedCorrectly
 * reads back the written project file and checks its output type, compile item and references.
 */
using System;
using FireStarter.CodeGeneration;
using FireStarter.Base;
using FireStarterModeller.BO;
using Habanero.Base;
using NUnit.Framework;
using Habanero.Base.Exceptions;
using Habanero.Base.Logging;
using Habanero.Testability;
using Rhino.Mocks;
using System.IO;

namespace FireStarter.Test.CodeGeneration
{
    /// <summary>
    /// Gets the path, random-name, project-file and reference-assertion helpers it calls from
    /// TestProjectGeneratorBase, and supplies that base with its two generator factories.
    /// </summary>
    public class TestBOTestProjectGenerator : TestProjectGeneratorBase
    {
        /// <summary>
        /// Returns a bare generator with no path, names or model set; here only the type check in
        /// TestCreateBoProjectGenerator uses it.
        /// </summary>
        protected override IProjectGenerator CreateProjectGenerator()
        {
            return new BOTestProjectGenerator();
        }

        /// <summary>
        /// Returns a generator with its required inputs filled so that Generate can run.
        /// CreateSolutionGenerator is called before the lines that reach through SolutionGenerator
        /// and ModelSolution, so those objects exist when they are written to.
        /// </summary>
        protected override IProjectGenerator CreateProjectReadyToGenerate()
        {
            BOTestProjectGenerator projectGenerator = new BOTestProjectGenerator();
            CreateSolutionGenerator(projectGenerator);
            // A random folder under TEST_PROJECTS_FOLDER gives each test its own project
            // directory, so files left by one test cannot satisfy the File.Exists checks of
            // another.
            projectGenerator.ProjectPath = GetRootedPath(Path.Combine(TEST_PROJECTS_FOLDER, GetRandomString()));
            // The fixed project name determines ProjectFileName, which the file-existence checks
            // later test.
            projectGenerator.ProjectName = "TestProject.Test.BO";
            // ClassDefsString gets random text here, so the tests never depend on what it
            // contains.
            projectGenerator.SolutionGenerator.ClassDefsString = TestUtilsCodeGen.GetRandomString();
            // BOProjectName is the project under test.
            // TestGenerate_Creates_ProjectFile_IfDoesNotExist creates a project file with this
            // name, so the generated project has something to reference.
            projectGenerator.ModelSolution.BOProjectName = GetRandomString();
            projectGenerator.ModelSolution.BOTestProjectName = GetRandomString();
            return projectGenerator;
        }

        /// <summary>
        /// Checks the generated project in three stages. First, the directory and the project file
        /// must exist. Second, the file must load as a VS2008 class library. Third, the raw text
        /// must contain the AssemblyInfo compile item, a project reference matching
        /// boProjectFileManager, and four assembly references under the Habanero reference path.
        /// </summary>
        private void AssertProjectGeneratedCorrectly(IProjectGenerator testBOProjectGenerator, ProjectFileManager boProjectFileManager)
        {
            // The solution generator holds the absolute Habanero path, but the expected reference
            // strings are built from the relative form computed on the next line.
            string habaneroReferencePath = testBOProjectGenerator.SolutionGenerator.HabaneroReferencePath;
            //relative references. If any of these tests start failing, changing the relative path derivation is one option.
            habaneroReferencePath = Utilities.GetRelativePath(habaneroReferencePath, testBOProjectGenerator.ProjectPath);
            string projectFile = testBOProjectGenerator.ProjectFileName;
            Assert.IsTrue(Directory.Exists(testBOProjectGenerator.ProjectPath));
            Assert.IsTrue(File.Exists(projectFile));
            // Loading the written file as a VS2008 project is what lets OutputType be read back
            // and compared.
            ProjectFileManager proj = new ProjectFileManager(projectFile, VisualStudioVersion.VS2008);
            Assert.AreEqual(OutputType.ClassLibrary, proj.OutputType);

            // The checks below match substrings of the raw project text. They therefore depend on
            // the exact quoting and backslash separators that the generator writes.
            string projContent = File.ReadAllText(projectFile);
            //assert test build
            StringAssert.Contains("<Compile Include=\"Properties\\AssemblyInfo.cs\" />", projContent);
            //Require Project reference of assembly under test
            AssertHasProjectReference(projContent, testBOProjectGenerator, boProjectFileManager);
            // All four expected references, including nunit.framework.dll, sit in the same
            // relative Habanero folder.
            AssertHasReference(projContent, String.Format("{0}\\Habanero.Base.dll", habaneroReferencePath));
            AssertHasReference(projContent, String.Format("{0}\\Habanero.BO.dll", habaneroReferencePath));
            AssertHasReference(projContent, String.Format("{0}\\Habanero.DB.dll", habaneroReferencePath));
            AssertHasReference(projContent, String.Format("{0}\\nunit.framework.dll", habaneroReferencePath));
        }

        /// <summary>
        /// Only confirms that the factory hands back the concrete BOTestProjectGenerator type;
        /// nothing is generated.
        /// </summary>
        [Test]
        public void TestCreateBoProjectGenerator()
        {
            //---------------Execute Test ----------------------
            IProjectGenerator projectGenerator = CreateProjectGenerator();
            //---------------Test Result -----------------------
            Assert.IsNotNull(projectGenerator);
            Assert.IsInstanceOf(typeof(BOTestProjectGenerator), projectGenerator);
        }

        /// <summary>
        /// Clearing ModelClasses after setup must make Generate throw PropertyMissingException
        /// naming that property. Assert.Fail raises a different exception type, so it escapes the
        /// catch, as does any other exception, and the test fails.
        /// </summary>
        [Test]
        public void TestGenerate_Fails_ModelClassesNotSet()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            projectGenerator.SolutionGenerator.ModelClasses = null;
            Assert.IsNull(projectGenerator.SolutionGenerator.ModelClasses);
            //---------------Execute Test ----------------------
            try
            {
                projectGenerator.Generate();
                //---------------Test Result -----------------------
                Assert.Fail("Expected to throw an PropertyMissingException");
            }
            catch (PropertyMissingException ex)
            {
                Assert.AreEqual("ModelClasses", ex.PropertyName);
            }
        }

        /// <summary>
        /// The generated project file must appear where none existed, and it must pass every check
        /// in AssertProjectGeneratedCorrectly.
        /// </summary>
        [Test]
        public void TestGenerate_Creates_ProjectFile_IfDoesNotExist()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            // Creates the BO project file that the generated test project must reference; its
            // manager is handed on so the project-reference check can compare against it.
            ProjectFileManager boProjectFileManager = CreateRandomProjectFile(projectGenerator.ModelSolution.BOProjectName);
            // Precondition for "if does not exist": the random ProjectPath means no project file
            // should be there yet.
            Assert.IsFalse(File.Exists(projectGenerator.ProjectFileName));
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            AssertProjectGeneratedCorrectly(projectGenerator, boProjectFileManager);
        }

        /// <summary>
        /// TestBase.cs must be written directly in ProjectPath, with no model class added beyond
        /// the ready-made setup.
        /// </summary>
        [Test]
        public void TestGenerate_Creates_TestBase()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string fileName = projectGenerator.ProjectPath + Path.DirectorySeparatorChar + "TestBase.cs";
            Assert.IsTrue(File.Exists(fileName));
        }

        /// <summary>
        /// TestUtilsShared.cs goes in a TestUtils subfolder of ProjectPath rather than in the
        /// project root.
        /// </summary>
        [Test]
        public void TestGenerate_Creates_TestUtilsShared()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string fileName = projectGenerator.ProjectPath + Path.DirectorySeparatorChar + "TestUtils" + Path.DirectorySeparatorChar + "TestUtilsShared.cs";
            Assert.IsTrue(File.Exists(fileName));
        }

        /// <summary>
        /// Skipped by NUnit through the Ignore attribute. If it runs, it expects one pair in the
        /// TestUtils folder; for className "Abc" that is TestUtilsCodeGenAbc.cs and
        /// TestUtilsCodeGenAbc.Def.cs.
        /// </summary>
        [Test]
        [Ignore("REASON")]
        public void TestGenerate_Creates_TestUtils_OneClass()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            // Replaces the generator's model classes with the one class built by CreateDMSolution;
            // the count check confirms exactly one reached the generator.
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            Assert.AreEqual(1, projectGenerator.SolutionGenerator.ModelClasses.Count);
            // CreateDMSolution sets BaseTestProjectName, and this guards that it really holds a
            // value before Generate runs.
            Assert.IsFalse(string.IsNullOrEmpty(dmSolution.BaseTestProjectName));
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar +  "TestUtils" + Path.DirectorySeparatorChar;
            Assert.IsTrue(File.Exists(path + String.Format("TestUtilsCodeGen{0}.cs", className)));
            Assert.IsTrue(File.Exists(path + String.Format("TestUtilsCodeGen{0}.Def.cs", className)));
        }

        /// <summary>
        /// Each model class yields a pair in the project root. For className "Abc" that is
        /// TestAbc.cs and TestAbc.Def.cs.
        /// </summary>
        [Test]
        public void TestGenerate_Creates_TestBO_OneClass()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            Assert.AreEqual(1, projectGenerator.SolutionGenerator.ModelClasses.Count);
            Assert.IsFalse(string.IsNullOrEmpty(dmSolution.BaseTestProjectName));
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar;
            Assert.IsTrue(File.Exists(path + String.Format("Test{0}.cs", className)));
            Assert.IsTrue(File.Exists(path + String.Format("Test{0}.Def.cs", className)));
        }

        /// <summary>
        /// With GenerateCode false, neither TestUtils file may be written, and NeedsRegeneration
        /// still reads false afterwards.
        /// </summary>
        [Test]
        public void TestGenerate_ShouldNotCreate_TestUtils_OneClass_WhenGenerateCodeFalse()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            // The first model class is cast to DMClass so the test can set and read GenerateCode
            // and NeedsRegeneration on it.
            DMClass dmClass = (DMClass)projectGenerator.SolutionGenerator.ModelClasses[0];
            dmClass.GenerateCode = false;
            Assert.IsFalse(dmClass.GenerateCode);
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar + "TestUtils" + Path.DirectorySeparatorChar;
            Assert.IsFalse(File.Exists(path + String.Format("TestUtilsCodeGen{0}.cs", className)));
            Assert.IsFalse(File.Exists(path + String.Format("TestUtilsCodeGen{0}.Def.cs", className)));
            Assert.IsFalse(dmClass.NeedsRegeneration);
        }

        /// <summary>
        /// Skipped by the Ignore attribute. If it runs, GenerateCode true must produce both
        /// TestUtils files and leave NeedsRegeneration false.
        /// </summary>
        [Test]
        [Ignore("REASON")]
        public void TestGenerate_ShouldNotCreate_TestUtils_OneClass_WhenGenerateCodeTrue()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            DMClass dmClass = (DMClass)projectGenerator.SolutionGenerator.ModelClasses[0];
            dmClass.GenerateCode = true;
            Assert.IsTrue(dmClass.GenerateCode);
            Assert.IsFalse(string.IsNullOrEmpty(dmSolution.BaseTestProjectName));
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar + "TestUtils" + Path.DirectorySeparatorChar;
            Assert.IsTrue(File.Exists(path + String.Format("TestUtilsCodeGen{0}.cs", className)));
            Assert.IsTrue(File.Exists(path + String.Format("TestUtilsCodeGen{0}.Def.cs", className)));
            Assert.IsFalse(dmClass.NeedsRegeneration);
        }

        /// <summary>
        /// With GenerateCode false, the Test{class}.cs and Test{class}.Def.cs pair must be absent
        /// from the project root.
        /// </summary>
        [Test]
        public void TestGenerate_ShouldNotCreate_TestBO_OneClass_WhenGenerateCodeFalse()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            DMClass dmClass = (DMClass)projectGenerator.SolutionGenerator.ModelClasses[0];
            dmClass.GenerateCode = false;
            Assert.IsFalse(dmClass.GenerateCode);
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar;
            Assert.IsFalse(File.Exists(path + String.Format("Test{0}.cs", className)));
            Assert.IsFalse(File.Exists(path + String.Format("Test{0}.Def.cs", className)));
            Assert.IsFalse(dmClass.NeedsRegeneration);
        }

        /// <summary>
        /// With GenerateCode true, the asserts require the Test{class} pair to exist in the project
        /// root and NeedsRegeneration to read false after Generate.
        /// </summary>
        [Test]
        public void TestGenerate_ShouldNotCreate_TestBO_OneClass_WhenGenerateCodeTrue()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            DMClass dmClass = (DMClass)projectGenerator.SolutionGenerator.ModelClasses[0];
            dmClass.GenerateCode = true;
            Assert.IsTrue(dmClass.GenerateCode);
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar;
            Assert.IsTrue(File.Exists(path + String.Format("Test{0}.cs", className)));
            Assert.IsTrue(File.Exists(path + String.Format("Test{0}.Def.cs", className)));
            Assert.IsFalse(dmClass.NeedsRegeneration);
        }

        /// <summary>
        /// Skipped by the Ignore attribute. NeedsRegeneration is false before Generate, yet both
        /// TestUtils files are still expected, because neither exists yet in the fresh folder.
        /// </summary>
        [Test]
        [Ignore("REASON")]
        public void TestGenerate_ShouldCreate_TestUtilsDef_OneClass_WhenNeedsRegenerationFalseButFileDoesNotExist()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            DMClass dmClass = (DMClass)projectGenerator.SolutionGenerator.ModelClasses[0];
            dmClass.NeedsRegeneration = false;
            Assert.IsFalse(dmClass.NeedsRegeneration);
            Assert.IsFalse(string.IsNullOrEmpty(dmSolution.BaseTestProjectName));
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar + "TestUtils" + Path.DirectorySeparatorChar;
            Assert.IsTrue(File.Exists(path + String.Format("TestUtilsCodeGen{0}.cs", className)));
            Assert.IsTrue(File.Exists(path + String.Format("TestUtilsCodeGen{0}.Def.cs", className)));
            Assert.IsFalse(dmClass.NeedsRegeneration);
        }

        /// <summary>
        /// Skipped by the Ignore attribute. With NeedsRegeneration set true beforehand, both
        /// TestUtils files are expected and the flag must read false afterwards.
        /// </summary>
        [Test]
        [Ignore("REASON")]
        public void TestGenerate_ShouldNotCreate_TestUtils_OneClass_WhenNeedsRegenerationTrue()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            DMClass dmClass = (DMClass)projectGenerator.SolutionGenerator.ModelClasses[0];
            dmClass.NeedsRegeneration = true;
            Assert.IsTrue(dmClass.NeedsRegeneration);
            Assert.IsFalse(string.IsNullOrEmpty(dmSolution.BaseTestProjectName));
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar + "TestUtils" + Path.DirectorySeparatorChar;
            Assert.IsTrue(File.Exists(path + String.Format("TestUtilsCodeGen{0}.cs", className)));
            Assert.IsTrue(File.Exists(path + String.Format("TestUtilsCodeGen{0}.Def.cs", className)));
            Assert.IsFalse(dmClass.NeedsRegeneration);
        }

        /// <summary>
        /// NeedsRegeneration is set true before Generate. The asserts expect the Test{class} pair
        /// to be written and the flag to read false once Generate returns.
        /// </summary>
        [Test]
        public void TestGenerate_ShouldNotCreate_TestBO_OneClass_WhenNeedsRegenerationTrue()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            DMClass dmClass = (DMClass)projectGenerator.SolutionGenerator.ModelClasses[0];
            dmClass.NeedsRegeneration = true;
            Assert.IsTrue(dmClass.NeedsRegeneration);
            Assert.IsFalse(string.IsNullOrEmpty(dmSolution.BaseTestProjectName));
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar;
            Assert.IsTrue(File.Exists(path + String.Format("Test{0}.cs", className)));
            Assert.IsTrue(File.Exists(path + String.Format("Test{0}.Def.cs", className)));
            Assert.IsFalse(dmClass.NeedsRegeneration);
        }


        /// <summary>
        /// Runs Generate twice on the same generator and folder. The first pass, with both flags
        /// false, must write nothing. The second pass, after only GenerateCode is switched on, must
        /// write the Test{class} pair even though NeedsRegeneration is still false. That is the
        /// missing-file case the name refers to.
        /// </summary>
        [Test]
        public void TestGenerate_ShouldCreateDefFileDoesNotExist_WhenGenerateCodeTrue()
        {
            //---------------Set up test pack-------------------
            IProjectGenerator projectGenerator = CreateProjectReadyToGenerate();
            String className = TestUtilsCodeGen.GetRandomString();
            DMSolution dmSolution = CreateDMSolution(projectGenerator, className);
            projectGenerator.SolutionGenerator.ModelClasses = dmSolution.DefaultAssembly.ModelClasses;
            DMClass dmClass = (DMClass)projectGenerator.SolutionGenerator.ModelClasses[0];
            dmClass.GenerateCode = false;
            dmClass.NeedsRegeneration = false;
            //---------------Execute Test ----------------------
            projectGenerator.Generate();
            //---------------Test Result -----------------------
            Assert.IsFalse(dmClass.GenerateCode);
            // Generate must leave both flags as they were set, so the second pass starts with
            // NeedsRegeneration false.
            Assert.IsFalse(dmClass.NeedsRegeneration);
            string path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar;

            Assert.IsFalse(File.Exists(path + String.Format("Test{0}.cs", className)));
            Assert.IsFalse(File.Exists(path + String.Format("Test{0}.Def.cs", className)));
            Assert.IsFalse(string.IsNullOrEmpty(dmSolution.BaseTestProjectName));
            // Only GenerateCode changes between the passes, so any file written now comes from
            // that flag together with the files being absent.
            dmClass.GenerateCode = true;
            projectGenerator.Generate();
            Assert.IsFalse(dmClass.NeedsRegeneration);
            // Recomputed from the same ProjectPath, so it names the same folder as the first pass.
            path = projectGenerator.ProjectPath + Path.DirectorySeparatorChar;
            Assert.IsTrue(File.Exists(path + String.Format("Test{0}.cs", className)));
            Assert.IsTrue(File.Exists(path + String.Format("Test{0}.Def.cs", className)));
        }

        /// <summary>
        /// Works on the generator's own ModelSolution, cast to DMSolution, so the names set here
        /// are the ones Generate sees. It gives that solution a fresh DefaultAssembly holding one
        /// class named className, which has one primary-key property of type System.String. It also
        /// overwrites BOProjectName with a new random value and sets a random BaseTestProjectName.
        /// </summary>
        private static DMSolution CreateDMSolution(IProjectGenerator projectGenerator, string className)
        {
            DMSolution dmSolution = (DMSolution)projectGenerator.SolutionGenerator.ModelSolution;
            // A new DMAssembly replaces any classes already on the solution, which is why callers
            // can assert a count of exactly one.
            dmSolution.DefaultAssembly = new DMAssembly();
            dmSolution.BOProjectName = TestUtilsCodeGen.GetRandomString();
            dmSolution.BaseTestProjectName = TestUtilsCodeGen.GetRandomString();
            DMClass dmClass = TestUtilsCodeGen.CreateModelClassOnProject(dmSolution.DefaultAssembly, className);
            DMProperty prop = TestUtilsCodeGen.CreatePKPropertyOnClass(dmClass, TestUtilsCodeGen.GetRandomString());
            // The primary key is typed as System.String.
            TestUtilsCodeGen.SetPropertyType(prop, "System", "String");
            return dmSolution;
        }
    }
}
