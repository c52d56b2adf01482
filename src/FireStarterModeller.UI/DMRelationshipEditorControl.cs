/*
 * Stacks two editors for one relationship: a DMRelationshipPanelInfoControl in the centre for its
 * details and a DMRelatedPropertiesControl at the top for its property pairs. Assigning
 * BusinessObject passes the same relationship to both, first making sure it has a sort order.
 * Displaying errors, clearing errors and applying changes go to the details panel only.
 */
using System;
using Habanero.Base;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;
using FireStarterModeller.UI.Relationship;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Control for displaying and editing class details
    /// </summary>
    public class DMRelationshipEditorControl : UserControlWin, IBOEditorControl
    {
        private readonly IControlFactory _controlFactory;
        private DMRelationshipPanelInfoControl _relationshipPanelInfo;
        private DMRelatedPropertiesControl _relationshipPropertiesControl;

        public IControlFactory ControlFactory
        {
            get { return _controlFactory; }
        }

        public DMRelationshipEditorControl(IControlFactory controlFactory)
        {
            if (controlFactory == null) throw new ArgumentNullException("controlFactory");
            _controlFactory = controlFactory;
            // InitialiseControl must run first because it creates both child controls. The minimum
            // size set after it replaces the one computed there with a fixed 400 by 440.
            InitialiseControl();
            this.MinimumSize = new System.Drawing.Size(400, 440);
        }

        public IBusinessObjectControl RelationshipPropertiesControl
        {
            get { return _relationshipPropertiesControl; }
        }

        public IBusinessObject BusinessObject
        {
            get { return _relationshipPanelInfo.BusinessObject; }
            set
            {
                // Assigning the object already shown returns at once, so the children are not
                // rebound.
                if (_relationshipPanelInfo.BusinessObject == value) return;
                _relationshipPanelInfo.BusinessObject = value;
                // The cast throws for any object that is not a DMRelationship, and by then the
                // panel info already holds the value.
                var relationship = (DMRelationship) value;
                if (relationship != null)
                {
                    // A relationship without a sort order gets a new DMSortOrder before the
                    // properties control receives it.
                    if (relationship.DMSortOrder == null)
                    {
                        relationship.DMSortOrder = new DMSortOrder();
                    }
                }
                _relationshipPropertiesControl.BusinessObject = value;
            }
        }

        private void InitialiseControl()
        {
            _relationshipPanelInfo = new DMRelationshipPanelInfoControl(_controlFactory);
            _relationshipPropertiesControl = new DMRelatedPropertiesControl(_controlFactory);
            BorderLayoutManager borderLayoutManager = _controlFactory.CreateBorderLayoutManager(this);
            borderLayoutManager.AddControl(RelationshipPanelInfo, BorderLayoutManager.Position.Centre);
            borderLayoutManager.AddControl(_relationshipPropertiesControl, BorderLayoutManager.Position.North);
            // The width comes from the details panel. The height adds the minimum heights of the
            // details panel, its MoreDetailPanel and the properties control.
            this.MinimumSize = new System.Drawing.Size(
                    RelationshipPanelInfo.MinimumSize.Width,
                    RelationshipPanelInfo.MinimumSize.Height +
                    RelationshipPanelInfo.MoreDetailPanel.MinimumSize.Height +
                    _relationshipPropertiesControl.MinimumSize.Height
                    );
            Width = 329;
            
        }

        public void DisplayErrors()
        {
            _relationshipPanelInfo.DisplayErrors();
        }

        public void ClearErrors()
        {
            _relationshipPanelInfo.ClearErrors();
        }

        /// <summary>
        /// Edits in the relationship-properties grid are not part of this call.
        /// </summary>
        public void ApplyChangesToBusinessObject()
        {
            RelationshipPanelInfo.ApplyChangesToBusinessObject();
        }

        public bool HasErrors
        {
            get { throw new NotImplementedException(); }
        }

        public bool HasWarning
        {
            get { throw new NotImplementedException(); }
        }

        public Habanero.Faces.Base.ErrorList Errors
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsDirty
        {
            get { throw new NotImplementedException(); }
        }

        public Habanero.Faces.Base.ErrorList Warnings
        {
            get { throw new NotImplementedException(); }
        }

        public DMRelationshipPanelInfoControl RelationshipPanelInfo
        {
            get { return _relationshipPanelInfo; }
        }
       
       
    }
}
