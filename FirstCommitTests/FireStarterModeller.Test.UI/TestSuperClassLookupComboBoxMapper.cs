/*
 * Tests SuperClassLookupComboBoxMapper, the control mapper that binds a ComboBoxWin to the
 * SuperClassID property of a DMInheritanceRelationship. The construction tests check that the
 * mapper keeps the control, property name, read-only flag and control factory it was given. The
 * lookup tests save DMClass objects into a fresh in-memory store, assign a relationship as the
 * business object and count LookupList entries. They show that the relationship's sub class, and
 * classes that inherit from that sub class, are left out of the list. Setting the business object
 * to null leaves the previous list in place. Per-test setup swaps in a new data accessor and
 * clears loaded objects, so class counts start from zero in every test.
 */
using System;
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using NUnit.Framework;

namespace FireStarterModeller.Test.UI
{
    [TestFixture]
    public class TestSuperClassLookupComboBoxMapper
    {
        /// <summary>
        /// Runs before each test so the saved classes from one test never show up in another test's
        /// lookup counts.
        /// </summary>
        [SetUp]
        public void Setup()
        {
            // A new in-memory accessor gives each test an empty store for DMClass objects to be
            // saved into.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // Loaded objects are cleared so the object manager holds no business objects from
            // earlier tests.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            BusinessObjectManager.Instance.ClearLoadedObjects();
            // Called after the cache is cleared so objects from earlier tests are collected before
            // UI setup runs.
            TestUtilsDomain.WaitForGC();
            UITestUtils.SetupTest();
        }


        /// <summary>
        /// One-time UI setup shared by all tests in the fixture.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Also registers the factory globally, so code reading GlobalUIRegistry.ControlFactory
        /// uses the same factory the mapper receives.
        /// </summary>
        private static IControlFactory GetControlFactory()
        {
            var controlFactory = new ControlFactoryWin();
            GlobalUIRegistry.ControlFactory = controlFactory;
            return controlFactory;
        }

        [Test]
        public void Test_Construct()
        {
            //---------------Set up test pack-------------------
            var controlFactory = GetControlFactory();
            var comboBoxWin = new ComboBoxWin();
            // A random name shows the mapper stores whatever name it is given rather than
            // requiring a real property.
            string propertyName = TestUtilsShared.GetRandomString();
            //---------------Execute Test ----------------------
            var classRelationshipSubClassMapper =
                new SuperClassLookupComboBoxMapper(comboBoxWin, propertyName, false, controlFactory);
            //---------------Test Result -----------------------
            Assert.IsInstanceOf(typeof(IControlMapper), classRelationshipSubClassMapper);
            // The mapper must wrap the exact combo box instance passed in.
            Assert.AreSame(comboBoxWin, classRelationshipSubClassMapper.Control);
            Assert.AreEqual(propertyName, classRelationshipSubClassMapper.PropertyName);
            Assert.AreEqual(false, classRelationshipSubClassMapper.IsReadOnly);
            Assert.AreEqual(controlFactory, classRelationshipSubClassMapper.ControlFactory);
            // The same reference is read through a second variable, so the following checks repeat
            // the ones above on that reference.
            var lookupComboBoxMapper = classRelationshipSubClassMapper;
            Assert.IsNotNull(lookupComboBoxMapper);
            Assert.AreSame(comboBoxWin, lookupComboBoxMapper.Control);
            Assert.AreEqual(propertyName, lookupComboBoxMapper.PropertyName);
            Assert.AreEqual(false, lookupComboBoxMapper.IsReadOnly);
            Assert.AreEqual(controlFactory, lookupComboBoxMapper.ControlFactory);
            // ErrorProvider is compared on the same object, so the values are equal by identity.
            Assert.AreEqual(lookupComboBoxMapper.ErrorProvider, classRelationshipSubClassMapper.ErrorProvider);
        }

        [Test]
        public void Test_Construct_ReadOnly()
        {
            //---------------Set up test pack-------------------
            var controlFactory = GetControlFactory();
            var comboBoxWin = new ComboBoxWin();
            string propertyName = TestUtilsShared.GetRandomString();
            //---------------Execute Test ----------------------
            var classRelationshipSubClassMapper = new SuperClassLookupComboBoxMapper(comboBoxWin, propertyName, true, controlFactory);
            //---------------Test Result -----------------------
            Assert.IsInstanceOf(typeof(IControlMapper), classRelationshipSubClassMapper);
            // The third constructor argument becomes IsReadOnly; true here, false in the previous
            // test.
            Assert.AreEqual(true, classRelationshipSubClassMapper.IsReadOnly);
            var lookupComboBoxMapper = classRelationshipSubClassMapper;
            Assert.IsNotNull(lookupComboBoxMapper);
            Assert.AreEqual(true, lookupComboBoxMapper.IsReadOnly);
        }

        [Test]
        public void Test_SetBusinessObject()
        {
            //---------------Set up test pack-------------------
            var subClassLookupComboBoxMapper = CreateSuperClassLookupComboBoxMapper("SuperClassID");
            // A new mapper starts with no business object.
            Assert.IsNull(subClassLookupComboBoxMapper.BusinessObject);
            // An unsaved, empty relationship is enough for the setter; no classes exist in the
            // store here.
            var classRelationship = new DMInheritanceRelationship();
            //---------------Execute Test ----------------------
            subClassLookupComboBoxMapper.BusinessObject = classRelationship;
            //---------------Test Result -----------------------
            Assert.AreSame(classRelationship, subClassLookupComboBoxMapper.BusinessObject);
        }

        [Test]
        public void Test_WhenBusinessObjectSet_ShouldExcludeSelf()
        {
            //-------------Setup Test Pack ------------------
            var classRelationship = new DMInheritanceRelationship();
            // Three saved classes exist in the store: the relationship's sub class plus two
            // others.
            var classSubClass = TestUtilsDMClass.CreateSavedDMClass();
            classRelationship.SubClass = classSubClass;
            var parentClass = TestUtilsDMClass.CreateSavedDMClass();
            var anotherClass = TestUtilsDMClass.CreateSavedDMClass();
            var controlFactory = GetControlFactory();
            var comboBoxWin = new ComboBoxWin();
            // The mapper is created before the business object is set; the lookup list is built
            // against that object.
            var subClassLookupComboBoxMapper = new SuperClassLookupComboBoxMapper(comboBoxWin, "SuperClassID", true, controlFactory);
            Assert.IsNull(subClassLookupComboBoxMapper.BusinessObject);

            //-------------Execute test ---------------------
            subClassLookupComboBoxMapper.BusinessObject = classRelationship;

            //-------------Test Result ----------------------
            Assert.AreSame(classRelationship, subClassLookupComboBoxMapper.BusinessObject);
            // Of the 3 saved classes, the sub class itself is left out, so 3 − 1 = 2 candidates
            // remain as possible super classes.
            Assert.AreEqual(2, subClassLookupComboBoxMapper.LookupList.Count);
        }

        [Test]
        public void Test_WhenBusinessObjectSet_ShouldExcludeSelfAndSubClasses()
        {
            //-------------Setup Test Pack ------------------
            var classRelationship = new DMInheritanceRelationship();
            // Five saved classes in all: this sub class, its super class, the child class, and two
            // unrelated ones.
            var classSubClass = TestUtilsDMClass.CreateSavedDMClass();
            classRelationship.SubClass = classSubClass;
            classRelationship.SuperClass = TestUtilsDMClass.CreateSavedDMClass();

            var childrelationship = new DMInheritanceRelationship();
            var childClass = TestUtilsDMClass.CreateSavedDMClass();
            childrelationship.SubClass = childClass;
            // childClass inherits from classSubClass, so it is a descendant of the relationship's
            // sub class and must not be offered as its super class.
            childrelationship.SuperClass = classSubClass;

            var parentClass = TestUtilsDMClass.CreateSavedDMClass();
            var anotherClass = TestUtilsDMClass.CreateSavedDMClass();
            var controlFactory = GetControlFactory();
            var comboBoxWin = new ComboBoxWin();
            classRelationship.ClassDef.PropDefcol["SuperClassID"].LookupList.TimeOut = 0;
            var subClassLookupComboBoxMapper = new SuperClassLookupComboBoxMapper(comboBoxWin, "SuperClassID", true, controlFactory);
            Assert.IsNull(subClassLookupComboBoxMapper.BusinessObject);
            // Confirms classSubClass has one sub-class relationship, so the mapper has a
            // descendant to exclude.
            Assert.AreEqual(1, classSubClass.SubClassRelationships.Count);

            //-------------Execute test ---------------------
            subClassLookupComboBoxMapper.BusinessObject = classRelationship;

            //-------------Test Result ----------------------
            Assert.AreSame(classRelationship, subClassLookupComboBoxMapper.BusinessObject);
            // 5 saved classes minus the sub class and its child leaves 3: the current super class
            // and the two unrelated classes.
            Assert.AreEqual(3, subClassLookupComboBoxMapper.LookupList.Count);
        }

        [Test]
        public void Test_WhenBusinessObjectNull_ShouldNotRaiseError()
        {
            //-------------Setup Test Pack ------------------
            var controlFactory = GetControlFactory();
            var comboBoxWin = new ComboBoxWin();
            var subClassLookupComboBoxMapper = new SuperClassLookupComboBoxMapper(comboBoxWin, "SuperClassID", true, controlFactory);
            // No classes exist and no object was ever set; assigning null must simply yield an
            // empty list.
            Assert.IsNull(subClassLookupComboBoxMapper.BusinessObject);
            //-------------Execute test ---------------------
            subClassLookupComboBoxMapper.BusinessObject = null;
            //-------------Test Result ----------------------
            Assert.AreEqual(0, subClassLookupComboBoxMapper.LookupList.Count);
        }

        [Test]
        public void Test_WhenBusinessObjectNull_ShouldNotClearList()
        {
            //-------------Setup Test Pack ------------------
            TestUtilsDMClass.CreateSavedDMClass();
            TestUtilsDMClass.CreateSavedDMClass();
            var controlFactory = GetControlFactory();
            var comboBoxWin = new ComboBoxWin();
            var subClassLookupComboBoxMapper = new SuperClassLookupComboBoxMapper(comboBoxWin, "SuperClassID", true, controlFactory);
            var classRelationship = new DMInheritanceRelationship();
            classRelationship.SubClass = TestUtilsDMClass.CreateSavedDMClass();
            // Setting the relationship fills the list with the 2 classes other than its sub class.
            subClassLookupComboBoxMapper.BusinessObject = classRelationship;
            //---------------Assert Precondition----------------
            Assert.AreEqual(2, subClassLookupComboBoxMapper.LookupList.Count);
            //---------------Execute Test ----------------------
            subClassLookupComboBoxMapper.BusinessObject = null;
            //---------------Test Result -----------------------
            Assert.AreEqual(2, subClassLookupComboBoxMapper.LookupList.Count);
        }

        /// <summary>
        /// Same check as the earlier business-object test; only the reference stored by the setter
        /// is verified.
        /// </summary>
        [Test]
        public void Test_SetBusinessObject_OnInternalLookupComboBoxMapper()
        {
            //---------------Set up test pack-------------------
            var subClassLookupComboBoxMapper = CreateSuperClassLookupComboBoxMapper("SuperClassID");
            Assert.IsNull(subClassLookupComboBoxMapper.BusinessObject);
            var classRelationship = new DMInheritanceRelationship();
            //---------------Execute Test ----------------------
            subClassLookupComboBoxMapper.BusinessObject = classRelationship;
            //---------------Test Result -----------------------
            Assert.AreSame(classRelationship, subClassLookupComboBoxMapper.BusinessObject);
        }

        [Test]
        public void Test_WhenSubClassInInheritanceRelationship_ShouldNotRaiseError()
        {
            //-------------Setup Test Pack ------------------
            var subClassLookupComboBoxMapper = CreateSuperClassLookupComboBoxMapper("SuperClassID");
            // Saving a property also gives a saved owning class, which becomes parentClass.
            var dmProperty = TestUtilsShared.CreateSavedDMProperty();
            var parentClass = (DMClass)dmProperty.Class;

            var classRelationship1 = new DMInheritanceRelationship();
            // The sub class is saved into the same assembly as parentClass.
            var classRelationshipSubClass = TestUtilsShared.CreateSavedDMClass(parentClass.Assembly);
            classRelationship1.SubClass = classRelationshipSubClass;
            classRelationship1.SuperClass = parentClass;
            // The discriminator names the parent's property, as an inheritance relationship would
            // use it.
            classRelationship1.Discriminator = dmProperty.PropertyName;
    
            var classRelationship2 = new DMInheritanceRelationship();
            // A relationship with no sub class but a super class set must not break the exclusion
            // walk when classRelationship1 is bound.
            classRelationship2.SubClass = null;
            classRelationship2.SuperClass = classRelationshipSubClass;
            // A third saved class in the same assembly; it is neither the sub class nor a
            // descendant, so it should appear in the list.
            TestUtilsShared.CreateSavedDMClass(parentClass.Assembly);

            // Confirms the null sub class survived, so the relationship is still in that edge
            // state.
            Assert.IsNull(classRelationship2.SubClass);

            //-------------Execute test ---------------------
            subClassLookupComboBoxMapper.BusinessObject = classRelationship1;

            //-------------Test Result ----------------------
            Assert.AreEqual(2, subClassLookupComboBoxMapper.LookupList.Count, "The parent class and additional classes are available");
        }

        /// <summary>
        /// Builds a read-only mapper over a new combo box for the given property, using the
        /// globally registered Windows factory.
        /// </summary>
        private static SuperClassLookupComboBoxMapper CreateSuperClassLookupComboBoxMapper(string propertyName)
        {
            var controlFactory = GetControlFactory();
            var comboBoxWin = new ComboBoxWin();
            var subClassLookupComboBoxMapper = new SuperClassLookupComboBoxMapper(comboBoxWin, propertyName, true, controlFactory);
            return subClassLookupComboBoxMapper;
        }
    }
}
