/*
 * Checks how the class rules surface through DMClass.Status. A class missing an ObjectID, or
 * missing properties, still passes IsValid while HasWarnings reports each broken rule as a
 * separate warning. When the class has both an empty ObjectID and no properties, the property
 * warning comes first and the ObjectID warning second. A class with a property-backed ObjectID
 * reports no warnings whether or not it has a UIView.
 */
using System;
using System.Collections.Generic;
using Firestarter.Test.Base;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    [TestFixture]
    public  class TestDMClassRules
    {
        
        #region Setup and teardown methods

        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            // A new in-memory data accessor per test keeps each test's classes separate from a
            // database.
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
        #endregion

        [Test]
        public void Test_HasWarnings_WhenNoObjectID_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            dmClass.Properties.CreateBusinessObject();
            dmClass.UIViews.CreateBusinessObject();

            string errMsg;
            // IsValid is asserted true first, so the warnings checked afterwards are shown not to
            // make the class invalid; errMsg is appended so a failure shows why.
            Assert.IsTrue(dmClass.Status.IsValid(out errMsg),"Err Msg : " + errMsg);
            Assert.IsNull(dmClass.ObjectIdentity);
            Assert.AreEqual(1, dmClass.Properties.Count);
            Assert.AreEqual(1, dmClass.UIViews.Count);

            //---------------Execute Test ----------------------
            IList<IBOError> warnings;
            bool hasWarnings = dmClass.Status.HasWarnings(out warnings);
            //---------------Test Result -----------------------
            Assert.IsTrue(hasWarnings);
            // Exactly one warning, because the class has a property and only the ObjectID rule
            // fails.
            Assert.AreEqual(1, warnings.Count);
            StringAssert.Contains("must have an ObjectID with at least one Property", warnings[0].Message);
        }

        [Test]
        public void Test_HasWarnings_WhenObjectIDDoesNotHaveProperties_ShouldReturnTrue()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            dmClass.UIViews.CreateBusinessObject();
            // An empty DMObjectIdentity with no class properties breaks both class rules at once.
            dmClass.ObjectIdentity = new DMObjectIdentity();

            string errMsg;
            Assert.IsTrue(dmClass.Status.IsValid(out errMsg), "Err Msg : " + errMsg);
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(0, dmClass.Properties.Count);
            Assert.AreEqual(1, dmClass.UIViews.Count);

            //---------------Execute Test ----------------------
            IList<IBOError> warnings;
            bool hasWarnings = dmClass.Status.HasWarnings(out warnings);
            //---------------Test Result -----------------------
            Assert.IsTrue(hasWarnings);
            // Two warnings in a fixed order, property rule at index 0 and ObjectID rule at index
            // 1; the index-based checks below depend on that order.
            Assert.AreEqual(2, warnings.Count);
            StringAssert.Contains("must have at least one Property", warnings[0].Message);
            StringAssert.Contains("must have an ObjectID with at least one Property", warnings[1].Message);
        }

        [Test]
        public void Test_HasWarnings_WhenNoUIView_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMProperty dmProperty = dmClass.Properties.CreateBusinessObject();
            // The identity returned by CreateObjectIdentity is assigned to ObjectIdentity and
            // holds the one property, as asserted below.
            dmClass.ObjectIdentity = dmClass.CreateObjectIdentity(dmProperty);

            string errMsg;
            Assert.IsTrue(dmClass.Status.IsValid(out errMsg), "Err Msg : " + errMsg);
            Assert.AreEqual(1, dmClass.Properties.Count);
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(1, dmClass.ObjectIdentity.Properties.Count);
            Assert.AreEqual(0, dmClass.UIViews.Count);
            //---------------Execute Test ----------------------
            IList<IBOError> warnings;
            bool hasWarnings = dmClass.Status.HasWarnings(out warnings);
            //---------------Test Result -----------------------
            Assert.IsFalse(hasWarnings);
            // With no warnings, HasWarnings still returns a list, empty rather than null, so its
            // Count can be read.
            Assert.AreEqual(0, warnings.Count);
        }

        [Test]
        public void Test_HasWarnings_WhenAllSetUp_ShouldReturnFalse()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            DMProperty dmProperty = dmClass.Properties.CreateBusinessObject();
            dmClass.ObjectIdentity = dmClass.CreateObjectIdentity(dmProperty);
            dmClass.UIViews.CreateBusinessObject();

            string errMsg;
            Assert.IsTrue(dmClass.Status.IsValid(out errMsg), "Err Msg : " + errMsg);
            Assert.AreEqual(1, dmClass.Properties.Count);
            Assert.IsNotNull(dmClass.ObjectIdentity);
            Assert.AreEqual(1, dmClass.ObjectIdentity.Properties.Count);
            Assert.AreEqual(1, dmClass.UIViews.Count);
            //---------------Execute Test ----------------------
            IList<IBOError> warnings;
            bool hasWarnings = dmClass.Status.HasWarnings(out warnings);
            //---------------Test Result -----------------------
            Assert.IsFalse(hasWarnings);
            // A class with a property, a property-backed ObjectID and a UIView yields an empty
            // warnings list.
            Assert.AreEqual(0, warnings.Count);
        }
    }
}
