using System;
using System.Collections.Generic;
using System.Linq;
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
        private DMClassDeleter ClassDeleter { get; set; }

        /// <summary>
        /// Holds the steps in the order they were shown. Back returns to the step actually visited,
        /// which matters because steps 2 and 3 exist only for some classes.
        /// </summary>
        private readonly Stack<IWizardStep> _visitedSteps = new Stack<IWizardStep>();


        /// <summary>
        /// Constructor to initialise a new controller
        /// </summary>
        public DeleteDMClassWizardController(DMClass dmClass)
        {
            if (dmClass == null) throw new ArgumentNullException("dmClass");
            ClassDM = dmClass;
            // The same deleter builds step 1's message and performs the deletion in Finish.
            Step1 = new DeleteDMClassWizardStep1(ClassDeleter = new DMClassDeleter(dmClass));
            AddStep(Step1);
            // Steps 2 and 3 are added only when the class has relationships whose foreign key sits
            // on the related class.
            if (this.ClassDM.HasRelationshipsWithRelatedFK)
            {
                Step2 = new DeleteDMClassWizardStep2();
                Step3 = new DeleteDMClassWizardStep3();
                AddStep(Step2);
                AddStep(Step3);
            }
        }

        public override IWizardStep GetFirstStep()
        {
            // Every step handed out is recorded so GetPreviousStep can retrace it.
            _visitedSteps.Push(base.GetFirstStep());
            return _visitedSteps.Peek();
        }

        public override IWizardStep GetNextStep()
        {
            _visitedSteps.Push(base.GetNextStep());
            return _visitedSteps.Peek();
        }

        public override void Finish()
        {
            // The solution is read before DeleteAll, while the class to be deleted still refers to
            // it.
            IDMSolution solution = ClassDM.Solution;
            ClassDeleter.DeleteAll();
            solution.Save(); // the related classes' reverse relationships and foreign-key properties
        }

        /// <summary>
        /// Move back to the previous visited step
        /// </summary>
        /// <returns></returns>
        public override IWizardStep GetPreviousStep()
        {
            _visitedSteps.Pop(); // pop off the last one because the current wizard step doesn't go on here
            IWizardStep previousStep = _visitedSteps.Peek(); // get the previous one, leaving it on the stack
            // The step comes from the stack and not from the base controller, so CurrentStep is
            // set here to keep the base controller's index in line.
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
            // One line for each item the deletion also removes: each relationship with its
            // reverse, each foreign-key property on a related class, and each sub class's
            // inheritance.
            var goes = dmClass.RelationshipsDM.Select(rel => string.Format("- the relationship '{0}' to '{1}' and its reverse relationship '{2}' on '{1}'", rel.RelationshipName, rel.RelatedClassName, rel.ReverseRelationshipName))
                .Concat(classDeleter.AllRelationshipWithRelatedFKs.SelectMany(rel => rel.RelationshipProperties).Select(relProp => string.Format("- the foreign-key property '{0}.{1}'", relProp.RelatedProperty.Class, relProp.RelatedProperty.PropertyName)))
                .Concat(dmClass.SubClassRelationships.Select(inheritance => string.Format("- the inheritance of its sub class '{0}'", inheritance.SubClass)));
            // Each line is prefixed with a newline so the list starts under the summary sentence.
            // With nothing listed, only the summary shows.
            SetMessage(string.Format("Deleting the class '{0}' also deletes its properties, unique constraints, lookup lists and views.{1}", dmClass, string.Concat(goes.Select(line => Environment.NewLine + line))));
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
