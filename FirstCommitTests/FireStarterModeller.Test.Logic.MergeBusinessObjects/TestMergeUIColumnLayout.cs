/*
 * NUnit tests for merging one UIColumnLayout into another with the merger resolved from
 * MergeableBORegistry. Source layouts come from the UIColumnLayout test factory or are built by
 * hand, and target layouts are filled with the helpers below. Target fields are made to share a
 * PropertyName with a source field while holding a different random LabelText. The tests check
 * four results: fields are added to an empty target, labels of matched fields are overwritten, a
 * field missing from the source is kept and marked DeleteEntry, and scalar values such as Width
 * are copied.
 */
using System.Linq;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Test;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    [TestFixture]
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public class TestMergeUIColumnLayout 
    {
        /// <summary>
        /// Runs once per fixture; SetupTest below runs before every test.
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
        public void Test_MergeUIColumnLayout_ShouldMergeUIFields()
        {
            //--------------Setup test pack------------------
            IMergeBO<UIColumnLayout> mergeUIColumnLayout = MergeableBORegistry.Instance.Resolve<UIColumnLayout>();
            // WithMany fills UIFields with several fields, and the assertions below expect exactly
            // three.
            var fromColumnLayout = TestUtilsUIColumnLayout.GetFactory()
                .WithMany<UIField>(columnLayout => columnLayout.UIFields)
                .WithOutSingleRelationships()
                .CreateValidBusinessObject();
            // set up the UIFields of the from column layout
            var uiFields = fromColumnLayout.UIFields;
            // Only the first three fields get random names, so the test needs at least three
            // fields (checked by Assert.Greater below).
            SetPropertyName(uiFields[0]);
            SetPropertyName(uiFields[1]);
            SetPropertyName(uiFields[2]);
           
            var toColumnLayout = new UIColumnLayout();
            Assert.Greater(fromColumnLayout.UIFields.Count, 2);
            Assert.AreEqual(0, toColumnLayout.UIFields.Count);
            //---------------Execute Test ----------------------
            mergeUIColumnLayout.MergeBOFrom(fromColumnLayout, toColumnLayout);
            //---------------Test Result -----------------------
            Assert.AreEqual(fromColumnLayout.UIFields.Count, toColumnLayout.UIFields.Count);
            // Pins the count at three, matching the three fields named above.
            Assert.AreEqual(3, toColumnLayout.UIFields.Count);
        }

        /// <summary>
        /// Gives the field a random PropertyName, so the fields in a layout differ from each other
        /// and from any leftover data.
        /// </summary>
        private static void SetPropertyName(UIField uiField)
        {
            uiField.PropertyName = TestUtilsShared.GetRandomString();
        }

        [Test]
        public void Test_MergeUIColumnLayout_WhenTwoUpdatedFields_ShouldUpdateFields()
        {
            //--------------Setup test pack------------------
            IMergeBO<UIColumnLayout> mergeUIColumnLayout = MergeableBORegistry.Instance.Resolve<UIColumnLayout>();
            // WithTwo makes exactly two fields, which is checked below.
            var fromColumnLayout = TestUtilsUIColumnLayout.GetFactory()
                .WithTwo<UIField>(columnLayout => columnLayout.UIFields)
                .WithOutSingleRelationships()
                .CreateValidBusinessObject();

            // set up the UIFields of the from column layout
            var uiFields = fromColumnLayout.UIFields;
            var uiFieldOne = uiFields[0];
            SetPropertyName(uiFieldOne);
            var uiFieldTwo = uiFields[1];
            SetPropertyName(uiFieldTwo);

            var toColumnLayout = new UIColumnLayout();
            // The copies share only PropertyName and carry new random labels, so the labels differ
            // before the merge and must be overwritten by it.
            UIField toUIFieldOne = AddCopiedUIField(toColumnLayout, uiFieldOne);
            UIField toUIFieldTwo = AddCopiedUIField(toColumnLayout, uiFieldTwo);
            Assert.AreEqual(2, fromColumnLayout.UIFields.Count);
            Assert.AreNotEqual(uiFieldOne.LabelText, toUIFieldOne.LabelText);
            Assert.AreNotEqual(uiFieldTwo.LabelText, toUIFieldTwo.LabelText);

            //---------------Execute Test ----------------------
            mergeUIColumnLayout.MergeBOFrom(fromColumnLayout, toColumnLayout);
            //---------------Test Result -----------------------
            Assert.IsNotNull(toColumnLayout);
            Assert.AreEqual(2, toColumnLayout.UIFields.Count);
            // First and Last depend on the target fields keeping the order in which they were
            // added: one, then two.
            var firstUIField = toColumnLayout.UIFields.First();
            Assert.AreEqual(uiFieldOne.PropertyName, firstUIField.PropertyName);
            // An equal label proves the matched target field took the source field's LabelText.
            Assert.AreEqual(uiFieldOne.LabelText, firstUIField.LabelText);
            var lastUIField = toColumnLayout.UIFields.Last();
            Assert.AreEqual(uiFieldTwo.PropertyName, lastUIField.PropertyName);
            Assert.AreEqual(uiFieldTwo.LabelText, lastUIField.LabelText);
        }

        /// <summary>
        /// Adds to the target layout a new field whose PropertyName equals the source field's and
        /// whose LabelText is random; it returns that field so tests can check its identity after
        /// the merge.
        /// </summary>
        private static UIField AddCopiedUIField(UIColumnLayout toUIColumnLayout, UIField fromUIfield)
        {
            var toUIField = new UIField()
            {
                PropertyName = fromUIfield.PropertyName
            };
            toUIField.LabelText = TestUtilsShared.GetRandomString();
            toUIColumnLayout.UIFields.Add(toUIField);
            return toUIField;
        }

        /// <summary>
        /// Creates the field through the layout's UIFields collection, so it belongs to that
        /// layout, then gives it random name and label values.
        /// </summary>
        private static UIField CreateUIField(UIColumnLayout uiColumnLayout)
        {
            var uiField = uiColumnLayout.UIFields.CreateBusinessObject();
            uiField.PropertyName = TestUtilsShared.GetRandomString();
            uiField.LabelText = TestUtilsShared.GetRandomString();
            return uiField;
        }

        [Test]
        public void Test_MergeUIColumnLayout_WhenOneRemovedUiField_ShouldUpdateFieldStatusToDelete()
        {
            //--------------Setup test pack------------------
            IMergeBO<UIColumnLayout> mergeUIColumnLayout = MergeableBORegistry.Instance.Resolve<UIColumnLayout>();

            // create the from column layout
            var fromColumnLayout = new UIColumnLayout();
            var fromUIField = CreateUIField(fromColumnLayout);
            var fromUIField2 = CreateUIField(fromColumnLayout);

            // Remove the second field from the from Column Layout.
            var toColumnLayout = new UIColumnLayout();
            // Both fields are copied into the target before the second is removed from the source,
            // so the target holds a field that the source no longer has.
            var firstColumnLayoutFirstUIField = AddCopiedUIField(toColumnLayout, fromUIField);
            var firstColumnLayoutSecondUIField = AddCopiedUIField(toColumnLayout, fromUIField2);
            // After removal the source has 1 field and the target 2, which the next two assertions
            // confirm.
            fromColumnLayout.UIFields.Remove(fromUIField2);
            Assert.AreEqual(1, fromColumnLayout.UIFields.Count);
            Assert.AreEqual(2, toColumnLayout.UIFields.Count);
            Assert.AreNotEqual(fromUIField.LabelText, firstColumnLayoutFirstUIField.LabelText);
            // These checks show the change types are not already set before the merge, so the
            // asserted values can only come from the merge.
            Assert.AreNotEqual(ChangeType.AddEntry, firstColumnLayoutFirstUIField.PendingChangeType);
            Assert.AreNotEqual(ChangeType.DeleteEntry, firstColumnLayoutSecondUIField.PendingChangeType);
            //---------------Execute Test ----------------------
            mergeUIColumnLayout.MergeBOFrom(fromColumnLayout, toColumnLayout);
            //---------------Test Result -----------------------
            Assert.IsNotNull(toColumnLayout);
            // The merge keeps the unmatched field in the collection instead of removing it, so the
            // count stays at 2.
            Assert.AreEqual(2, toColumnLayout.UIFields.Count);

            var toUIField = toColumnLayout.UIFields.First(field => field.PropertyName == fromUIField.PropertyName);
            // AreSame shows the merge changed the existing target fields in place rather than
            // replacing them.
            Assert.AreSame(toUIField, firstColumnLayoutFirstUIField);
            var toUIField2 = toColumnLayout.UIFields.Last(field => field.PropertyName == fromUIField2.PropertyName);
            Assert.AreSame(toUIField2, firstColumnLayoutSecondUIField);
            // A field found in both layouts is marked UpdateEntry; a field absent from the source
            // is marked DeleteEntry.
            Assert.AreEqual(ChangeType.UpdateEntry, toUIField.PendingChangeType);
            Assert.AreEqual(ChangeType.DeleteEntry, toUIField2.PendingChangeType);
        }

        [Test]
        public void Test_MergeUIColumnLayout_WhenMergeToNotNull_ShouldUpdateUIColumnLayout()
        {
            //--------------Setup test pack------------------
            IMergeBO<UIColumnLayout> mergeUIColumnLayout = MergeableBORegistry.Instance.Resolve<UIColumnLayout>();
            var fromColumnLayout = TestUtilsUIColumnLayout.GetFactory()
                .WithMany<UIField>(columnLayout => columnLayout.UIFields)
                .WithOutSingleRelationships()
                .CreateValidBusinessObject();
            // A random Width is set on the source, and the next assertion checks it differs from
            // the new layout's default, so an equal value afterwards proves it was copied.
            fromColumnLayout.Width = TestUtilsShared.GetRandomInt();
           
            var toColumnLayout = new UIColumnLayout();
            Assert.AreNotEqual(fromColumnLayout.Width, toColumnLayout.Width);
            //---------------Execute Test ----------------------
            mergeUIColumnLayout.MergeBOFrom(fromColumnLayout, toColumnLayout);
            //---------------Test Result -----------------------
            Assert.AreEqual(fromColumnLayout.Width, toColumnLayout.Width);
        }
    }
}
