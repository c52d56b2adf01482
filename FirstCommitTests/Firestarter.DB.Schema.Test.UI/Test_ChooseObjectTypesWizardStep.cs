#region Using Directives

using Habanero.Faces.Win;
using Habanero.Testability;
using NUnit.Framework;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Firestarter.DB.Schema.UI;

#endregion

namespace Firestarter.DB.Schema.Test.UI
{
    /// <summary>
    /// Test the ChooseObjectTypesWizardStep control class
    /// </summary>
    [TestFixture]
    public class TestChooseObjectTypesWizardStep : TestBase
    {
        #region Helper Methods

        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        #endregion //Helper Methods

        #region Setup

        #endregion //Setup

        #region Tests

        /// <summary>
        /// Tests ReverseEngineering
        /// </summary>
        [Test]
        public void Test_ReverseEngineering()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseObjectTypesWizardStep();
            var revEng = new ReverseEngineering { ReverseEngineeringSettings = new ReverseEngineeringSettings() };

            //---------------Assert Precondition ----------------

            //---------------Execute Test ----------------------
            step.ReverseEngineering = revEng;
            //---------------Test Result -----------------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            // The settings must be bound to the panel as the same instance that revEng holds.
            Assert.AreSame(revEng.ReverseEngineeringSettings, step.ReverseEngineeringSettingsPanelInfo.BusinessObject);
        }

        /// <summary>
        /// Tests ReverseEngineering set to null after a revEng was already set
        /// </summary>
        [Test]
        public void Test_ReverseEngineering_SetToNull()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseObjectTypesWizardStep();

            //---------------Assert Precondition ----------------
            step.ReverseEngineering = new ReverseEngineering { ReverseEngineeringSettings = new ReverseEngineeringSettings() };
            Assert.IsNotNull(step.ReverseEngineering);
            Assert.IsNotNull(step.ReverseEngineeringSettings);
            Assert.IsNotNull(step.ReverseEngineeringSettingsPanelInfo.BusinessObject);

            //---------------Execute Test ----------------------
            step.ReverseEngineering = null;
            //---------------Test Result -----------------------
            Assert.IsNull(step.ReverseEngineering);
            // Clearing ReverseEngineering on the step must also clear the panel's bound object.
            Assert.IsNull(step.ReverseEngineeringSettings);
            Assert.IsNull(step.ReverseEngineeringSettingsPanelInfo.BusinessObject);
        }

        /// <summary>
        /// Tests ReverseEngineeringSettings_Changed event
        /// </summary>
        [Test]
        public void Test_ReverseEngineeringSettings_Changed()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseObjectTypesWizardStep();
            // revEng starts without settings. The step must pick up settings assigned afterwards
            // through the change notification.
            var revEng = new ReverseEngineering();
            step.ReverseEngineering = revEng;
            var revEngSettings = new ReverseEngineeringSettings();

            //---------------Assert Precondition ----------------
            Assert.IsNotNull(step.ReverseEngineering);
            Assert.IsNull(step.ReverseEngineeringSettings);
            // The panel has nothing bound until settings exist.
            Assert.IsNull(step.ReverseEngineeringSettingsPanelInfo.BusinessObject);

            //---------------Execute Test ----------------------
            revEng.ReverseEngineeringSettings = revEngSettings;
            //---------------Test Result -----------------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.AreSame(revEngSettings, step.ReverseEngineeringSettings);
            // After the late assignment, both the step and the panel must see the new settings
            // instance.
            Assert.AreSame(revEngSettings, step.ReverseEngineeringSettingsPanelInfo.BusinessObject);
        }

        /// <summary>
        /// Tests ReverseEngineeringSettings_Changed event, when set to null
        /// </summary>
        [Test]
        public void Test_ReverseEngineeringSettings_Changed_ToNull()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseObjectTypesWizardStep();
            // Settings are present from the start so that removing them later can be observed.
            var revEng = new ReverseEngineering { ReverseEngineeringSettings = new ReverseEngineeringSettings() };
            step.ReverseEngineering = revEng;

            //---------------Assert Precondition ----------------
            Assert.IsNotNull(step.ReverseEngineering);
            Assert.IsNotNull(step.ReverseEngineeringSettings);
            Assert.IsNotNull(step.ReverseEngineeringSettingsPanelInfo.BusinessObject);

            //---------------Execute Test ----------------------
            revEng.ReverseEngineeringSettings = null;
            //---------------Test Result -----------------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.IsNotNull(step.ReverseEngineering);
            Assert.IsNull(step.ReverseEngineeringSettings);
            // Removing the settings from revEng must unbind the panel, while the step keeps
            // revEng.
            Assert.IsNull(step.ReverseEngineeringSettingsPanelInfo.BusinessObject);
        }

        /// <summary>
        /// Tests that if reverseEngineering settings are saved and changed then they are cancelled to the database state
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenDirtyReverseEngineeringSettings_ShouldCancelChanges()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseObjectTypesWizardStep();
            var revEng = new ReverseEngineering();
            var revEngSettings = TestUtilsReverseEngineeringSettings.CreateSavedReverseEngineeringSettings();
            revEng.ReverseEngineeringSettings = revEngSettings;
            // Both revEng and its settings are persisted, so the settings have a stored state for
            // CancelStep to restore.
            revEng.Save();
            revEngSettings.Save();
            step.ReverseEngineering = revEng;
            // The filter is changed after the step is wired, making the bound settings dirty.
            revEngSettings.TableNameFilter = GetRandomString();
            //---------------Assert Precondition ----------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.AreSame(revEngSettings, step.ReverseEngineeringSettings);
            Assert.AreSame(revEngSettings, step.ReverseEngineeringSettingsPanelInfo.BusinessObject);
            // The settings must be dirty first, or the check after CancelStep proves nothing.
            Assert.IsTrue(revEngSettings.Status.IsDirty);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.IsFalse(revEngSettings.Status.IsDirty);
        }

        /// <summary>
        /// Tests that if reverseEngineering settings are null that nothing happens
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenNullReverseEngineeringSettings_ShouldDoNothing()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseObjectTypesWizardStep();
            var revEng = new ReverseEngineering();
            // Setting this to null explicitly makes the no-settings case deliberate.
            revEng.ReverseEngineeringSettings = null;
            step.ReverseEngineering = revEng;
            //---------------Assert Precondition ----------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.IsNull(revEng.ReverseEngineeringSettings);
            Assert.IsNull(step.ReverseEngineeringSettings);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.IsNull(revEng.ReverseEngineeringSettings);
            Assert.IsNull(step.ReverseEngineeringSettings);
        }

        /// <summary>
        /// Tests that if revEng is null that nothing happens
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenNullRevEng_ShouldDoNothing()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseObjectTypesWizardStep();
            // Setting null on a fresh step must not throw, and CancelStep must then be harmless.
            step.ReverseEngineering = null;
            //---------------Assert Precondition ----------------
            Assert.IsNull(step.ReverseEngineering);
            Assert.IsNull(step.ReverseEngineeringSettings);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.IsNull(step.ReverseEngineering);
            Assert.IsNull(step.ReverseEngineeringSettings);
        }

        /// <summary>
        /// Tests that if revEng settings are newly created and changed,
        /// that the changes are cancelled and the TableNameFilter returns to default value
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenNewReverseEngineeringSettings_ShouldCancelChanges()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseObjectTypesWizardStep();
            var revEng = new ReverseEngineering();
            // Here revEng is saved but its settings are brand new, so cancelling has no stored
            // state to fall back on.
            revEng.Save();
            var revEngSettings = new ReverseEngineeringSettings();
            revEng.ReverseEngineeringSettings = revEngSettings;
            step.ReverseEngineering = revEng;
            revEngSettings.TableNameFilter = GetRandomString();
            //---------------Assert Precondition ----------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.AreSame(revEngSettings, step.ReverseEngineeringSettings);
            Assert.AreSame(revEngSettings, step.ReverseEngineeringSettingsPanelInfo.BusinessObject);
            Assert.IsTrue(revEngSettings.Status.IsDirty);
            Assert.IsTrue(revEngSettings.Status.IsNew);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.IsTrue(revEngSettings.Status.IsNew);
            // Cancelling new settings keeps the same instance, still new, with TableNameFilter
            // back to its default of null.
            Assert.IsNull(revEngSettings.TableNameFilter);
        }

        /// <summary>
        /// Tests that if revEng settings has been saved, but not changed, nothing happens
        /// </summary>
        [Test]
        public void Test_CancelStep_WhenUnChangedReverseEngineeringSettings_ShouldDoNothing()
        {
            //---------------Set up test pack -------------------
            var step = new ChooseObjectTypesWizardStep();
            var revEng = new ReverseEngineering();
            var revEngSettings = TestUtilsReverseEngineeringSettings.CreateSavedReverseEngineeringSettings();
            revEng.ReverseEngineeringSettings = revEngSettings;
            // Save again so nothing is pending. The step must find clean, non-new settings and
            // leave them that way.
            revEngSettings.Save();
            step.ReverseEngineering = revEng;
            //---------------Assert Precondition ----------------
            Assert.AreSame(revEng, step.ReverseEngineering);
            Assert.AreSame(revEngSettings, step.ReverseEngineeringSettings);
            Assert.AreSame(revEngSettings, step.ReverseEngineeringSettingsPanelInfo.BusinessObject);
            Assert.IsFalse(revEngSettings.Status.IsDirty);
            Assert.IsFalse(revEngSettings.Status.IsNew);
            //---------------Execute Test ----------------------
            step.CancelStep();
            //---------------Test Result -----------------------
            Assert.IsFalse(revEngSettings.Status.IsDirty);
            Assert.IsFalse(revEngSettings.Status.IsNew);
        }
        #endregion //Tests
    }
}
