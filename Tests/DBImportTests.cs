/*
 * Each test builds, in memory, a stored MySQL-typed database with two tables, customer and order.
 * The database has a unique key on email and a foreign key, and every item is marked as an
 * approved pending Add. The test then runs the importer of DB changes and checks the domain model
 * and the pending flags. Later-import tests call Import once to build the model, re-mark some
 * items with a different change type or approval, and import again. Marking an item unapproved
 * shows what the importer leaves alone and what it reports as an error.
 */
using System.Collections.Generic;
using System.Linq;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.DB_DomainModel.Logic;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.BO;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>Importing the approved changes of a stored database into the domain model (Firestarter.DB_DomainModel.Logic).</summary>
    [TestFixture]
    public class DBImportTests
    {
        /// <summary>
        /// Built from the default MySQL mappings, it turns type names such as "int" or "varchar"
        /// into the column data types used below.
        /// </summary>
        private DBTypeConverter _mySqlTypes;
        private DMSolution _solution;
        private ReverseEngineering _reverseEngineering;
        private DBTable _customer, _order;
        private DBForeignKey _foreignKey;

        /// <summary>
        /// Sets the pending change type and approval, by default an approved Add, and returns the
        /// same object, so it can wrap a constructor or a lookup inline.
        /// </summary>
        private static T Mark<T>(T bo, ChangeType changeType = ChangeType.Add, bool approved = true) where T : IMergableBo
        {
            bo.PendingChangeType = changeType;
            bo.PendingChangeApproved = approved;
            return bo;
        }

        /// <summary>
        /// Each column spec is "name type [length] [flag]", split on spaces. "id int 11 notnull"
        /// gives column id, type int, length 11, not nullable. "email varchar 50" gives length 50
        /// and nullable, since only four or more parts make a column non-nullable. OrdinalPosition
        /// counts from 1, in spec order.
        /// </summary>
        private DBTable AddTable(DBDatabase database, string name, params string[] columns)
        {
            var table = Mark(new DBTable {TableName = name});
            database.Tables.Add(table);
            foreach (var column in columns.Select(text => text.Split(' ')))
            {
                table.Columns.Add(Mark(new DBColumn(column[0]) {DataType = _mySqlTypes.Convert(column[1]), Nullable = column.Length < 4, OrdinalPosition = table.Columns.Count + 1,
                                                               DataLength = column.Length > 2 ? int.Parse(column[2]) : (int?) null}));
            }
            // The first column is always the primary key, and the key and its column entry are
            // marked like everything else so they import too.
            table.PrimaryKeyDB = Mark(new DBPrimaryKey());
            table.PrimaryKeyDB.PrimaryKeyColumns.Add(Mark(new DBPrimaryKeyColumn {Column = table.Columns[0]}));
            return table;
        }

        [SetUp]
        public void SetUp()
        {
            Program.Setup();
            BusinessObjectManager.Instance.ClearLoadedObjects();
            // An in-memory data accessor means anything the import saves stays in memory.
            BORegistry.DataAccessor = new DataAccessorInMemory();
            _mySqlTypes = new DBTypeConverter(new DBDataTypeMappingMySQL().GetDefaultTypeMappings());
            _solution = new DMSolution("Shop") {DefaultAssembly = new DMAssembly("Shop.BO")};
            var database = new DBDatabase {DatabaseName = "shop"};
            // The stored database hangs off the solution's ReverseEngineering, which is where
            // Import reads it from.
            _solution.ReverseEngineering = _reverseEngineering = new ReverseEngineering {StoredDatabase = database};
            _customer = AddTable(database, "customer", "id int 11 notnull", "email varchar 50", "active tinyint 1");
            _order = AddTable(database, "order", "id int 11 notnull", "customer_id INT 11", "note varchar 50");
            // The unique key on email, whose column entry is also marked, becomes the Customer
            // class's unique constraint on its Email property.
            var key = Mark(new DBKey {KeyName = "uq_email"});
            _customer.Keys.Add(key);
            Mark(key.AddColumnInfo(_customer.Columns[1]));
            // The key is added to customer, relates to order, and pairs customer.id with
            // order.customer_id. The first import turns it into Customer's relationship "Orders"
            // to Order.
            _foreignKey = Mark(new DBForeignKey {ForeignKeyName = "fk_order_customer", RelatedTable = _order});
            _customer.ForeignKeys.Add(_foreignKey);
            Mark(_foreignKey.AddColumnInfo(_customer.Columns[0], _order.Columns[1]));
        }

        /// <summary>
        /// Builds the importer through the controller's factory chain and applies the stored
        /// database to the solution. The returned list holds the import errors and is empty when
        /// there are none.
        /// </summary>
        private IList<IBOError> Import()
        {
            var importer = new DBToDMReverseEngineeringController(_solution).CreateDBToDMImporterFactory().CreateDBChangesImporter();
            return importer.ImportDBChanges(_reverseEngineering.StoredDatabase, _reverseEngineering.GetSolution());
        }

        /// <summary>
        /// Returns the domain property mapped to the column at that index. For example,
        /// Property(_customer, 1) is the Email property of the email column.
        /// </summary>
        private static DMProperty Property(DBTable table, int column)
        {
            return table.Columns[column].GetMappedDMProperty();
        }

        [Test]
        public void FirstImport_CreatesClassesPropertiesIdentityUniqueConstraintAndRelationships()
        {
            // Names are capitalised (email becomes Email), tinyint(1) becomes System.Boolean, and
            // only the notnull column becomes compulsory.
            Assert.IsEmpty(Import());
            DMClass customer = _customer.GetMappedDMClass(), order = _order.GetMappedDMClass();
            CollectionAssert.AreEqual(new[] {"Customer", "Order"}, _solution.AllClasses.Select(dmClass => dmClass.ClassNameBO));
            CollectionAssert.AreEqual(new[] {"Id:System.Int32:True", "Email:System.String:False", "Active:System.Boolean:False"},
                                      customer.Properties.Select(p => p.PropertyName + ":" + p.PropertyTypeString + ":" + p.Compulsory));
            Assert.AreEqual("50", Property(_customer, 1).GetMaxLengthParam().Value);
            Assert.AreSame(Property(_customer, 0), customer.ObjectIdentity.Properties.Single());
            Assert.AreSame(Property(_customer, 1), customer.UniqueConstraints.Single().UniqueConstraintProperties.Single().Property);
            var relationship = customer.OwnerRelationships.Single();
            Assert.AreEqual("Orders Customer", relationship.RelationshipName + " " + relationship.ReverseRelationship.RelationshipName);
            Assert.AreSame(order, relationship.RelatedClass);
            var relationshipProperty = relationship.RelationshipProperties.Single();
            Assert.AreSame(Property(_customer, 0), relationshipProperty.OwnerProperty);
            Assert.AreSame(Property(_order, 1), relationshipProperty.RelatedProperty);
            Assert.AreSame(relationshipProperty.ReverseRelationshipProperty, relationship.ReverseRelationship.RelationshipProperties.Single());
            // Once an approved change has been applied, its pending change type is reset to None.
            Assert.AreEqual(ChangeType.None, _foreignKey.PendingChangeType);
        }

        [Test]
        public void LaterImport_AppliesApprovedRenameDeleteAndChange_LeavesUnapproved()
        {
            Import();
            DMProperty email = Property(_customer, 1), active = Property(_customer, 2), customerId = Property(_order, 1);
            // After the rename, the property keeps its name Email, while its mapped column name
            // follows the renamed column.
            Mark(_customer.Columns[1], ChangeType.Rename).ColumnName = "email_address";
            Mark(_customer.Columns[2], ChangeType.Delete);
            Mark(_order.Columns[2], ChangeType.Update).DataLength = 200;
            // This update is not approved, so the comment "buyer" must not reach the property's
            // Description, and the column keeps its pending Update.
            Mark(_order.Columns[1], ChangeType.Update, false).Comment = "buyer";
            Assert.IsEmpty(Import());
            Assert.AreEqual("Email email_address", email.PropertyName + " " + email.MappedDBColumnName);
            Assert.IsFalse(_customer.GetMappedDMClass().Properties.Contains(active));
            Assert.AreEqual("200", Property(_order, 2).GetMaxLengthParam().Value);
            Assert.IsNull(customerId.Description);
            Assert.AreEqual(ChangeType.Update, _order.Columns[1].PendingChangeType);
            Assert.AreEqual(ChangeType.None, _order.Columns[2].PendingChangeType);
        }

        [Test]
        public void ForeignKeyToTableWithoutClass_GivesErrorNamingIt()
        {
            // The order table's Add is left unapproved, so no Order class exists. The foreign key
            // then has no class to relate to and yields one error, attached to the key and naming
            // it, while the key stays pending.
            Mark(_order, ChangeType.Add, false);
            var errors = Import();
            Assert.AreSame(_foreignKey, errors.Single().BusinessObject);
            StringAssert.Contains("fk_order_customer", errors.Single().Message);
            Assert.IsEmpty(_customer.GetMappedDMClass().OwnerRelationships);
            Assert.AreEqual(ChangeType.Add, _foreignKey.PendingChangeType);
        }

        [Test]
        public void ForeignKeyOfATableWithAnUnapprovedChange_IsLeftAsItIs()
        {
            // When the owning table's change is unapproved, the importer skips its foreign key
            // without reporting an error.
            Mark(_customer, ChangeType.Add, false);
            Assert.IsEmpty(Import());
            Assert.AreEqual(ChangeType.Add, _foreignKey.PendingChangeType);
        }

        [Test]
        public void ForeignKeyColumnWithoutProperty_GivesErrorAndNoRelationshipProperty()
        {
            // With customer_id unapproved, Order has no property for it. The relationship is still
            // created but has no relationship properties, and an error names the column.
            Mark(_order.Columns[1], ChangeType.Add, false);
            var errors = Import();
            Assert.IsTrue(errors.Any(error => error.Message.Contains("'customer_id' does not exist")));
            Assert.IsEmpty(_customer.GetMappedDMClass().OwnerRelationships.Single().RelationshipProperties);
        }

        [Test]
        public void ApprovedDeletes_RemoveMappedClassAndRelationship()
        {
            Import();
            DMRelationship relationship = _foreignKey.GetMappedDMRelationship();
            Mark(_foreignKey, ChangeType.Delete);
            // Both deletes are approved: the relationship from the foreign key and the Order class
            // from its table.
            Mark(_order, ChangeType.Delete);
            Import();
            CollectionAssert.AreEqual(new[] {"Customer"}, _solution.AllClasses.Select(dmClass => dmClass.ClassNameBO));
            Assert.IsTrue(relationship.Status.IsDeleted);
            Assert.IsEmpty(_customer.GetMappedDMClass().OwnerRelationships);
            // The deleted table is also removed from the stored database, leaving only customer.
            Assert.AreEqual(1, _reverseEngineering.StoredDatabase.Tables.Count);
        }

        [Test]
        public void ReImportWithoutChanges_KeepsModelEdits()
        {
            Import();
            // A change made directly in the model between imports must survive a second import
            // that has nothing pending.
            Property(_customer, 1).Compulsory = true;
            Assert.IsEmpty(Import());
            Assert.IsTrue(Property(_customer, 1).Compulsory.Value);
            Assert.AreEqual(2, _solution.AllClasses.Count);
        }
    }
}
