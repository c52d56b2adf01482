/*
 * Tests SortPropertySelectorMapper, which binds an ExtendedTextBoxWin (a text box plus a button)
 * to a single relationship to a DMSortOrder on a business object and shows that sort order's
 * ToString in the text box. Most tests build a read-only mapper through
 * CreateSortPropertySelectorMapper and bind it to an unsaved DMRelationship or DMClass from the
 * test utilities. They then check the mapper's BusinessObject, its inner BORelationshipMapper, the
 * text box text, the enabled state of the parts and the errors raised for unsuitable relationship
 * names. Later tests change the bound object's DMSortOrder after binding, to show that the text
 * follows the relationship without rebinding. The last tests cover DMProperties and
 * CreatePopupForm, which requires DMProperties to be set first. Fixture and per-test setup
 * delegate to UITestUtils, and GetControlFactory also writes the shared
 * GlobalUIRegistry.ControlFactory.
 */
using System.Drawing;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using FireStarterModeller.UI;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Test;
using NUnit.Framework;

namespace FireStarterModeller.Test.UI.Mapper
{
    /// <summary>
    /// Tests the SortPropertySelectorMapper classs
    /// </summary>
    [TestFixture]
    public class TestSortPropertySelectorMapper
    {
        /// <summary>
        /// Runs once before any test in the fixture and hands all fixture-level preparation to
        /// UITestUtils.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Runs before every test; it is virtual, so a derived fixture can extend the per-test
        /// preparation.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Builds a new Windows control factory and also stores it in
        /// GlobalUIRegistry.ControlFactory, so the global factory and the one passed to the mapper
        /// are the same object. Each call replaces the global value, which is state shared by every
        /// test in the process.
        /// </summary>
        private static IControlFactory GetControlFactory()
        {
            IControlFactory controlFactory = new ControlFactoryWin();
            GlobalUIRegistry.ControlFactory = controlFactory;
            return controlFactory;
        }

        [Test]
        public void Test_Construct()
        {
            //---------------Set up test pack-------------------
            IControlFactory controlFactory = GetControlFactory();
            // The mapper is expected to keep this exact instance and expose it both as Control and
            // as ExtendedTextBox.
            ExtendedTextBoxWin extendedTextBoxWin = new ExtendedTextBoxWin(controlFactory);
            const bool readOnly = true;
            // A random name shows that the constructor stores whatever name it is given, both as
            // PropertyName and as the inner relationship mapper's RelationshipName.
            string randomString = TestUtilsShared.GetRandomString();

            //---------------Execute Test ----------------------
            SortPropertySelectorMapper mapper = new SortPropertySelectorMapper(extendedTextBoxWin,
                                                                               randomString,
                                                                               readOnly, controlFactory);

            //---------------Test Result -----------------------
            Assert.IsInstanceOf(typeof(IControlMapper), mapper);
            // AreSame checks reference identity, so the mapper must not wrap or copy the control
            // it was given.
            Assert.AreSame(extendedTextBoxWin, mapper.Control);
            Assert.AreSame(extendedTextBoxWin, mapper.ExtendedTextBox);
            Assert.AreEqual(randomString, mapper.PropertyName);

            // The inner text box is disabled after construction. The later non-read-only tests
            // show it stays disabled there too, so the text is only ever set by the mapper and
            // never typed by a user.
            Assert.IsFalse(extendedTextBoxWin.TextBox.Enabled);
            // A disabled text box is still expected to have a white background, so this checks
            // that the mapper sets BackColor explicitly.
            Assert.AreEqual(Color.White, extendedTextBoxWin.TextBox.BackColor);
            Assert.AreEqual(controlFactory, mapper.ControlFactory);
            // The constructor creates the BORelationshipMapper straight away, before any business
            // object is set, and gives it the same name as the mapper.
            Assert.IsNotNull(mapper.BoRelationshipMapper);
            BORelationshipMapper relationshipMapper = mapper.BoRelationshipMapper;
            Assert.AreEqual(randomString, relationshipMapper.RelationshipName);
        }

        /// <summary>
        /// Setting BusinessObject on the mapper must pass the same object on to its inner
        /// relationship mapper.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSet_ShouldSetBusinessObjectOnRelationshipMapper()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            // Precondition: the test utilities must return an object whose "DMSortOrder"
            // relationship is a SingleRelationship<DMSortOrder>, the only shape the mapper
            // accepts.
            DMRelationship bo = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();

            Assert.IsNotNull(bo);
            TestUtilsShared.AssertIsInstanceOf<SingleRelationship<DMSortOrder>>(bo.Relationships["DMSortOrder"]);

            //---------------Execute Test ----------------------
            mapper.BusinessObject = bo;

            //---------------Test Result -----------------------
            Assert.AreSame(bo, mapper.BusinessObject);
            // AreSame shows that the relationship mapper receives the very object set on the
            // mapper.
            Assert.AreSame(bo, mapper.BoRelationshipMapper.BusinessObject);
        }

        /// <summary>
        /// Same arrangement as the previous test, but only the mapper's own BusinessObject is
        /// checked after a valid single relationship is bound.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenPropertyNameMapsToSingleRelationship_ShouldSetBusinessObject()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship bo = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();

            Assert.IsNotNull(bo);
            TestUtilsShared.AssertIsInstanceOf<SingleRelationship<DMSortOrder>>(bo.Relationships["DMSortOrder"]);

            //---------------Execute Test ----------------------
            mapper.BusinessObject = bo;

            //---------------Test Result -----------------------
            Assert.AreSame(bo, mapper.BusinessObject);
        }

        /// <summary>
        /// "DMSortOrderID" is not a relationship on DMRelationship, so the relationship lookup
        /// fails and a RelationshipNotFoundException is expected.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenPropertyNameMapsToProperty_ShouldThrowError()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrderID");
            DMRelationship bo = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();

            Assert.IsNotNull(bo);

            // If the setter does not throw, Assert.Fail raises an NUnit assertion exception, which
            // the catch below does not match, so the test fails.
            try
            {
                //---------------Execute Test ----------------------
                mapper.BusinessObject = bo;
                Assert.Fail("Expected to throw an HabaneroDeveloperException");
            }
                //---------------Test Result -----------------------
            catch (RelationshipNotFoundException ex)
            {
                // The message names the missing relationship and the class of the business object,
                // e.g. "The relationship 'DMSortOrderID' on 'DMRelationship' cannot be found".
                StringAssert.Contains("The relationship 'DMSortOrderID' on 'DMRelationship' cannot be found",
                                      ex.Message);
            }
        }

        /// <summary>
        /// A name that resolves to a multiple relationship must be rejected with a
        /// HabaneroDeveloperException rather than bound.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenPropertyNameMapsToMultipleRelationship_ShouldThrowError()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("RelationshipProperties");
            DMRelationship bo = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();

            Assert.IsNotNull(bo);
            // Precondition check, so that the rejection is caused by the relationship being
            // multiple and not by a missing name.
            TestUtilsShared.AssertIsInstanceOf<IMultipleRelationship>(bo.Relationships["RelationshipProperties"]);

            try
            {
                //---------------Execute Test ----------------------
                mapper.BusinessObject = bo;
                Assert.Fail("Expected to throw an HabaneroDeveloperException");
            }
                //---------------Test Result -----------------------
            catch (HabaneroDeveloperException ex)
            {
                // The expected text is built with string.Format, so it reads "The relationship
                // 'RelationshipProperties' on 'DMRelationship' is not a single relationship to a
                // 'DMSortOrder'…".
                StringAssert.Contains(string.Format("The relationship '{0}' on 'DMRelationship' is not a " +
                                                    "single relationship to a 'DMSortOrder'. The " +
                                                    "SortPropertySelectorMapper must be mapped to a " +
                                                    "Single Relationship to a 'DMSortOrder'.", 
                                                    "RelationshipProperties"), ex.Message);
                // A rejected object must not end up on the mapper or on its relationship mapper,
                // so a failed set leaves both without bo.
                Assert.AreNotSame(bo, mapper.BusinessObject);
                Assert.AreNotSame(bo, mapper.BoRelationshipMapper.BusinessObject);
            }
        }

        /// <summary>
        /// Same rejection on a DMClass, which shows that the class name in the message comes from
        /// the bound object's type and not from a fixed string.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenPropertyNameMapsToMultipleRelationship_WithDifferentBoType_ShouldThrowError()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("Properties");
            // DMClass is used here instead of DMRelationship so that the message must read
            // 'DMClass'.
            DMClass bo = TestUtilsDMClass.CreateUnsavedValidDMClass();

            Assert.IsNotNull(bo);
            // Precondition: "Properties" on DMClass is a multiple relationship.
            TestUtilsShared.AssertIsInstanceOf<IMultipleRelationship>(bo.Relationships["Properties"]);

            try
            {
                //---------------Execute Test ----------------------
                mapper.BusinessObject = bo;
                Assert.Fail("Expected to throw an HabaneroDeveloperException");
            }
                //---------------Test Result -----------------------
            catch (HabaneroDeveloperException ex)
            {
                StringAssert.Contains(string.Format("The relationship '{0}' on 'DMClass' is not a " +
                                                    "single relationship to a 'DMSortOrder'. The " +
                                                    "SortPropertySelectorMapper must be mapped to a " +
                                                    "Single Relationship to a 'DMSortOrder'.",
                                                    "Properties"), ex.Message);
                // As with the DMRelationship case, the failed assignment must leave neither mapper
                // holding the DMClass.
                Assert.AreNotSame(bo, mapper.BusinessObject);
                Assert.AreNotSame(bo, mapper.BoRelationshipMapper.BusinessObject);
            }
        }

        /// <summary>
        /// The relationship here is single but targets DMAssembly. This shows that the mapper
        /// checks the related type as well as the cardinality, and gives the same message for both
        /// failures.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenPropertyNameMapsToSingleRelationshipNotOfTypeDMSortOrder_ShouldThrowError()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("Assembly");
            DMClass bo = TestUtilsDMClass.CreateUnsavedValidDMClass();

            Assert.IsNotNull(bo);
            // Precondition: "Assembly" resolves to a SingleRelationship<DMAssembly>, so only the
            // target type is wrong.
            TestUtilsShared.AssertIsInstanceOf<SingleRelationship<DMAssembly>>(bo.Relationships["Assembly"]);

            try
            {
                //---------------Execute Test ----------------------
                mapper.BusinessObject = bo;
                Assert.Fail("Expected to throw an HabaneroDeveloperException");
            }
                //---------------Test Result -----------------------
            catch (HabaneroDeveloperException ex)
            {
                StringAssert.Contains(string.Format("The relationship '{0}' on 'DMClass' is not a " +
                                                    "single relationship to a 'DMSortOrder'. The " +
                                                    "SortPropertySelectorMapper must be mapped to a " +
                                                    "Single Relationship to a 'DMSortOrder'.",
                                                    "Assembly"), ex.Message);
                // The type mismatch, like the cardinality mismatch, must not leave the DMClass
                // bound.
                Assert.AreNotSame(bo, mapper.BusinessObject);
                Assert.AreNotSame(bo, mapper.BoRelationshipMapper.BusinessObject);
            }
        }

        /// <summary>
        /// Null is an accepted value: it raises no error and clears BusinessObject.
        /// </summary>
        [Test]
        public void Test_BusinessObject_SetToNull()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship bo = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            // The mapper is bound first, so the null assignment below is a real change from a
            // non-null object.
            mapper.BusinessObject = bo;

            Assert.AreSame(bo, mapper.BusinessObject);
            Assert.IsNotNull(mapper.BusinessObject);

            //---------------Execute Test ----------------------
            mapper.BusinessObject = null;

            //---------------Test Result -----------------------
            Assert.IsNull(mapper.BusinessObject);
        }

        /// <summary>
        /// The mapper is built directly instead of through the helper, because the helper always
        /// makes read-only mappers.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSetToNull_WhenNotReadOnly_ShouldDisableButton()
        {
            //---------------Set up test pack-------------------
            IControlFactory controlFactory = GetControlFactory();
            ExtendedTextBoxWin extendedTextBoxWin = new ExtendedTextBoxWin(controlFactory);
            const bool readOnly = false;
            SortPropertySelectorMapper mapper = new SortPropertySelectorMapper(extendedTextBoxWin,
                                                                               "DMSortOrder",
                                                                               readOnly, controlFactory);
            DMRelationship bo = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            mapper.BusinessObject = bo;

            // IsReadOnly simply reflects the constructor argument.
            Assert.AreEqual(readOnly, mapper.IsReadOnly);
            // With a bound object and no read-only flag, the composite control and its button are
            // enabled, while the text box stays disabled, so the button is the only editing route.
            Assert.IsTrue(extendedTextBoxWin.Enabled);
            Assert.IsFalse(extendedTextBoxWin.TextBox.Enabled);
            Assert.IsTrue(extendedTextBoxWin.Button.Enabled);

            //---------------Execute Test ----------------------
            mapper.BusinessObject = null;

            //---------------Test Result -----------------------
            Assert.IsFalse(extendedTextBoxWin.Enabled);
            // Unbinding disables the composite control and the button together, so no selector can
            // be opened without an object.
            Assert.IsFalse(extendedTextBoxWin.TextBox.Enabled);
            Assert.IsFalse(extendedTextBoxWin.Button.Enabled);
        }

        /// <summary>
        /// In read-only mode, binding an object must not enable anything.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSet_WhenReadOnly_ShouldDisableButton()
        {
            //---------------Set up test pack-------------------
            IControlFactory controlFactory = GetControlFactory();
            ExtendedTextBoxWin extendedTextBoxWin = new ExtendedTextBoxWin(controlFactory);
            const bool readOnly = true;
            SortPropertySelectorMapper mapper = new SortPropertySelectorMapper(extendedTextBoxWin,
                                                                               "DMSortOrder",
                                                                               readOnly, controlFactory);
            DMRelationship bo = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();

            Assert.AreEqual(readOnly, mapper.IsReadOnly);
            // Before any object is bound, every part starts disabled.
            Assert.IsFalse(extendedTextBoxWin.Enabled);
            Assert.IsFalse(extendedTextBoxWin.TextBox.Enabled);
            Assert.IsFalse(extendedTextBoxWin.Button.Enabled);

            //---------------Execute Test ----------------------
            mapper.BusinessObject = bo;

            //---------------Test Result -----------------------
            Assert.IsFalse(extendedTextBoxWin.Enabled);
            // The state is unchanged after binding, because the read-only flag wins over having an
            // object.
            Assert.IsFalse(extendedTextBoxWin.TextBox.Enabled);
            Assert.IsFalse(extendedTextBoxWin.Button.Enabled);
        }

        /// <summary>
        /// Taken together, the three enabled-state tests give this table for the control and its
        /// button: not read-only with an object, enabled; not read-only with null or no object,
        /// disabled; read-only with or without an object, disabled.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSet_WhenNotReadOnly_ShouldEnableButton()
        {
            //---------------Set up test pack-------------------
            IControlFactory controlFactory = GetControlFactory();
            ExtendedTextBoxWin extendedTextBoxWin = new ExtendedTextBoxWin(controlFactory);
            const bool readOnly = false;
            SortPropertySelectorMapper mapper = new SortPropertySelectorMapper(extendedTextBoxWin,
                                                                               "DMSortOrder",
                                                                               readOnly, controlFactory);
            DMRelationship bo = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();

            Assert.AreEqual(readOnly, mapper.IsReadOnly);
            // Even a writable mapper starts disabled, so being enabled also depends on a business
            // object being set.
            Assert.IsFalse(extendedTextBoxWin.Enabled);
            Assert.IsFalse(extendedTextBoxWin.TextBox.Enabled);
            Assert.IsFalse(extendedTextBoxWin.Button.Enabled);

            //---------------Execute Test ----------------------
            mapper.BusinessObject = bo;

            //---------------Test Result -----------------------
            Assert.IsTrue(extendedTextBoxWin.Enabled);
            // The text box stays disabled in the enabled state too, so only the button is enabled.
            Assert.IsFalse(extendedTextBoxWin.TextBox.Enabled);
            Assert.IsTrue(extendedTextBoxWin.Button.Enabled);
        }

        /// <summary>
        /// Binding must copy the related sort order's ToString into the text box.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSetToBOWithDMSortOrder_ShouldUpdateControlWithDMSortOrder()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship di = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            // The three-property variant is used so that ToString gives non-empty text.
            DMSortOrder sortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrderWith3Props();
            di.DMSortOrder = sortOrder;
            Assert.AreSame(sortOrder, di.DMSortOrder);
            // Guard: with empty ToString, the text comparison below could pass against a blank
            // text box without proving anything.
            Assert.IsFalse(string.IsNullOrEmpty(sortOrder.ToString()));

            //---------------Execute Test ----------------------
            mapper.BusinessObject = di;

            //---------------Test Result -----------------------
            Assert.AreSame(di, mapper.BusinessObject);
            Assert.AreEqual(sortOrder.ToString(), mapper.ExtendedTextBox.TextBox.Text);
        }

        /// <summary>
        /// Rebinding to another object must replace the earlier text, not leave it behind.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSetToBOWithNullDMSortOrder_ShouldUpdateControlWithNull()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship di = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            DMSortOrder sortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrderWith3Props();
            di.DMSortOrder = sortOrder;

            mapper.BusinessObject = di;
            // di2 is given no sort order here, and the test expects empty text for it.
            DMRelationship di2 = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();

            Assert.AreSame(sortOrder, di.DMSortOrder);
            Assert.IsFalse(string.IsNullOrEmpty(sortOrder.ToString()));
            //---------------Execute Test ----------------------
            Assert.AreSame(di, mapper.BusinessObject);
            // Checks that the first binding showed the sort order, so the later change to "" is
            // caused by the rebinding.
            Assert.AreEqual(sortOrder.ToString(), mapper.ExtendedTextBox.TextBox.Text);

            //---------------Test Result -----------------------
            mapper.BusinessObject = di2;
            Assert.AreSame(di2, mapper.BusinessObject);
            // A missing sort order shows as the empty string, not as null or leftover text.
            Assert.AreEqual("", mapper.ExtendedTextBox.TextBox.Text);
        }

        /// <summary>
        /// Unbinding with null clears both the BusinessObject and the text.
        /// </summary>
        [Test]
        public void Test_BusinessObject_WhenSetToNull_ShouldUpdateControlWithNull()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship di = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            DMSortOrder sortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrderWith3Props();
            di.DMSortOrder = sortOrder;

            mapper.BusinessObject = di;
            Assert.AreSame(sortOrder, di.DMSortOrder);
            Assert.IsFalse(string.IsNullOrEmpty(sortOrder.ToString()));

            //---------------Execute Test ----------------------
            Assert.AreSame(di, mapper.BusinessObject);
            Assert.AreEqual(sortOrder.ToString(), mapper.ExtendedTextBox.TextBox.Text);

            mapper.BusinessObject = null;
            //---------------Test Result -----------------------
            Assert.IsNull(mapper.BusinessObject);
            // After unbinding, the text is "" rather than the ToString of the previously bound
            // sort order.
            Assert.AreEqual("", mapper.ExtendedTextBox.TextBox.Text);
        }

        /// <summary>
        /// The sort order is assigned only after binding, so the text box has to react to changes
        /// on the bound object without BusinessObject being set again.
        /// </summary>
        [Test]
        public void Test_RelatedSortOrder_WhenChangedFromNull_ShouldUpdateControlWithDMSortOrderToString()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship di = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            DMSortOrder sortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrderWith3Props();
            // The relationship is set to null explicitly before binding, so the starting text must
            // be empty.
            di.DMSortOrder = null;

            //---------------Execute Test ----------------------
            mapper.BusinessObject = di;

            //---------------Test Result -----------------------
            Assert.IsFalse(string.IsNullOrEmpty(sortOrder.ToString()));
            Assert.AreSame(di, mapper.BusinessObject);
            // Confirms the bound object does not yet hold the sort order that will be assigned
            // below.
            Assert.AreNotSame(sortOrder, di.DMSortOrder);
            Assert.AreEqual("", mapper.ExtendedTextBox.TextBox.Text);

            //---------------Test Result -----------------------
            di.DMSortOrder = sortOrder;
            // Right after the relationship assignment, with no call on the mapper, the text must
            // already equal the new sort order's ToString.
            Assert.AreSame(sortOrder, di.DMSortOrder);
            Assert.AreEqual(sortOrder.ToString(), mapper.ExtendedTextBox.TextBox.Text);
        }

        /// <summary>
        /// Replacing one related sort order with another must switch the displayed text to the new
        /// object's ToString.
        /// </summary>
        [Test]
        public void Test_RelatedSortOrder_WhenChanged_ShouldUpdateControlWithNewDMSortOrderToString()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship di = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            DMSortOrder sortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrderWith3Props();
            // A second sort order is built from the same helper to serve as the replacement.
            DMSortOrder newMetaClass = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrderWith3Props();

            di.DMSortOrder = sortOrder;

            //---------------Execute Test ----------------------
            mapper.BusinessObject = di;

            //---------------Test Result -----------------------
            Assert.AreSame(sortOrder, di.DMSortOrder);
            Assert.IsFalse(string.IsNullOrEmpty(sortOrder.ToString()));
            // Guard: the replacement must also give non-empty text, so the final comparison is not
            // against "".
            Assert.IsFalse(string.IsNullOrEmpty(newMetaClass.ToString()));
            Assert.AreSame(di, mapper.BusinessObject);
            Assert.AreEqual(sortOrder.ToString(), mapper.ExtendedTextBox.TextBox.Text);

            //---------------Test Result -----------------------
            di.DMSortOrder = newMetaClass;
            Assert.AreSame(newMetaClass, di.DMSortOrder);
            // The text follows the new sort order through the relationship alone, with no
            // rebinding.
            Assert.AreEqual(newMetaClass.ToString(), mapper.ExtendedTextBox.TextBox.Text);
        }
        /// <summary>
        /// Clearing the relationship on the bound object must clear the text box.
        /// </summary>
        [Test]
        public void Test_RelatedSortOrder_WhenChangedToNull_ShouldUpdateControlWithNull()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship di = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            DMSortOrder sortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrderWith3Props();

            di.DMSortOrder = sortOrder;
            mapper.BusinessObject = di;

            //---------------Execute Test ----------------------
            Assert.AreSame(sortOrder, di.DMSortOrder);
            Assert.IsFalse(string.IsNullOrEmpty(sortOrder.ToString()));
            Assert.AreSame(di, mapper.BusinessObject);
            Assert.AreEqual(sortOrder.ToString(), mapper.ExtendedTextBox.TextBox.Text);

            // Only the relationship changes here; the mapper is not touched before the text is
            // checked.
            di.DMSortOrder = null;
            //---------------Test Result -----------------------
            Assert.AreEqual("", mapper.ExtendedTextBox.TextBox.Text);
        }

        /// <summary>
        /// DMProperties is a plain settable property that keeps the same collection reference it is
        /// given.
        /// </summary>
        [Test]
        public void Test_SetPropertiesCollection()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship di = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            DMSortOrder sortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrderWith3Props();
            di.DMSortOrder = sortOrder;
            mapper.BusinessObject = di;

            // The properties come from the class at the other end of the relationship, reached
            // through RelatedClass.
            IDMClass dmClass = di.RelatedClass;
            Assert.IsNotNull(dmClass);
            BusinessObjectCollection<DMProperty> properties = dmClass.Properties;

            //---------------Execute Test ----------------------
            mapper.DMProperties = properties;

            //---------------Test Result -----------------------
            Assert.AreSame(mapper.DMProperties, properties);
        }

        /// <summary>
        /// CreatePopupForm builds a form holding one editable grid: the column at index 1 offers
        /// one item per DMProperty, and the column at index 2 offers three sort-direction items.
        /// </summary>
        [Test]
        public void Test_CreatePopupForm_FormShouldBeSetupCorrectly()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship di = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            // The plain sort-order helper is used here; the relationship's related class starts
            // with two properties.
            DMSortOrder sortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrder();
            di.DMSortOrder = sortOrder;
            mapper.BusinessObject = di;

            IDMClass dmClass = di.RelatedClass;
            BusinessObjectCollection<DMProperty> properties = dmClass.Properties;
            Assert.AreEqual(2, properties.Count);

            // Two more properties are created on the same class; the count of 4 below shows they
            // were added to dmClass.Properties.
            TestUtilsShared.CreateUnsavedValidDMProperty(dmClass);
            TestUtilsShared.CreateUnsavedValidDMProperty(dmClass);

            mapper.DMProperties = properties;
            // The collection now holds 2 + 2 = 4 properties, which sets the expected number of
            // property choices in the grid.
            Assert.AreEqual(4, properties.Count);
            Assert.IsNotNull(mapper.DMProperties);
            //---------------Execute Test ----------------------
            mapper.CreatePopupForm();

            //---------------Test Result -----------------------
            IFormHabanero form = mapper.PopupForm;
            Assert.IsNotNull(form);
            // The form holds exactly one control, the editable grid.
            Assert.AreEqual(1, form.Controls.Count);
            Assert.IsInstanceOf(typeof(IEditableGridControl), form.Controls[0]);
            IEditableGridControl gridControl = (IEditableGridControl) form.Controls[0];
            // Three columns are expected; only the combo-box columns at indexes 1 and 2 are
            // checked, and the column at index 0 is not.
            Assert.AreEqual(3, gridControl.Grid.Columns.Count);
            Assert.IsInstanceOf(typeof(IDataGridViewComboBoxColumn), gridControl.Grid.Columns[1]);
            Assert.IsInstanceOf(typeof(IDataGridViewComboBoxColumn), gridControl.Grid.Columns[2]);
            IDataGridViewComboBoxColumn propertyComboColumn = (IDataGridViewComboBoxColumn)gridControl.Grid.Columns[1];
            // There is one combo item per DMProperty in DMProperties, so 4 here.
            Assert.AreEqual(4, propertyComboColumn.Items.Count);
            IDataGridViewComboBoxColumn sortDirectionsComboColumn = (IDataGridViewComboBoxColumn) gridControl.Grid.Columns[2];
            // The sort-direction column always offers three items, independent of the properties.
            Assert.AreEqual(3, sortDirectionsComboColumn.Items.Count);
        }

        /// <summary>
        /// Binding a business object does not fill DMProperties, and creating the popup without
        /// them must fail.
        /// </summary>
        [Test]
        public void Test_CreatePopupForm_ShouldThrowError_IfDMPropertiesHasNotBeenSet()
        {
            //---------------Set up test pack-------------------
            SortPropertySelectorMapper mapper = CreateSortPropertySelectorMapper("DMSortOrder");
            DMRelationship di = TestUtilsDMRelationship.CreateUnsavedValidDMRelationship();
            DMSortOrder sortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrder();
            di.DMSortOrder = sortOrder;
            mapper.BusinessObject = di;

            // DMProperties stays null after binding, so the mapper does not derive it from the
            // bound relationship.
            Assert.IsNull(mapper.DMProperties);
            try
            {
                //---------------Execute Test ----------------------
                mapper.CreatePopupForm();
                Assert.Fail("Expected to throw an a HabaneroDeveloperException");
            }
                //---------------Test Result -----------------------
            catch (HabaneroDeveloperException ex)
            {
                // Only this fragment of the message is checked, so added wording after it would
                // still pass.
                StringAssert.Contains("The DMProperties must be set first", ex.Message);
            }
        }

        /// <summary>
        /// Builds a read-only mapper bound to relationshipName, with a fresh ExtendedTextBoxWin and
        /// a Windows factory that is also written to the global registry. Tests that need a
        /// writable mapper build their own instead.
        /// </summary>
        private static SortPropertySelectorMapper CreateSortPropertySelectorMapper(string relationshipName)
        {
            IControlFactory controlFactory = GetControlFactory();
            ExtendedTextBoxWin extendedTextBoxWin = new ExtendedTextBoxWin(controlFactory);
            SortPropertySelectorMapper mapper = new SortPropertySelectorMapper(extendedTextBoxWin, 
                                                                               relationshipName, 
                                                                               true, controlFactory);
            return mapper;
        }
    }
}
