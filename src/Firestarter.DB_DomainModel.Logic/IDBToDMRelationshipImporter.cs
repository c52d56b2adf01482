/*
 * Builds a domain relationship from a foreign key, names it through RelationshipNameGenerator, and
 * reports problems in errorMessages.
 */
using System.Collections.Generic;
using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    public interface IDBToDMRelationshipImporter
    {
        IRelationshipNameGenerator RelationshipNameGenerator { get; }

        DMRelationship Import(DBForeignKey dbForeignKey, out IList < string > errorMessages);
    }
}
