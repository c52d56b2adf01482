/*
 * NUnit tests for DMClass check how a class finds its object identity, including through up to two
 * levels of inheritance, and when that identity counts as valid. They also check how the identity
 * is exposed as a primary key definition through IClassDef, and how property ordinal positions are
 * assigned by CreateDMProp or the Properties collection and changed by MovePropertyUp/Down.
 * Further tests check that numbering survives saving, marking for delete and a binary
 * serialisation round trip, and how CreateObjectIdentity and SetObjectIdentity link identities and
 * properties in both directions. Each test builds its object graph through TestUtils helpers and
 * then asserts identity with AreSame or values with AreEqual. From the property ordering tests
 * onward, each test first installs a DataAccessorInMemory on BORegistry, so saves and creates work
 * against memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.BO
{
    public partial class TestDMClass
    {
        #region Get ObjectID

        /// <summary>
        /// Builds a three-level chain in which only the top class owns an identity. It expects
        /// GetObjectID on the bottom class to return that very instance (AreSame), not an equal
        /// copy.
        /// </summary>
        [Test]
        public void Test_GetObjectID_WhenObjectIDInOwnerSuperSuperClass_ShouldBeSuperSuperClassObjectID()
        {
            // The saved relationship supplies both the superclass (savedClass) and the first
            // subclass (inhClass).
            DMInheritanceRelationship inhRelationship = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationship();
            DMClass savedClass = inhRelationship.SuperClass;
            // The created identity is also assigned to the superclass's ObjectIdentity, so the top
            // of the chain holds the only identity.
            savedClass.ObjectIdentity = TestUtilsDMObjectIdentity.CreateSavedDMObjectIdentity(savedClass);
            DMClass inhClass = inhRelationship.SubClass;
            // A second, unsaved relationship whose SuperClass is re-pointed at inhClass gives the
            // chain savedClass -> inhClass -> inhClass2.
            DMInheritanceRelationship inhRelationship2 = TestUtilsDMInheritanceRelationship.CreateUnsavedValidDMInheritanceRelationship();
            inhRelationship2.SuperClass = inhClass;
            DMClass inhClass2 = inhRelationship2.SubClass;
            // These preconditions show that neither lower class has an identity of its own, so any
            // result must come from two levels up.
            Assert.IsNotNull(savedClass.ObjectIdentity);
            Assert.AreEqual(1, savedClass.ObjectIdentity.Properties.Count);
            Assert.IsNull(inhClass.ObjectIdentity);
            Assert.IsNull(inhClass2.ObjectIdentity);
            // GetObjectID is the call under test. The result cannot come from inhClass2 or
            // inhClass because both are null here.
            DMObjectIdentity objectID = inhClass2.GetObjectID();
            Assert.IsNotNull(objectID);
            Assert.AreSame(savedClass.ObjectIdentity, objectID);
        }

        #endregion

        #region Is ObjectID Valid

        /// <summary>
        /// A class whose own identity contains exactly one property is valid.
        /// </summary>
        [Test]
        public void Test_IsObjectIDValid_WhenHasObjectIDWithOneProp_ShouldBeTrue()
        {
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // The helper attaches the identity to dmClass. The following assertions read it back
            // through dmClass.ObjectIdentity rather than through this local.
            DMObjectIdentity dmObjectIdentity = TestUtilsDMObjectIdentity.CreateSavedDMObjectIdentity(dmClass);

            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(1, dmClass.ObjectIdentity.Properties.Count);
            bool isValid = dmClass.IsObjectIDValid;

            Assert.IsTrue(isValid);
        }

        /// <summary>
        /// With no identity at all, IsObjectIDValid is false rather than throwing.
        /// </summary>
        [Test]
        public void Test_IsObjectIDValid_WhenNoObjectID_ShouldBeFalse()
        {
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();

            Assert.IsNull(dmClass.ObjectIdentity);
            bool isValid = dmClass.IsObjectIDValid;

            Assert.IsFalse(isValid);
        }

        /// <summary>
        /// An identity that exists but holds zero properties is still invalid, so validity depends
        /// on the property count and not only on the identity being present.
        /// </summary>
        [Test]
        public void Test_IsObjectIDValid_WhenObjectIDWithNoProps_ShouldBeFalse()
        {
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            DMObjectIdentity dmObjectIdentity = TestUtilsDMObjectIdentity.CreateUnsavedValidDMObjectIdentity_NoDMClass();
            // Setting Class from the identity side is enough for dmClass.ObjectIdentity to become
            // non-null, as the next assertion confirms.
            dmObjectIdentity.Class = dmClass;

            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmClass.ObjectIdentity.Properties.Count);
            bool isValid = dmClass.IsObjectIDValid;

            Assert.IsFalse(isValid);
        }

        /// <summary>
        /// A subclass with no identity of its own is valid when its direct superclass has a
        /// one-property identity.
        /// </summary>
        [Test]
        public void Test_IsObjectIDValid_WhenObjectIDInSuperClass_ShouldBeTrue()
        {
            DMInheritanceRelationship dmInhRel = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationship();
            DMClass savedClass = dmInhRel.SuperClass;
            savedClass.ObjectIdentity = TestUtilsDMObjectIdentity.CreateSavedDMObjectIdentity(savedClass);
            DMClass unsavedClass = dmInhRel.SubClass;
            Assert.IsNotNull(savedClass.ObjectIdentity);
            Assert.AreEqual(1, savedClass.ObjectIdentity.Properties.Count);
            Assert.IsNull(unsavedClass.ObjectIdentity);

            // The subclass's ObjectIdentity is null, so true here can only come from looking at
            // the superclass.
            bool isValid = unsavedClass.IsObjectIDValid;

            Assert.IsTrue(isValid);
        }

        /// <summary>
        /// The same check as the previous test, one level further: the identity sits on the
        /// super-superclass.
        /// </summary>
        [Test]
        public void Test_IsObjectIDValid_WhenObjectIDInSuperSuperClass_ShouldBeTrue()
        {
            DMInheritanceRelationship inhRelationship = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationship();
            DMClass savedClass = inhRelationship.SuperClass;
            savedClass.ObjectIdentity = TestUtilsDMObjectIdentity.CreateSavedDMObjectIdentity(savedClass);
            DMClass inhClass = inhRelationship.SubClass;
            // The unsaved second relationship is re-parented onto inhClass to make the three-level
            // chain.
            DMInheritanceRelationship inhRelationship2 = TestUtilsDMInheritanceRelationship.CreateUnsavedValidDMInheritanceRelationship();
            inhRelationship2.SuperClass = inhClass;
            DMClass inhClass2 = inhRelationship2.SubClass;
            Assert.IsNotNull(savedClass.ObjectIdentity);
            Assert.AreEqual(1, savedClass.ObjectIdentity.Properties.Count);
            Assert.IsNull(inhClass.ObjectIdentity);
            Assert.IsNull(inhClass2.ObjectIdentity);

            // Both intermediate classes lack an identity, so the lookup must walk two levels up to
            // give true.
            bool isValid = inhClass2.IsObjectIDValid;

            Assert.IsTrue(isValid);
        }

        #endregion

        #region PrimaryKeyDef

        /// <summary>
        /// PrimaryKeyDef is read through the IClassDef interface that DMClass implements, and it is
        /// null when the class has no identity.
        /// </summary>
        [Test]
        public void Test_PrimaryKeyDef_WhenDMClassHasNoObjectID_ShouldBeNull()
        {
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            // The implicit conversion to IClassDef lets the test use the interface member rather
            // than a DMClass member.
            IClassDef classDef = dmClass;

            Assert.IsNull(dmClass.ObjectIdentity);
            IPrimaryKeyDef primaryKeyDef = classDef.PrimaryKeyDef;

            Assert.IsNull(primaryKeyDef);
        }

        [Test]
        public void Test_PrimaryKeyDef_WhenDMClassHasObjectID_ShouldNotBeNull()
        {
            DMClass dmClass = TestUtilsDMClass.CreateSavedDMClass();
            DMObjectIdentity dmObjectIdentity = TestUtilsDMObjectIdentity.CreateSavedDMObjectIdentity(dmClass);
            IClassDef classDef = dmClass;

            Assert.IsNotNull(dmClass.ObjectIdentity);
            IPrimaryKeyDef primaryKeyDef = classDef.PrimaryKeyDef;

            Assert.IsNotNull(primaryKeyDef);
            // AreSame shows that the DMObjectIdentity instance itself is returned as the
            // IPrimaryKeyDef, with no wrapper or copy.
            Assert.AreSame(dmObjectIdentity, primaryKeyDef);
        }

        /// <summary>
        /// PrimaryKeyDef, unlike GetObjectID and IsObjectIDValid, does not fall back to the
        /// superclass. A subclass without its own identity gets null even though its parent has
        /// one.
        /// </summary>
        [Test]
        public void Test_PrimaryKeyDef_WhenObjectIDInSuperClass_ShouldBeNull()
        {
            DMInheritanceRelationship dmInhRel = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationship();
            DMClass savedClass = dmInhRel.SuperClass;
            savedClass.ObjectIdentity = TestUtilsDMObjectIdentity.CreateSavedDMObjectIdentity(savedClass);
            // Holding the subclass as IClassDef means the later PrimaryKeyDef read goes through
            // the interface. The cast on the assertion below is needed to reach ObjectIdentity.
            IClassDef unsavedClass = dmInhRel.SubClass;
            Assert.IsNotNull(savedClass.ObjectIdentity);
            Assert.IsNull(((DMClass)unsavedClass).ObjectIdentity);

            IPrimaryKeyDef primaryKeyDef = unsavedClass.PrimaryKeyDef;

            Assert.IsNull(primaryKeyDef);
        }

        #endregion

        #region Move Property Up/Down

        /// <summary>
        /// Checks 1-based ordinal positions 1, 2 and 3 in the argument order given, so callers pass
        /// the properties in their expected new order.
        /// </summary>
        private static void AssertPropsAreInOrder(DMProperty prop1, DMProperty prop2, DMProperty prop3)
        {
            Assert.AreEqual(1, prop1.OrdinalPosition, "First Prop should be in position 1");
            Assert.AreEqual(2, prop2.OrdinalPosition, "Second Prop should be in position 2");
            Assert.AreEqual(3, prop3.OrdinalPosition, "Third Prop should be in position 3");
        }

        /// <summary>
        /// The helper class starts with two properties. A property created through the collection
        /// must land at index 2, the end of the list.
        /// </summary>
        [Test]
        public void Test_CreateProperty_ShouldAddToEndOfPropertiesCollection()
        {
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // This asserts the starting count of 2 that the index check below relies on.
            var dmClass = TestUtilsShared.CreateSavedDMClassWithProps();
            var dmProps = dmClass.Properties;
            Assert.AreEqual(2, dmProps.Count);

            //---------------Execute Test ----------------------
            var dmProp = dmProps.CreateBusinessObject();

            //---------------Test Result -----------------------
            Assert.AreSame(dmProp, dmProps[2]);
        }

        /// <summary>
        /// Three properties get positions 1, 2 and 3. Moving prop3 up swaps it with its neighbour,
        /// so prop3 becomes 2 and prop2 becomes 3, while prop1 stays 1.
        /// </summary>
        [Test]
        public void TestAcceptance_UC8_MoveDMPropertyUp()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty prop1 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop2 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop3 = dmClass.Properties.CreateBusinessObject();
            // The starting positions are confirmed before the move, so the final check proves a
            // change.
            AssertPropsAreInOrder(prop1, prop2, prop3);


            ////---------------Execute Test ----------------------
            dmClass.MovePropertyUp(prop3);

            ////---------------Test Result -----------------------
            AssertPropsAreInOrder(prop1, prop3, prop2);
        }

        /// <summary>
        /// Moving the first property down swaps it with the second: prop2 goes from 2 to 1 and
        /// prop1 from 1 to 2, while prop3 keeps 3.
        /// </summary>
        [Test]
        public void TestAcceptance_UC8_MoveDMPropertyDown()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty prop1 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop2 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop3 = dmClass.Properties.CreateBusinessObject();

            ////---------------Execute Test ----------------------
            dmClass.MovePropertyDown(prop1);

            ////---------------Test Result -----------------------
            AssertPropsAreInOrder(prop2, prop1, prop3);
        }

        /// <summary>
        /// Checks that the positions written by MovePropertyDown give the expected order once the
        /// collection is sorted on OrdinalPosition: prop2, prop1, prop3.
        /// </summary>
        [Test]
        public void TestAcceptance_UC8_MoveDMPropertyDown_ReordersDMPropertyRelationshipCollection()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty prop1 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop2 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop3 = dmClass.Properties.CreateBusinessObject();

            ////---------------Execute Test ----------------------
            dmClass.MovePropertyDown(prop1);

            ////---------------Test Result -----------------------
            var propertyCollection = dmClass.Properties;
            // The collection is sorted explicitly on OrdinalPosition before indexing, so the
            // assertions test the stored ordinals and not the insertion order.
            propertyCollection.Sort("OrdinalPosition", true, true);

            Assert.AreSame(prop2, propertyCollection[0]);
            Assert.AreSame(prop1, propertyCollection[1]);
            Assert.AreSame(prop3, propertyCollection[2]);
        }

        /// <summary>
        /// A null argument must leave all positions unchanged and not throw. Sorting afterwards
        /// still yields the creation order prop1, prop2, prop3.
        /// </summary>
        [Test]
        public void Test_MoveDMPropertyDown_PropNull_DoesNothing()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty prop1 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop2 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop3 = dmClass.Properties.CreateBusinessObject();

            ////---------------Execute Test ----------------------
            dmClass.MovePropertyDown(null);

            ////---------------Test Result -----------------------
            var propertyCollection = dmClass.Properties;
            propertyCollection.Sort("OrdinalPosition", true, true);

            Assert.AreSame(prop1, propertyCollection[0]);
            Assert.AreSame(prop2, propertyCollection[1]);
            Assert.AreSame(prop3, propertyCollection[2]);
        }

        /// <summary>
        /// The same null-argument guarantee as the previous test, for MovePropertyUp.
        /// </summary>
        [Test]
        public void Test_MoveDMPropertyUp_PropNull_DoesNothing()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty prop1 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop2 = dmClass.Properties.CreateBusinessObject();
            DMProperty prop3 = dmClass.Properties.CreateBusinessObject();

            ////---------------Execute Test ----------------------
            dmClass.MovePropertyUp(null);

            ////---------------Test Result -----------------------
            var propertyCollection = dmClass.Properties;
            propertyCollection.Sort("OrdinalPosition", true, true);

            Assert.AreSame(prop1, propertyCollection[0]);
            Assert.AreSame(prop2, propertyCollection[1]);
            Assert.AreSame(prop3, propertyCollection[2]);
        }

        #endregion

        #region DMProperty

        /// <summary>
        /// CreateDMProp sets the back-reference to the owning class and numbers the first property
        /// 1.
        /// </summary>
        [Test]
        public void TestCreateDMProperty()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();

            ////---------------Execute Test ----------------------
            DMProperty newProp = dmClass.CreateDMProp();

            ////---------------Test Result -----------------------
            Assert.AreSame(dmClass, newProp.Class);
            Assert.AreEqual(1, newProp.OrdinalPosition);
        }

        /// <summary>
        /// Consecutive CreateDMProp calls number properties 1 and then 2.
        /// </summary>
        [Test]
        public void TestCreateDMPropertyOrdinalPosition()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();

            ////---------------Execute Test ----------------------
            DMProperty newProp1 = dmClass.CreateDMProp();
            DMProperty newProp2 = dmClass.CreateDMProp();

            ////---------------Test Result -----------------------
            Assert.AreEqual(1, newProp1.OrdinalPosition);
            Assert.AreEqual(2, newProp2.OrdinalPosition);
        }

        /// <summary>
        /// After two properties are saved with positions 1 and 2, the next property must get 3, so
        /// numbering continues from what the class already holds rather than restarting.
        /// </summary>
        [Test]
        public void TestCreateDMPropertyOrdinalPosition_SaveAndAddOne_ShouldHaveNextNumber()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMProperty prop1 = TestUtilsDMProperty.SetDMPropTOValidValues(dmClass.CreateDMProp());
            DMProperty prop2 = TestUtilsDMProperty.SetDMPropTOValidValues(dmClass.CreateDMProp());
            // The class is given an identity built on prop1 before the save.
            dmClass.CreateObjectIdentity(prop1);
            dmClass.Save();
            Assert.AreEqual(1, prop1.OrdinalPosition);
            Assert.AreEqual(2, prop2.OrdinalPosition);
            // prop2 is no longer new, which confirms the save went through before the new property
            // is created.
            Assert.IsFalse(prop2.Status.IsNew);

            ////---------------Execute Test ----------------------
            DMProperty newProp = dmClass.CreateDMProp();

            ////---------------Test Result -----------------------
            Assert.AreEqual(3, newProp.OrdinalPosition);
            Assert.IsTrue(newProp.Status.IsNew);
        }

        /// <summary>
        /// Two saved properties hold 1 and 2, then prop1 is marked for delete. The new property
        /// still gets 3, not the freed position 1, so positions are not reused from a deleted
        /// property.
        /// </summary>
        [Test]
        public void TestCreateDMPropertyOrdinalPosition_SaveAndDeleteFirstAddOne_ShouldHaveNextNumber()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMProperty prop1 = TestUtilsDMProperty.SetDMPropTOValidValues(dmClass.CreateDMProp());
            DMProperty prop2 = TestUtilsDMProperty.SetDMPropTOValidValues(dmClass.CreateDMProp());
            dmClass.CreateObjectIdentity(prop2);
            dmClass.Save();
            Assert.AreEqual(1, prop1.OrdinalPosition);
            Assert.AreEqual(2, prop2.OrdinalPosition);
            Assert.IsFalse(prop2.Status.IsNew);

            ////---------------Execute Test ----------------------
            prop1.MarkForDelete();
            DMProperty newProp = dmClass.CreateDMProp();

            ////---------------Test Result -----------------------
            Assert.AreEqual(3, newProp.OrdinalPosition);
            Assert.IsTrue(newProp.Status.IsNew);
        }

        /// <summary>
        /// A class is round-tripped through BinaryFormatter and the copy must still number new
        /// properties 1 and 2.
        /// </summary>
        [Test]
        public void TestCreate_Serialise_Desrialise_DMPropertyOrdinalPositionIsSet()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();

            // BinaryFormatter writes into a MemoryStream so the class can be read back in the same
            // test.
            IFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, dmClass);

            // Serialize leaves the stream position at the end, so it is rewound before Deserialize
            // reads from the start.
            stream.Seek(0, SeekOrigin.Begin);
            // Loaded objects are cleared from the BusinessObjectManager between serialising and
            // deserialising, so the original instance is no longer registered when the copy is
            // created.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            dmClass = (DMClass)formatter.Deserialize(stream);

            ////---------------Execute Test ----------------------
            DMProperty newProp = dmClass.CreateDMProp();
            DMProperty newProp2 = dmClass.CreateDMProp();

            ////---------------Test Result -----------------------
            Assert.AreEqual(1, newProp.OrdinalPosition);
            Assert.AreEqual(2, newProp2.OrdinalPosition);
        }

        /// <summary>
        /// Creating through the Properties relationship collection gives the same 1, 2 numbering as
        /// CreateDMProp.
        /// </summary>
        [Test]
        public void TestCreateDMProperty_ViaRelationship_OrdinalPosition_NextAvailable()
        {
            //------------Setup Test Pack ---------------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();

            //------------Execute Test ------------------------------
            DMProperty dmProp1 = dmClass.Properties.CreateBusinessObject();
            DMProperty dmProp2 = dmClass.Properties.CreateBusinessObject();

            //------------Test Result -------------------------------
            Assert.AreEqual(1, dmProp1.OrdinalPosition);
            Assert.AreEqual(2, dmProp2.OrdinalPosition);
        }

        #endregion

        #region Object Identity

        /// <summary>
        /// On a class built with its constructor, CreateObjectIdentity with no arguments links both
        /// ways: the class points to the identity and the identity's Class points back.
        /// </summary>
        [Test]
        public void TestCreateObjectIdentity()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // The class is constructed directly rather than through a TestUtils helper.
            DMClass dmDMClass = new DMClass();
            ////---------------Assert Precondition----------------

            ////---------------Execute Test ----------------------
            DMObjectIdentity DMObjectIdentity = dmDMClass.CreateObjectIdentity();

            ////---------------Test Result -----------------------
            Assert.AreSame(dmDMClass.ObjectIdentity, DMObjectIdentity);
            Assert.AreSame(DMObjectIdentity.Class, dmDMClass);
        }

        /// <summary>
        /// Passing a property to CreateObjectIdentity also links that property to the same identity
        /// instance, giving a property count of 1.
        /// </summary>
        [Test]
        public void TestCreateObjectIdentity_OneProperty()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmDMClass = new DMClass();
            // The property returned here is already attached to dmDMClass, which the next
            // assertion confirms before the identity is created.
            DMProperty dmProp = CreateDmProperty(dmDMClass);
            Assert.AreSame(dmDMClass, dmProp.Class);

            ////---------------Execute Test ----------------------
            DMObjectIdentity DMObjectIdentity = dmDMClass.CreateObjectIdentity(dmProp);

            ////---------------Test Result -----------------------
            Assert.AreSame(dmDMClass.ObjectIdentity, DMObjectIdentity);
            Assert.AreSame(DMObjectIdentity.Class, dmDMClass);
            // The property's own ObjectIdentity must be the class's identity, so the link runs
            // from the property side too.
            Assert.AreSame(dmDMClass.ObjectIdentity, dmProp.ObjectIdentity);
            Assert.AreSame(DMObjectIdentity, dmProp.ObjectIdentity);
            Assert.AreEqual(1, DMObjectIdentity.Properties.Count);
        }

        /// <summary>
        /// The same as the one-property case, but the property's type is set to System.Guid through
        /// its assembly and type name before the identity is built.
        /// </summary>
        [Test]
        public void TestCreateObjectIdentity_OneProperty_GuidProp()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmDMClass = new DMClass();
            DMPropertyType propType = TestUtilsShared.CreateUnsavedValidPropertyTypeInfo();
            // The type is described by assembly name and type name strings rather than by a Type
            // object.
            propType.AssemblyName = "System";
            propType.PropertyTypeName = "Guid";
            DMProperty dmProp = CreateDmProperty(dmDMClass);
            dmProp.PropertyType = propType;
            Assert.AreSame(dmDMClass, dmProp.Class);

            ////---------------Execute Test ----------------------
            DMObjectIdentity DMObjectIdentity = dmDMClass.CreateObjectIdentity(dmProp);

            ////---------------Test Result -----------------------
            Assert.AreSame(dmDMClass.ObjectIdentity, DMObjectIdentity);
            Assert.AreSame(DMObjectIdentity.Class, dmDMClass);
            Assert.AreSame(dmDMClass.ObjectIdentity, dmProp.ObjectIdentity);
            Assert.AreSame(DMObjectIdentity, dmProp.ObjectIdentity);
            Assert.AreEqual(1, DMObjectIdentity.Properties.Count);
        }

        #endregion

        #region Set ObjectIdentity

        /// <summary>
        /// SetObjectIdentity on a class with no identity builds one from exactly the properties in
        /// the list, leaving the other properties out.
        /// </summary>
        [Test]
        public void Test_SetObjectIdentity_FromNull_SetsObjectIdentityWithSelectedProperties()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            // Three properties are created and only the middle one goes into the list, so a count
            // of 1 shows that the unselected ones were excluded.
            TestUtilsShared.CreateUnsavedValidDMProperty(dmClass); //unselected prop
            DMProperty selectedDMProperty = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass); //selected prop
            TestUtilsShared.CreateUnsavedValidDMProperty(dmClass); //unselected prop
            var objectIdProps = new List<DMProperty> { selectedDMProperty };

            ////---------------Assert Precondition----------------
            Assert.IsNull(dmClass.ObjectIdentity);

            ////---------------Execute Test ----------------------
            dmClass.SetObjectIdentity(objectIdProps);

            ////---------------Test Result -----------------------
            Assert.IsNotNull(dmClass.ObjectIdentity);
            DMObjectIdentity dmObjectIdentity = dmClass.ObjectIdentity;
            Assert.AreEqual(1, dmObjectIdentity.Properties.Count);
            // The selected property must be the first entry in the identity's Properties
            // collection.
            Assert.AreSame(selectedDMProperty, dmObjectIdentity.Properties[0]);
            Assert.IsNotNull(selectedDMProperty.ObjectIdentity);
            Assert.IsTrue(selectedDMProperty.IsPartOfObjectIdentity);
            // IsObjectID is nullable: it is first checked for a value, then that value is read.
            Assert.IsNotNull(dmObjectIdentity.IsObjectID);
            Assert.IsTrue(dmObjectIdentity.IsObjectID.Value);
        }

        /// <summary>
        /// With two selected properties out of three, the identity holds both, and the count of 2
        /// shows the unselected one was left out.
        /// </summary>
        [Test]
        public void Test_SetObjectIdentity_FromNull_SetsObjectIdentityWithTwoSelectedProperties()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            TestUtilsShared.CreateUnsavedValidDMProperty(dmClass); //unselected prop
            DMProperty selectedDMProperty1 = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass); //selected prop
            DMProperty selectedDMProperty2 = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass); //selected prop
            var objectIdProps = new List<DMProperty> { selectedDMProperty1, selectedDMProperty2 };

            ////---------------Assert Precondition----------------
            Assert.IsNull(dmClass.ObjectIdentity);
            // This confirms all three properties belong to the class before the identity is set,
            // so the count of 2 below is a real selection.
            Assert.AreEqual(3, dmClass.Properties.Count);

            ////---------------Execute Test ----------------------
            dmClass.SetObjectIdentity(objectIdProps);

            ////---------------Test Result -----------------------
            DMObjectIdentity dmObjectIdentity = dmClass.ObjectIdentity;
            Assert.IsNotNull(dmObjectIdentity);
            var objectIDProperties = dmObjectIdentity.Properties;
            Assert.AreEqual(2, objectIDProperties.Count);
            Assert.IsTrue(objectIDProperties.Contains(selectedDMProperty1));
            Assert.IsTrue(objectIDProperties.Contains(selectedDMProperty2));
            Assert.IsTrue(selectedDMProperty1.IsPartOfObjectIdentity);
            Assert.IsNotNull(dmObjectIdentity.IsObjectID);
        }

        /// <summary>
        /// The same two-property setup as above, followed by a save of the class. The saved
        /// identity keeps both properties, and IsObjectID has a value that is false.
        /// </summary>
        [Test]
        public void Test_SetObjectIdentity_FromNull_SetsObjectIdentityWithTwoSelectedProperties_SaveObject()
        {
            ////---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMClass dmClass = TestUtilsShared.CreateUnsavedValidDMClass();
            TestUtilsShared.CreateUnsavedValidDMProperty(dmClass); //unselected prop
            DMProperty selectedDMProperty1 = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass); //selected prop
            DMProperty selectedDMProperty2 = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass); //selected prop
            var objectIdProps = new List<DMProperty> { selectedDMProperty1, selectedDMProperty2 };

            ////---------------Assert Precondition----------------
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(3, dmClass.Properties.Count);

            ////---------------Execute Test ----------------------
            dmClass.SetObjectIdentity(objectIdProps);
            // Saving comes straight after SetObjectIdentity, with no other change in between.
            dmClass.Save();

            ////---------------Test Result -----------------------
            DMObjectIdentity dmObjectIdentity = dmClass.ObjectIdentity;
            Assert.IsNotNull(dmObjectIdentity);
            var objectIDProperties = dmObjectIdentity.Properties;
            Assert.AreEqual(2, objectIDProperties.Count);
            Assert.IsTrue(objectIDProperties.Contains(selectedDMProperty1));
            Assert.IsTrue(objectIDProperties.Contains(selectedDMProperty2));
            Assert.IsTrue(selectedDMProperty1.IsPartOfObjectIdentity);
            Assert.IsNotNull(dmObjectIdentity.IsObjectID);
            // After the save with two identity properties, IsObjectID reads false, while the
            // unsaved one-property test above expects true.
            Assert.IsFalse(dmObjectIdentity.IsObjectID.Value);
        }

        #endregion
    }
}
