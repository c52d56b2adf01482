/*
 * Tests MergeableBORegistry, which maps a business object type to the MergeBO type that handles
 * it. Register<TBo, TMerger> records a pair, Contains<TBo> reports whether one exists, and
 * Resolve, in both its generic and Type forms, returns an instance of the merger. When nothing is
 * registered, Resolve is expected to fall back to a plain MergeBO<T> for that type. Registering
 * the same BO type twice is expected to keep the later merger. Each test builds its own registry,
 * so registrations don't carry between tests, and only the last test reads the shared Instance.
 */
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.BO;
using NUnit.Framework;

namespace Firestarter.Test.Base.BusinessObjectMerger
{
    [TestFixture]
    public class TestMergeableBORegistry
    {
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup() { }

        [SetUp]
        public virtual void SetupTest() { }

        [Test]
        public void Test_Register_WithType_ShouldRegister()
        {
            //---------------Set up test pack-------------------
            var mergeableBORegistry = new MergeableBORegistry();
            //---------------Execute Test ----------------------
            mergeableBORegistry.Register<MockBo, MergeBO<MockBo>>();
            //---------------Test Result -----------------------
            Assert.IsTrue(mergeableBORegistry.Contains<MockBo>());
        }

        /// <summary>
        /// A second Register for the same BO type replaces the first rather than throwing or
        /// keeping both. Resolve then returns MergeBOStub, not MergeBO&lt;MockBo&gt;.
        /// </summary>
        [Test]
        public void Test_RegisterTwice_WithType_ShouldRegisterSecondType()
        {
            //---------------Set up test pack-------------------
            var mergeableBORegistry = new MergeableBORegistry();
            mergeableBORegistry.Register<MockBo, MergeBO<MockBo>>();
            //---------------Execute Test ----------------------
            mergeableBORegistry.Register<MockBo, MergeBOStub>();
            //---------------Test Result -----------------------
            Assert.IsTrue(mergeableBORegistry.Contains<MockBo>());
            Assert.IsInstanceOf<MergeBOStub>(mergeableBORegistry.Resolve<MockBo>());
        }

        [Test]
        public void Test_Resolve_ForGenericType_WhenRegistered_ShouldResolveRegisteredType()
        {
            //---------------Set up test pack-------------------
            var mergeableBORegistry = new MergeableBORegistry();
            mergeableBORegistry.Register<MockBo, MergeBOStub>();
            //---------------Execute Test ----------------------
            Assert.IsTrue(mergeableBORegistry.Contains<MockBo>());
            var resolved = mergeableBORegistry.Resolve<MockBo>();
            //---------------Test Result -----------------------
            Assert.IsNotNull(resolved);
            Assert.IsInstanceOf<MergeBOStub>(resolved);
        }

        /// <summary>
        /// With no entry, Resolve is still expected to return a generic MergeBO&lt;MockBo&gt;
        /// rather than null.
        /// </summary>
        [Test]
        public void Test_Resolve_ForGeneicType_WhenNotRegistered_ShouldCreateSubType()
        {
            //---------------Set up test pack-------------------
            var mergeableBORegistry = new MergeableBORegistry();
            //---------------Execute Test ----------------------
            Assert.IsFalse(mergeableBORegistry.Contains<MockBo>());
            var resolved = mergeableBORegistry.Resolve<MockBo>();
            //---------------Test Result -----------------------
            Assert.IsNotNull(resolved);
            Assert.IsInstanceOf<MergeBO<MockBo>>(resolved);
        }

        [Test]
        public void Test_Resolve_ForType_WhenNotRegistered_ShouldCreateSubType()
        {
            //---------------Set up test pack-------------------
            var mergeableBORegistry = new MergeableBORegistry();
            //---------------Execute Test ----------------------
            Assert.IsFalse(mergeableBORegistry.Contains<MockBo>());
            // The Type overload takes typeof(MockBo) at run time and is expected to build the same
            // MergeBO<MockBo> as the generic form.
            var resolved = mergeableBORegistry.Resolve(typeof(MockBo));
            //---------------Test Result -----------------------
            Assert.IsNotNull(resolved);
            Assert.IsInstanceOf<MergeBO<MockBo>>(resolved);
        }

        /// <summary>
        /// Only checks that Instance is non-null. It does not compare Instance with registries
        /// built by new.
        /// </summary>
        [Test]
        public void Test_Instance_ShouldReturnInstance()
        {
            //---------------Set up test pack-------------------

            //---------------Execute Test ----------------------
            MergeableBORegistry instance = MergeableBORegistry.Instance;

            //---------------Test Result -----------------------
            Assert.IsNotNull(instance);
        }
    }

    /// <summary>
    /// A mock BO with one string property stored under the name "TestStringProp". ToString returns
    /// that value, or null when it is unset.
    /// </summary>
    public class MockBo2 : BusinessObject, IMergableBo
    {
        public string TestStringProp
        {
            get { return (string)this.GetPropertyValue("TestStringProp"); }
            set { this.SetPropertyValue("TestStringProp", value); }
        }

        public override string ToString()
        {
            return TestStringProp;
        }

        public ChangeType PendingChangeType { get; set; }
        public bool PendingChangeApproved { get; set; }
    }
}
