/*
 * Tests DatabaseConnectionInfoEditorControl, which edits a DatabaseConnectionInfo and switches
 * between three panels according to its Vendor value. The fixture loads the main and schema class
 * definitions once, and each test gets a fresh in-memory data accessor. Most tests bind a valid
 * unsaved connection info, check which panel is visible, change Vendor directly on the business
 * object and check again, so they also expect the control to follow property changes made after
 * binding, not only the value present at bind time. Per these tests, no vendor shows the no-vendor
 * panel, Access and Access2007 the file-based panel, and SQLServer and MySQL the remote panel.
 */
using Firestarter.DB.Schema.BO;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using FireStarterModeller.UI.DatabaseConnection;
using Habanero.Base.Exceptions;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Testability;
using NUnit.Framework;
using Habanero.BO;
using System;

namespace FireStarterModeller.Test.UI.DatabaseConnection
{
    [TestFixture]
    public class TestDatabaseConnectionInfoEditorControl
    {
        [TestFixtureSetUp]
        public void SetUpFixture()
        {
            // The control under test is built from GlobalUIRegistry.ControlFactory, so a Windows
            // factory must be in place before any test runs.
            GlobalUIRegistry.ControlFactory = new ControlFactoryWin();
            // Clearing first drops definitions left by other fixtures before the main and schema
            // loads below.
            Habanero.BO.ClassDefinition.ClassDef.ClassDefs.Clear();
            Habanero.BO.ClassDefinition.ClassDef.ClassDefs.Add(
                new Habanero.BO.Loaders.XmlClassDefsLoader(BOBroker.GetClassDefsXml(), new Habanero.BO.Loaders.DtdLoader()).LoadClassDefs());
            // Schema class definitions are loaded after the main ones.
            FireStarterModeller.BO.ClassDefLoader.LoadSchemaClassDefs();

        }

        [SetUp]
        public void Setup()
        {
            // A fresh in-memory store for every test keeps tests independent and away from any
            // real database.
            Habanero.BO.BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        #region General

        /// <summary>
        /// Single place that builds the control from the global factory for the tests below.
        /// </summary>
        private static DatabaseConnectionInfoEditorControl CreateDatabaseConnectionInfoEditorControl()
        {
            var factory = GlobalUIRegistry.ControlFactory;
            var control = new DatabaseConnectionInfoEditorControl(factory);
            return control;
        }

        /// <summary>
        /// Ignored in normal runs; it opens the control in a window so a person can look at the
        /// layout.
        /// </summary>
        [Ignore("For Visual Testing")]
        [Test]
        public void Test__Visually()
        {
            //---------------Set up test pack-------------------
            var control = CreateDatabaseConnectionInfoEditorControl();
            var databaseConnectionInfoStub =
               TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();
            control.BusinessObject = databaseConnectionInfoStub;
            //---------------Execute test ----------------------
            TestUtilsUI.ShowInVisualTestingForm(GlobalUIRegistry.ControlFactory, control, DockStyle.Top);
            //---------------Test Result -----------------------
        }

        #endregion General

        #region Property Setups

        /// <summary>
        /// The control must be usable wherever an IBOEditorControl is expected.
        /// </summary>
        [Test]
        public void Test__Supports_IBOEditorControl()
        {
            //---------------Set up test pack-------------------
            var factory = GlobalUIRegistry.ControlFactory;
            var control = new DatabaseConnectionInfoEditorControl(factory);
            //---------------Test Result -----------------------
            Assert.IsInstanceOf<IBOEditorControl>(control);
        }
        /// <summary>
        /// UserControlWin confirms the Windows flavour, matching the ControlFactoryWin set for the
        /// fixture.
        /// </summary>
        [Test]
        public void Test_Construct_ShouldBeAUserControl()
        {
            //---------------Set up test pack-------------------
            var factory = GlobalUIRegistry.ControlFactory;
            var control = new DatabaseConnectionInfoEditorControl(factory);
            //---------------Test Result -----------------------
            Assert.IsInstanceOf<UserControlWin>(control);
        }

        #endregion Property Setups

        #region BusinessObject Property

        /// <summary>
        /// Reading BusinessObject back must give the same instance that was set.
        /// </summary>
        [Test]
        public void Test_BusinessObject_GetAndSet_WithDatabaseConnectionInfo()
        {
            //---------------Set up test pack-------------------
            var control = CreateDatabaseConnectionInfoEditorControl();
            var databaseConnectionInfoStub =
                TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();
            //---------------Execute Test ----------------------
            control.BusinessObject = databaseConnectionInfoStub;
            //---------------Test Result -----------------------
            Assert.AreSame(databaseConnectionInfoStub, control.BusinessObject);
        }

        /// <summary>
        /// Binding a DMClass must fail with InvalidCastException, so the control accepts only a
        /// DatabaseConnectionInfo.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSetWithNonDatabaseConnectionInfo_ShouldThrowError()
        {
            //---------------Set up test pack-------------------
            var control = CreateDatabaseConnectionInfoEditorControl();
            var dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            //---------------Execute Test ----------------------
            var ex =
                Assert.Throws<InvalidCastException>(() =>
                {
                    control.BusinessObject = dmClass;
                });

            //---------------Test Result -----------------------
            Assert.IsNotNull(ex);
        }

        #endregion BusinessObject Property

        #region ControlState

        /// <summary>
        /// Starts from a valid object whose Vendor is set, so the no-vendor panel is hidden;
        /// setting Vendor to null on the object alone must then switch the control to the no-vendor
        /// panel.
        /// </summary>
        [Test]
        public void Test_ControlState_WhenVendorSetToNull_ShouldShowNoVendorSelectedControl()
        {
            //---------------Set up test pack-------------------
            var control = CreateDatabaseConnectionInfoEditorControl();
            var databaseConnectionInfoStub =
                TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();
            control.BusinessObject = databaseConnectionInfoStub;
            Assert.IsNotNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            Assert.IsFalse(control.NoVendorSelectedPanel.Visible);
            //---------------Execute Test ----------------------
            databaseConnectionInfoStub.Vendor = null;
            //---------------Test Result -----------------------
            Assert.IsNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            // All three panels are checked in each state, so exactly one of them is expected to be
            // visible at a time.
            Assert.IsTrue(control.NoVendorSelectedPanel.Visible);
            Assert.IsFalse(control.FileBasedDatabasePanel.Visible);
            Assert.IsFalse(control.RemoteDatabasePanel.Visible);
        }

        /// <summary>
        /// Vendor is emptied before binding so the control starts on the no-vendor panel, showing
        /// that an empty string is treated like null.
        /// </summary>
        [Test]
        public void Test_ControlState_WhenVendorSetToAccess_ShouldShowFileBasedControl()
        {
            //---------------Set up test pack-------------------
            var control = CreateDatabaseConnectionInfoEditorControl();
            var databaseConnectionInfoStub =
                TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();
            databaseConnectionInfoStub.Vendor = "";
            control.BusinessObject = databaseConnectionInfoStub;
            Assert.IsNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            Assert.IsTrue(control.NoVendorSelectedPanel.Visible);
            Assert.IsFalse(control.FileBasedDatabasePanel.Visible);
            Assert.IsFalse(control.RemoteDatabasePanel.Visible);
            //---------------Execute Test ----------------------
            databaseConnectionInfoStub.Vendor = "Access";
            //---------------Test Result -----------------------
            Assert.IsNotNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            // Access is a file-based vendor, so only the file-based panel shows and the remote
            // panel stays hidden.
            Assert.IsFalse(control.NoVendorSelectedPanel.Visible);
            Assert.IsTrue(control.FileBasedDatabasePanel.Visible);
            Assert.IsFalse(control.RemoteDatabasePanel.Visible);
        }

        /// <summary>
        /// Access2007 is expected to behave exactly like Access, going from the no-vendor panel to
        /// the file-based panel.
        /// </summary>
        [Test]
        public void Test_ControlState_WhenVendorSetToAccess2007_ShouldShowFileBasedControl()
        {
            //---------------Set up test pack-------------------
            var control = CreateDatabaseConnectionInfoEditorControl();
            var databaseConnectionInfoStub =
                TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();
            databaseConnectionInfoStub.Vendor = "";
            control.BusinessObject = databaseConnectionInfoStub;
            Assert.IsNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            Assert.IsTrue(control.NoVendorSelectedPanel.Visible);
            Assert.IsFalse(control.FileBasedDatabasePanel.Visible);
            Assert.IsFalse(control.RemoteDatabasePanel.Visible);
            //---------------Execute Test ----------------------
            databaseConnectionInfoStub.Vendor = "Access2007";
            //---------------Test Result -----------------------
            Assert.IsNotNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            Assert.IsFalse(control.NoVendorSelectedPanel.Visible);
            Assert.IsTrue(control.FileBasedDatabasePanel.Visible);
            Assert.IsFalse(control.RemoteDatabasePanel.Visible);
        }

        /// <summary>
        /// SQLServer must switch the control from the no-vendor panel to the remote panel.
        /// </summary>
        [Test]
        public void Test_ControlState_WhenVendorSetToSqlServer_ShouldShowRemoteDatabaseControl()
        {
            //---------------Set up test pack-------------------
            var control = CreateDatabaseConnectionInfoEditorControl();
            var databaseConnectionInfoStub =
                TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();
            databaseConnectionInfoStub.Vendor = "";
            control.BusinessObject = databaseConnectionInfoStub;
            Assert.IsNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            Assert.IsTrue(control.NoVendorSelectedPanel.Visible);
            Assert.IsFalse(control.FileBasedDatabasePanel.Visible);
            Assert.IsFalse(control.RemoteDatabasePanel.Visible);
            //---------------Execute Test ----------------------
            databaseConnectionInfoStub.Vendor = "SQLServer";
            //---------------Test Result -----------------------
            Assert.IsNotNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            // Moving from no vendor to a remote vendor hides the no-vendor panel and leaves the
            // file-based panel hidden.
            Assert.IsFalse(control.NoVendorSelectedPanel.Visible);
            Assert.IsFalse(control.FileBasedDatabasePanel.Visible);
            Assert.IsTrue(control.RemoteDatabasePanel.Visible);
        }

        /// <summary>
        /// MySQL follows the same rule as SQLServer; the test uses the exact string "MySQL", with
        /// this casing.
        /// </summary>
        [Test]
        public void Test_ControlState_WhenVendorSetToMySql_ShouldShowRemoteDatabaseControl()
        {
            //---------------Set up test pack-------------------
            var control = CreateDatabaseConnectionInfoEditorControl();
            var databaseConnectionInfoStub =
                TestUtilsDatabaseConnectionInfo.CreateUnsavedValidDatabaseConnectionInfo();
            databaseConnectionInfoStub.Vendor = "";
            control.BusinessObject = databaseConnectionInfoStub;
            Assert.IsNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            Assert.IsTrue(control.NoVendorSelectedPanel.Visible);
            Assert.IsFalse(control.FileBasedDatabasePanel.Visible);
            Assert.IsFalse(control.RemoteDatabasePanel.Visible);
            //---------------Execute Test ----------------------
            databaseConnectionInfoStub.Vendor = "MySQL";
            //---------------Test Result -----------------------
            Assert.IsNotNullOrEmpty(control.DatabaseConnectionInfo.Vendor);
            Assert.IsFalse(control.NoVendorSelectedPanel.Visible);
            Assert.IsFalse(control.FileBasedDatabasePanel.Visible);
            Assert.IsTrue(control.RemoteDatabasePanel.Visible);
        }

        #endregion ControlState
    }
}
