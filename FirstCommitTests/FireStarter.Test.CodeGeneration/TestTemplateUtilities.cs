/*
 * Checks TemplateUtilities.GetTypeAssemblyFilePath<T> against this test assembly: the result must
 * end with the assembly's DLL file name and contain the folder it was loaded from.
 */
using System;
using FireStarter.CodeGeneration;
using NUnit.Framework;

namespace FireStarter.Test.CodeGeneration
{
    [TestFixture()]
    public class TestTemplateUtilities
    {
        [Test]
        public void Test_GetTypeAssemblyFilePath_ShouldEndWithFileName()
        {
            // execute
            string path = TemplateUtilities.GetTypeAssemblyFilePath<TestTemplateUtilities>();

            // assert
            Assert.IsTrue(path.EndsWith(@"FireStarter.Test.CodeGeneration.dll", true, System.Globalization.CultureInfo.CurrentCulture));
        }

        [Test]
        public void Test_GetTypeAssemblyFilePath_ShouldIncludeAssemblyPath()
        {
            // setup
            string assemblyFile = new Uri(typeof(TestTemplateUtilities).Assembly.CodeBase).LocalPath;
            string assemblyPath = System.IO.Path.GetDirectoryName(assemblyFile);

            // execute
            string path = TemplateUtilities.GetTypeAssemblyFilePath<TestTemplateUtilities>();

            // assert
            StringAssert.Contains(assemblyPath, path);
        }
    }
}
