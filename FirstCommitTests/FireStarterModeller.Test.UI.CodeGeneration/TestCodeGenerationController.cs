/*
 * Exercises CodeGenerationController and its GenerationSettings against an in-memory data store.
 * Class definitions are loaded once for the fixture, and each test gets a new in-memory data
 * accessor, so solution and project types created by one test are not seen by the next. The tests
 * cover three areas. First, the constructor's argument check. Second, LoadSolutionTypes creates
 * the default solution types only when the store has none, and each default links a fixed set of
 * project types. Third, assigning GenerationSettings.SolutionType rebuilds ProjectTypeGenerations,
 * which covers name prefixing, replacing saved generations and reverting through CancelEdits. The
 * static converter delegates and the GetTypeProjectsDescription overloads reduce collections to
 * sorted, joined name strings, so sets of project types can be compared without depending on
 * collection order.
 */
using System;
using System.Collections.Generic;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.UI.CodeGeneration;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.Testability;
using NUnit.Framework;

namespace FireStarterModeller.Test.UI.CodeGeneration
{
    [TestFixture]
    public class TestCodeGenerationController
    {
        /// <summary>
        /// Maps a ProjectType to its Name for List.ConvertAll; used by the Win Forms linked-project
        /// test to get plain names for Assert.Contains.
        /// </summary>
        private static Converter<ProjectType, String> projectGetter1 = delegate(ProjectType input)
                                                                                {
                                                                                    return input.Name;
                                                                                };

        /// <summary>
        /// Same mapping as projectGetter1, used by the Visual WebGui linked-project test.
        /// </summary>
        private static Converter<ProjectType, String> projectGetter2 = delegate(ProjectType input)
                                                                                {
                                                                                    return input.Name;
                                                                                };

        /// <summary>
        /// Same mapping again, used only by the ignored dual solution type test.
        /// </summary>
        private static Converter<ProjectType, String> projectGetter3 = delegate(ProjectType input)
                                                                                {
                                                                                    return input.Name;
                                                                                };

        /// <summary>
        /// Maps a solution type's link row to the linked project type's name, so a solution type's
        /// links can be compared by name with the generations built from them.
        /// </summary>
        private static Converter<SolutionTypeProject, String> typeProjectGetter4 = delegate(SolutionTypeProject input)
                                                                                     {
                                                                                         return input.ProjectType.Name;
                                                                                     };

        /// <summary>
        /// Maps a generation entry to its project type's name, producing the same kind of strings
        /// as typeProjectGetter4 so both collections describe themselves alike.
        /// </summary>
        private static Converter<ProjectTypeGeneration, String> genGetter = delegate(ProjectTypeGeneration input)
                                                                                     {
                                                                                         return input.ProjectType.Name;
                                                                                     };

        /// <summary>
        /// Runs once before any test: the Habanero class definition registry is static, and Broker
        /// cannot create or load these business objects until their definitions are registered.
        /// </summary>
        [TestFixtureSetUp]
        public void SetUpFixture()
        {
            // Clearing first leaves the registry holding only the definitions loaded on the next
            // line, whatever other fixtures registered earlier.
            ClassDef.ClassDefs.Clear();
            ClassDef.ClassDefs.Add(new XmlClassDefsLoader(BOBroker.GetClassDefsXml(), new DtdLoader()).LoadClassDefs());
        }

        [SetUp]
        public void Setup()
        {
            // A new in-memory store before every test is what lets tests assert that no
            // SolutionType or ProjectType rows exist at the start, even though other tests
            // generate and save them.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [Test]
        public void Test_Construct()
        {
            // ---------------- Setup test pack ------------------
            var settings = new GenerationSettings();
            // Only confirms the test pack was built; the real postcondition is that the controller
            // exposes this same instance.
            Assert.IsNotNull(settings);
            // ---------------- Execute test ---------------------
            var controller = new CodeGenerationController(settings);
            // ---------------- Test Postconditions --------------
            Assert.AreSame(settings, controller.GenerationSettings);
        }
        [Test]
        public void Test_Construct_WithNullGenerationSettings_ShouldRaiseError()
        {
            // If the constructor does not throw, Assert.Fail raises an NUnit assertion exception,
            // which is not an ArgumentNullException, so it escapes the catch and fails the test.
            try
            {
                // ---------------- Execute test ---------------------
                new CodeGenerationController(null);
                Assert.Fail("expected ArgumentNullException");
            }
                // ---------------- Test Postconditions --------------
            catch (ArgumentNullException ex)
            {
                // The standard ArgumentNullException message starts with this text; ParamName is
                // checked separately to pin which argument was rejected.
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("generationSettings", ex.ParamName);
            }
        }

        /// <summary>
        /// With an empty store, LoadSolutionTypes must generate the two defaults and persist them,
        /// not just return them.
        /// </summary>
        [Test]
        public void Test_LoadSolutionTypes_WhenNoSolutionTypesLoaded_ShouldLoadDefaultSolutionTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();

            //load types from db
            var loadedSolTypes = Broker.GetBusinessObjectCollection<SolutionType>("", "Name");
            // Precondition: the per-test in-memory store starts with no solution types.
            Assert.AreEqual(0, loadedSolTypes.Count);

            // ---------------- Execute test ---------------------
            BusinessObjectCollection<SolutionType> solutionTypes = codeGenerationController.LoadSolutionTypes();

            //load types from db again
            Assert.AreEqual(2, solutionTypes.Count);
            // Refresh re-queries the store, so a count of 2 here shows the generated types were
            // saved, not only held in memory.
            loadedSolTypes.Refresh();
            Assert.AreEqual(2, loadedSolTypes.Count);

            // The test expects the Web type at index 0 and the Win Forms type at index 1; other
            // tests use these two indexes as two different solution types.
            Assert.AreEqual("Web (Visual WebGui)", solutionTypes[0].Name);
            Assert.AreEqual("Windows (Win Forms)", solutionTypes[1].Name);
        }

        [Test]
        public void Test_LoadSolutionTypes_WhenSolutionTypesAlreadyLoaded_ShouldNotLoadMoreSolutionTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();

            // Generating the defaults first means the store already holds them, so the call below
            // must load the existing rows instead of adding another two.
            var solutionTypes = codeGenerationController.GenerateDefaultSolutionTypes();
            var loadedSolTypes = Broker.GetBusinessObjectCollection<SolutionType>("", "Name");
            Assert.AreEqual(solutionTypes.Count, loadedSolTypes.Count);

            // ---------------- Execute test ---------------------
            BusinessObjectCollection<SolutionType> loadedSolutionTypes = codeGenerationController.LoadSolutionTypes();

            // expect no extra items to be loaded
            Assert.AreEqual(solutionTypes.Count, loadedSolutionTypes.Count);
            // Re-querying the store shows that no second set of defaults was saved.
            loadedSolTypes.Refresh();
            Assert.AreEqual(solutionTypes.Count, loadedSolTypes.Count);
        }

        /// <summary>
        /// Calls GenerateDefaultSolutionTypes directly and expects the same two persisted types, in
        /// the same order, that LoadSolutionTypes produces on an empty store.
        /// </summary>
        [Test]
        public void Test_GenerateDefaultSolutionTypes_CreatesSolutionTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();

            //load types from db
            var loadedSolTypes = Broker.GetBusinessObjectCollection<SolutionType>("", "Name");
            Assert.AreEqual(0, loadedSolTypes.Count);

            // ---------------- Execute test ---------------------
            BusinessObjectCollection<SolutionType> solutionTypes = codeGenerationController.GenerateDefaultSolutionTypes();

            //load types from db again
            Assert.AreEqual(2, solutionTypes.Count);
            loadedSolTypes.Refresh();
            Assert.AreEqual(2, loadedSolTypes.Count);

            Assert.AreEqual("Web (Visual WebGui)", solutionTypes[0].Name);
            Assert.AreEqual("Windows (Win Forms)", solutionTypes[1].Name);
        }

        /// <summary>
        /// Each test builds its own controller around new, empty settings, so no GenerationSettings
        /// state is shared between tests.
        /// </summary>
        private static CodeGenerationController CreateCodeGenerationController()
        {
            var settings = new GenerationSettings();
            return new CodeGenerationController(settings);
        }

        /// <summary>
        /// Checks every project type the default generation creates, including any that no
        /// remaining solution type links to.
        /// </summary>
        [Test]
        public void Test_GenerateDefaultSolutionTypes_CreatesAllProjectTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();

            //load types from db
            var loadedSolTypes = Broker.GetBusinessObjectCollection<ProjectType>("", "Name");
            Assert.AreEqual(0, loadedSolTypes.Count);

            // ---------------- Execute test ---------------------
            codeGenerationController.GenerateDefaultSolutionTypes();

            // Loads the collection again because the one above was loaded while the store was
            // still empty.
            loadedSolTypes = Broker.GetBusinessObjectCollection<ProjectType>("", "Name");

            // Both solution types share six names (BO, Logic, Test.Base, Test.BO, Test.Logic,
            // Test.UI), each adds two of its own (Main and UI for Win and VWG), and UI.Base is
            // created as well: 6 + 2 + 2 + 1 = 11.
            Assert.AreEqual(11, loadedSolTypes.Count);

            //Assert that project types are present
            string[] expectedTypeNames =
                {"BO", "Logic", "Main.VWG", "Main.Win", "Test.Base", "Test.BO", "Test.Logic", "Test.UI", "UI.Base", "UI.VWG", "UI.Win"
                };
            //Assume returned types are ordered by name
            for (int i = 0; i < expectedTypeNames.Length; i++)
            {
                // Compares by index, so it depends on the order the "Name" sort in
                // GetBusinessObjectCollection gives; the same names in a different order would
                // fail.
                Assert.AreEqual(expectedTypeNames[i], loadedSolTypes[i].Name);
            }
        }

        [Test]
        public void Test_GenerateDefaultSolutionTypes_WinFormsGetsCorrectProjectTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();

            codeGenerationController.GenerateDefaultSolutionTypes();

            // The criteria string matches the solution type by its exact display name.
            string solTypeCrit = String.Format("Name = '{0}'", "Windows (Win Forms)");
            SolutionType solType = Broker.GetBusinessObject<SolutionType>(solTypeCrit);
            // Gets the ProjectType objects linked to this solution type, which is the set the
            // generation step attaches to it.
            List<ProjectType> linkedProjects = SolutionType.GetLinkedProjects(solType);

            List<string> projectNames = linkedProjects.ConvertAll(projectGetter1);

            //Assert Win Forms only has Win projects, not VWG ones
            string[] expectedProjectNames1 = { "BO", "Logic", "Main.Win", "Test.Base", "Test.BO", "Test.Logic", "Test.UI", "UI.Win" };
            // The count check catches extra links and the Contains loop catches missing ones; with
            // eight distinct expected names, the two together pin the exact set.
            Assert.AreEqual(expectedProjectNames1.Length, linkedProjects.Count, "Should not be any extra project types");
            foreach (string expectedProjectName in expectedProjectNames1)
            {
                // Assert.Contains needs names, not ProjectType objects, which is why the list was
                // converted above.
                Assert.Contains(expectedProjectName, projectNames);
            }
        }

        /// <summary>
        /// Mirrors the Win Forms test: the Web type must link the VWG main and UI projects and
        /// neither Win project.
        /// </summary>
        [Test]
        public void Test_GenerateDefaultSolutionTypes_WebGuiGetsCorrectProjectTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();

            codeGenerationController.GenerateDefaultSolutionTypes();

            string solTypeCrit = String.Format("Name = '{0}'", "Web (Visual WebGui)");
            SolutionType solType = Broker.GetBusinessObject<SolutionType>(solTypeCrit);
            List<ProjectType> linkedProjects = SolutionType.GetLinkedProjects(solType);

            List<string> projectNames = linkedProjects.ConvertAll(projectGetter2);

            //Assert WebGui Forms only has VWG projects, not Win ones
            string[] expectedProjectNames2 = { "BO", "Logic", "Main.VWG", "Test.Base", "Test.BO", "Test.Logic", "Test.UI", "UI.VWG" };
            // As in the Win Forms test, an exact count plus membership of eight distinct names
            // fixes the linked set.
            Assert.AreEqual(expectedProjectNames2.Length, linkedProjects.Count, "Should not be any extra project types");
            foreach (string expectedProjectName in expectedProjectNames2)
            {
                Assert.Contains(expectedProjectName, projectNames);
            }
        }

        /// <summary>
        /// NUnit skips this test because of the Ignore attribute; its expected list is all eleven
        /// generated project type names.
        /// </summary>
        [Ignore("This Solution type has been removed")]
        [Test]
        public void Test_GenerateDefaultSolutionTypes_DualWinFormWebGuiGetsCorrectProjectTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();

            codeGenerationController.GenerateDefaultSolutionTypes();

            string solTypeCrit = String.Format("Name = '{0}'", "Dual Windows/Web (Win Forms/Visual WebGui)");
            SolutionType solType = Broker.GetBusinessObject<SolutionType>(solTypeCrit);
            List<ProjectType> linkedProjects = SolutionType.GetLinkedProjects(solType);

            List<string> projectNames = linkedProjects.ConvertAll(projectGetter3);

            string[] expectedProjectNames2 =
                    { "BO", "Logic", "Main.VWG", "Main.Win", "Test.Base", "Test.BO", "Test.Logic", "Test.UI", "UI.Base", "UI.VWG", "UI.Win" };
            Assert.AreEqual(expectedProjectNames2.Length, linkedProjects.Count, "Should not be any extra project types");
            foreach (string expectedProjectName in expectedProjectNames2)
            {
                Assert.Contains(expectedProjectName, projectNames);
            }
        }

        /// <summary>
        /// Assigning a solution type must create one ProjectTypeGeneration per project the solution
        /// type links.
        /// </summary>
        [Test]
        public void Test_ChangingSolutionType_PopulatesProjectTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();
            GenerationSettings generationSettings = codeGenerationController.GenerationSettings;

            var solutionType = GetRandomSolutionType(codeGenerationController);

            int numOfLinkedProjects = solutionType.SolutionTypeProjects.Count;
            // A nonzero link count makes the later equality meaningful, because generations start
            // at zero.
            Assert.AreNotEqual(0, numOfLinkedProjects);
            Assert.IsNull(generationSettings.SolutionType);
            Assert.AreEqual(0, generationSettings.ProjectTypeGenerations.Count);

            // ---------------- Execute test ---------------------
            generationSettings.SolutionType = solutionType;

            // ---------------- Test Postconditions --------------
            Assert.AreSame(solutionType, generationSettings.SolutionType);
            // Equal counts after the assignment show that the setter added exactly one generation
            // per linked project.
            Assert.AreEqual(numOfLinkedProjects, generationSettings.ProjectTypeGenerations.Count,
                            numOfLinkedProjects + " projects should have been added");
        }

        /// <summary>
        /// Project types whose names contain "test" in any case must start unticked after a
        /// solution type is chosen.
        /// </summary>
        [Test]
        public void Test_ChangingSolutionType_TestProjectsNotTickedByDefault()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();
            GenerationSettings generationSettings = codeGenerationController.GenerationSettings;

            var solutionType = GetRandomSolutionType(codeGenerationController);
            Assert.IsNull(generationSettings.SolutionType);
            Assert.AreEqual(0, generationSettings.ProjectTypeGenerations.Count);

            // ---------------- Execute test ---------------------
            generationSettings.SolutionType = solutionType;

            // ---------------- Test Postconditions --------------
            Assert.AreSame(solutionType, generationSettings.SolutionType);
            BusinessObjectCollection<ProjectTypeGeneration> typesToBeGenerated = generationSettings.ProjectTypeGenerations;
            foreach (var typeToBeGenerated in typesToBeGenerated)
            {
                // ToUpper makes the match case-insensitive, so Test.Base, Test.BO, Test.Logic and
                // Test.UI are all checked; other generations are not asserted here.
                if (typeToBeGenerated.ProjectType.Name.ToUpper().Contains("TEST"))
                {
                    Assert.IsFalse(typeToBeGenerated.ToBeGenerated.Value);
                }
            }
        }

        /// <summary>
        /// Generates and persists the defaults, then returns one picked at random, so the caller's
        /// assertions must hold for any default type chosen.
        /// </summary>
        private static SolutionType GetRandomSolutionType(CodeGenerationController codeGenerationController)
        {
            var solutionTypes = codeGenerationController.GenerateDefaultSolutionTypes();
            // GetRandomInt(0, 2) chooses which generated default solution type the test uses.
            int index = TestUtilsShared.GetRandomInt(0, 2);
            var solutionType = solutionTypes[index];
            return solutionType;
        }

        [Test]
        public void Test_ChangingSolutionType_PopulatesProjectNames()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();
            GenerationSettings generationSettings = codeGenerationController.GenerationSettings;

            // Gives the settings an unsaved but valid solution whose own name differs from the
            // random name set next.
            generationSettings.Solution = FireStarterModeller.Test.BO.TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            string oldProjectTextSpace = generationSettings.Solution.SolutionName;

            string namespaceRoot = TestUtilsShared.GetRandomString();
            generationSettings.SolutionName = namespaceRoot;

            var solutionType = GetRandomSolutionType(codeGenerationController);
            // Guards the final assertion: since the solution's name and the random name differ, a
            // match proves the project name came from SolutionName.
            Assert.AreNotEqual(oldProjectTextSpace, namespaceRoot);

            Assert.IsNull(generationSettings.SolutionType);
            Assert.AreEqual(0, generationSettings.ProjectTypeGenerations.Count);

            // ---------------- Execute test ---------------------
            generationSettings.SolutionType = solutionType;

            // ---------------- Test Postconditions --------------
            Assert.AreSame(solutionType, generationSettings.SolutionType);
            // Only the first generation is checked; at least one exists because every default
            // solution type links projects.
            ProjectTypeGeneration projectTypeGeneration = generationSettings.ProjectTypeGenerations[0];
            StringAssert.Contains(namespaceRoot, projectTypeGeneration.ProjectName);
        }

        /// <summary>
        /// After a saved choice, switching solution type must replace the old generations, not add
        /// to them.
        /// </summary>
        [Test]
        public void Test_ChangingSolutionType_WhenExistingProjectTypes_ShouldDeleteAndRepopulateProjectTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();
            GenerationSettings generationSettings = codeGenerationController.GenerationSettings;

            generationSettings.Solution = FireStarterModeller.Test.BO.TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            var solutionNamespaceRoot = generationSettings.Solution.SolutionName;

            string namespaceRoot = TestUtilsShared.GetRandomString();
            generationSettings.SolutionName = namespaceRoot;

            var solutionTypes = codeGenerationController.GenerateDefaultSolutionTypes();
            
            // Index 0 and index 1 are the two different default solution types.
            var solutionType1 = solutionTypes[0];
            string typeProjectName1 = GetTypeProjectsDescription(solutionType1.SolutionTypeProjects);
            
            var solutionType2 = solutionTypes[1];
            string typeProjectName2 = GetTypeProjectsDescription(solutionType2.SolutionTypeProjects);

            generationSettings.SolutionType = solutionType1;
            // Saving makes the first type's generations persisted objects, so the switch below has
            // to remove saved rows as well as add new ones.
            generationSettings.Save();

            // ---------------- Test Preconditions ---------------
            Assert.AreSame(solutionType1, generationSettings.SolutionType);
            // The two descriptions differ only by their Main and UI entries (VWG or Win); if they
            // were equal, the postcondition could not tell replacement from no change.
            Assert.AreNotEqual(typeProjectName1, typeProjectName2);
            // The generations created for the first type match its links exactly, which is the
            // baseline the switch is measured against.
            Assert.AreEqual(typeProjectName1, GetTypeProjectsDescription(generationSettings.ProjectTypeGenerations));

            // ---------------- Execute test ---------------------
            generationSettings.SolutionType = solutionType2;

            // ---------------- Test Postconditions --------------
            Assert.AreSame(solutionType2, generationSettings.SolutionType);            
            // An exact string match means no generation from the first type survives next to the
            // new ones.
            Assert.AreEqual(typeProjectName2, GetTypeProjectsDescription(generationSettings.ProjectTypeGenerations));
        }

        /// <summary>
        /// Sorting makes the joined string independent of collection order: links loaded as Logic,
        /// BO both give "BO;Logic".
        /// </summary>
        private static string GetTypeProjectsDescription(BusinessObjectCollection<SolutionTypeProject> solutionTypeProjects)
        {
            List<string> solTypeProject1Names = solutionTypeProjects.ConvertAll(typeProjectGetter4);
            solTypeProject1Names.Sort();
            string typeProjectName1 = string.Join(";", solTypeProject1Names.ToArray());
            return typeProjectName1;
        }

        /// <summary>
        /// Builds the same sorted, semicolon-joined format from generations, so its result can be
        /// compared directly with the overload for solution type links.
        /// </summary>
        private static string GetTypeProjectsDescription(BusinessObjectCollection<ProjectTypeGeneration> projectTypeGenerations)
        {
            List<string> solTypeProject1Names = projectTypeGenerations.ConvertAll(genGetter);
            solTypeProject1Names.Sort();
            string typeProjectName1 = string.Join(";", solTypeProject1Names.ToArray());
            return typeProjectName1;
        }

        /// <summary>
        /// CancelEdits after a save must restore both the saved solution type and its saved set of
        /// generations.
        /// </summary>
        [Test]
        public void Test_Cancel_WhenExistingSolutionTypeChanged_ShouldRevertToOldProjectTypes()
        {
            // ---------------- Setup test pack ------------------
            CodeGenerationController codeGenerationController = CreateCodeGenerationController();
            GenerationSettings generationSettings = codeGenerationController.GenerationSettings;

            generationSettings.Solution = FireStarterModeller.Test.BO.TestUtilsDMSolution.CreateUnsavedValidDMSolution();

            string namespaceRoot = TestUtilsShared.GetRandomString();
            generationSettings.SolutionName = namespaceRoot;

            var solutionTypes = codeGenerationController.GenerateDefaultSolutionTypes();
            // Guards the index access below; the test also reads index 1, which relies on the two
            // defaults asserted elsewhere.
            Assert.Greater(solutionTypes.Count, 0);

            var solutionType1 = solutionTypes[0];
            string typeProjectName1 = GetTypeProjectsDescription(solutionType1.SolutionTypeProjects);

            var solutionType2 = solutionTypes[1];
            string typeProjectName2 = GetTypeProjectsDescription(solutionType2.SolutionTypeProjects);

            generationSettings.SolutionType = solutionType1;
            // The save sets the state that CancelEdits later restores.
            generationSettings.Save();

            // ---------------- Execute test ---------------------
            generationSettings.SolutionType = solutionType2;

            // ---------------- Test Postconditions --------------
            Assert.AreNotEqual(typeProjectName1, typeProjectName2);
            Assert.AreSame(solutionType2, generationSettings.SolutionType);
            // Before cancelling, the switch has replaced the generations, as in the previous test.
            Assert.AreEqual(typeProjectName2, GetTypeProjectsDescription(generationSettings.ProjectTypeGenerations));

            // Cancelling the settings' edits must also undo the generation changes the
            // SolutionType setter made, not just the property itself.
            generationSettings.CancelEdits();

            // The original solution type is back, and the next check shows its generation set is
            // restored as well.
            Assert.AreSame(solutionType1, generationSettings.SolutionType);
            Assert.AreEqual(typeProjectName1, GetTypeProjectsDescription(generationSettings.ProjectTypeGenerations));
        }
    }
}
