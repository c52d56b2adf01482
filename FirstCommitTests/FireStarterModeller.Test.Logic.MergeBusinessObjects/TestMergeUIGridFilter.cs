/*
 * Tests the UIGridFilter merger resolved from MergeableBORegistry. MergeBOFrom copies the first
 * argument (named "to…") into the second (named "from…"), and each test asserts that the second
 * filter ends up matching the first. The tests cover adding filter props to an empty target,
 * updating the ordinal positions of props matched by PropertyName, marking a target prop whose
 * match was removed from the source, and copying the Columns value. Two further tests check that
 * MergeUIGridFilterProp matches props only when PropertyName is equal. The helper methods give
 * each prop a valid random OrdinalPosition so that source and target values can be told apart.
 */
using System.Collections.Generic;
using System.Linq;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using FireStarterModeller.Logic.MergeBusinessObjects;
using FireStarterModeller.Test.BO;
using Habanero.BO;
using Habanero.Testability;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    [TestFixture]
    public class TestMergeUIGridFilter
    {
        /// <summary>
        /// Runs once before any test in this fixture and hands setup to the shared logic test
        /// utilities.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        /// <summary>
        /// Runs before every test so that each test starts from the same per-test setup.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_MergeUIGridFilter_WhenNoExistingUIGridFilterProps_ShouldMergeUIGridFilterProps()
        {
            //---------------Set up test pack-------------------
            IMergeBO<UIGridFilter> mergeBO = MergeableBORegistry.Instance.Resolve<UIGridFilter>();
            // The source filter gets many UIGridFilterProps and no single relationships, so only
            // the prop collection and the filter's own values feed the merge.
            UIGridFilter toUIGridFilter =
                TestUtilsUIGridFilter.GetFactory().WithMany<UIGridFilterProp>(columnLayout => columnLayout.UIGridFilterProps)
                    .WithOutSingleRelationships().CreateValidBusinessObject();
            BusinessObjectCollection<UIGridFilterProp> uiGridFilterProps = toUIGridFilter.UIGridFilterProps;
            // Indexes 0 to 2 need at least three props, and the precondition below checks that the
            // count is above two.
            SetOrdinalPos(uiGridFilterProps[0]);
            SetOrdinalPos(uiGridFilterProps[1]);
            SetOrdinalPos(uiGridFilterProps[2]);

            // A brand-new filter has an empty prop collection, so every source prop must be added
            // by the merge.
            UIGridFilter fromUIGridFilter = new UIGridFilter();
            //---------------Assert Precondition----------------
            Assert.Greater(toUIGridFilter.UIGridFilterProps.Count, 2);
            Assert.AreEqual(0, fromUIGridFilter.UIGridFilterProps.Count);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(toUIGridFilter, fromUIGridFilter);
            //---------------Test Result -----------------------
            Assert.AreEqual(toUIGridFilter.UIGridFilterProps.Count, fromUIGridFilter.UIGridFilterProps.Count);
        }

        [Test]
        public void Test_MergeUIGridFilter_WhenTwoUpdatedFilterProps_ShouldUpdateFilterProps()
        {
            //---------------Set up test pack-------------------
            IMergeBO<UIGridFilter> mergeBO = MergeableBORegistry.Instance.Resolve<UIGridFilter>();
            // WithTwo gives exactly two source props, which the precondition below confirms.
            UIGridFilter toUIGridFilter =
                TestUtilsUIGridFilter.GetFactory().WithTwo<UIGridFilterProp>(columnLayout => columnLayout.UIGridFilterProps)
                    .WithOutSingleRelationships().CreateValidBusinessObject();
            BusinessObjectCollection<UIGridFilterProp> uiGridFilterProps = toUIGridFilter.UIGridFilterProps;
            UIGridFilterProp uiGridFilterProp1 = uiGridFilterProps[0];
            SetOrdinalPos(uiGridFilterProp1);
            UIGridFilterProp uiGridFilterProp2 = uiGridFilterProps[1];
            SetOrdinalPos(uiGridFilterProp2);

            UIGridFilter fromUIGridFilter = new UIGridFilter();

            // Each copy shares its source prop's PropertyName but gets a fresh random
            // OrdinalPosition, so the merger matches it by name and must then update its position.
            UIGridFilterProp original1 = AddCopiedUIGridFilterProp(fromUIGridFilter, uiGridFilterProp1);
            UIGridFilterProp original2 = AddCopiedUIGridFilterProp(fromUIGridFilter, uiGridFilterProp2);
            //---------------Assert Precondition----------------
            Assert.AreEqual(2, toUIGridFilter.UIGridFilterProps.Count);
            Assert.AreEqual(uiGridFilterProp1.PropertyName, original1.PropertyName);
            // Checks that the ordinal positions differ before the merge, so the equality asserted
            // afterwards can only come from the merge.
            Assert.AreNotEqual(uiGridFilterProp1.OrdinalPosition, original1.OrdinalPosition);
            Assert.AreEqual(uiGridFilterProp2.PropertyName, original2.PropertyName);
            Assert.AreNotEqual(uiGridFilterProp2.OrdinalPosition, original2.OrdinalPosition);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(toUIGridFilter, fromUIGridFilter);
            //---------------Test Result -----------------------
            Assert.IsNotNull(fromUIGridFilter);
            // A count of two shows that matched props were updated in place and no duplicates were
            // added.
            Assert.AreEqual(2, fromUIGridFilter.UIGridFilterProps.Count);
            // First and Last line up with prop1 and prop2 because the copies were added to the
            // target in that order.
            UIGridFilterProp mergedUIGridFilterProp = fromUIGridFilter.UIGridFilterProps.First();
            Assert.AreEqual(uiGridFilterProp1.PropertyName, mergedUIGridFilterProp.PropertyName);
            Assert.AreEqual(uiGridFilterProp1.OrdinalPosition, mergedUIGridFilterProp.OrdinalPosition);
            UIGridFilterProp mergedUIGridFilterProp1 = fromUIGridFilter.UIGridFilterProps.Last();
            Assert.AreEqual(uiGridFilterProp2.PropertyName, mergedUIGridFilterProp1.PropertyName);
            Assert.AreEqual(uiGridFilterProp2.OrdinalPosition, mergedUIGridFilterProp1.OrdinalPosition);
        }

        /// <summary>
        /// Replaces the prop's OrdinalPosition with a valid value from the prop factory.
        /// </summary>
        private static void SetOrdinalPos(UIGridFilterProp uiGridFilterProp)
        {
            uiGridFilterProp.OrdinalPosition = GetValidOrdinalPos(uiGridFilterProp);
        }

        /// <summary>
        /// Asks the UIGridFilterProp factory for a valid OrdinalPosition for this prop instance and
        /// returns it as a nullable int.
        /// </summary>
        private static int? GetValidOrdinalPos(UIGridFilterProp uiGridFilterProp)
        {
            return GetFactory().GetValidPropValue(uiGridFilterProp, layout => layout.OrdinalPosition);
        }

        /// <summary>
        /// Gives the helpers one shared factory for UIGridFilterProp values.
        /// </summary>
        private static BOTestFactory<UIGridFilterProp> GetFactory()
        {
            return TestUtilsUIGridFilterProp.GetFactory();
        }

        [Test]
        public void Test_MergeUIGridFilter_WhenOneRemovedUIGridFilter_ShouldUpdateFieldStatusToDelete()
        {
            //---------------Set up test pack-------------------
            IMergeBO<UIGridFilter> mergeBO = MergeableBORegistry.Instance.Resolve<UIGridFilter>();
            // Props are built through the collection here rather than by the factory, so the test
            // controls exactly which two exist.
            UIGridFilter toUIGridFilter = new UIGridFilter();
            UIGridFilterProp toUIGridFilterProp1 = CreateUIGridFilterProp(toUIGridFilter);
            UIGridFilterProp toUIGridFilterProp2 = CreateUIGridFilterProp(toUIGridFilter);

            UIGridFilter fromUIGridFilter = new UIGridFilter();
            UIGridFilterProp original1 = AddCopiedUIGridFilterProp(fromUIGridFilter, toUIGridFilterProp1);
            UIGridFilterProp original2 = AddCopiedUIGridFilterProp(fromUIGridFilter, toUIGridFilterProp2);

            // Only the source loses prop2, so the target copy of prop2 no longer has a match.
            toUIGridFilter.UIGridFilterProps.Remove(toUIGridFilterProp2);
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, toUIGridFilter.UIGridFilterProps.Count);
            Assert.AreEqual(2, fromUIGridFilter.UIGridFilterProps.Count);
            // Because the positions differ, the merge has a real change to apply to original1.
            Assert.AreNotEqual(toUIGridFilterProp1.OrdinalPosition, original1.OrdinalPosition);
            Assert.AreNotEqual(ChangeType.Deleted, original1.PendingChangeType);
            // Confirms original2 is not already marked DeletedNew, so that mark must come from the
            // merge.
            Assert.AreNotEqual(ChangeType.DeletedNew, original2.PendingChangeType); 

            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(toUIGridFilter, fromUIGridFilter);
            //---------------Test Result -----------------------
            Assert.IsNotNull(fromUIGridFilter);
            // The unmatched target prop stays in the collection and is only marked, so the count
            // stays at two.
            Assert.AreEqual(2, fromUIGridFilter.UIGridFilterProps.Count);

            UIGridFilterProp mergedUIGridFilterProp1 = fromUIGridFilter.UIGridFilterProps.First();
            // AreSame shows the merge changes the existing target instances instead of replacing
            // them.
            Assert.AreSame(mergedUIGridFilterProp1, original1);
            UIGridFilterProp mergedUIGridFilterProp2 = fromUIGridFilter.UIGridFilterProps.Last();
            Assert.AreSame(mergedUIGridFilterProp2, original2);
            
            // The target prop with no source match is marked DeletedNew, while the matched one is
            // marked Update because its OrdinalPosition changed.
            Assert.AreEqual(ChangeType.DeletedNew, mergedUIGridFilterProp2.PendingChangeType);;
            Assert.AreEqual(ChangeType.Update, mergedUIGridFilterProp1.PendingChangeType); 
        }

        [Test]
        public void Test_MergeUIGridFilter_WhenMergeToNotNull_ShouldUpdateUIGridFilter()
        {
            //---------------Set up test pack-------------------
            IMergeBO<UIGridFilter> mergeBO = MergeableBORegistry.Instance.Resolve<UIGridFilter>();
            // The same filter factory builds the source object and supplies its Columns value.
            BOTestFactory<UIGridFilter> factory = TestUtilsUIGridFilter.GetFactory();
            UIGridFilter toUIGridFilter = factory.WithOutSingleRelationships().CreateValidBusinessObject();
            // Columns is set to a valid value so it differs from a new filter's Columns, which the
            // precondition checks.
            toUIGridFilter.Columns = factory.GetValidPropValue(filter => filter.Columns);            

            UIGridFilter fromUIGridFilter = new UIGridFilter();

            //---------------Assert Precondition----------------
            Assert.AreNotEqual(toUIGridFilter.Columns, fromUIGridFilter.Columns);
            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(toUIGridFilter, fromUIGridFilter);
            //---------------Test Result -----------------------
            Assert.AreEqual(toUIGridFilter.Columns, fromUIGridFilter.Columns);
        }

        /// <summary>
        /// The first parameter is the collection that receives the copy. Only PropertyName is
        /// copied; OrdinalPosition is a new random valid value, which the tests expect to differ
        /// from the source.
        /// </summary>
        private static UIGridFilterProp AddCopiedUIGridFilterProp(UIGridFilter toUIGridFilter, UIGridFilterProp fromUIGridFilterProp)
        {
            var toUIGridFilterProp = new UIGridFilterProp { PropertyName = fromUIGridFilterProp.PropertyName, OrdinalPosition = GetFactory().GetValidPropValue(gridFilterProp => gridFilterProp.OrdinalPosition) };
            // Adding the copy to the target collection is what lets the merger find and match it.
            toUIGridFilter.UIGridFilterProps.Add(toUIGridFilterProp);
            return toUIGridFilterProp;
        }

        /// <summary>
        /// CreateBusinessObject on the collection creates the prop and adds it to that filter, so
        /// callers never add it themselves.
        /// </summary>
        private static UIGridFilterProp CreateUIGridFilterProp(UIGridFilter uiGridFilter)
        {
            UIGridFilterProp uiGridFilterProp = uiGridFilter.UIGridFilterProps.CreateBusinessObject();
            // Random valid values for OrdinalPosition and PropertyName make each created prop
            // distinct and give the copies something to differ from.
            uiGridFilterProp.OrdinalPosition = GetFactory().GetValidPropValue(gridFilterProp => gridFilterProp.OrdinalPosition);
            uiGridFilterProp.PropertyName = GetFactory().GetValidPropValue(gridFilterProp => gridFilterProp.PropertyName);
            return uiGridFilterProp;
        }

        /// <summary>
        /// MatchBusinessObject returns a predicate built from the original prop, and invoking it on
        /// the copy tests whether the two match.
        /// </summary>
        [Test]
        public void Test_MatchUIGridFilterProp_WhenPropNameSame_ShouldRetTrue()
        {
            //--------------- Set up test pack ------------------
            MergeBO<UIGridFilterProp> mergeable = new MergeUIGridFilterProp();
            UIGridFilterProp original = new UIGridFilterProp { PropertyName = TestUtilsShared.GetRandomString() };
            // Only PropertyName is set on the copy, so a true result shows that name alone decides
            // the match.
            UIGridFilterProp copy = new UIGridFilterProp { PropertyName = original.PropertyName };
            //---------------Assert Precondition----------------
            Assert.AreEqual(original.PropertyName, copy.PropertyName);
            //--------------- Execute Test ----------------------
            bool result = mergeable.MatchBusinessObject(original).Invoke(copy);
            //--------------- Test Result -----------------------
            Assert.IsTrue(result);
        }

        [Test]
        public void Test_MatchUIGridFilterProp_WhenPropNameDiff_ShouldRetFalse()
        {
            //--------------- Set up test pack ------------------
            MergeBO<UIGridFilterProp> mergeable = new MergeUIGridFilterProp();
            UIGridFilterProp original = new UIGridFilterProp { PropertyName = TestUtilsShared.GetRandomString() };
            // Two separate random strings give different names, and the precondition below
            // confirms they differ before the predicate is tested.
            UIGridFilterProp copy = new UIGridFilterProp { PropertyName = TestUtilsShared.GetRandomString() };
            //---------------Assert Precondition----------------
            Assert.AreNotEqual(original.PropertyName, copy.PropertyName);
            //--------------- Execute Test ----------------------
            bool result = mergeable.MatchBusinessObject(original).Invoke(copy);
            //--------------- Test Result -----------------------
            Assert.IsFalse(result);
        }
    }
}
