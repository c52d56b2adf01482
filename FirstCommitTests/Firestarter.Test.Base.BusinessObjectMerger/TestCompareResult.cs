/*
 * Tests CompareResult, the value that collects comparison failures. Three constructor forms are
 * checked: an IBOError list, a single CompareFailureMessage and a plain string. The tests expect
 * AreEqual to be true only while CompareFailureList is empty. The AddFailure tests start from an
 * empty-list result and check that each call appends one entry and turns AreEqual false.
 * CompareFailures is expected to render the stored messages into one string. Random strings from
 * RandomValueGen serve as messages, so a match cannot come from fixed text.
 */
using System.Collections.Generic;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.Test.Base.BusinessObjectMerger
{
    internal class TestCompareResults
    {
        [Test]
        public void Test_CompareResults_Construct_WithListOfIBOError()
        {
            //---------------Set up test pack-------------------
            var compareFailureList = new List<IBOError>();
            Assert.IsInstanceOf<List<IBOError>>(compareFailureList);

            //---------------Execute Test ----------------------
            var compareResult = new CompareResult(compareFailureList);

            //---------------Test Result -----------------------
            Assert.IsNotNull(compareResult.CompareFailureList);
            // An empty list means there are no failures. The count is 0 and the result is expected
            // to count as equal.
            Assert.AreEqual(0, compareResult.CompareFailureList.Count);
            Assert.IsTrue(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareResults_Construct_WithCompareFailureMessage()
        {
            //---------------Set up test pack-------------------
            string randomString = GetRandomString();
            // The message object is passed whole, and its Message must come back unchanged as the
            // first list entry.
            var compareFailureMessage = new CompareFailureMessage(randomString);
            //---------------Execute Test ----------------------
            var compareResult = new CompareResult(compareFailureMessage);

            //---------------Test Result -----------------------
            Assert.IsNotNull(compareResult.CompareFailureList);
            Assert.AreEqual(1, compareResult.CompareFailureList.Count);
            Assert.AreEqual(randomString, compareResult.CompareFailureList[0].Message);
            Assert.IsFalse(compareResult.AreEqual);
        }

        /// <summary>
        /// A bare string is expected to be wrapped into a single failure entry. The outcome is the
        /// same as passing a CompareFailureMessage.
        /// </summary>
        [Test]
        public void Test_CompareResults_ConstructWithStringErrorMessage()
        {
            //---------------Set up test pack-------------------
            string randomString = GetRandomString();
            //---------------Execute Test ----------------------
            var compareResult = new CompareResult(randomString);

            //---------------Test Result -----------------------
            Assert.IsNotNull(compareResult.CompareFailureList);
            Assert.AreEqual(1, compareResult.CompareFailureList.Count);
            Assert.AreEqual(randomString, compareResult.CompareFailureList[0].Message);
            Assert.IsFalse(compareResult.AreEqual);
        }

        [Test]
        public void Test_AddFailure_WhenCalledOnceWithErrorMessage_ShouldReturnOneCompareFailureAndAreEqual_False()
        {
            //---------------Set up test pack-------------------
            CompareResult compareResult = CreateCompareResultWithIBOErrorList();
            string randomString = GetRandomString();

            // These are precondition checks. The helper must yield an empty, equal result, or the
            // counts asserted after AddFailure would be off.
            Assert.AreEqual(0, compareResult.CompareFailureList.Count);
            Assert.IsTrue(compareResult.AreEqual);

            //---------------Execute Test ----------------------
            compareResult.AddFailure(randomString);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, compareResult.CompareFailureList.Count);
            Assert.IsFalse(compareResult.AreEqual);
        }

        [Test]
        public void Test_AddFailure_WhenCalledTwiceWithErrorMessage_ShouldReturnTwoCompareFailureAndAreEqual_False()
        {
            //---------------Set up test pack-------------------
            CompareResult compareResult = CreateCompareResultWithIBOErrorList();
            string randomString = GetRandomString();
            string randomString2 = GetRandomString();

            Assert.AreEqual(0, compareResult.CompareFailureList.Count);
            Assert.IsTrue(compareResult.AreEqual);

            //---------------Execute Test ----------------------
            compareResult.AddFailure(randomString);
            // Two distinct random messages are added. Each AddFailure appends rather than
            // replaces, so the count is 2.
            compareResult.AddFailure(randomString2);

            //---------------Test Result -----------------------
            Assert.AreEqual(2, compareResult.CompareFailureList.Count);
            Assert.IsFalse(compareResult.AreEqual);
        }

        [Test]
        public void Test_AddFailure_WhenCalledManyTimesWithErrorMessage_ShouldReturnManyCompareFailureAndAreEqual_False()
        {
            //---------------Set up test pack-------------------
            CompareResult compareResult = CreateCompareResultWithIBOErrorList();
            string randomString = GetRandomString();
            string randomString2 = GetRandomString();
            string randomString3 = GetRandomString();

            Assert.AreEqual(0, compareResult.CompareFailureList.Count);
            Assert.IsTrue(compareResult.AreEqual);

            //---------------Execute Test ----------------------
            compareResult.AddFailure(randomString);
            compareResult.AddFailure(randomString2);
            // The count tracks calls one for one, going 0 to 1 to 2 to 3, and AreEqual stays false
            // once the first entry exists.
            compareResult.AddFailure(randomString3);

            //---------------Test Result -----------------------
            Assert.AreEqual(3, compareResult.CompareFailureList.Count);
            Assert.IsFalse(compareResult.AreEqual);
        }

        [Test]
        public void Test_AddFailure_WhenCalledWithCompareFailureMessage_ShouldReturnCompareFailureAndAreEqual_False()
        {
            //---------------Set up test pack-------------------
            CompareResult compareResult = CreateCompareResultWithIBOErrorList();
            // AddFailure also accepts a prebuilt message object, which counts the same as a
            // string.
            var compareFailureMessage = new CompareFailureMessage(GetRandomString());
            Assert.AreEqual(0, compareResult.CompareFailureList.Count);
            //---------------Execute Test ----------------------
            compareResult.AddFailure(compareFailureMessage);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, compareResult.CompareFailureList.Count);
            Assert.IsFalse(compareResult.AreEqual);
        }

        [Test]
        public void Test_CompareFailures_WhenCalled_ShouldReturnFailureMessageContainingCompareFailureMessages()
        {
            //---------------Set up test pack-------------------
            string randomString = GetRandomString();
            // Only containment is checked, so CompareFailures may add any surrounding text or
            // separators.
            var compareResult = new CompareResult(randomString);
            //---------------Execute Test ----------------------
            string compareFailuresString = compareResult.CompareFailures();
            //---------------Test Result -----------------------
            StringAssert.Contains(randomString, compareFailuresString);
        }

        /// <summary>
        /// Returns a new empty list on each call, so tests never share failure state.
        /// </summary>
        private static IList<IBOError> CreateNewFailureList()
        {
            IList<IBOError> compareFailureList = new List<IBOError>();
            return compareFailureList;
        }

        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        /// <summary>
        /// Builds the starting point for the AddFailure tests: zero failures and AreEqual true.
        /// </summary>
        private static CompareResult CreateCompareResultWithIBOErrorList()
        {
            IList<IBOError> compareFailureList = CreateNewFailureList();

            return new CompareResult(compareFailureList);
        }
    }
}
