using System;
using FireStarterModeller.BO;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// Creates the editor form of a class: a <see cref="UIFormInfo"/> with one tab, named after the class, whose one
    /// column holds a field for each property of the class, in the order of the properties.
    /// </summary>
    public class UIBOEditorCreator
    {
        /// <summary>
        /// Creates a new (unsaved) editor form for the class.
        /// </summary>
        public UIFormInfo CreateBOEditor(DMClass dmClass)
        {
            if (dmClass == null) throw new ArgumentNullException("dmClass");
            var uiFormInfo = new UIFormInfo();
            UITab uiTab = uiFormInfo.UITabs.CreateBusinessObject();
            // The tab takes its name from the class's ToString.
            uiTab.Name = dmClass.ToString();
            UIColumnLayout uiColumnLayout = uiTab.UIColumnLayouts.CreateBusinessObject();
            // Uses Properties, not AllProperties as UIFormCreator does; each field gets only a
            // property name, with label and other settings left unset.
            foreach (DMProperty property in dmClass.Properties)
            {
                UIField uiField = uiColumnLayout.UIFields.CreateBusinessObject();
                uiField.PropertyName = property.PropertyName;
            }
            return uiFormInfo;
        }
    }
}
