/*
 * Shared NUnit checks for the parser tests. Each helper asserts that a parsed TemplateExpression
 * is non-null and is of one expected subclass, and, where that subclass carries a name or text,
 * that it equals the given value. The null and type checks run before the cast, so a wrong result
 * fails with an assertion message rather than a cast exception. The out overloads hand back the
 * cast expression so callers can go on to assert on its Part or Next.
 */
using FireStarter.CodeGeneration.Generator;
using NUnit.Framework;

namespace FireStarter.Test.CodeGeneration.Parser
{
    public class ParserTestUtils
    {
        public static void AssertExpressionIsLiteral(string content, TemplateExpression expression)
        {
            Assert.IsNotNull(expression);
            Assert.IsInstanceOf(typeof(LiteralExpression), expression);
            LiteralExpression literalExpression = (LiteralExpression)expression;
            Assert.AreEqual(content, literalExpression.Literal);
        }

        public static void AssertExpressionIsValue(string propertyName, TemplateExpression expression)
        {
            Assert.IsNotNull(expression);
            Assert.IsInstanceOf(typeof(ValueExpression), expression);
            ValueExpression valueExpression = (ValueExpression)expression;
            Assert.AreEqual(propertyName, valueExpression.PropertyName);
        }

        /// <summary>
        /// Passes the cast ForEachExpression back through the out parameter so a caller can check
        /// nested parts in turn, for example an inner loop in the outer loop's Part.
        /// </summary>
        public static void AssertExpressionIsForEach(string propertyName, TemplateExpression expression, out ForEachExpression forEachExpression)
        {
            Assert.IsNotNull(expression);
            Assert.IsInstanceOf(typeof(ForEachExpression), expression);
            forEachExpression = (ForEachExpression)expression;
            Assert.AreEqual(propertyName, forEachExpression.CollectionName);
        }
        /// <summary>
        /// Same check for callers that have no further use for the cast result; it delegates to the
        /// out overload and discards the result.
        /// </summary>
        public static void AssertExpressionIsForEach(string propertyName, TemplateExpression expression)
        {
            ForEachExpression forEachExpression;
            AssertExpressionIsForEach(propertyName, expression, out forEachExpression);
        }

        public static void AssertExpressionIsIf(string propertyName, TemplateExpression expression, out IfExpression ifExpression)
        {
            Assert.IsNotNull(expression);
            Assert.IsInstanceOf(typeof(IfExpression), expression);
            ifExpression = (IfExpression)expression;
            Assert.AreEqual(propertyName, ifExpression.PropertyName);
        }

        /// <summary>
        /// Comment and include expressions are checked only for their type, since these helpers
        /// compare no name or text for them.
        /// </summary>
        public static void AssertExpressionIsComment(TemplateExpression expression)
        {
            Assert.IsNotNull(expression);
            Assert.IsInstanceOf(typeof(CommentExpression), expression);
        }

        public static void AssertExpressionIsInclude(TemplateExpression expression)
        {
            Assert.IsNotNull(expression);
            Assert.IsInstanceOf(typeof(IncludeExpression), expression);
        }
    }
}
