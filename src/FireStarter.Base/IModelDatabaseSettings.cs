namespace FireStarter.Base
{
    /// <summary>
    /// The settings of the database that a model element is read from.
    /// </summary>
    public interface IModelDatabaseSettings : IModelElement
    {
    }
}
