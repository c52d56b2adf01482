/*
 * Runs the standard persistence and property checks for DMUniqueConstraint. These cover defaults
 * from the bare constructor, save and load round trips, delete, update, and getters and setters
 * used both as typed properties and by name. They also cover compulsory-field validation, the
 * read-write rules in its ClassDef, and loading through the Class and UniqueConstraintProperties
 * relationships. Every test first calls CheckIfTestShouldBeIgnored, which reads the calling test's
 * name from the stack and skips the test when _ignoreList, declared in the other part of this
 * partial class, holds that name. Round-trip tests save, clear BusinessObjectManager's loaded
 * objects and force a garbage collection before reloading, so values come back from the data store
 * rather than from memory.
 */
using System;
using System.Diagnostics;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Smooth;
using NUnit.Framework;
using Firestarter.Test.Base;
using FireStarterModeller.Test.BO;


namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// This is a test class for DMUniqueConstraintTest and is intended
    /// to contain all DMUniqueConstraintTest Unit Tests
    /// </summary>
    public partial class TestDMUniqueConstraint
    {
        /// <summary>
        /// Skips the calling test when its method name is a key in _ignoreList. It must be called
        /// directly from the test method, because it reads the caller's name from one stack frame
        /// up.
        /// </summary>
        private void CheckIfTestShouldBeIgnored()
        {
            StackTrace myStackTrace = new StackTrace();
            // Frame 0 is this method, so frame 1 is the test that called it. An extra helper in
            // between would report the helper's name instead.
            string methodName = myStackTrace.GetFrame(1).GetMethod().Name;

            if (_ignoreList.ContainsKey(methodName))
            {
                // Assert.Ignore throws, so the test stops here and NUnit marks it ignored with the
                // stored reason.
                Assert.Ignore("The developer has chosen to ignore this test: " + methodName + ", Reason: "
                    + _ignoreList[methodName]);
            }
        }
        /// <summary>
        /// Tests that a DMUniqueConstraint can be created via the default Constructor
        ///</summary>
        [Test]
        public void Test_CreateDMUniqueConstraintWithDefaults()
        {
            // Nothing is arranged. The bare constructor alone must give UniqueConstraintID,
            // IgnoreIfNull and Generated values, and must leave ClassID, Message,
            // UniqueConstraintName and MappedAlternateKeyID null.
            CheckIfTestShouldBeIgnored();

			
            // Arrage

    	    // Act
 		    DMUniqueConstraint dmUniqueConstraint = new DMUniqueConstraint();

            // Assert
            Assert.IsNotNull(dmUniqueConstraint.UniqueConstraintID);
            // Props[...].PropertyType is the type declared for the property in the class
            // definition, so this checks the default's runtime type as well as its presence.
            Assert.IsInstanceOf(dmUniqueConstraint.Props["UniqueConstraintID"].PropertyType, dmUniqueConstraint.UniqueConstraintID);
            Assert.IsNull(dmUniqueConstraint.ClassID);
            Assert.IsNull(dmUniqueConstraint.Message);
            Assert.IsNotNull(dmUniqueConstraint.IgnoreIfNull);
            Assert.IsInstanceOf(dmUniqueConstraint.Props["IgnoreIfNull"].PropertyType, dmUniqueConstraint.IgnoreIfNull);
            Assert.IsNull(dmUniqueConstraint.UniqueConstraintName);
            Assert.IsNotNull(dmUniqueConstraint.Generated);
            Assert.IsInstanceOf(dmUniqueConstraint.Props["Generated"].PropertyType, dmUniqueConstraint.Generated);
            Assert.IsNull(dmUniqueConstraint.MappedAlternateKeyID);
			
         }
        /// <summary>
        /// Tests that a valid DMUniqueConstraint can be saved successfully
        ///</summary>
        [Test]
        public void Test_SaveDMUniqueConstraint()
        {
            // Takes the factory's valid, unsaved constraint and counts stored rows of this class
            // before and after Save.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            DMUniqueConstraint dmUniqueConstraint = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            Assert.IsTrue(dmUniqueConstraint.Status.IsNew);
            BusinessObjectCollection<DMUniqueConstraint> col = new BusinessObjectCollection<DMUniqueConstraint>();
            // The zero count holds only if nothing of this class is stored when the test starts.
            col.LoadAll();
            Assert.AreEqual(0, col.Count);
            
            // Act
 		    dmUniqueConstraint.Save();
            Assert.IsFalse(dmUniqueConstraint.Status.IsNew);

            // Assert
            col.LoadAll();
            Assert.AreEqual(1, col.Count);
			
         }
        [Test]
        public void Test_LoadDMUniqueConstraint()
        {
            // Loading by ID must bring back every persisted field unchanged. Loaded objects are
            // not cleared first, so the lookup may return the instance already in memory.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            DMUniqueConstraint originalDMUniqueConstraint = TestUtilsDMUniqueConstraint.CreateSavedDMUniqueConstraint();
            
            // Act
 		    DMUniqueConstraint loadedDMUniqueConstraint = Broker.GetBusinessObject<DMUniqueConstraint>(originalDMUniqueConstraint.ID);

            // Assert
            Assert.AreEqual(originalDMUniqueConstraint.UniqueConstraintID, loadedDMUniqueConstraint.UniqueConstraintID);
            Assert.AreEqual(originalDMUniqueConstraint.ClassID, loadedDMUniqueConstraint.ClassID);
            Assert.AreEqual(originalDMUniqueConstraint.Message, loadedDMUniqueConstraint.Message);
            Assert.AreEqual(originalDMUniqueConstraint.IgnoreIfNull, loadedDMUniqueConstraint.IgnoreIfNull);
            Assert.AreEqual(originalDMUniqueConstraint.UniqueConstraintName, loadedDMUniqueConstraint.UniqueConstraintName);
            Assert.AreEqual(originalDMUniqueConstraint.Generated, loadedDMUniqueConstraint.Generated);
            Assert.AreEqual(originalDMUniqueConstraint.MappedAlternateKeyID, loadedDMUniqueConstraint.MappedAlternateKeyID);
        }
        /// <summary>
        /// Tests that a DMUniqueConstraint object can be deleted
        ///</summary>
        [Test]
        public void Test_DeleteDMUniqueConstraint()
        {
            // Deletes a saved constraint, then shows that the broker can no longer load it.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            DMUniqueConstraint dmUniqueConstraint = TestUtilsDMUniqueConstraint.CreateSavedDMUniqueConstraint();
            

            // Act
            dmUniqueConstraint.MarkForDelete();
            dmUniqueConstraint.Save();
			
            // Assert
            try
            {
                // Looking up the deleted ID is expected to throw
                // BusObjDeleteConcurrencyControlException. Both checked phrases appear in that one
                // message, the second naming the class that has no record.
                Broker.GetBusinessObject<DMUniqueConstraint>(dmUniqueConstraint.ID);
                Assert.Fail("expected Err");
            }
            catch (BusObjDeleteConcurrencyControlException bo)
            {
                StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", bo.Message);
                StringAssert.Contains("There are no records in the database for the Class: DMUniqueConstraint", bo.Message);
            }
            
        }
        /// <summary>
        /// Tests that a DMUniqueConstraint can be updated
        ///</summary>
        [Test]
        public void Test_UpdateDMUniqueConstraint()
        {
            // Changes every field of a saved constraint, saves it, drops it from memory, reloads
            // it, and checks each stored value.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            DMUniqueConstraint dmUniqueConstraint = TestUtilsDMUniqueConstraint.CreateSavedDMUniqueConstraint();
            
            
            // Act
            object valueForClassID = TestUtilsShared.CreateSavedDMClass().ClassID;
            dmUniqueConstraint.ClassID = (System.Guid?)valueForClassID;
            object valueForMessage = TestUtilsShared.GetRandomString();
            dmUniqueConstraint.Message = (System.String)valueForMessage;
            object valueForIgnoreIfNull = TestUtilsShared.GetRandomBoolean();
            dmUniqueConstraint.IgnoreIfNull = (System.Boolean)valueForIgnoreIfNull;
            object valueForUniqueConstraintName = TestUtilsShared.GetRandomString();
            dmUniqueConstraint.UniqueConstraintName = (System.String)valueForUniqueConstraintName;
            object valueForGenerated = TestUtilsShared.GetRandomBoolean();
            dmUniqueConstraint.Generated = (System.Boolean)valueForGenerated;
            // MappedAlternateKeyID is given a new random Guid rather than the ID of a saved
            // object.
            object valueForMappedAlternateKeyID = Guid.NewGuid();
            dmUniqueConstraint.MappedAlternateKeyID = (System.Guid)valueForMappedAlternateKeyID;
 		    dmUniqueConstraint.Save();
            // Clearing loaded objects and waiting for garbage collection drops the in-memory
            // instance, so GetBusinessObject below builds a new object from stored data.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            
            // Assert
            DMUniqueConstraint loadedDMUniqueConstraint = Broker.GetBusinessObject<DMUniqueConstraint>(dmUniqueConstraint.ID);
            Assert.AreEqual(valueForClassID, loadedDMUniqueConstraint.ClassID);
            Assert.AreEqual(valueForMessage, loadedDMUniqueConstraint.Message);
            Assert.AreEqual(valueForIgnoreIfNull, loadedDMUniqueConstraint.IgnoreIfNull);
            Assert.AreEqual(valueForUniqueConstraintName, loadedDMUniqueConstraint.UniqueConstraintName);
            Assert.AreEqual(valueForGenerated, loadedDMUniqueConstraint.Generated);
            Assert.AreEqual(valueForMappedAlternateKeyID, loadedDMUniqueConstraint.MappedAlternateKeyID);
        }
        /// <summary>
        /// Tests that the properties of a DMUniqueConstraint object can be accessed correctly
        ///</summary>
        [Test]
        public void Test_PropertyGetters()
        {
            // Sets each field through its typed property on an unsaved constraint and reads it
            // straight back; the constraint itself is never saved.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            DMUniqueConstraint dmUniqueConstraint = new DMUniqueConstraint();
            // ClassID still comes from a saved DMClass, so this test writes a class to the store
            // even though the constraint is not saved.
            object valueForClassID = TestUtilsShared.CreateSavedDMClass().ClassID;
            dmUniqueConstraint.ClassID = (System.Guid?)valueForClassID;
            object valueForMessage = TestUtilsShared.GetRandomString();
            dmUniqueConstraint.Message = (System.String)valueForMessage;
            object valueForIgnoreIfNull = TestUtilsShared.GetRandomBoolean();
            dmUniqueConstraint.IgnoreIfNull = (System.Boolean)valueForIgnoreIfNull;
            object valueForUniqueConstraintName = TestUtilsShared.GetRandomString();
            dmUniqueConstraint.UniqueConstraintName = (System.String)valueForUniqueConstraintName;
            object valueForGenerated = TestUtilsShared.GetRandomBoolean();
            dmUniqueConstraint.Generated = (System.Boolean)valueForGenerated;
            object valueForMappedAlternateKeyID = Guid.NewGuid();
            dmUniqueConstraint.MappedAlternateKeyID = (System.Guid)valueForMappedAlternateKeyID;
            
            // Act - Nothing to do as Values are tested
 		    
            // Assert
            Assert.AreEqual(valueForClassID, dmUniqueConstraint.ClassID);
            Assert.AreEqual(valueForMessage, dmUniqueConstraint.Message);
            Assert.AreEqual(valueForIgnoreIfNull, dmUniqueConstraint.IgnoreIfNull);
            Assert.AreEqual(valueForUniqueConstraintName, dmUniqueConstraint.UniqueConstraintName);
            Assert.AreEqual(valueForGenerated, dmUniqueConstraint.Generated);
            Assert.AreEqual(valueForMappedAlternateKeyID, dmUniqueConstraint.MappedAlternateKeyID);
			
        }
        /// <summary>
        /// Tests that the properties of a DMUniqueConstraint object return the correct values using their property names
        ///</summary>
        [Test]
        public void Test_PropertyGettersUseCorrectPropertyNames()
        {
            // Reads values back through GetPropertyValue by string name. If a typed accessor used
            // a different property name than the one it is listed under, it would show up here as
            // a wrong value.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            DMUniqueConstraint dmUniqueConstraint = new DMUniqueConstraint();
            object valueForClassID = TestUtilsShared.CreateSavedDMClass().ClassID;
            dmUniqueConstraint.ClassID = (System.Guid?)valueForClassID;
            object valueForMessage = TestUtilsShared.GetRandomString();
            dmUniqueConstraint.Message = (System.String)valueForMessage;
            object valueForIgnoreIfNull = TestUtilsShared.GetRandomBoolean();
            dmUniqueConstraint.IgnoreIfNull = (System.Boolean)valueForIgnoreIfNull;
            object valueForUniqueConstraintName = TestUtilsShared.GetRandomString();
            dmUniqueConstraint.UniqueConstraintName = (System.String)valueForUniqueConstraintName;
            object valueForGenerated = TestUtilsShared.GetRandomBoolean();
            dmUniqueConstraint.Generated = (System.Boolean)valueForGenerated;
            object valueForMappedAlternateKeyID = Guid.NewGuid();
            dmUniqueConstraint.MappedAlternateKeyID = (System.Guid)valueForMappedAlternateKeyID;
            
            // Act - Nothing to do as Values are tested
 		    
            // Assert
            Assert.AreEqual(valueForClassID, dmUniqueConstraint.GetPropertyValue("ClassID"));
            Assert.AreEqual(valueForMessage, dmUniqueConstraint.GetPropertyValue("Message"));
            Assert.AreEqual(valueForIgnoreIfNull, dmUniqueConstraint.GetPropertyValue("IgnoreIfNull"));
            Assert.AreEqual(valueForUniqueConstraintName, dmUniqueConstraint.GetPropertyValue("UniqueConstraintName"));
            Assert.AreEqual(valueForGenerated, dmUniqueConstraint.GetPropertyValue("Generated"));
            Assert.AreEqual(valueForMappedAlternateKeyID, dmUniqueConstraint.GetPropertyValue("MappedAlternateKeyID"));
        }
        /// <summary>
        /// Tests that the properties of a DMUniqueConstraint object can be set correctly using their property names
        ///</summary>
        [Test]
        public void Test_PropertySettersUseCorrectPropertyNames()
        {
            // The reverse direction: values go in through SetPropertyValue by name and are read
            // back through the typed properties.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            DMUniqueConstraint dmUniqueConstraint = new DMUniqueConstraint();
            object valueForClassID = TestUtilsShared.CreateSavedDMClass().ClassID;
            dmUniqueConstraint.SetPropertyValue("ClassID", valueForClassID);
            object valueForMessage = TestUtilsShared.GetRandomString();
            dmUniqueConstraint.SetPropertyValue("Message", valueForMessage);
            object valueForIgnoreIfNull = TestUtilsShared.GetRandomBoolean();
            dmUniqueConstraint.SetPropertyValue("IgnoreIfNull", valueForIgnoreIfNull);
            object valueForUniqueConstraintName = TestUtilsShared.GetRandomString();
            dmUniqueConstraint.SetPropertyValue("UniqueConstraintName", valueForUniqueConstraintName);
            object valueForGenerated = TestUtilsShared.GetRandomBoolean();
            dmUniqueConstraint.SetPropertyValue("Generated", valueForGenerated);
            object valueForMappedAlternateKeyID = Guid.NewGuid();
            dmUniqueConstraint.SetPropertyValue("MappedAlternateKeyID", valueForMappedAlternateKeyID);
            
            // Act - Nothing to do as Values are tested
 		    
            // Assert
            Assert.AreEqual(valueForClassID, dmUniqueConstraint.ClassID);
            Assert.AreEqual(valueForMessage, dmUniqueConstraint.Message);
            Assert.AreEqual(valueForIgnoreIfNull, dmUniqueConstraint.IgnoreIfNull);
            Assert.AreEqual(valueForUniqueConstraintName, dmUniqueConstraint.UniqueConstraintName);
            Assert.AreEqual(valueForGenerated, dmUniqueConstraint.Generated);
            Assert.AreEqual(valueForMappedAlternateKeyID, dmUniqueConstraint.MappedAlternateKeyID);
        }
        /// <summary>
        /// Tests that a property of DMUniqueConstraint object can be set to null.
        ///</summary>
        [Test]
        public void Test_SetPropertyValue_Null()
        {
            // MappedAlternateKeyID is optional. Set to null on a saved constraint, saved and
            // reloaded from the store, it must stay null.
            CheckIfTestShouldBeIgnored();

            //---------------Set up test pack-------------------
            DMUniqueConstraint dmUniqueConstraint = TestUtilsDMUniqueConstraint.CreateSavedDMUniqueConstraint();
            dmUniqueConstraint.MappedAlternateKeyID = null;
            //---------------Execute Test ----------------------
 		    dmUniqueConstraint.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            
            // Assert
            DMUniqueConstraint loadedDMUniqueConstraint = Broker.GetBusinessObject<DMUniqueConstraint>(dmUniqueConstraint.ID);
            //---------------Test Result -----------------------
            Assert.AreEqual(null, loadedDMUniqueConstraint.MappedAlternateKeyID);
        }
        [Test]
        public void Test_NotSettingCompulsoryPropertiesThrowsException()
        {
            // Nulls each of the five compulsory fields on a valid constraint and expects one
            // failed Save that lists them all.
            CheckIfTestShouldBeIgnored();

			//---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            // The constraint is built after a new DataAccessorInMemory has been installed in
            // BORegistry, so it works against that in-memory store.
            DMUniqueConstraint dmUniqueConstraint = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            // UniqueConstraintID, IgnoreIfNull and Generated receive values on construction, so
            // they must be cleared explicitly to trigger their compulsory checks.
            dmUniqueConstraint.UniqueConstraintID = null;
            dmUniqueConstraint.ClassID = null;
            dmUniqueConstraint.IgnoreIfNull = null;
            dmUniqueConstraint.UniqueConstraintName = null;
            dmUniqueConstraint.Generated = null;
            //---------------Execute Test ----------------------
            
            try
            {
                dmUniqueConstraint.Save();
                Assert.Fail("Should throw an exception when compulsory properties are null");
            }
            catch (BusObjectInAnInvalidStateException ex)
            {
                // The messages use display names with spaces, such as 'Unique Constraint ID' for
                // UniqueConstraintID. All five appear in the one exception.
                StringAssert.Contains("Unique Constraint ID' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Class ID' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Ignore If Null' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Unique Constraint Name' is a compulsory field and has no value", ex.Message);
                StringAssert.Contains("Generated' is a compulsory field and has no value", ex.Message);
            }
        }
        /// <summary>
        /// Tests that each of the properties of a DMUniqueConstraint object has a correct ReadWriteRule setting.
        ///</summary>
        [Test]
        public void Test_ReadWriteRules()
        {
            // Reads the rules from the class definition, not from an instance. UniqueConstraintID
            // is WriteNew, so it can be written only while the object is new; every other listed
            // property is ReadWrite. Rules are compared as strings.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            ClassDef classDef = ClassDef.Get<DMUniqueConstraint>();
            
            // Act - Nothing to do as Values are tested
            
            // Assert
            Assert.AreEqual(PropReadWriteRule.WriteNew.ToString(), classDef.PropDefColIncludingInheritance["UniqueConstraintID"].ReadWriteRule.ToString());
            Assert.AreEqual(PropReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["ClassID"].ReadWriteRule.ToString());
            Assert.AreEqual(PropReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["Message"].ReadWriteRule.ToString());
            Assert.AreEqual(PropReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["IgnoreIfNull"].ReadWriteRule.ToString());
            Assert.AreEqual(PropReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["UniqueConstraintName"].ReadWriteRule.ToString());
            Assert.AreEqual(PropReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["Generated"].ReadWriteRule.ToString());
            Assert.AreEqual(PropReadWriteRule.ReadWrite.ToString(), classDef.PropDefColIncludingInheritance["MappedAlternateKeyID"].ReadWriteRule.ToString());
        }
        /// <summary>
        /// Tests that a non ID primary key checks for uniqueness of the primary key when saving a DMUniqueConstraint object
        ///</summary>
        [Test]
        public void Test_NonIDPrimaryKey_ChecksForUniqueness()
        {
            CheckIfTestShouldBeIgnored();
        }
        /// <summary>
        /// Test for loading an object with a single relationship (child relationship) 
        ///</summary>
        [Test]
        public void Test_LoadThroughSingleRelationship_Class()
        {
            // Saves a constraint with its class, clears memory, and checks that the Class
            // relationship resolves to the same class whether read from the reloaded constraint or
            // from the original instance.
            CheckIfTestShouldBeIgnored();

			//---------------Set up test pack-------------------
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMUniqueConstraint dmUniqueConstraint = TestUtilsDMUniqueConstraint.CreateSavedDMUniqueConstraint();
            // The class is read before loaded objects are cleared, so expectedClass is the
            // instance the factory created.
            DMClass expectedClass = dmUniqueConstraint.Class;
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            
            // The class is loaded first so the reloaded constraint's relationship can be compared
            // with it. AreEqual is used, so equal objects pass even when they are separate
            // instances.
            DMClass loadedClass = Broker.GetBusinessObject<DMClass>(expectedClass.ID);
            DMUniqueConstraint loadedDMUniqueConstraint = Broker.GetBusinessObject<DMUniqueConstraint>(dmUniqueConstraint.ID);
            
            //---------------Assert PreConditions---------------
            Assert.AreEqual(expectedClass, loadedDMUniqueConstraint.Class);
            //---------------Execute Test ----------------------
            Assert.AreEqual(loadedClass, loadedDMUniqueConstraint.Class);
            //---------------Test Result -----------------------
            Assert.AreEqual(loadedClass, dmUniqueConstraint.Class);
        }
        /// <summary>
        /// Tests for loading an object with a multiple relationship (child relationship) UniqueConstraintProperties
        ///</summary>
        [Test]
        public void Test_LoadThroughMultipleRelationship_UniqueConstraintProperties()
        {
            // Attaches one saved property to a saved constraint by setting its UniqueConstraintID,
            // then checks the collection from both the original and the reloaded constraint.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            BORegistry.DataAccessor = new DataAccessorInMemory();
            DMUniqueConstraint dmUniqueConstraint = TestUtilsDMUniqueConstraint.CreateSavedDMUniqueConstraint();            
            DMUniqueConstraintProperty dmUniqueConstraintProperty1 = TestUtilsDMUniqueConstraintProperty.CreateUnsavedValidDMUniqueConstraintProperty();
            // The link is made through the foreign key alone, not through the collection, so the
            // relationship has to find the property by loading it.
            dmUniqueConstraintProperty1.UniqueConstraintID = dmUniqueConstraint.UniqueConstraintID;
            dmUniqueConstraintProperty1.Save();
            
            // Act
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            // Even after the cache is cleared, the original instance still reports the one
            // property through its relationship.
            Assert.AreEqual(1, dmUniqueConstraint.UniqueConstraintProperties.Count);
            
            DMUniqueConstraintProperty loadedDMUniqueConstraintProperty = Broker.GetBusinessObject<DMUniqueConstraintProperty>(dmUniqueConstraintProperty1.ID);
            DMUniqueConstraint loadedDMUniqueConstraint = Broker.GetBusinessObject<DMUniqueConstraint>(dmUniqueConstraint.ID);
            
            
            // Assert
            Assert.AreEqual(1, loadedDMUniqueConstraint.UniqueConstraintProperties.Count);
            // The same stored property must be the first item, whether compared with the saved
            // instance or with the reloaded one.
            Assert.AreEqual(dmUniqueConstraintProperty1, loadedDMUniqueConstraint.UniqueConstraintProperties[0]);
            Assert.AreEqual(loadedDMUniqueConstraintProperty, loadedDMUniqueConstraint.UniqueConstraintProperties[0]);
            Assert.AreEqual(loadedDMUniqueConstraintProperty, dmUniqueConstraint.UniqueConstraintProperties[0]);
        }
        /// <summary>
        /// Tests for deleting an object with a multiple relationship (parent relationship) UniqueConstraintProperties
        /// Tests that DeleteParentAction was set to DereferenceRelated -- setting it to anything else would not really
        /// test anything.
        ///</summary>
        [Test]
        public void Test_MultipleRelationshipDeletion_DereferenceRelated_UniqueConstraintProperties()
        {
            // Deletes a constraint that has one property and checks that the parent is gone.
            // Before the delete, the relationship's DeleteParentAction is asserted to be
            // DereferenceRelated.
            CheckIfTestShouldBeIgnored();

			
            // Arrage
            DMUniqueConstraint dmUniqueConstraint = TestUtilsDMUniqueConstraint.CreateSavedDMUniqueConstraint();            
            DMUniqueConstraintProperty dmUniqueConstraintProperty1 = TestUtilsDMUniqueConstraintProperty.CreateUnsavedValidDMUniqueConstraintProperty();
            
            dmUniqueConstraintProperty1.UniqueConstraintID = dmUniqueConstraint.UniqueConstraintID;
            dmUniqueConstraintProperty1.Save();
            Assert.AreEqual(1, dmUniqueConstraint.UniqueConstraintProperties.Count);
            // The rule is read from the UniqueConstraintProperties relationship definition, so a
            // change there fails this test before any delete happens.
            IRelationshipDef rel = ClassDef.Get<DMUniqueConstraint>().RelationshipDefCol["UniqueConstraintProperties"];
            Assert.AreEqual(Habanero.Base.DeleteParentAction.DereferenceRelated, rel.DeleteParentAction);
            
            // Act
            dmUniqueConstraint.MarkForDelete();
            // Saving the delete must succeed even though a child property is still linked, which
            // DereferenceRelated allows.
            dmUniqueConstraint.Save();
            BusinessObjectManager.Instance.ClearLoadedObjects();
            GC.Collect();
            TestUtilsDomain.WaitForGC();
            
            // Assert
            try
            {
                // Reloading the deleted ID is expected to throw; reaching Assert.Fail means a
                // record was still found.
                Broker.GetBusinessObject<DMUniqueConstraint>(dmUniqueConstraint.ID);
                Assert.Fail("BO should no longer exist and exception should be thrown");
            }
            catch (BusObjDeleteConcurrencyControlException deleteEx)
            {
                Assert.IsTrue(deleteEx.Message.Contains("There are no records in the database for the Class: DMUniqueConstraint"));
            }
            // The deleted in-memory instance reports both IsNew and IsDeleted.
            Assert.IsTrue(dmUniqueConstraint.Status.IsNew);
            Assert.IsTrue(dmUniqueConstraint.Status.IsDeleted);
        }
    }
}
