using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIGridColumnInfo: a column (showing a property) of a <see cref="UIGridInfo"/>.
    /// </summary>
    [Serializable]
    public class UIGridColumnInfo : BusinessObject, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIGridColumnInfo() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIGridColumnInfo(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIGridColumnInfo(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Name of the shown property, stored under "PropertyName"; renaming the string breaks the
        /// mapping.
        /// </summary>
        public virtual string PropertyName
        {
            get { return (string) GetPropertyValue("PropertyName"); }
            set { SetPropertyValue("PropertyName", value); }
        }

        public virtual string Heading
        {
            get { return (string) GetPropertyValue("Heading"); }
            set { SetPropertyValue("Heading", value); }
        }

        /// <summary>
        /// Nullable; null leaves the width unset.
        /// </summary>
        public virtual int? Width
        {
            get { return (int?) GetPropertyValue("Width"); }
            set { SetPropertyValue("Width", value); }
        }

        public virtual bool? Editable
        {
            get { return (bool?) GetPropertyValue("Editable"); }
            set { SetPropertyValue("Editable", value); }
        }

        /// <summary>
        /// Free text; no value is checked here.
        /// </summary>
        public virtual string Alignment
        {
            get { return (string) GetPropertyValue("Alignment"); }
            set { SetPropertyValue("Alignment", value); }
        }

        /// <summary>
        /// Name/value parameters. UIParameter is shared with grid filter properties, and its Parent
        /// resolves either owner.
        /// </summary>
        public virtual BusinessObjectCollection<UIParameter> UIParameters
        {
            get { return Relationships.GetRelatedCollection<UIParameter>("UIParameters"); }
        }

        /// <summary>
        /// Read from the UIGridInfo relationship. Setting it always throws; set the related grid
        /// instead.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return (IModelElement) Relationships.GetRelatedObject("UIGridInfo"); }
            set { throw new HabaneroDeveloperException("Set the parent of the UIGridColumnInfo by setting the related UIGridInfo", ""); }
        }
    }
}
