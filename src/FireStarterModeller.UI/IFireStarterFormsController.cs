using System.Collections.Generic;
using Habanero.Base;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Creates the program's general forms (e.g. the form that shows errors and warnings).
    /// </summary>
    public interface IFireStarterFormsController
    {
        /// <summary>
        /// Creates a form that shows the errors under the heading and asks the question, answered Yes or No.
        /// </summary>
        IFormHabanero CreateShowErrorsForm(IList<IBOError> errors, string title, string heading, string question);
    }
}
