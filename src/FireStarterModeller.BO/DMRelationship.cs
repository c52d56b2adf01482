using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using FireStarter.Base;
using Firestarter.DB.Schema.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMRelationship: one side of a relationship between two classes. A new relationship
    /// comes with its reverse (the side owned by the related class); the two refer to each other.
    /// </summary>
    [Serializable]
    public class DMRelationship : BusinessObject, IDMRelationship, IHasOwnerClass
    {
        /// <summary>
        /// These fallback names are returned only while there is no related class or reverse
        /// relationship to take the names from.
        /// </summary>
        private string _relatedClassName;
        private string _relatedAssemblyName;
        private string _reverseRelationshipName;

        /// <summary>
        /// Constructor to initialise a new relationship together with its reverse relationship
        /// </summary>
        public DMRelationship() : this((ClassDef) null)
        {
            // Every default-constructed relationship gets a reverse. The reverse uses the other
            // constructor, so it does not make a reverse of its own, and the pairing stops at two.
            new DMRelationship(this);
        }

        /// <summary>
        /// Constructor to initialise a new relationship that is the reverse of the given relationship
        /// (a null relationship gives a relationship without a reverse)
        /// </summary>
        public DMRelationship(IDMRelationship reverseRelationship) : this((ClassDef) null)
        {
            // Both sides are linked here, so neither caller has to set the back reference.
            ReverseRelationship = reverseRelationship;
            if (reverseRelationship != null)
            {
                reverseRelationship.ReverseRelationship = this;
            }
        }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected DMRelationship(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMRelationship(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Custom rules are set here.
        /// </summary>
        protected override void LoadBusinessObjectRules(IList<IBusinessObjectRule> boRules)
        {
            // Base rules load first. The custom rules below are added after them.
            base.LoadBusinessObjectRules(boRules);
            boRules.Add(new DMRelationshipMustHaveProperty());
            boRules.Add(new DMRelationshipOneSideMustBeSingle());
            boRules.Add(new DMRelationshipOneDirectionMustBeDoNothing());
            boRules.Add(new DMRelationshipOneToOneOneSideMustBeAssociation());
            boRules.Add(new DMRelationshipManyToOneMustBeAssociation());
            boRules.Add(new DMRelationshipDeleteActionRule());
            boRules.Add(new DMRelationshipOnetoOneAndManytoOnePropKeyRule());
        }

        /// <summary>
        /// Returns the relationship name, or its ID, or -unnamed DMRelationship-
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(RelationshipName)) return RelationshipName;
            return RelationshipID.HasValue ? RelationshipID.ToString() : "-unnamed DMRelationship-";
        }

        /// <summary>
        /// Marks the relationship for deletion together with its reverse relationship: the two sides go together.
        /// </summary>
        public override void MarkForDelete()
        {
            // MarkForDelete calls itself through the reverse. A marks B, B then calls A, and A is
            // already deleted, so the calls stop. base.MarkForDelete must therefore run before the
            // reverse is marked.
            if (Status.IsDeleted) return;
            base.MarkForDelete();
            if (ReverseRelationship != null) ReverseRelationship.MarkForDelete();
        }

        #region Related class and reverse relationship

        /// <summary>
        /// Gets or sets the class that owns the relationship
        /// </summary>
        public IDMClass OwnerClass
        {
            get { return ClassDM; }
            set { ClassDM = value; }
        }

        /// <summary>
        /// Gets or sets the class at the far end of the relationship: the owner class of the reverse relationship
        /// </summary>
        public IDMClass RelatedClass
        {
            // The related class is stored only as the reverse's owner. With no reverse, reads give
            // null and writes are silently dropped.
            get { return ReverseRelationship == null ? null : ReverseRelationship.OwnerClass; }
            set
            {
                if (ReverseRelationship != null) ReverseRelationship.OwnerClass = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the related class (taken from the related class when there is one)
        /// </summary>
        public string RelatedClassName
        {
            // When a related class exists, its name wins over any value set here.
            get { return RelatedClass == null ? _relatedClassName : RelatedClass.ClassNameBO; }
            set { _relatedClassName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the assembly of the related class (taken from the related class when there is one)
        /// </summary>
        public string RelatedAssemblyName
        {
            get { return RelatedClass == null ? _relatedAssemblyName : GetAssemblyName(RelatedClass); }
            set { _relatedAssemblyName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the reverse relationship (taken from the reverse relationship when there is one)
        /// </summary>
        public string ReverseRelationshipName
        {
            get { return ReverseRelationship == null ? _reverseRelationshipName : ReverseRelationship.RelationshipName; }
            set { _reverseRelationshipName = value; }
        }

        /// <summary>
        /// Gets the name of the owner class
        /// </summary>
        public string OwnerClassName
        {
            get { return OwnerClass == null ? null : OwnerClass.ClassNameBO; }
        }

        /// <summary>
        /// Gets the name of the assembly of the owner class
        /// </summary>
        public string OwnerClassAssemblyName
        {
            get { return OwnerClass == null ? null : GetAssemblyName(OwnerClass); }
        }

        private static string GetAssemblyName(IDMClass dmClass)
        {
            // Any IDMClass that is not a DMClass throws InvalidCastException here.
            DMAssembly assembly = ((DMClass) dmClass).Assembly;
            return assembly == null ? null : assembly.Name;
        }

        /// <summary>
        /// Gets whether the relationship has a reverse relationship
        /// </summary>
        public bool HasReverseRelationship
        {
            get { return ReverseRelationship != null; }
        }

        #endregion

        #region Cardinality and type

        /// <summary>Gets whether there is one related object</summary>
        public bool IsSingle
        {
            // A null Cardinality makes both IsSingle and IsOneToMany false.
            get { return Cardinality == BO.Cardinality.Single; }
        }

        /// <summary>Gets whether this is the many side of a one-to-many relationship</summary>
        public bool IsOneToMany
        {
            get { return Cardinality == BO.Cardinality.Multiple; }
        }

        /// <summary>Gets whether this side and its reverse both have one related object</summary>
        public bool IsOneToOne
        {
            // IsOneToOne and IsManyToOne are false whenever there is no reverse, whatever this
            // side's cardinality.
            get { return IsSingle && ReverseRelationship != null && ReverseRelationship.IsSingle; }
        }

        /// <summary>Gets whether this side has one related object and its reverse many</summary>
        public bool IsManyToOne
        {
            get { return IsSingle && ReverseRelationship != null && ReverseRelationship.Cardinality == BO.Cardinality.Multiple; }
        }

        /// <summary>Gets whether the delete action is DoNothing</summary>
        public bool IsOneDeleteActionDoNothing
        {
            get { return DeleteAction == DeleteParentAction.DoNothing; }
        }

        /// <summary>Gets whether the relationship is a composition or an aggregation</summary>
        public bool IsCompositionOrAggregation
        {
            get { return RelationshipType == Habanero.Base.RelationshipType.Composition || RelationshipType == Habanero.Base.RelationshipType.Aggregation; }
        }

        /// <summary>Gets whether the relationship is an association</summary>
        public bool IsAssociation
        {
            get { return RelationshipType == Habanero.Base.RelationshipType.Association; }
        }

        /// <summary>
        /// Gets whether the foreign key properties are on the related class: always for a multiple relationship,
        /// and for a single one whose owner properties are the owner's object identity.
        /// </summary>
        public bool RelatedBOHasForeignKey
        {
            get
            {
                // A single relationship with no relationship properties gives false, because of
                // the Count check. A single one whose owner properties are all part of the owner's
                // object identity gives true.
                if (IsOneToMany) return true;
                return RelationshipProperties.Count > 0 && RelationshipProperties.All(
                    relationshipProperty => relationshipProperty.OwnerProperty != null && relationshipProperty.OwnerProperty.IsPartOfObjectIdentity);
            }
        }

        /// <summary>
        /// Gets whether both the owner class and the related class have an object identity
        /// </summary>
        public bool AreObjectIDsValid
        {
            get
            {
                // The class checks come first, so a missing class yields false instead of a null
                // dereference.
                return OwnerClass != null && OwnerClass.GetObjectID() != null
                       && RelatedClass != null && RelatedClass.GetObjectID() != null;
            }
        }

        /// <summary>
        /// Returns whether the owner properties of the relationship are the object identity (primary key) of the
        /// owner class (or of its super class)
        /// </summary>
        public bool HasAllPkProps()
        {
            if (OwnerClass == null) return false;
            DMObjectIdentity objectIdentity = OwnerClass.GetObjectID();
            // A missing object identity counts as a mismatch, not as an error.
            return objectIdentity != null && objectIdentity.ArePropertiesEqual(GetOwnerProperties());
        }

        /// <summary>
        /// Returns whether the owner properties of the relationship make up a unique constraint (alternate key) of
        /// the owner class (or of one of its super classes)
        /// </summary>
        public bool HasAllAkProps()
        {
            IList<DMProperty> ownerProperties = GetOwnerProperties();
            // Walks up the super class chain so that inherited unique constraints count. A null
            // owner ends the loop at once and gives false.
            for (var dmClass = (DMClass) OwnerClass; dmClass != null; dmClass = dmClass.SuperClass)
            {
                if (dmClass.UniqueConstraints.Any(uniqueConstraint => uniqueConstraint.ArePropertiesEqual(ownerProperties))) return true;
            }
            return false;
        }

        private IList<DMProperty> GetOwnerProperties()
        {
            // An entry is null where a relationship property has no owner property. The equality
            // checks then receive that null.
            return RelationshipProperties.Select(relationshipProperty => (DMProperty) relationshipProperty.OwnerProperty).ToList();
        }

        /// <summary>
        /// Makes a multiple relationship single when its reverse joins on a primary or alternate key of the related
        /// class, i.e. when at most one related object can point back to the owner.
        /// </summary>
        public void ResetCardinality()
        {
            // Assumes the reverse is a DMRelationship; any other IDMRelationship throws
            // InvalidCastException.
            var reverseRelationship = (DMRelationship) ReverseRelationship;
            if (!IsOneToMany || reverseRelationship == null) return;
            // For example: the owner A has many B, and the reverse on B joins on B's primary key
            // or a unique constraint. Then at most one B matches each A, so this side becomes
            // single.
            if (reverseRelationship.HasAllPkProps() || reverseRelationship.HasAllAkProps())
            {
                Cardinality = BO.Cardinality.Single;
            }
        }

        #endregion

        #region Properties

        public virtual Guid? RelationshipID
        {
            get { return (Guid?) GetPropertyValue("RelationshipID"); }
            set { SetPropertyValue("RelationshipID", value); }
        }

        public virtual string RelationshipName
        {
            get { return (string) GetPropertyValue("RelationshipName"); }
            set { SetPropertyValue("RelationshipName", value); }
        }

        public virtual Cardinality? Cardinality
        {
            get { return (Cardinality?) GetPropertyValue("Cardinality"); }
            set { SetPropertyValue("Cardinality", value); }
        }

        public virtual DeleteParentAction? DeleteAction
        {
            get { return (DeleteParentAction?) GetPropertyValue("DeleteAction"); }
            set { SetPropertyValue("DeleteAction", value); }
        }

        public virtual RelationshipType? RelationshipType
        {
            get { return (RelationshipType?) GetPropertyValue("RelationshipType"); }
            set { SetPropertyValue("RelationshipType", value); }
        }

        public virtual bool? GenerateCode
        {
            get { return (bool?) GetPropertyValue("GenerateCode"); }
            set { SetPropertyValue("GenerateCode", value); }
        }

        public virtual bool? Generated
        {
            get { return (bool?) GetPropertyValue("Generated"); }
            set { SetPropertyValue("Generated", value); }
        }

        #endregion Properties

        #region Relationships

        /// <summary>
        /// Gets or sets the class that owns the relationship
        /// </summary>
        public virtual IDMClass ClassDM
        {
            // Read back as DMClass, so an IDMClass of another type cannot be returned through this
            // accessor.
            get { return Relationships.GetRelatedObject<DMClass>("ClassDM"); }
            set { Relationships.SetRelatedObject("ClassDM", value); }
        }

        public virtual IDMRelationship ReverseRelationship
        {
            get { return Relationships.GetRelatedObject<DMRelationship>("ReverseRelationship"); }
            set { Relationships.SetRelatedObject("ReverseRelationship", value); }
        }

        public virtual BusinessObjectCollection<DMRelationshipProperty> RelationshipProperties
        {
            get { return Relationships.GetRelatedCollection<DMRelationshipProperty>("RelationshipProperties"); }
        }

        /// <summary>
        /// Gets or sets the order in which the related objects are sorted
        /// </summary>
        public virtual DMSortOrder DMSortOrder
        {
            get { return Relationships.GetRelatedObject<DMSortOrder>("DMSortOrder"); }
            set { Relationships.SetRelatedObject("DMSortOrder", value); }
        }

        /// <summary>
        /// Gets or sets the database foreign key that this relationship was imported from
        /// </summary>
        public virtual DBForeignKey MappedDBForeignKey
        {
            get { return Relationships.GetRelatedObject<DBForeignKey>("MappedDBForeignKey"); }
            set { Relationships.SetRelatedObject("MappedDBForeignKey", value); }
        }

        #endregion Relationships
    }
}
