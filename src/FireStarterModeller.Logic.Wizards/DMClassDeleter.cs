/*
 * Removes a modelled class together with the items that depend on it. Callers can pick the
 * foreign-key relationships, lookup lists and subclass inheritance relationships to remove through
 * the Add methods, or call DeleteAll, which fills those three lists from the class itself.
 * MarkForDelete walks the lists and the class's own relationships, lookup lists and unique
 * constraints, marking each one, and marks the class last. Delete then saves the class. The lists
 * are state shared between the marking methods and MarkForDelete, so they must be filled before
 * MarkForDelete runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FireStarterModeller.BO;
using Habanero.BO;

namespace FireStarterModeller.Logic.Wizards
{
    public class DMClassDeleter : IDeleter
    {
        public IDMClass ClassDM { get; private set; }

        /// <summary>
        /// Relationships of the class whose related side holds the foreign key. The query is
        /// evaluated on each read, so it reflects the class's current relationships.
        /// </summary>
        public IEnumerable<IDMRelationship> AllRelationshipWithRelatedFKs
        {
            get { return ClassDM.RelationshipsDM.Where(relationship => relationship.RelatedBOHasForeignKey); }
        }

        /// <summary>
        /// Filled by AddRelationshipWithFKToBeDeleted or MarkAllRelationshipsFKsToBeDeleted.
        /// MarkForDelete deletes every relationship property of each entry, and duplicates are not
        /// filtered out.
        /// </summary>
        public IList<IDMRelationship> RelationshipsWithFKToBeDeleted { get; private set; }

        public IEnumerable<DMLookupListBusinessObject> AllLookupLists
        {
            get { return ClassDM.DMLookupListBusinessObjects; }
        }

        /// <summary>
        /// Lookup lists whose DMProperty is to go with the class. Entries whose DMProperty is null
        /// are skipped in MarkForDelete.
        /// </summary>
        public IList<DMLookupListBusinessObject> LookupListsWithPropsToBeDeleted { get; private set; }
        public IList<DMInheritanceRelationship> InheritanceRelationshipsToBeDeleted { get; private set; }

        public DMClassDeleter(IDMClass dmClass)
        {
            if (dmClass == null)
            {
                throw new ArgumentNullException("dmClass");
            }
            ClassDM = dmClass;
            // The lists start empty. With empty lists, MarkForDelete still marks the class's
            // relationships, lookup lists and unique constraints, but it deletes no relationship
            // properties, lookup-list properties or inheritance relationships.
            RelationshipsWithFKToBeDeleted = new List<IDMRelationship>();
            LookupListsWithPropsToBeDeleted = new List<DMLookupListBusinessObject>();
            InheritanceRelationshipsToBeDeleted = new List<DMInheritanceRelationship>();
        }

        public void DeleteAll()
        {
            // The three filling steps must come before Delete, because MarkForDelete only reads
            // the lists.
            MarkAllRelationshipsFKsToBeDeleted();
            MarkAllLookupListsPropsToBeDeleted();
            MarkAllSubClassInheritanceRelationshipsToBeDeleted();
            Delete();
        }

        public void Delete()
        {
            MarkForDelete();
            ClassDM.Save();
        }

        public void MarkForDelete()
        {
            IEnumerable<DMRelationshipProperty> simpleRelationshipProperties =
                RelationshipsWithFKToBeDeleted.SelectMany(relationship => relationship.RelationshipProperties);
            // ToList takes the whole query result before any deletion starts, so the loop does not
            // enumerate collections that the deletions change.
            foreach (DMRelationshipProperty dmRelationshipProperty in simpleRelationshipProperties.ToList())
            {
                // DMRelationshipPropertyDeleter also marks the linked owner or related property
                // that is not part of an object identity, so the foreign-key property goes as
                // well.
                new DMRelationshipPropertyDeleter(dmRelationshipProperty).Delete();
            }
            // Every relationship of the class is marked, not only the listed ones. ToArray copies
            // the collection first so that marking does not disturb the loop.
            foreach (DMRelationship dmRelationship in ClassDM.RelationshipsDM.ToArray())
            {
                dmRelationship.MarkForDelete();
            }

            IEnumerable<DMProperty> nonNullLookupListProps = LookupListsWithPropsToBeDeleted
                .Select(o => o.DMProperty).Where(prop => prop != null);
            // For each lookup-list property, its UI props are marked first. DMPropertyDeleter then
            // marks its relationship properties, unique-constraint properties, UI props and the
            // property itself.
            foreach (DMProperty property in nonNullLookupListProps.ToList())
            {
                foreach (UIProp uiProp in property.UIProps.ToArray())
                {
                    uiProp.MarkForDelete();
                }
                new DMPropertyDeleter(property).MarkForDelete();
            }
            
            foreach (DMLookupListBusinessObject dmLookupListBusinessObject in ClassDM.DMLookupListBusinessObjects.ToArray())
            {
                dmLookupListBusinessObject.MarkForDelete();
            }
            if (ClassDM.UniqueConstraints != null)
            {
                foreach (DMUniqueConstraint dmUniqueConstraint in ClassDM.UniqueConstraints.ToArray())
                {
                    dmUniqueConstraint.MarkForDelete();
                }
            }
            foreach (DMInheritanceRelationship dmInheritanceRelationship in InheritanceRelationshipsToBeDeleted)
            {
                dmInheritanceRelationship.MarkForDelete();
            }
            // The class is marked after everything that refers to it.
            ClassDM.MarkForDelete();
        }

        public void AddRelationshipWithFKToBeDeleted(IDMRelationship relationship)
        {
            RelationshipsWithFKToBeDeleted.Add(relationship);
        }

        public void AddLookupListsWithPropsToBeDeleted(DMLookupListBusinessObject lookupList)
        {
            LookupListsWithPropsToBeDeleted.Add(lookupList);
        }

        public void MarkAllRelationshipsFKsToBeDeleted()
        {
            // Adds to the list without clearing it, so calling this twice queues each relationship
            // twice.
            foreach (IDMRelationship dmRelationship in AllRelationshipWithRelatedFKs)
            {
                AddRelationshipWithFKToBeDeleted(dmRelationship);
            }
        }

        public void MarkAllLookupListsPropsToBeDeleted()
        {
            foreach (DMLookupListBusinessObject dmLookupList in AllLookupLists)
            {
                AddLookupListsWithPropsToBeDeleted(dmLookupList);
            }
        }

        public void MarkAllSubClassInheritanceRelationshipsToBeDeleted()
        {
            // Only the inheritance relationships in ClassDM.SubClassRelationships are queued.
            foreach (
                DMInheritanceRelationship dmInheritanceRelationship in ClassDM.SubClassRelationships)
            {
                AddInheritanceRelationshipToBeDeleted(dmInheritanceRelationship);
            }
        }

        public void AddInheritanceRelationshipToBeDeleted(DMInheritanceRelationship inheritanceRelationshipToBeDeleted)
        {
            InheritanceRelationshipsToBeDeleted.Add(inheritanceRelationshipToBeDeleted);
        }
    }
}
