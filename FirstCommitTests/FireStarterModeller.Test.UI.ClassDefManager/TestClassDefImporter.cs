/*
 * Tests how ClassDefImporter works out the default folder for class-definition files from a
 * DMSolution's SolutionDirectory and BOProjectName. ClassDefImporterSpy overrides DirectoryExists
 * with a settable flag, so each test decides whether the project folder exists without touching
 * the file system. The four GetClassDefDefaultDirectory cases cover both values set with the
 * folder present, both set with it absent, and each value missing on its own.
 */
using FireStarterModeller.BO;
using FireStarterModeller.UI.ClassDefManagement;
using Habanero.Faces.Base;
using Habanero.Testability;
using NUnit.Framework;

namespace FireStarterModeller.Test.UI.ClassDefManager
{
    [TestFixture]
    public class TestClassDefImporter
    {
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            // Shared UI setup, run once for the fixture.
            UITestUtils.SetupFixture();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Only checks that an importer can be built around a fresh, empty DMSolution.
        /// </summary>
        [Test]
        public void Test_Construct()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            //---------------Execute Test ----------------------
            var classDefImporter = new ClassDefImporter(dmSolution);
            //---------------Test Result -----------------------
            Assert.IsNotNull(classDefImporter);
        }

        /// <summary>
        /// With SolutionDirectory "S", BOProjectName "P" and the folder reported as existing, the
        /// expected default is "S\source\P", with no trailing backslash, unlike the source-only
        /// case further down.
        /// </summary>
        [Test]
        public void Test_GetInitialDirectory_WhenDirectoryExistsFromProject_ShouldReturnProjectsBODirectory()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            dmSolution.BOProjectName = GetRandomString();
            dmSolution.SolutionDirectory = GetRandomString();
            var classDefImporterSpy = new ClassDefImporterSpy(dmSolution) {DoesDirectoryExist = true};
            var expectedInitialDirectory = dmSolution.SolutionDirectory + @"\source\" +  dmSolution.BOProjectName;
            Assert.IsNotNull(dmSolution.BOProjectName);
            Assert.IsNotNull(dmSolution.SolutionDirectory);
            Assert.IsTrue(classDefImporterSpy.DoesDirectoryExist, "The DirectoryExists Method is being stubbed out with this result");
            //---------------Execute Test ----------------------
            var initialDirectory = classDefImporterSpy.GetClassDefDefaultDirectory();
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedInitialDirectory,initialDirectory);
        }
        /// <summary>
        /// Same names, but DoesDirectoryExist is left at its default false: the expected result is
        /// an empty string, not the parent "S\source\" folder.
        /// </summary>
        [Test]
        public void Test_GetInitialDirectory_WhenDirectoryDoesNotExist_ProjectNameAndSolutionDirectoryNotNull_ShouldReturnEmptyString()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            dmSolution.BOProjectName = GetRandomString();
            dmSolution.SolutionDirectory = GetRandomString();
            var classDefImporterSpy = new ClassDefImporterSpy(dmSolution);
            Assert.IsNotNull(dmSolution.BOProjectName);
            Assert.IsNotNull(dmSolution.SolutionDirectory);
            Assert.IsFalse(classDefImporterSpy.DoesDirectoryExist, "The DirectoryExists Method is being stubbed out with this result");
            //---------------Execute Test ----------------------
            var initialDirectory = classDefImporterSpy.GetClassDefDefaultDirectory();
            //---------------Test Result -----------------------
            Assert.AreEqual("", initialDirectory);
        }

        /// <summary>
        /// No BOProjectName and the stub still reporting every folder missing, yet "S\source\" is
        /// expected, so the test expects the existence check not to apply to this path.
        /// </summary>
        [Test]
        public void Test_GetInitialDirectory_WhenBOProjectNameNotsetup_ShouldReturnSourceDirectory()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            dmSolution.SolutionDirectory = GetRandomString();

            var classDefImporterSpy = new ClassDefImporterSpy(dmSolution);
            Assert.IsNull(dmSolution.BOProjectName);
            Assert.IsNotNull(dmSolution.SolutionDirectory);
            //---------------Execute Test ----------------------
            var initialDirectory = classDefImporterSpy.GetClassDefDefaultDirectory();
            //---------------Test Result -----------------------
            Assert.AreEqual(dmSolution.SolutionDirectory + @"\source\", initialDirectory);
        }

        /// <summary>
        /// Without SolutionDirectory no path can be built, so an empty string is expected even
        /// though BOProjectName is set.
        /// </summary>
        [Test]
        public void Test_GetInitialDirectory_WhenSolutionDirectoryNotSetup_ShouldReturnEmptyString()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            dmSolution.BOProjectName = GetRandomString();

            var classDefImporterSpy = new ClassDefImporterSpy(dmSolution);
            Assert.IsNotNull(dmSolution.BOProjectName);
            Assert.IsNull(dmSolution.SolutionDirectory);
            //---------------Execute Test ----------------------
            var initialDirectory = classDefImporterSpy.GetClassDefDefaultDirectory();
            //---------------Test Result -----------------------
            Assert.AreEqual("", initialDirectory);
        }

        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }
    }

    /// <summary>
    /// Subclass that lets a test choose the result of the file-system check.
    /// </summary>
    internal class ClassDefImporterSpy : ClassDefImporter
    {
        public ClassDefImporterSpy(DMSolution dmSolution) : base(dmSolution)
        {
        }

        /// <summary>
        /// Defaults to false, so the spy reports every folder as missing unless a test sets this.
        /// </summary>
        public bool DoesDirectoryExist { get; set; }

        /// <summary>
        /// Ignores the path argument; every path gets the same answer.
        /// </summary>
        protected override bool DirectoryExists(string initialDirectory)
        {
            return DoesDirectoryExist;
        }
    }
}
