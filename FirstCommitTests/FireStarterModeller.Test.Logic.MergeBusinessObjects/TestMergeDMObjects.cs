/*
 * Tests merge behaviour on several model objects: the predicates that decide whether two objects
 * match, the merging of single relationships, marking a removed related object for deletion, dirty
 * tracking when a value is reassigned unchanged, and class properties checked after a DMSolution
 * merge. Merge services are either built directly as MergeBO<T> or resolved from
 * MergeableBORegistry. Fixture setup also maps every class in the assembly containing
 * FakeMergeableParent with Habanero.Smooth and adds the resulting definitions to the global
 * ClassDef.ClassDefs. This gives the fake mergeable types used in these tests class definitions
 * alongside the model's own.
 */
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using Firestarter.Test.Base;
using Firestarter.Test.Base.BusinessObjectMerger;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Smooth;
using Habanero.Testability;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    [TestFixture]
    public class TestMergeDMObjects
    {
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
            // AllClassesAutoMapper is given the global ClassDef collection before MapClasses runs,
            // and the new definitions are then added to that same collection.
            AllClassesAutoMapper.ClassDefCol = ClassDef.ClassDefs;
            var classDefCol = typeof(FakeMergeableParent).Assembly.MapClasses();
            ClassDef.ClassDefs.Add(classDefCol);
        }

        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_MatchBusinessObject_WhenBOsMatch_ShouldRetTrue()
        {
            //---------------Set up test pack-------------------
            var mergeBO = new MergeBO<DMPropRule>();
            // The target copies the source's PropRuleName, so the predicate built from the source
            // should accept it.
            var fromBO = new DMPropRule() { PropRuleName = TestUtilsShared.GetRandomString()};
            var toBO = new DMPropRule() {PropRuleName = fromBO.PropRuleName};
            Assert.AreEqual(fromBO.PropRuleName, toBO.PropRuleName);
            //---------------Assert Precondition----------------
            
            //---------------Execute Test ----------------------
            var matchBO = mergeBO.MatchBusinessObject(fromBO);
            var result = matchBO(toBO);
            //---------------Test Result -----------------------
            Assert.IsTrue(result);
        }

        [Test]
        public void Test_MatchBusinessObject_WhenBOsDoNotMatch_ShouldRetFalse()
        {
            //---------------Set up test pack-------------------
            var mergeBO = new MergeBO<DMPropRule>();
            var fromBO = new DMPropRule() { PropRuleName = TestUtilsShared.GetRandomString() };
            // Two independent random names; the assertion below makes sure they differ, so a false
            // result cannot come from an accidental collision.
            var toBO = new DMPropRule() { PropRuleName = TestUtilsShared.GetRandomString() };
            Assert.AreNotEqual(fromBO.PropRuleName, toBO.PropRuleName);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            var matchBO = mergeBO.MatchBusinessObject(fromBO);
            var result = matchBO(toBO);
            //---------------Test Result -----------------------
            Assert.IsFalse(result);
        }

        [Test]
        public void Test_MergeSingleRel_WhenMergeFromRelatedBONull_ShouldDoNothing()
        {
            //---------------Set up test pack-------------------
            var mergeBOSpy = new MergeBOSpy();
            var fromClass = new DMClass();
            // The relationship is looked up by the name "Assembly" and cast to the typed
            // SingleRelationship so its related object can be set and read directly.
            var fromSingle = (SingleRelationship<DMAssembly>) fromClass.Relationships["Assembly"];
            var toClass = new DMClass();
            var toSingle = (SingleRelationship<DMAssembly>)toClass.Relationships["Assembly"];
            var relatedBO = new DMAssembly();
            // Only the target side has a related assembly; the source side stays null.
            toSingle.SetRelatedObject(relatedBO);
            Assert.IsNull(fromSingle.GetRelatedObject());
            Assert.AreSame(relatedBO, toSingle.GetRelatedObject());
            //---------------Assert Precondition----------------
            
            //---------------Execute Test ----------------------
            mergeBOSpy.CallMergeSingleRelationship(fromSingle, toSingle);
            //---------------Test Result -----------------------
            Assert.IsNull(fromSingle.GetRelatedObject());
            // A null source relationship must leave the target's related object untouched rather
            // than clearing it.
            Assert.AreSame(relatedBO, toSingle.GetRelatedObject());
        }

        [Test]
        public void Test_MergeSingle_WhenNoFromSingleObject_ShouldMarkPendingChangesDelete()
        {
            //---------------Set up test pack-------------------
            var mergeBO = MergeableBORegistry.Instance.Resolve<UIGridInfo>();
            // The source grid info has no UIGridFilter, while the target gets one with a random
            // Columns value.
            var fromBo = TestUtilsUIGridInfo.CreateUnsavedValidUIGridInfo_WNoUIView();
            var toBo = new UIGridInfo();
            
            var toFilter = new UIGridFilter() {Columns = RandomValueGen.GetRandomInt()};
            toBo.UIGridFilter = toFilter;

            Assert.IsNotNull(toBo.UIGridFilter);
            Assert.IsNull(fromBo.UIGridFilter);
            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            mergeBO.MergeBOFrom(fromBo, toBo);
            //---------------Test Result -----------------------

            Assert.IsNotNull(toBo.UIGridFilter);
            // The filter is still attached to the target, but its PendingChangeType is Delete, so
            // the merge records the removal instead of detaching it.
            Assert.AreEqual(ChangeType.Delete, ((IMergableBo) toBo.UIGridFilter).PendingChangeType);
        }

        [Test]
        public void Test_BOIsDirty_WhenFalse_ShouldNotBeSetToTrueIfPropUpdatedToSaveValue()
        {
            //---------------Set up test pack-------------------
            var bo = TestUtilsDMSolution.CreateSavedDMSolution();
            // The saved solution starts clean; reassigning its own SolutionName must leave IsDirty
            // false.
            Assert.IsFalse(bo.Status.IsDirty);
            //---------------Execute Test ----------------------
            bo.SolutionName = bo.SolutionName;
            //---------------Test Result -----------------------
            Assert.IsFalse(bo.Status.IsDirty);
        }

        [Test]
        public void Test_IgnoresGenerateCodeProperty()
        {
            //---------------Set up test pack-------------------
            var unmodifiedSolution = TestUtilsShared.CreateSavedDMSolution(); 
            // The source-side class starts with GenerateCode false.
            var unmodifiedClass = TestUtilsDMClass.CreateSavedDMClass(unmodifiedSolution);
            unmodifiedClass.GenerateCode = false;

            var modifiedSolution = TestUtilsShared.CreateSavedDMSolution();
            var modifiedClass = TestUtilsDMClass.CreateSavedDMClass(modifiedSolution);
            // Sharing the class name makes the two classes a match for the merge, so only
            // GenerateCode differs between them.
            modifiedClass.ClassNameBO = unmodifiedClass.ClassNameBO;
            modifiedClass.GenerateCode = true;

            // The merge runs from unmodifiedSolution into modifiedSolution, and the assertion
            // reads GenerateCode on the source-side class.
            var mergeService = MergeableBORegistry.Instance.Resolve<DMSolution>();
            //---------------Execute Test ----------------------
            mergeService.MergeBOFrom(unmodifiedSolution, modifiedSolution);
            //---------------Test Result -----------------------
            Assert.IsFalse(unmodifiedClass.GenerateCode);
        }

        [Test]
        public void Test_IgnoresNeedsRegenerationProperty()
        {
            //---------------Set up test pack-------------------
            var unmodifiedSolution = TestUtilsShared.CreateSavedDMSolution();
            // The source-side class starts with NeedsRegeneration true.
            var unmodifiedClass = TestUtilsDMClass.CreateSavedDMClass(unmodifiedSolution);
            unmodifiedClass.NeedsRegeneration = true;

            var modifiedSolution = TestUtilsShared.CreateSavedDMSolution();
            var modifiedClass = TestUtilsDMClass.CreateSavedDMClass(modifiedSolution);
            // The class name is shared again so the classes match, with NeedsRegeneration set the
            // other way on the target.
            modifiedClass.ClassNameBO = unmodifiedClass.ClassNameBO;
            modifiedClass.NeedsRegeneration = false;

            // As in the previous test, the assertion reads the source-side class after merging
            // into modifiedSolution.
            var mergeService = MergeableBORegistry.Instance.Resolve<DMSolution>();
            //---------------Execute Test ----------------------
            mergeService.MergeBOFrom(unmodifiedSolution, modifiedSolution);
            //---------------Test Result -----------------------
            Assert.IsTrue(unmodifiedClass.NeedsRegeneration);
        }

       

    }
}
