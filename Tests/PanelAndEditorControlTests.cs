using System.Linq;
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
    /// <summary>The panels built from ui forms, the BO editor form, the class, assembly and relationship editors and the solution tree.</summary>
    [TestFixture]
    public class PanelAndEditorControlTests
    {
        private IControlFactory _factory;

        [SetUp]
        public void SetUp()
        {
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
            GlobalRegistry.UIExceptionNotifier = new RecordingExceptionNotifier();
            _factory = GlobalUIRegistry.ControlFactory = new ControlFactoryWin();
        }

        private static DMClass AddClass(string name)
        {
            var dmClass = Program.Solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass.ClassNameBO = name;
            return dmClass;
        }

        private static string Error(IPanelInfo panelInfo, string propertyName)
        {
            var field = panelInfo.FieldInfos[propertyName];
            return field.ControlMapper.ErrorProvider.GetError(field.InputControl);
        }

        [Test]
        public void BOEditorForm_OK_RefusesEmptyClassNameWithItsMessage_ThenSavesAGoodOne()
        {
            var dmClass = Program.Solution.DefaultAssembly.Classes.CreateBusinessObject();
            using (var form = (Form) _factory.CreateBOEditorForm(dmClass, "default"))
            {
                var panelInfo = ((IDefaultBOEditorForm) form).PanelInfo;
                form.Show();
                ((Button) form.AcceptButton).PerformClick();
                Assert.IsTrue(form.Visible);
                Assert.IsTrue(dmClass.Status.IsNew);
                Assert.AreEqual("'Business Object Name' is a compulsory field and has no value.", Error(panelInfo, "ClassNameBO"));

                panelInfo.FieldInfos["ClassNameBO"].InputControl.Text = "Customer";
                ((Button) form.AcceptButton).PerformClick();
                Assert.IsFalse(dmClass.Status.IsNew);
                Assert.AreEqual("Customer", dmClass.ClassNameBO);
                Assert.AreEqual("", Error(panelInfo, "ClassNameBO"));
                Assert.IsFalse(form.Visible);
            }
        }

        [Test]
        public void BOEditorForm_Cancel_CancelsTheEdits()
        {
            var dmClass = AddClass("Customer");
            dmClass.Save();
            using (var form = (Form) _factory.CreateBOEditorForm(dmClass, "default"))
            {
                form.Show();
                ((IDefaultBOEditorForm) form).PanelInfo.FieldInfos["DisplayName"].InputControl.Text = "Client";
                Assert.AreEqual("Client", dmClass.DisplayName);
                ((Button) form.CancelButton).PerformClick();
                Assert.IsNull(dmClass.DisplayName);
                Assert.IsFalse(dmClass.Status.IsDirty);
            }
        }

        [Test]
        public void ClassEditorControl_EditsTheClass_AndSetsAndRemovesItsSuperClass()
        {
            var person = AddClass("Person");
            var customer = AddClass("Customer");
            var control = new DMClassEditorControl(_factory) {BusinessObject = customer};
            Assert.AreSame(customer.Assembly, ((IComboBox) control.DetailPanelInfo.FieldInfos["Assembly"].InputControl).SelectedItem);

            control.BusinessObjectNameTextBox.Text = "Client";
            Assert.AreEqual("Client", customer.ClassNameBO);

            var superClassCombo = control.SuperClassControl.SuperClassComboBox;
            CollectionAssert.DoesNotContain(superClassCombo.Items, customer);
            superClassCombo.SelectedItem = person;
            Assert.AreSame(person, customer.SuperClass);
            var inheritance = customer.InheritanceSuperClassRelationship;
            ((IComboBox) control.SuperClassControl.InheritancePanelInfo.FieldInfos["InheritanceType"].InputControl).SelectedItem = "ConcreteTableInheritance";
            Assert.AreEqual(ORMapping.ConcreteTableInheritance, inheritance.InheritanceType);
            customer.Save();
            Assert.IsFalse(inheritance.Status.IsNew);

            control.BusinessObject = person;
            CollectionAssert.DoesNotContain(control.SuperClassControl.SuperClassComboBox.Items, customer);
            control.BusinessObject = customer;
            superClassCombo.SelectedItem = "";
            Assert.IsNull(customer.SuperClass);
            Assert.IsTrue(inheritance.Status.IsDeleted);
        }

        [Test]
        public void ProjectAssemblyInfoControl_ShowsAndEditsTheAssemblyName_AndItsError()
        {
            var assembly = Program.Solution.DefaultAssembly;
            var control = new ProjectAssemblyInfoControl(_factory) {BusinessObject = assembly};
            var nameBox = control.BusObjectPanelBuilderInfo.FieldInfos["Name"].InputControl;
            Assert.AreEqual("Solution.BO", nameBox.Text);
            nameBox.Text = "";
            Assert.AreEqual("'Assembly Name' is a compulsory field and has no value.", Error(control.BusObjectPanelBuilderInfo, "Name"));
            control.ClearErrors();
            Assert.AreEqual("", Error(control.BusObjectPanelBuilderInfo, "Name"));
            nameBox.Text = "Shop.BO";
            Assert.AreEqual("Shop.BO", assembly.Name);
        }

        [Test]
        public void SolutionTree_ShowsAssembliesAndClasses_AndFollowsANewClass()
        {
            AddClass("Customer").Save();
            var control = new ViewAllDomainObjectsInSolution(_factory) {DMSolution = Program.Solution};
            var form = new Form();
            form.Controls.Add(control);
            form.Show();
            var root = ((TreeView) control.Controls[0]).Nodes[0];
            Assert.AreEqual("Solution", root.Text);
            var assemblyNode = root.Nodes.Cast<TreeNode>().Single(node => node.Text == "Assemblies").Nodes[0];
            Assert.AreEqual("Solution.BO", assemblyNode.Text);
            var classesNode = assemblyNode.Nodes.Cast<TreeNode>().Single(node => node.Text == "Classes");
            CollectionAssert.AreEqual(new[] {"Customer"}, classesNode.Nodes.Cast<TreeNode>().Select(node => node.Text));

            AddClass("Order").Save();
            CollectionAssert.AreEquivalent(new[] {"Customer", "Order"}, classesNode.Nodes.Cast<TreeNode>().Select(node => node.Text));
            var orderNode = classesNode.Nodes.Cast<TreeNode>().Single(node => node.Text == "Order");
            orderNode.Expand();
            Assert.IsTrue(orderNode.Nodes.Cast<TreeNode>().Any(node => node.Text == "Properties"));
            control.CleanUp();
            Assert.AreEqual(0, ((TreeView) control.Controls[0]).Nodes.Count);
            form.Dispose();
        }

        [Test]
        public void RelationshipEditorControl_EditsNameRelatedClassAndCardinality_AndShowsItsRelatedProperties()
        {
            var customer = AddClass("Customer");
            var order = AddClass("Order");
            var relationship = customer.OwnerRelationships.CreateBusinessObject();
            var editor = new DMRelationshipEditorControl(_factory) {BusinessObject = relationship};
            var panelInfo = editor.RelationshipPanelInfo.DetailPanelInfo;
            panelInfo.FieldInfos["RelationshipName"].InputControl.Text = "Orders";
            ((IComboBox) panelInfo.FieldInfos["ReverseRelationship.ClassDM"].InputControl).SelectedItem = order;
            panelInfo.FieldInfos["ReverseRelationship.RelationshipName"].InputControl.Text = "Customer";
            ((IComboBox) panelInfo.FieldInfos["Cardinality"].InputControl).SelectedItem = Cardinality.Multiple.ToString();
            ((ICheckBox) editor.RelationshipPanelInfo.MoreDetailPanelInfo.FieldInfos["GenerateCode"].InputControl).Checked = false;

            Assert.AreEqual("Orders", relationship.RelationshipName);
            Assert.AreSame(order, relationship.RelatedClass);
            Assert.AreEqual("Customer", relationship.ReverseRelationshipName);
            Assert.AreEqual(Cardinality.Multiple, relationship.Cardinality);
            Assert.AreEqual(false, relationship.GenerateCode);
            Assert.IsNotNull(relationship.DMSortOrder);
            Assert.AreSame(relationship.RelationshipProperties, ((DMRelatedPropertiesControl) editor.RelationshipPropertiesControl).BusinessObjectCollection);
        }
    }
}
