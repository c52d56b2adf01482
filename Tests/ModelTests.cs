/*
 * Tests the domain objects on their own: it builds a small Customer and Order model by hand, saves
 * it and reads it back, and checks the warnings and errors that validation reports. The helpers
 * wire identities and relationships directly through the business object collections rather than
 * through the relationship creator. Warnings are read with Status.HasWarnings and joined into one
 * string, so an empty string means no warnings. Errors appear as exceptions from Save, from
 * IsValid, or from setting a value.
 */
using System.Collections.Generic;
using System.Linq;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>The domain model (FireStarterModeller.BO): building, saving, validating.</summary>
    [TestFixture]
    public class ModelTests
    {
        [SetUp]
        public void SetUp()
        {
            Program.Setup();
        }

        private static DMSolution Solution { get { return Program.Solution; } }

        private static DMProperty AddProperty(DMClass dmClass, string name, string typeName)
        {
            var property = dmClass.Properties.CreateBusinessObject();
            property.PropertyName = name;
            property.PropertyType = DMPropertyType.FindOrCreate(Solution, "System", typeName);
            return property;
        }

        private static DMClass AddClass(string name)
        {
            var dmClass = Solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass.ClassNameBO = name;
            // Each class gets an identity with one Guid property named after the class plus ID,
            // and the read-back test expects that property to be compulsory and WriteNew.
            new DMObjectIdentity {Class = dmClass}.Properties.Add(AddProperty(dmClass, name + "ID", "Guid"));
            return dmClass;
        }

        private static DMRelationship Relate(DMClass parent, DMClass child, DMProperty fk)
        {
            // Creating the relationship through OwnerRelationships makes the parent its owner.
            var relationship = parent.OwnerRelationships.CreateBusinessObject();
            relationship.RelationshipName = child.ClassNameBO + "s";
            relationship.Cardinality = Cardinality.Multiple;
            relationship.RelatedClass = child;
            // Once RelatedClass is set, a reverse already exists to be named, because it is used
            // right away.
            relationship.ReverseRelationship.RelationshipName = parent.ClassNameBO;
            relationship.ReverseRelationship.Cardinality = Cardinality.Single;
            // One relationship property pairs the parent's identity property with the child's
            // foreign key.
            var relationshipProperty = relationship.RelationshipProperties.CreateBusinessObject();
            relationshipProperty.OwnerProperty = parent.ObjectIdentity.Properties[0];
            relationshipProperty.RelatedProperty = fk;
            return relationship;
        }

        private static string Warnings(IBusinessObject bo)
        {
            IList<IBOError> warnings;
            // HasWarnings fills the list through its out parameter, and each entry becomes "Level:
            // Message" joined with |.
            bo.Status.HasWarnings(out warnings);
            return string.Join("|", warnings.Select(warning => warning.Level + ": " + warning.Message).ToArray());
        }

        [Test]
        public void BuildModel_SavesToStore_AndReadsBack()
        {
            var customer = AddClass("Customer");
            var name = AddProperty(customer, "Name", "String");
            customer.CreateUnsavedUniqueConstraint(new List<DMProperty> {name}).UniqueConstraintName = "UniqueName";
            var order = AddClass("Order");
            var customerID = AddProperty(order, "CustomerID", "Guid");
            var orders = Relate(customer, order, customerID);
            // The sort order is parsed from text. When read back it is expected as "CustomerID,
            // OrderID DESC", so the direction comes back upper-cased and an unstated direction is
            // left out.
            orders.DMSortOrder = DMSortOrder.FromString("CustomerID, OrderID desc");

            Solution.Save();

            // The solution is loaded by ID and Order by a criteria on its class name.
            var saved = Broker.GetBusinessObject<DMSolution>(Solution.ID);
            Assert.AreEqual("Customer,Order", string.Join(",", saved.AllClasses.Select(c => c.ClassNameBO).ToArray()));
            var readOrder = Broker.GetBusinessObject<DMClass>(new Criteria("ClassNameBO", Criteria.ComparisonOp.Equals, "Order"));
            Assert.IsFalse(readOrder.Status.IsNew);
            var id = readOrder.ObjectIdentity;
            Assert.IsTrue(id.IsObjectID.Value);
            Assert.IsTrue(id.Properties[0].Compulsory.Value);
            Assert.AreEqual(PropReadWriteRule.WriteNew, id.Properties[0].ReadWriteRule);
            Assert.AreSame(name, customer.UniqueConstraints[0].UniqueConstraintProperties[0].Property);
            // The reverse is Order's only relationship, and its sides are swapped so that the
            // foreign key is its owner property.
            var reverse = (DMRelationship) readOrder.RelationshipsDM.Single();
            Assert.AreSame(orders, reverse.ReverseRelationship);
            Assert.AreEqual("Customer", orders.ReverseRelationshipName);
            Assert.AreSame(customerID, reverse.RelationshipProperties[0].OwnerProperty);
            Assert.AreSame(customer.ObjectIdentity.Properties[0], reverse.RelationshipProperties[0].RelatedProperty);
            Assert.AreEqual("CustomerID, OrderID DESC", orders.DMSortOrder.ToString());
            // A complete relationship pair raises no warnings on either side.
            Assert.AreEqual("", Warnings(orders) + Warnings(reverse));
        }

        [Test]
        public void ValidateModel_WarningsDoNotStopSave_ErrorsDo()
        {
            var customer = AddClass("Customer");
            // A name that starts with a digit is only a warning, so the save below still succeeds.
            var badName = AddProperty(customer, "1abc", "String");
            StringAssert.Contains("Warning: The Property Name '1abc' on Class 'Customer' cannot start with a number.", Warnings(badName));
            Solution.Save();
            Assert.IsFalse(badName.Status.IsNew);

            var order = AddClass("Order");
            // The foreign key is a String while Customer's identity is a Guid, which makes the
            // relationship property invalid.
            Relate(customer, order, AddProperty(order, "CustomerID", "String"));
            // The invalid object makes Save throw, and Order stays new.
            var ex = Assert.Throws<BusObjectInAnInvalidStateException>(() => order.Save());
            StringAssert.Contains("is not the same as its Related Relationship Property", ex.Message);
            Assert.IsTrue(order.Status.IsNew);
        }

        [Test]
        public void RuleParameters_RefuseBadValues_WithTheirOwnMessages()
        {
            var dmClass = AddClass("Customer");
            var rule = new DMPropRule {DMProperty = AddProperty(dmClass, "Age", "Int32")};
            // min is left without a value so it can be checked against max once max is set to 10.
            var min = rule.PropRuleParameters.CreateBusinessObject();
            min.KeyName = "min";
            var max = rule.PropRuleParameters.CreateBusinessObject();
            max.KeyName = "max";
            max.Value = "10";
            StringAssert.Contains("The value must be numeric.", Assert.Throws<UserException>(() => min.Value = "abc").Message);
            // With max at 10, a min of 20 breaks the ordering between the two parameters.
            StringAssert.Contains("cannot be greater than the 'max'", Assert.Throws<UserException>(() => min.Value = "20").Message);
            var length = new DMPropRule {DMProperty = AddProperty(dmClass, "Name", "String")}.PropRuleParameters.CreateBusinessObject();
            length.KeyName = "maxLength";
            // A maxLength value has to be above zero, so -1 is refused.
            StringAssert.Contains("must be greater than zero", Assert.Throws<UserException>(() => length.Value = "-1").Message);
        }

        [TestCase("a b", "cannot contain special characters")]
        [TestCase("Customer", "cannot have the same name as its Class")]
        [TestCase("Status", "is a reserved Property Name")]
        public void PropertyNameRules_GiveWarnings(string propertyName, string expected)
        {
            // Each case adds its property to a class called Customer, which is why the name
            // Customer clashes with the class name.
            StringAssert.Contains(expected, Warnings(AddProperty(AddClass("Customer"), propertyName, "String")));
        }

        [Test]
        public void AutoIncrementingProperty_MustBeAnInteger()
        {
            var dmClass = AddClass("Customer");
            var number = AddProperty(dmClass, "Number", "Int32");
            number.AutoIncrementing = true;
            var code = AddProperty(dmClass, "Code", "String");
            // AutoIncrementing is accepted on Int32, but on String it produces a warning.
            code.AutoIncrementing = true;
            Assert.AreEqual("", Warnings(number));
            StringAssert.Contains("with Property Type 'String' cannot be AutoIncrementing", Warnings(code));
        }

        [Test]
        public void RelationshipWithoutProperties_AndLookupListWithoutItems_GiveWarnings()
        {
            var relationship = AddClass("Customer").OwnerRelationships.CreateBusinessObject();
            // No relationship properties are added, which causes the warning checked next.
            relationship.RelatedClass = AddClass("Order");
            StringAssert.Contains("on Class 'Customer' must have at least one Property", Warnings(relationship));
            var property = AddProperty(AddClass("Invoice"), "Kind", "String");
            var lookupList = new DMLookupListSimple();
            property.LookupList = lookupList;
            StringAssert.Contains("Property 'Kind' on Class 'Invoice' must have at least one item", Warnings(lookupList));
            // Adding one list item clears the lookup list's warning.
            lookupList.ListItems.CreateBusinessObject();
            Assert.AreEqual("", Warnings(lookupList));
        }

        [Test]
        public void SubClass_MayNotRepeatASuperClassPropertyName()
        {
            var animal = AddClass("Animal");
            AddProperty(animal, "Name", "String");
            // Dog is created without an identity of its own, so it can resolve Animal's identity.
            var dog = Solution.DefaultAssembly.Classes.CreateBusinessObject();
            dog.ClassNameBO = "Dog";
            // The inheritance relationship is not kept in a variable. The test relies on its
            // initializer linking it to both classes.
            new DMInheritanceRelationship {SubClass = dog, SuperClass = animal};
            // Dog has no identity of its own, so GetObjectID returns the super class's identity.
            Assert.AreSame(animal.ObjectIdentity, dog.GetObjectID());
            Assert.IsTrue(dog.Status.IsValid());
            // Repeating the super class's property name is an error, not only a warning, so
            // IsValid turns false.
            AddProperty(dog, "Name", "String");
            string message;
            Assert.IsFalse(dog.Status.IsValid(out message));
            StringAssert.Contains("must not have same Property Name 'Name' as it's SuperClass 'Animal'", message);
        }
    }
}
