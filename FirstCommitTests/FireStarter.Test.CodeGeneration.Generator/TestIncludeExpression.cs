/*
 * Tests for IncludeExpression, which takes a Part and an optional Next in its constructor. They
 * check that both references are kept exactly as passed, with null allowed for Next. They also
 * check that Generate returns the Part's text.
 */
#region Using

using FireStarter.CodeGeneration.Generator;
using NUnit.Framework;

#endregion

namespace FireStarter.Test.CodeGeneration.Generator
{
    [TestFixture]
    public class TestIncludeExpression : TestBase
    {
        [Test]
        public void Test_Creation()
        {
            LiteralExpression part = new LiteralExpression("part");
            // A null Next is accepted and leaves the expression without a successor.
            LiteralExpression next = null;
            IncludeExpression expression = new IncludeExpression(part, next);

            Assert.AreSame(part, expression.Part);
            Assert.IsNull(expression.Next);
        }

        [Test]
        public void Test_CreationWithNext()
        {
            LiteralExpression part = new LiteralExpression("part");
            LiteralExpression next = new LiteralExpression("bob");
            IncludeExpression expression = new IncludeExpression(part, next);

            Assert.AreSame(part, expression.Part);
            Assert.AreSame(next, expression.Next);
        }
        
        [Test]
        public void Test_Generate()
        {
            string resultPart = "part";
            LiteralExpression part = new LiteralExpression(resultPart);
            LiteralExpression next = null;
            IncludeExpression expression = new IncludeExpression(part, next);
            // No strategy is registered on the mapper, yet Generate still returns the literal, so
            // a LiteralExpression part needs no strategy lookup.
            ModelStrategyMapper mapper = new ModelStrategyMapper();

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            //--------------- Test Result -----------------------
            StringAssert.AreEqualIgnoringCase(resultPart, result);
        }
    }
}
