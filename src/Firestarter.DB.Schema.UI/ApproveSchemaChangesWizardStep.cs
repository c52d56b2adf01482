using System.Windows.Forms;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using DockStyle = System.Windows.Forms.DockStyle;

namespace Firestarter.DB.Schema.UI
{
    /// <summary>
    /// Wizard step that runs the schema merge and lets the user approve the resulting changes. The
    /// loading group box and the changes control share the client area and are shown one at a time.
    /// </summary>
    public class ApproveSchemaChangesWizardStep : WizardStepWin
    {
        private IReverseEngineering _reverseEngineering;
        private readonly DatabaseInfoChangesControl _databaseInfoChangesControl;
        private SingleRelationship<DBDatabase> _storedDatabaseInfoRelationship;
        private SchemaMerger _schemaMerger;
        private IGroupBox _loadingChangesGroupBox;
        private IProgressBar _progressBar;

        public ApproveSchemaChangesWizardStep()
        {
            IControlFactory controlFactory = GlobalUIRegistry.ControlFactory;

            // Setup database info changes control
            _databaseInfoChangesControl = new DatabaseInfoChangesControl();

            // Setup loading changes group box
            SetupLoadingChangesGroupBox(controlFactory);

            // Layout controls
            _databaseInfoChangesControl.Dock = DockStyle.Fill;
            // Both controls dock Fill in the same parent. Only their Visible flags decide which
            // one the user sees.
            this.Controls.Add(_databaseInfoChangesControl);

            _loadingChangesGroupBox.Dock = DockStyleWin.GetDockStyle(DockStyle.Fill);
            this.Controls.Add((Control) _loadingChangesGroupBox);
        }

        ///<summary>
        /// Setup the group box for loading changes details
        ///</summary>
        private void SetupLoadingChangesGroupBox(IControlFactory factory)
        {
            _loadingChangesGroupBox = factory.CreateGroupBox("Loading Schema Changes");

            var layoutManager = factory.CreateBorderLayoutManager(_loadingChangesGroupBox);

            var loadingChangesLabel = factory.CreateLabel("Please wait. Busy loading schema changes...", true);
            loadingChangesLabel.Location = new System.Drawing.Point(20, 20);

            IPanel progressPanel = factory.CreatePanel();
            progressPanel.Width = 500;
            progressPanel.Height = 50;


            _progressBar = factory.CreateProgressBar();
            _progressBar.Width = 500;
            _progressBar.Height = 20;
            _progressBar.Location = new System.Drawing.Point(50, 100);

            progressPanel.Controls.Add(_progressBar);

            layoutManager.AddControl(loadingChangesLabel, BorderLayoutManager.Position.North);
            layoutManager.AddControl(progressPanel, BorderLayoutManager.Position.Centre);
        }

        public IReverseEngineering ReverseEngineering
        {
            get { return _reverseEngineering; }
            // Replacing the reverse engineering object also replaces the merger. Setting null
            // leaves no merger.
            set 
            { 
                _reverseEngineering = value;

                UpdateSchemaMerger();
            }
        }

        /// <summary>
        /// Update the schema merger using the current reverse engineering object (if it is not null)
        /// </summary>
        private void UpdateSchemaMerger()
        {
            SchemaMerger schemaMerger = null;
            if (_reverseEngineering != null)
            {
                schemaMerger = new SchemaMerger(_reverseEngineering);
            }
            _schemaMerger = schemaMerger;
        }

        /// <summary>
        /// Represents the object that takes care of merging changes such as
        /// adding and updating database info.
        /// </summary>
        public SchemaMerger SchemaMerger
        {
            get { return _schemaMerger; }
            // Assemblies with internal access can swap in their own merger. The next
            // ReverseEngineering set overwrites it.
            internal set { _schemaMerger = value; }
        }

        private void StoredDatabaseInfoChanged(object sender, BOEventArgs<DBDatabase> e)
        {
            UpdateDatabaseInfo();
        }

        private void UpdateDatabaseInfo()
        {
            IDBDatabase metaDataDatabase = null;
            if (_reverseEngineering != null)
            {
                metaDataDatabase = _reverseEngineering.StoredDatabase;
            }
            // If StoredDatabase is an IDBDatabase that is not a DBDatabase, the cast gives null
            // and the tree is cleared.
            _databaseInfoChangesControl.Database = metaDataDatabase as DBDatabase;
        }

        public DatabaseInfoChangesControl DatabaseInfoChangesControl
        {
            get { return _databaseInfoChangesControl; }
           
        }

        public IGroupBox LoadingChangesGroupBox
        {
            get { return _loadingChangesGroupBox; }
        }

        public DBDatabase StoredDatabase
        {
            get { return _databaseInfoChangesControl.Database; }
        }

        /// <summary>
        /// Runs the schema merge and displays the resulting changes.
        /// This will display a progress bar and wait cursor while the merge runs.
        /// </summary>
        public override void InitialiseStep()
        {
            // Requires ReverseEngineering or SchemaMerger to be set first, because the merge below
            // dereferences _schemaMerger. The wait cursor is restored in finally even if the merge
            // throws.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                ResetProgressBar();
                UpdateProgressBar(5);
                DatabaseInfoChangesControl.Visible = false;
                UpdateProgressBar(5);
                LoadingChangesGroupBox.Visible = true;
                // The merge blocks the UI thread, so the loading box has to be painted now or it
                // would never appear.
                Update();
                UpdateProgressBar(10);

                // The increments add up to 90 when ReverseEngineering is the concrete type and 80
                // otherwise. The bar never reaches a full 100.
                _schemaMerger.RunMerge();

                UpdateProgressBar(20);

                SetupStoredDatabaseInfoControl();
                UpdateProgressBar(10);

                LoadingChangesGroupBox.Visible = false;
                DatabaseInfoChangesControl.Visible = true;
                UpdateProgressBar(10);

                this.Update();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void ResetProgressBar()
        {
            _progressBar.Value = 0;
        }

        private void UpdateProgressBar(int percentageProgress)
        {
            // Any single increment of 100 or more is ignored.
            if (percentageProgress >= 100)
            {
                return;
            }
            _progressBar.Increment(percentageProgress);
            _progressBar.ResumeLayout(true);

            // Repaint at once, because no message pump runs during the merge.
            Refresh();
        }

        private void SetupStoredDatabaseInfoControl()
        {
            // Detach from the previous relationship so that re-entering the step never stacks
            // handlers.
            if (_storedDatabaseInfoRelationship != null)
            {
                _storedDatabaseInfoRelationship.Updated -= StoredDatabaseInfoChanged;
            }
            // Only the concrete ReverseEngineering exposes Relationships. Other implementations
            // still load the database once below, but they never get live updates.
            ReverseEngineering rev = _reverseEngineering as ReverseEngineering;
            if (rev != null)
            {
                UpdateProgressBar(10);

                _storedDatabaseInfoRelationship = rev.Relationships.GetSingle<DBDatabase>("StoredDatabase");
                _storedDatabaseInfoRelationship.Updated += StoredDatabaseInfoChanged;
            }
            UpdateProgressBar(10);
            UpdateDatabaseInfo();
            UpdateProgressBar(10);
        }

        /// <summary>
        /// Checks that the wizard step is complete, otherwise it displays the appropriate message
        /// </summary>
        /// <param name="message">The message to display</param>
        /// <returns>True if the wizard step is complete and the wizard can move on.</returns>
        public override bool CanMoveOn(out string message)
        {
            message = null;
            return true;
        }

        /// <summary>
        /// Checks that the wizard step can move back. If not, the back button should be disabled.
        /// </summary>
        /// <returns>True if the wizard step can go back to the previous step</returns>
        public override bool CanMoveBack()
        {
            return true;
        }

        /// <summary>
        /// Cancels the wizard step, without displaying any message
        /// </summary>
        public override void CancelStep()
        {
            if (this._reverseEngineering == null)
            {
                return;
            }
            if (_reverseEngineering.StoredDatabase == null)
            {
                return;
            }
            // Discards unsaved edits on the stored database. Does nothing when there is no reverse
            // engineering object or no stored database.
            _reverseEngineering.StoredDatabase.CancelEdits();
        }

        /// <summary>
        /// Holds the text to describe the current state of the step
        /// </summary>
        public override string HeaderText
        {
            get { return "Approve the Reverse Engineered database schema changes."; }
        }
    }
}
