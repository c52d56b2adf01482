/*
 * NUnit tests for merging one DMUniqueConstraint into another, both directly and through a DMClass
 * merge. Each test gets its merger from MergeableBORegistry, builds a "from" object with the test
 * utilities and a bare or partly filled "to" object, checks its assumptions, then calls
 * MergeBOFrom. The tests pin down how unique constraint properties are created on the target and
 * linked to a DMProperty of the target's class by property name. When the target has no class,
 * properties are still created but stay unlinked.
 */
using System.Linq;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Test;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic.MergeBusinessObjects
{
    [TestFixture]
    // ReSharper disable once InconsistentNaming
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public class TestMergeDMUniqueConstraints
    {
        /// <summary>
        /// NUnit runs this once before any test in the fixture; SetupTest below runs before each
        /// test.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.SetupTest();
        }

        [Test]
        public void Test_MergeDMUniqueConstraint_WithNoProps_ShouldUpdateUCName()
        {
            //--------------Setup test pack------------------
            IMergeBO<DMUniqueConstraint> mergeDMUniqueConstraint = MergeableBORegistry.Instance.Resolve<DMUniqueConstraint>();
            // The factory constraint has a name and the new target has none, so after the merge an
            // equal name can only have come from the source.
            var fromUniqueConstraint = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            var toUniqueConstraint = new DMUniqueConstraint();
            Assert.IsNotNullOrEmpty(fromUniqueConstraint.UniqueConstraintName);
            Assert.IsNullOrEmpty(toUniqueConstraint.UniqueConstraintName);

            //---------------Execute Test ----------------------
            var mergedUniqueConstraint = mergeDMUniqueConstraint.MergeBOFrom(fromUniqueConstraint, toUniqueConstraint);
            //---------------Test Result -----------------------
            Assert.AreEqual(fromUniqueConstraint.UniqueConstraintName, mergedUniqueConstraint.UniqueConstraintName);
        }

        [Test]
        public void Test_MergeDMUniqueConstraint_WithUCPropNameSame_ShouldMapToToDMProp()
        {
            //--------------Setup test pack------------------
            IMergeBO<DMUniqueConstraint> mergeDMUniqueConstraint = MergeableBORegistry.Instance.Resolve<DMUniqueConstraint>();
            // Each side gets one constraint property with the same property name, and the target's
            // is already linked to a property on its own class.
            var fromUniqueConstraint = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            DMUniqueConstraintProperty fromUCP = TestUtilsDMUniqueConstraintProperty.CreateUnsavedValidDMUniqueConstraintProperty(fromUniqueConstraint);
            var toUniqueConstraint = new DMUniqueConstraint();
            // A saved class gives the target constraint a parent whose DMProperties the merge can
            // search by name.
            var toDMClass = TestUtilsDMClass.CreateSavedDMClassWithOID(3);
            toUniqueConstraint.Class = toDMClass;
            var toDMProperty = toDMClass.CreateDMProp();
            // Copying the source property's name is what lets the merge pair the target DMProperty
            // with the source constraint property.
            toDMProperty.PropertyName = fromUCP.Property.PropertyName;
            DMUniqueConstraintProperty toUCP = toUniqueConstraint.UniqueConstraintProperties.CreateBusinessObject();
            toUCP.Property = toDMProperty;
            //Confirm the assumptions
            Assert.AreEqual(1, fromUniqueConstraint.UniqueConstraintProperties.Count);
            Assert.AreEqual(1, toUniqueConstraint.UniqueConstraintProperties.Count);
            Assert.AreEqual(fromUCP.PropertyName, toUCP.PropertyName);
            //---------------Execute Test ----------------------
            var mergedUniqueConstraint = mergeDMUniqueConstraint.MergeBOFrom(fromUniqueConstraint, toUniqueConstraint);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, mergedUniqueConstraint.UniqueConstraintProperties.Count);
            var mergedUCProp = mergedUniqueConstraint.UniqueConstraintProperties[0];
            Assert.IsNotNull(mergedUCProp.Property, "Merged UniqueConstraintProp Should be linked to DMProperty");
            // AreSame checks identity, so the link must point at the target class's own DMProperty
            // object, not the source's property or a copy.
            Assert.AreSame(toDMProperty, mergedUCProp.Property);
        }

        [Test]
        public void Test_MergeDMUniqueConstraint_WithNoUCProp_ShouldCreateUCPropAndLinkWithDMProp()
        {
            //--------------Setup test pack------------------
            IMergeBO<DMUniqueConstraint> mergeDMUniqueConstraint = MergeableBORegistry.Instance.Resolve<DMUniqueConstraint>();
            // Same set-up as the previous test, except the target starts with no constraint
            // properties, so the merge has to create one.
            var fromUniqueConstraint = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            DMUniqueConstraintProperty fromUCP = TestUtilsDMUniqueConstraintProperty.CreateUnsavedValidDMUniqueConstraintProperty(fromUniqueConstraint);
            var toUniqueConstraint = new DMUniqueConstraint();
            var toDMClass = TestUtilsDMClass.CreateSavedDMClassWithOID(3);
            toUniqueConstraint.Class = toDMClass;
            var toDMProperty = toDMClass.CreateDMProp();
            // The target class holds a property with the matching name, and that property is what
            // the new constraint property must link to.
            toDMProperty.PropertyName = fromUCP.Property.PropertyName;
            //Confirm the assumptions
            Assert.AreEqual(1, fromUniqueConstraint.UniqueConstraintProperties.Count);
            Assert.IsNotNull(fromUCP.Property, "From UniqueConstraintProp Should be linked to DMProperty");
            Assert.AreEqual(0, toUniqueConstraint.UniqueConstraintProperties.Count);
            //---------------Execute Test ----------------------
            var mergedDMUnqiueConstraint = mergeDMUniqueConstraint.MergeBOFrom(fromUniqueConstraint, toUniqueConstraint);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, mergedDMUnqiueConstraint.UniqueConstraintProperties.Count);
            // The single constraint property here is the one the merge created, since the target
            // started with none.
            var mergedUCProp = mergedDMUnqiueConstraint.UniqueConstraintProperties[0];
            Assert.IsNotNull(mergedUCProp.Property, "Merged UniqueConstraintProp Should be linked to DMProperty");
            Assert.AreSame(toDMProperty, mergedUCProp.Property);
        }

        [Test]
        public void Test_MergeU_WhenClassNull_ShouldNotRaiseError()
        {
            //--------------Setup test pack------------------
            IMergeBO<DMUniqueConstraint> mergeUniqueConstraint = MergeableBORegistry.Instance.Resolve<DMUniqueConstraint>();
            // No class is assigned to the target, so there are no DMProperties the merge could
            // look up by name.
            var fromUniqueConstraint = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            TestUtilsDMUniqueConstraintProperty.CreateUnsavedValidDMUniqueConstraintProperty(fromUniqueConstraint);
            var toUniqueConstraint = new DMUniqueConstraint();
            Assert.IsNull(toUniqueConstraint.Class);

            Assert.AreEqual(1, fromUniqueConstraint.UniqueConstraintProperties.Count);
            Assert.AreEqual(0, toUniqueConstraint.UniqueConstraintProperties.Count);
            //---------------Execute Test ----------------------
            var mergedUniqueConstraint = mergeUniqueConstraint.MergeBOFrom(fromUniqueConstraint, toUniqueConstraint);
            //---------------Test Result -----------------------
            Assert.IsNull(mergedUniqueConstraint.Class);

            // The constraint property is still created even though it cannot be linked.
            Assert.AreEqual(1, mergedUniqueConstraint.UniqueConstraintProperties.Count);
            // With no parent class to search, the created constraint property is left without a
            // DMProperty.
            Assert.IsNull(mergedUniqueConstraint.UniqueConstraintProperties[0].Property);
        }

        [Test]
        public void Test_MergeDMClass_WhenFromClassHasUC_ToClassNoUC_ShouldCreateAndSetUCProps()
        {
            //--------------Setup test pack------------------
            IMergeBO<DMClass> mergeDMClass = MergeableBORegistry.Instance.Resolve<DMClass>();
            var fromUniqueConstraint = TestUtilsDMUniqueConstraint.CreateUnsavedValidDMUniqueConstraint();
            DMUniqueConstraintProperty fromUCP = TestUtilsDMUniqueConstraintProperty.CreateUnsavedValidDMUniqueConstraintProperty(fromUniqueConstraint);
            // The factory constraint already belongs to a class, which becomes the merge source;
            // the assertions below confirm it has exactly one constraint.
            var fromClass = fromUniqueConstraint.Class;

            // The target class has a property named like the source constraint's property but no
            // unique constraints of its own.
            var toClass = CreateDMClassWithDMProp(fromUCP.Property.PropertyName);
            //Confirm the assumptions
            Assert.IsNotNull(toClass);
            Assert.AreEqual(1, fromClass.UniqueConstraints.Count);
            Assert.AreEqual(1, fromUniqueConstraint.UniqueConstraintProperties.Count);
            Assert.AreEqual(0, toClass.UniqueConstraints.Count);
            //---------------Execute Test ----------------------
            var mergedClass = mergeDMClass.MergeBOFrom(fromClass, toClass);
            //---------------Test Result -----------------------
            Assert.AreEqual(1, mergedClass.UniqueConstraints.Count);
            // This constraint was created by the class merge, as the target class started with
            // none.
            var mergedUC = mergedClass.UniqueConstraints[0];
            Assert.AreEqual(1, mergedUC.UniqueConstraintProperties.Count);
            var mergedUCP = mergedUC.UniqueConstraintProperties[0];
            Assert.IsNotNull(mergedUCP.Property);
            // Looking the property up by name on the target class and checking identity proves the
            // link goes to the merged-into class, not the source class.
            Assert.AreSame(toClass.GetDMProperty(mergedUCP.Property.PropertyName), mergedUCP.Property, 
                "The UCProp should be linked to a property on its parent class");
        }

        /// <summary>
        /// Builds a saved class (OID 3) holding one new DMProperty with the given name; the caller
        /// reaches that property only through the returned class.
        /// </summary>
        private static DMClass CreateDMClassWithDMProp(string propertyName)
        {
            var toDMClass = TestUtilsDMClass.CreateSavedDMClassWithOID(3);
            DMProperty toDMProperty = toDMClass.CreateDMProp();
            toDMProperty.PropertyName = propertyName;
            return toDMClass;
        }
    }
}
