/*
 * Exercises ExpressionParser on tagged template text of the form <<|action|>>. Each test builds
 * the text, calls Parse with the text by ref and the shared list of action parsers, then checks
 * both the returned expression tree and what is left in the variable. Parse consumes what it
 * parsed and leaves any text after the closing tag in the variable. A body starting with = gives a
 * value expression, and FOREACH(name):body gives a loop whose Part is parsed again for nested
 * tags. An unknown action or a missing closing tag raises ParserException.
 */
using System;
using System.Collections.Generic;
using FireStarter.CodeGeneration;
using FireStarter.CodeGeneration.Generator;
using FireStarter.CodeGeneration.Parser;
using NUnit.Framework;

namespace FireStarter.Test.CodeGeneration.Parser
{
    [TestFixture]
    public class TestExpressionParser
    {
        /// <summary>
        /// Action parsers handed to every Parse call. Only value and for-each actions are listed,
        /// so any other action text has no parser to match it. The list is static and shared by
        /// every test in the fixture, so a test that changed it would affect the others.
        /// </summary>
        private static readonly List<IActionParser> _defaultActionParsers = new List<IActionParser>
        {
            new ValueExpressionParser(), new ForEachExpressionParser()
        };

        [Test]
        public void Test_EmptyExpression()
        {
            //---------------Set up test pack-------------------
            string expressionText = "<<| \t \r\n  \t |>>";
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = expressionParser.Parse(ref expressionText, _defaultActionParsers);

            //---------------Test Result -----------------------
            ParserTestUtils.AssertExpressionIsLiteral("", expression);
            // Whitespace between the tags, including tabs and a line break, yields an empty
            // literal, and the whole text, tags included, is consumed.
            Assert.AreEqual("", expressionText, "Expression text should be consumed");
        }

        [Test]
        public void Test_ExceptionThrownForActionWithoutMatch()
        {
            //---------------Set up test pack-------------------
            string expressionText = "<<|INVALIDACTION|>>";
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            try
            {
                expressionParser.Parse(ref expressionText, _defaultActionParsers);
                // Reached only if Parse returns normally. The catch below handles only
                // ParserException, so any other exception type still fails the test, as an error.
                Assert.Fail("Invalid action should have caused exception");
            } //---------------Test Result -----------------------
            catch (ParserException ex)
            {
                // The message repeats the unmatched action text and adds a hint about the = prefix
                // for value replacement. The comparison ignores case.
                string expectedMessage = "The given action does not match the template language: " +
                                               "INVALIDACTION" + Environment.NewLine +
                                               "(Note that a value replacement is preceded by = )";
                StringAssert.AreEqualIgnoringCase(expectedMessage, ex.Message);
            }
        }

        [Test]
        public void Test_ValueAction()
        {
            //---------------Set up test pack-------------------
            string propertyName = TestUtilsCodeGen.GetRandomString();
            // For example, a property name abc gives <<|=abc|>>, which should parse to a value
            // expression for abc and leave an empty string behind.
            string expressionText = string.Format("<<|={0}|>>", propertyName);
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = expressionParser.Parse(ref expressionText, _defaultActionParsers);

            //---------------Test Result -----------------------
            ParserTestUtils.AssertExpressionIsValue(propertyName, expression);
            Assert.AreEqual("", expressionText, "Expression text should be consumed");
        }

        [Test]
        public void Test_ValueAction_WithEndCharacters()
        {
            //---------------Set up test pack-------------------
            string propertyName = TestUtilsCodeGen.GetRandomString();
            string expectedLiteralText = TestUtilsCodeGen.GetRandomString();
            // Text after the closing tag is not part of the expression. With name abc and trailing
            // text xyz, the input <<|=abc|>>xyz parses to a value expression, and expressionText
            // is left holding xyz.
            string expressionText = string.Format("<<|={0}|>>{1}", propertyName, expectedLiteralText);
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = expressionParser.Parse(ref expressionText, _defaultActionParsers);

            //---------------Test Result -----------------------
            ParserTestUtils.AssertExpressionIsValue(propertyName, expression);
            // Here the remaining text must equal the trailing literal, which shows that only the
            // tagged part was consumed.
            Assert.AreEqual(expectedLiteralText, expressionText, "Expression text should be consumed");
        }

        [Test]
        public void Test_ForEachAction()
        {
            //---------------Set up test pack-------------------
            string collectionNameValue = TestUtilsCodeGen.GetRandomString();
            string innerExpressionValue = TestUtilsCodeGen.GetRandomString();
            // The body after the colon has no tags, so it should come back as a literal Part of
            // the loop, and the loop has no Next.
            string expressionText = string.Format("<<|FOREACH({0}):{1}|>>", collectionNameValue, innerExpressionValue);
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = expressionParser.Parse(ref expressionText, _defaultActionParsers);

            //---------------Test Result -----------------------
            ForEachExpression forEachExpression;
            ParserTestUtils.AssertExpressionIsForEach(collectionNameValue, expression, out forEachExpression);
            ParserTestUtils.AssertExpressionIsLiteral(innerExpressionValue, forEachExpression.Part);
            Assert.IsNull(forEachExpression.Next);
            Assert.AreEqual("", expressionText, "Expression text should be consumed");
        }

        [Test]
        public void Test_ForEachAction_WithWhiteSpace_BeforeColon()
        {
            //---------------Set up test pack-------------------
            string collectionNameValue = TestUtilsCodeGen.GetRandomString();
            string innerExpressionValue = TestUtilsCodeGen.GetRandomString();
            // The format placeholders are ordered so the random whitespace lands between the
            // closing parenthesis and the colon. That whitespace is accepted and does not become
            // part of the collection name.
            string expressionText = string.Format("<<|FOREACH({1}){0}:{2}|>>",
                TestUtilsCodeGen.GetRandomWhiteSpace(), collectionNameValue, innerExpressionValue);
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = expressionParser.Parse(ref expressionText, _defaultActionParsers);

            //---------------Test Result -----------------------
            ForEachExpression forEachExpression;
            ParserTestUtils.AssertExpressionIsForEach(collectionNameValue, expression, out forEachExpression);
            ParserTestUtils.AssertExpressionIsLiteral(innerExpressionValue, forEachExpression.Part);
            Assert.IsNull(forEachExpression.Next);
            Assert.AreEqual("", expressionText, "Expression text should be consumed");
        }

        [Test]
        public void Test_ForEachAction_WithWhiteSpace_AfterColon()
        {
            //---------------Set up test pack-------------------
            string collectionNameValue = TestUtilsCodeGen.GetRandomString();
            // Whitespace after the colon is kept: the literal Part must equal the body including
            // its leading whitespace, so the parser does not trim it.
            string innerExpressionValue = TestUtilsCodeGen.GetRandomWhiteSpace() + TestUtilsCodeGen.GetRandomString();
            string expressionText = string.Format("<<|FOREACH({0}):{1}|>>",
                collectionNameValue, innerExpressionValue);
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = expressionParser.Parse(ref expressionText, _defaultActionParsers);

            //---------------Test Result -----------------------
            ForEachExpression forEachExpression;
            ParserTestUtils.AssertExpressionIsForEach(collectionNameValue, expression, out forEachExpression);
            ParserTestUtils.AssertExpressionIsLiteral(innerExpressionValue, forEachExpression.Part);
            Assert.IsNull(forEachExpression.Next);
            Assert.AreEqual("", expressionText, "Expression text should be consumed");
        }

        [Test]
        public void Test_ForEachAction_WithWhiteSpace_BeforeEnd()
        {
            //---------------Set up test pack-------------------
            string collectionNameValue = TestUtilsCodeGen.GetRandomString();
            // Likewise, whitespace just before |>> stays in the literal Part rather than being
            // trimmed.
            string innerExpressionValue = TestUtilsCodeGen.GetRandomString() + TestUtilsCodeGen.GetRandomWhiteSpace();
            string expressionText = string.Format("<<|FOREACH({0}):{1}|>>",
                collectionNameValue, innerExpressionValue);
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = expressionParser.Parse(ref expressionText, _defaultActionParsers);

            //---------------Test Result -----------------------
            ForEachExpression forEachExpression;
            ParserTestUtils.AssertExpressionIsForEach(collectionNameValue, expression, out forEachExpression);
            ParserTestUtils.AssertExpressionIsLiteral(innerExpressionValue, forEachExpression.Part);
            Assert.IsNull(forEachExpression.Next);
            Assert.AreEqual("", expressionText, "Expression text should be consumed");
        }

        [Test]
        public void Test_ForEachAction_WithInnerValueExpression()
        {
            //---------------Set up test pack-------------------
            string collectionNameValue = TestUtilsCodeGen.GetRandomString();
            string innerExpressionValue = TestUtilsCodeGen.GetRandomString();

            // The loop body is itself a tagged value expression. It is parsed with the same action
            // parsers, so the loop's Part becomes a ValueExpression instead of a literal.
            string innerExpressionValueText = string.Format("<<|={0}|>>", innerExpressionValue);
            string expressionText = string.Format("<<|FOREACH({0}):{1}|>>", collectionNameValue, innerExpressionValueText);
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = expressionParser.Parse(ref expressionText, _defaultActionParsers);

            //---------------Test Result -----------------------
            ForEachExpression forEachExpression;
            ParserTestUtils.AssertExpressionIsForEach(collectionNameValue, expression, out forEachExpression);
            ParserTestUtils.AssertExpressionIsValue(innerExpressionValue, forEachExpression.Part);
            Assert.IsNull(forEachExpression.Next);
            Assert.AreEqual("", expressionText, "Expression text should be consumed");
        }

        [Test]
        public void Test_ForEachAction_WithInnerForEachExpression()
        {
            //---------------Set up test pack-------------------
            string collectionNameValue = TestUtilsCodeGen.GetRandomString();
            string innerCollectionName = TestUtilsCodeGen.GetRandomString();
            string innerExpressionValue = TestUtilsCodeGen.GetRandomString();

            // Nested loop: the test requires that the inner closing tag is not taken as the end of
            // the outer one. With names a and b and body c, the text is
            // <<|FOREACH(a):<<|FOREACH(b):c|>>|>>. That gives an outer loop whose Part is an inner
            // loop whose Part is the literal c, with nothing left over.
            string innerExpressionText = string.Format("<<|FOREACH({0}):{1}|>>", innerCollectionName, innerExpressionValue);
            string textToParse = string.Format("<<|FOREACH({0}):{1}|>>", collectionNameValue, innerExpressionText);
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            TemplateExpression expression = expressionParser.Parse(ref textToParse, _defaultActionParsers);

            //---------------Test Result -----------------------
            ForEachExpression forEachExpression;
            ForEachExpression innerForEachExpression;
            ParserTestUtils.AssertExpressionIsForEach(collectionNameValue, expression, out forEachExpression);
            ParserTestUtils.AssertExpressionIsForEach(innerCollectionName, forEachExpression.Part, out innerForEachExpression);
            ParserTestUtils.AssertExpressionIsLiteral(innerExpressionValue, innerForEachExpression.Part);
            Assert.AreEqual("", textToParse, "Expression text should be consumed");
        }

        [Test]
        public void Test_NoClosingTagThrowsException()
        {
            //---------------Set up test pack-------------------
            string expressionText = "<<|FOREACH(testvalue):";
            IParser expressionParser = new ExpressionParser();

            //---------------Execute Test ----------------------
            try
            {
                expressionParser.Parse(ref expressionText, _defaultActionParsers);
                Assert.Fail("ParserException should be thrown when closing tag not found");
            } //---------------Test Result -----------------------
            catch (ParserException ex)
            {
                // The message is the prefix followed by the whole input. expressionText is read
                // after the failed call, so the message must match the variable's value at that
                // point.
                string expectedMessage = "A template had no closing tag: " + expressionText;
                Assert.AreEqual(expectedMessage, ex.Message);
            }
        }
    }
}
