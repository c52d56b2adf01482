/*
 * Checks that NonValidatingTransactionCommitter can commit a freshly constructed DMSolution, with
 * no properties set, and then report CommitSuccess. The commit goes to a DataStoreInMemory, so the
 * test needs no database.
 */
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Habanero.BO;
using Habanero.Test;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    [TestFixture]
    public class TestNonValidatingTransactionCommitter
    {
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            TestUtilsLogic.SetupFixture();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            TestUtilsLogic.WaitForGC();
        }
    
        [TearDown]
        public virtual void TearDownTest()
        {
        }
         [Test]
        public void Test_PersistNonValidBo()
        {
            //---------------Set up test pack-------------------
            var solution = new DMSolution();
            var nonValidatingTransactionCommitter = new NonValidatingTransactionCommitter(new DataStoreInMemory());
            // The solution is the only object in the transaction, so CommitSuccess reflects its
            // persistence alone.
            nonValidatingTransactionCommitter.AddBusinessObject(solution);
            //---------------Execute Test ----------------------
            nonValidatingTransactionCommitter.CommitTransaction();
            //---------------Test Result -----------------------
            Assert.IsTrue(nonValidatingTransactionCommitter.CommitSuccess);
        }
    }
}
