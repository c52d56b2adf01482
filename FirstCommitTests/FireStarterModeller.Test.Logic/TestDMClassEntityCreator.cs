/*
 * These tests check how a domain class model becomes runtime entities.
 * DMToEntityClassDefsConverter turns a DMSolution, or a single DMClass, into class definitions
 * named "Entity_" plus the class's BO name. DMClassEntityCreator.CreateEntity then builds an
 * Entity for a DMClass from such a definition collection. Each test first builds a model with the
 * TestUtilsShared or TestUtilsLogic helpers, so conversion must come before CreateEntity. The
 * tests then check the entity's properties, its primary key and the global ClassDef.ClassDefs
 * registry, which all tests share.
 */
using System;
using System.Collections.Generic;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    /// <summary>
    /// Provides tests for the <see cref="DMClassEntityCreator"/> class
    /// </summary>
    [TestFixture]
    public class TestDMClassEntityCreator
    {
        /// <summary>
        /// Runs once, before any test in the fixture, so that fixture-wide setup is in place before
        /// the first conversion.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            // Runs before every test; the empty TearDown undoes nothing, so any reset between
            // tests has to come from this call.
            TestUtilsLogic.SetupTest();
        }

        [TearDown]
        public virtual void TearDownTest()
        {
            //Do nothing
        }

        [Test]
        public void Test_CreateEntity_ShouldCreateEntityWithCorrectClassDef()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            // The property is created first so that dmClass.Properties[0] exists when the object
            // identity is built from it on the next line.
            DMProperty dmProp = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass);
            DMObjectIdentity dmClassObjectIdentity = dmClass.CreateObjectIdentity(dmClass.Properties[0]);
            // Setting IsObjectID to false marks the identity as a domain key rather than an object
            // ID.
            dmClassObjectIdentity.IsObjectID = false;
            dmClass.ObjectIdentity = dmClassObjectIdentity;
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();
            // Solution is cast to DMSolution so that the solution-wide Convert overload is used,
            // which returns a ClassDefCol rather than a single definition.
            ClassDefCol classDefs = converter.Convert((DMSolution) dmClass.Solution);
            // Definitions are looked up by assembly name and "Entity_" plus the BO class name. For
            // example, a class whose ClassNameBO is "Customer" is found under "Entity_Customer".
            IClassDef classDefForClasses = classDefs["FireStarterModeller.BO", "Entity_" + dmClass.ClassNameBO];
            Assert.IsNotNull(classDefForClasses);

            //---------------Execute Test ----------------------
            Entity entity = DMClassEntityCreator.CreateEntity(dmClass, classDefs);

            //---------------Test Result -----------------------
            Assert.IsNotNull(entity);
            // The entity's TypeParameter carries the DM class's BO name; this is what ties a
            // generated Entity definition back to its modelled class.
            Assert.AreEqual(dmClass.ClassNameBO, entity.ClassDef.TypeParameter);
            // EntityID and DMClassID are the two standard properties that every created entity is
            // expected to carry alongside the modelled ones.
            Assert.IsNotNull(entity.Props["EntityID"]);
            Assert.IsNotNull(entity.Props["DMClassID"]);
            // DMClassID must hold the ClassID of the DMClass the entity was created from.
            Assert.AreEqual(dmClass.ClassID, entity.DMClassID);
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_ConvertDMClass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            // This is the same model setup as the previous test, but here only the single-class
            // Convert overload is exercised.
            DMProperty dmProp = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass);
            DMObjectIdentity dmClassObjectIdentity = dmClass.CreateObjectIdentity(dmClass.Properties[0]);
            dmClassObjectIdentity.IsObjectID = false;
            dmClass.ObjectIdentity = dmClassObjectIdentity;
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();

            //---------------Execute Test ----------------------
            IClassDef classDef = converter.Convert(dmClass);

            //---------------Test Result -----------------------
            Assert.IsNotNull(classDef);
            // The single-class overload must produce the same "Entity_" naming and TypeParameter
            // as the solution-wide conversion.
            Assert.AreEqual("Entity_" + dmClass.ClassNameBO, classDef.ClassName);
            Assert.AreEqual(dmClass.ClassNameBO, classDef.TypeParameter);
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_ConvertDMClass_WithNoObjectIdentity()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            // These preconditions confirm that the helper yields a class with no properties and no
            // identity, so the converter's empty case is really tested.
            Assert.AreEqual(0, dmClass.Properties.Count);
            Assert.IsNull(dmClass.ObjectIdentity);
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();

            //---------------Execute Test ----------------------
            IClassDef classDef = converter.Convert(dmClass);

            //---------------Test Result -----------------------
            Assert.AreEqual(0, dmClass.Properties.Count);
            // Re-asserting after Convert shows that conversion leaves the DMClass unchanged and
            // does not add an identity to it.
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.IsNotNull(classDef);
            // Even with nothing to convert, a definition with the usual "Entity_" name must still
            // come back.
            Assert.AreEqual("Entity_" + dmClass.ClassNameBO, classDef.ClassName);
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_ConvertDMSolution_AddsClassesToGlobalClassDefCol()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            // No property or identity is added, so the solution holds exactly one bare class.
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();

            //---------------Execute Test ----------------------
            ClassDefCol classDefs = converter.Convert((DMSolution) dmClass.Solution);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, classDefs.Count);
            // The returned definition must also be present in the global ClassDef.ClassDefs
            // registry, not only in the returned collection.
            Assert.IsTrue(ClassDef.ClassDefs.Contains(classDefs.FindByClassName("Entity_" + dmClass.ClassNameBO)));
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_ConvertDMSolution_ReplacesClassesInGlobalClassDefCol()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();
            // A first conversion is run so that the registry already holds a definition under the
            // same name before the conversion being tested.
            converter.Convert((DMSolution) dmClass.Solution);

            //---------------Execute Test ----------------------
            ClassDefCol classDefs = converter.Convert((DMSolution) dmClass.Solution);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, classDefs.Count);
            // After the second Convert, the collection still has one item and the registry
            // contains that newer definition, which is what "replaces" refers to here.
            Assert.IsTrue(ClassDef.ClassDefs.Contains(classDefs.FindByClassName("Entity_" + dmClass.ClassNameBO)));
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_ConvertDMSolution_WithSubclass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass1 = TestUtilsShared.CreateUnsavedValidDMClass();
            // Distinct BO names give two distinct "Entity_" names, so the two definitions cannot
            // collide in the collection.
            dmClass1.ClassNameBO = "MyClass1";
            dmClass1.TypeParameter = "TypeParam1";
            DMClass dmClass2 = TestUtilsShared.CreateUnsavedValidDMClass(dmClass1.Solution);
            dmClass2.ClassNameBO = "MyClass2";
            dmClass2.TypeParameter = "TypeParam2";
            // dmClass2 is made a class-table-inheritance subclass of dmClass1, so the conversion
            // has to handle a superclass link.
            dmClass2.InheritanceSuperClassRelationship = new DMInheritanceRelationship();
            dmClass2.InheritanceSuperClassRelationship.SuperClass = dmClass1;
            dmClass2.InheritanceSuperClassRelationship.InheritanceType = ORMapping.ClassTableInheritance;
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();

            //---------------Execute Test ----------------------
            ClassDefCol classDefs = converter.Convert((DMSolution) dmClass1.Solution);

            //---------------Test Result -----------------------
            Assert.AreEqual(2, classDefs.Count);
            // Both the superclass and the subclass must be registered, giving a count of 2.
            Assert.IsTrue(ClassDef.ClassDefs.Contains(classDefs.FindByClassName("Entity_" + dmClass1.ClassNameBO)));
            Assert.IsTrue(ClassDef.ClassDefs.Contains(classDefs.FindByClassName("Entity_" + dmClass2.ClassNameBO)));
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_CreateEntity_WhenPrimaryKeyNotIsObjectID_ShouldReplaceWithEntityIDAndSetAsObjectID()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithStringPropertyAsPK();
            // Two extra properties are added to the string key property, giving the three DM
            // properties that the assertion message below refers to.
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            // The solution is saved before conversion and entity creation.
            dmClass.Assembly.Solution.Save();
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();
            ClassDefCol classDefs = converter.Convert((DMSolution) dmClass.Solution);
            Assert.IsNotNull(dmClass.ObjectIdentity);
            // GetValueOrDefault treats a null IsObjectID as false, so the precondition holds
            // whether the flag is unset or false.
            Assert.IsFalse(dmClass.ObjectIdentity.IsObjectID.GetValueOrDefault());
            Assert.AreEqual("System.String", dmClass.ObjectIdentity.Properties[0].PropertyTypeString);

            //---------------Execute Test ----------------------
            Entity entity = DMClassEntityCreator.CreateEntity(dmClass, classDefs);

            //---------------Test Result -----------------------
            ClassDef classDef = entity.ClassDef;
            // The expected count is the DM properties plus EntityID and DMClassID. With three DM
            // properties, for example, the definition must have 3 + 2 = 5 property definitions.
            Assert.AreEqual(dmClass.Properties.Count + 2, classDef.PropDefcol.Count, "The new ClassDef should have the three properties from the DMClass plus the two standard Props from the Entity (EntityID, DMClassID)");
            foreach (IBOProp prop in entity.Props)
            {
                // Every property on the entity must have a matching definition, and the next loop
                // checks that every modelled property also kept its definition.
                Assert.IsTrue(classDef.PropDefcol.Contains(prop.PropertyName));
            }
            foreach (DMProperty dmProp in dmClass.Properties)
            {
                Assert.IsTrue(classDef.PropDefcol.Contains(dmProp.PropertyName));
            }
            // Although the model's key is a string domain key, the entity's primary key must be a
            // Guid object ID, meaning EntityID has taken over that role.
            Assert.IsTrue(entity.ClassDef.PrimaryKeyDef.IsGuidObjectID);
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_SaveSecondEntity_ShouldNotFail()
        {
            //---------------Set up test pack-------------------
            DMSolution dmSolution = CreateSolutionWithTwoAssemblyOneClassEach();
            // The definitions are registered globally because the entities below are created from
            // ClassDef.ClassDefs and must then be saved.
            CreateClassDefsForDmSolution(dmSolution);
            DMClass dmClass1 = dmSolution.Assemblies[0].Classes[0];
            DMClass dmClass2 = dmSolution.Assemblies[1].Classes[0];
            Entity entity = DMClassEntityCreator.CreateEntity(dmClass1, ClassDef.ClassDefs);
            // Each entity's only modelled property, its Guid identity, gets a fresh value before
            // saving.
            entity.Props[dmClass1.Properties[0].PropertyName].Value = Guid.NewGuid();
            entity.Save();
            // The second entity comes from a class in the other assembly; saving it after the
            // first one is what this test exercises.
            Entity entity2 = DMClassEntityCreator.CreateEntity(dmClass2, ClassDef.ClassDefs);
            entity2.Props[dmClass2.Properties[0].PropertyName].Value = Guid.NewGuid();

            //---------------Execute Test ----------------------
            entity2.Save();

            //---------------Test Result -----------------------
            Assert.IsFalse(entity2.Status.IsNew, "This test is testing that the check for duplicates does not fail");
            //---------------Tear Down -------------------------          
        }

        private static DMSolution CreateSolutionWithTwoAssemblyOneClassEach()
        {
            new SolutionCreator();
            DMSolution dmSolution = SolutionCreator.CreateSolution();
            // The second assembly gets a random name so that it does not clash with the default
            // assembly.
            DMAssembly dmAssembly2 = dmSolution.CreateAssembly(TestUtilsShared.GetRandomString());
            // One class goes in each assembly, giving the two-assembly, one-class-each layout that
            // the test relies on.
            CreateClassWithOneGuidProp(dmSolution.DefaultAssembly, TestUtilsShared.GetRandomString());
            CreateClassWithOneGuidProp(dmAssembly2, TestUtilsShared.GetRandomString());
            return dmSolution;
        }

        private static void CreateClassWithOneGuidProp(DMAssembly dmAssembly, string className)
        {
            // The class gets a single Guid property that then becomes its object identity, giving
            // a one-Guid domain key.
            DMClass dmClass = dmAssembly.CreateClass(className);
            DMProperty dmProp = dmClass.CreateDMProp();
            dmProp.PropertyName = TestUtilsShared.GetRandomString();
            // The type is set as a string name, which is how DMProperty stores it.
            dmProp.PropertyTypeString = "System.Guid";
            dmClass.CreateObjectIdentity(dmProp);
        }

        private static void CreateClassDefsForDmSolution(DMSolution dmSolution)
        {
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();
            ClassDefCol convert = converter.Convert(dmSolution);
            foreach (ClassDef classDef in convert)
            {
                // The Contains guard keeps each definition from being added to the global registry
                // more than once.
                if (!ClassDef.ClassDefs.Contains(classDef))
                {
                    ClassDef.ClassDefs.Add(classDef);
                }
            }
        }

        [Test]
        public void Test_CreateEntity_WhenHasDomainPrimaryKey_WithOneGuidProp_ShouldSetPropValueToEntityID()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            dmClass.Assembly.Solution.Save();
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();
            ClassDefCol classDefs = converter.Convert((DMSolution) dmClass.Solution);
            BusinessObjectCollection<DMProperty> dmProps = dmClass.ObjectIdentity.Properties;
            // These preconditions confirm a key of exactly one Guid property, the only case in
            // which the entity fills the key from EntityID.
            Assert.AreEqual(1, dmProps.Count);
            Assert.AreEqual("System.Guid", dmProps[0].PropertyTypeString);

            //---------------Execute Test ----------------------
            Entity entity = DMClassEntityCreator.CreateEntity(dmClass, classDefs);

            //---------------Test Result -----------------------
            Assert.IsNotNull(entity.EntityID);
            // The domain key property must hold the same value as EntityID. For example, if
            // EntityID is some Guid g, that property also reads g.
            Assert.AreEqual(entity.EntityID, entity.GetPropertyValue(dmProps[0].PropertyName));
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_CreateEntity_WhenHasDomainPrimaryKey_WithOneNonGuidProp_ShouldNotSetPropValueToEntityID()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithStringPropertyAsPK();
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            dmClass.Assembly.Solution.Save();
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();
            ClassDefCol classDefs = converter.Convert((DMSolution) dmClass.Solution);
            BusinessObjectCollection<DMProperty> dmProps = dmClass.ObjectIdentity.Properties;
            Assert.AreEqual(1, dmProps.Count);
            // The key is a single property, but it is a string, so EntityID cannot be copied into
            // it.
            Assert.AreEqual("System.String", dmProps[0].PropertyTypeString);

            //---------------Execute Test ----------------------
            Entity entity = DMClassEntityCreator.CreateEntity(dmClass, classDefs);

            //---------------Test Result -----------------------
            Assert.IsNotNull(entity.EntityID);
            // A non-Guid key is left unset, so its value is null.
            Assert.IsNull(entity.GetPropertyValue(dmProps[0].PropertyName));
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_CreateEntity_WhenHasDomainPrimaryKey_With2PropsOneNonGuidProp_ShouldNotSetPropValueToEntityID()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty dmProp = TestUtilsLogic.AddGuidProperty(dmClass);
            // Adding a second Guid property to the identity makes it a two-part composite key.
            dmClass.ObjectIdentity.Properties.Add(dmProp);
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            dmClass.Assembly.Solution.Save();
            DMToEntityClassDefsConverter converter = new DMToEntityClassDefsConverter();
            ClassDefCol classDefs = converter.Convert((DMSolution) dmClass.Solution);
            BusinessObjectCollection<DMProperty> dmProps = dmClass.ObjectIdentity.Properties;
            // Both key parts are Guids, so only the property count separates this case from the
            // single-Guid one.
            Assert.AreEqual(2, dmProps.Count);
            Assert.AreEqual("System.Guid", dmProps[0].PropertyTypeString);
            Assert.AreEqual("System.Guid", dmProps[1].PropertyTypeString);

            //---------------Execute Test ----------------------
            Entity entity = DMClassEntityCreator.CreateEntity(dmClass, classDefs);

            //---------------Test Result -----------------------
            Assert.IsNotNull(entity.EntityID);
            Assert.IsNull(entity.GetPropertyValue(dmProps[0].PropertyName));
            // With a two-property key, neither part is filled from EntityID; only a single-Guid
            // key receives it.
            Assert.IsNull(entity.GetPropertyValue(dmProps[1].PropertyName));
            //---------------Tear Down -------------------------          
        }
    }
    
}
