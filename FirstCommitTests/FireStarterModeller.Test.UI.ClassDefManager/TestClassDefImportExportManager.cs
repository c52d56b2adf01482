/*
 * Tests how ClassDefImportExportManager picks a default directory and how its export step reacts
 * to the save-file dialog, without showing real dialogs or writing files.
 * ClassDefImportExportManagerSpy replaces the dialog step with a preset answer and the
 * file-writing step with a flag, so ExportToClassDef can run with nobody at the screen.
 * ControlFactoryWinNoMessageStub stands in for the control factory and keeps the text of the last
 * message box instead of displaying it. Each test builds its own DMSolution, spy and stub, so the
 * only state shared between tests is what the fixture and per-test setup in UITestUtils provide.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.UI.ClassDefManagement;
using Microsoft.Practices.Unity;
using NUnit.Framework;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Testability;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace FireStarterModeller.Test.UI.ClassDefManager
{

    [TestFixture]
    internal class TestClassDefImportExportManager
    {
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            // Runs once before any test in this fixture; TestClassDefImporter calls the same
            // UITestUtils setup.
            UITestUtils.SetupFixture();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            // Runs before each test so every test starts from the same UI test state.
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Ignored because it needs a person at the screen; CreateFromClassDefs gets an empty Unity
        /// container and is expected to return a solution object.
        /// </summary>
        [Test]
        [STAThread]
        [Ignore("This test is for visual testing only")]

        public void VisualTest_CreateFromClassDefs_WhenCalled_ShouldReturnSolution()
        {
            //---------------Set up test pack-------------------
            var solution = new DMSolution();
            var unityContainer = new UnityContainer();
            var classDefImportExportManagaer = new ClassDefImportExportManager();

            //---------------Execute Test ----------------------
            var result = classDefImportExportManagaer.CreateFromClassDefs(solution, unityContainer);
            //---------------Test Result -----------------------
            Assert.IsNotNull(result);
            // The result must be a different object from the solution passed in.
            Assert.AreNotEqual(solution, result);
        }

        /// <summary>
        /// Ignored for the same reason; it drives the real file-name prompt, so the only check is
        /// that some name comes back.
        /// </summary>
        [STAThread]
        [Test]
        [Ignore("This test is for visual testing only")]

        public void VisualTest_GetClassDefFileNameAndValidate_WhenCalled_ShouldReturnValidClassdefFileName()
        {
            //---------------Set up test pack-------------------
            var solution = new DMSolution();
            var classDefImportExportManagaer = new ClassDefImportExportManager();
            //---------------Execute Test ----------------------
            var result = classDefImportExportManagaer.GetClassDefFileNameAndValidate(solution);
            //---------------Test Result -----------------------
            Assert.IsNotNull(result);
        }

        /// <summary>
        /// With SolutionDirectory "X" and no BOProjectName, GetInitialDirectory is expected to give
        /// "X\source\", trailing backslash included.
        /// </summary>
        [Test]
        public void Test_GetInitialDirectory_WhenBOProjectNameNotsetup_ShouldReturnSourceDirectory()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            dmSolution.SolutionDirectory = GetRandomString();
            // A new DMSolution has no BOProjectName, so only the solution directory can shape the
            // result.
            Assert.IsNull(dmSolution.BOProjectName);
            Assert.IsNotNull(dmSolution.SolutionDirectory);
            //---------------Execute Test ----------------------
            var initialDirectory = ClassDefImportExportManager.GetInitialDirectory(dmSolution);
            //---------------Test Result -----------------------
            Assert.AreEqual(dmSolution.SolutionDirectory + @"\source\", initialDirectory);
        }

        /// <summary>
        /// Reverse case: BOProjectName set but SolutionDirectory null must give an empty string
        /// rather than a path.
        /// </summary>
        [Test]
        public void Test_GetInitialDirectory_WhenSolutionDirectoryNotSetup_ShouldReturnEmptyString()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            dmSolution.BOProjectName = GetRandomString();
            Assert.IsNotNull(dmSolution.BOProjectName);
            Assert.IsNull(dmSolution.SolutionDirectory);
            //---------------Execute Test ----------------------
            var initialDirectory = ClassDefImportExportManager.GetInitialDirectory(dmSolution);
            //---------------Test Result -----------------------
            Assert.AreEqual("", initialDirectory);
        }

        /// <summary>
        /// The spy's dialog answers true, so the export is expected to reach SaveFile; the spy only
        /// sets a flag there, so nothing is written to disk.
        /// </summary>
        [Test]
        public void Test_ExportClassDef_WhenGetFileDiaglogueReturnsTrue_ShouldSaveFile()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            var classDefImportExportManagerSpy = new ClassDefImportExportManagerSpy { GetSaveFileNameSuccess = true };
            Assert.IsTrue(classDefImportExportManagerSpy.GetSaveFileNameSuccess, "Spy should be set up to return true form dialogue box");
            // SaveFileWasCalled starts false, so a true value afterwards can only come from the
            // call under test.
            Assert.IsFalse(classDefImportExportManagerSpy.SaveFileWasCalled, "Should not have saved file");
            //---------------Execute Test ----------------------
            classDefImportExportManagerSpy.ExportToClassDef(GetForm(), dmSolution, GetControlFactory());
            //---------------Test Result -----------------------
            Assert.IsTrue(classDefImportExportManagerSpy.SaveFileWasCalled ,"Should have saved file");
        }

        /// <summary>
        /// Same setup as the previous test, but checks the feedback: after a successful dialog this
        /// exact success text must reach ShowMessageBox on the factory stub.
        /// </summary>
        [Test]
        public void Test_ExportClassDef_WhenGetFileDiaglogueReturnsTrue_ShouldShowSolutionExportedMessageBox()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            var classDefImportExportManagerSpy = new ClassDefImportExportManagerSpy { GetSaveFileNameSuccess = true };
            var controlFactoryStub = GetControlFactory();
            Assert.IsTrue(classDefImportExportManagerSpy.GetSaveFileNameSuccess, "Spy should be set up to return true form dialogue box");
            // Message stays null until some ShowMessageBox overload runs, which makes the later
            // equality check meaningful.
            Assert.IsNullOrEmpty(controlFactoryStub.Message);
            //---------------Execute Test ----------------------
            classDefImportExportManagerSpy.ExportToClassDef(GetForm(), dmSolution, controlFactoryStub);
            //---------------Test Result -----------------------
            Assert.AreEqual("Solution Exported to ClassDefs Xml successfully.", controlFactoryStub.Message);
        }

        /// <summary>
        /// With the dialog answering false, as when the user cancels, the export must stop before
        /// SaveFile.
        /// </summary>
        [Test]
        public void Test_ExportClassDef_WhenGetFileDiaglogueReturnsFalse_ShouldNotSaveFile()
        {
            //---------------Set up test pack-------------------
            var dmSolution = new DMSolution();
            var classDefImportExportManagerSpy = new ClassDefImportExportManagerSpy { GetSaveFileNameSuccess = false };
            Assert.IsFalse(classDefImportExportManagerSpy.GetSaveFileNameSuccess, "Spy should be set up to return true form dialogue box");
            Assert.IsFalse(classDefImportExportManagerSpy.SaveFileWasCalled, "Should not have saved file");
            //---------------Execute Test ----------------------
            classDefImportExportManagerSpy.ExportToClassDef(GetForm(), dmSolution, GetControlFactory());
            //---------------Test Result -----------------------
            Assert.IsFalse(classDefImportExportManagerSpy.SaveFileWasCalled, "Should not have saved file");
        }

        /// <summary>
        /// Random text gives a non-null directory or project name without the tests depending on
        /// any particular value.
        /// </summary>
        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        /// <summary>
        /// A plain Form serves as the dialog owner handed to ExportToClassDef; it is never shown.
        /// </summary>
        private static System.Windows.Forms.Form GetForm()
        {
            return new System.Windows.Forms.Form();
        }

        private static ControlFactoryWinNoMessageStub GetControlFactory()
        {
            return new ControlFactoryWinNoMessageStub();
        }
    }

    /// <summary>
    /// Replaces the two steps of ClassDefImportExportManager that face the user or the disk,
    /// leaving the rest of the export logic under test.
    /// </summary>
    internal class ClassDefImportExportManagerSpy : ClassDefImportExportManager
    {
        /// <summary>
        /// Preset answer for the save dialog; set it in the object initializer before calling
        /// ExportToClassDef.
        /// </summary>
        public bool GetSaveFileNameSuccess { get; set; }

        /// <summary>
        /// Records the call instead of writing; fileName and xml are ignored.
        /// </summary>
        protected override void SaveFile(string fileName, string xml)
        {
            SaveFileWasCalled = true;
        }
        public bool SaveFileWasCalled { get; private set; }
        

        /// <summary>
        /// Skips the dialog: the out fileName is always null and the return value is whatever
        /// GetSaveFileNameSuccess holds, so no test depends on a real path.
        /// </summary>
        protected override bool GetSaveFileName(IWin32Window owner, string initialDirectory, out string fileName)
        {
            fileName = null;
            return GetSaveFileNameSuccess;
        }
    }

    /// <summary>
    /// Control factory that captures message boxes so the tests can run unattended and then read
    /// the text.
    /// </summary>
    internal class ControlFactoryWinNoMessageStub : ControlFactoryWin
    {
        /// <summary>
        /// Holds only the most recent message, because every overload overwrites it.
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// Returns DialogResult.None since no button is ever pressed.
        /// </summary>
        public override DialogResult ShowMessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Message = message;
            return DialogResult.None;
        }

        public override DialogResult ShowMessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon, DialogCompletionDelegate dialogCompletionDelegate)
        {
            Message = message;
            return DialogResult.None;
        }

        /// <summary>
        /// The one-argument overload is captured too, so the text is caught whichever overload the
        /// manager calls.
        /// </summary>
        public override DialogResult ShowMessageBox(string message)
        {
            Message = message;
            return DialogResult.None;
        }
    }
}
