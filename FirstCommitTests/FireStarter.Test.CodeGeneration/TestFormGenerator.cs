/*
 * Tests for UI form code generation. TestFormGenerator holds only an empty placeholder test.
 * TestFormGeneratorReadOnlyGrid inherits it, so NUnit runs that placeholder again under the
 * derived fixture. TestFormTemplateLoader renders a read-only grid form from random names and
 * checks the generated source text for the expected fragments.
 */
using FireStarter.CodeGeneration;
using FireStarterModeller.Logic.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Test;
using Habanero.Test.Structure;
using Habanero.Testability;
using NUnit.Framework;

namespace FireStarter.Test.CodeGeneration
{
    /// <summary>
    /// ClassDef test for UI Form Generation
    /// </summary>
    [TestFixture]
    public class TestFormGenerator : TestGeneratorBase
    {
        /// <summary>
        /// This test has no steps or assertions, so it always passes.
        /// </summary>
        [Test]
        public void TestMETHOD_NAME()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
        }

    }

    /// <summary>
    /// ClassDef test for Read Only UI Form Generation
    /// </summary>
    [TestFixture]
    public class TestFormGeneratorReadOnlyGrid : TestFormGenerator
    {
    }

    /// <summary>
    /// Tests FormTemplateLoader.
    /// </summary>
    [TestFixture]
    public class TestFormTemplateLoader : TestBase
    {
        [Test]
        public void TestGetReadOnlyGridForm()
        {
            //---------------Set up test pack-------------------
            FormTemplateLoader loader = new FormTemplateLoader();
            // Random names make the assertions pass only if each input is actually substituted
            // into the template.
            string namespaceName = GetRandomString();
            string boProjectName = GetRandomString();
            string className = GetRandomString();
            
            //---------------Execute Test ----------------------
            string contents = loader.GetReadOnlyGridForm(namespaceName, boProjectName, className);
            
            //---------------Test Result -----------------------
            AssertUiManagerCorrect(contents, namespaceName, boProjectName, className);
        }

        /// <summary>
        /// Checks are substring matches only, so the order of the fragments and any surrounding
        /// text are not verified.
        /// </summary>
        public static void AssertUiManagerCorrect(string contents, string namespaceName, string boProjectName, string className)
        {
            StringAssert.Contains(string.Format(@"using {0};", boProjectName), contents);
            StringAssert.Contains(string.Format(@"namespace {0}", namespaceName), contents);
            StringAssert.Contains(string.Format(@"public class {0}GridControlManager", className), contents);
            StringAssert.Contains(string.Format(@"public {0}GridControlManager(", className), contents);
            // The second argument is an empty string and doubled quotes in the verbatim string
            // yield literal quotes, so for className Abc the expected text is
            // BusinessObjectCollection<Abc> boCollection =
            // Broker.GetBusinessObjectCollection<Abc>("");.
            StringAssert.Contains(string.Format(@"BusinessObjectCollection<{0}> boCollection = Broker.GetBusinessObjectCollection<{0}>(""{1}"");", className, ""), contents);
        }
    }
}
