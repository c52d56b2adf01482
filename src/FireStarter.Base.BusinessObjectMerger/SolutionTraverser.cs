using System;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;

namespace FireStarter.Base.BusinessObjectMerger
{
    /// <summary>
    /// Walks a tree of business objects from an object down through the children it owns
    /// (its composition and aggregation relationships).
    /// </summary>
    public class SolutionTraverser
    {
        /// <summary>
        /// Sets whether the pending change is approved on the object and on all the mergeable objects it owns.
        /// </summary>
        public void SetPendingChangeApproved(IMergableBo mergableBo, bool approved)
        {
            // Sets the approval for the object and for every mergeable object in its owned
            // subtree.
            Traverse(mergableBo, bo => bo.PendingChangeApproved = approved);
        }

        /// <summary>
        /// Does the action on the object and then on each mergeable object it owns, down the tree.
        /// </summary>
        public void Traverse(IMergableBo mergableBo, Action<IMergableBo> action)
        {
            // The action runs on the parent before its children.
            action(mergableBo);
            // A child that is not mergeable is skipped together with everything below it.
            foreach (var child in GetChildren(mergableBo).OfType<IMergableBo>())
            {
                Traverse(child, action);
            }
        }

        /// <summary>
        /// Gets the objects that the business object owns: those of its composition and aggregation relationships.
        /// </summary>
        public static IList<IBusinessObject> GetChildren(IBusinessObject businessObject)
        {
            var children = new List<IBusinessObject>();
            // Associations are excluded: an object only referred to is not owned.
            foreach (var relationship in businessObject.Relationships.Where(rel => rel.RelationshipType != RelationshipType.Association))
            {
                var multipleRelationship = relationship as IMultipleRelationship;
                if (multipleRelationship != null)
                {
                    children.AddRange(multipleRelationship.BusinessObjectCollection.Cast<IBusinessObject>());
                    continue;
                }
                var child = ((ISingleRelationship) relationship).GetRelatedObject();
                // An empty single relationship adds no child.
                if (child != null) children.Add(child);
            }
            return children;
        }
    }
}
