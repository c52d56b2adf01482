/*
 * Runs a three-step wizard that chooses a database connection, chooses object types and approves
 * schema changes. All three steps share one ReverseEngineering object. Finish hands the stored
 * database and the solution to the IDBChangesImporter. If the importer reports warnings, the user
 * can choose to keep the result or roll it back. If an exception is thrown, it is reported and
 * both the database edits and the solution edits are cancelled.
 */
namespace Firestarter.DB.Schema.UI
{
    using System;
    using System.Collections.Generic;
    using Firestarter.DB.Schema.BO;
    using Firestarter.DB_DomainModel.Logic;
    using FireStarterModeller.BO;
    using FireStarterModeller.UI;
    using Habanero.Base;
    using Habanero.Faces.Base;

    /// <summary>
    /// Controller for a User control which contains the db schema creator wizard
    /// </summary>
    public class DbSchemaReverseEngineerWizardController : WizardController
    {
        private readonly IDBChangesImporter _dbChangesImporter;
        private ReverseEngineering _reverseEngineering;
        private readonly ChooseDatabaseConnectionWizardStep _step1;
        private readonly ChooseObjectTypesWizardStep _step2;
        private readonly ApproveSchemaChangesWizardStep _step3;

        /// <summary>
        /// Used by Finish to build the form that lists warnings.
        /// </summary>
        internal IFireStarterFormsController FireStarterFormsController { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public DbSchemaReverseEngineerWizardController(IFireStarterFormsController fireStarterFormsController, ReverseEngineering reverseEngineering, IDBChangesImporter dbChangesImporter)
        {
            FireStarterFormsController = fireStarterFormsController;
            _dbChangesImporter = dbChangesImporter;
            _step1 = new ChooseDatabaseConnectionWizardStep();
            _step2 = new ChooseObjectTypesWizardStep();
            _step3 = new ApproveSchemaChangesWizardStep();
            // The steps are added in the order the wizard shows them.
            AddStep(_step1);
            AddStep(_step2);
            AddStep(_step3); 
            // Assigned after the steps exist, because the setter pushes the value into each step.
            ReverseEngineering = reverseEngineering;
        }

        /// <summary>
        /// Returns the DBChangesImported that will import the changes
        /// </summary>
        public IDBChangesImporter DbChangesImporter
        {
            get { return _dbChangesImporter; }
        }

        /// <summary>
        /// Gets and sets the reverse engineering object that is being used
        /// </summary>
        public ReverseEngineering ReverseEngineering
        {
            get { return _reverseEngineering; }
            // Keeps the three steps on the same ReverseEngineering object as the controller
            // whenever the value is replaced.
            set
            {
                _reverseEngineering = value;
                _step1.ReverseEngineering = value;
                _step2.ReverseEngineering = value;
                _step3.ReverseEngineering = value;
                _step3.ReverseEngineering = value;
            }
        }

        /// <summary>
        /// Returns step 1
        /// </summary>
        public ChooseDatabaseConnectionWizardStep Step1
        {
            get { return _step1; }
        }

        /// <summary>
        /// Returns step 2
        /// </summary>
        public ChooseObjectTypesWizardStep Step2
        {
            get { return _step2; }
        }

        /// <summary>
        /// Returns step 3
        /// </summary>
        public ApproveSchemaChangesWizardStep Step3
        {
            get { return _step3; }
        }

        /// <summary>
        /// Finishes the wizard
        /// </summary>
        public override void Finish()
        {
            try
            {
                IList<IBOError> errors = _dbChangesImporter.ImportDBChanges(ReverseEngineering.StoredDatabase, ReverseEngineering.GetSolution());
                // An empty list finishes quietly. Otherwise the user picks a button, and only No
                // or Cancel roll back; any other result keeps the imported changes.
                if (errors.Count > 0)
                {
                    IFormHabanero showErrorsForm = FireStarterFormsController.CreateShowErrorsForm(
                        errors, 
                        "Warnings Reported",
                        "There were warnings reported when applying the database changes to the domain model.",
                        "Would you like to continue in spite of these warnings?");
                    DialogResult result = showErrorsForm.ShowDialog();
                    if (result == DialogResult.No || result == DialogResult.Cancel)
                    {
                        CancelChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the import or the dialog is shown to the user, and then the
                // edits are rolled back.
                GlobalRegistry.UIExceptionNotifier.Notify(ex,
                    "Error applying database changes to the domain model.",
                    "Error Applying Changes");
                CancelChanges();
            }
        }

        private void CancelChanges()
        {
            // Two separate try blocks, so a failure while cancelling the database edits still lets
            // the solution edits be cancelled. Each failure is reported on its own.
            try
            {
                ReverseEngineering.StoredDatabase.CancelEdits();            
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex,
                    "CRITICAL ERROR: Error canceling database changes.",
                    "Error Canceling Changes");
            }
            try
            {
                ReverseEngineering.StoredDatabase.CancelEdits();
                ReverseEngineering.GetSolution().CancelEdits();
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex,
                    "CRITICAL ERROR: Error canceling domain model changes.",
                    "Error Canceling Changes");
            }
        }
    }
}
