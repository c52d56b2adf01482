/*
 * Exercises the DMSolution business object with NUnit against an in-memory data accessor. The
 * tests cover how ToString falls back from the name to the ID to a literal, and how the Generated
 * flag locks SolutionName. They also cover saving, validation and loading through the Broker.
 * AllClasses is a live, sorted, cached collection that follows class changes in every assembly.
 * FindClassByMappedTableName ignores case, and setting DefaultAssembly adds it to Assemblies.
 * Validate gathers warnings from child objects, and GetAbsoutePath resolves paths against
 * SolutionDirectory. The smoke tests at the end share _ignoreList, which is filled once in fixture
 * setup and read through the call stack by CheckIfTestShouldBeIgnored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using FireStarterModeller.Test;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Firestarter.Test.Base;
using Habanero.Testability;
using NUnit.Framework;
using Rhino.Mocks;


namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// Fixture for DMSolution. It relies on TestBase for per-test teardown and on one in-memory
    /// data accessor installed in fixture setup. Several tests replace that accessor with a new
    /// one, so state saved by earlier tests is not visible to them. Tests that reload objects first
    /// clear the loaded-object cache, so the Broker returns a separate instance built from stored
    /// data.
    /// </summary>
    [TestFixture]
    public class TestDMSolution : TestBase
    {
        /// <summary>
        /// Maps a test method name to the reason it is skipped. Keys must match method names
        /// exactly, because CheckIfTestShouldBeIgnored looks up the caller's reflected name with
        /// ContainsKey. A name spelled differently here is simply never found, and that test runs
        /// normally.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        /// <summary>
        /// Thin wrapper over RandomValueGen so the modelling tests can write GetRandomString()
        /// directly. Each call yields a fresh random string. The rename tests depend on the
        /// solution name and the assembly name differing, and they assert that difference before
        /// relying on it.
        /// </summary>
        private String GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        /// <summary>
        /// Runs once before any test in the fixture. The ignore list is filled first, then the
        /// domain is set up and the in-memory accessor installed. Dictionary.Add throws on a
        /// duplicate key, so each method name may be listed only once; a repeated name would fail
        /// the whole fixture setup rather than one test.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            _ignoreList.Add("Test_SingleRelationshipDeletion_DoNothing_DefaultAssembly", "cannot delete since cannot delete System Prop Types");
            _ignoreList.Add("Test_DeleteDMSolution", "cannot delete since cannot delete System Prop Types");
            _ignoreList.Add("Test_MultipleRelationshipDeletion_DeleteRelated_Assemblies", "cannot delete since cannot delete System Prop Types");
            _ignoreList.Add("Test_MultipleRelationshipDeletion_DeleteRelated_UIControlMapperTypes", "cannot delete since cannot delete System Prop Types");
            _ignoreList.Add("Test_MultipleRelationshipDeletion_DeleteRelated_UIControlTypes", "cannot delete since cannot delete System Prop Types");
            _ignoreList.Add("Test_MultipleRelationshipDeletion_DeleteRelated_UIGridColumnControlTypes", "cannot delete since cannot delete System Prop Types");

            // Domain setup runs before the accessor assignment below. Whatever accessor this call
            // leaves in place is replaced, so the in-memory one is in effect when the first test
            // starts.
            TestUtilsDomain.SetupFixture();
            // Every Save and Broker load in this fixture goes to this in-memory store unless a
            // test assigns its own. Objects saved by one test stay in this shared store for later
            // tests unless teardown clears it. For example, Test_SaveDMSolution counts the
            // solutions already present before it saves.
            BORegistry.DataAccessor = new DataAccessorInMemory();

        }

        /// <summary>
        /// Only forwards to the base teardown. The override exists so the NUnit [TearDown]
        /// attribute is attached in this fixture and the base cleanup runs after each test.
        /// </summary>
        [TearDown]
        public override void TearDownTest()
        {
            base.TearDownTest();
        }

        #region ToString

        /// <summary>
        /// With a non-empty SolutionName, ToString returns exactly that name, with no prefix or ID.
        /// </summary>
        [Test]
        public void Test_ToString()
        {
            //---------------Set up test pack-------------------
            DMSolution dmSolution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            // Guards the premise. If the helper ever produced an empty name, the final equality
            // would be checking the fallback path instead of the named one.
            Assert.IsFalse(String.IsNullOrEmpty(dmSolution.SolutionName), "SolutionName Should not be null");
            //---------------Execute Test ----------------------

            string str = dmSolution.ToString();
            //---------------Verify Result ---------------------

            Assert.AreEqual(dmSolution.SolutionName, str);
        }

        /// <summary>
        /// Second level of the ToString fallback. Once SolutionName is null, the string form of
        /// SolutionID is returned. The helper gives the solution an ID, so this branch is reached
        /// rather than the literal one.
        /// </summary>
        [Test]
        public void Test_ToString_SolutionNameNull()
        {
            //---------------Set up test pack-------------------
            DMSolution dmSolution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            // Setting null is enough; the precondition below uses IsNullOrEmpty, so an empty name
            // is expected to behave the same way.
            dmSolution.SolutionName = null;
            Assert.IsTrue(String.IsNullOrEmpty(dmSolution.SolutionName), "SolutionName Should be null");
            //---------------Execute Test ----------------------

            string str = dmSolution.ToString();
            //---------------Verify Result ---------------------

            Assert.AreEqual(dmSolution.SolutionID.ToString(), str);
        }

        /// <summary>
        /// Last level of the fallback chain. When both SolutionName and SolutionID are null,
        /// ToString returns the fixed text "-unnamed solution-". The order is name, then ID, then
        /// the literal.
        /// </summary>
        [Test]
        public void Test_ToString_SolutionNameNull_SolutionIDNull()
        {
            //---------------Set up test pack-------------------
            DMSolution dmSolution = new DMSolution();
            // Fills the solution with valid data first, so only the two fields nulled next differ
            // from a normal solution.
            TestUtilsDMSolution.UpdateWithValidData(dmSolution);
            dmSolution.SolutionName = null;
            // SolutionID is nullable and can be cleared by assignment on a new object. The
            // ReadWrite test shows it is WriteNew, so this works only while the object has not
            // been saved.
            dmSolution.SolutionID = null;
            Assert.IsTrue(String.IsNullOrEmpty(dmSolution.SolutionName), "SolutionName Should be null");
            Assert.IsNull(dmSolution.SolutionID);
            //---------------Execute Test ----------------------

            string str = dmSolution.ToString();
            //---------------Verify Result ---------------------

            Assert.AreEqual("-unnamed solution-", str);
        }

        #endregion
        #region IsEditable

        /// <summary>
        /// A fresh solution is not Generated, so its SolutionName property reports itself as
        /// editable.
        /// </summary>
        [Test]
        public void Test_SolutionNameBoProp_IsEditable_ShouldBeTrue_WhenNotGenerated()
        {
            //---------------Set up test pack-------------------
            DMSolution dmSolution = new DMSolution();
            // The ?? false treats a null Generated the same as false, so the test holds whichever
            // of the two the constructor leaves.
            Assert.IsFalse(dmSolution.Generated ?? false);
            var boProp = dmSolution.Props["SolutionName"];
            // errorMessage is an out argument, so IsEditable overwrites this initial value. The
            // assertion only checks the local before the call.
            string errorMessage = "";
            Assert.AreEqual("", errorMessage);
            //---------------Execute Test ----------------------
            var result = boProp.IsEditable(out errorMessage);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }
        /// <summary>
        /// Once Generated is true, the SolutionName property is no longer editable. Generated names
        /// are locked while other fields stay writable, as the ReadWriteRules test shows.
        /// </summary>
        [Test]
        public void Test_SolutionNameBoProp_IsEditable_ShouldBeFalse_WhenGenerated()
        {
            //---------------Set up test pack-------------------
            DMSolution dmSolution = new DMSolution {Generated = true};
            // The object initializer sets Generated through its property setter after
            // construction. Generated.Value is safe here only because it was just set to true.
            Assert.IsTrue(dmSolution.Generated.Value);
            var boProp = dmSolution.Props["SolutionName"];
            string errorMessage;
            //---------------Execute Test ----------------------
            var result = boProp.IsEditable(out errorMessage);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }
        #endregion //IsEditable

        #region Insert / Update

        /// <summary>
        /// Saving a solution filled with valid data clears Status.IsNew, which shows the in-memory
        /// accessor accepted the insert.
        /// </summary>
        [Test]
        public void Test_InsertNewProjectInfo()
        {
            //---------------Set up test pack-------------------
            DMSolution dmSolution = new DMSolution();
            TestUtilsDMSolution.UpdateWithValidData(dmSolution);

            //---------------Assert Precondition ---------------
            Assert.IsTrue(dmSolution.Status.IsNew);

            //---------------Execute Test ----------------------
            dmSolution.Save();
            //---------------Test Result -----------------------
            Assert.IsFalse(dmSolution.Status.IsNew);
        }
        /// <summary>
        /// A bare new DMSolution has no SolutionName. Save throws
        /// BusObjectInAnInvalidStateException, and the object stays new.
        /// </summary>
        [Test]
        public void Test_InsertNewProjectInfo_Invalid()
        {
            //---------------Set up test pack-------------------
            DMSolution dmSolution = new DMSolution();

            //---------------Assert Precondition ---------------
            Assert.IsTrue(dmSolution.Status.IsNew);

            //---------------Execute Test ----------------------
            try
            {
                dmSolution.Save();
                // Assert.Fail throws NUnit's AssertionException, which the
                // BusObjectInAnInvalidStateException handler below does not catch. A Save that
                // wrongly succeeds therefore fails the test.
                Assert.Fail("expected Err");
                //---------------Test Result -----------------------
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                // The message uses the display form "Solution Name" with a space, not the property
                // name. The substring starts mid-quote so it does not depend on the text before
                // the field name.
                StringAssert.Contains("Solution Name' is a compulsory field and has no value", ex.Message);
            }
            // A failed save leaves the object new: nothing was persisted, so a later valid save
            // still performs an insert.
            Assert.IsTrue(dmSolution.Status.IsNew);
        }

        /// <summary>
        /// Skipped by its Ignore attribute. It records the expected delete outcome: after
        /// MarkForDelete and Save, the status reports both IsNew and IsDeleted.
        /// </summary>
        [Test]
        [Ignore("The Solution can no longer be deleted since it has SystemPropTypes")]
        public void Test_DeleteProjectInfo()
        {
            //---------------Set up test pack-------------------
            var savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            Assert.IsFalse(savedDmSolution.Status.IsNew);
            //--------------- Test PreConditions -----------------
            string message;
            // IsDeletable returns false with a reason in message. This test asserts it is true
            // before attempting the delete.
            Assert.IsTrue(savedDmSolution.IsDeletable(out message));
            //---------------Execute Test ----------------------
            savedDmSolution.MarkForDelete();
            savedDmSolution.Save();
            //---------------Test Result -----------------------
            Assert.IsTrue(savedDmSolution.Status.IsNew);
            Assert.IsTrue(savedDmSolution.Status.IsDeleted);
        }

        /// <summary>
        /// Changes every editable text field plus PascalCase and Generated on a saved solution, and
        /// expects the save to succeed as an update rather than an insert.
        /// </summary>
        [Test]
        public void Test_UpdateProjectInfo()
        {
            //---------------Set up test pack-------------------
            var savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            Assert.IsFalse(savedDmSolution.Status.IsNew);

            //--------------- Test PreConditions -----------------
            string message;
            // Checks that the saved solution as a whole is editable before any field is changed.
            Assert.IsTrue(savedDmSolution.IsEditable(out message));
            savedDmSolution.BaseProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.SolutionName = TestUtilsShared.GetRandomString();
            savedDmSolution.HabaneroDllPath = TestUtilsShared.GetRandomString();
            savedDmSolution.TableNamePrefix = TestUtilsShared.GetRandomString();
            savedDmSolution.TableNameSuffix = TestUtilsShared.GetRandomString();
            savedDmSolution.PascalCase = false;
            savedDmSolution.SolutionDirectory = TestUtilsShared.GetRandomString();
            savedDmSolution.UIProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.UITestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BOProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BOTestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.LogicProjectName = TestUtilsShared.GetRandomString();
            // Generated is set last, after SolutionName. The IsEditable tests show SolutionName
            // stops being editable once Generated is true, so moving this line earlier changes
            // what the SolutionName edit meets.
            savedDmSolution.Generated = true;
            //---------------Execute Test ----------------------
            savedDmSolution.Save();
            //---------------Test Result -----------------------
            Assert.IsFalse(savedDmSolution.Status.IsNew);
        }

        #endregion
        #region Load
        /// <summary>
        /// Round trip through the Broker. After the cache is cleared, the load builds the solution
        /// from the store, so the result is not new and carries the same ID.
        /// </summary>
        [Test]
        public void Test_LoadProjectInfo()
        {
            //---------------Set up test pack-------------------
            var savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            // Clears Habanero's loaded-object cache. Without this, GetBusinessObject could return
            // savedDmSolution itself and the test would not touch the store.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            //---------------Assert Precondition ---------------

            //---------------Execute Test ----------------------

            var dmSolution = Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);

            //---------------Test Result -----------------------
            Assert.IsFalse(dmSolution.Status.IsNew);
            Assert.AreEqual(dmSolution.ID, savedDmSolution.ID);
        }
        #endregion

        #region AllClasses
        /// <summary>
        /// AllClasses flattens the classes of every assembly. Two classes in the default assembly
        /// plus one in "assembly2" give 3.
        /// </summary>
        [Test]
        public void Test_AllClasses()
        {
            var dmSolution = TestUtilsShared.CreateSavedDMSolution();
            // The new assembly starts with no classes. Its one class is created below after it is
            // added to the solution, which still counts.
            DMAssembly emptyAssembly = new DMAssembly("assembly2");
            dmSolution.Assemblies.Add(emptyAssembly);
            dmSolution.DefaultAssembly.Classes.CreateBusinessObject();
            dmSolution.DefaultAssembly.Classes.CreateBusinessObject();
            emptyAssembly.Classes.CreateBusinessObject();

            var allClasses = dmSolution.AllClasses;

            Assert.AreEqual(3, allClasses.Count);
        }

        /// <summary>
        /// AllClasses is ordered by ClassNameBO, not by assembly or creation order. Here "aaaaafdf"
        /// (class1, created second, default assembly) sorts before "bbbbbbbbbbbb" (class3, other
        /// assembly), which sorts before "zzbb..." (class2, created first).
        /// </summary>
        [Test]
        public void Test_AllClasses_ShouldBeSortedByClassNameBO()
        {
            var dmSolution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly emptyAssembly = new DMAssembly("assembly2");
            dmSolution.Assemblies.Add(emptyAssembly);

            DMClass class2 = TestUtilsDMClass.CreateUnsavedDefaultDMClass(dmSolution, "zzbbbbbfdsafasdbfsdafas");
            DMClass class1 = TestUtilsDMClass.CreateUnsavedDefaultDMClass(dmSolution, "aaaaafdf");
            // class3 is deliberately placed in the second assembly, so the expected order also
            // proves the sort mixes classes across assemblies.
            DMClass class3 = TestUtilsDMClass.CreateUnsavedDefaultDMClass(emptyAssembly, "bbbbbbbbbbbb");

            var allClasses = dmSolution.AllClasses;

            Assert.AreEqual(3, allClasses.Count);
            Assert.AreSame(class1, allClasses[0]);
            Assert.AreSame(class3, allClasses[1]);
            Assert.AreSame(class2, allClasses[2]);
        }

        /// <summary>
        /// AllClasses returns the same collection instance on each read rather than building a new
        /// list. The live-update tests depend on this: a reference taken earlier keeps reflecting
        /// later adds and removes.
        /// </summary>
        [Test]
        public void Test_CallAllClasses_Twice_ReturnsSameReference()
        {
            var dmSolution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly emptyAssembly = new DMAssembly("assembly2");
            dmSolution.Assemblies.Add(emptyAssembly);
            dmSolution.DefaultAssembly.Classes.CreateBusinessObject();
            dmSolution.DefaultAssembly.Classes.CreateBusinessObject();
            emptyAssembly.Classes.CreateBusinessObject();

            var allClasses2 = dmSolution.AllClasses;
            var allClasses = dmSolution.AllClasses;

            Assert.AreSame(allClasses2, allClasses);
            Assert.AreEqual(3, allClasses.Count);
        }

        /// <summary>
        /// A collection captured before the change grows from 3 to 4 when a class is created in the
        /// default assembly, without AllClasses being read again.
        /// </summary>
        [Test]
        public void Test_AllClasses_WhenAddClassToAssembly_ShouldAddToAllClasses()
        {
            BusinessObjectCollection<DMClass> allClasses;
            var dmSolution = GetDmSolutionWith3Classes(out allClasses);

            Assert.AreEqual(3, allClasses.Count);

            //---------------Execute Test ----------------------
            dmSolution.DefaultAssembly.Classes.CreateBusinessObject();

            //---------------Test Result -----------------------
            Assert.AreEqual(4, allClasses.Count);
        }

        /// <summary>
        /// Builds the common starting point: a saved solution, an extra empty "assembly2", two
        /// classes in the default assembly and one in assembly2. AllClasses is read last, so the
        /// out collection holds all 3 classes. Callers assert that count before acting, and several
        /// of them rely on it.
        /// </summary>
        private DMSolution GetDmSolutionWith3Classes(out BusinessObjectCollection<DMClass> allClasses)
        {
            var dmSolution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly emptyAssembly = new DMAssembly("assembly2");
            dmSolution.Assemblies.Add(emptyAssembly);
            dmSolution.DefaultAssembly.Classes.CreateBusinessObject();
            dmSolution.DefaultAssembly.Classes.CreateBusinessObject();
            emptyAssembly.Classes.CreateBusinessObject();
            allClasses = dmSolution.AllClasses;
            return dmSolution;
        }

        /// <summary>
        /// Removing a class from its assembly's Classes collection also removes it from the
        /// captured AllClasses: 3 drops to 2.
        /// </summary>
        [Test]
        public void Test_AllClasses_WhenRemoveClassToAssembly_ShouldRemoveFromAllClasses()
        {
            BusinessObjectCollection<DMClass> allClasses;
            var dmSolution = GetDmSolutionWith3Classes(out allClasses);
            // Classes[1] is the second of the two default-assembly classes. The asserted count of
            // 2 just below confirms the index is valid.
            var removedClass = dmSolution.DefaultAssembly.Classes[1];
            Assert.AreEqual(3, allClasses.Count);
            Assert.AreEqual(2, dmSolution.DefaultAssembly.Classes.Count);
            //---------------Execute Test ----------------------
            dmSolution.DefaultAssembly.Classes.Remove(removedClass);

            //---------------Test Result -----------------------
            Assert.AreEqual(2, allClasses.Count);
        }

        /// <summary>
        /// An assembly created through CreateAssembly after AllClasses was captured is still
        /// tracked: its new class raises the count from 3 to 4 and appears in the collection.
        /// </summary>
        [Test]
        public void Test_AllClasses_WhenAddClassToNewAssembly_ShouldAddToAllClasses()
        {
            BusinessObjectCollection<DMClass> allClasses;
            var dmSolution = GetDmSolutionWith3Classes(out allClasses);
            Assert.AreEqual(3, allClasses.Count);
            var dmAssembly = dmSolution.CreateAssembly(TestUtilsShared.GetRandomString());
            var newClass = dmAssembly.Classes.CreateBusinessObject();

            //---------------Test Result -----------------------
            Assert.AreEqual(4, allClasses.Count);
            Assert.Contains(newClass, allClasses);
        }

        /// <summary>
        /// The reverse of the previous test. Removing a class from an assembly created after the
        /// capture lowers the count from 4 to 3 and drops that class.
        /// </summary>
        [Test]
        public void Test_AllClasses_WhenRemoveClassFromNewAssembly_ShouldRemoveFromAllClasses()
        {
            BusinessObjectCollection<DMClass> allClasses;
            var dmSolution = GetDmSolutionWith3Classes(out allClasses);
            var dmAssembly = dmSolution.CreateAssembly(TestUtilsShared.GetRandomString());
            var newClass = dmAssembly.Classes.CreateBusinessObject();
            Assert.AreEqual(4, allClasses.Count);
            Assert.Contains(newClass, allClasses);
            //---------------Execute Test ----------------------
            dmAssembly.Classes.Remove(newClass);

            //---------------Test Result -----------------------
            Assert.AreEqual(3, allClasses.Count);
            Assert.IsFalse(allClasses.Contains(newClass));
        }

        /// <summary>
        /// Property changes on member classes surface as BusinessObjectPropertyUpdated on the
        /// AllClasses collection. Renaming a class through ClassNameBO fires it.
        /// </summary>
        [Test]
        public void Test_AllClasses_WhenUpdateClassProperties_ShouldRaiseEvent()
        {
            BusinessObjectCollection<DMClass> allClasses;
            var dmSolution = GetDmSolutionWith3Classes(out allClasses);
            var dmAssembly = dmSolution.CreateAssembly(TestUtilsShared.GetRandomString());
            var newClass = dmAssembly.Classes.CreateBusinessObject();
            bool propUpdatedEventFired = false;
            // Subscribes through a fresh read of dmSolution.AllClasses. Because that read returns
            // the same cached instance as allClasses, this handler and the count assertions
            // observe one collection.
            dmSolution.AllClasses.BusinessObjectPropertyUpdated +=
                delegate(object sender, BOPropUpdatedEventArgs<DMClass> e)
                {
                    propUpdatedEventFired = true;
                };
            Assert.AreEqual(4, allClasses.Count);
            Assert.Contains(newClass, allClasses);
            Assert.IsFalse(propUpdatedEventFired);
            //---------------Execute Test ----------------------
            newClass.ClassNameBO = TestUtilsShared.GetRandomString();

            //---------------Test Result -----------------------
            Assert.IsTrue(propUpdatedEventFired);
        }

        [Test]
        public void Test_AllClasses_WhenRemoveAssembly_ShouldRemoveFromallClasses()
        {

        }

        #endregion
        #region CreateAssembly

        /// <summary>
        /// CreateAssembly adds a new assembly whose Name equals the string passed in.
        /// </summary>
        [Test]
        public void Test_CreateAssembly()
        {
            DMSolution solution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly dmAssembly = solution.CreateAssembly("assembly2");
            Assert.AreEqual("assembly2", dmAssembly.Name);
        }
        #endregion

        #region FindClassByMappedTableName

        /// <summary>
        /// The saved helper solution has exactly one assembly, the default, and no classes. Lookup
        /// on an empty class set returns null rather than throwing.
        /// </summary>
        [Test]
        public void Test_FindClassByMappedTableName_WithZeroClasses()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateSavedDMSolution();

            Assert.AreEqual(0, solution.AllClasses.Count);
            Assert.AreEqual(1, solution.Assemblies.Count);
            //---------------Execute Test ----------------------
            DMClass dmClass = solution.FindClassByMappedTableName("MappedTableName");

            //---------------Test Result -----------------------
            Assert.IsNull(dmClass);
        }

        /// <summary>
        /// With one class mapped to the table, the lookup returns that very instance, checked with
        /// AreSame.
        /// </summary>
        [Test]
        public void Test_FindClassByMappedTableName()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateSavedDMSolution();
            DMClass dmClass1 = solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass1.MappedTableName = "MappedTableName";
            Assert.AreEqual(1, solution.AllClasses.Count);
            Assert.AreEqual(1, solution.Assemblies.Count);
            //---------------Execute Test ----------------------
            DMClass dmClass = solution.FindClassByMappedTableName("MappedTableName");

            //---------------Test Result -----------------------
            Assert.IsNotNull(dmClass);
            Assert.AreSame(dmClass1, dmClass);
        }

        /// <summary>
        /// Two classes where the first is the match. Only dmClass1 has its MappedTableName set
        /// here.
        /// </summary>
        [Test]
        public void Test_FindClassByMappedTableName_WithTwoClasses()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateSavedDMSolution();
            DMClass dmClass1 = solution.DefaultAssembly.Classes.CreateBusinessObject();
            solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass1.MappedTableName = "MappedTableName";
            Assert.AreEqual(2, solution.AllClasses.Count);
            Assert.AreEqual(1, solution.Assemblies.Count);

            //---------------Execute Test ----------------------
            DMClass dmClass = solution.FindClassByMappedTableName("MappedTableName");

            //---------------Test Result -----------------------
            Assert.IsNotNull(dmClass);
            Assert.AreSame(dmClass1, dmClass);
        }

        /// <summary>
        /// The match is the second class, so the search must continue past the first, non-matching
        /// class. The name "FoundBO" only labels the class; the lookup goes by table name.
        /// </summary>
        [Test]
        public void Test_FindClassByMappedTableName_WithTwoClasses_FoundClassSecond()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateSavedDMSolution();
            solution.DefaultAssembly.Classes.CreateBusinessObject();
            DMClass dmClass1 = solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass1.ClassNameBO = "FoundBO";
            dmClass1.MappedTableName = "MappedTableName";
            Assert.AreEqual(2, solution.AllClasses.Count);
            Assert.AreEqual(1, solution.Assemblies.Count);
            Assert.IsTrue(solution.AllClasses.Contains(dmClass1));
            //---------------Execute Test ----------------------
            DMClass dmClass = solution.FindClassByMappedTableName("MappedTableName");

            //---------------Test Result -----------------------
            Assert.IsNotNull(dmClass);
            Assert.AreSame(dmClass1, dmClass);
        }

        /// <summary>
        /// Neither class's MappedTableName equals the search text, so the result is null. Partial
        /// or different text is not a match.
        /// </summary>
        [Test]
        public void Test_FindClassByMappedTableName_WithTwoClasses_NoFoundClass()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateSavedDMSolution();
            solution.DefaultAssembly.Classes.CreateBusinessObject();
            DMClass dmClass1 = solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass1.ClassNameBO = "FoundBO";
            dmClass1.MappedTableName = "Not the MappedTable";
            Assert.AreEqual(2, solution.AllClasses.Count);
            Assert.AreEqual(1, solution.Assemblies.Count);
            Assert.IsTrue(solution.AllClasses.Contains(dmClass1));
            //---------------Execute Test ----------------------
            DMClass dmClass = solution.FindClassByMappedTableName("MappedTableName");

            //---------------Test Result -----------------------
            Assert.IsNull(dmClass);
        }

        /// <summary>
        /// Searching with "mappedtablename" still finds the class mapped to "MappedTableName", so
        /// the comparison ignores case.
        /// </summary>
        [Test]
        public void Test_FindClassByMappedTableName_WithTwoClasses_TableNameLowerCase()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateSavedDMSolution();
            solution.DefaultAssembly.Classes.CreateBusinessObject();
            DMClass dmClass1 = solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass1.ClassNameBO = "FoundBO";
            dmClass1.MappedTableName = "MappedTableName";
            Assert.AreEqual(2, solution.AllClasses.Count);
            Assert.AreEqual(1, solution.Assemblies.Count);
            Assert.IsTrue(solution.AllClasses.Contains(dmClass1));
            //---------------Execute Test ----------------------
            DMClass dmClass = solution.FindClassByMappedTableName("MappedTableName".ToLower());

            //---------------Test Result -----------------------
            Assert.IsNotNull(dmClass);
            Assert.AreSame(dmClass1, dmClass);
        }
        #endregion FindClassByMappedTableName

        #region DefaultAssembly

        /// <summary>
        /// A brand-new solution has no default assembly and an empty Assemblies list. Assigning
        /// DefaultAssembly also adds it to Assemblies, here at index 0.
        /// </summary>
        [Test]
        public void Test_SetDefaultAssemblyAddsTheAssemblyToTheAssemblies()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = new DMSolution();
            solution.SolutionName = TestUtilsShared.GetRandomString();
            solution.SolutionDirectory = TestUtilsShared.GetRandomString();
            Assert.IsNull(solution.DefaultAssembly);
            Assert.AreEqual(0, solution.Assemblies.Count);
            
            //---------------Execute Test ----------------------
            solution.DefaultAssembly = new DMAssembly("Some AssemblyName");

            //---------------Test Result -----------------------
            Assert.IsNotNull(solution.DefaultAssembly);
            Assert.AreEqual(1, solution.Assemblies.Count);
            Assert.AreSame(solution.DefaultAssembly, solution.Assemblies[0]);
           
        }
        /// <summary>
        /// If the assembly is already in Assemblies, assigning it as default does not add it twice:
        /// the count stays at 1 and index 0 is the same instance.
        /// </summary>
        [Test]
        public void Test_SetDefaultAssembly_AssemblyAlreadyExistsInAssembliesCollection()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = new DMSolution();
            DMAssembly dmAssemblyExisting = new DMAssembly("Some AssemblyName");
            solution.Assemblies.Add(dmAssemblyExisting);
            Assert.IsNull(solution.DefaultAssembly);
            Assert.AreEqual(1, solution.Assemblies.Count);
            Assert.AreSame(dmAssemblyExisting, solution.Assemblies[0]);

            //---------------Execute Test ----------------------
            solution.DefaultAssembly = dmAssemblyExisting;

            //---------------Test Result -----------------------

            Assert.AreEqual(1, solution.Assemblies.Count);
            Assert.AreSame(dmAssemblyExisting, solution.Assemblies[0]);
            Assert.AreSame(dmAssemblyExisting, solution.DefaultAssembly);
        }

        /// <summary>
        /// Assigning null clears the default without changing Assemblies. The previously added
        /// assembly stays in the list.
        /// </summary>
        [Test]
        public void Test_SetDefaultAssemblyNull_ShouldNotAddToAssemblies()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = new DMSolution();
            DMAssembly dmAssemblyExisting = new DMAssembly("Some AssemblyName");
            solution.Assemblies.Add(dmAssemblyExisting);
            Assert.IsNull(solution.DefaultAssembly);
            Assert.AreEqual(1, solution.Assemblies.Count);
            Assert.AreSame(dmAssemblyExisting, solution.Assemblies[0]);

            //---------------Execute Test ----------------------
            solution.DefaultAssembly = null;

            //---------------Test Result -----------------------
            Assert.IsNull(solution.DefaultAssembly);
            Assert.AreEqual(1, solution.Assemblies.Count);
            Assert.AreSame(dmAssemblyExisting, solution.Assemblies[0]);
        }

        #endregion //DefaultAssembly

        #region Validate DMSolution
        #region Classes
        /// <summary>
        /// Validate returns an empty error list when there are no classes and the solution itself
        /// has no warnings.
        /// </summary>
        [Test]
        public void Test_Validate_NoClasses_ShouldReturnEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateUnsavedValidDMSolution();
            Assert.AreEqual(0, solution.AllClasses.Count);
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreEqual(0, errors.Count);
        }

        /// <summary>
        /// Validate reports child warnings even though the solution's own status has none. A class
        /// without object identity yields 2 errors here, and every one of them points at that
        /// class.
        /// </summary>
        [Test]
        public void Test_Validate_WithOneClassWithWarnings_ShouldReturnNonEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateUnsavedValidDMSolution();

            // This will create a class with no ObjectIdentityInfo and
            // thus the DMClass will have warnings
            DMClass cls = TestUtilsDMClass.CreateUnsavedDefaultDMClass(solution.DefaultAssembly);
            Assert.AreEqual(1, solution.AllClasses.Count);
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            Assert.IsTrue(cls.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreEqual(2, errors.Count);
            AssertErrorsAreAssociatedWithDMClass(errors, cls);
        }

        /// <summary>
        /// A lookup list whose sort order names an unknown property gives both the lookup list and
        /// its class warnings. Validate still returns exactly one error, and it is associated with
        /// the class, not with the lookup list.
        /// </summary>
        [Test]
        public void Test_Validate_WithLookupList__ShouldReturnNonEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject bo = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            DMClass cls = bo.DMClass;
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(cls);
            TestUtilsDMProperty.CreateUnsavedValidDMProperty(cls);

            DMSortOrder order = new DMSortOrder();
            var sortProp = order.DMSortProperties.CreateBusinessObject();
            sortProp.PropertyName = "SomeUnknownProp";
            bo.DMSortOrder = order;
            // The solution is reached through the class, so Validate walks the same object graph
            // the lookup list belongs to.
            IDMSolution solution = cls.Solution;
            Assert.AreEqual(1, solution.AllClasses.Count);
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            Assert.IsTrue(bo.Status.HasWarnings(out warnings));
            Assert.IsTrue(cls.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreEqual(1, errors.Count);
            AssertErrorsAreAssociatedWithDMClass(errors, cls);
        }

        /// <summary>
        /// Checks every error points at the given class by reference. An empty list passes
        /// trivially, so callers pair this with a count assertion.
        /// </summary>
        private static void AssertErrorsAreAssociatedWithDMClass(IEnumerable<IBOError> errors, DMClass dmClass)
        {
            foreach (IBOError error in errors)
            {
                Assert.AreSame(dmClass, error.BusinessObject, "Error '" + error.Message + "' should be associated with DMClass '" + dmClass + "'");
            }
        }

        /// <summary>
        /// Same reference check as the class version, but for a DMProperty. Passes on an empty
        /// list.
        /// </summary>
        private static void AssertErrorsAreAssociatedWithDMProperty(IEnumerable<IBOError> errors,
            DMProperty dmProperty)
        {
            foreach (IBOError error in errors)
            {
                Assert.AreSame(dmProperty, error.BusinessObject,
                    "Error '" + error.Message + "' should be associated with DMProperty '" + dmProperty + "'");
            }
        }

        /// <summary>
        /// Same reference check for a DMObjectIdentity. Passes on an empty list.
        /// </summary>
        private static void AssertErrorsAreAssociatedWithDMObjectIdentity(IEnumerable<IBOError> errors,
            DMObjectIdentity dmObjectIdentity)
        {
            foreach (IBOError error in errors)
            {
                Assert.AreSame(dmObjectIdentity, error.BusinessObject,
                    "Error '" + error.Message + "' should be associated with DMObjectIdentity '" + dmObjectIdentity + "'");
            }
        }


        /// <summary>
        /// Same reference check for a DMLookupListSimple. Passes on an empty list.
        /// </summary>
        private static void AssertErrorsAreAssociatedWithDMLookupListSimple(IEnumerable<IBOError> errors, DMLookupListSimple dmLookupListSimple)
        {
            foreach (IBOError error in errors)
            {
                Assert.AreSame(dmLookupListSimple, error.BusinessObject,
                    "Error '" + error.Message + "' should be associated with DMLookupListSimple '" + dmLookupListSimple + "'");
            }
        }

        /// <summary>
        /// A class given an object identity built from a valid property carries no warnings, so
        /// Validate returns an empty list. This is the counterpart to the two-error case above.
        /// </summary>
        [Test]
        public void Test_Validate_WithOneClassWithNoWarnings_ShouldReturnEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateUnsavedValidDMSolution();

            // This will create a class with ObjectIdentityInfo and
            // thus the DMClass will have no warnings
            DMClass cls = TestUtilsDMClass.CreateUnsavedDefaultDMClass(solution.DefaultAssembly);
            DMProperty property = TestUtilsShared.CreateUnsavedValidDMProperty(cls);
            cls.CreateObjectIdentity(property);
            Assert.AreEqual(1, solution.AllClasses.Count);
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            Assert.IsFalse(cls.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreEqual(0, errors.Count);
        }

        #endregion
        #region GeneratedFlag

        /// <summary>
        /// Covers dirty tracking on the Generated prop after a save. The value goes true, then
        /// false, then true again, with a backup in between. The object must end up dirty even
        /// though its final value equals the saved one.
        /// </summary>
        [Test]
        public void Test_SetGeneratedFlagFalseThenTrue_ShouldSetTheStatusToDirty()
        {
            //---Set up test pack ---- [Setup]
            DMSolution solution = TestUtilsShared.CreateUnsavedValidDMSolution();
            solution.Generated = true;
            // After this save the object is neither new nor dirty, which the preconditions below
            // check.
            solution.Save();

            IBOProp generatedProp = solution.Props["Generated"];
            
            //--Assert Pre-Conditions -- [Verify]
            Assert.IsFalse(solution.Status.IsNew);
            Assert.IsFalse(solution.Status.IsDirty);
            Assert.IsTrue(solution.Generated == true);
          
            Assert.IsFalse(generatedProp.IsDirty);
            
            //--Execute Test -- [Exercise]
            
            solution.Generated = false;
            // BackupPropValue between the two assignments records false as the value the prop
            // compares against. The following set to true then differs from it, which is what the
            // dirty assertions check.
            generatedProp.BackupPropValue();
            solution.Generated = true;

            //--Test Results -- [Verify]
            Assert.IsFalse(solution.Status.IsNew);
            Assert.IsTrue(solution.Status.IsDirty);
            Assert.IsTrue(solution.Generated.Value);

            Assert.IsTrue(generatedProp.IsDirty);
        }


        #endregion

        #region ValidateSuperclasses
        /// <summary>
        /// The discriminator prop of an inheritance relationship is switched to an int type, which
        /// gives the relationship a warning. Validate returns exactly one error, and it must
        /// reference that relationship.
        /// </summary>
        [Test]
        public void Test_Validate_WithSuperclass_withNonStringPropDiscriminator_ShouldReturnNonEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMInheritanceRelationship dmInheritanceRelationship = TestUtilsDMInheritanceRelationship.CreateSavedDMInheritanceRelationshipWithSuperClassOID();
            IDMProperty iDMProperty = dmInheritanceRelationship.GetDiscriminatorProp();
            TestUtilsDMProperty.SetDMPropIntType((DMProperty)iDMProperty);
            // The solution is reached by walking superclass, then assembly, then solution, so
            // Validate covers the graph that holds the relationship.
            DMClass dmClass = dmInheritanceRelationship.SuperClass;
            DMAssembly dmAssembly = dmClass.Assembly;
            DMSolution solution = dmAssembly.Solution;
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            Assert.IsTrue(dmInheritanceRelationship.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreEqual(1, errors.Count);
            AssertInErrorList(errors, dmInheritanceRelationship);
        }
        #endregion
        #region ObjectClassesAtoNamed
        /// <summary>
        /// Appending "$^" to a class name gives the class warnings. Only a non-zero error count is
        /// required, and every error must point at the class.
        /// </summary>
        [Test]
        public void Test_Validate_HasClassWithSpecialCharsInName_ShouldReturnNonEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateUnsavedValidDMSolution();
            DMClass cls = TestUtilsDMClass.CreateUnsavedDefaultDMClass(solution.DefaultAssembly);
            TestUtilsShared.CreateUnsavedValidObjectIdentityInfo(cls);
            cls.ClassNameBO += "$^";
            Assert.AreEqual(1, solution.AllClasses.Count);
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            Assert.IsTrue(cls.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreNotEqual(0, errors.Count);
            AssertErrorsAreAssociatedWithDMClass(errors, cls);
        }
        /// <summary>
        /// A property named with special characters yields exactly one error, associated with that
        /// property.
        /// </summary>
        [Test]
        public void Test_Validate_HasPropertyWithSpecialCharsInName_ShouldReturnNonEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateUnsavedValidDMSolution();
            DMClass cls = TestUtilsDMClass.CreateUnsavedDefaultDMClass(solution.DefaultAssembly);
            TestUtilsShared.CreateUnsavedValidObjectIdentityInfo(cls);
            cls.ClassNameBO = cls.ClassNameBO;
            var dmProperty = cls.CreateDMProp();
            dmProperty.PropertyName = "t$7y45";
            Assert.AreEqual(1, solution.AllClasses.Count);
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            Assert.IsTrue(dmProperty.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreEqual(1, errors.Count);
            AssertErrorsAreAssociatedWithDMProperty(errors, dmProperty);
        }
        #endregion
        #region ObjectIdentity
        /// <summary>
        /// An object identity using a non-compulsory property carries a warning. Validate returns
        /// exactly one error, on the object identity.
        /// </summary>
        [Test]
        public void Test_Validate_HasDMObjectIdentityWithNonCompulsoryProp_ShouldReturnNonEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateUnsavedValidDMSolution();
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass(solution.DefaultAssembly);
            var dmObjectIdentity = TestUtilsShared.CreateUnsavedValidObjectIdentityInfo(dmClass);
            var dmProperty = dmObjectIdentity.Properties[0];
            dmProperty.Compulsory = false;
            Assert.AreEqual(1, solution.AllClasses.Count);
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            Assert.IsTrue(dmObjectIdentity.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreEqual(1, errors.Count);
            AssertErrorsAreAssociatedWithDMObjectIdentity(errors, dmObjectIdentity);

        }
        #endregion DMObjectIdentityInfo
        #region AssociationsBtoNamed
        /// <summary>
        /// A simple lookup list with no items, attached to a property, carries a warning. Validate
        /// returns exactly one error, on that lookup list.
        /// </summary>
        [Test]
        public void Test_Validate_HasDMLookupListSimplyWithNoItem_ShouldReturnNonEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateUnsavedValidDMSolution();
            DMClass cls = TestUtilsDMClass.CreateUnsavedDefaultDMClass(solution.DefaultAssembly);
            var dmObjectIdentity = TestUtilsShared.CreateUnsavedValidObjectIdentityInfo(cls);
            var dmProperty = dmObjectIdentity.Properties[0];
            // Setting DMProperty links the lookup list into the class's object graph. That link is
            // how Validate reaches it from the solution.
            var lookupListSimple = new DMLookupListSimple { DMProperty = dmProperty };
            Assert.AreEqual(1, solution.AllClasses.Count);
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            Assert.IsTrue(lookupListSimple.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreEqual(1, errors.Count);
            AssertErrorsAreAssociatedWithDMLookupListSimple(errors, lookupListSimple);

        }

        #endregion
        #region DuplicateClassNames
        /// <summary>
        /// Two classes in one assembly share the same random name. Each gets an object identity so
        /// neither has warnings of its own, and the duplicate name yields exactly one error for the
        /// pair.
        /// </summary>
        [Test]
        public void Test_Validate_HasDMAssemblyWithDuplicateClassNames_ShouldReturnNonEmptyErrorList()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsShared.CreateUnsavedValidDMSolution();
            DMAssembly dmAssembly = TestUtilsShared.CreateUnsavedValidProjectAssemblyInfo(solution);
            string randomClassName = TestUtilsShared.GetRandomString();
            DMClass dmClass1 = dmAssembly.CreateClass(randomClassName);
            dmClass1.CreateObjectIdentity(TestUtilsShared.CreateUnsavedValidDMProperty(dmClass1));
            DMClass dmClass2 = dmAssembly.CreateClass(randomClassName);//duplicate class name
            dmClass2.CreateObjectIdentity(TestUtilsShared.CreateUnsavedValidDMProperty(dmClass2));
            Assert.AreEqual(2, solution.AllClasses.Count);
            IList<IBOError> warnings;
            Assert.IsFalse(solution.Status.HasWarnings(out warnings));
            //---------------Execute Test ----------------------
            IList<IBOError> errors = solution.Validate();

            //---------------Test Result -----------------------
            Assert.AreEqual(1, errors.Count);

        }
        #endregion

        /// <summary>
        /// Unlike the AssertErrorsAreAssociated helpers, this only needs at least one error
        /// referencing the relationship. Other errors may point elsewhere. It compares by reference
        /// and stops at the first hit.
        /// </summary>
        private static void AssertInErrorList(IEnumerable<IBOError> allSolutionErrors,
            DMInheritanceRelationship dmInheritanceRelationship)
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            bool found = false;
            foreach (IBOError error in allSolutionErrors)
            {
                if (ReferenceEquals(error.BusinessObject, dmInheritanceRelationship))
                {
                    found = true;
                    break;
                }
            }
            //---------------Test Result -----------------------
            Assert.IsTrue(found, "should be associated with DMInheritanceRelationship '" + dmInheritanceRelationship + "'");
        }


        #endregion

        #region Modelling

        /// <summary>
        /// Setting Parent on a solution, even through the IModelSolution interface, throws
        /// HabaneroDeveloperException with the given message.
        /// </summary>
        [Test]
        public void Test_SetParentExceptionThrown()
        {
            //---------------Set up test pack-------------------
            IModelSolution sol = new DMSolution();
            Exception result = null;

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            try {sol.Parent = new DMSolution();}
            catch (Exception e){result = e;}
            Assert.IsNotNull(result);
            Assert.IsInstanceOf(typeof (HabaneroDeveloperException), result);
            StringAssert.Contains("A solution cannot have a parent", result.Message);
        }

        /// <summary>
        /// A new solution reports a null Parent through the interface.
        /// </summary>
        [Test]
        public void Test_GetParentIsNull()
        {
            //---------------Set up test pack-------------------
            IModelSolution sol = new DMSolution();

            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsNull(sol.Parent);
        }

        /// <summary>
        /// ModelClasses exposes the classes of the assemblies through IModelSolution. Classes added
        /// directly to Assemblies[0].Classes appear in it, and the assertions expect the order in
        /// which they were added.
        /// </summary>
        [Test]

        public void Test_GetAllModelClasses()
        {
            //---------------Set up test pack-------------------
            IModelSolution solution = new DMSolution();
            ((DMSolution)solution).Assemblies.Add(new DMAssembly(GetRandomString()));
            DMClass cls1 = new DMClass();
            DMClass cls2 = new DMClass();
            DMClass cls3 = new DMClass();
            // Read before the classes are added and again after. The second read must show all
            // three, so the view reflects the later adds.
            Assert.AreEqual(0, solution.ModelClasses.Count);

            BusinessObjectCollection<DMClass> classes = ((DMSolution) solution).Assemblies[0].Classes;
            classes.Add(cls1);
            classes.Add(cls2);
            classes.Add(cls3);

            Assert.AreEqual(3, classes.Count);

            //---------------Execute Test ----------------------
            Assert.AreEqual(3, solution.ModelClasses.Count);
            Assert.AreSame(cls1, solution.ModelClasses[0]);
            Assert.AreSame(cls2, solution.ModelClasses[1]);
            Assert.AreSame(cls3, solution.ModelClasses[2]);
            //---------------Test Result -----------------------
        }
        /// <summary>
        /// ModelAssemblies returns the solution's assemblies typed as IModelAssembly, and the item
        /// is the same instance that was added.
        /// </summary>
        [Test]
        public void Test_SetAssmeblies()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = new DMSolution();
            DMAssembly assembly = new DMAssembly(GetRandomString());
            solution.Assemblies.Add(assembly);

            //---------------Execute Test ----------------------
            IList<IModelAssembly> assemblies = ((IModelSolution)solution).ModelAssemblies;
            //---------------Test Result -----------------------
            Assert.AreEqual(1, assemblies.Count);
            Assert.AreSame(assembly, assemblies[0]);
        }

        /// <summary>
        /// A default assembly named SolutionName + ".BO" follows a solution rename. The old name is
        /// replaced and ".BO" is kept, so "Abc.BO" becomes "Xyz.BO" after renaming "Abc" to "Xyz".
        /// </summary>
        [Test]
        public void Test_SetSolutionName_WhenHasDefaultAssembly_ShouldRename()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = new DMSolution(GetRandomString());
            var defaultAssembly = new DMAssembly(solution.SolutionName + ".BO");
            solution.DefaultAssembly = defaultAssembly;
            Assert.IsNotNull(solution.DefaultAssembly);
            // Substring(0, Length - 3) strips the three-character ".BO" suffix. For "Abc.BO" it
            // yields "Abc", which must equal the solution name.
            Assert.AreEqual(solution.SolutionName, defaultAssembly.AssemblyName.Substring(0, defaultAssembly.AssemblyName.Length - 3));

            //---------------Execute Test ----------------------
            String randomSolutionName = GetRandomString();
            solution.SolutionName = randomSolutionName;
            //---------------Test Result -----------------------
            Assert.IsTrue(defaultAssembly.AssemblyName.StartsWith(randomSolutionName));
            Assert.AreEqual(randomSolutionName + ".BO", defaultAssembly.AssemblyName);
            
        }
        /// <summary>
        /// When the default assembly's name is not SolutionName + ".BO", a rename leaves it
        /// unchanged. Only an assembly name derived from the solution name is updated.
        /// </summary>
        [Test]
        public void Test_SetSolutionName_WhenHasDefaultAssembly_AndDefaultAssemblyNotMatchOriginalName_ShouldNotRename_FixBug1704()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = new DMSolution(GetRandomString());
            String randomAssemblyName = GetRandomString();
            var defaultAssembly = new DMAssembly(randomAssemblyName);
            solution.DefaultAssembly = defaultAssembly;
            Assert.IsNotNull(solution.DefaultAssembly);
            // Precondition: the random assembly name must be at least three characters long, or
            // Substring throws ArgumentOutOfRangeException.
            Assert.AreNotEqual(solution.SolutionName, defaultAssembly.AssemblyName.Substring(0, defaultAssembly.AssemblyName.Length - 3));

            //---------------Execute Test ----------------------
            String randomSolutionName = GetRandomString();
            solution.SolutionName = randomSolutionName;
            //---------------Test Result -----------------------
            Assert.AreNotEqual(randomSolutionName + ".BO", defaultAssembly.AssemblyName);
            Assert.AreEqual(randomAssemblyName, defaultAssembly.AssemblyName);
        }

        #endregion


        /// <summary>
        /// GetAbsoutePath rules as tested: a rooted argument is returned unchanged; a relative
        /// argument is combined with a rooted SolutionDirectory. A null argument returns a rooted
        /// SolutionDirectory. Any case that would leave no rooted result throws. Here the argument
        /// is rooted and the solution directory relative, yet the argument comes back as is.
        /// </summary>
        [Test]
        public void Test_GetAbsoutePath_WhenPathIsRooted_ShouldReturnSame()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            string rootedPath = TestUtilsShared.GetRootedPath("libFolder");
            Assert.IsNotNull(solution.SolutionDirectory);
            Assert.IsTrue(Path.IsPathRooted(rootedPath));
            Assert.IsFalse(Path.IsPathRooted(solution.SolutionDirectory));
            //---------------Execute Test ----------------------
            String libFolder = solution.GetAbsoutePath(rootedPath);
            //---------------Test Result -----------------------
            Assert.AreEqual(rootedPath, libFolder);
        }

        /// <summary>
        /// Both paths rooted and different: the argument wins and SolutionDirectory is ignored.
        /// </summary>
        [Test]
        public void Test_GetAbsoutePath_WhenBothPathsRooted_ShouldReturnParameterPath()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            solution.SolutionDirectory = TestUtilsShared.GetRootedPath("solutionFolder");
            string rootedPath = TestUtilsShared.GetRootedPath("libFolder");
            Assert.IsNotNull(solution.SolutionDirectory);
            Assert.IsTrue(Path.IsPathRooted(rootedPath));
            Assert.IsTrue(Path.IsPathRooted(solution.SolutionDirectory));
            Assert.AreNotEqual(rootedPath, solution.SolutionDirectory);
            //---------------Execute Test ----------------------
            String libFolder = solution.GetAbsoutePath(rootedPath);
            //---------------Test Result -----------------------
            Assert.AreEqual(rootedPath, libFolder);
        }
        /// <summary>
        /// A rooted argument needs no SolutionDirectory, so a null directory is not an error here.
        /// </summary>
        [Test]
        public void Test_GetAbsoutePath_WhenPathIsRooted_AndSolutionPathIsNull_ShouldReturnParameterPath()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            solution.SolutionDirectory = null; 
            string rootedPath = TestUtilsShared.GetRootedPath("libFolder");
            Assert.IsTrue(Path.IsPathRooted(rootedPath));
            Assert.IsNull(solution.SolutionDirectory);
            Assert.AreNotEqual(rootedPath, solution.SolutionDirectory);
            //---------------Execute Test ----------------------
            String libFolder = solution.GetAbsoutePath(rootedPath);
            //---------------Test Result -----------------------
            Assert.AreEqual(rootedPath, libFolder);
        }
        /// <summary>
        /// A relative argument is joined with Path.Combine. For directory D and "libFolder" the
        /// result equals Path.Combine(D, "libFolder") and is rooted because D is.
        /// </summary>
        [Test]
        public void Test_GetAbsoutePath_WhenPathIsRelative_ShouldReturnCombinedPath()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            solution.SolutionDirectory = TestUtilsShared.GetRootedPath("solutionFolder");
            Assert.IsNotNull(solution.SolutionDirectory);
            Assert.IsFalse(Path.IsPathRooted("libFolder"));
            Assert.IsTrue(Path.IsPathRooted(solution.SolutionDirectory));
            Assert.AreNotEqual("libFolder", solution.SolutionDirectory);
            //---------------Execute Test ----------------------
            String libFolder = solution.GetAbsoutePath("libFolder");
            String expectedCombination = Path.Combine(solution.SolutionDirectory, "libFolder");
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedCombination, libFolder);
            Assert.IsTrue(Path.IsPathRooted(libFolder));
        }
        /// <summary>
        /// A null argument yields SolutionDirectory itself.
        /// </summary>
        [Test]
        public void Test_GetAbsoutePath_WhenPathIsNull_ShouldReturnSolutionPath()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            solution.SolutionDirectory = TestUtilsShared.GetRootedPath("solutionFolder");
            Assert.IsNotNull(solution.SolutionDirectory);
            Assert.IsNull(null);
            Assert.IsTrue(Path.IsPathRooted(solution.SolutionDirectory));
            Assert.AreNotEqual(null, solution.SolutionDirectory);
            //---------------Execute Test ----------------------
            String libFolder = solution.GetAbsoutePath(null);
            //---------------Test Result -----------------------
            Assert.AreEqual(solution.SolutionDirectory, libFolder);
        }

        /// <summary>
        /// Both relative: no rooted path can be formed, so an Exception with "Please specify a
        /// rooted solution directory." is thrown. Assert.Throws&lt;Exception&gt; requires exactly
        /// that type, not a subclass.
        /// </summary>
        [Test]
        public void Test_GetAbsoutePath_WhenBothPathsRelative_ShouldThrowException()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            solution.SolutionDirectory = "solutionFolder";
            Assert.IsFalse(Path.IsPathRooted("libFolder"));
            Assert.IsFalse(Path.IsPathRooted(solution.SolutionDirectory));
            Assert.AreNotEqual("libFolder", solution.SolutionDirectory);
            //---------------Execute Test ----------------------
            var ex = Assert.Throws<Exception>(() => { solution.GetAbsoutePath("libFolder"); });
            //---------------Test Result -----------------------
            StringAssert.Contains("Please specify a rooted solution directory.", ex.Message);
        }
        /// <summary>
        /// A relative argument with a null SolutionDirectory throws the same message as the
        /// both-relative case.
        /// </summary>
        [Test]
        public void Test_GetAbsoutePath_WhenPathIsRelative_ButSolutionPathIsNull_ShouldThrowException()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            solution.SolutionDirectory = null;
            Assert.IsFalse(Path.IsPathRooted("libFolder"));
            Assert.IsNull(solution.SolutionDirectory);
            Assert.AreNotEqual("libFolder", solution.SolutionDirectory);
            //---------------Execute Test ----------------------
            var ex = Assert.Throws<Exception>(() => { solution.GetAbsoutePath("libFolder"); });
            //---------------Test Result -----------------------
            StringAssert.Contains("Please specify a rooted solution directory.", ex.Message);
        }
        /// <summary>
        /// Both null: the same exception and message.
        /// </summary>
        [Test]
        public void Test_GetAbsoutePath_WhenBothPathsNull_ShouldThrowException()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            solution.SolutionDirectory = null;
            Assert.IsNull(null);
            Assert.IsNull(solution.SolutionDirectory);
            //---------------Execute Test ----------------------
            var ex = Assert.Throws<Exception>(() => { solution.GetAbsoutePath(null); });
            //---------------Test Result -----------------------
            StringAssert.Contains("Please specify a rooted solution directory.", ex.Message);
        }
        /// <summary>
        /// A null argument with a relative SolutionDirectory throws as well, since the result would
        /// be the unrooted directory.
        /// </summary>
        [Test]
        public void Test_GetAbsoutePath_WhenPathIsNull_AndSolutionPathIsRalative_ShouldThrowException()
        {
            //---------------Set up test pack-------------------
            DMSolution solution = TestUtilsDMSolution.CreateUnsavedValidDMSolution();
            solution.SolutionDirectory = "solutionFolder";
            Assert.IsNull(null);
            Assert.IsFalse(Path.IsPathRooted(solution.SolutionDirectory));
            Assert.AreNotEqual(null, solution.SolutionDirectory);
            //---------------Execute Test ----------------------
            var ex = Assert.Throws<Exception>(() => { solution.GetAbsoutePath(null); });
            //---------------Test Result -----------------------
            StringAssert.Contains("Please specify a rooted solution directory.", ex.Message);
        }
        #region Smoke Tests


        /// <summary>
        /// Skips the calling test if its name is in _ignoreList. Frame 1 of the stack trace is the
        /// method that called this one. It must therefore be called directly from the test method,
        /// as its first statement; a call through another helper would look up the helper's name
        /// instead.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            var currentMethodName = new StackTrace().GetFrame(1).GetMethod().Name;
            if (_ignoreList.ContainsKey(currentMethodName))
            {
                // Assert.Ignore throws NUnit's ignore exception, which ends the test at once and
                // reports it as ignored along with the listed reason.
                Assert.Ignore("The developer has chosen to ignore this test: " + currentMethodName + ", Reason: " + _ignoreList[currentMethodName]);
            }
        }

        /// <summary>
        /// Defaults of a fresh DMSolution. SolutionID, PascalCase and Generated are non-null and
        /// match the types in the class definition. DefaultAssemblyID and every text field start
        /// null.
        /// </summary>
        [Test]
        public void Test_CreateDMSolutionWithDefaults()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution dmSolution = new DMSolution();

            // -------------------------------------------------------------
            // Assert Prerequisites

            Assert.IsNotNull(dmSolution.SolutionID);
            // Checks the runtime type of the value against PropertyType from the class definition,
            // so a mismatch between the typed property and its definition is caught.
            Assert.IsInstanceOf(dmSolution.Props["SolutionID"].PropertyType, dmSolution.SolutionID);
            Assert.IsNull(dmSolution.SolutionName);
            Assert.IsNull(dmSolution.DefaultAssemblyID);
            Assert.IsNull(dmSolution.HabaneroDllPath);
            Assert.IsNull(dmSolution.TableNamePrefix);
            Assert.IsNull(dmSolution.TableNameSuffix);
            Assert.IsNotNull(dmSolution.PascalCase);
            Assert.IsInstanceOf(dmSolution.Props["PascalCase"].PropertyType, dmSolution.PascalCase);
            Assert.IsNull(dmSolution.SolutionDirectory);
            Assert.IsNull(dmSolution.UIProjectName);
            Assert.IsNull(dmSolution.BOProjectName);
            Assert.IsNull(dmSolution.LogicProjectName);
            Assert.IsNull(dmSolution.BaseProjectName);
            Assert.IsNotNull(dmSolution.Generated);
            Assert.IsInstanceOf(dmSolution.Props["Generated"].PropertyType, dmSolution.Generated);
            Assert.IsNull(dmSolution.BOTestProjectName);
            Assert.IsNull(dmSolution.UITestProjectName);

            // -------------------------------------------------------------
            // Execute Test 
            //   nothing to test...

            // -------------------------------------------------------------
            // Verify Expectations
            //   nothing to verify...


        }

        /// <summary>
        /// The store already holds one DMSolution before this save; after Save a second LoadAll on
        /// the same collection sees 2. The first count depends on what the shared in-memory store
        /// holds when the test starts.
        /// </summary>
        [Test]
        public void Test_SaveDMSolution()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution dmSolution = new DMSolution();
            TestUtilsDMSolution.UpdateWithValidData(dmSolution);

            // -------------------------------------------------------------
            // Assert Prerequisites
            Assert.IsTrue(dmSolution.Status.IsNew);
            BusinessObjectCollection<DMSolution> boCol = new BusinessObjectCollection<DMSolution>();
            boCol.LoadAll();
            Assert.AreEqual(1, boCol.Count);

            // -------------------------------------------------------------
            // Execute Test 
            dmSolution.Save();


            // -------------------------------------------------------------
            // Verify Expectations
            Assert.IsFalse(dmSolution.Status.IsNew);
            // Calling LoadAll again reloads the same collection from the store, so it now includes
            // the object just saved.
            boCol.LoadAll();

            Assert.AreEqual(2, boCol.Count);

        }

        /// <summary>
        /// Every property of a saved solution is loaded back unchanged by the Broker, compared
        /// field by field.
        /// </summary>
        [Test]
        public void Test_LoadDMSolution()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();

            // -------------------------------------------------------------
            // Assert Prerequisites
            //   nothing to assert...

            // -------------------------------------------------------------
            // Execute Test 
            DMSolution loadedDmSolution = Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);


            // -------------------------------------------------------------
            // Verify Expectations
            Assert.AreEqual(savedDmSolution.SolutionID, loadedDmSolution.SolutionID);
            Assert.AreEqual(savedDmSolution.SolutionName, loadedDmSolution.SolutionName);
            Assert.AreEqual(savedDmSolution.DefaultAssemblyID, loadedDmSolution.DefaultAssemblyID);
            Assert.AreEqual(savedDmSolution.HabaneroDllPath, loadedDmSolution.HabaneroDllPath);
            Assert.AreEqual(savedDmSolution.TableNamePrefix, loadedDmSolution.TableNamePrefix);
            Assert.AreEqual(savedDmSolution.TableNameSuffix, loadedDmSolution.TableNameSuffix);
            Assert.AreEqual(savedDmSolution.PascalCase, loadedDmSolution.PascalCase);
            Assert.AreEqual(savedDmSolution.SolutionDirectory, loadedDmSolution.SolutionDirectory);
            Assert.AreEqual(savedDmSolution.UIProjectName, loadedDmSolution.UIProjectName);
            Assert.AreEqual(savedDmSolution.BOProjectName, loadedDmSolution.BOProjectName);
            Assert.AreEqual(savedDmSolution.LogicProjectName, loadedDmSolution.LogicProjectName);
            Assert.AreEqual(savedDmSolution.BaseProjectName, loadedDmSolution.BaseProjectName);
            Assert.AreEqual(savedDmSolution.Generated, loadedDmSolution.Generated);
            Assert.AreEqual(savedDmSolution.BOTestProjectName, loadedDmSolution.BOTestProjectName);
            Assert.AreEqual(savedDmSolution.UITestProjectName, loadedDmSolution.UITestProjectName);
        }

        /// <summary>
        /// Skipped both by its Ignore attribute and by the ignore list. It records that loading a
        /// deleted solution throws BusObjDeleteConcurrencyControlException naming DMSolution.
        /// </summary>
        [Test]
        [Ignore("Can no longer delete ")]
        public void Test_DeleteDMSolution()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();

            // -------------------------------------------------------------
            // Assert Prerequisites
            //   nothing to assert...

            // -------------------------------------------------------------
            // Execute Test 
            savedDmSolution.MarkForDelete();
            savedDmSolution.Save();


            // -------------------------------------------------------------
            // Verify Expectations
            try
            {


                Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);
                // Assert.Fail's exception is not a BusObjDeleteConcurrencyControlException, so it
                // escapes the handler and fails the test if the load succeeds.
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                StringAssert.Contains("There are no records in the database for the Class: DMSolution", ex.Message);
            }
        }

        /// <summary>
        /// Full update round trip: every field is changed, saved and reloaded from the store. Each
        /// new value is kept as object so AreEqual compares by value after the reload, and the
        /// casts match each setter's type.
        /// </summary>
        [Test]
        public void Test_UpdateDMSolution()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();

            object newSolutionName = TestUtilsShared.GetRandomString(2, 100);
            savedDmSolution.SolutionName = (string)newSolutionName;
            // DefaultAssemblyID comes from a separately saved assembly, so the stored ID refers to
            // an existing DMAssembly.
            object newDefaultAssemblyID = TestUtilsDMAssembly.CreateSavedDMAssembly().AssemblyID;
            savedDmSolution.DefaultAssemblyID = (Guid)newDefaultAssemblyID;
            object newHabaneroDllPath = TestUtilsShared.GetRandomString();
            savedDmSolution.HabaneroDllPath = (string)newHabaneroDllPath;
            object newTableNamePrefix = TestUtilsShared.GetRandomString();
            savedDmSolution.TableNamePrefix = (string)newTableNamePrefix;
            object newTableNameSuffix = TestUtilsShared.GetRandomString();
            savedDmSolution.TableNameSuffix = (string)newTableNameSuffix;
            object newPascalCase = TestUtilsShared.GetRandomBoolean();
            savedDmSolution.PascalCase = (bool?)newPascalCase;
            object newSolutionDirectory = TestUtilsShared.GetRandomString();
            savedDmSolution.SolutionDirectory = (string)newSolutionDirectory;
            object newUIProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.UIProjectName = (string)newUIProjectName;
            object newBOProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BOProjectName = (string)newBOProjectName;
            object newLogicProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.LogicProjectName = (string)newLogicProjectName;
            object newBaseProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BaseProjectName = (string)newBaseProjectName;
            object newGenerated = TestUtilsShared.GetRandomBoolean();
            savedDmSolution.Generated = (bool?)newGenerated;
            object newBOTestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BOTestProjectName = (string)newBOTestProjectName;
            object newUITestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.UITestProjectName = (string)newUITestProjectName;


            // -------------------------------------------------------------
            // Assert Prerequisites
            //   nothing to assert...

            // -------------------------------------------------------------
            // Execute Test 
            savedDmSolution.Save();
            // Clearing the cache and waiting for garbage collection makes the next Broker call
            // build a new object from stored data. Otherwise the assertions could be checking
            // savedDmSolution against its own in-memory values.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect(); TestUtilsDomain.WaitForGC();
            DMSolution loadedDmSolution = Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);


            // -------------------------------------------------------------
            // Verify Expectations
            Assert.AreEqual(newSolutionName, loadedDmSolution.SolutionName);
            Assert.AreEqual(newDefaultAssemblyID, loadedDmSolution.DefaultAssemblyID);
            Assert.AreEqual(newHabaneroDllPath, loadedDmSolution.HabaneroDllPath);
            Assert.AreEqual(newTableNamePrefix, loadedDmSolution.TableNamePrefix);
            Assert.AreEqual(newTableNameSuffix, loadedDmSolution.TableNameSuffix);
            Assert.AreEqual(newPascalCase, loadedDmSolution.PascalCase);
            Assert.AreEqual(newSolutionDirectory, loadedDmSolution.SolutionDirectory);
            Assert.AreEqual(newUIProjectName, loadedDmSolution.UIProjectName);
            Assert.AreEqual(newBOProjectName, loadedDmSolution.BOProjectName);
            Assert.AreEqual(newLogicProjectName, loadedDmSolution.LogicProjectName);
            Assert.AreEqual(newBaseProjectName, loadedDmSolution.BaseProjectName);
            Assert.AreEqual(newGenerated, loadedDmSolution.Generated);
            Assert.AreEqual(newBOTestProjectName, loadedDmSolution.BOTestProjectName);
            Assert.AreEqual(newUITestProjectName, loadedDmSolution.UITestProjectName);
        }

        /// <summary>
        /// Pure in-memory check, with no save: each typed getter returns exactly what its setter
        /// stored.
        /// </summary>
        [Test]
        public void Test_PropertyGetters()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = new DMSolution();

            object newSolutionName = TestUtilsShared.GetRandomString(2, 100);
            savedDmSolution.SolutionName = (string)newSolutionName;
            object newDefaultAssemblyID = TestUtilsDMAssembly.CreateSavedDMAssembly().AssemblyID;
            savedDmSolution.DefaultAssemblyID = (Guid)newDefaultAssemblyID;
            object newHabaneroDllPath = TestUtilsShared.GetRandomString();
            savedDmSolution.HabaneroDllPath = (string)newHabaneroDllPath;
            object newTableNamePrefix = TestUtilsShared.GetRandomString();
            savedDmSolution.TableNamePrefix = (string)newTableNamePrefix;
            object newTableNameSuffix = TestUtilsShared.GetRandomString();
            savedDmSolution.TableNameSuffix = (string)newTableNameSuffix;
            object newPascalCase = TestUtilsShared.GetRandomBoolean();
            savedDmSolution.PascalCase = (bool?)newPascalCase;
            object newSolutionDirectory = TestUtilsShared.GetRandomString();
            savedDmSolution.SolutionDirectory = (string)newSolutionDirectory;
            object newUIProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.UIProjectName = (string)newUIProjectName;
            object newBOProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BOProjectName = (string)newBOProjectName;
            object newLogicProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.LogicProjectName = (string)newLogicProjectName;
            object newBaseProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BaseProjectName = (string)newBaseProjectName;
            object newGenerated = TestUtilsShared.GetRandomBoolean();
            savedDmSolution.Generated = (bool?)newGenerated;
            object newBOTestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BOTestProjectName = (string)newBOTestProjectName;
            object newUITestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.UITestProjectName = (string)newUITestProjectName;


            // -------------------------------------------------------------
            // Assert Prerequisites
            //   nothing to assert...

            // -------------------------------------------------------------
            // Execute Test 
            //   nothing to test...


            // -------------------------------------------------------------
            // Verify Expectations
            Assert.AreEqual(newSolutionName, savedDmSolution.SolutionName);
            Assert.AreEqual(newDefaultAssemblyID, savedDmSolution.DefaultAssemblyID);
            Assert.AreEqual(newHabaneroDllPath, savedDmSolution.HabaneroDllPath);
            Assert.AreEqual(newTableNamePrefix, savedDmSolution.TableNamePrefix);
            Assert.AreEqual(newTableNameSuffix, savedDmSolution.TableNameSuffix);
            Assert.AreEqual(newPascalCase, savedDmSolution.PascalCase);
            Assert.AreEqual(newSolutionDirectory, savedDmSolution.SolutionDirectory);
            Assert.AreEqual(newUIProjectName, savedDmSolution.UIProjectName);
            Assert.AreEqual(newBOProjectName, savedDmSolution.BOProjectName);
            Assert.AreEqual(newLogicProjectName, savedDmSolution.LogicProjectName);
            Assert.AreEqual(newBaseProjectName, savedDmSolution.BaseProjectName);
            Assert.AreEqual(newGenerated, savedDmSolution.Generated);
            Assert.AreEqual(newBOTestProjectName, savedDmSolution.BOTestProjectName);
            Assert.AreEqual(newUITestProjectName, savedDmSolution.UITestProjectName);
        }

        /// <summary>
        /// Reads the values back by name with GetPropertyValue. This confirms each typed property
        /// is backed by the class-definition prop of that exact name.
        /// </summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = new DMSolution();

            object newSolutionName = TestUtilsShared.GetRandomString(2, 100);
            savedDmSolution.SolutionName = (string)newSolutionName;
            object newDefaultAssemblyID = TestUtilsDMAssembly.CreateSavedDMAssembly().AssemblyID;
            savedDmSolution.DefaultAssemblyID = (Guid)newDefaultAssemblyID;
            object newHabaneroDllPath = TestUtilsShared.GetRandomString();
            savedDmSolution.HabaneroDllPath = (string)newHabaneroDllPath;
            object newTableNamePrefix = TestUtilsShared.GetRandomString();
            savedDmSolution.TableNamePrefix = (string)newTableNamePrefix;
            object newTableNameSuffix = TestUtilsShared.GetRandomString();
            savedDmSolution.TableNameSuffix = (string)newTableNameSuffix;
            object newPascalCase = TestUtilsShared.GetRandomBoolean();
            savedDmSolution.PascalCase = (bool?)newPascalCase;
            object newSolutionDirectory = TestUtilsShared.GetRandomString();
            savedDmSolution.SolutionDirectory = (string)newSolutionDirectory;
            object newUIProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.UIProjectName = (string)newUIProjectName;
            object newBOProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BOProjectName = (string)newBOProjectName;
            object newLogicProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.LogicProjectName = (string)newLogicProjectName;
            object newBaseProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BaseProjectName = (string)newBaseProjectName;
            object newGenerated = TestUtilsShared.GetRandomBoolean();
            savedDmSolution.Generated = (bool?)newGenerated;
            object newBOTestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.BOTestProjectName = (string)newBOTestProjectName;
            object newUITestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.UITestProjectName = (string)newUITestProjectName;


            // -------------------------------------------------------------
            // Assert Prerequisites
            //   nothing to assert...

            // -------------------------------------------------------------
            // Execute Test 
            //   nothing to test...


            // -------------------------------------------------------------
            // Verify Expectations
            Assert.AreEqual(newSolutionName, savedDmSolution.GetPropertyValue("SolutionName"));
            Assert.AreEqual(newDefaultAssemblyID, savedDmSolution.GetPropertyValue("DefaultAssemblyID"));
            Assert.AreEqual(newHabaneroDllPath, savedDmSolution.GetPropertyValue("HabaneroDllPath"));
            Assert.AreEqual(newTableNamePrefix, savedDmSolution.GetPropertyValue("TableNamePrefix"));
            Assert.AreEqual(newTableNameSuffix, savedDmSolution.GetPropertyValue("TableNameSuffix"));
            Assert.AreEqual(newPascalCase, savedDmSolution.GetPropertyValue("PascalCase"));
            Assert.AreEqual(newSolutionDirectory, savedDmSolution.GetPropertyValue("SolutionDirectory"));
            Assert.AreEqual(newUIProjectName, savedDmSolution.GetPropertyValue("UIProjectName"));
            Assert.AreEqual(newBOProjectName, savedDmSolution.GetPropertyValue("BOProjectName"));
            Assert.AreEqual(newLogicProjectName, savedDmSolution.GetPropertyValue("LogicProjectName"));
            Assert.AreEqual(newBaseProjectName, savedDmSolution.GetPropertyValue("BaseProjectName"));
            Assert.AreEqual(newGenerated, savedDmSolution.GetPropertyValue("Generated"));
            Assert.AreEqual(newBOTestProjectName, savedDmSolution.GetPropertyValue("BOTestProjectName"));
            Assert.AreEqual(newUITestProjectName, savedDmSolution.GetPropertyValue("UITestProjectName"));
        }

        /// <summary>
        /// The reverse mapping: values are set by name with SetPropertyValue and read through the
        /// typed getters. A typed property wired to the wrong prop name would fail here.
        /// </summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = new DMSolution();

            object newSolutionName = TestUtilsShared.GetRandomString(2, 100);
            savedDmSolution.SetPropertyValue("SolutionName", newSolutionName);

            // The Guid is passed as object, so SetPropertyValue receives the same boxed value a
            // caller would pass by name.
            object newDefaultAssemblyID = TestUtilsDMAssembly.CreateSavedDMAssembly().AssemblyID;
            savedDmSolution.SetPropertyValue("DefaultAssemblyID", newDefaultAssemblyID);

            object newHabaneroDllPath = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("HabaneroDllPath", newHabaneroDllPath);

            object newTableNamePrefix = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("TableNamePrefix", newTableNamePrefix);

            object newTableNameSuffix = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("TableNameSuffix", newTableNameSuffix);

            object newPascalCase = TestUtilsShared.GetRandomBoolean();
            savedDmSolution.SetPropertyValue("PascalCase", newPascalCase);

            object newSolutionDirectory = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("SolutionDirectory", newSolutionDirectory);

            object newUIProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("UIProjectName", newUIProjectName);

            object newBOProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("BOProjectName", newBOProjectName);

            object newLogicProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("LogicProjectName", newLogicProjectName);

            object newBaseProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("BaseProjectName", newBaseProjectName);

            object newGenerated = TestUtilsShared.GetRandomBoolean();
            savedDmSolution.SetPropertyValue("Generated", newGenerated);

            object newBOTestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("BOTestProjectName", newBOTestProjectName);

            object newUITestProjectName = TestUtilsShared.GetRandomString();
            savedDmSolution.SetPropertyValue("UITestProjectName", newUITestProjectName);


            // -------------------------------------------------------------
            // Assert Prerequisites
            //   nothing to assert...

            // -------------------------------------------------------------
            // Execute Test 
            //   nothing to test...


            // -------------------------------------------------------------
            // Verify Expectations
            Assert.AreEqual(newSolutionName, savedDmSolution.SolutionName);
            Assert.AreEqual(newDefaultAssemblyID, savedDmSolution.DefaultAssemblyID);
            Assert.AreEqual(newHabaneroDllPath, savedDmSolution.HabaneroDllPath);
            Assert.AreEqual(newTableNamePrefix, savedDmSolution.TableNamePrefix);
            Assert.AreEqual(newTableNameSuffix, savedDmSolution.TableNameSuffix);
            Assert.AreEqual(newPascalCase, savedDmSolution.PascalCase);
            Assert.AreEqual(newSolutionDirectory, savedDmSolution.SolutionDirectory);
            Assert.AreEqual(newUIProjectName, savedDmSolution.UIProjectName);
            Assert.AreEqual(newBOProjectName, savedDmSolution.BOProjectName);
            Assert.AreEqual(newLogicProjectName, savedDmSolution.LogicProjectName);
            Assert.AreEqual(newBaseProjectName, savedDmSolution.BaseProjectName);
            Assert.AreEqual(newGenerated, savedDmSolution.Generated);
            Assert.AreEqual(newBOTestProjectName, savedDmSolution.BOTestProjectName);
            Assert.AreEqual(newUITestProjectName, savedDmSolution.UITestProjectName);
        }

        /// <summary>
        /// Every optional field can be stored and reloaded as null. SolutionName, SolutionID and
        /// DefaultAssemblyID are left set; the compulsory-field test names all three.
        /// </summary>
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();

            savedDmSolution.HabaneroDllPath = null;
            savedDmSolution.TableNamePrefix = null;
            savedDmSolution.TableNameSuffix = null;
            savedDmSolution.PascalCase = null;
            savedDmSolution.UIProjectName = null;
            savedDmSolution.BOProjectName = null;
            savedDmSolution.LogicProjectName = null;
            savedDmSolution.BaseProjectName = null;
            savedDmSolution.Generated = null;
            savedDmSolution.BOTestProjectName = null;
            savedDmSolution.UITestProjectName = null;
            savedDmSolution.Save();
            // Same cache clear and collection wait as the update test, so the nulls are read from
            // the store rather than from the in-memory object.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect(); TestUtilsDomain.WaitForGC();
            DMSolution loadedDmSolution = Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);


            // -------------------------------------------------------------
            // Assert Prerequisites
            //   nothing to assert...

            // -------------------------------------------------------------
            // Execute Test 
            //   nothing to test...


            // -------------------------------------------------------------
            // Verify Expectations
            Assert.IsNull(loadedDmSolution.HabaneroDllPath);
            Assert.IsNull(loadedDmSolution.TableNamePrefix);
            Assert.IsNull(loadedDmSolution.TableNameSuffix);
            Assert.IsNull(loadedDmSolution.PascalCase);
            Assert.IsNull(loadedDmSolution.UIProjectName);
            Assert.IsNull(loadedDmSolution.BOProjectName);
            Assert.IsNull(loadedDmSolution.LogicProjectName);
            Assert.IsNull(loadedDmSolution.BaseProjectName);
            Assert.IsNull(loadedDmSolution.Generated);
            Assert.IsNull(loadedDmSolution.BOTestProjectName);
            Assert.IsNull(loadedDmSolution.UITestProjectName);
        }


        /// <summary>
        /// A save with several compulsory fields missing throws one
        /// BusObjectInAnInvalidStateException whose message lists each failing field. The test
        /// checks SolutionID, Solution Name and Default Assembly ID.
        /// </summary>
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSolution dmSolution = new DMSolution();
            TestUtilsDMSolution.UpdateWithValidData(dmSolution);
            dmSolution.SolutionID = null;
            dmSolution.SolutionName = null;
            dmSolution.DefaultAssemblyID = null;
            // SolutionDirectory is also nulled, but no message is checked for it. Only the three
            // fields asserted below must appear.
            dmSolution.SolutionDirectory = null;
            // -------------------------------------------------------------
            // Assert Prerequisites
            //   nothing to assert...

            // -------------------------------------------------------------
            // Execute Test 
            try
            {
                dmSolution.Save();

                // -------------------------------------------------------------
                // Verify Expectations
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                StringAssert.Contains("SolutionID' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Solution Name' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Default Assembly ID' is a compulsory field and has no value", ex.Message);
            }

        }

        /// <summary>
        /// Reads the read-write rules straight from the class definition. SolutionID is WriteNew,
        /// so it can be set only while the object is new; every other listed prop is ReadWrite. The
        /// enum names are compared as strings.
        /// </summary>
        [Test]
        public void Test_ReadWriteRules()
        {
            CheckIfTestShouldBeIgnored();
            //--------------Set up test pack ------------------
            // 
            var classDef = ClassDef.Get<DMSolution>();
            var solutionIDPropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["SolutionID"];
            var solutionNamePropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["SolutionName"];
            var defaultAssemblyIDPropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["DefaultAssemblyID"];
            var habaneroDllPathPropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["HabaneroDllPath"];
            var tableNamePrefixPropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["TableNamePrefix"];
            var tableNameSuffixPropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["TableNameSuffix"];
            var pascalCasePropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["PascalCase"];
            var solutionDirectoryPropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["SolutionDirectory"];
            var uIProjectNamePropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["UIProjectName"];
            var bOProjectNamePropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["BOProjectName"];
            var logicProjectNamePropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["LogicProjectName"];
            var baseProjectNamePropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["BaseProjectName"];
            var generatedPropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["Generated"];
            var bOTestProjectNamePropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["BOTestProjectName"];
            var uITestProjectNamePropDef = (ISingleValueDef)classDef.PropDefColIncludingInheritance["UITestProjectName"];

            //---------------Execute Test ----------------------
            //--------Test Result -----------------------
            Assert.AreEqual("WriteNew", solutionIDPropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", solutionNamePropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", defaultAssemblyIDPropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", habaneroDllPathPropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", tableNamePrefixPropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", tableNameSuffixPropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", pascalCasePropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", solutionDirectoryPropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", uIProjectNamePropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", bOProjectNamePropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", logicProjectNamePropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", baseProjectNamePropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", generatedPropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", bOTestProjectNamePropDef.ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite", uITestProjectNamePropDef.ReadWriteRule.ToString());

        }

        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
        }
        #region Relationships

        #region Loading
        /// <summary>
        /// Loads through the single DefaultAssembly relationship. After the cache clear, the
        /// reloaded solution's DefaultAssembly equals the saved assembly and the separately loaded
        /// one.
        /// </summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_DefaultAssembly()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly savedDmAssembly = TestUtilsDMAssembly.CreateSavedDMAssembly();
            // Assigning DefaultAssembly also puts the assembly into Assemblies, as the
            // DefaultAssembly tests show. The following save stores the link.
            savedDmSolution.DefaultAssembly = savedDmAssembly;
            savedDmSolution.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Assert Prerequisites

            DMAssembly loadedDmAssembly = Broker.GetBusinessObject<DMAssembly>(savedDmAssembly.ID);

            DMSolution loadedDmSolution = Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);


            // -------------------------------------------------------------
            // Execute Test 
            Assert.AreEqual(savedDmAssembly, loadedDmSolution.DefaultAssembly);
            Assert.AreEqual(loadedDmAssembly, loadedDmSolution.DefaultAssembly);
            Assert.AreEqual(loadedDmAssembly, savedDmSolution.DefaultAssembly);

        }

        /// <summary>
        /// Loads through the Assemblies relationship. An assembly whose SolutionID is set to the
        /// solution's ID belongs to it after a refresh, giving 2 assemblies with the default one.
        /// </summary>
        [Test]
        public void Test_LoadThroughMultipleRelationship_Assemblies()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly unsavedAssembly = TestUtilsDMAssembly.CreateUnsavedValidDMAssembly();
            unsavedAssembly.SolutionID = savedDmSolution.SolutionID;
            unsavedAssembly.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Assert Prerequisites
            savedDmSolution.Assemblies.Refresh();
            Assert.AreEqual(2, savedDmSolution.Assemblies.Count, "One saved now and one by the Solution Default assembly");

            DMAssembly loadedAssembly = Broker.GetBusinessObject<DMAssembly>(unsavedAssembly.ID);

            DMSolution loadedDmSolution = Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);

            Assert.AreEqual(2, loadedDmSolution.Assemblies.Count, "The one added now and the default assembly");
            // -------------------------------------------------------------
            // Execute Test 
            Assert.IsTrue(loadedDmSolution.Assemblies.Contains(unsavedAssembly));
            Assert.IsTrue(loadedDmSolution.Assemblies.Contains(unsavedAssembly));
            Assert.IsTrue(savedDmSolution.Assemblies.Contains((DMAssembly)loadedAssembly));
        }

        /// <summary>
        /// Loads through the UIControlMapperTypes relationship. The assertions expect three in
        /// total after adding one, with the one just saved at index 0 of both the loaded and the
        /// refreshed collection.
        /// </summary>
        [Test]
        public void Test_LoadThroughMultipleRelationship_UIControlMapperTypes()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            UIControlMapperType unsavedUIControlMapperType = TestUtilsUIControlMapperType.CreateUnsavedValidUIControlMapperType();
            unsavedUIControlMapperType.SolutionID = savedDmSolution.SolutionID;
            unsavedUIControlMapperType.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Assert Prerequisites
            savedDmSolution.UIControlMapperTypes.Refresh();
            Assert.AreEqual(3, savedDmSolution.UIControlMapperTypes.Count);

            UIControlMapperType loadedUIControlMapperType = Broker.GetBusinessObject<UIControlMapperType>(unsavedUIControlMapperType.ID);

            DMSolution loadedDmSolution = Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);

            BusinessObjectCollection<UIControlMapperType> loadedDmSolutionUIControlMapperTypes = loadedDmSolution.UIControlMapperTypes;
            Assert.AreEqual(3, loadedDmSolutionUIControlMapperTypes.Count);
            // -------------------------------------------------------------
            // Execute Test 
            Assert.IsTrue(loadedDmSolutionUIControlMapperTypes.Contains(unsavedUIControlMapperType));
            Assert.AreEqual(unsavedUIControlMapperType, loadedDmSolutionUIControlMapperTypes[0]);
            Assert.AreEqual(loadedUIControlMapperType, loadedDmSolutionUIControlMapperTypes[0]);
            Assert.AreEqual(loadedUIControlMapperType, savedDmSolution.UIControlMapperTypes[0]);

        }

        /// <summary>
        /// Skipped by its Ignore attribute. It expects 5 control types after adding one, and the
        /// added one first.
        /// </summary>
        [Test]
        [Ignore(" Not sure if this is relevant given that we are creating a solution with it control types")]
        public void Test_LoadThroughMultipleRelationship_UIControlTypes()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            UIControlType unsavedUIControlType = TestUtilsUIControlType.CreateUnsavedValidUIControlType();
            unsavedUIControlType.SolutionID = savedDmSolution.SolutionID;
            unsavedUIControlType.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Assert Prerequisites
            Assert.AreEqual(5, savedDmSolution.UIControlTypes.Count);

            UIControlType loadedUIControlType = Broker.GetBusinessObject<UIControlType>(unsavedUIControlType.ID);

            DMSolution loadedDmSolution = Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);

            Assert.AreEqual(5, loadedDmSolution.UIControlTypes.Count);
            // -------------------------------------------------------------
            // Execute Test 
            Assert.AreEqual(unsavedUIControlType, loadedDmSolution.UIControlTypes[0]);
            Assert.AreEqual(loadedUIControlType, loadedDmSolution.UIControlTypes[0]);
            Assert.AreEqual(loadedUIControlType, savedDmSolution.UIControlTypes[0]);
        }

        /// <summary>
        /// Skipped by its Ignore attribute. It expects 4 grid column control types after adding
        /// one, and the added one first.
        /// </summary>
        [Test]
        [Ignore(" Not sure if this is relevant given that we are creating a solution with it control types")]
        public void Test_LoadThroughMultipleRelationship_UIGridColumnControlTypes()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            UIGridColumnControlType unsavedUIGridColumnControlType = TestUtilsUIGridColumnControlType.CreateUnsavedValidUIGridColumnControlType();
            unsavedUIGridColumnControlType.SolutionID = savedDmSolution.SolutionID;
            unsavedUIGridColumnControlType.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Assert Prerequisites
            Assert.AreEqual(4, savedDmSolution.UIGridColumnControlTypes.Count);

            UIGridColumnControlType loadedUIGridColumnControlType = Broker.GetBusinessObject<UIGridColumnControlType>(unsavedUIGridColumnControlType.ID);

            DMSolution loadedDmSolution = Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);

            Assert.AreEqual(4, loadedDmSolution.UIGridColumnControlTypes.Count);
            // -------------------------------------------------------------
            // Execute Test 
            Assert.AreEqual(unsavedUIGridColumnControlType, loadedDmSolution.UIGridColumnControlTypes[0]);
            Assert.AreEqual(loadedUIGridColumnControlType, loadedDmSolution.UIGridColumnControlTypes[0]);
            Assert.AreEqual(loadedUIGridColumnControlType, savedDmSolution.UIGridColumnControlTypes[0]);
        }

        #endregion
        #region Deleting
        /// <summary>
        /// Skipped. It first asserts that Assemblies is configured with
        /// DeleteParentAction.DeleteRelated, then expects deleting the solution to also delete the
        /// linked assembly. A later load of either one then throws
        /// BusObjDeleteConcurrencyControlException.
        /// </summary>
        [Test]
        [Ignore("Can no longer delete DMSolution")]
        public void Test_MultipleRelationshipDeletion_DeleteRelated_Assemblies()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly unsavedAssembly = TestUtilsDMAssembly.CreateUnsavedValidDMAssembly();
            unsavedAssembly.SolutionID = savedDmSolution.SolutionID;
            unsavedAssembly.Save();
            savedDmSolution.Assemblies.Refresh();
            Assert.AreEqual(2, savedDmSolution.Assemblies.Count, "Default plus added assembly");

            // -------------------------------------------------------------
            // Assert Prerequisites
            // Asserts that DeleteParentAction is set to 'DeleteRelated'
            DeleteParentAction expectedDeleteParentAction = DeleteParentAction.DeleteRelated;
            // Reads the relationship definition from the class definition, so the delete behaviour
            // is checked as configured, not just observed.
            IRelationshipDef relationshipDef = ClassDef.Get<DMSolution>().RelationshipDefCol["Assemblies"];
            Assert.AreEqual(expectedDeleteParentAction, relationshipDef.DeleteParentAction);

            // -------------------------------------------------------------
            // Execute Test 
            savedDmSolution.MarkForDelete();
            savedDmSolution.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Verify Expectations
            try
            {
                Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: DMSolution"));
            }
            try
            {
                Broker.GetBusinessObject<DMAssembly>(unsavedAssembly.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: DMAssembly"));
            }

        }

        /// <summary>
        /// Skipped. Same pattern as the Assemblies case, for UIControlMapperTypes: DeleteRelated is
        /// configured, and both solution and mapper type are expected to be gone after the delete.
        /// </summary>
        [Test]
        [Ignore("Can no longer delete solution")]
        public void Test_MultipleRelationshipDeletion_DeleteRelated_UIControlMapperTypes()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            UIControlMapperType unsavedUIControlMapperType = TestUtilsUIControlMapperType.CreateUnsavedValidUIControlMapperType();
            unsavedUIControlMapperType.SolutionID = savedDmSolution.SolutionID;
            unsavedUIControlMapperType.Save();
            savedDmSolution.UIControlMapperTypes.Refresh();
            Assert.AreEqual(3, savedDmSolution.UIControlMapperTypes.Count);

            // -------------------------------------------------------------
            // Assert Prerequisites
            // Asserts that DeleteParentAction is set to 'DeleteRelated'
            DeleteParentAction expctdDeleteParentAction = DeleteParentAction.DeleteRelated;
            IRelationshipDef relDef = ClassDef.Get<DMSolution>().RelationshipDefCol["UIControlMapperTypes"];
            Assert.AreEqual(expctdDeleteParentAction, relDef.DeleteParentAction);

            // -------------------------------------------------------------
            // Execute Test 
            savedDmSolution.MarkForDelete();
            savedDmSolution.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Verify Expectations
            try
            {
                Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: DMSolution"));
            }
            try
            {
                Broker.GetBusinessObject<UIControlMapperType>(unsavedUIControlMapperType.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: UIControlMapperType"));
            }

        }

        /// <summary>
        /// Skipped. Same DeleteRelated pattern for UIControlTypes, with 5 types present before the
        /// delete.
        /// </summary>
        [Test]
        [Ignore("Can no longer delete DMSolution due to having System PropTypes")]
        public void Test_MultipleRelationshipDeletion_DeleteRelated_UIControlTypes()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            UIControlType unsavedUIControlType = TestUtilsUIControlType.CreateUnsavedValidUIControlType();
            unsavedUIControlType.SolutionID = savedDmSolution.SolutionID;
            unsavedUIControlType.Save();
            savedDmSolution.UIControlTypes.Refresh();
            Assert.AreEqual(5, savedDmSolution.UIControlTypes.Count);

            // -------------------------------------------------------------
            // Assert Prerequisites
            // Asserts that DeleteParentAction is set to 'DeleteRelated'
            DeleteParentAction expctdDeleteParentAction = DeleteParentAction.DeleteRelated;
            IRelationshipDef relDef = ClassDef.Get<DMSolution>().RelationshipDefCol["UIControlTypes"];
            Assert.AreEqual(expctdDeleteParentAction, relDef.DeleteParentAction);

            // -------------------------------------------------------------
            // Execute Test 
            savedDmSolution.MarkForDelete();
            savedDmSolution.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Verify Expectations
            try
            {
                Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: DMSolution"));
            }
            try
            {
                Broker.GetBusinessObject<UIControlType>(unsavedUIControlType.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: UIControlType"));
            }

        }

        /// <summary>
        /// Skipped. Same DeleteRelated pattern for UIGridColumnControlTypes, with 4 types present
        /// before the delete.
        /// </summary>
        [Test]
        [Ignore("Can no longer Delete Solution")]
        public void Test_MultipleRelationshipDeletion_DeleteRelated_UIGridColumnControlTypes()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            UIGridColumnControlType unsavedUIGridColumnControlType = TestUtilsUIGridColumnControlType.CreateUnsavedValidUIGridColumnControlType();
            unsavedUIGridColumnControlType.SolutionID = savedDmSolution.SolutionID;
            unsavedUIGridColumnControlType.Save();
            savedDmSolution.UIGridColumnControlTypes.Refresh();
            Assert.AreEqual(4, savedDmSolution.UIGridColumnControlTypes.Count);

            // -------------------------------------------------------------
            // Assert Prerequisites
            // Asserts that DeleteParentAction is set to 'DeleteRelated'
            DeleteParentAction expctdDeleteParentAction = DeleteParentAction.DeleteRelated;
            IRelationshipDef relDef = ClassDef.Get<DMSolution>().RelationshipDefCol["UIGridColumnControlTypes"];
            Assert.AreEqual(expctdDeleteParentAction, relDef.DeleteParentAction);

            // -------------------------------------------------------------
            // Execute Test 
            savedDmSolution.MarkForDelete();
            savedDmSolution.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Verify Expectations
            try
            {
                Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: DMSolution"));
            }
            try
            {
                Broker.GetBusinessObject<UIGridColumnControlType>(unsavedUIGridColumnControlType.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: UIGridColumnControlType"));
            }

        }

        /// <summary>
        /// Skipped. DefaultAssembly is DoNothing, yet the assembly is still expected to be deleted.
        /// Assigning DefaultAssembly also adds it to Assemblies, and that relationship deletes
        /// related objects.
        /// </summary>
        [Test]
        [Ignore("Can no longer Delete Solution")]
        public void Test_SingleRelationshipDeletion_DoNothing_DefaultAssembly()
        {
            CheckIfTestShouldBeIgnored();
            // -------------------------------------------------------------
            // SetUp some objects and expectations 
            DMSolution savedDmSolution = TestUtilsShared.CreateSavedDMSolution();
            DMAssembly savedDmAssembly = TestUtilsDMAssembly.CreateSavedDMAssembly();
            savedDmSolution.DefaultAssembly = savedDmAssembly;
            savedDmSolution.Save();

            // -------------------------------------------------------------
            // Assert Prerequisites
            // Asserts that DeleteParentAction is set to 'DoNothing'
            DeleteParentAction expectedDeleteParentAction = DeleteParentAction.DoNothing;
            // Confirms the single relationship itself is DoNothing, so the assembly's removal has
            // to come through the Assemblies relationship instead.
            IRelationshipDef relationshipDef = ClassDef.Get<DMSolution>().RelationshipDefCol["DefaultAssembly"];
            Assert.AreEqual(expectedDeleteParentAction, relationshipDef.DeleteParentAction);

            // -------------------------------------------------------------
            // Execute Test 
            savedDmSolution.MarkForDelete();
            savedDmSolution.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects(); GC.Collect(); TestUtilsDomain.WaitForGC();

            // -------------------------------------------------------------
            // Verify Expectations
            try
            {
                Broker.GetBusinessObject<DMSolution>(savedDmSolution.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: DMSolution"));
            }
            try
            {
                Broker.GetBusinessObject<DMAssembly>(savedDmAssembly.ID);
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                StringAssert.Contains("There are no records in the database for the Class: DMAssembly identified b", ex.Message, "The default assembly is added to the Assemblies and is thus deleted as part of this relationship");
            }

        }
        #endregion
        #endregion


        #endregion

    }
}
