using System.Collections.Generic;
using System.Linq;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Checks the business objects of a solution (the solution and all it owns, down the tree) for broken rules,
    /// and shows the errors and warnings it finds through the forms controller.
    /// </summary>
    public class SolutionValidator
    {
        private readonly DMSolution _solution;
        private readonly IFireStarterFormsController _formsController;

        /// <summary>
        /// Constructor to initialise a validator of a solution
        /// </summary>
        /// <param name="solution">The solution to check</param>
        /// <param name="formsController">The controller that creates the form showing the errors</param>
        public SolutionValidator(DMSolution solution, IFireStarterFormsController formsController)
        {
            _solution = solution;
            _formsController = formsController;
        }

        /// <summary>
        /// Returns true if the solution has neither errors nor warnings. Otherwise shows them and returns true only
        /// if they are all warnings and the user chooses to continue.
        /// </summary>
        public bool CheckSolutionIsValid()
        {
            IList<IBOError> errors = GetErrors();
            if (errors.Count == 0) return true;
            // The list is not empty here. Anything below Error level counts as a warning.
            bool warningsOnly = errors.All(error => error.Level != ErrorLevel.Error);
            IFormHabanero errorsForm = _formsController.CreateShowErrorsForm(errors, "Solution Not Valid",
                "The solution has " + (warningsOnly ? "warnings." : "errors that must be fixed first."),
                warningsOnly ? "Would you like to continue in spite of these warnings?" : "");
            // Yes is refused while errors remain, so the user can only continue past warnings.
            return errorsForm.ShowDialog() == DialogResult.Yes && warningsOnly;
        }

        /// <summary>
        /// Returns true if the solution has no errors (it may have warnings). Otherwise shows its errors and returns false.
        /// </summary>
        public bool HasWarningsOnly()
        {
            // Only Error-level entries are kept, so warnings never block this check.
            IList<IBOError> errors = GetErrors().Where(error => error.Level == ErrorLevel.Error).ToList();
            if (errors.Count == 0) return true;
            _formsController.CreateShowErrorsForm(errors, "Solution Not Valid", "The solution has errors that must be fixed first.", "").ShowDialog();
            return false;
        }

        private IList<IBOError> GetErrors()
        {
            var errors = new List<IBOError>();
            AddErrors(_solution, errors, new HashSet<IBusinessObject>());
            return errors;
        }

        private static void AddErrors(IBusinessObject businessObject, List<IBOError> errors, HashSet<IBusinessObject> checkedObjects)
        {
            // The set makes each object get checked once. An object the traversal reaches twice,
            // or by a cycle, adds no duplicate errors and causes no endless recursion.
            if (!checkedObjects.Add(businessObject)) return;
            string message;
            if (!businessObject.Status.IsValid(out message))
            {
                // A failed validity check becomes a single Error-level entry, tied to its object.
                errors.Add(new BOError(message, ErrorLevel.Error) {BusinessObject = businessObject});
            }
            IList<IBOError> warnings;
            if (businessObject.Status.HasWarnings(out warnings)) errors.AddRange(warnings);
            // The walk is depth-first, so a parent's errors come before those of its children.
            foreach (IBusinessObject child in SolutionTraverser.GetChildren(businessObject))
            {
                AddErrors(child, errors, checkedObjects);
            }
        }
    }
}
