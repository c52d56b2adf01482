/*
 * Checks DMObjectIdentityAllPropsCompulsoryRule, which judges a DMObjectIdentity by the Compulsory
 * and AutoIncrementing flags of the properties it holds. Each test makes an unsaved default class
 * and adds properties through its Properties collection. It builds the identity either with
 * CreateObjectIdentity or by assigning a new DMObjectIdentity and adding to it, then sets flags
 * and calls IsValid. Per-test setup installs a new in-memory data accessor after the shared domain
 * setup; the fixture setup runs once. The tests expect any non-compulsory property to fail the
 * identity, except that one lone auto-incrementing property passes while two such properties fail.
 */
using FireStarterModeller.BO;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    // ReSharper disable InconsistentNaming
    /// <summary>
    /// Test the behaviour of the DMObjectIdentityAllPropsCompulsoryRule
    /// </summary>
    [TestFixture]
    public class TestDMObjectIdentityAllPropsCompulsoryRule
        // ReSharper restore InconsistentNaming
    {
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // Replaces the global data accessor with a new in-memory one for each test.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [TestFixtureSetUp]
        public void TestFixtureSetup()
        {
            TestUtilsDomain.SetupFixture();
        }

        [TearDown]
        public void TearDownTest()
        {
        }

        #region DMObjectIdentityManyMethod_PropsMustBeCompulsory

        [Test]
        public void Test_CreateDMObjectIdentityAllPropsCompulsoryRule()
        {
            //---------------Set up test pack-------------------
            TestUtilsShared.CreateUnsavedValidObjectIdentityInfo();

            // The reported name is DMObjectIdentityAllPropsCompulsory, without the Rule suffix the
            // class carries. The identity info created above is not used.
            Habanero.Base.IBusinessObjectRule tester = new DMObjectIdentityAllPropsCompulsoryRule();
            Assert.IsNotNull(tester);
            Assert.AreEqual("DMObjectIdentityAllPropsCompulsory", tester.Name);
            //---------------Test Result -----------------------
            Assert.AreEqual(ErrorLevel.Error, tester.ErrorLevel);
        }

        [Test]
        public void Test_DMObjectIdentityAllPropsCompulsoryRule_FailsWhenPropForObjectIdentityIsNotCompulsory()
        {
            //---------------Set up test pack-------------------
            DMClass myClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty objProp = myClass.Properties.CreateBusinessObject();
            // CreateObjectIdentity sets myClass.ObjectIdentity and seeds it with objProp, which
            // gives the single property counted below.
            DMObjectIdentity myIdentity = myClass.CreateObjectIdentity(objProp);
            // The flag is set false after the identity is made, so this is the value the rule
            // reads.
            objProp.Compulsory = false;
            Habanero.Base.IBusinessObjectRule tester = new DMObjectIdentityAllPropsCompulsoryRule();
            Assert.IsNotNull(myClass.ObjectIdentity);
            Assert.AreEqual(1, myIdentity.Properties.Count);
            Assert.IsFalse(objProp.Compulsory.Value);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(myIdentity);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            // The fragments expect a message of the form All the properties that form the
            // DMObjectIdentity for Entity/Class 'C' must be compulsory, where C is the identity's
            // Class ToString text.
            StringAssert.Contains("All the properties that form the DMObjectIdentity for Entity/Class '", tester.Message);
            StringAssert.Contains("'" + myIdentity.Class + "'", tester.Message);
            StringAssert.Contains("' must be compulsory.", tester.Message);
        }

        [Test]
        public void Test_DMObjectIdentityAllPropsCompulsoryRule_FailsWhenPropForObjectIdentityIsNotCompulsory_MultipleProps()
        {
            //---------------Set up test pack-------------------
            DMClass myClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty objProp = myClass.Properties.CreateBusinessObject();
            DMProperty objProp2 = myClass.Properties.CreateBusinessObject();
            DMObjectIdentity myIdentity = myClass.CreateObjectIdentity(objProp);
            // Properties.Add extends the identity built around objProp to two properties.
            myIdentity.Properties.Add(objProp2);
            // Only the second property is made non-compulsory. A single such property is expected
            // to fail the whole identity.
            objProp2.Compulsory = false;
            Habanero.Base.IBusinessObjectRule tester = new DMObjectIdentityAllPropsCompulsoryRule();
            Assert.IsNotNull(myClass.ObjectIdentity);
            Assert.AreEqual(2, myIdentity.Properties.Count);
            // Compulsory is never set on objProp, yet it is true here; the passing tests rely on
            // this state without setting the flag.
            Assert.IsTrue(objProp.Compulsory.Value);
            Assert.IsFalse(objProp2.Compulsory.Value);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(myIdentity);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            TestUtilsShared.AssertStringNotEmpty(tester.Message, "rule.Message");
        }

        [Test]
        public void Test_DMObjectIdentityAllPropsCompulsoryRule_PassesWhenPropForObjectIdentityIsCompulsory()
        {
            //---------------Set up test pack-------------------
            DMClass myClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty objProp = myClass.Properties.CreateBusinessObject();
            // The chained assignment makes myIdentity and myClass.ObjectIdentity the same object,
            // built without CreateObjectIdentity. The Add on the next line is therefore seen
            // through both references.
            DMObjectIdentity myIdentity = myClass.ObjectIdentity = new DMObjectIdentity();
            myClass.ObjectIdentity.Properties.Add(objProp);
            Habanero.Base.IBusinessObjectRule tester = new DMObjectIdentityAllPropsCompulsoryRule();
            Assert.IsNotNull(myClass.ObjectIdentity);
            Assert.AreEqual(1, myIdentity.Properties.Count);
            Assert.IsTrue(objProp.Compulsory.Value);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(myIdentity);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_DMObjectIdentityAllPropsCompulsoryRule_PassesWhenPropForObjectIdentityIsAutoIncrementingAndNotCompulsory()
        {
            //---------------Set up test pack-------------------
            DMClass myClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty objProp = myClass.Properties.CreateBusinessObject();
            // An auto-incrementing property with Compulsory false is expected to pass here, where
            // it is the identity's only property.
            objProp.AutoIncrementing = true;
            objProp.Compulsory = false;
            DMObjectIdentity myIdentity = myClass.ObjectIdentity = new DMObjectIdentity();
            myClass.ObjectIdentity.Properties.Add(objProp);
            Habanero.Base.IBusinessObjectRule tester = new DMObjectIdentityAllPropsCompulsoryRule();
            Assert.IsNotNull(myClass.ObjectIdentity);
            Assert.AreEqual(1, myIdentity.Properties.Count);
            Assert.IsTrue(objProp.AutoIncrementing.Value);
            Assert.IsFalse(objProp.Compulsory.Value);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(myIdentity);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_DMObjectIdentityAllPropsCompulsoryRule_PassesWhenPropForObjectIdentityIsCompulsory_MultipleProps()
        {
            //---------------Set up test pack-------------------
            DMClass myClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty objProp = myClass.Properties.CreateBusinessObject();
            DMProperty objProp2 = myClass.Properties.CreateBusinessObject();
            DMObjectIdentity myIdentity = myClass.CreateObjectIdentity(objProp);
            // Both properties stay compulsory, so the two-property identity is expected to pass.
            myIdentity.Properties.Add(objProp2);
            Habanero.Base.IBusinessObjectRule tester = new DMObjectIdentityAllPropsCompulsoryRule();
            Assert.IsNotNull(myClass.ObjectIdentity);
            Assert.AreEqual(2, myIdentity.Properties.Count);
            Assert.IsTrue(objProp.Compulsory.Value);
            Assert.IsTrue(objProp2.Compulsory.Value);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(myIdentity);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_DMObjectIdentityAllPropsCompulsoryRule_FailsWhenPropForObjectIdentityIsAutoIncrementingAndNotCompulsory_MultipleProps()
        {
            //---------------Set up test pack-------------------
            DMClass myClass = TestUtilsDMClass.CreateUnsavedDefaultDMClass();
            DMProperty objProp = myClass.Properties.CreateBusinessObject();
            DMProperty objProp2 = myClass.Properties.CreateBusinessObject();
            DMObjectIdentity myIdentity = myClass.CreateObjectIdentity(objProp);
            myIdentity.Properties.Add(objProp2);
            // These are the same flags as in the passing single-property test, but on two
            // properties, and the expected result flips to false. The auto-increment allowance is
            // thus not expected to cover an identity with more than one property.
            objProp.AutoIncrementing = true;
            objProp.Compulsory = false;
            objProp2.AutoIncrementing = true;
            objProp2.Compulsory = false;
            Habanero.Base.IBusinessObjectRule tester = new DMObjectIdentityAllPropsCompulsoryRule();
            Assert.IsNotNull(myClass.ObjectIdentity);
            Assert.AreEqual(2, myIdentity.Properties.Count);
            Assert.IsTrue(objProp.AutoIncrementing.Value);
            Assert.IsFalse(objProp.Compulsory.Value);
            Assert.IsTrue(objProp2.AutoIncrementing.Value);
            Assert.IsFalse(objProp2.Compulsory.Value);
            //---------------Execute Test ----------------------
            bool valid = tester.IsValid(myIdentity);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
        }
        #endregion
    }
}
