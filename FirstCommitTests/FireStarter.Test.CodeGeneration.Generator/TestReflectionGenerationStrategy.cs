/*
 * Exercises ReflectionGenerationStrategy, which resolves named values and collections on
 * IModelElement objects for code-generation templates. Each test builds a strategy and a
 * MockModelElement or MockModelElementParent holding the data. Some tests add a
 * ModelStrategyMapper that maps IModelElement back to the same strategy, which is what lets a
 * lookup that fails on a child continue on that child's Parent. GetValue and GetCollection are
 * checked for plain reads, case-insensitive names, the '#' and '+' name modifiers, delegate
 * overrides, and the exceptions for missing or wrongly typed properties. The last tests build a
 * three-level DMClass inheritance chain and read AllProperties through GetReflectedCollection and
 * GetReflectedValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FireStarter.Base;
using FireStarter.CodeGeneration;
using FireStarter.CodeGeneration.Generator;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarter.Test.CodeGeneration.Generator
{
    /// <summary>
    /// The private mock element classes at the end of the fixture supply the properties that the
    /// tests read by name, so renaming any of their members changes the string a test must pass.
    /// </summary>
    [TestFixture]
    public class TestReflectionGenerationStrategy
    {
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            // Registers the class definitions from BOBroker's XML in Habanero's global
            // ClassDef.ClassDefs once for the whole fixture, before any DMClass or DMProperty is
            // created by the inheritance tests.
            ClassDef.ClassDefs.Add(new XmlClassDefsLoader(BOBroker.GetClassDefsXml(), new DtdLoader()).LoadClassDefs());
            // Sets an in-memory data accessor as the global BORegistry accessor, so business
            // objects in these tests use an in-memory store rather than a database.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [Test]
        public void TestGetValue_String()
        {
            // A null mapper is passed because Value exists directly on the element, so there is no
            // need to reach a parent; the random string keeps the match from passing by
            // coincidence.
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            string expValue = TestUtilsCodeGen.GetRandomString();
            IModelElement element = new MockModelElement(expValue);
            object actualValue = generationStrategy.GetValue(null, element, "Value");
            Assert.AreEqual(expValue, actualValue);
        }

        [Test]
        public void TestGetValue_Int()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // Random().Next() gives a non-negative int; it comes back boxed as object, and
            // AreEqual compares it by value.
            int expValue = new Random().Next();
            IModelElement element = new MockModelElement(expValue);
            object actualValue = generationStrategy.GetValue(null, element, "Value");
            Assert.AreEqual(expValue, actualValue);
        }

        [Test]
        public void TestGetValue_Null()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // Value exists but holds null, and the test expects null back rather than a
            // missing-property error.
            IModelElement element = new MockModelElement(null);
            object actualValue = generationStrategy.GetValue(null, element, "Value");
            Assert.IsNull(actualValue);
        }

        [Test]
        public void TestGetValue_NonExistantProperty()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            const string expPropertyName = "NotExistingProp";
            // MockModelElement has no NotExistingProp member, its Parent is null and the mapper is
            // null, so there is nowhere else to look; the exception must carry the name in
            // PropertyName and the element's full runtime type name in its message.
            IModelElement element = new MockModelElement(null);

            try
            {
                generationStrategy.GetValue(null, element, expPropertyName);
                // Assert.Fail throws NUnit's AssertionException, which the
                // PropertyMissingException catch below does not catch, so the test still fails if
                // GetValue returns normally.
                Assert.Fail("Should have thrown an error");
            }
            catch (PropertyMissingException ex)
            {
                StringAssert.Contains(expPropertyName, ex.PropertyName);
                StringAssert.Contains(
                    string.Format("The property '{0}' does not exist on this IModelElement of type '{1}'."
                    , expPropertyName, element.GetType().FullName), ex.Message);
            }

        }

        [Test]
        public void TestGetValue_ParentProperty()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // ParentProperty exists only on MockModelElementParent, not on the child. Because the
            // mapper maps IModelElement to this same strategy, GetValue is expected to miss on the
            // child, then resolve the name on child.Parent and return the parent's value.
            const string expPropertyName = "ParentProperty";
            var expectedParent = new MockModelElementParent();
            expectedParent.ParentProperty = TestUtilsCodeGen.GetRandomString();
            var child = new MockModelElement(null);
            child.Parent = expectedParent;
            var strategyMapper = new ModelStrategyMapper();
            strategyMapper.SetStrategy(typeof(IModelElement), generationStrategy); 
            
            object actualValue = generationStrategy.GetValue(strategyMapper, child, expPropertyName);
            
            Assert.AreEqual(expectedParent.ParentProperty, actualValue);     
        }

        [Test]
        public void TestGetValue_ParentProperty_DoesntExist()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // Neither the child nor its parent has NonExistingParentProperty; the expected message
            // names the child's type, the element first asked, not the parent's type.
            const string expPropertyName = "NonExistingParentProperty";
            var expectedParent = new MockModelElementParent();
            expectedParent.ParentProperty = TestUtilsCodeGen.GetRandomString();
            var child = new MockModelElement(null);
            child.Parent = expectedParent;
            var strategyMapper = new ModelStrategyMapper();
            strategyMapper.SetStrategy(typeof(IModelElement), generationStrategy); 
            
            try
            {
                generationStrategy.GetValue(strategyMapper, child, expPropertyName);
                Assert.Fail("Should have thrown an error");
            }
            catch (PropertyMissingException ex)
            {
                StringAssert.Contains(expPropertyName, ex.PropertyName);
                StringAssert.Contains(
                    string.Format("The property '{0}' does not exist on this IModelElement of type '{1}'."
                    , expPropertyName, child.GetType().FullName), ex.Message);
            }
        }

        [Test]
        public void TestGetValue_IsCaseInsensitive()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            string expValue = TestUtilsCodeGen.GetRandomString();
            IModelElement element = new MockModelElement(expValue);
            // The name is passed upper-cased as VALUE yet must match the property Value, so
            // property lookup ignores case.
            object actualValue = generationStrategy.GetValue(null, element, "VALUE");
            Assert.AreEqual(expValue, actualValue);
        }

        [Test]
        public void TestGetValue_CamelCase()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            string expValue = "PropertyName";
            IModelElement element = new MockModelElement(expValue);
            // A leading '#' asks for camel case: the '#' is dropped before Value is looked up, and
            // PropertyName comes back as propertyName, with only the first letter lowered.
            object actualValue = generationStrategy.GetValue(null, element, "#Value");
            Assert.AreEqual("propertyName", actualValue);
        }

        [Test]
        public void TestGetValue_Plural()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            string expValue = "PropertyName";
            IModelElement element = new MockModelElement(expValue);
            // A trailing '+' asks for the plural: PropertyName becomes PropertyNames. This case
            // only covers a word ending in a consonant, where an s is appended.
            object actualValue = generationStrategy.GetValue(null, element, "Value+");
            Assert.AreEqual("PropertyNames", actualValue);
        }

        [Test]
        public void TestGetValue_PluralAndCamelCase()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            string expValue = "PropertyName";
            IModelElement element = new MockModelElement(expValue);
            // The two modifiers combine: '#Value+' reads Value and yields propertyNames, with the
            // first letter lowered and an s appended.
            object actualValue = generationStrategy.GetValue(null, element, "#Value+");
            Assert.AreEqual("propertyNames", actualValue);
        }

        [Test, Ignore("Future feature")]
        public void TestGetValue_SubProperties()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            MockModelElementParent parentElement = new MockModelElementParent();
            parentElement.ParentProperty = "hello";
            string value = "PropertyName";
            IModelElement element = new MockModelElement(value);
            element.Parent = parentElement;
            object actualValue = generationStrategy.GetValue(null, element, "Parent.ParentProperty");
            Assert.AreEqual("hello", actualValue);
        }

        [Test]
        public void TestGetCollection()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            MockModelElement element = new MockModelElement();
            element.ModelElements.Add(new MockModelElement());
            IEnumerable<IModelElement> actual = 
                generationStrategy.GetCollection(null, element, "ModelElements");
            // AreSame requires GetCollection to return the very list instance held by the
            // property, not a copy, when the property is an IList<IModelElement>.
            Assert.AreSame(element.ModelElements, actual);
        }

        [Test]
        public void TestGetCollection_OfCollection()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            MockModelElement element = new MockModelElement();
            // EnumerableModelElements is a Collection<IModelElement> rather than a List, so a
            // second concrete collection type must also be returned as the same instance.
            element.EnumerableModelElements.Add(new MockModelElement());
            IEnumerable<IModelElement> actual = 
                generationStrategy.GetCollection(null, element, "EnumerableModelElements");
            Assert.AreSame(element.EnumerableModelElements, actual);
        }

        [Test]
        public void TestGetCollection_OfSubTypeItems()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            MockModelElement element = new MockModelElement();
            element.EnumerableModelClasses.Add(CreateMockModelClass());
            IEnumerable<IModelElement> actual = 
                generationStrategy.GetCollection(null, element, "EnumerableModelClasses");
            // EnumerableModelClasses holds IModelClass items rather than IModelElement ones;
            // NUnit's AreEqual compares collection contents, so an equal sequence passes here
            // where AreSame would need the same instance.
            Assert.AreEqual(element.EnumerableModelClasses, actual);
        }

        [Test]
        public void TestGetCollection_NotEnumerable()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // Value holds the int 1, which is not IEnumerable; the test expects an
            // InvalidCastException whose message names the property.
            MockModelElement element = new MockModelElement(1);
            try
            {
                generationStrategy.GetCollection(null, element, "Value");
                Assert.Fail("Should have thrown an error");
            }
            catch (InvalidCastException ex)
            {
                StringAssert.Contains(
                    "The property 'Value' did not return an object of type IEnumerable.", ex.Message);
            }
        }

        [Test]
        public void TestGetCollection_EnumerableButItemsNotIModelElement()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // A List<object> is enumerable, so the not-IEnumerable error must not appear; for this
            // mix of a model class stub, two ints and a string, the test expects the 'none of the
            // items' message instead.
            IList<object> value = new List<object>() {CreateMockModelClass(), 400, 2300, "x"};
            MockModelElement element = new MockModelElement(value );
            try
            {
                generationStrategy.GetCollection(null, element, "Value");
                Assert.Fail("Should have thrown an error");
            }
            catch (InvalidCastException ex)
            {
                StringAssert.Contains(
                    "The property 'Value' returned an IEnumerable but none of the items were of type IModelElement.", ex.Message);
            }
        }

        [Test]
        public void TestGetCollection_PropertyReturnsNull()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            MockModelElement element = new MockModelElement(null);
            IEnumerable<IModelElement> actual = generationStrategy.GetCollection(null, element, "Value");
            // A property that exists but returns null yields an empty collection rather than null
            // or an error; NUnit compares the sequences item by item, so any empty
            // IEnumerable<IModelElement> passes.
            Assert.AreEqual(new List<IModelElement>(), actual);
        }

        [Test]
        public void TestGetCollection_NonExistantProperty()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // When the name does not exist at all, the test expects PropertyMissingException, the
            // same contract as GetValue, and not the InvalidCastException of the wrong-type cases.
            const string expPropertyName = "NotExistingProp";
            IModelElement element = new MockModelElement(null);
            try
            {
                generationStrategy.GetCollection(null, element, expPropertyName);
                Assert.Fail("Should have thrown an error");
            }
            catch (PropertyMissingException ex)
            {
                StringAssert.Contains(expPropertyName, ex.PropertyName);
                StringAssert.Contains(
                    string.Format("The property '{0}' does not exist on this IModelElement of type '{1}'."
                    , expPropertyName, element.GetType().FullName), ex.Message);
            }

        }

        [Test]
        public void TestGetCollection_ParentProperty()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            const string expPropertyName = "ModelChildren";
            var expectedParent = new MockModelElementParent();
            expectedParent.ModelChildren = new List<IModelElement>();
            var child = new MockModelElement(null);
            child.Parent = expectedParent;
            var strategyMapper = new ModelStrategyMapper();
            // ModelChildren exists only on the parent; through the mapper, GetCollection must
            // return the parent's list instance itself, which AreSame checks below.
            strategyMapper.SetStrategy(typeof(IModelElement), generationStrategy);
            
            var actualValue = generationStrategy.GetCollection(strategyMapper, child, expPropertyName);
            
            Assert.AreSame(expectedParent.ModelChildren, actualValue);     
        }

        [Test]
        public void TestGetCollection_ParentProperty_DoesntExist()
        {
            IGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // As with GetValue, the message for a name missing on both child and parent names the
            // child's full type.
            const string expPropertyName = "NonExistingParentModelChildren";
            var parent = new MockModelElementParent();
            parent.ModelChildren = new List<IModelElement>();
            var child = new MockModelElement(null);
            child.Parent = parent;
            var strategyMapper = new ModelStrategyMapper();
            strategyMapper.SetStrategy(typeof(IModelElement), generationStrategy); 

            try
            {
                generationStrategy.GetCollection(strategyMapper, child, expPropertyName);
                Assert.Fail("Should have thrown an error");
            }
            catch (PropertyMissingException ex)
            {
                StringAssert.Contains(expPropertyName, ex.PropertyName);
                StringAssert.Contains(
                    string.Format("The property '{0}' does not exist on this IModelElement of type '{1}'."
                    , expPropertyName, child.GetType().FullName), ex.Message);
            }
        }

        [Test]
        public void Test_Generation_WithComplexPart_WithParentProperty()
        {
            string expectedValue = "Value1";
            string expectedValue2 = "Value2";
            // The template is a chain of expressions linked through Next, and ForEachExpression
            // renders its Part once per item of the named collection. Traced with ParentProperty
            // ClassName and children Value1 and Value2, the output is 'ClassName', ' ',
            // 'ClassName', ';\n', and then for each child 'ClassName' + '.' + its Value + ' =
            // 1;\n'. That is exactly the string asserted at the end.
            TemplateExpression template =
                new ValueExpression("ParentProperty")
                    {
                        Next = new LiteralExpression(" ")
                            {
                                Next = new ValueExpression("ParentProperty")
                                    {
                                        Next = new LiteralExpression(";\n")
                                            {
                                                Next = new ForEachExpression("ModelChildren")
                                                    {
                                                        Part = new ValueExpression("ParentProperty")
                                                            {
                                                                Next = new LiteralExpression(".")
                                                                    {
                                                                        Next = new ValueExpression("Value")
                                                                            {
                                                                                Next = new LiteralExpression(" = 1;\n")
                                                                            }
                                                                    }
                                                            }
                                                    }
                                            }
                                    }
                            }
                    };
            ReflectionGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            var strategyMapper = new ModelStrategyMapper();
            // This mapping is what lets ValueExpression("ParentProperty") inside the loop,
            // evaluated against each child that lacks that property, fall back to the child's
            // Parent.
            strategyMapper.SetStrategy(typeof (IModelElement), generationStrategy); 
            var parent = new MockModelElementParent { ParentProperty = "ClassName"};
            var childElement1 = new MockModelElement {Parent = parent, Value = expectedValue};
            // Each child is both listed in ModelChildren and points back through Parent: the loop
            // needs the list, and the ParentProperty fallback needs the back-reference.
            parent.ModelChildren.Add(childElement1);
            var childElement2 = new MockModelElement { Parent = parent, Value = expectedValue2 };
            parent.ModelChildren.Add(childElement2);
            
            var actualValue = template.Generate(strategyMapper, parent);
            
            Assert.AreEqual("ClassName ClassName;\nClassName." + expectedValue + " = 1;\nClassName." + expectedValue2 + " = 1;\n", actualValue);
        }

        [Test]
        public void TestDelegatesCollectionsNotNull()
        {
            var generationStrategy = new ReflectionGenerationStrategy();
            // Both delegate maps must already exist on a new strategy, because callers Add to them
            // directly, as the following tests do.
            Assert.IsNotNull(generationStrategy.ValueDelegates);
            Assert.IsNotNull(generationStrategy.CollectionDelegates);
        }

        [Test]
        public void TestValueDelegates_OveridesReflection()
        {
            ReflectionGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // A delegate registered for Value takes precedence over reflection: the element's
            // Value property holds the string "Value", yet the delegate's "hello world" is
            // returned.
            generationStrategy.ValueDelegates.Add("Value", 
                delegate(IModelElement e) { return "hello world"; });
            IModelElement element = new MockModelElement("Value");
            object actualValue = generationStrategy.GetValue(null, element, "Value");
            Assert.AreEqual("hello world", actualValue);
        }

        [Test]
        public void TestValueDelegates_CaseInsensitive()
        {
            ReflectionGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // The key is stored as value and looked up as VALUE, so the delegate map must compare
            // keys without regard to case.
            generationStrategy.ValueDelegates.Add("Value".ToLower(), 
                delegate(IModelElement e) { return "hello world"; });
            IModelElement element = new MockModelElement("Value");
            object actualValue = generationStrategy.GetValue(null, element, "Value".ToUpper());
            Assert.AreEqual("hello world", actualValue);
        }

        [Test]
        public void TestCollectionDelegates_OveridesReflection()
        {
            List<IModelElement> expectedList = new List<IModelElement>();
            ReflectionGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // The mock's Value property is null and nothing on the element holds expectedList, so
            // AreSame passing shows that the delegate's result is returned unchanged.
            generationStrategy.CollectionDelegates.Add("Value", 
                delegate(IModelElement e) { return expectedList; });
            MockModelElement element = new MockModelElement();
            element.ModelElements.Add(new MockModelElement());
            IEnumerable<IModelElement> actual = 
                generationStrategy.GetCollection(null, element, "Value");
            Assert.AreSame(expectedList, actual);
        }

        [Test]
        public void TestCollectionDelegates_CaseInsensitive()
        {
            List<IModelElement> expectedList = new List<IModelElement>();
            ReflectionGenerationStrategy generationStrategy = new ReflectionGenerationStrategy();
            // As with value delegates, collection delegate keys match regardless of case.
            generationStrategy.CollectionDelegates.Add("Value".ToLower(), 
                delegate(IModelElement e) { return expectedList; });
            MockModelElement element = new MockModelElement();
            element.ModelElements.Add(new MockModelElement());
            IEnumerable<IModelElement> actual = 
                generationStrategy.GetCollection(null, element, "Value".ToUpper());
            Assert.AreSame(expectedList, actual);
        }

        [Test]
        public void TestWithExplicitInterfaceImplementation()
        {
            // The stub implements IModelElement.Parent explicitly, so the class exposes no public
            // Parent member, yet GetReflectedValue is expected to find it. Both objects must be
            // this stub type, because the explicit setter casts its value to the stub class.
            IModelElement expectedParent = new ModelElementWithExplicitInterfaceImplementationStub();
            IModelElement element = new ModelElementWithExplicitInterfaceImplementationStub();
            element.Parent = expectedParent;
            ReflectionGenerationStrategy stategy = new ReflectionGenerationStrategy();
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(IModelElement), stategy);

            object parent = stategy.GetReflectedValue(mapper, element, "Parent");

            Assert.AreSame(parent, expectedParent);
        }

        [Test]
        public void TestDotInPropertyCallsToSubproperty()
        {
            MockModelElement element = new MockModelElement();
            MockModelElementParent parent = new MockModelElementParent();
            parent.ParentProperty = "parentpropertyvalue";
            element.Parent = parent;
            ReflectionGenerationStrategy stategy = new ReflectionGenerationStrategy();
            ModelStrategyMapper mapper = new ModelStrategyMapper();
            mapper.SetStrategy(typeof(IModelElement), stategy);

            // The dotted name reads Parent on the element and then ParentProperty on that result,
            // one segment at a time.
            object actualParentProperty = stategy.GetReflectedValue(mapper, element, "Parent.ParentProperty");

            Assert.AreEqual("parentpropertyvalue",actualParentProperty);
        }
        [Test]
        public void Test_GetReflectedCollection_WhenAllProperties_SuperClass_TwoLevel_ShouldUseSubClassesClassName()
        {
            //--------------Setup Test Pack------------------
            DMClass dmClassBottom = new DMClass{ClassNameBO = "SubClass"};
            // Builds SubClass inheriting from SuperClass, which inherits from SuperSuperClass,
            // with one unsaved property on each. AllProperties on the bottom class must include
            // all three properties. Each property's Parent, cast to IModelClass, must report
            // SubClass as ClassName, even for properties declared higher up.
            DMProperty dmPropertySubClass = CreateDmProperty(dmClassBottom);
            DMClass dmClassMiddle = new DMClass{ClassNameBO = "SuperClass"};
            DMProperty dmPropertySuperClass = CreateDmProperty(dmClassMiddle);
            DMClass dmClassTop = new DMClass { ClassNameBO = "SuperSuperClass" };
            DMProperty dmPropertySuperSuperClass = CreateDmProperty(dmClassTop);
            dmClassMiddle.InheritanceSuperClassRelationship = new DMInheritanceRelationship {SuperClass = dmClassTop};
            dmClassBottom.InheritanceSuperClassRelationship = new DMInheritanceRelationship {SuperClass = dmClassMiddle};
            ReflectionGenerationStrategy stategy = new ReflectionGenerationStrategy();
            // No strategy is set on this mapper; AllProperties is read directly on dmClassBottom,
            // so no parent fallback is involved.
            var mapper = new ModelStrategyMapper();
            //--------------Execute Test ---------------------
            var value = stategy.GetReflectedCollection(mapper, dmClassBottom, "AllProperties");
            //--------------Test Result Setup-----------------
            Assert.IsNotNull(value);
            // Cast<IModelProperty> throws during enumeration if any item is not an IModelProperty,
            // so the First calls below also check the item types.
            var properties = value.Cast<IModelProperty>();
            Assert.IsNotNull(properties);
            // First throws InvalidOperationException when no property has the name, which fails
            // the test if any level's property is missing from AllProperties.
            var subClassProperty = properties.First(property => property.PropertyName == dmPropertySubClass.PropertyName);
            Assert.AreEqual(dmClassBottom.ClassNameBO, ((IModelClass)subClassProperty.Parent).ClassName);
            var superClassProperty = properties.First(property => property.PropertyName == dmPropertySuperClass.PropertyName);
            Assert.AreEqual(dmClassBottom.ClassNameBO, ((IModelClass)superClassProperty.Parent).ClassName);
            var superSuperSuperClassProperty = properties.First(property => property.PropertyName == dmPropertySuperSuperClass.PropertyName);
            Assert.AreEqual(dmClassBottom.ClassNameBO, ((IModelClass)superSuperSuperClassProperty.Parent).ClassName);
        }
        [Test]
        public void Test_GetReflectedValue_WhenAllProperties_SuperClass_TwoLevel_ShouldUseSubClassesClassName()
        {
            //--------------Setup Test Pack------------------
            DMClass dmClassBottom = new DMClass { ClassNameBO = "SubClass" };
            DMProperty dmPropertySubClass = CreateDmProperty(dmClassBottom);
            DMClass dmClassMiddle = new DMClass { ClassNameBO = "SuperClass" };
            DMProperty dmPropertySuperClass = CreateDmProperty(dmClassMiddle);
            DMClass dmClassTop = new DMClass { ClassNameBO = "SuperSuperClass" };
            DMProperty dmPropertySuperSuperClass = CreateDmProperty(dmClassTop);
            dmClassMiddle.InheritanceSuperClassRelationship = new DMInheritanceRelationship { SuperClass = dmClassTop };
            dmClassBottom.InheritanceSuperClassRelationship = new DMInheritanceRelationship { SuperClass = dmClassMiddle };
            ReflectionGenerationStrategy stategy = new ReflectionGenerationStrategy();
            var mapper = new ModelStrategyMapper();
            //--------------Execute Test ---------------------
            var value = stategy.GetReflectedValue(mapper, dmClassBottom, "AllProperties");
            //--------------Test Result Setup-----------------
            Assert.IsNotNull(value);
            // GetReflectedValue returns a plain object, so it is checked for IEnumerable and
            // converted before the same checks as in the GetReflectedCollection test are run.
            AssertValueIsEnumerable("AllProperties", value);
            var properties = GetEnumerableCollection(value);
            var subClassProperty = properties.First(property => property.PropertyName == dmPropertySubClass.PropertyName);
            Assert.AreEqual(dmClassBottom.ClassNameBO, ((IModelClass)subClassProperty.Parent).ClassName);
            var superClassProperty = properties.First(property => property.PropertyName == dmPropertySuperClass.PropertyName);
            Assert.AreEqual(dmClassBottom.ClassNameBO, ((IModelClass)superClassProperty.Parent).ClassName);
            var superSuperSuperClassProperty = properties.First(property => property.PropertyName == dmPropertySuperSuperClass.PropertyName);
            Assert.AreEqual(dmClassBottom.ClassNameBO, ((IModelClass)superSuperSuperClassProperty.Parent).ClassName);
        }

        private static void AssertValueIsEnumerable(string collectionName, object value)
        {
            // Fails with a message naming the collection when value does not implement the
            // non-generic IEnumerable.
            Assert.True(value is IEnumerable, collectionName + " should be enumerable");
        }

        private static DMProperty CreateDmProperty(DMClass dmClass)
        {
            // Delegates to the test utility for an unsaved, valid DMProperty on dmClass; its
            // PropertyName is what the assertions search AllProperties for.
            var dmPropertySubClass = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            return dmPropertySubClass;
        }

        private static IEnumerable<IModelProperty> GetEnumerableCollection(object col)
        {
            // Returns col unchanged when it already is an IEnumerable<IModelProperty>. Otherwise
            // it copies the items into a list, casting each one, so a non-null item of another
            // type throws InvalidCastException, and then drops null items. The capacity of 5 is
            // only a starting size.
            if (IsIEnumerableModelProperty(col))
            {
                return (IEnumerable<IModelProperty>) col;
            }
            var list = new List<IModelProperty>(5);
            foreach (object item in (IEnumerable)col)
            {
                list.Add((IModelProperty)item);
            }
            return list.Where(element => element != null);
        }
        private static bool IsIEnumerableModelProperty(object col)
        {
            // col must not be null: the is-test is false for null, and GetType on null then throws
            // NullReferenceException.
            return col is IEnumerable<IModelProperty> || col.GetType().IsSubclassOf(typeof(IEnumerable<IModelProperty>));
        }

        private class ModelElementWithExplicitInterfaceImplementationStub: IModelElement
        {
            /// <summary>
            /// Typed as the stub class rather than IModelElement, so the explicit setter's cast
            /// throws InvalidCastException for any other IModelElement type, while null is stored
            /// as is.
            /// </summary>
            private ModelElementWithExplicitInterfaceImplementationStub _parent;
            IModelElement IModelElement.Parent
            {
                get { return _parent; }
                set { _parent = (ModelElementWithExplicitInterfaceImplementationStub) value; }
            }
        }

        /// <summary>
        /// Test element whose public property names are the strings the tests pass to the strategy;
        /// Value is typed object so one mock can hold a string, an int, null or a list.
        /// </summary>
        private class MockModelElement: IModelElement
        {

            /// <summary>
            /// Every collection starts empty and non-null so tests can Add to it at once; the
            /// setters are private, so these instances are the ones the AreSame checks compare
            /// against.
            /// </summary>
            public MockModelElement()
            {
                ModelElements = new List<IModelElement>();
                EnumerableModelElements = new Collection<IModelElement>();
                EnumerableModelClasses = new List<IModelClass>();
            }

            /// <summary>
            /// Chains to the parameterless constructor first so the collections exist before Value
            /// is set.
            /// </summary>
            public MockModelElement(object value): this()
            {
                Value = value;
            }

            #region IModelElement Members

            public object Value
            {
                get;
                // The internal setter still allows the object initializers in the template test,
                // which is in the same assembly.
                internal set;
            }

            public IList<IModelElement> ModelElements { get; private set; }

            public Collection<IModelElement> EnumerableModelElements { get; private set; }
            public IList<IModelClass> EnumerableModelClasses { get; private set; }

            /// <summary>
            /// When a name is missing on this element, the strategy, given a mapper, continues the
            /// lookup on the element stored here.
            /// </summary>
            public IModelElement Parent
            {
                get; 
                set;
            }

            #endregion

        }
        /// <summary>
        /// Parent-side element with no Value property; its ParentProperty and ModelChildren are
        /// reached from a MockModelElement only through that child's Parent.
        /// </summary>
        private class MockModelElementParent : IModelElement
        {


            #region IModelElement Members

            public object ParentProperty
            {
                get; 
                internal set;
            }

            public IModelElement Parent
            {
                get; 
                set;
            }

            #endregion

            public IList<IModelElement> ModelChildren { get; internal set; }

            public MockModelElementParent()
            {
                // Starts as an empty list; tests either add children to it or replace it with
                // their own list.
                ModelChildren = new List<IModelElement>();
            }
        }

        private static IModelClass CreateMockModelClass()
        {
            // Rhino Mocks' GenerateStub returns an IModelClass stub for tests where only the
            // item's type matters, not its data.
            return MockRepository.GenerateStub<IModelClass>();
        }
    }
}
