/*
 * Tests that SolutionCreator.CreateSolution builds a DMSolution with a name, a default assembly
 * and fixed sets of standard property, control, grid column and filter types. It also tests that
 * the solution's lookup methods return the same instances held in those collections. Given a
 * filename, the solution name is the file name without its folder or .fstart extension, and the
 * default assembly is that name plus .BO; without a filename, the name is NewSolution. The private
 * Assert helpers first check a collection's exact count, then search for each expected assembly
 * and type pair and require it to point back to the solution.
 */
using System;
using System.IO;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test;
using Habanero.BO;
using Habanero.Test;
using NUnit.Framework;


namespace FireStarterModeller.Test.Logic
{
    [TestFixture]
    public class TestSolutionCreator
    {
       
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [TearDown]
        public virtual void TearDownTest()
        {
        }

        [Test]
        public void Test_CreateSolution_ShouldCreateStandardTypes()
        {
            //---------------Set up test pack-------------------
            new SolutionCreator();

            //---------------Execute Test ----------------------
            DMSolution newSolution = SolutionCreator.CreateSolution();

            //---------------Test Result -----------------------
            Assert.AreEqual("NewSolution", newSolution.SolutionName);
            // Even without a filename a default assembly must exist, and the four helpers then
            // check the standard collections. IsValid hands back its failure reason in message, so
            // a failing assertion shows why.
            Assert.IsNotNull(newSolution.DefaultAssembly, "A default assembly should always be created for the Solution");
            AssertPropertyTypesAreCreated(newSolution);
            AssertGridColumnControlTypesCreated(newSolution);
            AssertControlTypesCreated(newSolution);
            AssertFilterControlTypesCreated(newSolution);
            string message;
            bool isValid = newSolution.Status.IsValid(out message);
            Assert.IsTrue(isValid,message);
        }

        /// <summary>
        /// Only the name derived from the path is checked here; the default assembly and the
        /// standard types are covered by the tests that follow.
        /// </summary>
        [Test]
        public void Test_CreateSolution_WithFileName_ShouldSetupSolutionNameCorrectly()
        {
            //---------------Set up test pack-------------------
            new SolutionCreator();
            string randomString = TestUtilsShared.GetRandomString();
            // Only the name part matters: a path such as the current directory plus abc.fstart
            // must yield the solution name abc, dropping both the folder and the extension.
            string filename = Path.Combine(Environment.CurrentDirectory, randomString + ".fstart");
            //---------------Execute Test ----------------------
            DMSolution newSolution = SolutionCreator.CreateSolution(filename);

            //---------------Test Result -----------------------
            Assert.AreEqual(randomString, newSolution.SolutionName);
        }

        /// <summary>
        /// Checks the filename overload's default assembly, both its name and its link back to the
        /// solution.
        /// </summary>
        [Test]
        public void Test_CreateSolution_WithFileName_ShouldSetupDefaultAssembly()
        {
            //---------------Set up test pack-------------------
            new SolutionCreator();
            string randomString = TestUtilsShared.GetRandomString();
            // Uses the same random-name path as the naming test, so the expected assembly name can
            // be built from randomString.
            string filename = Path.Combine(Environment.CurrentDirectory, randomString + ".fstart");
            //---------------Execute Test ----------------------
            DMSolution newSolution = SolutionCreator.CreateSolution(filename);
            //---------------Test Result -----------------------
            Assert.IsNotNull(newSolution.DefaultAssembly, "A default assembly should always be created for the Solution");
            // The default assembly name appends .BO to the solution name, so abc gives abc.BO.
            // AreSame then requires the assembly's Solution to be this very instance.
            Assert.AreEqual(randomString + ".BO", newSolution.DefaultAssembly.AssemblyName);
            Assert.AreSame(newSolution, newSolution.DefaultAssembly.Solution);
        }

        /// <summary>
        /// The filename overload must create the same standard collections, with the same counts,
        /// as the parameterless overload.
        /// </summary>
        [Test]
        public void Test_CreateSolution_WithFileName_ShouldCreateStandardTypes()
        {
            //---------------Set up test pack-------------------
            new SolutionCreator();
            string randomString = TestUtilsShared.GetRandomString();
            string filename = Path.Combine(Environment.CurrentDirectory, randomString + ".fstart");
            //---------------Execute Test ----------------------
            DMSolution newSolution = SolutionCreator.CreateSolution(filename);
            //---------------Test Result -----------------------
            AssertPropertyTypesAreCreated(newSolution);
            AssertGridColumnControlTypesCreated(newSolution);
            AssertControlTypesCreated(newSolution);
            AssertFilterControlTypesCreated(newSolution);
        }

        [Test]
        public void Test_CreateSolution_WithFileName_ShouldCreateValidSolution()
        {
            //---------------Set up test pack-------------------
            new SolutionCreator();
            string randomString = TestUtilsShared.GetRandomString();
            string filename = Path.Combine(Environment.CurrentDirectory, randomString + ".fstart");
            //---------------Execute Test ----------------------
            DMSolution newSolution = SolutionCreator.CreateSolution(filename);
            //---------------Test Result -----------------------
            string message;
            // Validation is repeated for the filename overload, since it sets the solution and
            // assembly names differently from the parameterless overload.
            bool isValid = newSolution.Status.IsValid(out message);
            Assert.IsTrue(isValid,message);
        }
        
        /// <summary>
        /// Checks that GetGridColumnControlType hands back the existing grid column type rather
        /// than another instance.
        /// </summary>
        [Test]
        public void Test_GetGridControlType_ShouldReturnCorrectControlType()
        {
            //---------------Set up test pack-------------------
            new SolutionCreator();
            DMSolution solution = SolutionCreator.CreateSolution();

            //---------------Execute Test ----------------------
            UIGridColumnControlType checkBoxType = solution.UIGridColumnControlTypes.Find(type =>
                                                                                           type.AssemblyName ==
                                                                                           "System.Windows.Forms" &&
                                                                                           type.TypeName ==
                                                                                           "DataGridViewTextBoxColumn");
            //---------------Test Result -----------------------
            Assert.IsNotNull(checkBoxType);
            // The lookup must return the same object that the Find above located, matching on both
            // assembly and type name; an equal but separate instance would fail AreSame.
            UIGridColumnControlType returnedType = solution.GetGridColumnControlType("System.Windows.Forms",
                                                                               "DataGridViewTextBoxColumn");
            Assert.IsNotNull(returnedType);
            Assert.AreSame(checkBoxType, returnedType);
        }

        /// <summary>
        /// Checks GetUIFormFieldControlType the same way, using the TextBox type created by
        /// default, and requires the instance held in UIControlTypes.
        /// </summary>
        [Test]
        public void Test_GetBOEditorControlType_ShouldReturnCorrectControlType()
        {
            //---------------Set up test pack-------------------
            new SolutionCreator();
            DMSolution solution = SolutionCreator.CreateSolution();

            //---------------Execute Test ----------------------
            UIControlType controlType = solution.UIControlTypes.Find(type =>
                                                                      type.AssemblyName =="System.Windows.Forms" 
                                                                      && type.TypeName == "TextBox");
            //---------------Test Result -----------------------
            Assert.IsNotNull(controlType);
            UIControlType returnedType = solution.GetUIFormFieldControlType("System.Windows.Forms", "TextBox");
            Assert.IsNotNull(returnedType);
            Assert.AreSame(controlType, returnedType);
        }

        /// <summary>
        /// Checks GetUIFilterControlType against BoolCheckBoxFilter, one of the five default filter
        /// types.
        /// </summary>
        [Test]
        public void Test_GetFilterControlType_ShouldReturnCorrectType()
        {
            //---------------Set up test pack-------------------
            new SolutionCreator();
            DMSolution solution = SolutionCreator.CreateSolution();
             // Filter types are expected under the assembly name returned by
             // BOBroker.GetMapperAssemblyName, not under a fixed literal.
             string mapperAssemblyName = BOBroker.GetMapperAssemblyName();
            //---------------Execute Test ----------------------
            UITypeDefinition controlType = solution.UIFilterControlTypes.Find(type =>
                                                                              type.AssemblyName == mapperAssemblyName
                                                                              && type.TypeName == "BoolCheckBoxFilter");
            //---------------Test Result -----------------------
            Assert.IsNotNull(controlType);
            // GetUIFilterControlType must hand back the very instance found in
            // UIFilterControlTypes.
            UITypeDefinition returnedType = solution.GetUIFilterControlType(mapperAssemblyName, "BoolCheckBoxFilter");
            Assert.IsNotNull(returnedType);
            Assert.AreSame(controlType, returnedType);
        }

        /// <summary>
        /// Checks GetUIControlMapperType against AutoLoadingRelationshipComboBoxMapper, which must
        /// exist in a newly created solution.
        /// </summary>
        [Test]
        public void Test_GetUIControlMapperType_ShouldReturnCorrectType()
        {
            //---------------Set up test pack-------------------
            new SolutionCreator();
            DMSolution solution = SolutionCreator.CreateSolution();
            // Mapper types are looked up under the same BOBroker-supplied assembly name as the
            // filter types.
            string assemblyName = BOBroker.GetMapperAssemblyName();
            //---------------Execute Test ----------------------
            UIControlMapperType controlType = solution.UIControlMapperTypes.Find(type =>
                                                                              type.AssemblyName == assemblyName
                                                                              && type.TypeName == "AutoLoadingRelationshipComboBoxMapper");
            //---------------Test Result -----------------------
            Assert.IsNotNull(controlType);
            // The mapper lookup must return the instance held in UIControlMapperTypes, compared by
            // reference.
            UIControlMapperType returnedType = solution.GetUIControlMapperType(assemblyName, "AutoLoadingRelationshipComboBoxMapper");
            Assert.IsNotNull(returnedType);
            Assert.AreSame(controlType, returnedType);
        }

        /// <summary>
        /// Requires exactly five filter types, all in the mapper assembly. A missing or extra type
        /// fails on the count before any per-type check runs.
        /// </summary>
        private static void AssertFilterControlTypesCreated(DMSolution solution)
        {
            //---------------Set up test pack-------------------
            BusinessObjectCollection<UITypeDefinition> filterControlTypes = solution.UIFilterControlTypes;
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual(5, filterControlTypes.Count,
                            "By default all the standard UIGridColumnControlType should be created");
            // All five filter types share one assembly, so each call repeats the BOBroker lookup
            // for the same name.
            AssertFilterControlTypeIsCreated(solution, BOBroker.GetMapperAssemblyName(), "BoolCheckBoxFilter");
            AssertFilterControlTypeIsCreated(solution, BOBroker.GetMapperAssemblyName(), "DateRangeComboBoxFilter");
            AssertFilterControlTypeIsCreated(solution, BOBroker.GetMapperAssemblyName(), "DateTimePickerFilter");
            AssertFilterControlTypeIsCreated(solution, BOBroker.GetMapperAssemblyName(), "StringComboBoxFilter");
            AssertFilterControlTypeIsCreated(solution, BOBroker.GetMapperAssemblyName(), "StringTextBoxFilter");
        }

        /// <summary>
        /// Finds a filter type matching both assembly and type name, then requires its Solution to
        /// be this solution. The quoted assembly.type string only labels the failure messages.
        /// </summary>
        private static void AssertFilterControlTypeIsCreated(DMSolution solution, string assemblyName, string controlType)
        {
            //---------------Set up test pack-------------------
            string assemblyAndType = "'" + assemblyName + "." + controlType + "'";
            //---------------Execute Test ----------------------
            UITypeDefinition boCheckboxType =
                solution.UIFilterControlTypes.Find(
                    type => type.AssemblyName == assemblyName
                            && type.TypeName == controlType);
            //---------------Test Result -----------------------
            Assert.IsNotNull(boCheckboxType, "Control of type " + assemblyAndType + " was not found for the solution");
            // AreSame compares references, so a type attached to a different solution fails even
            // when its names match.
            Assert.AreSame(solution, boCheckboxType.Solution, "the Control  " + assemblyAndType + " type is not assigned to the correct solution");
        }

        /// <summary>
        /// Requires exactly three grid column types, all from System.Windows.Forms: the checkbox,
        /// text box and combo box columns.
        /// </summary>
        private static void AssertGridColumnControlTypesCreated(DMSolution solution)
        {
            //---------------Set up test pack-------------------
            BusinessObjectCollection<UIGridColumnControlType> gridTypes = solution.UIGridColumnControlTypes;
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual(3, gridTypes.Count,
                            "By default all the standard UIGridColumnControlType should be created");
            AssertGridColumnControlTypeIsCreated(solution, "System.Windows.Forms", "DataGridViewCheckBoxColumn");
            AssertGridColumnControlTypeIsCreated(solution, "System.Windows.Forms", "DataGridViewTextBoxColumn");
            AssertGridColumnControlTypeIsCreated(solution, "System.Windows.Forms", "DataGridViewComboBoxColumn");
        }

        /// <summary>
        /// Requires exactly four form control types from System.Windows.Forms. Each one is checked
        /// through AssertGridControlTypeIsCreated, which searches UIControlTypes.
        /// </summary>
        private static void AssertControlTypesCreated(DMSolution solution)
        {
            //---------------Set up test pack-------------------
            BusinessObjectCollection<UIControlType> controlTypes = solution.UIControlTypes;
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual(4, controlTypes.Count,
                            "By default all the standard UIControlType should be created");
            AssertGridControlTypeIsCreated(solution, "System.Windows.Forms", "CheckBox");
            AssertGridControlTypeIsCreated(solution, "System.Windows.Forms", "TextBox");
            AssertGridControlTypeIsCreated(solution, "System.Windows.Forms", "ComboBox");
            AssertGridControlTypeIsCreated(solution, "System.Windows.Forms", "DateTimePicker");
        }

        /// <summary>
        /// Runs the same match-then-ownership check as the filter helper, but over UIControlTypes.
        /// </summary>
        private static void AssertGridControlTypeIsCreated(DMSolution solution, string assemblyName, string controlType)
        {
            //---------------Set up test pack-------------------
            string assemblyAndType = "'" + assemblyName + "." + controlType + "'";
            //---------------Execute Test ----------------------
            UIControlType boCheckboxType =
                solution.UIControlTypes.Find(
                    type => type.AssemblyName == assemblyName
                            && type.TypeName == controlType);
            //---------------Test Result -----------------------
            Assert.IsNotNull(boCheckboxType, "Control of type " + assemblyAndType + " was not found for the solution");
            Assert.AreSame(solution, boCheckboxType.Solution, "the Control  " + assemblyAndType + " type is not assigned to the correct solution");
        }

        /// <summary>
        /// Requires exactly ten property types, every one in the System assembly. The ten names
        /// listed below must account for the whole count, so any added standard type must be listed
        /// here too.
        /// </summary>
        private static void AssertPropertyTypesAreCreated(DMSolution solution)
        {
            //---------------Set up test pack-------------------
            BusinessObjectCollection<DMPropertyType> propertyTypes = solution.PropertyTypes;
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual(10, propertyTypes.Count,
                            "By default all the standard Property Types should be created");
            AssertPropertyTypeIsCreated(solution, "System", "String");
            AssertPropertyTypeIsCreated(solution, "System", "Int32");
            AssertPropertyTypeIsCreated(solution, "System", "Guid");
            AssertPropertyTypeIsCreated(solution, "System", "Single");
            AssertPropertyTypeIsCreated(solution, "System", "Boolean");
            AssertPropertyTypeIsCreated(solution, "System", "Decimal");
            AssertPropertyTypeIsCreated(solution, "System", "DateTime");
            AssertPropertyTypeIsCreated(solution, "System", "TimeSpan");
            AssertPropertyTypeIsCreated(solution, "System", "Double");
            AssertPropertyTypeIsCreated(solution, "System", "Int64");
        }

        /// <summary>
        /// Searches UIGridColumnControlTypes by assembly and type name and requires the match to
        /// belong to this solution.
        /// </summary>
        private static void AssertGridColumnControlTypeIsCreated(DMSolution solution, string assemblyName, string controlType)
        {
            //---------------Set up test pack-------------------
            string assemblyAndType = "'" + assemblyName + "." + controlType + "'";
            //---------------Execute Test ----------------------
            UIGridColumnControlType boCheckboxType =
                solution.UIGridColumnControlTypes.Find(
                    type => type.AssemblyName == assemblyName
                            && type.TypeName == controlType);
            //---------------Test Result -----------------------
            Assert.IsNotNull(boCheckboxType, "Control of type " + assemblyAndType + " was not found for the solution");
            Assert.AreSame(solution, boCheckboxType.Solution, "the Control  " + assemblyAndType + " type is not assigned to the correct solution");
        }

        /// <summary>
        /// Differs from the control helpers by matching PropertyTypeName instead of TypeName; its
        /// controlType parameter carries a property type name such as Int32.
        /// </summary>
        private static void AssertPropertyTypeIsCreated(DMSolution solution, string assemblyName, string controlType)
        {
            //---------------Set up test pack-------------------
            string assemblyAndType = "'" + assemblyName + "." + controlType + "'";
            //---------------Execute Test ----------------------
            DMPropertyType boCheckboxType =
                solution.PropertyTypes.Find(
                    type => type.AssemblyName == assemblyName
                            && type.PropertyTypeName == controlType);
            //---------------Test Result -----------------------
            Assert.IsNotNull(boCheckboxType, "Property of type " + assemblyAndType + " was not found for the solution");
            Assert.AreSame(solution, boCheckboxType.Solution, "the property  " + assemblyAndType + " type is not assigned to the correct solution");
        }

    }
}
