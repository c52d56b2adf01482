/*
 * NUnit tests for the business-object merger, which copies state from a source object onto a
 * target through MergeBOFrom(from, to). The merger comes from MergeableBORegistry or, for
 * DMPropRule, is built directly as MergeBO<DMPropRule>. Each test builds a source, an optional
 * target, merges, then asserts on the target or on the returned object. The tests expect scalar
 * values to be copied, related objects such as property types, prop rules and lookup items to be
 * cloned rather than shared, and existing child objects to be updated in place. When the target is
 * null, the tests expect the merger to return a new object. TestUtilsLogic setup must run at
 * fixture and test level before any merge.
 */
using System;
using System.Linq;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using NUnit.Framework;
using Firestarter.Test.Base.TestUtilities;


namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    [TestFixture]
    public class TestMergeDMProps
    {
        /// <summary>
        /// Runs once before any test in the fixture, so shared environment setup from
        /// TestUtilsLogic is in place before the registry is used.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        /// <summary>
        /// Runs before every test so each test starts from the state TestUtilsLogic.SetupTest
        /// establishes and none depends on another's leftovers.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_MergeDMProperty_WhenMergeToNotNull_ShouldUpdateDMProperty()
        {
            // The registry hands out a merger for the requested business-object type, so each test
            // asks for the merger matching the type it merges.
            IMergeBO<DMProperty> merger = MergeableBORegistry.Instance.Resolve<DMProperty>();
            DMProperty mergeProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty_WithClassNull();
            mergeProp.DefaultValue = "SomeValue";
            // A fresh DMProperty has no default value set, which is what lets the precondition
            // below tell "not yet merged" apart from "merged".
            DMProperty mergeToProp = new DMProperty();
            Assert.AreNotEqual(mergeProp.DefaultValue, mergeToProp.DefaultValue);
            
            // The return value is ignored here because the merge writes into mergeToProp itself,
            // which is the object asserted on afterwards.
            merger.MergeBOFrom(mergeProp, mergeToProp);

            Assert.AreEqual(mergeProp.DefaultValue, mergeToProp.DefaultValue);
        }

        [Test]
        public void Test_MergeDMProperty_WhenMergePropHasASolution_ShouldUpdateDMPropertyType()
        {
            IMergeBO<DMProperty> merger = MergeableBORegistry.Instance.Resolve<DMProperty>();
            DMProperty mergeProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty_WithClassNull();
            // Assembly and type name are set on the source's existing PropertyType object rather
            // than by replacing it, so PropertyTypeString reflects both parts.
            mergeProp.PropertyType.AssemblyName = "System";
            mergeProp.PropertyType.PropertyTypeName = "Decimal";
            DMClass savedClass = TestUtilsDMClass.CreateSavedDMClass();
            // The target gets a saved class before merging, which the test name ties to the
            // property having a solution for its type to be resolved in.
            DMProperty mergeToProp = new DMProperty { Class = savedClass };
            Assert.IsNotNull(mergeProp.PropertyType);
            Assert.IsNotNullOrEmpty(mergeProp.PropertyTypeString);

            DMProperty result = merger.MergeBOFrom(mergeProp, mergeToProp);

            // AreNotSame checks that the merged property refers to its own type object, not the
            // source's instance, while the type string still matches.
            Assert.AreNotSame(mergeProp.PropertyType, result.PropertyType);
            Assert.AreEqual(mergeProp.PropertyTypeString, result.PropertyTypeString);
        }

        [Test]
        public void Test_MergeDMProperty_WhenMergePropHasASolutionAndNotStdType_ShouldUpdateCreateDMPropertyType()
        {
            IMergeBO<DMProperty> merger = MergeableBORegistry.Instance.Resolve<DMProperty>();
            DMProperty mergeProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty_WithClassNull();
            mergeProp.PropertyType.AssemblyName = "System";
            mergeProp.PropertyType.PropertyTypeName = "NonStd";
            DMClass savedClass = TestUtilsDMClass.CreateSavedDMClass();
            DMProperty mergeToProp = new DMProperty { Class = savedClass };
            Assert.IsNotNull(mergeProp.PropertyType);
            Assert.IsNotNullOrEmpty(mergeProp.PropertyTypeString);

            DMProperty result = merger.MergeBOFrom(mergeProp, mergeToProp);

            Assert.AreNotSame(mergeProp.PropertyType, result.PropertyType);
            // For a type name that is not a standard one, the expected string is the assembly and
            // type name joined by a dot, "System" + "NonStd" giving "System.NonStd".
            Assert.AreEqual("System.NonStd", result.PropertyTypeString);
        }

        [Test]
        public void Test_MergeDMClass_WhenMergeNewProp_ShouldCreateNewProp()
        {
            IMergeBO<DMClass> merger = MergeableBORegistry.Instance.Resolve<DMClass>();
            DMProperty mergeProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            // The type is set through the dotted string form here, whereas the earlier tests set
            // assembly and type name separately.
            mergeProp.PropertyTypeString = "System.Decimal";
            DMClass mergeToClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            Assert.IsNotNull(mergeProp.PropertyType);
            Assert.IsNotNullOrEmpty(mergeProp.PropertyTypeString);

            DMClass mergeClass = (DMClass)mergeProp.Class;
            // Argument order means this asserts 1 >= Count, so the source class holds at most one
            // property before the merge.
            Assert.GreaterOrEqual(1, mergeClass.Properties.Count);
            Assert.AreEqual(0, mergeToClass.Properties.Count);

            DMClass result = merger.MergeBOFrom(mergeClass, mergeToClass);

            Assert.AreEqual(mergeClass.Properties.Count, result.Properties.Count);
            // The merged property is looked up by name because the merge creates a separate
            // instance inside the target class rather than reusing mergeProp.
            IDMProperty resultsProp = result.GetDMProperty(mergeProp.PropertyName);
            Assert.AreNotSame(mergeProp.PropertyType, resultsProp.PropertyType);
            Assert.AreEqual(mergeProp.PropertyTypeString, resultsProp.PropertyTypeString);
        }

        [Test]
        public void Test_MergeDMProp_WhenAddDefaultRule_ShouldClonePropRuleAndAddToProp()
        {
            IMergeBO<DMProperty> merger = MergeableBORegistry.Instance.Resolve<DMProperty>();
            DMProperty mergeProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty_WithClassNull();
            // A random rule name makes the later name comparison meaningful, since the target
            // starts with no default rule at all.
            DMPropRule mergePropDefault = new DMPropRule {PropRuleName = TestUtilsShared.GetRandomString()};
            mergeProp.DefaultPropRule = mergePropDefault;
            mergeProp.DefaultValue = "SomeValue";
           
            DMProperty mergeToProp = new DMProperty();
            Assert.IsNull(mergeToProp.DefaultPropRule);

            merger.MergeBOFrom(mergeProp, mergeToProp);

            Assert.IsNotNull(mergeToProp.DefaultPropRule);
            Assert.AreEqual(mergePropDefault.PropRuleName, mergeToProp.DefaultPropRule.PropRuleName);
            // The rule must be a copy: equal name, but a different object from the source's rule.
            Assert.AreNotSame(mergePropDefault, mergeToProp.DefaultPropRule);
        }

        [Test]
        public void Test_MergeDMProp_WhenUpdateDefaultRule_ShouldClonePropRuleAndAddToProp()
        {
            IMergeBO<DMProperty> merger = MergeableBORegistry.Instance.Resolve<DMProperty>();
            DMProperty mergeProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty_WithClassNull();
            DMPropRule mergePropDefault = new DMPropRule { PropRuleName = TestUtilsShared.GetRandomString() };
            mergeProp.DefaultPropRule = mergePropDefault;
            mergeProp.DefaultValue = "SomeValue";
            DMPropRule existingDefaultPropRule = new DMPropRule();

            // The target already owns a default rule with no name set, so the merge must choose
            // between replacing it and updating it.
            DMProperty mergeToProp = new DMProperty { DefaultPropRule = existingDefaultPropRule };
            Assert.IsNotNull(mergeToProp.DefaultPropRule);
            Assert.AreNotEqual(mergePropDefault.PropRuleName, mergeToProp.DefaultPropRule.PropRuleName); 

            merger.MergeBOFrom(mergeProp, mergeToProp);

            Assert.IsNotNull(mergeToProp.DefaultPropRule);
            Assert.AreEqual(mergePropDefault.PropRuleName, mergeToProp.DefaultPropRule.PropRuleName);
            // AreSame shows the existing rule object is kept and only its values change; the
            // source rule is not swapped in.
            Assert.AreSame(existingDefaultPropRule, mergeToProp.DefaultPropRule);
            Assert.AreNotSame(mergePropDefault, mergeToProp.DefaultPropRule);
        }

        [Test]
        public void Test_MergeDMProp_WhenAddedRulesWithParameters_ShouldClonePropRuleAndParams()
        {
            IMergeBO<DMProperty> merger = MergeableBORegistry.Instance.Resolve<DMProperty>();
            DMProperty mergeProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty_WithClassNull();
            DMPropRule mergePropDefault = new DMPropRule { PropRuleName = TestUtilsShared.GetRandomString() };
            // CreatePropRuleParam creates the parameter through the rule's own collection, so it
            // is already attached to mergePropDefault before the rule is assigned.
            DMPropRuleParameter dmPropRuleParameter = CreatePropRuleParam(mergePropDefault);
            mergeProp.DefaultPropRule = mergePropDefault;
            mergeProp.DefaultValue = "SomeValue";

            DMProperty mergeToProp = new DMProperty();
            Assert.IsNull(mergeToProp.DefaultPropRule);

            merger.MergeBOFrom(mergeProp, mergeToProp);

            DMPropRule resultDefaultPropRule = mergeToProp.DefaultPropRule;
            Assert.IsNotNull(resultDefaultPropRule);
            Assert.AreEqual(1, resultDefaultPropRule.PropRuleParameters.Count);
            DMPropRuleParameter propRuleParameter = resultDefaultPropRule.PropRuleParameters.First();
            Assert.AreEqual(dmPropRuleParameter.KeyName, propRuleParameter.KeyName);
            // The copied parameter is expected to be flagged AppendNew, marking it as an addition
            // to the target rather than a change to an existing one.
            Assert.AreEqual(ChangeType.AppendNew, propRuleParameter.PendingChangeType);
        }

        [Test]
        public void Test_MergeDMProp_WhenTwoAddedRulesWithParameters_ShouldClonePropRuleAndParams()
        {
            IMergeBO<DMProperty> merger = MergeableBORegistry.Instance.Resolve<DMProperty>();
            DMProperty mergeProp = TestUtilsDMProperty.CreateUnsavedValidDMProperty_WithClassNull();
            DMPropRule mergePropDefault = new DMPropRule { PropRuleName = TestUtilsShared.GetRandomString() };
            var mergePropDefaultParam1 = CreatePropRuleParam(mergePropDefault);
            var mergePropDefaultParam2 = CreatePropRuleParam(mergePropDefault);

            mergeProp.DefaultPropRule = mergePropDefault;

            DMProperty mergeToProp = new DMProperty();
            Assert.IsNull(mergeToProp.DefaultPropRule);

            merger.MergeBOFrom(mergeProp, mergeToProp);

            DMPropRule resultDMPropRule = mergeToProp.DefaultPropRule;
            Assert.IsNotNull(resultDMPropRule);
            Assert.AreEqual(2, resultDMPropRule.PropRuleParameters.Count);
            DMPropRuleParameter propRuleParameter = resultDMPropRule.PropRuleParameters.First();
            // First and Last are compared with the first and second created parameters, so the
            // merge is expected to keep the source's parameter order.
            Assert.AreEqual(mergePropDefaultParam1.Value , propRuleParameter.Value);

            DMPropRuleParameter resultProp2 = resultDMPropRule.PropRuleParameters.Last();
            Assert.AreEqual(mergePropDefaultParam2.Value, resultProp2.Value);
        }

        [Test]
        public void Test_MergeDMPropRule_WhenTwoAddedRulesWithParameters_ShouldClonePropRuleParams()
        {
            // Unlike the property tests, this merger is constructed directly instead of being
            // resolved from the registry.
            IMergeBO<DMPropRule> merger = new MergeBO<DMPropRule>();
            DMPropRule mergeFromPropRule = new DMPropRule { PropRuleName = TestUtilsShared.GetRandomString() };
            var mergeFromPropRuleParam1 = CreatePropRuleParam(mergeFromPropRule);
            var mergeFromPropRuleParam2 = CreatePropRuleParam(mergeFromPropRule);

            DMPropRule mergeToPropRule = new DMPropRule();
            Assert.AreEqual(0, mergeToPropRule.PropRuleParameters.Count);

            merger.MergeBOFrom(mergeFromPropRule, mergeToPropRule);

            Assert.IsNotNull(mergeToPropRule);
            Assert.AreEqual(2, mergeToPropRule.PropRuleParameters.Count);
            DMPropRuleParameter propRuleParameter = mergeToPropRule.PropRuleParameters.First();
            Assert.AreEqual(mergeFromPropRuleParam1.Value, propRuleParameter.Value);

            DMPropRuleParameter resultProp2 = mergeToPropRule.PropRuleParameters.Last();
            Assert.AreEqual(mergeFromPropRuleParam2.Value, resultProp2.Value);
        }

        [Test]
        public void Test_MergeDMPropRule_WhenTwoUpdatedRulesWithParameters_ShouldUpdateParams()
        {
            IMergeBO<DMPropRule> merger = new MergeBO<DMPropRule>();
            DMPropRule mergeFromPropRule = new DMPropRule { PropRuleName = TestUtilsShared.GetRandomString() };
            var mergeFromPropRuleParam1 = CreatePropRuleParam(mergeFromPropRule);
            var mergeFromPropRuleParam2 = CreatePropRuleParam(mergeFromPropRule);

            DMPropRule mergeToPropRule = new DMPropRule();
            // The helper copies only KeyName, so key name is the only link between each target
            // parameter and its source parameter, and their values differ before the merge.
            DMPropRuleParameter mergedPropRuleParam1 = AddCopiedPropRuleParam(mergeToPropRule, mergeFromPropRuleParam1);
            DMPropRuleParameter mergedPropRuleParam2 = AddCopiedPropRuleParam(mergeToPropRule, mergeFromPropRuleParam2);
            Assert.AreEqual(2, mergeToPropRule.PropRuleParameters.Count);
            Assert.AreNotEqual(mergeFromPropRuleParam1.Value, mergedPropRuleParam1.Value);
            Assert.AreNotEqual(mergeFromPropRuleParam2.Value, mergedPropRuleParam2.Value);

            merger.MergeBOFrom(mergeFromPropRule, mergeToPropRule);

            Assert.IsNotNull(mergeToPropRule);
            Assert.AreEqual(2, mergeToPropRule.PropRuleParameters.Count);
            DMPropRuleParameter propRuleParameter = mergeToPropRule.PropRuleParameters.First();
            // AreSame confirms that existing parameters with a matching key are updated in place;
            // no new parameter objects are added, which keeps the count at 2.
            Assert.AreSame(mergedPropRuleParam1, propRuleParameter);
            Assert.AreEqual(mergeFromPropRuleParam1.Value, propRuleParameter.Value);

            DMPropRuleParameter resultProp2 = mergeToPropRule.PropRuleParameters.Last();
            Assert.AreSame(mergedPropRuleParam2, resultProp2);
            Assert.AreEqual(mergeFromPropRuleParam2.Value, resultProp2.Value);
        }

       

        [Test]
        public void Test_MergeDMPropRule_WhenOneRemovedParameters_ShouldUpdateParamsStatusToDelete()
        {
            IMergeBO<DMPropRule> merger = new MergeBO<DMPropRule>();
            DMPropRule mergeFromPropRule = new DMPropRule { PropRuleName = TestUtilsShared.GetRandomString() };
            var mergeFromPropRuleParam1 = CreatePropRuleParam(mergeFromPropRule);
            var mergeFromPropRuleParam2 = CreatePropRuleParam(mergeFromPropRule);

            DMPropRule mergeToPropRule = new DMPropRule();
            DMPropRuleParameter mergedPropRuleParam1 = AddCopiedPropRuleParam(mergeToPropRule, mergeFromPropRuleParam1);
            DMPropRuleParameter mergedPropRuleParam2 = AddCopiedPropRuleParam(mergeToPropRule, mergeFromPropRuleParam2);
            // The second parameter is taken out of the source only, after both have been copied to
            // the target, so the target still holds a parameter the source no longer has.
            mergeFromPropRule.PropRuleParameters.Remove(mergeFromPropRuleParam2);
            Assert.AreEqual(1, mergeFromPropRule.PropRuleParameters.Count);
            Assert.AreEqual(2, mergeToPropRule.PropRuleParameters.Count);
            Assert.AreNotEqual(mergeFromPropRuleParam1.Value, mergedPropRuleParam1.Value);
            Assert.AreNotEqual(ChangeType.Delete , mergedPropRuleParam1.PendingChangeType);
            Assert.AreNotEqual(ChangeType.Update, mergedPropRuleParam2.PendingChangeType);

            merger.MergeBOFrom(mergeFromPropRule, mergeToPropRule);

            Assert.IsNotNull(mergeToPropRule);
            // After merging, the target still holds two parameters; the removed one is not dropped
            // from the target's collection.
            Assert.AreEqual(2, mergeToPropRule.PropRuleParameters.Count);
            DMPropRuleParameter propRuleParameter = mergeToPropRule.PropRuleParameters.First();
            DMPropRuleParameter resultProp2 = mergeToPropRule.PropRuleParameters.Last();
        }

        [Test]
        public void Test_MergeDMRelProp_ShouldMergeOwnerPropNameAndRelPropName()
        {
            IMergeBO<DMRelationshipProperty> merger = MergeableBORegistry.Instance.Resolve<DMRelationshipProperty>();
            DMRelationshipProperty mergeFromRelProp = new DMRelationshipProperty
            {
                OwnerPropertyName = TestUtilsShared.GetRandomString(),
                RelatedPropertyName = TestUtilsShared.GetRandomString()
            };
            // A newly created relationship property already exposes a non-null reverse property,
            // which sets up the contrast with the merged result.
            Assert.IsNotNull(mergeFromRelProp.ReverseRelationshipProperty);

            // Passing null as the target makes the merger build and return a new
            // DMRelationshipProperty; the tests expect the reverse link not to be carried across,
            // while both property names are.
            DMRelationshipProperty result = merger.MergeBOFrom(mergeFromRelProp, null);
            Assert.IsNull(result.ReverseRelationshipProperty);
            Assert.AreEqual(mergeFromRelProp.OwnerPropertyName, result.OwnerPropertyName);
            Assert.AreEqual(mergeFromRelProp.RelatedPropertyName, result.RelatedPropertyName);
        }

        [Test]
        public void Test_MergeDMProp_WithRemovedSimpleLookup_ShouldRemoveSimpleLookup()
        {
            DMProperty savedProp = PropWithLList();
            IMergeBO<DMProperty> merger = MergeableBORegistry.Instance.Resolve<DMProperty>();
            // The first merge into null produces a copy taken while the source lookup list still
            // holds its single item.
            DMProperty clonedProp = merger.MergeBOFrom(savedProp, null);

            // Despite its name, cloneLUSList is the source's own list taken from savedProp, so
            // clearing it empties the source, not the copy.
            DMLookupListSimple cloneLUSList = (DMLookupListSimple) savedProp.LookupList;
            cloneLUSList.ListItems.RemoveAll(item => true);
            
            Assert.AreEqual(0, ((DMLookupListSimple) savedProp.LookupList).ListItems.Count);

            // The copy still has one item after the source was emptied, showing the list items
            // were cloned rather than shared.
            Assert.AreEqual(1, ((DMLookupListSimple) clonedProp.LookupList).ListItems.Count);
            // A second merge from the now-empty source, again into null, yields a fresh copy whose
            // list is empty too.
            DMProperty mergedProp = merger.MergeBOFrom(savedProp, null);
            Assert.AreEqual(0, ((DMLookupListSimple) savedProp.LookupList).ListItems.Count);
            Assert.AreEqual(0, ((DMLookupListSimple)mergedProp.LookupList).ListItems.Count);
        }

        /// <summary>
        /// Builds an unsaved property whose simple lookup list holds exactly one item, giving the
        /// lookup test a known starting count of 1.
        /// </summary>
        private static DMProperty PropWithLList()
        {
            DMProperty savedProp = new DMProperty();
            DMLookupListSimple doLUSList = new DMLookupListSimple();
            DMListItem doListItem = new DMListItem() {Display = "fdafa", Value = "fdafdas"};
            doLUSList.ListItems.Add(doListItem);
            savedProp.LookupList = doLUSList;
            return savedProp;
        }

        /// <summary>
        /// Adds to toPropRule a new parameter carrying only the source's KeyName, leaving its Value
        /// unset, and returns it so tests can check its identity after a merge.
        /// </summary>
        private static DMPropRuleParameter AddCopiedPropRuleParam(DMPropRule toPropRule, DMPropRuleParameter fromPropRuleParam)
        {
            DMPropRuleParameter dmPropRuleParameter = new DMPropRuleParameter {KeyName =  fromPropRuleParam.KeyName };
            toPropRule.PropRuleParameters.Add(dmPropRuleParameter);
            return dmPropRuleParameter;
        }


        /// <summary>
        /// Creates a parameter through the rule's PropRuleParameters collection, so it belongs to
        /// that rule, and gives it a random key and value so it differs from parameters made by
        /// AddCopiedPropRuleParam, whose Value is left unset.
        /// </summary>
        private static DMPropRuleParameter CreatePropRuleParam(DMPropRule defaultPropRule)
        {
            DMPropRuleParameter dmPropRuleParameter = defaultPropRule.PropRuleParameters.CreateBusinessObject();
            dmPropRuleParameter.KeyName = TestUtilsShared.GetRandomString();
            dmPropRuleParameter.Value = TestUtilsShared.GetRandomString();
            return dmPropRuleParameter;
        }

    }

}
