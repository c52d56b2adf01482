/*
 * Exercises the UIFormInfo business object with NUnit: its ToString, default values, saving and
 * loading through Broker, cascading deletes down through tabs, column layouts and fields, the
 * UIFields aggregate, the IUIForm interface, parent handling and class-definition rules. Each test
 * builds its objects with TestUtilsShared and related helpers, then checks Status flags, property
 * values or the exception raised. Tests that need a true reload clear BusinessObjectManager and
 * force a garbage collection before going back through Broker. Tests that begin with
 * CheckIfTestShouldBeIgnored can be skipped by method name through _ignoreList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using FireStarter.Base;
using FireStarterModeller.Test.BO;
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using NUnit.Framework;
using IOrderableObject = FireStarterModeller.BO.IOrderableObject;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// Inherits SetupTest and SetupFixture from TestBase; the two setup methods below only forward
    /// to them, so per-test and per-fixture state comes from the base class.
    /// </summary>
    [TestFixture]
    public class TestUIFormInfo : FireStarterModeller.Test.TestBase
    {
        /// <summary>
        /// Maps a test method name to the reason for skipping it. CheckIfTestShouldBeIgnored looks
        /// up its caller's name here; a test with no entry runs normally.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        #region Setup/Teardown

        [SetUp]
        public override void SetupTest()
        {
            // Runs before every test; any extra per-test preparation belongs after this call so
            // the base state is already in place.
            base.SetupTest();
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // Runs once, before the first test of the fixture, through NUnit's TestFixtureSetUp
            // attribute.
            SetupFixture();
        }

        #endregion

        [Test]
        public void Test_ToString_WhenViewNull_ShouldReturnFormID()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiFormInfo = TestUtilsUIFormInfo.CreateUnsavedValidUIFormInfo_WNoUIView();

            // Precondition: the helper must return a form with no view, otherwise ToString would
            // take the view-name branch and this test would check the wrong case.
            Assert.IsNull(uiFormInfo.UIView);
            //---------------Execute Test ----------------------
            string result = uiFormInfo.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(uiFormInfo.UIFormID.ToString(), result);
        }

        [Test]
        public void Test_ToString_WhenViewNotNull_ShouldReturnFormForViewName()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiFormInfo = TestUtilsUIFormInfo.CreateUnsavedValidUIFormInfo();

            // Precondition for the other branch: with a view present, ToString is expected to give
            // the view name plus the suffix _FormInfo, so a view named Orders gives
            // Orders_FormInfo.
            Assert.IsNotNull(uiFormInfo.UIView);
            //---------------Execute Test ----------------------
            string result = uiFormInfo.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(uiFormInfo.UIView.ViewName + "_FormInfo", result);
        }

        #region Delete and Create

        [Test]
        public void Test_DeleteUIFormInfo_MarksAsDeleted()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
            // The form must already be persisted, so the delete below removes a stored object
            // rather than discarding an unsaved one.
            Assert.IsFalse(uiFormInfo.Status.IsNew);
            string errors;
            // IsDeletable reports why deletion is refused through the out string; only the boolean
            // result is checked here.
            Assert.IsTrue(uiFormInfo.IsDeletable(out errors));
            //---------------Execute Test ----------------------
            uiFormInfo.MarkForDelete();
            // Save commits the pending delete. The assertions after it expect a deleted and saved
            // object to report both IsNew and IsDeleted as true.
            uiFormInfo.Save();
            //---------------Test Result -----------------------
            Assert.IsTrue(uiFormInfo.Status.IsNew);
            Assert.IsTrue(uiFormInfo.Status.IsDeleted);
        }

        [Test]
        public void Test_InsertNewUIFormInfo_DefaultValues()
        {
            UIFormInfo uiFormInfo = new UIFormInfo();
            // A freshly constructed form is expected to be 300 wide by 250 high without any helper
            // setting these values.
            Assert.AreEqual(300, uiFormInfo.Width);
            Assert.AreEqual(250, uiFormInfo.Height);
        }

        [Test]
        public void Test_InsertNewUIFormInfo()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiFormInfo = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            // The helper returns a valid but unsaved form; saving it is what should clear IsNew.
            Assert.IsTrue(uiFormInfo.Status.IsNew);
            //---------------Execute Test ----------------------
            uiFormInfo.Save();
            //---------------Test Result -----------------------
            Assert.IsFalse(uiFormInfo.Status.IsNew);
        }

        /// <summary>
        /// Two saved tabs are attached to the form; deleting the form is expected to delete both of
        /// them in the same Save.
        /// </summary>
        [Test]
        public void Test_DeleteUIFormInfo_DeletesTabInfo()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
            UITab uiTabInfo_1 = TestUtilsShared.CreateSavedUITabInfo(uiFormInfo);
            UITab uiTabInfo_2 = TestUtilsShared.CreateSavedUITabInfo(uiFormInfo);
            Assert.IsFalse(uiFormInfo.Status.IsNew);
            string errors;
            // IsEditable is the precondition checked in the cascade tests; its out message is
            // ignored.
            Assert.IsTrue(uiFormInfo.IsEditable(out errors));
            //---------------Execute Test ----------------------
            uiFormInfo.MarkForDelete();
            // Only the form is saved; the tabs are never saved on their own, so their deletion has
            // to come through the form's Save.
            uiFormInfo.Save();
            //---------------Test Result -----------------------
            Assert.IsTrue(uiFormInfo.Status.IsNew);
            Assert.IsTrue(uiFormInfo.Status.IsDeleted);
            Assert.IsTrue(uiTabInfo_1.Status.IsDeleted);
            Assert.IsTrue(uiTabInfo_2.Status.IsDeleted);
        }

        /// <summary>
        /// Extends the cascade one level deeper: form, one tab, then two column layouts on that
        /// tab, all expected to be deleted by deleting the form.
        /// </summary>
        [Test]
        public void Test_DeleteUIFormInfo_DeletesColumnLayout()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
            UITab uiTabInfo_1 = TestUtilsShared.CreateSavedUITabInfo(uiFormInfo);
            UIColumnLayout column_1 = TestUtilsShared.CreateSavedUIColumnLayoutInfo(uiTabInfo_1);
            UIColumnLayout column_2 = TestUtilsShared.CreateSavedUIColumnLayoutInfo(uiTabInfo_1);
            Assert.IsFalse(uiFormInfo.Status.IsNew);
            string errors;
            Assert.IsTrue(uiFormInfo.IsEditable(out errors));
            //---------------Execute Test ----------------------
            uiFormInfo.MarkForDelete();
            uiFormInfo.Save();
            //---------------Test Result -----------------------
            Assert.IsTrue(uiFormInfo.Status.IsNew);
            Assert.IsTrue(uiFormInfo.Status.IsDeleted);
            Assert.IsTrue(uiTabInfo_1.Status.IsDeleted);
            Assert.IsTrue(column_1.Status.IsDeleted);
            Assert.IsTrue(column_2.Status.IsDeleted);
        }

        [Test]
        public void Test_DeleteUIFormInfo_DeletesFieldInfo()
        {
            //---------------Set up test pack-------------------
            BusinessObjectManager.Instance.ClearLoadedObjects();
            UIFormInfo uiFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
            UITab uiTabInfo_1 = TestUtilsShared.CreateSavedUITabInfo(uiFormInfo);
            UIColumnLayout column_1 = TestUtilsShared.CreateSavedUIColumnLayoutInfo(uiTabInfo_1);
            // Fields are the deepest level: form to tab to column layout to field.
            UIField field_1 = TestUtilsShared.CreateSavedUIField(column_1);
            UIField field_2 = TestUtilsShared.CreateSavedUIField(column_1);
            Assert.IsFalse(uiFormInfo.Status.IsNew);
            string errors;
            Assert.IsTrue(uiFormInfo.IsEditable(out errors));
            //---------------Execute Test ----------------------
            uiFormInfo.MarkForDelete();
            uiFormInfo.Save();
            //---------------Test Result -----------------------
            Assert.IsTrue(uiFormInfo.Status.IsNew);
            Assert.IsTrue(uiFormInfo.Status.IsDeleted);
            Assert.IsTrue(uiTabInfo_1.Status.IsDeleted);
            Assert.IsTrue(column_1.Status.IsDeleted);
            // Deletion is expected to reach every level, including both fields under the single
            // column layout.
            Assert.IsTrue(field_1.Status.IsDeleted);
            Assert.IsTrue(field_2.Status.IsDeleted);
        }

        #endregion Delete and Create

        /// <summary>
        /// UIFields gathers fields from every column layout of every tab; these tests grow the
        /// hierarchy one level at a time so each empty level is covered.
        /// </summary>
        [Test]
        public void Test_UIFields_NoTabs_ShouldReturnNoFields()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateSavedUIFormInfo();
            // With no tabs there is nothing to walk, so the aggregate must be an empty collection;
            // a null would make the Count check below throw.
            Assert.AreEqual(0, uiForm.UITabs.Count);
            //---------------Execute Test ----------------------
            ReadOnlyCollection<UIField> allPropertyDefs = uiForm.UIFields;
            //---------------Test Result -----------------------
            Assert.AreEqual(0, allPropertyDefs.Count);
        }

        [Test]
        public void Test_UIFields_NoColumnLayouts_ShouldReturnNoFields()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateSavedUIFormInfo();
            UITab tab = TestUtilsShared.CreateSavedUITabInfo(uiForm);
            //---------------Execute Test ----------------------
            ReadOnlyCollection<UIField> allPropertyDefs = uiForm.UIFields;
            //---------------Test Result -----------------------
            Assert.AreEqual(1, uiForm.UITabs.Count);
            // A tab without column layouts contributes no fields.
            Assert.AreEqual(0, tab.UIColumnLayouts.Count);
            Assert.AreEqual(0, allPropertyDefs.Count);
        }

        [Test]
        public void Test_UIFields_NoFields_ShouldReturnNoFields()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateSavedUIFormInfo();
            UITab tab = TestUtilsShared.CreateSavedUITabInfo(uiForm);
            UIColumnLayout column = TestUtilsShared.CreateSavedUIColumnLayoutInfo(tab);
            //---------------Execute Test ----------------------
            ReadOnlyCollection<UIField> allPropertyDefs = uiForm.UIFields;
            //---------------Test Result -----------------------
            Assert.AreEqual(1, uiForm.UITabs.Count);
            Assert.AreEqual(1, tab.UIColumnLayouts.Count);
            // A column layout without fields also contributes nothing.
            Assert.AreEqual(0, column.UIFields.Count);
            Assert.AreEqual(0, allPropertyDefs.Count);
        }

        [Test]
        public void Test_UIFields_TwoFields_OnOneColumn_ShouldReturnTwoFields()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateSavedUIFormInfo();
            UITab tab = TestUtilsShared.CreateSavedUITabInfo(uiForm);
            UIColumnLayout column = TestUtilsShared.CreateSavedUIColumnLayoutInfo(tab);
            UIField field1 = TestUtilsShared.CreateSavedUIField(column);
            UIField field2 = TestUtilsShared.CreateSavedUIField(column);
            //---------------Execute Test ----------------------
            ReadOnlyCollection<UIField> allPropertyDefs = uiForm.UIFields;
            //---------------Test Result -----------------------
            Assert.AreEqual(1, uiForm.UITabs.Count);
            Assert.AreEqual(1, tab.UIColumnLayouts.Count);
            Assert.AreEqual(2, column.UIFields.Count);
            // Both fields on the single column layout are returned.
            Assert.AreEqual(2, allPropertyDefs.Count);
        }

        /// <summary>
        /// Worked example: tab1 has column1 with 2 fields and column2 with 1, tab2 has column3 with
        /// 2, so UIFields must total 2 + 1 + 2 = 5 across tabs and columns.
        /// </summary>
        [Test]
        public void Test_UIFields_5Fields_On3Column_On2Tabs_ShouldReturn5Fields()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateSavedUIFormInfo();
            UITab tab1 = TestUtilsShared.CreateSavedUITabInfo(uiForm);
            UIColumnLayout column1 = TestUtilsShared.CreateSavedUIColumnLayoutInfo(tab1);
            UIField field1 = TestUtilsShared.CreateSavedUIField(column1);
            UIField field2 = TestUtilsShared.CreateSavedUIField(column1);

            UIColumnLayout column2 = TestUtilsShared.CreateSavedUIColumnLayoutInfo(tab1);
            UIField field3 = TestUtilsShared.CreateSavedUIField(column2);

            UITab tab2 = TestUtilsShared.CreateSavedUITabInfo(uiForm);
            UIColumnLayout column3 = TestUtilsShared.CreateSavedUIColumnLayoutInfo(tab2);
            UIField field4 = TestUtilsShared.CreateSavedUIField(column3);
            UIField field5 = TestUtilsShared.CreateSavedUIField(column3);
            //---------------Execute Test ----------------------
            ReadOnlyCollection<UIField> allPropertyDefs = uiForm.UIFields;
            //---------------Test Result -----------------------
            Assert.AreEqual(2, uiForm.UITabs.Count);
            Assert.AreEqual(2, tab1.UIColumnLayouts.Count);
            Assert.AreEqual(1, tab2.UIColumnLayouts.Count);
            Assert.AreEqual(2, column1.UIFields.Count);
            Assert.AreEqual(1, column2.UIFields.Count);
            Assert.AreEqual(2, column3.UIFields.Count);
            Assert.AreEqual(5, allPropertyDefs.Count);
        }
        /// <summary>
        /// The IUIForm tests read and write through the interface reference and compare with the
        /// class's own properties, so both must reach one underlying value.
        /// </summary>
        [Test]
        public void Test_IUIForm_Height_Get()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            IUIForm iUIForm = uiForm;
            // A positive height keeps the comparison from passing on two zeros, which would happen
            // if the interface getter returned a default.
            Assert.Greater(uiForm.Height, 0);
            //---------------Execute Test ----------------------
            int result = iUIForm.Height;
            //---------------Test Result -----------------------
            Assert.AreEqual(uiForm.Height, result);
        }
        [Test]
        public void Test_IUIForm_Height_Set()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            IUIForm iUIForm = uiForm;
            int randomHeight = TestUtilsShared.GetRandomInt();
            // The random value must differ from the current height, otherwise a set that did
            // nothing could not be told apart from one that worked.
            Assert.AreNotEqual(randomHeight, uiForm.Height);
            //---------------Execute Test ----------------------
            iUIForm.Height = randomHeight;
            //---------------Test Result -----------------------
            Assert.AreEqual(randomHeight, iUIForm.Height);
        }
        [Test]
        public void Test_IUIForm_Width_Get()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            IUIForm iUIForm = uiForm;
            // As with height, a positive width keeps the getter comparison meaningful.
            Assert.Greater(uiForm.Width, 0);
            //---------------Execute Test ----------------------
            int result = iUIForm.Width;
            //---------------Test Result -----------------------
            Assert.AreEqual(uiForm.Width, result);
        }
        [Test]
        public void Test_IUIForm_Width_Set()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            IUIForm iUIForm = uiForm;
            int randomWidth = TestUtilsShared.GetRandomInt();
            // The new width must differ from the current one so the assertion after the set proves
            // a change.
            Assert.AreNotEqual(randomWidth, uiForm.Width);
            //---------------Execute Test ----------------------
            iUIForm.Width = randomWidth;
            //---------------Test Result -----------------------
            Assert.AreEqual(randomWidth, iUIForm.Width);
        }
        [Test]
        public void Test_IUIForm_Title_Get()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            // A title is assigned first so the interface getter is compared against a non-empty
            // value, which the next assertion confirms.
            uiForm.Title = TestUtilsShared.GetRandomString();
            IUIForm iUIForm = uiForm;
            Assert.Greater(uiForm.Title.Length, 0);
            //---------------Execute Test ----------------------
            string result = iUIForm.Title;
            //---------------Test Result -----------------------
            Assert.AreEqual(uiForm.Title, result);
        }
        [Test]
        public void Test_IUIForm_Title_Set()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiForm = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            IUIForm iUIForm = uiForm;
            string randomTitle = TestUtilsShared.GetRandomString();
            // The new title must differ from the current one so the set through the interface is
            // observable.
            Assert.AreNotEqual(randomTitle, uiForm.Title);
            //---------------Execute Test ----------------------
            iUIForm.Title = randomTitle;
            //---------------Test Result -----------------------
            Assert.AreEqual(randomTitle, iUIForm.Title);
        }
        [Test]
        public void Test_ICollection_Count()
        {
            // Creating a valid unsaved tab also gives a form through uiTab.UIFormInfo, and that
            // form then holds exactly this one tab.
            UITab uiTab = FireStarterModeller.Test.TestUtilsShared.CreateUnsavedValidUITabInfo();

            //---------------Set up test pack-------------------
            UIFormInfo uiForm = uiTab.UIFormInfo;
            // IUIForm.Count is expected to equal the number of tabs, which is 1 here.
            IUIForm iform = uiForm;
            Assert.IsNotNull(uiForm);
            Assert.AreEqual(1, uiForm.UITabs.Count);
            //---------------Execute Test ----------------------
            int count = iform.Count;
            //---------------Test Result -----------------------
            Assert.AreEqual(uiForm.UITabs.Count, count);
        }
        [Test]
        public void Test_IUIForm_Contains_ReturnsTrue()
        {
            //---------------Set up test pack-------------------
            UITab uiTabInfo = TestUtilsShared.CreateUnsavedValidUITabInfo();
            UIFormInfo uiFormInfo = uiTabInfo.UIFormInfo;
            IUIForm iUIFormInfo = uiFormInfo;
            Assert.IsNotNull(uiFormInfo);
            // Precondition: the tab is already in the form's UITabs, so Contains through the
            // interface should agree and return true.
            Assert.IsTrue(uiFormInfo.UITabs.Contains(uiTabInfo));
            //---------------Execute Test ----------------------
            bool result = iUIFormInfo.Contains(uiTabInfo);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        [Test]
        public void Test_IUIForm_Contains_ReturnsFalse()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiFormInfo = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            IUIForm iUIFormInfo = uiFormInfo;
            // A new tab that belongs to no form cannot be in this form's tabs, giving the false
            // case.
            UITab notARelatedTabInfo = new UITab();
            Assert.IsFalse(uiFormInfo.UITabs.Contains(notARelatedTabInfo));
            //---------------Execute Test ----------------------
            bool result = iUIFormInfo.Contains(notARelatedTabInfo);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }

        [Test]
        public void Test_IUIForm_this()
        {
            //---------------Set up test pack-------------------
            UITab uiTabInfo1 = TestUtilsShared.CreateUnsavedValidUITabInfo();
            UIFormInfo uiFormInfo = uiTabInfo1.UIFormInfo;
            // A second tab is created on the same form, making two tabs; index 1 should return
            // this second one, so the indexer follows the order in which tabs were added.
            UITab uiTabInfo2 = TestUtilsShared.CreateUnsavedValidUITabInfo(uiFormInfo);
            IUIForm iUIFormInfo = uiFormInfo;
            Assert.AreEqual(2, uiFormInfo.UITabs.Count);
            //---------------Execute Test ----------------------
            IUIFormTab iUIFormTab = iUIFormInfo[1];
            //---------------Test Result -----------------------
            Assert.IsNotNull(iUIFormTab);
            // AreSame checks that the indexer returns the very instance created, not only an equal
            // one.
            Assert.AreSame(uiTabInfo2, iUIFormTab);
        }

        [Test]
        public void Test_CreateNewUITabInfos_ShouldSetOrdinals()
        {
            //---------------Set up test pack-------------------
            UIFormInfo form = new UIFormInfo();
            //---------------Execute Test ----------------------
            UITab tab1 = form.UITabs.CreateBusinessObject();
            // Each tab comes from the UITabs collection's CreateBusinessObject;
            // AssertItemsAreInOrder then checks that the six tabs' ordinals follow creation order.
            UITab tab2 = form.UITabs.CreateBusinessObject();
            UITab tab3 = form.UITabs.CreateBusinessObject();
            UITab tab4 = form.UITabs.CreateBusinessObject();
            UITab tab5 = form.UITabs.CreateBusinessObject();
            UITab tab6 = form.UITabs.CreateBusinessObject();
            //---------------Test Result -----------------------
            FireStarterModeller.Test.TestUtilsShared.AssertItemsAreInOrder(tab1, tab2, tab3, tab4, tab5, tab6);
        }

        [Test]
        public void Test_GetParent()
        {
            UIView uiView = new UIView();
            UIFormInfo uiFormInfo = new UIFormInfo();
            // The link is made from the view side; reading Parent through IModelElement on the
            // form must then return that same view.
            uiView.UIFormInfo = uiFormInfo;
            IModelElement parent = ((IModelElement)uiFormInfo).Parent;
            Assert.AreSame(uiView, parent);
        }

        [Test]
        public void Test_SetParentExceptionThrown()
        {
            // Parent is set through IModelElement; the form refuses this and directs the caller to
            // the UIView relationship instead.
            IModelElement uiFormInfo = new UIFormInfo();
            Exception exception = null;
            try
            {
                uiFormInfo.Parent = new UIView();
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            Assert.IsNotNull(exception);
            // The exception must be a HabaneroDeveloperException whose message names the UIView
            // route.
            Assert.IsInstanceOf(typeof(HabaneroDeveloperException), exception);
            StringAssert.Contains("Set the parent of the UIFormInfo by setting the related UIView object", exception.Message);

        }

        /// <summary>
        /// Looks up the calling test's name in _ignoreList and, on a match, calls Assert.Ignore,
        /// which stops the test and reports it as ignored with the stored reason.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            // Frame 0 is this helper and frame 1 its caller, so it must be called directly from
            // the test method; called through another helper it would look up that helper's name.
            string methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            if (_ignoreList.ContainsKey(methodName))
            {
                Assert.Ignore("The developer has chosen to ignore this test: " + methodName + ", Reason: " + _ignoreList[methodName]);
            }
        }
        [Test]
        public void Test_CreateUIFormInfoWithDefaults()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIFormInfo myUIFormInfo = new UIFormInfo();

            //---------------Execute Test ----------------------

            //---------------Test Result -----------------------
            Assert.IsNotNull(myUIFormInfo.UIFormID);
            // Each defaulted property must be non-null and an instance of the type declared for it
            // in the object's Props.
            Assert.IsInstanceOf(myUIFormInfo.Props["UIFormID"].PropertyType, myUIFormInfo.UIFormID);

            Assert.IsNotNull(myUIFormInfo.Width);
            Assert.IsInstanceOf(myUIFormInfo.Props["Width"].PropertyType, myUIFormInfo.Width);

            Assert.IsNotNull(myUIFormInfo.Height);
            Assert.IsInstanceOf(myUIFormInfo.Props["Height"].PropertyType, myUIFormInfo.Height);

            // Title and UIViewID get no default; both start as null.
            Assert.IsNull(myUIFormInfo.Title);

            Assert.IsNotNull(myUIFormInfo.Generated);
            Assert.IsInstanceOf(myUIFormInfo.Props["Generated"].PropertyType, myUIFormInfo.Generated);

            Assert.IsNull(myUIFormInfo.UIViewID);
        }

        [Test]
        public void Test_SaveUIFormInfo()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIFormInfo myUIFormInfo = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            // The collection loads every stored UIFormInfo; expecting 0 before the save requires
            // that no form is stored when the test starts.
            Assert.IsTrue(myUIFormInfo.Status.IsNew);
            BusinessObjectCollection<UIFormInfo> col = new BusinessObjectCollection<UIFormInfo>();
            col.LoadAll();
            Assert.AreEqual(0, col.Count);
            //---------------Execute Test ----------------------
            myUIFormInfo.Save();

            //---------------Test Result -----------------------
            Assert.IsFalse(myUIFormInfo.Status.IsNew);
            // Reloading the same collection after Save should now find the one saved form.
            col.LoadAll();
            Assert.AreEqual(1, col.Count);
        }
        [Test]
        public void Test_LoadUIFormInfo()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIFormInfo myUIFormInfo = TestUtilsShared.CreateSavedUIFormInfo();

            //---------------Execute Test ----------------------
            UIFormInfo loadedUIFormInfo = Broker.GetBusinessObject<UIFormInfo>(myUIFormInfo.ID);
            //---------------Test Result -----------------------
            Assert.AreEqual(myUIFormInfo.UIFormID, loadedUIFormInfo.UIFormID);
            // Every persisted property of the form fetched by ID must match the form that was
            // saved.
            Assert.AreEqual(myUIFormInfo.Width, loadedUIFormInfo.Width);
            Assert.AreEqual(myUIFormInfo.Height, loadedUIFormInfo.Height);
            Assert.AreEqual(myUIFormInfo.Title, loadedUIFormInfo.Title);
            Assert.AreEqual(myUIFormInfo.Generated, loadedUIFormInfo.Generated);
            Assert.AreEqual(myUIFormInfo.UIViewID, loadedUIFormInfo.UIViewID);
        }
        [Test]
        public void Test_DeleteUIFormInfo()
        {
            CheckIfTestShouldBeIgnored();
            //Arrange
            UIFormInfo myUIFormInfo = TestUtilsShared.CreateSavedUIFormInfo();

            //Act
            myUIFormInfo.MarkForDelete();
            myUIFormInfo.Save();

            // After the delete is saved, loading by ID is expected to throw
            // BusObjDeleteConcurrencyControlException; Assert.Fail raises a different exception
            // type, so it escapes the catch and fails the test if the load succeeds.
            try
            {
                UIFormInfo loadedPerson = Broker.GetBusinessObject<UIFormInfo>(myUIFormInfo.ID);
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // Both parts of the message are checked: the general refresh-after-delete text and
                // the line naming the UIFormInfo class.
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                StringAssert.Contains("There are no records in the database for the Class: UIFormInfo", ex.Message);
            }
        }
        [Test]
        public void Test_UpdateUIFormInfo_UpdateTitle()
        {
            //---------------Set up test pack-------------------
            UIFormInfo uiFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
            Assert.IsFalse(uiFormInfo.Status.IsNew);
            string errorMessage;
            // Precondition: a saved form must be editable before its title is changed.
            Assert.IsTrue(uiFormInfo.IsEditable(out errorMessage));
            //---------------Execute Test ----------------------
            uiFormInfo.Title = "Test Form";
            //---------------Test Result -----------------------
            Assert.IsFalse(uiFormInfo.Status.IsNew);
        }
        [Test]
        public void Test_UpdateUIFormInfo()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------

            UIFormInfo myUIFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
            // Each property gets a fresh random value; UIViewID comes from a newly saved view so
            // that it refers to a stored view.
            int newWidth = TestUtilsShared.GetRandomInt();
            myUIFormInfo.Width = newWidth;
            int newHeight = TestUtilsShared.GetRandomInt();
            myUIFormInfo.Height = newHeight;
            string newTitle = TestUtilsShared.GetRandomString();
            myUIFormInfo.Title = newTitle;
            bool newGenerated = TestUtilsShared.GetRandomBoolean();
            myUIFormInfo.Generated = newGenerated;
            Guid newUIViewID = TestUtilsUIView.CreateSavedUIView().UIViewID;
            myUIFormInfo.UIViewID = newUIViewID;

            //---------------Execute Test ----------------------

            myUIFormInfo.Save();
            // Clearing the loaded objects and forcing a collection before the reload makes the
            // broker load the form again, so the comparisons check what Save stored and not the
            // instance still in memory.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            UIFormInfo loadedUIFormInfo = Broker.GetBusinessObject<UIFormInfo>(myUIFormInfo.ID);
            //---------------Test Result -----------------------
            Assert.AreEqual(newWidth, loadedUIFormInfo.Width);
            Assert.AreEqual(newHeight, loadedUIFormInfo.Height);
            Assert.AreEqual(newTitle, loadedUIFormInfo.Title);
            Assert.AreEqual(newGenerated, loadedUIFormInfo.Generated);
            Assert.AreEqual(newUIViewID, loadedUIFormInfo.UIViewID);

        }
        [Test]
        public void Test_PropertyGetters()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIFormInfo myUIFormInfo = new UIFormInfo();
            // Values are set and read back on an unsaved form, checking the typed getters and
            // setters without any persistence.
            int newWidth = TestUtilsShared.GetRandomInt();
            myUIFormInfo.Width = newWidth;
            int newHeight = TestUtilsShared.GetRandomInt();
            myUIFormInfo.Height = newHeight;
            string newTitle = TestUtilsShared.GetRandomString();
            myUIFormInfo.Title = newTitle;
            bool newGenerated = TestUtilsShared.GetRandomBoolean();
            myUIFormInfo.Generated = newGenerated;
            Guid newUIViewID = TestUtilsUIView.CreateSavedUIView().UIViewID;
            myUIFormInfo.UIViewID = newUIViewID;
            //---------------Execute Test ----------------------

            //---------------Test Result -----------------------
            Assert.AreEqual(newWidth, myUIFormInfo.Width);
            Assert.AreEqual(newHeight, myUIFormInfo.Height);
            Assert.AreEqual(newTitle, myUIFormInfo.Title);
            Assert.AreEqual(newGenerated, myUIFormInfo.Generated);
            Assert.AreEqual(newUIViewID, myUIFormInfo.UIViewID);
        }
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIFormInfo myUIFormInfo = new UIFormInfo();
            // GetPropertyValue finds properties by name, so each comparison below fails if a typed
            // setter stored its value under a different name from the one given here.
            int newWidth = TestUtilsShared.GetRandomInt();
            myUIFormInfo.Width = newWidth;
            int newHeight = TestUtilsShared.GetRandomInt();
            myUIFormInfo.Height = newHeight;
            string newTitle = TestUtilsShared.GetRandomString();
            myUIFormInfo.Title = newTitle;
            bool newGenerated = TestUtilsShared.GetRandomBoolean();
            myUIFormInfo.Generated = newGenerated;
            Guid newUIViewID = TestUtilsUIView.CreateSavedUIView().UIViewID;
            myUIFormInfo.UIViewID = newUIViewID;
            //---------------Execute Test ----------------------

            //---------------Test Result -----------------------
            Assert.AreEqual(newWidth, myUIFormInfo.GetPropertyValue("Width"));
            Assert.AreEqual(newHeight, myUIFormInfo.GetPropertyValue("Height"));
            Assert.AreEqual(newTitle, myUIFormInfo.GetPropertyValue("Title"));
            Assert.AreEqual(newGenerated, myUIFormInfo.GetPropertyValue("Generated"));
            Assert.AreEqual(newUIViewID, myUIFormInfo.GetPropertyValue("UIViewID"));
        }
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIFormInfo myUIFormInfo = new UIFormInfo();
            int newWidth = TestUtilsShared.GetRandomInt();
            // The reverse direction: values are written by name through SetPropertyValue and read
            // back through the typed getters.
            myUIFormInfo.SetPropertyValue("Width", newWidth);
            int newHeight = TestUtilsShared.GetRandomInt();
            myUIFormInfo.SetPropertyValue("Height", newHeight);
            string newTitle = TestUtilsShared.GetRandomString();
            myUIFormInfo.SetPropertyValue("Title", newTitle);
            bool newGenerated = TestUtilsShared.GetRandomBoolean();
            myUIFormInfo.SetPropertyValue("Generated", newGenerated);
            Guid newUIViewID = TestUtilsUIView.CreateSavedUIView().UIViewID;
            myUIFormInfo.SetPropertyValue("UIViewID", newUIViewID);
            //---------------Execute Test ----------------------

            //---------------Test Result -----------------------
            Assert.AreEqual(newWidth, myUIFormInfo.Width);
            Assert.AreEqual(newHeight, myUIFormInfo.Height);
            Assert.AreEqual(newTitle, myUIFormInfo.Title);
            Assert.AreEqual(newGenerated, myUIFormInfo.Generated);
            Assert.AreEqual(newUIViewID, myUIFormInfo.UIViewID);
        }
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIFormInfo myUIFormInfo = TestUtilsShared.CreateSavedUIFormInfo();

            //---------------Execute Test ----------------------
            myUIFormInfo.Title = null;
            // Title set to null must be saved as null, and the reload after clearing the loaded
            // objects should return it unchanged.
            myUIFormInfo.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            UIFormInfo loadedUIFormInfo = Broker.GetBusinessObject<UIFormInfo>(myUIFormInfo.ID);

            //---------------Test Result -----------------------
            Assert.IsNull(loadedUIFormInfo.Title);
        }

        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            UIFormInfo myUIFormInfo = TestUtilsShared.CreateUnsavedValidUIFormInfo();
            // Every compulsory property is nulled so one validation failure can be checked for all
            // five at once.
            myUIFormInfo.UIFormID = null;
            myUIFormInfo.Width = null;
            myUIFormInfo.Height = null;
            myUIFormInfo.Generated = null;
            myUIFormInfo.UIViewID = null;
            //---------------Execute Test ----------------------
            try
            {
                // Save must throw BusObjectInAnInvalidStateException; Assert.Fail is not of that
                // type, so it escapes the catch and fails the test if Save succeeds.
                myUIFormInfo.Save();
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                //---------------Test Result -----------------------
                StringAssert.Contains("UI Form ID' is a compulsory field and has no value", ex.Message);
                // The message uses display names with spaces, such as UI Form ID and UI View ID,
                // rather than the property names.
                StringAssert.Contains("Width' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Height' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Generated' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("UI View ID' is a compulsory field and has no value", ex.Message);
            }
        }

        [Test]
        public void Test_ReadWriteRules()
        {
            CheckIfTestShouldBeIgnored();
            // Rules are read from the class definition, including inherited property definitions,
            // not from an instance.
            ClassDef def = ClassDef.Get<UIFormInfo>();
            //---------------Set up test pack-------------------
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            Assert.AreEqual(ReadWriteRule.WriteNew.ToString(), def.PropDefColIncludingInheritance["UIFormID"].ReadWriteRule.ToString());

            //---------------Test Result -----------------------
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), def.PropDefColIncludingInheritance["Width"].ReadWriteRule.ToString());

            // UIFormID may be written only while the object is new (WriteNew); every other listed
            // property is ReadWrite. The enum values are compared as strings.
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), def.PropDefColIncludingInheritance["Height"].ReadWriteRule.ToString());

            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), def.PropDefColIncludingInheritance["Title"].ReadWriteRule.ToString());

            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), def.PropDefColIncludingInheritance["Generated"].ReadWriteRule.ToString());

            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), def.PropDefColIncludingInheritance["UIViewID"].ReadWriteRule.ToString());

        }
        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
        }

        [Test]
        public void Test_LoadThroughSingleRelationship_UIView()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // The saved form already carries a view, which is captured here before the loaded
            // objects are cleared.
            UIFormInfo uiFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
            UIView uiView = uiFormInfo.UIView;
            //cleaning business object manager removes object from cache, and invalidates the owning object
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            // The view is loaded again after clearing; the assertions use AreEqual, so the old and
            // reloaded views must compare equal, and both the old and the reloaded form must
            // resolve their UIView to it.
            UIView uiViewLoaded = Broker.GetBusinessObject<UIView>(uiView.ID);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            UIFormInfo uiFormInfoLoaded = Broker.GetBusinessObject<UIFormInfo>(uiFormInfo.ID);
            //---------------Test Result -----------------------
            Assert.AreEqual(uiView, uiFormInfoLoaded.UIView);
            Assert.AreEqual(uiViewLoaded, uiFormInfoLoaded.UIView);
            Assert.AreEqual(uiViewLoaded, uiFormInfo.UIView);
        }

        [Test]
        public void Test_LoadThroughMultipleRelationship_UITabs()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            UIFormInfo uiFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
            UITab uiTabInfo = TestUtilsUITab.CreateUnsavedValidUITab();
            // The tab is tied to the form by setting the UIFormID foreign key directly, not by
            // adding it to UITabs.
            uiTabInfo.UIFormID = uiFormInfo.UIFormID;
            uiTabInfo.Save();
            //cleaning business object manager removes object from cache, and invalidates the owning object
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            // Even after clearing, the form held from before still finds one tab through its
            // UITabs relationship.
            Assert.AreEqual(1, uiFormInfo.UITabs.Count);
            UITab uiTabInfoLoaded = Broker.GetBusinessObject<UITab>(uiTabInfo.ID);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            UIFormInfo uiFormInfoLoaded = Broker.GetBusinessObject<UIFormInfo>(uiFormInfo.ID);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, uiFormInfoLoaded.UITabs.Count);
            // Index 0 of the reloaded form's tabs must equal the original tab, the reloaded tab
            // and the old form's first tab.
            Assert.AreEqual(uiTabInfo, uiFormInfoLoaded.UITabs[0]);
            Assert.AreEqual(uiTabInfoLoaded, uiFormInfoLoaded.UITabs[0]);
            Assert.AreEqual(uiTabInfoLoaded, uiFormInfo.UITabs[0]);
        }
        [Test]
        public void Test_MultipleRelationshipDeletion_DeleteRelated_UITabs()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            UIFormInfo uiFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
            UITab uiTabInfo = TestUtilsUITab.CreateUnsavedValidUITab();
            uiTabInfo.UIFormID = uiFormInfo.UIFormID;
            uiTabInfo.Save();
            Assert.AreEqual(1, uiFormInfo.UITabs.Count);
            IRelationshipDef relationship =
                ClassDef.Get<UIFormInfo>().RelationshipDefCol["UITabs"];
            // Precondition: the UITabs relationship is defined with DeleteRelated, which is why
            // deleting the form should remove the tab as well.
            Assert.AreEqual(DeleteParentAction.DeleteRelated, relationship.DeleteParentAction);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            uiFormInfo.MarkForDelete();
            uiFormInfo.Save();
            //cleaning business object manager removes object from cache, and invalidates the owning object
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            //---------------Test Result -----------------------
            UIFormInfo loadedPerson;
            // The form must now be missing: the lookup should throw
            // BusObjDeleteConcurrencyControlException with a message naming UIFormInfo, and
            // Assert.Fail escapes the catch if it does not.
            try
            {
                loadedPerson = Broker.GetBusinessObject<UIFormInfo>(uiFormInfo.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: UIFormInfo"));
            }
            UITab loadedUIFormInfo;
            // The tab must be missing too, which confirms that the delete reached the related
            // object; its message names UITab.
            try
            {
                loadedUIFormInfo = Broker.GetBusinessObject<UITab>(uiTabInfo.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: UITab"));
            }

        }
    }
}
