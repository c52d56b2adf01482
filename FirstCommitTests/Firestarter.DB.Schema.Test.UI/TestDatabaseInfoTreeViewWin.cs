/*
 * NUnit tests for the Windows database tree view. One test checks that the view can be built from
 * the globally registered control factory. The other checks that a handler attached to its
 * MouseClick event runs when PerformMouseClick is invoked. The mouse arguments are random, so the
 * click test must pass for any button, position and click count.
 */
using Firestarter.DB.Schema.UI;
using Habanero.Faces.Base;
using Habanero.Test;
using NUnit.Framework;
using System.Windows.Forms;

namespace Firestarter.DB.Schema.Test.UI
{
    [TestFixture]
    public class TestDatabaseInfoTreeViewWin : TestBase
    {
        #region Constructor tests

        [Test] public void Test_Construct()
        {
            //---------------Set up test pack-------------------

            //---------------Assert Precondition----------------

            //---------------Execute Test ----------------------
            var treeView = new DatabaseInfoTreeViewWin(GlobalUIRegistry.ControlFactory);
            //---------------Test Result -----------------------
            Assert.IsNotNull(treeView);
        }

        #endregion

        #region MouseClick tests

        [Test] public void Test_MouseClick_WhenAttachingDelegate_ShouldFireWhenEventIsTriggered()
        {
            //---------------Set up test pack-------------------
            bool wasCalled = false;
            var treeView = new DatabaseInfoTreeViewWin(GlobalUIRegistry.ControlFactory);
            // The anonymous delegate ignores its arguments and only flips the flag, so any event
            // args satisfy the test.
            treeView.MouseClick += delegate { wasCalled = true; };

            //---------------Assert Precondition----------------
            Assert.IsFalse(wasCalled);
            //---------------Execute Test ----------------------
            treeView.PerformMouseClick(GetRandomMouseEventArgs());
            //---------------Test Result -----------------------
            Assert.IsTrue(wasCalled);
        }

        #endregion

        #region Utility Methods

        private static MouseEventArgs GetRandomMouseEventArgs()
        {
            // MouseEventArgs takes the button, clicks, x, y and wheel delta in that order, and all
            // four numbers here are random ints.
            return new MouseEventArgs(TestUtil.GetRandomEnum<MouseButtons>(), TestUtil.GetRandomInt(),
                                      TestUtil.GetRandomInt(), TestUtil.GetRandomInt(), TestUtil.GetRandomInt());
        }

        #endregion
    }
}
