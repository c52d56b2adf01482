using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIGridColumnControlType: a control type (type and assembly name) that a solution offers for grid columns.
    /// </summary>
    [Serializable]
    public class UIGridColumnControlType : BusinessObject
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIGridColumnControlType() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIGridColumnControlType(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIGridColumnControlType(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
