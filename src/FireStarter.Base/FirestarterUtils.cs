using System.Collections.Generic;
using Habanero.Base;

namespace FireStarter.Base
{
    /// <summary>
    /// Helpers shared by the FireStarter model objects.
    /// </summary>
    public static class FirestarterUtils
    {
        /// <summary>
        /// Returns the sort position that follows the highest "SortPosition" of the given objects
        /// (1 when none of them has a position yet).
        /// </summary>
        /// <param name="sortedObjects">The objects that carry a SortPosition property</param>
        public static int GetNextSortPositionOrder(IEnumerable<IBusinessObject> sortedObjects)
        {
            int highestPosition = 0;
            foreach (IBusinessObject sortedObject in sortedObjects)
            {
                // A null SortPosition counts as 0, so it never raises the result. Any other
                // non-int value makes the cast throw InvalidCastException.
                int position = (int?) sortedObject.GetPropertyValue("SortPosition") ?? 0;
                if (position > highestPosition) highestPosition = position;
            }
            // An empty sequence gives 1; positions 3, null and 7 give 8.
            return highestPosition + 1;
        }
    }
}
