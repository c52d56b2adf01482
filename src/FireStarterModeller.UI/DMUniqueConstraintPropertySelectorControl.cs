using System;
using Habanero.Base;
using System.Collections.Generic;
using System.Windows.Forms;
using Habanero.BO;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using FireStarterModeller.BO;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// This class is used as a multi selector for properties assigned to a
    /// <see cref="DMClass"/>'s <see cref="DMUniqueConstraint"/>
    /// </summary>
    public class DMUniqueConstraintPropertySelectorControl: UserControlWin, IBOEditorControl
    {
        private DMUniqueConstraint _dmUniqueConstraint;
        private readonly IMultiSelector<DMProperty> _multiSelector;
        private BusinessObjectCollection<DMProperty> _dmProperties;
        private readonly IButtonGroupControl _buttonGroupControl;

        /// <summary>
        /// Event to handle the <see cref="DMUniqueConstraintPropertySelectorControl"/>'s saving
        /// </summary>
        public EventHandler SaveClicked;
        /// <summary>
        /// Event to handle the <see cref="DMUniqueConstraintPropertySelectorControl"/>'s closing
        /// </summary>
        public EventHandler CloseClicked;
        /// <summary>
        /// The constraint's property links, loaded by LoadMultiselector. Save and Cancel act on
        /// this collection, so a constraint with a class must be set first.
        /// </summary>
        private BusinessObjectCollection<DMUniqueConstraintProperty> _uniqueConstraintProperties;

        /// <summary>
        /// Returns the <see cref="IButtonGroupControl"/> that manages the buttons for this control
        /// </summary>
        public IButtonGroupControl ButtonGroupControl
        {
            get { return _buttonGroupControl; }
        }

        ///<summary>
        /// Constructor to initialise a new <see cref="DMUniqueConstraintPropertySelectorControl"/>.  
        /// Sets up the layout and event handling for this control.
        ///</summary>
        ///<exception cref="ArgumentNullException"></exception>
        public DMUniqueConstraintPropertySelectorControl(IControlFactory controlFactory)
        {
            if (controlFactory == null) throw new ArgumentNullException("controlFactory");
            _multiSelector = controlFactory.CreateMultiSelector<DMProperty>();
            _buttonGroupControl = controlFactory.CreateButtonGroupControl();
            _buttonGroupControl.AddButton("Close",Close_ClickHandler);
            _buttonGroupControl.AddButton("Cancel",CancelButton_ClickHandler);
            _buttonGroupControl.AddButton("Save", SaveButton_ClickHandler);
            BorderLayoutManager layoutManager = controlFactory.CreateBorderLayoutManager(this);
            layoutManager.AddControl(MultiSelector, BorderLayoutManager.Position.Centre);
            layoutManager.AddControl(_buttonGroupControl, BorderLayoutManager.Position.South);
            MultiSelectorModel<DMProperty> model = _multiSelector.Model;
            // Selecting or deselecting a property changes the constraint's links at once. Nothing
            // reaches the database until Save.
            model.Selected += MultiSelectorSelected;
            model.Deselected += MultiSelectorDeselected;
            this.MinimumSize = new System.Drawing.Size(600, 250);
        }

        private void Close_ClickHandler(object sender, EventArgs e)
        {
            // Close only raises CloseClicked. Unsaved selections stay in the collection.
            if (CloseClicked != null) CloseClicked(this, new EventArgs());
        }

        private void SaveButton_ClickHandler(object sender, EventArgs e)
        {
            try
            {
                // Saves links added by selecting and deletions marked by deselecting. SaveClicked
                // is raised only when saving succeeded.
                _uniqueConstraintProperties.SaveAll();
                if (SaveClicked != null) SaveClicked(this, new EventArgs());
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        private void CancelButton_ClickHandler(object sender, EventArgs e)
        {
            try
            {
                if (UniqueConstraint == null) return;
                // Links created since the last save are deleted and saved one at a time.
                List<DMUniqueConstraintProperty> createdBos = _uniqueConstraintProperties.CreatedBusinessObjects;
                int count = createdBos.Count;
                // Walks from the end so that the loop still works if saving removes an item from
                // this list.
                for (int i = count-1; i >= 0; i--)
                {
                    DMUniqueConstraintProperty uniqueConstraintProperty = createdBos[i];
                    uniqueConstraintProperty.MarkForDelete();
                    uniqueConstraintProperty.Save();
                }
                // After the new links are gone, CancelEdits undoes the remaining unsaved changes.
                _uniqueConstraintProperties.CancelEdits();
                // Reloaded so the selector matches the links as they stand after cancelling.
                LoadMultiselector();
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
            
        }
        
        private void MultiSelectorDeselected(object sender, MultiSelectorModel<DMProperty>.ModelEventArgs<DMProperty> e)
        {
            try
            {
                // Only the first link for the deselected property is marked for delete. The return
                // stops enumerating a collection that the marking has just changed.
                foreach (DMUniqueConstraintProperty uniqueConstraintProperty in _uniqueConstraintProperties)
                {
                    if (uniqueConstraintProperty.Property == e.Item)
                    {
                        _uniqueConstraintProperties.MarkForDelete(uniqueConstraintProperty);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        private void MultiSelectorSelected(object sender, MultiSelectorModel<DMProperty>.ModelEventArgs<DMProperty> e)
        {
            try
            {
                // Each selection adds a new unsaved link to the constraint's collection.
                DMUniqueConstraintProperty uniqueConstraintProperty = _uniqueConstraintProperties.CreateBusinessObject();
                uniqueConstraintProperty.Property = e.Item;
            }
            catch (Exception ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
            }
        }

        /// <summary>
        /// Handles the <see cref="DMUniqueConstraint"/> that is being edited in this control
        /// </summary>
        public DMUniqueConstraint UniqueConstraint
        {
            get { return _dmUniqueConstraint; }
            set
            {
                try
                {
                // Handlers are detached from the previous class's properties first, so that
                // class's changes stop reloading this selector.
                if (_dmProperties != null)
                {
                    _dmProperties.BusinessObjectAdded -= DMProperties_OnBusinessObjectAdded;
                    _dmProperties.BusinessObjectRemoved -= DMProperties_OnBusinessObjectRemoved;
                    _dmProperties.BusinessObjectPropertyUpdated -= _dmProperties_OnBusinessObjectPropertyUpdated;
                }
                _dmUniqueConstraint = value;
                // No constraint, or a constraint without a class, empties both lists of the
                // selector.
                if (_dmUniqueConstraint == null) ClearMultiselector();
                else if (UniqueConstraint.Class == null) ClearMultiselector();
                else
                {
                    _dmProperties = UniqueConstraint.Class.Properties;
                    SetupCollectionEvents();
                    LoadMultiselector();
                }
                }
                catch (Exception ex)
                {
                    GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                }
            }
        }

        private void LoadMultiselector()
        {
            // All options are set before the selected options, so every selected property is
            // already among the options.
            MultiSelector.AllOptions = _dmProperties;
            _uniqueConstraintProperties = UniqueConstraint.UniqueConstraintProperties;
            // The selection is built from the existing links, one property per link.
            BusinessObjectCollection<DMProperty> selected = new BusinessObjectCollection<DMProperty>();
            foreach (DMUniqueConstraintProperty uniqueConstraintProperty in _uniqueConstraintProperties)
            {
                selected.Add(uniqueConstraintProperty.Property);
            }
            MultiSelector.SelectedOptions = selected;
        }
        /// <summary>
        /// Handles the <see cref="IBusinessObjectCollection"/> events to update the mutliselector's selected options.
        /// </summary>
        private void SetupCollectionEvents()
        {
            _dmProperties.BusinessObjectAdded += DMProperties_OnBusinessObjectAdded;
            _dmProperties.BusinessObjectRemoved += DMProperties_OnBusinessObjectRemoved;
            _dmProperties.BusinessObjectPropertyUpdated += _dmProperties_OnBusinessObjectPropertyUpdated;
        }

        private void DMProperties_OnBusinessObjectAdded(object sender, BOEventArgs<DMProperty> e)
        {
            // A property already listed is skipped so it does not appear twice.
            if (MultiSelector.Model.AllOptions.Contains(e.BusinessObject)) return;
            MultiSelector.Model.AddOption(e.BusinessObject);
        }

        private void DMProperties_OnBusinessObjectRemoved(object sender, BOEventArgs<DMProperty> e)
        {
            MultiSelector.Model.RemoveOption(e.BusinessObject);
        }

        void _dmProperties_OnBusinessObjectPropertyUpdated(object sender, BOPropUpdatedEventArgs<DMProperty> e)
        {
            // Only a rename reloads the selector, so the shown names stay current. Other property
            // changes are ignored.
            if (e.Prop.PropertyName == "PropertyName")
            {
                LoadMultiselector();
            }
        }

        private void ClearMultiselector()
        {
            MultiSelector.SelectedOptions.Clear();
            MultiSelector.AllOptions.Clear();
        }

        /// <summary>
        /// Returns the multiselector used to manage <see cref="DMProperty"/>'s in this control
        /// </summary>
        public IMultiSelector<DMProperty> MultiSelector
        {
            get { return _multiSelector; }
        }

        /// <summary>
        /// Gets or sets the business object associated with this control.
        /// </summary>
        public IBusinessObject BusinessObject
        {
            get { return UniqueConstraint; }
            // Anything other than a DMUniqueConstraint or null fails the cast before the setter's
            // error handling.
            set { UniqueConstraint = (DMUniqueConstraint)value; }
        }

        /// <summary>
        /// Displays errors that the business object (if it implements IBusinessObject)
        /// may have, when the business object is part of a collection.
        /// This doesn't really make sense for this control.
        /// </summary>
        public void DisplayErrors()
        {
        }

        /// <summary>
        /// Clears any error and warning notifications from the notifier control/s.
        /// </summary>
        public void ClearErrors()
        {
        }

        /// <summary>
        /// Applies the changes so that the business object is up-to-date.
        /// </summary>
        public void ApplyChangesToBusinessObject()
        {
        }

        /// <summary>
        /// Returns true if the business object (if it implements IBusinessObject)
        /// has an error.
        /// </summary>
        public bool HasErrors
        {
            // This control keeps no error, warning or dirty state of its own, so these members
            // report nothing.
            get { return false; }
        }

        /// <summary>
        /// Returns true if the business object (if it implements IBusinessObject)
        /// has a warning.
        /// </summary>
        public bool HasWarning
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the list of errors.
        /// </summary>
        public ErrorList Errors
        {
            // Null rather than an empty list, so callers must allow for null.
            get { return null; }
        }

        /// <summary>
        /// Returns whether the control has been modified.
        /// </summary>
        public bool IsDirty
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the set of warnings.
        /// </summary>
        public ErrorList Warnings
        {
            get { return null; }
        }
    }
}
