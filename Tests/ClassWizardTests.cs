/*
 * Each test builds a small model in Program.Solution, starts a wizard on the Windows wizard
 * control, presses the control's buttons in code, and then checks what the broker returns for each
 * business object type. SetUp clears loaded objects and reruns Program.Setup, so every test starts
 * without the objects of earlier tests, and it resets _message, which collects what the wizard
 * control posts. The delete tests share SaveCustomerWithOrders. Saved turns all objects of one
 * type into a sorted, comma-joined string, so a whole table can be compared in one assertion.
 */
using System.Linq;
using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.UI;
using FireStarterModeller.UI.Wizards;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>The delete-class and create-subclass wizards, driven through the wizard control's buttons.</summary>
    [TestFixture]
    public class ClassWizardTests
    {
        /// <summary>
        /// Holds the last message the wizard control posted, or null if none was posted since
        /// SetUp.
        /// </summary>
        private string _message;

        [SetUp]
        public void SetUp()
        {
            // Loaded objects are cleared before Program.Setup runs, so broker lookups in this test
            // see only what the test itself creates.
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
            // A Windows control factory makes the wizard's buttons real WinForms buttons, which
            // Click depends on.
            GlobalUIRegistry.ControlFactory = new ControlFactoryWin();
            _message = null;
        }

        /// <summary>
        /// Creates an unsaved class in the solution's default assembly and gives it an
        /// object-identity property. For "Order", the saved property list later shows "OrderID".
        /// </summary>
        private static DMClass AddClass(string name)
        {
            var dmClass = Program.Solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass.ClassNameBO = name;
            dmClass.CreateObjectIdWithDefaultProp();
            return dmClass;
        }

        /// <summary>Saved Customer and Order, Customer has many Orders (foreign key Order.CustomerID).</summary>
        private static DMClass SaveCustomerWithOrders()
        {
            var customer = AddClass("Customer");
            // A many-to-one relationship with a foreign key gives Customer the relationship
            // "Orders" and Order the reverse "Customer", and adds a CustomerID property to Order.
            // The cancel test therefore sees CustomerID twice: Customer's identity and Order's
            // foreign key.
            var creator = new DMRelationshipCreator(customer)
                {RelatedDMClass = AddClass("Order"), MustCreateForeignKeyProp = true, RelationshipCardinality = RelationshipCardinality.ManyToOne};
            creator.SetupRelationship();
            // The solution is saved so that the delete and cancel tests compare against stored
            // rows, not only objects in memory.
            Program.Solution.Save();
            return customer;
        }

        private IWizardControl StartWizard(IWizardController controller)
        {
            IWizardControl wizardControl = GlobalUIRegistry.ControlFactory.CreateWizardControl(controller);
            // The handler is attached before Start, so a message posted while the first step is
            // shown is captured too.
            wizardControl.MessagePosted += message => _message = message;
            wizardControl.Start();
            return wizardControl;
        }

        /// <summary>
        /// PerformClick raises the button's Click as a user click would. The cast holds only
        /// because SetUp installs ControlFactoryWin.
        /// </summary>
        private static void Click(IButton button)
        {
            ((Button) button).PerformClick();
        }

        /// <summary>
        /// Builds a sorted, comma-joined list of names. For example, classes Order and Customer
        /// give "Customer,Order", and no objects at all give "".
        /// </summary>
        private static string Saved<T>(System.Func<T, string> name) where T : class, IBusinessObject
        {
            return string.Join(",", Broker.GetBusinessObjectCollection<T>(null).Select(name).OrderBy(n => n).ToArray());
        }

        [Test]
        public void DeleteClass_FirstStepSaysWhatGoes_FinishDeletesClassRelationshipsAndForeignKeys()
        {
            var wizardControl = StartWizard(new DeleteDMClassWizardController(SaveCustomerWithOrders()));
            // The first step's Message names what will be deleted along with the class.
            var message = ((DeleteDMClassWizardStep1) wizardControl.WizardController.GetCurrentStep()).Message;
            StringAssert.Contains("relationship 'Orders' to 'Order' and its reverse relationship 'Customer' on 'Order'", message);
            StringAssert.Contains("foreign-key property 'Order.CustomerID'", message);

            Click(wizardControl.NextButton);
            Click(wizardControl.NextButton);
            Click(wizardControl.FinishButton);

            // After Finish, only Order and its OrderID are left. Customer, both CustomerID
            // properties, both relationships and their relationship properties are all gone.
            Assert.AreEqual("Order", Saved<DMClass>(c => c.ClassNameBO));
            Assert.AreEqual("OrderID", Saved<DMProperty>(p => p.PropertyName));
            Assert.AreEqual("", Saved<DMRelationship>(r => r.RelationshipName));
            Assert.AreEqual("", Saved<DMRelationshipProperty>(r => r.ToString()));
        }

        [Test]
        public void DeleteClass_Cancel_ChangesNothing()
        {
            var customer = SaveCustomerWithOrders();
            var wizardControl = StartWizard(new DeleteDMClassWizardController(customer));
            Click(wizardControl.NextButton);
            Click(wizardControl.CancelButton);

            Assert.AreEqual("Customer,Order", Saved<DMClass>(c => c.ClassNameBO));
            Assert.AreEqual("Customer,Orders", Saved<DMRelationship>(r => r.RelationshipName));
            Assert.AreEqual("CustomerID,CustomerID,OrderID", Saved<DMProperty>(p => p.PropertyName));
            // Cancel must also leave the in-memory Customer untouched, neither marked deleted nor
            // dirty, besides leaving the stored rows as they were.
            Assert.IsFalse(customer.Status.IsDeleted || customer.Status.IsDirty);
        }

        [Test]
        public void DeleteClass_PreviousAfterNext_ReturnsToTheStepsVisited()
        {
            var wizardControl = StartWizard(new DeleteDMClassWizardController(SaveCustomerWithOrders()));
            var controller = wizardControl.WizardController;
            var first = controller.GetCurrentStep();
            Click(wizardControl.NextButton);
            var second = controller.GetCurrentStep();
            Click(wizardControl.NextButton);
            Click(wizardControl.PreviousButton);
            // AreSame shows that Previous returns to the very step objects that were visited, not
            // to new ones.
            Assert.AreSame(second, controller.GetCurrentStep());
            Click(wizardControl.PreviousButton);
            Assert.AreSame(first, controller.GetCurrentStep());
            // Back on the first step there is nowhere to go back to, so Previous is disabled.
            Assert.IsFalse(wizardControl.PreviousButton.Enabled);
        }

        [Test]
        public void CreateSubClass_FinishSavesTheNamedClassInheritingFromTheChosenOne()
        {
            var customer = AddClass("Customer");
            customer.Save();
            var wizardControl = StartWizard(new CreateSubClassWizardController());
            var step = (CreateSubClassWizardStep) wizardControl.WizardController.GetCurrentStep();
            // The combo box holds DMClass objects, so the class itself is selected rather than its
            // name.
            step.SuperClassComboBox.SelectedItem = customer;
            step.ClassNameTextBox.Text = "PreferredCustomer";
            Click(wizardControl.FinishButton);

            // A null message means Finish was accepted without any refusal being posted.
            Assert.IsNull(_message);
            var subClass = Broker.GetBusinessObjectCollection<DMClass>(null).Single(c => c.ClassNameBO == "PreferredCustomer");
            Assert.AreSame(customer, subClass.SuperClass);
            Assert.AreSame(customer.Assembly, subClass.Assembly);
            // The inheritance relationship to the super class is saved together with the new
            // class.
            Assert.IsFalse(subClass.InheritanceSuperClassRelationship.Status.IsNew);
        }

        [Test]
        public void CreateSubClass_FinishWithoutSuperClassOrName_IsRefusedWithAMessage()
        {
            AddClass("Customer").Save();
            var wizardControl = StartWizard(new CreateSubClassWizardController());
            var step = (CreateSubClassWizardStep) wizardControl.WizardController.GetCurrentStep();
            step.ClassNameTextBox.Text = "PreferredCustomer";
            Click(wizardControl.FinishButton);
            Assert.AreEqual("Please choose the super class.", _message);

            // The first item is Customer, the only saved class. The name is now cleared, so the
            // second Finish is refused for the other missing field.
            step.SuperClassComboBox.SelectedIndex = 0;
            step.ClassNameTextBox.Text = "";
            Click(wizardControl.FinishButton);
            Assert.AreEqual("Please enter the name of the new class.", _message);
            // Neither refused Finish saved a class, so only Customer is stored.
            Assert.AreEqual("Customer", Saved<DMClass>(c => c.ClassNameBO));
        }
    }
}
