using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIGridColumnInfo: a column (showing a property) of a <see cref="UIGridInfo"/>.
    /// </summary>
    [Serializable]
    public class UIGridColumnInfo : BusinessObject
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIGridColumnInfo() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIGridColumnInfo(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIGridColumnInfo(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public virtual string PropertyName
        {
            get { return (string) GetPropertyValue("PropertyName"); }
            set { SetPropertyValue("PropertyName", value); }
        }
    }
}
