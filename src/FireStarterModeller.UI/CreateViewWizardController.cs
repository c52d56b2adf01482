using System;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.Faces.Base;
using FireStarterModeller.Logic;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// A controller that can be used to manage the creation of a
    /// user interface view.  It assists with the selection of properties
    /// in the grid and form components of the view
    /// </summary>
    public class CreateViewWizardController : WizardController
    {
        /// <summary>
        /// Set by CreateGrid. The filter from CreateFilter is attached to this grid.
        /// </summary>
        public UIGridInfo UIGrid { get; private set; }
        /// <summary>
        /// Stays as it was when no filter properties are selected.
        /// </summary>
        public UIGridFilter GridFilter { get; private set; }

        /// <summary>
        /// Constructor to initialise a new controller
        /// </summary>
        public CreateViewWizardController()
        {
            // Two separate SelectPropertiesWizardStep instances, so the grid columns and the form
            // fields keep their own selections.
            SelectColumnPropertiesWizardStep = new SelectPropertiesWizardStep();
            SelectFilterPropertiesWizardStep = new SelectPropertiesFilterWizardStep();
            SelectFieldPropertiesWizardStep = new SelectPropertiesWizardStep();

            // Only the column step shows a class selector. The other two steps get their class
            // from it through ClassSelectorControlOnBusinessObjectSelected or the Class setter.
            SelectFilterPropertiesWizardStep.ClassSelectorControl.Visible = false;

            AddStep(SelectColumnPropertiesWizardStep);
            AddStep(SelectFilterPropertiesWizardStep);
            SelectColumnPropertiesWizardStep.ClassSelectorControl.BusinessObjectSelected += ClassSelectorControlOnBusinessObjectSelected;
            SelectColumnPropertiesWizardStep.Label.Text = "1. Please select an entity and the properties to show in the grid.";
            SelectFilterPropertiesWizardStep.Label.Text = "2. Please select filters to show for the grid.";
            SelectFieldPropertiesWizardStep.Label.Text = "3. Please select properties to show on the form.";
            SelectFieldPropertiesWizardStep.ClassSelectorControl.Visible = false;
            // Adding the field step last gives the indices 0 = grid columns, 1 = filters and 2 =
            // form. CanMoveOn relies on step 0 being the column step.
            AddStep(SelectFieldPropertiesWizardStep);

        }

        /// <summary>
        /// Exceptions go to the UIExceptionNotifier instead of leaving the event handler.
        /// </summary>
        private void ClassSelectorControlOnBusinessObjectSelected(object sender, BOEventArgs e)
        {
            try
            {
                // The column step's selector is fed from Solution.AllClasses, so the selected
                // object is cast to DMClass.
                DMClass selectedClass = (DMClass)e.BusinessObject;
                SelectFilterPropertiesWizardStep.SelectedClass = selectedClass;
                SelectFieldPropertiesWizardStep.SelectedClass = selectedClass;
            }
            catch (Exception ex)
            {
                Habanero.Base.GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        /// <summary>
        /// Gets/sets the DMClass being worked with
        /// </summary>
        public DMClass Class
        {
            // The column step holds the class. The other steps are only kept in step with it.
            get { return SelectColumnPropertiesWizardStep.SelectedClass; }
            set
            {
                SelectColumnPropertiesWizardStep.SelectedClass = value;
                SelectFilterPropertiesWizardStep.SelectedClass = value;
                SelectFieldPropertiesWizardStep.SelectedClass = value;
            }
        }

        /// <summary>
        /// Gets/sets the DMSolution that the selected DMClass belongs to
        /// </summary>
        public DMSolution Solution
        {
            get { return SelectColumnPropertiesWizardStep.Solution; }
            set
            {
                // Only the column step gets the solution. The other steps set their own solution
                // in their SelectedClass setter when the class's solution differs.
                SelectColumnPropertiesWizardStep.Solution = value;
            }
        }

        /// <summary>
        /// Gets the filter properties wizard step
        /// </summary>
        public SelectPropertiesFilterWizardStep SelectFilterPropertiesWizardStep { get; private set; }

        /// <summary>
        /// Gets the properties wizard step
        /// </summary>
        private SelectPropertiesWizardStep SelectColumnPropertiesWizardStep { get; set; }

        /// <summary>
        /// Gets the field wizard step
        /// </summary>
        private SelectPropertiesWizardStep SelectFieldPropertiesWizardStep { get; set; }

        /// <summary>
        /// Completes the wizard's procedures and performs a cancel or commit
        /// </summary>
        public override void Finish()
        {
            try
            {
                // The view is created and saved before base.Finish. If that throws, base.Finish is
                // skipped and the error is notified, not rethrown.
                CreateUIView();
                base.Finish();
            }
            catch (Exception ex)
            {
                Habanero.Base.GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        private void CreateUIView()
        {
            var selectedGridProps = SelectColumnPropertiesWizardStep.PropertiesSelectorControl.SelectedOptions;
            var selectedFilterProps = SelectFilterPropertiesWizardStep.PropertiesSelectorControl.SelectedOptions;
            var selectedFormProps = SelectFieldPropertiesWizardStep.PropertiesSelectorControl.SelectedOptions;
            var uiView = CreateUIView(Class, selectedGridProps, selectedFilterProps, selectedFormProps);
            uiView.Save();
        } //CreateUIView

        /// <summary>
        /// Creates default grid, and filter for a given class given the grid and filter prop names.
        /// </summary>
        /// <param name="dmClass">The dmClass</param>
        /// <param name="selectedGridProps">The grid prop names</param>
        /// <param name="selectedFilterProps">The filter prop names</param>
        /// <param name="selectedFormProps">The form prop names</param>
        protected UIView CreateUIView(DMClass dmClass, System.Collections.Generic.IList<string> selectedGridProps, System.Collections.Generic.IList<string> selectedFilterProps, System.Collections.Generic.IEnumerable<string> selectedFormProps)
        {
            // CreateGrid has to run before CreateFilter, because CreateFilter attaches the filter
            // to UIGrid.
            CreateGrid(dmClass, selectedGridProps);
            CreateFilter(selectedFilterProps);
            var uiFormCreator = new UIFormCreator();
            var uiForm = uiFormCreator.CreateUIForm(dmClass, selectedFormProps);
            var uiViews = dmClass.UIViews;
            UIView uiView = uiViews.CreateBusinessObject();
            uiView.UIFormInfo = uiForm;
            uiView.UIGridInfo = UIGrid;
            // Passes the view's current name to GetUniqueViewNameWithSuffix, so a new view on the
            // class gets a unique name.
            uiView.ViewName = dmClass.GetUniqueViewNameWithSuffix(uiView.ViewName);
            return uiView;
        }

        /// <summary>
        /// Creates default form for a given class given the form prop names.
        /// Returns null when no form props are selected.
        /// </summary>
        /// <param name="dmClass">The dmClass</param>
        /// <param name="selectedFormProps">The form prop names</param>
        protected static UIFormInfo CreateForm(DMClass dmClass, System.Collections.Generic.IList<string> selectedFormProps)
        {
            // Returns null for an empty selection. A null list throws here.
            if (selectedFormProps.Count == 0)
            {
                return null;
            }
            var uiFormCreator = new UIFormCreator();
            return uiFormCreator.CreateUIForm(dmClass, selectedFormProps);
        }

        /// <summary>
        /// Creates default grid for a given class given grid column prop names
        /// </summary>
        /// <param name="dmClass">The dmClass</param>
        /// <param name="selectedGridProps">The grid column prop names</param>
        protected void CreateGrid(DMClass dmClass, System.Collections.Generic.IList<string> selectedGridProps)
        {
            var uiGridCreator = new UIGridCreator();
            UIGrid = uiGridCreator.CreateGrid(dmClass, selectedGridProps);

        }

        private void CreateFilter(System.Collections.Generic.IList<string> selectedFilterProps)
        {
            var uiGridCreator = new UIGridFilterCreator(Solution);
            // With no filter properties selected, GridFilter and UIGrid.UIGridFilter keep whatever
            // they held before.
            if (selectedFilterProps.Count > 0)
            {
                GridFilter = uiGridCreator.CreateUIGridFilter(selectedFilterProps);
                UIGrid.UIGridFilter = GridFilter;
            }
        }

        /// <summary>
        /// Checks that all required input has been completed correctly
        /// </summary>
        /// <param name="message">A message to return if input is not correct</param>
        /// <returns>true or false</returns>
        public override bool CanMoveOn(out string message)
        {
            // The base message is the starting point. Step-specific errors are appended to it.
            base.CanMoveOn(out message);

            MultiSelectorModel<string> model = SelectColumnPropertiesWizardStep.PropertiesSelectorControl.Model;
            if (CurrentStep == 0 && model.SelectedOptions.Count == 0)
            {
                message = message + Environment.NewLine + "You must select properties to show in the grid before you can move on";
            }

            if (CurrentStep == 0)
            {
                // The filter step may only offer properties already chosen for the grid. This runs
                // on every CanMoveOn at step 0, even when moving on is refused.
                SelectFilterPropertiesWizardStep.PropertiesSelectorControl.AllOptions = model.SelectedOptions;
            }

            // Any non-empty message, from the base or appended above, blocks moving on.
            return message.Length <= 0;
        }
    }
}
