/*
 * Builds a new relationship from an owner class and settles where its foreign key lives. The
 * constructor creates a DMRelationship owned by the given class. Callers then set RelatedDMClass,
 * RelationshipCardinality and MustCreateForeignKeyProp before calling SetupRelationship. That
 * method looks for an existing foreign key in the related class, then in the owner class, and
 * otherwise creates one or leaves the link without properties; it then names both directions.
 * Created properties are tracked so that CancelCreatedProperties can undo them, and CancelAllEdits
 * also detaches and marks the relationship pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace FireStarterModeller.Logic
{
    public class DMRelationshipCreator
    {
        /// <summary>
        /// Holds only the foreign-key properties made by CreateFKProperty. Existing properties
        /// found by the search are never added, so cancelling leaves them in place.
        /// </summary>
        private readonly BusinessObjectCollection<DMProperty> _createdDMProperties;

        public DMRelationshipCreator(IDMClass ownerClass)
        {
            if (ownerClass == null)
            {
                throw new ArgumentNullException("ownerClass");
            }
            Relationship = new DMRelationship {ClassDM = ownerClass};
            _createdDMProperties = new BusinessObjectCollection<DMProperty>();
        }

        public DMRelationship Relationship { get; private set; }

        /// <summary>
        /// Appended to a class name to form foreign-key names, so owner class Order gives OrderID.
        /// </summary>
        public static string FkPropertySuffix
        {
            get { return "ID"; }
        }

        /// <summary>
        /// The related class is stored on the reverse relationship, so both the getter and the
        /// setter throw when that is missing.
        /// </summary>
        public IDMClass RelatedDMClass
        {
            get
            {
                if (Relationship.ReverseRelationship == null)
                {
                    throw new HabaneroApplicationException("The Reverse Relationship for '" + Relationship + "' should never be null");
                }
                return Relationship.ReverseRelationship.ClassDM;
            }
            set
            {
                if (Relationship.ReverseRelationship == null)
                {
                    throw new HabaneroApplicationException("The Reverse Relationship for '" + Relationship + "' should never be null");
                }
                Relationship.ReverseRelationship.ClassDM = value;
            }
        }

        public FireStarterModeller.BO.DMProperty FindRelatedForeignKeyProp()
        {
            return FindForeignKeyProp(OwnerClass, RelatedClass);
        }

        public FireStarterModeller.BO.DMProperty FindOwnerForeignKeyProp()
        {
            return FindForeignKeyProp(RelatedClass, OwnerClass);
        }

        /// <summary>
        /// Once SetupRelationship has run, this returns true without searching again.
        /// </summary>
        public virtual bool CanFindForeignKey
        {
            get
            {
                if (IsRelationshipSetup) return true;
                return FindRelatedForeignKeyProp() != null || FindOwnerForeignKeyProp() != null;
            }
        }

        /// <summary>
        /// Trace: for an owner whose ClassNameBO is Order, it looks for OrderID in relatedClass. If
        /// there is none and the owner's identity has exactly one property, such as OrderNumber, it
        /// looks for that name instead. A match that already takes part in a relationship to
        /// ownerClass is rejected and null is returned.
        /// </summary>
        private static FireStarterModeller.BO.DMProperty FindForeignKeyProp(IDMClass ownerClass, IDMClass relatedClass)
        {
            if (ownerClass == null || relatedClass == null) return null;
            FireStarterModeller.BO.DMProperty dmProperty = relatedClass.FindPropByName(ownerClass.ClassNameBO + FkPropertySuffix);
            if (dmProperty == null && ownerClass.ObjectIdentity != null && ownerClass.ObjectIdentity.Properties.Count == 1)
            {
                IDMProperty firstProp = ownerClass.ObjectIdentity.Properties[0];
                dmProperty = relatedClass.FindPropByName(firstProp.PropertyName);
            }
            if (dmProperty != null &&
                dmProperty.IsPartOfRelationshipToClass(ownerClass))
            {
                return null;
            }
            return dmProperty;
        }

        public virtual void SetupRelationship()
        {
            DMProperty foreignKeyPropInRelatedClass = FindRelatedForeignKeyProp();
            if (foreignKeyPropInRelatedClass != null)
            {
                /// there is a foreign key, so setup relationship
                SetupRelationshipProps(RelatedClass, Relationship, foreignKeyPropInRelatedClass);
            }
            else
            {
                DMProperty foreignKeyPropInOwnerClass = FindOwnerForeignKeyProp();
                if (foreignKeyPropInOwnerClass != null)
                {
                    /// the reverse relationship has the foreign key, so setup reverse relationship
                    SetupRelationshipProps(OwnerClass, (DMRelationship) Relationship.ReverseRelationship,
                                               foreignKeyPropInOwnerClass);
                }
                else
                {
                    /// can not find the foreign key so decide where to create it and then create it
                    if (MustCreateForeignKeyProp)
                    {
                        // One-to-one and many-to-one put the new key in the related class. Any
                        // other cardinality, including null, puts it in the owner class through
                        // the reverse relationship.
                        if (MustCreateFKInRelatedClass())
                        {
                            DMProperty dmPropertyCreated = CreateFKProperty(OwnerClass, RelatedClass);
                            SetupRelationshipProps(RelatedClass, Relationship, dmPropertyCreated);
                        }
                        else
                        {
                            DMProperty dmPropertyCreated = CreateFKProperty(RelatedClass, OwnerClass);
                            SetupRelationshipProps(OwnerClass, (DMRelationship) Relationship.ReverseRelationship,
                                                dmPropertyCreated);
                        }
                    }
                    else
                    {
                        // A null cardinality takes the else branch.
                        if (RelationshipCardinality == BO.RelationshipCardinality.ManyToOne)
                        {
                            /// There will be no relationship property because the foreign key lives in the bizobject of the ownerclass
                            SetupRelationship(RelatedClass, Relationship);
                        }
                        else
                        {
                            /// There will be no relationship property because the foreign key lives in the bizobject of the relatedclass
                            SetupRelationship(OwnerClass, (DMRelationship)Relationship.ReverseRelationship);
                        }
                    }
                }
            }
            // Names are generated only after the cardinalities are set, one for each direction.
            // IsRelationshipSetup is set to true at the end of the same line.
            RelationshipNameGenerator nameGenerator = new RelationshipNameGenerator();
            Relationship.RelationshipName = nameGenerator.CreateRelationshipName(Relationship);
            Relationship.ReverseRelationship.RelationshipName = nameGenerator.CreateRelationshipName(Relationship.ReverseRelationship);            IsRelationshipSetup = true;
        }

        private bool MustCreateFKInRelatedClass()
        {
            return RelationshipCardinality == BO.RelationshipCardinality.ManyToOne ||
                   RelationshipCardinality == BO.RelationshipCardinality.OneToOne;
        }

        /// <summary>
        /// The new property is created in relatedClass and named from ownerClass's string form plus
        /// the suffix. It takes its type from the owner's first object-ID property when the owner
        /// has an object ID. For one-to-one, an unsaved unique constraint on this property alone is
        /// also created.
        /// </summary>
        protected DMProperty CreateFKProperty(FireStarterModeller.BO.IDMClass ownerClass, FireStarterModeller.BO.IDMClass relatedClass)
        {
            DMProperty foreignKeyProperty = relatedClass.Properties.CreateBusinessObject();
            foreignKeyProperty.PropertyName = ownerClass + FkPropertySuffix;
            DMProperty objectIDProp = GetObjectIDProp(ownerClass);
            if (objectIDProp != null)
            {
                foreignKeyProperty.PropertyType = objectIDProp.PropertyType;
            }
            _createdDMProperties.Add(foreignKeyProperty);
            if (RelationshipCardinality == BO.RelationshipCardinality.OneToOne)
            {
                relatedClass.CreateUnsavedUniqueConstraint(new List<DMProperty> { foreignKeyProperty });
            }
            return foreignKeyProperty;
        }

        /// <summary>
        /// Only the first identity property is returned, so a composite identity gives just its
        /// first property.
        /// </summary>
        private DMProperty GetObjectIDProp(IDMClass dmClass)
        {
            DMObjectIdentity objectIDDM = dmClass.GetObjectID();
            if (objectIDDM != null)
            {
                return objectIDDM.Properties[0];
            }
            return null;
        }

        /// <summary>
        /// A found key that alone forms a unique constraint switches the cardinality to one-to-one,
        /// overriding the caller's choice. The new relationship property then links the foreign key
        /// to the owning class's first object-ID property, when that class has one.
        /// </summary>
        private void SetupRelationshipProps(IDMClass classWithFK, DMRelationship relationshipToFK, DMProperty foreignKeyProp)
        {
            if (foreignKeyProp.IsPartOfSingleUniqueConstraint)
            {
                RelationshipCardinality = BO.RelationshipCardinality.OneToOne;
            }
            SetupRelationship(classWithFK, relationshipToFK);
            DMRelationshipProperty dmRelationshipProperty = relationshipToFK.RelationshipProperties.CreateBusinessObject();
            dmRelationshipProperty.RelatedProperty = foreignKeyProp;
            if (relationshipToFK.OwnerClass.GetObjectID() != null)
            {
                dmRelationshipProperty.Property = relationshipToFK.OwnerClass.GetObjectID().Properties[0];
            }
        }

        private void SetupRelationship(FireStarterModeller.BO.IDMClass classWithFK, DMRelationship relationshipToFK)
        {
            // The side holding the foreign key gets ExactlyOne for one-to-one and OneToMany
            // otherwise. The reverse side always gets ExactlyOne with DoNothing as its delete
            // action.
            if (RelationshipCardinality == BO.RelationshipCardinality.OneToOne)
            {
                relationshipToFK.Cardinality = Cardinality.ExactlyOne;
            }
            else
            {
                relationshipToFK.Cardinality = Cardinality.OneToMany;
            }
            DMRelationship reverseRelationship = (DMRelationship) relationshipToFK.ReverseRelationship;
            reverseRelationship.Cardinality = Cardinality.ExactlyOne;
            reverseRelationship.DeleteAction = DeleteParentAction.DoNothing;
        }

        private IDMClass RelatedClass
        {
            get { return Relationship.RelatedClass; }
        }

        private IDMClass OwnerClass
        {
            get { return Relationship.OwnerClass; }
        }

        public bool MustCreateForeignKeyProp { get; set; }

        public RelationshipCardinality? RelationshipCardinality { get; set; }

        public bool AreObjectIDsValid
        {
            get { return Relationship != null && Relationship.AreObjectIDsValid; }
        }

        /// <summary>
        /// True only when the object IDs are valid, both classes use ID primary keys, and no
        /// foreign key can be found. After setup this is always false, because CanFindForeignKey
        /// then returns true.
        /// </summary>
        public bool CanCreateForeignKey
        {
            get { return AreObjectIDsValid && OwnerClass.PrimaryKeyIsID && RelatedClass.PrimaryKeyIsID && !CanFindForeignKey; }
        }

        public bool HasExistingRelationshipBetweenClasses
        {
            get
            {
                BusinessObjectCollection<DMRelationship> otherRelationships = Relationship.OwnerClass.RelationshipsDM;
                // The relationship being built is excluded by reference. Any other relationship of
                // the owner class with the same related class counts.
                return otherRelationships.Where(relationship => Relationship != relationship).Any(relationship => Relationship.RelatedClass == relationship.RelatedClass);
            }
        }

        public virtual bool IsRelationshipSetup { get; private set; }

        public virtual void CancelCreatedProperties()
        {
            // Marks the forward relationship's properties and every created key property, with
            // pending edits on their relationship properties cancelled first. It then clears both
            // names and resets IsRelationshipSetup so that setup can run again.
            foreach (DMRelationshipProperty dmRelationshipProperty in Relationship.RelationshipProperties.ToArray())
            {
                dmRelationshipProperty.MarkForDelete();
            }
            foreach (DMProperty dmProperty in _createdDMProperties.ToArray())
            {
                dmProperty.RelationshipProperties.CancelEdits();
                dmProperty.MarkForDelete();
            }
            Relationship.RelationshipName = null;
            Relationship.ReverseRelationship.RelationshipName = null;
            IsRelationshipSetup = false;
        }

        public virtual void CancelAllEdits()
        {
            CancelCreatedProperties();
            // Both ends of both directions are detached before the pair is marked.
            Relationship.OwnerClass = null;
            Relationship.RelatedClass = null;
            Relationship.ReverseRelationship.OwnerClass = null;
            Relationship.ReverseRelationship.RelatedClass = null;
            Relationship.MarkForDelete();
            Relationship.ReverseRelationship.MarkForDelete();
        }
    }
}
