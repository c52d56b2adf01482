/*
 * Exercises DMClassEditorControl built from a Windows control factory. The tests check its
 * construction, its nested layout and the fields of its detail panel. They also check how
 * assigning BusinessObject spreads to the detail panel info, to the SuperClassControl's SubClass
 * and to the Assembly relationship combo. Every test builds its own editor, after UITestUtils has
 * prepared the fixture once and each test again. Business objects come either from the shared test
 * utilities, whose Solution and Assembly the tests read, or from a bare new DMClass where only
 * reference passing is checked.
 */
using System;
using System.Windows.Forms;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using FireStarterModeller.Test.BO;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI
{
    /// <summary>
    /// Tests the DMClassEditorControl class
    /// </summary>
    [TestFixture]
    public class TestDMClassEditorControl
    {
        /// <summary>
        /// Runs once before any test in the fixture and hands the shared UI setup to UITestUtils.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }
        /// <summary>
        /// Runs before every test; it is virtual so a derived fixture can extend the per-test
        /// setup.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Each test builds its editor through this, which gives real WinForms controls that the
        /// layout test can walk as Control children.
        /// </summary>
        private static IControlFactory CreateControlFactory()
        {
            return new ControlFactoryWin();
        }

        [Test]
        public void Test_Construct()
        {
            //---------------Set up test pack-------------------
            IControlFactory controlFactory = CreateControlFactory();
            Assert.IsNotNull(controlFactory);
            //---------------Execute Test ----------------------
            DMClassEditorControl control = new DMClassEditorControl(controlFactory);
            //---------------Test Result -----------------------
            Assert.AreSame(controlFactory, control.ControlFactory);
            // The constructor alone must build both the detail panel info and the superclass
            // control, because later tests read them before any business object is set.
            Assert.IsNotNull(control.DetailPanelInfo);
            Assert.IsNotNull(control.SuperClassControl);
            //---------------Tear Down -------------------------          
        }
        /// <summary>
        /// Walks the control tree: the editor holds one panel, whose first child is a group box
        /// wrapping the detail panel and whose second child is a group box wrapping the superclass
        /// control. Children are reached by index, so changing the order in which the editor adds
        /// them breaks this test.
        /// </summary>
        [Test]
        public void Test_Layout()
        {
            //---------------Set up test pack-------------------
            IControlFactory controlFactory = CreateControlFactory();
            Assert.IsNotNull(controlFactory);
            //---------------Execute Test ----------------------
            DMClassEditorControl control = new DMClassEditorControl(controlFactory);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, control.Controls.Count);
            Control panel = control.Controls[0];
            Assert.IsInstanceOf(typeof(IPanel), panel);
            // Exactly two children are required; a third group box fails here even if the first
            // two still match.
            Assert.AreEqual(2, panel.Controls.Count);

            Control detailsGB = panel.Controls[0];
            Assert.IsInstanceOf(typeof(IGroupBox), detailsGB);
            Control mainPanel = detailsGB.Controls[0];
            Assert.IsInstanceOf(typeof(IPanel), mainPanel);
            // Reference equality ties the panel found in the tree to the one exposed through
            // DetailPanelInfo, so the exposed info is the one whose controls are actually shown.
            Assert.AreSame(control.DetailPanelInfo.Panel, mainPanel);

            Control superClassGB = panel.Controls[1];
            Assert.IsInstanceOf(typeof(IGroupBox), superClassGB);
            Control superClassControl = superClassGB.Controls[0];
            Assert.IsInstanceOf(typeof(SuperClassControl), superClassControl);
            // In the same way, the SuperClassControl property must be the very instance placed in
            // the second group box.
            Assert.AreSame(control.SuperClassControl, superClassControl);
            //---------------Tear Down -------------------------          
        }

        /// <summary>
        /// Checks the field set of the detail panel: seven fields in all, with the three named here
        /// mapped to text boxes; the other four are only counted.
        /// </summary>
        [Test]
        public void Test_DetailPanelLayout()
        {
            //---------------Set up test pack-------------------
            DMClassEditorControl myControl = new DMClassEditorControl(CreateControlFactory());
            IPanelInfo myDetailsPanelInfo = myControl.DetailPanelInfo;
            //---------------Assert Precondition----------------
            Assert.IsNotNull(myDetailsPanelInfo);
            PanelInfo.FieldInfoCollection fieldInfos = myDetailsPanelInfo.FieldInfos;
            Assert.IsNotNull(fieldInfos);
            // Adding a field to or removing one from the editor's panel definition changes this
            // count.
            Assert.AreEqual(7, fieldInfos.Count);
            //---------------Execute Test ----------------------
            Assert.IsInstanceOf(typeof (ITextBox), fieldInfos["ClassNameBO"].ControlMapper.Control);
            Assert.IsInstanceOf(typeof(ITextBox), fieldInfos["MappedTableName"].ControlMapper.Control);
            Assert.IsInstanceOf(typeof(ITextBox), fieldInfos["DisplayName"].ControlMapper.Control);
        }

        /// <summary>
        /// The Assembly field is disabled right after construction, with no business object
        /// assigned yet.
        /// </summary>
        [Test]
        public void Test_AssemblyCombo_ShouldBeDisabled()
        {
            //---------------Set up test pack-------------------
            DMClassEditorControl myControl = new DMClassEditorControl(CreateControlFactory());
            IPanelInfo myDetailsPanelInfo = myControl.DetailPanelInfo;
            // The Assembly field is found by name in the panel's field collection; its input
            // control is the combo that a later test casts to IComboBox.
            PanelInfo.FieldInfo fieldMapper = myDetailsPanelInfo.FieldInfos["Assembly"];
            //---------------Assert Precondition----------------
            Assert.IsNotNull(fieldMapper);
            //---------------Execute Test ----------------------

            //---------------Test Result -----------------------
            Assert.IsFalse(fieldMapper.InputControl.Enabled);
        }

        /// <summary>
        /// Shows the Assembly combo being filled from the class's solution. After the alternate
        /// assembly is added, assigning the class fills the relationship mapper with both
        /// assemblies, and the combo lists exactly those two.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSet_ThenAssemblyControlMapper_ShouldHaveCorrectBusinessObjectCollection()
        {
            //---------------Set up test pack-------------------
            DMClass defaultDMCLass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMSolution dmSolution = (DMSolution) defaultDMCLass.Solution;
            DMAssembly alternateAssembly = dmSolution.CreateAssembly(TestUtilsShared.GetRandomString());
            DMClassEditorControl control = new DMClassEditorControl(CreateControlFactory());
            // The alternate is the only assembly created here, so a count of 2 means the class's
            // solution started with exactly one assembly, the class's own.
            Assert.AreEqual(2, dmSolution.Assemblies.Count);
            //---------------Execute Test ----------------------
            control.BusinessObject = defaultDMCLass;
            //---------------Test Result -----------------------
            IPanelInfo myDetailsPanelInfo = control.DetailPanelInfo;
            // The cast requires the Assembly field to be bound through a
            // RelationshipComboBoxMapper; a different mapper type throws InvalidCastException
            // here.
            RelationshipComboBoxMapper controlMapper =
                (RelationshipComboBoxMapper) myDetailsPanelInfo.FieldInfos["Assembly"].ControlMapper;
            IBusinessObjectCollection boCol = controlMapper.BusinessObjectCollection;
            Assert.IsNotNull(boCol);
            Assert.AreEqual(2, boCol.Count);
            IListControlObjectCollection ctlCol = controlMapper.Control.Items;
            Assert.IsTrue(ctlCol.Contains(defaultDMCLass.Assembly), "Should contiain the default assembly");
            Assert.IsTrue(ctlCol.Contains(alternateAssembly), "Should contiain the alternate assembly");
            // The item count equals the collection size, so no empty entry is added and only an
            // existing assembly can be picked.
            Assert.AreEqual(2, ctlCol.Count, "Should not have a blank item");
        }

        /// <summary>
        /// Assigning a second class after a first must replace the editor's business object. The
        /// second class is created inside the alternate assembly, so the two classes also differ in
        /// assembly.
        /// </summary>
        [Test]
        public void Test_ReSetBusinessObject_ShouldHaveNewBO()
        {
            //---------------Set up test pack-------------------
            DMClass defaultDMClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMSolution dmSolution = (DMSolution)defaultDMClass.Solution;
            DMAssembly alternateAssembly = dmSolution.CreateAssembly(TestUtilsShared.GetRandomString());
            DMClassEditorControl control = new DMClassEditorControl(CreateControlFactory());
            control.BusinessObject = defaultDMClass;
            DMClass dmClass = alternateAssembly.Classes.CreateBusinessObject();
            // Confirms that the first assignment took hold, so the later assertion reflects a real
            // switch.
            Assert.AreSame(defaultDMClass, control.BusinessObject);
            //---------------Execute Test ----------------------
            control.BusinessObject = dmClass;
            //---------------Test Result -----------------------
            Assert.AreSame(dmClass, control.BusinessObject);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Clearing the business object leaves the Assembly mapper's collection and the combo items
        /// as they were. Both still hold the two assemblies from the earlier solution, and still no
        /// empty entry appears.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSetToNull_ThenAssemblyControlMapper_ShouldHaveCorrectBusinessObjectCollection()
        {
            //---------------Set up test pack-------------------
            DMClass defaultDMClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMSolution dmSolution = (DMSolution)defaultDMClass.Solution;
               DMAssembly alternateAssembly = dmSolution.CreateAssembly(TestUtilsShared.GetRandomString());
            DMClassEditorControl control = new DMClassEditorControl(CreateControlFactory());
            control.BusinessObject = defaultDMClass;
            Assert.AreEqual(2, dmSolution.Assemblies.Count);
            IPanelInfo myDetailsPanelInfo = control.DetailPanelInfo;
            // The mapper reference is taken before clearing and its collection is read again
            // afterwards, so both sets of assertions concern one mapper instance.
            RelationshipComboBoxMapper controlMapper =
                (RelationshipComboBoxMapper) myDetailsPanelInfo.FieldInfos["Assembly"].ControlMapper;
            IBusinessObjectCollection boCol = controlMapper.BusinessObjectCollection;
            Assert.IsNotNull(boCol);
            Assert.AreEqual(2, boCol.Count);
            Assert.AreEqual(2, controlMapper.Control.Items.Count);
            //---------------Execute Test ----------------------
            control.BusinessObject = null;
            //---------------Test Result -----------------------
            boCol = controlMapper.BusinessObjectCollection;
            Assert.IsNotNull(boCol);
            // The count stays at 2 after null is assigned, so the collection is not emptied.
            Assert.AreEqual(2, boCol.Count);
            Assert.AreEqual(2, controlMapper.Control.Items.Count, "Should not have a blank item");
        }

        /// <summary>
        /// The assignment must be forwarded to the detail panel info by reference.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSet_ShouldBeSetOnDetailPanelInfo()
        {
            //--------------- Setup ------------------
            DMClassEditorControl uiClassEditor = new DMClassEditorControl(CreateControlFactory());
            DMClass dmClass = new DMClass();
            // Before any assignment, the editor and its detail panel info report equal business
            // objects, so the pass-through holds from construction.
            Assert.AreEqual(uiClassEditor.BusinessObject, uiClassEditor.DetailPanelInfo.BusinessObject);
            //--------------- Execute Test ------------------        
            uiClassEditor.BusinessObject = dmClass;
            //--------------- Test Result -----------------
            Assert.AreSame(dmClass, uiClassEditor.BusinessObject);
            Assert.AreSame(dmClass, uiClassEditor.DetailPanelInfo.BusinessObject);
        }

        /// <summary>
        /// Null is forwarded too, which clears the detail panel info's business object instead of
        /// keeping the previous class.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSetToNull_ShouldBeSetOnDetailPanelInfo()
        {
            //--------------- Setup ------------------                   
            DMClassEditorControl uiClassEditor = new DMClassEditorControl(CreateControlFactory());
            DMClass dmClass = new DMClass();
            uiClassEditor.BusinessObject = dmClass;
            //--------------- Assert Preconditions ------------------                   
            Assert.AreSame(dmClass, uiClassEditor.BusinessObject);
            Assert.AreSame(dmClass, uiClassEditor.DetailPanelInfo.BusinessObject);
            //--------------- Execute Test ------------------        
            uiClassEditor.BusinessObject = null;
            //--------------- Test Result -----------------
            Assert.IsNull(uiClassEditor.BusinessObject);
            Assert.IsNull(uiClassEditor.DetailPanelInfo.BusinessObject);
        }

        /// <summary>
        /// The superclass control receives the assigned class as its SubClass, compared by
        /// reference.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSet_ShouldSetOnSuperClassControl()
        {
            //--------------- Setup ------------------
            DMClassEditorControl uiClassEditor = new DMClassEditorControl(CreateControlFactory());
            DMClass dmClass = new DMClass();
            // This precondition compares against the detail panel info, not the superclass
            // control, whose SubClass is checked only after assignment.
            Assert.AreEqual(uiClassEditor.BusinessObject, uiClassEditor.DetailPanelInfo.BusinessObject);
            //--------------- Execute Test ------------------        
            uiClassEditor.BusinessObject = dmClass;
            //--------------- Test Result -----------------
            Assert.AreSame(dmClass, uiClassEditor.BusinessObject);
            Assert.AreSame(dmClass, uiClassEditor.SuperClassControl.SubClass);
        }

        /// <summary>
        /// Setting null must reach the superclass control as well and clear its SubClass.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSetToNull_ShouldSetNullOnSuperClassControl()
        {
            //--------------- Setup ------------------                   
            DMClassEditorControl uiClassEditor = new DMClassEditorControl(CreateControlFactory());
            DMClass dmClass = new DMClass();
            uiClassEditor.BusinessObject = dmClass;
            //--------------- Assert Preconditions ------------------                   
            Assert.AreSame(dmClass, uiClassEditor.BusinessObject);
            Assert.AreSame(dmClass, uiClassEditor.SuperClassControl.SubClass);
            //--------------- Execute Test ------------------        
            uiClassEditor.BusinessObject = null;
            //--------------- Test Result -----------------
            Assert.IsNull(uiClassEditor.BusinessObject);
            Assert.IsNull(uiClassEditor.SuperClassControl.SubClass);
        }

        /// <summary>
        /// A Windows factory variant whose CreateWizardForm returns a Rhino Mocks stub instead of a
        /// real form.
        /// </summary>
        private class ControlFactoryStub : ControlFactoryWin
        {
            public override IWizardForm CreateWizardForm(IWizardController wizardController)
            {
                return MockRepository.GenerateStub<IWizardForm>();
            }
        }

        /// <summary>
        /// Ignored. When run, it reads the error text of the ClassNameBO input control from its
        /// mapper's ErrorProvider, with a new DMClass as the business object, and expects no text
        /// before DisplayErrors and some text after it.
        /// </summary>
        [Test, Ignore("Changing how this works")]
        public void Test_DisplayErrors()
        {
            //---------------Set up test pack-------------------
            DMClassEditorControl classEditor = new DMClassEditorControl(CreateControlFactory());
            DMClass bo = new DMClass();
            classEditor.BusinessObject = bo;
            PanelInfo.FieldInfo mapper = classEditor.DetailPanelInfo.FieldInfos["ClassNameBO"];
            //---------------Assert Precondition----------------
            Assert.IsFalse(mapper.ControlMapper.ErrorProvider.GetError(mapper.InputControl).Length > 0);
            //---------------Execute Test ----------------------
            classEditor.DisplayErrors();
            //---------------Test Result -----------------------
            Assert.IsTrue(mapper.ControlMapper.ErrorProvider.GetError(mapper.InputControl).Length > 0);
            //---------------Tear Down -------------------------          
        }
        /// <summary>
        /// Ignored. It relies on DisplayErrors first putting an error on ClassNameBO, then expects
        /// ClearErrors to leave the error text empty.
        /// </summary>
        [Test]
        [Ignore("Changing how this works")]
        public void Test_ClearErrors()
        {
            //---------------Set up test pack-------------------
            DMClassEditorControl classEditor = new DMClassEditorControl(CreateControlFactory());
            DMClass bo = new DMClass();
            classEditor.BusinessObject = bo;
            PanelInfo.FieldInfo mapper = classEditor.DetailPanelInfo.FieldInfos["ClassNameBO"];
            classEditor.DisplayErrors();
            //---------------Assert Precondition----------------
            Assert.IsTrue(mapper.ControlMapper.ErrorProvider.GetError(mapper.InputControl).Length > 0);
            //---------------Execute Test ----------------------
            classEditor.ClearErrors();
            //---------------Test Result -----------------------
            Assert.IsFalse(mapper.ControlMapper.ErrorProvider.GetError(mapper.InputControl).Length > 0);
            //---------------Tear Down -------------------------          
        }

        /// <summary>
        /// Assigning a valid class must select that class's own assembly in the Assembly combo,
        /// compared by reference.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSet_ShouldSetAssembliesComboSelectedItem()
        {
            //---------------Set up test pack-------------------
            DMClassEditorControl classEditor = new DMClassEditorControl(CreateControlFactory());
            IComboBox assemblyComboBox = 
                (IComboBox) classEditor.DetailPanelInfo.FieldInfos["Assembly"].InputControl;
            //Make sure business object assembly combobox selecteditem is the same as businessobject.assembly after BO has been set
            DMClass bo = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMAssembly classAssembly = bo.Assembly;
            Assert.IsNotNull(classAssembly);
            // Precondition: before assignment the combo does not already show the class's
            // assembly, so the final check proves that the selection came from the assignment.
            Assert.AreNotSame(classAssembly, assemblyComboBox.SelectedItem);
            //---------------Execute Test ----------------------
            classEditor.BusinessObject = bo;
            //---------------Test Result -----------------------
            Assert.GreaterOrEqual(assemblyComboBox.Items.Count, 2);
            Assert.IsNotNull(assemblyComboBox.SelectedItem);
            // AreSame compares references, so the selected item must be the very DMAssembly object
            // held by the class, not an equal copy.
            Assert.AreSame(classAssembly, assemblyComboBox.SelectedItem);

        }
    }
}
