/*
 * Tests DMClass through NUnit. Covered areas: how ToString falls back when the name or ID is
 * missing; the IModelClass view of names and properties; the cloned class behind
 * IModelClass.AllProperties; property flattening over inheritance chains; lookups by column and by
 * name; the Generated flag's effect on editing and deleting; filtering of to-one relationship
 * properties; and object identity resolution through a superclass. Fixture setup runs once, then
 * SetupTest runs before every test and installs a fresh in-memory data accessor. Each test builds
 * its own classes and properties, so tests share no objects and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using Habanero.Base;
using Habanero.BO;
using Habanero.Testability;
using Habanero.Util;
using Firestarter.Test.Base;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// Test class for DMClass.cs and
    /// its test fixtures (DMClassTest)
    /// </summary>
    [TestFixture]
    public partial class TestDMClass
    {
        /// <summary>
        /// Set up config for test fixture   -- runs once only
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            // Runs once before any test in the fixture, ahead of every SetupTest call, so
            // domain-wide configuration is ready before per-test setup begins.
            TestUtilsDomain.SetupFixture();
        }

        /// <summary>
        /// Set up config for test   -- runs for every test
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            // Resets shared domain state before every test so objects created by one test do not
            // show up in another.
            TestUtilsDomain.SetupTest();
            // Assigned after the domain reset, so every save in the test (Save, CreateSaved
            // helpers) goes to a new empty in-memory store that is dropped when the next test
            // replaces it.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [Test]
        public void Test_ToString()
        {
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            TestUtilsDMClass.GetFactory()
                .WithMany(c => c.Properties)
                .WithOne(c => c.UniqueConstraints)
                .WithValue(c => c.SuperClass, new DMClass())
                .CreateValidBusinessObject();

            // Guards the precondition: with a non-empty name, the equality below can only pass
            // through the name branch of ToString and not through a fallback.
            TestUtilsShared.AssertStringNotEmpty(dmClass.ClassNameBO, "dmClass.ClassNameBO");
            string result = dmClass.ToString();
            // ToString returns ClassNameBO unchanged whenever it is non-empty.
            Assert.AreEqual(dmClass.ClassNameBO, result);
        }

        [Test]
        public void Test_ToString_ClassNameBOIsNull()
        {
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // An empty string counts as having no name, so ToString must fall back to the next
            // source, the class's ID.
            dmClass.ClassNameBO = "";
            TestUtilsShared.AssertStringEmpty(dmClass.ClassNameBO, "dmClass.ClassNameBO");

            string result = dmClass.ToString();

            // The fallback is ClassID rendered with its own ToString, so an unnamed class still
            // prints a distinct identifier.
            Assert.AreEqual(dmClass.ClassID.ToString(), result);
        }

        [Test]
        public void Test_ToString_LookupListIsNull_IDIsNull()
        {
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            dmClass.ClassNameBO = "";
            // With the name empty and the ID cleared too, neither source is left and ToString must
            // use its fixed placeholder text.
            dmClass.ClassID = null;
            TestUtilsShared.AssertStringEmpty(dmClass.ClassNameBO, "dmClass.ClassNameBO");
            Assert.IsNull(dmClass.ClassID);

            string result = dmClass.ToString();

            // Final fallback: the literal placeholder, returned only when both the name and the ID
            // are missing.
            Assert.AreEqual("-unnamed DMClass-", result);
        }

        [Test]
        public void Test_Solution()
        {
            // Uses a saved class so an Assembly, and through it a Solution, already exists.
            DMClass dmClass = TestUtilsShared.CreateSavedDMClass();

            IDMSolution result = dmClass.Solution;

            // Solution is resolved through Assembly and returns the very same instance, not a
            // copy.
            Assert.AreSame(dmClass.Assembly.Solution, result);
        }

        [Test]
        public void Test_GetClassName()
        {
            //---------------Set up test pack-------------------
            IModelClass modelClass = new DMClass();
            // A random name ensures the match below comes from the IModelClass.ClassName getter
            // reading ClassNameBO and is not coincidental.
            string modelClassNameBo = TestUtilsShared.GetRandomString();
            ((DMClass)modelClass).ClassNameBO = modelClassNameBo;

            //---------------Test Result -----------------------
            Assert.AreEqual(modelClassNameBo, modelClass.ClassName);
        }

        [Test]
        public void Test_SetClassName()
        {
            //---------------Set up test pack-------------------
            IModelClass modelClass = new DMClass();
            // Checks the reverse direction: setting ClassName through the interface writes
            // ClassNameBO.
            string modelClassNameBo = TestUtilsShared.GetRandomString();

            //---------------Test Result -----------------------
            modelClass.ClassName = modelClassNameBo;

            //---------------Test Result -----------------------
            Assert.AreEqual(modelClassNameBo, ((DMClass)modelClass).ClassNameBO);
        }

        [Test]
        public void Test_GetProperties()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            // Two properties are attached to the same class; the interface view must expose both,
            // and only those two.
            DMProperty dmProperty1 = CreateDmProperty(dmClass);
            DMProperty dmProperty2 = CreateDmProperty(dmClass);

            //---------------Test Result -----------------------
            IList<IModelProperty> properties = ((IModelClass)dmClass).Properties;

            //---------------Test Result -----------------------
            Assert.AreEqual(2, properties.Count);
            // The interface Properties list holds the original DMProperty objects, unlike the
            // interface AllProperties, which returns clones.
            Assert.IsTrue(properties.Contains(dmProperty1));
            Assert.IsTrue(properties.Contains(dmProperty2));
        }

        [Test]
        public void Test_AllProperties_ClonesObjectIdentity()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            DMProperty dmProperty = CreateDmProperty(dmClass);
            // IsObjectID is set to false explicitly so the test can check that the clone keeps
            // this non-default flag and does not reset it.
            DMObjectIdentity objectIdentity = new DMObjectIdentity
                                                  {
                                                      IsObjectID = false
                                                  };
            objectIdentity.Properties.Add(dmProperty);
            dmClass.ObjectIdentity = objectIdentity;
            // Preconditions: the identity is attached, keeps IsObjectID false, and refers to the
            // one property.
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.IsFalse(dmClass.ObjectIdentity.IsObjectID.GetValueOrDefault());
            Assert.AreEqual(dmProperty.PropertyName, objectIdentity.Properties[0].PropertyName);

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            IList<IModelProperty> allProperties = ((IModelClass)dmClass).AllProperties;
            // One own property and no superclass gives exactly one entry, taken from the cloned
            // class and not from dmClass.
            Assert.AreEqual(1, allProperties.Count);

            // Each returned property's Parent is the cloned DMClass, so the clone can be reached
            // and inspected through any property.
            DMClass clonedClass = (DMClass)allProperties[0].Parent;
            Assert.IsNotNull(clonedClass.ObjectIdentity);
            // The clone's object identity points at the cloned property instance itself, not at
            // the original. Identity and property list therefore stay consistent inside the clone.
            Assert.AreSame(allProperties[0], clonedClass.ObjectIdentity.Properties[0]);
            Assert.AreEqual(dmProperty.PropertyName, clonedClass.ObjectIdentity.Properties[0].PropertyName);
            // The clone copies the IsObjectID flag as well, keeping false rather than defaulting.
            Assert.IsFalse(clonedClass.ObjectIdentity.IsObjectID.GetValueOrDefault());
        }

        [Test]
        public void Test_ModelClassAllProperties_ShouldReturnSameSetOfPropertiesIfCalledTwice()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            DMProperty dmProperty = CreateDmProperty(dmClass);
            DMObjectIdentity objectIdentity = new DMObjectIdentity
            {
                IsObjectID = false
            };
            objectIdentity.Properties.Add(dmProperty);
            // Same setup as the previous test, so the second AllProperties call meets an object
            // identity that must also be reused.
            dmClass.ObjectIdentity = objectIdentity;

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            IList<IModelProperty> allProperties1 = ((IModelClass)dmClass).AllProperties;
            // A second read without changes in between; if the clone were rebuilt on every call,
            // the instances would differ.
            IList<IModelProperty> allProperties2 = ((IModelClass)dmClass).AllProperties;
            Assert.AreEqual(allProperties1, allProperties2);
            // The first property is the same instance both times, showing that the cloned class is
            // cached between calls and not recreated.
            Assert.AreSame(allProperties1.First(), allProperties2.First());
        }

        [Test]
        public void Test_SetCloneClassToNull_ShouldClearClonedClass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            CreateDmProperty(dmClass);
            // Reading the interface AllProperties builds the cloned class and stores it in the
            // private ClonedClass property; the list itself is not used.
            IList<IModelProperty> allProperties1 = ((IModelClass)dmClass).AllProperties;
            // ClonedClass is private, so reflection is the only way to observe the cache; this
            // confirms it was filled before clearing.
            DMClass preClearedClass = (DMClass)ReflectionUtilities.GetPrivatePropertyValue(dmClass, "ClonedClass");
            Assert.IsNotNull(preClearedClass);

            //---------------Execute Test ----------------------
            dmClass.ClearClonedClass();

            //---------------Test Result -----------------------
            DMClass clearedClass = (DMClass) ReflectionUtilities.GetPrivatePropertyValue(dmClass, "ClonedClass");
            // After ClearClonedClass the cached clone is gone, and the private property reads
            // null.
            Assert.IsNull(clearedClass);
        }

        [Test]
        public void Test_AllProperties_SuperClass_TwoLevel()
        {
            //---------------Set up test pack-------------------
            DMClass thisClass = new DMClass();
            DMProperty dmProperty1 = CreateDmProperty(thisClass);

            DMClass superClass = new DMClass();
            DMProperty dmProperty2 = CreateDmProperty(superClass);

            DMClass superSuperClass = new DMClass();
            DMProperty dmProperty3 = CreateDmProperty(superSuperClass);

            // Builds a three-level chain: thisClass inherits from superClass, which inherits from
            // superSuperClass. The superclass link is set first, but no order is required.
            superClass.InheritanceSuperClassRelationship = new DMInheritanceRelationship { SuperClass = superSuperClass };
            thisClass.InheritanceSuperClassRelationship = new DMInheritanceRelationship { SuperClass = superClass };

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            IList<IModelProperty> allProperties = ((IModelClass)thisClass).AllProperties;
            // Flattening walks the whole chain: one property per level gives 3. They appear in
            // order from the class itself up to the top ancestor.
            Assert.AreEqual(3, allProperties.Count);
            // The interface version returns clones, so no entry is the original instance, even
            // though names and order match.
            Assert.AreNotSame(dmProperty1, allProperties[0]);
            Assert.AreNotSame(dmProperty2, allProperties[1]);
            Assert.AreNotSame(dmProperty3, allProperties[2]);
            // Each clone keeps the PropertyName of the property it was copied from, at the same
            // position as in the chain walk.
            Assert.AreEqual(dmProperty1.PropertyName, allProperties[0].PropertyName);
            Assert.AreEqual(dmProperty2.PropertyName, allProperties[1].PropertyName);
            Assert.AreEqual(dmProperty3.PropertyName, allProperties[2].PropertyName);
            Assert.AreEqual(thisClass.ClassNameBO, ((IModelClass)((IModelElement)dmProperty1).Parent).ClassName);
            Assert.AreEqual(thisClass.ClassNameBO, ((IModelClass)((IModelElement)dmProperty2).Parent).ClassName);
            Assert.AreEqual(thisClass.ClassNameBO, ((IModelClass)((IModelElement)dmProperty3).Parent).ClassName);
        }

        [Test]
        public void Test_AllProperties_SuperClass_TwoLevel_ShouldUseSubClassesClassName()
        {
            //---------------Set up test pack-------------------
            DMClass thisClass = new DMClass{ClassNameBO = "SubClass"};
            DMProperty dmPropertySubClass = CreateDmProperty(thisClass);

            DMClass superClass = new DMClass{ClassNameBO = "SuperClass"};
            DMProperty dmPropertySuperClass = CreateDmProperty(superClass);

            DMClass superSuperClass = new DMClass {ClassNameBO = "SuperSuperClass"};
            DMProperty dmPropertySuperSuperClass = CreateDmProperty(superSuperClass);

            // Same three-level chain as before, now with named classes.
            superClass.InheritanceSuperClassRelationship = new DMInheritanceRelationship { SuperClass = superSuperClass };
            thisClass.InheritanceSuperClassRelationship = new DMInheritanceRelationship { SuperClass = superClass };

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            IList<IModelProperty> allProperties = ((IModelClass)thisClass).AllProperties;
            // Properties are located by name, not by position, so this test does not depend on the
            // flattening order.
            IModelProperty subClassProperty = allProperties.First(
                property => property.PropertyName == dmPropertySubClass.PropertyName);
            // The subclass's own property reports the subclass name through its cloned Parent.
            Assert.AreEqual(thisClass.ClassNameBO, ((IModelClass)subClassProperty.Parent).ClassName);
            IModelProperty superClassProperty = allProperties.First(
                property => property.PropertyName == dmPropertySuperClass.PropertyName);
            // An inherited property is also reparented to the clone of the subclass, so it reports
            // "SubClass" rather than "SuperClass".
            Assert.AreEqual(thisClass.ClassNameBO, ((IModelClass)superClassProperty.Parent).ClassName);
            IModelProperty superSuperClassProperty = allProperties.First(
                property => property.PropertyName == dmPropertySuperSuperClass.PropertyName);
            // Even a property two levels up reports the subclass name; the clone presents every
            // inherited property as belonging to one flattened class.
            Assert.AreEqual(thisClass.ClassNameBO, ((IModelClass)superSuperClassProperty.Parent).ClassName);
        }

        [Test]
        public void Test_CreateDMClass_FromClassesRelationship()
        {
            //---------------Set up test pack-------------------
            DMAssembly assembly = TestUtilsShared.CreateDMAssembly();
            // Creating through the relationship collection adds the new class to both
            // CreatedBusinessObjects and the main list, which gives the counts of 1 below.
            DMClass newBo = assembly.Classes.CreateBusinessObject();
            TestUtilsShared.UpdateBusinessObjectWithValidData(newBo);
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty(newBo);
            // Gives the class an object identity built from its property before Save is called.
            newBo.CreateObjectIdentity(dmProperty);
            // Before Save, the class counts as newly created and is already included in the
            // collection's Count.
            Assert.AreEqual(1, assembly.Classes.CreatedBusinessObjects.Count);
            Assert.AreEqual(1, assembly.Classes.Count);

            //---------------Execute Test ----------------------
            newBo.Save();
            //---------------Test Result -----------------------
            Assert.AreEqual(0, assembly.Classes.CreatedBusinessObjects.Count);
            // Saving moves the class out of CreatedBusinessObjects while Count stays 1; the class
            // is not added a second time.
            Assert.AreEqual(1, assembly.Classes.Count);
        }

        [Test]
        public void Test_CreateDMClass()
        {
            //---------------Set up test pack-------------------
            DMAssembly assembly = TestUtilsShared.CreateDMAssembly();
            string className = TestUtilsShared.GetRandomString();
            //---------------Execute Test ----------------------
            DMClass dmClass = assembly.CreateClass(className);
            //---------------Test Result -----------------------
            Assert.IsNotNull(dmClass);
            Assert.AreEqual(className, dmClass.ClassNameBO);
            Assert.AreSame(assembly, dmClass.Assembly);
            // The class sits in CreatedBusinessObjects, which means it has not been persisted yet.
            Assert.Contains(dmClass, assembly.Classes.CreatedBusinessObjects);
        }

        [Test]
        public void Test_FindBOPropertyByColumnName_WhenPropertyExists_ShouldReturnProp()
        {
            //---------------Set up test pack-------------------
            string dbColumnName = TestUtilsShared.GetRandomString();
            DMClass dmClass = new DMClass();
            DMProperty dmProperty1 = CreateDmProperty(dmClass);
            // Only the first property is mapped to the random column; the second keeps its own
            // mapping.
            dmProperty1.MappedDBColumnName = dbColumnName;
            DMProperty dmProperty2 = CreateDmProperty(dmClass);
            // Preconditions: both properties belong to the class, so the lookup has to choose
            // between them.
            Assert.AreEqual(2, dmClass.Properties.Count);
            Assert.IsTrue(dmClass.Properties.Contains(dmProperty1));
            Assert.IsTrue(dmClass.Properties.Contains(dmProperty2));

            //---------------Execute Test ----------------------
            DMProperty property = dmClass.FindBOPropertyByColumnName(dbColumnName);
            //---------------Test Result -----------------------
            Assert.AreSame(dmProperty1, property);
        }

        [Test]
        public void Test_FindBOPropertyByColumnName_WhenPropertyDoesNotExist_ShouldReturnNull()
        {
            //---------------Set up test pack-------------------
            string dbColumnName = TestUtilsShared.GetRandomString();
            // The random column name is never assigned to either property, so no match exists.
            DMClass dmClass = new DMClass();
            DMProperty dmProperty1 = CreateDmProperty(dmClass);
            DMProperty dmProperty2 = CreateDmProperty(dmClass);
            // Preconditions: the class holds properties, so the expected null comes from a failed
            // match, not from an empty collection.
            Assert.AreEqual(2, dmClass.Properties.Count);
            Assert.IsTrue(dmClass.Properties.Contains(dmProperty1));
            Assert.IsTrue(dmClass.Properties.Contains(dmProperty2));

            //---------------Execute Test ----------------------
            DMProperty property = dmClass.FindBOPropertyByColumnName(dbColumnName);
            //---------------Test Result -----------------------
            Assert.IsNull(property);
        }
        
        [Test]
        public void Test_FindBOPropertyByColumnName_WhenDuplicatePropertyExists_ShouldReturnFirstByOrdinalPosition()
        {
            //---------------Set up test pack-------------------
            string dbColumnName = TestUtilsShared.GetRandomString();
            DMClass dmClass = new DMClass();
            DMProperty dmProperty1 = CreateDmProperty(dmClass);
            dmProperty1.MappedDBColumnName = dbColumnName;
            // Two properties share the column name. dmProperty1 is added first but has
            // OrdinalPosition 3, while dmProperty2 is added second with OrdinalPosition 2.
            dmProperty1.OrdinalPosition = 3;
            DMProperty dmProperty2 = CreateDmProperty(dmClass);
            dmProperty2.MappedDBColumnName = dbColumnName;
            // Because 2 < 3, the lookup must return dmProperty2, showing that ties are broken by
            // lowest ordinal position and not by insertion order.
            dmProperty2.OrdinalPosition = 2;
            DMProperty dmProperty3 = CreateDmProperty(dmClass);
            // A third, unmapped property confirms that the tie-break only considers properties
            // that match the column.
            Assert.AreEqual(3, dmClass.Properties.Count);
            Assert.IsTrue(dmClass.Properties.Contains(dmProperty1));
            Assert.IsTrue(dmClass.Properties.Contains(dmProperty2));
            Assert.IsTrue(dmClass.Properties.Contains(dmProperty3));

            //---------------Execute Test ----------------------
            DMProperty property = dmClass.FindBOPropertyByColumnName(dbColumnName);
            //---------------Test Result -----------------------
            Assert.AreSame(dmProperty2, property);
        }

        [Test]
        public void Test_ClassNameBoProp_IsEditable_ShouldBeTrue_WhenNotGenerated()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            // A new class has Generated null, which GetValueOrDefault reads as false; this is the
            // editable case.
            Assert.IsFalse(dmClass.Generated.GetValueOrDefault());
            // Props is indexed by the property name, so this retrieves the BO property that holds
            // ClassNameBO.
            IBOProp prop = dmClass.Props["ClassNameBO"];
            string reasonNotEditable = "";
            Assert.AreEqual("",reasonNotEditable);

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsTrue(prop.IsEditable(out reasonNotEditable));
        }

        [Test]
        public void Test_ClassNameBoProp_IsEditable_ShouldBeFalse_WhenGenerated()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass {Generated = true };
            Assert.IsTrue(dmClass.Generated.GetValueOrDefault());
            // The same ClassNameBO prop as in the editable case; only the Generated flag differs
            // between the two tests.
            IBOProp prop = dmClass.Props["ClassNameBO"];
            string reasonNotEditable;

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsFalse(prop.IsEditable(out reasonNotEditable));
        }

        [Test]
        public void Test_IsDeletable_ShouldBeFalse_WhenGenerated()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass { Generated = true};
            Assert.IsTrue(dmClass.Generated.GetValueOrDefault());
            string errorMessage;

            //---------------Execute Test ----------------------
            bool isDeletable = dmClass.IsDeletable(out errorMessage);
            //---------------Test Result -----------------------
            Assert.IsFalse(isDeletable);
            // The reason message embeds the class's ToString output, so it shows whichever name or
            // fallback ToString resolves to.
            StringAssert.Contains("The entity '" + dmClass.ToString() + "' cannot be deleted as it has already been exported.", errorMessage);
        }

        [Test]
        public void Test_IsDeletable_ShouldBeTrue_WhenNotGenerated()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            // Generated is unset here, so deletion is allowed.
            Assert.IsFalse(dmClass.Generated.GetValueOrDefault());
            string errorMessage;

            //---------------Execute Test ----------------------
            bool isDeletable = dmClass.IsDeletable(out errorMessage);
            //---------------Test Result -----------------------
            Assert.IsTrue(isDeletable);
            // When deletion is allowed, the out message is an empty string rather than null.
            Assert.AreEqual("",errorMessage);
        }

        [Test]
        public void Test_GetNonSingleRelationshipProperties_WithNoOwnerRelationships_ShouldReturnAllProperties()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsShared.CreateSavedDMClassWithProps();
            Assert.AreEqual(2, dmClass.Properties.Count);
            // Confirms the precondition that no owner relationships exist.
            Assert.AreEqual(0, dmClass.OwnerRelationships.Count);
            //---------------Execute Test ----------------------
            BusinessObjectCollection<DMProperty> properties = dmClass.GetNonSingleRelationshipProperties();
            //---------------Test Result -----------------------
            Assert.AreEqual(2,properties.Count);
        }

        [Test]
        public void Test_GetNonSingleRelationshipProperties_WithOwnerRelationship()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateSavedDMSolutionWithTwoClasses();
            DMClass dmClass1 = solution.AllClasses[0];
            DMClass dmClass2 = solution.AllClasses[1];
            DMProperty dmProperty1 = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass1);
            DMProperty dmProperty2 = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass1);
            DMProperty dmProperty3 = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass2);
            // Creating through OwnerRelationships adds the relationship to dmClass1's collection,
            // which gives the count of 1 checked below.
            DMRelationship dmRelationship = dmClass1.OwnerRelationships.CreateBusinessObject();
            // The relationship is to-one, which is the kind whose owner properties
            // GetNonSingleRelationshipProperties leaves out.
            dmRelationship.Cardinality = Cardinality.ToOne;
            dmRelationship.RelatedClass = dmClass2;
            DMRelationshipProperty relationshipProperty = dmRelationship.RelationshipProperties.CreateBusinessObject();
            // dmProperty1 is the owner side of the to-one link to dmProperty3 on the other class;
            // dmProperty2 takes part in no relationship.
            relationshipProperty.OwnerProperty = dmProperty1;
            relationshipProperty.RelatedProperty = dmProperty3;
            // Preconditions: dmClass1 has 2 properties and 1 owner relationship. dmProperty3
            // belongs to dmClass2 and is not counted here.
            Assert.AreEqual(2, dmClass1.Properties.Count);
            Assert.AreEqual(1, dmClass1.OwnerRelationships.Count);

            //---------------Execute Test ----------------------
            BusinessObjectCollection<DMProperty> properties = dmClass1.GetNonSingleRelationshipProperties();
            //---------------Test Result -----------------------
            Assert.AreEqual(1, properties.Count);
            // Of 2 properties, the one used by the to-one relationship is removed, leaving 1:
            // dmProperty2 stays and dmProperty1 is excluded.
            Assert.IsFalse(properties.Contains(dmProperty1));
            Assert.IsTrue(properties.Contains(dmProperty2));
        }

        [Test]
        public void Test_AllProperties_EmptyCollection()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();

            //---------------Execute Test ----------------------
            BusinessObjectCollection<DMProperty> properties = dmClass.AllProperties;
            //---------------Test Result -----------------------
            Assert.IsNotNull(properties);
            // With no properties and no superclass, AllProperties returns an empty collection,
            // never null.
            Assert.AreEqual(0, properties.Count);
        }

        [Test]
        public void Test_AllProperties_WithNoSuperClass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            DMProperty property1 = CreateDmProperty(dmClass);
            DMProperty property2 = CreateDmProperty(dmClass);

            //---------------Execute Test ----------------------
            BusinessObjectCollection<DMProperty> properties = dmClass.AllProperties;
            //---------------Test Result -----------------------
            Assert.AreEqual(2, properties.Count);
            // Without a superclass, the properties come back in the order they were added.
            Assert.AreEqual(property1.PropertyName, properties[0].PropertyName);
            Assert.AreEqual(property2.PropertyName, properties[1].PropertyName);
        }

        [Test]
        public void Test_AllProperties_WithSuperClass_OneLevel()
        {
            //---------------Set up test pack-------------------
            DMClass thisClass = new DMClass();
            DMProperty dmProperty1 = CreateDmProperty(thisClass);
            DMProperty dmProperty2 = CreateDmProperty(thisClass);

            DMClass superClass = new DMClass();
            DMProperty dmProperty3 = CreateDmProperty(superClass);
            DMProperty dmProperty4 = CreateDmProperty(superClass);
            // A one-level chain; the direct AllProperties is tested here rather than the
            // IModelClass version.
            thisClass.InheritanceSuperClassRelationship = new DMInheritanceRelationship{SuperClass = superClass};
            //---------------Execute Test ----------------------
            BusinessObjectCollection<DMProperty> properties = thisClass.AllProperties;
            //---------------Test Result -----------------------
            Assert.AreEqual(4, properties.Count);
            // Unlike the IModelClass version, DMClass.AllProperties returns the original
            // instances. The class's own properties come first, followed by the superclass's, each
            // group in the order it was added.
            Assert.AreSame(dmProperty1, properties[0]);
            Assert.AreSame(dmProperty2, properties[1]);
            Assert.AreSame(dmProperty3, properties[2]);
            Assert.AreSame(dmProperty4, properties[3]);
        }

        [Test]
        public void Test_AllProperties_WithSuperClass_TwoLevel()
        {
            //---------------Set up test pack-------------------
            DMClass thisClass = new DMClass();
            DMProperty dmProperty1 = CreateDmProperty(thisClass);

            DMClass superClass = new DMClass();
            DMProperty dmProperty2 = CreateDmProperty(superClass);

            DMClass superSuperClass = new DMClass();
            DMProperty dmProperty3 = CreateDmProperty(superSuperClass);

            // A two-level chain built the same way as in the IModelClass test, so the two results
            // can be compared.
            superClass.InheritanceSuperClassRelationship = new DMInheritanceRelationship{SuperClass = superSuperClass};
            thisClass.InheritanceSuperClassRelationship = new DMInheritanceRelationship { SuperClass = superClass };

            //---------------Execute Test ----------------------
            BusinessObjectCollection<DMProperty> properties = thisClass.AllProperties;
            //---------------Test Result -----------------------
            Assert.AreEqual(3, properties.Count);
            // The same order as the cloned version (own, then parent, then grandparent), but here
            // with the original instances.
            Assert.AreSame(dmProperty1, properties[0]);
            Assert.AreSame(dmProperty2, properties[1]);
            Assert.AreSame(dmProperty3, properties[2]);
        }

        [Test]
        public void Test_FindDMProperty_WhenHasOne_ShouldReturnDMProp()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            // Exactly one property, so any match has to be this instance.
            DMProperty dmProperty = CreateDmProperty(dmClass);
            Assert.AreEqual(1, dmClass.Properties.Count);

            //---------------Execute Test ----------------------
            DMProperty findDMPropertyResult = dmClass.FindPropByName(dmProperty.PropertyName);
            //---------------Test Result -----------------------
            Assert.AreSame(dmProperty, findDMPropertyResult);
        }

        [Test]
        public void Test_FindDMProperty_WhenDoesNotMatch_ShouldReturnNull()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = new DMClass();
            CreateDmProperty(dmClass);
            // The class has one property whose name differs from "someOtherName", so the lookup
            // has to miss.
            Assert.AreEqual(1, dmClass.Properties.Count);

            //---------------Execute Test ----------------------
            DMProperty findDMPropertyResult = dmClass.FindPropByName("someOtherName");
            //---------------Test Result -----------------------
            Assert.IsNull(findDMPropertyResult);
        }

        [Test]
        public void Test_GetObjectID_WhenDMClassHasNoObjectID_ShouldBeNull()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // A saved class created without any object identity.
            Assert.IsNull(dmClass.ObjectIdentity);

            //---------------Execute Test ----------------------
            DMObjectIdentity objectIdentity = dmClass.GetObjectID();
            //---------------Test Result -----------------------
            Assert.IsNull(objectIdentity);
        }

        [Test]
        public void Test_GetObjectID_WhenDMClassHasObjectID_ShouldNotBeNull()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // The helper attaches the new identity to dmClass, so ObjectIdentity is set
            // afterwards.
            var objectIdentity = TestUtilsDMObjectIdentity.CreateSavedDMObjectIdentity(dmClass);
            Assert.IsNotNull(dmClass.ObjectIdentity);

            //---------------Execute Test ----------------------
            DMObjectIdentity objectIDResult = dmClass.GetObjectID();
            //---------------Test Result -----------------------
            Assert.IsNotNull(objectIDResult);
            // When the class owns an identity, GetObjectID returns that same instance.
            Assert.AreSame(objectIdentity, objectIDResult);
        }

        [Test]
        public void Test_GetObjectID_WhenObjectIDInOwnerSuperClass_ShouldBeSuperClassesObjectID()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship dmInheritanceRelationship =
                TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationship();
            // The superclass gets the identity, while the subclass keeps none of its own.
            DMClass superClass = dmInheritanceRelationship.SuperClass;
            superClass.ObjectIdentity = TestUtilsDMObjectIdentity.CreateSavedDMObjectIdentity(superClass);
            DMClass subClass = dmInheritanceRelationship.SubClass;
            Assert.IsNotNull(superClass.ObjectIdentity);
            // Preconditions: only the superclass holds an identity, so any result must come from
            // the inheritance chain.
            Assert.IsNull(subClass.ObjectIdentity);

            //---------------Execute Test ----------------------
            DMObjectIdentity objectIDResult = subClass.GetObjectID();
            //---------------Test Result -----------------------
            Assert.IsNotNull(objectIDResult);
            // GetObjectID on the subclass returns the superclass's identity instance, resolving
            // the identity through the inheritance relationship.
            Assert.AreSame(superClass.ObjectIdentity, objectIDResult);
        }
    }
}
