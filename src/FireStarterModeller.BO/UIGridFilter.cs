using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIGridFilter: the filter of a <see cref="UIGridInfo"/>, made of filter properties.
    /// </summary>
    [Serializable]
    public class UIGridFilter : BusinessObject, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIGridFilter() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIGridFilter(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIGridFilter(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The properties this filter uses, fetched from the "UIGridFilterProps" relationship.
        /// </summary>
        public virtual BusinessObjectCollection<UIGridFilterProp> UIGridFilterProps
        {
            get { return Relationships.GetRelatedCollection<UIGridFilterProp>("UIGridFilterProps"); }
        }

        /// <summary>
        /// Free text; the mode is not checked here.
        /// </summary>
        public virtual string FilterMode
        {
            get { return (string) GetPropertyValue("FilterMode"); }
            set { SetPropertyValue("FilterMode", value); }
        }

        /// <summary>
        /// Read from the UIGridInfo relationship. Setting it always throws; set the related grid
        /// instead.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return (IModelElement) Relationships.GetRelatedObject("UIGridInfo"); }
            set { throw new HabaneroDeveloperException("Set the parent of the UIGridFilter by setting the related UIGridInfo", ""); }
        }
    }
}
