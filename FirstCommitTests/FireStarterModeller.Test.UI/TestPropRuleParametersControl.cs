using Habanero.Base;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using FireStarterModeller.Test;

using NUnit.Framework;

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
