/*
 * Lets the user pick, create, clone, delete and extend the UI views of one class, using a combo
 * box bound to a UIView collection. Each button runs a private handler. Each change of selection
 * ends in UIViewSelected, which is raised both from the combo box's SelectedValueChanged and from
 * the SelectedUIView setter. UIViews must be assigned before the create, delete or wizard buttons
 * are used, because those handlers read it. XML from the Add Element dialog is not applied here;
 * it is passed out through XMLCreatedToInsert.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.UI.Properties;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI.ViewEditor
{
    /// <summary>
    /// User Control that manages the selection of a UI View.  This consists of a combobox and a whole lot of buttons.
    /// </summary>
    public class UIViewSelectorControl : UserControlWin, IUIViewSelectorControl
    {
        private readonly IControlFactory _controlFactory;
        /// <summary>
        /// Turns a UIView into XML. CreateNewUIView uses it to clone views, and it is handed on to
        /// the Add Element form.
        /// </summary>
        private readonly FireStarterModeller.Logic.IDMToClassDefsXmlConverter _converter;

        /// <summary>
        /// Backing store for UIViews. It stays null until the property is set, and the same
        /// collection is bound to the combo box.
        /// </summary>
        BusinessObjectCollection<UIView> _uiViews;

        /// <summary>
        /// Carries the current selection, which is null when nothing is selected.
        /// </summary>
        public event EventHandler<BOEventArgs<UIView>> UIViewSelected;

        /// <summary>
        /// Carries the non-empty XML produced by the Add Element dialog.
        /// </summary>
        public event EventHandler<StringEventArgs> XMLCreatedToInsert;

        /// <summary>
        /// The combobox that lists the UI Views
        /// </summary>
        public IBOComboBoxSelector UIViewComboBox { get; private set; }

        /// <summary>
        /// Constructor to initialise the control
        /// </summary>
        /// <param name="controlFactory">the control factory to use</param>
        /// <param name="converter">DMClass to IClassDef converter</param>
        public UIViewSelectorControl(IControlFactory controlFactory, FireStarterModeller.Logic.IDMToClassDefsXmlConverter converter)
        {
            _controlFactory = controlFactory;
            _converter = converter;
            UIViewComboBox = _controlFactory.CreateComboBoxSelector();
            this.Padding = new System.Windows.Forms.Padding(5);

            FlowLayoutManager flowLayoutManager = new FlowLayoutManager(this, _controlFactory);
            flowLayoutManager.AddControl(_controlFactory.CreateLabel("Select UI Definition by name:"));
            flowLayoutManager.AddControl(UIViewComboBox);

            // Create New clones the selected view if there is one. The wizard button is kept only
            // as a local because nothing else refers to it.
            CreateNewButton = _controlFactory.CreateButton("Create New", (sender, args) => this.CreateNewUIView());
            flowLayoutManager.AddControl(CreateNewButton);
            IButton createWizardButton = _controlFactory.CreateButton("Create New with Wizard", (sender, args) => CreateNewUIViewWithWizard());
            flowLayoutManager.AddControl(createWizardButton);
            DeleteButton = _controlFactory.CreateButton("Delete", (sender, args) => DeleteUIView());
            flowLayoutManager.AddControl(DeleteButton);
            AddElementButton = _controlFactory.CreateButton("Add Element", (sender, args) => AddElement());
            flowLayoutManager.AddControl(AddElementButton);

            // Sized to one row: the combo box height plus the 5-pixel top and bottom padding set
            // above.
            this.Height = UIViewComboBox.Height + 10;
            UIViewComboBox.SelectedValueChanged += ((sender, args) => this.FireUIViewSelected()); ;
        }

        private void DeleteUIView()
        {
            UIView uiView = SelectedUIView;
            if (uiView == null) return;

            // Only an explicit No cancels; any other result goes on to delete.
            if (_controlFactory.ShowMessageBox(
                   "Are you sure you want to delete this UI View?", "Confirm Delete",
                   MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
            {
                return;
            }

            // The view is marked for delete and saved at once, so the delete is persisted with no
            // separate save step.
            uiView.MarkForDelete();
            uiView.Save();

            // Falls back to UIViews[0], or to null when the collection is empty. The setter then
            // raises UIViewSelected.
            SelectedUIView = UIViews.Count > 0 ? UIViews[0] : null;
        }

        private void CreateNewUIView()
        {
            UIView currentUIView = this.SelectedUIView;
            UIView newUIView;
            if (currentUIView != null)
            {
                // Cloning goes through XML. The selected view is serialised, then reloaded with a
                // class factory bound to its class's solution, which yields a fresh UIView that is
                // added to the collection.
                var xmlStringOfCurrentUIView = _converter.ConvertToXml(currentUIView);
                var loader = new Habanero.BO.Loaders.XmlUILoader(new Habanero.BO.Loaders.DtdLoader(), new Logic.FMDefClassFactory(currentUIView.Class.Solution));
                newUIView = (UIView)loader.LoadUIDef(xmlStringOfCurrentUIView);
                UIViews.Add(newUIView);
            }
            else
            {
                // With nothing selected, the collection itself creates a blank view.
                newUIView = UIViews.CreateBusinessObject();
            }
            // The base name is set first because the unique-name call takes it as input; for
            // example, "NewView" may come back with a suffix when the class already uses that
            // name.
            newUIView.ViewName = "NewView";
            newUIView.ViewName = newUIView.Class.GetUniqueViewNameWithSuffix(newUIView.ViewName);
            this.SelectedUIView = newUIView;
        }

        private void FireUIViewSelected()
        {
            // With no subscribers, nothing is raised.
            if(this.UIViewSelected != null)
            {
                UIViewSelected(this, new BOEventArgs<UIView>(SelectedUIView));
            }
        }

        private void AddElement()
        {
            // The form opens modally. Its XML is forwarded only when XMLToInsert is non-empty and
            // there is a subscriber.
            IUIViewAddElementForm addElementForm = new UIViewAddElementForm(_controlFactory, _converter);
            addElementForm.ShowDialog();
            if (!String.IsNullOrEmpty(addElementForm.XMLToInsert) && XMLCreatedToInsert != null)
            {
                XMLCreatedToInsert(this, new StringEventArgs(addElementForm.XMLToInsert));
            }
        }

        /// <summary>
        /// Returns or sets the collection of UIViews to select from
        /// </summary>
        public BusinessObjectCollection<UIView> UIViews
        {
            get { return _uiViews; }
            set
            {
                _uiViews = value;
                // Rebinding here keeps the combo box list and UIViews pointing at the same
                // collection.
                UIViewComboBox.BusinessObjectCollection = _uiViews;
            }
        }

        /// <summary>
        /// Returns or sets the selected UIView
        /// </summary>
        public UIView SelectedUIView
        {
            // Reads the combo box, so an empty selection or a non-UIView value gives null.
            get { return UIViewComboBox.SelectedValue as UIView; }
            set
            {
              // The event is raised explicitly after assigning, on top of whatever the combo box
              // raises, so subscribers should cope with being told more than once.
              UIViewComboBox.SelectedValue = value;
              FireUIViewSelected();  
            } 
        }

        /// <summary>
        /// the create new button
        /// </summary>
        public IButton CreateNewButton
        {
            get;
            private set;
        }

        /// <summary>
        /// the delete button
        /// </summary>
        public IButton DeleteButton
        {
            get;
            private set;
        }

        /// <summary>
        /// the add element button
        /// </summary>
        public IButton AddElementButton
        {
            get;
            private set;
        }

        private void CreateNewUIViewWithWizard()
        {
            // The wizard controller needs the owning class; without one the wizard is not shown.
            DMClass dmClass = GetDMClass();

            if (dmClass == null)
            {
                return;
            }

            var controller = new CreateViewWizardController
            {
                Solution = (DMSolution)dmClass.Solution,
                Class = dmClass
            };
            IWizardForm wizard = _controlFactory.CreateWizardForm(controller);
            wizard.Text = "Select Properties for the Grid";
            wizard.Height = 600;
            wizard.Width = 620;

            // Only OK makes the grid's view built by the wizard the selection; cancelling leaves
            // the selection unchanged.
            if (wizard.ShowDialog() == DialogResult.OK)
            {
                this.SelectedUIView = controller.UIGrid.UIView;
            }
        }

        /// <summary>
        /// Gets the class owning the views by creating and deleting a temporary view
        /// </summary>
        private DMClass GetDMClass()
        {
            // The class is found by creating a throwaway view in UIViews and reading its Class,
            // which requires UIViews to be set.
            var dummyUIView = UIViews.CreateBusinessObject();
            var dmClass = dummyUIView.Class;
            // The throwaway view is marked for delete and saved at once so it does not linger in
            // the model.
            dummyUIView.MarkForDelete();
            dummyUIView.Save(); 
            return dmClass;
        }
    }
}
