using System.Collections.Generic;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Show a list of properties of a selected class, where the user can select 0 or more
    /// </summary>
    public class SelectPropertiesWizardStep : WizardStepWin
    {
        private DMClass _selectedClass;
        private IBOComboBoxSelector _classSelectorControl;
        private DMSolution _solution;
        private readonly ILabel _label;

        /// <summary>
        /// The prop names selector
        /// </summary>
        public IMultiSelector<string> PropertiesSelectorControl { get; private set; }


        /// <summary>
        /// Constructor to initialise a new control
        /// </summary>
        public SelectPropertiesWizardStep()
        {
            IControlFactory factory = GlobalUIRegistry.ControlFactory;
            // The selector starts empty and does not auto-select, so no class is picked until
            // Solution or SelectedClass is set.
            ClassSelectorControl = factory.CreateComboBoxSelector();
            ClassSelectorControl.BusinessObjectCollection = null;
            ClassSelectorControl.AutoSelectFirstItem = false;
            PropertiesSelectorControl = factory.CreateMultiSelector<string>();

            IPanel panel = factory.CreatePanel();

            // The cast to LabelWin needs GlobalUIRegistry.ControlFactory to produce Windows Forms
            // labels. Any other label type throws InvalidCastException.
            _label = factory.CreateLabel();
            ((LabelWin)_label).BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _label.Font = new System.Drawing.Font(_label.Font.FontFamily, _label.Font.Size + 1, System.Drawing.FontStyle.Bold);

            BorderLayoutManager panelLayoutManager = factory.CreateBorderLayoutManager(panel);
            panelLayoutManager.AddControl(ClassSelectorControl, BorderLayoutManager.Position.North);
            panelLayoutManager.AddControl(PropertiesSelectorControl, BorderLayoutManager.Position.Centre);

            // Equal minimum and maximum fix the step at 600 x 450.
            MaximumSize = new System.Drawing.Size(600, 450);
            MinimumSize = new System.Drawing.Size(600, 450);

            BorderLayoutManager layoutManager = factory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(Label, BorderLayoutManager.Position.North);
            layoutManager.AddControl(panel, BorderLayoutManager.Position.Centre);

            // A selection in the combo goes through the SelectedClass setter, which writes the
            // same object back to the selector.
            ClassSelectorControl.BusinessObjectSelected += (sender, e) => SelectedClass = (DMClass)e.BusinessObject;
        }

        /// <summary>
        /// Prepares the step for use.
        /// </summary>
        public override void InitialiseStep()
        {
        }

        /// <summary>
        /// Determines whether the
        /// wizard can move on to the next step
        /// </summary>
        /// <param name="message">The message to provide to the user if the
        /// step cannot be successfully completed</param>
        /// <returns></returns>
        public override bool CanMoveOn(out string message)
        {
            message = "";
            if (_selectedClass != null)
            {
                return true;
            }
            message = "You must select a SubClass before you can move on";
            return false;
        }

        /// <summary>
        /// Returns true if the user is permitted to move back from this step
        /// </summary>
        /// <returns></returns>
        public override bool CanMoveBack()
        {
            return true;
        }

        /// <summary>
        /// Cancels a step
        /// </summary>
        public override void CancelStep()
        {
            // Clears only the selection. The offered properties stay.
            PropertiesSelectorControl.Model.SelectedOptions = null;
        }

        /// <summary>
        /// The name of the wizard step that appears in the header
        /// </summary>
        public override string HeaderText
        {
            get { return "Select Properties"; }
        }

        /// <summary>
        /// Gets / sets the solution (which controls the collection shown in the class selector)
        /// </summary>
        public DMSolution Solution
        {
            get { return _solution; }
            set
            {
                _solution = value;
                ClassSelectorControl.BusinessObjectCollection = _solution == null ? null : _solution.AllClasses;
            }
        }

        /// <summary>
        /// Gets the control that's used to select the business object's class
        /// </summary>
        public IBOColSelectorControl ClassSelectorControl
        {
            get { return _classSelectorControl; }
            // The value has to be an IBOComboBoxSelector, or the cast throws.
            private set { _classSelectorControl = (IBOComboBoxSelector)value; }
        }

        /// <summary>
        /// The currently selected class
        /// </summary>
        public DMClass SelectedClass
        {
            get { return _selectedClass; }
            set
            {
                _selectedClass = value;
                // Runs before the null check, so clearing the class also clears the combo.
                ClassSelectorControl.SelectedBusinessObject = _selectedClass;
                if (_selectedClass == null)
                {
                    PropertiesSelectorControl.AllOptions = null;
                    return;
                }
                else
                {
                    // Uses AllProperties, not Properties, and sorts that collection in place by
                    // OrdinalPosition.
                    BusinessObjectCollection<DMProperty> properties = _selectedClass.AllProperties;
                    properties.Sort("OrdinalPosition", true, true);
                    // A null PropertyName becomes "", so the option list never holds null. Nothing
                    // is preselected by this step.
                    List<string> propertyNameList = properties.ConvertAll<string>(property => property.PropertyName ?? "");
                    PropertiesSelectorControl.AllOptions = propertyNameList;
                }
                // A class from another solution switches the selector to that solution and
                // disables it, so the class cannot be changed here.
                if (!ReferenceEquals(Solution, _selectedClass.Solution))
                {
                    ClassSelectorControl.Enabled = false;
                    Solution = (DMSolution)_selectedClass.Solution;
                }
            }
        }

        /// <summary>
        /// Gets the header label of the control, as an ILabel
        /// </summary>
        public ILabel Label
        {
            get { return _label; }
        }
    }
}
