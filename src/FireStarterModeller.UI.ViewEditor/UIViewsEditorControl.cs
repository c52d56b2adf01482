using System;
using System.Windows.Forms;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using FireStarterModeller.UI.Properties;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// Contains several controls which define the Views for the selected BO definition. Can be edited as xml text or in a visual way
    /// </summary>
    public class UIViewsEditorControl : UserControlWin, IUIViewsEditorControl
    {
        private readonly IFireStarterFormsController _formsController;

        /// <summary>
        /// the control factory which create all the control elements
        /// </summary>
        internal IControlFactory ControlFactory { get; private set; }

        /// <summary>
        /// The uI view editor which is responsible for the xml editing of UI Views
        /// </summary>
        public IUIXmlEditorControl XMLEditorControl { get; private set; }

        /// <summary>
        /// The control which shows the resulting form based on the current uiView
        /// </summary>
        public IUIPreviewControl PreviewControl { get; private set; }

        /// <summary>
        /// The control which allows users to choose the UIView which is currently being edited
        /// </summary>
        public IUIViewSelectorControl SelectorControl { get; private set;}

        /// <summary>
        /// Converts the solution to a collection of class defs to display in the preview
        /// </summary>
        public IConverter<DMSolution, ClassDefCol> DMClassToClassDefConverter { get; private set; }

        private readonly IGroupBox _previewControlGroupBox;

        /// <summary>
        /// Preview grid button
        /// </summary>
        public IButton PreviewGridButton { get; private set; }

        /// <summary>
        /// Preview form button
        /// </summary>
        public IButton PreviewFormButton { get; private set; }

        /// <summary>
        /// Apply changes button
        /// </summary>
        public IButton ApplyChangesButton { get; private set; }

        /// <summary>
        /// Undo the changes to the view and reload the XML and the preview
        /// </summary>
        public IButton UndoPreviewButton { get; private set; }

        private readonly IPanel _panel;

        /// <summary>
        /// Constructor to initialise a new UIViewEditor control
        /// </summary>
        /// <param name="controlFactory">The control factory to use</param>
        /// <param name="formsController">The current forms controller</param>
        /// <param name="xmlEditorControl">The control used to edit the XML of the UI Definitions of the class</param>
        /// <param name="previewControl">The control used to preview the Grid / Form of the UI Definitions of the class</param>
        /// <param name="selectorControl">The control used to select the UI Definition</param>
        /// <param name="converter">The converter which converts the dmsolution to classdefs which is used to display the preview</param>
        public UIViewsEditorControl(IControlFactory controlFactory, IFireStarterFormsController formsController, IUIXmlEditorControl xmlEditorControl, 
            IUIPreviewControl previewControl, IUIViewSelectorControl selectorControl, IConverter<DMSolution, ClassDefCol> converter)
        {
            _formsController = formsController;
            ControlFactory = controlFactory;
            XMLEditorControl = xmlEditorControl;
            PreviewControl = previewControl;
            SelectorControl = selectorControl;
            DMClassToClassDefConverter = converter;



            IButtonGroupControl buttonGroupControl = ControlFactory.CreateButtonGroupControl();
            PreviewGridButton = buttonGroupControl.AddButton("Preview Grid", "Preview Grid", PreviewGridButton_OnClick);
            PreviewFormButton = buttonGroupControl.AddButton("Preview Form", "Preview Form", PreviewFormButton_OnClick);

            ApplyChangesButton = buttonGroupControl.AddButton("Apply Changes", ApplyChanges_Click);
            UndoPreviewButton = buttonGroupControl.AddButton("Undo Preview", UndoPreviewButton_OnClick);
            // There is nothing to undo until a preview has been shown.
            UndoPreviewButton.Enabled = false;

            _previewControlGroupBox = ControlFactory.CreateGroupBox("Preview");

            // The layout, including _panel, is built only in this branch; the preview and undo
            // handlers resize _panel.
            if (xmlEditorControl is Control)
            {
                this.Controls.Clear();

                // Setup the LHS labelled groupbox which contains the list of views and the XML editor
                IGroupBox controlGroupBox = ControlFactory.CreateGroupBox("UI Definition Editor");
                BorderLayoutManager leftBox = ControlFactory.CreateBorderLayoutManager(controlGroupBox);
                leftBox.AddControl(selectorControl, BorderLayoutManager.Position.North);
                leftBox.AddControl(XMLEditorControl, BorderLayoutManager.Position.Centre);
                leftBox.AddControl(buttonGroupControl, BorderLayoutManager.Position.South);

                // Setup the preview groupbox
                ((GroupBoxWin)_previewControlGroupBox).Padding = new Padding(10);
                BorderLayoutManager rightBox = ControlFactory.CreateBorderLayoutManager(_previewControlGroupBox);
                rightBox.AddControl(PreviewControl, BorderLayoutManager.Position.Centre);
                _panel = ControlFactory.CreatePanel();
                ((PanelWin)_panel).Padding = new Padding(5);
                BorderLayoutManager panelLayoutManager = ControlFactory.CreateBorderLayoutManager(_panel);
                panelLayoutManager.AddControl(_previewControlGroupBox, BorderLayoutManager.Position.Centre);

                // Combine the two labelled groupboxes into this control
                BorderLayoutManager borderLayoutManager = ControlFactory.CreateBorderLayoutManager(this);
                // The preview panel sits at the bottom. The preview buttons set its height: 200
                // for a grid, 295 for a form, and 100 after undo.
                borderLayoutManager.AddControl(_panel, BorderLayoutManager.Position.South, true);
                borderLayoutManager.AddControl(controlGroupBox, BorderLayoutManager.Position.Centre);
            }
            // Wire up the listener on the selector control to set the xml editor
            SelectorControl.UIViewSelected += SelectorControl_OnUIViewSelected;


            // No class is set yet, so the preview buttons start disabled.
            UpdateState();
        }

        private void UndoPreviewButton_OnClick(object sender, EventArgs e)
        {
            try
            {
                // Undo collapses the preview to 100 pixels and disables it until the next preview;
                // the XML editor text is not changed.
                _panel.Height = 100;
                _previewControlGroupBox.Enabled = false;
                UndoPreviewButton.Enabled = false;
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        private void ApplyChanges_Click(object sender, EventArgs args)
        {
            try
            {
                // Loading through the solution's def class factory makes the result a UIView of
                // the model, not a plain Habanero UI def.
                Habanero.BO.Loaders.XmlUILoader uiLoader = new Habanero.BO.Loaders.XmlUILoader(new Habanero.BO.Loaders.DtdLoader(), new FMDefClassFactory(DMClass.Solution));
                UIView newUiView = (UIView)uiLoader.LoadUIDef(XMLEditorControl.UIViewXmlEditor.Text);
                // If the text yields no view, nothing is changed.
                if (newUiView == null) return;
                // Old view has to be deleted because the UIViewLoader will update the existing instead of creating a new UIView
                XMLEditorControl.CurrentUIView.MarkForDelete();

                // The old view is only marked for delete here, not saved. Selecting the new view
                // raises UIViewSelected, which reloads the XML editor from it.
                DMClass.UIViews.Add(newUiView);
                SelectorControl.SelectedUIView = newUiView;
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        private void SelectorControl_OnUIViewSelected(object sender, BOEventArgs<UIView> args)
        {
            try
            {
                UIView uiView = args.BusinessObject;
                // With no view, the class is cleared and the editor shows empty XML; UpdateState
                // then disables the editor and the preview buttons.
                if (uiView == null)
                {
                    DMClass = null;
                    XMLEditorControl.CurrentUIView = null;
                }
                else
                {
                    DMClass = uiView.Class;
                    XMLEditorControl.CurrentUIView = uiView;
                }
                UpdateState();
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        private void PreviewGridButton_OnClick(object sender, EventArgs e)
        {
            try
            {
                _previewControlGroupBox.Enabled = true;
                // Reading CurrentUIDef parses the editor text and throws if it is invalid; the
                // catch below reports that as invalid XML.
                IUIDef d = XMLEditorControl.CurrentUIDef;
                Habanero.BO.ClassDefinition.IUIGrid uiGrid = d.UIGrid;
                if (uiGrid == null) return;
                if (DMClass == null) return;

                // The panel is enlarged before validation, so it stays enlarged even if validation
                // blocks the preview.
                _panel.Height = 200;
                SolutionValidator solutionValidator = new SolutionValidator((DMSolution)DMClass.Solution, _formsController);
                if (solutionValidator.CheckSolutionIsValid())
                {
                    ClassDefCol classDefCol = DMClassToClassDefConverter.Convert((DMSolution)DMClass.Solution);
                    // The preview class defs carry an "Entity_" prefix; for example, a class named
                    // Person is found as Entity_Person.
                    IClassDef classDef = classDefCol.FindByClassName("Entity_" + DMClass.ClassNameBO);
                    _previewControlGroupBox.Text = string.Format("Preview of {0} grid.", d.Name);
                    PreviewControl.PreviewGrid(classDef, uiGrid);
                }
                // Undo is enabled even when validation blocked the preview, because the panel has
                // already been resized.
                UndoPreviewButton.Enabled = true;
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "There was a problem parsing the xml:", "Invalid Xml");
            }
        }

        private void PreviewFormButton_OnClick(object sender, EventArgs e)
        {
            try
            {
                _previewControlGroupBox.Enabled = true;
                IUIDef d = XMLEditorControl.CurrentUIDef;
                Habanero.BO.ClassDefinition.IUIForm uiForm = d.UIForm;
                if (uiForm == null) return;
                if (DMClass == null) return;

                _panel.Height = 295;
                SolutionValidator solutionValidator = new SolutionValidator((DMSolution)DMClass.Solution, _formsController);
                // The form preview runs when HasWarningsOnly passes, while the grid preview
                // requires CheckSolutionIsValid.
                if (solutionValidator.HasWarningsOnly())
                {
                    ClassDefCol classDefCol = DMClassToClassDefConverter.Convert((DMSolution)DMClass.Solution);
                    IClassDef classDef = classDefCol.FindByClassName("Entity_" + DMClass.ClassNameBO);
                    _previewControlGroupBox.Text = string.Format("Preview of {0} form.", d.Name);
                    PreviewControl.PreviewForm(classDef, d.UIForm);
                }
                UndoPreviewButton.Enabled = true;
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "There was a problem parsing the xml:", "Invalid Xml");
            }
        }

        private void UpdateState()
        {
            bool hasClassDef = (DMClass != null);
            // The selector is usable only once a collection is set, and the XML editor only while
            // a view is current.
            SelectorControl.Enabled = (SelectorControl.UIViews != null);
            XMLEditorControl.Enabled = (XMLEditorControl.CurrentUIView != null);
            PreviewControl.Enabled = hasClassDef;
            PreviewFormButton.Enabled = hasClassDef;
            PreviewGridButton.Enabled = hasClassDef;
        }

        /// <summary>
        /// <see cref="IUIViewsEditorControl.EditUIViews"/>
        /// </summary>
        public void EditUIViews(BusinessObjectCollection<UIView> uiViews)
        {
            // The class is cleared first. Selecting a view below raises UIViewSelected, which sets
            // the class again from that view.
            DMClass = null;
            SelectorControl.UIViews = uiViews;
            // The first view is selected by default; a null or empty collection leaves nothing
            // selected.
            SelectorControl.SelectedUIView = (uiViews != null && uiViews.Count > 0) ? uiViews[0] : null;
            UpdateState();
        }

        private DMClass DMClass { get; set; }
    }
}
