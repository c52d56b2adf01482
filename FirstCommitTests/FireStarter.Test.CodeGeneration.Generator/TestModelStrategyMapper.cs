/*
 * Tests for ModelStrategyMapper, which looks up a generation strategy registered for a model type.
 * Looking up a type with nothing registered must throw an ArgumentException that names the type.
 * An exact registration must return the very instance that was registered. A registration on
 * object or on an interface must also answer for types derived from or assignable to it. Each test
 * builds its own mapper, so no registrations are shared between tests.
 */
using System;
using FireStarter.Base;
using FireStarter.CodeGeneration.Generator;
using NUnit.Framework;

namespace FireStarter.Test.CodeGeneration.Generator
{
    [TestFixture]
    public class TestModelStrategyMapper
    {
        [Test]
        public void TestEmpty_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            ModelStrategyMapper modelStrategyMapper = new ModelStrategyMapper();
            // Object is the root of the type hierarchy, so the lookup has no base type to fall
            // back to and must fail.
            Type modelType = typeof (object);
            //---------------Execute Test ----------------------
            try
            {
                modelStrategyMapper.GetStrategy(modelType);
                // Assert.Fail throws NUnit's AssertionException, not an ArgumentException, so the
                // catch below does not swallow it and the test fails if GetStrategy returns
                // normally.
                Assert.Fail("'ArgumentException' Should have thrown an error as there is nothing in the mapper");
            }
            catch (ArgumentException ex)
            {
                //---------------Test Result -----------------------
                StringAssert.Contains("No strategy exists for the given type: " + modelType.FullName, ex.Message);
            }
        }

        [Test]
        public void TestSimpleMatch()
        {
            //---------------Set up test pack-------------------
            ModelStrategyMapper modelStrategyMapper = new ModelStrategyMapper();
            GenerationStrategyStub stubStrategy = new GenerationStrategyStub();
            Type modelType = typeof (string);
            // The stub is registered under the exact type that is looked up next, so no base-type
            // resolution is needed here.
            modelStrategyMapper.SetStrategy(modelType, stubStrategy);
            //---------------Execute Test ----------------------
            IGenerationStrategy strategyResult = modelStrategyMapper.GetStrategy(modelType);
            //---------------Test Result -----------------------
            Assert.AreSame(stubStrategy, strategyResult);
        }

        [Test]
        public void TestDirectBaseType()
        {
            //---------------Set up test pack-------------------
            ModelStrategyMapper modelStrategyMapper = new ModelStrategyMapper();
            GenerationStrategyStub stubStrategy = new GenerationStrategyStub();
            Type baseType = typeof (object);
            modelStrategyMapper.SetStrategy(baseType, stubStrategy);
            //---------------Execute Test ----------------------
            IGenerationStrategy strategyResultString = modelStrategyMapper.GetStrategy(typeof (string));
            // Int is a value type whose chain runs through ValueType to object, so this checks
            // that the object registration also covers value types.
            IGenerationStrategy strategyResultInt = modelStrategyMapper.GetStrategy(typeof(int));
            //---------------Test Result -----------------------
            Assert.AreSame(stubStrategy, strategyResultString);
            // AreSame checks identity, so the mapper must hand back the registered instance rather
            // than a copy or a new strategy.
            Assert.AreSame(stubStrategy, strategyResultInt);
        }

        [Test]
        public void TestInterfaceBaseType()
        {
            //---------------Set up test pack-------------------
            ModelStrategyMapper modelStrategyMapper = new ModelStrategyMapper();
            GenerationStrategyStub stubStrategy = new GenerationStrategyStub();
            Type interfaceType = typeof (IModelElement);
            // Only the interface is registered, so the following lookup succeeds only if the
            // mapper considers interfaces that the concrete type can be assigned to.
            modelStrategyMapper.SetStrategy(interfaceType, stubStrategy);
            //---------------Execute Test ----------------------
            IGenerationStrategy strategyResultModelElementStub = modelStrategyMapper.GetStrategy(typeof (ModelElementStub));
            //---------------Test Result -----------------------
            Assert.AreSame(stubStrategy, strategyResultModelElementStub);
        }
    }
}
