/*
 * Tests the ProjectTypeGeneration business object on the Habanero framework. They cover its
 * default values, save, load, update and delete round trips, and property access by typed property
 * and by name. They also cover null persistence, compulsory-field validation, read/write rules,
 * and the two single relationships to GenerationSettings and ProjectType with their delete-parent
 * action. Each test first calls CheckIfTestShouldBeIgnored, which finds the calling test's name on
 * the stack and skips the test if that name is a key of _ignoreList. Objects come from the
 * TestUtils helpers, and some tests swap BORegistry.DataAccessor for an in-memory accessor before
 * building them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FireStarterModeller.BO;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Smooth;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// Fixture lifecycle goes through TestBase: the fixture setup runs once, and each test is
    /// wrapped by the base per-test setup and teardown.
    /// </summary>
    [TestFixture]
    public class TestProjectTypeGeneration : TestBase
    {
        /// <summary>
        /// Only forwards to TestBase, so any per-test data store preparation lives in the base
        /// class.
        /// </summary>
        [SetUp]
        public override void SetupTest()
        {
            base.SetupTest();
        }

        /// <summary>
        /// Runs SetupFixture once before any test in this fixture, ahead of every per-test
        /// SetupTest call.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            SetupFixture();
        }

        [TearDown]
        public override void TearDownTest()
        {
            base.TearDownTest();
        }

        [Test]
        public void Test_ToString()
        {
            // Built unsaved through the helper, which is expected to fill both relationships,
            // because ToString reads through GenerationSettings and ProjectType.
            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateUnsavedValidProjectTypeGeneration();
            Assert.IsNotNull(projectTypeGeneration.GenerationSettings, "GenerationSettings Should not be null");
            Assert.IsNotNull(projectTypeGeneration.ProjectType, "ProjectType Should not be null");
            string objString = projectTypeGeneration.ToString();
            // Expected text is the settings' SolutionName, a spaced hyphen, then the project
            // type's Name. For example, "Sol" and "Lib" give "Sol - Lib".
            string desiredString = String.Format("{0} - {1}", projectTypeGeneration.GenerationSettings.SolutionName, projectTypeGeneration.ProjectType.Name);
            Assert.AreEqual(desiredString, objString);

        }

        /// <summary>
        /// Maps a test method name to the reason for skipping it. The key must match the method
        /// name exactly, because CheckIfTestShouldBeIgnored looks it up with ContainsKey.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        /// <summary>
        /// Must be called directly from the test method: frame 0 is this method and frame 1 is its
        /// immediate caller, whose name is the lookup key.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            StackTrace st = new StackTrace();
            string methodName = st.GetFrame(1).GetMethod().Name;
            if (_ignoreList.ContainsKey(methodName))
            {
                // Assert.Ignore ends the test at once by throwing, so nothing after the call in
                // the test body runs for a listed test.
                Assert.Ignore(
                    "The developer has chosen to ignore this test: " + methodName + ", Reason: " +
                    _ignoreList[methodName]);
            }
        }

        [Test]
        public void Test_CreateProjectTypeGenerationWithDefaults()
        {
            CheckIfTestShouldBeIgnored();
    
            // Created with the plain constructor, so every value checked below is a class default
            // rather than a helper-set value.
            ProjectTypeGeneration projectTypeGeneration = new ProjectTypeGeneration();
            
            // The ID is already filled on a new object, and it must be an instance of the type
            // that the property definition declares.
            Assert.IsNotNull(projectTypeGeneration.ProjectTypeGenerationID);
            Assert.IsInstanceOf(projectTypeGeneration.Props["ProjectTypeGenerationID"].PropertyType, projectTypeGeneration.ProjectTypeGenerationID);
            // Both foreign keys and ProjectName start as null. ToBeGenerated, by contrast, starts
            // non-null with a value of its declared type.
            Assert.IsNull(projectTypeGeneration.GenerationSettingsID);
            Assert.IsNull(projectTypeGeneration.ProjectTypeID);
            Assert.IsNull(projectTypeGeneration.ProjectName);
            Assert.IsNotNull(projectTypeGeneration.ToBeGenerated);
            Assert.IsInstanceOf(projectTypeGeneration.Props["ToBeGenerated"].PropertyType, projectTypeGeneration.ToBeGenerated);
        }  
        
        [Test]
        public void Test_SaveProjectTypeGeneration()
        {
            CheckIfTestShouldBeIgnored();
    
            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateUnsavedValidProjectTypeGeneration();
            Assert.IsTrue(projectTypeGeneration.Status.IsNew);
            BusinessObjectCollection<ProjectTypeGeneration> collection = new BusinessObjectCollection<ProjectTypeGeneration>();
            // Expects no saved ProjectTypeGeneration in the store before this save, so the test
            // depends on each test starting with an empty store.
            collection.LoadAll();
            Assert.AreEqual(0, collection.Count);
            projectTypeGeneration.Save();
            Assert.IsFalse(projectTypeGeneration.Status.IsNew);
            // LoadAll is run a second time on the same collection, and the count of 1 shows that
            // the single save reached the store.
            collection.LoadAll();
            Assert.AreEqual(1, collection.Count);
        } 

        [Test]
        public void Test_LoadProjectTypeGeneration()
        {
            CheckIfTestShouldBeIgnored();
    
            // Loaded back by the ID of the saved instance. Each of the five persisted properties
            // must match, including both foreign keys.
            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateSavedProjectTypeGeneration();
            ProjectTypeGeneration loadedProjectTypeGeneration = Broker.GetBusinessObject<ProjectTypeGeneration>(projectTypeGeneration.ID);
            Assert.AreEqual(projectTypeGeneration.ProjectTypeGenerationID, loadedProjectTypeGeneration.ProjectTypeGenerationID );
            Assert.AreEqual(projectTypeGeneration.GenerationSettingsID, loadedProjectTypeGeneration.GenerationSettingsID );
            Assert.AreEqual(projectTypeGeneration.ProjectTypeID, loadedProjectTypeGeneration.ProjectTypeID );
            Assert.AreEqual(projectTypeGeneration.ProjectName, loadedProjectTypeGeneration.ProjectName );
            Assert.AreEqual(projectTypeGeneration.ToBeGenerated, loadedProjectTypeGeneration.ToBeGenerated );
        }

        [Test]
        public void Test_DeleteProjectTypeGeneration()
        {
            CheckIfTestShouldBeIgnored();
    
            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateSavedProjectTypeGeneration();
            // Deletion takes two steps: MarkForDelete only flags the object, and the Save that
            // follows removes it from the store.
            projectTypeGeneration.MarkForDelete();
            projectTypeGeneration.Save();
            try
            {
                // Loading a deleted object by ID does not return null. It must throw
                // BusObjDeleteConcurrencyControlException, otherwise Assert.Fail runs.
                Broker.GetBusinessObject<ProjectTypeGeneration>(projectTypeGeneration.ID);
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // Both message fragments must appear; the second names the class whose record is
                // missing.
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                StringAssert.Contains("There are no records in the database for the Class: ProjectTypeGeneration", ex.Message);
            }

        }  

        [Test]
        public void Test_UpdateProjectTypeGeneration()
        {
            CheckIfTestShouldBeIgnored();
    
            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateSavedProjectTypeGeneration();
            // New values are kept as object, so the later AreEqual checks compare boxed values. A
            // boxed Guid equals the value read back from the Guid? property when both hold the
            // same Guid.
            object newValue = TestUtilsGenerationSettings.CreateSavedGenerationSettings().GenerationSettingsID;
            projectTypeGeneration.GenerationSettingsID = (Guid) newValue;
            object newValue2 = TestUtilsProjectType.CreateSavedProjectType().ProjectTypeID;
            projectTypeGeneration.ProjectTypeID = (Guid) newValue2;
            object newValue3 = TestUtilsShared.GetRandomString();
            projectTypeGeneration.ProjectName = (String) newValue3;
            // GetRandomBoolean may return the same value the helper already set, so this check
            // cannot tell whether ToBeGenerated was updated.
            object newValue4 = TestUtilsShared.GetRandomBoolean();
            projectTypeGeneration.ToBeGenerated = (Boolean) newValue4;
            projectTypeGeneration.Save();
    
            // Simulate a new request to make sure it persisted to the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            // Runs after the loaded-object manager is cleared, and WaitForGC follows, so that the
            // reload below does not depend on instances still held in memory.
            GC.Collect();
            TestUtilsDomain.WaitForGC();
    
            ProjectTypeGeneration loadedProjectTypeGeneration = Broker.GetBusinessObject<ProjectTypeGeneration>(projectTypeGeneration.ID);
            Assert.AreEqual(newValue, loadedProjectTypeGeneration.GenerationSettingsID );
            Assert.AreEqual(newValue2, loadedProjectTypeGeneration.ProjectTypeID );
            Assert.AreEqual(newValue3, loadedProjectTypeGeneration.ProjectName );
            Assert.AreEqual(newValue4, loadedProjectTypeGeneration.ToBeGenerated );
        }   
        
        [Test]
        public void Test_PropertyGetters()
        {
            CheckIfTestShouldBeIgnored();
    
            // Uses an unsaved new object; these checks cover only in-memory typed getter and
            // setter behaviour, with no Save.
            ProjectTypeGeneration projectTypeGeneration = new ProjectTypeGeneration();
            object newValue = TestUtilsGenerationSettings.CreateSavedGenerationSettings().GenerationSettingsID;
            // Cast to Guid? and Boolean? because those are the property types that the nullable
            // assignments here target.
            projectTypeGeneration.GenerationSettingsID = (Guid?) newValue;
            object newValue2 = TestUtilsProjectType.CreateSavedProjectType().ProjectTypeID;
            projectTypeGeneration.ProjectTypeID = (Guid?) newValue2;
            object newValue3 = TestUtilsShared.GetRandomString();
            projectTypeGeneration.ProjectName = (String) newValue3;
            object newValue4 = TestUtilsShared.GetRandomBoolean();
            projectTypeGeneration.ToBeGenerated = (Boolean?) newValue4;
            Assert.AreEqual(newValue, projectTypeGeneration.GenerationSettingsID);
            Assert.AreEqual(newValue2, projectTypeGeneration.ProjectTypeID);
            Assert.AreEqual(newValue3, projectTypeGeneration.ProjectName);
            Assert.AreEqual(newValue4, projectTypeGeneration.ToBeGenerated);
        }  

        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
    
            // Values go in through the typed setters and come back through GetPropertyValue by
            // string name. A mismatch shows a typed property bound to a property name other than
            // the one used here.
            ProjectTypeGeneration projectTypeGeneration = new ProjectTypeGeneration();
            object newValue = TestUtilsGenerationSettings.CreateSavedGenerationSettings().GenerationSettingsID;
            projectTypeGeneration.GenerationSettingsID = (Guid?) newValue;
            object newValue2 = TestUtilsProjectType.CreateSavedProjectType().ProjectTypeID;
            projectTypeGeneration.ProjectTypeID = (Guid?) newValue2;
            object newValue3 = TestUtilsShared.GetRandomString();
            projectTypeGeneration.ProjectName = (String) newValue3;
            object newValue4 = TestUtilsShared.GetRandomBoolean();
            projectTypeGeneration.ToBeGenerated = (Boolean?) newValue4;
            Assert.AreEqual(newValue, projectTypeGeneration.GetPropertyValue("GenerationSettingsID"));
            Assert.AreEqual(newValue2, projectTypeGeneration.GetPropertyValue("ProjectTypeID"));
            Assert.AreEqual(newValue3, projectTypeGeneration.GetPropertyValue("ProjectName"));
            Assert.AreEqual(newValue4, projectTypeGeneration.GetPropertyValue("ToBeGenerated"));
        } 

        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
    
            // The reverse of the previous test: values go in through SetPropertyValue by name and
            // are read through the typed getters.
            ProjectTypeGeneration projectTypeGeneration = new ProjectTypeGeneration();
            object newValue = TestUtilsGenerationSettings.CreateSavedGenerationSettings().GenerationSettingsID;
            projectTypeGeneration.SetPropertyValue("GenerationSettingsID", newValue);
            object newValue2 = TestUtilsProjectType.CreateSavedProjectType().ProjectTypeID;
            projectTypeGeneration.SetPropertyValue("ProjectTypeID", newValue2);
            object newValue3 = TestUtilsShared.GetRandomString();
            projectTypeGeneration.SetPropertyValue("ProjectName", newValue3);
            object newValue4 = TestUtilsShared.GetRandomBoolean();
            projectTypeGeneration.SetPropertyValue("ToBeGenerated", newValue4);
            Assert.AreEqual(newValue, projectTypeGeneration.GenerationSettingsID);
            Assert.AreEqual(newValue2, projectTypeGeneration.ProjectTypeID);
            Assert.AreEqual(newValue3, projectTypeGeneration.ProjectName);
            Assert.AreEqual(newValue4, projectTypeGeneration.ToBeGenerated);
        }   
        
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            CheckIfTestShouldBeIgnored();
    
            // Only the three nullable, non-compulsory properties are cleared. ProjectTypeID stays
            // set because clearing it would make Save fail validation, as the compulsory-field
            // test shows.
            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateSavedProjectTypeGeneration();
            projectTypeGeneration.GenerationSettingsID = null;
            projectTypeGeneration.ProjectName = null;
            projectTypeGeneration.ToBeGenerated = null;
            // Save must accept the nulls, and the reload must return null rather than a default
            // such as false or an empty Guid.
            projectTypeGeneration.Save();
    
            // Simulate a new request to make sure it persisted to the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
    
            ProjectTypeGeneration loadedProjectTypeGeneration = Broker.GetBusinessObject<ProjectTypeGeneration>(projectTypeGeneration.ID);
            Assert.IsNull(loadedProjectTypeGeneration.GenerationSettingsID );
            Assert.IsNull(loadedProjectTypeGeneration.ProjectName );
            Assert.IsNull(loadedProjectTypeGeneration.ToBeGenerated );
        }     

        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();

            // Replaces the data accessor in the BORegistry with an in-memory store, so this test's
            // save attempt runs against that store.
            BORegistry.DataAccessor = new DataAccessorInMemory();

            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateUnsavedValidProjectTypeGeneration();
            // Clears the ID and the compulsory ProjectTypeID together, so the single thrown
            // exception must report both failures at once.
            projectTypeGeneration.ProjectTypeGenerationID = null;
            projectTypeGeneration.ProjectTypeID = null;
            try
            {
                // Save validates before writing; with compulsory values missing it throws
                // BusObjectInAnInvalidStateException and nothing is persisted.
                projectTypeGeneration.Save();
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                // The fragments start mid-quote because the message wraps each display name in
                // quotes. For example, the ID property appears as "Project Type Generation".
                StringAssert.Contains("Project Type Generation' is a compulsory field and has no value" , ex.Message);
                StringAssert.Contains("Project Type ID' is a compulsory field and has no value" , ex.Message);
            }
        }

        [Test]
        public void Test_ReadWriteRules()
        {
            CheckIfTestShouldBeIgnored();

            // Rules are read from the class definition, including inherited property definitions,
            // and both sides are compared as strings.
            ClassDef classDef = ClassDef.Get<ProjectTypeGeneration>();
            // The ID is WriteNew, so it may be set only while the object is new. Every other
            // property is ReadWrite.
            Assert.AreEqual(ReadWriteRule.WriteNew.ToString(), classDef.PropDefColIncludingInheritance["ProjectTypeGenerationID"].ReadWriteRule.ToString());
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["GenerationSettingsID"].ReadWriteRule.ToString());
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["ProjectTypeID"].ReadWriteRule.ToString());
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["ProjectName"].ReadWriteRule.ToString());
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["ToBeGenerated"].ReadWriteRule.ToString());
        }

        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
        }  

        [Test]
        public void Test_LoadThroughSingleRelationship_GenerationSettings()
        {
            CheckIfTestShouldBeIgnored();

            BORegistry.DataAccessor = new DataAccessorInMemory();

            // The relationship target is replaced after the first save. A second Save then has to
            // persist the new foreign key for the reload to resolve it.
            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateSavedProjectTypeGeneration();
            GenerationSettings generationSettings = TestUtilsGenerationSettings.CreateSavedGenerationSettings();
    
            // Assigning through the relationship property, not the ID, checks that the
            // relationship updates the underlying foreign key.
            projectTypeGeneration.GenerationSettings = generationSettings;
            projectTypeGeneration.Save();
    
            // Simulate a new request to make sure it persisted to the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
    
            // Both sides are reloaded by ID, and all three assertions must hold. Together they tie
            // the original parent, the reloaded parent and the relationship value on both the
            // original and the reloaded child.
            GenerationSettings loadedGenerationSettings = Broker.GetBusinessObject<GenerationSettings>(generationSettings.ID);
            ProjectTypeGeneration loadedProjectTypeGeneration = Broker.GetBusinessObject<ProjectTypeGeneration>(projectTypeGeneration.ID);
            Assert.AreEqual(generationSettings, loadedProjectTypeGeneration.GenerationSettings);
            Assert.AreEqual(loadedGenerationSettings, loadedProjectTypeGeneration.GenerationSettings);
            Assert.AreEqual(loadedGenerationSettings, projectTypeGeneration.GenerationSettings);
        }

        [Test]
        public void Test_LoadThroughSingleRelationship_ProjectType()
        {
            CheckIfTestShouldBeIgnored();

            BORegistry.DataAccessor = new DataAccessorInMemory();

            // Same sequence as the GenerationSettings case, applied to the ProjectType
            // relationship.
            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateSavedProjectTypeGeneration();
            ProjectType projectType = TestUtilsProjectType.CreateSavedProjectType();
    
            projectTypeGeneration.ProjectType = projectType;
            projectTypeGeneration.Save();
    
            // Simulate a new request to make sure it persisted to the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
    
            ProjectType loadedProjectType = Broker.GetBusinessObject<ProjectType>(projectType.ID);
            ProjectTypeGeneration loadedProjectTypeGeneration = Broker.GetBusinessObject<ProjectTypeGeneration>(projectTypeGeneration.ID);
            Assert.AreEqual(projectType, loadedProjectTypeGeneration.ProjectType);
            Assert.AreEqual(loadedProjectType, loadedProjectTypeGeneration.ProjectType);
            Assert.AreEqual(loadedProjectType, projectTypeGeneration.ProjectType);
        }

        [Test]
        public void Test_SingleRelationshipDeletion_DoNothing_GenerationSettings()
        {
            CheckIfTestShouldBeIgnored();

            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateSavedProjectTypeGeneration();
            GenerationSettings generationSettings = TestUtilsGenerationSettings.CreateSavedGenerationSettings();
            projectTypeGeneration.GenerationSettings = generationSettings;
            projectTypeGeneration.Save();
            // The relationship definition must carry DeleteParentAction.DoNothing; this check
            // happens before the delete, so a config change fails the test before any data is
            // touched.
            IRelationshipDef relDef = ClassDef.Get<ProjectTypeGeneration>().RelationshipDefCol["GenerationSettings"];
            Assert.AreEqual(DeleteParentAction.DoNothing, relDef.DeleteParentAction);
    
            // Deletes the child ProjectTypeGeneration. With DoNothing, the GenerationSettings it
            // points to must be left untouched.
            projectTypeGeneration.MarkForDelete();
            projectTypeGeneration.Save();

            // Simulate a new request to make sure it persisted to the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            try
            {
                // The deleted child must no longer load: the lookup throws the delete-concurrency
                // exception with the missing-record message.
                Broker.GetBusinessObject<ProjectTypeGeneration>(projectTypeGeneration.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: ProjectTypeGeneration"));
            }
            // The parent GenerationSettings still loads after the child is deleted, which is the
            // observable effect of DoNothing.
            GenerationSettings loadedGenerationSettings = Broker.GetBusinessObject<GenerationSettings>(generationSettings.ID);
            Assert.AreEqual(loadedGenerationSettings, generationSettings);
        }

        [Test]
        public void Test_SingleRelationshipDeletion_DoNothing_ProjectType()
        {
            CheckIfTestShouldBeIgnored();

            ProjectTypeGeneration projectTypeGeneration = TestUtilsProjectTypeGeneration.CreateSavedProjectTypeGeneration();
            ProjectType projectType = TestUtilsProjectType.CreateSavedProjectType();
            projectTypeGeneration.ProjectType = projectType;
            projectTypeGeneration.Save();
            // Same check for ProjectType: the definition must declare DoNothing before the child
            // is deleted.
            IRelationshipDef relDef = ClassDef.Get<ProjectTypeGeneration>().RelationshipDefCol["ProjectType"];
            Assert.AreEqual(DeleteParentAction.DoNothing, relDef.DeleteParentAction);
    
            projectTypeGeneration.MarkForDelete();
            projectTypeGeneration.Save();

            // Simulate a new request to make sure it persisted to the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            try
            {
                Broker.GetBusinessObject<ProjectTypeGeneration>(projectTypeGeneration.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: ProjectTypeGeneration"));
            }
            // The ProjectType record still loads by its ID once the ProjectTypeGeneration that
            // referenced it has been deleted.
            ProjectType loadedProjectType = Broker.GetBusinessObject<ProjectType>(projectType.ID);
            Assert.AreEqual(loadedProjectType, projectType);
        }
    }
}
