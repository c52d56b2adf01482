/*
 * Shows the parameters of one property rule in an editable grid whose row adding, row deleting and
 * button bar are all switched off, so rows can only be edited in place. Setting PropertyRule,
 * directly or through BusinessObject, binds the rule's PropRuleParameters to the grid and enables
 * the control. A null rule binds an empty collection and disables the control.
 */
using System;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Control for displaying and editing class details
    /// </summary>
    public class DMPropRuleParameterControl : UserControlWin, IFormControl, IBusinessObjectControl
    {
        private DMPropRule _propertyRule;

        private readonly IEditableGridControl _selectorControl;

        public DMPropRuleParameterControl(IControlFactory controlFactory)
        {
            if (controlFactory == null) throw new ArgumentNullException("controlFactory");
            _selectorControl = controlFactory.CreateEditableGridControl();
            _selectorControl.Grid.AllowUserToAddRows = false;
            _selectorControl.Grid.AllowUserToDeleteRows = false;
            _selectorControl.Buttons.Visible = false;
            BorderLayoutManager borderLayoutManager = controlFactory.CreateBorderLayoutManager(this);
            borderLayoutManager.AddControl(_selectorControl, BorderLayoutManager.Position.North);
            // Stays disabled until PropertyRule receives a non-null rule.
            this.Enabled = false;
            _selectorControl.AutoSelectFirstItem = false;
        }

        public DMPropRule PropertyRule
        {
            get { return _propertyRule; }
            set
            {
                _propertyRule = value;
                if (_propertyRule == null)
                {
                    // A null rule still rebinds the grid, to a new empty collection, so the rows
                    // of the previous rule are not left on screen.
                    SelectorControl.BusinessObjectCollection = new BusinessObjectCollection<DMPropRuleParameter>();
                    _selectorControl.Grid.AllowUserToAddRows = false;
                    this.Enabled = false;
                    return;
                }
                this.Enabled = true;
                var propRuleParameters = _propertyRule.PropRuleParameters;
                SelectorControl.BusinessObjectCollection = propRuleParameters;
                // Adding rows is switched off again after every binding, in both branches,
                // matching the constructor's setting.
                _selectorControl.Grid.AllowUserToAddRows = false;
            }
        }

        public BusinessObjectCollection<DMPropRuleParameter> PropRuleParameters
        {
            get { return (BusinessObjectCollection<DMPropRuleParameter>) SelectorControl.BusinessObjectCollection; }
        }

        public void SetForm(IFormHabanero form)
        {
        }

        public IBusinessObject BusinessObject
        {
            get { return PropertyRule; }
            // The cast throws InvalidCastException for any object that is not a DMPropRule; null
            // passes through and disables the control.
            set { PropertyRule = (DMPropRule) value; }
        }

        public IBOColSelectorControl SelectorControl
        {
            get { return _selectorControl; }
        }
    }
}
