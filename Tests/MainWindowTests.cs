/*
 * Each test builds the main form with Program.CreateMainForm, shows it, and drives it as a user
 * would. Controls are found by type through a recursive search of the control tree, and buttons by
 * their text, including the "&" of mnemonics. New, Delete, Edit and the first menu item open forms
 * whose clicks return only after those forms are closed, so a Timer is started just before each
 * click, and its tick works the newest form in Application.OpenForms. Errors raised in event
 * handlers are kept by a RecordingExceptionNotifier and surfaced with RethrowRecordedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using FireStarterModeller.UI.Relationship;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.Faces.Base;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>
    /// The main window as Program.CreateMainForm builds it: new classes, a super class, properties, a relationship
    /// and a unique constraint, worked through its controls.
    /// </summary>
    [TestFixture]
    public class MainWindowTests
    {
        private RecordingExceptionNotifier _notifier;
        /// <summary>
        /// A new main form is created and shown for each test and disposed in TearDown.
        /// </summary>
        private Form _mainForm;

        [SetUp]
        public void SetUp()
        {
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
            GlobalRegistry.UIExceptionNotifier = _notifier = new RecordingExceptionNotifier();
            _mainForm = Program.CreateMainForm();
            _mainForm.Show();
        }

        [TearDown]
        public void TearDown()
        {
            _mainForm.Dispose();
        }

        /// <summary>
        /// Single makes the lookup fail when the type appears nowhere on the form, or more than
        /// once.
        /// </summary>
        private T Find<T>() { return Find<T>(_mainForm).Single(); }

        /// <summary>
        /// Searches depth-first, yielding each child before its descendants, without the root
        /// itself. The cast goes through object because T may be an interface that is not
        /// constrained to Control.
        /// </summary>
        private static IEnumerable<T> Find<T>(Control root)
        {
            return root.Controls.Cast<Control>().SelectMany(control => (control is T ? new[] {(T) (object) control} : new T[0]).Concat(Find<T>(control)));
        }

        private DMClass AddClassWithNew(string name)
        {
            // The tick first presses OK with an empty name, which must be refused with the editor
            // left open; that refusal is recorded by the notifier. It then types the name and
            // presses OK again. Single fails if no class, or more than one, with that name was
            // created.
            var timer = new Timer {Interval = 200};
            timer.Tick += delegate
            {
                timer.Stop();
                var form = (IDefaultBOEditorForm) Application.OpenForms.Cast<Form>().Last();
                var ok = Find<Button>((Form) form).Single(button => button.Text == "OK");
                ok.PerformClick();
                Assert.IsTrue(form.Visible, "an empty name must be refused");
                form.PanelInfo.FieldInfos["ClassNameBO"].InputControl.Text = name;
                ok.PerformClick();
            };
            timer.Start();
            // The "&" is part of the button text because it marks the mnemonic.
            Find<Button>(Find<DMSolutionControl>()).Single(button => button.Text == "&New").PerformClick();
            return Program.Solution.AllClasses.Single(dmClass => dmClass.ClassNameBO == name);
        }

        [Test]
        public void New_RefusesAnEmptyName_SavesTheNamedClass_WhichShowsInTheGridAndTree_AndTakesASuperClass()
        {
            var customer = AddClassWithNew("Customer");
            var order = AddClassWithNew("Order");

            // The empty-name refusal from AddClassWithNew was recorded rather than thrown, and it
            // is rethrown here.
            StringAssert.EndsWith("'Business Object Name' is a compulsory field and has no value.",
                Assert.Throws<HabaneroApplicationException>(_notifier.RethrowRecordedException).Message);
            Assert.IsFalse(order.Status.IsNew);
            Assert.AreEqual(2, Find<DMSolutionControl>().DMClassGridSelectorControl.BusinessObjectCollection.Count);
            var tree = Find<TreeView>();
            tree.ExpandAll();
            // Flatten collects every node's text at every depth, so "Order" is found wherever it
            // sits in the tree.
            CollectionAssert.Contains(Flatten(tree.Nodes).ToList(), "Order");
            Find<DMSolutionControl>().SelectClass(order);
            ((ComboBox) Find<DMClassEditorControl>().SuperClassControl.SuperClassComboBox).SelectedItem = customer;
            Assert.AreSame(customer, order.SuperClass);
        }

        private static IEnumerable<string> Flatten(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(node => new[] {node.Text}.Concat(Flatten(node.Nodes)));
        }

        [Test]
        public void SelectedClass_TakesPropertiesOfSeveralTypes_ARelationshipWithItsProperties_AndAUniqueConstraint()
        {
            var customer = AddClassWithNew("Customer");
            var order = AddClassWithNew("Order");
            // A fresh notifier drops the empty-name refusals that AddClassWithNew recorded, so the
            // rethrow at the end reports only errors from this test's later steps.
            _notifier = (RecordingExceptionNotifier) (GlobalRegistry.UIExceptionNotifier = new RecordingExceptionNotifier());
            Find<DMSolutionControl>().SelectClass(order);
            var tabs = Find<TabControl>();
            // Tab page 1 holds the grid of the selected class's properties.
            var propertiesGrid = Find<IEditableGridControl>(tabs.TabPages[1]).First();
            var grid = (DataGridView) propertiesGrid.Grid;
            // Each "Name:Type" pair fills one row, with the type given by name, as in the grid
            // tests.
            foreach (var property in new[] {"Number:Int32", "Placed:DateTime", "CustomerID:Guid"})
            {
                var row = grid.Rows[grid.Rows.Add()];
                row.Cells["PropertyName"].Value = property.Split(':')[0];
                row.Cells["PropertyTypeID"].Value = property.Split(':')[1];
            }
            propertiesGrid.Buttons["Save"].PerformClick();
            // OrderID comes first, the property Order already had after New. The added properties
            // follow in row order.
            Assert.AreEqual("OrderID:System.Guid Number:System.Int32 Placed:System.DateTime CustomerID:System.Guid",
                string.Join(" ", order.Properties.Select(p => p.PropertyName + ":" + p.PropertyTypeString)));
            // Row 1 is Number, and selecting it points the rule control at that property.
            grid.Rows[1].Selected = true;
            Assert.AreSame(order.Properties[1], Find<DMPropRuleControl>().Property);

            tabs.SelectedIndex = 2;
            // Pending messages are processed so the switch to the relationships tab takes effect
            // before its controls are searched.
            Application.DoEvents();
            var relationshipButtons = Find<IGridControl>(Find<DMRelationshipSelectorControl>()).Single().Buttons;
            relationshipButtons["Add"].PerformClick();
            // Fields are looked up by property path, so the reverse relationship's class and name
            // are set through the same panel.
            var fields = Find<DMRelationshipPanelInfoControl>().DetailPanelInfo.FieldInfos;
            fields["RelationshipName"].InputControl.Text = "Customer";
            ((ComboBox) fields["ReverseRelationship.ClassDM"].InputControl).SelectedItem = customer;
            fields["ReverseRelationship.RelationshipName"].InputControl.Text = "Orders";
            var relatedGrid = (DataGridView) Find<DMRelatedPropertiesControl>().SelectorAndBOEditorControl.Grid;
            var relatedRow = relatedGrid.Rows[relatedGrid.Rows.Add()];
            // Properties[3] is Order's CustomerID, paired with Customer's identity property.
            relatedRow.Cells["PropertyID"].Value = order.Properties[3].PropertyID;
            relatedRow.Cells["ReverseRelationshipProperty.PropertyID"].Value = customer.Properties[0].PropertyID;
            relationshipButtons["Save"].PerformClick();
            var relationship = order.OwnerRelationships.Single();
            // The expected text relies on a class formatting as its name, for example "Customer".
            Assert.AreEqual("Customer -> Customer, Orders on Customer, CustomerID -> CustomerID, saved", string.Format("{0} -> {1}, {2} on {3}, {4} -> {5}, {6}",
                relationship.RelationshipName, relationship.RelatedClass, relationship.ReverseRelationship.RelationshipName, relationship.ReverseRelationship.ClassDM,
                relationship.RelationshipProperties.Single().OwnerPropertyName, relationship.RelationshipProperties.Single().RelatedPropertyName,
                relationship.Status.IsNew ? "new" : "saved"));

            tabs.SelectedIndex = 3;
            var constraintsGrid = Find<IEditableGridControl>(tabs.TabPages[3]).First();
            ((DataGridView) constraintsGrid.Grid).Rows.Add("UC_Number");
            constraintsGrid.Buttons["Save"].PerformClick();
            ((DataGridView) constraintsGrid.Grid).Rows[0].Selected = true;
            var timer = new Timer {Interval = 200};
            timer.Tick += delegate
            {
                timer.Stop();
                var selector = Find<DMUniqueConstraintPropertySelectorControl>(Application.OpenForms.Cast<Form>().Last()).Single();
                ((ListBox) selector.MultiSelector.AvailableOptionsListBox).SelectedItem = order.Properties[1];
                selector.MultiSelector.GetButton(MultiSelectorButton.Select).PerformClick();
                selector.ButtonGroupControl["Save"].PerformClick();
            };
            timer.Start();
            Find<DMUniqueConstraintPropertiesControl>().SelectorAndBOEditorControl.Buttons["Edit"].PerformClick();
            _notifier.RethrowRecordedException();
            Assert.AreEqual("Number", order.UniqueConstraints.Single().UniqueConstraintProperties.Single().Property.PropertyName);
        }

        [Test]
        public void Delete_RunsTheDeleteClassWizardOnTheSelectedClass_AndCreateSubclassTheCreateSubclassWizard()
        {
            var customer = AddClassWithNew("Customer");
            var order = AddClassWithNew("Order");
            Find<DMSolutionControl>().SelectClass(customer);
            var timer = new Timer {Interval = 200};
            timer.Tick += delegate
            {
                timer.Stop();
                Find<Button>(Application.OpenForms.Cast<Form>().Last()).Single(button => button.Text == "Finish").PerformClick();
            };
            timer.Start();
            Find<Button>(Find<DMSolutionControl>()).Single(button => button.Text == "&Delete").PerformClick();
            // Finish was pressed on the first step of the delete wizard, and only Order is left
            // stored.
            Assert.AreEqual(new[] {"Order"}, Broker.GetBusinessObjectCollection<DMClass>(null).Select(dmClass => dmClass.ClassNameBO).ToArray());

            timer = new Timer {Interval = 200};
            timer.Tick += delegate
            {
                timer.Stop();
                var form = Application.OpenForms.Cast<Form>().Last();
                var step = Find<FireStarterModeller.UI.Wizards.CreateSubClassWizardStep>(form).Single();
                step.SuperClassComboBox.SelectedItem = order;
                step.ClassNameTextBox.Text = "RushOrder";
                Find<Button>(form).Single(button => button.Text == "Finish").PerformClick();
            };
            timer.Start();
            ((ToolStripMenuItem) _mainForm.MainMenuStrip.Items[0]).DropDownItems[0].PerformClick();
            Assert.AreSame(order, Program.Solution.AllClasses.Single(dmClass => dmClass.ClassNameBO == "RushOrder").SuperClass);
        }
    }
}
