using System.Linq;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic.Wizards;
using FireStarterModeller.Test.BO;
using FireStarterModeller.Test.BO.Fakes;
using Habanero.Test.BO;
using Habanero.Testability.Helpers;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.Logic
{
    /// <summary>
    /// Test DMClassDeleter.
    /// </summary>
    [TestFixture]
    public class TestDMClassDeleter
    {
        /// <summary>
        /// Setup Test.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        /// <summary>
        /// Tear down test.
        /// </summary>
        [TearDown]
        public virtual void TearDownTest()
        {
        }

        /// <summary>
        /// Setup fixture for test.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        /// <summary>
        /// Test to ensure that construct raise an error when class null.
        /// </summary>
        [Test]
        public void Test_Construct_WhenClassNull_ShouldRaiseError()
        {
            try
            {
                new DMClassDeleter(null);
                Assert.Fail("expected ArgumentNullException");
            }
                // ---------------Test Result -----------------------
            catch (System.ArgumentNullException ex)
            {
                // The exact text "Value cannot be null" is the framework's default
                // ArgumentNullException message. This check relies on that default, in English,
                // being used.
                StringAssert.Contains("Value cannot be null", ex.Message);
                // The parameter name must stay "dmClass", because callers and this test match on
                // it.
                StringAssert.Contains("dmClass", ex.ParamName);
            }
        }

        /// <summary>
        /// Test that the constructor will set the dmClass.
        /// </summary>
        [Test]
        public void Test_Construct_ShouldSetClassDM()
        {
            // Arrange
            var classDM = MockRepository.GenerateMock<DMClass>();
            // AreSame below checks that the deleter keeps the very instance it was given, not a
            // copy.
            var classDeleter = new DMClassDeleter(classDM);
            //--------------- Assert Preconditions ----------------

            // Act

            //--------------- Assert Result ----------------
            Assert.AreSame(classDM, classDeleter.ClassDM);
        }

        /// <summary>
        /// Test that Delete will mark the parent dm class for deletion
        /// if it has no relationships or lookup lists that need to be
        /// dealt with separately.
        /// </summary>
        [Test]
        public void Test_Delete_WhenNoRelationshipsAndNoLookups_ShouldMarkForDelete()
        {
            // Arrange
            IDMClass @class = GetMockDMClass();
            var classDeleter =
                new DMClassDeleter(@class);
            // These preconditions confirm that the stubbed collections start empty, so Delete has
            // nothing but the class to mark.
            Assert.IsEmpty(@class.RelationshipsDM);
            Assert.IsEmpty(@class.DMLookupListBusinessObjects);
            // Assert
            @class.AssertWasNotCalled(@class1 => @class1.MarkForDelete());
            // Act
            classDeleter.Delete();
            // Assert
            @class.AssertWasCalled(@class1 => @class1.MarkForDelete());
        }

        /// <summary>
        /// Test that Delete will mark the parent dm class for deletion and
        /// mark all the relationships for deletion if it has relationships and
        /// no lookup lists.
        /// </summary>
        [Test]
        public void Test_Delete_WhenHasRelationshipsAndNoLookups_ShouldMarkForDeleteAndMarkRelsForDelete()
        {
            // Arrange
            IDMClass @class = new DMClass();
            // A real DMClass is used here so that Status.IsDeleted can be read after Delete, which
            // a mock cannot provide.
            DMRelationship dmRelationship = new DMRelationship();
            @class.RelationshipsDM.Add(dmRelationship);
            var classDeleter = new DMClassDeleter(@class);
            Assert.IsNotEmpty(@class.RelationshipsDM);
            Assert.IsEmpty(@class.DMLookupListBusinessObjects);
            Assert.IsFalse(dmRelationship.Status.IsDeleted);
            // Act
            classDeleter.Delete();
            // Assert
            Assert.IsTrue(@class.Status.IsDeleted);
            Assert.IsTrue(dmRelationship.Status.IsDeleted);
        }

        /// <summary>
        /// Test that Delete will mark all child lookups lists for deletion and
        /// all the relationships for deletion if it has relationships and
        /// lookup lists.
        /// </summary>
        [Test]
        public void Test_Delete_WhenHasRelationshipsAndHasLookups_ShouldMarkLookupsForDelete()
        {
            // Arrange
            IDMClass @class = new DMClass();
            DMRelationship dmRelationship = new DMRelationship();
            @class.RelationshipsDM.Add(dmRelationship);
            DMLookupListBusinessObject mockLookup = new DMLookupListBusinessObject();
            @class.DMLookupListBusinessObjects.Add(mockLookup);
            var classDeleter = new DMClassDeleter(@class);
            Assert.IsNotEmpty(@class.RelationshipsDM);
            Assert.IsNotEmpty(@class.DMLookupListBusinessObjects);
            // Delete marks the lookup lists themselves deleted even though none were added through
            // AddLookupListsWithPropsToBeDeleted.
            Assert.IsFalse(mockLookup.Status.IsDeleted);
            // Act
            classDeleter.Delete();
            // Assert
            Assert.IsTrue(mockLookup.Status.IsDeleted);
        }

        /// <summary>
        /// Test that the property will return a listing of all the relationships
        /// within the relationship collection that have RelatedBOHasForeignKey set
        /// to true.
        /// </summary>
        [Test]
        public void Test_AllRelationshipWithRelatedFKs_WhenHasOne_ShouldReturnRel()
        {
            // Arrange
            IDMClass dmClass = GetMockDMClass();
            // One relationship has a related foreign key and one does not, so exactly 1 of the 2
            // must come back from the filter.
            DMRelationship firstRel = GetMockRel(true);
            dmClass.RelationshipsDM.Add(firstRel);
            DMRelationship secondRel = GetMockRel(false);
            dmClass.RelationshipsDM.Add(secondRel);
            var classDeleter = new DMClassDeleter(dmClass);
            Assert.IsTrue(firstRel.RelatedBOHasForeignKey);
            Assert.IsFalse(secondRel.RelatedBOHasForeignKey);
            // Act
            var dmRelationships = classDeleter.AllRelationshipWithRelatedFKs;
            // Assert
            Assert.AreEqual(1, dmRelationships.Count());
            Assert.Contains(firstRel, dmRelationships.ToList());
        }

        private static DMRelationship GetMockRel(bool relatedBOHasFK)
        {
            // DMRelationship is a class here, not an interface, so the stub below only takes
            // effect if RelatedBOHasForeignKey can be intercepted by the mock.
            var dmRelationship = MockRepository.GenerateMock<DMRelationship>();
            dmRelationship.Stub(relationship => relationship.RelatedBOHasForeignKey).Return(relatedBOHasFK);
            return dmRelationship;
        }

        /// <summary>
        /// Test that Adding a Relationship will add it to the list
        /// of RelationshipsWithFKToBeDeleted
        /// </summary>
        [Test]
        public void Test_AddRelationshipWithFKToBeDeleted()
        {
            // Arrange
            IDMClass dmClass = GetMockDMClass();
            var classDeleter = new DMClassDeleter(dmClass);
            IDMRelationship mockDMRelationship = MockRepository.GenerateMock<IDMRelationship>();
            // The list starts empty for a new deleter, so the count of 1 afterwards comes only
            // from this Add.
            Assert.AreEqual(0, classDeleter.RelationshipsWithFKToBeDeleted.Count(), "Should be no Items");
            // Act
            classDeleter.AddRelationshipWithFKToBeDeleted(mockDMRelationship);
            // Assert
            Assert.AreEqual(1, classDeleter.RelationshipsWithFKToBeDeleted.Count(), "Should haveItem");
            Assert.AreSame(mockDMRelationship, classDeleter.RelationshipsWithFKToBeDeleted.First());
        }

        /// <summary>
        /// Test the when there a Relationship that has a PK property it
        /// will be deleted as well as the the Relationship
        /// </summary>
        [Test]
        public void Test_Delete_WhenHasRelationshipWithRelatedBOFK_AndFKPropSelectedToDelete_ShouldDeleteFKProp()
        {
            // Arrange
            IDMClass dmClass = GetMockDMClass();
            var classDeleter = new DMClassDeleter(dmClass);
            FakeDMRelationship dmRelationship = new FakeDMRelationship();
            // The fake relationship needs an in-memory collection for RelationshipProperties
            // before Add can be used on it.
            dmRelationship.SetRelationshipProperties(new FakeBusinessObjectCollection<DMRelationshipProperty>());
            var relProp = new DMRelationshipProperty();
            var dmProperty = new DMProperty();
            // The related property is set here, not Property. Delete is expected to mark this
            // related property deleted along with the relationship property.
            relProp.RelatedProperty = dmProperty;
            dmRelationship.RelationshipProperties.Add(relProp);
            classDeleter.AddRelationshipWithFKToBeDeleted(dmRelationship);
            Assert.AreSame(dmRelationship, classDeleter.RelationshipsWithFKToBeDeleted.First());
            Assert.AreSame(relProp, dmRelationship.RelationshipProperties.First());
            Assert.IsFalse(relProp.Status.IsDeleted);
            Assert.IsFalse(dmProperty.Status.IsDeleted);
            // act
            classDeleter.Delete();
            // Assert
            Assert.IsTrue(relProp.Status.IsDeleted);
            Assert.IsTrue(dmProperty.Status.IsDeleted);
        }

        /// <summary>
        /// Test the when there a Two Relationships that has a FK property it
        /// will be deleted as well as the the Relationship
        /// </summary>
        [Test]
        public void Test_Delete_WhenHasTwoRelationshipWithRelatedBOFK_AndFKPropSelectedToDelete_ShouldDeleteFKProp()
        {
            // Arrange
            IDMClass dmClass = GetMockDMClass();
            var classDeleter = new DMClassDeleter(dmClass);
            FakeDMRelationship dmRelationship1 = GetFakeRelationship();
            // These relationships are never added to a class, so OwnerClass stays null and each
            // relationship property is left without a Property. Only the relationship properties
            // are asserted as deleted.
            FakeDMRelationshipProperty fakeRelProp1 = AddRelProp(dmRelationship1);

            FakeDMRelationship dmRelationship2 = GetFakeRelationship();
            FakeDMRelationshipProperty fakeRelProp2 = AddRelProp(dmRelationship2);
            // act
            classDeleter.AddRelationshipWithFKToBeDeleted(dmRelationship1);
            classDeleter.AddRelationshipWithFKToBeDeleted(dmRelationship2);
            // Assert
            Assert.AreSame(dmRelationship1, classDeleter.RelationshipsWithFKToBeDeleted.First());
            Assert.AreSame(fakeRelProp1, dmRelationship1.RelationshipProperties.First());
            Assert.IsFalse(fakeRelProp1.Status.IsDeleted);
            // Both relationships are kept in the order they were added: the first is at the head
            // and the count is 2.
            Assert.AreEqual(2, classDeleter.RelationshipsWithFKToBeDeleted.Count);
            // act
            classDeleter.Delete();
            // Assert
            Assert.IsTrue(fakeRelProp1.Status.IsDeleted);
            Assert.IsTrue(fakeRelProp2.Status.IsDeleted);
        }

        private static FakeDMRelationshipProperty AddRelProp(FakeDMRelationship dmRelationship)
        {
            FakeDMRelationshipProperty fakeRelProp = new FakeDMRelationshipProperty();
            // OwnerClass is null for a relationship that was not added to a class first. In that
            // case the relationship property gets no Property, and only the relationship property
            // itself can be checked for deletion.
            if (dmRelationship.OwnerClass != null)
            {
                // The property is created through the owning class's Properties, so it belongs to
                // the class that the deleter later walks.
                DMProperty prop = dmRelationship.OwnerClass.Properties.CreateBusinessObject();
                fakeRelProp.Property = prop;
            }
            dmRelationship.RelationshipProperties.Add(fakeRelProp);
            return fakeRelProp;
        }

        private static FakeDMRelationship GetFakeRelationship()
        {
            FakeDMRelationship dmRelationship1 = new FakeDMRelationship();
            // Each fake relationship gets its own empty collection, so properties added to one
            // never show up on another.
            dmRelationship1.SetRelationshipProperties(new FakeBusinessObjectCollection<DMRelationshipProperty>());
            return dmRelationship1;
        }

        /// <summary>
        /// Test that the property will return a listing of all the DMLookpListBusinessObjects
        /// within the lookup lists collection.
        /// </summary>
        [Test]
        public void Test_AllBOLookupsWithPropsToBeDeleted_WhenHasOne_ShouldReturnRel()
        {
            // Arrange
            IDMClass dmClass = GetMockDMClass();
            var classDeleter = new DMClassDeleter(dmClass);
            Assert.AreEqual(0, classDeleter.AllLookupLists.Count());
            // The same deleter reports 0 lookups before this add and 1 after it. AllLookupLists is
            // therefore read from the class on each access rather than captured when the deleter
            // is constructed.
            dmClass.DMLookupListBusinessObjects.Add(new DMLookupListBusinessObject());
            // Act
            var dmLookupListBusinessObjects = classDeleter.AllLookupLists;
            // Assert
            Assert.AreEqual(1, dmLookupListBusinessObjects.Count());
        }

        /// <summary>
        /// Test that Adding a DMLookupListBusinessObject will add it to the list
        /// of LookupListsWithPropsToBeDeleted
        /// </summary>
        [Test]
        public void Test_AddBOLListWithLookupListPropsToBeDeleted()
        {
            // Arrange
            IDMClass dmClass = GetMockDMClass();
            var classDeleter = new DMClassDeleter(dmClass);
            var mockLookupList = new DMLookupListBusinessObject();
            Assert.AreEqual(0, classDeleter.LookupListsWithPropsToBeDeleted.Count(), "Should be no Items");
            // Act
            classDeleter.AddLookupListsWithPropsToBeDeleted(mockLookupList);
            // Assert
            Assert.AreEqual(1, classDeleter.LookupListsWithPropsToBeDeleted.Count(), "Should have Item");
            Assert.AreSame(mockLookupList, classDeleter.LookupListsWithPropsToBeDeleted.First());
        }

        /// <summary>
        /// Test the when there DMLookupListBusinessObject it
        /// will be deleted as well as its prop
        /// </summary>
        [Test]
        public void Test_Delete_WhenHasLookupLists_ShouldDeleteLookupProp()
        {
            // Arrange
            IDMClass dmClass = GetMockDMClass();
            // Only lookup lists passed to AddLookupListsWithPropsToBeDeleted have their DMProperty
            // deleted by Delete.
            var classDeleter = new DMClassDeleter(dmClass);

            var dmProperty = new DMProperty();
            var bolist = new DMLookupListBusinessObject {DMProperty = dmProperty};
            classDeleter.AddLookupListsWithPropsToBeDeleted(bolist);
            Assert.AreSame(bolist, classDeleter.LookupListsWithPropsToBeDeleted.First());
            Assert.AreSame(dmProperty, bolist.DMProperty);
            Assert.IsFalse(bolist.Status.IsDeleted);
            Assert.IsFalse(dmProperty.Status.IsDeleted);
            // act
            classDeleter.Delete();
            // Assert
            Assert.IsTrue(bolist.Status.IsDeleted);
            Assert.IsTrue(dmProperty.Status.IsDeleted);
        }

        /// <summary>
        /// Test the when there are Two DMLookupListBusinessObject they
        /// will be deleted as well as there props
        /// </summary>
        [Test]
        public void Test_Delete_WhenHasTwoLookupListsWithPropsToDelete_ShouldDeleteFKProp()
        {
            // Arrange
            IDMClass dmClass = GetMockDMClass();
            var classDeleter = new DMClassDeleter(dmClass);
            var dmProperty1 = new DMProperty();
            var bolist1 = new DMLookupListBusinessObject { DMProperty = dmProperty1 };
            classDeleter.AddLookupListsWithPropsToBeDeleted(bolist1);

            var dmProperty2 = new DMProperty();
            var bolist2 = new DMLookupListBusinessObject { DMProperty = dmProperty2 };
            classDeleter.AddLookupListsWithPropsToBeDeleted(bolist2);
            Assert.IsFalse(dmProperty1.Status.IsDeleted);
            Assert.IsFalse(dmProperty2.Status.IsDeleted);
            // act
            classDeleter.Delete();
            // Assert
            Assert.IsTrue(dmProperty1.Status.IsDeleted);
            Assert.IsTrue(dmProperty2.Status.IsDeleted);
        }

        /// <summary>
        /// If the DMProperty goes missing or was not set 
        /// it should continue to delete the rest of the
        /// DMClass and not thow an error or any other problems
        /// </summary>
        [Test]
        public void Test_Delete_WhenDMPropNull_ShouldNotThrowError()
        {
            // Arrange
            IDMClass dmClass = GetMockDMClass();
            var classDeleter = new DMClassDeleter(dmClass);
            // A lookup list with no DMProperty must not stop Delete. Reaching the assertion at the
            // end is the whole check.
            var dmProperty = new DMLookupListBusinessObject { DMProperty = null};
            classDeleter.AddLookupListsWithPropsToBeDeleted(dmProperty);
            Assert.IsNull(dmProperty.DMProperty);
            // act
            classDeleter.Delete();
            // Assert
            Assert.IsTrue(true, "Should not raise Error");
        }

        /// <summary>
        /// Test for mark MarkAllLookupListsPropsToBeDeleted
        /// </summary>
        [Test]
        public void Test_MarkMarkAllLookupListsPropsToBeDeleted_ShouldMoveAllTosWithFKToBeDeleted()
        {
            // Arrange
            IDMClass dmClass = new DMClass();
            var bolistWithPropOne = new DMLookupListBusinessObject
            {
                DMProperty = new DMProperty()
            };
            dmClass.DMLookupListBusinessObjects.Add(bolistWithPropOne);
            var bolistWithOutPropOne = new DMLookupListBusinessObject();
            bolistWithPropOne.DMProperty = new DMProperty();
            dmClass.DMLookupListBusinessObjects.Add(bolistWithOutPropOne);
            var classDeleter = new DMClassDeleter(dmClass);
            Assert.AreEqual(0, classDeleter.LookupListsWithPropsToBeDeleted.Count());
            Assert.AreEqual(2, dmClass.DMLookupListBusinessObjects.Count);
            Assert.AreEqual(2, classDeleter.AllLookupLists.Count());
            // act
            classDeleter.MarkAllLookupListsPropsToBeDeleted();
            // Assert
            Assert.AreEqual(2, classDeleter.LookupListsWithPropsToBeDeleted.Count());
            // All 2 lookup lists are moved into LookupListsWithPropsToBeDeleted whether or not
            // they hold a DMProperty. The class's own collection still has 2 afterwards, so
            // marking only copies references and removes nothing.
            Assert.AreEqual(2, dmClass.DMLookupListBusinessObjects.Count);
            Assert.AreEqual(2, classDeleter.AllLookupLists.Count());
        }

        /// <summary>
        /// Test for when deleting a class that has an unique constraint
        /// on a property
        /// </summary>
        [Test]
        public void Test_Delete_ShouldMarkAllUniqueConstraintsForDelete()
        {
            // Arrange
            var dmUniqueConstraintProperty = TestUtilsDMUniqueConstraintProperty.CreateUnsavedValidDMUniqueConstraintProperty();
            // The class is reached through the constraint property. Its unique constraint and
            // property are then part of the class that gets deleted.
            var dmClass = dmUniqueConstraintProperty.UniqueConstraint.Class;
            var deleter = new DMClassDeleter(dmClass);
            Assert.IsNotNull(dmClass);
            Assert.IsNotNull(dmUniqueConstraintProperty.Property);
            Assert.IsFalse(dmUniqueConstraintProperty.Status.IsDeleted);
            Assert.IsFalse(dmUniqueConstraintProperty.Property.Status.IsDeleted);
            Assert.IsFalse(dmUniqueConstraintProperty.UniqueConstraint.Status.IsDeleted);
            // Act
            deleter.Delete();
            // Assert
            Assert.IsTrue(dmUniqueConstraintProperty.Status.IsDeleted);
            // Deleting the class must cascade to the constrained property, the constraint property
            // and the unique constraint.
            Assert.IsTrue(dmUniqueConstraintProperty.Property.Status.IsDeleted);
            Assert.IsTrue(dmUniqueConstraintProperty.UniqueConstraint.Status.IsDeleted);
        }
        /// <summary>
        /// Test for when deleting a class that has an unique constraint
        /// on a property
        /// </summary>
        [Test]
        public void Test_Accept_DeleteAll_ShouldMarkAllForDelete()
        {
            // Arrange
            var dmUniqueConstraintProperty = TestUtilsDMUniqueConstraintProperty.CreateUnsavedValidDMUniqueConstraintProperty();
            var dmClass = dmUniqueConstraintProperty.UniqueConstraint.Class;

            // No Add...ToBeDeleted or Mark... call is made in this test. DeleteAll is expected to
            // gather every lookup, relationship property and unique constraint from the class
            // itself. Delete, by contrast, only removes lookup properties that were added
            // explicitly.
            DMLookupListBusinessObject mockLookup1 = new DMLookupListBusinessObject{DMProperty = new DMProperty()};
            dmClass.DMLookupListBusinessObjects.Add(mockLookup1);

            DMLookupListBusinessObject mockLookup2 = new DMLookupListBusinessObject { DMProperty = new DMProperty() };
            dmClass.DMLookupListBusinessObjects.Add(mockLookup2);

            FakeDMRelationship dmRelationship1 = GetFakeRelationship();
            dmClass.RelationshipsDM.Add(dmRelationship1);
            // AddRelProp is called after the relationship has been added to dmClass, so that an
            // owner class, if one is set by the add, is there when the property is created.
            FakeDMRelationshipProperty fakeRelProp1 = AddRelProp(dmRelationship1);

            FakeDMRelationship dmRelationship2 = GetFakeRelationship();
            dmClass.RelationshipsDM.Add(dmRelationship2);
            FakeDMRelationshipProperty fakeRelProp2 = AddRelProp(dmRelationship2);
            

            Assert.IsFalse(mockLookup1.Status.IsDeleted);
            Assert.IsFalse(mockLookup1.DMProperty.Status.IsDeleted);
            Assert.IsFalse(mockLookup2.Status.IsDeleted);
            Assert.IsFalse(mockLookup2.DMProperty.Status.IsDeleted);
            Assert.AreEqual(2, dmClass.RelationshipsDM.Count);

            Assert.IsFalse(dmUniqueConstraintProperty.Status.IsDeleted);
            Assert.IsFalse(dmUniqueConstraintProperty.Property.Status.IsDeleted);
            Assert.IsFalse(dmUniqueConstraintProperty.UniqueConstraint.Status.IsDeleted);

            var deleter = new DMClassDeleter(dmClass);

            // Act
            deleter.DeleteAll();

            // Assert lookups and props
            Assert.IsTrue(mockLookup1.Status.IsDeleted);
            Assert.IsTrue(mockLookup1.DMProperty.Status.IsDeleted);
            Assert.IsTrue(mockLookup2.Status.IsDeleted);
            Assert.IsTrue(mockLookup2.DMProperty.Status.IsDeleted);
            // Assert fk real
            Assert.IsTrue(fakeRelProp1.Status.IsDeleted);
            Assert.IsTrue(fakeRelProp2.Status.IsDeleted);
            // Assert Constraint
            Assert.IsTrue(dmUniqueConstraintProperty.Status.IsDeleted);
            Assert.IsTrue(dmUniqueConstraintProperty.Property.Status.IsDeleted);
            Assert.IsTrue(dmUniqueConstraintProperty.UniqueConstraint.Status.IsDeleted);
        }

        /// <summary>
        /// Test the problem of trying to delete and get unique code errors
        /// </summary>
        [Test]
        public void Test_WhenDMPropHasUIProp_ShouldNotGiveError()
        {
            // Arrange
            var dmClass = TestUtilsDMClass.GetFactory()
                .WithMany<DMProperty>(@class => @class.Properties)
                .WithOutSingleRelationships().CreateValidBusinessObject();
            // WithMany makes sure Properties holds at least one item, so index 0 exists.
            var dmProperty = dmClass.Properties[0];
            // A UI property hangs off the DMProperty. DeleteAll must remove it too, together with
            // the property and the class.
            var uiProp = dmProperty.UIProps.CreateBusinessObject();

            Assert.IsFalse(dmClass.Status.IsDeleted);
            Assert.IsFalse(dmProperty.Status.IsDeleted);
            Assert.IsFalse(uiProp.Status.IsDeleted);

            var deleter = new DMClassDeleter(dmClass);

            // Act
            deleter.DeleteAll();

            // Assert
            Assert.IsTrue(dmClass.Status.IsDeleted);
            Assert.IsTrue(dmProperty.Status.IsDeleted);
            Assert.IsTrue(uiProp.Status.IsDeleted);
        }

        /// <summary>
        /// Test for constructor when called and initialised and accessed immediately
        /// </summary>
        [Test]
        public void Test_Construct_InheritanceRelationshipsToBeDeleted_ShouldBeListOfInheritanceRelationships()
        {
            //--------------- Set up test pack ------------------
            var classDM = TestUtilsDMClass.GetFactory().CreateDefaultBusinessObject();
            var resultObj = new DMClassDeleter(classDM);
            //--------------- Assert PreConditions  -------------
            
            //--------------- Execute Test ----------------------
            var inheritanceRelationshipsToBeDeleted = resultObj.InheritanceRelationshipsToBeDeleted; 
            //--------------- Test Result -----------------------
            Assert.IsNotNull(inheritanceRelationshipsToBeDeleted);
            // The list is non-null and usable straight after construction, with no Add or Mark
            // call needed first.
            Assert.IsInstanceOf<System.Collections.Generic.IList<DMInheritanceRelationship>>(inheritanceRelationshipsToBeDeleted);
        }
        
        /// <summary>
        /// Test InheritanceRelationshipsToBeDeleted when called and not initialised and accessed
        /// immediately returns an intialised collection.
        /// When called twice should return the same collection instance.
        /// </summary>
        [Test]
        public void Test_InheritanceRelationshipsToBeDeleted_WhenCalledTwice_ShouldReturnSameInstance()
        {
            //--------------- Set up test pack ------------------
            var classDM = TestUtilsDMClass.GetFactory().CreateDefaultBusinessObject();
            var resultObj = new DMClassDeleter(classDM);
            // Repeated reads must return the same list instance; otherwise items added through the
            // property would be lost.
            var inheritanceRelationshipsToBeDeleted1 = resultObj.InheritanceRelationshipsToBeDeleted;
            Assert.IsNotNull(inheritanceRelationshipsToBeDeleted1);
            //--------------- Assert PreConditions  -------------

            //--------------- Execute Test ----------------------
            var inheritanceRelationshipsToBeDeleted2 = resultObj.InheritanceRelationshipsToBeDeleted;
            //--------------- Test Result -----------------------
            Assert.AreSame(inheritanceRelationshipsToBeDeleted1,inheritanceRelationshipsToBeDeleted2);
        }
        
        /// <summary>
        /// Test AddInheritanceRelationshipsToBeDeleted when called and not initialised and accessed
        /// immediately
        /// The Property should return the item added within a collection
        /// </summary>
        [Test]
        public void Test_AddInheritanceRelationshipsToBeDeleted_ShouldAddTo_InheritanceRelationshipsToBeDelete()
        {
            //--------------- Set up test pack ------------------
            var classDM = TestUtilsDMClass.GetFactory().CreateDefaultBusinessObject();
            var resultObj = new DMClassDeleter(classDM);
            var dmRelationship = TestUtilsDMInheritanceRelationship.CreateUnsavedDefaultDMInheritanceRelationship();
            Assert.AreEqual(0,resultObj.InheritanceRelationshipsToBeDeleted.Count,"Should Be no items in ToBeDeleted List");
            //--------------- Assert PreConditions  -------------

            //--------------- Execute Test ----------------------
            resultObj.AddInheritanceRelationshipToBeDeleted(dmRelationship);
            //--------------- Test Result -----------------------
            Assert.AreEqual(1,resultObj.InheritanceRelationshipsToBeDeleted.Count,"Should Be no items in ToBeDeleted List");
            // ShouldContain comes from Habanero.Testability.Helpers and checks membership in the
            // list.
            resultObj.InheritanceRelationshipsToBeDeleted.ShouldContain(dmRelationship);
        }


        /// <summary>
        /// Test MarkAllSubClassInheritanceRelationshipsToBeDeleted when collection is empty
        /// </summary>
        [Test]
        public void Test_MarkAllSubClassInheritanceRelationshipsToBeDeleted_ShouldMarkAll()
        {
            //--------------- Set up test pack ------------------
            var classDM = TestUtilsDMClass.GetFactory().WithOutSingleRelationships().WithMany<DMInheritanceRelationship>(class1 => class1.SubClassRelationships, 3).CreateValidBusinessObject();
            // The factory is asked for 3 subclass relationships.
            var resultObj = new DMClassDeleter(classDM);
            Assert.AreEqual(0, resultObj.InheritanceRelationshipsToBeDeleted.Count, "Should Be no items in ToBeDeleted List");
            Assert.IsNotEmpty(classDM.SubClassRelationships, "Should have at least one sub class Relationship");
            //--------------- Assert PreConditions  -------------
            
            //--------------- Execute Test ----------------------
            resultObj.MarkAllSubClassInheritanceRelationshipsToBeDeleted();
            //--------------- Test Result -----------------------
            Assert.AreEqual(classDM.SubClassRelationships.Count,resultObj.InheritanceRelationshipsToBeDeleted.Count, "Should Be 3 items in ToBeDeleted List");
            // The count is compared with the class's actual SubClassRelationships rather than a
            // fixed 3, so it holds whatever the factory produced.
            resultObj.InheritanceRelationshipsToBeDeleted.ShouldContain(classDM.SubClassRelationships, "InheritanceRelationshipsToBeDeleted ShouldContain all the SubClasses Defined on the DMClass");
        }

        /// <summary>
        /// Test that an inheritance relationship with class b will also delete
        /// the inheritance relationship from the other class
        /// </summary>
        [Test]
        public void Test_DeleteAll_WhenHasInheritanceSubClass_ShouldDeleteSubClassInheritanceRelationship_FixBug1155()
        {
            // Arrange
            var dmClass = TestUtilsDMClass.GetFactory().WithOutSingleRelationships().WithMany<DMInheritanceRelationship>(class1 => class1.SubClassRelationships, 1).CreateValidBusinessObject();
            // There is exactly one subclass relationship, and DeleteAll must mark it deleted along
            // with the class.
            var dmInheritanceRelationship = dmClass.SubClassRelationships[0];
            Assert.IsNotEmpty(dmClass.SubClassRelationships, "Should have at least one sub class Relationship");
            Assert.IsFalse(dmClass.Status.IsDeleted);
            Assert.IsFalse(dmInheritanceRelationship.Status.IsDeleted);
            var classDeleter = new DMClassDeleter(dmClass);
            // act
            classDeleter.DeleteAll();
            // Assert
            Assert.IsTrue(dmClass.Status.IsDeleted);
            Assert.IsTrue(dmInheritanceRelationship.Status.IsDeleted);
        }

        /// <summary>
        /// Builds an IDMClass mock whose relationship and lookup collections are real in-memory
        /// fakes that start empty. Tests that use it can only check MarkForDelete by call
        /// expectations, because the mock has no real Status to inspect.
        /// </summary>
        private static IDMClass GetMockDMClass()
        {
            IDMClass dmClass = MockRepository.GenerateMock<IDMClass>();
            // Rhino Mocks returns the object given to Return on every call, so this one fake
            // collection is shared by each read of RelationshipsDM. Items a test adds through
            // dmClass.RelationshipsDM are therefore the same ones the deleter sees. Without this
            // stub, the generated mock would hand back null for the property.
            dmClass.Stub(@class => @class.RelationshipsDM).Return(
                new FakeBusinessObjectCollection<DMRelationship>());
            dmClass.Stub(@class => @class.DMLookupListBusinessObjects).Return(
                new FakeBusinessObjectCollection<DMLookupListBusinessObject>());
            return dmClass;
        }
    }
}
