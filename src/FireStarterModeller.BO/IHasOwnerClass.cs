namespace FireStarterModeller.BO
{
    /// <summary>
    /// A model element that belongs to a class (its owner class).
    /// </summary>
    public interface IHasOwnerClass
    {
        /// <summary>
        /// Gets the name of the class that owns this element.
        /// </summary>
        string OwnerClassName { get; }
    }
}
