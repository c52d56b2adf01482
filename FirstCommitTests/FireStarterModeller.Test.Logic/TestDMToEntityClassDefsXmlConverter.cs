/*
 * Converts a solution holding one Guid-keyed class through DMToEntityClassDefsXmlConverter and
 * checks only that the output parses. XmlDocument.Load throws on malformed XML, which is the
 * test's single failure path.
 */
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    [TestFixture]
    public class TestDMToEntityClassDefsXmlConverter
    {
        /// <summary>
        /// Once-per-fixture and per-test preparation both come from TestUtilsLogic, as in the other
        /// converter fixtures.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            TestUtilsLogic.SetupFixture();
        }

        [SetUp]
        public void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void TestXmlIsWellFormed()
        {
            //---------------Set up test pack-------------------
            DMClass classDef1 = TestUtilsLogic.CreateClassWithOneGuidProperty();
            var converter = new DMToEntityClassDefsXmlConverter();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string xml = converter.ConvertToXml(classDef1.Solution);
            //---------------Test Result -----------------------
            var xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(new System.IO.StringReader(xml));
        }
    }
}
