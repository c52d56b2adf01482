// The NUnit 2 attribute names that the first commit's tests use and NUnit 3 no longer has.
namespace NUnit.Framework
{
    /// <summary>NUnit 2's name for <see cref="OneTimeSetUpAttribute"/>.</summary>
    public class TestFixtureSetUpAttribute : OneTimeSetUpAttribute
    {
    }

    /// <summary>NUnit 2's name for <see cref="OneTimeTearDownAttribute"/>.</summary>
    public class TestFixtureTearDownAttribute : OneTimeTearDownAttribute
    {
    }
}
