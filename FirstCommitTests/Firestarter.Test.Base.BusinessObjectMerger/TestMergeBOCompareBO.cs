/*
 * Tests how MergeBO compares two business objects, both through CompareBusinessObjects and, via
 * the MergeBOSpy<T> subclass, through its CompareProps step. Fixture setup registers auto-mapped
 * class definitions once. Each test then gets a fresh in-memory data accessor before it creates
 * mock BOs. Pairs of mocks with one, two or three string properties are built with either one
 * shared random value or two different ones. The tests expect one failure per differing property
 * and none when all match. Null handling is covered at both levels: two nulls count as equal, one
 * null does not, and CompareProps names which side was null.
 */
using System;
using System.Collections.Generic;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Smooth;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.Test.Base.BusinessObjectMerger
{

    [TestFixture]
    public class TestMergeBOCompareBO
    {
        /// <summary>
        /// Runs once for the fixture. Clearing the global ClassDefs first keeps definitions from
        /// other fixtures out, and pointing AllClassesAutoMapper.ClassDefCol at the same collection
        /// makes the mapper work against it. MapClasses then builds definitions for the types in
        /// the assembly that holds FakeMergeableParent, and they are added to the global
        /// collection.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            ClassDef.ClassDefs.Clear();
            AllClassesAutoMapper.ClassDefCol = ClassDef.ClassDefs;

            var classDefCol = typeof(FakeMergeableParent).Assembly.MapClasses();
            ClassDef.ClassDefs.Add(classDefCol);
        }

        /// <summary>
        /// Runs before every test. A new DataAccessorInMemory replaces the global
        /// BORegistry.DataAccessor, so each test starts against a fresh in-memory store.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        /// <summary>
        /// With only one side present the objects cannot match, so AreEqual must be false whichever
        /// side is null, as the next test checks from the other side.
        /// </summary>
        [Test]
        public void Test_CompareBusinessObjects_WhenYBOIsNull_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            var compareResult = MergeCompareMergableBOs<MockOnePropertyBO>(new MockOnePropertyBO(), null);
            //---------------Test Result -----------------------
            Assert.IsFalse(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareBusinessObjects_WhenXBOIsNull_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            var compareResult = MergeCompareMergableBOs<MockOnePropertyBO>(null, new MockOnePropertyBO());
            //---------------Test Result -----------------------
            Assert.IsFalse(compareResult.AreEqual);
        }

        /// <summary>
        /// Two nulls are treated as equal rather than as an error.
        /// </summary>
        [Test]
        public void Test_CompareBusinessObjects_WhenBothBOsAreNull_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            var compareResult = MergeCompareMergableBOs<MockOnePropertyBO>(null, null);
            //---------------Test Result -----------------------
            Assert.IsTrue(compareResult.AreEqual);
        }

        /// <summary>
        /// MergeBO&lt;MockOnePropertyBO&gt; is handed a MockTwoPropertyBO. The runtime's
        /// InvalidCastException is expected to escape, so the asserted fragments come from the
        /// standard .NET cast message.
        /// </summary>
        [Test]
        public void Test_CompareBusinessObjects_WhenBOsAreDifferentTypes_ShouldThrowInvalidCastException()
        {
            //---------------Set up test pack-------------------
            var mergeBO = new MergeBO<MockOnePropertyBO>();
            //---------------Execute Test ----------------------
            try
            {
                mergeBO.CompareBusinessObjects(new MockOnePropertyBO(), new MockTwoPropertyBO());
                // This line is reached only if no exception was thrown. Assert.Fail raises its own
                // exception, which the catch below sees is not an InvalidCastException, so the
                // test still fails.
                Assert.Fail("Exception was expected");
            }
            catch (Exception ex)
            {
                //---------------Test Result -----------------------
                Assert.IsInstanceOf<InvalidCastException>(ex);
                StringAssert.Contains("Unable to cast object of type", ex.Message);
                StringAssert.Contains("to type", ex.Message);
            }
        }

        [Test]
        public void Test_CompareBusinessObjects_WhenMergeBOPropsAreSame_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            MockOnePropertyBO xBO;
            MockOnePropertyBO yBO;
            // Both objects get the same random value, so ToString, which returns that value,
            // matches before the comparison runs.
            CreateIdenticalOnePropBOs(out xBO, out yBO);
            //---------------Execute Test ----------------------
            Assert.AreEqual(xBO.ToString(), yBO.ToString());
            var compareResult = MergeCompareMergableBOs<MockOnePropertyBO>(xBO, yBO);
            //---------------Test Result -----------------------
            Assert.IsTrue(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareBusinessObjects_WhenMergeBOPropsDiffer_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            MockOnePropertyBO xBO;
            MockOnePropertyBO yBO;
            // Two separate random values are drawn. The AreNotEqual on ToString confirms they
            // really differ before the result is judged.
            CreateDifferentOnePropBOs(out xBO, out yBO);
            //---------------Execute Test ----------------------
            Assert.AreNotEqual(xBO.ToString(), yBO.ToString());
            var compareResult = MergeCompareMergableBOs<MockOnePropertyBO>(xBO, yBO);
            //---------------Test Result -----------------------
            Assert.IsFalse(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareBusinessObjects_WhenOneBoSinglePropIsNull_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            MockOnePropertyBO xBO;
            MockOnePropertyBO yBO;
            // A null value against a non-null value must count as a difference, not be skipped.
            CreateDifferentOnePropBOs(out xBO, out yBO);
            yBO.TestStringProp = null; // set one to null
            //---------------Execute Test ----------------------
            var compareResult = MergeCompareMergableBOs<MockOnePropertyBO>(xBO, yBO);
            //---------------Test Result -----------------------
            Assert.IsFalse(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareBusinessObjects_WhenMergeBOPropsDiffer_ShouldReturnCompareResultWithFailureMessage()
        {
            //---------------Set up test pack-------------------
            MockOnePropertyBO xBO;
            MockOnePropertyBO yBO;
            CreateDifferentOnePropBOs(out xBO, out yBO);
            // The spy is used here only as a MergeBO<T>, and CompareBusinessObjects is inherited
            // unchanged.
            var mergeBO = new MergeBOSpy<MockOnePropertyBO>();
            //---------------Execute Test ----------------------
            Assert.AreNotEqual(xBO.ToString(), yBO.ToString());
            var compareResult = mergeBO.CompareBusinessObjects(xBO, yBO);
            // This is read before the asserts. With differing props the list must hold at least
            // one entry, or this indexer throws.
            string failureMessage = compareResult.CompareFailureList[0].Message;
            //---------------Test Result -----------------------
            Assert.IsFalse(compareResult.AreEqual);
            Assert.AreEqual(1, compareResult.CompareFailureList.Count); // Should be 1 because only TestStringProp was set
            // Only the fixed phrase is checked, because the random values around it vary on each
            // run.
            StringAssert.Contains("is not equal to", failureMessage);
        }

        [Test]
        public void Test_CompareBusinessObjects_WhenMergeBOPropsAreSame_ShouldReturnCompareResultsWithNoFailureMessage()
        {
            //---------------Set up test pack-------------------
            MockOnePropertyBO xBO;
            MockOnePropertyBO yBO;
            CreateIdenticalOnePropBOs(out xBO, out yBO);
            var mergeBO = new MergeBOSpy<MockOnePropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CompareBusinessObjects(xBO, yBO);
            Assert.AreEqual(xBO.ToString(), yBO.ToString());
            IList<IBOError> compareFailureList = compareResult.CompareFailureList;
            //---------------Test Result -----------------------
            Assert.AreEqual(0, compareFailureList.Count);
            Assert.IsTrue(compareResult.AreEqual);
        }

        /// <summary>
        /// CompareProps on its own follows the same null rule as CompareBusinessObjects: two nulls
        /// give an empty failure list.
        /// </summary>
        [Test]
        public void Test_CompareProps_WhenBothBOsAreNull_ShouldReturnCompareResultWithNoCompareFailures()
        {
            //---------------Set up test pack-------------------
            var mergeBO = new MergeBOSpy<MockOnePropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CallCompareProps(null, null);
            IList<IBOError> compareFailureList = compareResult.CompareFailureList;
            //---------------Test Result -----------------------
            Assert.AreEqual(0, compareFailureList.Count);
            Assert.IsTrue(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareProps_WhenXBOISNull_ShouldReturnCompareResultWithOneCompareFailure()
        {
            //---------------Set up test pack-------------------
            var mergeBO = new MergeBOSpy<MockOnePropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CallCompareProps(null, new MockOnePropertyBO());
            string failureMessage = compareResult.CompareFailureList[0].Message;
            //---------------Test Result -----------------------
            Assert.AreEqual(1, compareResult.CompareFailureList.Count);
            Assert.IsFalse(compareResult.AreEqual);
            // The message must name the from side. This shows that the first argument is treated
            // as the from object and the second as the to object.
            StringAssert.Contains("fromMergableBO is null", failureMessage);
        }

        [Test]
        public void Test_CompareProps_WhenYBOIsNull_ShouldReturnCompareResultWithOneCompareFailure()
        {
            //---------------Set up test pack-------------------
            var mergeBO = new MergeBOSpy<MockOnePropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CallCompareProps(new MockOnePropertyBO(), null);
            IList<IBOError> compareFailureList = compareResult.CompareFailureList;
            string failureMessage = compareFailureList[0].Message;
            //---------------Test Result -----------------------
            Assert.AreEqual(1, compareFailureList.Count);
            Assert.IsFalse(compareResult.AreEqual);
            // A null second argument is reported under the to side's name.
            StringAssert.Contains("toMergableBO is null", failureMessage);
        }

        [Test]
        public void Test_CompareProps_WhenOnePropBOsAreSame_ShouldReturnCompareResultWithNoCompareFailures()
        {
            //---------------Set up test pack-------------------
            MockOnePropertyBO xBO;
            MockOnePropertyBO yBO;
            CreateIdenticalOnePropBOs(out xBO, out yBO);
            var mergeBO = new MergeBOSpy<MockOnePropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CallCompareProps(xBO, yBO);
            IList<IBOError> compareFailureList = compareResult.CompareFailureList;
            //---------------Test Result -----------------------
            Assert.AreEqual(0, compareFailureList.Count);
            Assert.IsTrue(compareResult.AreEqual);
        }

        /// <summary>
        /// For example, TestStringProp "abc" on x against "xyz" on y gives exactly one failure, so
        /// the count is 1.
        /// </summary>
        [Test]
        public void Test_CompareProps_WhenOnePropBOsDiffer_ShouldReturnCompareResultWithOneCompareFailure()
        {
            //---------------Set up test pack-------------------
            MockOnePropertyBO xBO;
            MockOnePropertyBO yBO;
            CreateDifferentOnePropBOs(out xBO, out yBO);
            var mergeBO = new MergeBOSpy<MockOnePropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CallCompareProps(xBO, yBO);
            IList<IBOError> compareFailureList = compareResult.CompareFailureList;
            string failureMessage = compareFailureList[0].Message;
            //---------------Test Result -----------------------
            Assert.AreEqual(1, compareFailureList.Count);
            Assert.IsFalse(compareResult.AreEqual);
            StringAssert.Contains("is not equal to", failureMessage);
        }

        [Test]
        public void Test_CompareProps_WhenTwoPropBOsAreSame_ShouldReturnCompareResultWithNoCompareFailures()
        {
            //---------------Set up test pack-------------------
            MockTwoPropertyBO xBO;
            MockTwoPropertyBO yBO;
            CreateIdenticalTwoPropBOs(out xBO, out yBO);
            var mergeBO = new MergeBOSpy<MockTwoPropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CallCompareProps(xBO, yBO);
            IList<IBOError> compareFailureList = compareResult.CompareFailureList;
            //---------------Test Result -----------------------
            Assert.AreEqual(0, compareFailureList.Count);
            Assert.IsTrue(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareProps_WhenTwoPropBOsDiffer_ShouldReturnCompareResultWithTwoCompareFailure()
        {
            //---------------Set up test pack-------------------
            MockTwoPropertyBO xBO;
            MockTwoPropertyBO yBO;
            // Here x holds r1 in both properties and y holds r2 in both. Each property mismatches
            // once, giving two failures: one per property, not one per object.
            CreateDifferentTwoPropBOs(out xBO, out yBO);
            var mergeBO = new MergeBOSpy<MockTwoPropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CallCompareProps(xBO, yBO);
            IList<IBOError> compareFailureList = compareResult.CompareFailureList;
            // Both messages are read by index, and the same phrase is checked on each, so their
            // order is not asserted.
            string failureMessage1 = compareFailureList[0].Message;
            string failureMessage2 = compareFailureList[1].Message;
            //---------------Test Result -----------------------
            Assert.AreEqual(2, compareFailureList.Count);
            StringAssert.Contains("is not equal to", failureMessage1);
            StringAssert.Contains("is not equal to", failureMessage2);
            Assert.IsFalse(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareProps_WhenManyPropBOsAreSame_ShouldReturnCompareResultWithNoCompareFailures()
        {
            //---------------Set up test pack-------------------
            MockManyPropertyBO xBO;
            MockManyPropertyBO yBO;
            CreateIdenticalManyPropBOs(out xBO, out yBO);
            var mergeBO = new MergeBOSpy<MockManyPropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CallCompareProps(xBO, yBO);
            IList<IBOError> compareFailureList = compareResult.CompareFailureList;
            //---------------Test Result -----------------------
            Assert.AreEqual(0, compareFailureList.Count);
            Assert.IsTrue(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareProps_WhenManyPropBOsDiffer_ShouldReturnCompareResultWithManyCompareFailure()
        {
            //---------------Set up test pack-------------------
            MockManyPropertyBO xBO;
            MockManyPropertyBO yBO;
            // All three properties differ, so three failures are expected. The count follows the
            // number of differing properties.
            CreateDifferentManyPropBOs(out xBO, out yBO);
            var mergeBO = new MergeBOSpy<MockManyPropertyBO>();
            //---------------Execute Test ----------------------
            var compareResult = mergeBO.CallCompareProps(xBO, yBO);
            IList<IBOError> compareFailureList = compareResult.CompareFailureList;
            string failureMessage1 = compareFailureList[0].Message;
            string failureMessage2 = compareFailureList[1].Message;
            string failureMessage3 = compareFailureList[2].Message;
            //---------------Test Result -----------------------
            Assert.AreEqual(3, compareFailureList.Count);
            StringAssert.Contains("is not equal to", failureMessage1);
            StringAssert.Contains("is not equal to", failureMessage2);
            StringAssert.Contains("is not equal to", failureMessage3);
            Assert.IsFalse(compareResult.AreEqual);
        }

        /// <summary>
        /// Both objects share one random value, so CompareProps finds nothing to report.
        /// </summary>
        private static void CreateIdenticalOnePropBOs(out MockOnePropertyBO xBO, out MockOnePropertyBO yBO)
        {
            var randomString = GetRandomString();
            xBO = new MockOnePropertyBO { TestStringProp = randomString };
            yBO = new MockOnePropertyBO { TestStringProp = randomString, };
        }

        /// <summary>
        /// Draws two random values, one per object, so the single property differs.
        /// </summary>
        private static void CreateDifferentOnePropBOs(out MockOnePropertyBO xBO, out MockOnePropertyBO yBO)
        {
            var randomString1 = GetRandomString();
            var randomString2 = GetRandomString();
            xBO = new MockOnePropertyBO { TestStringProp = randomString1 };
            yBO = new MockOnePropertyBO { TestStringProp = randomString2, };
        }

        private static void CreateIdenticalTwoPropBOs(out MockTwoPropertyBO xBO, out MockTwoPropertyBO yBO)
        {
            var randomString = GetRandomString();
            xBO = new MockTwoPropertyBO { TestStringProp = randomString, TestStringProp2 = randomString };
            yBO = new MockTwoPropertyBO { TestStringProp = randomString, TestStringProp2 = randomString, };
        }

        /// <summary>
        /// Every property on x gets the first value and every property on y the second, so all
        /// properties differ at once.
        /// </summary>
        private static void CreateDifferentTwoPropBOs(out MockTwoPropertyBO xBO, out MockTwoPropertyBO yBO)
        {
            var randomString1 = GetRandomString();
            var randomString2 = GetRandomString();
            xBO = new MockTwoPropertyBO { TestStringProp = randomString1, TestStringProp2 = randomString1 };
            yBO = new MockTwoPropertyBO { TestStringProp = randomString2, TestStringProp2 = randomString2, };
        }

        private static void CreateIdenticalManyPropBOs(out MockManyPropertyBO xBO, out MockManyPropertyBO yBO)
        {
            var randomString = GetRandomString();
            xBO = new MockManyPropertyBO { TestStringProp = randomString, TestStringProp2 = randomString, TestStringProp3 = randomString };
            yBO = new MockManyPropertyBO { TestStringProp = randomString, TestStringProp2 = randomString, TestStringProp3 = randomString, };
        }

        /// <summary>
        /// This is the three-property version of the same pattern: three mismatches, one per
        /// property.
        /// </summary>
        private static void CreateDifferentManyPropBOs(out MockManyPropertyBO xBO, out MockManyPropertyBO yBO)
        {
            var randomString1 = GetRandomString();
            var randomString2 = GetRandomString();
            xBO = new MockManyPropertyBO { TestStringProp = randomString1, TestStringProp2 = randomString1, TestStringProp3 = randomString1 };
            yBO = new MockManyPropertyBO { TestStringProp = randomString2, TestStringProp2 = randomString2, TestStringProp3 = randomString2, };
        }

        /// <summary>
        /// T fixes the type the MergeBO&lt;T&gt; works with, while x and y arrive as IMergableBo.
        /// Null arguments are passed straight through to CompareBusinessObjects.
        /// </summary>
        private static CompareResult MergeCompareMergableBOs<T>(IMergableBo x, IMergableBo y) where T : class, IMergableBo
        {
            var mergeBO = new MergeBO<T>();
            return mergeBO.CompareBusinessObjects(x, y);
        }

        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }
    }
}
