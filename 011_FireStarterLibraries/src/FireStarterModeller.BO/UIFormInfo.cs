using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIFormInfo: the form of a <see cref="UIView"/>, made of tabs.
    /// </summary>
    [Serializable]
    public class UIFormInfo : BusinessObject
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

        public virtual BusinessObjectCollection<UITab> UITabs
        {
            get { return Relationships.GetRelatedCollection<UITab>("UITabs"); }
        }
    }
}
