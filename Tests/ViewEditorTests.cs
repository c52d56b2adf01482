using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>The UI views editor of a class (XmlUIViewsEditorControl) and the create-view wizard, through their buttons.</summary>
    [TestFixture]
    public class ViewEditorTests
    {
        private readonly List<string> _errorTitles = new List<string>();
        private Form _window;

        /// <summary>Records the titles of the errors shown to the user.</summary>
        private class TitleRecorder : IExceptionNotifier
        {
            private readonly List<string> _titles;
            public TitleRecorder(List<string> titles) { _titles = titles; }
            public void Notify(Exception ex, string furtherMessage, string title) { _titles.Add(title); }
        }

        /// <summary>A control factory whose message boxes are answered Yes.</summary>
        private class YesControlFactory : ControlFactoryWin
        {
            public override Habanero.Faces.Base.DialogResult ShowMessageBox(string message, string title,
                Habanero.Faces.Base.MessageBoxButtons buttons, Habanero.Faces.Base.MessageBoxIcon icon)
            {
                return Habanero.Faces.Base.DialogResult.Yes;
            }
        }

        [SetUp]
        public void SetUp()
        {
            BusinessObjectManager.Instance.ClearLoadedObjects();
            Program.Setup();
            GlobalUIRegistry.ControlFactory = new YesControlFactory();
            _errorTitles.Clear();
            GlobalRegistry.UIExceptionNotifier = new TitleRecorder(_errorTitles);
        }

        [TearDown]
        public void TearDown()
        {
            if (_window != null) _window.Dispose();
            _window = null;
        }

        private static DMClass AddCustomer()
        {
            var dmClass = Program.Solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass.ClassNameBO = "Customer";
            dmClass.CreateObjectIdWithDefaultProp();
            foreach (var name in new[] {"Name", "Age"}) dmClass.Properties.CreateBusinessObject().PropertyName = name;
            return dmClass;
        }

        /// <summary>Customer with a saved view: columns Name and Age, form fields Name and Age.</summary>
        private static DMClass AddCustomerWithView()
        {
            var dmClass = AddCustomer();
            var uiView = dmClass.UIViews.CreateBusinessObject();
            uiView.UIGridInfo = new UIGridCreator().CreateGrid(dmClass, new[] {"Name", "Age"});
            uiView.UIFormInfo = new UIFormCreator().CreateUIForm(dmClass, new[] {"Name", "Age"});
            Program.Solution.Save();
            return dmClass;
        }

        private static void Click(IButton button)
        {
            ((Button) button).PerformClick();
        }

        [Test]
        public void Wizard_CreatesAViewWithGridFilterAndFormOfTheSelectedProperties()
        {
            var dmClass = AddCustomer();
            var controller = new CreateViewWizardController {Solution = Program.Solution, Class = dmClass};
            var wizard = GlobalUIRegistry.ControlFactory.CreateWizardControl(controller);
            wizard.Start();
            ((SelectPropertiesWizardStep) controller.WizardSteps[0]).PropertiesSelectorControl.Model.Select("Age");
            ((SelectPropertiesWizardStep) controller.WizardSteps[0]).PropertiesSelectorControl.Model.Select("Name");
            Click(wizard.NextButton);
            controller.SelectFilterPropertiesWizardStep.PropertiesSelectorControl.Model.Select("Name");
            Click(wizard.NextButton);
            ((SelectPropertiesWizardStep) controller.WizardSteps[2]).PropertiesSelectorControl.Model.Select("Name");
            Click(wizard.FinishButton);

            var uiView = dmClass.UIViews.Single();
            Assert.IsFalse(uiView.Status.IsNew);
            Assert.AreEqual("Age,Name", string.Join(",", uiView.UIGridInfo.UIColumns.Select(column => column.PropertyName).ToArray()));
            Assert.AreEqual("Name", uiView.UIGridInfo.UIGridFilter.UIGridFilterProps.Single().PropertyName);
            Assert.AreEqual("Name", uiView.UIFormInfo.UITabs.Single().UIColumnLayouts.Single().UIFields.Single().PropertyName);
        }

        [Test]
        public void Wizard_WithNoGridProperty_RefusesToMoveOnWithItsMessage()
        {
            var controller = new CreateViewWizardController {Solution = Program.Solution, Class = AddCustomer()};
            var wizard = GlobalUIRegistry.ControlFactory.CreateWizardControl(controller);
            string message = null;
            wizard.MessagePosted += posted => message = posted;
            wizard.Start();
            Click(wizard.NextButton);
            StringAssert.Contains("You must select properties to show in the grid before you can move on", message);
            Assert.IsTrue(controller.IsFirstStep());
        }
    }
}
