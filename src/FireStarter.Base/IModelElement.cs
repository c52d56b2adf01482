namespace FireStarter.Base
{
    /// <summary>
    /// An element of a model (a solution, class, property, database table...) that knows its parent element.
    /// </summary>
    public interface IModelElement
    {
        /// <summary>
        /// Gets or sets the parent of the model element.
        /// </summary>
        IModelElement Parent { get; set; }
    }
}
