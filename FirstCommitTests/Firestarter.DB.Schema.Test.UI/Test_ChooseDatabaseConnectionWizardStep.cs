#region Using Directives

using FireStarterModeller.Test.UI;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Testability;
using NUnit.Framework;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.DB.Schema.Test.Logic;
using Firestarter.DB.Schema.UI;

#endregion

namespace Firestarter.DB.Schema.Test.UI
{
    /// <summary>
    /// Test the ChooseDatabaseConnectionWizardStep control class
    /// </summary>
    [TestFixture]
    public class TestChooseDatabaseConnectionWizardStep : TestBase
    {
        #region Helper methods

        /// <summary>
        /// Random values make an edit that is certain to differ from the stored value, so the
        /// object becomes dirty.
        /// </summary>
        private string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        #endregion //Helper methods

        #region Setup

        #endregion //Setup

        #region Tests

        /// <summary>
        /// Shows the step for visual testing
        /// </summary>
        [Ignore("For Visual Testing")]
        [Test]
        public void Test__Visually()
        {
            //---------------Set up test pack -------------------

            //---------------Assert Precondition ----------------
            
            //---------------Execute Test ----------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            
            // The control needs a non-null DatabaseConnectionInfo to bind to before it is shown.
            var revEng = new ReverseEngineering {DatabaseConnectionInfo = new DatabaseConnectionInfo()};
            step.ReverseEngineering = revEng;
            
            //---------------Test Result -----------------------
            TestUtilsUI.ShowInVisualTestingForm(GlobalUIRegistry.ControlFactory, step, DockStyle.Top);

        }

        /// <summary>
        /// Tests ReverseEngineering
        /// </summary>
        [Test]
        public void Test_ReverseEngineering()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            var revEng = new ReverseEngineering { DatabaseConnectionInfo = new DatabaseConnectionInfo() };

            //---------------Assert Precondition ----------------

            //---------------Execute Test ----------------------
            step.ReverseEngineering = revEng;
            //---------------Test Result -----------------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            // The step exposes the connection two ways: directly and through the control's bound
            // object. Both must be the exact instance held by revEng, not copies.
            Assert.AreSame(revEng.DatabaseConnectionInfo, step.DatabaseConnectionInfo);
            Assert.AreSame(revEng.DatabaseConnectionInfo, step.DatabaseConnectionInfoControl.CurrentBusinessObject);
        }

        /// <summary>
        /// Tests ReverseEngineering set to null after a revEng was already set
        /// </summary>
        [Test, Ignore("To be fixed as Redmine issue #1297")]
        public void Test_ReverseEngineering_SetToNull()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            
            //---------------Assert Precondition ----------------
            step.ReverseEngineering = new ReverseEngineering { DatabaseConnectionInfo = new DatabaseConnectionInfo() };
            Assert.IsNotNull(step.ReverseEngineering);
            // Preconditions confirm the step was fully bound before it is cleared.
            Assert.IsNotNull(step.DatabaseConnectionInfo);
            Assert.IsNotNull(step.DatabaseConnectionInfoControl.CurrentBusinessObject);
            
            //---------------Execute Test ----------------------
            step.ReverseEngineering = null;
            //---------------Test Result -----------------------
            Assert.IsNull(step.ReverseEngineering);
            // Clearing ReverseEngineering must also unbind the control, not just drop the step's
            // reference.
            Assert.IsNull(step.DatabaseConnectionInfo);
            Assert.IsNull(step.DatabaseConnectionInfoControl.CurrentBusinessObject);
        }

        /// <summary>
        /// Tests DatabaseConnectionInfo_Changed event
        /// </summary>
        [Test]
        public void Test_DatabaseConnectionInfo_Changed()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            // The ReverseEngineering has no connection yet. The step must react when one is
            // assigned later, not only read the value when ReverseEngineering is set.
            var revEng = new ReverseEngineering();
            step.ReverseEngineering = revEng;
            var connInfo = new DatabaseConnectionInfo();

            //---------------Assert Precondition ----------------
            Assert.IsNotNull(step.ReverseEngineering);
            // Both views start null because no connection has been assigned yet.
            Assert.IsNull(step.DatabaseConnectionInfo);
            Assert.IsNull(step.DatabaseConnectionInfoControl.CurrentBusinessObject);

            //---------------Execute Test ----------------------
            revEng.DatabaseConnectionInfo = connInfo;
            //---------------Test Result -----------------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            // The step and its control must both follow the reassignment on revEng without the
            // step being set again.
            Assert.AreSame(connInfo, step.DatabaseConnectionInfo);
            Assert.AreSame(connInfo, step.DatabaseConnectionInfoControl.CurrentBusinessObject);
        }

        /// <summary>
        /// Tests that if connection is saved and changed then connection is cancelled to the database state
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenDirtyConnection_ShouldCancelChanges()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            var revEng = new ReverseEngineering();
            // CreateSavedDatabaseConnectionInfo gives a persisted object, so CancelStep has a
            // stored state to roll back to. This differs from the new-object case below.
            DatabaseConnectionInfo connInfo = TestUtilsDatabaseConnectionInfo.CreateSavedDatabaseConnectionInfo();
            revEng.DatabaseConnectionInfo = connInfo;
            step.ReverseEngineering = revEng;
            // The edit comes after the step is wired up, so the change is made on the same
            // instance the control is showing.
            connInfo.UserName = GetRandomString();
            //---------------Assert Precondition ----------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.AreSame(connInfo, step.DatabaseConnectionInfo);
            Assert.AreSame(connInfo, step.DatabaseConnectionInfoControl.CurrentBusinessObject);
            // This must be dirty first, or the check after CancelStep would pass even if
            // CancelStep did nothing.
            Assert.IsTrue(connInfo.Status.IsDirty);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.IsFalse(connInfo.Status.IsDirty);
        }
        /// <summary>
        /// Tests that if connection is null that nothing happens
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenNullConnection_ShouldDoNothing()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            var revEng = new ReverseEngineering();
            // Setting this to null explicitly makes the null-connection case deliberate rather
            // than relying on the default.
            revEng.DatabaseConnectionInfo = null;
            step.ReverseEngineering = revEng;
            //---------------Assert Precondition ----------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.IsNull(revEng.DatabaseConnectionInfo);
            Assert.IsNull(step.DatabaseConnectionInfo);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.IsNull(revEng.DatabaseConnectionInfo);
            Assert.IsNull(step.DatabaseConnectionInfo);
        }

        /// <summary>
        /// Tests that if revEng is null that nothing happens
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenNullRevEng_ShouldDoNothing()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            // Setting null on a fresh step must not throw. Every later call must also tolerate
            // having no ReverseEngineering.
            step.ReverseEngineering = null;
            //---------------Assert Precondition ----------------
            Assert.IsNull(step.ReverseEngineering);
            Assert.IsNull(step.DatabaseConnectionInfo);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.IsNull(step.ReverseEngineering);
            Assert.IsNull(step.DatabaseConnectionInfo);
        }

        /// <summary>
        /// Tests that if connection is newly created and changed,
        /// that it is removed and the UserName returns to default value
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenNewConnection_ShouldCancelChanges()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            var revEng = new ReverseEngineering();
            var connInfo = new DatabaseConnectionInfo();
            revEng.DatabaseConnectionInfo = connInfo;
            step.ReverseEngineering = revEng;
            connInfo.UserName = GetRandomString();
            //---------------Assert Precondition ----------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.AreSame(connInfo, step.DatabaseConnectionInfo);
            Assert.AreSame(connInfo, step.DatabaseConnectionInfoControl.CurrentBusinessObject);
            Assert.IsTrue(connInfo.Status.IsDirty);
            Assert.IsTrue(connInfo.Status.IsNew);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.IsFalse(connInfo.Status.IsDirty);
            // For a never-saved object, cancelling does not detach or discard it. It stays new,
            // and the step keeps referring to it.
            Assert.IsTrue(connInfo.Status.IsNew);
            // Cancelling restores UserName to a fresh object's default, which is null, not an
            // empty string.
            Assert.IsNull(connInfo.UserName);
        }

        /// <summary>
        /// Tests that if connection has been saved, but not changed, nothing happens
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenUnChangedConnection_ShouldDoNothing()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            var revEng = new ReverseEngineering();
            var connInfo = TestUtilsDatabaseConnectionInfo.CreateSavedDatabaseConnectionInfo();
            revEng.DatabaseConnectionInfo = connInfo;
            // Save again so that nothing is pending before the step sees it. The step must then
            // find a clean, non-new object and leave it clean.
            connInfo.Save();
            step.ReverseEngineering = revEng;
            //---------------Assert Precondition ----------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.AreSame(connInfo, step.DatabaseConnectionInfo);
            Assert.AreSame(connInfo, step.DatabaseConnectionInfoControl.CurrentBusinessObject);
            Assert.IsFalse(connInfo.Status.IsDirty);
            Assert.IsFalse(connInfo.Status.IsNew);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.IsFalse(connInfo.Status.IsDirty);
            Assert.IsFalse(connInfo.Status.IsNew);
        }

        /// <summary>
        /// Tests DatabaseConnectionInfo_Changed event, when set to null
        /// </summary>
        [Test, Ignore("To be fixed as Redmine issue #1297")]
        public void Test_DatabaseConnectionInfo_Changed_ToNull()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            var revEng = new ReverseEngineering { DatabaseConnectionInfo = new DatabaseConnectionInfo() };
            step.ReverseEngineering = revEng;
            //---------------Assert Precondition ----------------
            Assert.IsNotNull(step.ReverseEngineering);
            Assert.IsNotNull(step.DatabaseConnectionInfo);
            Assert.IsNotNull(step.DatabaseConnectionInfoControl.CurrentBusinessObject);

            //---------------Execute Test ----------------------
            revEng.DatabaseConnectionInfo = null;
            //---------------Test Result -----------------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.IsNotNull(step.ReverseEngineering);
            // The step must follow revEng's connection being removed, while still holding revEng
            // itself.
            Assert.IsNull(step.DatabaseConnectionInfo);
            Assert.IsNull(step.DatabaseConnectionInfoControl.CurrentBusinessObject);
        }

        /// <summary>
        /// Tests that the CanMoveOn returns false with a message if the step's connection has not been set.
        /// </summary>
        [Test]
        public void Test_CanMoveOn_Fails_WithEmptyConnection()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            // A new DatabaseConnectionInfo has no vendor. This case gets a different message from
            // the null-connection and bad-parameter cases.
            DatabaseConnectionInfo connInfo = new DatabaseConnectionInfo();
            step.ReverseEngineering = new ReverseEngineering { DatabaseConnectionInfo = connInfo};
            //---------------Assert Precondition ----------------
            Assert.AreSame(connInfo, step.DatabaseConnectionInfo);
            //---------------Execute Test ----------------------
            string message;
            bool result = step.CanMoveOn(out message);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
            // The comparison ignores case, so only the wording of the message is fixed.
            StringAssert.AreEqualIgnoringCase("Please select a database vendor and fill in the connection details.", message);
        }

        /// <summary>
        /// Tests that the CanMoveOn returns false with a message if the step's connection details are not valid.
        /// </summary>
        [Test]
        public void Test_CanMoveOn_Fails_WithEmptyConnectionParameters()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            // With a vendor set but no server, database or user name, the failure comes from
            // creating a connection for that vendor. Validating the object alone does not produce
            // it.
            DatabaseConnectionInfo connInfo = new DatabaseConnectionInfo { Vendor = "MySql" };
            step.ReverseEngineering = new ReverseEngineering { DatabaseConnectionInfo = connInfo };
            //---------------Assert Precondition ----------------
            Assert.AreSame(connInfo, step.DatabaseConnectionInfo);
            //---------------Execute Test ----------------------
            string message;
            bool result = step.CanMoveOn(out message);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
            // The message is a fixed lead-in, a CRLF, and then the underlying error text. That is
            // why only its start is matched exactly and the inner error is matched with Contains.
            StringAssert.StartsWith("Please fill in valid database connection details.\r\n" +
                    "An error ocurred when creating a connection for the specified vendor:", message);
            StringAssert.Contains("The server, database and userName of a connect string can never be empty.", message);
        }

        /// <summary>
        /// Tests that the CanMoveOn returns false with a message if the step's connection is null
        /// </summary>
        [Test]
        public void Test_CanMoveOn_Fails_WithNullConnection()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            // A null connection is a case of its own, with its own message, separate from an empty
            // connection.
            step.ReverseEngineering = new ReverseEngineering { DatabaseConnectionInfo = null };
            //---------------Assert Precondition ----------------
            Assert.AreSame(null, step.DatabaseConnectionInfo);
            //---------------Execute Test ----------------------
            string message;
            bool result = step.CanMoveOn(out message);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
            StringAssert.AreEqualIgnoringCase("Please select a database connection.", message);
        }

        /// <summary>
        /// Tests that the CanMoveOn returns false with a message if the step's connection has database that doesn't exist
        /// </summary>
        [Test]
        public void Test_CanMoveOn_Fails_WithInvalidConnection()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            // The random database name will not match an existing database. The failure then comes
            // from actually connecting, not from missing details.
            DatabaseConnectionInfo connInfo = new DatabaseConnectionInfo
            {Vendor = "MySql", Server = "localhost", Database = GetRandomString(), UserName = "root", Password = "root"};
            step.ReverseEngineering = new ReverseEngineering { DatabaseConnectionInfo = connInfo };
            //---------------Assert Precondition ----------------
            Assert.AreSame(connInfo, step.DatabaseConnectionInfo);
            //---------------Execute Test ----------------------
            string message;
            bool result = step.CanMoveOn(out message);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
            // Only the prefix is fixed. The error text from the database provider is appended
            // after it.
            StringAssert.StartsWith("Connection to Database Failed. The following error was given:", message);
        }

        /// <summary>
        /// Tests that the CanMoveOn returns true if the step's connection is valid.
        /// </summary>
        [Test]
        public void Test_CanMoveOn_Passes_WithValidConnection()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseDatabaseConnectionWizardStep();
            // CanMoveOn really opens a connection, as the failing case above shows. This test
            // passes only where the details returned here reach a live database.
            var connInfo = TestUtilsDBSchema.CreateValidDatabaseConnectionInfo();
            step.ReverseEngineering = new ReverseEngineering { DatabaseConnectionInfo = connInfo };
            //---------------Assert Precondition ----------------
            Assert.AreSame(connInfo, step.DatabaseConnectionInfo);
            //---------------Execute Test ----------------------
            string message;
            bool result = step.CanMoveOn(out message);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
            // On success the out message is null, not an empty string.
            Assert.IsNull(message);
        }

        #endregion //Tests
    }
}
