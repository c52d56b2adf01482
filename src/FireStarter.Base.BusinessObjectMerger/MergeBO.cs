using System;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;

namespace FireStarter.Base.BusinessObjectMerger
{
    /// <summary>
    /// Merges a business object of type T into another: it copies the properties that must be merged,
    /// merges the children of the relationships that must be merged (matching each from child to a to child),
    /// and marks each object of the to side with its pending change: Add for an object it created, Delete for
    /// one that has no match on the from side (with everything it owns), Update for one whose properties or
    /// children changed, and NoChange for the rest.
    /// </summary>
    public class MergeBO<T> : IMergeBO<T> where T : class, IMergableBo
    {
        /// <summary>
        /// The properties that the merge leaves alone, on this object and on the children it merges (null for none).
        /// </summary>
        public Predicate<IBOProp> IgnorePropertyDelegate { get; set; }

        /// <summary>
        /// Merges the from object into the to object. A null from object marks the to object deleted;
        /// a null to object is created. A to object already marked Add (created in this merge) stays so.
        /// </summary>
        /// <returns>The object merged into</returns>
        public virtual T MergeBOFrom(T fromBO, T toBO)
        {
            if (fromBO == null)
            {
                if (toBO != null) MarkDeleted(toBO);
                return toBO;
            }
            if (toBO == null)
            {
                toBO = (T) Activator.CreateInstance(fromBO.GetType());
                toBO.PendingChangeType = ChangeType.Add;
            }
            bool changed = MergeProps(fromBO, toBO);
            changed |= MergeReferences(fromBO, toBO);
            changed |= MergeRelationships(fromBO, toBO);
            if (toBO.PendingChangeType != ChangeType.Add)
            {
                toBO.PendingChangeType = changed ? ChangeType.Update : ChangeType.NoChange;
            }
            return toBO;
        }

        IMergableBo IMergeBO.MergeBOFrom(IMergableBo fromMergableBo, IMergableBo toMergableBo)
        {
            return MergeBOFrom((T) fromMergableBo, (T) toMergableBo);
        }

        bool IMergeBO.MatchBusinessObject(IMergableBo fromMergableBo, IMergableBo toMergableBo)
        {
            return MatchBusinessObject((T) fromMergableBo)((T) toMergableBo);
        }

        /// <summary>
        /// Gets the test for the object that the from object is merged into: by default one with the same ToString.
        /// </summary>
        public virtual Func<T, bool> MatchBusinessObject(T fromBO)
        {
            string fromText = fromBO.ToString();
            return toBO => toBO.ToString() == fromText;
        }

        /// <summary>
        /// Whether the property is merged: not one that the merge ignores, nor one of the object's primary key or of its relationships' keys.
        /// </summary>
        public virtual bool MustMergeProperty(IBOProp prop)
        {
            if (IgnorePropertyDelegate != null && IgnorePropertyDelegate(prop)) return false;
            var bo = prop.BusinessObject;
            if (bo.ID.Any(idProp => idProp.PropertyName == prop.PropertyName)) return false;
            return !bo.Relationships.Any(relationship => relationship.RelationshipDef.RelKeyDef
                .Any(relPropDef => relPropDef.OwnerPropertyName == prop.PropertyName));
        }

        /// <summary>
        /// Whether the relationship's children are merged: those of compositions and aggregations are.
        /// </summary>
        public virtual bool MustMergeRelationship(IRelationship relationship)
        {
            return relationship.RelationshipType != RelationshipType.Association;
        }

        /// <summary>
        /// Copies the properties that must be merged.
        /// </summary>
        /// <returns>Whether any value changed</returns>
        protected virtual bool MergeProps(T fromBO, T toBO)
        {
            bool changed = false;
            foreach (var fromProp in fromBO.Props.Where(MustMergeProperty))
            {
                if (Equals(fromProp.Value, toBO.GetPropertyValue(fromProp.PropertyName))) continue;
                toBO.SetPropertyValue(fromProp.PropertyName, fromProp.Value);
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Points the to object's associations at the to side's objects that match the from object's; called after
        /// the properties are merged and before the children are. By default there are none to point.
        /// </summary>
        /// <returns>Whether an association now points elsewhere</returns>
        protected virtual bool MergeReferences(T fromBO, T toBO)
        {
            return false;
        }

        private bool MergeRelationships(T fromBO, T toBO)
        {
            bool changed = false;
            foreach (var fromRelationship in fromBO.Relationships.Where(MustMergeRelationship))
            {
                var toRelationship = toBO.Relationships[fromRelationship.RelationshipName];
                var fromMultiple = fromRelationship as IMultipleRelationship;
                changed |= fromMultiple != null
                    ? MergeMultipleRelationship(fromMultiple, (IMultipleRelationship) toRelationship)
                    : MergeSingleRelationship((ISingleRelationship) fromRelationship, (ISingleRelationship) toRelationship);
            }
            return changed;
        }

        /// <summary>
        /// Merges each from child into its matching to child, creating the to children that have no match
        /// and marking deleted those that no from child matches.
        /// </summary>
        /// <returns>Whether any child changed</returns>
        protected virtual bool MergeMultipleRelationship(IMultipleRelationship fromRelationship, IMultipleRelationship toRelationship)
        {
            var toCollection = toRelationship.BusinessObjectCollection;
            var matched = new List<IMergableBo>();
            bool changed = false;
            foreach (var fromChild in fromRelationship.BusinessObjectCollection.Cast<IMergableBo>().ToList())
            {
                var childMerger = MergeableBORegistry.Instance.Resolve(fromChild.GetType());
                childMerger.IgnorePropertyDelegate = IgnorePropertyDelegate;
                var toChild = toCollection.Cast<IMergableBo>()
                    .FirstOrDefault(child => !matched.Contains(child) && childMerger.MatchBusinessObject(fromChild, child));
                if (toChild == null)
                {
                    toChild = (IMergableBo) toCollection.CreateBusinessObject();
                    toChild.PendingChangeType = ChangeType.Add;
                }
                matched.Add(toChild);
                childMerger.MergeBOFrom(fromChild, toChild);
                changed |= toChild.PendingChangeType != ChangeType.NoChange;
            }
            foreach (var toChild in toCollection.Cast<IMergableBo>().Except(matched).ToList())
            {
                MarkDeleted(toChild);
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Merges the from related object into the to related object, creating it if there is none,
        /// or marks the to related object deleted if there is no from related object.
        /// </summary>
        /// <returns>Whether the related object changed</returns>
        protected virtual bool MergeSingleRelationship(ISingleRelationship fromRelationship, ISingleRelationship toRelationship)
        {
            var fromRelated = fromRelationship.GetRelatedObject() as IMergableBo;
            var toRelated = toRelationship.GetRelatedObject() as IMergableBo;
            if (fromRelated == null)
            {
                if (toRelated == null) return false;
                MarkDeleted(toRelated);
                return true;
            }
            if (toRelated == null)
            {
                toRelated = (IMergableBo) Activator.CreateInstance(fromRelated.GetType());
                toRelated.PendingChangeType = ChangeType.Add;
                toRelationship.SetRelatedObject(toRelated);
            }
            var relatedMerger = MergeableBORegistry.Instance.Resolve(fromRelated.GetType());
            relatedMerger.IgnorePropertyDelegate = IgnorePropertyDelegate;
            relatedMerger.MergeBOFrom(fromRelated, toRelated);
            return toRelated.PendingChangeType != ChangeType.NoChange;
        }

        private static void MarkDeleted(IMergableBo mergableBo)
        {
            new SolutionTraverser().Traverse(mergableBo, bo => bo.PendingChangeType = ChangeType.Delete);
        }
    }
}
