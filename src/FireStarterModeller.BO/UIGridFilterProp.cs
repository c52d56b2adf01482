using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIGridFilterProp: a property that a <see cref="UIGridFilter"/> filters on.
    /// </summary>
    [Serializable]
    public class UIGridFilterProp : BusinessObject, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIGridFilterProp() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIGridFilterProp(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIGridFilterProp(SerializationInfo info, StreamingContext context) : base(info, context) { }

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
        /// The operator is stored as text and is not checked here.
        /// </summary>
        public virtual string FilterClauseOp
        {
            get { return (string) GetPropertyValue("FilterClauseOp"); }
            set { SetPropertyValue("FilterClauseOp", value); }
        }

        /// <summary>
        /// The same UIParameter class used by grid columns.
        /// </summary>
        public virtual BusinessObjectCollection<UIParameter> UIParameters
        {
            get { return Relationships.GetRelatedCollection<UIParameter>("UIParameters"); }
        }

        /// <summary>
        /// Read from the UIGridFilter relationship. Setting it always throws, so ownership changes
        /// only through that relationship.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return (IModelElement) Relationships.GetRelatedObject("UIGridFilter"); }
            set { throw new HabaneroDeveloperException("Set the parent of the UIGridFilterProp by setting the related UIGridFilter", ""); }
        }
    }
}
