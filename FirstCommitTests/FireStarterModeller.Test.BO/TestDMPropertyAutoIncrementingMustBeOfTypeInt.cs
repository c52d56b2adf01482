/*
 * NUnit tests for the DMPropertyAutoIncrementingMustBeOfTypeInt rule, which marks a DMProperty
 * invalid when it is auto-incrementing but its property type name is not an integer type. Most
 * IsValid tests follow the same path: GetDMProperty builds a property with a random name on an
 * unsaved valid DMClass and a chosen type name, SetAutoIncrementing sets the flag, and then the
 * test calls IsValid and checks the result. Failing cases also expect a non-empty Message. The
 * cases cover String, Decimal, a random name, Int32, Int64, a null or empty type name, and a null
 * AutoIncrementing value.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public class TestDMPropertyAutoIncrementingMustBeOfTypeInt
    {
        /// <summary>
        /// Runs before every test: it resets the domain test state and then installs a new
        /// in-memory data accessor, so objects created by one test cannot be seen by the next.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }
	
        /// <summary>
        /// Runs once for the whole fixture, before any per-test SetUp.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup() 
        {
            TestUtilsDomain.SetupFixture();
        }
	
        [TearDown]
        public void TearDownTest()
        {
        }
		
		
		
        [Test]
        public void Test_Contruct()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
        }
        [Test]
        public void Test_Construct_ShouldSupport_IBusinessObjectRule()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            //---------------Execute Test ----------------------
            IBusinessObjectRule bo = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Test Result -----------------------
            TestUtilsShared.AssertIsInstanceOf<IBusinessObjectRule>(bo);
        }
        [Test]
        public void Test_Name_ShouldBeCorrect()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Test Result -----------------------
            string expectedName = "DMPropertyAutoIncrementingMustBeOfTypeInt";
            // The rule's Name is expected to match its class name exactly.
            string actualName = rule.Name;
            Assert.AreEqual(expectedName, actualName);
        }
        
        [Test]
        public void Test_Error()
        {
            //---------------Set up test pack-------------------
            TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Test Result -----------------------
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }
        [Test]
        public void Test_Message()
        {
//---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // Linking the property to a class gives the message a real class name to embed.
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedDefaultDMProperty();
            dmProperty.Class = dmClass;
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            // IsValid is called before Message is read; the failure tests in this fixture read
            // Message only after IsValid.
            rule.IsValid(dmProperty);
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            StringAssert.Contains("The Property '" + dmProperty + "' on class '" + dmProperty.Class + "' with Property Type '" + dmProperty.PropertyType + "' cannot be AutoIncrementing", rule.Message);
        }

        [Test]
        public void Test_IsValid_WhenPropertyTypeStringAndAutoIncrementTrue_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // The type name is the plain string "String", not a CLR Type; GetDMProperty places it
            // in the "System" assembly.
            const string propType = "String";
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            // Auto-incrementing set to true on a non-integer type is the combination the rule must
            // reject.
            SetAutoIncrementing(dmProperty, true);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.AreEqual("String", propType);
            // String plus auto-incrementing is expected to fail, with a message explaining why.
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }


        [Test]
        public void Test_IsValid_WhenPropertyTypeStringAndAutoIncrementFalse_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            const string propType = "String";
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            // With auto-incrementing off, the type does not matter, so even String is expected to
            // pass.
            SetAutoIncrementing(dmProperty, false);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.AreEqual("String", propType);
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
        
        [Test]
        public void Test_IsValid_WhenPropertyTypeDecimalAndAutoIncrementTrue_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // Decimal is a numeric type but not an integer, so it is expected to be rejected the
            // same way as String.
            const string propType = "Decimal";
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            SetAutoIncrementing(dmProperty, true);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.AreEqual("Decimal", propType);
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test]
        public void Test_IsValid_WhenPropertyTypeDecimalAndAutoIncrementFalse_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            const string propType = "Decimal";
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            // Switching auto-incrementing off is enough for Decimal to pass.
            SetAutoIncrementing(dmProperty, false);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.AreEqual("Decimal", propType);
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_WhenPropertyTypeNotIntAndAutoIncrementTrue_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // A random string stands for any non-integer type name; the StartsWith("Int") guard
            // below only checks that it cannot be mistaken for Int32 or Int64.
            string propType = TestUtilsShared.GetRandomString();
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            SetAutoIncrementing(dmProperty, true);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.IsFalse(propType.StartsWith("Int"));
            // Any type name that does not start with "Int" is expected to fail when
            // auto-incrementing is true.
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        [Test]
        public void Test_IsValid_WhenPropertyTypeNotIntAndAutoIncrementFalse_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            string propType = TestUtilsShared.GetRandomString();
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            SetAutoIncrementing(dmProperty, false);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.IsFalse(propType.StartsWith("Int"));
            // Without auto-incrementing, even an unknown type name is expected to pass.
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        /// <summary>
        /// Int32 and Int64 are both accepted, so the rule must allow more than one integer width.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenPropertyTypeInt32AndAutoIncrementTrue_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            const string propType = "Int32";
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            SetAutoIncrementing(dmProperty, true);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.AreEqual("Int32", propType);
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_WhenPropertyTypeInt64AndAutoIncrementTrue_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            const string propType = "Int64";
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            SetAutoIncrementing(dmProperty, true);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.AreEqual("Int64", propType);
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        /// <summary>
        /// A null type name is expected to be accepted, so the rule must cope with a missing type
        /// instead of throwing or rejecting it.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenPropertyTypeNameIsNull_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // AutoIncrementing is not set here; the test only expects a null type name to pass.
            string propType = null ;
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.IsNull(propType);
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_WhenPropertyTypeNameIsEmpty_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // An empty type name is expected to be accepted in the same way as a null one.
            string propType = "";
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.IsNullOrEmpty(propType);
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        /// <summary>
        /// AutoIncrementing is nullable; null is expected to be treated as "not auto-incrementing"
        /// even though the type is already a valid Int32.
        /// </summary>
        [Test]
        public void Test_IsValid_WhenAutoIncrementingNull_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            const string propType = "Int32";
            DMProperty dmProperty = GetDMProperty(dmClass, propType);
            dmProperty.AutoIncrementing =null;
            IBusinessObjectRule rule = new DMPropertyAutoIncrementingMustBeOfTypeInt();
            //---------------Execute Test ----------------------
            Assert.IsNull(dmProperty.AutoIncrementing);
            bool valid = rule.IsValid(dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
        /// <summary>
        /// Sets the flag under test through one helper, so every case changes it the same way.
        /// </summary>
        private void SetAutoIncrementing(DMProperty dmProperty, bool incrementing)
        {
            dmProperty.AutoIncrementing = incrementing;
        }

        /// <summary>
        /// Builds a property with a random name on the given class, so each test can choose only
        /// the type name; the assembly is always "System".
        /// </summary>
        private DMProperty GetDMProperty(DMClass dmClass, string propType)
        {
            string propName = TestUtilsShared.GetRandomString();
            return TestUtilsDMProperty.CreateDMProperty(dmClass, propName, "System", propType);
        }
    }
}
