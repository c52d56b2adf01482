/*
 * Hosts the reverse-engineering wizard next to a strip of images that tracks which step is
 * current. The image stack is keyed by the controller's step objects, and each StepChanged event
 * passes the new step to it. ShowDBReverseEngineeringWizard puts the control on a modal form that
 * closes when the wizard finishes or its Cancel button is clicked.
 */
namespace Firestarter.DB.Schema.UI
{
    using Firestarter.DB.Schema.BO;
    using Firestarter.DB_DomainModel.Logic;
    using FireStarterModeller.UI;
    using Habanero.Faces.Base;
    using Habanero.Faces.Win;

    /// <summary>
    /// User control which contains the db schema creator wizard
    /// </summary>
    public class DbSchemaReverseEngineeringWizardControl : UserControlWin
    {
        private IWizardControl _wizardControl;
        private DbSchemaReverseEngineerWizardController _reverseEngineerWizardController;
        private IGroupBox _imageGroupBox;
        private ImageStackControl _imageStackControl;

        /// <summary>
        /// Creates a Database Reverse engineering wizard cotrol
        /// </summary>
        public DbSchemaReverseEngineeringWizardControl(IFireStarterFormsController fireStarterFormsController, ReverseEngineering reverseEngineering, IDBChangesImporter importer)
        {
            IControlFactory factory = GlobalUIRegistry.ControlFactory;
            // The controller is created first, because the wizard control and the image panel both
            // need its steps.
            _reverseEngineerWizardController = new DbSchemaReverseEngineerWizardController(fireStarterFormsController, reverseEngineering, importer);

            Size = new System.Drawing.Size(800, 600);
            Padding = new System.Windows.Forms.Padding(5);
            _wizardControl = factory.CreateWizardControl(_reverseEngineerWizardController);
            // Messages posted by the wizard are shown in a plain message box.
            _wizardControl.MessagePosted += (message) => System.Windows.Forms.MessageBox.Show(message);
            _wizardControl.StepChanged += WizardControl_OnStepChanged;
            SetupImagePanel(factory);
            BorderLayoutManager layoutManager = factory.CreateBorderLayoutManager(this);
            layoutManager.BorderSize = 10;
            layoutManager.GapSize = 10;
            layoutManager.AddControl(_wizardControl, BorderLayoutManager.Position.Centre);
            layoutManager.AddControl(_imageGroupBox, BorderLayoutManager.Position.West);
            // Start is called only after the wizard control and image panel are laid out.
            _wizardControl.Start();
        }

        private void SetupImagePanel(IControlFactory factory)
        {
            _imageGroupBox = factory.CreateGroupBox("Overview");
            System.Drawing.Bitmap selectedImage = Images._1_database_selected;
            // The group box is sized to one step image plus a 5 pixel margin.
            _imageGroupBox.Width = selectedImage.Width + 5;
            _imageStackControl = new ImageStackControl();
            _imageStackControl.Dock = System.Windows.Forms.DockStyle.Fill;
            _imageGroupBox.Controls.Add(_imageStackControl);

            // Each step's image is keyed by the step object itself, which matches what StepChanged
            // passes to SetCurrentObject.
            _imageStackControl.AddObjectImages(_reverseEngineerWizardController.Step1, Images._1_database_unselected, Images._1_database_selected);
            _imageStackControl.AddObjectImages(_reverseEngineerWizardController.Step2, Images._2_selecttable_unselected, Images._2_selecttable_selected);
            _imageStackControl.AddObjectImages(_reverseEngineerWizardController.Step3, Images._3_import_unselected, Images._3_import_selected);
            // The summary image is keyed by a new object that is not any of the wizard's steps.
            _imageStackControl.AddObjectImages(new object(), Images._5_summary_unselected, Images._5_summary_selected);
        }

        private void WizardControl_OnStepChanged(IWizardStep wizardStep)
        {
            _imageStackControl.SetCurrentObject(wizardStep);
        }

        /// <summary>
        /// Shows the database reverse engineering wizard on a form
        /// </summary>
        public static void ShowDBReverseEngineeringWizard(IFireStarterFormsController fireStarterFormsController, ReverseEngineering reverseEngineering, IDBChangesImporter importer)
        {
            IControlFactory factory = GlobalUIRegistry.ControlFactory;
            IFormHabanero form = factory.CreateForm();
            BorderLayoutManager mgr = factory.CreateBorderLayoutManager(form);
            DbSchemaReverseEngineeringWizardControl control = new DbSchemaReverseEngineeringWizardControl(fireStarterFormsController, reverseEngineering, importer);
            // The form is made 5 pixels wider and 10 pixels taller than the control it holds.
            form.Size = System.Drawing.Size.Add(control.Size, new System.Drawing.Size(5, 10));
            mgr.AddControl(control, BorderLayoutManager.Position.Centre);
            // Finishing the wizard or clicking its Cancel button closes the form, which ends
            // ShowDialog.
            control._wizardControl.Finished += delegate { form.Close(); };
            control._wizardControl.CancelButton.Click += delegate { form.Close(); };
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowDialog();
        }
    }
}
