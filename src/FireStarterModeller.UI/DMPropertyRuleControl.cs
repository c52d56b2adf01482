/*
 * Wraps a DMPropRuleParameterControl and feeds it the default rule of the property it is given, so
 * choosing a property shows that rule's parameters. A null property clears the inner control and
 * disables both controls.
 */
using System;
using Habanero.Base;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;

namespace FireStarterModeller.UI
{

    /// <summary>
    /// Control for displaying and editing class details
    /// </summary>
    public class DMPropRuleControl : UserControlWin, IFormControl, IBusinessObjectControl
    {
        private DMProperty _dmProperty;
        private readonly DMPropRuleParameterControl _dmPropRuleParameterControl;

        public IBusinessObjectControl PropRuleParameterControl
        {
            get { return _dmPropRuleParameterControl; }
        }

        public DMPropRuleControl(IControlFactory controlFactory)
        {
            if (controlFactory == null) throw new ArgumentNullException("controlFactory");
            _dmPropRuleParameterControl = new DMPropRuleParameterControl(controlFactory);
            var borderLayoutManager = controlFactory.CreateBorderLayoutManager(this);
            borderLayoutManager.AddControl(_dmPropRuleParameterControl, BorderLayoutManager.Position.North);
            this.Enabled = false;
        }

        public virtual DMProperty Property
        {
            get { return _dmProperty; }
            set
            {
                // The inner control is updated before Enabled changes. For null it receives null,
                // which empties and disables it. For a property it receives DefaultPropRule. If
                // DefaultPropRule is null, the inner control falls into its own empty, disabled
                // state while this outer control is enabled.
                _dmProperty = value;
                if (_dmProperty == null)
                {
                    _dmPropRuleParameterControl.BusinessObject = null;
                    this.Enabled = false;
                    return;
                }
                _dmPropRuleParameterControl.BusinessObject = _dmProperty.DefaultPropRule;
                this.Enabled = true;
            }
        }

        public void SetForm(IFormHabanero form)
        {
        }

        public IBusinessObject BusinessObject
        {
            get { return Property; }
            // The cast fails for any object that is not a DMProperty; null clears the control.
            set { Property = (DMProperty) value; }
        }
    }
}
