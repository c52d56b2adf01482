/*
 * Wizard step that lets the user pick a database connection from a grid-and-editor control filled
 * with the DatabaseConnectionInfo objects loaded through the Broker, and keeps that selection in
 * step with the DatabaseConnectionInfo of the assigned ReverseEngineering object. Assigning
 * ReverseEngineering subscribes to the Updated event of its "DatabaseConnectionInfo" relationship,
 * so a later change on the business object reselects the matching row in the grid. The grid
 * selection flows back to ReverseEngineering only in CanMoveOn, and only after it passes
 * validation. CancelStep undoes unsaved edits on the connection held by ReverseEngineering.
 */
using System;
using FireStarterModeller.UI.DatabaseConnection;
using Firestarter.DB.Schema.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace Firestarter.DB.Schema.UI
{

    ///<summary>
    /// Wizard step for choosing the database connection properties
    ///</summary>
    public class ChooseDatabaseConnectionWizardStep : WizardStepWin
    {
        /// <summary>
        /// Returned as the validation message when nothing is selected in the grid; it is public so
        /// other code can compare against the exact text.
        /// </summary>
        public const string SelectConnectionMessage = "Please select a database connection.";

        private DatabaseConnectionGridAndEditorControl _databaseConnectionGridAndEditorControl;
        private ReverseEngineering _reverseEngineering;
        private readonly IControlFactory _controlFactory = GlobalUIRegistry.ControlFactory;
        /// <summary>
        /// Kept so the Updated handler can be detached from the previous ReverseEngineering's
        /// relationship before a new one is attached in the ReverseEngineering setter.
        /// </summary>
        private SingleRelationship<DatabaseConnectionInfo> _databaseConnectionInfoRelationship;
        private IGroupBox _databaseConnectionGroupBox;

        ///<summary>
        /// Creates a new wizard step, including default controls
        ///</summary>
        public ChooseDatabaseConnectionWizardStep()
        {
            // The order matters: SetupDatabaseConnectionControl creates the group box that
            // LayoutControls places, so LayoutControls must run second.
            SetupDatabaseConnectionControl();
            LayoutControls();
        }

        private void LayoutControls()
        {
            IControlFactory controlFactory = _controlFactory;
            BorderLayoutManager layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(_databaseConnectionGroupBox, BorderLayoutManager.Position.Centre);
            
        }

        private void SetupDatabaseConnectionControl()
        {
            _databaseConnectionGroupBox = _controlFactory.CreateGroupBox("Database Connection");
            _databaseConnectionGridAndEditorControl = SetupDatabaseConnectionInfoPanel();
            BorderLayoutManager groupLayoutManager = _controlFactory.CreateBorderLayoutManager(_databaseConnectionGroupBox);
            groupLayoutManager.AddControl(_databaseConnectionGridAndEditorControl, BorderLayoutManager.Position.Centre);
        }

        private DatabaseConnectionGridAndEditorControl SetupDatabaseConnectionInfoPanel()
        {
            DatabaseConnectionGridAndEditorControl databaseConnectionInfoControl = new DatabaseConnectionGridAndEditorControl();
            // This collection becomes the grid's data source, and the DatabaseConnectionInfo
            // setter below adds to it when needed.
            BusinessObjectCollection<DatabaseConnectionInfo> databaseConnectionInfos =
                Broker.GetBusinessObjectCollection<DatabaseConnectionInfo>("");
            databaseConnectionInfoControl.DatabaseConnectionInfos = databaseConnectionInfos;
            return databaseConnectionInfoControl;
        }


        /// <summary>
        /// Gets and sets the database connection info that is selected from the grid
        /// </summary>
        public DatabaseConnectionInfo DatabaseConnectionInfo
        {
            get
            {
                return _databaseConnectionGridAndEditorControl.CurrentDatabaseConnectionInfo;
            }
            // A connection that is not yet in the grid's collection is added to it first so that
            // it can be shown as the current row; a null value skips the add and clears the
            // selection.
            private set
            {
                BusinessObjectCollection<DatabaseConnectionInfo> businessObjects = _databaseConnectionGridAndEditorControl.DatabaseConnectionInfos;
                if (value != null && !businessObjects.Contains(value))
                {
                    businessObjects.Add(value);
                }
                _databaseConnectionGridAndEditorControl.CurrentDatabaseConnectionInfo = value;
            }
        }

        /// <summary>
        /// Gets and sets the reverse engineering object relating to this step of the wizard
        /// </summary>
        public ReverseEngineering ReverseEngineering
        {
            get { return _reverseEngineering; }
            set 
            {
                // Detaching first means that only the relationship of the newly assigned object
                // can change the selection afterwards.
                if (_databaseConnectionInfoRelationship != null)
                {
                    _databaseConnectionInfoRelationship.Updated -= DatabaseConnectionInfoRelationship_Updated;
                }
                _reverseEngineering = value; 
                if (_reverseEngineering != null)
                {
                    _databaseConnectionInfoRelationship = _reverseEngineering.Relationships.GetSingle<DatabaseConnectionInfo>("DatabaseConnectionInfo");
                    _databaseConnectionInfoRelationship.Updated += DatabaseConnectionInfoRelationship_Updated;
                }
                // This runs for a null value too, in which case the grid selection is cleared.
                UpdateDatabaseConnectionInfo();
            }
        }

        private void DatabaseConnectionInfoRelationship_Updated(object sender, BOEventArgs<DatabaseConnectionInfo> e)
        {
            UpdateDatabaseConnectionInfo();
        }

        private void UpdateDatabaseConnectionInfo()
        {
            DatabaseConnectionInfo = _reverseEngineering != null ? _reverseEngineering.DatabaseConnectionInfo : null;
        }

        ///<summary>
        /// Executed when the user moves to the wizard step.
        ///</summary>
        public override void InitialiseStep()
        {

        }

        /// <summary>
        /// Checks that a valid database connection has been selected.
        /// </summary>
        public override bool CanMoveOn(out string message)
        {
            bool isValid = IsDatabaseConnectionValid(out message);
            // The selection is copied to ReverseEngineering only when it is valid; with no
            // ReverseEngineering the check still runs but nothing is stored.
            if (isValid && _reverseEngineering != null) _reverseEngineering.DatabaseConnectionInfo = DatabaseConnectionInfo;
            return isValid;
        }

        private bool IsDatabaseConnectionValid(out string message)
        {
            // The getter reads the grid's current row, so this null check guards the call below
            // it, which needs a selected object.
            if (DatabaseConnectionInfo == null)
            {
                message = SelectConnectionMessage;
                return false;
            }
            return DatabaseConnectionInfo.IsDatabaseConnectionValid(out message);
        }

        /// <summary>
        /// Determines if the Previous button is enabled
        /// </summary> 
        public override bool CanMoveBack()
        {
            return true;
        }

        /// <summary>
        /// Executed when the user cancels the step.
        /// It cancels the edits made to the database connection so that the changes made on this step do not persist.
        /// </summary>
        public override void CancelStep()
        {
            // Both guards are needed because either ReverseEngineering or its connection may still
            // be unset when the user cancels.
            if (this._reverseEngineering == null)
            {
                return;
            }
            if (_reverseEngineering.DatabaseConnectionInfo == null)
            {
                return;
            }
            _reverseEngineering.DatabaseConnectionInfo.CancelEdits();
        }

        /// <summary>
        /// Gets the header text
        /// </summary> 
        public override string HeaderText
        {
            get { return "Select a valid database connection."; }
        }

        public DatabaseConnectionGridAndEditorControl DatabaseConnectionInfoControl
        {
            get { return _databaseConnectionGridAndEditorControl; }
        }
    }
}
