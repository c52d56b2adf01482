/*
 * Exercises the DMSortOrder business object with NUnit: how ToString renders its sort properties,
 * how FromString parses a sort string back into properties, and how the object saves, loads,
 * deletes and cascades deletes to its DMSortProperties. TestUtilsDomain prepares the fixture once
 * and each test again, and several tests then replace BORegistry.DataAccessor with a fresh
 * in-memory accessor before building objects through the TestUtilsDMSortOrder and
 * TestUtilsDMSortProperty factories. Tests from the "Tests to be done" regions onward first call
 * CheckIfTestShouldBeIgnored. That method reads the calling test's name from the stack and marks
 * the test ignored if the name is a key in _ignoreList.
 */
using System;
using System.Diagnostics;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test;
using System.Collections.Generic;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using Firestarter.Test.Base;
using NUnit.Framework;

//ReSharper disable InconsistentNaming
namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// This class contains tests for the DMSortOrder class
    /// </summary>
    [TestFixture]
    public class TestDMSortOrder
    {
        #region Test Setup Methods
        /// <summary>
        /// Setup code to run before any tests
        /// </summary>
        [TestFixtureSetUp]
        public void SetupTestFixture()
        {
            // Runs once before any test in the fixture, so every test shares whatever domain setup
            // TestUtilsDomain performs here.
            TestUtilsDomain.SetupFixture();
        }

        /// <summary>
        /// Setup code to run before each test
        /// </summary>
        [SetUp]
        public void Setup()
        {
            // Runs before every test, ahead of any data accessor a test assigns for itself, so a
            // test's own BORegistry.DataAccessor assignment takes precedence for that test.
            TestUtilsDomain.SetupTest();
        }

        #endregion

        #region Tests for specific code

        /// <summary>
        /// A sort order with no sort properties renders as an empty string; AreEqual with "" fails
        /// if ToString returns null.
        /// </summary>
        [Test]
        public void Test_ToString_WhenNoSortProperties_ShouldReturnEmptyString()
        {
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // The accessor is replaced before the object is created so the factory works against
            // the fresh in-memory store.
            DMSortOrder order = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrder();

            //---------------Execute Test ----------------------
            string res = order.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual("", res);
            //---------------Tear Down -------------------------          
        }

        /// <summary>
        /// With a single ascending property the output is the bare property name, so the ASC
        /// direction is left out of the text.
        /// </summary>
        [Test]
        public void Test_ToString_WhenOneAscendingSortProperty_ShouldReturnPropertyOnly()
        {
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSortProperty sortProp = TestUtilsDMSortProperty.CreateUnsavedValidDMSortProperty();
            // The direction is set explicitly so the expected text does not depend on whatever
            // direction the factory assigns.
            sortProp.SortDirection = "ASC";
            // The factory attaches the new property to a sort order, which is reached through the
            // property's relationship; the count check guarantees the output has no comma
            // separators.
            DMSortOrder order = sortProp.DMSortOrder;
            Assert.AreEqual(1, order.DMSortProperties.Count);

            //---------------Execute Test ----------------------
            string res = order.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(sortProp.PropertyName, res);
            //---------------Tear Down -------------------------          
        }

        /// <summary>
        /// A descending property renders as the name, one space, then the direction, e.g. "MyProp
        /// DESC".
        /// </summary>
        [Test]
        public void Test_ToString_WhenOneDescendingSortProperty_ShouldReturnPropertyAndDirection()
        {
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSortProperty sortProp = TestUtilsDMSortProperty.CreateUnsavedValidDMSortProperty();
            sortProp.SortDirection = "DESC";
            DMSortOrder order = sortProp.DMSortOrder;
            Assert.AreEqual(1, order.DMSortProperties.Count);

            //---------------Execute Test ----------------------
            string res = order.ToString();
            //---------------Test Result -----------------------
            Assert.AreEqual(sortProp.PropertyName + " " + sortProp.SortDirection, res);
            //---------------Tear Down -------------------------          
        }

        /// <summary>
        /// Properties are attached out of order, yet ToString must list them by position, joined
        /// with a comma and a space.
        /// </summary>
        [Test]
        public void Test_ToString_WhenManySortProperties_ShouldReturnOrderedListOfPropertyNamesAndDirections()
        {
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSortOrder order = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrder();
            // The second factory argument is the value the expected string orders by: sortProp2
            // (1), sortProp4 (2), sortProp1 (3), sortProp3 (4).
            DMSortProperty sortProp1 = TestUtilsDMSortProperty.CreateUnsavedValidDMSortProperty(order, 3);
            DMSortProperty sortProp2 = TestUtilsDMSortProperty.CreateUnsavedValidDMSortProperty(order, 1);
            DMSortProperty sortProp3 = TestUtilsDMSortProperty.CreateUnsavedValidDMSortProperty(order, 4);
            DMSortProperty sortProp4 = TestUtilsDMSortProperty.CreateUnsavedValidDMSortProperty(order, 2);
            Assert.AreEqual(4, order.DMSortProperties.Count);
            //---------------Execute Test ----------------------
            string res = order.ToString();
            //---------------Test Result -----------------------
            string expected = sortProp2.PropertyName + " " + sortProp2.SortDirection + ", " +
                sortProp4.PropertyName + " " + sortProp4.SortDirection + ", " +
                sortProp1.PropertyName + " " + sortProp1.SortDirection + ", " +
                sortProp3.PropertyName + " " + sortProp3.SortDirection;
            // Each entry carries its direction as the factory left it, so the expected text reads
            // like "P2 D2, P4 D4, P1 D1, P3 D3" with the names and directions of those properties.
            Assert.AreEqual(expected, res);
            //---------------Tear Down -------------------------          
        }

        /// <summary>
        /// Parsing an empty string gives a sort order with no properties rather than one property
        /// with an empty name.
        /// </summary>
        [Test]
        public void Test_FromString_EmptyString()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            DMSortOrder order = DMSortOrder.FromString("");
            //---------------Test Result -----------------------
            Assert.AreEqual(0, order.DMSortProperties.Count);
            //---------------Tear Down -------------------------         
        }

        /// <summary>
        /// A name with no direction defaults to "ASC", and positions are numbered from 1, not 0.
        /// </summary>
        [Test]
        public void Test_FromString_OneProperty()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            DMSortOrder order = DMSortOrder.FromString("MyProp");
            //---------------Test Result -----------------------
            Assert.AreEqual(1, order.DMSortProperties.Count);
            Assert.AreEqual("MyProp", order.DMSortProperties[0].PropertyName);
            Assert.AreEqual("ASC", order.DMSortProperties[0].SortDirection);
            Assert.AreEqual(1, order.DMSortProperties[0].SortPosition);
            //---------------Tear Down -------------------------         
        }

        /// <summary>
        /// The text after the space is taken as the direction and removed from the property name.
        /// </summary>
        [Test]
        public void Test_FromString_OnePropertyDesc()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            DMSortOrder order = DMSortOrder.FromString("MyProp DESC");
            //---------------Test Result -----------------------
            Assert.AreEqual(1, order.DMSortProperties.Count);
            Assert.AreEqual("MyProp", order.DMSortProperties[0].PropertyName);
            Assert.AreEqual("DESC", order.DMSortProperties[0].SortDirection);
            Assert.AreEqual(1, order.DMSortProperties[0].SortPosition);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// A lower-case direction keyword is stripped from the name and stored in upper case as
        /// "DESC".
        /// </summary>
        [Test]
        public void Test_FromString_WhenDesc_ShouldStripDesc()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            DMSortOrder order = DMSortOrder.FromString("MyProp desc");
            //---------------Test Result -----------------------
            Assert.AreEqual(1, order.DMSortProperties.Count);
            Assert.AreEqual("MyProp", order.DMSortProperties[0].PropertyName);
            Assert.AreEqual("DESC", order.DMSortProperties[0].SortDirection);
            Assert.AreEqual(1, order.DMSortProperties[0].SortPosition);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// A lower-case "asc" is stripped from the name and stored in upper case as "ASC".
        /// </summary>
        [Test]
        public void Test_FromString_WhenAsc_ShouldStripAsc()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            DMSortOrder order = DMSortOrder.FromString("MyProp asc");
            //---------------Test Result -----------------------
            Assert.AreEqual(1, order.DMSortProperties.Count);
            Assert.AreEqual("MyProp", order.DMSortProperties[0].PropertyName);
            Assert.AreEqual("ASC", order.DMSortProperties[0].SortDirection);
            Assert.AreEqual(1, order.DMSortProperties[0].SortPosition);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// A suffix joined to the name without a space is not treated as a direction: the name
        /// stays "MyPropASC" and the direction takes the "ASC" default.
        /// </summary>
        [Test]
        public void Test_FromString_WhenPropNameEndsWithAsc_ShouldNotStripAsc()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            DMSortOrder order = DMSortOrder.FromString("MyPropASC");
            //---------------Test Result -----------------------
            Assert.AreEqual(1, order.DMSortProperties.Count);
            Assert.AreEqual("MyPropASC", order.DMSortProperties[0].PropertyName);
            Assert.AreEqual("ASC", order.DMSortProperties[0].SortDirection);
            Assert.AreEqual(1, order.DMSortProperties[0].SortPosition);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// The joined "DESC" suffix also stays part of the name, and the direction falls back to
        /// "ASC" rather than "DESC".
        /// </summary>
        [Test]
        public void Test_FromString_WhenPropNameEndsWithDesc_ShouldNotStripAsc()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            DMSortOrder order = DMSortOrder.FromString("MyPropDESC");
            //---------------Test Result -----------------------
            Assert.AreEqual(1, order.DMSortProperties.Count);
            Assert.AreEqual("MyPropDESC", order.DMSortProperties[0].PropertyName);
            Assert.AreEqual("ASC", order.DMSortProperties[0].SortDirection);
            Assert.AreEqual(1, order.DMSortProperties[0].SortPosition);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// An upper-case "ASC" after a space is stripped from the name, the same as its lower-case
        /// form.
        /// </summary>
        [Test]
        public void Test_FromString_WhenASC_ShouldStripASC()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            DMSortOrder order = DMSortOrder.FromString("MyProp ASC");
            //---------------Test Result -----------------------
            Assert.AreEqual(1, order.DMSortProperties.Count);
            Assert.AreEqual("MyProp", order.DMSortProperties[0].PropertyName);
            Assert.AreEqual("ASC", order.DMSortProperties[0].SortDirection);
            Assert.AreEqual(1, order.DMSortProperties[0].SortPosition);
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// Entries separated by ", " become separate properties, each defaulting to "ASC" and
        /// numbered in input order.
        /// </summary>
        [Test]
        public void Test_FromString_TwoProperties()
        {
            //---------------Set up test pack-------------------
            string propNames = string.Format("{0}, {1}", "MyProp", "MyProp2");
            //---------------Execute Test ----------------------
            DMSortOrder order = DMSortOrder.FromString(propNames);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, order.DMSortProperties.Count);
            Assert.AreEqual("MyProp", order.DMSortProperties[0].PropertyName);
            Assert.AreEqual("ASC", order.DMSortProperties[0].SortDirection);
            Assert.AreEqual(1, order.DMSortProperties[0].SortPosition);
            Assert.AreEqual("MyProp2", order.DMSortProperties[1].PropertyName);
            Assert.AreEqual("ASC", order.DMSortProperties[1].SortDirection);
            // The second entry gets position 2, so positions follow the order of the entries in
            // the string.
            Assert.AreEqual(2, order.DMSortProperties[1].SortPosition);
            //---------------Tear Down -------------------------
        }
        #endregion

        /// <summary>
        /// Keys are test method names and values are the reasons shown when those tests are
        /// ignored.
        /// </summary>
        private readonly Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

        /// <summary>
        /// Must be called directly from the test method itself, because it identifies the test by
        /// the immediate caller's frame; calling it through another helper would look up that
        /// helper's name instead.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            // Frame 0 is this method, so frame 1 is the method that called it.
            StackTrace stackTrace = new StackTrace();
            string testName = stackTrace.GetFrame(1).GetMethod().Name;
            if (_ignoreList.ContainsKey(testName))
            {
                // Assert.Ignore throws, so the rest of the test never runs and the reason appears
                // in the test report.
                Assert.Ignore("The developer has chosen to ignore this test: " + testName +
                              ", Reason: " + _ignoreList[testName]);
            }
        }

        #region Tests to be done

        /// <summary>
        /// A newly constructed DMSortOrder must already hold an ID value, and that value must be an
        /// instance of the type declared for the DMSortOrderID property.
        /// </summary>
        [Test]
        public void Test_CreateDMSortOrderWithDefaults()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            DMSortOrder dMSortOrder = new DMSortOrder();
            //---------------Test Result -----------------------
            Assert.IsNotNull(dMSortOrder.DMSortOrderID);
            // The type comes from the object's own property definition, so this follows whatever
            // type the class definition declares.
            Assert.IsInstanceOf(
                dMSortOrder.Props["DMSortOrderID"].PropertyType,
                dMSortOrder.DMSortOrderID);
        }

        /// <summary>
        /// Runs against the accessor left by setup, not a fresh in-memory one, and relies on the
        /// store holding no DMSortOrder records beforehand.
        /// </summary>
        [Test]
        public void Test_SaveDMSortOrder()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DMSortOrder dMSortOrder =
                TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrder();
            // IsNew is true before saving and must turn false once Save persists the object.
            Assert.IsTrue(dMSortOrder.Status.IsNew);
            // ---------- Check that the relevant record is NOT in the db
            BusinessObjectCollection<DMSortOrder> boCol = new BusinessObjectCollection<DMSortOrder>();
            boCol.LoadAll();
            // An empty result confirms the object is not yet stored, so the later count of 1 can
            // only come from this Save.
            Assert.AreEqual(0, boCol.Count);
            //---------------Execute Test ----------------------
            dMSortOrder.Save();
            //---------------Test Result -----------------------
            Assert.IsFalse(dMSortOrder.Status.IsNew);
            // ---------- Check that the relevant record IS in the db
            boCol.LoadAll();
            // Loading all records again must find exactly the one just saved.
            Assert.AreEqual(1, boCol.Count);
        }

        /// <summary>
        /// A saved object must be retrievable by its ID through the Broker, with the same
        /// DMSortOrderID.
        /// </summary>
        [Test]
        public void Test_LoadDMSortOrder()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DMSortOrder dMSortOrder = TestUtilsDMSortOrder.CreateSavedDMSortOrder();
            //---------------Execute Test ----------------------
            DMSortOrder loadedDMSortOrder = Broker.GetBusinessObject<DMSortOrder>(dMSortOrder.ID);
            //---------------Test Result -----------------------
            Assert.AreEqual(dMSortOrder.DMSortOrderID, loadedDMSortOrder.DMSortOrderID);
        }

        /// <summary>
        /// After marking for delete and saving, loading by ID must throw
        /// BusObjDeleteConcurrencyControlException.
        /// </summary>
        [Test]
        public void Test_DeleteDMSortOrder()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DMSortOrder dMSortOrder = TestUtilsDMSortOrder.CreateSavedDMSortOrder();
            //---------------Execute Test ----------------------
            dMSortOrder.MarkForDelete();
            // Save is what commits the deletion; MarkForDelete alone only flags the object.
            dMSortOrder.Save();
            try
            {
                Broker.GetBusinessObject<DMSortOrder>(dMSortOrder.ID);
                // Assert.Fail throws an assertion exception that the catch below does not handle,
                // so the test fails if the load succeeds.
                Assert.Fail("expected Err");
                //---------------Test Result -----------------------
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // Both message fragments must be present, covering the general deleted-object text
                // and the class-specific no-records text.
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
                StringAssert.Contains("There are no records in the database for the Class: DMSortOrder", ex.Message);
            }
            //---------------Tear Down -------------------------
        }

        /// <summary>
        /// The loaded-object cache is cleared and garbage collection awaited so the Broker call
        /// must read from the data store instead of returning the cached instance; the test passes
        /// as long as that load does not throw.
        /// </summary>
        [Test]
        public void Test_UpdateDMSortOrder()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DMSortOrder dmSortOrder = TestUtilsDMSortOrder.CreateSavedDMSortOrder();
            // The object is saved again before the cache is cleared, so the load that follows
            // reads its stored state.
            dmSortOrder.Save();
            // Force a load from the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            //---------------Assert Preconditions --------------            
            //---------------Execute Test ----------------------
            Broker.GetBusinessObject<DMSortOrder>(dmSortOrder.ID);
            //---------------Test Result -----------------------
        }


        /// <summary>
        /// Only constructs a DMSortOrder; the test passes as long as construction and the ignore
        /// check do not throw.
        /// </summary>
        [Test]
        public void Test_PropertyGetters()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DMSortOrder dMSortOrder = new DMSortOrder();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
        }

        /// <summary>
        /// Same shape as the getters test: it passes if construction succeeds.
        /// </summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DMSortOrder dMSortOrder = new DMSortOrder();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
        }

        /// <summary>
        /// Same shape again: only construction is exercised.
        /// </summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DMSortOrder dMSortOrder = new DMSortOrder();
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
        }

        /// <summary>
        /// Follows the same save, clear cache and reload sequence as the update test, passing if
        /// the reload does not throw.
        /// </summary>
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DMSortOrder dmSortOrder = TestUtilsDMSortOrder.CreateSavedDMSortOrder();
            // Saved a second time before the cache is cleared, so the reload below reads stored
            // data.
            dmSortOrder.Save();
            // Force a load from the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            //---------------Assert Preconditions --------------            
            //---------------Execute Test ----------------------
            Broker.GetBusinessObject<DMSortOrder>(dmSortOrder.ID);
            //---------------Test Result -----------------------
        }

        /// <summary>
        /// Clearing the compulsory ID makes the object invalid, so Save must throw
        /// BusObjectInAnInvalidStateException.
        /// </summary>
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSortOrder dMSortOrder = TestUtilsDMSortOrder.CreateUnsavedValidDMSortOrder();
            // Setting the ID to null is the only change from a valid object, so it alone must
            // cause the failure.
            dMSortOrder.DMSortOrderID = null;
            //---------------Execute Test ----------------------
            try
            {
                dMSortOrder.Save();
                // Reached only if Save does not throw; the assertion exception it raises is not
                // caught below.
                Assert.Fail("Should throw an exception when compulsory properties are null");
                //---------------Test Result -----------------------
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                // The property appears by its display name with spaces, "DM Sort Order ID", and
                // the fragment starts with the period that precedes it in the message.
                StringAssert.Contains(".DM Sort Order ID' is a compulsory field and has no value", ex.Message);
            }

        }

        /// <summary>
        /// Reads the DMSortOrderID definition, including inherited property definitions, and
        /// requires its rule to render as "ReadWrite".
        /// </summary>
        [Test]
        public void Test_ReadWriteRules()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            ClassDef classDef = ClassDef.Get<DMSortOrder>();

            //---------------Execute Test ----------------------
            Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["DMSortOrderID"].ReadWriteRule.ToString());
            //---------------Test Result -----------------------
        }


        #endregion

        #region Tests to be done - to aid creating complete mapper test

        /// <summary>
        /// Contains only the ignore check, so it passes unless its name is listed in _ignoreList.
        /// </summary>
        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
        }
        #endregion

        #region Relationship Tests

        #region Tests for Multiple Relationship Structures

        #region Test for Multiple Relationship DMSortProperties
        /// <summary>
        /// Links a property to a saved order by foreign key, clears the cache, and checks that
        /// loading either side through the Broker yields the same related object.
        /// </summary>
        [Test]
        public void Test_LoadThroughMultipleRelationship_DMSortProperties()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMSortOrder dMSortOrder = TestUtilsDMSortOrder.CreateSavedDMSortOrder();
            // The factory attaches this property to a sort order of its own, which the next line
            // replaces.
            DMSortProperty dMSortPropertyRelatedTwice_1 = TestUtilsDMSortProperty.CreateUnsavedValidDMSortProperty();
            // The link is made by assigning the foreign key rather than by adding to the
            // relationship collection, so the relationship must pick it up from the key.
            dMSortPropertyRelatedTwice_1.DMSortOrderID = dMSortOrder.DMSortOrderID;
            dMSortPropertyRelatedTwice_1.Save();

            // Force a load from the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            // Waiting for the collector makes sure cleared objects are gone before the reloads,
            // forcing them to come from the store.
            TestUtilsDomain.WaitForGC();
            //---------------Assert Preconditions --------------            
            Assert.AreEqual(1, dMSortOrder.DMSortProperties.Count);

            //---------------Execute Test ----------------------
            DMSortProperty loadedDMSortProperty = Broker.GetBusinessObject<DMSortProperty>(dMSortPropertyRelatedTwice_1.ID);
            // Loaded after the property, so its relationship collection can resolve to the already
            // loaded property.
            DMSortOrder loadedReferenceBO = Broker.GetBusinessObject<DMSortOrder>(dMSortOrder.ID);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, loadedReferenceBO.DMSortProperties.Count);
            // The related object must equal the property saved earlier, even though the cache was
            // cleared in between.
            Assert.AreEqual(dMSortPropertyRelatedTwice_1, loadedReferenceBO.DMSortProperties[0]);
            Assert.AreEqual(loadedDMSortProperty, loadedReferenceBO.DMSortProperties[0]);
            // The original in-memory order's relationship must also resolve to the same loaded
            // property.
            Assert.AreEqual(loadedDMSortProperty, dMSortOrder.DMSortProperties[0]);
        }

        /// <summary>
        /// Deleting an order whose relationship is set to DeleteRelated must also delete its
        /// related sort properties from the store.
        /// </summary>
        [Test]
        public void Test_MultipleRelationshipDeletion_DeleteRelated_DMSortProperties()
        {
            CheckIfTestShouldBeIgnored();
            //---------------Set up test pack-------------------
            DMSortOrder dMSortOrder = TestUtilsDMSortOrder.CreateSavedDMSortOrder();
            // The factory attaches this property to its own sort order, which the next line
            // replaces with the saved order's ID.
            DMSortProperty dMSortPropertyRelatedTwice_1 = TestUtilsDMSortProperty.CreateUnsavedValidDMSortProperty();
            dMSortPropertyRelatedTwice_1.DMSortOrderID = dMSortOrder.DMSortOrderID;
            // Saved before the parent is deleted so that a stored child exists for the cascade to
            // remove.
            dMSortPropertyRelatedTwice_1.Save();
            // Confirms the saved property shows up through the order's relationship before
            // deleting, so the cascade has a child to act on.
            Assert.AreEqual(1, dMSortOrder.DMSortProperties.Count);
            ClassDef classDef = ClassDef.Get<DMSortOrder>();
            IRelationshipDef relDef = classDef.RelationshipDefCol["DMSortProperties"];
            // Fails here if the class definition's delete action is anything other than
            // DeleteRelated, instead of later at the child lookup.
            Assert.AreEqual(DeleteParentAction.DeleteRelated, relDef.DeleteParentAction);
            dMSortOrder.MarkForDelete();
            // Saving the marked parent is what carries out both the parent deletion and the
            // cascade to its children.
            dMSortOrder.Save();
            // Force a load from the database
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            // The cache is cleared and collection awaited so both lookups below must read from the
            // store.
            TestUtilsDomain.WaitForGC();
            // ---------- Check that the owner BO is no longer in the database
            try
            {
                // The parent must be gone, so this load has to throw rather than return an object.
                Broker.GetBusinessObject<DMSortOrder>(dMSortOrder.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // The message must name DMSortOrder, confirming it was the parent lookup that
                // failed.
                StringAssert.Contains("There are no records in the database for the Class: DMSortOrder", ex.Message);
            }
            // Check that all the related objects are no longer in the database
            try
            {
                // The child must also be gone because the cascade deleted it with its parent.
                Broker.GetBusinessObject<DMSortProperty>(dMSortPropertyRelatedTwice_1.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException ex)
            {
                // The message must name DMSortProperty, confirming the related record was removed
                // as well.
                StringAssert.Contains("There are no records in the database for the Class: DMSortProperty", ex.Message);
            }
            //---------------Tear Down -------------------------
        }
        #endregion

        #endregion
        #endregion

    }
}
//ReSharper restore InconsistentNaming
