/*
 * Checks application startup in two ways. In process, Program.Setup must register the class
 * definitions for DBTable and DMClass and an in-memory data accessor before the main form is
 * built. Out of process, the built executable run under mono must still be alive after four
 * seconds.
 */
using System.Diagnostics;
using System.IO;
using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;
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
            Assert.IsNotNull(ClassDef.ClassDefs.FindByType(typeof (DMClass)));
            Assert.IsInstanceOf<DataAccessorInMemory>(BORegistry.DataAccessor);
            using (var form = Program.CreateMainForm())
            {
                form.Show();
                Assert.AreEqual("FireStarter Modeller", form.Text);
                Assert.IsTrue(form.Visible);
            }
        }

        [Test]
        public void Program_StartedUnderMono_StaysUpUntilClosed()
        {
            var exe = Path.Combine(Path.GetDirectoryName(typeof (Program).Assembly.Location), "FireStarterModeller.exe");
            using (var process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") {UseShellExecute = false, RedirectStandardError = true}))
            {
                // A false result means the program was still running at 4000 ms, which is the
                // passing case. The process is then killed, and standard error is read only when
                // it exited early.
                var exited = process.WaitForExit(4000);
                if (!exited) process.Kill();
                Assert.IsFalse(exited, "The program ended at its start: " + (exited ? process.StandardError.ReadToEnd() : ""));
            }
        }
    }
}
