/*
 * Wizard step that shows an editable panel, built from the "default" UI form of
 * ReverseEngineeringSettings, for the settings that control which database objects are reverse
 * engineered. Until a ReverseEngineering object is assigned, the panel is bound to a new, separate
 * settings object. Assigning ReverseEngineering binds the panel to that object's settings and
 * subscribes to the Updated event of its "ReverseEngineeringSettings" relationship, so a replaced
 * settings object is rebound to the panel. CancelStep undoes unsaved edits on the bound settings.
 */
using Firestarter.DB.Schema.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace Firestarter.DB.Schema.UI
{
    /// <summary>
    /// This is responsible for the wizard step for choosing the type of database objects that are included 
    /// in the reverse engineering.
    /// </summary>
    public class ChooseObjectTypesWizardStep : WizardStepWin
    {
        /// <summary>
        /// Holds both the generated panel and the object bound to it; the
        /// ReverseEngineeringSettings property reads its value from here.
        /// </summary>
        private IPanelInfo _reverseEngineeringSettingsPanelInfo;
        private ReverseEngineering _reverseEngineering;
        private SingleRelationship<ReverseEngineeringSettings> _reverseEngineeringSettingsRelationship;

        public ChooseObjectTypesWizardStep()
        {
            IControlFactory controlFactory = GlobalUIRegistry.ControlFactory;
            PanelBuilder panelBuilder = new PanelBuilder(controlFactory);
            IPanel databaseConnectionPanel = SetupDatabaseConnectionPanel(panelBuilder);
            IGroupBox groupBox = controlFactory.CreateGroupBox("Database Connection");
            BorderLayoutManager groupLayoutManager = controlFactory.CreateBorderLayoutManager(groupBox);
            groupLayoutManager.AddControl(databaseConnectionPanel, BorderLayoutManager.Position.Centre);


            BorderLayoutManager layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(groupBox, BorderLayoutManager.Position.Centre);
        }

        private IPanel SetupDatabaseConnectionPanel(PanelBuilder panelBuilder)
        {
            _reverseEngineeringSettingsPanelInfo = panelBuilder.BuildPanelForForm(GetReverseEngineeringSettingsUIForm());
            // This gives the panel an object to display before ReverseEngineering is set;
            // UpdateReverseEngineeringSettings later replaces it.
            _reverseEngineeringSettingsPanelInfo.BusinessObject = new ReverseEngineeringSettings();
            IPanel panel = _reverseEngineeringSettingsPanelInfo.Panel;
            return panel;
        }

        private static IUIForm GetReverseEngineeringSettingsUIForm()
        {
            // The class definition for ReverseEngineeringSettings, with a UI definition named
            // "default", has to be loaded before this step is constructed.
            return ClassDef.Get<ReverseEngineeringSettings>().GetUIDef("default").UIForm;
        }

        public ReverseEngineering ReverseEngineering
        {
            get { return _reverseEngineering; }
            set 
            { 
                // Detaching first means that only the relationship of the newly assigned object
                // rebinds the panel afterwards.
                if (_reverseEngineeringSettingsRelationship != null)
                {
                    _reverseEngineeringSettingsRelationship.Updated -= ReverseEngineeringSettings_Changed;
                }
                _reverseEngineering = value;
                if (_reverseEngineering != null)
                {
                    _reverseEngineeringSettingsRelationship = _reverseEngineering.Relationships.GetSingle<ReverseEngineeringSettings>("ReverseEngineeringSettings");
                    _reverseEngineeringSettingsRelationship.Updated += ReverseEngineeringSettings_Changed;
                }
                // This also runs for a null value, which leaves the panel bound to null.
                UpdateReverseEngineeringSettings();
            }
        }

        private void ReverseEngineeringSettings_Changed(object sender, BOEventArgs<ReverseEngineeringSettings> e)
        {
            UpdateReverseEngineeringSettings();
        }

        private void UpdateReverseEngineeringSettings()
        {
            ReverseEngineeringSettings reverseEngineeringSettings = null;
            if (_reverseEngineering != null)
            {
                reverseEngineeringSettings = _reverseEngineering.ReverseEngineeringSettings;
            }
            // The panel info always exists at this point because the constructor builds it before
            // any property can be set.
            _reverseEngineeringSettingsPanelInfo.BusinessObject = reverseEngineeringSettings;
        }

        public ReverseEngineeringSettings ReverseEngineeringSettings
        {
            // This returns null after ReverseEngineering is set to null, because
            // UpdateReverseEngineeringSettings binds null in that case.
            get { return (ReverseEngineeringSettings)_reverseEngineeringSettingsPanelInfo.BusinessObject; }
        }

        public IPanelInfo ReverseEngineeringSettingsPanelInfo
        {
            get { return _reverseEngineeringSettingsPanelInfo; }
        }

        public override void InitialiseStep()
        {
        }

        public override bool CanMoveOn(out string message)
        {
            // The step performs no check on the settings, so the wizard can always move on.
            message = null;
            return true;
        }

        public override bool CanMoveBack()
        {
            return true;
        }

        public override void CancelStep()
        {
            // Both guards are needed because either ReverseEngineering or its settings may be
            // unset when the user cancels.
            if (this._reverseEngineering == null)
            {
                return;
            }
            if (_reverseEngineering.ReverseEngineeringSettings == null)
            {
                return;
            }
            _reverseEngineering.ReverseEngineeringSettings.CancelEdits();
        }

        public override string HeaderText
        {
            get { return "Filter the database object set to reverse engineer."; }
        }
    }
}
