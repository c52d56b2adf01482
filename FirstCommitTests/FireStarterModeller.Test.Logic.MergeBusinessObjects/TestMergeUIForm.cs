/*
 * NUnit tests check the merger that MergeableBORegistry resolves for UIFormInfo, where
 * MergeBOFrom(uiFormTo, uiFormFrom) takes values from its first argument and applies them to its
 * second. Each test builds a source form, either through a BOTestFactory or through CreateUITab,
 * and a target form by hand, often filled by AddCopiedUITab. The copied tabs share a name with
 * their source tab but get their own ordinal positions. After the merge the tests check the
 * target's tab count, ordinal positions, title and pending change types. TestUtilsLogic setup runs
 * once per fixture and again before every test.
 */
namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    using System;
    using System.Linq;
    using FireStarter.Base;
    using FireStarter.Base.BusinessObjectMerger;
    using FireStarterModeller.BO;
    using FireStarterModeller.Test.BO;
    using Habanero.BO;
    using Habanero.Testability;
    using NUnit.Framework;

    [TestFixture]
    public class TestMergeUIForm
    {
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_MergeUIForm_ShouldMergeUITabs()
        {
            // ---------------------- SETUP SECTION ----------------------
            IMergeBO<UIFormInfo> mergeBOBase = MergeableBORegistry.Instance.Resolve<UIFormInfo>();
            UIFormInfo uiFormTo = TestUtilsUIFormInfo.GetFactory()
                                                     .WithMany(columnLayout => columnLayout.UITabs)
                                                     .WithOutSingleRelationships()
                                                     .CreateValidBusinessObject();
            BusinessObjectCollection<UITab> uiTabList = uiFormTo.UITabs;
            // Indexing up to [2] presumes WithMany created at least three tabs; the Greater
            // assertion below checks that.
            SetOrdinalPos(uiTabList[0]);
            SetOrdinalPos(uiTabList[1]);
            SetOrdinalPos(uiTabList[2]);

            UIFormInfo uiFormFrom = new UIFormInfo();

            // ---------------------- IMPLEMENTATION SECTION ----------------------

            Assert.Greater(uiFormTo.UITabs.Count, 2);
            Assert.AreEqual(0, uiFormFrom.UITabs.Count);
            // The target starts with no tabs, so the counts can only match if the merge adds one
            // tab to uiFormFrom for each tab in uiFormTo.
            mergeBOBase.MergeBOFrom(uiFormTo, uiFormFrom);
            Assert.AreEqual(uiFormTo.UITabs.Count, uiFormFrom.UITabs.Count);
        }

        [Test]
        public void Test_MergeUIForm_WhenTwoUpdatedFields_ShouldUpdateFields()
        {
            // ---------------------- SETUP SECTION ----------------------
            IMergeBO<UIFormInfo> mergeBOBase = MergeableBORegistry.Instance.Resolve<UIFormInfo>();
            UIFormInfo uiFormTo = TestUtilsUIFormInfo.GetFactory()
                                                     .WithTwo(columnLayout => columnLayout.UITabs)
                                                     .WithOutSingleRelationships()
                                                     .CreateValidBusinessObject();

            BusinessObjectCollection<UITab> uiTabList = uiFormTo.UITabs;
            UITab uiTab1 = uiTabList[0];
            SetOrdinalPos(uiTab1);
            UITab uiTab2 = uiTabList[1];
            SetOrdinalPos(uiTab2);
            UIFormInfo uiFormFrom = new UIFormInfo();
            // Each copy matches its source by name but gets a separately generated ordinal
            // position, so the pre-merge asserts expect the positions to differ. That makes equal
            // positions after the merge evidence that the merge itself copied them.
            UITab uiTab1Copy = AddCopiedUITab(uiFormFrom, uiTab1);
            UITab uiTab2Copy = AddCopiedUITab(uiFormFrom, uiTab2);
            // ---------------------- IMPLEMENTATION SECTION ----------------------
            Assert.AreEqual(2, uiFormTo.UITabs.Count);
            Assert.AreEqual(uiTab1.Name, uiTab1Copy.Name);
            // ToString is compared as well as Name, so both tabs must render the same text before
            // the merge.
            Assert.AreEqual(uiTab1.ToString(), uiTab1Copy.ToString());
            Assert.AreNotEqual(uiTab1.OrdinalPosition, uiTab1Copy.OrdinalPosition);


            Assert.AreEqual(uiTab2.Name, uiTab2Copy.Name);
            Assert.AreNotEqual(uiTab2.OrdinalPosition, uiTab2Copy.OrdinalPosition);
            Assert.AreEqual(uiTab2.ToString(), uiTab2Copy.ToString());

            mergeBOBase.MergeBOFrom(uiFormTo, uiFormFrom);

            Assert.IsNotNull(uiFormFrom);
            Assert.AreEqual(2, uiFormFrom.UITabs.Count);

            // First and Last line up with uiTab1 and uiTab2 because the copies were added to
            // uiFormFrom in that order.
            UITab resultUiTab1 = uiFormFrom.UITabs.First();
            Assert.AreEqual(uiTab1.Name, resultUiTab1.Name);
            Assert.AreEqual(uiTab1.OrdinalPosition, resultUiTab1.OrdinalPosition);
            UITab resultUiTab2 = uiFormFrom.UITabs.Last();
            Assert.AreEqual(uiTab2.Name, resultUiTab2.Name);
            Assert.AreEqual(uiTab2.OrdinalPosition, resultUiTab2.OrdinalPosition);
        }

        private static void SetOrdinalPos(UITab uiTab)
        {
            // The tab instance is passed so the factory produces a value valid for that particular
            // object.
            uiTab.OrdinalPosition = GetValidOrdinalPos(uiTab);
        }

        private static int? GetValidOrdinalPos(UITab uiTab)
        {
            // Asks the UITab factory for a value that passes the OrdinalPosition property's rules;
            // the int? return matches that property's nullable type.
            return GetFactory().GetValidPropValue(uiTab, layout => layout.OrdinalPosition);
        }

        private static BOTestFactory<UITab> GetFactory()
        {
            return TestUtilsUITab.GetFactory();
        }

        [Test]
        public void Test_MergeUIForm_WhenOneRemovedUiField_ShouldUpdateFieldStatusToDelete()
        {
            // ---------------------- SETUP SECTION ----------------------
            IMergeBO<UIFormInfo> mergeBOBase = MergeableBORegistry.Instance.Resolve<UIFormInfo>();
            // Both forms are built without the factory here, so only the tabs created below exist.
            UIFormInfo uiFormTo = new UIFormInfo();
            UITab uiTabTo1 = CreateUITab(uiFormTo);
            UITab uiTabTo2 = CreateUITab(uiFormTo);

            UIFormInfo uiFormFrom = new UIFormInfo();
            UITab uiTabFrom1 = AddCopiedUITab(uiFormFrom, uiTabTo1);
            UITab uiTabFrom2 = AddCopiedUITab(uiFormFrom, uiTabTo2);
            // Tab 2 is removed from the source only after it has been copied, which leaves the
            // target with a tab that has no counterpart.
            uiFormTo.UITabs.Remove(uiTabTo2);

            // ---------------------- IMPLEMENTATION SECTION ----------------------

            Assert.AreEqual(1, uiFormTo.UITabs.Count);
            Assert.AreEqual(2, uiFormFrom.UITabs.Count);
            Assert.AreNotEqual(uiTabTo1.OrdinalPosition, uiTabFrom1.OrdinalPosition);
            Assert.AreNotEqual(ChangeType.Deleted, uiTabFrom1.PendingChangeType);
            // These pre-merge checks make sure the Deleted and Update states asserted at the end
            // come from the merge and were not already present.
            Assert.AreNotEqual(ChangeType.None, uiTabFrom2.PendingChangeType);

            mergeBOBase.MergeBOFrom(uiFormTo, uiFormFrom);

            Assert.IsNotNull(uiFormFrom);
            Assert.AreEqual(2, uiFormFrom.UITabs.Count);

            UITab resultUiTab1 = uiFormFrom.UITabs.First();
            // AreSame shows the merge updates the existing target tab objects in place instead of
            // replacing them.
            Assert.AreSame(resultUiTab1, uiTabFrom1);
            UITab resultUiTab2 = uiFormFrom.UITabs.Last();
            Assert.AreSame(resultUiTab2, uiTabFrom2);

            // The unmatched tab stays in the collection and is marked Deleted, while the matched
            // tab is marked Update.
            Assert.AreEqual(ChangeType.Deleted, resultUiTab2.PendingChangeType);
            Assert.AreEqual(ChangeType.Update, resultUiTab1.PendingChangeType);
        }

        [Test]
        public void Test_MergeUIForm_WhenMergeToNotNull_ShouldUpdateUIForm()
        {
            // ---------------------- SETUP SECTION ----------------------
            IMergeBO<UIFormInfo> mergeBOBase = MergeableBORegistry.Instance.Resolve<UIFormInfo>();
            BOTestFactory<UIFormInfo> factory = TestUtilsUIFormInfo.GetFactory();

            // WithValueFor makes sure Title is filled in, so it differs from the blank title of
            // the new target form.
            UIFormInfo uiFormTo = factory.WithOutSingleRelationships()
                                         .WithValueFor(frm => frm.Title).CreateValidBusinessObject();
            UIFormInfo uiFormFrom = new UIFormInfo();

            // ---------------------- IMPLEMENTATION SECTION ----------------------
            Assert.AreNotEqual(uiFormTo.Title, uiFormFrom.Title);
            mergeBOBase.MergeBOFrom(uiFormTo, uiFormFrom);
            Assert.AreEqual(uiFormTo.Title, uiFormFrom.Title);
        }

        /// <summary>
        /// Only Name is copied. The new tab is added to the form passed as toUIForm.
        /// </summary>
        private static UITab AddCopiedUITab(UIFormInfo toUIForm, UITab fromUIfield)
        {
            UITab uiTab = new UITab
                                { 
                                  Name = fromUIfield.Name, 
                                };
            
            // This calls the overload without an instance, unlike GetValidOrdinalPos, and the
            // generated value normally differs from the source tab's position.
            uiTab.OrdinalPosition = GetFactory().GetValidPropValue(layout => layout.OrdinalPosition);
            toUIForm.UITabs.Add(uiTab);
            return uiTab;
        }

        private static UITab CreateUITab(UIFormInfo uiFormInfo)
        {
            // CreateBusinessObject makes the tab inside the form's UITabs collection, so there is
            // no separate Add call here, unlike in AddCopiedUITab.
            UITab uiTab = uiFormInfo.UITabs.CreateBusinessObject();
            uiTab.OrdinalPosition = GetFactory().GetValidPropValue(layout => layout.OrdinalPosition);
            uiTab.Name = GetFactory().GetValidPropValue(layout => layout.Name);
            return uiTab;
        }
    }
}
