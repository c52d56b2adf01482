/*
 * Drives the class views editor of the main window and the create-view wizard by clicking their
 * real WinForms buttons, then checks the model objects they leave behind. Each test starts from a
 * fresh model, because SetUp clears the loaded objects and reruns Program.Setup. Message boxes are
 * answered Yes, and error titles are collected instead of being shown. ShowEditor opens the main
 * window, which TearDown disposes, and the helper methods reach into it by control type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.UI;
using FireStarterModeller.UI.ViewEditor;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using NUnit.Framework;

namespace FireStarterModeller.Tests
{
    /// <summary>The UI views editor of the class selected in the main window, and the create-view wizard, through their buttons.</summary>
    [TestFixture]
    public class ViewEditorTests
    {
        /// <summary>
        /// Filled by the TitleRecorder that SetUp registers and cleared in each SetUp, so a test
        /// sees only the errors raised during its own run.
        /// </summary>
        private readonly List<string> _errorTitles = new List<string>();
        /// <summary>
        /// Set only by ShowEditor; the wizard tests leave it null, which TearDown allows.
        /// </summary>
        private Form _window;

        /// <summary>Records the titles of the errors shown to the user.</summary>
        private class TitleRecorder : IExceptionNotifier
        {
            private readonly List<string> _titles;
            public TitleRecorder(List<string> titles) { _titles = titles; }
            /// <summary>
            /// Keeps only the title, so tests can assert on which error was raised, such as
            /// "Invalid Xml", but not on its text.
            /// </summary>
            public void Notify(Exception ex, string furtherMessage, string title) { _titles.Add(title); }
        }

        /// <summary>A control factory whose message boxes are answered Yes.</summary>
        private class YesControlFactory : ControlFactoryWin
        {
            public override Habanero.Faces.Base.DialogResult ShowMessageBox(string message, string title,
                Habanero.Faces.Base.MessageBoxButtons buttons, Habanero.Faces.Base.MessageBoxIcon icon)
            {
                // Yes comes back whatever buttons were asked for, so any confirmation the editor
                // raises goes ahead without waiting for a user.
                return Habanero.Faces.Base.DialogResult.Yes;
            }
        }

        /// <summary>
        /// The factory and notifier are set after Program.Setup, so they replace any that it
        /// registers.
        /// </summary>
        [SetUp]
        public void SetUp()
        {
            // Without this, objects loaded by an earlier test could still be returned by the
            // object manager.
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
            // The class is created but not saved; only AddCustomerWithView saves the solution.
            var dmClass = Program.Solution.DefaultAssembly.Classes.CreateBusinessObject();
            dmClass.ClassNameBO = "Customer";
            dmClass.CreateObjectIdWithDefaultProp();
            // Name is created before Age, and the copy test relies on that order when it expects
            // columns "Name,Age".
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
            // The save makes the view persisted, so the tests can tell a view deleted by Apply
            // Changes from one that was kept.
            Program.Solution.Save();
            return dmClass;
        }

        /// <summary>The main window, shown, with the class selected and its Views tab open: the views editor.</summary>
        private XmlUIViewsEditorControl ShowEditor(DMClass dmClass)
        {
            _window = Program.CreateMainForm();
            _window.Show();
            // Each Single call fails the test unless the window holds exactly one control of that
            // type.
            Find<DMSolutionControl>(_window).Single().SelectClass(dmClass);
            var editor = Find<XmlUIViewsEditorControl>(_window).Single();
            // The cast needs the editor to sit directly on a tab page. Selecting that page is what
            // brings the editor on screen.
            Find<TabControl>(_window).Single().SelectedTab = (TabPage) editor.Parent;
            return editor;
        }

        private static IEnumerable<T> Find<T>(Control root)
        {
            // Walks depth first: each child before its descendants, and the root itself is never
            // included. The cast goes through object because T has no constraint.
            return root.Controls.Cast<Control>().SelectMany(control => (control is T ? new[] {(T) (object) control} : new T[0]).Concat(Find<T>(control)));
        }

        private static UIViewsEditorControl Views(XmlUIViewsEditorControl editor)
        {
            // These casts need the concrete Win controls. Another implementation would throw
            // InvalidCastException.
            return (UIViewsEditorControl) editor.UIViewsEditorControl;
        }

        private static Control XmlText(XmlUIViewsEditorControl editor)
        {
            return (Control) editor.UIXmlEditorControl.UIViewXmlEditor;
        }

        /// <summary>
        /// PerformClick raises Click only when the button can be selected, that is visible and
        /// enabled. This is why ShowEditor shows the window.
        /// </summary>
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
            // Not new means Finish saved the view, and did not just add it to the class.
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
            // With nothing selected in the first step, Next posts this message and the wizard
            // stays on step one.
            StringAssert.Contains("You must select properties to show in the grid before you can move on", message);
            Assert.IsTrue(controller.IsFirstStep());
        }

        [Test]
        public void ApplyChanges_WithAChangedColumnHeading_PutsTheChangedViewInTheClass()
        {
            var dmClass = AddCustomerWithView();
            var oldView = dmClass.UIViews[0];
            var editor = ShowEditor(dmClass);
            // This confirms the XML holds the heading before the Replace below, so the edit really
            // changes the text.
            StringAssert.Contains("heading=\"Name\"", XmlText(editor).Text);

            XmlText(editor).Text = XmlText(editor).Text.Replace("heading=\"Name\"", "heading=\"Customer Name\"");
            Click(Views(editor).ApplyChangesButton);

            // Apply Changes builds a new view from the XML and marks the old one deleted, rather
            // than editing the old one in place.
            Assert.IsTrue(oldView.Status.IsDeleted);
            var newView = dmClass.UIViews.Single();
            Assert.AreEqual("Customer Name", newView.UIGridInfo.UIColumns[0].Heading);
            Assert.AreSame(newView, editor.UIViewSelectorControl.SelectedUIView);
            CollectionAssert.IsEmpty(_errorTitles);
        }

        [Test]
        public void ApplyChanges_WithInvalidXml_ShowsInvalidXmlAndKeepsTheView()
        {
            var dmClass = AddCustomerWithView();
            var oldView = dmClass.UIViews[0];
            var editor = ShowEditor(dmClass);

            // A column without a property cannot be turned into a view. Apply Changes reports it
            // under "Invalid Xml" and leaves the saved view alone.
            XmlText(editor).Text = "<ui><grid><column heading=\"No property\" /></grid></ui>";
            Click(Views(editor).ApplyChangesButton);

            CollectionAssert.Contains(_errorTitles, "Invalid Xml");
            Assert.IsFalse(oldView.Status.IsDeleted);
            Assert.AreSame(oldView, dmClass.UIViews.Single());
        }

        [Test]
        public void AddElement_PutsTheNewElementsXmlIntoTheXmlEditor()
        {
            var editor = ShowEditor(AddCustomerWithView());
            // The timer fills in the Add Element form from the message loop. This works whether
            // the button shows the form modally, blocking Click until it closes, or not.
            var timer = new Timer {Interval = 50};
            int ticks = 0;
            timer.Tick += delegate
            {
                var form = Application.OpenForms.OfType<UIViewAddElementForm>().FirstOrDefault();
                // Ticks before the form opens do nothing and leave the timer running.
                if (form == null) return;
                if (++ticks > 100) form.Close();
                form.ElementsComboBox.SelectedItem = "Grid Column";
                ((TextBox) form.PanelInfo.FieldInfos["PropertyName"].InputControl).Text = "Age";
                // Stopping before the Add click means the form is filled once, even if the click
                // pumps more messages.
                timer.Stop();
                Click(form.AddButton);
            };
            timer.Start();
            Click(editor.UIViewSelectorControl.AddElementButton);
            timer.Dispose();

            var until = DateTime.Now.AddSeconds(10);
            while (!XmlText(editor).Text.Contains("<column property=\"Age\"") && DateTime.Now < until) Application.DoEvents();
            StringAssert.Contains("<column property=\"Age\"", XmlText(editor).Text);
        }

        [Test]
        public void CreateNew_CopiesTheSelectedView_AndDeleteRemovesTheCopy()
        {
            var dmClass = AddCustomerWithView();
            var original = dmClass.UIViews[0];
            var selector = ShowEditor(dmClass).UIViewSelectorControl;

            Click(selector.CreateNewButton);
            // The copy is added next to the original, giving the class two views.
            Assert.AreEqual(2, dmClass.UIViews.Count);
            var copy = selector.SelectedUIView;
            Assert.AreEqual("NewView", copy.ViewName);
            // The copy keeps the original's columns in the same order.
            Assert.AreEqual("Name,Age", string.Join(",", copy.UIGridInfo.UIColumns.Select(column => column.PropertyName).ToArray()));

            Click(selector.DeleteButton);
            Assert.AreSame(original, dmClass.UIViews.Single());
            // After the copy is deleted, the selector falls back to the original view.
            Assert.AreSame(original, selector.SelectedUIView);
        }

        [Test]
        public void Preview_ShowsTheGridAndTheFormOfTheXmlBeingEdited()
        {
            var editor = ShowEditor(AddCustomerWithView());
            // Only the text is changed, and nothing is applied. The preview must therefore read
            // the XML being edited, not the saved view.
            XmlText(editor).Text = XmlText(editor).Text.Replace("heading=\"Age\"", "heading=\"Years\"");

            Click(Views(editor).PreviewGridButton);
            var preview = (UIPreviewControl) Views(editor).PreviewControl;
            // The grid column keeps its property name Age as its key, while its header shows the
            // edited heading "Years".
            Assert.AreEqual("Years", ((DataGridView) preview.GridControl.Grid).Columns["Age"].HeaderText);

            Click(Views(editor).PreviewFormButton);
            // Both form fields from the view, Name and Age, appear in the preview.
            Assert.AreEqual(2, preview.FormPanelInfo.FieldInfos.Count);
            Assert.IsNotNull(preview.FormPanelInfo.FieldInfos["Name"]);
            CollectionAssert.IsEmpty(_errorTitles);
        }
    }
}
