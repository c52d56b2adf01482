/*
 * Tests ForEachExpressionParser on its own, on text without the <<| and |>> tags. Parse on
 * FOREACH(name):body should return a ForEachExpression for that collection name, with the body as
 * its Part, and consume all the text. IsExpressionMatch is checked on the accepted shape and on
 * whitespace before the colon. It is also checked on inputs it must reject: the bare keyword, a
 * missing colon, unrelated text, null and the empty string.
 */
using System.Collections.Generic;
using FireStarter.CodeGeneration;
using FireStarter.CodeGeneration.Generator;
using FireStarter.CodeGeneration.Parser;
using NUnit.Framework;

namespace FireStarter.Test.CodeGeneration.Parser
{
    [TestFixture]
    public class TestForEachExpressionParser
    {
        /// <summary>
        /// Passed to Parse so the loop body can be parsed for nested actions. The bodies used here
        /// are plain text, so they come back as literals.
        /// </summary>
        private static readonly List<IActionParser> _defaultActionParsers = new List<IActionParser>
                                                                      {
                                                                          new ValueExpressionParser(),
                                                                          new ForEachExpressionParser()
                                                                      };
        [Test]
        public void Test_Parse()
        {
            //---------------Set up test pack-------------------
            string expressionValue = TestUtilsCodeGen.GetRandomString();
            string innerExpressionValue = TestUtilsCodeGen.GetRandomString();
            // With collection a and body b, the text is FOREACH(a):b. That gives a loop over a
            // whose Part is the literal b and whose Next is null.
            string textToParse = string.Format("FOREACH({0}):{1}", expressionValue, innerExpressionValue);
            IParser forEachExpressionParser = new ForEachExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = forEachExpressionParser.Parse(ref textToParse, _defaultActionParsers);

            //---------------Test Result -----------------------
            ForEachExpression forEachExpression;
            ParserTestUtils.AssertExpressionIsForEach(expressionValue, expression, out forEachExpression);
            ParserTestUtils.AssertExpressionIsLiteral(innerExpressionValue, forEachExpression.Part);
            Assert.IsNull(forEachExpression.Next);
            // The parser consumes the whole text, leaving an empty string in the ref variable.
            Assert.AreEqual("", textToParse);
        }

        [Test]
        public void Test_IsExpressionMatch()
        {
            //---------------Set up test pack-------------------
            string expressionValue = TestUtilsCodeGen.GetRandomString();
            string innerExpressionValue = TestUtilsCodeGen.GetRandomString();
            string textToParse = string.Format("FOREACH({0}):{1}", expressionValue, innerExpressionValue);
            // Held as the concrete class, with IsExpressionMatch called on it directly, while the
            // Parse test goes through IParser.
            var forEachExpressionParser = new ForEachExpressionParser();

            //---------------Execute Test ----------------------
            bool match = forEachExpressionParser.IsExpressionMatch(textToParse);

            //---------------Test Result -----------------------
            Assert.IsTrue(match);
        }

        [Test]
        public void Test_IsExpressionMatch_WithWhitespaceBeforeColon()
        {
            //---------------Set up test pack-------------------
            string expressionValue = TestUtilsCodeGen.GetRandomString();
            // Whitespace between the closing parenthesis and the colon still counts as a match, in
            // line with the tagged-expression tests.
            string textToParse = string.Format("FOREACH({0}){1}:{2}", expressionValue, 
                TestUtilsCodeGen.GetRandomWhiteSpace(), TestUtilsCodeGen.GetRandomString());
            var forEachExpressionParser = new ForEachExpressionParser();

            //---------------Execute Test ----------------------
            bool match = forEachExpressionParser.IsExpressionMatch(textToParse);

            //---------------Test Result -----------------------
            Assert.IsTrue(match);
        }

        /// <summary>
        /// The keyword alone, with no name in parentheses and no colon, is not a match.
        /// </summary>
        [Test]
        public void Test_IsExpressionMatch_Fails_IfJustForEach()
        {
            //---------------Set up test pack-------------------
            var forEachExpressionParser = new ForEachExpressionParser();

            //---------------Execute Test ----------------------
            bool match = forEachExpressionParser.IsExpressionMatch("FOREACH");

            //---------------Test Result -----------------------
            Assert.IsFalse(match);
        }

        [Test]
        public void Test_IsExpressionMatch_Fails_IfNoColon()
        {
            //---------------Set up test pack-------------------
            string expressionValue = TestUtilsCodeGen.GetRandomString();
            string innerExpressionValue = TestUtilsCodeGen.GetRandomString();
            // Without the colon the body simply follows the parentheses, as in FOREACH(a)b, and
            // that must not match.
            string textToParse = string.Format("FOREACH({0}){1}", expressionValue, innerExpressionValue);
            var forEachExpressionParser = new ForEachExpressionParser();

            //---------------Execute Test ----------------------
            bool match = forEachExpressionParser.IsExpressionMatch(textToParse);

            //---------------Test Result -----------------------
            Assert.IsFalse(match);
        }

        [Test]
        public void Test_IsExpressionMatch_Fails_IfPatternDoesntMatch()
        {
            //---------------Set up test pack-------------------
            string expressionValue = TestUtilsCodeGen.GetRandomString();
            // Plain text with no keyword must be rejected.
            string textToParse = expressionValue;
            var forEachExpressionParser = new ForEachExpressionParser();

            //---------------Execute Test ----------------------
            bool match = forEachExpressionParser.IsExpressionMatch(textToParse);

            //---------------Test Result -----------------------
            Assert.IsFalse(match);
        }

        /// <summary>
        /// A null input returns false rather than throwing.
        /// </summary>
        [Test]
        public void Test_IsExpressionMatch_Fails_IfNull()
        {
            //---------------Set up test pack-------------------
            var forEachExpressionParser = new ForEachExpressionParser();

            //---------------Execute Test ----------------------
            bool match = forEachExpressionParser.IsExpressionMatch(null);

            //---------------Test Result -----------------------
            Assert.IsFalse(match);
        }

        /// <summary>
        /// An empty string is rejected in the same way.
        /// </summary>
        [Test]
        public void Test_IsExpressionMatch_Fails_IfEmpty()
        {
            //---------------Set up test pack-------------------
            var forEachExpressionParser = new ForEachExpressionParser();

            //---------------Execute Test ----------------------
            bool match = forEachExpressionParser.IsExpressionMatch("");

            //---------------Test Result -----------------------
            Assert.IsFalse(match);
        }
    }
}
