/*
 * Checks ForEachExpression, which holds a collection name and a Part expression and, when
 * generated, renders Part once for each element of that collection and joins the results. The
 * collection comes from the generation strategy that the ModelStrategyMapper holds for the
 * element's type; here the strategies are stubs given a named list through SetCollection. In the
 * complex test, Part is a ValueExpression chained through Next to a literal, so each property is
 * rendered by the strategy mapped to IModelProperty and then followed by the separator.
 */
using System.Collections.Generic;
using FireStarter.CodeGeneration.Generator;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test;
using NUnit.Framework;
using Rhino.Mocks;
using FireStarter.Base;

namespace FireStarter.Test.CodeGeneration.Generator
{
    [TestFixture]
    public class TestForEachExpression
    {

        [Test]
        public void Test_ForEachExpression_Creation()
        {
            //---------------Set up test pack-------------------
            var forEachExpression = new ForEachExpression("IModelPropDefs");
            var literal = new LiteralExpression(" test; \n");
            forEachExpression.Part = literal;
            //---------------Test Result -----------------------
            Assert.AreSame(literal, forEachExpression.Part);
            // Only Part is set, so Next stays unset after construction.
            Assert.IsNull(forEachExpression.Next);
            Assert.AreEqual("IModelPropDefs", forEachExpression.CollectionName);
        }

        [Test]
        public void Test_ForEachExpression_Generation()
        {
            //---------------Set up test pack-------------------
            var forEachExpression = new ForEachExpression("IModelPropDefs");
            var literal = new LiteralExpression("test; ");
            forEachExpression.Part = literal;

            var generationStrategyStub = new GenerationStrategyStub();
            // Two elements in the collection, so the literal "test; " is emitted twice.
            generationStrategyStub.SetCollection("IModelPropDefs", new List<IModelElement> { new ModelElementStub(), new ModelElementStub() });
            var mapper = new ModelStrategyMapper();
            // The strategy is registered under the concrete ModelElementStub type, matching the
            // element later passed to Generate.
            mapper.SetStrategy(typeof(ModelElementStub), generationStrategyStub);
            //---------------Execute Test ----------------------
            string generatedString = forEachExpression.Generate(mapper, new ModelElementStub());
            //---------------Test Result -----------------------
            Assert.AreEqual("test; test; ", generatedString);
        }

        [Test]
        public void Test_ForEachExpression_Generation_WithComplexPart()
        {
            //---------------Set up test pack-------------------
            var valueExpression = new ValueExpression("PropName");
            var forEachExpression = new ForEachExpression("IModelPropDefs");
            var literal = new LiteralExpression(";\n");
            // Chaining the literal after the value makes each iteration produce the property name
            // followed by ";\n".
            valueExpression.Next = literal;
            forEachExpression.Part = valueExpression;

            var modelClassStrategyStub = new GenerationStrategyStub();
            string propName1 = "PropName1";
            string propName2 = "PropName2";
            var modelPropDef1 = new ModelPropertyStub(propName1);
            var modelPropDef2 = new ModelPropertyStub(propName2);
            modelClassStrategyStub.SetCollection("IModelPropDefs", new List<IModelElement> { modelPropDef1, modelPropDef2 });
            var mapper = new ModelStrategyMapper();
            // The element passed in is a DMClass, so this setup requires the mapper to find the
            // strategy registered under the IModelClass interface.
            mapper.SetStrategy(typeof(IModelClass), modelClassStrategyStub);
            var modelPropDefStrategyStub = new GenerationPropertyStrategyStub();
            // Each property in the loop is rendered by this stub, and the expected output shows it
            // yields the property's name.
            mapper.SetStrategy(typeof(IModelProperty), modelPropDefStrategyStub);
            IModelClass modelElement = new DMClass();
            //---------------Execute Test ----------------------
            string generatedString = forEachExpression.Generate(mapper, modelElement);
            //---------------Test Result -----------------------
            Assert.AreEqual(propName1 + ";\n" + propName2 + ";\n", generatedString);
            // The class strategy stub records the element it was asked about, which must be the
            // very DMClass passed to Generate.
            Assert.AreSame(modelElement, modelClassStrategyStub.ModelElement);
        }
    }
}
