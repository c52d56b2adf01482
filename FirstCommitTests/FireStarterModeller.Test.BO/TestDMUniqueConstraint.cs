/*
 * Exercises the DMUniqueConstraint business object through NUnit. It covers the ToString fallbacks
 * and the save, update, load and delete lifecycle run through Habanero's broker and object
 * manager. It also covers the validation rules that block saving, the HasProperty and
 * AreAllPropertiesEqual membership checks, and the IModelElement and IModelKey views of the same
 * object. Test objects come from the TestUtilsShared and TestUtilsDMUniqueConstraint factories,
 * and per-test setup and teardown are handed to TestBase. The class is partial: its other part
 * reads _ignoreList to skip chosen tests, while the tests in this part never consult it.
 */
using System;
using System.Collections.Generic;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Smooth;
using Habanero.Testability;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// This is a test class for DMUniqueConstraintTest and is intended
    /// to contain all DMUniqueConstraintTest Unit Tests
    /// </summary>
    [TestFixture]
    public partial class TestDMUniqueConstraint : FireStarterModeller.Test.TestBase
    {
        /// <summary>
        /// Maps a test method name to the reason that test should be skipped.
        /// CheckIfTestShouldBeIgnored, in the other part of this class, looks up the calling test's
        /// name here. The dictionary starts empty, so a test is skipped only when an entry is added
        /// under its exact method name.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();



        /// <summary>
        ///Performs the standard setup prior to each unit test
        ///</summary>
        [SetUp]
        public override void SetupTest()
        {
            // Adds nothing beyond TestBase's per-test setup. NUnit runs this before every test
            // because of the SetUp attribute, so any extra per-test preparation for this fixture
            // belongs after this call.
            base.SetupTest();
        }
       /// <summary>
        /// Performs fixture set up which will be run before all tests
        ///</summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // TestBase's one-time fixture setup runs before this fixture replaces the global
            // exception notifier.
            base.SetupFixture();
            // With RethrowingExceptionNotifier installed, errors handed to the global UI notifier
            // surface in the test as exceptions and fail it where they occur.
            GlobalRegistry.UIExceptionNotifier= new RethrowingExceptionNotifier();
        }

        /// <summary>
        /// Performs the standard tear down after each unit test
        ///</summary>
        [TearDown]
        public override void TearDownTest()
        {
            // Hands per-test cleanup to TestBase; NUnit calls this after every test, failed ones
            // included.
            base.TearDownTest();
        }


        /// <summary>
        /// A test for ToString
        ///</summary>
        [Test]
        public void Test_ToString()
        {
            // The factory yields a constraint that already has a name, as the next assertion
            // confirms, so ToString should return exactly that name.
            DMUniqueConstraint uniqueConstraintInfo = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            Assert.IsFalse(string.IsNullOrEmpty(uniqueConstraintInfo.UniqueConstraintName), "UniqueConstraintName Should not be null");
            string toString = uniqueConstraintInfo.ToString();
            Assert.AreEqual(uniqueConstraintInfo.UniqueConstraintName, toString);
        }
        /// <summary>
        /// A test for ToString
        ///</summary>
        [Test]
        public void Test_ToString_UniqueConstraintNameNull()
        {
            DMUniqueConstraint uniqueConstraintInfo = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            // Clearing the name forces ToString onto its first fallback: the string form of
            // UniqueConstraintID, which a constraint already holds from construction.
            uniqueConstraintInfo.UniqueConstraintName = null;
            Assert.IsTrue(string.IsNullOrEmpty(uniqueConstraintInfo.UniqueConstraintName), "UniqueConstraintName Should be null");
            string toString = uniqueConstraintInfo.ToString();
            Assert.AreEqual(uniqueConstraintInfo.UniqueConstraintID.ToString(), toString);
        }
        /// <summary>
        /// A test for ToString
        ///</summary>
        [Test]
        public void Test_ToString_UniqueConstraintNameNull_UniqueConstraintIDNull()
        {
            DMUniqueConstraint uniqueConstraintInfo = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            uniqueConstraintInfo.UniqueConstraintName = null;
            // With both the name and the ID cleared, ToString has neither value to show and
            // returns the fixed placeholder text checked below.
            uniqueConstraintInfo.UniqueConstraintID = null;
            Assert.IsTrue(string.IsNullOrEmpty(uniqueConstraintInfo.UniqueConstraintName), "UniqueConstraintName Should be null");
            Assert.IsNull(uniqueConstraintInfo.UniqueConstraintID);
            string toString = uniqueConstraintInfo.ToString();
            Assert.AreEqual("-unnamed UniqueConstraint-", toString);
        }
        /// <summary>
        /// A test for UniqueConstraintInfo Constructor
        ///</summary>
        [Test]
        public void Test_InsertNewUniqueConstraintInfo()
        {
            // Saving a valid unsaved constraint moves it out of the new state: IsNew is true
            // before Save and false after it.
            DMUniqueConstraint target = TestUtilsShared.CreateUnsavedValidUniqueConstraintInfo();
            Assert.IsTrue(target.Status.IsNew);
            target.Save();
            Assert.IsFalse(target.Status.IsNew);
        }
        /// <summary>
        /// A test for UniqueConstraintInfo Constructor
        ///</summary>
        [Test]
        public void Test_InsertNewUniqueConstraintInfo_Invalid()
        {
            // A constraint made by the bare constructor has no class and no name, so Save must
            // fail validation. Its other compulsory fields receive defaults on construction, so
            // they are not among the reported errors.
            DMUniqueConstraint target = new DMUniqueConstraint();
            Assert.IsTrue(target.Status.IsNew);
            try
            {
                target.Save();
                // Reached only if Save did not throw.
                Assert.Fail("expected Err");
            }
            catch (BusObjectInAnInvalidStateException bo)
            {
                // Both missing fields are reported in one exception, so both phrases are checked
                // against the same message text.
                StringAssert.Contains(("Class ID' is a compulsory field and has no value"), bo.Message);
                StringAssert.Contains(("Unique Constraint Name' is a compulsory field and has no value"), bo.Message);
            }
            // The failed save leaves the object's status unchanged; it is still new.
            Assert.IsTrue(target.Status.IsNew);
        }

        /// <summary>
        /// A test for UniqueConstraintInfo Constructor
        ///</summary>
        [Test]
        public void Test_DeleteUniqueConstraintInfo()
        {
            // Starts from a persisted constraint, and IsDeletable must agree before the delete is
            // attempted.
            DMUniqueConstraint target = TestUtilsShared.CreateSavedUniqueConstraintInfo();
            Assert.IsFalse(target.Status.IsNew);
            string errorMessage;
            Assert.IsTrue(target.IsDeletable(out errorMessage));
            target.MarkForDelete();
            target.Save();
            // After the delete is saved, the object reports both new and deleted, so both flags
            // are checked rather than IsNew alone.
            Assert.IsTrue(target.Status.IsNew);
            Assert.IsTrue(target.Status.IsDeleted);
        }

        /// <summary>
        /// A test for UniqueConstraintInfo Constructor
        ///</summary>
        [Test]
        public void Test_UpdateUniqueConstraintInfo()
        {
            DMUniqueConstraint target = TestUtilsShared.CreateSavedUniqueConstraintInfo();
            Assert.IsFalse(target.Status.IsNew);
            string errorMessage;
            // IsEditable guards the update; the error message it returns is not examined.
            Assert.IsTrue(target.IsEditable(out errorMessage));
            // Every editable field is changed, including a new random name, before one Save writes
            // them all. The test only confirms that the object stays persisted afterwards.
            target.IgnoreIfNull = false;
            target.Generated = true;
            target.Message = TestUtilsShared.GetRandomString();
            target.UniqueConstraintName = TestUtilsShared.GetRandomString();
            target.Save();
            Assert.IsFalse(target.Status.IsNew);
        }

        /// <summary>
        /// A test for LoadByBOID 
        ///</summary>
        [Test]
        public void Test_LoadUniqueConstraintInfo()
        {
            DMUniqueConstraint target = TestUtilsShared.CreateSavedUniqueConstraintInfo();
            // Clearing the object manager's loaded objects means the lookup below cannot hand back
            // the instance already in memory, so the load path itself is exercised.
            BusinessObjectManager.Instance.ClearLoadedObjects();

            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            DMUniqueConstraint actual = Broker.GetBusinessObject<DMUniqueConstraint>(target.ID);

            //---------------Test Result -----------------------
            Assert.IsFalse(actual.Status.IsNew);
            // The comparison is by ID, because the loaded object is a separate instance from
            // target.
            Assert.AreEqual(actual.ID, target.ID);
        }

        /// <summary>
        /// Checks that a property saved against the constraint shows up in the constraint's
        /// UniqueConstraintProperties collection.
        /// </summary>
        [Test]
        public void Test_GetKeyProperties()
        {
            DMUniqueConstraint target = TestUtilsShared.CreateSavedUniqueConstraintInfo();
            DMUniqueConstraintProperty expectedProperty = TestUtilsShared.CreateSavedUniqueConstraintPropertyInfo(target);
            // The loaded-object cache is cleared after both objects are saved, yet the still-held
            // target instance is asked for its collection afterwards.
            BusinessObjectManager.Instance.ClearLoadedObjects();

            //---------------Assert Precondition----------------
            Assert.IsFalse(target.Status.IsNew);
            Assert.AreEqual(1, target.UniqueConstraintProperties.Count);
            DMUniqueConstraintProperty actualProperty = target.UniqueConstraintProperties[0];
            //---------------Execute Test ----------------------
            Assert.AreEqual(expectedProperty.ID, actualProperty.ID);
            //---------------Test Result -----------------------
        }

        /// <summary>
        /// A unique constraint whose property set equals the class's primary key is rejected at
        /// save time.
        /// </summary>
        [Test]
        public void Test_UniqueConstraint_WithSamePropertyAsPrimaryKey_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            DMObjectIdentity idKey = TestUtilsShared.CreateUnsavedValidObjectIdentityInfo();
            // The identity's class is the class whose primary key the constraint will duplicate.
            DMClass dmClass = idKey.Class;
            // Creating the constraint through the class's UniqueConstraints collection links it to
            // that class without setting ClassID by hand.
            DMUniqueConstraint constraint = dmClass.UniqueConstraints.CreateBusinessObject();
            constraint.UniqueConstraintName = TestUtilsShared.GetRandomString();
            // The identity holds exactly one property, so adding that same property to the
            // constraint makes the two property sets identical.
            Assert.AreEqual(1, idKey.Properties.Count);
            DMProperty propertyInfo = idKey.Properties[0];
            //---------------Assert PreConditions---------------
            
            //---------------Execute Test ----------------------
            constraint.AddPropertyInfo(propertyInfo);
            try
            {
                constraint.Save();
                Assert.Fail("expected Err");
            }
            //---------------Test Result -----------------------
            catch (BusObjectInAnInvalidStateException bo)
            {
                // The expected message embeds the class through its ToString, so the text follows
                // however DMClass formats itself.
                StringAssert.Contains(@"You cannot have a unique constraint for the entity '" + dmClass + "' with the same properties as the primary key",bo.Message);
            }
        }

        /// <summary>
        /// A constraint holding the primary key property plus one more is accepted; only an
        /// identical property set is refused.
        /// </summary>
        [Test]
        public void Test_UniqueConstraint_WithDiffPropertiesAsPrimaryKey_ShouldNotRaiseError()
        {
            //---------------Set up test pack-------------------
            DMObjectIdentity idKey = TestUtilsShared.CreateUnsavedValidObjectIdentityInfo();
            DMClass dmClass = idKey.Class;
            // A second, non-key property on the same class, created unsaved.
            DMProperty propertyInfo = TestUtilsShared.CreateUnsavedValidDMProperty(dmClass);
            DMUniqueConstraint uniqueConstraint = dmClass.UniqueConstraints.CreateBusinessObject();
            uniqueConstraint.UniqueConstraintName = TestUtilsShared.GetRandomString();
            Assert.AreEqual(1, idKey.Properties.Count);
            Assert.IsTrue(uniqueConstraint.Status.IsNew);
            DMProperty idProperty = idKey.Properties[0];

            //---------------Assert PreConditions---------------

            //---------------Execute Test ----------------------
            uniqueConstraint.AddPropertyInfo(idProperty);
            // The second property makes the constraint's set larger than the key's single
            // property, so the duplicate-key rule no longer applies and Save succeeds.
            uniqueConstraint.AddPropertyInfo(propertyInfo);
            uniqueConstraint.Save();
            
            //---------------Test Result -----------------------
            Assert.IsFalse(uniqueConstraint.Status.IsNew);
        }

        /// <summary>
        /// Adding the same DMProperty instance twice throws at the second AddPropertyInfo call,
        /// before any save.
        /// </summary>
        [Test]
        public void Test_CannotHaveSamePropTwice()
        {
            //---------------Set up test pack-------------------
            DMClass aClass = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty prop = aClass.Properties[0];
            DMUniqueConstraint uc = aClass.UniqueConstraints.CreateBusinessObject();
            uc.UniqueConstraintName = TestUtilsShared.GetRandomString();
            uc.AddPropertyInfo(prop);
            // One link exists after the first add, so the failure below comes from the duplicate
            // and not from an empty constraint.
            Assert.AreEqual(1, uc.UniqueConstraintProperties.Count);
            try
            {
                //---------------Execute Test ----------------------
                uc.AddPropertyInfo(prop);
                Assert.Fail("expected Err");
            }
                //---------------Test Result -----------------------
            catch (Exception ex)
            {
                // The message speaks of an alternate key and names both the property and the
                // class's ClassNameBO. Any exception type is accepted.
                StringAssert.Contains(string.Format("A property with name '{0}' could not be added to the Alternate Key Info for the business object '{1}' since it already exists in the business object alternate key", prop.PropertyName, aClass.ClassNameBO), ex.Message);
            }
        }

        /// <summary>
        /// HasProperty on a one-property constraint returns true for that property. Properties and
        /// UniqueConstraintProperties both count one, so each add creates exactly one link.
        /// </summary>
        [Test]
        public void Test_HasProperty_WhenOnePropMatches_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass aClass = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty prop = aClass.Properties[0];
            DMUniqueConstraint uc = aClass.UniqueConstraints.CreateBusinessObject();
            uc.UniqueConstraintName = TestUtilsShared.GetRandomString();
            uc.AddPropertyInfo(prop);
            Assert.AreEqual(1, uc.Properties.Count);
            Assert.AreEqual(1, uc.UniqueConstraintProperties.Count);
            //---------------Execute Test ----------------------
            bool result = uc.HasProperty(prop);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        [Test]
        public void Test_HasProperty_When_TwoPropsOneMatches_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass aClass = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty prop = aClass.Properties[0];
            DMUniqueConstraint uc = aClass.UniqueConstraints.CreateBusinessObject();
            uc.UniqueConstraintName = TestUtilsShared.GetRandomString();
            // A fresh property created through the class's collection goes in first, so the match
            // has to be found in the second position, not just the first.
            uc.AddPropertyInfo(aClass.Properties.CreateBusinessObject());
            uc.AddPropertyInfo(prop);
            Assert.AreEqual(2, uc.Properties.Count);
            Assert.AreEqual(2, uc.UniqueConstraintProperties.Count);
            //---------------Execute Test ----------------------
            bool result = uc.HasProperty(prop);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        [Test]
        public void Test_HasProperty_When_TwoProps_NonMatch_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMClass aClass = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty prop = aClass.Properties[0];
            DMUniqueConstraint uc = aClass.UniqueConstraints.CreateBusinessObject();
            uc.UniqueConstraintName = TestUtilsShared.GetRandomString();
            uc.AddPropertyInfo(aClass.Properties.CreateBusinessObject());
            uc.AddPropertyInfo(prop);
            Assert.AreEqual(2, uc.Properties.Count);
            Assert.AreEqual(2, uc.UniqueConstraintProperties.Count);
            //---------------Execute Test ----------------------
            bool result = uc.HasProperty(aClass.Properties.CreateBusinessObject());
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }

        [Test]
        public void Test_AreAllPropertiesEqual_When_TwoProps_NonMatch_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMClass aClass = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty prop = aClass.Properties[0];
            DMUniqueConstraint uc = aClass.UniqueConstraints.CreateBusinessObject();
            uc.UniqueConstraintName = TestUtilsShared.GetRandomString();
            uc.AddPropertyInfo(aClass.Properties.CreateBusinessObject());
            uc.AddPropertyInfo(prop);
            Assert.AreEqual(2, uc.Properties.Count);
            Assert.AreEqual(2, uc.UniqueConstraintProperties.Count);
            // The list holds only one of the constraint's two properties. A subset is not enough
            // for AreAllPropertiesEqual to return true.
            IList<DMProperty> props = new List<DMProperty> { prop };
            //---------------Execute Test ----------------------
            bool result = uc.AreAllPropertiesEqual(props);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }

        [Test]
        public void Test_AreAllPropertiesEqual_When_TwoProps_NoMatch_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMClass aClass = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty prop = aClass.Properties[0];
            DMUniqueConstraint uc = aClass.UniqueConstraints.CreateBusinessObject();
            uc.UniqueConstraintName = TestUtilsShared.GetRandomString();
            uc.AddPropertyInfo(aClass.Properties.CreateBusinessObject());
            uc.AddPropertyInfo(prop);
            Assert.AreEqual(2, uc.Properties.Count);
            Assert.AreEqual(2, uc.UniqueConstraintProperties.Count);
            IList<DMProperty> props = new List<DMProperty> { prop };
            // Both sides now have two items, but the second item here is a different new property,
            // so equal counts alone do not make them equal.
            props.Add(aClass.Properties.CreateBusinessObject());
            //---------------Execute Test ----------------------
            bool result = uc.AreAllPropertiesEqual(props);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }
        [Test]
        public void Test_AreAllPropertiesEqual_When_TwoProps_BothMatch_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass aClass = TestUtilsShared.CreateSavedDMClassWithProps();
            DMProperty prop = aClass.Properties[0];
            DMUniqueConstraint uc = aClass.UniqueConstraints.CreateBusinessObject();
            uc.UniqueConstraintName = TestUtilsShared.GetRandomString();
            DMProperty prop2 = aClass.Properties.CreateBusinessObject();
            uc.AddPropertyInfo(prop2);
            uc.AddPropertyInfo(prop);
            Assert.AreEqual(2, uc.Properties.Count);
            Assert.AreEqual(2, uc.UniqueConstraintProperties.Count);
            // The list reverses the order in which the properties were added (prop2, then prop),
            // so the comparison is expected to ignore order.
            IList<DMProperty> expectedProps = new List<DMProperty> { prop, prop2 };
            //---------------Execute Test ----------------------
            bool result = uc.AreAllPropertiesEqual(expectedProps);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        /// <summary>
        /// Tests that the Parent property returns null when the Class object has not been set
        /// </summary>
        [Test]
        public void Test_GetParent_Null()
        {
            //---------------Set up test pack-------------------
            DMUniqueConstraint uniqueConstraint = new DMUniqueConstraint();
            //---------------Assert PreConditions---------------
            
            //---------------Execute Test ----------------------
            IModelElement parent = ((IModelElement) uniqueConstraint).Parent;
            //---------------Test Result -----------------------
            Assert.IsNull(parent);
        }

        /// <summary>
        /// Tests that the Class object is returned for the Parent proeprty when it has been assigned
        /// </summary>
        [Test]
        public void Test_GetParent()
        {
            //---------------Set up test pack-------------------
            DMUniqueConstraint uniqueConstraint = new DMUniqueConstraint();
            // Parent comes from the Class relationship, so assigning Class is how a constraint
            // gets a parent. The same DMClass instance must come back.
            DMClass dmClass = new DMClass();
            uniqueConstraint.Class = dmClass;
            //---------------Assert PreConditions---------------
            
            //---------------Execute Test ----------------------
            IModelElement parent = ((IModelElement) uniqueConstraint).Parent;
            //---------------Test Result -----------------------
            Assert.AreSame(dmClass, parent);
        }

        /// <summary>
        /// Tests that an exception is thrown when setting the Parent property on the uniqueConstraint object
        /// </summary>
        [Test]
        public void Test_SetParentExceptionThrown()
        {
            //---------------Set up test pack-------------------
            IModelKey uniqueConstraint = new DMUniqueConstraint();

            // The exception is captured in a variable so that its type and message can be checked
            // after the try block.
            Exception exception = null;
            try
            {
                ((IModelElement)uniqueConstraint).Parent = new DMClass();
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            //---------------Assert PreConditions---------------
            
            //---------------Execute Test ----------------------
            Assert.IsNotNull(exception);
            // Setting Parent through IModelElement is refused with a HabaneroDeveloperException
            // whose message points to setting Class instead.
            Assert.IsInstanceOf(typeof(HabaneroDeveloperException), exception);
            StringAssert.Contains("Set the parent of the IModelKey by setting the related Class object", exception.Message);
            //---------------Test Result -----------------------
        }

        [Test]
        public void Test_KeyName()
        {
            //---------------Set up test pack-------------------
            DMUniqueConstraint uniqueConstraint = new DMUniqueConstraint();
            // IModelKey.KeyName is read from UniqueConstraintName; a random name shows the value
            // is not a constant.
            string expectedKeyName = RandomValueGen.GetRandomString();
            uniqueConstraint.UniqueConstraintName = expectedKeyName;
            //---------------Assert PreConditions---------------
            
            //---------------Execute Test ----------------------
            string keyName = ((IModelKey)uniqueConstraint).KeyName;
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedKeyName, keyName);
        }

        [Test]
        public void Test_KeyProperties()
        {
            //---------------Set up test pack-------------------
            DMUniqueConstraint uniqueConstraint = new DMUniqueConstraint();
            // Two standalone properties with random names, neither attached to a class nor saved.
            DMProperty propertyInfo1 = CreateDMProperty(RandomValueGen.GetRandomString());
            DMProperty propertyInfo2 = CreateDMProperty(RandomValueGen.GetRandomString());
            uniqueConstraint.AddPropertyInfo(propertyInfo1);
            uniqueConstraint.AddPropertyInfo(propertyInfo2);
            //---------------Assert PreConditions---------------
            
            //---------------Execute Test ----------------------
            IList<IModelProperty> keyProperties = ((IModelKey)uniqueConstraint).KeyProperties;
            //---------------Test Result -----------------------
            Assert.AreEqual(2, keyProperties.Count);
            // KeyProperties returns the very DMProperty instances that were added, in the order
            // they were added.
            Assert.AreSame(propertyInfo1, keyProperties[0]);
            Assert.AreSame(propertyInfo2, keyProperties[1]);
        }

        /// <summary>
        /// Builds an unsaved DMProperty with only its name set, which is enough for key-property
        /// tests that never save.
        /// </summary>
        private static DMProperty CreateDMProperty(string propertyName)
        {
            return new DMProperty {PropertyName = propertyName};
        }
    }
}
