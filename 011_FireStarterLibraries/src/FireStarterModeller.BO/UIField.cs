using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIField: a field (a property shown in a control) of a <see cref="UIColumnLayout"/> of a form.
    /// </summary>
    [Serializable]
    public class UIField : BusinessObject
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
    }
}
