using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIParameter: a name/value parameter of a grid column or grid filter property.
    /// </summary>
    [Serializable]
    public class UIParameter : BusinessObject, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIParameter() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIParameter(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIParameter(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public virtual string Name
        {
            get { return (string) GetPropertyValue("Name"); }
            set { SetPropertyValue("Name", value); }
        }

        public virtual string Value
        {
            get { return (string) GetPropertyValue("Value"); }
            set { SetPropertyValue("Value", value); }
        }

        IModelElement IModelElement.Parent
        {
            // A parameter belongs to a grid column or to a filter property. The column is tried
            // first, and the filter property only when there is no column. The result is null when
            // neither is set.
            get { return (IModelElement) Relationships.GetRelatedObject("UIGridColumnInfo") ?? (IModelElement) Relationships.GetRelatedObject("UIGridFilterProp"); }
            // Setting it always throws; ownership changes only by adding the parameter to an
            // owner's collection.
            set { throw new HabaneroDeveloperException("Set the parent of the UIParameter by adding it to the parameters of a grid column or filter property", ""); }
        }
    }
}
