/*
 * A Windows Forms control that picks a class's super class from a combo box and edits the
 * resulting inheritance relationship in a panel built from that relationship's "default" UI form.
 * Setting SubClass refills the combo with the solution's classes, leaving out the class itself and
 * its descendants. It then selects the current super class, binds the panel and enables the
 * control. Picking a class in the combo creates, restores or re-points the class's inheritance
 * relationship, and picking the blank entry marks it for delete. Errors from those edits go to the
 * global UI exception notifier.
 */
using System;
using System.Collections.Generic;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// Control for choosing the super class of a class: choosing one gives the class an inheritance relationship to it
    /// (whose inheritance type and discriminator are edited below), choosing none marks that relationship for delete.
    /// </summary>
    public class SuperClassControl : UserControlWin
    {
        private readonly IComboBox _superClassComboBox;
        private DMClass _subClass;
        /// <summary>
        /// True while SubClass rebuilds the combo, so the SelectedIndexChanged events raised by
        /// Clear, Add and setting SelectedItem are ignored by SuperClassSelected.
        /// </summary>
        private bool _loading;

        /// <summary>
        /// Constructor to initialise the control with a factory used for generating controls
        /// </summary>
        /// <param name="controlFactory">The control factory</param>
        public SuperClassControl(IControlFactory controlFactory)
        {
            ILabel label = controlFactory.CreateLabel("Super Class");
            _superClassComboBox = controlFactory.CreateComboBox();
            _superClassComboBox.SelectedIndexChanged += (sender, e) => SuperClassSelected();
            InheritancePanelInfo = new PanelBuilder(controlFactory)
                .BuildPanelForForm(ClassDef.Get<DMInheritanceRelationship>().UIDefCol["default"].UIForm);
            label.Top = 8;
            label.Left = 5;
            _superClassComboBox.Top = 5;
            _superClassComboBox.Left = 145;
            // The combo starts at 145 and stops 10 short of the panel's right edge, e.g. a
            // 400-wide panel gives a 245-wide combo.
            _superClassComboBox.Width = InheritancePanelInfo.Panel.Width - 155;
            InheritancePanelInfo.Panel.Top = 32;
            Controls.Add((System.Windows.Forms.Control) label);
            Controls.Add((System.Windows.Forms.Control) _superClassComboBox);
            Controls.Add((System.Windows.Forms.Control) InheritancePanelInfo.Panel);
            Size = new System.Drawing.Size(InheritancePanelInfo.Panel.Width, InheritancePanelInfo.Panel.Top + InheritancePanelInfo.Panel.Height);
            // Stays disabled until SubClass is set to a class.
            Enabled = false;
        }

        /// <summary>
        /// Gets the combo box listing the classes that can be the super class
        /// </summary>
        public IComboBox SuperClassComboBox
        {
            get { return _superClassComboBox; }
        }

        /// <summary>
        /// Gets the panel that edits the inheritance relationship of the class
        /// </summary>
        public IPanelInfo InheritancePanelInfo { get; private set; }

        /// <summary>
        /// Gets or sets the class whose super class is chosen
        /// </summary>
        public DMClass SubClass
        {
            get { return _subClass; }
            set
            {
                _subClass = value;
                _loading = true;
                try
                {
                    _superClassComboBox.Items.Clear();
                    // The blank first item means "no super class"; choosing it makes
                    // SuperClassSelected mark the relationship for delete.
                    _superClassComboBox.Items.Add("");
                    if (_subClass != null && _subClass.Solution != null)
                    {
                        // Leaving out the class and its descendants keeps the user from picking a
                        // super class that would make the class its own ancestor.
                        List<DMClass> subClasses = GetSelfAndSubClasses(_subClass);
                        foreach (DMClass dmClass in _subClass.Solution.AllClasses)
                        {
                            if (!subClasses.Contains(dmClass)) _superClassComboBox.Items.Add(dmClass);
                        }
                    }
                    DMClass superClass = _subClass == null ? null : _subClass.SuperClass;
                    // The current super class is added even when the filter left it out, so it can
                    // still be shown as selected.
                    if (superClass != null && !_superClassComboBox.Items.Contains(superClass)) _superClassComboBox.Items.Add(superClass);
                    _superClassComboBox.SelectedItem = superClass ?? (object) "";
                }
                finally
                {
                    _loading = false;
                }
                // Bound only after _loading is cleared; null when the class has no inheritance
                // relationship.
                InheritancePanelInfo.BusinessObject = _subClass == null ? null : _subClass.InheritanceSuperClassRelationship;
                Enabled = _subClass != null;
            }
        }

        private static List<DMClass> GetSelfAndSubClasses(DMClass dmClass)
        {
            var classes = new List<DMClass> {dmClass};
            // The list grows while it is walked, so each added subclass is visited in turn. For A
            // with subclass B and B with subclass C, the result is [A, B, C]. The Contains check
            // adds no class twice, so a cycle cannot loop forever.
            for (int i = 0; i < classes.Count; i++)
            {
                foreach (DMInheritanceRelationship subClassRelationship in classes[i].SubClassRelationships)
                {
                    DMClass subClass = subClassRelationship.SubClass;
                    if (subClass != null && !classes.Contains(subClass)) classes.Add(subClass);
                }
            }
            return classes;
        }

        private void SuperClassSelected()
        {
            if (_loading || _subClass == null) return;
            try
            {
                var superClass = _superClassComboBox.SelectedItem as DMClass;
                DMInheritanceRelationship inheritanceRelationship = _subClass.InheritanceSuperClassRelationship;
                if (superClass == null)
                {
                    // The relationship is only marked for delete, and the panel is unbound from
                    // it.
                    if (inheritanceRelationship != null) inheritanceRelationship.MarkForDelete();
                    inheritanceRelationship = null;
                }
                else
                {
                    if (inheritanceRelationship == null)
                    {
                        inheritanceRelationship = new DMInheritanceRelationship();
                        inheritanceRelationship.SubClass = _subClass;
                    }
                    else if (inheritanceRelationship.Status.IsDeleted)
                    {
                        // If the blank entry was chosen earlier, the relationship is marked for
                        // delete; CancelEdits undoes that, so the relationship is reused instead
                        // of a second one being created.
                        inheritanceRelationship.CancelEdits();
                    }
                    inheritanceRelationship.SuperClass = superClass;
                }
                InheritancePanelInfo.BusinessObject = inheritanceRelationship;
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }
    }
}
