/*
 * Lays out a relationship selector on the east side and a relationship editor at the top, linked
 * through a BOSelectorAndEditorManager. Setting Class gives the class to the selector and enables
 * the panel only while a class is set.
 */
using Habanero.Base;
using Habanero.Faces.Win;
using System.Drawing;
using Habanero.Faces.Base;
namespace FireStarterModeller.UI
{
    public class DMRelationshipsControl : PanelWin, IFormControl
    {
        private FireStarterModeller.BO.DMClass _dmClass;
        private readonly DMRelationshipSelectorControl _relationshipSelector;
        private readonly DMRelationshipEditorControl _relationshipEditorControl;

        public DMRelationshipsControl(IControlFactory controlFactory)
        {
            _relationshipSelector = 
                new DMRelationshipSelectorControl(controlFactory) { Width = 400 };
            _relationshipEditorControl = new DMRelationshipEditorControl(controlFactory);
            BorderLayoutManager borderLayoutMgr = controlFactory.CreateBorderLayoutManager(this);
            borderLayoutMgr.AddControl(RelationshipSelector, BorderLayoutManager.Position.East, true);
            borderLayoutMgr.AddControl(RelationshipEditorControl, BorderLayoutManager.Position.North);
            // The manager is not kept in a field. This class never assigns the editor's
            // BusinessObject itself, so what the editor shows comes through this link.
            new BOSelectorAndEditorManager(_relationshipSelector, _relationshipEditorControl);
            UpdateState();
            // The height follows the editor's minimum height, then Size keeps that height and sets
            // the width to 760.
            this.Height = RelationshipEditorControl.MinimumSize.Height;
            this.Size = new Size(760, this.Height);
        }

        public FireStarterModeller.BO.DMClass Class
        {
            get { return _dmClass; }
            set
            {
                _dmClass = value;
                // The selector receives the class before UpdateState runs; a null class also goes
                // to the selector as null and leaves the panel disabled.
                RelationshipSelector.BusinessObject = value;
                UpdateState();
            }
        }

        public IBOParentChildrenSelector RelationshipSelector
        {
            get { return _relationshipSelector; }
        }

        public IBusinessObjectControl RelationshipEditorControl
        {
            get { return _relationshipEditorControl; }
        }

        private void UpdateState()
        {
            this.Enabled = _dmClass != null;
        }
        #region IFormControl Members

        public void SetForm(IFormHabanero form)
        {
            
        }

        #endregion

        
    }
}
