namespace FireStarterModeller.UI.Properties
{
    /// <summary>
    /// The resources of the modeller's user interface. The view editor's files name this namespace but use none of
    /// its images, so it holds none yet.
    /// </summary>
    internal static class Resources
    {
    }
}
