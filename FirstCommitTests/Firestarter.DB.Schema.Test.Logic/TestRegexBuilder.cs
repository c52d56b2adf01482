/*
 * NUnit tests of RegexBuilder.Delimited, which builds a pattern for a run of items separated by a
 * delimiter, with the item count bounded by a minimum and a maximum. Each test chains StartText,
 * Delimited and EndText, turns the builder into a pattern string with ToString, and matches it
 * against a candidate made of one random item repeated zero to three times with commas. The
 * passing and failing cases together show that the pattern is anchored at both ends and that the
 * bounds count items, not delimiters.
 */
using System.Text.RegularExpressions;
using Firestarter.DB.Schema.Logic;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    [TestFixture]
    public class TestRegexBuilder
    {
        /// <summary>
        /// Random item text keeps the tests from depending on one fixed word; the same value builds
        /// both the pattern and the candidate.
        /// </summary>
        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        /// <summary>
        /// Range 0 to 1 with no items: the empty string must match, so a minimum of zero lets the
        /// whole group be absent.
        /// </summary>
        [Test]
        public void Test_Delimited_Match_WithZero_WhenZeroToOne_Passes()
        {
            //---------------Set up test pack-------------------
            RegexBuilder defaultRegexb = new RegexBuilder();
            string item = GetRandomString();
            // The format string has no placeholder, so the item argument is ignored and the
            // candidate is the empty string.
            string matched = string.Format("", item);
            var result = defaultRegexb
                .StartText
                    .Delimited(RegexBuilder.Create().Specific(item), ",", 0, 1)
                .EndText.ToString();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsTrue(Regex.IsMatch(matched, result));
        }

        /// <summary>
        /// Range 0 to 1 with exactly one item, for example "abc", which must match.
        /// </summary>
        [Test]
        public void Test_Delimited_Match_WithOne_WhenZeroToOne_Passes()
        {
            //---------------Set up test pack-------------------
            RegexBuilder defaultRegexb = new RegexBuilder();
            string item = GetRandomString();
            string matched = string.Format("{0}", item);
            var result = defaultRegexb
                .StartText
                    .Delimited(RegexBuilder.Create().Specific(item), ",", 0, 1)
                .EndText.ToString();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsTrue(Regex.IsMatch(matched, result));
        }

        /// <summary>
        /// Range 0 to 1 with two items: "abc,abc" must not match, which holds only because the
        /// anchors stop the pattern from matching just the first "abc".
        /// </summary>
        [Test]
        public void Test_Delimited_Match_WithTwo_WhenZeroToOne_Fails()
        {
            //---------------Set up test pack-------------------
            RegexBuilder defaultRegexb = new RegexBuilder();
            string item = GetRandomString();
            string matched = string.Format("{0},{0}", item);
            var result = defaultRegexb
                .StartText
                    .Delimited(RegexBuilder.Create().Specific(item), ",", 0, 1)
                .EndText.ToString();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsFalse(Regex.IsMatch(matched, result));
        }

        /// <summary>
        /// Range 1 to 2 with no items: the empty candidate must fail, so a minimum of one makes at
        /// least one item required.
        /// </summary>
        [Test]
        public void Test_Delimited_Match_WithZero_WhenOneToTwo_Fails()
        {
            //---------------Set up test pack-------------------
            RegexBuilder defaultRegexb = new RegexBuilder();
            string item = GetRandomString();
            // Empty candidate again, built the same way as in the zero-to-one test above.
            string matched = string.Format("", item);
            var result = defaultRegexb
                .StartText
                    .Delimited(RegexBuilder.Create().Specific(item), ",", 1, 2)
                .EndText.ToString();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsFalse(Regex.IsMatch(matched, result));
        }

        /// <summary>
        /// Range 1 to 2 with one item, the lower bound, which must match.
        /// </summary>
        [Test]
        public void Test_Delimited_Match_WithOne_WhenOneToTwo_Passes()
        {
            //---------------Set up test pack-------------------
            RegexBuilder defaultRegexb = new RegexBuilder();
            string item = GetRandomString();
            string matched = string.Format("{0}", item);
            var result = defaultRegexb
                .StartText
                    .Delimited(RegexBuilder.Create().Specific(item), ",", 1, 2)
                .EndText.ToString();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsTrue(Regex.IsMatch(matched, result));
        }

        /// <summary>
        /// Range 1 to 2 with two items: "abc,abc" has one comma but counts as two items, the upper
        /// bound, and must match.
        /// </summary>
        [Test]
        public void Test_Delimited_Match_WithTwo_WhenOneToTwo_Passes()
        {
            //---------------Set up test pack-------------------
            RegexBuilder defaultRegexb = new RegexBuilder();
            string item = GetRandomString();
            string matched = string.Format("{0},{0}", item);
            var result = defaultRegexb
                .StartText
                    .Delimited(RegexBuilder.Create().Specific(item), ",", 1, 2)
                .EndText.ToString();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsTrue(Regex.IsMatch(matched, result));
        }

        /// <summary>
        /// Range 1 to 2 with three items, one above the maximum, which must fail; an unanchored
        /// start would let the trailing "abc,abc" match instead.
        /// </summary>
        [Test]
        public void Test_Delimited_Match_WithThree_WhenOneToTwo_Fails()
        {
            //---------------Set up test pack-------------------
            RegexBuilder defaultRegexb = new RegexBuilder();
            string item = GetRandomString();
            string matched = string.Format("{0},{0},{0}", item);
            var result = defaultRegexb
                .StartText
                    .Delimited(RegexBuilder.Create().Specific(item), ",", 1, 2)
                .EndText.ToString();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsFalse(Regex.IsMatch(matched, result));
        }
    }
}
