/*
 * Checks how a DMObjectIdentity is merged, both directly and through its owning DMClass, using
 * merge services resolved from MergeableBORegistry. Each test builds an unsaved source with the
 * test utilities and hand-builds a target. It asserts the preconditions, calls MergeBOFrom(from,
 * to) and then inspects the returned object. Identity properties are expected to be matched by
 * PropertyName onto DMProp objects the target class already owns, not copied from the source. When
 * the target class has no identity, one must be created, flagged with a pending ChangeType.Create,
 * and its property added to the class.
 */
using System;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using System.Linq;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Test.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    [TestFixture]
    public class TestMergeDMObjectID
    {
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Runs once before any test in the fixture; SetupTest then calls the per-test
            // counterpart before each test.
            TestUtilsLogic.SetupFixture();
         }

        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_MergeDMObjectIdentity_WithNoProps_ShouldUpdateOIdName()
        {
            //---------------Set up test pack-------------------
            var mergeService = MergeableBORegistry.Instance.Resolve<DMObjectIdentity>();
            // The source is set to true and the target to false, so the equality checked after the
            // merge can only hold if the merge copies IsObjectID over the target's value.
            var fromBO = TestUtilsDMObjectIdentity.CreateUnsavedValidDMObjectIdentity();
            fromBO.IsObjectID = true;
            var toBO = new DMObjectIdentity { IsObjectID = false };
            // IsObjectID is nullable; GetValueOrDefault reads null as false.
            Assert.IsTrue(fromBO.IsObjectID.GetValueOrDefault());
            Assert.IsFalse(toBO.IsObjectID.GetValueOrDefault());
            //---------------Execute Test ----------------------
            var result = mergeService.MergeBOFrom(fromBO, toBO);
            //---------------Test Result -----------------------
            Assert.AreEqual(fromBO.IsObjectID, result.IsObjectID);
        }

        [Test]
        public void Test_MergeDMObjectIdentity_WithOIdProp_ShouldNotAffectTheOIdProp()
        {
            //---------------Set up test pack-------------------
            var mergeService = MergeableBORegistry.Instance.Resolve<DMObjectIdentity>();
            var fromBO = TestUtilsDMObjectIdentity.CreateUnsavedValidDMObjectIdentity();
            // The first, and by the precondition below the only, property of the source identity;
            // its name is what the merge matches on.
            var fromOIDProp = fromBO.Properties[0];

            var toBO = new DMObjectIdentity();
            var toClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            toBO.Class = toClass;
            // The prop is created on the target class and given the source prop's name, so it is a
            // match by PropertyName and not by reference.
            var toOIDProp = toClass.CreateDMProp();
            toOIDProp.PropertyName = fromOIDProp.PropertyName;
            toBO.Properties.Add(toOIDProp);
            
            Assert.AreEqual(1, fromBO.Properties.Count);
            Assert.AreEqual(1, toBO.Properties.Count);
        
            Assert.AreEqual(fromOIDProp.PropertyName, toOIDProp.PropertyName);
            // Distinct instances with equal names: this is what lets AreSame after the merge show
            // that the target's own prop was kept.
            Assert.AreNotSame(fromOIDProp, toOIDProp);
            
            //---------------Execute Test ----------------------
            var result = mergeService.MergeBOFrom(fromBO, toBO);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, result.Properties.Count);
            var resultProp = result.Properties[0];
            Assert.AreEqual(fromOIDProp.PropertyName, resultProp.PropertyName);
            // The merge matched the existing prop by name and left that instance in place instead
            // of swapping in the source prop.
            Assert.AreSame(toOIDProp, resultProp);
        }

        [Test]
        public void
            Test_MergeDMObjectIdentity_WithOIdProp_WhenNOProp_ShouldLinkOIdPropWithDMProp()
        {
            //---------------Set up test pack-------------------
            var mergeService = MergeableBORegistry.Instance.Resolve<DMObjectIdentity>();
            var fromBO = TestUtilsDMObjectIdentity.CreateUnsavedValidDMObjectIdentity();
            var fromOIDIProp = fromBO.Properties[0];

            var toBO = new DMObjectIdentity();
            var toClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            toBO.Class = toClass;
            // The prop is created on the target class but not added to toBO.Properties, so the
            // identity starts empty while its class already holds a prop with the matching name.
            var toOIDIProp = toClass.CreateDMProp();
            toOIDIProp.PropertyName = fromOIDIProp.PropertyName;
            Assert.AreEqual(1, fromBO.Properties.Count);
            Assert.AreEqual(0, toBO.Properties.Count);
            
            //---------------Execute Test ----------------------
            var result = mergeService.MergeBOFrom(fromBO, toBO);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, result.Properties.Count);
            var resultProp = result.Properties[0];
            // The merge linked the class's existing prop into the identity rather than creating a
            // new one.
            Assert.AreSame(toOIDIProp, resultProp);
        }

        [Test]
        public void
            Test_MergeDMClass_WhenTOClassNoObjectID_ShouldCreateAndLinkOIDProps()
        {
            //---------------Set up test pack-------------------
            var mergeService = MergeableBORegistry.Instance.Resolve<DMClass>();
            // This merge runs at class level: the service is resolved for DMClass and the source
            // class is reached through fromOID.Class.
            var fromOID = TestUtilsDMObjectIdentity.CreateUnsavedValidDMObjectIdentity();
            var fromClass = fromOID.Class;
            var fromPID = fromOID.Properties[0];

            // The target class gets a prop with the matching name but no ObjectIdentity, so the
            // merge has to create the identity.
            var toClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            var toPID = toClass.CreateDMProp();
            toPID.PropertyName = fromPID.PropertyName;
            Assert.AreEqual(1, fromOID.Properties.Count);
            Assert.IsNull(toClass.ObjectIdentity);

            //---------------Execute Test ----------------------
            var result = mergeService.MergeBOFrom(fromClass, toClass);
            //---------------Test Result -----------------------
            var ftOID = result.ObjectIdentity;
            Assert.IsNotNull(ftOID);
            Assert.AreEqual(1, ftOID.Properties.Count);
            var ftPID = ftOID.Properties[0];
            Assert.AreEqual(fromPID.PropertyName, ftPID.PropertyName);
            // PendingChangeType is read through IMergableBo; Create marks the identity as new on
            // the target side.
            Assert.AreEqual(ChangeType.Create, ((IMergableBo)ftOID).PendingChangeType);
        }

        [Test]
        public void
            Test_MergeObjectId_WhenIDPropNotOnClass_ShouldCreateOIDAndLinkPropName()
        {
            //---------------Set up test pack-------------------
            var mergeService = MergeableBORegistry.Instance.Resolve<DMClass>();
            var fromOID = TestUtilsDMObjectIdentity.CreateUnsavedValidDMObjectIdentity();
            var fromClass = fromOID.Class;
            var fromOIdProp = fromOID.Properties[0];

            // Unlike the previous test, the target class has no properties at all, which is
            // checked below both by a name lookup and by a count of 0.
            var toClass = TestUtilsDMClass.CreateUnsavedValidDMClass();

            Assert.AreEqual(1, fromOID.Properties.Count);
            Assert.IsNull(toClass.ObjectIdentity);
            var toODProp =
                toClass.Properties.FirstOrDefault(
                    property => property.PropertyName == fromOIdProp.PropertyName);
            Assert.IsNull(toODProp);

            Assert.AreEqual(0, toClass.Properties.Count);

            //---------------Execute Test ----------------------
            var result = mergeService.MergeBOFrom(fromClass, toClass);

            //---------------Test Result -----------------------
            var toOID = result.ObjectIdentity;
            Assert.IsNotNull(toOID);
            Assert.AreEqual(1, toOID.Properties.Count);
            var toProp = toOID.Properties[0];
            Assert.AreEqual(fromOIdProp.PropertyName, toProp.PropertyName);
            Assert.AreEqual(ChangeType.Create, ((IMergableBo)toOID).PendingChangeType);

            // The merge must add the prop to the class itself, not only to the identity;
            // FindPropByName then confirms that it carries the source name.
            Assert.AreEqual(1, toClass.Properties.Count, "ObjectIDProp should be added to class.");
            var toOIDProp = toClass.FindPropByName(fromOIdProp.PropertyName);
            Assert.IsNotNull(toOIDProp, "Created Prop should have correct prop name");
        }
    }
}
