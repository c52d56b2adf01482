/*
 * Checks that DMToClassDefsXmlConverter turns model elements into XML that parses, and in two
 * tests that the XML loads back as Habanero class definitions. Each test builds a small model
 * through TestUtilsLogic or TestUtilsShared and calls ConvertToXml on a solution, a single class
 * or a UI view. It then either loads the string into an XmlDocument or runs it through
 * XmlClassDefsLoader with a DtdLoader. Fixture setup runs once and per-test setup runs before
 * every test, so each test starts from whatever state those helpers prepare.
 */
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    [TestFixture]
    public class TestDMToClassDefsXmlConverter
    {
        /// <summary>
        /// NUnit runs this once, before any test in the class, and hands the one-time preparation
        /// to TestUtilsLogic.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            TestUtilsLogic.SetupFixture();
        }

        /// <summary>
        /// Runs before each test, so every test gets the per-test preparation done by
        /// TestUtilsLogic.SetupTest.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_ConvertToXml_DMSolution_XmlIsWellFormed()
        {
            //---------------Set up test pack-------------------
            DMClass classDef1 = TestUtilsLogic.CreateClassWithOneGuidProperty();
            var converter = new DMToClassDefsXmlConverter();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string xml = converter.ConvertToXml(classDef1.Solution);

            //---------------Test Result -----------------------
            // Assert that the XML is well-formed
            var xmlDoc = new System.Xml.XmlDocument();
            // XmlDocument.Load throws an XmlException on malformed input, so parsing is the whole
            // assertion: the test fails only if the converted solution is not well-formed XML.
            xmlDoc.Load(new System.IO.StringReader(xml));

            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_ConvertToXml_DMClass_XmlIsWellFormed()
        {
            //---------------Set up test pack-------------------
            DMClass classDef1 = TestUtilsLogic.CreateClassWithOneGuidProperty();
            var converter = new DMToClassDefsXmlConverter();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string xml = converter.ConvertToXml(classDef1);

            //---------------Test Result -----------------------
            // Assert that the XML is well-formed
            var xmlDoc = new System.Xml.XmlDocument();
            // Same parse check as the solution test, but on the output of the single-class
            // overload of ConvertToXml.
            xmlDoc.Load(new System.IO.StringReader(xml));

            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_ConvertToXml_UIView_XmlIsWellFormed()
        {
            //---------------Set up test pack-------------------
            UIView uiView = TestUtilsShared.CreateUnsavedValidUIInfo();
            // The cast to IModelElement on the call below makes the compiler pick the ConvertToXml
            // overload that takes that interface.
            var converter = new DMToClassDefsXmlConverter();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string xml = converter.ConvertToXml((FireStarter.Base.IModelElement)uiView);

            //---------------Test Result -----------------------
            // Assert that the XML is well-formed
            var xmlDoc = new System.Xml.XmlDocument();
            // Malformed XML for the view throws here and fails the test.
            xmlDoc.Load(new System.IO.StringReader(xml));

            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_ConvertToXml_CreatesValidClassDefs()
        {
            //---------------Set up test pack-------------------
            DMClass classDef1 = TestUtilsLogic.CreateClassWithOneGuidProperty();
            // Snapshot of the static ClassDef.ClassDefs registry, compared after loading to show
            // that the loaded definitions were kept out of it.
            int oldclassDefsCount = Habanero.BO.ClassDefinition.ClassDef.ClassDefs.Count;
            var converter = new DMToClassDefsXmlConverter();
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            string xml = converter.ConvertToXml(classDef1.Solution);

            //---------------Test Result -----------------------
            var xmlLoader = new Habanero.BO.Loaders.XmlClassDefsLoader(xml, new Habanero.BO.Loaders.DtdLoader());
            // Reading the XML with Habanero's class-def loader, with a DtdLoader supplied, goes
            // further than the XmlDocument tests: the text must be readable as class definitions,
            // not only well-formed.
            Habanero.Base.ClassDefCol newClassDefs = xmlLoader.LoadClassDefs();
            Assert.AreEqual(oldclassDefsCount, Habanero.BO.ClassDefinition.ClassDef.ClassDefs.Count, "Must not add to test fixture's class defs");
            // One class was created, so exactly one definition must come back, keyed by the DM
            // assembly name and the class's BO name.
            Assert.AreEqual(1, newClassDefs.Count);
            Assert.IsTrue(newClassDefs.Contains(classDef1.Assembly.Name, classDef1.ClassNameBO));
            //---------------Tear Down -------------------------          
        }

        [Test]
        [Ignore]
        public void Test_ConvertToXml_DoesNotGenerateProperties_GeneratedSetToFalse()
        {
            //---------------Set up test pack-------------------
            DMClass classDef1 = TestUtilsLogic.CreateClassTwoProperties();
            DMProperty property1 = classDef1.Properties[0];
            DMProperty property2 = classDef1.Properties[1];
            // Only the first of the two properties is marked as generated, so the converted class
            // is expected to keep property1 and leave out property2.
            property1.Generated = true;
            property2.Generated = false;
            //---------------Assert Precondition----------------
            Assert.IsTrue(property1.Generated.Value);
            Assert.IsFalse(property2.Generated.Value);
            var converter = new DMToClassDefsXmlConverter();
            //---------------Execute Test ----------------------
            string xml = converter.ConvertToXml(classDef1.Solution);

            //---------------Test Result -----------------------
            var xmlLoader = new Habanero.BO.Loaders.XmlClassDefsLoader(xml, new Habanero.BO.Loaders.DtdLoader());
            Habanero.Base.ClassDefCol newClassDefs = xmlLoader.LoadClassDefs();
            Assert.AreEqual(1, newClassDefs.Count);
            var classDef = newClassDefs[classDef1.Assembly.Name, classDef1.ClassNameBO];
            // Two properties, one not generated, so exactly one prop def is expected, and it must
            // be property1.
            Assert.AreEqual(1, classDef.PropDefcol.Count);
            Assert.IsTrue(classDef.PropDefcol.Contains(property1.PropertyName));
            //---------------Tear Down -------------------------          
        }
    }
}
