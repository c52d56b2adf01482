// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System.Collections.Generic;
using Habanero.Base;

namespace Habanero.Faces.Base
{
    /// <summary>A control that shows a business object.</summary>
    public interface IBusinessObjectControl : IControlHabanero
    {
        IBusinessObject BusinessObject { get; set; }
    }

    /// <summary>A control that edits a business object and shows its errors.</summary>
    public interface IBOEditorControl : IBusinessObjectControl
    {
        void DisplayErrors();
        void ClearErrors();
        void ApplyChangesToBusinessObject();
        bool HasErrors { get; }
        bool HasWarning { get; }
        ErrorList Errors { get; }
        bool IsDirty { get; }
        ErrorList Warnings { get; }
    }

    /// <summary>A control that is told the form it is shown on.</summary>
    public interface IFormControl
    {
        void SetForm(IFormHabanero form);
    }

    /// <summary>A list of error messages.</summary>
    public class ErrorList : List<string>
    {
    }
}
