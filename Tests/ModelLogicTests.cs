using System.Linq;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.Logic.Wizards;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>The model logic (012): relationship creator, deleters, post-load repair, class-def conversion, export.</summary>
    [TestFixture]
    public class ModelLogicTests
    {
        [SetUp]
        public void SetUp()
        {
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
        }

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
            Assert.AreSame(customer.ObjectIdentity.Properties[0], orders.RelationshipProperties[0].OwnerProperty);
            Assert.AreSame(fk, orders.RelationshipProperties[0].RelatedProperty);
            Solution.Save();
        }

        [Test]
        public void ClassDeleter_RemovesRelationshipsForeignKeysAndUniqueConstraints_ThenTheClass()
        {
            var customer = AddClass("Customer");
            var order = AddClass("Order");
            customer.CreateUnsavedUniqueConstraint(customer.Properties.ToList());
            Relate(customer, order, RelationshipCardinality.ManyToOne);
            Solution.Save();

            new DMClassDeleter(customer).DeleteAll();
            Solution.Save();

            Assert.AreEqual("Order", string.Join(",", Solution.AllClasses.Select(c => c.ClassNameBO).ToArray()));
            Assert.AreEqual("OrderID", string.Join(",", order.Properties.Select(p => p.PropertyName).ToArray()));
            Assert.AreEqual(0, order.RelationshipsDM.Count);
            Assert.AreEqual(0, Broker.GetBusinessObjectCollection<DMRelationship>(null).Count);
            Assert.AreEqual(0, Broker.GetBusinessObjectCollection<DMRelationshipProperty>(null).Count);
            Assert.AreEqual(0, Broker.GetBusinessObjectCollection<DMUniqueConstraint>(null).Count);
            Assert.AreEqual(1, Broker.GetBusinessObjectCollection<DMProperty>(null).Count);
        }
    }
}
