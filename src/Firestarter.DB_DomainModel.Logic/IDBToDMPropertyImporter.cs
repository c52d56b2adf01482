using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;
using Habanero.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// This interface represents an object responsible for creating new properties for
    /// a business object based upon a provided column.
    /// </summary>
    public interface IDBToDMPropertyImporter
    {
        /// <summary>
        /// The object responsible for using a db column to edit properties of an existing DM property
        /// </summary>
        IDBToDMPropertyUpdater DBToDMPropertyUpdater { get; }

        /// <summary>
        /// Attempts to produce a DM property from a database column for a particular class
        /// </summary>
        /// <param name="dmClass">The class to import the property against</param>
        /// <param name="dbColumn">The db column containing property information</param>
        /// <returns>Returns a new DM property based on the db column</returns>
        DMProperty Import(DMClass dmClass, IDBColumn dbColumn);
    }
}
