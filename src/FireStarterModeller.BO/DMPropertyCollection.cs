using System;
using System.Collections.Generic;
using Habanero.BO;
using Habanero.Base;
using IEnumerable = System.Collections.IEnumerable;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// A collection of <see cref="IPropDef"/> that can be used to define the properties of a business object. The business
    /// object collection allows add, remove, edit and clone capabilities.
    /// </summary>
    public class DMPropertyCollection : BusinessObjectCollection<DMProperty>, IPropDefCol, IEnumerable<IPropDef>
    {
        void IPropDefCol.Add(IPropDef propDef)
        {
            // Only DMProperty instances can be added; any other IPropDef makes this cast throw.
            Add((DMProperty) propDef);
        }

        /// <summary>
        /// Determines whether the collection contains the specified prop def
        /// </summary>
        /// <param name="propDef">The prop def</param>
        /// <returns>Returns true if the propDef exists in the collection</returns>
        bool IPropDefCol.Contains(IPropDef propDef)
        {
            // Matches by name only, so a different prop def with the same name counts as
            // contained.
            return ((IPropDefCol) this).Contains(propDef.PropertyName);
        }

        /// <summary>
        /// Determines whether the collection contains a property with the specified name
        /// </summary>
        /// <param name="propertyName">The name of the property being checked for</param>
        bool IPropDefCol.Contains(string propertyName)
        {
            return Find(property => property.PropertyName == propertyName) != null;
        }

        IPropDef IPropDefCol.this[string propertyName]
        {
            // Yields null when no property has that name, rather than throwing.
            get { return Find(property => property.PropertyName == propertyName); }
        }

        IEnumerator<IPropDef> IEnumerable<IPropDef>.GetEnumerator()
        {
            // Copies into a snapshot list, so changes to the collection do not disturb an
            // enumeration in progress.
            var propertyDefs = new List<IPropDef>();
            for (int index = 0; index < Count; index++)
            {
                propertyDefs.Add(this[index]);
            }
            return propertyDefs.GetEnumerator();
        }
    }
}
