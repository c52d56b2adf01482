/*
 * Checks that WinProjectTemplateLoader emits Windows project source and config text with the
 * expected fragments. Each test fills its inputs with random strings from TestBase, calls one
 * generator method, and hands the resulting text to a public static assert helper. The helpers
 * only check that certain substrings appear somewhere in the output, so neither order nor the rest
 * of the content is verified.
 */
using System;
using FireStarter.CodeGeneration;
using FireStarterModeller.BO;
using Firestarter.DB.Schema.BO;
using NUnit.Framework;

namespace FireStarter.Test.CodeGeneration
{
    [TestFixture]
    public class TestWinProjectTemplateLoader : TestBase
    {

        [Test]
        public void TestUiManagerWin()
        {
            //---------------Set up test pack-------------------
            var wptl = new WinProjectTemplateLoader();
            // Random values make each Contains check tie the output to these inputs rather than to
            // fixed text that a template could hard-code.
            String namespaceName = GetRandomString();
            String projectName = GetRandomString();
            String uiReference = GetRandomString();
            String version = GetRandomString();
            //---------------Execute Test ----------------------
            string contents = wptl.GetUiManagerWin(namespaceName, projectName, version, uiReference);
            //---------------Test Result -----------------------
            AssertUiManagerWinCorrect(contents, namespaceName, projectName);
            
        }

        /// <summary>
        /// Passes if the text has a using directive for the third argument and a namespace
        /// declaration for the second. TestUiManagerWin passes projectName as that third argument.
        /// </summary>
        public static void AssertUiManagerWinCorrect(string contents, string namespaceName, string uiReference)
        {
            
            StringAssert.Contains(String.Format("using {0};", uiReference), contents);
            StringAssert.Contains(String.Format("namespace {0}", namespaceName), contents);
        }

        

        [Test]
        public void TestProgram()
        {
            //---------------Set up test pack-------------------
            var wptl = new WinProjectTemplateLoader();
            String namespaceName = GetRandomString();
            String projectName = GetRandomString();
            String version = GetRandomString();
            String appName = GetRandomString();
            string boProjectName = GetRandomString();
            //---------------Execute Test ----------------------
            string contents = wptl.GetProgramForDual(namespaceName, projectName, version, appName, boProjectName);
            //---------------Test Result -----------------------
            AssertProgramCorrect(contents, namespaceName, projectName, version, boProjectName);

        }

        /// <summary>
        /// Only boProjectName and namespaceName are matched against the output; the rest of the
        /// expected text is fixed.
        /// </summary>
        public static void AssertProgramCorrect(string contents, string namespaceName, string projectName, string version, object boProjectName)
        {
            StringAssert.Contains(String.Format("using {0};", boProjectName), contents);
            StringAssert.Contains(String.Format("namespace {0}", namespaceName), contents);
            // String.Format is given no arguments here, so the pattern is matched exactly as
            // written.
            StringAssert.Contains(String.Format("HabaneroAppWin(GlobalRegistry.ApplicationName, GlobalRegistry.ApplicationVersion);"), contents);
            // The {0} and {1} are literal text in the expected output, since this string is never
            // formatted; the generated code itself must contain the string.Format call.
            StringAssert.Contains("log.Debug(string.Format(\"-------- {0} {1} Starting  ---------\", GlobalRegistry.ApplicationName, GlobalRegistry.ApplicationVersion));", contents);
        }

        [Test]
        public void TestAppConfig()
        {
            //---------------Set up test pack-------------------
            var wptl = new WinProjectTemplateLoader();
            String applicationName = GetRandomString();
            // The log file name is checked against SolutionName, not ApplicationName, so the two
            // inputs are kept apart here.
            var solution = new DMSolution(applicationName);
            solution.ApplicationName = applicationName;
            solution.GenerationSettings = new GenerationSettings();
            // Every connection field gets its own random value, so a field written into the wrong
            // config key would fail the matching Contains check.
            var connectionInfo = new DatabaseConnectionInfo();
            string vendor = GetRandomString();
            string server = GetRandomString();
            string port = GetRandomString();
            string database = GetRandomString();
            string username = GetRandomString();
            string password = GetRandomString();
            connectionInfo.Vendor = vendor;
            connectionInfo.Server = server;
            connectionInfo.Port = port;
            connectionInfo.Database = database;
            connectionInfo.UserName = username;
            connectionInfo.Password = password;
            // Setting DatabaseConnection is what separates this test from the InMemory case below.
            solution.GenerationSettings.DatabaseConnection = connectionInfo;
            //---------------Execute Test ----------------------
            string contents = wptl.GetAppConfig(solution);
            //---------------Test Result -----------------------
            AssertAppConfigCorrect(contents, solution.SolutionName, connectionInfo.Vendor, connectionInfo.Server,
                connectionInfo.Port, connectionInfo.Database, connectionInfo.UserName, connectionInfo.Password);
        }

        /// <summary>
        /// Leaves DatabaseConnection unset on fresh GenerationSettings and expects the config to
        /// fall back to vendor "InMemory", with every other connection value empty.
        /// </summary>
        [Test]
        public void TestAppConfig_DBDetailsNotSupplied_UsesInMemory()
        {
            //---------------Set up test pack-------------------
            var wptl = new WinProjectTemplateLoader();
            String applicationName = GetRandomString();
            var solution = new DMSolution(applicationName);
            solution.ApplicationName = applicationName;
            solution.GenerationSettings = new GenerationSettings();
            //---------------Execute Test ----------------------
            string contents = wptl.GetAppConfig(solution);
            //---------------Test Result -----------------------
            AssertAppConfigCorrect(contents, solution.SolutionName, "InMemory", "", "",
                "", "", "");
        }

        
        /// <summary>
        /// Each setting is matched as a whole add element, so a value that is present but sits
        /// under the wrong key does not count.
        /// </summary>
        public static void AssertAppConfigCorrect(string contents, string applicationName, string vendor, string server, string port, string database, string username, string password)
        {
            // The log4net file parameter must be named "<applicationName>-log-file.txt"; the
            // callers pass SolutionName here.
            StringAssert.Contains(String.Format("<param name=\"File\" value=\"{0}-log-file.txt\"/>", applicationName), contents);
            StringAssert.Contains(String.Format("<add key=\"vendor\" value=\"{0}\"/>", vendor), contents);
            StringAssert.Contains(String.Format("<add key=\"server\" value=\"{0}\"/>", server), contents);
            StringAssert.Contains(String.Format("<add key=\"port\" value=\"{0}\"/>", port), contents);
            StringAssert.Contains(String.Format("<add key=\"database\" value=\"{0}\"/>", database), contents);
            StringAssert.Contains(String.Format("<add key=\"username\" value=\"{0}\"/>", username), contents);
            StringAssert.Contains(String.Format("<add key=\"password\" value=\"{0}\"/>", password), contents);
        }
    }
}
