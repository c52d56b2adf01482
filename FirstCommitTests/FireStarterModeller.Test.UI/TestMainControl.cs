using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using NUnit.Framework;
using System.Windows.Forms;

namespace FireStarterModeller.Test.UI
{
    /// <summary>
    /// Test that MainControl performs as expected
    /// </summary>
    [TestFixture]
    public class TestMainControl
    {
    }
}
