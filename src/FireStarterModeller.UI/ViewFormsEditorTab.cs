using System;
using Habanero.Faces.Win;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Shows the solution as a tree, with an icon chosen by the type of each business object on a
    /// node.
    /// </summary>
    public class ViewAllDomainObjectsInSolution : UserControlWin
    {
        private readonly Habanero.Faces.Base.ITreeView _treeView;
        private readonly Habanero.Faces.Base.TreeViewController _treeViewController;
        private BO.DMSolution _dmSolution;
        private readonly System.Windows.Forms.ImageList _imageList;

        /// <summary>
        /// Constructor to initialise a tab control that allows the user to view 
        /// all the Domain Objects in the given solution.
        /// </summary>
        /// <param name="controlFactory"> the control factory </param>
        public ViewAllDomainObjectsInSolution(Habanero.Faces.Base.IControlFactory controlFactory)
        {
            ControlFactory = controlFactory;
            _treeView = controlFactory.CreateTreeView();
            _imageList = new System.Windows.Forms.ImageList();
            // These keys are looked up by name in GetImageIndex, so renaming one here means
            // changing every string that refers to it.
            _imageList.Images.Add("None", FMResources.Folder);
            _imageList.Images.Add("Module", FMResources.Module);
            _imageList.Images.Add("Entity", FMResources.entityimage2);

            ((TreeViewWin)_treeView).ImageList = _imageList;
            _treeViewController  = new Habanero.Faces.Base.TreeViewController(_treeView);

            Habanero.Faces.Base.BorderLayoutManager borderLayoutManager = controlFactory.CreateBorderLayoutManager(this);
            borderLayoutManager.AddControl(_treeView, Habanero.Faces.Base.BorderLayoutManager.Position.Centre);

            // The controller calls these hooks while it builds nodes, so they must be set before
            // LoadTreeView is called.
            _treeViewController.SetupNodeWithBusinessObject = (node, businessObject) => SetNodeImage(businessObject, node);
            _treeViewController.SetupNodeWithRelationship = SetupNodeWithRelationship;
        }

        private void SetupNodeWithRelationship(Habanero.Faces.Base.ITreeNode node, Habanero.Base.IRelationship relationship)
        {
            // Relationship nodes always get the folder icon, both selected and unselected.
            node.SelectedImageIndex = GetImageIndex("None");
            node.ImageIndex = GetImageIndex("None");
        }

        private void SetNodeImage(Habanero.Base.IBusinessObject businessObject, Habanero.Faces.Base.ITreeNode node)
        {
            string imageName;
            Type boType = businessObject.GetType();
            // This is an exact type match, so a subclass of DMAssembly or DMClass falls through to
            // the folder icon.
            if (boType == typeof(BO.DMAssembly)) imageName = "Module";
            else if (boType == typeof(BO.DMClass)) imageName = "Entity";
            else imageName = "None";

            node.SelectedImageIndex = GetImageIndex(imageName);
            node.ImageIndex = GetImageIndex(imageName);
        }

        private int GetImageIndex(string imageName)
        {
            // Returns -1 when the key was never added.
            return _imageList.Images.IndexOfKey(imageName);
        }

        /// <summary>
        /// The control factory being used to create controls
        /// </summary>
        public Habanero.Faces.Base.IControlFactory ControlFactory { get; private set; }

        /// <summary>
        /// Gets or sets the DM Solution that should be edited and whose controls
        /// should be displayed in the panels
        /// </summary>
        public BO.DMSolution DMSolution
        {
            get { return _dmSolution; }
            set
            {
                try
                {
                    // The field is set before loading, so it keeps the new solution even if
                    // loading fails.
                    _dmSolution = value;

                    _treeViewController.LoadTreeView(_dmSolution, 2);
                }
                catch (Exception ex)
                {
                    // Load errors are reported to the user here and not thrown back to the caller.
                    Habanero.Base.GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                }
            }
        }

        /// <summary>
        /// Clean up when this control is being destroyed.  This removes references to 
        /// avoid memory leaks.
        /// </summary>
        public void CleanUp()
        {
            _treeViewController.CleanUp();
        }
    }
}
