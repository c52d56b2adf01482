using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.Base;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIView: a named user interface definition of a <see cref="DMClass"/>,
    /// made of a form (<see cref="UIFormInfo"/>) and a grid (<see cref="UIGridInfo"/>).
    /// </summary>
    [Serializable]
    public class UIView : BusinessObject, IModelElement, IUIDef
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIView() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIView(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIView(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Returns the view name, or -unnamed View-
        /// </summary>
        public override string ToString()
        {
            // A null name and an empty name both give the placeholder, so the display text is
            // never empty.
            return string.IsNullOrEmpty(ViewName) ? "-unnamed View-" : ViewName;
        }

        /// <summary>
        /// The parent is the owning class, read through Class. Setting it always throws.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return Class; }
            set { throw new HabaneroDeveloperException("Set the parent of the UIView by setting the related Class object", ""); }
        }

        public virtual string ViewName
        {
            get { return (string) GetPropertyValue("ViewName"); }
            set { SetPropertyValue("ViewName", value); }
        }

        /// <summary>
        /// Read-only here, so a view is moved between classes only through the relationship.
        /// </summary>
        public virtual DMClass Class
        {
            get { return Relationships.GetRelatedObject<DMClass>("Class"); }
        }

        public virtual UIFormInfo UIFormInfo
        {
            get { return Relationships.GetRelatedObject<UIFormInfo>("UIFormInfo"); }
            set { Relationships.SetRelatedObject("UIFormInfo", value); }
        }

        public virtual UIGridInfo UIGridInfo
        {
            get { return Relationships.GetRelatedObject<UIGridInfo>("UIGridInfo"); }
            set { Relationships.SetRelatedObject("UIGridInfo", value); }
        }

        /// <summary>
        /// IUIDef maps onto ViewName, UIFormInfo and UIGridInfo, so any of them can be null when
        /// unset.
        /// </summary>
        string IUIDef.Name { get { return ViewName; } }
        IUIForm IUIDef.UIForm { get { return UIFormInfo; } }
        IUIGrid IUIDef.UIGrid { get { return UIGridInfo; } }
    }
}
