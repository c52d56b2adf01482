using FireStarterModeller.BO;
using Firestarter.DB.Schema.BO;
using Habanero.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// Maps a single database table to a DM class within a given solution, returning the class it
    /// produces.
    /// </summary>
    public interface IDBToDMClassImporter
    {
        /// <summary>
        /// Attempts to a DM class in a DM solution for the database table provided
        /// </summary>
        /// <param name="dmSolution">The DM solution to import into</param>
        /// <param name="dbTable">The db table to import</param>
        /// <returns>Returns the analogous DM class for the db table</returns>
        DMClass Import(DMSolution dmSolution, IDBTable dbTable);
    }
}
