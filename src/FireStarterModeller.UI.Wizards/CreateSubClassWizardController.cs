using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI.Wizards
{
    /// <summary>
    /// Controller for the create sub class wizard: one step choosing the super class and naming the new class
    /// </summary>
    public class CreateSubClassWizardController : WizardController
    {
        private CreateSubClassWizardStep Step { get; set; }

        /// <summary>
        /// Constructor to initialise a new controller with its one step
        /// </summary>
        public CreateSubClassWizardController()
        {
            Step = new CreateSubClassWizardStep();
            AddStep(Step);
        }

        /// <summary>
        /// Creates the new class in the super class's assembly, inheriting from the super class, and saves it.
        /// The inheritance is mapped as concrete table inheritance: the only mapping that the inheritance
        /// relationship's rule allows without a discriminator property on the super class.
        /// </summary>
        public override void Finish()
        {
            DMClass superClass = Step.SuperClass;
            // Created through the super class's assembly, so the new class belongs to that same
            // assembly. CanMoveOn refuses to move on without a chosen super class, so superClass
            // is expected to be set here.
            DMClass subClass = superClass.Assembly.Classes.CreateBusinessObject();
            subClass.ClassNameBO = Step.ClassName;
            subClass.InheritanceSuperClassRelationship = new DMInheritanceRelationship
                {SuperClass = superClass, InheritanceType = ORMapping.ConcreteTableInheritance};
            // Only the new class is saved. The super class is not saved by this method.
            subClass.Save();
        }
    }
}
