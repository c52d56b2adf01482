/*
 * Tests CodeTemplateEnumComboBoxMapper, an EnumComboBoxMapper that fills a combo box with
 * code-template choices once a GenerationSettings business object is bound. The fixture setup
 * registers a Windows control factory and loads class definitions before any mapper is built. The
 * tests then check the base type, the number of items after binding and the display text of one
 * item.
 */
using System;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.UI.CodeGeneration;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Testability;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI.CodeGeneration
{

    [TestFixture]
    public class TestCodeTemplateEnumComboBoxMapper
    {
        [TestFixtureSetUp]
        public void SetUpFixture()
        {
            // Every mapper in these tests takes its factory from GlobalUIRegistry, so it is set
            // first.
            GlobalUIRegistry.ControlFactory = new ControlFactoryWin();
            // Clearing before the load means the registry holds only the definitions from
            // BOBroker's XML, not ones left by other fixtures.
            ClassDef.ClassDefs.Clear();
            ClassDef.ClassDefs.Add(new XmlClassDefsLoader(BOBroker.GetClassDefsXml(), new DtdLoader()).LoadClassDefs());
        }

        /// <summary>
        /// A Rhino Mocks stub combo box and a random property name are enough here, since only the
        /// constructor and the base type are checked.
        /// </summary>
        [Test]
        public void Test_Construct_ShouldbeEnumComboBoxMapper()
        {
            //---------------Set up test pack-------------------
            var comboBox = MockRepository.GenerateStub<IComboBox>();
            var propName = RandomValueGen.GetRandomString();
            var includeEmptyItem = RandomValueGen.GetRandomBoolean();
            //---------------Execute Test ----------------------
            var codeTemplateEnumComboBoxMapper = new CodeTemplateEnumComboBoxMapper(comboBox, propName, includeEmptyItem, GlobalUIRegistry.ControlFactory);
            //---------------Test Result -----------------------
            Assert.IsInstanceOf<EnumComboBoxMapper>(codeTemplateEnumComboBoxMapper);
        }

        /// <summary>
        /// Items appear only when BusinessObject is set, not at construction; the expected 3 are
        /// two templates and one blank entry.
        /// </summary>
        [Test]
        public void Test_SetupComboBoxItems_ShouldOnlySetup2008And2010SolutionTypes()
        {
            //---------------Set up test pack-------------------
            var comboBox = new ComboBoxWin();
            var codeTemplateEnumComboBoxMapper = CreateMapper(comboBox);
            Assert.AreSame(comboBox, codeTemplateEnumComboBoxMapper.Control);
            // The combo is empty before binding, so all 3 items must come from setting
            // BusinessObject.
            Assert.AreEqual(0, comboBox.Items.Count);
            //---------------Execute Test ----------------------
            codeTemplateEnumComboBoxMapper.BusinessObject = new GenerationSettings();
            //---------------Test Result -----------------------
            Assert.AreEqual(3, comboBox.Items.Count, "There should be 2008,2010 and a blank item");
        }

        [Test]
        public void Test_SetupComboBoxItems_WhenComboBoxHasItems_ShouldHaveCSharpVisualStudio2008()
        {
            //---------------Set up test pack-------------------
            var comboBox = new ComboBoxWin();
            var codeTemplateEnumComboBoxMapper = CreateMapper(comboBox);
            Assert.AreSame(comboBox, codeTemplateEnumComboBoxMapper.Control);
            Assert.AreEqual(0, comboBox.Items.Count);
            //---------------Execute Test ----------------------
            codeTemplateEnumComboBoxMapper.BusinessObject = new GenerationSettings();
            //---------------Test Result -----------------------
            Assert.AreEqual(3, comboBox.Items.Count, "There should be 2008,2010 and a blank item");
            // Checks the spaced display text rather than a raw enum name.
            Assert.IsTrue(comboBox.Items.Contains("C Sharp Visual Studio 2008"), "Should contain " + "C Sharp Visual Studio 2008");
        }

        /// <summary>
        /// includeEmptyItem is random, and both tests still expect 3 items, so the expected count
        /// holds whichever value it gets.
        /// </summary>
        private static CodeTemplateEnumComboBoxMapper CreateMapper(IComboBox comboBox)
        {
            bool includeEmptyItem = RandomValueGen.GetRandomBoolean();
            //---------------Set up test pack-------------------
            var codeTemplateEnumComboBoxMapper =
                new CodeTemplateEnumComboBoxMapper
                    (comboBox, "CodeTemplateLibraryName", includeEmptyItem, GlobalUIRegistry.ControlFactory);
            //---------------Set up test pack-------------------
            return codeTemplateEnumComboBoxMapper;
        }
    }
}
