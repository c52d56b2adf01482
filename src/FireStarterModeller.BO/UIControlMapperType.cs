using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIControlMapperType: a control mapper type (type and assembly name) that a solution offers for form fields.
    /// </summary>
    [Serializable]
    public class UIControlMapperType : BusinessObject
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIControlMapperType() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIControlMapperType(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIControlMapperType(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
