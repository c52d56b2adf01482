using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIColumnLayout: a column of fields on a <see cref="UITab"/>.
    /// </summary>
    [Serializable]
    public class UIColumnLayout : BusinessObject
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
    }
}
