/*
 * Holds one mapping from a source type name to a target type name as a business object that can
 * take part in merges.
 */
using FireStarter.Base;
using Habanero.BO;

namespace Firestarter.DB.Schema.BO
{
    public class TypeMapping : BusinessObject, IMergableBo
    {
        public virtual string FromType
        {
            // Both properties are read and written by name through the business object's property
            // store rather than through fields.
            get { return ((string) (this.GetPropertyValue("FromType"))); }
            set { this.SetPropertyValue("FromType", value); }
        }

        public virtual string ToType
        {
            get { return ((string) (this.GetPropertyValue("ToType"))); }
            set { this.SetPropertyValue("ToType", value); }
        }

        public TypeMapping() : base() 
        {
        }
        public ChangeType PendingChangeType { get; set; }
        public bool PendingChangeApproved { get; set; }
    }
}
