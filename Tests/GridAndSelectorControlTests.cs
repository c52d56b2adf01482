/*
 * Each test builds classes in Program.Solution, attaches one of the class-editor grids or
 * selectors to them through the Windows control factory, edits the underlying DataGridView or
 * selector directly, and checks the business objects. Errors raised inside control event handlers
 * reach GlobalRegistry.UIExceptionNotifier. SetUp installs a RecordingExceptionNotifier there, and
 * tests call RethrowRecordedException either to fail on such an error or to assert on it. The
 * unique-constraint edit test starts a Timer before clicking Edit, so the tick can work the
 * selector form that the click opens and then close it.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>
    /// The grids and selectors of the class editors: rule parameters, unique-constraint properties, related properties,
    /// the class grid of a solution and the relationship selector.
    /// </summary>
    [TestFixture]
    public class GridAndSelectorControlTests
    {
        /// <summary>
        /// Holds the exceptions that control event handlers report, until a test rethrows them.
        /// </summary>
        private RecordingExceptionNotifier _notifier;
        private IControlFactory _factory;

        [SetUp]
        public void SetUp()
        {
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
            // The same Windows factory is kept locally for building controls and installed
            // globally for anything the controls create themselves.
            _factory = GlobalUIRegistry.ControlFactory = new ControlFactoryWin();
            GlobalRegistry.UIExceptionNotifier = _notifier = new RecordingExceptionNotifier();
        }

        /// <summary>
        /// Creates an unsaved class whose named properties are all of type System.Guid.
        /// FindOrCreate reuses the Guid type after the first property.
        /// </summary>
        private static DMClass CreateClass(string name, params string[] propertyNames)
        {
            var dmClass = Program.Solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass.ClassNameBO = name;
            foreach (var propertyName in propertyNames)
            {
                var property = dmClass.Properties.CreateBusinessObject();
                property.PropertyName = propertyName;
                property.PropertyType = DMPropertyType.FindOrCreate(Program.Solution, "System", "Guid");
            }
            return dmClass;
        }

        /// <summary>
        /// The cast holds because the Windows factory's grid controls wrap a DataGridView.
        /// </summary>
        private static DataGridView GridOf(IGridControl gridControl)
        {
            return (DataGridView) gridControl.Grid;
        }

        [Test]
        public void PropRuleControl_ShowsRuleParameters_AndRefusesNonNumericMinWithItsMessage()
        {
            var property = CreateClass("Person", "Age").Properties[0];
            // The property is changed to Decimal, and the rejection message below requires the min
            // value to be numeric.
            property.PropertyType = DMPropertyType.FindOrCreate(Program.Solution, "System", "Decimal");
            // The rule is attached only by setting its DMProperty, and the next lines rely on it
            // becoming the property's DefaultPropRule.
            new DMPropRule {PropRuleName = "AgeRule", DMProperty = property};
            property.DefaultPropRule.PropRuleParameters.CreateBusinessObject().KeyName = "min";
            property.DefaultPropRule.PropRuleParameters.CreateBusinessObject().KeyName = "max";
            var control = new DMPropRuleControl(_factory) {Property = property};
            var grid = GridOf(((DMPropRuleParameterControl) control.PropRuleParameterControl).SelectorControl as IGridControl);

            // Parameters are listed in the order they were created.
            Assert.AreEqual(new[] {"min", "max"}, grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells["KeyName"].Value).ToArray());
            // The bad value goes in through the grid cell. The error is not thrown here but
            // recorded by the notifier, which the next line rethrows.
            grid.Rows[0].Cells["Value"].Value = "abc";
            var ex = Assert.Throws<Habanero.Base.Exceptions.HabaneroApplicationException>(_notifier.RethrowRecordedException);
            Assert.AreEqual("The value 'abc' is not valid for 'min'. The value must be numeric.", ex.Message);
            var min = property.DefaultPropRule.PropRuleParameters[0];
            // The rejected value reaches neither the parameter nor the cell, which is reset to
            // null.
            Assert.IsNull(min.Value);
            Assert.IsNull(grid.Rows[0].Cells["Value"].Value);
            grid.Rows[0].Cells["Value"].Value = "5";
            Assert.AreEqual("5", min.Value);
        }

        [Test]
        public void UniqueConstraintPropertiesControl_EditPicksPropertiesInTheSelectorForm_AndSavesThem()
        {
            var dmClass = CreateClass("Person", "FirstName", "LastName");
            var constraint = dmClass.UniqueConstraints.CreateBusinessObject();
            constraint.UniqueConstraintName = "UC_Name";
            Program.Solution.Save();
            var control = new DMUniqueConstraintPropertiesControl(_factory) {UniqueConstraint = constraint};
            // The test relies on Edit's click returning only after the form it opens is closed.
            // The tick, 200 ms later, finds that form as the newest open form, picks every
            // property, saves, and closes it in a finally block so the click returns even if a
            // step fails.
            var timer = new Timer {Interval = 200};
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                var form = Application.OpenForms.Cast<Form>().Last();
                try
                {
                    var selector = form.Controls.OfType<DMUniqueConstraintPropertySelectorControl>().Single();
                    // The available options are the class's two properties, neither of them yet in
                    // the constraint.
                    Assert.AreEqual(2, selector.MultiSelector.AvailableOptionsListBox.Items.Count);
                    selector.MultiSelector.GetButton(MultiSelectorButton.SelectAll).PerformClick();
                    selector.ButtonGroupControl["Save"].PerformClick();
                }
                finally
                {
                    form.Close();
                }
            };
            timer.Start();

            control.SelectorAndBOEditorControl.Buttons["Edit"].PerformClick();

            _notifier.RethrowRecordedException();
            // Saving picks the properties in class order and stores them, so none of them is still
            // new.
            Assert.AreEqual(new[] {"FirstName", "LastName"}, constraint.UniqueConstraintProperties.Select(ucp => ucp.Property.PropertyName).ToArray());
            Assert.IsFalse(constraint.UniqueConstraintProperties.Any(ucp => ucp.Status.IsNew));
            var grid = GridOf(control.SelectorAndBOEditorControl);
            // The grid's blank new row is not counted.
            Assert.AreEqual(2, grid.Rows.Cast<DataGridViewRow>().Count(row => !row.IsNewRow));
            var column = (IDataGridViewComboBoxColumn) control.SelectorAndBOEditorControl.Grid.Columns["PropertyID"];
            // The PropertyID column's lookup lists the class's two properties.
            Assert.AreEqual(2, ((DataTable) column.DataSource).Rows.Count);
        }

        [Test]
        public void UniqueConstraintPropertySelector_CancelRestoresADeselectedProperty_ThatSaveThenKeeps()
        {
            var dmClass = CreateClass("Person", "FirstName", "LastName");
            var constraint = dmClass.UniqueConstraints.CreateBusinessObject();
            constraint.UniqueConstraintName = "UC_Name";
            constraint.UniqueConstraintProperties.CreateBusinessObject().Property = dmClass.Properties[0];
            Program.Solution.Save();
            // The constraint starts with FirstName selected and saved.
            var selector = new DMUniqueConstraintPropertySelectorControl(_factory) {UniqueConstraint = constraint};
            using (var form = new Form())
            {
                form.Controls.Add(selector);
                form.Show();
                // A deselection undone by Cancel leaves FirstName selected, so the following Save
                // still ends with exactly that one property.
                selector.MultiSelector.Model.Deselect(dmClass.Properties[0]);
                selector.ButtonGroupControl["Cancel"].PerformClick();
                selector.ButtonGroupControl["Save"].PerformClick();
            }
            _notifier.RethrowRecordedException();
            Assert.AreSame(dmClass.Properties[0], constraint.UniqueConstraintProperties.Single().Property);
            Assert.AreEqual(1, selector.MultiSelector.SelectedOptions.Count);
        }

        [Test]
        public void RelatedPropertiesControl_RowWithOwnerAndRelatedProperty_SetsTheRelationshipsProperties()
        {
            // Order owns the relationship, and each class has a CustomerID property to pair.
            var order = CreateClass("Order", "OrderID", "CustomerID");
            var customer = CreateClass("Customer", "CustomerID");
            var relationship = order.OwnerRelationships.CreateBusinessObject();
            relationship.RelationshipName = "Customer";
            relationship.RelatedClass = customer;
            var control = new DMRelatedPropertiesControl(_factory) {Relationship = relationship};
            var grid = GridOf(control.SelectorAndBOEditorControl);
            // The PropertyID column offers the owner class's two properties.
            Assert.AreEqual(2, ((DataGridViewComboBoxColumn) grid.Columns["PropertyID"]).Items.Count);

            var row = grid.Rows[grid.Rows.Add()];
            // The cells take PropertyID values, not DMProperty objects. Filling the owner and
            // related cells is enough to create a relationship property.
            row.Cells["PropertyID"].Value = order.Properties[1].PropertyID;
            row.Cells["ReverseRelationshipProperty.PropertyID"].Value = customer.Properties[0].PropertyID;

            _notifier.RethrowRecordedException();
            var relationshipProperty = relationship.RelationshipProperties.Single();
            Assert.AreEqual("CustomerID", relationshipProperty.OwnerPropertyName);
            Assert.AreEqual("CustomerID", relationshipProperty.RelatedPropertyName);
            // The reverse relationship gets the mirrored relationship property, the same one this
            // property points to.
            Assert.AreSame(relationshipProperty.ReverseRelationshipProperty, relationship.ReverseRelationship.RelationshipProperties.Single());
        }

        [Test]
        public void EditableGridControl_OnAClassesProperties_AddsAPropertyOfAPickedType_SavesCancelsAndDeletes()
        {
            // The Decimal type is created and saved, so it appears in the solution's PropertyTypes
            // lookup built below.
            var order = CreateClass("Order");
            DMPropertyType.FindOrCreate(Program.Solution, "System", "Decimal");
            Program.Solution.Save();
            var gridControl = _factory.CreateEditableGridControl();
            gridControl.BusinessObjectCollection = order.Properties;
            var typeColumn = (IDataGridViewComboBoxColumn) gridControl.Grid.Columns["PropertyTypeID"];
            // The type column's lookup is a DataTable built from the solution's property types
            // using DMPropertyType's "ComboLookup" grid definition. It shows PropertyTypeName and
            // stores PropertyTypeID.
            typeColumn.DataSource = new ReadOnlyDataSetProvider(Program.Solution.PropertyTypes)
                .GetDataTable(Habanero.BO.ClassDefinition.ClassDef.Get<DMPropertyType>().GetUIDef("ComboLookup").UIGrid);
            typeColumn.DisplayMember = "PropertyTypeName";
            typeColumn.ValueMember = "PropertyTypeID";
            var grid = GridOf(gridControl);

            var row = grid.Rows[grid.Rows.Add()];
            row.Cells["PropertyName"].Value = "Price";
            // The cell is given the type name rather than an ID, and the saved property still
            // comes out as System.Decimal.
            row.Cells["PropertyTypeID"].Value = "Decimal";
            gridControl.Buttons["Save"].PerformClick();
            _notifier.RethrowRecordedException();
            var price = order.Properties.Single();
            Assert.AreEqual("System.Decimal", price.PropertyTypeString);
            Assert.IsFalse(price.Status.IsNew);

            // Typing a name into a new row adds a property to the collection at once, so the count
            // is 2 before Cancel.
            grid.Rows[grid.Rows.Add()].Cells["PropertyName"].Value = "Temp";
            Assert.AreEqual(2, order.Properties.Count);
            // Cancel drops the unsaved Temp from both the grid and the collection and keeps the
            // same saved Price object.
            gridControl.Buttons["Cancel"].PerformClick();
            Assert.AreEqual(new[] {"Price"}, grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells["PropertyName"].Value).ToArray());
            Assert.AreSame(price, order.Properties.Single());

            grid.CurrentCell = grid.Rows[0].Cells["PropertyName"];
            // DataGridView.ProcessDeleteKey is not public, so it is called by reflection to delete
            // the current row as the Delete key does. The call depends on that method name and
            // signature.
            typeof (DataGridView).GetMethod("ProcessDeleteKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] {Keys.Delete});
            gridControl.Buttons["Save"].PerformClick();
            Assert.AreEqual(0, order.Properties.Count);
            Assert.IsTrue(price.Status.IsDeleted);
            // Deleting the class's last property leaves the class itself in place.
            Assert.IsFalse(order.Status.IsDeleted);
        }

        [Test]
        public void ClassGridSelector_ListsTheSolutionsClasses_SelectsOne_AndFollowsNewClasses()
        {
            // Order is created before Customer, yet the grid lists Customer first.
            CreateClass("Order");
            var customer = CreateClass("Customer");
            var control = new DMClassGridSelectorControl(_factory) {Solution = Program.Solution};
            IBusinessObject selected = null;
            control.BusinessObjectSelected += (sender, e) => selected = e.BusinessObject;
            var grid = (DataGridView) control.Controls.OfType<IGridControl>().Single().Grid;
            Assert.AreEqual(new[] {"Customer", "Order"}, grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells["ClassNameBO"].Value).ToArray());

            // Selecting row 1, Order, raises BusinessObjectSelected with that class.
            grid.Rows[1].Selected = true;
            Assert.AreSame(Program.Solution.AllClasses[1], selected);
            Assert.AreSame(selected, control.SelectedBusinessObject);
            // A class created later appears in the grid without a refresh, sorted to the top as
            // "Address", and the selected class stays selected.
            CreateClass("Address");
            Assert.AreEqual(3, grid.Rows.Count);
            Assert.AreEqual("Address", grid.Rows[0].Cells["ClassNameBO"].Value);
            Assert.AreSame(selected, control.SelectedBusinessObject);
            // Renaming a class updates its row in the grid.
            customer.ClassNameBO = "Client";
            Assert.AreEqual("Client", grid.Rows[1].Cells["ClassNameBO"].Value);
        }

        [Test]
        public void RelationshipSelector_AddShowsTheNewRelationshipInTheEditor_SaveSavesItWithItsReverse()
        {
            var order = CreateClass("Order", "CustomerID");
            var customer = CreateClass("Customer");
            // Customer's identity property becomes Properties[0], the related property used below.
            customer.CreateObjectIdWithDefaultProp();
            Program.Solution.Save();
            var selector = new DMRelationshipSelectorControl(_factory) {BusinessObject = order};
            var editor = new DMRelatedPropertiesControl(_factory);
            // The manager is only constructed, not kept, yet the editor follows the selector's
            // selection, as the Add assertion shows.
            new BOSelectorAndEditorManager(selector, editor);
            var buttons = selector.Controls.OfType<IGridControl>().Single().Buttons;

            // Add creates a relationship on Order together with its reverse relationship, and the
            // editor switches to it.
            buttons["Add"].PerformClick();
            var relationship = order.OwnerRelationships.Single();
            Assert.AreSame(relationship, editor.Relationship);
            relationship.RelationshipName = "Customer";
            relationship.ReverseRelationship.RelationshipName = "Orders";
            relationship.RelatedClass = customer;
            relationship.Cardinality = Cardinality.Single;
            relationship.ReverseRelationship.Cardinality = Cardinality.Multiple;
            var relationshipProperty = relationship.RelationshipProperties.CreateBusinessObject();
            relationshipProperty.OwnerProperty = order.Properties[0];
            relationshipProperty.RelatedProperty = customer.Properties[0];
            // A single Save stores the relationship and its reverse.
            buttons["Save"].PerformClick();

            _notifier.RethrowRecordedException();
            Assert.IsFalse(relationship.Status.IsNew);
            Assert.IsFalse(((IBusinessObject) relationship.ReverseRelationship).Status.IsNew);
            // Deleting the only relationship empties the owner's list and leaves the editor with
            // no relationship.
            buttons["Delete"].PerformClick();
            Assert.AreEqual(0, order.OwnerRelationships.Count);
            Assert.IsNull(editor.Relationship);
        }
    }
}
