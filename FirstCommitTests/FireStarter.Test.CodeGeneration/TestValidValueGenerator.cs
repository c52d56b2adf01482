/*
 * Checks the text that ValidValueGenerator.GetValidValue returns for a model property, a C#
 * expression used in generated test code. Each test builds its own DMProperty inside an unsaved
 * class, assembly and solution, and may attach a property rule, a lookup list or relationships. It
 * then calls the generator once and compares the returned string. In every test that runs, the
 * expected text is the same factory call: the owning class's name with its first letter lowered
 * and "1" appended, then a lambda that selects the property. Tests marked Ignore record other
 * expected forms, and NUnit does not run them.
 */
using FireStarter.Base;
using FireStarter.CodeGeneration;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using Habanero.Util;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarter.Test.CodeGeneration
{
    /// <summary>
    /// The fixture declares no fields. Every test builds its own model objects through the private
    /// helpers, so tests share no state and can run in any order.
    /// </summary>
    [TestFixture]
    public class TestValidValueGenerator : TestBase
    {

        #region Setup Test Methods
        /// <summary>
        /// Builds a property whose PropertyTypeString is assemblyName + "." + typeName, so
        /// ("System", "Int32") gives "System.Int32". The property belongs to a valid unsaved class,
        /// whose assembly points at a new solution. That solution's PropertyTypes holds exactly one
        /// entry, made from the same two names, so the type string and the registered type agree.
        /// </summary>
        private static DMProperty GetDmProperty(string assemblyName, string typeName)
        {
            // A new solution on each call keeps property types added by one test out of every
            // other test.
            DMSolution solution = new DMSolution();
            // Registers a type entry built from the same assembly and type names that the
            // property's type string uses.
            solution.PropertyTypes.Add(TestUtilsDMPropertyType.CreateDMProperty(assemblyName, typeName));
            // The object initializer links the assembly to the solution. This completes the chain
            // from property to class to assembly to solution once the class and property are
            // attached below.
            DMAssembly assembly = new DMAssembly { Solution = solution };
            // The class comes from the test utilities already holding valid values. It is only
            // attached to the assembly, never saved.
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            dmClass.Assembly = assembly;
            // The property also starts with valid values from the helper. Its class and type
            // string are then replaced by the two assignments that follow.
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            dmProperty.Class = dmClass;
            // Each test's precondition asserts this exact string, for example "System.String",
            // before calling the generator.
            dmProperty.PropertyTypeString = assemblyName + "." + typeName;
            return dmProperty;
        }

        #endregion

        #region Getting Valid Values - Mock With No Property Rules

        /// <summary>
        /// A String property with no extra rule is expected to produce the plain factory call, not
        /// a literal value.
        /// </summary>
        [Test]
        public void Test_ValidValue_String()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "String");
            // The class name read here feeds the expected lambda. It must be read after the
            // property's class is final, because it comes from whatever Class holds at this point.
            string className = modelProperty.Class.ToString();
            // ToLowerFirstLetter lowers only the first letter. A class named TestClass therefore
            // gives testClass1, and the expected text becomes
            // factory.GetValidPropValue(testClass1=>testClass1.<PropertyName>).
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.String", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// NUnit skips this test because of the Ignore attribute. Its assertion records a char
        /// taken as element 0 of a random string.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_Char()
        {

            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Char");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Char", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("TestUtilsShared.GetRandomString()[0]", result);
        }

        /// <summary>
        /// Int32 with no rule gives the same factory call as String. In the running tests, numeric
        /// and text types share one output form.
        /// </summary>
        [Test]
        public void Test_ValidValue_Int32()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Int32");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Int32", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Skipped by Ignore. The expected text widens a random int to long with a cast.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_Int64()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Int64");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Int64", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("(long)TestUtilsCodeGen.GetRandomInt()", result);
        }

        /// <summary>
        /// Skipped by Ignore. The expected text casts a random int to uint.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_UInt32()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "UInt32");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.UInt32", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("(uint)TestUtilsCodeGen.GetRandomInt()", result);
        }

        /// <summary>
        /// Skipped by Ignore. The expected text casts a random int to ulong.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_UInt64()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "UInt64");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.UInt64", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("(ulong)TestUtilsCodeGen.GetRandomInt()", result);
        }

        /// <summary>
        /// Skipped by Ignore. The bound 30000 in the expected text stays inside short's range of
        /// -32768 to 32767, so the (short) cast would keep the value unchanged for results from 0
        /// to 30000.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_Int16()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Int16");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Int16", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("(short)TestUtilsCodeGen.GetRandomInt(30000)", result);
        }

        /// <summary>
        /// Skipped by Ignore. The bound 30000 also fits within ushort's range of 0 to 65535.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_UInt16()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "UInt16");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.UInt16", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("(ushort)TestUtilsCodeGen.GetRandomInt(30000)", result);
        }

        /// <summary>
        /// Skipped by Ignore. The bound 255 is byte's largest value, so the (byte) cast in the
        /// expected text holds any result from 0 to 255.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_Byte()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Byte");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Byte", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("(byte)TestUtilsCodeGen.GetRandomInt(255)", result);
        }

        /// <summary>
        /// Skipped by Ignore. The bound 127 is sbyte's largest value, and this expectation calls
        /// TestUtilsShared rather than TestUtilsCodeGen.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_SByte()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "SByte");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.SByte", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("(sbyte)TestUtilsShared.GetRandomInt(127)", result);
        }

        /// <summary>
        /// A private nested enum whose only use is as the type named in Test_ValidValue_Enum. That
        /// test names it by a string, never through typeof.
        /// </summary>
        private enum MyEnum
        {
            Value1,
            Value2,
            Value3
        }

        /// <summary>
        /// Decimal, like Int32, expects the plain factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_Decimal()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Decimal");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Decimal", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Double expects the same factory call as the other numeric types.
        /// </summary>
        [Test]
        public void Test_ValidValue_Double()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Double");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Double", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// The type string uses the framework name Single, not the C# keyword float, because
        /// property types here are written as assembly plus framework type name.
        /// </summary>
        [Test]
        public void Test_ValidValue_Float()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Single");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Single", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Boolean also expects the factory call, not a literal true or false.
        /// </summary>
        [Test]
        public void Test_ValidValue_Boolean()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Boolean");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Boolean", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// The enum is registered under this fixture's namespace and the type name
        /// "TestValidValueGenerator.MyEnum". The type string therefore joins the nested type to its
        /// outer class with a dot. The output is still the plain factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_Enum()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty(GetType().Namespace, "TestValidValueGenerator.MyEnum");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual(GetType().Namespace + "." + "TestValidValueGenerator.MyEnum", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Guid expects the factory call rather than a new Guid expression.
        /// </summary>
        [Test]
        public void Test_ValidValue_Guid()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Guid");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Guid", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// DateTime with no rule expects the plain factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_DateTime()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "DateTime");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.DateTime", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Skipped by Ignore. The expected text for Object is a random string.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_Object()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Object");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Object", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("TestUtilsShared.GetRandomString()", result);
        }

        #endregion

       #region  Getting Valid Values - Mock With  Max
        
        /// <summary>
        /// A max rule of 100 on an Int32 does not change the expected text, which stays the plain
        /// factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_IntWithMax()
        {

            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Int32");
            // The default rule is cleared first, so the rule built on the next line is the only
            // one attached.
            modelProperty.DefaultPropRule = null;
            // AddPropRule creates one rule with a single parameter whose key is "max" and whose
            // value is "100".
            AddPropRule(modelProperty, "max", "100");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Int32", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------

            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// With only a min rule of 10, the expected text is still the plain factory call, with no
        /// bound in it.
        /// </summary>
        [Test]
        public void Test_ValidValue_IntWithMin_AddsMax()
        {

            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Int32");
            modelProperty.DefaultPropRule = null;
            AddPropRule(modelProperty, "min", "10");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Int32", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------

            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Makes a new rule bound to the property, with exactly one key/value parameter, and sets
        /// it as the property's DefaultPropRule. Each call replaces the default rule, so two calls
        /// leave only the last key on the default rule. To give one rule several keys, use
        /// AddpropRuleParameter on a single rule instead.
        /// </summary>
        private void AddPropRule(DMProperty modelProperty, string key, string value)
        {
            // The rule is tied to the property from the rule's side here. The assignment to
            // DefaultPropRule below ties it from the property's side.
            DMPropRule propRule = new DMPropRule { DMProperty = modelProperty };
            // The parameter joins the rule by setting its PropRule property, not by going through
            // the rule's parameter collection.
            DMPropRuleParameter ruleParameter0 = new DMPropRuleParameter { KeyName = key, Value = value, PropRule = propRule };
            modelProperty.DefaultPropRule = propRule;
        }

        /// <summary>
        /// A maxLength of 1000 on a String leaves the expected text as the plain factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_StringWithMax()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "String");
            modelProperty.DefaultPropRule = null;
            AddPropRule(modelProperty, "maxLength", "1000");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.String", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------

            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Both length limits go on one rule through AddpropRuleParameter. Two AddPropRule calls
        /// would leave only the second key.
        /// </summary>
        [Test]
        public void Test_ValidValue_StringWithMinMax()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "String");
            modelProperty.DefaultPropRule = null;
            // The rule starts detached from any property. It is linked only when it is assigned as
            // the default rule after both parameters are added.
            DMPropRule propRule = new DMPropRule();
            AddpropRuleParameter(propRule, "maxLength", "1000");
            AddpropRuleParameter(propRule, "minLength", "10");
            modelProperty.DefaultPropRule = propRule;
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.String", modelProperty.PropertyTypeString);

            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------

            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Adds one key/value parameter to an existing rule. Because it never replaces the rule,
        /// repeated calls build up several keys, such as min and max, on the same rule.
        /// </summary>
        private static void AddpropRuleParameter(DMPropRule propRule, string key, string value)
        {
            // CreateBusinessObject on the rule's parameter collection creates the parameter as a
            // member of that collection. So it already belongs to the rule before its key and
            // value are set.
            DMPropRuleParameter ruleParameter0 = propRule.PropRuleParameters.CreateBusinessObject();
            ruleParameter0.KeyName = key;
            ruleParameter0.Value = value;
        }

       
        /// <summary>
        /// Both min 10 and max 1000 sit on one rule, and the expected text is still the plain
        /// factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_IntWithMinMax()
        {

            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Int32");
            modelProperty.DefaultPropRule = null;
            DMPropRule propRule = new DMPropRule();
            AddpropRuleParameter(propRule, "max", "1000");
            AddpropRuleParameter(propRule, "min", "10");
            modelProperty.DefaultPropRule = propRule;
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Int32", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------

            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Skipped by Ignore. The expected text casts a random int between the min and max values
        /// to short.
        /// </summary>
        [Test, Ignore("Currently dont support this datatype in Firestarter")]
        public void Test_ValidValue_ShortWithMinMax()
        {

            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Int16");
            modelProperty.DefaultPropRule = null;
            AddPropRule(modelProperty, "max", "1000");
            AddPropRule(modelProperty, "min", "10");
            //---------Assert Precondition----------------
            Assert.AreEqual("System.Int16", modelProperty.PropertyTypeString);
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("(short)TestUtilsCodeGen.GetRandomInt(10,1000)", result);
        }

        /// <summary>
        /// The format string passed to string.Format contains no {0} placeholder. So the Max value
        /// given as an argument does not appear in the expected text, which equals the plain
        /// factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_DateTimeWithMax()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "DateTime");
            modelProperty.DefaultPropRule = null;
            // The max value is supplied as a date string in year/month/day form.
            AddPropRule(modelProperty, "max", "2008/01/02");
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual(string.Format("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", ((IModelProperty)modelProperty).Max), result);
        }

        /// <summary>
        /// As in the single-max DateTime test, the pattern has no placeholders. Min and Max are
        /// therefore evaluated but do not appear, and the expected text is the plain factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_DateTimeWithMinMax()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "DateTime");
            modelProperty.DefaultPropRule = null;
            // One rule carries both date bounds, built with AddpropRuleParameter.
            DMPropRule propRule = new DMPropRule();
            AddpropRuleParameter(propRule, "max", "2008/01/02");
            AddpropRuleParameter(propRule, "min", "2008/01/10");
            modelProperty.DefaultPropRule = propRule;
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual(string.Format("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", ((IModelProperty)modelProperty).Min, ((IModelProperty)modelProperty).Max), result);
        }
        #endregion

        #region Getting Valid Values - LookupList

        /// <summary>
        /// A simple lookup list on a String property does not change the expected text from the
        /// plain factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_SimpleLookupList()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDMPropertyWithSimpleLList("System", "String");
            // A bare class with ClassNameBO set replaces the helper's class. The class name is
            // read only after this swap, so the expected text reflects this class.
            DMClass testClass = new DMClass();
            testClass.ClassNameBO = "TestClass";
            modelProperty.Class = testClass;
            string className = modelProperty.Class.ToString();
            // If ToString returns the ClassNameBO, this yields testClass1, and the expected text
            // is factory.GetValidPropValue(testClass1=>testClass1.TestProperty).
            string lowerClassName = className.ToLowerFirstLetter() + "1";

            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Builds a property the same way as GetDmProperty but with a simple lookup list. The
        /// property is constructed directly, filled by SetDMPropTOValidValues, and then its fields
        /// are assigned in order. The last assignment to each field wins: the class ends as the
        /// class linked to the new solution, the type string as assemblyName.typeName, the lookup
        /// list as a fresh DMLookupListSimple, and the name as TestProperty.
        /// </summary>
        private DMProperty GetDMPropertyWithSimpleLList(string assemblyName, string typeName)
        {
            // As in GetDmProperty, a new solution registers the one type that the property's type
            // string names.
            DMSolution solution = new DMSolution();
            solution.PropertyTypes.Add(TestUtilsDMPropertyType.CreateDMProperty(assemblyName, typeName));
            DMAssembly assembly = new DMAssembly { Solution = solution };
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            dmClass.Assembly = assembly;
            // The lookup list is set in the object initializer, before the valid-values helper
            // runs.
            DMProperty dmProperty = new DMProperty
                                {
                                    LookupList = new DMLookupListSimple()
                                };
            // Runs before the assignments below, so those assignments decide the final class, type
            // string, lookup list and name whatever this helper sets.
            TestUtilsDMProperty.SetDMPropTOValidValues(dmProperty, true);
            dmProperty.Class = TestUtilsDMClass.CreateUnsavedValidDMClass();
            dmProperty.PropertyTypeString = "System.String";
            // This class and the type string on the next line are the final values the tests see.
            // They replace the pair assigned just above.
            dmProperty.Class = dmClass;
            dmProperty.PropertyTypeString = assemblyName + "." + typeName;
            // A new lookup list object replaces the one from the initializer.
            dmProperty.LookupList = new DMLookupListSimple();
            // A fixed name, so the expected lambdas in the lookup tests end in .TestProperty.
            dmProperty.PropertyName = "TestProperty";
            return dmProperty;
        }

        /// <summary>
        /// A simple lookup list on an Int32 property also expects the plain factory call.
        /// </summary>
        [Test]
        public void Test_ValidValue_SimpleLookupList_NonString()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDMPropertyWithSimpleLList("System", "Int32");
            // Sets the same name the helper already assigned, keeping the expected property name
            // explicit in this test.
            modelProperty.PropertyName = "TestProperty";
            DMClass testClass = new DMClass();
            testClass.ClassNameBO = "TestClass";
            // The test class replaces the helper's class before the name is read, as in the String
            // lookup test.
            modelProperty.Class = testClass;
            string className = modelProperty.Class.ToString();
            string lowerClassName = className.ToLowerFirstLetter() + "1";

            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("factory.GetValidPropValue(" + lowerClassName + "=>" + lowerClassName + "." + modelProperty.PropertyName + ")", result);
        }

        /// <summary>
        /// Skipped by Ignore. The expected text casts a random lookup-list item to BusinessObject
        /// and reads its ID as a Guid.
        /// </summary>
        [Test]
        [Ignore("TODO 2009-03-30 What are we doing now with the new lookup list format")]
        public void Test_ValidValue_BOLookupList_Guid()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Guid");
            // A simple lookup list is attached to a property built by GetDmProperty, rather than
            // by the lookup helper.
            modelProperty.LookupList = new DMLookupListSimple();
            modelProperty.PropertyName = "TestProperty";
            DMClass testClass = new DMClass();
            testClass.ClassNameBO = "TestClass";
            modelProperty.Class = testClass;

            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("((BusinessObject)GetRandomLookupListValue(testClass.Props[\"TestProperty\"].PropDef.LookupList.GetLookupList())).ID.GetAsGuid()", result);

        }

        /// <summary>
        /// Skipped by Ignore. The expected text reads the object ID of a random lookup-list item
        /// for a String property.
        /// </summary>
        [Test]
        [Ignore("TODO 2009-03-30 What are we doing now with the new lookup list format")]
        public void Test_ValidValue_BOLookupList_String()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "String");
            modelProperty.LookupList = new DMLookupListSimple();
            modelProperty.PropertyName = "TestProperty";
            DMClass testClass = new DMClass();
            testClass.ClassNameBO = "TestClass";
            modelProperty.Class = testClass;

            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("((BusinessObject)GetRandomLookupListValue(testClass.Props[\"TestProperty\"].PropDef.LookupList.GetLookupList())).ID.GetObjectId()", result);
        }

        /// <summary>
        /// Skipped by Ignore. The expected text converts the item's object ID to Int32 with
        /// Convert.ChangeType and casts the result.
        /// </summary>
        [Test]
        [Ignore("TODO 2009-03-30 What are we doing now with the new lookup list format")]
        public void Test_ValidValue_BOLookupList_Int()
        {
            //---------------Set up test objects-------------------
            DMProperty modelProperty = GetDmProperty("System", "Int32");
            modelProperty.LookupList = new DMLookupListSimple();
            modelProperty.PropertyName = "TestProperty";
            DMClass testClass = new DMClass();
            testClass.ClassNameBO = "TestClass";
            modelProperty.Class = testClass;
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(modelProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("(System.Int32) Convert.ChangeType(((BusinessObject)GetRandomLookupListValue(testClass.Props[\"TestProperty\"].PropDef.LookupList.GetLookupList())).ID.GetObjectId(),typeof(System.Int32))", result);

        }

        #endregion

        #region Getting Valid Values - Relationships

        /// <summary>
        /// Skipped by Ignore. The child class owns a ZeroOrOne relationship to the parent class, in
        /// which the child's ParentIDRenamed property maps to the parent's ParentID. The expected
        /// text creates a saved parent and reads its ParentID.
        /// </summary>
        [Test]
        [Ignore("TODO 2009-03-30 On AllRelationships, need to also clone the RelationshipProperties and write tests for it")]
        public void Test_ValidValue_Relationships_FromChild()
        {
            //---------------Set up test objects-------------------
            DMClass parentClass = new DMClass();
            DMProperty parentProperty = new DMProperty { PropertyName = "ParentID", Class = parentClass };
            DMClass childClass = new DMClass {ClassNameBO = "ChildClass"};
            DMProperty childProperty = new DMProperty { PropertyName = "ParentIDRenamed", Class = childClass };
            // RelatedClass points at the parent class, so the relationship runs from child to
            // parent.
            DMRelationship relationship = new DMRelationship { Cardinality = Cardinality.ZeroOrOne, RelatedClass = parentClass };
            // The owner property is on the child and the related property is on the parent. The
            // pair is what connects ParentIDRenamed to ParentID.
            DMRelationshipProperty relationshipProperty = new DMRelationshipProperty { OwnerProperty = childProperty, RelatedProperty = parentProperty };
            relationship.RelationshipProperties.Add(relationshipProperty);
            // The relationship is registered on the child's OwnerRelationships, making the child
            // the owning side.
            childClass.OwnerRelationships.Add(relationship);
            //---------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(childProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("TestUtilsCodeGen.CreateSavedParentClass().ParentID", result);
        }

        /// <summary>
        /// Skipped by Ignore. Here the parent class owns a relationship with cardinality One to the
        /// child class, and ParentID is the owner property. The expected text is a new Guid.
        /// </summary>
        [Test]
        [Ignore("TODO 2009-03-30 On AllRelationships, need to also clone the RelationshipProperties and write tests for it")]
        public void Test_ValidValue_Relationships_ParentPropertyNotInRelationship()
        {
            //---------------Set up test objects-------------------
            DMClass parentClass = new DMClass { ClassNameBO = "ParentClass" };
            // This property gets its type as a DMPropertyType object with type name Guid and
            // assembly System, rather than through PropertyTypeString.
            DMProperty parentProperty = new DMProperty { PropertyName = "ParentID", Class = parentClass, PropertyType = new DMPropertyType() { PropertyTypeName = "Guid", AssemblyName = "System" } };
            DMClass childClass = new DMClass();
            DMProperty childProperty = new DMProperty { PropertyName = "ParentIDRenamed", Class = childClass };
            // RelatedClass is the child class, the reverse of the relationship in the previous
            // test.
            DMRelationship relationship = new DMRelationship { Cardinality = Cardinality.One, RelatedClass = childClass };
            DMRelationshipProperty relationshipProperty = new DMRelationshipProperty { OwnerProperty = parentProperty, RelatedProperty = childProperty };
            relationship.RelationshipProperties.Add(relationshipProperty);
            // The relationship is registered on the parent's OwnerRelationships, so the property
            // under test sits on the owning side.
            parentClass.OwnerRelationships.Add(relationship);
            //---------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(parentProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("Guid.NewGuid()", result);
        }

        /// <summary>
        /// Skipped by Ignore. A relationship owned by the super class maps relatedClassProperty as
        /// owner to superClassProperty as related. The expected text creates a saved related class
        /// and reads RelatedClassID.
        /// </summary>
        [Test]
        [Ignore("TODO 2009-03-30 On AllRelationships, need to also clone the RelationshipProperties and write tests for it")]
        public void Test_ValidValue_Relationships_WithInheritance()
        {
            //---------------Set up test objects-------------------
            DMAssembly dmAssembly = new DMAssembly();
            DMClass relatedClass = new DMClass();
            DMProperty relatedClassProperty = new DMProperty { PropertyName = "RelatedClassID", Class = relatedClass };
            // Both model classes are created through TestUtilsCodeGen on the same assembly.
            DMClass superClass = TestUtilsCodeGen.CreateModelClassOnProject(dmAssembly, "SuperClass");
            DMProperty superClassProperty = TestUtilsCodeGen.CreatePropertyOnClass(superClass, "RelatedClassIDRenamed");
            DMClass childClass = TestUtilsCodeGen.CreateModelClassOnProject(dmAssembly, "ChildClass");
            // The inheritance relationship names SuperClass as the parent of ChildClass.
            DMInheritanceRelationship inheritanceRelationship = new DMInheritanceRelationship { SuperClass = superClass };
            childClass.InheritanceSuperClassRelationship = inheritanceRelationship;
            // The property is created on the super class and then reassigned to the child class
            // before the relationship is built.
            superClassProperty.Class = childClass;
            DMRelationship relationship = new DMRelationship { Cardinality = Cardinality.ZeroOrOne, RelatedClass = relatedClass };
            // Owner and related ends are set with relatedClassProperty as owner and
            // superClassProperty as related, even though the super class owns the relationship.
            DMRelationshipProperty relationshipProperty = new DMRelationshipProperty { OwnerProperty = relatedClassProperty, RelatedProperty = superClassProperty };
            relationship.RelationshipProperties.Add(relationshipProperty);
            // The relationship is registered on the super class, not on the child class that now
            // holds the property.
            superClass.OwnerRelationships.Add(relationship);
            //---------Assert Precondition----------------
            //---------------Execute Test ----------------------
            string result = ValidValueGenerator.GetValidValue(superClassProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("TestUtilsCodeGen.CreateSavedRelatedClass().RelatedClassID", result);
        }

        #endregion
    }
}
