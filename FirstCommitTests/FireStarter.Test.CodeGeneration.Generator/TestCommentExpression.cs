using FireStarter.CodeGeneration.Generator;
using FireStarterModeller.Test;
using NUnit.Framework;
using Rhino.Mocks;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;

namespace FireStarter.Test.CodeGeneration.Generator
{
    [TestFixture]
    public class TestCommentExpression
    {
        //In general it is not necessary/helpful to unit test each Expression class
        //The generation tests will test each of these.
        [Test]
        public void Test_Generation()
        {
            //---------------Set up test pack-------------------
            var comment = new CommentExpression();
            // A comment expression generates an empty string, so a mapper with no strategies set
            // is enough here.
            var mapper = new ModelStrategyMapper();
            //---------------Execute Test ----------------------
            string generated = comment.Generate(mapper, new ModelElementStub());
            //---------------Test Result -----------------------
            Assert.AreEqual("", generated);
        }
    }
}
