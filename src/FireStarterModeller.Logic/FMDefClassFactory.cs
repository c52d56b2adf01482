using System.Collections;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// The factory that FireStarter Modeller gives the class-def loaders to create the definition objects they read.
    /// A UI definition (&lt;ui&gt;) becomes a new (unsaved) <see cref="UIView"/> of the model, with its grid (columns,
    /// filter) and form (tabs, columns, fields), so that a view edited as XML can be put back into the solution.
    /// </summary>
    public class FMDefClassFactory : DefClassFactory
    {
        /// <summary>
        /// Constructor to initialise a factory that is not tied to a solution
        /// </summary>
        public FMDefClassFactory()
        {
        }

        /// <summary>
        /// Constructor to initialise a factory for the definitions of a solution
        /// </summary>
        /// <param name="solution">The solution that the definitions it creates are for</param>
        public FMDefClassFactory(IDMSolution solution)
        {
            Solution = solution;
        }

        /// <summary>
        /// Gets the solution that the definitions it creates are for
        /// </summary>
        public IDMSolution Solution { get; private set; }

        /// <summary>
        /// Creates a new UI view with the name, grid and form read from the XML.
        /// </summary>
        public override IUIDef CreateUIDef(string name, UIForm uiForm, UIGrid uiGrid)
        {
            // The view is new and unsaved; a grid or form missing from the XML leaves that part of
            // the view unset.
            var uiView = new UIView {ViewName = name};
            if (uiGrid != null) uiView.UIGridInfo = CreateUIGridInfo(uiGrid);
            if (uiForm != null) uiView.UIFormInfo = CreateUIFormInfo(uiForm);
            return uiView;
        }

        private static UIGridInfo CreateUIGridInfo(UIGrid uiGrid)
        {
            // Columns are created in the order of the grid definition; each CreateBusinessObject
            // call adds the new column to the collection.
            var uiGridInfo = new UIGridInfo {SortColumn = uiGrid.SortColumn};
            foreach (UIGridColumn column in uiGrid)
            {
                UIGridColumnInfo columnInfo = uiGridInfo.UIColumns.CreateBusinessObject();
                columnInfo.PropertyName = column.PropertyName;
                columnInfo.Heading = column.Heading;
                columnInfo.Width = column.Width;
                columnInfo.Editable = column.Editable;
                columnInfo.Alignment = column.Alignment;
                // Parameter keys and values are cast to string, so a parameter of another type
                // throws InvalidCastException.
                AddParameters(columnInfo.UIParameters, column.Parameters);
            }
            // Without a filter definition the grid gets no UIGridFilter at all, rather than an
            // empty one.
            if (uiGrid.FilterDef != null)
            {
                uiGridInfo.UIGridFilter = new UIGridFilter();
                foreach (FilterPropertyDef filterPropertyDef in uiGrid.FilterDef)
                {
                    UIGridFilterProp filterProp = uiGridInfo.UIGridFilter.UIGridFilterProps.CreateBusinessObject();
                    filterProp.PropertyName = filterPropertyDef.PropertyName;
                    filterProp.LabelText = filterPropertyDef.Label;
                    // The operator is copied as read; labels and names are not checked against the
                    // class.
                    filterProp.FilterClauseOp = filterPropertyDef.FilterClauseOperator;
                    AddParameters(filterProp.UIParameters, filterPropertyDef.Parameters);
                }
            }
            return uiGridInfo;
        }

        private static UIFormInfo CreateUIFormInfo(UIForm uiForm)
        {
            // A width or height of 0 is stored as null, so the form has no fixed size in that
            // direction.
            var uiFormInfo = new UIFormInfo {Title = uiForm.Title, Width = NullIfZero(uiForm.Width), Height = NullIfZero(uiForm.Height)};
            foreach (UIFormTab tab in uiForm)
            {
                UITab uiTab = uiFormInfo.UITabs.CreateBusinessObject();
                uiTab.Name = tab.Name;
                foreach (UIFormColumn column in tab)
                {
                    UIColumnLayout uiColumnLayout = uiTab.UIColumnLayouts.CreateBusinessObject();
                    // A column width of 0 is likewise stored as null.
                    uiColumnLayout.Width = NullIfZero(column.Width);
                    foreach (UIFormField field in column)
                    {
                        UIField uiField = uiColumnLayout.UIFields.CreateBusinessObject();
                        uiField.PropertyName = field.PropertyName;
                        uiField.LabelText = field.Label;
                        uiField.Editable = field.Editable;
                        uiField.ToolTipText = field.ToolTipText;
                        uiField.ShowAsCompulsory = field.ShowAsCompulsory;
                    }
                }
            }
            return uiFormInfo;
        }

        /// <summary>
        /// Maps 0 to null and keeps any other value, e.g. 0 gives null and 250 gives 250; negative
        /// values pass through unchanged.
        /// </summary>
        private static int? NullIfZero(int value)
        {
            return value == 0 ? (int?) null : value;
        }

        private static void AddParameters(Habanero.BO.BusinessObjectCollection<UIParameter> uiParameters, Hashtable parameters)
        {
            // A Hashtable enumerates in no defined order, so the parameters need not come out in
            // the order of the XML.
            foreach (DictionaryEntry parameter in parameters)
            {
                UIParameter uiParameter = uiParameters.CreateBusinessObject();
                uiParameter.Name = (string) parameter.Key;
                uiParameter.Value = (string) parameter.Value;
            }
        }
    }
}
