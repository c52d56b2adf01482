using Habanero.Faces.Base;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// A selector of the children of a parent business object: its <see cref="IBusinessObjectControl.BusinessObject"/>
    /// is the parent, and it selects one of the parent's children (e.g. a class's relationships).
    /// </summary>
    public interface IBOParentChildrenSelector : IBOColSelectorControl, IBusinessObjectControl
    {
    }
}
