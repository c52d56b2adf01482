using System.Collections.Generic;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Finds the pending changes in a tree of mergeable business objects.
    /// </summary>
    public static class ChangeTypeTreeInspector
    {
        /// <summary>
        /// Gets, for each mergeable object in the tree under the given object, its own pending change type
        /// combined with those of all the objects it owns, so that an object shows every kind of change beneath it.
        /// </summary>
        public static Dictionary<IMergableBo, ChangeType> GetAllPendingChangeTypes(IBusinessObject businessObject)
        {
            var changeTypes = new Dictionary<IMergableBo, ChangeType>();
            // A null root gives an empty dictionary, not an exception.
            if (businessObject != null) AddPendingChangeTypes(businessObject, changeTypes);
            return changeTypes;
        }

        /// <summary>
        /// Post-order: children are visited first, so each entry holds the combination of
        /// everything below it. Objects that are not mergeable get no entry but still pass their
        /// children's changes up.
        /// </summary>
        private static ChangeType AddPendingChangeTypes(IBusinessObject businessObject, Dictionary<IMergableBo, ChangeType> changeTypes)
        {
            var mergableBo = businessObject as IMergableBo;
            var changeType = mergableBo == null ? ChangeType.NoChange : mergableBo.PendingChangeType;
            foreach (var child in SolutionTraverser.GetChildren(businessObject))
            {
                // Combined bitwise, so a table with one added and one deleted column carries both
                // Add and Delete.
                changeType |= AddPendingChangeTypes(child, changeTypes);
            }
            // The indexer overwrites, so an object reached twice keeps the last value instead of
            // throwing.
            if (mergableBo != null) changeTypes[mergableBo] = changeType;
            return changeType;
        }
    }
}
