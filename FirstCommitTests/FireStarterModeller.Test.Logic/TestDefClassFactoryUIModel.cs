/*
 * Declares one NUnit test whose body is empty, so it passes without any assertion.
 */
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    [TestFixture]
    public class TestDefClassFactoryUIModel
    {
        [Test]
        public void TestLoadUIFieldFromXml()
        {
        }
    }
}
