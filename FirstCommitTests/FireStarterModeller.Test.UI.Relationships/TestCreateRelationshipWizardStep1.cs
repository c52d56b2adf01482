/*
 * Tests the first step of the relationship-creation wizard, which lets the user pick a related
 * class for a DMRelationshipCreator built around a source DMClass. The tests check that the
 * constructor rejects a null creator, that InitialiseStep fills the related-class combo box from
 * the solution's classes, and that CanMoveOn refuses to continue until a class is chosen and then
 * hands the choice to the creator. The mock-based tests check that MoveOn calls SetupRelationship
 * only when the creator reports CanFindForeignKey, and that UndoMoveOn calls
 * CancelCreatedProperties either way. Each test builds its own class, creator and step, so tests
 * share no state beyond the UITestUtils setup.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.UI.Relationship;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Testability;
using Microsoft.Practices.Unity;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI.Relationships
{
    /// <summary>
    /// NUnit runs TestFixtureSetup once before any test here and SetupTest before every test, so
    /// each test starts from the UI environment UITestUtils prepares.
    /// </summary>
    [TestFixture]
    public class TestCreateRelationshipWizardStep1
    {
        [SetUp]
        public void SetupTest()
        {
            // Runs before each test so that state left by one test's classes and selections does
            // not reach the next.
            UITestUtils.SetupTest();
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // Runs once per fixture and prepares what the step needs from GlobalUIRegistry, such
            // as its ControlFactory.
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Nothing to release, because each test keeps its objects in local variables.
        /// </summary>
        [TearDown]
        public void TearDownTest()
        {
        }

        [Test]
        public void Test_CreateStepWithNullThrowsError()
        {
            //---------------Execute Test ----------------------
            try
            {
                // The constructor must throw before Assert.Fail runs. If it does not, Assert.Fail
                // throws an NUnit assertion exception, which the ArgumentNullException catch below
                // does not catch, so the test fails.
                new CreateRelationshipWizardStep1(null, GlobalUIRegistry.ControlFactory);
                Assert.Fail("expected ArgumentNullException");
                //---------------Test Result -----------------------
            }
            catch (ArgumentNullException ex)
            {
                // Checks the framework's standard ArgumentNullException text together with the
                // parameter name, which ties the exception to the relationshipCreator argument
                // rather than to the control factory.
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("relationshipCreator", ex.ParamName);
                //---------------Tear Down -------------------------
            }
        }

        [Test]
        public void TestStep1_InitialiseStep()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // The class is unsaved and valid, so this test only needs in-memory objects. The step
            // is typed as IWizardStep, which checks that the interface members alone are enough to
            // drive it.
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            IWizardStep step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);

            //---------------Execute Test ----------------------
            step1.InitialiseStep();
            //---------------Test Result -----------------------
            string restrictionReason;
            // Straight after initialisation nothing usable is selected, so the wizard must not
            // allow the user to move past this step.
            Assert.IsFalse(step1.CanMoveOn(out restrictionReason), "AutoSelects No Blank Item");
            //---------------Tear Down -------------------------
        }

        [Test]
        public void TestStep1_MustFillWithAvailableClasses()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);
            
            //---------------Execute Test ----------------------
            step1.InitialiseStep();
            //---------------Test Result -----------------------
            IComboBox crit1ClassCombo = step1.RelatedClassComboBox;
            // With one class in the solution the combo holds two items: the source class itself,
            // since a class may relate to itself, plus one extra entry.
            Assert.AreEqual(2, crit1ClassCombo.Items.Count, "The business object can be related to itself");
            //---------------Tear Down -------------------------
        }

        [Test]
        public void TestStep1_WhenTwoClasses_MustFillWithAvailableClasses()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // The second saved class is created in the same Solution as dmClass, which makes it a
            // candidate for the related class in the combo.
            TestUtilsDMClass.CreateSavedDMClass(dmClass.Solution);
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);

            //---------------Execute Test ----------------------
            step1.InitialiseStep();
            //---------------Test Result -----------------------
            IComboBox crit1ClassCombo = step1.RelatedClassComboBox;
            // Two classes in the solution give three items, one more than the number of classes.
            // This matches the single-class case, so the count grows by one for each added class.
            Assert.AreEqual(3, crit1ClassCombo.Items.Count, "The business object can be related to itself");
            //---------------Tear Down -------------------------
        }



        [Test]
        public void TestCanMoveOn_WhenNoRelatedClass_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);
            // The combo is filled here, before the test overrides its selection.
            step1.InitialiseStep();
            //---------------Execute Test ----------------------
            step1.RelatedClassComboBox.SelectedItem = null;
            string restrictionReason;
            bool result = step1.CanMoveOn(out restrictionReason);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
            // A null selection must block the step and give a reason that the wizard can show to
            // the user.
            StringAssert.Contains("You must select a related class", restrictionReason);
            //---------------Tear Down -------------------------
            
        }
        [Test]
        public void TestCanMoveOn_WhenNoRelatedClass_SelectedItemEmptyString_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);
            step1.InitialiseStep();
            //---------------Execute Test ----------------------
            step1.RelatedClassComboBox.SelectedItem = string.Empty;
            string restrictionReason;
            bool result = step1.CanMoveOn(out restrictionReason);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
            StringAssert.Contains("You must select a related class", restrictionReason);
            //---------------Tear Down -------------------------            
        }

        [Test]
        public void Test_CanMove_WhenRelatedClass_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            DMClass relClass = TestUtilsDMClass.CreateSavedDMClass(dmClass.Solution);
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);
            step1.InitialiseStep();
            //---------------Execute Test ----------------------
            step1.RelatedClassComboBox.SelectedItem = relClass;
            string restrictionReason;
            bool result = step1.CanMoveOn(out restrictionReason);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
            // On success the reason is an empty string, not null, so callers can show or compare
            // it without a null check.
            Assert.AreEqual("", restrictionReason);
            //---------------Tear Down -------------------------
        }

        [Test]
        public void Test_CanMove_WhenRelatedClass_ShouldSetRelationshipCreatorsRelatedClass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            DMClass relClass = TestUtilsDMClass.CreateSavedDMClass(dmClass.Solution);
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);
            step1.InitialiseStep();
            //---------------Execute Test ----------------------
            step1.RelatedClassComboBox.SelectedItem = relClass;
            string restrictionReason;
            bool result = step1.CanMoveOn(out restrictionReason);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
            Assert.AreEqual("", restrictionReason);
            // CanMoveOn has a side effect beyond its result: it writes the selected class onto the
            // creator's Relationship. AreSame checks that the very same instance was stored, not
            // an equal copy.
            Assert.AreSame(relClass, relationshipCreator.Relationship.RelatedClass);
            //---------------Tear Down -------------------------
        }

        [Test]
        public void Test_MoveOn_WhenCanFindForeignKey_ShouldCallSetupRelationship()
        {
            //---------------Set up test pack-------------------
            IUnityContainer container = new UnityContainer();

            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // Rhino Mocks builds the mock by calling the DMRelationshipCreator constructor with
            // dmClass. Calls to its virtual members, such as CanFindForeignKey and
            // SetupRelationship, are recorded so the test can assert on them, and they return
            // stubbed values where a stub is set.
            DMRelationshipCreator relationshipCreator = MockRepository.GenerateMock<DMRelationshipCreator>(dmClass);
            container.RegisterInstance(relationshipCreator);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);
            step1.InitialiseStep();
            // The stub is set after InitialiseStep, so the stubbed value applies to the MoveOn
            // call under test.
            relationshipCreator.Stub(creator => creator.CanFindForeignKey).Return(true);
            
            //---------------Assert PreConditions---------------            
            Assert.IsTrue(relationshipCreator.CanFindForeignKey);
            // This guards against InitialiseStep having already called SetupRelationship. Without
            // it, the later AssertWasCalled could pass even if MoveOn did nothing.
            relationshipCreator.AssertWasNotCalled(dmRelationshipCreator => dmRelationshipCreator.SetupRelationship());
            //---------------Execute Test ----------------------
            step1.MoveOn();
            //---------------Test Result -----------------------
            relationshipCreator.AssertWasCalled(dmRelationshipCreator => dmRelationshipCreator.SetupRelationship());
            //---------------Tear Down -------------------------          

        }

        [Test]
        public void Test_MoveOn_WhenNotCanFindForeignKey_ShouldNotCallSetupRelationship()
        {
            //---------------Set up test pack-------------------
            IUnityContainer container = new UnityContainer();

            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            DMRelationshipCreator relationshipCreator = MockRepository.GenerateMock<DMRelationshipCreator>(dmClass);
            container.RegisterInstance(relationshipCreator);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);
            step1.InitialiseStep();
            // With CanFindForeignKey stubbed to false, MoveOn must leave the relationship alone
            // and not call SetupRelationship.
            relationshipCreator.Stub(creator => creator.CanFindForeignKey).Return(false);
            
            //---------------Assert PreConditions---------------            
            Assert.IsFalse(relationshipCreator.CanFindForeignKey);
            relationshipCreator.AssertWasNotCalled(dmRelationshipCreator => dmRelationshipCreator.SetupRelationship());
            //---------------Execute Test ----------------------
            step1.MoveOn();
            //---------------Test Result -----------------------
            relationshipCreator.AssertWasNotCalled(dmRelationshipCreator => dmRelationshipCreator.SetupRelationship());
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_UndoMoveOn_WhenCanFindForeignKey_ShouldCallCancelCreatedProps()
        {
            //---------------Set up test pack-------------------
            IUnityContainer container = new UnityContainer();

            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            DMRelationshipCreator relationshipCreator = MockRepository.GenerateMock<DMRelationshipCreator>(dmClass);
            container.RegisterInstance(relationshipCreator);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);
            step1.InitialiseStep();
            // The stub is true here. Compared with the next test, this shows whether UndoMoveOn
            // depends on the flag at all.
            relationshipCreator.Stub(creator => creator.CanFindForeignKey).Return(true);

            //---------------Assert PreConditions---------------            
            Assert.IsTrue(relationshipCreator.CanFindForeignKey);
            // Checks that nothing before UndoMoveOn, including InitialiseStep, has already
            // cancelled the created properties.
            relationshipCreator.AssertWasNotCalled(dmRelationshipCreator => dmRelationshipCreator.CancelCreatedProperties());
            //---------------Execute Test ----------------------
            step1.UndoMoveOn();
            //---------------Test Result -----------------------
            relationshipCreator.AssertWasCalled(dmRelationshipCreator => dmRelationshipCreator.CancelCreatedProperties());
            //---------------Tear Down -------------------------    
        }

        /// <summary>
        /// Unlike MoveOn, UndoMoveOn must call CancelCreatedProperties even when CanFindForeignKey
        /// is false, so stepping back always asks the creator to discard the properties it created.
        /// </summary>
        [Test]
        public void Test_UndoMoveOn_WhenNotCanFindForeignKey_ShouldCallCancelCreatedProps()
        {
            //---------------Set up test pack-------------------
            IUnityContainer container = new UnityContainer();

            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            DMRelationshipCreator relationshipCreator = MockRepository.GenerateMock<DMRelationshipCreator>(dmClass);
            container.RegisterInstance(relationshipCreator);
            CreateRelationshipWizardStep1 step1 = new CreateRelationshipWizardStep1(relationshipCreator, GlobalUIRegistry.ControlFactory);
            step1.InitialiseStep();
            relationshipCreator.Stub(creator => creator.CanFindForeignKey).Return(false);
            
            //---------------Assert PreConditions---------------            
            Assert.IsFalse(relationshipCreator.CanFindForeignKey);
            relationshipCreator.AssertWasNotCalled(dmRelationshipCreator => dmRelationshipCreator.CancelCreatedProperties());
            //---------------Execute Test ----------------------
            step1.UndoMoveOn();
            //---------------Test Result -----------------------
            relationshipCreator.AssertWasCalled(dmRelationshipCreator => dmRelationshipCreator.CancelCreatedProperties());
            //---------------Tear Down -------------------------       
        }
    }
}
