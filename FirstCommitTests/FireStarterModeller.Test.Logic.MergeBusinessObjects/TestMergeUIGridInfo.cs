/*
 * NUnit tests for the merger that MergeableBORegistry resolves for UIGridInfo. They check that
 * MergeBOFrom copies grid columns, the sort column and the grid filter from a source grid into a
 * target grid. They also check that target items with no counterpart in the source are flagged as
 * pending deletion rather than removed. Each merge test builds a source grid, builds a target
 * whose values differ, asserts that difference, merges, then asserts the target now agrees.
 * Private helpers create target columns that share a PropertyName with a source column but carry
 * their own ordinal position. The last two tests call MergeUIGridColumnInfo.MatchBusinessObject
 * directly to show that columns are paired by PropertyName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using FireStarterModeller.Logic.MergeBusinessObjects;
using FireStarterModeller.Test.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Test.BO;
using Habanero.Testability;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    [TestFixture]
    public class TestMergeUIGridInfo
    {
        /// <summary>
        /// Runs once before any test in the fixture; SetupTest below runs again before each
        /// individual test.
        /// </summary>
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
        public void Test_MergeUIGridInfo_WhenNewColumns_ShouldMergeUIColumns()
        {
            //---------------Set up test pack-------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<UIGridInfo>();
            // The factory builds a valid grid with a collection of columns and no single
            // relationships. Indexes 0 to 2 are used below, which is why the count is asserted to
            // be greater than two.
            var uiGridInfo = TestUtilsUIGridInfo
                .GetFactory()
                .WithMany<UIGridColumnInfo>(columnLayout => columnLayout.UIColumns)
                .WithOutSingleRelationships()
                .CreateValidBusinessObject();
            BusinessObjectCollection<UIGridColumnInfo> uiColumns = uiGridInfo.UIColumns;
            // Only the first three columns get an explicit factory-valid OrdinalPosition; any
            // further columns keep whatever the factory gave them.
            SetOrdinalPos(uiColumns[0]);
            SetOrdinalPos(uiColumns[1]);
            SetOrdinalPos(uiColumns[2]);
            // The target starts with no columns, so every source column has no match and must be
            // added; the result check compares counts only.
            var mergeTo = new UIGridInfo();

            Assert.Greater(uiGridInfo.UIColumns.Count, 2);
            Assert.AreEqual(0, mergeTo.UIColumns.Count);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(uiGridInfo, mergeTo);
            //---------------Test Result -----------------------
            Assert.AreEqual(uiGridInfo.UIColumns.Count, mergeTo.UIColumns.Count);
        }

        [Test]
        public void Test_MergeUIGridInfo_WhenTwoUpdatedColumns_ShouldUpdateColumns()
        {
            //---------------Set up test pack-------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<UIGridInfo>();
            // WithTwo yields exactly two columns, which the assertion on the source count
            // confirms.
            var uiGridInfo = TestUtilsUIGridInfo
                .GetFactory()
                .WithTwo<UIGridColumnInfo>(columnLayout => columnLayout.UIColumns)
                .WithOutSingleRelationships()
                .CreateValidBusinessObject();
            BusinessObjectCollection<UIGridColumnInfo> getUIColumns = uiGridInfo.UIColumns;
            UIGridColumnInfo getUIColumnInfoOne = getUIColumns[0];
            SetOrdinalPos(getUIColumnInfoOne);
            UIGridColumnInfo getUIColumnInfoTwo = getUIColumns[1];
            SetOrdinalPos(getUIColumnInfoTwo);
            var mergeToUIGridInfo = new UIGridInfo();

            // Each target column copies the source PropertyName but draws its own random valid
            // ordinal position. The asserts below need the two positions to differ, so the merge's
            // effect on OrdinalPosition is visible.
            UIGridColumnInfo fromUIColumnInfoOne = AddCopiedUIGridColumnInfo(mergeToUIGridInfo, getUIColumnInfoOne);
            UIGridColumnInfo fromUIColumnInfoTwo = AddCopiedUIGridColumnInfo(mergeToUIGridInfo, getUIColumnInfoTwo);

            Assert.AreEqual(2, uiGridInfo.UIColumns.Count);
            Assert.AreEqual(getUIColumnInfoOne.PropertyName, fromUIColumnInfoOne.PropertyName);
            Assert.AreNotEqual(getUIColumnInfoOne.OrdinalPosition, fromUIColumnInfoOne.OrdinalPosition);
            Assert.AreEqual(getUIColumnInfoTwo.PropertyName, fromUIColumnInfoTwo.PropertyName);
            Assert.AreNotEqual(getUIColumnInfoTwo.OrdinalPosition, fromUIColumnInfoTwo.OrdinalPosition);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(uiGridInfo, mergeToUIGridInfo);
            //---------------Test Result -----------------------
            Assert.IsNotNull(mergeToUIGridInfo);
            // The count stays at two, so matched columns are updated in place rather than added
            // alongside the existing ones.
            Assert.AreEqual(2, mergeToUIGridInfo.UIColumns.Count);
            // First and Last rely on the target collection keeping the order in which the copied
            // columns were added.
            UIGridColumnInfo mergedUIColumnInfoOne = mergeToUIGridInfo.UIColumns.First();
            Assert.AreEqual(getUIColumnInfoOne.PropertyName, mergedUIColumnInfoOne.PropertyName);
            Assert.AreEqual(getUIColumnInfoOne.OrdinalPosition, mergedUIColumnInfoOne.OrdinalPosition);

            UIGridColumnInfo mergedUIColumnInfoTwo = mergeToUIGridInfo.UIColumns.Last();
            Assert.AreEqual(getUIColumnInfoTwo.PropertyName, mergedUIColumnInfoTwo.PropertyName);
            Assert.AreEqual(getUIColumnInfoTwo.OrdinalPosition, mergedUIColumnInfoTwo.OrdinalPosition);
        }

        /// <summary>
        /// Overwrites the column's OrdinalPosition with a value the column factory considers valid.
        /// </summary>
        private static void SetOrdinalPos(UIGridColumnInfo uiGridColumnInfo)
        {
            uiGridColumnInfo.OrdinalPosition = GetValidOrdinalPos(uiGridColumnInfo);
        }

        /// <summary>
        /// Asks the column factory for a valid OrdinalPosition for this particular instance. The
        /// result is int? to match the property's type.
        /// </summary>
        private static int? GetValidOrdinalPos(UIGridColumnInfo uiGridColumnInfo)
        {
            return GetFactory().GetValidPropValue(uiGridColumnInfo, gridColumn => gridColumn.OrdinalPosition);
        }

        /// <summary>
        /// Gives every helper the column factory from TestUtilsUIGridColumnInfo.
        /// </summary>
        private static BOTestFactory<UIGridColumnInfo> GetFactory()
        {
            return TestUtilsUIGridColumnInfo.GetFactory();
        }

        [Test]
        public void Test_MergeUIGridInfo_WhenOneRemovedUIGrid_ShouldUpdateFieldStatusToDelete()
        {
            //---------------Set up test pack-------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<UIGridInfo>();
            // Columns are created through the source grid's UIColumns collection, so both start
            // out belonging to it.
            var uiGridInfo = new UIGridInfo();
            UIGridColumnInfo getUIColumnInfoOne = CreateUIGridColumnInfo(uiGridInfo);
            UIGridColumnInfo getUIColumnInfoTwo = CreateUIGridColumnInfo(uiGridInfo);
            var mergeTo = new UIGridInfo();
            UIGridColumnInfo fromUIColumnInfoOne = AddCopiedUIGridColumnInfo(mergeTo, getUIColumnInfoOne);
            UIGridColumnInfo fromUIColumInfoTwo = AddCopiedUIGridColumnInfo(mergeTo, getUIColumnInfoTwo);
            // Removal happens after the target copies exist, leaving the second target column with
            // no counterpart in the source.
            uiGridInfo.UIColumns.Remove(getUIColumnInfoTwo);

            Assert.AreEqual(1, uiGridInfo.UIColumns.Count);
            Assert.AreEqual(2, mergeTo.UIColumns.Count);
            Assert.AreNotEqual(getUIColumnInfoOne.OrdinalPosition, fromUIColumnInfoOne.OrdinalPosition);
            // These preconditions show that neither target column is already flagged Created or
            // Deleted. Any such flag after the merge therefore comes from MergeBOFrom.
            Assert.AreNotEqual(ChangeType.Created, fromUIColumnInfoOne.PendingChangeType);
            Assert.AreNotEqual(ChangeType.Deleted, fromUIColumInfoTwo.PendingChangeType);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(uiGridInfo, mergeTo);
            //---------------Test Result -----------------------
            Assert.IsNotNull(mergeTo);
            // The unmatched column is not taken out of the collection. It stays as the same
            // instance and is only marked Deleted, while the matched column is marked Updated
            // because its ordinal position was overwritten.
            Assert.AreEqual(2, mergeTo.UIColumns.Count);
            UIGridColumnInfo mergedUIColumnInfoOne = mergeTo.UIColumns.First();
            Assert.AreSame(mergedUIColumnInfoOne, fromUIColumnInfoOne);
            UIGridColumnInfo mergedUIColumnInfoTwo = mergeTo.UIColumns.Last();
            Assert.AreSame(mergedUIColumnInfoTwo, fromUIColumInfoTwo);
            Assert.AreEqual(ChangeType.Deleted, mergedUIColumnInfoTwo.PendingChangeType);
            Assert.AreEqual(ChangeType.Updated, mergedUIColumnInfoOne.PendingChangeType);
        }


        [Test]
        public void Test_MergeUIGridInfo_WhenMergeToNotNull_ShouldUpdateUIGridInfo()
        {
            //---------------Set up test pack-------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<UIGridInfo>();
            BOTestFactory<UIGridInfo> factory = TestUtilsUIGridInfo.GetFactory();

            // WithValueFor makes sure SortColumn has a value, so it differs from the unset
            // SortColumn of a new grid, as asserted next.
            var mergeFrom = factory
                .WithOutSingleRelationships()
                .WithValueFor(frm => frm.SortColumn)
                .CreateValidBusinessObject();
            var mergeTo = new UIGridInfo();
            Assert.AreNotEqual(mergeFrom.SortColumn, mergeTo.SortColumn);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(mergeFrom, mergeTo);
            //---------------Test Result -----------------------
            Assert.AreEqual(mergeFrom.SortColumn, mergeTo.SortColumn);
        }

        [Test]
        public void Test_MergeUIGridInfo_WhenAddGridFilter_ShouldCloneGridFilterAndAddToGrid()
        {
            //---------------Set up test pack-------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<UIGridInfo>();
            UIGridInfo uiGridInfo = TestUtilsUIGridInfo.CreateUnsavedValidUIGridInfo_WNoUIView();
            // Only Columns is set; FilterMode keeps its default, which the target's new filter
            // must also carry after the merge.
            var uiGridFilter = new UIGridFilter() { Columns = RandomValueGen.GetRandomInt() };
            uiGridInfo.UIGridFilter = uiGridFilter;
            var mergeTo = new UIGridInfo();
            Assert.IsNull(mergeTo.UIGridFilter);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(uiGridInfo, mergeTo);
            //---------------Test Result -----------------------
            Assert.IsNotNull(mergeTo.UIGridFilter);
            // The values must match but the instance must not, so the merge clones the source
            // filter instead of sharing it between grids.
            Assert.AreEqual(uiGridFilter.Columns, mergeTo.UIGridFilter.Columns);
            Assert.AreEqual(uiGridFilter.FilterMode, mergeTo.UIGridFilter.FilterMode);
            Assert.AreNotSame(uiGridFilter, mergeTo.UIGridFilter);
        }

        [Test]
        public void Test_MergeUIGridInfo_WhenUpdateGridFilter_ShouldCloneGridFilterAndAddToProp()
        {
            //---------------Set up test pack-------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<UIGridInfo>();
            UIGridInfo mergeFromUIGridInfo = TestUtilsUIGridInfo.CreateUnsavedValidUIGridInfo_WNoUIView();

            BOTestFactory<UIGridFilter> gridFilterFactory = TestUtilsUIGridFilter.GetFactory();
            // The source filter gets a random Columns value and a factory-valid FilterMode.
            var mergeFromUIGridFilter = new UIGridFilter()
            {
                Columns = RandomValueGen.GetRandomInt(),
                FilterMode = gridFilterFactory.GetValidPropValue(filter => filter.FilterMode)
            };
            mergeFromUIGridInfo.UIGridFilter = mergeFromUIGridFilter;

            var mergeToUIGridFilter = new UIGridFilter();
            // The target's FilterMode is drawn from GetRandomEnum, given the source mode; the
            // assertion at 205 confirms the two modes differ before the merge.
            mergeToUIGridFilter.FilterMode = RandomValueGen.GetRandomEnum(mergeFromUIGridFilter.FilterMode);
            var mergeToUIGridInfo = new UIGridInfo()
            {
                UIGridFilter = mergeToUIGridFilter
            };
            Assert.IsNotNull(mergeToUIGridInfo.UIGridFilter);
            Assert.AreNotEqual(mergeFromUIGridFilter.Columns, mergeToUIGridInfo.UIGridFilter.Columns);
            Assert.AreNotEqual(mergeFromUIGridFilter.FilterMode, mergeToUIGridInfo.UIGridFilter.FilterMode);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(mergeFromUIGridInfo, mergeToUIGridInfo);
            //---------------Test Result -----------------------
            Assert.IsNotNull(mergeToUIGridInfo.UIGridFilter);
            Assert.AreEqual(mergeFromUIGridFilter.Columns, mergeToUIGridInfo.UIGridFilter.Columns);
            Assert.AreEqual(mergeFromUIGridFilter.FilterMode, mergeToUIGridInfo.UIGridFilter.FilterMode);
            // The existing target filter object is kept and its properties overwritten; it is
            // neither replaced by a clone nor by the source instance.
            Assert.AreSame(mergeToUIGridFilter, mergeToUIGridInfo.UIGridFilter);
            Assert.AreNotSame(mergeFromUIGridFilter, mergeToUIGridInfo.UIGridFilter);
        }

        [Test]
        public void Test_MergeUIGridInfo_WhenDeleteGridFilter_ShouldMarkPendingChangesDelete()
        {
            //---------------Set up test pack-------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<UIGridInfo>();
            // This grid is created without a filter, as the assertion that its UIGridFilter is
            // null confirms.
            UIGridInfo mergeFromUIGridInfo = TestUtilsUIGridInfo.CreateUnsavedValidUIGridInfo_WNoUIView();

            var mergeToUIGridInfo = new UIGridInfo();
            UIGridFilter mergeToUIGridFilter = new UIGridFilter()
            {
                Columns = RandomValueGen.GetRandomInt()
            };
            mergeToUIGridInfo.UIGridFilter = mergeToUIGridFilter;
            Assert.IsNotNull(mergeToUIGridInfo.UIGridFilter);
            Assert.IsNull(mergeFromUIGridInfo.UIGridFilter);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(mergeFromUIGridInfo, mergeToUIGridInfo);
            //---------------Test Result -----------------------
            Assert.IsNotNull(mergeToUIGridInfo.UIGridFilter);
            // The target's filter stays attached after the merge and is only flagged for deletion,
            // the same way unmatched columns are handled.
            Assert.AreEqual(ChangeType.Deleted, mergeToUIGridInfo.UIGridFilter.PendingChangeType);
        }

        /// <summary>
        /// Builds a standalone column with the source PropertyName and an independently drawn valid
        /// OrdinalPosition, adds it to the target's UIColumns and returns it. A matched pair
        /// therefore agrees on name and usually differs on position.
        /// </summary>
        private static UIGridColumnInfo AddCopiedUIGridColumnInfo(UIGridInfo toUIGridInfo, 
            UIGridColumnInfo fromUIGridColumnInfo)
        {
            var newUIGridColumnInfo = new UIGridColumnInfo()
                                          {
                                              PropertyName = fromUIGridColumnInfo.PropertyName,
                                              OrdinalPosition = GetFactory().GetValidPropValue(gridColumn => gridColumn.OrdinalPosition)
                                          };
            toUIGridInfo.UIColumns.Add(newUIGridColumnInfo);
            return newUIGridColumnInfo;
        }

        /// <summary>
        /// CreateBusinessObject on the collection creates the column already inside the grid's
        /// UIColumns. PropertyName and OrdinalPosition are both random valid values, so two columns
        /// made this way are unlikely to match each other by name.
        /// </summary>
        private static UIGridColumnInfo CreateUIGridColumnInfo(UIGridInfo uiGridInfo)
        {
            var uiGridColumnInfo = uiGridInfo.UIColumns.CreateBusinessObject();
            uiGridColumnInfo.OrdinalPosition = GetFactory().GetValidPropValue(gridColumn => gridColumn.OrdinalPosition);
            uiGridColumnInfo.PropertyName = GetFactory().GetValidPropValue(gridColumn => gridColumn.PropertyName);
            return uiGridColumnInfo;
        }

        [Test]
        public void Test_MatchUIGridFilterProp_WhenPropNameSame_ShouldRetTrue()
        {
            //---------------Set up test pack-------------------
            var mergeBOUIGridColumnInfo = new MergeUIGridColumnInfo();
            // Both columns share one random PropertyName and nothing else is set, so a true result
            // can only come from the name comparison.
            var mergeFrom = new UIGridColumnInfo() { PropertyName = TestUtilsShared.GetRandomString() };
            var mergeTo = new UIGridColumnInfo() { PropertyName = mergeFrom.PropertyName };
            Assert.AreEqual(mergeFrom.PropertyName, mergeTo.PropertyName);
            //---------------Execute Test ----------------------
            bool result = mergeBOUIGridColumnInfo.MatchBusinessObject(mergeFrom)(mergeTo);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        [Test]
        public void Test_MatchUIGridFilterProp_WhenPropNameDiff_ShouldRetFalse()
        {
            //---------------Set up test pack-------------------
            var mergeBOUIGridColumnInfo = new MergeUIGridColumnInfo();
            // Two separate random strings are used, and the following assertion guards against
            // them happening to be equal.
            var mergeFrom = new UIGridColumnInfo() { PropertyName = TestUtilsShared.GetRandomString() };
            var mergeTo = new UIGridColumnInfo() { PropertyName = TestUtilsShared.GetRandomString() };
            Assert.AreNotEqual(mergeFrom.PropertyName, mergeTo.PropertyName);
            //---------------Execute Test ----------------------
            bool result = mergeBOUIGridColumnInfo.MatchBusinessObject(mergeFrom)(mergeTo);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }
    }
}
