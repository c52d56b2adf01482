using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIColumnLayout: a column of fields on a <see cref="UITab"/>.
    /// </summary>
    [Serializable]
    public class UIColumnLayout : BusinessObject, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIColumnLayout() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIColumnLayout(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIColumnLayout(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public virtual BusinessObjectCollection<UIField> UIFields
        {
            get { return Relationships.GetRelatedCollection<UIField>("UIFields"); }
        }

        public virtual int? Width
        {
            get { return (int?) GetPropertyValue("Width"); }
            set { SetPropertyValue("Width", value); }
        }

        IModelElement IModelElement.Parent
        {
            // The cast throws if the related UITab is not an IModelElement. With no tab linked,
            // Parent is null.
            get { return (IModelElement) Relationships.GetRelatedObject("UITab"); }
            // Setting Parent always throws; the parent changes only through the UITab
            // relationship.
            set { throw new HabaneroDeveloperException("Set the parent of the UIColumnLayout by setting the related UITab", ""); }
        }
    }
}
