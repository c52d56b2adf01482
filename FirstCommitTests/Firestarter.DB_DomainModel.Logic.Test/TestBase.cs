using System;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB_DomainModel.Logic.Test
{
    /// <summary>
    /// Base class for all tests of this test project
    /// </summary>
    [TestFixture]
    public class TestBase
    {
        /// <summary>
        /// Loads the class defs for the test project ensuring a clean set - no caching.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {   
            // Cleared first so definitions from earlier fixtures are not mixed with these.
            ClassDef.ClassDefs.Clear();
            ClassDef.ClassDefs.Add(new XmlClassDefsLoader(FireStarter.Base.BOBroker.GetClassDefsXml(), new DtdLoader()).LoadClassDefs());
            FireStarterModeller.BO.ClassDefLoader.LoadSchemaClassDefs();
        }

        [SetUp]
        public virtual void SetupTest()
        {
            // Finalizers of objects left by earlier tests run here, before the test starts, not
            // during it.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Each test gets a fresh in-memory store, so no data carries over between tests.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        [TearDown]
        public virtual void TearDownTest()
        {
        }
    }
}
