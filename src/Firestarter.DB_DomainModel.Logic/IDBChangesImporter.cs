using System.Collections.Generic;
using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;
using Habanero.Base;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// This interface represents classes that can import mapping changes from a provided
    /// db into a provided DM.  Note that only changes mapping from DB into the DM are supported
    /// at this time
    /// </summary>
    public interface IDBChangesImporter
    {
        /// <summary>
        /// Imports new changes found in a database that have not been recorded in a DM solution.
        /// </summary>
        /// <param name="database">The database with the new changes</param>
        /// <param name="solution">The DM solution that requires updating with changes from the database
        /// </param>
        /// <returns>Returns a list of business objects that have errors for any new properties or 
        /// relationships that could not be created from the provided database</returns>
        IList<IBOError> ImportDBChanges(IDBDatabase database, DMSolution solution);
    }
}
