// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;

namespace Habanero.Faces.Base
{
    /// <summary>One step of a wizard: a control that is shown while the step is current.</summary>
    public interface IWizardStep : IControlHabanero
    {
        /// <summary>Prepares the step when the wizard moves forward onto it.</summary>
        void InitialiseStep();

        /// <summary>Whether the step is complete; if not, message says why.</summary>
        bool CanMoveOn(out string message);

        /// <summary>Whether the wizard may go back from this step.</summary>
        bool CanMoveBack();

        /// <summary>Undoes what the user did on this step.</summary>
        void CancelStep();

        /// <summary>The text shown above the step.</summary>
        string HeaderText { get; }
    }

    /// <summary>Holds the steps of a wizard and which one is current.</summary>
    public interface IWizardController
    {
        int StepCount { get; }
        IWizardStep GetFirstStep();
        IWizardStep GetNextStep();
        IWizardStep GetPreviousStep();
        IWizardStep GetCurrentStep();
        bool IsFirstStep();
        bool IsLastStep();
        bool CanMoveOn(out string message);
        bool CanMoveBack();
        void Finish();
        void CancelWizard();
    }

    /// <summary>A wizard whose steps follow each other in the order they were added.</summary>
    public class WizardController : IWizardController
    {
        public WizardController()
        {
            WizardSteps = new List<IWizardStep>();
            CurrentStep = -1;
        }

        /// <summary>The steps, in order.</summary>
        public List<IWizardStep> WizardSteps { get; private set; }

        /// <summary>The index of the current step (-1 before the wizard starts).</summary>
        public int CurrentStep { get; protected set; }

        public int StepCount
        {
            get { return WizardSteps.Count; }
        }

        public void AddStep(IWizardStep step)
        {
            WizardSteps.Add(step);
        }

        public virtual IWizardStep GetFirstStep()
        {
            CurrentStep = 0;
            return GetCurrentStep();
        }

        /// <summary>Moves to the next step (the last step stays current) and returns it.</summary>
        public virtual IWizardStep GetNextStep()
        {
            if (CurrentStep < StepCount - 1) CurrentStep++;
            return GetCurrentStep();
        }

        /// <summary>Moves back to the step before the current one and returns it.</summary>
        public virtual IWizardStep GetPreviousStep()
        {
            if (CurrentStep > 0) CurrentStep--;
            return GetCurrentStep();
        }

        public IWizardStep GetCurrentStep()
        {
            return CurrentStep >= 0 && CurrentStep < StepCount ? WizardSteps[CurrentStep] : null;
        }

        public bool IsFirstStep()
        {
            return CurrentStep == 0;
        }

        public bool IsLastStep()
        {
            return CurrentStep == StepCount - 1;
        }

        /// <summary>Asks the current step whether it is complete; message is "" when it is.</summary>
        public virtual bool CanMoveOn(out string message)
        {
            message = "";
            IWizardStep step = GetCurrentStep();
            if (step == null) return true;
            bool canMoveOn = step.CanMoveOn(out message);
            message = message ?? "";
            return canMoveOn;
        }

        public virtual bool CanMoveBack()
        {
            IWizardStep step = GetCurrentStep();
            return !IsFirstStep() && step != null && step.CanMoveBack();
        }

        /// <summary>Does the wizard's work; subclasses override it with what their wizard makes.</summary>
        public virtual void Finish()
        {
        }

        /// <summary>Cancels every step, the last first.</summary>
        public virtual void CancelWizard()
        {
            for (int i = StepCount - 1; i >= 0; i--)
            {
                WizardSteps[i].CancelStep();
            }
        }
    }

    /// <summary>Shows the current step of a wizard with Previous, Next, Finish and Cancel buttons.</summary>
    public interface IWizardControl : IControlHabanero
    {
        IWizardController WizardController { get; }
        IButton PreviousButton { get; }
        IButton NextButton { get; }
        IButton FinishButton { get; }
        IButton CancelButton { get; }

        /// <summary>Raised with the message of a step that refuses to move on.</summary>
        event Action<string> MessagePosted;

        /// <summary>Raised with the step that is now shown.</summary>
        event Action<IWizardStep> StepChanged;

        /// <summary>Raised after the wizard finished.</summary>
        event EventHandler Finished;

        /// <summary>Shows the first step.</summary>
        void Start();

        /// <summary>Moves on to the next step if the current one is complete, else posts its message.</summary>
        void Next();

        /// <summary>Goes back to the step before.</summary>
        void Previous();

        /// <summary>Finishes the wizard if the current step is complete, else posts its message.</summary>
        void Finish();

        /// <summary>Cancels all steps.</summary>
        void Cancel();
    }

    /// <summary>A window showing a wizard; its dialog result is OK after Finish and Cancel after Cancel.</summary>
    public interface IWizardForm : IFormHabanero
    {
        IWizardControl WizardControl { get; }
    }
}
