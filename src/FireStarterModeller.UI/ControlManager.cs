using Habanero.Faces.Base;

namespace FireStarterModeller.UI
{
    /// <summary>
    /// A base class for the control manager implementations. This is an abstract
    /// base class
    /// </summary>
    public abstract class ControlManager : IControlManager
    {
        protected readonly IControlHabanero _control;
        protected readonly IControlFactory _controlFactory;

        /// <summary>
        /// Constructor that takes a control factory
        /// </summary>
        /// <param name="controlFactory">The control factory to use</param>
        protected ControlManager(IControlFactory controlFactory)
        {
            _controlFactory = controlFactory;
            // The user control is named after the concrete subclass's type name, so each derived
            // manager gets its own control name.
            _control = _controlFactory.CreateUserControl(this.GetType().Name);
            // This virtual call runs before the derived constructor body, so derived fields set
            // there are still unassigned; only _control and _controlFactory are ready.
            InitialiseControl();
        }

        /// <summary>
        /// Returns the control
        /// </summary>
        public IControlHabanero Control
        { 
            get { return _control; }
        }

        /// <summary>
        /// Initialises the main control
        /// </summary>
        protected abstract void InitialiseControl();
    }
}
