/*
 * Builds a class's object identity from a primary key and returns any problems in errorMessages.
 */
using System.Collections.Generic;
using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    public interface IDBToDMObjectIdentityImporter
    {
        DMObjectIdentity Import(DMClass dmClass, DBPrimaryKey dbPrimaryKey, out IList<string> errorMessages);
    }
}
