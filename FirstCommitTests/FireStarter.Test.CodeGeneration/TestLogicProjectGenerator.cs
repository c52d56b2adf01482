/*
 * NUnit fixture checking that LogicProjectGenerator writes a library project file that references
 * the BO project and the Habanero assemblies. It gives the shared base fixture two generators
 * through the overrides: one fully prepared to generate and one bare. The prepared one has a
 * solution generator, a random rooted project path, a fixed project name and a random BO project
 * name. The tests cover construction, the BOProjectName round trip, and Generate refusing to run
 * without a BO project name. A full Generate run is then checked on disk and in the .csproj text.
 */
using System;
using System.IO;
using FireStarter.CodeGeneration;
using NUnit.Framework;
using FireStarterModeller.BO;

namespace FireStarter.Test.CodeGeneration
{
    [TestFixture]
    public class TestLogicProjectGenerator : TestProjectGeneratorBase
    {
        /// <summary>
        /// The solution generator is attached before ModelSolution is used below, because the
        /// BOProjectName test only reaches ModelSolution once a solution generator and a DMSolution
        /// are attached.
        /// </summary>
        private static LogicProjectGenerator CreateLogicProjectReadyToGenerate()
        {
            LogicProjectGenerator logicProjectGenerator = new LogicProjectGenerator();
            CreateSolutionGenerator(logicProjectGenerator);
            // A random folder under the test projects folder gives each test a fresh path, which
            // the generate test relies on when it asserts the project file does not exist yet.
            logicProjectGenerator.ProjectPath = GetRootedPath(Path.Combine(TEST_PROJECTS_FOLDER, TestBase.GetRandomString()));
            logicProjectGenerator.ProjectName = "TestProject.Logic";
            logicProjectGenerator.ModelSolution.BOProjectName = TestUtilsCodeGen.GetRandomString();
            return logicProjectGenerator;
        }

        protected override IProjectGenerator CreateProjectReadyToGenerate()
        {
            return CreateLogicProjectReadyToGenerate();
        }

        protected override IProjectGenerator CreateProjectGenerator()
        {
            IProjectGenerator projectGenerator = new LogicProjectGenerator();
            return projectGenerator;
        }

        /// <summary>
        /// The reference assertions expect Habanero paths relative to the generated project's
        /// folder, so the absolute HabaneroReferencePath is converted first. Base and BO must be
        /// referenced, while Util must not be.
        /// </summary>
        private void AssertProjectGeneratedCorrectly(LogicProjectGenerator logicProjectGenerator, ProjectFileManager boProjectFileManager)
        {
            string referencePath = logicProjectGenerator.SolutionGenerator.HabaneroReferencePath;
            referencePath = Utilities.GetRelativePath(referencePath, logicProjectGenerator.ProjectPath);

            string projectFileName = logicProjectGenerator.ProjectFileName;
            Assert.IsTrue(Directory.Exists(logicProjectGenerator.ProjectPath));
            Assert.IsTrue(File.Exists(projectFileName));

            //assert .csproj file generated correctly
            ProjectFileManager projectFileManager = new ProjectFileManager(projectFileName, VisualStudioVersion.VS2005);
            // The generated file is reopened through ProjectFileManager, so the output type is
            // read back from the file rather than taken from the generator.
            Assert.AreEqual(OutputType.Library, projectFileManager.OutputType);

            string projectFileContent = File.ReadAllText(projectFileName);
            // Raw text checks confirm the entries as they are written in the file, alongside the
            // parsed values.
            StringAssert.Contains("<Compile Include=\"Properties\\AssemblyInfo.cs\" />", projectFileContent);
            AssertHasProjectReference(projectFileContent, logicProjectGenerator, boProjectFileManager);
            AssertHasReference(projectFileContent, string.Format(@"{0}\Habanero.Base.dll", referencePath));
            AssertHasReference(projectFileContent, string.Format(@"{0}\Habanero.BO.dll", referencePath));
            AssertHasNotReference(projectFileContent, string.Format(@"{0}\Habanero.Util.dll", referencePath));
        }

        #region Tests

        [Test]
        public void TestCreateLogicProjectGenerator()
        {
            IProjectGenerator projectGenerator = CreateProjectGenerator();
            Assert.IsNotNull(projectGenerator);
            Assert.IsInstanceOf(typeof(LogicProjectGenerator), projectGenerator);
        }

        [Test]
        public void TestBoProjectReference()
        {
            string boProjectName = TestBase.GetRandomString();
            LogicProjectGenerator logicProjectGenerator = new LogicProjectGenerator();
            logicProjectGenerator.SolutionGenerator = new SolutionGenerator();
            logicProjectGenerator.SolutionGenerator.ModelSolution = new DMSolution();

            // A fresh DMSolution starts with no BO project name.
            Assert.IsNull(logicProjectGenerator.ModelSolution.BOProjectName);
            logicProjectGenerator.ModelSolution.BOProjectName = boProjectName;
            Assert.AreEqual(boProjectName, logicProjectGenerator.ModelSolution.BOProjectName);
        }

        [Test]
        public void TestGenerate_Fails_BoProjectReferenceNotSet()
        {
            LogicProjectGenerator logicProjectGenerator = CreateLogicProjectReadyToGenerate();
            // Clears the random name the helper set, so only the missing BO reference stops
            // Generate.
            logicProjectGenerator.ModelSolution.BOProjectName = null;

            Assert.IsNull(logicProjectGenerator.ModelSolution.BOProjectName);
            // The exception is caught by hand so that both its type and its ReferenceName can be
            // checked.
            Exception exGenerate = null;

            //---------------Execute Test ----------------------

            try
            {
                logicProjectGenerator.Generate();
            }
            catch (Exception ex)
            {
                exGenerate = ex;
            }

            //---------------Test Result -----------------------
            Assert.IsNotNull(exGenerate, "Exception Expected");
            Assert.IsInstanceOf(typeof(ReferenceMissingException), exGenerate);
            ReferenceMissingException rmEx = (ReferenceMissingException)exGenerate;
            Assert.AreEqual("BOProjectName", rmEx.ReferenceName);
        }

        [Test]
        public void TestGenerate_Creates_ProjectFile_IfDoesNotExist()
        {
            LogicProjectGenerator logicProjectGenerator = CreateLogicProjectReadyToGenerate();
            // Creates a project file under the BO project name so that Generate has a real project
            // to reference. Its manager is passed on to the project-reference assertion.
            ProjectFileManager boProjectFileManager = TestGeneratorBase.CreateRandomProjectFile(logicProjectGenerator.ModelSolution.BOProjectName);
            Assert.IsFalse(File.Exists(logicProjectGenerator.ProjectFileName));
            logicProjectGenerator.Generate();
            AssertProjectGeneratedCorrectly(logicProjectGenerator, boProjectFileManager);
        }

        #endregion

    }
}
