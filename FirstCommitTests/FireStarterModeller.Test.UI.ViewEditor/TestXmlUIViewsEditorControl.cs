/*
 * NUnit tests for XmlUIViewsEditorControl, a Habanero control that wraps a single
 * UIViewsEditorControl and is enabled only while a DMClass is being edited. Most tests build the
 * control through CreateXmlUIViewsEditorControl, which takes the factory from GlobalUIRegistry,
 * pairs it with a FireStarterFormsControllerStub, and constructs the control on an STA thread.
 * Fixture and per-test setup go through UITestUtils, and that setup runs before any control is
 * created. One test swaps the inner editor for a Rhino Mocks stub to check that EditUIViews passes
 * on the class's UIViews collection. Two tests are ignored and only run by hand.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test;
using FireStarterModeller.Test.Logic;
using FireStarterModeller.UI;
using FireStarterModeller.UI.ViewEditor;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Test.Win;
using Rhino.Mocks;
using NUnit.Framework;

namespace FireStarterModeller.Test.UI.ViewEditor
{
    /// <summary>
    /// Tests hte XmlUIViewsEditorControl
    /// </summary>
    [TestFixture]
    public class TestXmlUIViewsEditorControl
    {
        /// <summary>
        /// Hands the one-time fixture setup to UITestUtils before any test in this class runs.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Per-test setup is handed to UITestUtils; the method is virtual so a derived fixture can
        /// extend it.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Reads the factory from GlobalUIRegistry at call time, so each test uses whichever
        /// factory the registry holds when it runs.
        /// </summary>
        private static IControlFactory GetControlFactory()
        {
            return GlobalUIRegistry.ControlFactory;
        }

        [Test]
        public void Test_Construct()
        {
            // The whole test runs on an STA thread because the control is built directly here
            // rather than through CreateXmlUIViewsEditorControl.
            new Habanero.Util.CrossThreadRunner().RunInSTA(delegate
            {
                //---------------Set up test pack-------------------
                IControlFactory controlFactory = GetControlFactory();
                IFireStarterFormsController formsController = new FireStarterFormsControllerStub((controlFactory));
                Assert.IsNotNull(controlFactory);

                //---------------Execute Test ----------------------
                var xmlUIViewsEditorControl = new XmlUIViewsEditorControl(controlFactory, formsController);

                //---------------Test Result -----------------------
                Assert.AreSame(controlFactory, xmlUIViewsEditorControl.ControlFactory);
                // AreSame requires the control to keep the exact instances it was given, not
                // copies.
                Assert.AreSame(formsController, xmlUIViewsEditorControl.FormsController);
                // These interface checks pin the contract callers rely on: the control can be used
                // as an IUIViewsEditor and hosted as an IControlHabanero.
                Assert.IsInstanceOf(typeof(IUIViewsEditor), xmlUIViewsEditorControl);
                Assert.IsInstanceOf(typeof(IControlHabanero), xmlUIViewsEditorControl);
            });
        }

        [Test]
        public void Test_Layout()
        {
            //---------------Set up test pack-------------------
            XmlUIViewsEditorControl xmlUIViewsEditorControl = CreateXmlUIViewsEditorControl();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, xmlUIViewsEditorControl.Controls.Count);
            // The wrapper must hold exactly one child, the UIViewsEditorControl at index 0; the
            // cast on the next line relies on this.
            Assert.IsInstanceOf(typeof(UIViewsEditorControl), xmlUIViewsEditorControl.Controls[0]);
            var uiViewsEditorControl = (UIViewsEditorControl) xmlUIViewsEditorControl.Controls[0];
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreSame(uiViewsEditorControl, xmlUIViewsEditorControl.UIViewsEditorControl);
            // Each part of the inner editor must already exist straight after construction, before
            // any class is edited.
            Assert.IsNotNull(uiViewsEditorControl.PreviewControl);
            Assert.IsNotNull(uiViewsEditorControl.PreviewFormButton);
            Assert.IsNotNull(uiViewsEditorControl.PreviewGridButton);
            Assert.IsNotNull(uiViewsEditorControl.SelectorControl);
            Assert.IsNotNull(uiViewsEditorControl.XMLEditorControl);
            Assert.IsNotNull(uiViewsEditorControl.DMClassToClassDefConverter);
            // The converter must be the concrete DMToEntityClassDefsConverter, not just any
            // converter.
            Assert.IsInstanceOf(typeof(DMToEntityClassDefsConverter), uiViewsEditorControl.DMClassToClassDefConverter);
            // A newly built control starts disabled because nothing is being edited yet.
            Assert.IsFalse(xmlUIViewsEditorControl.Enabled);
        }

        /// <summary>
        /// Passing null must leave the control disabled.
        /// </summary>
        [Test]
        public void Test_EditUIViews_WhenDMClassIsNull_ShouldDisable()
        {
            //---------------Set up test pack-------------------
            XmlUIViewsEditorControl xmlUIViewsEditorControl = CreateXmlUIViewsEditorControl();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            xmlUIViewsEditorControl.EditUIViews(null);
            //---------------Test Result -----------------------
            Assert.IsFalse(xmlUIViewsEditorControl.Enabled);
        }

        [Test]
        public void Test_EditUIViews_WhenDMClassIsNotNull_ShouldEnable()
        {
            //---------------Set up test pack-------------------
            XmlUIViewsEditorControl xmlUIViewsEditorControl = CreateXmlUIViewsEditorControl();
            // A class with one Guid property is enough to give EditUIViews a non-null DMClass.
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            //---------------Assert Precondition----------------
            Assert.IsFalse(xmlUIViewsEditorControl.Enabled);
            //---------------Execute Test ----------------------
            xmlUIViewsEditorControl.EditUIViews(dmClass);
            //---------------Test Result -----------------------
            Assert.IsTrue(xmlUIViewsEditorControl.Enabled);
        }

        /// <summary>
        /// Checks that disabling is more than the initial state: a control enabled by a real class
        /// must turn off again when null follows.
        /// </summary>
        [Test]
        public void Test_EditUIViews_WhenDMClassChangesToNull_ShouldDisable()
        {
            //---------------Set up test pack-------------------
            XmlUIViewsEditorControl xmlUIViewsEditorControl = CreateXmlUIViewsEditorControl();
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            //---------------Assert Precondition----------------
            xmlUIViewsEditorControl.EditUIViews(dmClass);
            Assert.IsTrue(xmlUIViewsEditorControl.Enabled);
            //---------------Execute Test ----------------------
            xmlUIViewsEditorControl.EditUIViews(null);
            //---------------Test Result -----------------------
            Assert.IsFalse(xmlUIViewsEditorControl.Enabled);
        }

        /// <summary>
        /// Is.Same in the final assertion requires the very dmClass.UIViews collection to be
        /// forwarded, not an equal copy.
        /// </summary>
        [Test]
        public void Test_EditUIViews_WhenDMClassNotNull_ShouldCallThroughToUIViewsEditorControl()
        {
            //---------------Set up test pack-------------------
            XmlUIViewsEditorControl xmlUIViewsEditorControl = CreateXmlUIViewsEditorControl();
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            // A Rhino Mocks stub replaces the inner editor through the settable
            // UIViewsEditorControl property, so the forwarded call can be checked without a real
            // control.
            var uiViewsEditorControl = MockRepository.GenerateStub<IUIViewsEditorControl>();
            xmlUIViewsEditorControl.UIViewsEditorControl = uiViewsEditorControl;
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            xmlUIViewsEditorControl.EditUIViews(dmClass);
            //---------------Test Result -----------------------
            uiViewsEditorControl.AssertWasCalled(control => control.EditUIViews(Arg<BusinessObjectCollection<UIView>>.Is.Same(dmClass.UIViews)));
        }

        /// <summary>
        /// Ignored in automated runs; when enabled it shows the control, editing a class with two
        /// views, in a form docked to fill, to be checked by eye.
        /// </summary>
        [Test]
        [Ignore("For visual testing purposes")]
        public void Test_Visually()
        {
            new Habanero.Util.CrossThreadRunner().RunInSTA(delegate
            {
                //---------------Set up test pack-------------------
                DMClass dmClass = TestUtilsLogic.CreateClassWithTwoUIViews();
                XmlUIViewsEditorControl xmlUIViewsEditorControl = CreateXmlUIViewsEditorControl();
                //---------------Assert Precondition----------------
                xmlUIViewsEditorControl.EditUIViews(dmClass);
                //---------------Execute Test ----------------------
                TestUtilsUI.ShowInVisualTestingForm(GetControlFactory(), xmlUIViewsEditorControl, DockStyle.Fill);
                //---------------Test Result -----------------------
            });
        }

        /// <summary>
        /// Ignored, so it does not run; it expects that clicking Apply Changes replaces the single
        /// UIView with a new instance that keeps the view name, one tab and one grid column.
        /// </summary>
        [Test]
        [Ignore("this is being replaced with Bobs new stuffs")]
        public void Test_SaveChangesButtonClick()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneUIView();
            XmlUIViewsEditorControl xmlUIViewsEditorControl = CreateXmlUIViewsEditorControl();
            xmlUIViewsEditorControl.EditUIViews(dmClass);

            Assert.AreEqual(1, dmClass.UIViews.Count);
            UIView uiViewBeforeSave = dmClass.UIViews[0];
            string viewNameBeforeSave = uiViewBeforeSave.ViewName;
            Assert.AreEqual(1, uiViewBeforeSave.UIFormInfo.UITabs.Count);
            Assert.AreEqual(1, uiViewBeforeSave.UIGridInfo.UIColumns.Count);

            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            xmlUIViewsEditorControl.UIViewsEditorControl.ApplyChangesButton.PerformClick();
            //---------------Test Result -----------------------
            Assert.AreEqual(1, dmClass.UIViews.Count);
            UIView uiViewAfterSave = dmClass.UIViews[0];
            Assert.AreNotSame(uiViewBeforeSave, uiViewAfterSave);
            Assert.AreEqual(viewNameBeforeSave, uiViewAfterSave.ViewName);
            Assert.AreEqual(1, uiViewAfterSave.UIFormInfo.UITabs.Count);
            Assert.AreEqual(1, uiViewAfterSave.UIGridInfo.UIColumns.Count);
            // Both the selector and the XML editor must move to the rebuilt view; otherwise they
            // would still point at the discarded instance.
            Assert.AreSame(xmlUIViewsEditorControl.UIViewSelectorControl.SelectedUIView, uiViewAfterSave);
            Assert.AreSame(xmlUIViewsEditorControl.UIXmlEditorControl.CurrentUIView, uiViewAfterSave);
        }

      

        /// <summary>
        /// Builds the control on an STA thread through CrossThreadRunner.RunInSTA and returns the
        /// instance to the calling thread; the forms controller is a stub made from the same
        /// factory.
        /// </summary>
        private static XmlUIViewsEditorControl CreateXmlUIViewsEditorControl()
        {
            IControlFactory controlFactory = GetControlFactory();
            IFireStarterFormsController formsController = new FireStarterFormsControllerStub(controlFactory);
            var uiViewsEditorControl = new Habanero.Util.CrossThreadRunner().RunInSTA(
                () => new XmlUIViewsEditorControl(controlFactory, formsController));
            return uiViewsEditorControl;
        }
    }
}
