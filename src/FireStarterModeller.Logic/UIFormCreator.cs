using System;
using System.Collections.Generic;
using System.Linq;
using FireStarterModeller.BO;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// Creates the form of a UI view: a <see cref="UIFormInfo"/> with one tab whose one column holds a field for
    /// each of the selected properties of a class, in the order given.
    /// </summary>
    public class UIFormCreator
    {
        /// <summary>
        /// Creates a new (unsaved) form with a field for each of the named properties of the class.
        /// </summary>
        /// <param name="dmClass">The class whose properties the form edits</param>
        /// <param name="selectedFormProps">The names of the properties to put on the form</param>
        public UIFormInfo CreateUIForm(DMClass dmClass, IEnumerable<string> selectedFormProps)
        {
            if (dmClass == null) throw new ArgumentNullException("dmClass");
            if (selectedFormProps == null) throw new ArgumentNullException("selectedFormProps");
            var uiFormInfo = new UIFormInfo();
            UITab uiTab = uiFormInfo.UITabs.CreateBusinessObject();
            uiTab.Name = dmClass.ToString();
            UIColumnLayout uiColumnLayout = uiTab.UIColumnLayouts.CreateBusinessObject();
            foreach (string propertyName in selectedFormProps)
            {
                // The name must match a property name exactly (case-sensitive), among all of the
                // class's properties.
                DMProperty property = dmClass.AllProperties.FirstOrDefault(prop => prop.PropertyName == propertyName);
                // An unknown name throws ArgumentNullException, so callers that catch
                // ArgumentException catch this too.
                if (property == null) throw new ArgumentNullException("selectedFormProps", "The class has no property named " + propertyName);
                UIField uiField = uiColumnLayout.UIFields.CreateBusinessObject();
                // A name listed twice gives two fields.
                uiField.PropertyName = property.PropertyName;
            }
            return uiFormInfo;
        }
    }
}
