using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIGridFilter: the filter of a <see cref="UIGridInfo"/>, made of filter properties.
    /// </summary>
    [Serializable]
    public class UIGridFilter : BusinessObject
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

        public virtual BusinessObjectCollection<UIGridFilterProp> UIGridFilterProps
        {
            get { return Relationships.GetRelatedCollection<UIGridFilterProp>("UIGridFilterProps"); }
        }
    }
}
