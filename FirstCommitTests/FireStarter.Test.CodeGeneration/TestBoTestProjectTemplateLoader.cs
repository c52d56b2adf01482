/*
 * Checks that BoTestProjectTemplateLoader fills its templates from the model solution. Each test
 * sets random BO and test project names on a new DMSolution and asks the loader for one class
 * source. It then searches the text for "namespace" followed by BOTestProjectName, and, for the
 * TestUtils and ClassDefsValid sources, "using" followed by BOProjectName. The loader always
 * receives an empty class list, so only the solution-level parts of each template are exercised.
 */
using FireStarter.CodeGeneration;
using FireStarter.Base;
using FireStarterModeller.BO;
using NUnit.Framework;
using System.Collections.Generic;

namespace FireStarter.Test.CodeGeneration
{
    [TestFixture]
    public class TestBoTestProjectTemplateLoader : TestBase
    {
        [Test]
        public void Test_TestBase()
        {
            BoTestProjectTemplateLoader loader = new BoTestProjectTemplateLoader(new List<IModelClass>());
            string boName = GetRandomString();
            string testName = GetRandomString();
            IModelSolution modelSolution = new DMSolution();
            modelSolution.BOProjectName = boName;
            modelSolution.BOTestProjectName = testName;
            string realClassFile = loader.GetTestBaseClass(modelSolution);
            // Only the namespace is checked for TestBase; for a test project name "Xyz" the text
            // must contain "namespace Xyz".
            StringAssert.Contains(string.Format("namespace {0}", testName), realClassFile);
        }

        [Test]
        public void Test_TestUtils()
        {
            List<IModelClass> classes = new List<IModelClass>();
            BoTestProjectTemplateLoader loader = new BoTestProjectTemplateLoader(classes);
            string boName = GetRandomString();
            string testName = GetRandomString();
            IModelSolution modelSolution = new DMSolution();
            modelSolution.BOProjectName = boName;
            modelSolution.BOTestProjectName = testName;
            string realClassFile = loader.GetTestUtilsClass(modelSolution);
            StringAssert.Contains(string.Format("namespace {0}", testName), realClassFile);
            // The using line must name BOProjectName exactly; for "Abc" that is "using Abc;".
            StringAssert.Contains(string.Format("using {0};", boName), realClassFile);
        }

        [Test]
        public void Test_ClassDefValid()
        {
            List<IModelClass> classes = new List<IModelClass>();
            BoTestProjectTemplateLoader loader = new BoTestProjectTemplateLoader(classes);
            string boName = GetRandomString();
            string testName = GetRandomString();
            IModelSolution modelSolution = new DMSolution();
            modelSolution.BOProjectName = boName;
            modelSolution.BOTestProjectName = testName;
            string realClassFile = loader.GetTestClassDefsValid(modelSolution);
            StringAssert.Contains(string.Format("namespace {0}", testName), realClassFile);
            StringAssert.Contains(string.Format("using {0};", boName), realClassFile);
        }

    }
}
