using System;
using System.Collections.Generic;
using FireStarterModeller.BO;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI.Wizards
{
    /// <summary>
    /// The delete DMProperty wizard's controller
    /// </summary>
    public class DeleteDMPropertyWizardController : WizardController
    {
        /// <summary>
        /// The DMProperty that has been selected
        /// </summary>
        public DMProperty DMProperty { get; private set; }

        private readonly Stack<IWizardStep> _visitedSteps = new Stack<IWizardStep>();


        /// <summary>
        /// Constructor to initialise a new controller with default behaviour
        /// </summary>
        public DeleteDMPropertyWizardController(DMProperty dmProp)
        {
            if (dmProp == null) throw new ArgumentNullException("dmProp");
            DMProperty = dmProp;
        }

        /// <summary>
        /// Move back to the previous visited step
        /// </summary>
        /// <returns></returns>
        public override IWizardStep GetPreviousStep()
        {
            // The top of the stack is the current step, so it is dropped and the step beneath it
            // becomes the one to return to. The stack needs at least two entries here, or Pop or
            // Peek throws InvalidOperationException.
            _visitedSteps.Pop(); // pop off the last one because the current wizard step doesn't go on here
            IWizardStep previousStep = _visitedSteps.Peek(); // get the previous one, leaving it on the stack
            // Keeps CurrentStep in line with the returned step, as an index into WizardSteps.
            CurrentStep = WizardSteps.IndexOf(previousStep);
            return previousStep;
        }
    }
}
