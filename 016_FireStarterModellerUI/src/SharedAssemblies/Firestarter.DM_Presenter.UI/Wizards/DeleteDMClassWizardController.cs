using System;
using System.Collections.Generic;
using FireStarterModeller.BO;
using FireStarterModeller.Logic.Wizards;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI.Wizards
{
    /// <summary>
    /// Controller for the delete DMClass wizard
    /// </summary>
    public class DeleteDMClassWizardController : WizardController
    {
        private DeleteDMClassWizardStep1 Step1 { get; set; }
        private DeleteDMClassWizardStep2 Step2 { get; set; }
        private DeleteDMClassWizardStep3 Step3 { get; set; }
        public DMClass ClassDM { get; private set; }

        private readonly Stack<IWizardStep> _visitedSteps = new Stack<IWizardStep>();


        /// <summary>
        /// Constructor to initialise a new controller
        /// </summary>
        public DeleteDMClassWizardController(DMClass dmClass)
        {
            if (dmClass == null) throw new ArgumentNullException("dmClass");
            ClassDM = dmClass;
            Step1 = new DeleteDMClassWizardStep1(new DMClassDeleter(dmClass));
            AddStep(Step1);
            if (this.ClassDM.HasRelationshipsWithRelatedFK)
            {
                Step2 = new DeleteDMClassWizardStep2();
                Step3 = new DeleteDMClassWizardStep3();
                AddStep(Step2);
                AddStep(Step3);
            }
        }

        /// <summary>
        /// Move back to the previous visited step
        /// </summary>
        /// <returns></returns>
        public override IWizardStep GetPreviousStep()
        {
            _visitedSteps.Pop(); // pop off the last one because the current wizard step doesn't go on here
            IWizardStep previousStep = _visitedSteps.Peek(); // get the previous one, leaving it on the stack
            CurrentStep = WizardSteps.IndexOf(previousStep);
            return previousStep;
        }
    }

    /// <summary>
    /// Step used in the delete class wizard, to inform the user about the consequences
    /// </summary>
    public class DeleteDMClassWizardStep1 : MessageWizardStepWin
    {
        /// <summary>
        /// Constructor to initialise a new step with default behaviour
        /// </summary>
        /// <param name="classDeleter">the dm class deleter</param>
        public DeleteDMClassWizardStep1(DMClassDeleter classDeleter)
        {
            if (classDeleter == null) throw new ArgumentNullException("classDeleter");

            var dmClass = classDeleter.ClassDM;
        }
    }

    /// <summary>
    /// Step used in this wizard
    /// </summary>
    public class DeleteDMClassWizardStep2 : WizardStepWin
    {
        public DeleteDMClassWizardStep2()
        {

        }
    }

    public class DeleteDMClassWizardStep3 : WizardStepWin
    {
        public DeleteDMClassWizardStep3()
        {

        }
    }
}
