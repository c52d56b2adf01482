// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO.ClassDefinition;

namespace Habanero.BO
{
    /// <summary>Marks the constructor that builds a business object for a test fake: it is not registered
    /// with the <see cref="BusinessObjectManager"/>.</summary>
    public class ConstructForFakes { }

    /// <summary>
    /// A business object whose properties, defaults, rules, keys and relationships come from its class def.
    /// </summary>
    [Serializable]
    public class BusinessObject : IBusinessObject, ISerializable
    {
        private ClassDef _classDef;
        private BOPropCol _props;
        private BOPrimaryKey _primaryKey;
        private BOStatus _status;
        private RelationshipCol _relationships;
        private List<IBusinessObjectRule> _businessObjectRules;
        private bool _cancellingEdits;
        internal Guid ObjectID;

        public event EventHandler<BOEventArgs> Updated;
        public event EventHandler<BOPropUpdatedEventArgs> PropertyUpdated;
        public event EventHandler<BOEventArgs> Saved;
        public event EventHandler<BOEventArgs> Deleted;
        public event EventHandler<BOEventArgs> MarkedForDeletion;
        public event EventHandler<BOEventArgs> Restored;

        /// <summary>Creates a new object of the class def loaded for its type.</summary>
        public BusinessObject() : this((IClassDef) null) { }

        /// <summary>Creates a new object with the given class def, or the one loaded for its type if null.</summary>
        protected internal BusinessObject(IClassDef def)
        {
            Initialise((ClassDef) def ?? ClassDefinition.ClassDef.ClassDefs[GetType()]);
            _status.IsNew = true;
            BusinessObjectManager.Instance.Add(this);
        }

        /// <summary>Creates an object for a test fake, not registered with the object manager.</summary>
        protected BusinessObject(ConstructForFakes constructForFakes)
        {
            var classDef = ClassDefinition.ClassDef.ClassDefs.FindByType(GetType());
            if (classDef != null) Initialise(classDef);
            else _status = new BOStatus(this);
            _status.IsNew = true;
        }

        /// <summary>Creates an object from serialized data.</summary>
        protected BusinessObject(SerializationInfo info, StreamingContext context)
        {
            var classDef = ClassDefinition.ClassDef.ClassDefs.FindByKey(info.GetString("ClassDef"));
            if (classDef == null) throw new HabaneroDeveloperException("The class def of a serialized object is not loaded.", info.GetString("ClassDef"));
            Initialise(classDef);
            foreach (BOProp prop in _props) prop.InitialiseValue(info.GetValue("Prop_" + prop.PropertyName, typeof (object)));
            _status.IsNew = info.GetBoolean("IsNew");
            _status.IsDeleted = info.GetBoolean("IsDeleted");
            BusinessObjectManager.Instance.Add(this);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ClassDef", _classDef.Key);
            foreach (BOProp prop in _props) info.AddValue("Prop_" + prop.PropertyName, prop.Value);
            info.AddValue("IsNew", _status.IsNew);
            info.AddValue("IsDeleted", _status.IsDeleted);
        }

        private void Initialise(ClassDef classDef)
        {
            _classDef = classDef;
            _status = new BOStatus(this);
            _props = new BOPropCol();
            foreach (var propDef in classDef.PropDefColIncludingInheritance)
            {
                _props.Add(new BOProp(propDef, this));
            }
            var primaryKeyDef = classDef.GetPrimaryKeyDef();
            if (primaryKeyDef != null)
            {
                _primaryKey = (BOPrimaryKey) primaryKeyDef.CreateBOKey(_props);
                if (primaryKeyDef.IsGuidObjectID && primaryKeyDef.Count == 1 && primaryKeyDef[0].PropertyType == typeof (Guid))
                {
                    var guidProp = (BOProp) _primaryKey[0];
                    if (guidProp.Value == null) guidProp.InitialiseValue(Guid.NewGuid());
                }
            }
            ObjectID = _primaryKey != null && _primaryKey.Count == 1 && _primaryKey[0].Value is Guid ? (Guid) _primaryKey[0].Value : Guid.NewGuid();
            _relationships = new RelationshipCol(this, classDef.RelationshipDefColIncludingInheritance);
        }

        public IClassDef ClassDef { get { return _classDef; } }
        internal ClassDef ClassDefInternal { get { return _classDef; } }
        public IBOPropCol Props { get { return _props; } }
        public IRelationshipCol Relationships { get { return _relationships; } }
        public IBOStatus Status { get { return _status; } }
        internal BOStatus StatusInternal { get { return _status; } }
        public IPrimaryKey ID { get { return _primaryKey; } }

        public object GetPropertyValue(string propName)
        {
            return _props[propName].Value;
        }

        /// <summary>Sets a property, checking that the object may be edited and the property's read-write rule.</summary>
        public void SetPropertyValue(string propName, object propValue)
        {
            var prop = (BOProp) _props[propName];
            var newValue = prop.PropDefInternal.ConvertValueToPropertyType(propValue);
            if (Equals(newValue, prop.Value)) return;
            if (!_status.IsEditing) BeginEdit();
            CheckReadWriteRule(prop);
            prop.Value = newValue;
        }

        /// <summary>Sets a foreign key property for a relationship, without the edit and read-write checks.</summary>
        internal void SetRelationshipPropertyValue(string propName, object propValue)
        {
            _status.IsEditing = true;
            _props[propName].Value = propValue;
        }

        private void BeginEdit()
        {
            string message;
            if (!IsEditable(out message)) throw new BusObjEditableException(this, message);
            _status.IsEditing = true;
        }

        private void CheckReadWriteRule(BOProp prop)
        {
            var rule = prop.PropDefInternal.ReadWriteRule;
            bool writable;
            switch (rule)
            {
                case PropReadWriteRule.ReadOnly: writable = false; break;
                case PropReadWriteRule.WriteNew: writable = _status.IsNew; break;
                case PropReadWriteRule.WriteNotNew: writable = !_status.IsNew; break;
                case PropReadWriteRule.WriteOnce: writable = prop.PersistedPropertyValue == null; break;
                default: writable = true; break;
            }
            if (!writable)
            {
                throw new BOPropWriteException(string.Format("The property '{0}' of '{1}' is not editable since it is set up as {2}.",
                                                             prop.PropertyName, _classDef.ClassName, rule));
            }
        }

        /// <summary>Called by a property whose value changed.</summary>
        internal void OnPropertyChanged(BOProp prop, object oldValue)
        {
            _status.IsDirty = true;
            if (_primaryKey != null && _primaryKey.Count == 1 && ReferenceEquals(_primaryKey[0], prop) && prop.Value is Guid && _status.IsNew)
            {
                ObjectID = (Guid) prop.Value;
            }
            BusinessObjectManager.Instance.PropertyChanged(this, prop.PropertyName, oldValue, prop.Value);
            _relationships.OwnerPropertyChanged(prop.PropertyName);
            if (PropertyUpdated != null) PropertyUpdated(this, new BOPropUpdatedEventArgs(this, prop));
            if (Updated != null) Updated(this, new BOEventArgs(this));
        }

        public virtual void Save()
        {
            var committer = BORegistry.DataAccessor.CreateTransactionCommitter();
            committer.AddBusinessObject(this);
            committer.CommitTransaction();
        }

        /// <summary>Marks the object to be deleted at its next save; the relationships that prevent deletion are checked now.</summary>
        public virtual void MarkForDelete()
        {
            if (_status.IsDeleted) return;
            string message;
            if (!IsDeletable(out message)) throw new BusObjDeleteException(this, message);
            _relationships.CheckDeletePrevented();
            if (!_status.IsEditing) _status.IsEditing = true;
            _status.IsDeleted = true;
            _status.IsDirty = true;
            BusinessObjectManager.Instance.StatusChanged(this);
            if (MarkedForDeletion != null) MarkedForDeletion(this, new BOEventArgs(this));
        }

        /// <summary>
        /// Restores the values and status that the object had when it was last saved (or created), and cancels the
        /// edits of the objects it owns (those of its compositions and aggregations), as Save saves them.
        /// </summary>
        public virtual void CancelEdits()
        {
            if (_cancellingEdits) return;
            _cancellingEdits = true;
            try
            {
                var wasDeleted = _status.IsDeleted;
                _status.IsDeleted = false;
                foreach (BOProp prop in _props) prop.RestorePersistedValue();
                _status.IsDirty = false;
                _status.IsEditing = false;
                if (wasDeleted) BusinessObjectManager.Instance.StatusChanged(this);
                foreach (var relationship in _relationships.All.Where(rel => rel.RelationshipType != RelationshipType.Association))
                {
                    relationship.CancelEdits();
                }
                if (Restored != null) Restored(this, new BOEventArgs(this));
            }
            finally
            {
                _cancellingEdits = false;
            }
        }

        /// <summary>Whether the object may be edited; checked when its editing begins.</summary>
        public virtual bool IsEditable(out string message)
        {
            message = "";
            return true;
        }

        /// <summary>Whether the object may be deleted; checked when it is marked for delete.</summary>
        public virtual bool IsDeletable(out string message)
        {
            message = "";
            return true;
        }

        /// <summary>Adds the object's rules to the list; override to add a class's own rules.</summary>
        protected virtual void LoadBusinessObjectRules(IList<IBusinessObjectRule> boRules)
        {
        }

        internal IList<IBusinessObjectRule> BusinessObjectRules
        {
            get
            {
                if (_businessObjectRules == null)
                {
                    var rules = new List<IBusinessObjectRule>();
                    LoadBusinessObjectRules(rules);
                    _businessObjectRules = rules;
                }
                return _businessObjectRules;
            }
        }

        /// <summary>Checks the object's error-level rules; override to add checks of a class's own.</summary>
        protected virtual bool AreCustomRulesValid(out string customRuleErrors)
        {
            var messages = BusinessObjectRules.Where(rule => rule.ErrorLevel == ErrorLevel.Error && !rule.IsValid(this))
                .Select(rule => rule.Message).ToList();
            customRuleErrors = string.Join(Environment.NewLine, messages.ToArray());
            return messages.Count == 0;
        }

        internal bool AreCustomRulesValidInternal(out string customRuleErrors)
        {
            return AreCustomRulesValid(out customRuleErrors);
        }

        /// <summary>Called before the object is persisted, within the transaction that persists it.</summary>
        protected internal virtual void UpdateObjectBeforePersisting(ITransactionCommitter transactionCommitter)
        {
        }

        /// <summary>Called by the transaction committer once the object is persisted.</summary>
        internal void AfterPersisted()
        {
            var deleted = _status.IsDeleted;
            foreach (BOProp prop in _props) prop.BackupPropValue();
            _status.IsNew = false;
            _status.IsDirty = false;
            _status.IsEditing = false;
            if (deleted)
            {
                BusinessObjectManager.Instance.Remove(this);
                if (Deleted != null) Deleted(this, new BOEventArgs(this));
            }
            if (Saved != null) Saved(this, new BOEventArgs(this));
        }

        public override string ToString()
        {
            return _primaryKey == null ? base.ToString() : _primaryKey.ToString();
        }
    }
}
