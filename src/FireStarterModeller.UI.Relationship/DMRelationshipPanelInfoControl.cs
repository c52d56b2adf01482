using System;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;

namespace FireStarterModeller.UI.Relationship
{
    /// <summary>
    /// Control for displaying and editing the details of a relationship: its name, related class, reverse relationship
    /// and cardinality, with its delete action, type and code generation in a more-detail panel below.
    /// </summary>
    public class DMRelationshipPanelInfoControl : UserControlWin
    {
        /// <summary>
        /// The solution whose classes the related-class combo lists; kept so the list is reset only
        /// when the solution changes.
        /// </summary>
        private IDMSolution _solution;

        /// <summary>
        /// Constructor to initialise the control with a factory used for generating controls
        /// </summary>
        /// <param name="controlFactory">The control factory</param>
        public DMRelationshipPanelInfoControl(IControlFactory controlFactory)
        {
            var panelBuilder = new PanelBuilder(controlFactory);
            UIDefCol uiDefs = ClassDef.Get<DMRelationship>().UIDefCol;
            // The class def of DMRelationship must have "default" and "moreDetail" UI defs.
            DetailPanelInfo = panelBuilder.BuildPanelForForm(uiDefs["default"].UIForm);
            MoreDetailPanelInfo = panelBuilder.BuildPanelForForm(uiDefs["moreDetail"].UIForm);
            IGroupBox moreDetailGroupBox = controlFactory.CreateGroupBox("More Detail");
            // Moved 15 pixels down inside the group box, below its caption.
            MoreDetailPanelInfo.Panel.Top = 15;
            moreDetailGroupBox.Controls.Add(MoreDetailPanelInfo.Panel);
            // 5 pixels wider and 20 taller than the panel (its 15-pixel offset plus 5), e.g. a
            // 300x120 panel gives a 305x140 box.
            moreDetailGroupBox.Size = new System.Drawing.Size(MoreDetailPanelInfo.Panel.Width + 5, MoreDetailPanelInfo.Panel.Height + 20);
            // The group box never shrinks below the size needed to show the whole panel.
            moreDetailGroupBox.MinimumSize = moreDetailGroupBox.Size;
            MoreDetailPanel = moreDetailGroupBox;
            BorderLayoutManager layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(DetailPanelInfo.Panel, BorderLayoutManager.Position.North);
            layoutManager.AddControl(MoreDetailPanel, BorderLayoutManager.Position.Centre);
            // The control can shrink to the detail panel alone; the more-detail box is placed in
            // the centre and takes the space that is left.
            MinimumSize = DetailPanelInfo.Panel.Size;
            // Starts tall enough to show both parts in full.
            Height = DetailPanelInfo.Panel.Height + MoreDetailPanel.Height;
        }

        /// <summary>
        /// Gets the panel with the relationship's main details
        /// </summary>
        public IPanelInfo DetailPanelInfo { get; private set; }

        /// <summary>
        /// Gets the panel with the relationship's further details
        /// </summary>
        public IPanelInfo MoreDetailPanelInfo { get; private set; }

        /// <summary>
        /// Gets the control holding the relationship's further details
        /// </summary>
        public IControlHabanero MoreDetailPanel { get; private set; }

        /// <summary>
        /// Gets/sets the relationship shown; its related class is chosen from the classes of its owner's solution
        /// </summary>
        public IBusinessObject BusinessObject
        {
            get { return DetailPanelInfo.BusinessObject; }
            set
            {
                // The value must be a DMRelationship or null; any other type throws
                // InvalidCastException.
                var relationship = (DMRelationship) value;
                var ownerClass = relationship == null ? null : (DMClass) relationship.OwnerClass;
                IDMSolution solution = ownerClass == null ? null : ownerClass.Solution;
                // A null relationship, or one with no owner class or no solution, keeps the
                // previous list of classes; the list is reset only for a different solution
                // instance.
                if (solution != null && !ReferenceEquals(solution, _solution))
                {
                    _solution = solution;
                    // The default form must have the field "ReverseRelationship.ClassDM", and its
                    // mapper must be a RelationshipComboBoxMapper, or this cast or lookup fails.
                    var relatedClassMapper = (RelationshipComboBoxMapper) DetailPanelInfo.FieldInfos["ReverseRelationship.ClassDM"].ControlMapper;
                    relatedClassMapper.BusinessObjectCollection = _solution.AllClasses;
                }
                // The list of classes is set before the relationship is bound, so the combo
                // already holds them when the relationship's values are shown.
                DetailPanelInfo.BusinessObject = value;
                MoreDetailPanelInfo.BusinessObject = value;
            }
        }

        /// <summary>
        /// Applies the values shown to the relationship, which shows the errors of the fields
        /// </summary>
        public void DisplayErrors()
        {
            try
            {
                // An invalid value makes applying throw; the exception is reported to the user and
                // not rethrown.
                ApplyChangesToBusinessObject();
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        /// <summary>
        /// Clears the errors that are displayed
        /// </summary>
        public void ClearErrors()
        {
            // Clears the error markers of both panels.
            DetailPanelInfo.ClearErrorProviders();
            MoreDetailPanelInfo.ClearErrorProviders();
        }

        /// <summary>
        /// Applies the values shown to the relationship
        /// </summary>
        public void ApplyChangesToBusinessObject()
        {
            // The main panel is applied first; if it throws, the more-detail panel is not applied.
            DetailPanelInfo.ApplyChangesToBusinessObject();
            MoreDetailPanelInfo.ApplyChangesToBusinessObject();
        }
    }
}
