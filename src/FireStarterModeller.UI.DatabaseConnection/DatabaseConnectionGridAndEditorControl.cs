using Firestarter.DB.Schema.BO;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI.DatabaseConnection
{
    /// <summary>
    /// The database connections in a grid (Add creates one), with an editor for the selected one (vendor, server,
    /// port, database, user and password) and a Save button that saves it.
    /// </summary>
    public class DatabaseConnectionGridAndEditorControl : UserControlWin
    {
        private readonly IReadOnlyGridControl _gridControl;
        private readonly IPanelInfo _editorPanelInfo;

        /// <summary>
        /// Creates the grid, the editor and the Save button.
        /// </summary>
        public DatabaseConnectionGridAndEditorControl()
        {
            // Built in code from the global control factory, so the control works with whichever
            // factory is registered.
            IControlFactory factory = GlobalUIRegistry.ControlFactory;
            _gridControl = factory.CreateReadOnlyGridControl();
            // Connections cannot be deleted from the grid; only Add is offered.
            _gridControl.AllowUsersToDeleteBO = false;
            _gridControl.Height = 200;
            // The handler reads _editorPanelInfo when it fires, not when it is subscribed, so
            // assigning the field on the next line is enough.
            _gridControl.BusinessObjectSelected += (sender, e) => _editorPanelInfo.BusinessObject = _gridControl.SelectedBusinessObject;
            // Needs the "default" UI def of DatabaseConnectionInfo to be loaded, or the lookup
            // fails while the control is being built.
            _editorPanelInfo = new PanelBuilder(factory).BuildPanelForForm(ClassDef.Get<DatabaseConnectionInfo>().GetUIDef("default").UIForm);
            SaveButton = factory.CreateButton("Save", delegate
                {
                    // Nothing is saved when no row is selected.
                    if (CurrentDatabaseConnectionInfo != null) CurrentDatabaseConnectionInfo.Save();
                });
            IPanel savePanel = factory.CreatePanel();
            // The panel is the button's height plus 6 pixels.
            savePanel.Height = SaveButton.Height + 6;
            savePanel.Controls.Add(SaveButton);
            BorderLayoutManager layoutManager = factory.CreateBorderLayoutManager(this);
            // The grid keeps its fixed 200-pixel height at the top, the editor fills the middle,
            // and the Save panel sits at the bottom.
            layoutManager.AddControl(_gridControl, BorderLayoutManager.Position.North);
            layoutManager.AddControl(_editorPanelInfo.Panel, BorderLayoutManager.Position.Centre);
            layoutManager.AddControl(savePanel, BorderLayoutManager.Position.South);
        }

        /// <summary>
        /// Gets and sets the connections shown in the grid.
        /// </summary>
        public BusinessObjectCollection<DatabaseConnectionInfo> DatabaseConnectionInfos
        {
            // The cast requires the collection given to the grid to be a
            // BusinessObjectCollection<DatabaseConnectionInfo>; any other type throws
            // InvalidCastException here.
            get { return (BusinessObjectCollection<DatabaseConnectionInfo>) _gridControl.BusinessObjectCollection; }
            set { _gridControl.BusinessObjectCollection = value; }
        }

        /// <summary>
        /// Gets and sets the connection selected in the grid and shown in the editor.
        /// </summary>
        public DatabaseConnectionInfo CurrentDatabaseConnectionInfo
        {
            get { return (DatabaseConnectionInfo) _gridControl.SelectedBusinessObject; }
            set
            {
                _gridControl.SelectedBusinessObject = value;
                // The editor is set directly as well, so it shows value whether or not the grid
                // raises BusinessObjectSelected.
                _editorPanelInfo.BusinessObject = value;
            }
        }

        /// <summary>
        /// Gets the grid of the connections.
        /// </summary>
        public IReadOnlyGridControl GridControl
        {
            get { return _gridControl; }
        }

        /// <summary>
        /// Gets the editor of the selected connection.
        /// </summary>
        public IPanelInfo EditorPanelInfo
        {
            get { return _editorPanelInfo; }
        }

        /// <summary>
        /// Gets the button that saves the selected connection.
        /// </summary>
        public IButton SaveButton { get; private set; }
    }
}
