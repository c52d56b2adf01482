/*
 * Tests that DmToClassDefsConverter turns a modelled UI view (grid info with columns, filters and
 * parameters, and form info with tabs, column layouts and fields) into Habanero UI definitions.
 * Most tests build a class with TestUtilsLogic and attach a view through the private helpers
 * below. They call Convert on the view, or on the whole solution in the last test, and compare
 * each converted value with the one set on the model. The fixture setup runs once before all tests
 * and the test setup runs before each one. Most values come from TestUtilsShared random
 * generators, so a matching value has to have come from the model.
 */
using System;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Test.BO;
using FireStarterModeller.Logic;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using NUnit.Framework;

namespace FireStarterModeller.Test.Logic
{
    /// <summary>
    /// NUnit fixture; every test follows the same set up, execute, assert layout and uses a fresh
    /// DmToClassDefsConverter.
    /// </summary>
    [TestFixture]
    public class TestDMToClassDefConverter_UIView
    {
        #region Setup
        /// <summary>
        /// Runs once before any test in the fixture; SetupTest below runs before each test.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture() { TestUtilsLogic.SetupFixture(); }
        [SetUp]
        public void SetupTest() { TestUtilsLogic.SetupTest(); }

        #endregion

        #region UIDef

        [Test]
        public void Test_UIViewConversion()
        {
            //---------------Set up test pack-------------------

            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();

            // The view gets a random ViewName, so the name assertion below can only pass if
            // Convert copies ViewName into the UI definition's Name.
            UIView uiView = AddViewToClass(dmClass);

            //---------------Execute Test ----------------------
            IUIDef uiDef = new DmToClassDefsConverter().Convert(uiView);

            //---------------Test Result -----------------------
            Assert.AreEqual(uiView.ViewName, uiDef.Name);
        }
        #endregion

        #region UIGridInfo
        [Test]
        public void Test_UIGridInfoConversion()
        {
            //---------------Set up test pack-------------------

            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            // First property of the class the helper builds; its name is used as both the sort
            // column and the column property.
            DMProperty dmProperty = dmClass.Properties[0];

            UIView uiView = AddViewToClass(dmClass);

            // Adds grid info whose sort column is this property and which holds one column bound
            // to it.
            AddGridInfoToView(uiView, dmProperty);

            //---------------Execute Test ----------------------
            IUIDef uiDef = new DmToClassDefsConverter().Convert(uiView);

            //---------------Test Result -----------------------
            Assert.IsNotNull(uiDef.UIGrid);
            // The grid's sort column must come from UIGridInfo.SortColumn.
            Assert.AreEqual(dmProperty.PropertyName, uiDef.UIGrid.SortColumn);
        }

        [Test]
        public void Test_UIGridInfoConversion_WithFilter()
        {
            //---------------Set up test pack-------------------

            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty dmProperty = dmClass.Properties[0];

            UIView uiView = AddViewToClass(dmClass);

            UIGridInfo uiGridInfo = AddGridInfoToView(uiView, dmProperty);

            // One filter with FilterModes.Filter holding a single filter prop that uses OpEquals
            // on the class's property.
            var uiGridFilter = new UIGridFilter() { FilterMode = FilterModes.Filter };
            var uiGridFilterProp = new UIGridFilterProp() { PropertyName = dmProperty.PropertyName, FilterClauseOp = FilterClauseOperator.OpEquals };
            uiGridFilter.UIGridFilterProps.Add(uiGridFilterProp);
            // The filter is attached to the grid info only after its prop is added; Convert reads
            // it from the grid info of the view.
            uiGridInfo.UIGridFilter = uiGridFilter;

            //---------------Execute Test ----------------------
            IUIDef uiDef = new DmToClassDefsConverter().Convert(uiView);

            //---------------Test Result -----------------------
            IUIGrid uiGrid = uiDef.UIGrid;
            Assert.IsNotNull(uiGrid);
            Assert.AreEqual(dmProperty.PropertyName, uiGrid.SortColumn);

            IFilterDef filterDef = uiGrid.FilterDef;
            Assert.IsNotNull(filterDef);
            Assert.AreEqual(uiGridFilter.FilterMode, filterDef.FilterMode);
            // One UIGridFilterProp in the model gives exactly one filter property definition in
            // the output.
            Assert.AreEqual(1, filterDef.FilterPropertyDefs.Count);
        }

        [Test]
        public void Test_UIGridInfoConversion_WithFilter_WithParameters()
        {
            //---------------Set up test pack-------------------

            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty dmProperty = dmClass.Properties[0];

            UIView uiView = AddViewToClass(dmClass);

            UIGridInfo uiGridInfo = AddGridInfoToView(uiView, dmProperty);

            var uiGridFilter = new UIGridFilter() { FilterMode = FilterModes.Filter };
            var uiGridFilterProp = new UIGridFilterProp() { PropertyName = dmProperty.PropertyName };
            // Parameter with a random name and value, attached to the filter prop rather than to a
            // grid column.
            var uiParameter = new UIParameter() {Name = TestUtilsShared.GetRandomString(), Value = TestUtilsShared.GetRandomString()};
            uiGridFilterProp.UIParameters.Add(uiParameter);
            uiGridFilter.UIGridFilterProps.Add(uiGridFilterProp);
            uiGridInfo.UIGridFilter = uiGridFilter;

            //---------------Execute Test ----------------------
            IUIDef uiDef = new DmToClassDefsConverter().Convert(uiView);

            //---------------Test Result -----------------------
            IUIGrid uiGrid = uiDef.UIGrid;
            Assert.IsNotNull(uiGrid);
            Assert.AreEqual(dmProperty.PropertyName, uiGrid.SortColumn);

            IFilterDef filterDef = uiGrid.FilterDef;
            Assert.IsNotNull(filterDef);
            Assert.AreEqual(uiGridFilter.FilterMode, filterDef.FilterMode);
            Assert.AreEqual(1, filterDef.FilterPropertyDefs.Count);
            var filterPropertyDef = filterDef.FilterPropertyDefs[0];
            // The single parameter must be carried over, keyed by its name, with its value
            // unchanged.
            Assert.AreEqual(1, filterPropertyDef.Parameters.Count);
            Assert.IsTrue(filterPropertyDef.Parameters.ContainsKey(uiParameter.Name));
            Assert.AreEqual(uiParameter.Value, filterPropertyDef.Parameters[uiParameter.Name]);
        }

        [Test]
        public void Test_UIFilter_WithFilterProps()
        {
            //---------------Set up test pack-------------------

            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            UIView uiView = AddViewToClass(dmClass);

            DMProperty dmProperty = dmClass.Properties[0];
            UIGridInfo uiGridInfo = AddGridInfoToView(uiView, dmProperty);

            var uiGridFilter = new UIGridFilter {FilterMode = FilterModes.Filter};
            var uiGridFilterProp = new UIGridFilterProp
                                   {
                                       PropertyName = dmProperty.PropertyName,
                                       LabelText = TestUtilsShared.GetRandomString(),
                                       ToolTipText = TestUtilsShared.GetRandomString()
                                   };
            // The filter control type is given as a separate assembly name and type name, which
            // the converter maps to FilterTypeAssembly and FilterType.
            var uiGridFilterType = new UITypeDefinition
                                   {
                                       AssemblyName = TestUtilsShared.GetRandomString(),
                                       TypeName = TestUtilsShared.GetRandomString()
                                   };
            uiGridFilterProp.UIGridFilterType = uiGridFilterType;
            uiGridFilterProp.DefaultValue = TestUtilsShared.GetRandomString();
            // OpNotEqual is used here so the operator check cannot match by accident if the
            // converter only ever produced OpEquals as in the earlier filter test.
            uiGridFilterProp.FilterClauseOp = FilterClauseOperator.OpNotEqual;
            uiGridFilter.UIGridFilterProps.Add(uiGridFilterProp);
            uiGridInfo.UIGridFilter = uiGridFilter;

            //---------------Execute Test ----------------------
            IUIDef uiDef = new DmToClassDefsConverter().Convert(uiView);

            //---------------Test Result -----------------------
            IUIGrid uiGrid = uiDef.UIGrid;
            Assert.IsNotNull(uiGrid);
            Assert.AreEqual(dmProperty.PropertyName, uiGrid.SortColumn);

            IFilterDef filterDef = uiGrid.FilterDef;
            Assert.IsNotNull(filterDef);
            Assert.AreEqual(uiGridFilter.FilterMode, filterDef.FilterMode);

            var filterPropertyDefs = filterDef.FilterPropertyDefs;
            Assert.AreEqual(1, filterPropertyDefs.Count);

            // Checks the one converted filter property field by field: property name, label from
            // LabelText, operator and the two filter type parts.
            IFilterPropertyDef filterPropertyDef = filterPropertyDefs[0];
            Assert.AreEqual(dmProperty.PropertyName, filterPropertyDef.PropertyName);
            Assert.AreEqual(uiGridFilterProp.LabelText, filterPropertyDef.Label);
            Assert.AreEqual(uiGridFilterProp.FilterClauseOp, filterPropertyDef.FilterClauseOperator);
            Assert.AreEqual(uiGridFilterType.AssemblyName, filterPropertyDef.FilterTypeAssembly);
            Assert.AreEqual(uiGridFilterType.TypeName, filterPropertyDef.FilterType);
        }
        #endregion

        [Test]
        public void Test_UIColumnInfoConversion()
        {
            //---------------Set up test pack-------------------

            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty dmProperty = dmClass.Properties[0];
            UIView uiView = AddViewToClass(dmClass);
            // Grid info is built by hand instead of through AddGridInfoToView, which adds its own
            // headingless column; that way the only column is the one from CreateUIGridColumnInfo,
            // and UIGrid[0] below is the column with the heading to compare.
            var uiGridInfo = new UIGridInfo();
            uiView.UIGridInfo = uiGridInfo;
            uiGridInfo.SortColumn = dmProperty.PropertyName;

            // Column bound to the property with a random heading.
            UIGridColumnInfo uiGridColumnInfo = CreateUIGridColumnInfo(dmProperty);
            uiGridInfo.UIColumns.Add(uiGridColumnInfo);

            //---------------Execute Test ----------------------

            IUIDef uiDef = new DmToClassDefsConverter().Convert(uiView);

            //---------------Test Result -----------------------
            Assert.IsNotNull(uiDef.UIGrid);
            // Index 0 is the first and only column of the converted grid.
            IUIGridColumn uiGridColumn = uiDef.UIGrid[0];
            Assert.IsNotNull(uiGridColumn);
            Assert.AreEqual(dmProperty.PropertyName, uiGridColumn.PropertyName);
            // Heading is random, so equality proves it was copied from UIGridColumnInfo.Heading.
            Assert.AreEqual(uiGridColumnInfo.Heading, uiGridColumn.Heading);
        }

        [Test]
        public void Test_UIColumnInfoConversion_WithParamaters()
        {
            //---------------Set up test pack-------------------

            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty dmProperty = dmClass.Properties[0];
            UIView uiView = AddViewToClass(dmClass);

            // Same hand-built grid as in the previous test, so the column under test is again at
            // index 0.
            var uiGridInfo = new UIGridInfo();
            uiView.UIGridInfo = uiGridInfo;
            uiGridInfo.SortColumn = dmProperty.PropertyName;

            UIGridColumnInfo uiGridColumnInfo = CreateUIGridColumnInfo(dmProperty);
            // Column parameter with a random name and value; the assertions look it up by that
            // name.
            var uiParameter = new UIParameter { Name = TestUtilsShared.GetRandomString(), Value = TestUtilsShared.GetRandomString() };
            uiGridColumnInfo.UIParameters.Add(uiParameter);
            uiGridInfo.UIColumns.Add(uiGridColumnInfo);

            //---------------Execute Test ----------------------

            IUIDef uiDef = new DmToClassDefsConverter().Convert(uiView);

            //---------------Test Result -----------------------
            Assert.IsNotNull(uiDef.UIGrid);
            IUIGridColumn uiGridColumn = uiDef.UIGrid[0];
            Assert.IsNotNull(uiGridColumn);
            Assert.AreEqual(dmProperty.PropertyName, uiGridColumn.PropertyName);
            Assert.AreEqual(uiGridColumnInfo.Heading, uiGridColumn.Heading);
            Assert.AreEqual(1, uiGridColumn.Parameters.Count);
            // Parameters hold object values, so the value is compared through ToString against the
            // string set on the model parameter.
            object param = uiGridColumn.Parameters[uiParameter.Name];
            Assert.IsNotNull(param);
            Assert.AreEqual(uiParameter.Value, param.ToString());
        }

        /// <summary>
        /// Creates a view with a random ViewName and adds it to the class's UIViews collection; the
        /// returned view is the one tests pass to Convert.
        /// </summary>
        private static UIView AddViewToClass(DMClass dmClass)
        {
            var uiView = new UIView {ViewName = TestUtilsShared.GetRandomString()};
            dmClass.UIViews.Add(uiView);
            return uiView;
        }

        [Test]
        public void Test_UIColumnInfoConversion_WithAttributes()
        {
            //---------------Set up test pack-------------------

            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty dmProperty = dmClass.Properties[0];

            UIView uiView = AddViewToClass(dmClass);
            var uiGridInfo = new UIGridInfo();
            uiView.UIGridInfo = uiGridInfo;
            uiGridInfo.SortColumn = dmProperty.PropertyName;

            UIGridColumnInfo uiGridColumnInfo = CreateUIGridColumnInfo(dmProperty);
            // The grid column control type is modelled as an assembly name and a type name, which
            // become GridControlAssemblyName and GridControlTypeName on the converted column.
            var uiGridColumnControlType = new UIGridColumnControlType()
                                          {
                                              AssemblyName = TestUtilsShared.GetRandomString(),
                                              TypeName = TestUtilsShared.GetRandomString()
                                          };
            uiGridColumnInfo.UIGridColumnControlType = uiGridColumnControlType;
            // Editable is set to false so the check below shows the flag is carried over rather
            // than left at a true value.
            uiGridColumnInfo.Editable = false;
            // Random width; the converted column must report the same number.
            uiGridColumnInfo.Width = TestUtilsShared.GetRandomInt();
            uiGridColumnInfo.Alignment = "right";
         
            uiGridInfo.UIColumns.Add(uiGridColumnInfo);

            //---------------Execute Test ----------------------

            IUIDef uiDef = new DmToClassDefsConverter().Convert(uiView);

            //---------------Test Result -----------------------
            Assert.IsNotNull(uiDef.UIGrid);
            IUIGridColumn uiGridColumn = uiDef.UIGrid[0];
            Assert.IsNotNull(uiGridColumn);
            Assert.AreEqual(dmProperty.PropertyName, uiGridColumn.PropertyName);
            Assert.AreEqual(uiGridColumnInfo.Heading, uiGridColumn.Heading);
            // Editable, Width and both control type parts are compared directly between the model
            // column and the converted column.
            Assert.AreEqual(false, uiGridColumn.Editable);
            Assert.AreEqual(uiGridColumnInfo.Width, uiGridColumn.Width);
            Assert.AreEqual(uiGridColumnControlType.AssemblyName, uiGridColumn.GridControlAssemblyName);
            Assert.AreEqual(uiGridColumnControlType.TypeName, uiGridColumn.GridControlTypeName);
        }

        [Test]
        public void Test_UIFormConversion_DefaultAttributes()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            // The property whose name the single form field is bound to.
            DMProperty dmProperty = dmClass.Properties[0];
            UIView view = AddViewToClass(dmClass);
            UIField uiFormInfoField = AddUIFormInfoToUIView(dmProperty, view);
            // Reads the form info back by walking up from the field to its column layout, then its
            // tab, then the tab's form info, to get the height, width and title CreateUIFormInfo
            // randomised.
            UIFormInfo uiFormInfo = uiFormInfoField.UIColumnLayout.UITab.UIFormInfo;

            //---------------Execute Test ----------------------
            IUIDef uiDef = new DmToClassDefsConverter().Convert(view);

            //---------------Test Result -----------------------
            Assert.IsNotNull(uiDef);
            // A view with form info must yield a non-null UIForm on the converted definition.
            IUIForm uiForm = uiDef.UIForm;
            Assert.IsNotNull(uiForm);
            //attributes set in design time
            Assert.AreEqual(uiFormInfo.Height, uiForm.Height);
            Assert.AreEqual(uiFormInfo.Width, uiForm.Width);
            Assert.AreEqual(uiFormInfo.Title, uiForm.Title);
        }

        [Test]
        public void Test_UIFormConversion_FormFieldHasParameters()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty dmProperty = dmClass.Properties[0];
            UIView view = AddViewToClass(dmClass);
            // Builds the one tab, one column layout, one field form; the returned field gets the
            // parameter added below.
            UIField uiFormInfoField = AddUIFormInfoToUIView(dmProperty, view);
            var uiParameter = new UIParameter();
            uiParameter.Name = TestUtilsShared.GetRandomString();
            uiParameter.Value = TestUtilsShared.GetRandomString();
            uiFormInfoField.UIParameters.Add(uiParameter);

            //---------------Execute Test ----------------------
            IUIDef uiDef = new DmToClassDefsConverter().Convert(view);

            //---------------Test Result -----------------------
            Assert.IsNotNull(uiDef);
            IUIForm uiForm = uiDef.UIForm;
            Assert.IsNotNull(uiForm);
            // Indexers go form to tab to column to field, so [0][0][0] is the single field built
            // by AddUIFormInfoToUIView.
            IUIFormField uiFormField = uiForm[0][0][0];
            Assert.AreEqual(1, uiFormField.Parameters.Count);
            // Parameter looked up by its random name; its object value is compared through
            // ToString.
            object param = uiFormField.Parameters[uiParameter.Name];
            Assert.IsNotNull(param);
            Assert.AreEqual(uiParameter.Value, param.ToString());
        }

        /// <summary>
        /// Builds a form with one tab holding one column layout holding one field bound to the
        /// given property, with random label, tooltip, control mapper type and control type,
        /// Editable and ShowAsCompulsory both false. The field is returned so tests can compare it
        /// with the converted form field.
        /// </summary>
        private UIField AddUIFormInfoToUIView(DMProperty property, UIView view)
        {
            var uiTab = new UITab();
            uiTab.Name = TestUtilsShared.GetRandomString();
            var uiColumnLayout = new UIColumnLayout();
            var uiFormInfo = CreateUIFormInfo();
            var uiField = new UIField();
            // Both flags are false here, so the form field assertions compare against non-default
            // booleans only if the converted defaults differ.
            uiField.Editable = false;
            uiField.ShowAsCompulsory = false;
            uiField.LabelText = TestUtilsShared.GetRandomString();
            uiField.PropertyName = property.PropertyName;
            uiField.ToolTipText = TestUtilsShared.GetRandomString();
            var uiControlMapperType = new UIControlMapperType();
            uiControlMapperType.AssemblyName = TestUtilsShared.GetRandomString();
            uiControlMapperType.TypeName = TestUtilsShared.GetRandomString();
            // The mapper and control types each carry an assembly name and a type name, which the
            // converter maps to MapperAssembly/MapperTypeName and
            // ControlAssemblyName/ControlTypeName.
            uiField.UIControlMapperType = uiControlMapperType;
            var uiControlType = new UIControlType();
            uiControlType.AssemblyName = TestUtilsShared.GetRandomString();
            uiControlType.TypeName = TestUtilsShared.GetRandomString();
            uiField.UIControlType = uiControlType;
            
            // Children are added bottom up: field to column layout, layout to tab, tab to form
            // info.
            uiColumnLayout.UIFields.Add(uiField);
            uiTab.UIColumnLayouts.Add(uiColumnLayout);
            uiFormInfo.UITabs.Add(uiTab);
            // The finished form tree is attached to the view last, replacing any form info the
            // view already had.
            view.UIFormInfo = uiFormInfo;
            return uiField;
        }



        /// <summary>
        /// Form info with random height, width and title; tabs are added by the caller.
        /// </summary>
        private UIFormInfo CreateUIFormInfo()
        {
            var uiFormInfo = new UIFormInfo ();
            uiFormInfo.Height = TestUtilsShared.GetRandomInt();
            uiFormInfo.Width = TestUtilsShared.GetRandomInt();
            uiFormInfo.Title = TestUtilsShared.GetRandomString();
           
            return uiFormInfo;

        }

        /// <summary>
        /// Column bound to the property with a random heading; callers add it to the grid's column
        /// collection themselves.
        /// </summary>
        private static UIGridColumnInfo CreateUIGridColumnInfo(DMProperty property)
        {
            var uiGridColumnInfo = new UIGridColumnInfo
                              {
                                  PropertyName = property.PropertyName,
                                  Heading = TestUtilsShared.GetRandomString()
                              };
            return uiGridColumnInfo;
        }

        /// <summary>
        /// Sets the view's grid info with the property as sort column and one column bound to it
        /// that has no heading, and returns the grid info so tests can attach a filter.
        /// </summary>
        private static UIGridInfo AddGridInfoToView(UIView view, DMProperty property)
        {
            var uiGridInfo = new UIGridInfo();
            view.UIGridInfo = uiGridInfo;
            uiGridInfo.SortColumn = property.PropertyName;
            // This column has only a property name, so tests that check headings build their grid
            // without this helper.
            var uiGridColumnInfo = new UIGridColumnInfo { PropertyName = property.PropertyName };
            uiGridInfo.UIColumns.Add(uiGridColumnInfo);
            return uiGridInfo;
        }

        [Test]
        public void Test_UIFormConversion_WithTabs()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            DMProperty dmProperty = dmClass.Properties[0];
            UIView view = AddViewToClass(dmClass);
            UIField uiFormInfoField = AddUIFormInfoToUIView(dmProperty, view);

            //---------------Execute Test ----------------------
            IUIDef uiDef = new DmToClassDefsConverter().Convert(view);

            //---------------Test Result -----------------------
            Assert.IsNotNull(uiDef);
            IUIForm uiForm = uiDef.UIForm;
            Assert.IsNotNull(uiForm);
            // Each level is fetched at index 0 to show the tab, column and field nesting survives
            // conversion.
            IUIFormTab formTab = uiForm[0];
            Assert.IsNotNull(formTab);
            IUIFormColumn formColumn = formTab[0];
            Assert.IsNotNull(formColumn);
            IUIFormField formField = formColumn[0];
            Assert.IsNotNull(formField);
            Assert.AreEqual(uiFormInfoField.Editable, formField.Editable);
            Assert.AreEqual(uiFormInfoField.ShowAsCompulsory, formField.ShowAsCompulsory);
            // The label is read through GetLabel and compared with the field's LabelText.
            Assert.AreEqual(uiFormInfoField.LabelText, formField.GetLabel());
            Assert.AreEqual(uiFormInfoField.PropertyName, formField.PropertyName);
            Assert.AreEqual(uiFormInfoField.ToolTipText, formField.ToolTipText);
            // Mapper and control assembly and type names must match the random values set on the
            // field.
            Assert.AreEqual(uiFormInfoField.UIControlMapperType.AssemblyName, formField.MapperAssembly);
            Assert.AreEqual(uiFormInfoField.UIControlMapperType.TypeName, formField.MapperTypeName);
            Assert.AreEqual(uiFormInfoField.UIControlType.AssemblyName, formField.ControlAssemblyName);
            Assert.AreEqual(uiFormInfoField.UIControlType.TypeName, formField.ControlTypeName);
        }

        [Test]
        public void Test_UIFormConversion_RelationshipProps_UseRelationshipComboboxMapper()
        {
            //---------------Set up test pack-------------------
            DMClass dmClass = TestUtilsLogic.CreateClassWithOneGuidProperty();
            // Related class created in the same assembly as the owning class.
            DMClass relatedDMClass = TestUtilsLogic.CreateClassWithOneGuidProperty(dmClass.Assembly);
            // Second property on the owning class, Guid typed, which becomes the owner side of the
            // relationship.
            DMProperty dmProperty = dmClass.Properties.CreateBusinessObject();
            dmProperty.PropertyName = TestUtilsShared.GetRandomString();
            dmProperty.PropertyType = TestUtilsLogic.GetGuidPropertyType();
            dmProperty.DefaultPropRule = null;
            // Relationship owned by dmClass whose reverse side is given its own name and belongs
            // to the related class.
            DMRelationship dmRelationship = dmClass.OwnerRelationships.CreateBusinessObject();
            dmRelationship.RelationshipName = TestUtilsShared.GetRandomString();
            dmRelationship.ReverseRelationship.RelationshipName = TestUtilsShared.GetRandomString();
            dmRelationship.ReverseRelationship.ClassDM = relatedDMClass;
            // The relationship property joins the new owner property to the related class's first
            // property.
            DMRelationshipProperty dmRelationshipProperty = dmRelationship.RelationshipProperties.CreateBusinessObject();
            dmRelationshipProperty.OwnerProperty = dmProperty;
            dmRelationshipProperty.RelatedProperty = relatedDMClass.Properties[0];
            // The view is created through the class's UIViews collection, with form info holding
            // one tab, one column layout and one field, each made through its parent's collection.
            UIView view = dmClass.UIViews.CreateBusinessObject();
            view.UIFormInfo = new UIFormInfo();
            UITab tab = view.UIFormInfo.UITabs.CreateBusinessObject();
            UIColumnLayout columnLayout = tab.UIColumnLayouts.CreateBusinessObject();
            UIField field = columnLayout.UIFields.CreateBusinessObject();
            // The field is bound to the relationship name rather than to a property name; the test
            // checks this name survives conversion.
            field.PropertyName = dmRelationship.RelationshipName;
            var uiControlMapperType = new UIControlMapperType
                                      {
                                          AssemblyName = BOBroker.GetMapperAssemblyName(),
                                          TypeName = "RelationshipComboBoxMapper"
                                      };
            field.UIControlMapperType = uiControlMapperType;
            // The field is set up as a combo box with the mapper named in the test, using the
            // assembly name from BOBroker.
            var uiControlType = new UIControlType() { AssemblyName = "System.Windows.Forms", TypeName = "ComboBox" };
            field.UIControlType = uiControlType;

            // Here the whole solution of the class is converted instead of a single view.
            var solution = (DMSolution) dmClass.Solution;

            //---------------Execute Test ----------------------    
            ClassDefCol classDefs = new DmToClassDefsConverter().Convert(solution);
            // The converted class definition is found by its assembly name and the class's
            // business object name.
            IClassDef classDef = classDefs[dmClass.Assembly.AssemblyName, dmClass.ClassNameBO];


            //---------------Test Result -----------------------
            Assert.AreEqual(1, classDef.UIDefCol.Count);
            // UI definitions are keyed by view name.
            IUIDef uiDef = classDef.UIDefCol[view.ViewName];
            Assert.IsNotNull(uiDef.UIForm);
            // The single field of the converted form; its property name, mapper and control
            // settings must match the relationship field set up above.
            IUIFormField uiFormField = uiDef.UIForm[0][0][0];
            Assert.AreEqual(dmRelationship.RelationshipName, uiFormField.PropertyName);
            Assert.AreEqual(uiControlMapperType.AssemblyName, uiFormField.MapperAssembly);
            Assert.AreEqual(uiControlMapperType.TypeName, uiFormField.MapperTypeName);
            Assert.AreEqual(uiControlType.AssemblyName, uiFormField.ControlAssemblyName);
            Assert.AreEqual(uiControlType.TypeName, uiFormField.ControlTypeName);
        }
    }
}
