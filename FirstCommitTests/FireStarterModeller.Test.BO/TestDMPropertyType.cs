/*
 * NUnit tests pin down how DMPropertyType, a Habanero business object holding an assembly name and
 * a type name, behaves. They cover its ToString fallbacks, saving and loading through the data
 * store, the delete and edit guards on System types, its parent link to a DMSolution, and how it
 * resolves to a real .NET type. Each test builds its object with the constructor, or with the
 * TestUtilsDMPropertyType and TestUtilsShared helpers when a valid or already saved object is
 * needed. NUnit runs the base class's setup and teardown around every test. Tests that call
 * CheckIfTestShouldBeIgnored first look up their own method name in _ignoreList and are reported
 * as ignored when it holds an entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using FireStarter.Base;
using FireStarterModeller.BO;
using Firestarter.Test.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using NUnit.Framework;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.DB;
using Habanero.Smooth;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestDMPropertyType : TestBase
    {
        /// <summary>
        /// Maps a test method name to the reason shown when that test is skipped.
        /// CheckIfTestShouldBeIgnored reads it using the name of the calling method as the key.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        /// <summary>
        /// Defers to the base class's per-test setup, which runs before each test so every test
        /// starts from that base state.
        /// </summary>
        [SetUp]
        public override void SetupTest()
        {
            base.SetupTest();
        }

        /// <summary>
        /// Runs once before any test in this fixture, preparing the shared fixture state through
        /// the base class.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            SetupFixture();
        }

        /// <summary>
        /// Defers to the base class's per-test teardown after each test.
        /// </summary>
        [TearDown]
        public override void TearDownTest()
        {
            base.TearDownTest();
        }

        [Test]
        public void Test_ToString()
        {
            // A valid unsaved object is used so that PropertyTypeName already holds a value. The
            // precondition assert confirms this before ToString is compared with it.
            DMPropertyType dmPropertyType = TestUtilsDMPropertyType.CreateUnsavedValidDMPropertyType();
            Assert.IsFalse(String.IsNullOrEmpty(dmPropertyType.PropertyTypeName),
                           "PropertyTypeName Should not be null");

            // When a name is present, ToString returns the PropertyTypeName unchanged.
            String propertyTypeName = dmPropertyType.ToString();

            Assert.AreEqual(dmPropertyType.PropertyTypeName, propertyTypeName);
        }

        [Test]
        public void Test_Construct_WithAssemblyNameAndTypeName()
        {
            //---------------Set up test pack-------------------
            string assemblyName = TestUtilsShared.GetRandomString();
            // Random strings make sure the constructor stores exactly what it is given rather than
            // some default value.
            string propertyTypeName = TestUtilsShared.GetRandomString();
            
            //---------------Execute Test ----------------------
            DMPropertyType propertyType = new DMPropertyType(assemblyName, propertyTypeName);
            
            //---------------Test Result -----------------------
            Assert.AreEqual(assemblyName, propertyType.AssemblyName);
            Assert.AreEqual(propertyTypeName, propertyType.PropertyTypeName);
        }

        [Test]
        public void Test_ToString_TableNameNull()
        {
            DMPropertyType dmPropertyType = TestUtilsDMPropertyType.CreateUnsavedValidDMPropertyType();
            // Clearing the name makes ToString fall back to the next source of text.
            dmPropertyType.PropertyTypeName = null;
            Assert.IsTrue(String.IsNullOrEmpty(dmPropertyType.PropertyTypeName),
                          "PropertyTypeName Should be null");

            String propertyTypeName = dmPropertyType.ToString();

            // With no name set, ToString returns the PropertyTypeID as a string. That ID is still
            // present because the helper-built object keeps its generated ID.
            Assert.AreEqual(dmPropertyType.PropertyTypeID.ToString(), propertyTypeName);
        }

        [Test]
        public void Test_ToString_TableNameNull_PropertyTypeIDNull()
        {
            DMPropertyType dmPropertyType = TestUtilsDMPropertyType.CreateUnsavedValidDMPropertyType();
            // Both the name and the ID are cleared, which exercises the last fallback.
            dmPropertyType.PropertyTypeName = null;
            dmPropertyType.PropertyTypeID = null;
            Assert.IsTrue(String.IsNullOrEmpty(dmPropertyType.PropertyTypeName),
                          "PropertyTypeName Should be null");
            Assert.IsNull(dmPropertyType.PropertyTypeID);

            String propertyTypeName = dmPropertyType.ToString();

            // With neither a name nor an ID, ToString returns this fixed placeholder text.
            string defaultId = "-unnamed propertyType-";
            Assert.AreEqual(defaultId, propertyTypeName); 
        }

        [Test]
        public void Test_InsertNewPropertyTypeInfo()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = TestUtilsShared.CreateUnsavedValidPropertyTypeInfo();
            // A freshly built object counts as new until it is saved.
            Assert.IsTrue(propertyType.Status.IsNew);
            //---------------Execute Test ----------------------
            propertyType.Save();
            //---------------Test Result -----------------------
            Assert.IsFalse(propertyType.Status.IsNew);
        }

        [Test]
        public void Test_InsertNewPropertyTypeInfo_Invalid()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = new DMPropertyType();
            Assert.IsTrue(propertyType.Status.IsNew);
            //---------------Execute Test ----------------------
            try
            {
                propertyType.Save();
                // This line is reached only if Save did not throw, and it makes the test fail in
                // that case.
                Assert.Fail("expected Err");
            }
                //---------------Test Result -----------------------
            catch (BusObjectInAnInvalidStateException ex)
            {
                // The message names the missing compulsory field. Only its tail is matched, so any
                // prefix in front of it is allowed.
                StringAssert.Contains("Type Name' is a compulsory field and has no value", ex.Message);
            }
            
            // A failed save leaves the object in its new state instead of marking it as persisted.
            Assert.IsTrue(propertyType.Status.IsNew);
        }

        [Test]
        public void Test_DeletePropertyTypeInfo()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = TestUtilsShared.CreateSavedPropertyTypeInfo();
            Assert.IsFalse(propertyType.Status.IsNew);
            string message;
            // A user-defined type is expected to pass the deletion guard. This is checked before
            // deleting, so the delete below is not blocked.
            Assert.IsTrue(propertyType.IsDeletable(out message));
            //---------------Execute Test ----------------------
            propertyType.MarkForDelete();
            propertyType.Save();
            //---------------Test Result -----------------------
            Assert.IsTrue(propertyType.Status.IsNew);
            Assert.IsTrue(propertyType.Status.IsDeleted);
        }

        [Test]
        public void Test_SetPropertyTypeName_AlternateConstructor_SetsThePropertyTypeID()
        {
            //---------------Set up test pack-------------------
            DMPropertyType businessObject = new DMPropertyType();
            // The object is round-tripped through binary serialization to check that a
            // deserialized copy behaves like a fresh one.
            IFormatter formatter = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream();
            formatter.Serialize(memoryStream, businessObject);
            // The stream is rewound to the start so Deserialize reads the bytes that were just
            // written rather than the end of the stream.
            memoryStream.Seek(0, SeekOrigin.Begin);
            // The object manager's record of loaded objects is cleared before deserializing, so
            // the copy is not created while the original is still registered under the same ID.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            businessObject = (DMPropertyType)formatter.Deserialize(memoryStream);
            string origPropertyTypeName = businessObject.PropertyTypeName;
            // The deserialized copy keeps the null name and null assembly of the
            // default-constructed original.
            Assert.IsNull(businessObject.PropertyTypeName);
            Assert.IsNull(businessObject.AssemblyName);
            //---------------Execute Test ----------------------
            businessObject.PropertyTypeName = "String";
            
            //---------------Test Result -----------------------
            Assert.AreNotEqual(businessObject.PropertyTypeName, origPropertyTypeName);
            
        }

        [Test]
        public void Test_GetPropertyTypeFullName_ShouldReturnAssemblyPlusTypeName()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = new DMPropertyType();
            propertyType.AssemblyName = "System";
            // Worked example: assembly "System" and type name "String" are expected to give
            // "System.String".
            propertyType.PropertyTypeName = "String";

            Assert.AreEqual("String", propertyType.PropertyTypeName);
            Assert.AreEqual("System", propertyType.AssemblyName);
            //---------------Execute Test ----------------------
            string fullName = propertyType.PropertyTypeFullName;
            //---------------Test Result -----------------------
            Assert.AreEqual("System.String", fullName);
        }

        [Test]
        public void Test_GetActualTypeReturnsCorrectType()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = new DMPropertyType();
            propertyType.AssemblyName = "System";
            propertyType.PropertyTypeName = "String";
            //---------------Execute Test ----------------------
            Type actualType = propertyType.GetActualType();
            //---------------Test Result -----------------------
            Assert.AreEqual("System.String", actualType.FullName);
        }

        /// <summary>
        /// A property type with no assembly name is treated as user-defined, so it may be deleted.
        /// </summary>
        [Test]
        public void Test_IsDeletable_WhenNull_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = CreatePropertyType();
            // Only the assembly name is set here. The type name stays null from the default
            // constructor.
            SetAssemblyName(propertyType, null);
            Assert.IsTrue(String.IsNullOrEmpty(null), "Assembly Name should be null");
            //---------------Execute Test ----------------------
            String message;
            bool isDeletable = propertyType.IsDeletable(out message);
            //---------------Test Result -----------------------
            Assert.IsTrue(isDeletable);
        }

        [Test]
        public void Test_IsDeletable_WhenAssemblyNameStartsWithSystem_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = CreatePropertyType();
            SetAssemblyName(propertyType, "System");
            SetPropertyTypeName(propertyType, "String");
            Assert.IsFalse(String.IsNullOrEmpty("System"), "Assembly Name should not be null");
            Assert.AreEqual("System", "System");
            //---------------Execute Test ----------------------
            String message;
            // With assembly "System", the guard refuses deletion and explains the refusal in the
            // out message.
            bool isDeletable = propertyType.IsDeletable(out message);
            //---------------Test Result -----------------------
            Assert.IsFalse(isDeletable);
            // The message quotes both the type name and the assembly name, for example "The
            // Property Type 'String' with the Assembly Name 'System' cannot be deleted."
            StringAssert.Contains("The Property Type '" + propertyType.PropertyTypeName + "' with the Assembly Name '" + 
                propertyType.AssemblyName + "' cannot be deleted.", message);

        }

        [Test]
        public void Test_IsDeletable_WhenAssemblyNameDoesNotStartWithSystem_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = CreatePropertyType();
            // Any assembly name other than "System" is treated as user-defined and can be deleted.
            SetAssemblyName(propertyType, "Other");
            Assert.IsFalse(String.IsNullOrEmpty("Other"), "Assembly Name should not be null");
            Assert.AreNotEqual("System", "Other");
            //---------------Execute Test ----------------------
            String message;
            bool isDeletable = propertyType.IsDeletable(out message);
            //---------------Test Result -----------------------
            Assert.IsTrue(isDeletable);
        }


        /// <summary>
        /// The IsEditable tests mirror the IsDeletable cases: a null assembly and non-System
        /// assemblies are editable, and "System" is not.
        /// </summary>
        [Test]
        public void Test_IsEditable_WhenNull_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = CreatePropertyType();
            SetAssemblyName(propertyType, null);
            Assert.IsTrue(String.IsNullOrEmpty(null), "Assembly Name should be null");
            //---------------Execute Test ----------------------
            String message;
            bool isEditable = propertyType.IsEditable(out message);
            //---------------Test Result -----------------------
            Assert.IsTrue(isEditable);
        }

        [Test]
        public void Test_IsEditable_WhenAssemblyNameStartsWithSystem_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = CreatePropertyType();
            SetAssemblyName(propertyType, "System");
            SetPropertyTypeName(propertyType, "String");
            Assert.IsFalse(String.IsNullOrEmpty("System"), "Assembly Name should not be null");
            Assert.AreEqual("System", "System");
            //---------------Execute Test ----------------------
            String message;
            // For assembly "System", editing is refused with a message built the same way as the
            // deletion message but ending in "cannot be edited."
            bool isEditable = propertyType.IsEditable(out message);
            //---------------Test Result -----------------------
            Assert.IsFalse(isEditable);
            StringAssert.Contains("The Property Type '" + propertyType.PropertyTypeName + "' with the Assembly Name '" +
                propertyType.AssemblyName + "' cannot be edited.", message);

        }

        [Test]
        public void Test_IsEditable_WhenAssemblyNameDoesNotStartWithSystem_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = CreatePropertyType();
            SetAssemblyName(propertyType, "Other");
            Assert.IsFalse(String.IsNullOrEmpty("Other"), "Assembly Name should not be null");
            Assert.AreNotEqual("System", "Other");
            //---------------Execute Test ----------------------
            String message;
            bool isEditable = propertyType.IsEditable(out message);
            //---------------Test Result -----------------------
            Assert.IsTrue(isEditable);
        }

        /// <summary>
        /// The small helpers below keep the arrange steps of the guard tests uniform. They simply
        /// construct the object or assign one property.
        /// </summary>
        private DMPropertyType CreatePropertyType()
        {
            return new DMPropertyType();
        }

        private void SetAssemblyName(DMPropertyType propertyType, String assemblyName)
        {
            propertyType.AssemblyName = assemblyName;
        }

        private void SetPropertyTypeName(DMPropertyType propertyType, String typeName)
        {
            propertyType.PropertyTypeName = typeName;
        }

        [Test]
        public void Test_GetParent()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = new DMSolution();
            DMPropertyType propertyType = new DMPropertyType();
            // Adding the property type to the solution's PropertyTypes collection is what sets up
            // its parent link.
            solution.PropertyTypes.Add(propertyType);
            //---------------Execute Test ----------------------
            IModelElement parent = ((IModelElement)propertyType).Parent;
            //---------------Test Result -----------------------
            Assert.AreSame(solution, parent);
        }

        [Test]
        public void Test_SetParentExceptionThrown()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = new DMPropertyType();
            // The exception is captured instead of expected through an attribute, so that its type
            // and message can be checked afterwards.
            Exception caughtEx = null;
            //---------------Execute Test ----------------------
            try
            {
                ((IModelElement)propertyType).Parent = new DMSolution();
            }
            catch (Exception ex)
            {
                caughtEx = ex;
            }
            //---------------Test Result -----------------------
            Assert.IsNotNull(caughtEx);
            Assert.IsInstanceOf(typeof(HabaneroDeveloperException), caughtEx);
            // The exception message tells the developer which relationship to use in place of the
            // Parent setter.
            StringAssert.Contains("Set the parent of the PropertyType by setting the related Solution object", caughtEx.Message);
        }

        [Test]
        public void Test_IsValueType_String_False()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = new DMPropertyType();
            propertyType.AssemblyName = "System";
            propertyType.PropertyTypeName = "String";
            //---------------Execute Test ----------------------
            bool valueType = ((IModelPropertyType)propertyType).IsValueType;
            //---------------Test Result -----------------------
            Assert.IsFalse(valueType);
        }


        [Test]
        public void Test_IsValueType_Guid_True()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = new DMPropertyType();
            propertyType.AssemblyName = "System";
            // System.Guid is a struct, so IsValueType must report true for this pair of names.
            propertyType.PropertyTypeName = "Guid";
            //---------------Execute Test ----------------------
            bool valueType = ((IModelPropertyType)propertyType).IsValueType;
            //---------------Test Result -----------------------
            Assert.IsTrue(valueType);
        }

        [Test]
        public void Test_IsValueType_Random_False()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = new DMPropertyType();
            // Random names match no real type. For a type that cannot be resolved, IsValueType
            // reports false rather than throwing.
            propertyType.AssemblyName = GetRandomString();
            propertyType.PropertyTypeName = GetRandomString();
            //---------------Execute Test ----------------------
            bool valueType = ((IModelPropertyType)propertyType).IsValueType;
            //---------------Test Result -----------------------
            Assert.IsFalse(valueType);
        }

        [Test]
        public void Test_FindOrCreate_WhenNullSolution_ShouldThrowError()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            try
            {
                // A null solution must be rejected before any lookup or creation takes place.
                DMPropertyType.FindOrCreate(null, "fdaf", "fdafd");
                Assert.Fail("expected ArgumentNullException");
            }
                //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                StringAssert.Contains("Value cannot be null", ex.Message);
                // ParamName identifies the solution argument. "Value cannot be null" is the
                // standard opening of an ArgumentNullException message.
                StringAssert.Contains("solution", ex.ParamName);
            }
        }

        [Test]
        public void Test_IsDeletable_WhenIsSystem_WhenForeceDeleteFalse_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = new DMPropertyType();
            propertyType.AssemblyName = "System";
            propertyType.PropertyTypeName = GetRandomString();
            Assert.IsTrue(propertyType.AssemblyName.StartsWith("System"));
            // ForceDelete starts out false, so the System guard is in effect for this object.
            Assert.IsFalse(propertyType.ForceDelete);
            //---------------Execute Test ----------------------
            string message;
            bool deletable = propertyType.IsDeletable(out message);
            //---------------Test Result -----------------------
            Assert.IsFalse(deletable);
        }

        private static string GetRandomString()
        {
            return Habanero.Testability.RandomValueGen.GetRandomString();
        }

        [Test]
        public void Test_IsDeletable_WhenIsSystem_WhenForeceDeleteTrue_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DMPropertyType propertyType = new DMPropertyType();
            propertyType.AssemblyName = "System";
            propertyType.PropertyTypeName = GetRandomString();
            // Setting ForceDelete lets a System type pass the deletion guard that would otherwise
            // block it.
            propertyType.ForceDelete = true;
            Assert.IsTrue(propertyType.AssemblyName.StartsWith("System"));
            Assert.IsTrue(propertyType.ForceDelete);
            //---------------Execute Test ----------------------
            string message;
            // With ForceDelete set, even a type in assembly "System" is reported as deletable.
            bool deletable = propertyType.IsDeletable(out message);
            //---------------Test Result -----------------------
            Assert.IsTrue(deletable);
        }

        /// <summary>
        /// Lets a test be skipped at run time by name. It must be called directly from the test
        /// method, because it takes the name from the caller's stack frame.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            // Frame 0 is this helper and frame 1 is its caller, so this line yields the test
            // method's name.
            string testName = new StackTrace().GetFrame(1).GetMethod().Name;
            if (_ignoreList.ContainsKey(testName))
            {
                // Assert.Ignore ends the test at this point and reports it as ignored with the
                // stored reason, not as passed or failed.
                Assert.Ignore("The developer has chosen to ignore this test: " + testName + ", Reason: "
                              + _ignoreList[testName]);
            }
        }

        [Test]
        public void Test_CreateDMPropertyTypeWithDefaults()
        {
            CheckIfTestShouldBeIgnored();
            DMPropertyType dmPropertyType = new DMPropertyType();
            // A new object gets a generated PropertyTypeID straight away, while its assembly name
            // and type name start out null.
            Assert.IsNotNull(dmPropertyType.PropertyTypeID);
            Assert.IsNull(dmPropertyType.AssemblyName);
            Assert.IsNull(dmPropertyType.PropertyTypeName);
        }

        [Test]
        public void Test_SaveDMPropertyType()
        {
            CheckIfTestShouldBeIgnored();
            DMPropertyType dmPropertyType = TestUtilsDMPropertyType.CreateUnsavedValidDMPropertyType();
            Assert.IsTrue(dmPropertyType.Status.IsNew);
            BusinessObjectCollection<DMPropertyType> dmPropertyTypeCol = new BusinessObjectCollection<DMPropertyType>();
            // The store is expected to hold no property types before the save. The count of 1
            // after the save then proves that exactly this object was written.
            dmPropertyTypeCol.LoadAll();
            Assert.AreEqual(0, dmPropertyTypeCol.Count);
            dmPropertyType.Save();
            Assert.IsFalse(dmPropertyType.Status.IsNew);
            // LoadAll is called again on the same collection, which refreshes it from the store
            // after the save.
            dmPropertyTypeCol.LoadAll();
            Assert.AreEqual(1, dmPropertyTypeCol.Count);
        }

        [Test]
        public void Test_LoadDMPropertyType()
        {
            CheckIfTestShouldBeIgnored();
            DMPropertyType savedDMPropertyType = TestUtilsDMPropertyType.CreateSavedDMPropertyType();
            // The object is fetched by its ID. Matching all three properties shows that they were
            // saved and read back unchanged.
            DMPropertyType dmPropertyTypeLoaded =
                Broker.GetBusinessObject<DMPropertyType>(savedDMPropertyType.ID);
            
            Assert.AreEqual(savedDMPropertyType.PropertyTypeID, dmPropertyTypeLoaded.PropertyTypeID);
            Assert.AreEqual(savedDMPropertyType.AssemblyName, dmPropertyTypeLoaded.AssemblyName);
            Assert.AreEqual(savedDMPropertyType.PropertyTypeName, dmPropertyTypeLoaded.PropertyTypeName);
             
        }

        [Test]
        public void Test_DeleteDMPropertyType()
        {
            CheckIfTestShouldBeIgnored();
            DMPropertyType savedDMPropertyType = TestUtilsDMPropertyType.CreateSavedDMPropertyType();
            savedDMPropertyType.MarkForDelete();
            // The delete is persisted, so the later lookup by ID can find no record.
            savedDMPropertyType.Save();
            try
            {
                // Loading a deleted object by ID is expected to throw a concurrency exception
                // rather than return null.
                Broker.GetBusinessObject<DMPropertyType>(savedDMPropertyType.ID);
                Assert.Fail("expected Err");
            }
                
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                // The message reports both that the object was deleted and that no matching record
                // exists for the DMPropertyType class.
                StringAssert.Contains("There are no records in the database for the Class: DMPropertyType", ex.Message);
            }
             
        }

        [Test]
        public void Test_PropertyGetters()
        {
            //Arrange
            CheckIfTestShouldBeIgnored();
            DMPropertyType dmPropertyType = new DMPropertyType();
            //Act
            object valueAssemblyName = TestUtilsShared.GetRandomString();
            dmPropertyType.AssemblyName = ((String) (valueAssemblyName));
            object valuePropertyTypeName = TestUtilsShared.GetRandomString();
            dmPropertyType.PropertyTypeName = ((String) (valuePropertyTypeName));
            DMSolution dmSolutionRelatedBO = TestUtilsShared.CreateSavedDMSolution();
            Guid? dmSolutionRelatedBOID = dmSolutionRelatedBO.SolutionID;
            //Assert
            Assert.AreEqual(valueAssemblyName, dmPropertyType.AssemblyName);
            Assert.AreEqual(valuePropertyTypeName, dmPropertyType.PropertyTypeName);
        }

        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            //Arrange
            CheckIfTestShouldBeIgnored();
            DMPropertyType dmPropertyType = new DMPropertyType();
            //Act
            object valueAssemblyName = TestUtilsShared.GetRandomString();
            dmPropertyType.AssemblyName = ((String) (valueAssemblyName));
            object valuePropertyTypeName = TestUtilsShared.GetRandomString();
            dmPropertyType.PropertyTypeName = ((String) (valuePropertyTypeName));
            DMSolution dmSolutionRelatedBO = TestUtilsShared.CreateSavedDMSolution();
            Guid? dmSolutionRelatedBOID = dmSolutionRelatedBO.SolutionID;
            //Assert
            Assert.AreEqual(valueAssemblyName, dmPropertyType.GetPropertyValue("AssemblyName"));
            Assert.AreEqual(valuePropertyTypeName, dmPropertyType.GetPropertyValue("PropertyTypeName"));
        }

        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            //Arrange
            CheckIfTestShouldBeIgnored();
            DMPropertyType dmPropertyType = new DMPropertyType();
            //Act
            object valueAssemblyName = TestUtilsShared.GetRandomString();
            // SetPropertyValue writes by name, and the typed getters must then show the values
            // written.
            dmPropertyType.SetPropertyValue("AssemblyName", valueAssemblyName);
            object valuePropertyTypeName = TestUtilsShared.GetRandomString();
            dmPropertyType.SetPropertyValue("PropertyTypeName", valuePropertyTypeName);
            //Assert
            Assert.AreEqual(valueAssemblyName, dmPropertyType.AssemblyName);
            Assert.AreEqual(valuePropertyTypeName, dmPropertyType.PropertyTypeName);
        }

        [Test]
        public void Test_SetPropertyValue_Null()
        {
            CheckIfTestShouldBeIgnored();
            DMPropertyType dmPropertyType = TestUtilsDMPropertyType.CreateSavedDMPropertyType();
            // A second Save on an already saved object is done before the reload.
            dmPropertyType.Save();
            // Clearing the loaded objects and forcing a garbage collection removes the in-memory
            // copy. This makes the next line load the object fresh from the store.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            // The test passes if reloading from the store raises no exception.
            Broker.GetBusinessObject<DMPropertyType>(dmPropertyType.ID);
        }

        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();
            // An in-memory data accessor is swapped in for this test only, so the failed save
            // never touches a database.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMPropertyType dmPropertyType = TestUtilsDMPropertyType.CreateUnsavedValidDMPropertyType();
            // All three properties are cleared, so validation finds more than one compulsory field
            // missing.
            dmPropertyType.PropertyTypeID = null;
            dmPropertyType.AssemblyName = null;
            dmPropertyType.PropertyTypeName = null;
            try
            {
                dmPropertyType.Save();
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                // Both missing fields are reported in one exception message, so validation gathers
                // every broken rule before it fails.
                StringAssert.Contains("Assembly Name' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Type Name' is a compulsory field and has no value", ex.Message);
            }
        }

        [Test]
        public void Test_ReadWriteRules()
        {
            CheckIfTestShouldBeIgnored();
            // The class definition is read directly to check the read and write rules of each
            // property.
            ClassDef def = ClassDef.Get<DMPropertyType>();
            // WriteNew means the ID can be set only while the object is new, whereas the two name
            // properties stay writable at any time.
            Assert.AreEqual("WriteNew", def.PropDefColIncludingInheritance["PropertyTypeID"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", def.PropDefColIncludingInheritance["AssemblyName"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite",
                            def.PropDefColIncludingInheritance["PropertyTypeName"].ReadWriteRule.ToString());
        }

        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
        }
    }
}
