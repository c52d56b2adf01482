namespace FireStarterModeller.Logic
{
    /// <summary>
    /// Deletes a model object together with everything in the model that depends on it.
    /// </summary>
    public interface IDeleter
    {
        /// <summary>
        /// Marks the object and its dependants for deletion and saves the deletion.
        /// </summary>
        void Delete();

        /// <summary>
        /// Marks the object and its dependants for deletion without saving.
        /// </summary>
        void MarkForDelete();
    }
}
