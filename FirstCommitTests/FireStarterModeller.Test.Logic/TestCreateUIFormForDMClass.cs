/*
 * Tests the default UI definition that the loaded class definitions give DMClass, and how its form
 * column behaves when fields are removed, added back or inserted. Before each test, SetupTest
 * clears the global ClassDefs store and reloads it from BOBroker's XML, so column edits made by
 * one test are replaced before the next test runs. Each editing test finds the column through the
 * Assembly field's UIFormColumn and records the column's count before changing it.
 */
using System.Collections;
using FireStarter.Base;
using FireStarterModeller.BO;
using Habanero.BO;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.Test;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    [TestFixture]
    public class TestCreateUIFormForDMClass
    {
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
            // Without this clear, definitions loaded or edited by earlier tests would still be in
            // the static ClassDefs store when the reloaded set is added.
            ClassDef.ClassDefs.Clear();
            XmlClassDefsLoader loader = new XmlClassDefsLoader(BOBroker.GetClassDefsXml(), new DtdLoader());
            ClassDef.ClassDefs.Add(loader.LoadClassDefs());
        
        }


        [TearDown]
        public virtual void TearDownTest()
        {
        }

        [Test]
        public void Test_GetDefaultUIDef_ShouldBeSetupWithAssemblyIDProperty()
        {
            ClassDef classDef = ClassDef.Get<DMClass>();
            Assert.IsNotNull(classDef);
            IUIDef uiDef = classDef.GetUIDef("default");
            Assert.IsNotNull(uiDef);
            Assert.IsNotNull(uiDef.UIGrid);
            Assert.IsNotNull(uiDef.UIForm);
            // Expects exactly one tab holding exactly one column. The column may hold more fields,
            // but its first field must be bound to the Assembly property.
            Assert.AreEqual(1,uiDef.UIForm.Count);
            IUIFormTab uiTab =  uiDef.UIForm[0];
            Assert.IsNotNull(uiTab);
            Assert.AreEqual(1, uiTab.Count);
            IUIFormColumn uiColumn =  uiTab[0];
            Assert.IsNotNull(uiColumn);
            Assert.GreaterOrEqual(uiColumn.Count,1);
            IUIFormField uiField = uiColumn[0];
            Assert.IsNotNull(uiField);
            Assert.AreEqual("Assembly",uiField.PropertyName);

        }

        [Test]
        public void Test_RemoveFormField_ShouldRemvoeFromColumn()
        {
            //---------------Set up test pack-------------------
            ClassDef classDef = ClassDef.Get<DMClass>();
            IUIDef uiDef = classDef.GetUIDef("default");
            IUIFormField field = uiDef.GetFormField("Assembly");
            IUIFormColumn uiColumn = field.UIFormColumn;
            // The count is taken before removing so the result can be compared; for example, a
            // column of 4 fields must hold 3 afterwards.
            int columnCount = uiColumn.Count;
            Assert.IsNotNull(uiColumn);


            //---------------Execute Test ----------------------
            uiColumn.Remove(field);
            //---------------Test Result -----------------------
            Assert.AreEqual(columnCount - 1, uiColumn.Count);
        }

        [Test]
        public void Test_AddFormFieldBack_ShouldAddToColumn()
        {
            //---------------Set up test pack-------------------
            ClassDef classDef = ClassDef.Get<DMClass>();
            IUIDef uiDef = classDef.GetUIDef("default");
            IUIFormField field = uiDef.GetFormField("Assembly");
            IUIFormColumn uiColumn = field.UIFormColumn;
            int columnCount = uiColumn.Count;
            uiColumn.Remove(field);
            Assert.IsNotNull(uiColumn);
            Assert.AreEqual(columnCount - 1, uiColumn.Count);

            //---------------Execute Test ----------------------
            uiColumn.Add(field);
            //---------------Test Result -----------------------
            Assert.AreEqual(columnCount, uiColumn.Count);
            // Add appends, so if the column had 4 fields originally, the re-added field must sit
            // at index 3, the last position.
            Assert.AreSame(field, uiColumn[columnCount - 1]);
        }

        [Test]
        public void Test_AddFormFieldToBeginning_ShouldBeFirstItemToColumn()
        {
            //---------------Set up test pack-------------------
            ClassDef classDef = ClassDef.Get<DMClass>();
            IUIDef uiDef = classDef.GetUIDef("default");
            IUIFormField field = uiDef.GetFormField("Assembly");
            IUIFormColumn uiColumn = field.UIFormColumn;
            int columnCount = uiColumn.Count;
            // Removing the Assembly field first means that inserting one new field restores the
            // original count, so the count check isolates the insert.
            uiColumn.Remove(field);
            UIFormField newField = GetNewFormField();
            Assert.IsNotNull(uiColumn);
            Assert.AreEqual(columnCount - 1, uiColumn.Count);

            //---------------Execute Test ----------------------
            uiColumn.Insert(0,newField);
            //---------------Test Result -----------------------
            Assert.AreEqual(columnCount, uiColumn.Count);
            // Insert at 0 must place the new field ahead of every remaining field, and the check
            // is by reference.
            Assert.AreSame(newField, uiColumn[0]);
        }

        private static UIFormField GetNewFormField()
        {
            string randomString = TestUtilsShared.GetRandomString();
            // One random string fills every text argument, which gives a field unlikely to match
            // anything in the loaded definitions; the empty Hashtable supplies no parameters.
            return new UIFormField(null, randomString, randomString, randomString, randomString, randomString, false,
                                   false, randomString, new Hashtable(), LayoutStyle.Label);
        }
    }
}
