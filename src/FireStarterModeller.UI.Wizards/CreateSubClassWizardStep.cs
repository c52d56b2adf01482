using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI.Wizards
{
    /// <summary>
    /// Step of the create sub class wizard: the user chooses the super class among the saved classes and names the new class
    /// </summary>
    public class CreateSubClassWizardStep : WizardStepWin
    {
        /// <summary>
        /// Creates the step with the saved classes to choose from
        /// </summary>
        public CreateSubClassWizardStep()
        {
            IControlFactory controlFactory = GlobalUIRegistry.ControlFactory;
            IPanel panel = controlFactory.CreatePanel();
            panel.Height = 60;
            var layoutManager = new GridLayoutManager(panel, controlFactory);
            // Two columns by two rows, filled row by row: a label in the first column and its
            // input in the second.
            layoutManager.SetGridSize(2, 2);
            // The label column keeps 150 pixels. The input column takes the remaining width.
            layoutManager.FixColumn(0, 150);
            layoutManager.AddControl(controlFactory.CreateLabel("Super class:"));
            layoutManager.AddControl(SuperClassComboBox = controlFactory.CreateComboBox());
            layoutManager.AddControl(controlFactory.CreateLabel("Name of the new class:"));
            layoutManager.AddControl(ClassNameTextBox = controlFactory.CreateTextBox());
            ((System.Windows.Forms.ComboBox) SuperClassComboBox).DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // The combo box is a drop-down list, so only a listed class can be chosen and no text
            // can be typed. Null criteria loads every saved DMClass, ordered by ClassNameBO. The
            // list is filled once, when the step is built, so classes saved afterwards are not
            // offered.
            foreach (DMClass dmClass in Broker.GetBusinessObjectCollection<DMClass>((Criteria) null, "ClassNameBO"))
            {
                SuperClassComboBox.Items.Add(dmClass);
            }
            controlFactory.CreateBorderLayoutManager(this).AddControl(panel, BorderLayoutManager.Position.North);
        }

        /// <summary>
        /// Gets the combo box listing the saved classes
        /// </summary>
        public IComboBox SuperClassComboBox { get; private set; }

        /// <summary>
        /// Gets the text box holding the name of the new class
        /// </summary>
        public ITextBox ClassNameTextBox { get; private set; }

        /// <summary>
        /// Gets the chosen super class
        /// </summary>
        public DMClass SuperClass
        {
            // Null while nothing is selected. CanMoveOn relies on this.
            get { return (DMClass) SuperClassComboBox.SelectedItem; }
        }

        /// <summary>
        /// Gets the name of the new class
        /// </summary>
        public string ClassName
        {
            get { return ClassNameTextBox.Text; }
        }

        /// <summary>
        /// Checks that a super class is chosen and the new class is named
        /// </summary>
        public override bool CanMoveOn(out string message)
        {
            // The super class is checked first, so only one message shows at a time.
            message = SuperClass == null ? "Please choose the super class."
                : string.IsNullOrEmpty(ClassName) ? "Please enter the name of the new class." : "";
            // An empty message is the only way the step may move on.
            return message == "";
        }

        /// <summary>
        /// Gets the header text
        /// </summary>
        public override string HeaderText
        {
            get { return "Choose the super class and name the new sub class."; }
        }
    }
}
