/*
 * Tests for the modeller's logic, each run against the fresh solution that SetUp has Program.Setup
 * build. The AddClass, AddProperty and Relate helpers build classes and relationships in that
 * solution's default assembly. Each test then drives one logic class: the relationship creator,
 * class deleter, post-load processor, class-def converters, entity creator or an exporter. It
 * checks the objects that class links, creates or deletes. Many tests end with Solution.Save, so
 * the model they leave must also save, and several count stored rows through Broker to see what
 * was persisted.
 */
using System.Linq;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Logic.Wizards;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>The model logic (012): relationship creator, deleters, post-load repair, class-def conversion, export.</summary>
    [TestFixture]
    public class ModelLogicTests
    {
        /// <summary>
        /// Clears the object manager before Program.Setup, not after, so objects loaded by an
        /// earlier test are dropped while the solution that Setup builds stays registered.
        /// </summary>
        [SetUp]
        public void SetUp()
        {
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
        }

        /// <summary>
        /// Reads Program.Solution on every access instead of caching it, so it always returns
        /// whatever Program.Setup set for the current test.
        /// </summary>
        private static DMSolution Solution { get { return Program.Solution; } }

        private static DMClass AddClass(string name)
        {
            var dmClass = Solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass.ClassNameBO = name;
            dmClass.CreateObjectIdWithDefaultProp();
            return dmClass;
        }

        private static DMRelationship Relate(DMClass owner, DMClass related, RelationshipCardinality cardinality)
        {
            var creator = new DMRelationshipCreator(owner) {RelatedDMClass = related, MustCreateForeignKeyProp = true, RelationshipCardinality = cardinality};
            creator.SetupRelationship();
            return creator.Relationship;
        }

        [Test]
        public void RelationshipCreator_CreatesForeignKeyReverseCardinalitiesAndNames()
        {
            var customer = AddClass("Customer");
            var order = AddClass("Order");
            var orders = Relate(customer, order, RelationshipCardinality.ManyToOne);
            var fk = order.FindPropByName("CustomerID");
            Assert.AreEqual("System.Guid", fk.PropertyTypeString);
            Assert.AreEqual("Orders", orders.RelationshipName);
            Assert.AreEqual(Cardinality.Multiple, orders.Cardinality);
            var reverse = orders.ReverseRelationship;
            Assert.AreSame(order, reverse.OwnerClass);
            Assert.AreEqual("Customer", reverse.RelationshipName);
            Assert.AreEqual(Cardinality.Single, reverse.Cardinality);
            // The relationship pairs the owner's identity property with the new foreign key on the
            // related class.
            Assert.AreSame(customer.ObjectIdentity.Properties[0], orders.RelationshipProperties[0].OwnerProperty);
            Assert.AreSame(fk, orders.RelationshipProperties[0].RelatedProperty);
            // Saving confirms that the created relationship, its reverse and the new property
            // persist together without error.
            Solution.Save();
        }

        [Test]
        public void ClassDeleter_RemovesRelationshipsForeignKeysAndUniqueConstraints_ThenTheClass()
        {
            var customer = AddClass("Customer");
            var order = AddClass("Order");
            customer.CreateUnsavedUniqueConstraint(customer.Properties.ToList());
            Relate(customer, order, RelationshipCardinality.ManyToOne);
            // Saves first, so the deletion acts on stored objects and the Broker counts at the end
            // read back what the store still holds.
            Solution.Save();

            new DMClassDeleter(customer).DeleteAll();
            Solution.Save();

            Assert.AreEqual("Order", string.Join(",", Solution.AllClasses.Select(c => c.ClassNameBO).ToArray()));
            // Order keeps only its own identity: the CustomerID key that Relate added went with
            // the deleted class.
            Assert.AreEqual("OrderID", string.Join(",", order.Properties.Select(p => p.PropertyName).ToArray()));
            Assert.AreEqual(0, order.RelationshipsDM.Count);
            Assert.AreEqual(0, Broker.GetBusinessObjectCollection<DMRelationship>(null).Count);
            Assert.AreEqual(0, Broker.GetBusinessObjectCollection<DMRelationshipProperty>(null).Count);
            Assert.AreEqual(0, Broker.GetBusinessObjectCollection<DMUniqueConstraint>(null).Count);
            // The one stored property left is Order's OrderID.
            Assert.AreEqual(1, Broker.GetBusinessObjectCollection<DMProperty>(null).Count);
        }

        [Test]
        public void PostLoadProcessor_CreatesReverses_LinksRelationshipProperties_NamesUniqueConstraints()
        {
            var customer = AddClass("Customer");
            var order = AddClass("Order");
            var fk = order.Properties.CreateBusinessObject();
            fk.PropertyName = "CustomerID";
            fk.PropertyType = customer.ObjectIdentity.Properties[0].PropertyType;
            customer.CreateUnsavedUniqueConstraint(customer.Properties.ToList());
            var orders = new DMRelationship(null) {RelationshipName = "Orders", Cardinality = Cardinality.Multiple, RelatedClassName = "Order", RelatedAssemblyName = "Solution.BO"};
            customer.OwnerRelationships.Add(orders);
            var relProp = new DMRelationshipProperty(null) {OwnerPropertyName = "CustomerID", RelatedPropertyName = "CustomerID"};
            orders.RelationshipProperties.Add(relProp);

            new DMSolutionPostLoadProcessor(Program.Container).ProcessSolution(Solution);

            var reverse = orders.ReverseRelationship;
            Assert.AreSame(order, reverse.OwnerClass);
            Assert.AreEqual("Customer", reverse.RelationshipName);
            Assert.AreEqual(Cardinality.Single, reverse.Cardinality);
            Assert.AreSame(customer.ObjectIdentity.Properties[0], relProp.OwnerProperty);
            Assert.AreSame(fk, relProp.RelatedProperty);
            Assert.AreSame(fk, reverse.RelationshipProperties[0].OwnerProperty);
            // A constraint with no name is given a generated one, "UC1" for the first here.
            Assert.AreEqual("UC1", customer.UniqueConstraints[0].UniqueConstraintName);
            Solution.Save();
        }

        /// <summary>
        /// Adds a string property, reusing the solution's System.String type if it already has one.
        /// </summary>
        private static DMProperty AddProperty(DMClass dmClass, string name)
        {
            var property = dmClass.Properties.CreateBusinessObject();
            property.PropertyName = name;
            property.PropertyType = DMPropertyType.FindOrCreate(Solution, "System", "String");
            return property;
        }

        [Test]
        public void Converter_MakesClassDefsThatMatchTheModel()
        {
            var customer = AddClass("Customer");
            var order = AddClass("Order");
            customer.CreateUnsavedUniqueConstraint(new[] {AddProperty(customer, "Name")}).UniqueConstraintName = "UniqueName";
            Relate(customer, order, RelationshipCardinality.ManyToOne);

            ClassDefCol classDefs = new DmToClassDefsConverter().Convert(Solution);

            Assert.AreEqual(2, classDefs.Count);
            var customerDef = (ClassDef) classDefs["Solution.BO", "Customer"];
            var orderDef = (ClassDef) classDefs["Solution.BO", "Order"];
            Assert.AreEqual("CustomerID,Name", string.Join(",", customerDef.PropDefcol.Select(p => p.PropertyName).ToArray()));
            Assert.AreEqual("System.Guid", orderDef.PropDefcol["CustomerID"].PropertyTypeName);
            Assert.IsTrue(customerDef.PrimaryKeyDef.IsGuidObjectID);
            Assert.AreEqual("CustomerID", customerDef.PrimaryKeyDef[0].PropertyName);
            Assert.AreEqual("Name", customerDef.KeysCol["UniqueName"][0].PropertyName);
            var orders = customerDef.RelationshipDefCol["Orders"];
            Assert.IsTrue(orders.IsMultiple);
            Assert.AreSame(orderDef, orders.RelatedObjectClassDef);
            Assert.AreEqual("Customer", orders.ReverseRelationshipName);
            Assert.AreEqual("CustomerID", orders.RelKeyDef["CustomerID"].RelatedClassPropName);
            var customerRel = orderDef.RelationshipDefCol["Customer"];
            Assert.IsFalse(customerRel.IsMultiple);
            Assert.IsTrue(customerRel.OwningBOHasForeignKey);
        }

        [Test]
        public void EntityCreator_MakesAnEntityWithTheClassProperties()
        {
            var customer = AddClass("Customer");
            AddProperty(customer, "Name");

            var entity = DMClassEntityCreator.CreateEntity(customer, new DMToEntityClassDefsConverter().Convert(Solution));
            entity.SetPropertyValue("Name", "Ann");
            entity.Save();

            // The entity's own EntityID and DMClassID props come first, followed by the class's
            // properties in order.
            Assert.AreEqual("EntityID,DMClassID,CustomerID,Name", string.Join(",", entity.Props.Select(p => p.PropertyName).ToArray()));
            Assert.AreEqual(customer.ClassID, entity.DMClassID);
            // The class's identity property takes the entity's own ID.
            Assert.AreEqual(entity.EntityID, entity.GetPropertyValue("CustomerID"));
        }

        [Test]
        public void ClassDefExporter_ExportSolution_RegeneratesEveryEditorForm_AndReturnsTheClassDefs()
        {
            var customer = AddClass("Customer");
            AddProperty(customer, "Name");
            var order = AddClass("Order");
            var oldForm = new UIFormInfo();
            customer.UIViews.CreateBusinessObject().UIFormInfo = oldForm;
            order.UIViews.CreateBusinessObject();
            Solution.Save();

            var xml = new ClassDefExporter().ExportSolution(Solution);

            StringAssert.Contains("typeParameter=\"Customer\"", xml);
            Assert.IsTrue(oldForm.Status.IsDeleted);
            foreach (var dmClass in new[] {customer, order})
            {
                var fields = dmClass.UIViews[0].UIFormInfo.UITabs[0].UIColumnLayouts[0].UIFields;
                Assert.AreEqual(string.Join(",", dmClass.Properties.Select(p => p.PropertyName).ToArray()), string.Join(",", fields.Select(f => f.PropertyName).ToArray()));
                Assert.IsFalse(fields[0].Status.IsNew);
            }
            Solution.Save();
            // After saving, exactly two forms are stored, one per view; the deleted old form is
            // gone.
            Assert.AreEqual(2, Broker.GetBusinessObjectCollection<UIFormInfo>(null).Count);
        }

        [Test]
        public void RelationshipCreator_OneToOne_PutsAUniqueForeignKeyOnTheRelatedClass()
        {
            var customer = AddClass("Customer");
            var address = AddClass("Address");
            var rel = Relate(customer, address, RelationshipCardinality.OneToOne);
            Assert.AreEqual("Address", rel.RelationshipName);
            Assert.IsTrue(rel.IsOneToOne);
            Assert.IsTrue(address.FindPropByName("CustomerID").IsPartOfSingleUniqueConstraint);
            Solution.Save();
        }

        [Test]
        public void RelationshipCreator_OneToMany_PutsTheForeignKeyOnTheOwner_WithTheRelatedClasssIdentityType()
        {
            var order = AddClass("Order");
            var customer = AddClass("Customer");
            customer.ObjectIdentity.Properties[0].PropertyType = DMPropertyType.FindOrCreate(Solution, "System", "Int32");
            Relate(order, customer, RelationshipCardinality.OneToMany);
            Assert.AreEqual("System.Int32", order.FindPropByName("CustomerID").PropertyTypeString);
        }

        [Test]
        public void RelationshipCreator_UsesAnExistingForeignKey()
        {
            var customer = AddClass("Customer");
            var order = AddClass("Order");
            var fk = order.Properties.CreateBusinessObject();
            fk.PropertyName = "CustomerID";
            var rel = Relate(customer, order, RelationshipCardinality.ManyToOne);
            Assert.AreSame(fk, rel.RelationshipProperties[0].RelatedProperty);
            Assert.AreEqual(2, order.Properties.Count);
            Assert.AreEqual(Cardinality.Multiple, rel.Cardinality);
        }

        [Test]
        public void PostLoadProcessor_PairsRelationshipsThatNameEachOther()
        {
            var customer = AddClass("Customer");
            var order = AddClass("Order");
            var orders = new DMRelationship(null) {RelationshipName = "Orders", Cardinality = Cardinality.Multiple, RelatedClassName = "Order", RelatedAssemblyName = "Solution.BO", ReverseRelationshipName = "Buyer"};
            var buyer = new DMRelationship(null) {RelationshipName = "Buyer", Cardinality = Cardinality.Single, RelatedClassName = "Customer", RelatedAssemblyName = "Solution.BO", ReverseRelationshipName = "Orders"};
            customer.OwnerRelationships.Add(orders);
            order.OwnerRelationships.Add(buyer);
            var processor = new DMSolutionPostLoadProcessor(Program.Container);

            processor.ProcessSolution(Solution);

            Assert.AreSame(buyer, orders.ReverseRelationship);
            Assert.AreSame(orders, buyer.ReverseRelationship);
            Assert.AreEqual(0, processor.CreatedRelationships.Count);
        }

        [Test]
        public void Converter_ConvertsAClassWithItsUIView()
        {
            var customer = AddClass("Customer");
            AddProperty(customer, "Name");
            var view = customer.UIViews.CreateBusinessObject();
            view.UIFormInfo = new UIBOEditorCreator().CreateBOEditor(customer);
            view.UIGridInfo = new UIGridInfo {SortColumn = "Name"};
            view.UIGridInfo.UIColumns.CreateBusinessObject().PropertyName = "Name";
            view.UIGridInfo.UIGridFilter = new UIGridFilter();
            view.UIGridInfo.UIGridFilter.UIGridFilterProps.CreateBusinessObject().PropertyName = "Name";

            var classDef = (ClassDef) new DmToClassDefsConverter().Convert(customer);
            var uiDef = (UIDef) new DmToClassDefsConverter().Convert(view);

            Assert.AreEqual("Customer", classDef.ClassName);
            Assert.AreEqual("default", classDef.UIDefCol["default"].Name);
            // UIForm[0][0] is the first column of the first tab; the editor made from Customer has
            // one field per property, identity first.
            Assert.AreEqual("CustomerID,Name", string.Join(",", uiDef.UIForm[0][0].Select(f => f.PropertyName).ToArray()));
            Assert.AreEqual("Name", uiDef.UIGrid.SortColumn);
            Assert.AreEqual("Name", uiDef.UIGrid[0].PropertyName);
            Assert.AreEqual("Name", uiDef.UIGrid.FilterDef[0].PropertyName);
        }

        [Test]
        public void ClassDefExporter_UpdateBOStatus_WalksTheWholeModel()
        {
            var customer = AddClass("Customer");
            var orders = Relate(customer, AddClass("Order"), RelationshipCardinality.ManyToOne);
            var uc = customer.CreateUnsavedUniqueConstraint(customer.Properties.ToList());
            customer.UIViews.CreateBusinessObject().UIFormInfo = new UIBOEditorCreator().CreateBOEditor(customer);

            new ClassDefExporter().UpdateBOStatus(Solution, ClassDefExporter.UpdateBOAndGeneratedPropToDirty);

            var field = customer.UIViews[0].UIFormInfo.UITabs[0].UIColumnLayouts[0].UIFields[0];
            var all = new IBusinessObject[] {Solution, Solution.PropertyTypes[0], Solution.DefaultAssembly, customer, customer.ObjectIdentity, orders,
                orders.ReverseRelationship, orders.RelationshipProperties[0], orders.RelatedClass.Properties[1], uc, uc.UniqueConstraintProperties[0], field};
            Assert.IsTrue(all.All(bo => true.Equals(bo.Props["Generated"].Value)));
        }

        [Test]
        public void ConfigurationExporter_ExportSolution_SavesTheSolutionThroughTheDataStore()
        {
            var solution = new DMSolution("Export") {DefaultAssembly = new DMAssembly("Export.BO")};
            var customer = solution.DefaultAssembly.Classes.CreateBusinessObject();
            customer.ClassNameBO = "Customer";
            customer.CreateObjectIdWithDefaultProp();
            customer.UIViews.CreateBusinessObject();
            DataFileSettings.Default.CopyFile = System.IO.Path.GetTempFileName();

            new ConfigurationExporter().ExportSolution(solution, false);

            Assert.IsFalse(solution.Status.IsNew);
            Assert.AreEqual("Customer", Broker.GetBusinessObjectCollection<DMClass>(null).Single().ClassNameBO);
            // The single stored field matches the class's one identity property, so the export
            // also gave the formless view an editor form.
            Assert.AreEqual(1, Broker.GetBusinessObjectCollection<UIField>(null).Count);
        }
    }
}
