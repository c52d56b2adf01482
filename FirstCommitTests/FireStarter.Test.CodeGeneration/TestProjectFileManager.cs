/*
 * NUnit fixture for ProjectFileManager, the class that creates, opens, edits and saves .csproj
 * files. Each test works under a relative TestProjects folder that is wiped before each test,
 * using randomly named projects and files. Expected file contents come from the same Csproj
 * template the manager uses, with the GUID, assembly name, root namespace and output type filled
 * in. The tests cover creating and reopening a file, adding the different item kinds, avoiding
 * duplicates already present in another ItemGroup, web projects, and GetFullProjectPath. Two
 * derived fixtures rerun every test with the VS2005 and VS2008 templates, by setting
 * _fixtureCodeTemplateDefault in their constructors.
 */
using System;
using System.IO;
using FireStarter.CodeGeneration;
using NUnit.Framework;
using FireStarterModeller.BO;
using TemplateLoader = FireStarter.CodeGeneration.TemplateLoader;

namespace FireStarter.Test.CodeGeneration
{
    [TestFixture]
    public class TestProjectFileManager : TestBase
    {
        /// <summary>
        /// A relative path, so it resolves against the current directory. The project-reference
        /// test rebuilds the absolute form from Environment.CurrentDirectory.
        /// </summary>
        private readonly string TEST_PROJECTS_FOLDER = "TestProjects";

        /// <summary>
        /// Chooses the template version every test uses. Only the derived fixtures' constructors
        /// set it, so the base fixture, which is also marked [TestFixture], runs with the enum's
        /// default value.
        /// </summary>
        protected VisualStudioVersion _fixtureCodeTemplateDefault;

        #region Setup / Teardown

        [SetUp]
        public void SetupTest()
        {
            // Cleanup happens before each test rather than after, so files from the last test stay
            // available for inspection. Random names keep tests apart if a delete is suppressed.
            if (Directory.Exists(TEST_PROJECTS_FOLDER))
            {
                // This may fail if the folder is still opened in explorer or visual studio, so we have a try-catch here that just swallows the exception
                try
                {
                    Directory.Delete(TEST_PROJECTS_FOLDER, true);
                }
                catch (Exception)
                {
                    //suppress
                }
            }
        }

        #endregion

        /// <summary>
        /// Places the project in a folder named like the project itself. For example, a random "X1"
        /// gives TestProjects\X1\X1.csproj on Windows, the same folder-and-name layout
        /// GetFullProjectPath is tested to produce.
        /// </summary>
        private string GetTestProjectFileName()
        {
            string random = TestBase.GetRandomString();
            return TEST_PROJECTS_FOLDER + Path.DirectorySeparatorChar
                + random + Path.DirectorySeparatorChar + random
                + ".csproj";
        }

        /// <summary>
        /// Fills the template's empty elements the way a new project file is expected to look. A
        /// "B" format GUID is written in braces with hyphens. The assembly name and root namespace
        /// are both the file name without its extension. OutputType.Library is written as its enum
        /// name. Any element missing from the template is left unchanged by Replace.
        /// </summary>
        private string GetExpectedContents(string projectFileName, Guid projectGuid)
        {
            string assemblyName = Path.GetFileNameWithoutExtension(projectFileName);

            string expectedContents = TemplateLoader.Csproj(_fixtureCodeTemplateDefault);
            expectedContents =
                expectedContents.Replace("<ProjectGuid></ProjectGuid>",
                                         "<ProjectGuid>" + projectGuid.ToString("B") + "</ProjectGuid>");
            expectedContents =
                expectedContents.Replace("<AssemblyName></AssemblyName>",
                                         "<AssemblyName>" + assemblyName + "</AssemblyName>");
            expectedContents =
                expectedContents.Replace("<RootNamespace></RootNamespace>",
                                         "<RootNamespace>" + assemblyName + "</RootNamespace>");
            expectedContents =
                expectedContents.Replace("<OutputType></OutputType>",
                                         "<OutputType>" + OutputType.Library + "</OutputType>");

            return expectedContents;
        }

        private void CreateTestProjectFile(string projectFileName)
        {
            Guid projectGuid = System.Guid.NewGuid();
            CreateTestProjectFile(projectFileName, projectGuid);
        }

        private void CreateTestProjectFile(string projectFileName, Guid projectGuid)
        {
            string expectedContents = GetExpectedContents(projectFileName, projectGuid);
            // The random subfolder does not exist yet, and AppendAllText does not create
            // directories.
            Directory.CreateDirectory(Path.GetDirectoryName(projectFileName));
            // AppendAllText would add to an existing file, but the random name means the file is
            // always new here.
            File.AppendAllText(projectFileName, expectedContents);
        }

        /// <summary>
        /// Writes the file to disk first, so the manager opens an existing project instead of
        /// starting a new one.
        /// </summary>
        private ProjectFileManager CreateProjectFileManager()
        {
            string projectFilName = GetTestProjectFileName();
            CreateTestProjectFile(projectFilName);
            return new ProjectFileManager(projectFilName, OutputType.Library, _fixtureCodeTemplateDefault);
        }

        [Test]
        public void TestCreateEmptyProjectFile()
        {
            string projectFileName = GetTestProjectFileName();
            string assemblyName = Path.GetFileNameWithoutExtension(projectFileName);

            // Nothing is written until SaveProjectFile is called. The manager creates its own
            // GUID, so the expected text is built from projectFileManager.ProjectGuid after
            // construction.
            ProjectFileManager projectFileManager = new ProjectFileManager(projectFileName, OutputType.Library, _fixtureCodeTemplateDefault);

            string expectedContents = GetExpectedContents(projectFileName, projectFileManager.ProjectGuid);

            Assert.IsFalse(File.Exists(projectFileName));
            projectFileManager.SaveProjectFile();
            Assert.IsTrue(File.Exists(projectFileName));

            string actualContents = File.ReadAllText(projectFileName);

            Assert.AreEqual(expectedContents, actualContents);

            Assert.IsFalse(projectFileManager.IsWebProject);
            Assert.IsTrue(string.IsNullOrEmpty(projectFileManager.ProjectTypeGuids));
        }

        [Test]
        public void TestOpenExistingProjectFile()
        {
            string projectFileName = GetTestProjectFileName();
            Guid expectedProjectGuid = Guid.NewGuid();
            CreateTestProjectFile(projectFileName, expectedProjectGuid);
            string expectedAssemblyName = Path.GetFileNameWithoutExtension(projectFileName);

            Assert.IsTrue(File.Exists(projectFileName));
            // Each value asserted below must come from parsing the file written with a known GUID,
            // since none of them are passed in.
            ProjectFileManager projectFileManager = new ProjectFileManager(projectFileName, OutputType.Library, _fixtureCodeTemplateDefault);

            Assert.IsTrue(File.Exists(projectFileName));

            Assert.AreEqual(expectedProjectGuid, projectFileManager.ProjectGuid);

            Assert.AreEqual(expectedAssemblyName, projectFileManager.AssemblyName);
            Assert.AreEqual(expectedAssemblyName, projectFileManager.RootNamespace);
            Assert.AreEqual(OutputType.Library, projectFileManager.OutputType);
        }

        [Test]
        public void TestFileNameOnlyConstructor_OpenExistingProjectFile()
        {
            string projectFileName = GetTestProjectFileName();
            Guid expectedProjectGuid = Guid.NewGuid();
            CreateTestProjectFile(projectFileName, expectedProjectGuid);
            string expectedAssemblyName = Path.GetFileNameWithoutExtension(projectFileName);

            Assert.IsTrue(File.Exists(projectFileName));
            // This constructor takes no output type, so the Library value asserted below has to be
            // read from the file.
            ProjectFileManager projectFileManager = new ProjectFileManager(projectFileName, _fixtureCodeTemplateDefault);

            Assert.IsTrue(File.Exists(projectFileName));

            Assert.AreEqual(expectedProjectGuid, projectFileManager.ProjectGuid);

            Assert.AreEqual(expectedAssemblyName, projectFileManager.AssemblyName);
            Assert.AreEqual(expectedAssemblyName, projectFileManager.RootNamespace);
            Assert.AreEqual(OutputType.Library, projectFileManager.OutputType);
        }

        [Test]
        public void TestAddCodeFile()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string fileName = CreateRandomFile("cs");

            Assert.IsFalse(projectFileManager.HasCodeFile(fileName));

            projectFileManager.AddCodeFile(fileName);

            Assert.IsTrue(projectFileManager.HasCodeFile(fileName));
        }

        [Test]
        public void TestAddCodeFile_WithDependancyOnFile()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string assemblyName = Path.GetFileNameWithoutExtension(projectFileManager.ProjectFileName);
            // Both files go into TestProjects\<assembly name>, which is the project's own folder,
            // so they lie inside the project.
            string fileName = CreateRandomFile(assemblyName, "cs");
            string dependsOnFileName = CreateRandomFile(assemblyName, "cs");

            Assert.IsFalse(projectFileManager.HasCodeFile(fileName));

            projectFileManager.AddCodeFile(fileName, dependsOnFileName);

            Assert.IsTrue(projectFileManager.HasCodeFile(fileName));
            Assert.IsTrue(projectFileManager.HasCodeFile(fileName, dependsOnFileName));
        }

        [Test]
        public void TestHasCodeFile_WithDependancyOnFile_Fails()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string fileName = CreateRandomFile("cs");
            string dependsOnFileName = CreateRandomFile("cs");

            projectFileManager.AddCodeFile(fileName, dependsOnFileName);

            // The dependency is part of the match: the same file with a different dependency name
            // is not found.
            bool hasCodeFile = projectFileManager.HasCodeFile(fileName, "aaa");
            Assert.IsFalse(hasCodeFile);
        }

        [Test]
        public void TestAddContentFile()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string fileName = CreateRandomFile("cs");

            Assert.IsFalse(projectFileManager.HasContentFile(fileName));

            projectFileManager.AddContentFile(fileName);

            Assert.IsTrue(projectFileManager.HasContentFile(fileName));
        }

        [Test]
        public void TestAddContentFile_WithDependancyOnFile()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string fileName = CreateRandomFile("cs");
            string dependsOnFileName = CreateRandomFile("cs");

            Assert.IsFalse(projectFileManager.HasContentFile(fileName));

            projectFileManager.AddContentFile(fileName, dependsOnFileName);

            Assert.IsTrue(projectFileManager.HasContentFile(fileName));
            Assert.IsTrue(projectFileManager.HasContentFile(fileName, dependsOnFileName));
        }

        [Test]
        public void TestAddFile()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            // A random three-letter extension keeps AddFile from being tied to any known file
            // type. It needs GetRandomString to return at least three characters.
            string fileName = CreateRandomFile(TestBase.GetRandomString().Substring(0, 3));

            Assert.IsFalse(projectFileManager.HasFile(fileName));

            projectFileManager.AddFile(fileName);

            Assert.IsTrue(projectFileManager.HasFile(fileName));
        }

        [Test]
        public void TestAddResourceFile()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string random = TestBase.GetRandomString();
            // The .resx and its designer file share one random folder, mirroring a resource and
            // its generated code kept together.
            string resXFileName = CreateRandomFile(random, "resx");
            string designerFileName = CreateRandomFile(random, "cs");

            Assert.IsFalse(projectFileManager.HasResourceFile(resXFileName));

            projectFileManager.AddResourceFile(resXFileName, designerFileName);
            projectFileManager.SaveProjectFile();

            Assert.IsTrue(projectFileManager.HasResourceFile(resXFileName));
        }

        [Test]
        public void TestAddEmbeddedResourceFile()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string random = TestBase.GetRandomString();
            string resFileName = CreateRandomFile(random, "xml");

            Assert.IsFalse(projectFileManager.HasResourceFile(resFileName));

            projectFileManager.AddEmbeddedResourceFile(resFileName);

            Assert.IsTrue(projectFileManager.HasResourceFile(resFileName));
        }

        [Test]
        public void TestAddEmbeddedResourceFile_WhenAlreadyExistsInAnotherGroup_ShouldNotAddAgain()
        {
            // ---------------------------------
            // Currently this also tests the ReplaceFilePath Method
            // though it should really be in it's own test
            //----------------------------------
            string projectFileName = GetTestProjectFileName();
            string random = TestBase.GetRandomString();
            // Only the bare file name goes into the XML. HasResourceFile is then asked with the
            // full path under the project folder, so the lookup has to match the stored path
            // relative to the project.
            string resFileName = Path.GetFileName(CreateRandomFile(random, "xml"));
            string fullPathResFileName = Path.Combine(Path.GetDirectoryName(projectFileName), resFileName);
            string expectedFile = String.Format("\r\n                <Project DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\" ToolsVersion=\"3.5\">\r\n                  <ItemGroup>\r\n                    <Compile Include=\"Properties\\AssemblyInfo.cs\" />\r\n                  </ItemGroup>\r\n                  <ItemGroup>\r\n                    <EmbeddedResource Include=\"{0}\" />\r\n                  </ItemGroup>\r\n                </Project>\r\n                ", resFileName);
            // This constructor takes the project XML as a string, so the duplicate scenario exists
            // in memory without saving a file.
            ProjectFileManager projectFileManager = new ProjectFileManager(projectFileName, OutputType.Library, false, expectedFile, _fixtureCodeTemplateDefault);

            // The resource is already listed in the second ItemGroup before the add, which is what
            // makes the following add a duplicate case.
            Assert.IsTrue(projectFileManager.HasResourceFile(fullPathResFileName));

            projectFileManager.AddEmbeddedResourceFile(fullPathResFileName);
            string actualContents = projectFileManager.GetCurrentProjectFileXml();

            Assert.IsTrue(projectFileManager.HasResourceFile(fullPathResFileName));

            // Create a string array split by a string value.
            // In this case the string of the resFile name,
            // so if we split by the file name, the expected 
            // result will be length 2 (the parts of the string 
            // before and after that character).
            string[] stringSplit = actualContents.Split(new string[] { resFileName }, StringSplitOptions.None);

            // If the file is added more than once the result
            // will be more than 2
            string assertMsg = String.Format(
                "Should only have one occurrence of '{0}' in :" + Environment.NewLine + "{1}", resFileName, actualContents);
            // N occurrences split the text into N+1 parts, so one occurrence gives two parts and a
            // difference of one.
            Assert.AreEqual(1, stringSplit.Length - 1, assertMsg);
        }

        [Test]
        public void TestAddSettingsFile()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string random = TestBase.GetRandomString();
            string settingsFileName = CreateRandomFile(random, "settings");
            string designerFileName = CreateRandomFile(random, "cs");

            Assert.IsFalse(projectFileManager.HasSettingsFile(settingsFileName));

            projectFileManager.AddSettingsFile(settingsFileName, designerFileName);

            Assert.IsTrue(projectFileManager.HasSettingsFile(settingsFileName));
        }

        [Test]
        public void TestAddReference()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string fileName = CreateRandomFile("dll");

            Assert.IsFalse(projectFileManager.HasReference(fileName));

            projectFileManager.AddReference(fileName);

            Assert.IsTrue(projectFileManager.HasReference(fileName));
        }

        [Test]
        public void TestAddReference_WhenAlreadyExistsInAnotherGroup_ShouldNotAddAgain()
        {
            // ---------------------------------
            // Currently this also tests the ReplaceFilePath Method
            // though it should really be in it's own test
            //----------------------------------
            string projectFileName = GetTestProjectFileName();
            string random = TestBase.GetRandomString();
            string fullPathResFileName = Path.Combine(Path.GetDirectoryName(projectFileName),Path.GetFileName(CreateRandomFile(random, "dll")));
            // The existing reference is listed by assembly name without the .dll extension, while
            // AddReference below receives the full .dll path.
            string resFileName = Path.GetFileNameWithoutExtension(fullPathResFileName);
            string expectedFile = String.Format("\r\n                <Project DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\" ToolsVersion=\"3.5\">\r\n                  <ItemGroup>\r\n                    <Reference Include=\"System\" />\r\n                  </ItemGroup>\r\n                  <ItemGroup>\r\n                    <Reference Include=\"{0}\" />\r\n                  </ItemGroup>\r\n                </Project>\r\n                ", resFileName);
            ProjectFileManager projectFileManager = new ProjectFileManager(projectFileName, OutputType.Library, false, expectedFile, _fixtureCodeTemplateDefault);
            projectFileManager.AddReference(fullPathResFileName);
            string actualContents = projectFileManager.GetCurrentProjectFileXml();

            Assert.IsTrue(projectFileManager.HasReference(fullPathResFileName));

            // Create a string array split by a string value.
            // In this case the string of the resFile name,
            // so if we split by the file name, the expected 
            // result will be length 2 (the parts of the string 
            // before and after that character).
            string[] stringSplit = actualContents.Split(new string[] { @""""+resFileName+@"""" }, StringSplitOptions.None);

            // If the file is added more than once the result
            // will be more than 2
            string assertMsg = String.Format(
                "Should only have one occurrence of reference '{0}' in :" + Environment.NewLine + "{1}", resFileName, actualContents);
            Assert.AreEqual(1, stringSplit.Length - 1, assertMsg);
        }

        [Test]
        public void TestAddSystemReference()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            string fileName = CreateRandomFile("dll");

            Assert.IsFalse(projectFileManager.HasSystemReference(fileName));

            projectFileManager.AddSystemReference(fileName);

            Assert.IsTrue(projectFileManager.HasSystemReference(fileName));
        }

        [Test]
        public void TestAddProjectReference()
        {
            ProjectFileManager projectFileManager = CreateProjectFileManager();
            ProjectFileManager otherProjFileManager = CreateProjectFileManager();
            // Saving makes the other project's file exist on disk before it is referenced.
            otherProjFileManager.SaveProjectFile();
            string otherProjectFileName = otherProjFileManager.ProjectFileName;

            Assert.IsFalse(projectFileManager.HasProjectReference(otherProjectFileName));

            string projectName = Path.GetFileNameWithoutExtension(otherProjectFileName);
            string projectPath = Environment.CurrentDirectory + Path.DirectorySeparatorChar + TEST_PROJECTS_FOLDER;
            // AddProjectReference takes a project name and the folder holding project folders. Per
            // GetTestProjectFileName's layout, that folder plus name\name.csproj is the other
            // project's file, which HasProjectReference is then asked about.
            projectFileManager.AddProjectReference(projectName, projectPath);

            Assert.IsTrue(projectFileManager.HasProjectReference(otherProjectFileName));
        }

        [Test]
        public void Test_WebConstructor()
        {
            string projectFileName = GetTestProjectFileName();
            // Passing true selects the web form of the constructor. The no-argument-type test
            // expects IsWebProject false and empty ProjectTypeGuids for a normal project.
            ProjectFileManager projectFileManager = new ProjectFileManager(projectFileName, OutputType.Library, true, _fixtureCodeTemplateDefault);
            projectFileManager.SaveProjectFile();
            string webProjectContents = TemplateLoader.CsprojVWG(_fixtureCodeTemplateDefault);

            Assert.IsTrue(projectFileManager.IsWebProject);
            Assert.IsFalse(string.IsNullOrEmpty(projectFileManager.ProjectTypeGuids));
            // The GUID pair is looked for in the VWG template text returned by TemplateLoader.
            StringAssert.Contains(
                "{349c5851-65df-11da-9384-00065b846f21};{fae04ec0-301f-11d3-bf4b-00c04f79efbc}", webProjectContents);
        }

        [Test]
        public void Test_GetFullPath_ProjectNameNull_ReturnsNull()
        {
            //---------------Set up test pack-------------------
            string projectName = null;
            string solutionDirectory = TestUtilsCodeGen.GetRandomString();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string fullPath = ProjectFileManager.GetFullProjectPath(projectName, solutionDirectory);

            //---------------Test Result -----------------------
            Assert.IsNull(fullPath);
        }

        [Test]
        public void Test_GetFullPath_SolutionDirectoryNull_ReturnsProjectName()
        {
            //---------------Set up test pack-------------------
            string projectName = TestUtilsCodeGen.GetRandomString();
            string solutionDirectory = null;
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string fullPath = ProjectFileManager.GetFullProjectPath(projectName, solutionDirectory);

            //---------------Test Result -----------------------
            Assert.AreEqual(projectName, fullPath);
        }

        [Test]
        public void Test_GetFullPath_ReturnsFullPath()
        {
            //---------------Set up test pack-------------------
            string projectName = TestUtilsCodeGen.GetRandomString();
            string solutionDirectory = TestUtilsCodeGen.GetRandomString()+".csproj";
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string fullPath = ProjectFileManager.GetFullProjectPath(projectName, solutionDirectory);

            //---------------Test Result -----------------------
            string projNoExtension = Path.GetFileNameWithoutExtension(projectName);
            // The layout is directory\name-without-extension\name.csproj. For example, project "P"
            // in "D.csproj" gives D.csproj\P\P.csproj with a backslash separator.
            string expectedPath = solutionDirectory + Path.DirectorySeparatorChar + projNoExtension 
                + Path.DirectorySeparatorChar + projectName + ".csproj";
            Assert.AreEqual(expectedPath, fullPath);
        }

        private string CreateRandomFile(string extension)
        {
            // An empty folder name makes Path.Combine return TEST_PROJECTS_FOLDER unchanged, so
            // the file lands directly in it.
            return CreateRandomFile("", extension);
        }

        private string CreateRandomFile(string folderName, string extension)
        {
            // The file gets a random name with the given extension, inside the named subfolder of
            // the test folder.
            string fileName = Path.Combine(Path.Combine(TEST_PROJECTS_FOLDER, folderName),
                TestBase.GetRandomString() + "." + extension);

            string directoryName = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            // Random content makes the file non-empty on disk before it is added to a project.
            File.AppendAllText(fileName, TestBase.GetRandomString());

            return fileName;
        }
    }

    [TestFixture]
    public class TestProjectFileManager_VS2005 : TestProjectFileManager
    {
        /// <summary>
        /// Reruns every inherited test against the VS2005 templates.
        /// </summary>
        public TestProjectFileManager_VS2005()
        {
            _fixtureCodeTemplateDefault = VisualStudioVersion.VS2005;
        }
    }

    [TestFixture]
    public class TestProjectFileManager_VS2008 : TestProjectFileManager
    {
        /// <summary>
        /// Reruns every inherited test against the VS2008 templates.
        /// </summary>
        public TestProjectFileManager_VS2008()
        {
            _fixtureCodeTemplateDefault = VisualStudioVersion.VS2008;
        }
    }
}
