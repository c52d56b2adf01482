namespace FireStarter.Base
{
    /// <summary>
    /// Converts an object of one type into an object of another (e.g. a solution into its class definitions).
    /// </summary>
    /// <typeparam name="TFrom">The type converted from</typeparam>
    /// <typeparam name="TTo">The type converted to</typeparam>
    public interface IConverter<TFrom, TTo>
    {
        /// <summary>
        /// Returns the converted object.
        /// </summary>
        TTo Convert(TFrom from);
    }
}
