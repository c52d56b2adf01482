/*
 * Tests DMRelationshipCreator, which builds a DMRelationship from an owner DMClass to a related
 * DMClass, along with its reverse relationship. Most tests get two unsaved classes with saved
 * object identities from a shared helper. Some then add a property named after the other class
 * plus "ID". They call SetupRelationship and check cardinality, names, delete actions and
 * relationship properties. Settings must come first: RelatedDMClass, MustCreateForeignKeyProp and
 * RelationshipCardinality are set before SetupRelationship, and the find and can-create queries
 * read what they leave. Later tests cover undoing through CancelCreatedProperties and
 * CancelAllEdits, the identity checks behind CanCreateForeignKey, and a stub subclass that exposes
 * CreateFKProperty.
 */
namespace FireStarterModeller.Test.Logic
{
    using System;
    using System.Collections.Generic;
    using BO;
    using FireStarterModeller.Logic;
    using Habanero.BO;
    using Habanero.Base;
    using Habanero.Testability;
    using Habanero.Util;
    using NUnit.Framework;
    using Test.BO;

    /// <summary>
    /// Each test builds its own classes, so no test depends on another's objects. Fixture and
    /// per-test setup run through TestUtilsLogic.
    /// </summary>
    [TestFixture]
    public class TestDMRelationshipCreator
    {
        /// <summary>
        /// Runs once before any test in the fixture. Shared environment setup lives in
        /// TestUtilsLogic.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        /// <summary>
        /// Runs before every test so each one starts from the same environment that TestUtilsLogic
        /// sets up.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        /// <summary>
        /// Empty on purpose. Tests rely on the per-test SetupTest reset rather than cleaning up
        /// after themselves.
        /// </summary>
        [TearDown]
        public virtual void TearDownTest()
        {
        }

        /// <summary>
        /// The constructor alone must create a relationship whose ClassDM is the owner passed in.
        /// No related class is needed yet.
        /// </summary>
        [Test]
        public void Test_Construct()
        {
            //---------------Set up test pack-------------------
            var ownerClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            //---------------Execute Test ----------------------
            var creator = new DMRelationshipCreator(ownerClass);
            //---------------Test Result -----------------------
            Assert.IsNotNull(creator);
            // AreSame checks reference identity, so the creator must hold the very DMClass
            // instance it was given, not a copy.
            Assert.AreSame(ownerClass, creator.Relationship.ClassDM);
        }

        /// <summary>
        /// A null owner must be rejected at construction time, before any relationship exists.
        /// </summary>
        [Test]
        public void Test_Construct_WhenOwnerClassNull_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            try
            {
                // If the constructor returns normally, the next line fails the test. The catch
                // below only accepts ArgumentNullException, so any other exception type also
                // fails.
                new DMRelationshipCreator(null);
                Assert.Fail("expected ArgumentNullException");
            }
                //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                // The message check matches the standard .NET ArgumentNullException text. The
                // ParamName check ties the error to the constructor parameter called ownerClass.
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("ownerClass", ex.ParamName);
            }
        }

        /// <summary>
        /// Assigning RelatedDMClass should flow through to the reverse relationship. That reverse
        /// relationship is owned by the related class.
        /// </summary>
        [Test]
        public void Test_SetRelatedClass_ShouldSetUpsRelationshipsRelatedClass()
        {
            //---------------Set up test pack-------------------
            var owner = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            // Both classes come from the default factory. Only their roles as owner and related
            // differ in this test.
            var related = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            // The creator is built before RelatedDMClass is set, so the property setter itself
            // must update the existing reverse relationship.
            var creator = new DMRelationshipCreator(owner);
            //---------------Execute Test ----------------------
            creator.RelatedDMClass = related;
            //---------------Test Result -----------------------
            Assert.AreSame(related, creator.Relationship.ReverseRelationship.ClassDM);
        }

        /// <summary>
        /// Setting RelatedDMClass to null must be accepted. The reverse relationship is then left
        /// without a ClassDM instead of throwing.
        /// </summary>
        [Test]
        public void Test_SetRelatedClass_Null_ShouldSetUpsRelationshipsRelatedClass()
        {
            //---------------Set up test pack-------------------
            var owner = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            // The object initializer runs the RelatedDMClass setter right after the constructor.
            // This is the same order as constructing and then assigning.
            var creator = new DMRelationshipCreator(owner) { RelatedDMClass = null };
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsNull(creator.Relationship.ReverseRelationship.ClassDM);
        }

        /// <summary>
        /// With no property on the related class named for the owner, the foreign-key search must
        /// come back empty.
        /// </summary>
        [Test]
        public void Test_FindRelatedForeignKeyProp_WhenDoesNotHave_ShouldReturnNull()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // The helper gives each class one property, which comes from its saved object
            // identity.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            // This confirms the related class has only its identity property. So the only
            // candidate the search could find is that property.
            Assert.AreEqual(1, relatedClass.Properties.Count);
            var relatedProperty = relatedClass.Properties[0];
            // The sole property must not be named owner ClassNameBO plus "ID". That guarantees the
            // search has nothing to match.
            Assert.AreNotEqual(ownerClass.ClassNameBO + "ID", relatedProperty.PropertyName);
            Assert.IsNotNull(creator);
            //---------------Execute Test ----------------------
            var foreignKeyProp = creator.FindRelatedForeignKeyProp();
            //---------------Test Result -----------------------
            Assert.IsNull(foreignKeyProp);
        }

        /// <summary>
        /// Adding a property named owner ClassNameBO plus "ID" to the related class is the basic
        /// pattern FindRelatedForeignKeyProp must recognise.
        /// </summary>
        [Test]
        public void Test_FindRelatedForeignKeyProp_WhenDoesHave_ShouldReturnFKProp()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);

            // Passing relatedClass adds the new property to that class's Properties, as the count
            // of 2 below shows.
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(relatedClass);
            // Example: if the owner's ClassNameBO is "Customer", the related class gains a
            // property "CustomerID". That is the name the search should match.
            foreignKeyProp.PropertyName = ownerClass.ClassNameBO + "ID";
            Assert.AreEqual(2, relatedClass.Properties.Count);
            Assert.AreEqual(ownerClass.ClassNameBO + "ID", foreignKeyProp.PropertyName);
            Assert.IsNotNull(creator);
            //---------------Execute Test ----------------------

            var result = creator.FindRelatedForeignKeyProp();
            //---------------Test Result -----------------------
            Assert.IsNotNull(result);
            // The result must be the same instance that was added, not a new or copied property.
            Assert.AreSame(foreignKeyProp, result);
        }

        /// <summary>
        /// The search must also match a related property whose name equals the owner's identity
        /// property name, even when that name is not ClassNameBO plus "ID".
        /// </summary>
        [Test]
        public void Test_FindRelatedForeignKeyProp_WhenOwnerIDPropNameMatchesPropInRelatedClass_ShouldReturnFKProp_BUG269()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);

            // The owner's identity property is the first and only property in its ObjectIdentity,
            // as the helper creates it.
            var ownerIdProp = ownerClass.ObjectIdentity.Properties[0];
            // Renaming the identity property to a random string moves it away from the ClassNameBO
            // plus "ID" pattern. A match can then only come from the identity-name rule.
            ownerIdProp.PropertyName = TestUtilsShared.GetRandomString();
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(relatedClass);
            // The related property copies whatever random name the owner's identity property now
            // has. This is the only link the search can use here.
            foreignKeyProp.PropertyName = ownerIdProp.PropertyName;
            Assert.AreEqual(2, relatedClass.Properties.Count);
            Assert.AreEqual(ownerIdProp.PropertyName, foreignKeyProp.PropertyName);
            Assert.IsNotNull(creator);
            //---------------Execute Test ----------------------
            var result = creator.FindRelatedForeignKeyProp();
            //---------------Test Result -----------------------
            Assert.IsNotNull(result);
            // Finding this exact instance shows the identity-name rule is used alongside, or
            // instead of, the ClassNameBO plus "ID" rule.
            Assert.AreSame(foreignKeyProp, result);
        }

        /// <summary>
        /// Without a related class there is nowhere to search. The method must return null rather
        /// than throw.
        /// </summary>
        [Test]
        public void Test_FindRelatedForeignKeyProp_WhenRelatedClassNull_ShouldReturnNull()
        {
            //---------------Set up test pack-------------------
            var ownerClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // Only the owner gets an identity here. No related class is ever assigned to the
            // creator.
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            // RelatedDMClass is never set, so Relationship.RelatedClass stays null. The
            // verification line below checks this.
            var creator = new DMRelationshipCreator(ownerClass);
            //---------------Test Setup Verification----------------
            Assert.IsNull(creator.Relationship.RelatedClass);
            //---------------Execute Test ----------------------
            var foreignKeyProp = creator.FindRelatedForeignKeyProp();
            //---------------Test Result -----------------------
            Assert.IsNull(foreignKeyProp);
        }

        /// <summary>
        /// Despite its name, this test asserts that CanFindForeignKey is true once the related
        /// class holds an owner ClassNameBO plus "ID" property.
        /// </summary>
        [Test]
        public void Test_CanFindForeignKey_WhenDoesHave_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // The two classes come from the shared helper. The extra property below is the only
            // change from a fresh pair.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(relatedClass);
            // This name matches the pattern FindRelatedForeignKeyProp looks for on the related
            // class.
            foreignKeyProp.PropertyName = ownerClass.ClassNameBO + "ID";
            Assert.AreEqual(2, relatedClass.Properties.Count);
            Assert.AreEqual(ownerClass.ClassNameBO + "ID", foreignKeyProp.PropertyName);
           
            Assert.IsNotNull(creator);
            //---------------Execute Test ----------------------
            bool canFind = creator.CanFindForeignKey;
            //---------------Test Result -----------------------
            Assert.IsTrue(canFind);
        }

        /// <summary>
        /// Same setup as the previous test. CanFindForeignKey must report true when the related
        /// side holds the owner-named property.
        /// </summary>
        [Test]
        public void Test_CanFindForeignKey_WhenDoesHave_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Same two-class helper setup. It is then given a related-side foreign key.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(relatedClass);
            // Owner ClassNameBO plus "ID" on the related class makes the foreign key findable from
            // the related side.
            foreignKeyProp.PropertyName = ownerClass.ClassNameBO + "ID";
            Assert.AreEqual(2, relatedClass.Properties.Count);
            Assert.AreEqual(ownerClass.ClassNameBO + "ID", foreignKeyProp.PropertyName);
            Assert.IsNotNull(creator);
            //---------------Execute Test ----------------------
            var result = creator.CanFindForeignKey;
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        /// <summary>
        /// CanFindForeignKey must also be true when the foreign key sits on the owner class, named
        /// after the related class.
        /// </summary>
        [Test]
        public void Test_CanFindForeignKey_WhenHasHaveOwner_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            // The new property is added to ownerClass, not relatedClass. So only the owner-side
            // search, FindOwnerForeignKeyProp, can find it.
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            // Example: a related class named "Order" gives an owner property "OrderID".
            foreignKeyProp.PropertyName = relatedClass.ClassNameBO + "ID";
            // The owner now has its identity property plus the new one, for a count of 2.
            Assert.AreEqual(2, ownerClass.Properties.Count);
            Assert.AreEqual(relatedClass.ClassNameBO + "ID", foreignKeyProp.PropertyName);
            Assert.IsNotNull(creator);
            //---------------Execute Test ----------------------
            var result = creator.CanFindForeignKey;
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        /// <summary>
        /// A foreign key on the related class means one owner points to many related objects. The
        /// forward side becomes Multiple with a plural name, and the reverse becomes Single with a
        /// singular name.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenFindForeignKeyProp_ShouldSetupRelationshipNameAndCardinality()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Shared helper pair. The related class gets the owner-named key next.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(relatedClass);
            // This names the property owner ClassNameBO plus "ID" on the related class, the
            // related-side pattern.
            foreignKeyProp.PropertyName = ownerClass.ClassNameBO + "ID";
            // The search is run before setup. This confirms the precondition: the property is
            // there to be found and has not yet been claimed by a relationship.
            var relatedProperty = creator.FindRelatedForeignKeyProp();
            Assert.IsNotNull(relatedProperty);
            Assert.AreSame(foreignKeyProp, relatedProperty);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            Assert.AreEqual(Cardinality.Multiple, creator.Relationship.Cardinality);
            // Pluralize turns the related class name into the forward name, so "Order" would
            // become "Orders", for example.
            Assert.AreEqual(relatedClass.ClassNameBO.Pluralize(), creator.Relationship.RelationshipName);
            Assert.AreEqual(Cardinality.Single, creator.Relationship.ReverseRelationship.Cardinality);
            // The reverse side is named with the singular of the owner class name, matching its
            // Single cardinality.
            Assert.AreEqual(ownerClass.ClassNameBO.Singularize(), creator.Relationship.ReverseRelationship.RelationshipName);
        }

        /// <summary>
        /// Once SetupRelationship has used a property as a foreign key, a later search must skip
        /// it. This stops a second relationship from claiming it.
        /// </summary>
        [Test]
        public void Test_FindForeignKey_WhenAlreadyHasRelationshipForFKProp_ShouldReturnNull()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Two-class helper. The related class is about to get an owner-named key.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            DMProperty relatedPropCreated = TestUtilsDMProperty.CreateUnsavedValidDMProperty(relatedClass);
            // The owner-named property on the related class is the candidate SetupRelationship
            // will claim.
            relatedPropCreated.PropertyName = ownerClass.ClassNameBO + "ID";
            // The property starts with no links, so it is still free to be found.
            Assert.AreEqual(0, relatedPropCreated.RelationshipProperties.Count);
            creator.SetupRelationship();
            // SetupRelationship adds exactly one relationship property that refers to this
            // DMProperty. This is what the search below must now ignore.
            Assert.AreEqual(1, relatedPropCreated.RelationshipProperties.Count);
            //---------------Execute Test ----------------------
            DMProperty relatedPropFound = creator.FindRelatedForeignKeyProp();
            //---------------Test Result -----------------------
            Assert.IsNull(relatedPropFound);
        }

        /// <summary>
        /// Related-side foreign key: the relationship property must pair the owner's identity
        /// property, as owner, with the found foreign key, as related.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenFindForeignKeyProp_ShouldSetupRelationshipRelatedProps()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. The related class then receives a property named owner ClassNameBO plus
            // "ID".
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);

            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(relatedClass);
            // The related-side name pattern again, so SetupRelationship can use an existing key
            // instead of creating one.
            foreignKeyProp.PropertyName = ownerClass.ClassNameBO + "ID";
            var relatedProperty = creator.FindRelatedForeignKeyProp();
            Assert.IsNotNull(relatedProperty);
            // The found property is the one just added. No other property on the related class
            // matches.
            Assert.AreSame(foreignKeyProp, relatedProperty);
            //---------------Assert Precondition----------------
            Assert.IsFalse(creator.MustCreateForeignKeyProp);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            Assert.AreEqual(1, creator.Relationship.RelationshipProperties.Count);
            // Exactly one relationship property is expected, because the owner identity has a
            // single property.
            var relationshipProperty = creator.Relationship.RelationshipProperties[0];
            Assert.AreSame(foreignKeyProp, relationshipProperty.RelatedProperty);
            // The owner side of the link is the first property of the owner's ObjectIdentity, the
            // single-column primary key.
            Assert.AreSame(ownerClass.ObjectIdentity.Properties[0], relationshipProperty.OwnerProperty);
        }

        /// <summary>
        /// With no foreign key found and MustCreateForeignKeyProp false, setup still sets
        /// cardinality and names but leaves both sides without relationship properties.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenNoForeignKey_MustCreateFKFalse_ShouldNotCreateRelationshipProps()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Fresh helper pair with no foreign key on either class.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            // The search runs before cardinality is set. It returns null because neither class has
            // a matching property.
            var foreignKeyProp = creator.FindRelatedForeignKeyProp();
            // OneToMany here gives a forward Cardinality of Single and a reverse of Multiple, as
            // the asserts below show.
            creator.RelationshipCardinality = RelationshipCardinality.OneToMany;
            //---------------Assert Precondition----------------
            Assert.IsNull(foreignKeyProp);
            // MustCreateForeignKeyProp was never set in this test and reads false, so setup is not
            // asked to create a key.
            Assert.IsFalse(creator.MustCreateForeignKeyProp);
            Assert.AreEqual(RelationshipCardinality.OneToMany, creator.RelationshipCardinality);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            Assert.AreEqual(0, creator.Relationship.RelationshipProperties.Count);
            Assert.AreEqual(Cardinality.Single, creator.Relationship.Cardinality);
            // Names must be filled in even without a foreign key, so the relationship is still
            // usable as a named pair.
            Assert.IsNotNull(creator.Relationship.RelationshipName);
            Assert.AreEqual(0, creator.Relationship.RelationshipProperties.Count);
            Assert.AreEqual(Cardinality.Multiple, creator.Relationship.ReverseRelationship.Cardinality);
            Assert.IsNotNull(creator.Relationship.ReverseRelationship.RelationshipName);
            // The cast to DMRelationship gives access to its RelationshipProperties collection.
            // The reverse side must be empty as well.
            Assert.AreEqual(0, ((DMRelationship) creator.Relationship.ReverseRelationship).RelationshipProperties.Count);
        }

        /// <summary>
        /// The owner-side search looks for a property on the owner named related ClassNameBO plus
        /// "ID". None exists in a fresh pair.
        /// </summary>
        [Test]
        public void Test_FindOwnerForeignKeyProp_WhenDoesNotHave_ShouldReturnNull()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Shared helper pair with only identity properties.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            // The owner has just its identity property, the only candidate the owner-side search
            // could return.
            Assert.AreEqual(1, ownerClass.Properties.Count);
            var firstProperty = ownerClass.Properties[0];
            // The identity property's name differs from the related-class pattern, so nothing can
            // match.
            Assert.AreNotEqual(relatedClass.ClassNameBO + "ID", firstProperty.PropertyName);
            Assert.IsNotNull(creator);
            //---------------Execute Test ----------------------
            var result = creator.FindOwnerForeignKeyProp();
            //---------------Test Result -----------------------
            Assert.IsNull(result);
        }

        /// <summary>
        /// Adding a related ClassNameBO plus "ID" property to the owner is the pattern
        /// FindOwnerForeignKeyProp must recognise.
        /// </summary>
        [Test]
        public void Test_FindOwnerForeignKeyProp_WhenDoesHave_ShouldReturnFKProp()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. An owner-side key is added next.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);

            // The property is created on ownerClass, the side this search inspects.
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            // Named after the related class: related ClassNameBO plus "ID".
            foreignKeyProp.PropertyName = relatedClass.ClassNameBO + "ID";
            Assert.AreEqual(2, ownerClass.Properties.Count);
            Assert.AreEqual(relatedClass.ClassNameBO + "ID", foreignKeyProp.PropertyName);
            Assert.IsNotNull(creator);
            //---------------Execute Test ----------------------
            var result = creator.FindOwnerForeignKeyProp();
            //---------------Test Result -----------------------
            Assert.IsNotNull(result);
            // Reference identity shows the search returns the existing property rather than
            // building a new one.
            Assert.AreSame(foreignKeyProp, result);
        }

        /// <summary>
        /// As with the related-side search, having no related class must lead to a null result
        /// rather than an exception.
        /// </summary>
        [Test]
        public void Test_FindOwnerForeignKeyProp_WhenRelatedClassNull_ShouldReturnNull()
        {
            //---------------Set up test pack-------------------
            var ownerClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // Only the owner gets an identity. The creator below never receives a related class.
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            var creator = new DMRelationshipCreator(ownerClass);
            //---------------Test Setup Verification----------------
            Assert.IsNull(creator.Relationship.RelatedClass);
            //---------------Execute Test ----------------------
            var foreignKeyProp = creator.FindOwnerForeignKeyProp();
            //---------------Test Result -----------------------
            Assert.IsNull(foreignKeyProp);
        }

        /// <summary>
        /// With the foreign key on the owner, the forward side is Single with a singular name. The
        /// reverse side is Multiple with the plural owner name.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenFindOwnerForeignKeyPropTrue_ShouldSetupRelationshipNameAndCardinality()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Two-class helper. The owner will hold the key.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            // The owner-side name pattern is related ClassNameBO plus "ID".
            foreignKeyProp.PropertyName = relatedClass.ClassNameBO + "ID";
            var ownerProperty = creator.FindOwnerForeignKeyProp();
            Assert.IsNotNull(ownerProperty);
            Assert.AreSame(foreignKeyProp, ownerProperty);
            //---------------Assert Precondition----------------
            Assert.IsNull(creator.FindRelatedForeignKeyProp());

            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            Assert.AreEqual(Cardinality.Single, creator.Relationship.Cardinality);
            // Singularize applied to the related class name gives the forward name, for example
            // "Order" stays "Order".
            Assert.AreEqual(relatedClass.ClassNameBO.Singularize(), creator.Relationship.RelationshipName);
            var reverse = creator.Relationship.ReverseRelationship;
            Assert.AreEqual(Cardinality.Multiple, reverse.Cardinality);
            // The reverse name is the plural of the owner class name, matching its Multiple
            // cardinality.
            Assert.AreEqual(ownerClass.ClassNameBO.Pluralize(), reverse.RelationshipName);
        }

        /// <summary>
        /// Owner-side foreign key: the roles flip from the related-side case. The owner property is
        /// the key, and the related property is the related class's identity.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenFindOwnerForeignKeyPropTrue_ShouldSetupRelationshipRelatedProps()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. The owner gets a related-named key.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);

            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            // The owner-side pattern, so SetupRelationship uses this existing property.
            foreignKeyProp.PropertyName = relatedClass.ClassNameBO + "ID";
            var ownerProperty = creator.FindOwnerForeignKeyProp();
            Assert.IsNotNull(ownerProperty);
            Assert.AreSame(foreignKeyProp, ownerProperty);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            Assert.AreEqual(1, creator.Relationship.RelationshipProperties.Count);
            var relationshipProperty = creator.Relationship.RelationshipProperties[0];
            // The related side of the link is the related class's single identity property.
            Assert.AreSame(relatedClass.ObjectIdentity.Properties[0], relationshipProperty.RelatedProperty);
            // The owner side of the link is the existing foreign-key property, not a newly created
            // one.
            Assert.AreSame(foreignKeyProp, relationshipProperty.OwnerProperty);
        }

        /// <summary>
        /// ManyToMany with no key on either class and no request to create one: cardinality and
        /// names are still set, but no relationship properties are made.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenNoForeignKeyOnEitherClass_ShouldNotCreateRelationshipProps()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Fresh helper pair. No foreign key is present.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            // MustCreateForeignKeyProp is set to false explicitly, so setup must not make a
            // property even though one could be created.
            creator.MustCreateForeignKeyProp = false;
            creator.RelationshipCardinality = RelationshipCardinality.ManyToMany;
            //---------------Assert Precondition----------------
            Assert.IsFalse(creator.CanFindForeignKey);
            // CanCreateForeignKey is true because a key could be made. The test shows that ability
            // alone does not make setup create one.
            Assert.IsTrue(creator.CanCreateForeignKey);
            Assert.IsFalse(creator.MustCreateForeignKeyProp);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            Assert.AreEqual(0, creator.Relationship.RelationshipProperties.Count);
            // ManyToMany gives the forward side Multiple and the reverse side Single, the same
            // mapping as a related-side foreign key.
            AssertCardinalityMultiple(creator);
            Assert.IsNotNull(creator.Relationship.RelationshipName);
            Assert.AreEqual(Cardinality.Single, creator.Relationship.ReverseRelationship.Cardinality);
            Assert.IsNotNull(creator.Relationship.ReverseRelationship.RelationshipName);
        }

        /// <summary>
        /// OneToOne with no key and no creation: both sides are Single. Each is named with the
        /// other class's plain ClassNameBO.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenNoForeignKeyOnEitherClass_OneToOne_ShouldCreateRelationship()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair with no key on either side.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            creator.MustCreateForeignKeyProp = false;
            // OneToOne is the only setting here that makes both directions Single.
            creator.RelationshipCardinality = RelationshipCardinality.OneToOne;
            //---------------Assert Precondition----------------
            Assert.IsFalse(creator.CanFindForeignKey);
            Assert.IsTrue(creator.CanCreateForeignKey);
            Assert.IsFalse(creator.MustCreateForeignKeyProp);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            var relationship = creator.Relationship;
            AssertCardinalitySingle(relationship);
            Assert.IsNotNull(relationship.RelationshipName);
            // The name equals ClassNameBO unchanged. Singularize is not in the expectation, unlike
            // the OneToOne test that creates a key.
            Assert.AreEqual(relatedClass.ClassNameBO, relationship.RelationshipName);
            var reverseRelationship = relationship.ReverseRelationship;
            AssertCardinalitySingle(reverseRelationship);
            Assert.IsNotNull(reverseRelationship.RelationshipName);
            // The reverse name is the owner's plain ClassNameBO.
            Assert.AreEqual(ownerClass.ClassNameBO, reverseRelationship.RelationshipName);
        }

        /// <summary>
        /// MustCreateForeignKeyProp is a plain settable flag. Setting it true after false must read
        /// back true.
        /// </summary>
        [Test]
        public void Test_SetCreateForeignKeyProp()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. The flag is toggled below.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            // Starting from false makes the later change to true observable.
            creator.MustCreateForeignKeyProp = false;
            Assert.IsFalse(creator.MustCreateForeignKeyProp);
            //---------------Execute Test ----------------------
            creator.MustCreateForeignKeyProp = true;
            //---------------Test Result -----------------------
            Assert.IsTrue(creator.MustCreateForeignKeyProp);

        }

        /// <summary>
        /// RelationshipCardinality is settable. The precondition shows its default is not
        /// ManyToMany, so the assignment is seen to take effect.
        /// </summary>
        [Test]
        public void Test_SetCardinality()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. Only the cardinality property is checked.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            creator.MustCreateForeignKeyProp = false;
            Assert.AreNotEqual(RelationshipCardinality.ManyToMany, creator.RelationshipCardinality);
            //---------------Execute Test ----------------------
            creator.RelationshipCardinality = RelationshipCardinality.ManyToMany;
            //---------------Test Result -----------------------
            Assert.AreEqual(RelationshipCardinality.ManyToMany, creator.RelationshipCardinality);
        }

        /// <summary>
        /// ManyToMany with MustCreateForeignKeyProp true and no existing key: setup must create a
        /// property on the related class. That property is linked to the owner's identity.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenNoFKOnEitherClass_WhenMustCreateFK_WhenManyToMany_ShouldCreatePropAndRelationshipProp()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair with no existing foreign key.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            creator.MustCreateForeignKeyProp = true;
            creator.RelationshipCardinality = RelationshipCardinality.ManyToMany;
            Assert.IsNull(creator.FindOwnerForeignKeyProp());
            Assert.IsNull(creator.FindRelatedForeignKeyProp());
            Assert.IsTrue(creator.MustCreateForeignKeyProp);
            // The owner identity is a Guid, so the created key should get the same type.
            Assert.AreEqual("System.Guid", ownerClass.ObjectIdentity.Properties[0].PropertyTypeString);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            var relationshipProps = creator.Relationship.RelationshipProperties;
            // One relationship property is created, for the single-column owner identity.
            Assert.AreEqual(1, relationshipProps.Count);
            AssertCardinalityMultiple(creator);
            Assert.AreEqual(relatedClass.ClassNameBO.Pluralize(), creator.Relationship.RelationshipName);

            // IDMRelationship is the declared type of ReverseRelationship. Cardinality and
            // RelationshipName are read through that interface.
            IDMRelationship reverseRelationship = creator.Relationship.ReverseRelationship;
            Assert.AreEqual(Cardinality.Single, creator.Relationship.ReverseRelationship.Cardinality);
            Assert.AreEqual(ownerClass.ClassNameBO.Singularize(), reverseRelationship.RelationshipName);
            
            // The created property is on the related side of the link, which places it in the
            // related class.
            IDMProperty createdProp = relationshipProps[0].RelatedProperty;
            // The created property name follows owner ClassNameBO plus "ID". Example: owner
            // "Customer" gives "CustomerID".
            Assert.AreEqual(ownerClass.ClassNameBO + "ID", createdProp.PropertyName);
            DMProperty ownerClassIDProp = ownerClass.ObjectIdentity.Properties[0];
            // PropertyType is copied from the owner's identity, so the key and the identity hold
            // the same kind of value.
            Assert.AreEqual(ownerClassIDProp.PropertyType, createdProp.PropertyType);
        }

        /// <summary>
        /// OneToOne with key creation: both sides Single. The key is created on the related class
        /// and left unsaved.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenNoFKOnEitherClass_WhenMustCreateFK_WhenOneToOne_ShouldCreatePropAndRelationshipProp()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Unlike the shared helper, this one also saves both classes. The new property's IsNew
            // flag then stands apart from already-persisted classes.
            CreateTwoSavedBOs(out ownerClass, out relatedClass);
            // The object initializer assigns the related class before the braces block below sets
            // the other options.
            var creator = new DMRelationshipCreator(ownerClass) { RelatedDMClass = relatedClass };
            {
                // This plain block scope only groups the two settings. They still run before
                // SetupRelationship.
                creator.MustCreateForeignKeyProp = true;
                creator.RelationshipCardinality = RelationshipCardinality.OneToOne;
            }
            Assert.IsNull(creator.FindOwnerForeignKeyProp());
            Assert.IsNull(creator.FindRelatedForeignKeyProp());
            Assert.IsTrue(creator.MustCreateForeignKeyProp);
            var ownerIDProp = ownerClass.ObjectIdentity.Properties[0];
            // The owner identity is a Guid, so the new key should be a Guid too.
            Assert.AreEqual("System.Guid", ownerIDProp.PropertyTypeString);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            var firstRelationship = creator.Relationship;
            AssertCardinalitySingle(firstRelationship);
            // Singularize is applied to the related name for the forward side.
            Assert.AreEqual(relatedClass.ClassNameBO.Singularize(), creator.Relationship.RelationshipName);

            var reverseRelationship = firstRelationship.ReverseRelationship;
            AssertCardinalitySingle(reverseRelationship);
            Assert.AreEqual(ownerClass.ClassNameBO.Singularize(), reverseRelationship.RelationshipName);
            var relationshipProps = creator.Relationship.RelationshipProperties;
            Assert.AreEqual(1, relationshipProps.Count);
            // RelatedProperty is the newly made foreign key in the related class.
            var createdProp = relationshipProps[0].RelatedProperty;
            Assert.AreEqual(ownerClass.ClassNameBO + "ID", createdProp.PropertyName);
            // The cast to IBusinessObject exposes Status. IsNew true means the created property
            // has not been saved.
            Assert.IsTrue(((IBusinessObject) createdProp).Status.IsNew);
            // The owner side of the link is the owner's identity property, compared by name.
            Assert.AreEqual(ownerIDProp.PropertyName, relationshipProps[0].OwnerProperty.PropertyName);
            var ownerClassIDProp = ownerIDProp;
            Assert.AreEqual(ownerClassIDProp.PropertyType, createdProp.PropertyType);
        }

        /// <summary>
        /// OneToOne with a created key must also add a unique constraint on the related class. That
        /// constraint keeps the key to one row per owner.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenNoFKs_AndMustCreateFK_AndOneToOne_ShouldSetCreatedPropAsUC()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Saved classes again, so the unique constraint added by setup is the only one
            // present.
            CreateTwoSavedBOs(out ownerClass, out relatedClass);
            // Related class assigned through the initializer, as in the previous test.
            var creator = new DMRelationshipCreator(ownerClass){ RelatedDMClass = relatedClass };
            {
                creator.MustCreateForeignKeyProp = true;
                creator.RelationshipCardinality = RelationshipCardinality.OneToOne;
            }
            Assert.IsNull(creator.FindOwnerForeignKeyProp());
            Assert.IsNull(creator.FindRelatedForeignKeyProp());
            Assert.IsTrue(creator.MustCreateForeignKeyProp);
            var ownerIDProp = ownerClass.ObjectIdentity.Properties[0];
            Assert.AreEqual("System.Guid", ownerIDProp.PropertyTypeString);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            var relationshipProps = creator.Relationship.RelationshipProperties;
            var relationshipProp = relationshipProps[0];
            var createdProp = relationshipProp.RelatedProperty;
            // Exactly one unique constraint exists on the related class after setup, the one made
            // for the new key.
            Assert.AreEqual(1, relatedClass.UniqueConstraints.Count);
            var uniqueConstraint = relatedClass.UniqueConstraints[0];
            // The constraint is named after the created property's name.
            Assert.AreEqual(createdProp.PropertyName, uniqueConstraint.UniqueConstraintName);
            // IsPartOfSingleUniqueConstraint must be true for the created property, showing it is
            // covered by that one-property constraint.
            Assert.IsTrue(createdProp.IsPartOfSingleUniqueConstraint);
        }

        /// <summary>
        /// Like CreateCreatorWithTwoClasses, but it saves both classes and creates no creator.
        /// Tests can then build the creator themselves.
        /// </summary>
        private static void CreateTwoSavedBOs(out DMClass ownerClass, out DMClass relatedClass)
        {
            ownerClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // The identity info must exist before Save. It is created right after each class.
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            relatedClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(relatedClass);
            // Both saves come after both identities exist, so neither class is saved without one.
            ownerClass.Save();
            relatedClass.Save();
        }

        /// <summary>
        /// CancelCreatedProperties must undo what setup created, such as names, links and the new
        /// key. It must keep unrelated edits, such as a changed MappedTableName.
        /// </summary>
        [Test]
        public void Test_CancelCreatedProps_WhenCreatedRelatedFK_ShouldRemoveCreatedPropsAndShouldNotCancelEditsOnClass()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. No key exists, so setup will create one.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            creator.MustCreateForeignKeyProp = true;
            creator.RelationshipCardinality = RelationshipCardinality.ManyToMany;
            // With creation enabled and ManyToMany, setup adds a key to the related class, which
            // brings its property count to 2.
            creator.SetupRelationship();
            BusinessObjectCollection<DMRelationshipProperty> relationshipProps = creator.Relationship.RelationshipProperties;
            // The reverse relationship is kept in a local variable, so its state can still be
            // checked after the cancel.
            var relationship = (DMRelationship) creator.Relationship.ReverseRelationship;
            // This edit is made outside the creator. It must survive the cancel, which shows the
            // cancel is narrower than a full class rollback.
            relatedClass.MappedTableName = "NewName";
            Assert.AreEqual(1, relationshipProps.Count);
            Assert.AreEqual(ownerClass.ClassNameBO.Singularize(), relationship.RelationshipName);
            Assert.AreEqual(2, relatedClass.Properties.Count);
            Assert.AreEqual("NewName", relatedClass.MappedTableName);

            //---------------Execute Test ----------------------
            creator.CancelCreatedProperties();
            //---------------Test Result -----------------------
            Assert.IsNull(creator.Relationship.RelationshipName);
            // The reverse side's name is cleared too, not just the forward one.
            Assert.IsNull(relationship.RelationshipName);
            Assert.AreEqual(0, creator.Relationship.RelationshipProperties.Count);
            Assert.AreEqual(0, relationship.RelationshipProperties.Count);
            // The related class is back to one property, its identity. The created key is removed.
            Assert.AreEqual(1, relatedClass.Properties.Count);
            // The mapped table name keeps the value set before the cancel.
            Assert.AreEqual("NewName", relatedClass.MappedTableName);
        }

        /// <summary>
        /// When setup used an existing saved key rather than creating one, the cancel must only
        /// unlink it. The property itself stays and is not deleted.
        /// </summary>
        [Test]
        public void Test_CancelCreatedProps_WhenCreatedRelatedFK_ShouldRemoveRelatedPropsAndShouldNotRemoveRelatedClassProps()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. An owner-named key is added to the related class below.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            var relatedProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(relatedClass);
            relatedProp.PropertyName = ownerClass.ClassNameBO + "ID";
            // The found property is the existing key, stored under the name ownerBOID.
            DMProperty ownerBOID = creator.FindRelatedForeignKeyProp();
            // Saving makes the key a persisted property, so IsNew is false and the cancel cannot
            // treat it as something setup created.
            ownerBOID.Save();
            Assert.AreEqual(0, ownerBOID.RelationshipProperties.Count);
            creator.SetupRelationship();
            Assert.IsNotNull(ownerBOID);
            Assert.AreEqual(1, creator.Relationship.RelationshipProperties.Count);
            Assert.IsFalse(ownerBOID.Status.IsDeleted);
            Assert.AreEqual(2, relatedClass.Properties.Count);
            // After setup, the saved key has one relationship property pointing at it.
            Assert.AreEqual(1, ownerBOID.RelationshipProperties.Count);
            Assert.IsFalse(ownerBOID.Status.IsNew);
            //---------------Execute Test ----------------------
            creator.CancelCreatedProperties();
            //---------------Test Result -----------------------
            Assert.IsNull(creator.Relationship.RelationshipName);
            Assert.AreEqual(0, creator.Relationship.RelationshipProperties.Count);
            Assert.IsFalse(ownerBOID.Status.IsDeleted);
            // The related class still has two properties. The existing key was not removed.
            Assert.AreEqual(2, relatedClass.Properties.Count);
            // The key's only link is removed, so it could be found by a later search again.
            Assert.AreEqual(0, ownerBOID.RelationshipProperties.Count);
        }

        /// <summary>
        /// Owner-side version of the previous test: a saved owner-side key is unlinked by the
        /// cancel but not deleted.
        /// </summary>
        [Test]
        public void Test_CancelCreatedProps_WhenFKPropOn()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. The owner will get a related-named key.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            foreignKeyProp.PropertyName = relatedClass.ClassNameBO + "ID";
            // The found property is the owner-side key. The local is named relatedProp but sits on
            // the owner class.
            DMProperty relatedProp = creator.FindOwnerForeignKeyProp();
            // Saved so it counts as existing rather than created.
            relatedProp.Save();
            Assert.AreEqual(0, relatedProp.RelationshipProperties.Count);
            creator.SetupRelationship();
            Assert.IsNotNull(relatedProp);
            Assert.AreEqual(1, creator.Relationship.RelationshipProperties.Count);
            Assert.IsFalse(relatedProp.Status.IsDeleted);
            Assert.AreEqual(2, ownerClass.Properties.Count);
            Assert.AreEqual(1, relatedProp.RelationshipProperties.Count);
            Assert.IsFalse(relatedProp.Status.IsNew);

            //---------------Execute Test ----------------------
            creator.CancelCreatedProperties();
            //---------------Test Result -----------------------
            Assert.IsNull(creator.Relationship.RelationshipName);
            Assert.AreEqual(0, creator.Relationship.RelationshipProperties.Count);
            Assert.IsFalse(relatedProp.Status.IsDeleted);
            // The owner keeps both its identity and the existing key after the cancel.
            Assert.AreEqual(2, ownerClass.Properties.Count);
            Assert.AreEqual(0, relatedProp.RelationshipProperties.Count);
        }

        /// <summary>
        /// CancelAllEdits does what CancelCreatedProperties does, and also detaches the
        /// relationship and its reverse from their classes.
        /// </summary>
        [Test]
        public void Test_CancelAllEdits_ShouldCancelAllPropsCreatedAndRemoveRelationshipFromClass()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair with an owner-side key added below.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            foreignKeyProp.PropertyName = relatedClass.ClassNameBO + "ID";
            DMProperty relatedProp = creator.FindOwnerForeignKeyProp();
            // Saved so it survives as an existing property after all edits are cancelled.
            relatedProp.Save();
            Assert.AreEqual(0, relatedProp.RelationshipProperties.Count);
            // Setup links the saved key, giving one relationship property.
            creator.SetupRelationship();
            Assert.IsNotNull(relatedProp);
            Assert.AreEqual(1, creator.Relationship.RelationshipProperties.Count);
            Assert.IsFalse(relatedProp.Status.IsDeleted);
            Assert.AreEqual(2, ownerClass.Properties.Count);
            Assert.AreEqual(1, relatedProp.RelationshipProperties.Count);
            Assert.IsFalse(relatedProp.Status.IsNew);

            //---------------Execute Test ----------------------
            creator.CancelAllEdits();
            //---------------Test Result -----------------------
            Assert.IsNull(creator.Relationship.RelationshipName);
            Assert.AreEqual(0, creator.Relationship.RelationshipProperties.Count);
            // The existing key is not deleted even by the full cancel.
            Assert.IsFalse(relatedProp.Status.IsDeleted);
            Assert.AreEqual(2, ownerClass.Properties.Count);
            Assert.AreEqual(0, relatedProp.RelationshipProperties.Count);
            // Beyond the cancel checks, the relationship no longer refers to a related class or an
            // owner class.
            Assert.IsNull(creator.Relationship.RelatedClass);
            Assert.IsNull(creator.Relationship.OwnerClass);
            Assert.IsNull(creator.Relationship.ReverseRelationship.OwnerClass);
            Assert.IsNull(creator.Relationship.ReverseRelationship.OwnerClass);
        }

        /// <summary>
        /// The Multiple side gets DeleteParentAction.Prevent and the Single side gets DoNothing.
        /// Parents with children are protected while children can be deleted freely.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenOneToMany_ShouldSetReverseRelationshipDeleteActionDoNothing()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. The key is created by setup.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            creator.MustCreateForeignKeyProp = true;
            // ManyToMany maps to forward Multiple and reverse Single here.
            creator.RelationshipCardinality = RelationshipCardinality.ManyToMany;
            //---------------Assert Precondition----------------
            Assert.AreEqual(RelationshipCardinality.ManyToMany, creator.RelationshipCardinality);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            var relationship = creator.Relationship;
            Assert.AreEqual(Cardinality.Multiple, relationship.Cardinality);
            // Prevent is set on the side that holds many related objects.
            Assert.AreEqual(DeleteParentAction.Prevent, relationship.DeleteAction);
            var reverseRelationship = relationship.ReverseRelationship;
            Assert.AreEqual(Cardinality.Single, reverseRelationship.Cardinality);
            // DoNothing is set on the single side.
            Assert.AreEqual(DeleteParentAction.DoNothing, reverseRelationship.DeleteAction);
        }

        /// <summary>
        /// OneToMany with creation enabled: the forward side is Single, so the key is created on
        /// the owner class. It is linked to the related class's identity.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenManyToOne_WhenNoFKOnEitherClass_WhenMustCreateFK_ShouldCreatePropOnOwnerClass()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair with no existing key.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            creator.MustCreateForeignKeyProp = true;
            // OneToMany means forward Single. That places the foreign key on the owner rather than
            // on the related class.
            creator.RelationshipCardinality = RelationshipCardinality.OneToMany;
            Assert.IsNull(creator.FindOwnerForeignKeyProp());
            Assert.IsNull(creator.FindRelatedForeignKeyProp());
            Assert.IsTrue(creator.MustCreateForeignKeyProp);
            Assert.AreEqual("System.Guid", ownerClass.ObjectIdentity.Properties[0].PropertyTypeString);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            Assert.AreEqual(Cardinality.Single, creator.Relationship.Cardinality);
            Assert.AreEqual(relatedClass.ClassNameBO.Singularize(), creator.Relationship.RelationshipName);
            IDMRelationship reverseRelationship = creator.Relationship.ReverseRelationship;
            // The cast to DMRelationship selects the AssertCardinalityMultiple overload that takes
            // a relationship rather than a creator.
            AssertCardinalityMultiple((DMRelationship)reverseRelationship);
            Assert.AreEqual(ownerClass.ClassNameBO.Pluralize(), reverseRelationship.RelationshipName);
            BusinessObjectCollection<DMRelationshipProperty> relationshipProps = creator.Relationship.RelationshipProperties;
            Assert.AreEqual(1, relationshipProps.Count);

            // For this cardinality the created property is the OwnerProperty, not the
            // RelatedProperty as in the ManyToMany case.
            IDMProperty createdProp = relationshipProps[0].OwnerProperty;
            // Named related ClassNameBO plus FkPropertySuffix. Example: if the related class is
            // "Order", the owner gains "Order" followed by that suffix.
            Assert.AreEqual(relatedClass.ClassNameBO + DMRelationshipCreator.FkPropertySuffix, createdProp.PropertyName);
            DMProperty relatedClassIDProp = relatedClass.ObjectIdentity.Properties[0];
            // The type string is copied from the related class's identity, so the two sides of the
            // link share a type.
            Assert.AreEqual(relatedClassIDProp.PropertyTypeString, createdProp.PropertyTypeString);

            Assert.AreEqual(1, relationshipProps.Count);
            DMRelationshipProperty relationshipProperty = relationshipProps[0];
            Assert.IsNotNull(relationshipProperty.OwnerProperty);
            Assert.IsNotNull(relationshipProperty.RelatedProperty);
            // The owner side of the link is the very property that was created.
            Assert.AreSame(createdProp, relationshipProperty.OwnerProperty);
            // The related side is the related class's existing identity property.
            Assert.AreSame(relatedClassIDProp, relationshipProperty.RelatedProperty);
        }

        /// <summary>
        /// With forward Single, the forward delete action is DoNothing. The Multiple reverse side
        /// gets Prevent.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenSingle_ShouldSetRelationshipDeleteActionDoNothing()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. Creation is enabled below.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);

            creator.MustCreateForeignKeyProp = true;
            creator.RelationshipCardinality = RelationshipCardinality.OneToMany;
            // Confirms the OneToMany setting took effect before setup.
            AssertRelationshipCardinalityManyToOne(creator);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            var relationship = creator.Relationship;
            Assert.AreEqual(Cardinality.Single, relationship.Cardinality);
            Assert.AreEqual(DeleteParentAction.DoNothing, relationship.DeleteAction);
            Assert.AreEqual(relatedClass.ClassNameBO.Singularize(), relationship.RelationshipName);
            var reverseRelationship = relationship.ReverseRelationship;
            AssertCardinalityMultiple((DMRelationship)reverseRelationship);
            Assert.AreEqual(ownerClass.ClassNameBO.Pluralize(), reverseRelationship.RelationshipName);
            // Prevent sits on whichever side is Multiple. Here that is the reverse.
            Assert.AreEqual(DeleteParentAction.Prevent, reverseRelationship.DeleteAction);
        }

        /// <summary>
        /// CreateFKProperty, reached through the stub, must add a property to the second class. It
        /// is named after the first class and typed like its identity.
        /// </summary>
        [Test]
        public void Test_CreateFKProperty_ShouldCreateProp()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // The stub creator exposes CreateFKProperty for direct testing.
            var creator = CreateCreatorStubWithTwoClasses(out ownerClass, out relatedClass);
            //---------------Test Setup Verification----------------
            Assert.IsNull(creator.FindOwnerForeignKeyProp());
            Assert.IsNull(creator.FindRelatedForeignKeyProp());
            Assert.AreEqual("System.Guid", ownerClass.ObjectIdentity.Properties[0].PropertyTypeString);
            //---------------Execute Test ----------------------
            DMProperty created = creator.TestCreateFKProperty(ownerClass, relatedClass);
            //---------------Test Result -----------------------
            Assert.IsNotNull(created);
            Assert.AreEqual("System.Guid", created.PropertyTypeString);
            // Example: owner "Customer" gives "Customer" followed by FkPropertySuffix.
            Assert.AreEqual(ownerClass.ClassNameBO + DMRelationshipCreator.FkPropertySuffix, created.PropertyName);
            // The created property is placed in the related class's Properties.
            Assert.IsTrue(relatedClass.Properties.Contains(created));
        }

        /// <summary>
        /// The creator's AreObjectIDsValid reports the same value as its Relationship's
        /// AreObjectIDsValid.
        /// </summary>
        [Test]
        public void Test_AreObjectIDsValid_WhenRelationshipAreObjectIDsValid_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. Both identities are valid.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            //---------------Assert Precondition----------------
            Assert.IsTrue(creator.Relationship.AreObjectIDsValid);
            //---------------Execute Test ----------------------
            bool areObjectIDsValid = creator.AreObjectIDsValid;
            //---------------Test Result -----------------------
            Assert.IsTrue(areObjectIDsValid);
        }

        /// <summary>
        /// Removing every owner identity property makes the relationship report invalid IDs, and
        /// the creator must report the same.
        /// </summary>
        [Test]
        public void Test_AreObjectIDsValid_WhenRelationshipNotAreObjectIDsValid_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            // RemoveAll with an always-true predicate empties the owner's identity property list.
            ownerClass.ObjectIdentity.Properties.RemoveAll(property => true);
            //---------------Assert Precondition----------------
            Assert.IsFalse(creator.Relationship.AreObjectIDsValid);
            //---------------Execute Test ----------------------
            bool areObjectIDsValid = creator.AreObjectIDsValid;
            //---------------Test Result -----------------------
            Assert.IsFalse(areObjectIDsValid);
        }

        /// <summary>
        /// A key that can already be found leaves nothing to create, so CanCreateForeignKey is
        /// false even with valid IDs.
        /// </summary>
        [Test]
        public void Test_CanCreateForeignKey_WhenAreObjectsIDValidAndCanFindForeignKey_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. An owner-side key is added and saved below.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            foreignKeyProp.PropertyName = relatedClass.ClassNameBO + "ID";
            // Saved so the key is a persisted property that the search can still find.
            foreignKeyProp.Save();
            //---------------Assert Precondition----------------
            Assert.IsTrue(creator.Relationship.AreObjectIDsValid);
            Assert.IsTrue(creator.CanFindForeignKey);
            //---------------Execute Test ----------------------
            bool result = creator.CanCreateForeignKey;
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }

        /// <summary>
        /// Invalid object identities rule out key creation even when a key can be found.
        /// </summary>
        [Test]
        public void Test_CanCreateKFWhenAreObjectsIDValidFalse_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            // Emptying the owner's identity makes AreObjectIDsValid false before the key is added.
            ownerClass.ObjectIdentity.Properties.RemoveAll(property => true);
            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            foreignKeyProp.PropertyName = relatedClass.ClassNameBO + "ID";
            foreignKeyProp.Save();
            //---------------Assert Precondition----------------
            Assert.IsFalse(creator.Relationship.AreObjectIDsValid);
            // The key is still findable by name, so two conditions here each rule out creation.
            Assert.IsTrue(creator.CanFindForeignKey);
            //---------------Execute Test ----------------------
            bool result = creator.CanCreateForeignKey;
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }

        /// <summary>
        /// Valid IDs and no findable key is the one case among these tests where a key can be
        /// created.
        /// </summary>
        [Test]
        public void Test_CanCreateKFWhenCanFindForeignKeyFalseAndObjectIDValidTrue_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            //---------------Assert Precondition----------------
            Assert.IsTrue(creator.AreObjectIDsValid);
            Assert.IsFalse(creator.CanFindForeignKey);
            //---------------Execute Test ----------------------
            bool result = creator.CanCreateForeignKey;
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        /// <summary>
        /// A two-property owner identity blocks key creation, even though the IDs are valid and no
        /// key exists.
        /// </summary>
        [Test]
        public void Test_CanCreateKFWhenCompositePrimaryKey_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMObjectIdentity objectIdentity = TestUtilsDMObjectIdentity.CreateUnsavedValidCompositeDMObjectIdentity();
            // The composite identity comes with its own class. That class becomes the owner.
            DMClass ownerClass = objectIdentity.Class;
            // The related class is created in the same solution as the owner.
            DMClass relatedClass = TestUtilsDMClass.CreateDMClassWithObjectIdentity(ownerClass.Solution);
            relatedClass.Save();
            ownerClass.Save();
            // The creator is built from the composite-key class, with the single-key class as
            // related.
            var creator = new DMRelationshipCreator(ownerClass)
                {
                    RelatedDMClass = relatedClass,
                };
            Assert.IsTrue(creator.AreObjectIDsValid);
            Assert.IsFalse(creator.CanFindForeignKey);
            // Two identity properties make the key composite.
            Assert.AreEqual(2, ownerClass.ObjectIdentity.Properties.Count);
            //---------------Execute Test ----------------------
            bool result = creator.CanCreateForeignKey;
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }

        /// <summary>
        /// The same rule applies with the roles swapped: a composite key on the related class also
        /// blocks creation.
        /// </summary>
        [Test]
        public void Test_CanCreateKFWhenRelatedClassHasCompositePrimaryKey_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMObjectIdentity objectIdentity = TestUtilsDMObjectIdentity.CreateUnsavedValidCompositeDMObjectIdentity();
            DMClass ownerClass = objectIdentity.Class;
            DMClass relatedClass = TestUtilsDMClass.CreateDMClassWithObjectIdentity(ownerClass.Solution);
            ownerClass.Save();
            relatedClass.Save();
            // The single-key class is now the owner and the composite-key class is related.
            var creator = new DMRelationshipCreator(relatedClass)
            {
                RelatedDMClass = ownerClass,
            };
            Assert.IsTrue(creator.AreObjectIDsValid);
            Assert.IsFalse(creator.CanFindForeignKey);
            // The related class, held here in ownerClass, has the two-property identity.
            Assert.AreEqual(2, ownerClass.ObjectIdentity.Properties.Count);
            //---------------Execute Test ----------------------
            bool result = creator.CanCreateForeignKey;
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }

        /// <summary>
        /// With a composite key, ManyToMany setup still gives Multiple and Single with names, but
        /// it creates no relationship properties.
        /// </summary>
        [Test]
        public void Test_SetUpRelationship_WhenCompositePrimaryKey_MustSetupRelationshipWithNoRelProps()
        {
            //---------------Set up test pack-------------------
            DMObjectIdentity objectIdentity = TestUtilsDMObjectIdentity.CreateUnsavedValidCompositeDMObjectIdentity();
            var ownerClass = objectIdentity.Class;
            DMClass relatedClass = TestUtilsDMClass.CreateDMClassWithObjectIdentity(ownerClass.Solution);
            // Neither class is saved in this test. The creator works on unsaved classes.
            var creator = new DMRelationshipCreator(ownerClass) {RelatedDMClass = relatedClass};
            creator.RelationshipCardinality = RelationshipCardinality.ManyToMany;
            Assert.AreEqual(2, ownerClass.ObjectIdentity.Properties.Count);
            Assert.IsFalse(creator.CanFindForeignKey);
            // MustCreateForeignKeyProp reads false with no assignment in this test.
            Assert.IsFalse(creator.MustCreateForeignKeyProp);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            Assert.AreEqual(0, creator.Relationship.RelationshipProperties.Count);
            Assert.AreEqual(Cardinality.Multiple, creator.Relationship.Cardinality);
            Assert.IsNotNull(creator.Relationship.RelationshipName);
            IDMRelationship reverseRelationship = creator.Relationship.ReverseRelationship;
            Assert.AreEqual(Cardinality.Single, reverseRelationship.Cardinality);
            Assert.IsNotNull(reverseRelationship.RelationshipName);
        }

        /// <summary>
        /// Each creator adds a relationship to the owner's RelationshipsDM. A second creator for
        /// the same pair sees the first as existing.
        /// </summary>
        [Test]
        public void Test_HasExistingRelationshipBetweenClasses_WhenHasShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMObjectIdentity objectIdentity = TestUtilsDMObjectIdentity.CreateUnsavedValidCompositeDMObjectIdentity();
            var ownerClass = objectIdentity.Class;
            DMClass relatedClass = TestUtilsDMClass.CreateDMClassWithObjectIdentity(ownerClass.Solution);
            // This first creator is never used after construction. Building it adds one
            // relationship between the two classes.
            var randomCreator = new DMRelationshipCreator(ownerClass)
                {
                    RelatedDMClass = relatedClass
                };
            var creator1 = new DMRelationshipCreator(ownerClass)
                {
                    RelatedDMClass = relatedClass
                };
            // Two creators for one pair leave two relationships on the owner.
            Assert.AreEqual(2, ownerClass.RelationshipsDM.Count);
            //---------------Execute Test ----------------------
            bool hasExistingRelationshipBetweenClasses = creator1.HasExistingRelationshipBetweenClasses;
            //---------------Test Result -----------------------
            Assert.IsTrue(hasExistingRelationshipBetweenClasses);
        }

        /// <summary>
        /// A single creator's own relationship does not count as an existing one between the
        /// classes.
        /// </summary>
        [Test]
        public void Test_HasExistingRelationshipBetweenClasses_WhenNotHas_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMObjectIdentity objectIdentity = TestUtilsDMObjectIdentity.CreateUnsavedValidCompositeDMObjectIdentity();
            var ownerClass = objectIdentity.Class;
            DMClass relatedClass = TestUtilsDMClass.CreateDMClassWithObjectIdentity(ownerClass.Solution);
            var creator = new DMRelationshipCreator(ownerClass)
            {
                RelatedDMClass = relatedClass
            };
            creator.RelationshipCardinality = RelationshipCardinality.ManyToMany;
            // Only the one relationship from this creator is on the owner.
            Assert.AreEqual(1, ownerClass.RelationshipsDM.Count);
            //---------------Execute Test ----------------------
            bool hasExistingRelationshipBetweenClasses = creator.HasExistingRelationshipBetweenClasses;
            //---------------Test Result -----------------------
            Assert.IsFalse(hasExistingRelationshipBetweenClasses);
        }

        /// <summary>
        /// An owner-side key covered by a single-property unique constraint must lead setup to make
        /// both sides Single.
        /// </summary>
        [Test]
        public void Test_SetupRelationship_WhenHasRelatedFK_WhenFKIsUniqueConstraint_ShouldCreateOneToOne()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair. The owner gets a related-named key below.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);

            var foreignKeyProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerClass);
            foreignKeyProp.PropertyName = relatedClass.ClassNameBO + "ID";
            // The constraint is created through relatedClass but covers the owner-side key
            // property. The check below confirms the property reports being in a single unique
            // constraint.
            relatedClass.CreateUnsavedUniqueConstraint(new List<DMProperty> { foreignKeyProp });

            var relatedProperty = creator.FindOwnerForeignKeyProp();
            Assert.IsNotNull(relatedProperty);
            Assert.AreSame(foreignKeyProp, relatedProperty);
            Assert.AreEqual(1, relatedClass.UniqueConstraints.Count);
            Assert.IsTrue(foreignKeyProp.IsPartOfSingleUniqueConstraint);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            Assert.AreEqual(Cardinality.Single, creator.Relationship.Cardinality);
            // Both directions are Single, so each owner has at most one related object and the
            // reverse also holds.
            Assert.AreEqual(Cardinality.Single, creator.Relationship.ReverseRelationship.Cardinality);
        }

        /// <summary>
        /// IsRelationshipSetup is false on a fresh creator and true after SetupRelationship.
        /// </summary>
        [Test]
        public void Test_RelationshipSetup_WhenSetupRelationshipCalled_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            // Helper pair with no options set.
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            //---------------Assert Precondition----------------
            Assert.IsFalse(creator.IsRelationshipSetup);
            //---------------Execute Test ----------------------
            creator.SetupRelationship();
            //---------------Test Result -----------------------
            bool isRelationshipSetup = creator.IsRelationshipSetup;
            Assert.IsTrue(isRelationshipSetup);
            // After setup with default options, CanFindForeignKey is expected to be true.
            Assert.IsTrue(creator.CanFindForeignKey);
        }

        /// <summary>
        /// CancelCreatedProperties resets IsRelationshipSetup to false. CanFindForeignKey goes back
        /// to false as well.
        /// </summary>
        [Test]
        public void Test_RelationshipSetup_WhenCancelCreatedProperties_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMClass ownerClass;
            DMClass relatedClass;
            var creator = CreateCreatorWithTwoClasses(out ownerClass, out relatedClass);
            // Setup runs with default options first, giving the state the cancel must undo.
            creator.SetupRelationship();
            //---------------Assert Precondition----------------
            Assert.IsTrue(creator.IsRelationshipSetup);
            Assert.IsTrue(creator.CanFindForeignKey);
            //---------------Execute Test ----------------------
            creator.CancelCreatedProperties();
            //---------------Test Result -----------------------
            bool isRelationshipSetup = creator.IsRelationshipSetup;
            Assert.IsFalse(isRelationshipSetup);
            // Once the cancel is done, no foreign key can be found between the pair.
            Assert.IsFalse(creator.CanFindForeignKey);
        }

        /// <summary>
        /// Main fixture helper: two unsaved valid classes, each with a saved object identity, and a
        /// creator from the first to the second.
        /// </summary>
        private static DMRelationshipCreator CreateCreatorWithTwoClasses(out DMClass ownerClass, out DMClass relatedClass)
        {
            ownerClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            // The identity is created before the creator is built, so searches and validity checks
            // have identity properties to use.
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            relatedClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(relatedClass);
            // Assigning RelatedDMClass in the initializer links the reverse relationship to
            // relatedClass right away.
            var creator = new DMRelationshipCreator(ownerClass) { RelatedDMClass = relatedClass };
            return creator;
        }

        /// <summary>
        /// Subclass used only to reach CreateFKProperty from tests. It adds no behavior of its own.
        /// </summary>
        private class DMRelationshipCreatorStub : DMRelationshipCreator
        {
            public DMRelationshipCreatorStub(DMClass ownerClass) : base(ownerClass)
            {}

            /// <summary>
            /// Internal wrapper that forwards to the base CreateFKProperty with the same argument
            /// order.
            /// </summary>
            internal DMProperty TestCreateFKProperty(DMClass ownerClass, DMClass relatedClass)
            {
                return base.CreateFKProperty(ownerClass, relatedClass);
            }
        }

        /// <summary>
        /// Same as CreateCreatorWithTwoClasses, but it returns the stub type, so
        /// TestCreateFKProperty can be called.
        /// </summary>
        private static DMRelationshipCreatorStub CreateCreatorStubWithTwoClasses(out DMClass ownerClass, out DMClass relatedClass)
        {
            ownerClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(ownerClass);
            relatedClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            TestUtilsShared.CreateSavedObjectIdentityInfo(relatedClass);
            var creator = new DMRelationshipCreatorStub(ownerClass) { RelatedDMClass = relatedClass };
            return creator;
        }

        /// <summary>
        /// Checks the creator's forward relationship for Multiple.
        /// </summary>
        private static void AssertCardinalityMultiple(DMRelationshipCreator creator)
        {
            Assert.AreEqual(Cardinality.Multiple, creator.Relationship.Cardinality);
        }

        /// <summary>
        /// Overload for a relationship object. Callers holding an IDMRelationship cast to
        /// DMRelationship to use it.
        /// </summary>
        private static void AssertCardinalityMultiple(DMRelationship reverseRelationship)
        {
            Assert.AreEqual(Cardinality.Multiple, reverseRelationship.Cardinality);
        }

        /// <summary>
        /// Takes the interface type, so both a forward relationship and a reverse one can be passed
        /// without casting.
        /// </summary>
        private static void AssertCardinalitySingle(IDMRelationship relationship)
        {
            Assert.AreEqual(Cardinality.Single, relationship.Cardinality);
        }

        /// <summary>
        /// Checks that the creator's RelationshipCardinality is OneToMany.
        /// </summary>
        private static void AssertRelationshipCardinalityManyToOne(DMRelationshipCreator creator)
        {
            Assert.AreEqual(RelationshipCardinality.OneToMany, creator.RelationshipCardinality);
        }
    }
}
