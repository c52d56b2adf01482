/*
 * NUnit tests for how the merge machinery matches and copies relationships (DMRelationship) and
 * their relationship properties (DMRelationshipProperty) between two models. The matching tests
 * resolve a merger from MergeableBORegistry and call MatchBusinessObject, which yields a predicate
 * that is then applied to a candidate object. The merge tests mostly follow one sequence. First a
 * "from" class is copied into a fresh "solo" target with MergeBOFrom(from, null). Then a
 * relationship is added to the from side only, and MergeBOFrom(from, solo) is run at class,
 * relationship, assembly or solution level. Names are expected to be carried over while reverse
 * object links stay null until DMSolutionPostLoadProcessor runs.
 */
using System;
using Firestarter.Database.Schema.Logic.Test;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test.BO;
using Habanero.BO;
using Habanero.Testability;
using Microsoft.Practices.Unity;
using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    /// <summary>
    /// Every test builds its own objects with random names, so no model objects are shared between
    /// tests; only the fixture and per-test setup below run ahead of them.
    /// </summary>
    [TestFixture]
    public class TestMergeDMRelationships
    {
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Runs once before the first test in the fixture, ahead of the per-test SetupTest.
            TestUtilsLogic.SetupFixture();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            // Runs before each test, so every test starts after the same TestUtilsLogic per-test
            // setup.
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_FindDMRelProp_WhenRelNameAndOwnerPropSame_ShouldFind()
        {
            // The registry hands back the merger for the requested type; the cast is needed
            // because MatchBusinessObject is called through MergeBO<DMRelationshipProperty>, and
            // it would throw InvalidCastException if the registry returned some other type.
            var mergeDMRelationshipPropBO = (MergeBO<DMRelationshipProperty>) MergeableBORegistry.Instance.Resolve<DMRelationshipProperty>();
            // Two relationship properties on two separate relationships that share the same
            // relationship name and the same owner-property name, so only names can tie them
            // together.
            DMRelationshipProperty ownerToRelationshipProp = CreateRelPropWithRelationship(RandomValueGen.GetRandomString(), RandomValueGen.GetRandomString());
            var soloFromRelPropToMerge = CreateRelPropWithRelationship(ownerToRelationshipProp.Relationship.RelationshipName, ownerToRelationshipProp.OwnerPropertyName);
            // Neither side has an OwnerProperty object, so a match here can only come from
            // comparing OwnerPropertyName and RelationshipName, which the next asserts confirm are
            // equal.
            Assert.IsNull(soloFromRelPropToMerge.OwnerProperty);
            Assert.IsNull(ownerToRelationshipProp.OwnerProperty);
            Assert.AreEqual(soloFromRelPropToMerge.OwnerPropertyName, ownerToRelationshipProp.OwnerPropertyName);
            Assert.AreEqual(soloFromRelPropToMerge.RelationshipName, ownerToRelationshipProp.RelationshipName);
            Assert.AreEqual(soloFromRelPropToMerge.ToString(), ownerToRelationshipProp.ToString());
            // MatchBusinessObject takes the object being looked for and returns a predicate;
            // calling it with a candidate answers whether that candidate counts as the same
            // business object.
            var relationshipWithNameAndOwnerProp = mergeDMRelationshipPropBO.MatchBusinessObject(ownerToRelationshipProp);
            bool isMatch = relationshipWithNameAndOwnerProp(soloFromRelPropToMerge);
            // Equal relationship name plus equal owner-property name is expected to be enough for
            // a match.
            Assert.IsTrue(isMatch, "Rel Props should");
        }

        [Test]
        public void Test_FindDMRelProp_WhenRelNameMatchAndOwnerPropNotMatch_ShouldNotFind()
        {
            // Same resolution and cast as in the matching test above.
            var mergeDMRelationshipPropBO = (MergeBO<DMRelationshipProperty>)MergeableBORegistry.Instance.Resolve<DMRelationshipProperty>();
            DMRelationshipProperty ownerToRelationshipProp = CreateRelPropWithRelationship(RandomValueGen.GetRandomString(), RandomValueGen.GetRandomString());
            // Only the owner-property name differs here: the relationship name is copied, the
            // owner-property name is a fresh random string.
            var soloFromRelPropToMerge = CreateRelPropWithRelationship(ownerToRelationshipProp.Relationship.RelationshipName, RandomValueGen.GetRandomString());
            Assert.AreNotEqual(soloFromRelPropToMerge.OwnerPropertyName, ownerToRelationshipProp.OwnerPropertyName);
            Assert.AreEqual(soloFromRelPropToMerge.RelationshipName, ownerToRelationshipProp.RelationshipName);
            // ToString must differ too, so the two objects are distinguishable by more than one
            // field before the predicate is checked.
            Assert.AreNotEqual(soloFromRelPropToMerge.ToString(), ownerToRelationshipProp.ToString());
            var relationshipWithNameAndOwnerProp = mergeDMRelationshipPropBO.MatchBusinessObject(ownerToRelationshipProp);
            bool isMatch = relationshipWithNameAndOwnerProp(soloFromRelPropToMerge);
            // A shared relationship name alone must not produce a match; the owner-property name
            // has to agree as well.
            Assert.IsFalse(isMatch, "Rel Props should not match");
        }

        /// <summary>
        /// Builds an unsaved relationship with the given name and one relationship property
        /// attached to it. Property and ReverseRelationshipProperty are forced to null so the
        /// property carries no object links and only its names identify it. OwnerPropertyName is
        /// set after creation so the requested name wins over whatever the factory filled in.
        /// </summary>
        private static DMRelationshipProperty CreateRelPropWithRelationship(string relationshipName, string ownerPropName)
        {
            // The relationship name is the only value pinned; everything else comes from the
            // factory's valid defaults.
            DMRelationship dmClassRelationshipUnsaved = TestUtilsDMRelationship.GetTestFactory()
                                                                               .WithValue(relationship => relationship.RelationshipName, relationshipName)
                                                                               .CreateValidBusinessObject();
            var relProp =
                TestUtilsDMRelationshipProperty.GetTestFactory()
                                               .WithValue(property => property.Relationship, dmClassRelationshipUnsaved)
                                               .WithValue(property => property.Property, null as IDMProperty)
                                               .WithValue(property => property.ReverseRelationshipProperty, null as IDMRelationshipProperty)
                                               .CreateValidBusinessObject();
            // With Property null, this name is the sole owner identity that MatchBusinessObject
            // can compare.
            relProp.OwnerPropertyName = ownerPropName;
            return relProp;
        }

        [Test]
        public void Test_MatchBusinessObjectWhenRelationshipNameAndRelatedClassEqual_ShouldBeTrue()
        {
            // Rhino Mocks stubs of DMRelationship built through the ConstructForFakes constructor
            // argument; property setters on a stub simply store the value, so these objects act as
            // plain holders for the two names being compared.
            var dmRelationship = MockRepository.GenerateStub<DMRelationship>(default(ConstructForFakes));
            dmRelationship.RelationshipName = RandomValueGen.GetRandomString();
            dmRelationship.RelatedClassName = RandomValueGen.GetRandomString();
            // The candidate copies both names, so relationship name and related class name agree.
            var dmDMRelationshipToMatch = MockRepository.GenerateStub<DMRelationship>(default(ConstructForFakes));
            dmDMRelationshipToMatch.RelationshipName = dmRelationship.RelationshipName;
            dmDMRelationshipToMatch.RelatedClassName = dmRelationship.RelatedClassName;
            // Resolved from the registry and cast so that MatchBusinessObject can be called on
            // MergeBO<DMRelationship>.
            var mergeDMRelPropBO = (MergeBO<DMRelationship>) MergeableBORegistry.Instance.Resolve<DMRelationship>();
            Assert.AreEqual(dmRelationship.RelationshipName, dmDMRelationshipToMatch.RelationshipName);
            Assert.AreEqual(dmRelationship.RelatedClassName, dmDMRelationshipToMatch.RelatedClassName);
            // The predicate is built from the first relationship and applied to the second.
            var relationshipWithNameMatch = mergeDMRelPropBO.MatchBusinessObject(dmRelationship);
            var isMatch = relationshipWithNameMatch(dmDMRelationshipToMatch);
            // Equal RelationshipName and RelatedClassName together are expected to count as a
            // match.
            Assert.IsTrue(isMatch);
        }

        [Test]
        public void Test_MatchBusinessObjectWhenRelatedClassNotEqual_ShouldBeFalse()
        {
            var dmRelationship = MockRepository.GenerateStub<DMRelationship>(default(ConstructForFakes));
            dmRelationship.RelationshipName = RandomValueGen.GetRandomString();
            dmRelationship.RelatedClassName = RandomValueGen.GetRandomString();
            // Same name as the first relationship but a different random related class name.
            var dmRelationshipToMatch = MockRepository.GenerateStub<DMRelationship>(default(ConstructForFakes));
            dmRelationshipToMatch.RelationshipName = dmRelationship.RelationshipName;
            dmRelationshipToMatch.RelatedClassName = RandomValueGen.GetRandomString();
            var mergeDMRelPropBO = (MergeBO<DMRelationship>) MergeableBORegistry.Instance.Resolve<DMRelationship>();
            Assert.AreEqual(dmRelationship.RelationshipName, dmRelationshipToMatch.RelationshipName);
            Assert.AreNotEqual(dmRelationship.RelatedClassName, dmRelationshipToMatch.RelatedClassName);
            var relationshipWithNameMatch = mergeDMRelPropBO.MatchBusinessObject(dmRelationship);
            var isMatch = relationshipWithNameMatch(dmRelationshipToMatch);
            // A matching relationship name is not sufficient; the related class name must agree
            // too.
            Assert.IsFalse(isMatch);
        }

        [Test]
        public void Test_MatchBusinessObjectWhenRelationshipNameNotEqual_ShouldBeFalse()
        {
            var dmRelationship = MockRepository.GenerateStub<DMRelationship>(default(ConstructForFakes));
            dmRelationship.RelationshipName = RandomValueGen.GetRandomString();
            dmRelationship.RelatedClassName = RandomValueGen.GetRandomString();
            var dmDMRelationshipToMatch = MockRepository.GenerateStub<DMRelationship>(default(ConstructForFakes));
            // Here only the relationship name differs, while the related class name is copied.
            dmDMRelationshipToMatch.RelationshipName = RandomValueGen.GetRandomString();
            dmDMRelationshipToMatch.RelatedClassName = dmRelationship.RelatedClassName;
            var mergeDMRelPropBO = (MergeBO<DMRelationship>) MergeableBORegistry.Instance.Resolve<DMRelationship>();
            Assert.AreNotEqual(dmRelationship.RelationshipName, dmDMRelationshipToMatch.RelationshipName);
            Assert.AreEqual(dmRelationship.RelatedClassName, dmDMRelationshipToMatch.RelatedClassName);
            var relationshipWithNameMatch = mergeDMRelPropBO.MatchBusinessObject(dmRelationship);
            bool isMatch = relationshipWithNameMatch(dmDMRelationshipToMatch);
            // Together with the two tests above, this covers both fields: a mismatch in either one
            // rejects the match.
            Assert.IsFalse(isMatch);
        }

        [Test]
        public void Test_MergeDMClass_WithAddedRelationship_ShouldCreateMergedRelationship()
        {
            // The from class starts with exactly one property and no relationships.
            DMProperty ownerPropFrom;
            var ownerFromClass = GetClassWithOneProp(out ownerPropFrom);
            var mergeDMClassBO = new MergeBO<DMClass>();
            // Passing null as the target makes MergeBOFrom create a new class. It is copied before
            // any relationship exists, so the copy has the property but zero relationships, as
            // asserted below.
            DMClass toOwnerClassSolo = mergeDMClassBO.MergeBOFrom(ownerFromClass, null);
            // From here on only the from side changes: it gets a relationship, one relationship
            // property tied to the owner property, and a related class.
            DMRelationship ownerToRelationship = CreateRelationship(ownerFromClass);
            DMRelationshipProperty ownerToRelationshipProp = CreateRelProp(ownerToRelationship, ownerPropFrom);
            SetRelatedClass(ownerToRelationship, ownerToRelationshipProp);
            // CreateRelationship sets ClassDM, which is how the relationship ends up in the from
            // class's RelationshipsDM.
            Assert.AreEqual(1, ownerFromClass.RelationshipsDM.Count);
            Assert.AreEqual(1, ownerToRelationship.RelationshipProperties.Count);
            Assert.AreEqual(0, toOwnerClassSolo.RelationshipsDM.Count);
            Assert.AreEqual(1, toOwnerClassSolo.Properties.Count);

            var mergeDMClassBO1 = new MergeBO<DMClass>();
            // A second merge into the existing copy. It should add the new relationship while
            // keeping the property count at one, so the property already present is not
            // duplicated.
            DMClass toOwnerClassMerged = mergeDMClassBO1.MergeBOFrom(ownerFromClass, toOwnerClassSolo);
            Assert.AreEqual(1, toOwnerClassMerged.RelationshipsDM.Count);
            Assert.AreEqual(1, toOwnerClassMerged.Properties.Count);
            DMRelationship actualOwnerToRelationship = toOwnerClassMerged.RelationshipsDM[0];
            Assert.AreEqual(actualOwnerToRelationship.RelationshipName, ownerToRelationship.RelationshipName);
            // Only the relationship's own data is copied; the ReverseRelationship object link is
            // left null.
            Assert.IsNull(actualOwnerToRelationship.ReverseRelationship, "The reverse relationship will be fixed in the Post Load Processor for now should be null");
        }

        [Test]
        public void Test_MergeRelationship_WithAddedRelProp_ShouldCreateMergedRelProp()
        {
            // Passing null leaves the relationship with no owning class, so the merge is exercised
            // at relationship level alone.
            var ownerToRelationship = CreateRelationship(null);
            // Copied before the relationship property is added, so the copy starts with no
            // relationship properties.
            DMRelationship toOwnerRelationshipSolo = new MergeBO<DMRelationship>().MergeBOFrom(ownerToRelationship, null);
            // This overload works with plain name strings instead of DMProperty objects.
            var ownerToRelationshipProp = CreateRelProp(ownerToRelationship, TestUtilsShared.GetRandomString(), TestUtilsShared.GetRandomString());

            Assert.AreEqual(1, ownerToRelationship.RelationshipProperties.Count);
            Assert.IsNotNullOrEmpty(ownerToRelationshipProp.OwnerPropertyName);
            Assert.IsNotNullOrEmpty(ownerToRelationshipProp.RelatedPropertyName);

            Assert.AreEqual(0, toOwnerRelationshipSolo.RelationshipProperties.Count);

            var mergeDMRelationshipBO = new MergeBO<DMRelationship>();
            // The return value is ignored because the assertions read the target directly; the
            // merge is expected to add the relationship property into the existing target
            // relationship.
            mergeDMRelationshipBO.MergeBOFrom(ownerToRelationship, toOwnerRelationshipSolo);
            Assert.AreEqual(1, toOwnerRelationshipSolo.RelationshipProperties.Count);

            var actualOwnerToRelationshipProp = toOwnerRelationshipSolo.RelationshipProperties[0];
            // Both name fields must be carried across, since there are no property objects to
            // copy.
            Assert.AreEqual(ownerToRelationshipProp.OwnerPropertyName, actualOwnerToRelationshipProp.OwnerPropertyName);
            Assert.AreEqual(ownerToRelationshipProp.RelatedPropertyName, actualOwnerToRelationshipProp.RelatedPropertyName);
        }

        [Test]
        public void Test_MergeDMClass_WithAddedRelationship_ShouldCreateRelWithSpecialPropsSet()
        {
            DMProperty ownerPropFrom;
            var ownerFromClass = GetClassWithOneProp(out ownerPropFrom);
            var mergeDMClassBO = new MergeBO<DMClass>();
            // Same setup as the earlier class-merge test: the copy is taken before the
            // relationship is added.
            DMClass toOwnerClassSolo = mergeDMClassBO.MergeBOFrom(ownerFromClass, null);
            DMRelationship ownerToRelationship = CreateRelationship(ownerFromClass);
            DMRelationshipProperty ownerToRelationshipProp = CreateRelProp(ownerToRelationship, ownerPropFrom);
            SetRelatedClass(ownerToRelationship, ownerToRelationshipProp);
            Assert.AreEqual(1, ownerFromClass.RelationshipsDM.Count);
            Assert.AreEqual(1, ownerToRelationship.RelationshipProperties.Count);
            // These preconditions make sure the source really has a reverse relationship and
            // related names. Without them, the equality checks after the merge could pass with
            // null on both sides.
            Assert.IsNotNull(ownerToRelationship.ReverseRelationship);
            Assert.IsNotNull(ownerToRelationship.ReverseRelationshipName);
            Assert.IsNotNull(ownerToRelationship.RelatedClassName);
            Assert.IsNotNull(ownerToRelationship.RelatedAssemblyName);
            Assert.AreEqual(0, toOwnerClassSolo.RelationshipsDM.Count);
            Assert.AreEqual(1, toOwnerClassSolo.Properties.Count);

            var mergeDMClassBO1 = new MergeBO<DMClass>();
            DMClass toOwnerClassMerged = mergeDMClassBO1.MergeBOFrom(ownerFromClass, toOwnerClassSolo);
            Assert.AreEqual(1, toOwnerClassMerged.RelationshipsDM.Count);
            DMRelationship actualOwnerToRelationship = toOwnerClassMerged.RelationshipsDM[0];
            // The reverse link object is not copied, but the names that describe it are, so it can
            // be rebuilt later from ReverseRelationshipName, RelatedClassName and
            // RelatedAssemblyName.
            Assert.IsNull(actualOwnerToRelationship.ReverseRelationship, "The reverse relationship will be fixed in the Post Load Processor for now should be null");
            Assert.AreEqual(ownerToRelationship.ReverseRelationshipName, actualOwnerToRelationship.ReverseRelationshipName);
            Assert.AreEqual(ownerToRelationship.RelatedClassName, actualOwnerToRelationship.RelatedClassName);
            Assert.AreEqual(ownerToRelationship.RelatedAssemblyName, actualOwnerToRelationship.RelatedAssemblyName);
        }

        [Test]
        public void Test_MergeDMClass_WithAddedRelationship_ShouldCreateRelPropWithSpecialPropsSet()
        {
            DMProperty ownerPropFrom;
            var ownerFromClass = GetClassWithOneProp(out ownerPropFrom);
            var mergeDMClassBO = new MergeBO<DMClass>();
            // Copy taken before the relationship exists, as in the tests above.
            DMClass toOwnerClassSolo = mergeDMClassBO.MergeBOFrom(ownerFromClass, null);
            DMRelationship ownerToRelationship = CreateRelationship(ownerFromClass);
            DMRelationshipProperty ownerToRelationshipProp = CreateRelProp(ownerToRelationship, ownerPropFrom);
            SetRelatedClass(ownerToRelationship, ownerToRelationshipProp);
            Assert.AreEqual(1, ownerFromClass.RelationshipsDM.Count);
            Assert.AreEqual(1, ownerToRelationship.RelationshipProperties.Count);
            // The source relationship property must have a reverse property and a related property
            // name, so the later equality check compares real values.
            Assert.IsNotNull(ownerToRelationshipProp.ReverseRelationshipProperty);
            Assert.IsNotNull(ownerToRelationshipProp.RelatedPropertyName);
            Assert.AreEqual(0, toOwnerClassSolo.RelationshipsDM.Count);
            Assert.AreEqual(1, toOwnerClassSolo.Properties.Count);

            var mergeDMClassBO1 = new MergeBO<DMClass>();
            DMClass toOwnerClassMerged = mergeDMClassBO1.MergeBOFrom(ownerFromClass, toOwnerClassSolo);
            Assert.AreEqual(1, toOwnerClassMerged.RelationshipsDM.Count);
            DMRelationship actualOwnerToRelationship = toOwnerClassMerged.RelationshipsDM[0];
            Assert.AreEqual(1, actualOwnerToRelationship.RelationshipProperties.Count);
            DMRelationshipProperty actualOwnerToRelationshipProp = actualOwnerToRelationship.RelationshipProperties[0];
            // Object references on the merged relationship property (RelatedProperty,
            // ReverseRelationshipProperty) are left null, while RelatedPropertyName is copied as
            // text.
            Assert.IsNull(actualOwnerToRelationshipProp.RelatedProperty);
            Assert.IsNull(actualOwnerToRelationshipProp.ReverseRelationshipProperty);
            Assert.AreEqual(ownerToRelationshipProp.RelatedPropertyName, actualOwnerToRelationshipProp.RelatedPropertyName);
        }

        [Test]
        public void Test_MergeAssembly_WithDMClassAddedRelationship_ShouldCreateRelPropWithSpecialPropsSet()
        {
            DMProperty ownerPropFrom;
            var ownerFromClass = GetClassWithOneProp(out ownerPropFrom);
            // The source class and the target copy each get their own factory-made assembly, but
            // both assemblies belong to the same solution.
            DMSolution dmSolution = new DMSolution(RandomValueGen.GetRandomString(10));
            ownerFromClass.Assembly = GetValidAssembly(dmSolution);
            var mergeDMClassBO = new MergeBO<DMClass>();
            // The copy is made before the target assembly is assigned, and the assignment follows
            // right after.
            DMClass toOwnerClassSolo = mergeDMClassBO.MergeBOFrom(ownerFromClass, null);
            toOwnerClassSolo.Assembly = GetValidAssembly(dmSolution);
            DMRelationship ownerToRelationship = CreateRelationship(ownerFromClass);
            DMRelationshipProperty ownerToRelationshipProp = CreateRelProp(ownerToRelationship, ownerPropFrom);
            DMProperty relatedPropFrom;
            // An explicit related class with one property is placed in the source class's
            // assembly, so the source assembly holds both ends of the relationship.
            DMClass relatedClassFrom = GetClassWithOneProp(out relatedPropFrom);
            relatedClassFrom.Assembly = ownerFromClass.Assembly;
            // The overload with an explicit related class and related property is used, so the
            // relationship's reverse side points at a known class in the source assembly.
            SetRelatedClass(ownerToRelationship, relatedClassFrom, ownerToRelationshipProp, relatedPropFrom);
            Assert.AreEqual(1, ownerFromClass.RelationshipsDM.Count);
            Assert.AreEqual(1, ownerToRelationship.RelationshipProperties.Count);
            Assert.IsNotNull(ownerToRelationshipProp.ReverseRelationshipProperty);
            Assert.IsNotNull(ownerToRelationshipProp.RelatedPropertyName);
            Assert.AreEqual(0, toOwnerClassSolo.RelationshipsDM.Count);
            Assert.AreEqual(1, toOwnerClassSolo.Properties.Count);

            var mergeDMAssemblyBO = new MergeBO<DMAssembly>();
            // The merge is started at assembly level, yet the assertions read the target class.
            // The relationship must reach toOwnerClassSolo through the assembly's classes.
            mergeDMAssemblyBO.MergeBOFrom(ownerFromClass.Assembly, toOwnerClassSolo.Assembly);
            Assert.AreEqual(1, toOwnerClassSolo.RelationshipsDM.Count);
            DMRelationship actualOwnerToRelationship = toOwnerClassSolo.RelationshipsDM[0];
            // Assembly-level merging shows the same rule as class-level merging: names are copied,
            // reverse object links are null.
            Assert.IsNull(actualOwnerToRelationship.ReverseRelationship, "The reverse relationship will be fixed in the Post Load Processor for now should be null");
            Assert.AreEqual(ownerToRelationship.ReverseRelationshipName, actualOwnerToRelationship.ReverseRelationshipName);
            Assert.AreEqual(ownerToRelationship.RelatedClassName, actualOwnerToRelationship.RelatedClassName);
            Assert.AreEqual(ownerToRelationship.RelatedAssemblyName, actualOwnerToRelationship.RelatedAssemblyName);
            Assert.AreEqual(1, actualOwnerToRelationship.RelationshipProperties.Count);
            DMRelationshipProperty actualOwnerToRelationshipProp = actualOwnerToRelationship.RelationshipProperties[0];
            // Relationship-property object references are null here too; only RelatedPropertyName
            // travels.
            Assert.IsNull(actualOwnerToRelationshipProp.RelatedProperty);
            Assert.IsNull(actualOwnerToRelationshipProp.ReverseRelationshipProperty);
            Assert.AreEqual(ownerToRelationshipProp.RelatedPropertyName, actualOwnerToRelationshipProp.RelatedPropertyName);
        }

        [Test]
        public void Test_Accept_MergeSolution_WithDMClassAddedRelationship_ShouldCreateRelPropWithSpecialPropsSet()
        {
            DMProperty ownerPropFrom;
            var ownerFromClass = GetClassWithOneProp(out ownerPropFrom);
            var fromSolutionCreator = new SolutionCreator();
            // CreateSolution supplies a solution with a DefaultAssembly. The copy is taken before
            // any class is attached, so the copied solution's first assembly starts empty.
            DMSolution dmSolution = SolutionCreator.CreateSolution();
            DMSolution dmSolutionSoloToMerge = new MergeBO<DMSolution>().MergeBOFrom(dmSolution, null);
            // The source class joins the source solution's default assembly after the copy, so
            // only the source side has it at this point.
            ownerFromClass.Assembly = dmSolution.DefaultAssembly;
            var mergeDMClassBO = new MergeBO<DMClass>();
            // A copy of the owner class is placed in the copied solution's first assembly. As a
            // result, the target assembly holds exactly one class, the owner, and no related
            // class.
            DMClass ownerToClass = mergeDMClassBO.MergeBOFrom(ownerFromClass, null);
            ownerToClass.Assembly = dmSolutionSoloToMerge.Assemblies[0];
            DMRelationship ownerToRelationship = CreateRelationship(ownerFromClass);
            DMRelationshipProperty ownerToRelationshipProp = CreateRelProp(ownerToRelationship, ownerPropFrom);
            DMProperty relatedPropFrom;
            // The related class is added to the source assembly only, giving it two classes
            // against one on the target side.
            DMClass relatedClassFrom = GetClassWithOneProp(out relatedPropFrom);
            relatedClassFrom.Assembly = ownerFromClass.Assembly;
            SetRelatedClass(ownerToRelationship, relatedClassFrom, ownerToRelationshipProp, relatedPropFrom);
            Assert.AreEqual(1, ownerFromClass.RelationshipsDM.Count);
            Assert.AreEqual(1, ownerToRelationship.RelationshipProperties.Count);
            Assert.IsNotNull(ownerToRelationshipProp.ReverseRelationshipProperty);
            Assert.IsNotNull(ownerToRelationshipProp.RelatedPropertyName);
            // Two source classes (owner and related) against one target class is the difference
            // the solution merge has to reconcile.
            Assert.AreEqual(2, dmSolution.Assemblies[0].Classes.Count, "Should have owner and related class for the relationship");
            Assert.AreEqual(0, ownerToClass.RelationshipsDM.Count);
            Assert.AreEqual(1, ownerToClass.Properties.Count);
            Assert.IsNotNull(ownerToClass.Assembly);
            Assert.AreSame(dmSolutionSoloToMerge, ownerToClass.Solution);
            Assert.AreEqual(1, dmSolutionSoloToMerge.Assemblies[0].Classes.Count, "Should have owner and related class for the relationship");

            var mergeDMSolutionBO = new MergeBO<DMSolution>();
            // Merging into an existing target returns that same target instance rather than a new
            // solution, as the AreSame checks confirm.
            DMSolution mergedDMSolution = mergeDMSolutionBO.MergeBOFrom(dmSolution, dmSolutionSoloToMerge);
            Assert.AreSame(mergedDMSolution, dmSolutionSoloToMerge);
            Assert.AreSame(mergedDMSolution, ownerToClass.Solution);
            Assert.AreEqual(1, mergedDMSolution.Assemblies.Count);
            DMAssembly mergedDMAssembly = mergedDMSolution.Assemblies[0];
            // The related class did not exist in the target, so the merge created it, bringing the
            // assembly to two classes.
            Assert.AreEqual(2, mergedDMAssembly.Classes.Count, "Created New Related Class");
            Assert.AreEqual(1, ownerToClass.RelationshipsDM.Count);
            DMRelationship actualOwnerToRelationship = ownerToClass.RelationshipsDM[0];
            Assert.IsNull(actualOwnerToRelationship.ReverseRelationship, "The reverse relationship will be fixed in the Post Load Processor for now should be null");
            Assert.AreEqual(ownerToRelationship.ReverseRelationshipName, actualOwnerToRelationship.ReverseRelationshipName);
            Assert.AreEqual(ownerToRelationship.RelatedClassName, actualOwnerToRelationship.RelatedClassName);
            Assert.AreEqual(ownerToRelationship.RelatedAssemblyName, actualOwnerToRelationship.RelatedAssemblyName);
            Assert.AreEqual(1, actualOwnerToRelationship.RelationshipProperties.Count);
            DMRelationshipProperty actualOwnerToRelationshipProp = actualOwnerToRelationship.RelationshipProperties[0];
            Assert.IsNull(actualOwnerToRelationshipProp.RelatedProperty);
            // OwnerPropertyName must still be filled in, even though the related and reverse
            // objects are not linked.
            Assert.IsNotNull(actualOwnerToRelationshipProp.OwnerPropertyName);
            Assert.IsNull(actualOwnerToRelationshipProp.ReverseRelationshipProperty);
            Assert.AreEqual(ownerToRelationshipProp.RelatedPropertyName, actualOwnerToRelationshipProp.RelatedPropertyName);

            // With exactly two classes in the assembly, the one that is not the owner copy must be
            // the newly created related class.
            DMClass toRelatedClass = mergedDMAssembly.Classes.Find(@class => @class != ownerToClass);
            // The created related class carries the reverse relationship from the source. Its
            // RelatedClassName is the owner class name, and its one relationship property's
            // RelatedPropertyName is the owner's property name: each end names the other.
            Assert.AreEqual(1, toRelatedClass.RelationshipsDM.Count);
            DMRelationship actualRelatedToRelationship = toRelatedClass.RelationshipsDM[0];
            Assert.AreEqual(ownerToClass.ClassNameBO, actualRelatedToRelationship.RelatedClassName);
            // As on the owner side, the reverse link object stays null after the merge alone.
            Assert.IsNull(actualRelatedToRelationship.ReverseRelationship);
            Assert.AreEqual(1, actualRelatedToRelationship.RelationshipProperties.Count);
            DMRelationshipProperty actualRelatedToRelPropertyRelProp = actualRelatedToRelationship.RelationshipProperties[0];
            Assert.IsNull(actualRelatedToRelPropertyRelProp.RelatedProperty);
            Assert.IsNull(actualRelatedToRelPropertyRelProp.ReverseRelationshipProperty);
            Assert.AreEqual(ownerPropFrom.PropertyName, actualRelatedToRelPropertyRelProp.RelatedPropertyName);
        }

        [Test]
        public void Test_Accept_PostLoadProcessMergedSolution_ShouldFixReverseRelationshipAndReverseRelProps()
        {
            DMProperty ownerPropFrom;
            var ownerFromClass = GetClassWithOneProp(out ownerPropFrom);
            var fromSolutionCreator = new SolutionCreator();
            DMSolution dmSolution = SolutionCreator.CreateSolution();
            // Same setup as the previous test: copy the solution first, then attach the owner
            // class to the source solution and its copy to the target.
            DMSolution dmSolutionSoloToMerge = new MergeBO<DMSolution>().MergeBOFrom(dmSolution, null);
            ownerFromClass.Assembly = dmSolution.DefaultAssembly;
            var mergeDMClassBO = new MergeBO<DMClass>();
            DMClass ownerToClass = mergeDMClassBO.MergeBOFrom(ownerFromClass, null);
            ownerToClass.Assembly = dmSolutionSoloToMerge.Assemblies[0];
            DMRelationship ownerToRelationship = CreateRelationship(ownerFromClass);
            DMRelationshipProperty ownerToRelationshipProp = CreateRelProp(ownerToRelationship, ownerPropFrom);
            DMProperty relatedPropFrom;
            DMClass relatedClassFrom = GetClassWithOneProp(out relatedPropFrom);
            relatedClassFrom.Assembly = ownerFromClass.Assembly;
            // The related class exists on the source side only, so the solution merge must create
            // it in the target.
            SetRelatedClass(ownerToRelationship, relatedClassFrom, ownerToRelationshipProp, relatedPropFrom);
            Assert.AreEqual(1, ownerFromClass.RelationshipsDM.Count);
            Assert.AreEqual(1, ownerToRelationship.RelationshipProperties.Count);
            Assert.IsNotNull(ownerToRelationshipProp.ReverseRelationshipProperty);
            Assert.IsNotNull(ownerToRelationshipProp.RelatedPropertyName);
            Assert.AreEqual(2, dmSolution.Assemblies[0].Classes.Count, "Should have owner and related class for the relationship");
            Assert.AreEqual(0, ownerToClass.RelationshipsDM.Count);
            Assert.AreEqual(1, ownerToClass.Properties.Count);
            Assert.IsNotNull(ownerToClass.Assembly);
            Assert.AreSame(dmSolutionSoloToMerge, ownerToClass.Solution);
            Assert.AreEqual(1, dmSolutionSoloToMerge.Assemblies[0].Classes.Count, "Should have owner and related class for the relationship");

            var mergeDMSolutionBO = new MergeBO<DMSolution>();
            // The merge runs first. Post-load processing works on the merged result, so running it
            // before the merge would leave the new related class and its reverse relationship
            // unprocessed.
            DMSolution mergedDMSolution = mergeDMSolutionBO.MergeBOFrom(dmSolution, dmSolutionSoloToMerge);
            // DMSolutionPostLoadProcessor gets an AutoResolvingUnityContainer, and ProcessSolution
            // is run over the whole merged solution. It is expected to turn the copied names back
            // into object links.
            var postProcessor = new DMSolutionPostLoadProcessor(new AutoResolvingUnityContainer());
            postProcessor.ProcessSolution(mergedDMSolution);

            Assert.AreSame(mergedDMSolution, dmSolutionSoloToMerge);
            Assert.AreSame(mergedDMSolution, ownerToClass.Solution);
            Assert.AreEqual(1, mergedDMSolution.Assemblies.Count);
            DMAssembly mergedDMAssembly = mergedDMSolution.Assemblies[0];
            Assert.AreEqual(2, mergedDMAssembly.Classes.Count, "Created New Related Class");
            Assert.AreEqual(1, ownerToClass.RelationshipsDM.Count);
            DMRelationship actualOwnerToRelationship = ownerToClass.RelationshipsDM[0];
            // After post-processing, the reverse link that the merge left null is expected to be
            // set.
            Assert.IsNotNull(actualOwnerToRelationship.ReverseRelationship, "The reverse relationship should be fixed in the Post Load Processor");
            Assert.AreEqual(1, actualOwnerToRelationship.RelationshipProperties.Count);
            DMRelationshipProperty actualOwnerToRelationshipProp = actualOwnerToRelationship.RelationshipProperties[0];
            Assert.AreEqual(ownerToRelationshipProp.RelatedPropertyName, actualOwnerToRelationshipProp.RelatedPropertyName);
            // Both the related property and the reverse relationship property are now expected to
            // be linked objects rather than only names.
            Assert.IsNotNull(actualOwnerToRelationshipProp.RelatedProperty, "The reverse  should be fixed in the Post Load Processor");
            Assert.IsNotNull(actualOwnerToRelationshipProp.ReverseRelationshipProperty, "The reverse  should be fixed in the Post Load Processor");

            DMClass toRelatedClass = mergedDMAssembly.Classes.Find(@class => @class != ownerToClass);
            Assert.AreEqual(1, toRelatedClass.RelationshipsDM.Count);
            DMRelationship actualRelatedToRelationship = toRelatedClass.RelationshipsDM[0];
            Assert.AreEqual(ownerToClass.ClassNameBO, actualRelatedToRelationship.RelatedClassName);
            Assert.IsNotNull(actualRelatedToRelationship.ReverseRelationship, "The reverse relationship should be fixed in the Post Load Processor");
            // AreSame checks that the two merged relationships point at each other, not at the
            // source model's relationships.
            Assert.AreSame(actualOwnerToRelationship, actualRelatedToRelationship.ReverseRelationship, "The reverse relationship should be fixed in the Post Load Processor");
            Assert.AreEqual(1, actualRelatedToRelationship.RelationshipProperties.Count);
            DMRelationshipProperty actualRelatedToRelPropertyRelProp = actualRelatedToRelationship.RelationshipProperties[0];
            // The related class's relationship property is expected to be linked both ways as
            // well.
            Assert.IsNotNull(actualRelatedToRelPropertyRelProp.RelatedProperty, "The reverse  should be fixed in the Post Load Processorl");
            Assert.IsNotNull(actualRelatedToRelPropertyRelProp.ReverseRelationshipProperty, "The reverse relationship should be fixed in the Post Load Processor");
            Assert.AreEqual(ownerPropFrom.PropertyName, actualRelatedToRelPropertyRelProp.RelatedPropertyName, "The reverse relationship should be fixed in the Post Load Processor");
        }

        /// <summary>
        /// Points the relationship at a given related class and the relationship property at a
        /// given related property. The tests assert that ReverseRelationship is non-null after
        /// RelatedClass is set. That reverse relationship is then filled with valid compulsory
        /// values and a random name, so it has a name of its own for the merge to copy.
        /// </summary>
        private static void SetRelatedClass(DMRelationship fromRelationship, DMClass relatedFromClass, DMRelationshipProperty ownerRelProp, DMProperty relatedProp)
        {
            fromRelationship.RelatedClass = relatedFromClass;
            ownerRelProp.RelatedProperty = relatedProp;
            // Runs after RelatedClass and RelatedProperty are set, because it works on the
            // ReverseRelationship the tests observe after those assignments.
            TestUtilsDMRelationship.GetTestFactory().UpdateCompulsoryProperties(fromRelationship.ReverseRelationship);
            fromRelationship.ReverseRelationship.RelationshipName = TestUtilsShared.GetRandomString();
        }

        /// <summary>
        /// Returns a factory-made valid assembly already attached to the given solution; tests that
        /// merge at assembly or solution level need classes to sit in such an assembly.
        /// </summary>
        private static DMAssembly GetValidAssembly(DMSolution solution)
        {
            return TestUtilsDMAssembly.GetTestFactory()
                                      .WithValue(assembly => assembly.Solution, solution)
                                      .CreateValidBusinessObject();
        }

        /// <summary>
        /// Same steps as the overload above, but with a freshly made related class that has one
        /// property and no assembly. This suits tests that only merge at class level.
        /// </summary>
        private static void SetRelatedClass(DMRelationship ownerRelationship, DMRelationshipProperty ownerRelProp)
        {
            DMProperty anyRelatedProp;
            var anyRelatedClass = GetClassWithOneProp(out anyRelatedProp);
            ownerRelationship.RelatedClass = anyRelatedClass;
            ownerRelProp.RelatedProperty = anyRelatedProp;
            // Gives the reverse relationship valid compulsory values and then a random name, so
            // ReverseRelationshipName has a real value to compare after the merge.
            TestUtilsDMRelationship.GetTestFactory().UpdateCompulsoryProperties(ownerRelationship.ReverseRelationship);
            ownerRelationship.ReverseRelationship.RelationshipName = TestUtilsShared.GetRandomString();
        }

        /// <summary>
        /// Creates a valid relationship whose ClassDM is the given class; this puts it in that
        /// class's RelationshipsDM. Passing null gives a relationship with no owning class.
        /// </summary>
        private static DMRelationship CreateRelationship(DMClass ownerFromClass)
        {
            return TestUtilsDMRelationship.GetTestFactory().WithValue(relationship => relationship.ClassDM, ownerFromClass).CreateValidBusinessObject();
        }

        /// <summary>
        /// Creates a valid relationship property on the given relationship, with its Property set
        /// to the given owner property object.
        /// </summary>
        private static DMRelationshipProperty CreateRelProp(DMRelationship ownerRelationship, DMProperty ownerProp)
        {
            return TestUtilsDMRelationshipProperty.GetTestFactory()
                                                  .WithValue(relProp => relProp.Relationship, ownerRelationship)
                                                  .WithValue(relProp => relProp.Property, ownerProp)
                                                  .CreateValidBusinessObject();
        }

        /// <summary>
        /// Creates a relationship property identified only by names. OwnerPropertyName and
        /// RelatedPropertyName are assigned after creation, so the caller's values replace whatever
        /// the factory set.
        /// </summary>
        private static DMRelationshipProperty CreateRelProp(DMRelationship ownerRelationship, string ownerPropName, string relPropName)
        {
            DMRelationshipProperty relProp = TestUtilsDMRelationshipProperty.GetTestFactory()
                                                                            .WithValue(relProp1 => relProp1.Relationship, ownerRelationship)
                                                                            .CreateValidBusinessObject();
            relProp.OwnerPropertyName = ownerPropName;
            relProp.RelatedPropertyName = relPropName;
            return relProp;
        }

        /// <summary>
        /// Builds a valid class with Assembly and AssemblyID forced to null, so it starts outside
        /// any assembly or solution, and gives it one unsaved property. Callers attach an assembly
        /// themselves when a test needs one.
        /// </summary>
        private static DMClass GetClassWithOneProp(out DMProperty dmProp)
        {
            DMClass ownerFromClass = TestUtilsDMClass.GetFactory()
                                                     .WithValue(@class => @class.Assembly, null)
                                                     .WithValue(@class => @class.AssemblyID, null)
                                                     .CreateValidBusinessObject();
            // The property is created for this class, which is why a copy of the class taken
            // afterwards reports exactly one property.
            dmProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty(ownerFromClass);
            return ownerFromClass;
        }


        private static DMPropRuleParameter AddCopiedPropRuleParam(DMPropRule toPropRule, DMPropRuleParameter fromPropRuleParam)
        {
            DMPropRuleParameter copyPropRuleParam = new DMPropRuleParameter();
            copyPropRuleParam.KeyName = fromPropRuleParam.KeyName;
            toPropRule.PropRuleParameters.Add(copyPropRuleParam);
            return copyPropRuleParam;
        }

        private static DMPropRuleParameter CreatePropRuleParam(DMPropRule defaultPropRule)
        {
            DMPropRuleParameter newPropRuleParam = defaultPropRule.PropRuleParameters.CreateBusinessObject();
            newPropRuleParam.KeyName = TestUtilsShared.GetRandomString();
            newPropRuleParam.Value = TestUtilsShared.GetRandomString();
            return newPropRuleParam;
        }
    }
}
