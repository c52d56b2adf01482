/*
 * Exercises DMPropRuleControl built from a Windows control factory. The tests check that a null
 * factory is rejected with ArgumentNullException naming controlFactory, and that BusinessObject
 * and Property read and write the same DMProperty reference. They also check that assigning a
 * property gives the inner PropRuleParameterControl a non-null business object. Finally, the
 * control must be disabled until a property is set and disabled again when the property is
 * cleared. Properties come from a saved class with props built by the shared test utilities.
 */
using System;
using Habanero.Base;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using FireStarterModeller.Test;

using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI
{
    /// <summary>
    /// Tests the PropertyRuleControl class
    /// </summary>
    [TestFixture]
    public class TestDMPropRuleControl
    {
        /// <summary>
        /// Once-per-fixture UI setup, shared through UITestUtils with the other UI fixtures.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }
        /// <summary>
        /// Per-test setup; it is virtual so derived fixtures can extend it.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        [Test]
        public void Test_CreateControl_NullFactory_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            try
            {
                // Assert.Fail sits inside the try, so the test fails if construction succeeds. The
                // catch accepts only ArgumentNullException, so any other exception escapes and
                // also fails the test.
                new DMPropRuleControl(null);
                Assert.Fail("expected ArgumentNullException");
            }
                //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                // Matches the framework's default ArgumentNullException message text, while
                // ParamName must name the constructor parameter.
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("controlFactory", ex.ParamName);
            }
        }

        [Test]
        public void TestSetBusinessObject_SetsProperty()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty dmProperty = TestUtilsShared.CreateSavedDMProperty(dmClass);
            DMPropRuleControl control = new DMPropRuleControl(new ControlFactoryWin());
            //---------------Execute Test ----------------------
            control.BusinessObject = dmProperty;
            //---------------Test Result -----------------------
            Assert.AreSame(dmProperty, control.Property);
            Assert.AreSame(dmProperty, control.BusinessObject);
            //---------------Tear Down -------------------------          
        }
        /// <summary>
        /// Setting the property must reach the nested PropRuleParameterControl, which starts with
        /// no business object. Only a non-null value is asserted, not which object it received.
        /// </summary>
        [Test]
        public void TestSetBusinessObject_SetsPropRuleParametersPropertyRule()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty dmProperty = TestUtilsShared.CreateSavedDMProperty(dmClass);
            DMPropRuleControl control = new DMPropRuleControl(new ControlFactoryWin());
            Assert.IsNull(control.BusinessObject);
            Assert.IsNull(control.PropRuleParameterControl.BusinessObject);
            //---------------Execute Test ----------------------
            control.BusinessObject = dmProperty;
            //---------------Test Result -----------------------
            Assert.AreSame(dmProperty, control.Property);
            Assert.AreSame(dmProperty, control.BusinessObject);
            Assert.IsNotNull(control.PropRuleParameterControl.BusinessObject);
                //Make sure the property rule was set as the business object in the PropRuleParameterControl
            //---------------Tear Down -------------------------          
        }
        /// <summary>
        /// Writing through Property instead of BusinessObject gives the same result, so the two
        /// members expose one stored value.
        /// </summary>
        [Test]
        public void TestSetBusinessObjectDMProp()
        {
            //---------------Set up test pack-------------------
            DMClass dm = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty dmProp = TestUtilsShared.CreateSavedDMProperty(dm);
            DMPropRuleControl control = new DMPropRuleControl(new ControlFactoryWin());
            //---------------Execute Test ----------------------
            control.Property = dmProp;
            //---------------Test Result -----------------------
            Assert.AreSame(dmProp, control.Property);
            Assert.AreSame(dmProp, control.BusinessObject);
            //---------------Tear Down -------------------------          
        }

        /// <summary>
        /// A newly built control is disabled before any property is assigned.
        /// </summary>
        [Test]
        public void TestDisabledAtCreation()
        {
            //---------------Set up test pack-------------------
            DMPropRuleControl panel = new DMPropRuleControl(new ControlFactoryWin());
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            Assert.IsFalse(panel.Enabled);
        }
        /// <summary>
        /// Assigning a property through BusinessObject enables the control.
        /// </summary>
        [Test]
        public void TestSetEnables()
        {
            //---------------Set up test pack-------------------
            DMClass dm = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty dmProp = TestUtilsShared.CreateSavedDMProperty(dm);
            //---------------Test Result -----------------------
            Assert.IsTrue(new DMPropRuleControl(new ControlFactoryWin()){BusinessObject = dmProp}.Enabled);
        }
        /// <summary>
        /// The object initializer runs in order: BusinessObject sets the property and enables the
        /// control, then Property = null clears it, so the control ends disabled.
        /// </summary>
        [Test]
        public void TestSetToNullDisables()
        {
            //---------------Set up test pack-------------------
            DMClass dm = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty dmProp = TestUtilsShared.CreateSavedDMProperty(dm);
            //---------------Test Result -----------------------
            Assert.IsFalse(new DMPropRuleControl(new ControlFactoryWin()) { BusinessObject = dmProp, Property = null}.Enabled);
        }
    }
}
