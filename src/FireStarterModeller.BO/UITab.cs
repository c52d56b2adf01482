using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UITab: a tab of a <see cref="UIFormInfo"/>, made of column layouts.
    /// </summary>
    [Serializable]
    public class UITab : BusinessObject, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UITab() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UITab(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UITab(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Fetched from the "UIColumnLayouts" relationship on each call.
        /// </summary>
        public virtual BusinessObjectCollection<UIColumnLayout> UIColumnLayouts
        {
            get { return Relationships.GetRelatedCollection<UIColumnLayout>("UIColumnLayouts"); }
        }

        public virtual string Name
        {
            get { return (string) GetPropertyValue("Name"); }
            set { SetPropertyValue("Name", value); }
        }

        /// <summary>
        /// Read from the UIFormInfo relationship. Setting it always throws; set the related form
        /// instead.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return (IModelElement) Relationships.GetRelatedObject("UIFormInfo"); }
            set { throw new HabaneroDeveloperException("Set the parent of the UITab by setting the related UIFormInfo", ""); }
        }
    }
}
