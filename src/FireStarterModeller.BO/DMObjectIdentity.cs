/*
 * Models the identity (primary key) of a modelled class as a Habanero business object whose key
 * fields are a related collection of DMProperty objects, and exposes it through the key-definition
 * interfaces. Every constructor path hooks the current Properties collection's added and updated
 * events. Adding a property makes it write-new, and compulsory unless it auto-increments. Any
 * property update, and every save, recomputes IsObjectID, which ends up true only for a single
 * System.Guid key property. Counts, indexing and enumeration all read straight from Properties.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using FireStarter.Base;
using Firestarter.DB.Schema.BO;
using Habanero.BO;
using Habanero.Base;
using Habanero.BO.ClassDefinition;
using Habanero.Base.Exceptions;
using Habanero.Util;

#endregion //Using Directives

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMObjectIdentity, inheriting from 
    /// BusinessObject
    /// </summary>
    [Serializable]
    public class DMObjectIdentity : BusinessObject, IModelElement, IPrimaryKeyDef, IKeyDef, IMergableBo
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public DMObjectIdentity()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMObjectIdentity(ClassDef def) : base(def)
        {
            //used for an OIBO similar to UpdateObjectBeforPersisting     
            UpdateBOProp(CurrentBusinessObjectCollection());
        }

        /// <summary>
        /// Constructor to initialise a new business object intended to be used
        /// by the deserialization process.  Not intended for developer use.
        /// </summary>
        protected DMObjectIdentity(System.Runtime.Serialization.SerializationInfo info,
                                    System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            //used for a deserialized OIBO
            UpdateBOProp(CurrentBusinessObjectCollection());
        }

        /// <summary>
        /// Sets up listeners to the specified BO collection that call the apropriate actions.
        /// </summary>
        /// <param name="collection"></param>
        private void UpdateBOProp(BusinessObjectCollection<DMProperty> collection)
        {
            // The handlers are attached to the current collection, so they fire for properties
            // added or changed in memory, before anything is saved.
            collection.BusinessObjectAdded += Properties_OnBusinessObjectAdded;
            collection.BusinessObjectUpdated += Properties_OnBusinessObjectUpdated;
        }

        /// <summary>
        /// Fetches the live in-memory collection of the multiple relationship named "Properties",
        /// the same relationship that the Properties property returns.
        /// </summary>
        private BusinessObjectCollection<DMProperty> CurrentBusinessObjectCollection()
        {
            return Relationships.GetMultiple<DMProperty>("Properties").CurrentBusinessObjectCollection;
        }

        /// <summary>
        /// Any edit to a key property, such as changing its type, re-evaluates whether this
        /// identity is a Guid object ID.
        /// </summary>
        private void Properties_OnBusinessObjectUpdated(object sender, BOEventArgs<DMProperty> e)
        {
            SetIsObjectID();
        }

        private void Properties_OnBusinessObjectAdded(object sender, BOEventArgs<DMProperty> e)
        {
            DMProperty p = e.BusinessObject;
            // A null AutoIncrementing counts as false, so the property is made compulsory unless
            // it is explicitly auto-incrementing.
            if (!p.AutoIncrementing.GetValueOrDefault())
            {
                p.Compulsory = true;
            }
            // Key values may then be set only while the owning object is new.
            p.ReadWriteRule = PropReadWriteRule.WriteNew;
        }

        /// <summary>
        /// Detaches the added handler from whatever collection is current when the finalizer runs.
        /// </summary>
        ~DMObjectIdentity()
        {
            CurrentBusinessObjectCollection().BusinessObjectAdded -= Properties_OnBusinessObjectAdded;
        }

        /// <summary>
        /// Custom rules are set here.  Delete the entire method to use the 
        /// default rule set.
        /// </summary>
        /// <param name="boRules"></param>
        protected override void LoadBusinessObjectRules(System.Collections.Generic.IList<IBusinessObjectRule> boRules)
        {
            base.LoadBusinessObjectRules(boRules);
            // The all-properties-compulsory rule runs in addition to the rules loaded by the base
            // class.
            boRules.Add(new DMObjectIdentityAllPropsCompulsoryRule());
        }


        /// <summary> 
        /// Default updates before saving takes place
        /// </summary>
        /// <param name="transactionCommitter">The transaction committer calling the method</param>
        protected override void UpdateObjectBeforePersisting(ITransactionCommitter transactionCommitter)
        {
            base.UpdateObjectBeforePersisting(transactionCommitter);
            // IsObjectID is recomputed here so the flag saved matches the key's final properties
            // even if no update event fired.
            SetIsObjectID();
        }

        /// <summary>
        /// Example: one property whose PropertyTypeString is "System.Guid" gives true. Two Guid
        /// properties, no properties, or one string property all give false.
        /// </summary>
        public void SetIsObjectID()
        {
            bool isObjectId = false;
            if (Properties.Count == 1)
            {
                DMProperty dmProperty = Properties[0];
                // The PropertyType null check is evaluated first, so a property without a type
                // yields false before its type string is compared.
                isObjectId = dmProperty.PropertyType != null && dmProperty.PropertyTypeString == "System.Guid";
            }
            IsObjectID = isObjectId;
        }

        /// <summary>
        /// Returns the name of the identity (the class name followed by " = Identity",
        /// or the upper-cased ID, or -unnamed DMObjectIdentity-)
        /// </summary>
        /// <returns>A re-formated name of this object.</returns>
        public override string ToString()
        {
            // With no related class, falls back to the upper-cased ObjectIdentityID Guid, or a
            // fixed placeholder when the ID is also null.
            if (Class == null)
            {
                //This should be a GUID PID
                return ObjectIdentityID != null ? StringUtilities.GuidToUpper(ObjectIdentityID.Value) : "-unnamed DMObjectIdentity-";
            }
            return Class + " = Identity";
        }

        /// <summary>
        /// Compares key membership without regard to order. A null list matches only an identity
        /// with no properties. Otherwise the counts must be equal and every supplied property must
        /// already be in Properties. Because of this, a list that repeats one property can still
        /// match when its count is equal.
        /// </summary>
        public bool ArePropertiesEqual(IList<DMProperty> properties)
        {
            if (properties == null)
            {
                return Properties.Count <= 0;
            }
            if (Properties.Count != properties.Count)
            {
                return false;
            }
            return properties.All(property => Properties.Contains(property));

        }
        #region IModelElement Implementation

        /// <summary>
        /// The owning DMClass acts as the parent. Changing it goes through the Class relationship,
        /// which is why the setter throws.
        /// </summary>
        public IModelElement Parent
        {
            get { return this.Class; }
            set { throw new HabaneroDeveloperException("Set the parent of the ObjectIdentity by setting the related Class object", "");}
        }
        #endregion IModelElement Implementation


        #region IPrimaryKeyDef Implementation
        /// <summary>
        /// A null IsObjectID reads as false. The setter writes straight through to the stored flag.
        /// </summary>
        bool IPrimaryKeyDef.IsGuidObjectID
        {
            get { return IsObjectID == true; }
            set { IsObjectID = value; }
        }
        #endregion IPrimaryKeyDef Implementation

        #region IKeyDef Implementation
        /// <summary>
        /// The argument is cast to DMProperty, so any other IPropDef implementation raises an
        /// InvalidCastException.
        /// </summary>
        void IKeyDef.Add(IPropDef propDef)
        {
            Properties.Add((DMProperty)propDef);
        }

        public IBOKey CreateBOKey(IBOPropCol lBOPropCol)
        {
            throw new NotImplementedException();
        }

        public bool IgnoreIfNull
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        string IKeyDef.KeyName
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string Message
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The key's size is always the current number of related properties.
        /// </summary>
        int IKeyDef.Count
        {
            get
            {
                return Properties.Count;
            }
        }

        /// <summary>
        /// Two or more properties make a composite key. For example, three properties gives true,
        /// while one or none gives false.
        /// </summary>
        public bool IsCompositeKey
        {
            get
            {
                return Properties.Count > 1;
            }
        }

        public bool HasProperties
        {
            get
            {
                return Properties.Count > 0;
            }
        }

        public bool HasSingleProperties
        {
            get
            {
                return Properties.Count == 1;
            }
        }

        IPropDef IKeyDef.this[string propName]
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Index positions follow the order of the Properties collection.
        /// </summary>
        IPropDef IKeyDef.this[int index]
        {
            get
            {
                return Properties[index];
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return Properties.GetEnumerator();
        }

        /// <summary>
        /// Each property is only marked for deletion rather than removed from the collection, so
        /// the change takes effect when the properties are persisted.
        /// </summary>
        void IKeyDef.Clear()
        {
            Properties.ForEach(property=> property.MarkForDelete());
        }
        #endregion IKeyDef Implementation

        /// <summary>
        /// Get the <see cref="ChangeType"/> for this object
        /// </summary>
        ChangeType IMergableBo.PendingChangeType { get; set; }

        /// <summary>
        /// Every pending merge change is reported as approved, and assigned values are ignored.
        /// </summary>
        bool IMergableBo.PendingChangeApproved
        {
            get { return true; }
            set {}
        }

        #region Properties

        /// <summary>
        /// This and the following properties are stored as Habanero prop values keyed by the same
        /// names, so they are null until assigned or loaded.
        /// </summary>
        public virtual Guid? ObjectIdentityID
        {
            get { return (Guid?)GetPropertyValue("ObjectIdentityID"); }
            set { SetPropertyValue("ObjectIdentityID", value); }
        }

        public virtual Guid? ClassID
        {
            get { return (Guid?)GetPropertyValue("ClassID"); }
            set { SetPropertyValue("ClassID", value); }
        }

        public virtual bool? IsObjectID
        {
            get { return (bool?)GetPropertyValue("IsObjectID"); }
            set { SetPropertyValue("IsObjectID", value); }
        }

        public virtual bool? Generated
        {
            get { return (bool?)GetPropertyValue("Generated"); }
            set { SetPropertyValue("Generated", value); }
        }

        public virtual Guid? MappedPrimaryKeyID
        {
            get { return (Guid?)GetPropertyValue("MappedPrimaryKeyID"); }
            set { SetPropertyValue("MappedPrimaryKeyID", value); }
        }

        #endregion Properties

        #region Relationships

        /// <summary>
        /// Setting the related class through the relationship also determines Parent and the text
        /// that ToString returns.
        /// </summary>
        public virtual DMClass Class
        {
            get { return Relationships.GetRelatedObject<DMClass>("Class"); }
            set { Relationships.SetRelatedObject("Class", value); }
        }

        public virtual DBPrimaryKey MappedDBPrimaryKey
        {
            get { return Relationships.GetRelatedObject<DBPrimaryKey>("MappedDBPrimaryKey"); }
            set { Relationships.SetRelatedObject("MappedDBPrimaryKey", value); }
        }

        /// <summary>
        /// This is the collection whose events are hooked in the constructors, and it is what every
        /// key-size and indexer member reads.
        /// </summary>
        public virtual BusinessObjectCollection<DMProperty> Properties
        {
            get { return Relationships.GetRelatedCollection<DMProperty>("Properties"); }
        }

        #endregion Relationships
    }
}
