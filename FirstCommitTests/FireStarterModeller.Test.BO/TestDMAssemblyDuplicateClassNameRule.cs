/*
 * Checks the rule that rejects a DMAssembly holding two or more classes with the same ClassNameBO.
 * Tests build an assembly through TestUtilsShared or TestUtilsDMAssembly, then add classes either
 * with CreateClass(name) or with Classes.CreateBusinessObject followed by setting ClassNameBO, and
 * call IsValid on the assembly. Cases cover no classes, one class, two distinct names, an empty
 * name beside a real one, a duplicate pair alongside a class whose name is never set, and a
 * duplicate pair split by a differently named class. Failing cases also check the pieces of the
 * rule's Message.
 */
using System;
using FireStarter.Base;
using FireStarterModeller.BO;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.BO;
using Habanero.Smooth;
using NUnit.Framework;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// Each test makes a new rule instance, so Message reflects only that test's IsValid call.
    /// </summary>
    [TestFixture]
    public class TestDMAssemblyDuplicateClassNameRule
    {
        [SetUp]
        public void SetupTest()
        {
            TestUtilsDomain.SetupTest();
            
            // Assigned after the shared setup, so every test runs against a new, empty in-memory
            // accessor.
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

        [Test]
        public void Test_CreateDMAssemblyDuplicateClassNameRule()
        {
            //---------------Set up test pack-------------------
            IBusinessObjectRule rule = new DMAssemblyDuplicateClassNameRule();
            //---------------Assert Precondition----------------
            Assert.IsNotNull(rule);
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.AreEqual("DMAssemblyDuplicateClassName", rule.Name);
            // Pins the rule's name and its level at Error; both are read without any call to
            // IsValid.
            Assert.AreEqual(ErrorLevel.Error, rule.ErrorLevel);
        }

        [Test]
        public void Test_IsValid_WhenNoClasses_ShouldBeTrue()
        {
            //---------------Set up test pack-------------------
            DMAssembly dmAssembly = TestUtilsShared.CreateUnsavedValidProjectAssemblyInfo();
            // The assembly comes from the project-assembly helper; the precondition below relies
            // on it starting with no classes.
            IBusinessObjectRule rule = new DMAssemblyDuplicateClassNameRule();
            //---------------Assert Precondition----------------
            Assert.AreEqual(0, dmAssembly.Classes.Count);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(dmAssembly);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
        
        [Test]
        public void Test_IsValid_True_WhenOneClass()
        {
            //---------------Set up test pack-------------------
            DMAssembly dmAssembly = TestUtilsShared.CreateUnsavedValidProjectAssemblyInfo();
            // Adds one class with no name set; a lone class cannot duplicate another, whatever its
            // name.
            dmAssembly.Classes.CreateBusinessObject();
            IBusinessObjectRule rule = new DMAssemblyDuplicateClassNameRule();
            //---------------Assert Precondition----------------
            Assert.AreEqual(1, dmAssembly.Classes.Count);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(dmAssembly);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_False_WhenDuplicateClassName()
        {
            //---------------Set up test pack-------------------
            string classname = TestUtilsShared.GetRandomString();
            DMAssembly dmAssembly = TestUtilsDMAssembly.CreateUnsavedDefaultDMAssembly();
            DMClass dmClass1 = dmAssembly.CreateClass(classname);
            // CreateClass is called twice with the same random name, so the two classes collide by
            // construction; the precondition confirms the names really match.
            DMClass dmClass2 = dmAssembly.CreateClass(classname);
            IBusinessObjectRule rule = new DMAssemblyDuplicateClassNameRule();
            //---------------Assert Precondition----------------
            Assert.AreEqual(2, dmAssembly.Classes.Count);
            Assert.AreEqual(dmClass1.ClassNameBO, dmClass2.ClassNameBO);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(dmAssembly);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            StringAssert.Contains("The Assembly '", rule.Message);
            StringAssert.Contains("'" + dmAssembly.ToString() + "'", rule.Message);
            // Only the text up to the opening bracket and quote is checked; whatever the message
            // puts after it is not asserted here.
            StringAssert.Contains("' cannot have more than one Class with the same name('", rule.Message);
        }

        [Test]
        public void Test_IsValid_True_WhenNoDuplicateClassName()
        {
            //---------------Set up test pack-------------------
            DMAssembly dmAssembly = TestUtilsDMAssembly.CreateUnsavedDefaultDMAssembly();
            DMClass dmClass1 = dmAssembly.Classes.CreateBusinessObject();
            DMClass dmClass2 = dmAssembly.Classes.CreateBusinessObject();
            string classname = TestUtilsShared.GetRandomString();
            dmClass1.ClassNameBO = classname;
            // The second name is the first plus "2", e.g. "abc" and "abc2", so a name that is a
            // prefix of another must not count as a duplicate.
            dmClass2.ClassNameBO = classname + "2";
            IBusinessObjectRule rule = new DMAssemblyDuplicateClassNameRule();
            //---------------Assert Precondition----------------
            Assert.AreNotEqual(dmClass1.ClassNameBO, dmClass2.ClassNameBO);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(dmAssembly);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }

        [Test]
        public void Test_IsValid_True_WhenClassNameEmpty()
        {
            //---------------Set up test pack-------------------
            DMAssembly dmAssembly = TestUtilsDMAssembly.CreateUnsavedDefaultDMAssembly();
            DMClass dmClass1 = dmAssembly.Classes.CreateBusinessObject();
            DMClass dmClass2 = dmAssembly.Classes.CreateBusinessObject();
            string classname = TestUtilsShared.GetRandomString();
            // One name is empty and the other random, so the names differ and an empty name on its
            // own must not make the assembly invalid.
            dmClass1.ClassNameBO = "";
            dmClass2.ClassNameBO = classname;
            IBusinessObjectRule rule = new DMAssemblyDuplicateClassNameRule();
            //---------------Assert Precondition----------------
            Assert.AreNotEqual(dmClass1.ClassNameBO, dmClass2.ClassNameBO);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(dmAssembly);
            //---------------Test Result -----------------------
            Assert.IsTrue(valid);
        }
        [Test]
        public void Test_IsValid_WhenDuplicateClassName_AlsoHasClassNameEmpty_ShouldBeFalse()
        {
            //---------------Set up test pack-------------------
            DMAssembly dmAssembly = TestUtilsDMAssembly.CreateUnsavedDefaultDMAssembly();
            DMClass dmClass1 = dmAssembly.Classes.CreateBusinessObject();
            DMClass dmClass2 = dmAssembly.Classes.CreateBusinessObject();
            // The third class's name is never set, so the assembly holds a duplicate pair plus one
            // class without a chosen name; the duplicate must still be reported.
            DMClass dmClass3 = dmAssembly.Classes.CreateBusinessObject();
            string classname = TestUtilsShared.GetRandomString();
            dmClass1.ClassNameBO = classname;
            dmClass2.ClassNameBO = classname;
            IBusinessObjectRule rule = new DMAssemblyDuplicateClassNameRule();
            //---------------Assert Precondition----------------
            Assert.AreEqual(3, dmAssembly.Classes.Count);
            Assert.AreEqual(dmClass1.ClassNameBO, dmClass2.ClassNameBO);
            // Confirms the unnamed class does not share the duplicated name, so the failure comes
            // from the first two classes.
            Assert.AreNotEqual(dmClass1.ClassNameBO, dmClass3.ClassNameBO);
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(dmAssembly);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            StringAssert.Contains("The Assembly '", rule.Message);
            StringAssert.Contains("'" + dmAssembly.ToString() + "'", rule.Message);
            StringAssert.Contains("' cannot have more than one Class with the same name('", rule.Message);
        }
        [Test]
        public void Test_IsValid_False_WhenManyDuplicateClassName()
        {
            //---------------Set up test pack-------------------
            DMAssembly dmAssembly = TestUtilsDMAssembly.CreateUnsavedDefaultDMAssembly();
            DMClass dmClass1 = dmAssembly.Classes.CreateBusinessObject();
            DMClass dmClass2 = dmAssembly.Classes.CreateBusinessObject();
            DMClass dmClass3 = dmAssembly.Classes.CreateBusinessObject();
            string classname = TestUtilsShared.GetRandomString();
            dmClass1.ClassNameBO = classname;
            dmClass2.ClassNameBO = TestUtilsShared.GetRandomString();
            // The duplicate pair is the first and third class with a different random name between
            // them, so detection cannot depend on matching names sitting next to each other.
            dmClass3.ClassNameBO = classname;
            IBusinessObjectRule rule = new DMAssemblyDuplicateClassNameRule();
            //---------------Execute Test ----------------------
            Boolean valid = rule.IsValid(dmAssembly);
            //---------------Test Result -----------------------
            Assert.IsFalse(valid);
            StringAssert.Contains("The Assembly '", rule.Message);
            StringAssert.Contains("'" + dmAssembly.ToString() + "'", rule.Message);
            StringAssert.Contains("' cannot have more than one Class with the same name('", rule.Message);
        }
    }
}
