using System.Linq;
using Firestarter.DB.Schema.BO;
using FireStarterModeller.UI;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    [TestFixture]
    public class ProgramTests
    {
        [Test]
        public void Setup_LoadsClassDefsAndDataStore_AndMainFormOpens()
        {
            Program.Setup();
            Assert.IsNotNull(ClassDef.ClassDefs.FindByType(typeof (DBTable)));
            Assert.IsInstanceOf<DataAccessorInMemory>(BORegistry.DataAccessor);
            using (var form = Program.CreateMainForm())
            {
                form.Show();
                Assert.AreEqual("FireStarter Modeller", form.Text);
                Assert.IsTrue(form.Visible);
            }
        }
    }
}
