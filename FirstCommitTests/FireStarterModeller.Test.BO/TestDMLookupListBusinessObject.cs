/*
 * NUnit tests for DMLookupListBusinessObject, each building its object through
 * TestUtilsDMBusinessObjectLookupList, which fills in a random unsaved class, assembly name,
 * criteria, property and Generated flag. The early tests cover how ToString and OwnerClassName
 * react to a missing class, how an attached DMSortOrder affects warnings and what Save does to it,
 * and how replacing the class resets the sort order. The later tests run a save, load, update and
 * delete round trip through Broker, check property names, compulsory fields and read-write rules,
 * and inspect the inheritance declared in the ClassDef. Most later tests first call
 * CheckIfTestShouldBeIgnored, which looks up the calling test's name in _ignoreList.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Firestarter.Test.Base;
using NUnit.Framework;
using FireStarterModeller.Test.BO;
using Habanero.Base;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// This is a test class for the DMLookupListBusinessObject and is intended to
    /// contain all unit tests for it.
    /// </summary>
    [TestFixture]
    public class TestDMLookupListBusinessObject : TestBase
    {
        /// <summary>
        /// Maps a test method's bare name to the reason it should be skipped;
        /// CheckIfTestShouldBeIgnored looks up its caller's name here and calls Assert.Ignore with
        /// the stored reason when a key matches.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();
        /// <summary>
        /// Runs once before any test in the fixture, so the shared setup from TestBase is in place
        /// for every test below.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupTestFixture()
        {
            // Delegates the one-time fixture setup to the base class.
            SetupFixture();
        }

        /// <summary>
        /// This tests the ToString overload and tests that a string is returned with the right
        /// formatting 
        /// </summary>
        [Test]
        public void Test_ToString()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // Precondition: the generated class must have a non-empty ClassNameBO, otherwise the
            // equality below could pass on two empty strings and prove nothing about the
            // formatting.
            TestUtilsShared.AssertStringNotEmpty(dmObjectLookupListBusinessObject.DMClass.ClassNameBO, "dmObjectLookupListBusinessObject.LookupClassName");

            //---------------Test Result -----------------------
            String objectAsString = dmObjectLookupListBusinessObject.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(dmObjectLookupListBusinessObject.DMClass.ClassNameBO, objectAsString);
        }

        /// <summary>
        /// This tests the ToString overload and tests that a string is returned with the right
        /// formatting.  In this case the LookupClassName is null string.Empty
        /// </summary>
        [Test]
        public void Test_ToString_LookupClassNameIsNull()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // Blanks the owning class's name to drive ToString down the empty-name path.
            dmObjectLookupListBusinessObject.DMClass.ClassNameBO = string.Empty;;
            // Confirms the blank took effect before ToString is called.
            TestUtilsShared.AssertStringEmpty(dmObjectLookupListBusinessObject.DMClass.ClassNameBO, "dmObjectLookupListBusinessObject.LookupClassName");

            //---------------Test Result -----------------------
            String objectAsString = dmObjectLookupListBusinessObject.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(dmObjectLookupListBusinessObject.ToString(), objectAsString);
        }

        /// <summary>
        /// With neither a class nor an ID to describe it, ToString must fall back to a fixed
        /// placeholder text.
        /// </summary>
        [Test]
        public void Test_ToString_LookupListIsNull_IDIsNull()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // Removing the class takes away the name that the first ToString test expects to see.
            dmObjectLookupListBusinessObject.DMClass = null;
            // Clearing the ID as well removes the remaining identifying value, leaving only the
            // placeholder.
            dmObjectLookupListBusinessObject.BusinessObjectLookupListID = null;
            //---------------Test Result -----------------------
            String objectAsString = dmObjectLookupListBusinessObject.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual("-unnamed BOLookupList-", objectAsString);
        }

        /// <summary>
        /// A sort order whose only sort property names a real property of the owning class must
        /// raise no warning.
        /// </summary>
        [Test]
        public void Test_StatusHasWarnings_WhenHasSortOrderProps_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // The sort property must refer to this same class, because the warning depends on
            // whether the named property belongs to it.
            DMClass dmClass = dmObjectLookupListBusinessObject.DMClass;
            // Adds a property to the owning class so its generated name can be reused as the sort
            // property name.
            DMProperty dmProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty(dmClass);
            DMSortOrder sortOrder = new DMSortOrder();
            var dmSortProperty = sortOrder.DMSortProperties.CreateBusinessObject();
            // Sort properties refer to class properties by name, so copying the name is what links
            // the two.
            dmSortProperty.PropertyName = dmProperty.PropertyName;
            dmObjectLookupListBusinessObject.DMSortOrder = sortOrder;
            // Exactly one sort property exists, so any warning could only come from it.
            Assert.AreEqual(1, sortOrder.DMSortProperties.Count);

            //---------------Test Precondition -----------------

            //---------------Execute Search ----------------------
            IList<IBOError> warnings;
            // HasWarnings returns whether any warning exists and hands the warnings back through
            // the out list; only the boolean is checked here.
            var status = dmObjectLookupListBusinessObject.Status.HasWarnings(out warnings);

            //---------------Test Result -----------------------
            Assert.IsFalse(status);
        }

        /// <summary>
        /// The opposite case: a sort property naming a property the owning class lacks must produce
        /// a warning.
        /// </summary>
        [Test]
        public void Test_StatusHasWarnings_WhenNotHasSortOrderProps_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // A fresh sort order with no link to the class's properties.
            DMSortOrder sortOrder = new DMSortOrder();
            var dmSortProperty = sortOrder.DMSortProperties.CreateBusinessObject();
            // No property called "UnknownProp" is added to the class here, so the name cannot
            // resolve to a property of that class.
            dmSortProperty.PropertyName = "UnknownProp";
            // Attaching the sort order makes its properties part of the lookup list's status
            // check.
            dmObjectLookupListBusinessObject.DMSortOrder = sortOrder;
            // One sort property means at most one unresolved name.
            Assert.AreEqual(1, sortOrder.DMSortProperties.Count);

            //---------------Test Precondition -----------------
            
            //---------------Execute Search ----------------------
            IList<IBOError> warnings;
            var status = dmObjectLookupListBusinessObject.Status.HasWarnings(out warnings);
            
            //---------------Test Result -----------------------
            Assert.IsTrue(status);
            // Exactly one warning, matching the single unresolved sort property; a second warning
            // from elsewhere on the object would fail this.
            Assert.AreEqual(1, warnings.Count);
        }

        /// <summary>
        /// An attached sort order with no sort properties is expected to be discarded when the
        /// lookup list is saved.
        /// </summary>
        [Test]
        public void Test_Save_ShouldDeleteDMSortOrder_WhenHasNoSortProperties()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            DMSortOrder dmSortOrder = new DMSortOrder();
            // Attaching it makes it part of what the lookup list's Save handles.
            dmObjectLookupListBusinessObject.DMSortOrder = dmSortOrder;

            //---------------Test Precondition -----------------
            Assert.IsNotNull(dmObjectLookupListBusinessObject.DMSortOrder);
            // Zero sort properties is the condition that triggers the discard.
            Assert.AreEqual(0, dmObjectLookupListBusinessObject.DMSortOrder.DMSortProperties.Count);
            // The sort order has never been persisted, so it starts new and not deleted.
            Assert.IsTrue(dmSortOrder.Status.IsNew);
            // Checked now so the change after Save can be credited to Save.
            Assert.IsFalse(dmSortOrder.Status.IsDeleted);

            //---------------Execute Test ----------------------
            dmObjectLookupListBusinessObject.Save();

            //---------------Test Result -----------------------
            Assert.IsTrue(dmSortOrder.Status.IsNew);
            Assert.IsTrue(dmSortOrder.Status.IsDeleted);
            // The lookup list also drops its reference, so a discarded sort order does not stay
            // attached.
            Assert.IsNull(dmObjectLookupListBusinessObject.DMSortOrder);
        }

        /// <summary>
        /// Counterpart of the previous test: with at least one sort property the sort order is kept
        /// and saved alongside the lookup list.
        /// </summary>
        [Test]
        public void Test_Save_ShouldNotDeleteDMSortOrder_WhenHasSortProperties()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            DMSortOrder dmSortOrder = new DMSortOrder();
            TestUtilsDMSortProperty.CreateUnsavedValidDMSortProperty(dmSortOrder);
            // Attaching it makes the lookup list's Save persist it too.
            dmObjectLookupListBusinessObject.DMSortOrder = dmSortOrder;

            //---------------Test Precondition -----------------
            Assert.IsNotNull(dmObjectLookupListBusinessObject.DMSortOrder);
            // One sort property is enough to keep the sort order.
            Assert.AreEqual(1, dmObjectLookupListBusinessObject.DMSortOrder.DMSortProperties.Count);
            // Before saving it is new and not deleted; the assertions after Save show those flags
            // flipping.
            Assert.IsTrue(dmSortOrder.Status.IsNew);
            Assert.IsFalse(dmSortOrder.Status.IsDeleted);
            
            //---------------Execute Test ----------------------
            dmObjectLookupListBusinessObject.Save();

            //---------------Test Result -----------------------
            Assert.IsFalse(dmSortOrder.Status.IsNew);
            // Not deleted shows the discard branch was not taken.
            Assert.IsFalse(dmSortOrder.Status.IsDeleted);
            // Not dirty shows its pending changes were written in the same Save as the lookup
            // list.
            Assert.IsFalse(dmSortOrder.Status.IsDirty);
            // The lookup list still holds the very same instance, not a replacement.
            Assert.AreSame(dmSortOrder, dmObjectLookupListBusinessObject.DMSortOrder);
        }

        /// <summary>
        /// Confirms the rule that ties sort order properties to the related class is registered on
        /// every new lookup list object.
        /// </summary>
        [Test]
        public void Test_DMSortOrderPropMustBeOnClassRule_ShouldBeOnBusinessObject()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();

            //---------------Test Precondition -----------------

            //---------------Execute Search ----------------------
            var businessObjectRules = BOHelper.GetBusinessObjectRules(dmObjectLookupListBusinessObject);

            //---------------Test Result -----------------------
            TestUtilsShared.AssertHasRuleOfType<DMSortOrderPropMustBeOnRelatedClassRule>(businessObjectRules);
        }

        /// <summary>
        /// Replacing the owning class must reset the sort order, since its property names belong to
        /// the old class.
        /// </summary>
        [Test]
        public void Test_DMSortOrderShouldBeCleared_WhenSelectingNewDMClass()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // Adds a property so Properties[0] exists and its name can be borrowed below.
            dmObjectLookupListBusinessObject.DMClass.Properties.Add(new DMProperty());
            // Assigns a sort order to be replaced later.
            dmObjectLookupListBusinessObject.DMSortOrder = new DMSortOrder();
            var dmSortProperty = new DMSortProperty();
            // Uses the new property's name so the sort property refers to the current class.
            dmSortProperty.PropertyName = dmObjectLookupListBusinessObject.DMClass.Properties[0].PropertyName;
            // Adds the sort property directly to the collection, giving a count of 1 before the
            // class changes.
            dmObjectLookupListBusinessObject.DMSortOrder.DMSortProperties.Add(dmSortProperty);

            // Keeps the old sort order so the test can prove it was replaced rather than emptied
            // in place.
            var dmOldSortOrder = dmObjectLookupListBusinessObject.DMSortOrder;
            Assert.IsNotNull(dmOldSortOrder);
            // One sort property before the class change, zero after it.
            Assert.AreEqual(1, dmObjectLookupListBusinessObject.DMSortOrder.DMSortProperties.Count);

            //---------------Execute Search ----------------------
            dmObjectLookupListBusinessObject.DMClass = new DMClass();

            //---------------Test Result -----------------------
            Assert.IsNotNull(dmObjectLookupListBusinessObject.DMSortOrder);
            // A different instance shows the sort order was replaced, not cleared in place.
            Assert.AreNotSame(dmObjectLookupListBusinessObject.DMSortOrder, dmOldSortOrder);
            // The replacement starts with no sort properties, so nothing tied to the old class
            // carries over.
            Assert.AreEqual(0, dmObjectLookupListBusinessObject.DMSortOrder.DMSortProperties.Count);
        }

        /// <summary>
        /// OwnerClassName must not throw when the class is missing; the test accepts null or empty.
        /// </summary>
        [Test]
        public void Test_OwnerClassName_WhenDMClassNull_ShouldReturnEmptyString()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // Removing the class takes away the source that OwnerClassName reads its name from.
            dmObjectLookupListBusinessObject.DMClass = null;
            // Precondition that the setter really left the relationship empty.
            Assert.IsNull(dmObjectLookupListBusinessObject.DMClass);
            
            //---------------Execute Search ----------------------
            var dmClassName = dmObjectLookupListBusinessObject.OwnerClassName;
            
            //---------------Test Result -----------------------
            Assert.IsNullOrEmpty(dmClassName);
        }

        /// <summary>
        /// With a class present, OwnerClassName gives the same value as the class's ClassNameBO.
        /// </summary>
        [Test]
        public void Test_OwnerClassName_WhenDMClassNotNull_ShouldReturnClassNameBO()
        {
            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmObjectLookupListBusinessObject = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // The helper always assigns a class, so this guards the precondition rather than
            // setting it up.
            Assert.IsNotNull(dmObjectLookupListBusinessObject.DMClass);

            //---------------Execute Search ----------------------
            var ownerClassName = dmObjectLookupListBusinessObject.OwnerClassName;

            //---------------Test Result -----------------------
            Assert.AreEqual(dmObjectLookupListBusinessObject.DMClass.ClassNameBO, ownerClassName); 
        }

        /// <summary>
        /// Lets each test ask whether it is listed in _ignoreList and, if so, end as ignored with
        /// the stored reason instead of running.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            // Frame 0 is this method itself and frame 1 is the test that called it, so the name
            // read here is the caller's method name, which is the key format _ignoreList uses.
            string callingMethod = new StackTrace().GetFrame(1).GetMethod().Name;
            // Only an exact method-name match causes the test to be ignored; any other test runs
            // normally.
            if (_ignoreList.ContainsKey(callingMethod))
            {
                // Assert.Ignore stops the test at this point and reports it as ignored with the
                // caller's name and the stored reason.
                Assert.Ignore("The developer has chosen to ignore this test: " + callingMethod + ", Reason: " + _ignoreList[callingMethod]);
            }
        }

        /// <summary>
        ///Tests creating a new DMBusinessObjectLookupList
        ///</summary>
        [Test]
        public void Test_CreateDMBusinessObjectLookupListWithDefaults()
        {
            // Every test from here on starts with the same ignore check.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmBusinessObjectLookupList = new DMLookupListBusinessObject();

            //---------------Test Result -----------------------
            Assert.IsNotNull(dmBusinessObjectLookupList.BusinessObjectLookupListID);
            // The ID is filled in when the object is constructed, and its runtime type matches the
            // type declared on the ID's property definition.
            Assert.IsInstanceOf(dmBusinessObjectLookupList.Props["BusinessObjectLookupListID"].PropertyType, dmBusinessObjectLookupList.BusinessObjectLookupListID);

            // A new object has no related class until one is assigned.
            Assert.IsNull(dmBusinessObjectLookupList.DMClass);

            // Assembly name, criteria and property start unset, unlike the ID fields above and
            // below.
            Assert.IsNull(dmBusinessObjectLookupList.AssemblyName);

            // Criteria has no default value.
            Assert.IsNull(dmBusinessObjectLookupList.Criteria);

            // No property is linked by default.
            Assert.IsNull(dmBusinessObjectLookupList.DMProperty);

            // LookupListID is also filled in at construction, like BusinessObjectLookupListID.
            Assert.IsNotNull(dmBusinessObjectLookupList.LookupListID);
            // Its runtime type matches the declared property type.
            Assert.IsInstanceOf(dmBusinessObjectLookupList.Props["LookupListID"].PropertyType, dmBusinessObjectLookupList.LookupListID);

            // Generated gets a non-null default value whose type matches its property definition.
            Assert.IsNotNull(dmBusinessObjectLookupList.Generated);
            // The value's runtime type matches the type declared on its property definition.
            Assert.IsInstanceOf(dmBusinessObjectLookupList.Props["Generated"].PropertyType, dmBusinessObjectLookupList.Generated);
        }

        /// <summary>
        ///A test for Save
        ///</summary>
        [Test]
        public void Test_SaveDMBusinessObjectLookupList()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmBusinessObjectLookupList = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // The object must still be new, so the save below is an insert.
            Assert.IsTrue(dmBusinessObjectLookupList.Status.IsNew);

            // A collection of lookup lists from the current data store, used to count stored rows
            // before and after saving.
            BusinessObjectCollection<DMLookupListBusinessObject> col = new BusinessObjectCollection<DMLookupListBusinessObject>();
            // LoadAll reads every stored lookup list.
            col.LoadAll();
            Assert.AreEqual(0, col.Count);
            
            //---------------Execute Test ----------------------
            dmBusinessObjectLookupList.Save();
            
            //---------------Test Result -----------------------
            Assert.IsFalse(dmBusinessObjectLookupList.Status.IsNew);

            // Reloading the same collection picks up the newly saved row.
            col.LoadAll();
            // Exactly one stored lookup list shows the save wrote one record.
            Assert.AreEqual(1, col.Count);
        }

        /// <summary>
        ///A test for Loading 
        ///</summary>
        [Test]
        public void Test_LoadDMBusinessObjectLookupList()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMLookupListBusinessObject originalDMBusinessObjectLookupList = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            //---------------Execute Test ----------------------
            DMLookupListBusinessObject retrievedDMBusinessObjectLookupList = Broker.GetBusinessObject<DMLookupListBusinessObject>(originalDMBusinessObjectLookupList.ID);
            
            //---------------Test Result -----------------------
            Assert.AreEqual(originalDMBusinessObjectLookupList.BusinessObjectLookupListID, retrievedDMBusinessObjectLookupList.BusinessObjectLookupListID);
            // The related class loaded through the retrieved object must equal the one on the
            // saved object, showing the foreign key was stored and resolved.
            Assert.AreEqual(originalDMBusinessObjectLookupList.DMClass, retrievedDMBusinessObjectLookupList.DMClass);
            // Every stored field is compared one by one between the saved and retrieved objects.
            Assert.AreEqual(originalDMBusinessObjectLookupList.AssemblyName, retrievedDMBusinessObjectLookupList.AssemblyName);
            // Criteria must survive the round trip unchanged.
            Assert.AreEqual(originalDMBusinessObjectLookupList.Criteria, retrievedDMBusinessObjectLookupList.Criteria);
            // The related property is compared the same way as the related class.
            Assert.AreEqual(originalDMBusinessObjectLookupList.DMProperty, retrievedDMBusinessObjectLookupList.DMProperty);
            // LookupListID must match the value set at construction.
            Assert.AreEqual(originalDMBusinessObjectLookupList.LookupListID, retrievedDMBusinessObjectLookupList.LookupListID);
            // Generated must read back as the random value the helper gave it.
            Assert.AreEqual(originalDMBusinessObjectLookupList.Generated, retrievedDMBusinessObjectLookupList.Generated);
        }

        /// <summary>
        ///A test for Testing delete
        ///</summary>
        [Test]
        public void Test_DeleteDMBusinessObjectLookupList()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmBusinessObjectLookupList = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            //---------------Assert Preconditions-------------            
            dmBusinessObjectLookupList.MarkForDelete();
            // Save on an object marked for delete removes its record from the store.
            dmBusinessObjectLookupList.Save();
            //---------------Execute Test ----------------------
            try
            {
                // Retrieving a deleted record by ID must throw; reaching the next line means it
                // did not.
                DMLookupListBusinessObject reloadedDMBusinessObjectLookupList = Broker.GetBusinessObject<DMLookupListBusinessObject>(dmBusinessObjectLookupList.ID);
                // Reached only if the retrieve returned without throwing.
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                //---------------Test Result -----------------------
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                // The message must name the class whose record was not found, confirming the
                // failure is the deletion and not some other error.
                StringAssert.Contains("There are no records in the database for the Class: DMLookupListBusinessObject", ex.Message);
            }
        }


        /// <summary>
        ///A test for Test update
        ///</summary>
        [Test]
        public void Test_UpdateDMBusinessObjectLookupList()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmBusinessObjectLookupList = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();
            //---------------Assert Preconditions-------------
            DMClass envClass = TestUtilsDMClass.CreateSavedDMClass();
            // A saved class is used so that setting only the ClassID foreign key lets the
            // relationship load that class later; the cast turns the ID value into a plain Guid
            // for comparison.
            Guid expectedClassID = (Guid) envClass.ClassID;
            // Setting the foreign key directly, rather than the DMClass relationship, is what this
            // test exercises.
            dmBusinessObjectLookupList.ClassID = expectedClassID;
            
            // Random values make it unlikely the assertions pass on values left over from the
            // helper.
            string expectedAssemblyName = TestUtilsShared.GetRandomString();
            // Overwrites the random assembly name the helper set with a new one.
            dmBusinessObjectLookupList.AssemblyName = expectedAssemblyName;
            
            // Same for criteria.
            string expectedCriteria = TestUtilsShared.GetRandomString();
            // The new criteria value must survive the save and reload.
            dmBusinessObjectLookupList.Criteria = expectedCriteria;
            
            // A random boolean gives roughly even odds of matching the helper's value, so
            // Generated is the weakest of these checks.
            bool expectedGenerated = TestUtilsShared.GetRandomBoolean();
            // Assigned so its value can be compared after reload.
            dmBusinessObjectLookupList.Generated = expectedGenerated;
            //---------------Execute Test ----------------------
            dmBusinessObjectLookupList.Save();
            // Clearing the loaded objects and forcing a collection means the retrieve below has to
            // build a new object from stored data instead of returning the instance just edited.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            // Forces a garbage collection straight after the loaded objects are cleared.
            GC.Collect();
            
            // Waits for the collection to finish before retrieving, so the old instance is gone
            // first.
            TestUtilsDomain.WaitForGC();

            // The retrieved object reflects only what was persisted.
            DMLookupListBusinessObject retrievedDMBusinessObjectLookupList = Broker.GetBusinessObject<DMLookupListBusinessObject>(dmBusinessObjectLookupList.ID);
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedClassID, retrievedDMBusinessObjectLookupList.DMClass.ClassID);
            // Each edited field must read back with its new value.
            Assert.AreEqual(expectedAssemblyName, retrievedDMBusinessObjectLookupList.AssemblyName);
            // Criteria must read back as edited.
            Assert.AreEqual(expectedCriteria, retrievedDMBusinessObjectLookupList.Criteria);
            // Generated must read back as set.
            Assert.AreEqual(expectedGenerated, retrievedDMBusinessObjectLookupList.Generated);
        }

        /// <summary>
        /// A Test that checks each of the properties are using the correct names
        /// </summary>
        [Test]
        public void Test_PropertyGetters()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmBusinessObjectLookupList = new DMLookupListBusinessObject();

            //---------------Assert Preconditions-------------

            DMClass envClass = TestUtilsDMClass.CreateSavedDMClass();
            Guid expectedClassID = (Guid) envClass.ClassID;
            // Sets the foreign key on a brand-new lookup list object without saving it.
            dmBusinessObjectLookupList.ClassID = expectedClassID;
            
            // Each setter gets a random value that only its matching getter should return.
            string expectedAssemblyName = TestUtilsShared.GetRandomString();
            // Assembly name set through the typed setter.
            dmBusinessObjectLookupList.AssemblyName = expectedAssemblyName;
            
            // Same for criteria.
            string expectedCriteria = TestUtilsShared.GetRandomString();
            // Criteria set through the typed setter.
            dmBusinessObjectLookupList.Criteria = expectedCriteria;
            
            // Generated set through its typed setter.
            bool expectedGenerated = TestUtilsShared.GetRandomBoolean();
            // Assigned so the typed getter can be checked.
            dmBusinessObjectLookupList.Generated = expectedGenerated;
            
            //---------------Test Result -----------------------
            Assert.AreEqual(expectedClassID, dmBusinessObjectLookupList.DMClass.ClassID);
            // Getters return exactly what the setters stored.
            Assert.AreEqual(expectedAssemblyName, dmBusinessObjectLookupList.AssemblyName);
            // Same for criteria.
            Assert.AreEqual(expectedCriteria, dmBusinessObjectLookupList.Criteria);
            // Same for Generated.
            Assert.AreEqual(expectedGenerated, dmBusinessObjectLookupList.Generated);
        }

        /// <summary>
        /// A Test that checks that each of the properties are using the correct name
        /// </summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmBusinessObjectLookupList = new DMLookupListBusinessObject();
            // Stores an extra class before the one used below.
            TestUtilsDMClass.CreateSavedDMClass();

            //---------------Assert Preconditions-------------
            DMClass envClass = TestUtilsDMClass.CreateSavedDMClass();
            // The saved class's ID becomes the value expected under the name "ClassID".
            Guid expectedClassID = (Guid) envClass.ClassID;
            // Set through the typed setter; read back below by property name.
            dmBusinessObjectLookupList.ClassID = expectedClassID;

            // Random so the name-based read below can only match if the typed setter wrote to the
            // property named "AssemblyName".
            string expectedAssemblyName = TestUtilsShared.GetRandomString();
            // Written through the typed setter.
            dmBusinessObjectLookupList.AssemblyName = expectedAssemblyName;

            // Same pattern for criteria.
            string expectedCriteria = TestUtilsShared.GetRandomString();
            // Written through the typed setter.
            dmBusinessObjectLookupList.Criteria = expectedCriteria;
            
            // Builds an unsaved property and keeps its ID.
            DMProperty envProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            // The property ID is taken as a nullable Guid.
            Guid? expectedPropertyID = envProperty.PropertyID;

            //---------------Test Result -----------------------
            Assert.AreEqual(expectedClassID, dmBusinessObjectLookupList.GetPropertyValue("ClassID"));
            // Same check for the assembly name.
            Assert.AreEqual(expectedAssemblyName, dmBusinessObjectLookupList.GetPropertyValue("AssemblyName"));
            // Same check for criteria.
            Assert.AreEqual(expectedCriteria, dmBusinessObjectLookupList.GetPropertyValue("Criteria"));
        }

        /// <summary>
        /// A test that checks that the properties are correctly setting their correct variables
        /// </summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmBusinessObjectLookupList = new DMLookupListBusinessObject();

            //---------------Assert Preconditions-------------
            DMClass envClass = TestUtilsDMClass.CreateSavedDMClass();
            // The class is saved so DMClass can resolve it from the ID set by name below.
            Guid expectedClassID = (Guid) envClass.ClassID;
            // Writes through the generic name-based setter, the reverse of the previous test.
            dmBusinessObjectLookupList.SetPropertyValue("ClassID", expectedClassID);

            // Random value written by name.
            string expectedAssemblyName = TestUtilsShared.GetRandomString();
            // Writes the assembly name by name.
            dmBusinessObjectLookupList.SetPropertyValue("AssemblyName", expectedAssemblyName);

            // Same for criteria.
            string expectedCriteria = TestUtilsShared.GetRandomString();
            // Writes criteria by name.
            dmBusinessObjectLookupList.SetPropertyValue("Criteria", expectedCriteria);

            //---------------Test Result -----------------------
            Assert.AreEqual(expectedClassID, dmBusinessObjectLookupList.DMClass.ClassID);
            // Typed getters must read back what the name-based setter wrote, so a mismatched
            // property name in either getter would fail here.
            Assert.AreEqual(expectedAssemblyName, dmBusinessObjectLookupList.AssemblyName);
            // Same check for criteria.
            Assert.AreEqual(expectedCriteria, dmBusinessObjectLookupList.Criteria);
        }

        /// <summary>
        /// A test that checks that nulls will not persist as a database null type
        /// </summary>
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMLookupListBusinessObject dmBusinessObjectLookupList = TestUtilsDMBusinessObjectLookupList.CreateSavedDMBusinessObjectLookupList();

            //---------------Assert Preconditions-------------------

            //---------------Execute Test ----------------------
            dmBusinessObjectLookupList.Criteria = null;
            // Persists the null criteria.
            dmBusinessObjectLookupList.Save();
            // Loaded objects are cleared and collection forced so the retrieve reads the stored
            // value, not the in-memory one.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            // Forces collection of the cleared instances.
            GC.Collect();
            // Waits for the collection to finish before retrieving.
            TestUtilsDomain.WaitForGC();

            //---------------Test Result -----------------------
            DMLookupListBusinessObject retrievedLookupObject = Broker.GetBusinessObject<DMLookupListBusinessObject>(dmBusinessObjectLookupList.ID);
            // A null criteria must read back as null after the round trip.
            Assert.IsNull(retrievedLookupObject.Criteria);
        }

        /// <summary>
        /// A test that verifies that compulsory fields have to be supplied. Please check that your Business Object has
        /// compulsory properties PropertyDef's supplied before running this test.
        /// </summary>
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // Starts from a valid object so that only the nulls assigned below can cause
            // validation to fail.
            DMLookupListBusinessObject dmBusinessObjectLookupList = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            // Each compulsory property is nulled so Save's validation reports it.
            dmBusinessObjectLookupList.BusinessObjectLookupListID = null;
            // Clearing the class clears its ClassID, reported below as 'Class ID'.
            dmBusinessObjectLookupList.DMClass = null;
            // The assembly name is cleared too.
            dmBusinessObjectLookupList.AssemblyName = null;
            // The lookup list ID is cleared.
            dmBusinessObjectLookupList.LookupListID = null;
            // Generated is cleared.
            dmBusinessObjectLookupList.Generated = null;
            // Save must throw before writing; the Assert.Fail inside is reached only if it does
            // not.
            try
            {
                //---------------Execute Test ----------------------
                dmBusinessObjectLookupList.Save();
                //---------------Test Result -----------------------
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                // The exception message lists every missing compulsory field, so each one is
                // checked by a fragment of its display name.
                StringAssert.Contains("Business Object Lookup List ID' is a compulsory field and has no value", ex.Message);
                // The class ID fragment includes the class name prefix in its display form.
                StringAssert.Contains("'DMLookupListBusinessObject.Class ID' is a compulsory field and has no value", ex.Message);
                // Lookup list ID must be listed as missing.
                StringAssert.Contains("Lookup List ID' is a compulsory field and has no value", ex.Message);
                // Generated must be listed as missing.
                StringAssert.Contains("Generated' is a compulsory field and has no value", ex.Message);
            }
        }

        /// <summary>
        /// A Test that checks that each of the properties are using the correct PropertyDefs
        /// </summary>
        [Test]
        public void Test_ReadWriteRules()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            ClassDef classDef = ClassDef.Get<DMLookupListBusinessObject>();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual("WriteNew",classDef.PropDefColIncludingInheritance["BusinessObjectLookupListID"].ReadWriteRule.ToString());
            Assert.AreEqual("ReadWrite",classDef.PropDefColIncludingInheritance["ClassID"].ReadWriteRule.ToString());
            // Assembly name is freely editable.
            Assert.AreEqual("ReadWrite",classDef.PropDefColIncludingInheritance["AssemblyName"].ReadWriteRule.ToString());
            // Criteria is freely editable.
            Assert.AreEqual("ReadWrite",classDef.PropDefColIncludingInheritance["Criteria"].ReadWriteRule.ToString());
            // LookupListID, the ID it shares with its parent class, is also write-once.
            Assert.AreEqual("WriteNew",classDef.PropDefColIncludingInheritance["LookupListID"].ReadWriteRule.ToString());
            // Generated is freely editable.
            Assert.AreEqual("ReadWrite",classDef.PropDefColIncludingInheritance["Generated"].ReadWriteRule.ToString());
        }

        /// <summary>
        /// Tests to see if the objects has a primary Key (other than ID) that needs validation
        /// </summary>
        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();
        }

        /// <summary>
        /// A Test to see if the DMBusinessObjectLookupList that is being inherited from exists and is well formed
        /// </summary>
        [Test]
        public void Test_Inheritance_SuperClassDef_Exists()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            ISuperClassDef superClassDef = ClassDef.Get<DMLookupListBusinessObject>().SuperClassDef;
            //---------------Assert Preconditions-------------
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsNotNull(superClassDef);
        }

        /// <summary>
        /// A Test to see if the correct parent class is being inherited from
        /// </summary>
        [Test]
        public void Test_Inheritance_SuperClassDef_PropertiesCorrect()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            SuperClassDef superClassDef = (SuperClassDef) ClassDef.Get<DMLookupListBusinessObject>().SuperClassDef;
            //---------------Assert Preconditions-------------
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual("DMLookupList", superClassDef.ClassName);
            // The parent class definition must be DMLookupList in the FireStarterModeller.BO
            // assembly.
            Assert.AreEqual("FireStarterModeller.BO", superClassDef.AssemblyName);
            Assert.IsNull(superClassDef.ID);
        }

        /// <summary>
        /// A Test to see if the class that is being inherited from correctly holds the relationship
        /// </summary>
        [Test]
        public void Test_Inheritance_SuperClassDef_RelatedClassIsCorrect()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            ClassDef classDef = ClassDef.Get<DMLookupListBusinessObject>();
            // The parent's definition is found in the global ClassDefs registry by the assembly
            // and class name held on the super class definition.
            ISuperClassDef maskerClassDef = classDef.SuperClassDef;
            // The registry lookup uses the assembly name and class name as its two keys.
            IClassDef maskedClassDef = ClassDef.ClassDefs[maskerClassDef.AssemblyName, maskerClassDef.ClassName];
            //---------------Assert Preconditions-------------
            Assert.IsNotNull(maskedClassDef);
            // Takes the first property of the parent's primary key as the ID to match.
            PropDef maskedIDPropDef = (PropDef) maskedClassDef.PrimaryKeyDef[0];
            // The parent must have that ID property.
            Assert.IsNotNull(maskedIDPropDef);
            // The child is searched for a property with the same name, including inherited ones,
            // because no explicit child ID is specified.
            PropDef maskerPropDef = (PropDef)classDef.PropDefColIncludingInheritance[maskedIDPropDef.PropertyName];
            // Absence means the child cannot map its row to the parent's ID.
            Assert.IsNotNull(maskerPropDef, "Where no child ID match has been specified, the child must have a property with the same name and type as the parent ID");
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual(maskerPropDef.PropertyType, maskedIDPropDef.PropertyType);
        }

        /// <summary>
        /// A Test that the code class inherits from the correct class
        /// </summary>
        [Test]
        public void Test_Inheritance_CodeClass_InheritsCorrectly()
        {
            // Each test still checks the ignore list first.
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();

            // Builds a valid object whose runtime type can be checked against the parent class.
            DMLookupListBusinessObject dmBusinessObjectLookupList = TestUtilsDMBusinessObjectLookupList.CreateUnsavedValidDMBusinessObjectLookupList();
            //---------------Assert Preconditions-------------
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsInstanceOf<DMLookupList>(dmBusinessObjectLookupList);
        }
    }
}
