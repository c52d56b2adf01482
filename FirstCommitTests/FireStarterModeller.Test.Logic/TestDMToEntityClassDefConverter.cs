/*
 * Checks DMToEntityClassDefsConverter, which maps the DMClasses of a solution to Habanero
 * ClassDefs for the generic Entity business object rather than to classes of their own. The tests
 * pin down the shape of that mapping. Each DM class becomes a def in the FireStarterModeller.BO
 * assembly, named Entity_ plus the DM class name, and that name is also its type parameter. The
 * Entity's own props are added to the DM properties, and the Entity's primary key replaces the DM
 * class's key. Relationships point at Entity, with the related DM class name as the type
 * parameter. Every test builds its model through TestUtilsLogic and converts the whole Solution.
 */
using System;
using System.Linq;
using System.Text;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    [TestFixture]
    public class TestDMToEntityClassDefConverter
    {
        /// <summary>
        /// Runs once before all tests here, delegating to TestUtilsLogic.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            TestUtilsLogic.SetupFixture();
        }

        /// <summary>
        /// Runs before each test, delegating per-test preparation to TestUtilsLogic.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_RelationshipConversion_EntityWithTypeParameter()
        {
            //---------------Set up test pack-------------------
            DMClass classDef1 = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty prop1 = TestUtilsLogic.AddPropertyWithNoRules(classDef1);
            // The second class is placed in the first class's assembly, so both belong to the
            // solution that is converted below.
            DMClass classDef2 = TestUtilsLogic.CreateClassWithOneGuidProperty(classDef1.Assembly);
            DMProperty prop2 = TestUtilsLogic.AddPropertyWithNoRules(classDef2);
            // A many-to-many aggregation from classDef1 to classDef2. The reverse side is named
            // too, and both names are random, so the relationship is found after conversion only
            // by reading rel1.RelationshipName.
            DMRelationship rel1 = new DMRelationship
                                  {
                                      RelatedClass = classDef2,
                                      RelationshipType = RelationshipType.Aggregation,
                                      Cardinality = Cardinality.ManyToManyObject,
                                      RelationshipName = TestUtilsShared.GetRandomString(),
                                      ReverseRelationship =
                                          {RelationshipName = TestUtilsShared.GetRandomString()},
                                      DeleteAction = DeleteParentAction.DoNothing
                                  };
            // Pairs the added property on each class as the relationship's single owner/related
            // property link.
            DMRelationshipProperty rel1Prop1 = new DMRelationshipProperty
                                               {OwnerProperty = prop1, RelatedProperty = prop2};
            rel1.RelationshipProperties.Add(rel1Prop1);
            classDef1.OwnerRelationships.Add(rel1);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            ClassDefCol classDefs = new DMToEntityClassDefsConverter().Convert(classDef1.Solution);
            //---------------Test Result -----------------------
            IClassDef relatedClassDef = classDefs["FireStarterModeller.BO", "ENTITY_" + classDef1.ClassNameBO.ToUpper()];
            IRelationshipDef actual = relatedClassDef.RelationshipDefCol[rel1.RelationshipName];
            // The converted relationship targets the generic Entity class. The real target travels
            // in RelatedObjectTypeParameter as classDef2's BO name.
            Assert.AreEqual(typeof(Entity).Name, actual.RelatedObjectClassName);
            Assert.AreEqual(classDef2.ClassNameBO, actual.RelatedObjectTypeParameter);
            //---------------Tear Down -------------------------          
        }

        [Test]
        public void Test_TwoClassesConversion_UsingEntity()
        {
            //---------------Set up test pack-------------------
            DMClass classDef1 = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMClass classDef2 = TestUtilsLogic.CreateClassWithOneGuidProperty(classDef1.Assembly);
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            ClassDefCol classDefs = new DMToEntityClassDefsConverter().Convert(classDef1.Solution);
            //---------------Test Result -----------------------
            IClassDef classDef1E = classDefs["FireStarterModeller.BO", typeof (Entity).Name + "_" + classDef1.ClassNameBO];
            IClassDef classDef2E = classDefs["FireStarterModeller.BO", typeof (Entity).Name + "_" + classDef2.ClassNameBO];
            // Two DM classes give exactly two defs, so the conversion adds no separate def for
            // Entity itself.
            Assert.AreEqual(2, classDefs.Count);
            // Without the type parameter both defs have the same class name: they are one generic
            // Entity class, told apart only by TypeParameter.
            Assert.AreEqual(classDef1E.ClassNameExcludingTypeParameter, classDef2E.ClassNameExcludingTypeParameter);
            StringAssert.StartsWith(typeof (Entity).Name, classDef1E.ClassName);
            Assert.AreEqual(classDef1.ClassNameBO, classDef1E.TypeParameter);
            Assert.AreEqual(classDef2.ClassNameBO, classDef2E.TypeParameter);
            //---------------Tear Down -------------------------          
            
        }

        [Test]
        public void Test_EntityClassConversion_AdaptedForEntity()
        {
            //---------------Set up test pack-------------------
            DMClass classDef1 = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty prop1 = TestUtilsLogic.AddPropertyWithNoRules(classDef1);
            DMProperty prop2 = TestUtilsLogic.AddPropertyWithNoRules(classDef1);
            Entity entity = new Entity();
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            ClassDefCol classDefs = new DMToEntityClassDefsConverter().Convert(classDef1.Solution);
            //---------------Test Result -----------------------
            IClassDef classDef = classDefs["FireStarterModeller.BO", typeof (Entity).Name + "_" + classDef1.ClassNameBO];
            // The helper's single Guid property plus the two added ones gives 3 DM properties.
            // With N props on an Entity, the converted def must therefore hold 3 + N.
            Assert.AreEqual(3 + entity.Props.Count, classDef.PropDefcol.Count);
            foreach (IBOProp boProp in entity.Props)
            {
                Assert.IsTrue(classDef.PropDefcol.Contains(boProp.PropertyName));    
            }
            Assert.IsTrue(classDef.PropDefcol.Contains(prop1.PropertyName));
            Assert.IsTrue(classDef.PropDefcol.Contains(prop2.PropertyName));
            // The converted def carries the Entity's primary key, compared here by key count and
            // by the name of the key's first property.
            Assert.AreEqual(entity.ClassDef.PrimaryKeyDef.Count, classDef.PrimaryKeyDef.Count);
            Assert.AreEqual(
                ((ISingleValueDef) entity.ClassDef.PrimaryKeyDef[0]).PropertyName,
                ((ISingleValueDef) classDef.PrimaryKeyDef[0]).PropertyName);
        }


        [Test]
        public void Test_ConvertToEntityClassDefs_WhenPrimaryKeyNotIsObjectID_ShouldReplaceWithEntityIDAndSetAsObjectID()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithStringPropertyAsPK();
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            dmClass.Assembly.Solution.Save();
            Entity entity = new Entity();
            //---------------Assert Precondition----------------
            Assert.IsFalse(dmClass.ObjectIdentity.IsObjectID.GetValueOrDefault());
            Assert.AreEqual("System.String", dmClass.ObjectIdentity.Properties[0].PropertyTypeString);
            //---------------Execute Test ----------------------
            ClassDefCol classDefs = new DMToEntityClassDefsConverter().Convert(dmClass.Solution);
            //---------------Test Result -----------------------
            IClassDef classDef = classDefs["FireStarterModeller.BO", typeof (Entity).Name + "_" + dmClass.ClassNameBO];
            // The DM properties are all kept, including the former string key property, next to
            // every Entity prop.
            Assert.AreEqual(dmClass.Properties.Count + entity.Props.Count, classDef.PropDefcol.Count, "The new ClassDef should have the three properties from the DMClass plus the two standard Props from the Entity (EntityID, DMClassID)");
            foreach (IBOProp boProp in entity.Props)
            {
                Assert.IsTrue(classDef.PropDefcol.Contains(boProp.PropertyName));
            }
            foreach (DMProperty property in dmClass.Properties)
            {
                Assert.IsTrue(classDef.PropDefcol.Contains(property.PropertyName));
            }
            Assert.AreEqual(entity.ClassDef.PrimaryKeyDef.Count, classDef.PrimaryKeyDef.Count, "The Primary Key defined for the DMClass has been replaced with the Primary from the Entity (i.e. The EntityID)");
            Assert.AreEqual(
                ((ISingleValueDef)entity.ClassDef.PrimaryKeyDef[0]).PropertyName,
                ((ISingleValueDef)classDef.PrimaryKeyDef[0]).PropertyName);
            // The replacement key is a Guid object ID, unlike the string key the DM class
            // declared.
            Assert.IsTrue(classDef.PrimaryKeyDef.IsGuidObjectID);

        }

        [Test]
        [Ignore("Sam working on this")]
        public void Test_ConvertToEntityClassDefs_ShouldCreateUniqueKey_WithTheSamePropsAsThePrimaryKeyForTheDMClass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithStringPropertyAsPK();
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            TestUtilsLogic.AddPropertyWithNoRules(dmClass);
            dmClass.Assembly.Solution.Save();
            // Captured before conversion so the expected unique-key name can be built from the
            // original key property.
            DMProperty orginalDMClassPrimaryKeyProperty = dmClass.ObjectIdentity.Properties[0];
            Entity entity = new Entity();
            //---------------Assert Precondition----------------
            Assert.IsFalse(dmClass.ObjectIdentity.IsObjectID.GetValueOrDefault());
            Assert.AreEqual("System.String", dmClass.ObjectIdentity.Properties[0].PropertyTypeString);
            //---------------Execute Test ----------------------
            ClassDefCol classDefs = new DMToEntityClassDefsConverter().Convert(dmClass.Solution);
            //---------------Test Result -----------------------
            IClassDef classDef = classDefs["FireStarterModeller.BO", typeof (Entity).Name + "_" + dmClass.ClassNameBO];
            Assert.AreEqual(dmClass.Properties.Count + entity.Props.Count, classDef.PropDefcol.Count, "The new ClassDef should have the three properties from the DMClass plus the two standard Props from the Entity (EntityID, DMClassID)");
            foreach (IBOProp boProp in entity.Props)
            {
                Assert.IsTrue(classDef.PropDefcol.Contains(boProp.PropertyName));
            }
            foreach (DMProperty property in dmClass.Properties)
            {
                Assert.IsTrue(classDef.PropDefcol.Contains(property.PropertyName));
            }
            Assert.AreEqual(entity.ClassDef.PrimaryKeyDef.Count, classDef.PrimaryKeyDef.Count, "The Primary Key defined for the DMClass has been replaced with the Primary from the Entity (i.e. The EntityID)");
            Assert.AreEqual(
                ((ISingleValueDef)entity.ClassDef.PrimaryKeyDef[0]).PropertyName,
                ((ISingleValueDef)classDef.PrimaryKeyDef[0]).PropertyName);
            Assert.IsTrue(classDef.PrimaryKeyDef.IsGuidObjectID);
            // Besides the replaced primary key, exactly one key is expected: the one that
            // preserves the DM class's original key.
            Assert.AreEqual(1, classDef.KeysCol.Count);
            // The key name is DomainPrimaryKey_ plus the original key property name; a key
            // property Code, for example, gives DomainPrimaryKey_Code.
            string keyNameWithTheSameFieldNameAsTheDMClassDef = "DomainPrimaryKey_" + orginalDMClassPrimaryKeyProperty.PropertyName;
            Assert.IsNotNull(classDef.KeysCol[keyNameWithTheSameFieldNameAsTheDMClassDef]);
            KeyDef newKeyDef = (KeyDef)classDef.KeysCol[keyNameWithTheSameFieldNameAsTheDMClassDef];
            // The new key must hold as many properties as the DM object identity, so a composite
            // key keeps all of its parts.
            Assert.AreEqual(dmClass.ObjectIdentity.Properties.Count, newKeyDef.Count);
            //---------------Tear Down -------------------------          
        }
    }
}
