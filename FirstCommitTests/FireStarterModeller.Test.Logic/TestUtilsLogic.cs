/*
 * Test helpers that build DMClass models for logic tests: each helper starts from a saved
 * solution's default assembly or a given assembly, then makes one property the object identity
 * with a cached Guid or String property type. UI-view helpers add views to such a class and fill
 * each with a form and a grid made from the class. SetupFixture reloads class definitions once per
 * fixture, and SetupTest swaps in an in-memory data accessor and clears loaded objects before each
 * test. Two stubs give tests a bare business object and a property rule with a single parameter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.DB;
using Habanero.Testability;
using Habanero.Util;

namespace FireStarterModeller.Test.Logic
{
    public static class TestUtilsLogic
    {
        /// <summary>
        /// Lazily created property types cached for the process; SetupTest does not clear them, so
        /// every test after the first gets the same instances.
        /// </summary>
        private static DMPropertyType _guidPropertyType;
        private static DMPropertyType _intPropertyType;
        private static DMPropertyType _stringPropertyType;

        /// <summary>
        /// Forces a collection and waits for finalizers so that objects released by earlier tests
        /// are finalized before the next test starts.
        /// </summary>
        internal static void WaitForGC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        internal static void SetupTest()
        {
            // Each test gets a new in-memory accessor, so objects saved in one test are not stored
            // in the next test's accessor.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            BusinessObjectManager.Instance.ClearLoadedObjects();
            WaitForGC();
        }

        internal static void SetupFixture()
        {
            // Clearing first keeps definitions from an earlier load out of the collection before
            // the XML and schema definitions are added.
            ClassDef.ClassDefs.Clear();
            ClassDef.ClassDefs.Add(new XmlClassDefsLoader(BOBroker.GetClassDefsXml(), new DtdLoader()).LoadClassDefs());
            ClassDefLoader.LoadSchemaClassDefs();
        }

        public static DMClass CreateClassWithStringPropertyAsPK()
        {
            var solution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly assembly = solution.DefaultAssembly;
            return CreateClassWithStringProperty(assembly);
        }

        public static DMClass CreateClassWithOneGuidProperty()
        {
            var solution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly assembly = solution.DefaultAssembly;
            return CreateClassWithOneGuidProperty(assembly);
        }

        /// <summary>
        /// Gives the new class a String identity property: if validation data left no
        /// ObjectIdentity, a new property is added and used as the identity; otherwise the class's
        /// first property is retyped in place.
        /// </summary>
        internal static DMClass CreateClassWithStringProperty(DMAssembly assembly)
        {
            DMClass dmClass = assembly.CreateClass(TestUtilsShared.GetRandomString());
            TestUtilsShared.UpdateBusinessObjectWithValidData(dmClass);
            DMPropertyType stringPropertyType = GetStringPropertyType();
            if(dmClass.ObjectIdentity == null)
            {
                DMProperty property = TestUtilsShared.CreateUnsavedValidDMProperty();
                property.PropertyType = stringPropertyType;
                dmClass.Properties.Add(property);
                dmClass.ObjectIdentity = new DMObjectIdentity();
                dmClass.ObjectIdentity.Properties.Add(property);
            }
            else
            {
                // This branch needs Properties to hold at least one entry, since index 0 is read
                // directly.
                DMProperty property = dmClass.Properties[0];
                property.PropertyType = stringPropertyType;
            }
            return dmClass;
        }

        internal static DMClass CreateClassWithOneGuidProperty(DMAssembly assembly)
        {
            // Same two branches as the string helper, but starts from a saved class and also
            // removes DefaultPropRule from the identity property.
            DMClass dmClass = TestUtilsShared.CreateSavedDMClass(assembly);
            DMPropertyType stringPropertyType = GetGuidPropertyType();
            if (dmClass.ObjectIdentity == null)
            {
                DMProperty property = TestUtilsShared.CreateUnsavedValidDMProperty();
                property.PropertyType = stringPropertyType;
                property.DefaultPropRule = null;
                dmClass.Properties.Add(property);
                dmClass.ObjectIdentity = new DMObjectIdentity();
                dmClass.ObjectIdentity.Properties.Add(property);
            }
            else
            {
                DMProperty property = dmClass.Properties[0];
                property.PropertyType = stringPropertyType;
                property.DefaultPropRule = null;
            }
            return dmClass;
        }

        /// <summary>
        /// Gives a Guid identity property plus an Int32 property; the second property reaches the
        /// class only through CreateUnsavedValidDMProperty(dmClass).
        /// </summary>
        internal static DMClass CreateClassTwoProperties()
        {
            DMClass dmClass = CreateClassWithOneGuidProperty();
            AddPropertyWithNoRules(dmClass);
            return dmClass;
        }

        internal static DMPropertyType GetGuidPropertyType()
        {
            // Created on the first call only; later calls return the same object.
            if (_guidPropertyType == null)
            {
                _guidPropertyType = CreatePropertyType("System", "Guid");
            }
            return _guidPropertyType;
        }

        internal static DMPropertyType GetIntegerPropertyType()
        {
            if(_intPropertyType == null)
            {
                _intPropertyType = CreatePropertyType("System", "Int32");
            }
            return _intPropertyType;
        }

        internal static DMPropertyType GetStringPropertyType()
        {
            if(_stringPropertyType == null)
            {
                _stringPropertyType = CreatePropertyType("System", "String");
            }
            return _stringPropertyType;
        }

        private static DMPropertyType CreatePropertyType(string assemblyName, string propertyTypeName)
        {
            // Only the assembly and type names are set; the instance is not saved here.
            var propType = new DMPropertyType {AssemblyName = assemblyName, PropertyTypeName = propertyTypeName};
            return propType;
        }

        internal static DMProperty AddPropertyWithNoRules(DMClass dmClass)
        {
            // The property comes from TestUtilsShared and is left unsaved; only its type is set
            // here, to the cached Int32 type.
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass);
            dmProperty.PropertyType = GetIntegerPropertyType();
            return dmProperty;
        }

        internal static DMProperty AddGuidProperty(DMClass dmClass)
        {
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass);
            dmProperty.PropertyType = GetGuidPropertyType();
            return dmProperty;
        }
        public static DMClass CreateClassWithOneUIView()
        {
            DMClass dmClass = CreateClassWithNoUIViews();
            // The view is created through the class's UIViews relationship, so it belongs to
            // dmClass before its name and form and grid are set.
            UIView view = dmClass.UIViews.CreateBusinessObject();
            string viewName = TestUtilsShared.GetRandomString();
            view.ViewName = viewName;
            PopulateViewFormAndGrid(dmClass, view);
            return dmClass;
        }
        /// <summary>
        /// The form is built from the class and the grid from all of the class's current
        /// properties, so properties added after this call do not appear in either.
        /// </summary>
        public static void PopulateViewFormAndGrid(DMClass dmClass, UIView view)
        {
            var uiFormCreator = new UIFormCreator();
            UIFormInfo uiFormInfo = uiFormCreator.CreateUIForm(dmClass);
            view.UIFormInfo = uiFormInfo;
            var uiGridCreator = new UIGridCreator();
            UIGridInfo uiGridInfo = uiGridCreator.CreateGrid(dmClass, dmClass.Properties);
            view.UIGridInfo = uiGridInfo; 
        }

        /// <summary>
        /// Each view gets its own random name and its own separately created form and grid.
        /// </summary>
        public static DMClass CreateClassWithTwoUIViews()
        {
            DMClass dmClass = CreateClassWithNoUIViews();
            UIView view1 = dmClass.UIViews.CreateBusinessObject();
            view1.ViewName = TestUtilsShared.GetRandomString();
            PopulateViewFormAndGrid(dmClass, view1);
            UIView view2 = dmClass.UIViews.CreateBusinessObject();
            view2.ViewName = TestUtilsShared.GetRandomString();
            PopulateViewFormAndGrid(dmClass, view2);
            return dmClass;
        }

        /// <summary>
        /// Returns the one-Guid-property class as created, with no views added.
        /// </summary>
        public static DMClass CreateClassWithNoUIViews()
        {
            return CreateClassWithOneGuidProperty();
        }
    }

    /// <summary>
    /// Bare business object for tests; the first constructor binds it to a given class definition.
    /// </summary>
    public class EntityStub : BusinessObject
    {
        public EntityStub(IClassDef def) : base(def)
        {
        }

        public EntityStub()
        {
        }
    }

    /// <summary>
    /// Minimal property rule that exposes one parameter, Param1.
    /// </summary>
    public class PropRuleStub : PropRuleBase
    {
        public PropRuleStub(string name, string message) : base(name, message)
        {
            // Param1 is put into the parameter dictionary here, and the empty SetupParameters adds
            // nothing more, so Param1 stays the only entry.
            _parameters["Param1"] = "";
        }

        protected override void SetupParameters() { }

        public override List<string> AvailableParameters
        {
            get { return new List<string> { "Param1" }; }
        }
    }
}
