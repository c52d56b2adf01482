/*
 * Tests for the relationship wizard controller, which builds DMClass objects through test helpers
 * and drives the wizard one step at a time. Each controller is built over a Unity container that
 * holds either a real DMRelationshipCreator or a Rhino Mocks stub. The tests call GetFirstStep,
 * InitialiseStep, set a combo selection and call CanMoveOn, then call GetNextStep or
 * GetPreviousStep. From step 1 the expected route is step 2 when the creator's CanFindForeignKey
 * is false and step 3 when it is true, and going back from step 3 returns to whichever step led
 * there. SetUp rebuilds class definitions and the global control factory before each test, and
 * each test creates its own controller.
 */
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.UI.Relationship;
using Firestarter.Test.Base;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Testing.Base;
using Habanero.Util;
using Microsoft.Practices.Unity;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI.Relationships
{

    [TestFixture]
    public class TestCreateRelationshipWizardController
    {
        /// <summary>
        /// Runs before every test, so each test starts with freshly reset domain state and its own
        /// class definitions and control factory.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // Loads the business object class definitions from the XML that BOBroker supplies, so
            // the DM business objects that the helpers create have definitions to work with.
            ClassDef.ClassDefs.Add(new XmlClassDefsLoader(BOBroker.GetClassDefsXml(),
                                                               new DtdLoader()).LoadClassDefs());
            // The step controls and the CreateWizardControl call in TestWizardControllerSetup take
            // their controls from this global factory, so it must be set to the Windows Forms
            // factory before any step is built.
            GlobalUIRegistry.ControlFactory = new ControlFactoryWin();
        }

        /// <summary>
        /// Runs once, before any test in the fixture, for setup that does not need repeating per
        /// test.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            TestUtilsDomain.SetupFixture();
        }
        
        [TearDown]
        public void TearDownTest()
        {
        }

        /// <summary>
        /// Initialising step 1 should bind the new relationship to the class the controller was
        /// built for, and the controller should expose a creator.
        /// </summary>
        [Test]
        public void Test_CreateController()
        {
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // The helper uses an empty container with nothing registered, unlike GetController,
            // which registers DMRelationshipCreator first.
            CreateRelationshipWizardController cntrller = CreateDeleteDMClasWizardController(dmClass);
            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            Assert.AreSame(dmClass, step1.CreatedRelationship.ClassDM);
            Assert.IsNotNull(cntrller.RelationshipCreator);
        }

        /// <summary>
        /// Builds the controller over a bare UnityContainer and passes the class straight through.
        /// </summary>
        private static CreateRelationshipWizardController CreateDeleteDMClasWizardController(DMClass dmClass)
        {
            UnityContainer container = new UnityContainer();
            return new CreateRelationshipWizardController(container, dmClass);
        }

        /// <summary>
        /// Starts a real wizard control over the controller, then checks that the wizard has four
        /// steps and is on step 1, which is the first step and not the last.
        /// </summary>
        [Test]
        public void TestWizardControllerSetup()
        {
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            CreateRelationshipWizardController cntrller = GetController(dmClass);
            IWizardControl wizardControl = GlobalUIRegistry.ControlFactory.CreateWizardControl(cntrller);
            wizardControl.Start();
            Assert.AreEqual(4, cntrller.StepCount);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetFirstStep());
            Assert.IsTrue(cntrller.IsFirstStep());
            Assert.IsFalse(cntrller.IsLastStep());
        }

        /// <summary>
        /// The owner and related classes each get a single-property object identity, and no
        /// property matches a foreign key, so the route goes through step 2. Completing step 2 with
        /// cardinality N should set the cardinality, name the relationship with the plural of the
        /// related class name, and add one relationship property.
        /// </summary>
        [Test]
        public void Test_CompleteCurrentStep_WhenSecondStepCanMoveOn_ShouldCreateForeignKeyProps()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            CreateRelationshipWizardController cntrller = GetController(ownerClass);
            SetupStep1(cntrller);
            DMRelationshipCreator creator = cntrller.RelationshipCreator;
            // These repeated checks show that CanFindForeignKey stays false before, during and
            // after the move to step 2 and its initialisation, which is why step 2 is the step
            // returned.
            Assert.IsFalse(cntrller.RelationshipCreator.CanFindForeignKey);
            Assert.IsInstanceOf(typeof (CreateRelationshipWizardStep1), cntrller.GetCurrentStep());
            Assert.IsFalse(cntrller.RelationshipCreator.CanFindForeignKey);
            IWizardStep nextStep = cntrller.GetNextStep();
            Assert.IsFalse(cntrller.RelationshipCreator.CanFindForeignKey);
            nextStep.InitialiseStep();
            // The relationship is captured before step 2 completes, so the later asserts check
            // that this same object was filled in.
            DMRelationship bo = creator.Relationship;
            Assert.IsFalse(creator.CanFindForeignKey);
            Assert.IsInstanceOf(typeof (CreateRelationshipWizardStep2), nextStep);
            // No relationship property exists before step 2 completes; the count of one later
            // comes only from CompleteCurrentStep.
            Assert.AreEqual(0, bo.RelationshipProperties.Count);
            CreateRelationshipWizardStep2 step2 = (CreateRelationshipWizardStep2) nextStep;
            // The cardinality combo is set with the enum's name string rather than the enum value.
            step2.CardinalityComboBox.SelectedItem = Cardinality.N.ToString();
            // Completing the step applies the cardinality choice to the relationship and creates
            // its foreign key property.
            cntrller.CompleteCurrentStep();
            Assert.IsNotNull(bo);
            Assert.AreEqual(Cardinality.N, bo.Cardinality);
            // The expected name is computed with the same StringUtilities.Pluralize call applied
            // to the related class's ClassNameBO, so the test does not fix a literal name.
            Assert.AreEqual(StringUtilities.Pluralize(bo.RelatedClass.ClassNameBO), bo.RelationshipName);
            Assert.AreEqual(1, bo.RelationshipProperties.Count);
        }

        /// <summary>
        /// Once a cardinality is chosen, step 2 can move on, and the next step is step 3.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenStep2_ShouldReturnStep3()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            CreateRelationshipWizardController cntrller = GetController(ownerClass);
            SetupStep1(cntrller);

            IWizardStep nextStep = cntrller.GetNextStep();
            nextStep.InitialiseStep();

            CreateRelationshipWizardStep2 step2 = (CreateRelationshipWizardStep2)nextStep;
            step2.CardinalityComboBox.SelectedItem = Cardinality.N.ToString();
            string whyNot;
            // CanMoveOn is called on the controller here, which checks the current step, now step
            // 2, not step 1.
            bool canMoveOn = cntrller.CanMoveOn(out whyNot);
            Assert.IsTrue(canMoveOn);

            IWizardStep step3 = cntrller.GetNextStep();
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), step3);
            
        }

        /// <summary>
        /// The controller remembers that it passed through step 2, so going back from step 3 must
        /// land on step 2, not step 1.
        /// </summary>
        [Test]
        public void Test_GetPreviousStep_WhenStep3_AndHadStep2_ShouldReturnStep2()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            CreateRelationshipWizardController cntrller = GetController(ownerClass);
            SetupStep1(cntrller);

            IWizardStep nextStep = cntrller.GetNextStep();
            nextStep.InitialiseStep();

            CreateRelationshipWizardStep2 step2 = (CreateRelationshipWizardStep2)nextStep;
            step2.CardinalityComboBox.SelectedItem = Cardinality.N.ToString();
            string whyNot;
            // The result is not asserted here, because
            // Test_GetNextStep_WhenStep2_ShouldReturnStep3 already checks that it is true for this
            // setup.
            cntrller.CanMoveOn(out whyNot);
            IWizardStep step3 = cntrller.GetNextStep();
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), step3);

            IWizardStep previousStep = cntrller.GetPreviousStep();
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep2), previousStep);
        }

        /// <summary>
        /// Cancelling after steps 1 and 2 have filled in the relationship should undo those edits
        /// on the creator's relationship.
        /// </summary>
        [Test]
        public void Test_CancelWizard_ShouldCallCreator_CancelAllEdits()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            CreateRelationshipWizardController cntrller = GetController(ownerClass);
            SetupStep1(cntrller);

            IWizardStep nextStep = cntrller.GetNextStep();
            nextStep.InitialiseStep();

            CreateRelationshipWizardStep2 step2 = (CreateRelationshipWizardStep2)nextStep;
            step2.CardinalityComboBox.SelectedItem = Cardinality.N.ToString();
            string whyNot;
            cntrller.CanMoveOn(out whyNot);
            // The owner class is set because the creator was built for ownerClass; after the
            // cancel it is expected to be null.
            Assert.IsNotNull(cntrller.RelationshipCreator.Relationship.OwnerClass);
            cntrller.CancelWizard();

            // Both ends of the relationship are expected to be cleared, the owner class and the
            // related class chosen in step 1.
            Assert.IsNull(cntrller.RelationshipCreator.Relationship.OwnerClass);
            Assert.IsNull(cntrller.RelationshipCreator.Relationship.RelatedClass);

        }

        /// <summary>
        /// Prepares step 1 for the real-creator tests. It adds a related class to the owner's
        /// solution, gives that class an object identity so no foreign key can be found,
        /// initialises step 1 and selects the new class.
        /// </summary>
        private static void SetupStep1(CreateRelationshipWizardController cntrller)
        {
            // The related class is created in the same solution as the owner, which is taken from
            // the relationship the creator already holds.
            DMClass relatedClass = TestUtilsDMClass.CreateSavedDMClass(cntrller.RelationshipCreator.Relationship.OwnerClass.Solution);
            TestUtilsShared.CreateSavedObjectIdentityInfo(relatedClass);
            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            step1.RelatedClassComboBox.SelectedItem = relatedClass;
            string whyNot;
            // The result is discarded; callers only need the call made before they ask the
            // controller for the next step.
            step1.CanMoveOn(out whyNot);
        }

        /// <summary>
        /// An owner with a two-property composite identity should still route from step 1 to step
        /// 2.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenFirstStep_OwnerClassHasCompositePrimaryKey_ShouldReturnStep2()
        {
            // The composite identity is unsaved; its Class becomes the owner, so the owner and its
            // key come from one helper call.
            DMObjectIdentity ownerOI = TestUtilsDMObjectIdentity.CreateUnsavedValidCompositeDMObjectIdentity();
            DMClass ownerClass = ownerOI.Class;

            DMClass relatedClass = TestUtilsDMClass.CreateDMClassWithObjectIdentity(ownerClass.Solution);
            CreateRelationshipWizardController cntrller = GetController(ownerClass);

            // These checks confirm the preconditions: the owner key really is composite, and both
            // classes report a valid object ID.
            Assert.AreEqual(2, ownerClass.ObjectIdentity.Properties.Count);
            Assert.IsTrue(ownerClass.IsObjectIDValid);
            Assert.IsTrue(relatedClass.IsObjectIDValid);

            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            step1.RelatedClassComboBox.SelectedItem = relatedClass;
            string whyNot;
            // whyNot is passed as the assert message, so a failure shows the step's own reason for
            // refusing.
            Assert.IsTrue(step1.CanMoveOn(out whyNot), whyNot);
            // Neither CanMoveOn nor GetFirstStep advances the wizard; only GetNextStep does.
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());
            Assert.IsInstanceOf(typeof (CreateRelationshipWizardStep1), cntrller.GetFirstStep());
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep2), cntrller.GetNextStep());

        }

        /// <summary>
        /// This case mirrors the composite-owner test with the roles swapped. The controller is
        /// built for a class with a single-property identity, and the class with the composite key
        /// is the one picked in the combo.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenFirstStep_RelatedClassHasCompositePrimaryKey_ShouldReturnStep2()
        {
            DMObjectIdentity ownerOI = TestUtilsDMObjectIdentity.CreateUnsavedValidCompositeDMObjectIdentity();
            DMClass ownerClass = ownerOI.Class;
            DMClass relatedClass = TestUtilsDMClass.CreateSavedDMClass(ownerClass.Solution);
            // The identity is created without a class and then assigned, so relatedClass ends up
            // with a single-property key.
            relatedClass.ObjectIdentity = TestUtilsDMObjectIdentity.CreateUnsavedValidDMObjectIdentity_NoDMClass();
            CreateRelationshipWizardController cntrller = GetController(relatedClass);
            Assert.AreEqual(2, ownerClass.ObjectIdentity.Properties.Count);
            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            step1.RelatedClassComboBox.SelectedItem = ownerClass;
            string whyNot;
            Assert.IsTrue(step1.CanMoveOn(out whyNot), whyNot);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());
            Assert.IsInstanceOf(typeof (CreateRelationshipWizardStep1), cntrller.GetFirstStep());
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep2), cntrller.GetNextStep());
        }

        /// <summary>
        /// The owner has no object identity at all, so no foreign key can be matched, and the route
        /// still goes to step 2.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenFirstStep_OwnerClassNullObjectID_ShouldReturnStep2()
        {
            DMClass relatedClass = TestUtilsDMClass.CreateSavedDMClass();
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass(relatedClass.Solution);
            CreateRelationshipWizardController cntrller = GetController(ownerClass);
            // These asserts confirm the precondition: a null identity makes IsObjectIDValid false.
            Assert.IsNull(ownerClass.ObjectIdentity);
            Assert.IsFalse(ownerClass.IsObjectIDValid);
            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            step1.RelatedClassComboBox.SelectedItem = relatedClass;
            string whyNot;
            Assert.IsTrue(step1.CanMoveOn(out whyNot), whyNot);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());
            Assert.IsInstanceOf(typeof (CreateRelationshipWizardStep1), cntrller.GetFirstStep());
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep2), cntrller.GetNextStep());
        }

        /// <summary>
        /// Here the owner has an identity but the selected related class has none; the route is
        /// still expected to go to step 2.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenFirstStep_RelatedClassNullObjectID_ShouldReturnStep2()
        {
            DMClass relatedClass = TestUtilsDMClass.CreateSavedDMClass();
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass(relatedClass.Solution);
            ownerClass.ObjectIdentity = TestUtilsDMObjectIdentity.CreateUnsavedValidDMObjectIdentity_NoDMClass();
            CreateRelationshipWizardController cntrller = GetController(ownerClass);
            Assert.IsNotNull(ownerClass.ObjectIdentity);
            Assert.IsNull(relatedClass.ObjectIdentity);
            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            step1.RelatedClassComboBox.SelectedItem = relatedClass;
            string whyNot;
            Assert.IsTrue(step1.CanMoveOn(out whyNot), whyNot);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());
            Assert.IsInstanceOf(typeof (CreateRelationshipWizardStep1), cntrller.GetFirstStep());
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep2), cntrller.GetNextStep());
        }

        /// <summary>
        /// The owner is picked as its own related class, a self-reference, and the route still goes
        /// to step 2.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenFirstStep_OwnerClassSelfReferencing_ShouldReturnStep2()
        {
            DMObjectIdentity objectIdentity = TestUtilsShared.CreateUnsavedValidObjectIdentityInfo();
            DMClass ownerClass = objectIdentity.Class;
            CreateRelationshipWizardController cntrller = GetController(ownerClass);
            Assert.IsNotNull(ownerClass.ObjectIdentity);
            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            step1.RelatedClassComboBox.SelectedItem = ownerClass;
            string whyNot;
            Assert.IsTrue(step1.CanMoveOn(out whyNot), whyNot);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());
            Assert.IsInstanceOf(typeof (CreateRelationshipWizardStep1), cntrller.GetFirstStep());
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep2), cntrller.GetNextStep());
        }

        /// <summary>
        /// The related class holds a property named after the owner's ClassNameBO plus "ID", for
        /// example "OrderID" for an owner called "Order". That is enough for the real creator to
        /// find a foreign key and skip straight to step 3.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenFirstStep_RelatedClassHasForeignKey_ShouldRetStep3()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            DMClass relatedClass = TestUtilsDMClass.CreateSavedDMClass(ownerClass.Solution);
            TestUtilsShared.CreateSavedObjectIdentityInfo(relatedClass);
            DMProperty property = TestUtilsDMProperty.CreateUnsavedValidDMProperty(relatedClass);
            property.PropertyName = ownerClass.ClassNameBO + "ID";
            CreateRelationshipWizardController cntrller = GetController(ownerClass);
            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            step1.RelatedClassComboBox.SelectedItem = relatedClass;
            Assert.IsNotNull(ownerClass.ObjectIdentity);
            Assert.IsNotNull(relatedClass.ObjectIdentity);
            Assert.IsNotNull(relatedClass.GetDMProperty(property.PropertyName));
            string whyNot;
            Assert.IsTrue(step1.CanMoveOn(out whyNot), whyNot);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());
            Assert.IsInstanceOf(typeof (CreateRelationshipWizardStep1), cntrller.GetFirstStep());
            IWizardStep nextStep = cntrller.GetNextStep();
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), nextStep);
        }

        /// <summary>
        /// This mirrors the previous test: the owner holds a property named after the related class
        /// plus "ID", and step 3 is still expected.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenFirstStep_OwnerClassHasForeignKey()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            DMClass relatedClass = TestUtilsDMClass.CreateSavedDMClass(ownerClass.Solution);
            TestUtilsShared.CreateSavedObjectIdentityInfo(relatedClass);
            DMProperty property = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            property.PropertyName = relatedClass.ClassNameBO + "ID";
            CreateRelationshipWizardController cntrller = GetController(ownerClass);
            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            step1.RelatedClassComboBox.SelectedItem = relatedClass;
            Assert.IsNotNull(ownerClass.ObjectIdentity);
            Assert.IsNotNull(relatedClass.ObjectIdentity);
            Assert.IsNotNull(ownerClass.GetDMProperty(property.PropertyName));
            string whyNot;
            Assert.IsTrue(step1.CanMoveOn(out whyNot), whyNot);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());
            Assert.IsInstanceOf(typeof (CreateRelationshipWizardStep1), cntrller.GetFirstStep());
            IWizardStep nextStep = cntrller.GetNextStep();
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), nextStep);
        }

        /// <summary>
        /// The mock creator reports that a foreign key can be found, so step 1 goes straight to
        /// step 3 without initialising or selecting anything, and going back must skip the unused
        /// step 2.
        /// </summary>
        [Test]
        public void Test_GetPreviousStep_WhenStep3_DidNotHaveStep2_ShouldReturnStep1()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass();
            CreateRelationshipWizardController cntrller = GetControllerWithMocks(ownerClass);
            DMRelationshipCreator creator = cntrller.RelationshipCreator;
            cntrller.GetFirstStep();
            IWizardStep step3 = cntrller.GetNextStep();

            Assert.IsTrue(creator.CanFindForeignKey);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), step3);

            IWizardStep step1 = cntrller.GetPreviousStep();
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), step1);
        }

        /// <summary>
        /// With the stub still reporting a foreign key, moving forward again from step 1 after
        /// going back should return to step 3.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenStep1_PreviouslyReturnedFromStep3_ShouldReturnStep3()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass();
            CreateRelationshipWizardController cntrller = GetControllerWithMocks(ownerClass);
            DMRelationshipCreator creator = cntrller.RelationshipCreator;
            cntrller.GetFirstStep();
            IWizardStep step3 = cntrller.GetNextStep();

            Assert.IsTrue(creator.CanFindForeignKey);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), step3);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), cntrller.GetCurrentStep());

            IWizardStep step1 = cntrller.GetPreviousStep();

            Assert.IsTrue(creator.CanFindForeignKey);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), step1);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());

            step3 = cntrller.GetNextStep();
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), step3);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), cntrller.GetCurrentStep());

        }

        /// <summary>
        /// After going back to step 1, the stub is switched to report no foreign key, and the next
        /// step is expected to be step 2. This shows the route is chosen again on each move rather
        /// than replayed from history.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenStep1_PreviouslyReturnedFromStep3_WhenChangedChoiceAndNow_ShouldReturnStep2()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass();
            CreateRelationshipWizardController cntrller = GetControllerWithMocks(ownerClass);
            DMRelationshipCreator creator = cntrller.RelationshipCreator;
            cntrller.GetFirstStep();
            IWizardStep step3 = cntrller.GetNextStep();

            Assert.IsTrue(creator.CanFindForeignKey);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), step3);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), cntrller.GetCurrentStep());

            IWizardStep step1 = cntrller.GetPreviousStep();

            Assert.IsTrue(creator.CanFindForeignKey);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), step1);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());


            // The earlier true return value is cleared first, so the new false stub is the one
            // that answers.
            creator.ClearStubReturnValues();
            creator.Stub(c => c.CanFindForeignKey).Return(false);
            Assert.IsFalse(creator.CanFindForeignKey);

            step3 = cntrller.GetNextStep();

            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep2), step3);

        }

        /// <summary>
        /// The mock is built for relatedClass, and ownerClass is picked in the combo. Because the
        /// stub reports a foreign key, step 1 leads to step 3 even with real step 1 input.
        /// </summary>
        [Test]
        public void Test_GetNextStep_WhenFirstStep_WhenIsRelationshipSetup_ShouldReturnStep3()
        {
            DMClass ownerClass = TestUtilsDMClass.CreateSavedDMClass();
            DMClass relatedClass = TestUtilsDMClass.CreateSavedDMClass(ownerClass.Solution);
            CreateRelationshipWizardController cntrller = GetControllerWithMocks(relatedClass);
            Assert.IsTrue(cntrller.RelationshipCreator.CanFindForeignKey);
            CreateRelationshipWizardStep1 step1 = (CreateRelationshipWizardStep1) cntrller.GetFirstStep();
            step1.InitialiseStep();
            step1.RelatedClassComboBox.SelectedItem = ownerClass;
            string whyNot;
            Assert.IsTrue(step1.CanMoveOn(out whyNot), whyNot);
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep1), cntrller.GetCurrentStep());
            IWizardStep step3 = cntrller.GetNextStep();
            Assert.IsInstanceOf(typeof(CreateRelationshipWizardStep3), step3);

        }

        /// <summary>
        /// Registers DMRelationshipCreator mapped to itself, so resolving it gives a new real
        /// creator, unlike GetControllerWithMocks, which registers a prepared instance.
        /// </summary>
        private static IUnityContainer CreateContainer()
        {
            UnityContainer container = new UnityContainer();
            container.RegisterType<DMRelationshipCreator, DMRelationshipCreator>();
            return container;
        }

        private CreateRelationshipWizardController GetController(DMClass dmClass)
        {
            IUnityContainer container = CreateContainer();
            return new CreateRelationshipWizardController(container, dmClass);
        }

        /// <summary>
        /// Builds a controller whose creator is a Rhino Mocks partial object, constructed with
        /// dmClass as its constructor argument and with CanFindForeignKey stubbed to return true.
        /// </summary>
        private static CreateRelationshipWizardController GetControllerWithMocks(DMClass dmClass)
        {
            UnityContainer container = new UnityContainer();
            DMRelationshipCreator creator = MockRepository.GenerateMock<DMRelationshipCreator>(dmClass);

            // Rhino Mocks can only stub a class member if it is virtual or abstract, so these
            // tests depend on CanFindForeignKey staying overridable.
            creator.Stub(c => c.CanFindForeignKey).Return(true);

            // RegisterInstance makes every resolve of DMRelationshipCreator return this mock; the
            // tests then read it back through RelationshipCreator to restub it.
            container.RegisterInstance(creator);
            return new CreateRelationshipWizardController(container, dmClass);
        }
    }
}
