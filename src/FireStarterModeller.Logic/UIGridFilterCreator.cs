using System;
using System.Collections.Generic;
using FireStarterModeller.BO;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// Creates the filter of a UI view's grid: a <see cref="UIGridFilter"/> with a filter property for each of the
    /// selected properties, in the order given.
    /// </summary>
    public class UIGridFilterCreator
    {
        /// <summary>
        /// Constructor to initialise a creator for the filters of a solution's grids
        /// </summary>
        /// <param name="solution">The solution whose classes' grids are filtered</param>
        public UIGridFilterCreator(DMSolution solution)
        {
            Solution = solution;
        }

        /// <summary>
        /// Gets the solution whose classes' grids are filtered
        /// </summary>
        public DMSolution Solution { get; private set; }

        /// <summary>
        /// Creates a new (unsaved) grid filter with a filter property, labelled with its name, for each named property.
        /// </summary>
        /// <param name="selectedFilterProps">The names of the properties to filter on</param>
        public UIGridFilter CreateUIGridFilter(IList<string> selectedFilterProps)
        {
            // A null list throws; an empty list gives a filter with no filter properties.
            if (selectedFilterProps == null) throw new ArgumentNullException("selectedFilterProps");
            var uiGridFilter = new UIGridFilter();
            // The names are not checked against any class; the label is the property name, and
            // FilterClauseOp is left at its default.
            foreach (string propertyName in selectedFilterProps)
            {
                UIGridFilterProp filterProp = uiGridFilter.UIGridFilterProps.CreateBusinessObject();
                filterProp.PropertyName = propertyName;
                filterProp.LabelText = propertyName;
            }
            return uiGridFilter;
        }
    }
}
