using Habanero.Faces.Base;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// A manager that builds and looks after a control
    /// </summary>
    public interface IControlManager
    {
        /// <summary>
        /// Returns the control
        /// </summary>
        IControlHabanero Control { get; }
    }
}
