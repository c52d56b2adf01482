/*
 * Matches or creates a class's unique constraint for a database key and reports problems in
 * errorMessages.
 */
using System.Collections.Generic;
using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    public interface IDBToDMUniqueConstraintImporter
    {
        DMUniqueConstraint Import(DMClass dmClass, DBKey dbKey, out IList<string> errorMessages);
    }
}
