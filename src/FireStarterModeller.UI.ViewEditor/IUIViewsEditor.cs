/*
 * Declares two editor controls for UI views: one is handed a DMClass to edit, the other a UIView
 * collection, and it exposes an apply-changes button.
 */
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.BO;
using Habanero.Faces.Base;

namespace FireStarterModeller.UI.ViewEditor
{
    public interface IUIViewsEditor : IControlHabanero
    {
        void EditUIViews(DMClass dmClass);
    }

    public interface IUIViewsEditorControl : IControlHabanero
    {
        void EditUIViews(BusinessObjectCollection<UIView> uiViews);

        IButton ApplyChangesButton { get; }
    }
}
