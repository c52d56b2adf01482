/*
 * Unit tests pin down how an IfExpression decides whether to emit its Part. Each test builds the
 * expression from a condition string and attaches a LiteralExpression, or a chain of expressions,
 * as Part. It then registers a GenerationStrategyStub or a ReflectionGenerationStrategy with a
 * ModelStrategyMapper for the model element's type. Generate returns the Part's output when the
 * condition holds and an empty string when it does not, while EvaluateExpression returns the
 * boolean alone. The conditions cover a bare property read as a boolean, a leading '!', EQUALS
 * against property values, quoted literals and NULL, and a dotted path to a related element's
 * property.
 */
#region Using

using FireStarter.CodeGeneration.Generator;
using NUnit.Framework;

#endregion

namespace FireStarter.Test.CodeGeneration.Generator
{
    [TestFixture]
    public class TestIfExpression : TestBase
    {
        /// <summary>
        /// Construction only stores the condition and the Part, and nothing is evaluated until
        /// Generate runs, so this test needs no mapper or strategy.
        /// </summary>
        [Test]
        public void Test_Creation()
        {
            IfExpression expression = new IfExpression("TestBoolean");
            LiteralExpression inner = new LiteralExpression(" test; \n");
            
            expression.Part = inner;

            Assert.AreSame(inner, expression.Part);
            // Next stays null when only Part is assigned, so this expression ends its chain.
            Assert.IsNull(expression.Next);
            // The condition string given to the constructor comes back unchanged through
            // PropertyName.
            Assert.AreEqual("TestBoolean", expression.PropertyName);
        }

        /// <summary>
        /// The stub returns the text "true" for TestBoolean, so the condition holds and the full
        /// Part text is returned.
        /// </summary>
        [Test]
        public void Test_Generation_BooleanIsTrue()
        {
            IfExpression expression = new IfExpression("TestBoolean");
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            // The stub hands back strings, so the IF itself has to read the text "true" as a
            // boolean.
            strategy.SetValue("TestBoolean", "true");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            // Strategies are looked up by the model element's type, so the mapper needs one for
            // ModelElementStub before Generate runs.
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("test; ", result);
        }

        /// <summary>
        /// With "false" the Part is skipped and Generate yields an empty string rather than null.
        /// </summary>
        [Test]
        public void Test_Generation_BooleanIsFalse()
        {
            IfExpression expression = new IfExpression("TestBoolean");
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestBoolean", "false");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());
            Assert.AreEqual("", result);
        }

        /// <summary>
        /// A value such as "invalidvalue" is neither true nor false, and Generate must throw rather
        /// than quietly treat it as false.
        /// </summary>
        [Test]
        public void Test_Generation_ThrowsExceptionIfBooleanCastFails()
        {
            IfExpression expression = new IfExpression("TestBoolean");
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestBoolean", "invalidvalue");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            try
            {
                expression.Generate(mapper, new ModelElementStub());
                // Reaching this line means Generate returned normally, which counts as a failure.
                Assert.Fail("Failed boolean conversion should throw exception");
            }
                //---------------- Test Error -----------------------
            catch (GenerationException ex)
            {
                // The message names the offending property, and the comparison ignores case.
                StringAssert.AreEqualIgnoringCase("During generation of an IF statement, the property 'TestBoolean' did not return a value that could be cast to a boolean.", ex.Message);
            }
        }

        /// <summary>
        /// Part can be a chain: a ValueExpression whose Next is a literal, and when the condition
        /// holds the IF emits the output of the whole chain.
        /// </summary>
        [Test]
        public void Test_Generation_WithComplexPart()
        {
            //--------------- Set up test pack ------------------
            ValueExpression part = new ValueExpression("PropName");
            IfExpression expression = new IfExpression("TestBoolean");
            LiteralExpression inner = new LiteralExpression(";\n");
            part.Next = inner;
            expression.Part = part;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestBoolean", "true");
            strategy.SetValue("PropName", "PropNameValue");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            // The strategy is registered against the IModelElement interface rather than a
            // concrete class, and a DMClass instance is passed in, so the mapper is expected to
            // find it for that element.
            mapper.SetStrategy(typeof(FireStarter.Base.IModelElement), strategy);
            FireStarter.Base.IModelClass classDef = new FireStarterModeller.BO.DMClass();

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, classDef);

            // "PropNameValue" comes from the ValueExpression and ";\n" from the literal that
            // follows it, giving "PropNameValue;\n".
            Assert.AreEqual("PropNameValue;\n", result);
            // The stub's ModelElement must be the very classDef passed to Generate, so the element
            // reaches the strategy unchanged.
            Assert.AreSame(classDef, strategy.ModelElement);
        }

        /// <summary>
        /// A leading '!' negates the condition: TestBoolean is "false", so "!TestBoolean" holds and
        /// the Part is emitted.
        /// </summary>
        [Test]
        public void Test_NotReversesBoolean()
        {
            //--------------- Set up test pack ------------------
            string exp = "!TestBoolean";
            IfExpression expression = new IfExpression(exp);
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestBoolean", "false");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("test; ", result);
        }

        /// <summary>
        /// EQUALS compares a property's value with a quoted literal; the quotes mark plain text,
        /// not a property name to look up.
        /// </summary>
        [Test]
        public void Test_Equals_ReturnsTrue_ValueEqualsLiteral()
        {
            //--------------- Set up test pack ------------------
            string exp = "TestString EQUALS \"Hello\"";
            IfExpression expression = new IfExpression(exp);
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            // "Hello" matches the literal "Hello", so the condition is true and "test; " is
            // returned.
            strategy.SetValue("TestString", "Hello");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("test; ", result);
        }

        /// <summary>
        /// "Hello world" only begins with "Hello", so the comparison is false and the output is
        /// empty; a partial match does not count.
        /// </summary>
        [Test]
        public void Test_Equals_ReturnsFalse_ValueNotEqualsLiteral()
        {
            //--------------- Set up test pack ------------------
            string exp = "TestString EQUALS \"Hello\"";
            IfExpression expression = new IfExpression(exp);
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestString", "Hello world");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("", result);
        }

        /// <summary>
        /// With no quotes on either side, both operands are property names whose values come from
        /// the strategy.
        /// </summary>
        [Test]
        public void Test_Equals_ReturnsTrue_ValueEqualsValue()
        {
            //--------------- Set up test pack ------------------
            string exp = "TestString EQUALS OtherString";
            IfExpression expression = new IfExpression(exp);
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestString", "Hello");
            // Both properties return "Hello", so the two values match and the Part is emitted.
            strategy.SetValue("OtherString", "Hello");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("test; ", result);
        }

        [Test]
        public void Test_Equals_ReturnsFalse_ValueNotEqualsValue()
        {
            //--------------- Set up test pack ------------------
            string exp = "TestString EQUALS OtherString";
            IfExpression expression = new IfExpression(exp);
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            // The values "Hello world" and "Hello" differ, so nothing is generated.
            strategy.SetValue("TestString", "Hello world");
            strategy.SetValue("OtherString", "Hello");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("", result);
        }

        /// <summary>
        /// A literal may also stand on the left of EQUALS, with the property on the right.
        /// </summary>
        [Test]
        public void Test_Equals_ReturnsTrue_LiteralEqualsValue()
        {
            //--------------- Set up test pack ------------------
            string exp = "\"Hello\" EQUALS TestString";
            IfExpression expression = new IfExpression(exp);
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestString", "Hello");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("test; ", result);
        }

        [Test]
        public void Test_Equals_ReturnsFalse_LiteralNotEqualsValue()
        {
            //--------------- Set up test pack ------------------
            string exp = "\"Hello\" EQUALS TestString";
            IfExpression expression = new IfExpression(exp);
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            // "Hello" against "Hello world" fails in this order too, giving an empty result.
            strategy.SetValue("TestString", "Hello world");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("", result);
        }

        /// <summary>
        /// Three operands chained with two EQUALS: TestString, TestString2 and the literal are all
        /// "Hello", so the condition holds.
        /// </summary>
        [Test]
        public void Test_Equals_ReturnsTrue_ValueEqualsValueEqualsLiteral()
        {
            //--------------- Set up test pack ------------------
            string exp = string.Format("{0} EQUALS {1} EQUALS \"Hello\"", "TestString", "TestString2");
            IfExpression expression = new IfExpression(exp);
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestString", "Hello");
            strategy.SetValue("TestString2", "Hello");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("test; ", result);
        }

        [Test]
        public void Test_Equals_ReturnsFalse_ValueNotEqualsValueEqualsLiteral()
        {
            //--------------- Set up test pack ------------------
            string exp = string.Format("{0} EQUALS {1} EQUALS \"Hello\"", "TestString", "TestString2");
            IfExpression expression = new IfExpression(exp);
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            // Only the first operand differs ("Hello world"), yet that alone makes the whole
            // chained condition false.
            strategy.SetValue("TestString", "Hello world");
            strategy.SetValue("TestString2", "Hello");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            Assert.AreEqual("", result);
        }

        /// <summary>
        /// Unquoted NULL stands for a missing value, and a non-null string compared with it gives
        /// false; EvaluateExpression returns the condition as a bool without generating, so no Part
        /// is set.
        /// </summary>
        [Test]
        public void Test_EqualsNull_ReturnsFalseForNotNullValue()
        {
            //--------------- Set up test pack ------------------
            string exp = string.Format("{0} EQUALS NULL", "TestString");
            IfExpression expression = new IfExpression(exp);

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestString", "Hello world");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            bool result = expression.EvaluateExpression(mapper, new ModelElementStub());

            //--------------- Test Result -----------------------
            Assert.IsFalse(result);
        }

        [Test]
        public void Test_EqualsNull_ReturnsTrueForNullValue()
        {
            //--------------- Set up test pack ------------------
            string exp = string.Format("{0} EQUALS NULL", "TestString");
            IfExpression expression = new IfExpression(exp);

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            // The stub returns null for TestString, which EQUALS NULL must count as a match.
            strategy.SetValue("TestString", null);
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            bool result = expression.EvaluateExpression(mapper, new ModelElementStub());

            //--------------- Test Result -----------------------
            Assert.IsTrue(result);
        }

        /// <summary>
        /// A dotted name is followed through related elements: "Parent.StubValue" reads StubValue
        /// on item.Parent, not on item.
        /// </summary>
        [Test]
        public void Test_RelatedPropertyInIf()
        {
            const string hello = "hello";
            
            //--------------- Set up test pack ------------------
            string exp = string.Format("{0} EQUALS \"{1}\"", "Parent.StubValue", hello);
            IfExpression expression = new IfExpression(exp);

            var item = new ModelElementStub();
            var parent = new ModelElementStub();
            parent.StubValue = hello;
            // Only the parent gets "hello"; item's own StubValue is never set here, so a match
            // shows the path was followed.
            item.Parent = parent;

            ModelStrategyMapper mapper = new ModelStrategyMapper();
            // A ReflectionGenerationStrategy replaces the stub, and no values are set on any
            // strategy, so the comparison can only succeed by reading StubValue from the parent
            // object itself.
            mapper.SetStrategy(typeof(ModelElementStub), new ReflectionGenerationStrategy());


            //--------------- Execute Test ----------------------
            bool result = expression.EvaluateExpression(mapper, item);

            //--------------- Test Result -----------------------
            Assert.IsTrue(result);
        }

        #region Equals expression tests

        /// <summary>
        /// The '!' negates the comparison's result: TestString is "Hello", so the comparison is
        /// true, the negation makes it false, and the output is empty.
        /// </summary>
        [Test]
        public void Test_Equals_NotReversesBoolean()
        {
            //--------------- Set up test pack ------------------
            IfExpression expression = new IfExpression("!TestString EQUALS \"Hello\"");
            LiteralExpression inner = new LiteralExpression("test; ");
            expression.Part = inner;

            GenerationStrategyStub strategy = new GenerationStrategyStub();
            strategy.SetValue("TestString", "Hello");
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(ModelElementStub), strategy);

            //--------------- Execute Test ----------------------
            string result = expression.Generate(mapper, new ModelElementStub());

            //--------------- Test Result -----------------------
            Assert.AreEqual("", result);
        }

        #endregion Equals expression tests

    }
}
