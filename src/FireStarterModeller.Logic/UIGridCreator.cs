using System;
using System.Collections.Generic;
using FireStarterModeller.BO;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// Creates the grid of a UI view: a <see cref="UIGridInfo"/> with a column for each of the selected properties
    /// of a class, in the order given.
    /// </summary>
    public class UIGridCreator
    {
        /// <summary>
        /// Creates a new (unsaved) grid with a column for each of the named properties of the class, sorted on the first.
        /// </summary>
        /// <param name="dmClass">The class whose objects the grid lists</param>
        /// <param name="selectedGridProps">The names of the properties to show as columns</param>
        public UIGridInfo CreateGrid(DMClass dmClass, IList<string> selectedGridProps)
        {
            if (dmClass == null) throw new ArgumentNullException("dmClass");
            if (selectedGridProps == null) throw new ArgumentNullException("selectedGridProps");
            var uiGridInfo = new UIGridInfo();
            // The names are not checked against the class; each column's heading is its property
            // name, and a duplicate name gives a duplicate column.
            foreach (string propertyName in selectedGridProps)
            {
                UIGridColumnInfo column = uiGridInfo.UIColumns.CreateBusinessObject();
                column.PropertyName = propertyName;
                column.Heading = propertyName;
            }
            // With an empty list the grid has no columns and SortColumn stays unset.
            if (selectedGridProps.Count > 0) uiGridInfo.SortColumn = selectedGridProps[0];
            return uiGridInfo;
        }
    }
}
