namespace FireStarter.Base
{
    /// <summary>
    /// The type of a property in a model (e.g. System.String or an enum defined in the model).
    /// </summary>
    public interface IModelPropertyType
    {
        /// <summary>
        /// Gets whether the type is a value type (a struct or an enum).
        /// </summary>
        bool IsValueType { get; }
    }
}
