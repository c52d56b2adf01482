/*
 * Tests for the UIGridFilterProp business object: its defaults, save, load, update, delete,
 * property name mappings, compulsory field checks, read-write rules, and its relationship to
 * UIGridFilter. Objects come from the TestUtilsUIGridFilterProp and TestUtilsUIGridFilter
 * factories, are persisted through Save, and are read back through Broker. Several tests clear
 * BusinessObjectManager and force a garbage collection before reloading, so the values checked
 * come from the data store rather than from an instance still in memory. Every attribute and
 * relationship test first calls CheckIfTestShouldBeIgnored, which can skip the test by name
 * through _ignoreList.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
	[TestFixture]
	public class TestUIGridFilterProp : TestBase
    {
        #region Framework Methods

        [Test]
        public void Test_ToString()
        {
            //---------------Set up test pack-------------------
            UIGridFilterProp uiGridFilterProp = TestUtilsUIGridFilterProp.CreateUnsavedValidUIGridFilterProp();
            // Both parts are checked as non-null first, so the expected string is built from real
            // values and not from empty text.
            Assert.IsNotNull(uiGridFilterProp.UIGridFilter);
            Assert.IsNotNull(uiGridFilterProp.PropertyName);
            //---------------Execute Test ----------------------
            string actionString = uiGridFilterProp.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(uiGridFilterProp.UIGridFilter + " - " +
                            uiGridFilterProp.PropertyName, actionString);
        }
        #endregion
        #region Attribute Tests

        /// <summary>
        /// Skips the calling test when its method name is a key in _ignoreList, and reports the
        /// stored reason through Assert.Ignore.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            // Frame 0 is this helper, so frame 1 is the test that called it; the call must come
            // straight from the test method, or the name looked up will be that of some other
            // method.
            StackTrace st = new StackTrace();
            string methodName = st.GetFrame(1).GetMethod().Name;
            if (_ignoreList.ContainsKey(methodName))
            {
                Assert.Ignore("The developer has chosen to ignore this test: " + methodName + ", Reason: " + _ignoreList[methodName]);
            }
        }

        /// <summary>
        /// Maps a test method name to the reason for skipping it; CheckIfTestShouldBeIgnored reads
        /// it.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        [Test]
        public void Test_CreateUIGridFilterPropWithDefaults()
        {
            CheckIfTestShouldBeIgnored();

            // A fresh object with no factory help, so every value checked below is the class
            // default.
            UIGridFilterProp uiGridFilterProp = new UIGridFilterProp();
            Assert.IsNull(uiGridFilterProp.UIGridFilterID);
            Assert.IsNull(uiGridFilterProp.PropertyName);
            // Generated is the one property expected to have a default; the next assertion checks
            // that the default's runtime type matches the PropertyType declared in Props.
            Assert.IsNotNull(uiGridFilterProp.Generated);
            Assert.IsInstanceOf(uiGridFilterProp.Props["Generated"].PropertyType,
                                uiGridFilterProp.Generated);
            Assert.IsNull(uiGridFilterProp.LabelText);
            Assert.IsNull(uiGridFilterProp.DefaultValue);
            Assert.IsNull(uiGridFilterProp.Nullable);
            Assert.IsNull(uiGridFilterProp.FilterClauseOp);
        }

        [Test]
        public void Test_SaveUIGridFilterProp()
        {
            CheckIfTestShouldBeIgnored();
            
            // The factory object is valid but unsaved, so Status.IsNew starts true and flips to
            // false after Save.
            UIGridFilterProp uiGridFilterProp = TestUtilsUIGridFilterProp.CreateUnsavedValidUIGridFilterProp();
            Assert.IsTrue(uiGridFilterProp.Status.IsNew);
            BusinessObjectCollection<UIGridFilterProp> col = new BusinessObjectCollection<UIGridFilterProp>();
            // The count must be 0 here and 1 after Save, so the test relies on the store holding
            // no UIGridFilterProp before it runs.
            col.LoadAll();
            Assert.AreEqual(0, col.Count);
            uiGridFilterProp.Save();
            Assert.IsFalse(uiGridFilterProp.Status.IsNew);
            col.LoadAll();
            Assert.AreEqual(1, col.Count);
        }

        [Test]
        public void Test_LoadUIGridFilterProp()
        {
            CheckIfTestShouldBeIgnored();
            
            UIGridFilterProp uiGridFilterProp = TestUtilsUIGridFilterProp.CreateSavedUIGridFilterProp();
            //-----------------------Verification--------------------
            UIGridFilterProp loadObject = Broker.GetBusinessObject<UIGridFilterProp>(uiGridFilterProp.ID);
            Assert.AreEqual(uiGridFilterProp.UIGridFilterID, loadObject.UIGridFilterID);
            Assert.AreEqual(uiGridFilterProp.PropertyName, loadObject.PropertyName);
            Assert.AreEqual(uiGridFilterProp.Generated, loadObject.Generated);
            Assert.AreEqual(uiGridFilterProp.LabelText, loadObject.LabelText);
            Assert.AreEqual(uiGridFilterProp.DefaultValue, loadObject.DefaultValue);
            Assert.AreEqual(uiGridFilterProp.Nullable, loadObject.Nullable);
            Assert.AreEqual(uiGridFilterProp.FilterClauseOp, loadObject.FilterClauseOp);
        }

        [Test]
        public void Test_DeleteUIGridFilterProp()
        {
            CheckIfTestShouldBeIgnored();
            
            UIGridFilterProp uiGridFilterProp = TestUtilsUIGridFilterProp.CreateSavedUIGridFilterProp();
            // MarkForDelete only flags the object; the following Save is what removes it from the
            // store.
            uiGridFilterProp.MarkForDelete();
            uiGridFilterProp.Save();
            try
            {
                // Loading a deleted object by ID must throw
                // BusObjDeleteConcurrencyControlException; if it returns, Assert.Fail ends the
                // test.
                Broker.GetBusinessObject<UIGridFilterProp>(uiGridFilterProp.ID);
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // Both fragments of the message are checked, the generic deleted-by-another-user
                // text and the class-specific no-records text.
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                StringAssert.Contains("There are no records in the database for the Class: UIGridFilterProp", ex.Message);
            }
            
        }

        [Test]
        public void Test_UpdateUIGridFilterProp()
        {
            CheckIfTestShouldBeIgnored();
            
            UIGridFilterProp uiGridFilterProp = TestUtilsUIGridFilterProp.CreateSavedUIGridFilterProp();
            // Points the prop at a newly saved UIGridFilter, so the foreign key value refers to a
            // filter that exists.
            Guid value = TestUtilsUIGridFilter.CreateSavedUIGridFilter().UIGridFilterID.Value;
            uiGridFilterProp.UIGridFilterID = value;
            // The random boolean may equal the stored value; the test still holds because it only
            // checks that the reloaded value equals what was set.
            bool boolean = TestUtilsShared.GetRandomBoolean();
            uiGridFilterProp.Generated = boolean;
            string testString = TestUtilsShared.GetRandomString();
            uiGridFilterProp.LabelText = testString;
            string testString2 = TestUtilsShared.GetRandomString();
            uiGridFilterProp.DefaultValue = testString2;
            bool nullable = TestUtilsShared.GetRandomBoolean();
            uiGridFilterProp.Nullable = nullable;
            uiGridFilterProp.Save();

            // Clearing the loaded objects and waiting for collection removes the in-memory
            // instance, so the reload below reads the saved values back from the store.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            UIGridFilterProp reloadedUIGridFilterProp = Broker.GetBusinessObject<UIGridFilterProp>(uiGridFilterProp.ID);
            Assert.AreEqual(value, reloadedUIGridFilterProp.UIGridFilterID);
            Assert.AreEqual(boolean, reloadedUIGridFilterProp.Generated);
            Assert.AreEqual(testString, reloadedUIGridFilterProp.LabelText);
            Assert.AreEqual(testString2, reloadedUIGridFilterProp.DefaultValue);
            Assert.AreEqual(nullable, reloadedUIGridFilterProp.Nullable);

        }

        [Test]
        public void Test_PropertyGetters()
        {
            CheckIfTestShouldBeIgnored();
            
            // The object stays unsaved; only the filter whose ID it takes is saved, so this checks
            // that the typed setters and getters round-trip in memory.
            UIGridFilterProp uiGridFilterProp = new UIGridFilterProp();
            Guid value = TestUtilsUIGridFilter.CreateSavedUIGridFilter().UIGridFilterID.Value;
            uiGridFilterProp.UIGridFilterID = value;
            bool boolean = TestUtilsShared.GetRandomBoolean();
            uiGridFilterProp.Generated = boolean;
            string testString = TestUtilsShared.GetRandomString();
            uiGridFilterProp.LabelText = testString;
            string testString2 = TestUtilsShared.GetRandomString();
            uiGridFilterProp.DefaultValue = testString2;
            bool nullable = TestUtilsShared.GetRandomBoolean();
            uiGridFilterProp.Nullable = nullable;
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual(value, uiGridFilterProp.UIGridFilterID);
            Assert.AreEqual(boolean, uiGridFilterProp.Generated);
            Assert.AreEqual(testString, uiGridFilterProp.LabelText);
            Assert.AreEqual(testString2, uiGridFilterProp.DefaultValue);
            Assert.AreEqual(nullable, uiGridFilterProp.Nullable);
        }

        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            
            UIGridFilterProp uiGridFilterProp = new UIGridFilterProp();
            Guid value = TestUtilsUIGridFilter.CreateSavedUIGridFilter().UIGridFilterID.Value;
            uiGridFilterProp.UIGridFilterID = value;
            bool boolean = TestUtilsShared.GetRandomBoolean();
            uiGridFilterProp.Generated = boolean;
            string testString = TestUtilsShared.GetRandomString();
            uiGridFilterProp.LabelText = testString;
            string testString2 = TestUtilsShared.GetRandomString();
            uiGridFilterProp.DefaultValue = testString2;
            bool nullable = TestUtilsShared.GetRandomBoolean();
            uiGridFilterProp.Nullable = nullable;
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual(value, uiGridFilterProp.GetPropertyValue("UIGridFilterID"));
            Assert.AreEqual(boolean, uiGridFilterProp.GetPropertyValue("Generated"));
            Assert.AreEqual(testString, uiGridFilterProp.GetPropertyValue("LabelText"));
            Assert.AreEqual(testString2, uiGridFilterProp.GetPropertyValue("DefaultValue"));
            Assert.AreEqual(nullable, uiGridFilterProp.GetPropertyValue("Nullable"));
        }

        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            
            UIGridFilterProp uiGridFilterProp = new UIGridFilterProp();
            Guid value = TestUtilsUIGridFilter.CreateSavedUIGridFilter().UIGridFilterID.Value;
            // The reverse of the test above: values are written by string name and read back
            // through the typed getters.
            uiGridFilterProp.SetPropertyValue("UIGridFilterID", value);
            bool boolean = TestUtilsShared.GetRandomBoolean();
            uiGridFilterProp.SetPropertyValue("Generated", boolean);
            string testString = TestUtilsShared.GetRandomString();
            uiGridFilterProp.SetPropertyValue("LabelText", testString);
            string testString2 = TestUtilsShared.GetRandomString();
            uiGridFilterProp.SetPropertyValue("DefaultValue", testString2);
            bool nullable = TestUtilsShared.GetRandomBoolean();
            uiGridFilterProp.SetPropertyValue("Nullable", nullable);
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual(value, uiGridFilterProp.UIGridFilterID);
            Assert.AreEqual(boolean, uiGridFilterProp.Generated);
            Assert.AreEqual(testString, uiGridFilterProp.LabelText);
            Assert.AreEqual(testString2, uiGridFilterProp.DefaultValue);
            Assert.AreEqual(nullable, uiGridFilterProp.Nullable);
        }

        [Test]
        public void Test_SetPropertyValue_Null()
        {
            CheckIfTestShouldBeIgnored();
            
            // Starts from a saved object, so each optional field goes from a value to null; the
            // reload checks that null survives the save.
            UIGridFilterProp uiGridFilterProp = TestUtilsUIGridFilterProp.CreateSavedUIGridFilterProp();
            uiGridFilterProp.LabelText = null;
            uiGridFilterProp.DefaultValue = null;
            uiGridFilterProp.Nullable = null;
            uiGridFilterProp.FilterClauseOp = null;
            uiGridFilterProp.Save();

            // Drops the cached instance so the null checks below run against values read from the
            // store.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            UIGridFilterProp reloadedUIGridFilterProp = Broker.GetBusinessObject<UIGridFilterProp>(uiGridFilterProp.ID);
            Assert.IsNull(reloadedUIGridFilterProp.LabelText);
            Assert.IsNull(reloadedUIGridFilterProp.DefaultValue);
            Assert.IsNull(reloadedUIGridFilterProp.Nullable);
            Assert.IsNull(reloadedUIGridFilterProp.FilterClauseOp);
        }

        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();
            
            // Swaps in an in-memory data accessor so this test does not depend on the configured
            // store.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            UIGridFilterProp uiGridFilterProp = TestUtilsUIGridFilterProp.CreateUnsavedValidUIGridFilterProp();
            // UIGridFilterID and Generated are cleared on an otherwise valid object, so they are
            // the only values that can fail validation.
            uiGridFilterProp.UIGridFilterID = null;
            uiGridFilterProp.Generated = null;
            try
            {
                // Save must reject the object before anything is written and raise
                // BusObjectInAnInvalidStateException.
                uiGridFilterProp.Save();
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                // Both substrings must appear in one message, so the exception lists every missing
                // compulsory field and does not stop at the first one.
                StringAssert.Contains("UI Grid Filter ID' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Generated' is a compulsory field and has no value", ex.Message);
            }
        }

        [Test]
        public void Test_ReadWriteRules()
        {
            CheckIfTestShouldBeIgnored();
            // Reads the rules from the class definition, including inherited properties, rather
            // than from an instance.
            ClassDef classDef = ClassDef.Get<UIGridFilterProp>();
            
            // The first comparison uses the literal text, and the rest use
            // ReadWriteRule.ReadWrite.ToString(); both expect the same value.
            Assert.AreEqual("ReadWrite", 
                (classDef.PropDefColIncludingInheritance["UIGridFilterID"].ReadWriteRule).ToString());
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), 
                (classDef.PropDefColIncludingInheritance["Generated"].ReadWriteRule).ToString());
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), 
                (classDef.PropDefColIncludingInheritance["LabelText"].ReadWriteRule).ToString());
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), 
                (classDef.PropDefColIncludingInheritance["DefaultValue"].ReadWriteRule).ToString());
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), 
                (classDef.PropDefColIncludingInheritance["Nullable"].ReadWriteRule).ToString());
            Assert.AreEqual(ReadWriteRule.ReadWrite.ToString(), 
                (classDef.PropDefColIncludingInheritance["FilterClauseOp"].ReadWriteRule).ToString());
        }

        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
            
        }
        #endregion //Attribute Tests

        #region Relationship Tests
        [Test]
        public void Test_LoadThroughSingleRelationship_UIGridFilter()
        {
            CheckIfTestShouldBeIgnored();
            
            // Uses an in-memory accessor so that clearing the object manager leaves the saved rows
            // in place for the reload.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            UIGridFilterProp uiGridFilterProp = TestUtilsUIGridFilterProp.CreateSavedUIGridFilterProp();
            // The filter is read through the relationship before the cache is cleared, so the
            // original instance can be compared with the reloaded ones.
            UIGridFilter uiGridFilter = uiGridFilterProp.UIGridFilter;
            //---------------Execute Test ----------------------
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();

            UIGridFilter reloadedUIGridFilter = Broker.GetBusinessObject<UIGridFilter>(uiGridFilter.ID);
            // Both objects are fetched again by ID after the cache was cleared.
            UIGridFilterProp reloadedUIGridFilterProp = Broker.GetBusinessObject<UIGridFilterProp>(uiGridFilterProp.ID);

            //---------------Test Result -----------------------
            Assert.AreEqual(uiGridFilter, reloadedUIGridFilterProp.UIGridFilter);
            // The assertions require the old filter, the reloaded filter and the filter reached
            // through the reloaded prop to compare equal, so the relationship resolves to the same
            // stored filter.
            Assert.AreEqual(reloadedUIGridFilter, reloadedUIGridFilterProp.UIGridFilter);
            Assert.AreEqual(reloadedUIGridFilter, uiGridFilterProp.UIGridFilter);
        }

        [Test]
        public void Test_SingleRelationshipDeletion_DoNothing_UIGridFilter()
        {
            CheckIfTestShouldBeIgnored();
            
            UIGridFilterProp uiGridFilterProp = TestUtilsUIGridFilterProp.CreateSavedUIGridFilterProp();
            UIGridFilter uiGridFilter = uiGridFilterProp.UIGridFilter;

            //---------------Assert Precondition----------------
            IRelationshipDef relationshipDef = ClassDef.Get<UIGridFilterProp>().RelationshipDefCol["UIGridFilter"];
            Assert.AreEqual(DeleteParentAction.DoNothing, relationshipDef.DeleteParentAction);
            //---------------Execute Test ----------------------
            uiGridFilterProp.MarkForDelete();
            uiGridFilterProp.Save();
            // The cache is cleared after the delete, so the load below has to go to the store and
            // finds no row.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            try
            {
                Broker.GetBusinessObject<UIGridFilterProp>(uiGridFilterProp.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // The no-records message shows that the prop itself was removed.
                Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: UIGridFilterProp"));                
            }
            //---------------Test Result -----------------------
            UIGridFilter reloadedUIGridFilter = Broker.GetBusinessObject<UIGridFilter>(uiGridFilter.ID);
            Assert.AreEqual(reloadedUIGridFilter, uiGridFilter);
        }



        #endregion //Relationship Tests

    }
}
