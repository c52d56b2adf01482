/*
 * Checks that the merger registered for UIField copies one field's property values and
 * UIParameters into another field. Each test resolves IMergeBO<UIField> from MergeableBORegistry,
 * builds a source field (named uiFieldTo) and a target field (named uiFieldFrom), and calls
 * MergeBOFrom with the source first and the target second. The assertions require values to flow
 * from the first argument into the second. Where the target already holds name-only copies of the
 * source parameters, the tests expect those same instances to be updated or flagged, not replaced.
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
    using NUnit.Framework;

    [TestFixture]
    public class TestMergeUIField
    {
        /// <summary>
        /// Runs once for the fixture, while SetupTest below runs before every test, so each test
        /// starts from the state TestUtilsLogic sets up.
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
        public void Test_MergeUIField_ShouldMergeUIParameters()
        {
            // ---------------------- SETUP SECTION ----------------------
            IMergeBO<UIField> mergeBOBase = MergeableBORegistry.Instance.Resolve<UIField>();
            // Source field with every property set and a collection of parameters; the assertions
            // below require that collection to hold exactly three.
            UIField uiFieldTo = TestUtilsUIField.GetFactory()
                                                .WithValueForAllProps()
                                                .WithMany(field => field.UIParameters)
                                                .CreateValidBusinessObject();
            // Empty target, so any parameter it holds after the merge came from the source.
            UIField uiFieldFrom = new UIField();

            // ---------------------- IMPLEMENTATION SECTION ----------------------

            Assert.Greater(uiFieldTo.UIParameters.Count, 2);
            Assert.AreEqual(0, uiFieldFrom.UIParameters.Count);
            // The first argument is read and the second is written: the source's parameters end up
            // in uiFieldFrom.
            mergeBOBase.MergeBOFrom(uiFieldTo, uiFieldFrom);
            Assert.AreEqual(uiFieldTo.UIParameters.Count, uiFieldFrom.UIParameters.Count);
            // Pins the count from WithMany at three: three source parameters give three target
            // parameters.
            Assert.AreEqual(3, uiFieldFrom.UIParameters.Count);
        }

        [Test]
        public void Test_MergeUIField_WhenTwoUpdatedParameters_ShouldUpdateParams()
        {
            // ---------------------- SETUP SECTION ----------------------
            IMergeBO<UIField> mergeBOBase = MergeableBORegistry.Instance.Resolve<UIField>();
            // WithTwo yields exactly two parameters, which the reads at index 0 and 1 rely on.
            UIField uiFieldTo = TestUtilsUIField.GetFactory()
                                                .WithValueForAllProps()
                                                .WithTwo(field => field.UIParameters)
                                                .CreateValidBusinessObject();
            UIField uiFieldFrom = new UIField();
            var uiParamsTo = uiFieldTo.UIParameters;
            UIParameter uiParamTo1 = uiParamsTo[0];
            UIParameter uiParamTo2 = uiParamsTo[1];
            // Seeds the target with copies that share only the Name, so the merge has to update
            // their values rather than add new parameters.
            UIParameter uiParamFrom1 = AddCopiedUIParam(uiFieldFrom, uiParamTo1);
            UIParameter uiParamFrom2 = AddCopiedUIParam(uiFieldFrom, uiParamTo2);
            // ---------------------- IMPLEMENTATION SECTION ----------------------
            Assert.AreEqual(2, uiFieldTo.UIParameters.Count);
            // Guards the premise: if the values already matched, the value checks after the merge
            // would pass without any merge.
            Assert.AreNotEqual(uiParamTo1.Value, uiParamFrom1.Value);
            Assert.AreNotEqual(uiParamTo2.Value, uiParamFrom2.Value);
            mergeBOBase.MergeBOFrom(uiFieldTo, uiFieldFrom);

            Assert.IsNotNull(uiFieldFrom);
            Assert.AreEqual(2, uiFieldFrom.UIParameters.Count);

            // First and Last are compared with the first and second source parameters, so the
            // merge must keep the copies in their insertion order.
            UIParameter resultUiParam1 = uiFieldFrom.UIParameters.First();
            Assert.AreEqual(uiParamTo1.Name, resultUiParam1.Name);
            Assert.AreEqual(uiParamTo1.Value, resultUiParam1.Value);
            UIParameter resultUiParam2 = uiFieldFrom.UIParameters.Last();
            Assert.AreEqual(uiParamTo2.Name, resultUiParam2.Name);
            Assert.AreEqual(uiParamTo2.Value, resultUiParam2.Value);
        }

        /// <summary>
        /// Adds a new parameter to toUIField that carries only fromUIParam's Name. Value keeps
        /// whatever a new UIParameter holds, so a later check can tell whether a merge set it.
        /// </summary>
        private static UIParameter AddCopiedUIParam(UIField toUIField, UIParameter fromUIParam)
        {
            UIParameter uiParameter = new UIParameter
                                {
                                  Name = fromUIParam.Name,
                                };
            toUIField.UIParameters.Add(uiParameter);
            return uiParameter;
        }

        /// <summary>
        /// Creating through the collection attaches the parameter to uiField. The random Name and
        /// Value give the two parameters in a test their own values.
        /// </summary>
        private static UIParameter CreateUIParam(UIField uiField)
        {
            UIParameter uiParameter = uiField.UIParameters.CreateBusinessObject();
            uiParameter.Name = TestUtilsShared.GetRandomString();
            uiParameter.Value = TestUtilsShared.GetRandomString();
            return uiParameter;
        }

        [Test]
        public void Test_MergeUIField_WhenOneRemovedParameters_ShouldUpdateParamsStatusToDelete()
        {
            // ---------------------- SETUP SECTION ----------------------
            IMergeBO<UIField> mergeBOBase = MergeableBORegistry.Instance.Resolve<UIField>();
            UIField uiFieldTo = new UIField();

            UIParameter uiParamTo1 = CreateUIParam(uiFieldTo);
            UIParameter uiParamTo2 = CreateUIParam(uiFieldTo);

            UIField uiFieldFrom = new UIField();
            UIParameter uiParamFrom1 = AddCopiedUIParam(uiFieldFrom, uiParamTo1);
            UIParameter uiParamFrom2 = AddCopiedUIParam(uiFieldFrom, uiParamTo2);
            // Removing from the source after the copies exist leaves the second target parameter
            // with no counterpart in the source.
            uiFieldTo.UIParameters.Remove(uiParamTo2);

            // ---------------------- IMPLEMENTATION SECTION ----------------------

            Assert.AreEqual(1, uiFieldTo.UIParameters.Count);
            Assert.AreEqual(2, uiFieldFrom.UIParameters.Count);
            Assert.AreNotEqual(uiParamTo1.Value, uiParamFrom1.Value);
            Assert.AreNotEqual(ChangeType.Deleted, uiParamFrom1.PendingChangeType);
            // Both target parameters are new, so each starts with a pending change that is not
            // Deleted.
            Assert.AreNotEqual(ChangeType.None, uiParamFrom2.PendingChangeType);

            mergeBOBase.MergeBOFrom(uiFieldTo, uiFieldFrom);

            Assert.IsNotNull(uiFieldFrom);
            // The count stays at two: the unmatched parameter is flagged, not removed from the
            // collection.
            Assert.AreEqual(2, uiFieldFrom.UIParameters.Count);

            UIParameter resultUiParam1 = uiFieldFrom.UIParameters.First();
            // AreSame shows the merge keeps the existing target instances instead of swapping in
            // new objects.
            Assert.AreSame(resultUiParam1, uiParamFrom1);
            UIParameter resultUiParam2 = uiFieldFrom.UIParameters.Last();
            Assert.AreSame(resultUiParam2, uiParamFrom2);
            
            // The parameter missing from the source is marked for deletion.
            Assert.AreEqual(ChangeType.Deleted, resultUiParam2.PendingChangeType);
        }

        [Test]
        public void Test_MergeUIField_WhenMergeToNotNull_ShouldUpdateUIField()
        {
            // ---------------------- SETUP SECTION ----------------------
            IMergeBO<UIField> mergeBOBase = MergeableBORegistry.Instance.Resolve<UIField>();
            UIField uiFieldTo = TestUtilsUIField.GetFactory()
                                                .WithValueForAllProps()
                                                .WithMany(field => field.UIParameters)
                                                .CreateValidBusinessObject();
            // A fixed name that differs from the empty field's, which the check before the merge
            // confirms.
            uiFieldTo.PropertyName = "SomeValue";
            UIField uiFieldFrom = new UIField();

            // ---------------------- IMPLEMENTATION SECTION ----------------------
            Assert.AreNotEqual(uiFieldTo.PropertyName, uiFieldFrom.PropertyName);
            mergeBOBase.MergeBOFrom(uiFieldTo, uiFieldFrom);
            // Scalar properties are copied too, not only child collections.
            Assert.AreEqual(uiFieldTo.PropertyName, uiFieldFrom.PropertyName);
        }
    }
}
