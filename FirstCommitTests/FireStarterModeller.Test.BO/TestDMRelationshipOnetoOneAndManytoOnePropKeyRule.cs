/*
 * NUnit tests for DMRelationshipOnetoOneAndManytoOnePropKeyRule, checking when it accepts or
 * rejects a relationship whose properties are not part of a key. Each test builds unsaved model
 * objects in memory: a DMClass with a property, relationships in OwnerRelationships, relationship
 * properties, and sometimes an object identity (PK), a unique constraint (AK) or an inheritance
 * superclass. It then calls IsValid on a fresh rule instance and asserts the result. The fixture
 * expects failure only when the relationship has properties outside any PK or AK and is either
 * Multiple, or Single with a Single reverse. Missing properties, a missing reverse, a Multiple
 * reverse, a missing class, or a key on either side or on a superclass are all expected to pass.
 * Three private builders produce a class with a PK, with an AK, or with a PK but no relationship
 * properties. SetReverseRelationship links two built relationships.
 */
using System.Collections.Generic;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// Each test creates its own objects and its own rule instance, so no state passes between
    /// tests except what the setup methods install.
    /// </summary>
    [TestFixture]
    public class TestDMRelationshipOnetoOneAndManytoOnePropKeyRule
    {
        /// <summary>
        /// Runs before every test. It calls the domain test reset first and then assigns a new
        /// DataAccessorInMemory. Because the assignment comes after that call, the in-memory
        /// accessor is the one in effect in each test body, whatever TestUtilsDomain.SetupTest
        /// configured.
        /// </summary>
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        /// <summary>
        /// NUnit runs this once before any test in the fixture, ahead of the per-test SetupTest.
        /// </summary>
        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            TestUtilsDomain.SetupFixture();
        }

        /// <summary>
        /// Empty, because each SetUp installs a fresh in-memory accessor and no test saves anything
        /// it would need to remove.
        /// </summary>
        [TearDown]
        public void TearDownTest()
        {
        }
        /// <summary>
        /// Checks only the rule's identity, its Name and ErrorLevel.Warning. The relationship built
        /// here is never passed to the rule, so its cardinality has no effect on what is asserted.
        /// </summary>
        [Test]
        public void Test_CreateDMRelationshipOnetoOneAndManytoOnePropKeyRule()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            // CreateBusinessObject on the owner collection creates the relationship already
            // attached to dmClass. Other tests instead create a DMRelationship and Add it.
            DMRelationship dmRelationship = dmClass.OwnerRelationships.CreateBusinessObject();
            dmRelationship.Cardinality = Cardinality.Multiple;
            Assert.AreEqual(Cardinality.Multiple, dmRelationship.Cardinality);
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            //---------------Test Result -----------------------
            Assert.IsNotNull(rule);
            // Name is expected to equal the rule's class name exactly, so renaming the class
            // without updating the name breaks this assertion.
            Assert.AreEqual("DMRelationshipOnetoOneAndManytoOnePropKeyRule", rule.Name);
            Assert.AreEqual(ErrorLevel.Warning, rule.ErrorLevel);
        }

        /// <summary>
        /// Checks the message text after IsValid runs on a relationship whose ClassDM has been
        /// cleared. The boolean result is not asserted, only Name, ErrorLevel and Message.
        /// </summary>
        [Test]
        public void Test_CreateDMRelationshipOnetoOneAndManytoOnePropKeyRule_NoClassDM()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMRelationship dmRelationship = dmClass.OwnerRelationships.CreateBusinessObject();
            dmRelationship.Cardinality = Cardinality.Multiple;
            dmRelationship.ClassDM = null;
            Assert.AreEqual(Cardinality.Multiple, dmRelationship.Cardinality);
            Assert.IsNull(dmRelationship.ClassDM);
            //---------------Execute Test ----------------------
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule();
            // The message is read after this call, so IsValid must have run for Message to be
            // compared below.
            rule.IsValid(dmRelationship);
            Assert.IsNotNull(rule);
            Assert.AreEqual("DMRelationshipOnetoOneAndManytoOnePropKeyRule", rule.Name);
            Assert.AreEqual(ErrorLevel.Warning, rule.ErrorLevel);
            // StringAssert.Contains only requires the formatted sentence to appear somewhere in
            // Message, so the rule may add text around it. Because ClassDM is null, string.Format
            // renders placeholder {2} as an empty string, so the expected text contains "on
            // Classes '-" followed by the related class.
            StringAssert.Contains(
                string.Format(
                    "The Properties associated with both sides of the One to One/Many to One relationship '{0}-{1}' on Classes '{2}-{3}' must be a Primary Key or Alternate Key.",
                    dmRelationship, dmRelationship.ReverseRelationship, dmRelationship.ClassDM, dmRelationship.RelatedClass), rule.Message);
        }

        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_MultipleNoRelationshipProps_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            // CreateUnsavedValidDMProperty returns a property already owned by a class; the tests
            // get that class through the Class property and cast it to DMClass.
            DMClass dmClass = (DMClass)dmProperty.Class;
            // A bare DMRelationship is created and then added to OwnerRelationships, which makes
            // dmClass its owner.
            DMRelationship dmRelationship = new DMRelationship();
            dmRelationship.Cardinality = Cardinality.Multiple;
            dmClass.OwnerRelationships.Add(dmRelationship);
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            // Guards the precondition that no PK exists, so the pass below comes from the empty
            // RelationshipProperties and not from a key.
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmRelationship.RelationshipProperties.Count);
            Assert.AreEqual(Cardinality.Multiple, dmRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// Same as the Multiple case above, but with Cardinality.Single. Having no relationship
        /// properties is expected to pass whatever the cardinality.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleNoRelationshipProps_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass)dmProperty.Class;
            DMRelationship dmRelationship = new DMRelationship();
            dmRelationship.Cardinality = Cardinality.Single;
            dmClass.OwnerRelationships.Add(dmRelationship);
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmClass.ObjectIdentity);
            // Zero relationship properties is the condition under test; if a builder began adding
            // one, this assertion would fail before the rule runs.
            Assert.AreEqual(0, dmRelationship.RelationshipProperties.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_MultipleWhenNotInPKOrAK_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass) dmProperty.Class;
            DMRelationship dmRelationship = new DMRelationship();
            dmRelationship.Cardinality = Cardinality.Multiple;
            dmClass.OwnerRelationships.Add(dmRelationship);
            DMRelationshipProperty dmRelationshipProperty = new DMRelationshipProperty();
            dmRelationshipProperty.Property = dmProperty;
            dmRelationship.RelationshipProperties.Add(dmRelationshipProperty);
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Multiple, dmRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsFalse(isRuleValid);
            // When IsValid returns false the rule must also set a non-empty Message. An invalid
            // result with a blank message fails the test.
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        /// <summary>
        /// A one-to-one case: both this relationship and its reverse are Single and the property is
        /// in no key, so IsValid must return false.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_AndNotInPKOrAK_ShouldFail()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass)dmProperty.Class;
            DMRelationship dmRelationship = dmClass.OwnerRelationships.CreateBusinessObject();
            dmRelationship.Cardinality = Cardinality.Single;
            // Relies on CreateBusinessObject giving the new relationship a non-null
            // ReverseRelationship; otherwise this line would throw before the rule runs.
            dmRelationship.ReverseRelationship.Cardinality = Cardinality.Single;
            DMRelationshipProperty dmRelationshipProperty = new DMRelationshipProperty();
            dmRelationshipProperty.Property = dmProperty;
            dmRelationship.RelationshipProperties.Add(dmRelationshipProperty);
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsFalse(isRuleValid);
            TestUtilsShared.AssertStringNotEmpty(rule.Message, "rule.Message");
        }

        /// <summary>
        /// The class comes from CreateClassWithPKAndRelationship, so it has a PK. The relationship
        /// validated here is a second owner relationship with Single cardinality on both sides, and
        /// no relationship properties are added to it. The builder's relationship holding the PK
        /// property stays at index 0.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_MultipleWhenInPK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithPKAndRelationship();
            DMRelationship dmRelationship = dmClass.OwnerRelationships.CreateBusinessObject();
            dmRelationship.Cardinality = Cardinality.Single;
            dmRelationship.ReverseRelationship.Cardinality = Cardinality.Single;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            // ObjectIdentity non-null and zero unique constraints means the only key present is
            // the PK.
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_WhenInAK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithAKAndRelationship();
            DMRelationship dmRelationship = dmClass.OwnerRelationships.CreateBusinessObject();
            dmRelationship.Cardinality = Cardinality.Single;
            dmRelationship.ReverseRelationship.Cardinality = Cardinality.Single;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(1, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// Inherited PK. dmClass gets an object identity on dmProperty, and the relationship is
        /// owned by a subclass with no identity of its own but uses that same superclass property.
        /// A pass means the rule must accept a key defined on the superclass.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_WhenInInheritedPK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass =(DMClass) dmProperty.Class;
            dmClass.CreateObjectIdentity(dmProperty);

            DMClass dmSubClass = new DMClass();
            DMInheritanceRelationship dmInheritanceRelationship = new DMInheritanceRelationship();
            dmInheritanceRelationship.SuperClass = dmClass;
            // Setting InheritanceSuperClassRelationship, whose SuperClass is dmClass, is what
            // makes dmClass the superclass of dmSubClass.
            dmSubClass.InheritanceSuperClassRelationship = dmInheritanceRelationship;

            DMRelationship dmRelationship = dmSubClass.OwnerRelationships.CreateBusinessObject();
            dmRelationship.Cardinality = Cardinality.Single;
            dmRelationship.ReverseRelationship.Cardinality = Cardinality.Single;
            // CreateBusinessObject on RelationshipProperties creates and adds the property link in
            // one step. The property it points to belongs to the superclass, not to dmSubClass.
            DMRelationshipProperty dmRelationshipProperty = dmRelationship.RelationshipProperties.CreateBusinessObject();
            dmRelationshipProperty.Property = dmProperty;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            // Both sub-class assertions (no identity, no constraints) ensure that a pass can only
            // come from the superclass key.
            Assert.IsNull(dmSubClass.ObjectIdentity);
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0,dmSubClass.UniqueConstraints.Count);
            Assert.AreEqual(0, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// Inherited AK. The same shape as the inherited PK test, except that the superclass key is
        /// a unique constraint holding dmProperty rather than an object identity.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_WhenInInheritedAK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass)dmProperty.Class;
            dmClass.CreateUnsavedUniqueConstraint(new List<DMProperty>{dmProperty});

            DMClass dmSubClass = new DMClass();
            DMInheritanceRelationship dmInheritanceRelationship = new DMInheritanceRelationship();
            dmInheritanceRelationship.SuperClass = dmClass;
            dmSubClass.InheritanceSuperClassRelationship = dmInheritanceRelationship;

            DMRelationship dmRelationship = dmSubClass.OwnerRelationships.CreateBusinessObject();
            dmRelationship.Cardinality = Cardinality.Single;
            dmRelationship.ReverseRelationship.Cardinality = Cardinality.Single;
            DMRelationshipProperty dmRelationshipProperty = dmRelationship.RelationshipProperties.CreateBusinessObject();
            dmRelationshipProperty.Property = dmProperty;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            // The subclass has zero unique constraints and the superclass has one, so only the
            // inherited AK can make this pass.
            Assert.AreEqual(0, dmSubClass.UniqueConstraints.Count);
            Assert.AreEqual(1, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// Single with no reverse relationship. The property is in no key, yet the rule is expected
        /// to pass once ReverseRelationship is null.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenNoReverse_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass)dmProperty.Class;
            DMRelationship dmRelationship = new DMRelationship();
            dmRelationship.Cardinality = Cardinality.Single;
            dmClass.OwnerRelationships.Add(dmRelationship);
            DMRelationshipProperty dmRelationshipProperty = new DMRelationshipProperty();
            dmRelationshipProperty.Property = dmProperty;
            dmRelationship.RelationshipProperties.Add(dmRelationshipProperty);
            dmRelationship.ReverseRelationship = null;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.IsNull(dmRelationship.ReverseRelationship);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenMultipleReverse_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass) dmProperty.Class;
            // The object initialiser sets Cardinality before the relationship is added to the
            // class, with the same effect as the separate assignments in other tests.
            DMRelationship dmRelationship = new DMRelationship {Cardinality = Cardinality.Single};
            dmClass.OwnerRelationships.Add(dmRelationship);
            DMRelationshipProperty dmRelationshipProperty = new DMRelationshipProperty {Property = dmProperty};
            dmRelationship.RelationshipProperties.Add(dmRelationshipProperty);
            dmRelationship.ReverseRelationship.Cardinality = Cardinality.Multiple;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.IsNotNull(dmRelationship.ReverseRelationship);
            Assert.AreEqual(Cardinality.Multiple, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// Both sides of a one-to-one relationship are built with CreateClassWithAKAndRelationship,
        /// so each side's relationship property is covered by its own class's unique constraint.
        /// The expected result is a pass.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_BothInAK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithAKAndRelationship();
            // Index 0 is the relationship the builder created, the one whose property is in the
            // AK.
            DMRelationship dmRelationship = dmClass.OwnerRelationships[0];
            // A separate builder call creates an independent class with its own property,
            // relationship and AK.
            DMClass dmReverseClass = CreateClassWithAKAndRelationship();
            // Links the reverse side to the other class's relationship so that the rule sees two
            // real classes.
            SetReverseRelationship(dmRelationship, dmReverseClass.OwnerRelationships[0]);
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.IsNull(dmReverseClass.ObjectIdentity);
            Assert.AreEqual(1, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(1, dmReverseClass.UniqueConstraints.Count);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// Links two existing relationships by setting the related object named
        /// "ReverseRelationship" through the Relationships collection of the underlying
        /// BusinessObject. The cast to BusinessObject is what exposes that collection. Only the
        /// forward side is set here.
        /// </summary>
        private static void SetReverseRelationship(DMRelationship dmRelationship, DMRelationship reverseRelationship)
        {
            ((BusinessObject)dmRelationship).Relationships.SetRelatedObject("ReverseRelationship", reverseRelationship);
        }

        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_HasBothPK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithPKAndRelationship();
            DMRelationship dmRelationship = dmClass.OwnerRelationships[0];
            DMClass dmReverseClass = CreateClassWithPKAndRelationship();
            // The reverse comes from a second, independent PK-built class.
            SetReverseRelationship(dmRelationship, dmReverseClass.OwnerRelationships[0]);
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.IsNotNull(dmReverseClass.ObjectIdentity);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// Mixed keys: the owning side has a PK and the reverse side has an AK. A pass shows that a
        /// PK on one side and an AK on the other are accepted together.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_HasPKAndRelatedAK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithPKAndRelationship();
            DMRelationship dmRelationship = dmClass.OwnerRelationships[0];
            DMClass dmReverseClass = CreateClassWithAKAndRelationship();
            SetReverseRelationship(dmRelationship, dmReverseClass.OwnerRelationships[0]);
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.IsNull(dmReverseClass.ObjectIdentity);
            Assert.AreEqual(1, dmReverseClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// The mirror of the previous test: the owning side has an AK and the reverse side a PK,
        /// also expected to pass.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_HasAKAndRelatedPK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithAKAndRelationship();
            DMRelationship dmRelationship = dmClass.OwnerRelationships[0];
            DMClass dmReverseClass = CreateClassWithPKAndRelationship();
            SetReverseRelationship(dmRelationship, dmReverseClass.OwnerRelationships[0]);
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNotNull(dmReverseClass.ObjectIdentity);
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(1, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_NoReversRelProps_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithAKAndRelationship();
            DMRelationship dmRelationship = dmClass.OwnerRelationships[0];
            DMClass dmReverseClass = CreateClassWithPKAndRelationship_NoRelProps();
            SetReverseRelationship(dmRelationship, dmReverseClass.OwnerRelationships[0]);
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNotNull(dmReverseClass.ObjectIdentity);
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(1, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            // The cast to DMRelationship is needed to reach RelationshipProperties on the reverse
            // side.
            Assert.AreEqual(0,((DMRelationship)dmRelationship.ReverseRelationship).RelationshipProperties.Count);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_SingleWhenSingleReverse_NoRelatedClass_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithPKAndRelationship();
            DMRelationship dmRelationship = dmClass.OwnerRelationships[0];
            // Linking a fresh relationship gives a reverse that belongs to no class.
            SetReverseRelationship(dmRelationship, new DMRelationship());
            // Set explicitly after linking so that the case is Single/Single; otherwise the
            // cardinality would depend on the fresh relationship's default.
            dmRelationship.ReverseRelationship.Cardinality = Cardinality.Single;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmRelationship.ReverseRelationship.ClassDM);
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(Cardinality.Single, dmRelationship.Cardinality);
            Assert.AreEqual(Cardinality.Single, dmRelationship.ReverseRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// The builder's PK-keyed relationship is switched to Multiple. Its property is the class
        /// PK, so it passes.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_MultipleWhenInPK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithPKAndRelationship();
            DMRelationship dmRelationship = dmClass.OwnerRelationships[0];
            // Overrides the builder's default Single cardinality. The reverse side is not touched
            // and is not checked here.
            dmRelationship.Cardinality = Cardinality.Multiple;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Multiple, dmRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// The same as the previous test, but the property is covered by a unique constraint
        /// instead of a PK.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_MultipleWhenInAK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = CreateClassWithAKAndRelationship();
            DMRelationship dmRelationship = dmClass.OwnerRelationships[0];
            dmRelationship.Cardinality = Cardinality.Multiple;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmClass.ObjectIdentity);
            // No identity and one unique constraint means the AK alone has to satisfy the rule.
            Assert.AreEqual(1, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Multiple, dmRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_MultipleWhenInInheritedPK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass)dmProperty.Class;
            dmClass.CreateObjectIdentity(dmProperty);

            DMClass dmSubClass = new DMClass();
            DMInheritanceRelationship dmInheritanceRelationship = new DMInheritanceRelationship();
            dmInheritanceRelationship.SuperClass = dmClass;
            // Setting InheritanceSuperClassRelationship here makes dmClass the superclass whose PK
            // the subclass relationship relies on.
            dmSubClass.InheritanceSuperClassRelationship = dmInheritanceRelationship;

            DMRelationship dmRelationship = new DMRelationship();
            dmSubClass.OwnerRelationships.Add(dmRelationship);
            DMRelationshipProperty dmRelationshipProperty = dmRelationship.RelationshipProperties.CreateBusinessObject();
            dmRelationshipProperty.Property = dmProperty;
            // Cardinality is set after the relationship property is added; the order does not
            // matter to the rule, since it only reads the finished model in IsValid.
            dmRelationship.Cardinality = Cardinality.Multiple;

            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.IsNull(dmSubClass.ObjectIdentity);
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmSubClass.UniqueConstraints.Count);
            Assert.AreEqual(0, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Multiple, dmRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// A Multiple relationship on a subclass whose property is in the superclass unique
        /// constraint. It is expected to pass.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_MultipleWhenInInheritedAK_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass)dmProperty.Class;
            dmClass.CreateUnsavedUniqueConstraint(new List<DMProperty> { dmProperty });

            DMClass dmSubClass = new DMClass();
            DMInheritanceRelationship dmInheritanceRelationship = new DMInheritanceRelationship();
            dmInheritanceRelationship.SuperClass = dmClass;
            // Setting InheritanceSuperClassRelationship here links the subclass to dmClass, so the
            // superclass AK applies to the subclass relationship.
            dmSubClass.InheritanceSuperClassRelationship = dmInheritanceRelationship;

            DMRelationship dmRelationship = new DMRelationship();
            dmSubClass.OwnerRelationships.Add(dmRelationship);
            DMRelationshipProperty dmRelationshipProperty = dmRelationship.RelationshipProperties.CreateBusinessObject();
            dmRelationshipProperty.Property = dmProperty;
            dmRelationship.Cardinality = Cardinality.Multiple;
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            Assert.AreEqual(0, dmSubClass.UniqueConstraints.Count);
            Assert.AreEqual(1, dmClass.UniqueConstraints.Count);
            Assert.AreEqual(Cardinality.Multiple, dmRelationship.Cardinality);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// A relationship with no class, no properties and default cardinality must validate
        /// without error and return true.
        /// </summary>
        [Test]
        public void Test_DMRelationshipOnetoOneAndManytoOnePropKeyRule_WhenNoClass_ShouldPass()
        {
            //---------------Set up test pack-------------------
            DMRelationship dmRelationship = new DMRelationship();
            IBusinessObjectRule rule = new DMRelationshipOnetoOneAndManytoOnePropKeyRule() as DMRelationshipOnetoOneAndManytoOnePropKeyRule;
            // Confirms the starting state: a new DMRelationship has no ClassDM until it is added
            // to an owner collection.
            Assert.IsNull(dmRelationship.ClassDM);
            //---------------Execute Test ----------------------
            bool isRuleValid = rule.IsValid(dmRelationship);
            //---------------Test Result -----------------------
            Assert.IsTrue(isRuleValid);
        }

        /// <summary>
        /// Builds a class whose single property is both a relationship property and a one-property
        /// unique constraint, with no object identity. The relationship is left at its default
        /// cardinality, which the tests assert as Single, and it is at OwnerRelationships[0].
        /// </summary>
        private DMClass CreateClassWithAKAndRelationship()
        {
            // Each call creates a new property and therefore a new class, so two calls give two
            // independent classes.
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass)dmProperty.Class;
            DMRelationship dmRelationship = new DMRelationship();
            dmClass.OwnerRelationships.Add(dmRelationship);
            // CreateBusinessObject adds the new link to this relationship's RelationshipProperties
            // before it is pointed at dmProperty.
            DMRelationshipProperty dmRelationshipProperty = (DMRelationshipProperty)dmRelationship.RelationshipProperties.CreateBusinessObject();
            dmRelationshipProperty.Property = dmProperty;
            // The constraint is created through the class's UniqueConstraints collection, so it
            // belongs to dmClass, giving the count of 1 that tests assert.
            DMUniqueConstraint dmUniqueConstraint = dmClass.UniqueConstraints.CreateBusinessObject();
            // Adding the property makes the relationship's property the AK.
            dmUniqueConstraint.AddPropertyInfo(dmProperty);
            return dmClass;
        }

        /// <summary>
        /// Builds a class whose single property is its object identity (PK) and is also the
        /// property of its one owner relationship, at index 0 with default Single cardinality. It
        /// has no unique constraints.
        /// </summary>
        private DMClass CreateClassWithPKAndRelationship()
        {
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass)dmProperty.Class;
            // The identity is created before the relationship so that the property is already the
            // PK when the relationship property is linked. The rule only reads the model later, in
            // IsValid.
            dmClass.CreateObjectIdentity(dmProperty);
            DMRelationship dmRelationship = new DMRelationship();
            dmClass.OwnerRelationships.Add(dmRelationship);
            DMRelationshipProperty dmRelationshipProperty = (DMRelationshipProperty)dmRelationship.RelationshipProperties.CreateBusinessObject();
            // Points the relationship at the PK property; this is what keyed tests rely on to
            // pass.
            dmRelationshipProperty.Property = dmProperty;
            return dmClass;
        }

        private DMClass CreateClassWithPKAndRelationship_NoRelProps()
        {
            DMProperty dmProperty = TestUtilsShared.CreateUnsavedValidDMProperty();
            DMClass dmClass = (DMClass)dmProperty.Class;
            dmClass.CreateObjectIdentity(dmProperty);
            DMRelationship dmRelationship = new DMRelationship();
            dmClass.OwnerRelationships.Add(dmRelationship);
            // No relationship property is created, so RelationshipProperties.Count stays 0.
            return dmClass;
        }


    }
}
