using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIFormInfo: the form of a <see cref="UIView"/>, made of tabs.
    /// </summary>
    [Serializable]
    public class UIFormInfo : BusinessObject, IUIForm, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIFormInfo() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIFormInfo(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIFormInfo(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Fetched from the "UITabs" relationship on each call.
        /// </summary>
        public virtual BusinessObjectCollection<UITab> UITabs
        {
            get { return Relationships.GetRelatedCollection<UITab>("UITabs"); }
        }

        public virtual string Title
        {
            get { return (string) GetPropertyValue("Title"); }
            set { SetPropertyValue("Title", value); }
        }

        /// <summary>
        /// Width and Height are nullable; null leaves the size unset.
        /// </summary>
        public virtual int? Width
        {
            get { return (int?) GetPropertyValue("Width"); }
            set { SetPropertyValue("Width", value); }
        }

        public virtual int? Height
        {
            get { return (int?) GetPropertyValue("Height"); }
            set { SetPropertyValue("Height", value); }
        }

        /// <summary>
        /// The count IUIForm reports is the number of tabs; it is zero for a form without tabs.
        /// </summary>
        int IUIForm.Count { get { return UITabs.Count; } }

        /// <summary>
        /// Read from the UIView relationship. Setting it always throws; set the related UIView
        /// instead.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return (IModelElement) Relationships.GetRelatedObject("UIView"); }
            set { throw new HabaneroDeveloperException("Set the parent of the UIFormInfo by setting the related UIView", ""); }
        }
    }
}
