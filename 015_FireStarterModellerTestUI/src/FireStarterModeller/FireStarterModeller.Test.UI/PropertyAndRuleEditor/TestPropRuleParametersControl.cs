using Habanero.Base;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using FireStarterModeller.Test;
using FireStarterModeller.Test.BO;

using NUnit.Framework;
using Rhino.Mocks;

namespace FireStarterModeller.Test.UI
{
    /// <summary>
    /// Tests the PropertyRuleControl class
    /// </summary>
    [TestFixture]
    public class TestPropRuleParametersControl
    {
    }
}
