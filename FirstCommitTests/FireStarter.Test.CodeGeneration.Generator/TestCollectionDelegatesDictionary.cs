/*
 * Checks that CollectionDelegatesDictionary starts with one named collection delegate, finds keys
 * regardless of case, and that its built-in delegate turns a solution into its model classes
 * ordered for deletion. Each test builds a fresh dictionary, so entries added in one test never
 * reach another. The ordering test compares the delegate's output with both a hand-built expected
 * order and a direct call to Utilities.OrderModelClassesForDeletion on the same classes, so the
 * delegate has to agree with that utility. A last test passes an element that is not a solution
 * and expects a GenerationException.
 */
using System;
using System.Collections.Generic;
using FireStarter.Base;
using FireStarter.CodeGeneration;
using FireStarter.CodeGeneration.Generator;
using FireStarterModeller.Test;
using NUnit.Framework;
using Rhino.Mocks;
using FireStarterModeller.BO;

namespace FireStarter.Test.CodeGeneration.Generator
{
    [TestFixture]
    public class TestCollectionDelegatesDictionary : TestBase
    {
        private static CollectionDelegate _collectionDelegate1;

        [Test]
        public void TestDefaultDelegatesAvailable()
        {
            //---------------Set up test pack-------------------
            var collectionDelegatesDictionary = new CollectionDelegatesDictionary();
            //---------------Test Result -----------------------
            Assert.AreEqual(1, collectionDelegatesDictionary.Count);
            // The single default entry must be keyed by exactly this name, since the ordering
            // tests below fetch the delegate with the same string.
            Assert.IsTrue(collectionDelegatesDictionary.ContainsKey("ModelClasses_OrderedForDeletion"));
        }

        [Test]
        public void Test_CaseInsensitive() 
        {
            //---------------Set up test pack-------------------
            var dict = new CollectionDelegatesDictionary();
            
            //---------------Execute Test ----------------------
            dict.Add("Abc1", (modelElement) => null);

            //---------------Test Result -----------------------
            Assert.IsTrue(dict.ContainsKey("Abc1"));
            // "ABC1" here and "abc1" on the next line must both match the entry added as "Abc1".
            Assert.IsTrue(dict.ContainsKey("Abc1".ToUpper()));
            Assert.IsTrue(dict.ContainsKey("Abc1".ToLower()));

            // The indexer returns the stored delegate itself, which is not null even though the
            // lambda would return null if invoked.
            Assert.IsNotNull(dict["Abc1"]);
            Assert.IsNotNull(dict["Abc1".ToUpper()]);
            Assert.IsNotNull(dict["Abc1".ToLower()]);
        }

        [Test]
        public void Test_ModelClasses_OrderedForDeletion()
        {
            //---------------Set up test pack-------------------
            var collectionDelegatesDictionary = new CollectionDelegatesDictionary();
            var createModelTypesDelegate = collectionDelegatesDictionary["ModelClasses_OrderedForDeletion"];

            List<DMClass> expected;
            // The helper returns the classes in hierarchy order and, through the out parameter,
            // the order in which they are expected to come out for deletion.
            var parentChildHeirarchy = TestUtilsCodeGen.GetParentChildHeirarchy(out expected);
            var solution = new DMSolution();
            var assembly = new DMAssembly(TestUtilsCodeGen.GetRandomString());
            // The delegate only receives the solution, so the classes are reached by placing them
            // in an assembly attached to that solution.
            solution.Assemblies.Add(assembly);
            foreach (DMClass dmClass in parentChildHeirarchy)
            {
                assembly.Classes.Add(dmClass);
            }
            //---------------Execute Test ----------------------
            var orderedModelClasses = createModelTypesDelegate.Invoke(solution);
            var modelClassesOrderedForDeletion = new List<IModelClass>();
            foreach (DMClass dmClass in parentChildHeirarchy)
            {
                modelClassesOrderedForDeletion.Add(dmClass);
            }
            // The utility is given the same classes in their hierarchy order, so its result is an
            // independent reference for the delegate's output.
            var ordered = Utilities.OrderModelClassesForDeletion(modelClassesOrderedForDeletion);
            //---------------Test Result -----------------------
            Assert.AreEqual(expected, orderedModelClasses);
            // NUnit compares these lists element by element, so both the members and their order
            // must match.
            Assert.AreEqual(ordered, orderedModelClasses);
        }


        [Test]
        public void Test_ModelClasses_OrderedForDeletion_ThrowsExceptionWhenElementNotProject()
        {
            //---------------Set up test pack-------------------
            var collectionDelegatesDictionary = new CollectionDelegatesDictionary();
            var propertyStub = new ModelPropertyStub("testproperty");
            var createModelTypesDelegate = collectionDelegatesDictionary["ModelClasses_OrderedForDeletion"];
            //---------------Execute Test ----------------------
            GenerationException exception = null;
            try
            {
                // A property stub is not a solution, so the delegate must reject it; only a
                // GenerationException is caught, and any other exception type escapes and fails
                // the test.
                createModelTypesDelegate.Invoke(propertyStub);
            }
            catch (GenerationException generationException)
            {
                exception = generationException;
            }
            //---------------Test Result -----------------------
            Assert.IsNotNull(exception, "GenerationException should be thrown");
        }

    }
}
