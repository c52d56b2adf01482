/*
 * Tests IncludeExpressionParser, which turns INCLUDE(name) into an IncludeExpression by asking an
 * ITemplateLoader for the named template's text. A stub loader supplies content for one name only
 * and throws for any other. Parse therefore succeeds only when the parser looks up exactly the
 * name in the parentheses. The loaded content becomes a literal Part, and text after the closing
 * parenthesis becomes the expression's Next. The matching tests pass a null loader.
 */
using System;
using System.Collections.Generic;
using FireStarter.CodeGeneration;
using FireStarter.CodeGeneration.Generator;
using FireStarter.CodeGeneration.Parser;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarter.Test.CodeGeneration.Parser
{
    [TestFixture]
    public class TestIncludeExpressionParser
    {
        /// <summary>
        /// Offered to Parse for handling actions. The loaded text and trailing text used here are
        /// plain, so they come back as literals.
        /// </summary>
        private static readonly List<IActionParser> _defaultActionParsers = new List<IActionParser>
                                                                        {
                                                                            new ValueExpressionParser(),
                                                                            new IfExpressionParser()
                                                                        };

        [Test]
        public void Test_Parse()
        {
            //---------------Set up test pack-------------------
            string includeName = TestUtilsCodeGen.GetRandomString();
            string includeContent = TestUtilsCodeGen.GetRandomString();
            string textToParse = string.Format("INCLUDE({0})", includeName);
            // The stub knows only includeName, so a lookup with any other name throws and fails
            // the test.
            ITemplateLoader templateLoader = new TemplateLoaderStub(includeName, includeContent);
            IParser forEachExpressionParser = new IncludeExpressionParser(templateLoader);

            //---------------Execute Test ----------------------
            TemplateExpression expression = forEachExpressionParser.Parse(ref textToParse, _defaultActionParsers);

            //---------------Test Result -----------------------
            ParserTestUtils.AssertExpressionIsInclude(expression);
            IncludeExpression ifExpression = (IncludeExpression) expression;
            // The included text is parsed into the Part. With name a and content c, INCLUDE(a)
            // gives an include whose Part is the literal c.
            ParserTestUtils.AssertExpressionIsLiteral(includeContent, ifExpression.Part);
            Assert.IsNull(ifExpression.Next);
            Assert.AreEqual("", textToParse);
        }

        [Test]
        public void Test_Parse_WithNext()
        {
            //---------------Set up test pack-------------------
            string includeName = TestUtilsCodeGen.GetRandomString();
            string includeContent = TestUtilsCodeGen.GetRandomString();
            string blahValue = TestUtilsCodeGen.GetRandomString();
            // With trailing text t, INCLUDE(a)t should yield an include whose Next is the literal
            // t, so text after the directive is parsed into the chain.
            string textToParse = string.Format("INCLUDE({0}){1}", includeName, blahValue);
            ITemplateLoader templateLoader = new TemplateLoaderStub(includeName, includeContent);
            IParser forEachExpressionParser = new IncludeExpressionParser(templateLoader);

            //---------------Execute Test ----------------------
            TemplateExpression expression = forEachExpressionParser.Parse(ref textToParse, _defaultActionParsers);

            //---------------Test Result -----------------------
            ParserTestUtils.AssertExpressionIsLiteral(blahValue, expression.Next);
        }

        [Test]
        public void Test_IsExpressionMatch()
        {
            //---------------Set up test pack-------------------
            string includeName = TestUtilsCodeGen.GetRandomString();
            string expressionText = string.Format("INCLUDE({0})", includeName);
            // A null loader is enough here because only IsExpressionMatch is called, not Parse.
            IActionParser forEachExpressionParser = new IncludeExpressionParser(null);

            //---------------Execute Test ----------------------
            bool match = forEachExpressionParser.IsExpressionMatch(expressionText);

            //---------------Test Result -----------------------
            Assert.IsTrue(match);
        }

        /// <summary>
        /// The bare keyword with no name in parentheses is not a match.
        /// </summary>
        [Test]
        public void Test_IsExpressionMatch_Fails_IfJustInclude()
        {
            //---------------Set up test pack-------------------
            IActionParser forEachExpressionParser = new IncludeExpressionParser(null);

            //---------------Execute Test ----------------------
            bool match = forEachExpressionParser.IsExpressionMatch("INCLUDE");

            //---------------Test Result -----------------------
            Assert.IsFalse(match);
        }
    }

    /// <summary>
    /// ITemplateLoader that serves a single fixed template, giving the include tests a loader whose
    /// answer is known in advance.
    /// </summary>
    public class TemplateLoaderStub : ITemplateLoader
    {
        private readonly string _includeName;
        private readonly string _includeContent;

        public TemplateLoaderStub(string includeName, string includeContent)
        {
            _includeName = includeName;
            _includeContent = includeContent;
        }

        public string GetTemplateText(string templateName)
        {
            // Names are compared with ordinal string equality, so a difference in case or
            // whitespace counts as an unknown name. Any unknown name throws a plain Exception that
            // includes the requested name.
            if (templateName == _includeName)
            {
                return _includeContent;
            }
            throw new Exception(string.Format("Template name {0} not found in TemplateLoaderStub", templateName));
        }
    }
}
