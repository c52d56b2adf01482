using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIField: a field (a property shown in a control) of a <see cref="UIColumnLayout"/> of a form.
    /// </summary>
    [Serializable]
    public class UIField : BusinessObject, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIField() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIField(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIField(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Stored under "PropertyName" in the class def; renaming the string breaks the mapping.
        /// </summary>
        public virtual string PropertyName
        {
            get { return (string) GetPropertyValue("PropertyName"); }
            set { SetPropertyValue("PropertyName", value); }
        }

        public virtual string LabelText
        {
            get { return (string) GetPropertyValue("LabelText"); }
            set { SetPropertyValue("LabelText", value); }
        }

        /// <summary>
        /// Nullable; null means not set, as distinct from false.
        /// </summary>
        public virtual bool? Editable
        {
            get { return (bool?) GetPropertyValue("Editable"); }
            set { SetPropertyValue("Editable", value); }
        }

        /// <summary>
        /// Nullable; null leaves the compulsory marker unset.
        /// </summary>
        public virtual bool? ShowAsCompulsory
        {
            get { return (bool?) GetPropertyValue("ShowAsCompulsory"); }
            set { SetPropertyValue("ShowAsCompulsory", value); }
        }

        public virtual string ToolTipText
        {
            get { return (string) GetPropertyValue("ToolTipText"); }
            set { SetPropertyValue("ToolTipText", value); }
        }

        /// <summary>
        /// Read from the UIColumnLayout relationship. Setting it always throws, so ownership
        /// changes only through that relationship.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return (IModelElement) Relationships.GetRelatedObject("UIColumnLayout"); }
            set { throw new HabaneroDeveloperException("Set the parent of the UIField by setting the related UIColumnLayout", ""); }
        }
    }
}
