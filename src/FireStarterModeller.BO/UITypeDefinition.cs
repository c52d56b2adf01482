using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UITypeDefinition: a type (type and assembly name) that a solution offers for grid filter controls.
    /// </summary>
    [Serializable]
    public class UITypeDefinition : BusinessObject
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UITypeDefinition() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UITypeDefinition(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UITypeDefinition(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
