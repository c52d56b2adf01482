/*
 * NUnit tests for the second step of the create-relationship wizard. This step holds a foreign-key
 * checkbox and a cardinality combo box, and writes the user's choices into a shared
 * DMRelationshipCreator. Each test builds a fresh creator and step through a GetStep2 helper, then
 * drives the step in the order a wizard does: InitialiseStep, set the controls, CanMoveOn, MoveOn
 * and, in one case, UndoMoveOn. The creator is state shared by the step and the test. The out
 * overload of GetStep2 hands the creator back so assertions can check what MoveOn wrote into it
 * and what UndoMoveOn rolled back. Other tests cover constructor argument checks, defaults after
 * initialising, and which validation messages block moving on.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.UI.Classes;
using FireStarterModeller.UI.Relationship;
using Habanero.Base;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Util;
using NUnit.Framework;
using Control=System.Windows.Forms.Control;

namespace FireStarterModeller.Test.UI.Relationships
{
    /// <summary>
    /// Each test creates its own classes, creator and step as locals, so no wizard state is carried
    /// from one test to the next. The shared UI test utilities are prepared by the fixture-level
    /// and per-test setup hooks below.
    /// </summary>
    [TestFixture]
    public class TestCreateRelationshipWizardStep2
    {
        #region Setup and Teardown

        /// <summary>
        /// NUnit runs this before every test, so each test starts from the state that
        /// UITestUtils.SetupTest prepares.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            // Per-test preparation from the shared UI test utilities. It runs after the one-time
            // fixture setup.
            UITestUtils.SetupTest();
        }
        
        /// <summary>
        /// NUnit runs this once, before any test in the fixture and ahead of the first per-test
        /// SetUp.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // One-time setup from the shared UI test utilities. Every test relies on it, including
            // those that read GlobalUIRegistry.ControlFactory.
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Nothing to clean up per test, because everything a test builds is held in local
        /// variables.
        /// </summary>
        [TearDown]
        public void TearDownTest()
        {
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A null creator must make the constructor throw ArgumentNullException. If construction
        /// succeeds, Assert.Fail fails the test. An exception of any other type is not caught, so
        /// it also fails the test.
        /// </summary>
        [Test]
        public void Test_CreateStep_WithNullRelationship_ThrowsError()
        {
            //---------------Execute Test ----------------------
            try 
            {
                // The control factory is a real one, so only the null first argument can cause the
                // throw.
                new CreateRelationshipWizardStep2(null, GlobalUIRegistry.ControlFactory);
                // Reached only if the constructor returned normally. This line turns a missing
                // exception into a test failure.
                Assert.Fail("expected ArgumentNullException");
            }
                    //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                // Checks the standard .NET null-argument message and that ParamName names
                // "relationship". This ties the check to the constructor's first parameter.
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("relationship", ex.ParamName);
            }
        }
        /// <summary>
        /// Mirrors the previous test for the second argument: a valid saved class and creator,
        /// paired with a null control factory.
        /// </summary>
        [Test]
        public void Test_CreateStep_WithNullControlFactory_ThrowsError()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // The creator gets only a source class and no related class, because this test checks
            // argument validation alone.
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            //---------------Execute Test ----------------------
            try
            {
                // The creator is valid here, so the null factory is the only thing that can cause
                // the throw.
                new CreateRelationshipWizardStep2(relationshipCreator, null);
                Assert.Fail("expected ArgumentNullException");
            }
                    //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                StringAssert.Contains("Value cannot be null", ex.Message);
                // ParamName must be "controlFactory". A test only on the message would not show
                // which argument was rejected.
                StringAssert.Contains("controlFactory", ex.ParamName);
            }
        }

        /// <summary>
        /// A successful construction must expose the creator's relationship as the step's
        /// Relationship and set the step's header text.
        /// </summary>
        [Test]
        public void Test_CreateStep_WithRelationship_SetRelationship()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // A creator with only a source class is enough for construction. No related class is
            // needed for these assertions.
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            //---------------Execute Test ----------------------
            CreateRelationshipWizardStep2 createRelationshipWizardStep = new CreateRelationshipWizardStep2(relationshipCreator, Habanero.Faces.Base.GlobalUIRegistry.ControlFactory);
            //---------------Test Result -----------------------
            Assert.IsNotNull(createRelationshipWizardStep);
            // AreSame checks reference identity, so the step works on the very relationship object
            // the creator owns, and changes made through the step show up on the creator.
            Assert.AreSame(relationshipCreator.Relationship, createRelationshipWizardStep.Relationship);
            // The header text is compared exactly, so any wording change to the step's title must
            // be made here too.
            Assert.AreEqual("Step2: Select Create Foreign Key", createRelationshipWizardStep.HeaderText);
        }

        /// <summary>
        /// Construction alone, without InitialiseStep, must already add the step's child controls,
        /// five in all.
        /// </summary>
        [Test]
        public void Test_Construct_ShouldSetUpControlsOnStep()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // Only a source class is set. Building the controls does not need the related class
            // here.
            DMRelationshipCreator relationshipCreator = new DMRelationshipCreator(dmClass);
            //---------------Execute Test ----------------------
            CreateRelationshipWizardStep2 createRelationshipWizardStep = new CreateRelationshipWizardStep2(relationshipCreator, Habanero.Faces.Base.GlobalUIRegistry.ControlFactory);
            //---------------Test Result -----------------------
            Assert.AreEqual(5, createRelationshipWizardStep.Controls.Count);
        }
        #endregion

        #region Initialise Step Tests

        /// <summary>
        /// After InitialiseStep the combo box holds four items and has "OneToMany" selected. With
        /// these defaults CanMoveOn returns true, so a user can pass this step without touching
        /// anything.
        /// </summary>
        [Test]
        public void Test_InitialiseStep_ShouldDefaultControls()
        {
            //---------------Set up test pack-------------------
            CreateRelationshipWizardStep2 createRelationshipWizardStep = (CreateRelationshipWizardStep2)GetStep2();

            //---------------Execute Test ----------------------
            createRelationshipWizardStep.InitialiseStep();
            //---------------Test Result -----------------------
            Assert.AreEqual(4, createRelationshipWizardStep.CardinalityComboBox.Items.Count);
            // A selection must exist before it is compared, otherwise ToString on the next line
            // would throw instead of failing cleanly.
            Assert.IsNotNull(createRelationshipWizardStep.CardinalityComboBox.SelectedItem);
            // Items are compared through ToString because the combo box holds the cardinality
            // names as text.
            Assert.AreEqual("OneToMany", createRelationshipWizardStep.CardinalityComboBox.SelectedItem.ToString());
            // Declared only to receive the out message from CanMoveOn.
            string errMessage;
            // The error text is added to the failure message, so a failing run shows why the step
            // refused to move on.
            Assert.IsTrue(createRelationshipWizardStep.CanMoveOn(out errMessage), "Defaults All Relationship Props to Sensible Values " + errMessage);
        }

        /// <summary>
        /// After initialising, CreatedRelationship must be the same instance as Relationship, so
        /// code that reads the created relationship after this step gets the creator's object.
        /// </summary>
        [Test]
        public void Test_InitialiseStep_ShouldBeAbleToGetCreatedRelationship()
        {
            //---------------Set up test pack-------------------
            CreateRelationshipWizardStep2 createRelationshipWizardStep = (CreateRelationshipWizardStep2)GetStep2();

            //---------------Execute Test ----------------------
            createRelationshipWizardStep.InitialiseStep();
            //---------------Test Result -----------------------
            Assert.AreSame(createRelationshipWizardStep.Relationship, createRelationshipWizardStep.CreatedRelationship);
        }

        #endregion

        #region CanMoveBack Tests

        /// <summary>
        /// Moving back from this step is allowed even when InitialiseStep has not been called.
        /// </summary>
        [Test]
        public void Test_CanMoveBack_True()
        {
            //---------------Set up test pack-------------------
            IWizardStep createRelationshipWizardStep = GetStep2();

            //---------------Execute Test ----------------------
            bool result = createRelationshipWizardStep.CanMoveBack();
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        #endregion

        #region Public method and property Tests
        /// <summary>
        /// The step is not initialised until InitialiseStep is called. Once it runs, the
        /// foreign-key option defaults to on, both in MustCreateForeignKey and in the checkbox.
        /// </summary>
        [Test]
        public void Test_Initialise_ShouldSetUpCreateForeignKeyTrue()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // The out overload gives both classes saved object identities, the same setup the
            // CanCreateForeignKey tests below depend on.
            CreateRelationshipWizardStep2 createRelationshipWizardStep = (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);
            //---------------Assert Precondition----------------
            Assert.IsFalse(createRelationshipWizardStep.IsInitialised);
            //---------------Execute Test ----------------------
            createRelationshipWizardStep.InitialiseStep();
            //---------------Test Result -----------------------
            bool result = createRelationshipWizardStep.MustCreateForeignKey;
            // The default after initialising is to create a foreign key.
            Assert.IsTrue(result);
            // The checkbox must agree with MustCreateForeignKey, so what the user sees matches
            // what MoveOn would use.
            Assert.IsTrue(createRelationshipWizardStep.CreateFKCheckBox.Checked);
        }

        /// <summary>
        /// Unticking the checkbox after initialising must be reflected in MustCreateForeignKey
        /// straight away, before any MoveOn.
        /// </summary>
        [Test]
        public void Test_CreateFKCheckBox_False_ShouldSetCreateForeignKeyFalse()
        {
            //---------------Set up test pack-------------------
            CreateRelationshipWizardStep2 createRelationshipWizardStep = 
                (CreateRelationshipWizardStep2)GetStep2();
            // Initialising first puts the controls into their default, ticked state, so the change
            // to false below is a real change.
            createRelationshipWizardStep.InitialiseStep();
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.IsInitialised);
            //---------------Execute Test ----------------------
            createRelationshipWizardStep.CreateFKCheckBox.Checked = false;
            //---------------Test Result -----------------------
            bool result = createRelationshipWizardStep.MustCreateForeignKey;
            // MustCreateForeignKey must follow the checkbox once it is unticked.
            Assert.IsFalse(result);
            // Confirms the checkbox kept the value set, so the state read on the line above came
            // from it.
            Assert.IsFalse(createRelationshipWizardStep.CreateFKCheckBox.Checked);
        }
        /// <summary>
        /// Same setup as the previous test, but also checks that unticking the foreign-key option
        /// leaves the cardinality combo box enabled. A cardinality is still chosen when no foreign
        /// key is created.
        /// </summary>
        [Test]
        public void Test_CreateFKCheckBox_False_ShouldNotDisableCardinalityComboBox()
        {
            //---------------Set up test pack-------------------
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2();

            // The combo box is only populated and enabled after InitialiseStep, so this call must
            // come before the checks.
            createRelationshipWizardStep.InitialiseStep();
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.IsInitialised);
            //---------------Execute Test ----------------------
            createRelationshipWizardStep.CreateFKCheckBox.Checked = false;
            //---------------Test Result -----------------------
            bool result = createRelationshipWizardStep.MustCreateForeignKey;
            Assert.IsFalse(result);
            Assert.IsFalse(createRelationshipWizardStep.CreateFKCheckBox.Checked);
            // The combo box must stay usable whatever the checkbox state.
            Assert.IsTrue(createRelationshipWizardStep.CardinalityComboBox.Enabled);
        }

        /// <summary>
        /// When both classes have object identities, the creator reports CanCreateForeignKey as
        /// true. The checkbox is then enabled and the foreign-key option is on.
        /// </summary>
        [Test]
        public void Test_CreateFKCheckBoxEnabled_WhenCanCreateForeignKey_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // The out overload is needed so the precondition can read CanCreateForeignKey from the
            // same creator the step uses.
            CreateRelationshipWizardStep2 createRelationshipWizardStep = 
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);
            // The checkbox's enabled state is set up during InitialiseStep, so it is read only
            // after this call.
            createRelationshipWizardStep.InitialiseStep();
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.IsInitialised);
            // The precondition ties the expected result to the creator's CanCreateForeignKey
            // rather than to the step alone.
            Assert.IsTrue(relationshipCreator.CanCreateForeignKey);
            //---------------Execute Test ----------------------
            bool result = createRelationshipWizardStep.CreateFKCheckBox.Enabled;
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
            // An enabled checkbox also keeps its default on state.
            Assert.IsTrue(createRelationshipWizardStep.MustCreateForeignKey); 
        }

        /// <summary>
        /// Emptying the related class's object-identity properties makes CanCreateForeignKey false.
        /// After InitialiseStep the checkbox must then be disabled and MustCreateForeignKey must be
        /// false, even though the option otherwise defaults to on.
        /// </summary>
        [Test]
        public void Test_CreateFKCheckBoxEnabled_WhenCanCreateForeignKeyFalse_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // The out overload gives the related class an object identity whose property list can
            // be emptied below.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);

            //---------------Remove properties to make CanCreateForeignKey false--
            relationshipCreator.RelatedDMClass.ObjectIdentity.Properties.RemoveAll(delegate(DMProperty property) { return true; });

            // The properties are removed before InitialiseStep, so the step is set up against an
            // identity that has no properties.
            createRelationshipWizardStep.InitialiseStep();
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.IsInitialised);
            // Confirms the removal did make the creator unable to create a foreign key, so the
            // assertions below test that case.
            Assert.IsFalse(relationshipCreator.CanCreateForeignKey);
            //---------------Execute Test ----------------------
            bool result = createRelationshipWizardStep.CreateFKCheckBox.Enabled;
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
            // A disabled checkbox must not leave the foreign-key option on.
            Assert.IsFalse(createRelationshipWizardStep.MustCreateForeignKey);
        }

        /// <summary>
        /// InitialiseStep must create the cardinality combo box as an IComboBox with four entries.
        /// The assertion message counts one of them as blank, which leaves three cardinality
        /// choices.
        /// </summary>
        [Test]
        public void Test_InitialiseStep_ShouldCreateComboBox_WithCorrectOptions()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // The out variable is not inspected further in this test.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);

            //---------------Execute Test ----------------------
            createRelationshipWizardStep.InitialiseStep();
            //---------------Test Result -----------------------
            Assert.IsNotNull(createRelationshipWizardStep.CardinalityComboBox);
            // Checks the control through the Habanero.Faces IComboBox interface, not a
            // platform-specific type.
            Assert.IsInstanceOf(typeof(IComboBox), createRelationshipWizardStep.CardinalityComboBox);
            // Four items, one of them blank. The blank item is what a cleared selection
            // corresponds to.
            Assert.AreEqual(4, createRelationshipWizardStep.CardinalityComboBox.Items.Count, "This includes one blank item");
        }

        /// <summary>
        /// A ticked foreign-key option together with a selected cardinality is a valid state.
        /// CanMoveOn returns true, and the out error is an empty string rather than null.
        /// </summary>
        [Test]
        public void Test_CanMoveOn_WhenSelectedCreateFK_AndCardinalitySet_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // Both classes get object identities, so the foreign-key checkbox is enabled and
            // ticking it has effect.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);

            // The controls are set only after initialising, otherwise InitialiseStep would reset
            // them to their defaults.
            createRelationshipWizardStep.InitialiseStep();
            // Ticked explicitly so the test does not rely on the default value.
            createRelationshipWizardStep.CreateFKCheckBox.Checked = true;
            // Items are text, so selection uses the enum's name. Cardinality.OneToMany.ToString()
            // gives "OneToMany", which the precondition below checks.
            createRelationshipWizardStep.CardinalityComboBox.SelectedItem = Cardinality.OneToMany.ToString();
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.CreateFKCheckBox.Checked);
            // The combo box must be enabled, otherwise a selection made in code would not reflect
            // something a user could do.
            Assert.IsTrue(createRelationshipWizardStep.CardinalityComboBox.Enabled);
            // Confirms the selected item is the string "OneToMany", the form MoveOn later turns
            // into a RelationshipCardinality.
            Assert.AreEqual("OneToMany", createRelationshipWizardStep.CardinalityComboBox.SelectedItem);
            //---------------Execute Test ----------------------
            string error;
            // error receives the reason when the step refuses to move on.
            bool result = createRelationshipWizardStep.CanMoveOn(out error);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
            // On success the error is string.Empty, so callers can compare against empty without a
            // null check.
            Assert.AreEqual(string.Empty, error);
        }

        /// <summary>
        /// With no cardinality selected, CanMoveOn must refuse. This case also unticks the
        /// foreign-key option, and the fixed message explains the refusal.
        /// </summary>
        [Test]
        public void Test_CanMoveOn_WhenNotSelectedCreateFK_AndCardinalityNotSet_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // The out variable is unused here. Only the step's own state matters.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);

            // Initialising first, then overriding both defaults, puts the step into the invalid
            // state under test.
            createRelationshipWizardStep.InitialiseStep();
            // Unticked to show that turning off the foreign key does not make a missing
            // cardinality acceptable.
            createRelationshipWizardStep.CreateFKCheckBox.Checked = false;
            // Setting SelectedItem to null clears the selection, the same as no choice by the
            // user.
            createRelationshipWizardStep.CardinalityComboBox.SelectedItem = null;
            //---------------Assert Precondition----------------
            Assert.IsFalse(createRelationshipWizardStep.MustCreateForeignKey);
            // Confirms the combo box has nothing selected before validation runs.
            Assert.IsNull(createRelationshipWizardStep.CardinalityComboBox.SelectedItem);
            //---------------Execute Test ----------------------
            string error;
            // The result and error come from the same call. The message below is the one for a
            // missing cardinality.
            bool result = createRelationshipWizardStep.CanMoveOn(out error);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
            // The message is compared exactly, so changing its wording must be done in both
            // places.
            Assert.AreEqual("You cannot move on since no cardinality has been selected", error);
        }

        /// <summary>
        /// Same failure with the foreign-key option ticked. Together with the previous test this
        /// shows a cardinality is required whatever the checkbox says.
        /// </summary>
        [Test]
        public void Test_CanMoveOn_WhenSelectedCreateFK_AndCardinalityNotSet_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------

            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2();

            // Initialise first so the combo box exists and is enabled before its selection is
            // cleared.
            createRelationshipWizardStep.InitialiseStep();
            // Ticked to cover the other checkbox state from the previous test.
            createRelationshipWizardStep.CreateFKCheckBox.Checked = true;
            // Clearing the selection is the only invalid input in this case.
            createRelationshipWizardStep.CardinalityComboBox.SelectedItem = null;
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.CreateFKCheckBox.Checked);
            // Confirms the combo box is enabled, so an empty selection is the user's choice and
            // not a disabled control.
            Assert.IsTrue(createRelationshipWizardStep.CardinalityComboBox.Enabled);
            // No selection is present when CanMoveOn runs.
            Assert.IsNull(createRelationshipWizardStep.CardinalityComboBox.SelectedItem);
            //---------------Execute Test ----------------------
            string error;
            // Should fail for the missing cardinality alone.
            bool result = createRelationshipWizardStep.CanMoveOn(out error);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
            // The same message as the unticked case, so the checkbox does not change which error
            // is reported.
            Assert.AreEqual("You cannot move on since no cardinality has been selected", error);
        }

        /// <summary>
        /// MoveOn must copy the step's choices into the creator: the checkbox into
        /// MustCreateForeignKeyProp, and the selected text "OneToMany" into
        /// RelationshipCardinality.OneToMany.
        /// </summary>
        [Test]
        public void Test_MoveOn_ShouldSetSelectedCreateFK_AndCardinality()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // The out creator is where MoveOn's results are read from.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);
            // Initialise before setting controls so the values below are not overwritten.
            createRelationshipWizardStep.InitialiseStep();
            // The ticked state is expected to reach MustCreateForeignKeyProp.
            createRelationshipWizardStep.CreateFKCheckBox.Checked = true;
            // The selection is a string, so MoveOn must convert it into the
            // RelationshipCardinality enum.
            createRelationshipWizardStep.CardinalityComboBox.SelectedItem = Cardinality.OneToMany.ToString();
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.CreateFKCheckBox.Checked);
            // The combo box is enabled, so its selection counts as user input.
            Assert.IsTrue(createRelationshipWizardStep.CardinalityComboBox.Enabled);
            // The input MoveOn will convert is the text "OneToMany".
            Assert.AreEqual("OneToMany", createRelationshipWizardStep.CardinalityComboBox.SelectedItem);
            //---------------Execute Test ----------------------
            createRelationshipWizardStep.MoveOn();
            //---------------Test Result -----------------------

            Assert.IsTrue(relationshipCreator.MustCreateForeignKeyProp);
            // The text must map to the enum member of the same name.
            Assert.AreEqual(RelationshipCardinality.OneToMany, relationshipCreator.RelationshipCardinality);
        }

        /// <summary>
        /// The creator's cardinality is forced to OneToMany after "ManyToOne" is chosen in the
        /// combo box. The final assertion then proves MoveOn overwrote the creator's value from the
        /// UI instead of keeping what was already there.
        /// </summary>
        [Test]
        public void Test_MoveOn_ShouldSetSelectedCreateFK_AndCardinalitySetToManyToOne()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // The out creator is needed so its cardinality can be preset and checked afterwards.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);
            // Initialise first so the later control settings are not replaced by defaults.
            createRelationshipWizardStep.InitialiseStep();
            // Ticked so the foreign-key flag is also checked after MoveOn.
            createRelationshipWizardStep.CreateFKCheckBox.Checked = true;
            // The selection uses RelationshipCardinality's own name, "ManyToOne", matching the
            // text the combo box holds.
            createRelationshipWizardStep.CardinalityComboBox.SelectedItem = RelationshipCardinality.ManyToOne.ToString();
            // Set after the combo box selection so the creator and UI disagree before MoveOn. The
            // precondition at the end of the set-up confirms this.
            relationshipCreator.RelationshipCardinality = RelationshipCardinality.OneToMany;
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.CreateFKCheckBox.Checked);
            // Enabled combo box, so the selection is a valid user choice.
            Assert.IsTrue(createRelationshipWizardStep.CardinalityComboBox.Enabled);
            // The combo box holds the ManyToOne text before MoveOn.
            Assert.AreEqual(RelationshipCardinality.ManyToOne.ToString(), createRelationshipWizardStep.CardinalityComboBox.SelectedItem);
            // Proves the creator does not already hold ManyToOne, so a pass below can only come
            // from MoveOn.
            Assert.AreNotEqual(RelationshipCardinality.ManyToOne, relationshipCreator.RelationshipCardinality);
            //---------------Execute Test ----------------------
            createRelationshipWizardStep.MoveOn();
            //---------------Test Result -----------------------

            Assert.IsTrue(relationshipCreator.MustCreateForeignKeyProp);
            // After MoveOn the creator holds the UI's choice.
            Assert.AreEqual(RelationshipCardinality.ManyToOne, relationshipCreator.RelationshipCardinality);
        }

        /// <summary>
        /// Same overwrite check for OneToOne. The creator is preset to OneToMany, and MoveOn must
        /// replace it with the combo box's OneToOne.
        /// </summary>
        [Test]
        public void Test_MoveOn_WhenOneToOne_AndCardinalitySetToOneToOne()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // The out creator lets the test preset and then read the cardinality.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);
            // Initialise before setting controls.
            createRelationshipWizardStep.InitialiseStep();
            // Ticked so the foreign-key flag is checked too.
            createRelationshipWizardStep.CreateFKCheckBox.Checked = true;
            // Selects the "OneToOne" text in the combo box.
            createRelationshipWizardStep.CardinalityComboBox.SelectedItem = RelationshipCardinality.OneToOne.ToString();
            // Deliberately different from the UI selection, so the test can see MoveOn change it.
            relationshipCreator.RelationshipCardinality = RelationshipCardinality.OneToMany;
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.CreateFKCheckBox.Checked);
            // Enabled combo box, so the selection counts.
            Assert.IsTrue(createRelationshipWizardStep.CardinalityComboBox.Enabled);
            // UI holds OneToOne before MoveOn.
            Assert.AreEqual(RelationshipCardinality.OneToOne.ToString(), createRelationshipWizardStep.CardinalityComboBox.SelectedItem);
            // The creator does not yet hold OneToOne.
            Assert.AreNotEqual(RelationshipCardinality.OneToOne, relationshipCreator.RelationshipCardinality);
            //---------------Execute Test ----------------------
            createRelationshipWizardStep.MoveOn();
            //---------------Test Result -----------------------

            Assert.IsTrue(relationshipCreator.MustCreateForeignKeyProp);
            // MoveOn replaced the preset OneToMany with OneToOne.
            Assert.AreEqual(RelationshipCardinality.OneToOne, relationshipCreator.RelationshipCardinality);
        }

        /// <summary>
        /// Besides copying the flags, MoveOn must complete the relationship. It needs a related
        /// class, a name equal to the pluralised related class name, and exactly one relationship
        /// property.
        /// </summary>
        [Test]
        public void Test_MoveOn_WhenSelectedCreateFK_AndCardinalitySetMultiple_ShouldBeSetupRelationship()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // Both classes have object identities, so a foreign key can be created.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);
            // Initialise before setting controls.
            createRelationshipWizardStep.InitialiseStep();
            // Ticked, so MoveOn creates a foreign key.
            createRelationshipWizardStep.CreateFKCheckBox.Checked = true;
            // One-to-many selection drives the naming and property set-up checked below.
            createRelationshipWizardStep.CardinalityComboBox.SelectedItem = Cardinality.OneToMany.ToString();
            //---------------Assert Precondition----------------
            Assert.IsTrue(createRelationshipWizardStep.CreateFKCheckBox.Checked);
            // Enabled combo box.
            Assert.IsTrue(createRelationshipWizardStep.CardinalityComboBox.Enabled);
            // Confirms the text MoveOn will convert.
            Assert.AreEqual("OneToMany", createRelationshipWizardStep.CardinalityComboBox.SelectedItem);
            //---------------Execute Test ----------------------
            createRelationshipWizardStep.MoveOn();
            //---------------Test Result -----------------------

            Assert.IsTrue(relationshipCreator.MustCreateForeignKeyProp);
            // Same flag and cardinality copy as the earlier tests.
            Assert.AreEqual(RelationshipCardinality.OneToMany, relationshipCreator.RelationshipCardinality);
            // The relationship object is read from the creator after MoveOn to inspect what it
            // built.
            DMRelationship relationship = relationshipCreator.Relationship;
            // RelatedClass must be set before its name can be pluralised on the next line.
            Assert.IsNotNull(relationship.RelatedClass);
            // The expected name is derived with the same StringUtilities.Pluralize call on the
            // related class's ClassNameBO, so the test follows whatever that helper returns.
            Assert.AreEqual(StringUtilities.Pluralize(relationship.RelatedClass.ClassNameBO), relationship.RelationshipName);
            // Exactly one relationship property links the two classes after MoveOn.
            Assert.AreEqual(1, relationship.RelationshipProperties.Count);
        }

        #region UndoMoveOn Tests

        /// <summary>
        /// Full round trip: initialise, choose the foreign-key option and OneToMany, validate,
        /// MoveOn, then UndoMoveOn. MoveOn raises the related class's property count from 1 to 2
        /// and gives the relationship a name and one property. UndoMoveOn must reverse all three
        /// while keeping RelatedClass and ReverseRelationship set.
        /// </summary>
        [Test]
        public void Test_UndoMoveOn_WhenCreatedProps_ShouldCancelEditsOnRelationship()
        {
            //---------------Set up test pack-------------------
            DMRelationshipCreator relationshipCreator;
            // The out creator gives access to the relationship whose edits are undone.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);
            // Initialise before setting controls.
            createRelationshipWizardStep.InitialiseStep();
            // Ticked, so MoveOn adds a property to the related class that UndoMoveOn must remove.
            createRelationshipWizardStep.CreateFKCheckBox.Checked = true;
            // A valid cardinality, so CanMoveOn passes.
            createRelationshipWizardStep.CardinalityComboBox.SelectedItem = Cardinality.OneToMany.ToString();
            // Receives CanMoveOn's reason. It is checked in the precondition block.
            string errMessage;
            // The relationship reference is kept so its state can be compared before and after
            // UndoMoveOn.
            DMRelationship relationship = relationshipCreator.Relationship;
            // Cast to IDMClass to read Properties. The count is taken before MoveOn as the
            // baseline, 1.
            var relatedClass = (IDMClass)relationship.RelatedClass;
            // Baseline count that UndoMoveOn must restore.
            Assert.AreEqual(1, relatedClass.Properties.Count);
            // Validation runs before MoveOn, in the same order a wizard uses. The result is
            // asserted afterwards.
            bool canMoveOn = createRelationshipWizardStep.CanMoveOn(out errMessage);
            // Applies the choices, producing the edits that UndoMoveOn must cancel.
            createRelationshipWizardStep.MoveOn();
            //---------------Assert Precondition----------------
            Assert.IsTrue(canMoveOn, errMessage);
            // An empty error string confirms validation found nothing wrong.
            Assert.AreEqual(string.Empty, errMessage);
            // The foreign-key flag reached the creator.
            Assert.IsTrue(relationshipCreator.MustCreateForeignKeyProp);
            // The cardinality reached the creator.
            Assert.AreEqual(RelationshipCardinality.OneToMany, relationshipCreator.RelationshipCardinality);

            // The cast produced a class, so the property counts below are meaningful.
            Assert.IsNotNull(relatedClass);
            // MoveOn named the relationship from the pluralised related class name.
            Assert.AreEqual(StringUtilities.Pluralize(relatedClass.ClassNameBO), relationship.RelationshipName);
            // MoveOn created one relationship property.
            Assert.AreEqual(1, relationship.RelationshipProperties.Count);
            // The related class went from 1 property to 2, so MoveOn added one.
            Assert.AreEqual(2, relatedClass.Properties.Count);
            //---------------Execute Test ----------------------
            createRelationshipWizardStep.UndoMoveOn();
            //---------------Test Result -----------------------
            Assert.IsNotNull(relationship.ReverseRelationship);
            // UndoMoveOn keeps the related class link. Only what MoveOn added is rolled back.
            Assert.IsNotNull(relationship.RelatedClass);
            // After undo the name is null, not an empty string.
            Assert.IsNull(relationship.RelationshipName);
            // The relationship property MoveOn created is removed.
            Assert.AreEqual(0, relationship.RelationshipProperties.Count);
            // The related class is back to its baseline of one property.
            Assert.AreEqual(1, relatedClass.Properties.Count);
        }

        #endregion // UndoMoveOn Tests

        #endregion

        #region Public methods and properties

        /// <summary>
        /// Moving back from this step is allowed here as well. The step is built through the out
        /// overload, with both classes given object identities, and is never initialised.
        /// </summary>
        [Test]
        public void Test_CanMoveBack_ShouldReturnTrue()
        {
            //--------------- Set up test pack ------------------- 
            DMRelationshipCreator relationshipCreator;
            // The out variable is not read in this test.
            CreateRelationshipWizardStep2 createRelationshipWizardStep =
                (CreateRelationshipWizardStep2)GetStep2(out relationshipCreator);

            //--------------- Test Precondition -----------------

            //--------------- Execute Test ----------------------
            bool canMoveBack = createRelationshipWizardStep.CanMoveBack();
            createRelationshipWizardStep.CanMoveBack();
            //--------------- Test Result -----------------------
            Assert.IsTrue(canMoveBack); 
        }

        /// <summary>
        /// For a self-referencing relationship, where the related class is the source class itself,
        /// the step's private MessageLabel text must be empty after InitialiseStep.
        /// </summary>
        [Test]
        public void Test_InitialiseStep_WhenSelfReferencingRelationship_ShouldDisplayCorrectInformationLabel_()
        {
            //--------------- Set up test pack ------------------- 
            DMObjectIdentity objectIdentity = TestUtilsShared.CreateUnsavedValidObjectIdentityInfo();
            // The class is taken from the identity, so it has an object identity, as the
            // precondition checks.
            DMClass dmClass = objectIdentity.Class;
            // The creator starts from that class as its source.
            var relationshipCreator = new DMRelationshipCreator(dmClass);
            // Setting the related class to the same DMClass makes the relationship
            // self-referencing.
            relationshipCreator.RelatedDMClass = dmClass; 
            // The step is built directly, not through GetStep2, so that both ends are the same
            // class.
            var createRelationshipWizardStep = new CreateRelationshipWizardStep2(relationshipCreator, GlobalUIRegistry.ControlFactory); 

            //--------------- Test Precondition -----------------
            Assert.IsNotNull(dmClass.ObjectIdentity);

            //--------------- Execute Test ----------------------
            createRelationshipWizardStep.InitialiseStep();
            //--------------- Test Result -----------------------
            var messageLabelProperty =  ReflectionUtilities.GetPrivatePropertyValue(createRelationshipWizardStep, "MessageLabel");
            // MessageLabel is private, so it is read through reflection. Renaming it would break
            // this test only when it runs, not when it compiles.
            Assert.AreSame("", ((ILabel)messageLabelProperty).Text);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Builds an unsaved valid source class and an unsaved valid related class, gives each a
        /// saved object identity, and wires them into a new creator. The creator is returned
        /// through out so tests can preset it and read what MoveOn writes. The object identities
        /// are what the CanCreateForeignKey and property-count tests depend on.
        /// </summary>
        private static IWizardStep GetStep2(out DMRelationshipCreator relationshipCreator)
        {
            // Source class of the relationship.
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // Gives the source class a saved object identity.
            TestUtilsShared.CreateSavedObjectIdentityInfo(dmClass);
            // A second, separate class for the other end of the relationship.
            DMClass relatedDmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // The related class's identity is the one whose properties the CanCreateForeignKey
            // false test empties.
            TestUtilsShared.CreateSavedObjectIdentityInfo(relatedDmClass);
            // The object initializer sets RelatedDMClass before the step is constructed, so the
            // step has a related class from the start.
            relationshipCreator = new DMRelationshipCreator(dmClass) {RelatedDMClass = relatedDmClass};
            // Returned as IWizardStep. Callers cast to CreateRelationshipWizardStep2 to reach its
            // controls.
            return new CreateRelationshipWizardStep2(relationshipCreator, GlobalUIRegistry.ControlFactory);
        }

        /// <summary>
        /// A lighter variant. Neither class gets an object identity, and the creator is not handed
        /// back. It is used where only the step's own controls and results are checked.
        /// </summary>
        private static IWizardStep GetStep2()
        {
            // Source class with no object identity created here.
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // The related class is set in the initializer before the step is built, as in the
            // other overload.
            var relationshipCreator = new DMRelationshipCreator(dmClass) { RelatedDMClass = TestUtilsDMClass.CreateUnsavedValidDMClass() };
            // Returned as IWizardStep, like the other helper, so callers cast as needed.
            return new CreateRelationshipWizardStep2(relationshipCreator, GlobalUIRegistry.ControlFactory);
        }

        #endregion
    }



}
