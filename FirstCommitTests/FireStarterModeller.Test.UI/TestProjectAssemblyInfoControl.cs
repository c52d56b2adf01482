/*
 * Exercises ProjectAssemblyInfoControl, built from whatever factory GlobalUIRegistry holds when
 * the tests run. The tests check that BusinessObject passes an assigned DMAssembly through to
 * BusObjectPanelBuilderInfo. They also check that ClearErrors removes the error text that
 * DisplayErrors put on the Name field of a new DMAssembly. The layout test and the test covering
 * DisplayErrors alone are ignored.
 */
using System;
using System.Linq;
using FireStarterModeller.UI;
using NUnit.Framework;
using Habanero.Faces.Base;
using FireStarterModeller.BO;
using Habanero.Base;

namespace FireStarterModeller.Test.UI
{
    /// <summary>
    /// Test that ProjectAssemblyInfo performs as expected
    /// </summary>
    [TestFixture]
    public class TestProjectAssemblyInfoControl
    {
        /// <summary>
        /// Once-per-fixture UI setup through UITestUtils, run before any control is built.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Unlike the other fixtures, this one reads the factory from the global registry instead
        /// of creating a new ControlFactoryWin, so the tests use whatever factory is registered
        /// there.
        /// </summary>
        private static IControlFactory GetControlFactory()
        {
            return GlobalUIRegistry.ControlFactory;
        }

        /// <summary>
        /// Ignored. When run, it expects a single child control and exactly one Name field shown as
        /// a text box.
        /// </summary>
        [Test]
        [Ignore("Changing how this works")]
        public void TestLayout()
        {
            ProjectAssemblyInfoControl paControl = new ProjectAssemblyInfoControl(GetControlFactory());
            Assert.AreEqual(1, paControl.Controls.Count);
            IPanelInfo panelInfo = paControl.BusObjectPanelBuilderInfo;
            Assert.IsNotNull(panelInfo);
            PanelInfo.FieldInfoCollection fieldInfos = panelInfo.FieldInfos;
            Assert.IsNotNull(fieldInfos);
            Assert.AreEqual(1, fieldInfos.Count);
            Assert.IsInstanceOf(typeof(ITextBox), fieldInfos["Name"].ControlMapper.Control);
        }

        /// <summary>
        /// The control's BusinessObject and that of its panel info stay equal both before and after
        /// a DMAssembly is assigned.
        /// </summary>
        [Test]
        public void TestBusinessObjectIsSameAsOneInPanelInfo()
        {
            ProjectAssemblyInfoControl paControl = new ProjectAssemblyInfoControl(GetControlFactory());
            Assert.AreEqual(paControl.BusinessObject, paControl.BusObjectPanelBuilderInfo.BusinessObject);
            //--------------- Execute Test ------------------        
            DMAssembly dmAssembly = new DMAssembly();
            paControl.BusinessObject = dmAssembly;
            //--------------- Test Result -----------------
            Assert.AreEqual(dmAssembly, paControl.BusinessObject);
            Assert.AreEqual(dmAssembly, paControl.BusObjectPanelBuilderInfo.BusinessObject);
        }

        /// <summary>
        /// Ignored. When run, it expects the Name field of a new DMAssembly to gain error text only
        /// once DisplayErrors runs.
        /// </summary>
        [Test, Ignore("Changing the way this behaves")]
        public void Test_DisplayErrors()
        {
            //---------------Set up test pack-------------------
            ProjectAssemblyInfoControl editorControl = new ProjectAssemblyInfoControl(GetControlFactory());
            DMAssembly bo = new DMAssembly();
            editorControl.BusinessObject = bo;
            PanelInfo.FieldInfo field = editorControl.BusObjectPanelBuilderInfo.FieldInfos["Name"];
            //---------------Assert Precondition----------------
            Assert.IsFalse(field.ControlMapper.ErrorProvider.GetError(field.InputControl).Length > 0);
            //---------------Execute Test ----------------------
            editorControl.DisplayErrors();
            //---------------Test Result -----------------------
            Assert.IsTrue(field.ControlMapper.ErrorProvider.GetError(field.InputControl).Length > 0);
            //---------------Tear Down -------------------------          
        }
        /// <summary>
        /// Not ignored, yet it relies on DisplayErrors: if DisplayErrors puts no error on the Name
        /// field, the precondition assertion fails before ClearErrors is reached.
        /// </summary>
        [Test]
        public void Test_ClearErrors()
        {
            //---------------Set up test pack-------------------
            ProjectAssemblyInfoControl editorControl = new ProjectAssemblyInfoControl(GetControlFactory());
            DMAssembly bo = new DMAssembly();
            editorControl.BusinessObject = bo;
            // The error text is read from the field mapper's ErrorProvider for its input control,
            // so DisplayErrors and ClearErrors must both act on that provider.
            PanelInfo.FieldInfo field = editorControl.BusObjectPanelBuilderInfo.FieldInfos["Name"];
            editorControl.DisplayErrors();
            //---------------Assert Precondition----------------
            Assert.IsTrue(field.ControlMapper.ErrorProvider.GetError(field.InputControl).Length > 0);
            //---------------Execute Test ----------------------
            editorControl.ClearErrors();
            //---------------Test Result -----------------------
            Assert.IsFalse(field.ControlMapper.ErrorProvider.GetError(field.InputControl).Length > 0);
            //---------------Tear Down -------------------------          
        }
    }
}
