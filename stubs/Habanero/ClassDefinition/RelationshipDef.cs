// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;

namespace Habanero.BO.ClassDefinition
{
    /// <summary>
    /// The definition of a relationship from an owner class to a related class, through pairs of properties
    /// (owner property = related property).
    /// </summary>
    public abstract class RelationshipDef
    {
        private bool? _owningBOHasForeignKey;

        protected RelationshipDef(string relationshipName, string relatedObjectAssemblyName, string relatedObjectClassName,
                                  RelKeyDef relKeyDef, DeleteParentAction deleteParentAction, RelationshipType relationshipType)
        {
            RelationshipName = relationshipName;
            RelatedObjectAssemblyName = relatedObjectAssemblyName;
            RelatedObjectClassName = relatedObjectClassName;
            RelKeyDef = relKeyDef ?? new RelKeyDef();
            DeleteParentAction = deleteParentAction;
            RelationshipType = relationshipType;
        }

        public string RelationshipName { get; private set; }
        public string RelatedObjectAssemblyName { get; private set; }
        public string RelatedObjectClassName { get; private set; }
        public string RelatedObjectTypeParameter { get; set; }
        public RelKeyDef RelKeyDef { get; private set; }
        public DeleteParentAction DeleteParentAction { get; set; }
        public RelationshipType RelationshipType { get; set; }
        public string ReverseRelationshipName { get; set; }
        public string OrderCriteriaString { get; set; }
        public ClassDef OwningClassDef { get; internal set; }
        internal ClassDefCol LoadedWith { get; set; }
        public abstract bool IsMultiple { get; }

        /// <summary>The class def of the related class.</summary>
        public ClassDef RelatedObjectClassDef
        {
            get
            {
                var key = ClassDef.MakeKey(RelatedObjectAssemblyName, RelatedObjectClassName, RelatedObjectTypeParameter);
                return (LoadedWith == null ? null : LoadedWith.FindByKey(key)) ?? ClassDef.ClassDefs.FindByKey(key);
            }
        }

        /// <summary>
        /// Whether the owner holds the foreign key: true for a single relationship unless its owner properties are
        /// the owner's primary key; never for a multiple relationship.
        /// </summary>
        public bool OwningBOHasForeignKey
        {
            get
            {
                if (IsMultiple) return false;
                if (_owningBOHasForeignKey.HasValue) return _owningBOHasForeignKey.Value;
                var primaryKeyDef = OwningClassDef == null ? null : OwningClassDef.GetPrimaryKeyDef();
                if (primaryKeyDef == null || primaryKeyDef.Count != RelKeyDef.Count) return true;
                return !RelKeyDef.All(relProp => primaryKeyDef[relProp.OwnerPropertyName] != null);
            }
            set { _owningBOHasForeignKey = value; }
        }

        public override string ToString() { return RelationshipName; }
    }

    /// <summary>A relationship to one related object.</summary>
    public class SingleRelationshipDef : RelationshipDef
    {
        public SingleRelationshipDef(string relationshipName, string relatedObjectAssemblyName, string relatedObjectClassName,
                                     RelKeyDef relKeyDef, DeleteParentAction deleteParentAction, RelationshipType relationshipType)
            : base(relationshipName, relatedObjectAssemblyName, relatedObjectClassName, relKeyDef, deleteParentAction, relationshipType) { }

        public override bool IsMultiple { get { return false; } }
    }

    /// <summary>A relationship to a collection of related objects.</summary>
    public class MultipleRelationshipDef : RelationshipDef
    {
        public MultipleRelationshipDef(string relationshipName, string relatedObjectAssemblyName, string relatedObjectClassName,
                                       RelKeyDef relKeyDef, DeleteParentAction deleteParentAction, RelationshipType relationshipType)
            : base(relationshipName, relatedObjectAssemblyName, relatedObjectClassName, relKeyDef, deleteParentAction, relationshipType) { }

        public override bool IsMultiple { get { return true; } }
    }

    /// <summary>The relationships of a class, by name.</summary>
    public class RelationshipDefCol : IEnumerable<RelationshipDef>
    {
        private readonly List<RelationshipDef> _relationshipDefs = new List<RelationshipDef>();

        public void Add(RelationshipDef relationshipDef) { _relationshipDefs.Add(relationshipDef); }
        public int Count { get { return _relationshipDefs.Count; } }
        public bool Contains(string relationshipName) { return this[relationshipName] != null; }

        public RelationshipDef this[string relationshipName]
        {
            get { return _relationshipDefs.FirstOrDefault(def => string.Equals(def.RelationshipName, relationshipName, StringComparison.OrdinalIgnoreCase)); }
        }

        public IEnumerator<RelationshipDef> GetEnumerator() { return _relationshipDefs.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A pair of properties of a relationship: the owner's property and the related class's property.</summary>
    public class RelPropDef : IRelPropDef
    {
        public RelPropDef(string ownerPropertyName, string relatedClassPropName)
        {
            OwnerPropertyName = ownerPropertyName;
            RelatedClassPropName = relatedClassPropName;
        }

        public string OwnerPropertyName { get; private set; }
        public string RelatedClassPropName { get; private set; }
    }

    /// <summary>The property pairs of a relationship.</summary>
    public class RelKeyDef : IRelKeyDef
    {
        private readonly List<RelPropDef> _relPropDefs = new List<RelPropDef>();

        public void Add(RelPropDef relPropDef) { _relPropDefs.Add(relPropDef); }
        void IRelKeyDef.Add(IRelPropDef relPropDef) { Add((RelPropDef) relPropDef); }
        public int Count { get { return _relPropDefs.Count; } }

        public RelPropDef this[string ownerPropertyName]
        {
            get { return _relPropDefs.FirstOrDefault(def => string.Equals(def.OwnerPropertyName, ownerPropertyName, StringComparison.OrdinalIgnoreCase)); }
        }

        IRelPropDef IRelKeyDef.this[string propName] { get { return this[propName]; } }

        /// <summary>The owner's values of this key, as criteria on the related class.</summary>
        public RelKey CreateRelKey(IBOPropCol ownerProps) { return new RelKey(this, ownerProps); }

        public IEnumerator<RelPropDef> GetEnumerator() { return _relPropDefs.GetEnumerator(); }
        IEnumerator<IRelPropDef> IEnumerable<IRelPropDef>.GetEnumerator() { return _relPropDefs.Cast<IRelPropDef>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
