// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO.ClassDefinition;

namespace Habanero.BO
{
    /// <summary>The relationships of a business object, created from its class def when first used.</summary>
    public class RelationshipCol : IRelationshipCol
    {
        private readonly BusinessObject _owner;
        private readonly List<RelationshipDef> _relationshipDefs = new List<RelationshipDef>();
        private readonly Dictionary<string, Relationship> _relationships = new Dictionary<string, Relationship>(StringComparer.OrdinalIgnoreCase);

        internal RelationshipCol(BusinessObject owner, IEnumerable<RelationshipDef> relationshipDefs)
        {
            _owner = owner;
            foreach (var relationshipDef in relationshipDefs)
            {
                _relationshipDefs.RemoveAll(def => string.Equals(def.RelationshipName, relationshipDef.RelationshipName, StringComparison.OrdinalIgnoreCase));
                _relationshipDefs.Add(relationshipDef);
            }
        }

        public IRelationship this[string relationshipName] { get { return Get(relationshipName); } }
        public int Count { get { return _relationshipDefs.Count; } }

        public bool Contains(string relationshipName)
        {
            return _relationshipDefs.Any(def => string.Equals(def.RelationshipName, relationshipName, StringComparison.OrdinalIgnoreCase));
        }

        internal Relationship Get(string relationshipName)
        {
            Relationship relationship;
            if (relationshipName != null && _relationships.TryGetValue(relationshipName, out relationship)) return relationship;
            var relationshipDef = _relationshipDefs.FirstOrDefault(def => string.Equals(def.RelationshipName, relationshipName, StringComparison.OrdinalIgnoreCase));
            if (relationshipDef == null)
            {
                throw new RelationshipNotFoundException(string.Format("The relationship '{0}' was not found on a BusinessObject of type {1}",
                                                                      relationshipName, _owner.ClassDef.ClassNameFull));
            }
            var relatedClassDef = relationshipDef.RelatedObjectClassDef;
            if (relatedClassDef == null)
            {
                throw new HabaneroDeveloperException("The related class of the relationship '" + relationshipName + "' is not loaded.",
                    "The class def '" + relationshipDef.RelatedObjectAssemblyName + "." + relationshipDef.RelatedObjectClassName + "' is not loaded.");
            }
            var relatedType = relatedClassDef.ClassType ?? typeof (BusinessObject);
            var genericType = (relationshipDef.IsMultiple ? typeof (MultipleRelationship<>) : typeof (SingleRelationship<>)).MakeGenericType(relatedType);
            relationship = (Relationship) Activator.CreateInstance(genericType, BindingFlags.Instance | BindingFlags.NonPublic, null,
                                                                   new object[] {_owner, relationshipDef}, null);
            _relationships[relationshipDef.RelationshipName] = relationship;
            return relationship;
        }

        private ISingleRelationship GetSingleRelationship(string relationshipName)
        {
            var relationship = Get(relationshipName) as ISingleRelationship;
            if (relationship == null) throw new HabaneroDeveloperException("The relationship '" + relationshipName + "' is not a single relationship.", "");
            return relationship;
        }

        public IBusinessObject GetRelatedObject(string relationshipName) { return GetSingleRelationship(relationshipName).GetRelatedObject(); }
        public T GetRelatedObject<T>(string relationshipName) where T : class, IBusinessObject { return (T) GetRelatedObject(relationshipName); }
        public void SetRelatedObject(string relationshipName, IBusinessObject relatedObject) { GetSingleRelationship(relationshipName).SetRelatedObject(relatedObject); }

        public IBusinessObjectCollection GetRelatedCollection(string relationshipName)
        {
            var relationship = Get(relationshipName) as IMultipleRelationship;
            if (relationship == null) throw new HabaneroDeveloperException("The relationship '" + relationshipName + "' is not a multiple relationship.", "");
            return relationship.BusinessObjectCollection;
        }

        public BusinessObjectCollection<T> GetRelatedCollection<T>(string relationshipName) where T : class, IBusinessObject
        {
            return GetMultiple<T>(relationshipName).BusinessObjectCollection;
        }

        public SingleRelationship<T> GetSingle<T>(string relationshipName) where T : class, IBusinessObject
        {
            return (SingleRelationship<T>) Typed(relationshipName, typeof (T));
        }

        public MultipleRelationship<T> GetMultiple<T>(string relationshipName) where T : class, IBusinessObject
        {
            return (MultipleRelationship<T>) Typed(relationshipName, typeof (T));
        }

        private Relationship Typed(string relationshipName, Type type)
        {
            var relationship = Get(relationshipName);
            if (relationship.GetType().GetGenericArguments()[0] != type)
            {
                throw new HabaneroDeveloperException("The relationship '" + relationshipName + "' holds objects of the class '" +
                                                     relationship.RelatedClassDef.ClassNameFull + "', not '" + type.Name + "'.", "");
            }
            return relationship;
        }

        internal IEnumerable<Relationship> All { get { return _relationshipDefs.Select(def => Get(def.RelationshipName)); } }
        internal IEnumerable<Relationship> Created { get { return _relationships.Values.ToList(); } }

        internal void OwnerPropertyChanged(string propertyName)
        {
            foreach (var relationship in Created) relationship.OwnerPropertyChanged(propertyName);
        }

        /// <summary>Throws if a relationship that prevents deletion has related objects.</summary>
        internal void CheckDeletePrevented()
        {
            foreach (var relationship in All.Where(rel => rel.DeleteParentAction == DeleteParentAction.Prevent && !rel.OwnerHasForeignKey))
            {
                var count = relationship.FindRelated().Count(bo => !bo.Status.IsDeleted);
                if (count > 0)
                {
                    throw new BusObjDeleteException(_owner, string.Format(
                        "You cannot delete the '{0}' identified by '{1}' as there are {2} '{3}' related to it.",
                        _owner.ClassDef.ClassName, _owner, count, relationship.RelationshipName));
                }
            }
        }

        public IEnumerator<IRelationship> GetEnumerator() { return All.Cast<IRelationship>().ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// A relationship from an owner object to related objects whose related properties equal the owner's properties.
    /// </summary>
    public abstract class Relationship : IRelationship
    {
        protected readonly BusinessObject Owner;
        protected readonly RelationshipDef Def;
        private readonly List<string> _watchKeys = new List<string>();

        internal Relationship(BusinessObject owner, RelationshipDef def)
        {
            Owner = owner;
            Def = def;
        }

        public string RelationshipName { get { return Def.RelationshipName; } }
        public RelationshipDef RelationshipDef { get { return Def; } }
        public IBusinessObject OwningBO { get { return Owner; } }
        public RelationshipType RelationshipType { get { return Def.RelationshipType; } }
        public DeleteParentAction DeleteParentAction { get { return Def.DeleteParentAction; } }
        public IClassDef RelatedObjectClassDef { get { return RelatedClassDef; } }
        internal ClassDef RelatedClassDef { get { return Def.RelatedObjectClassDef; } }
        internal bool OwnerHasForeignKey { get { return Def.OwningBOHasForeignKey; } }

        /// <summary>The owner's values of the relationship's key.</summary>
        public RelKey RelKey { get { return Def.RelKeyDef.CreateRelKey(Owner.Props); } }

        internal bool UsesOwnerProperty(string propertyName)
        {
            return Def.RelKeyDef.Cast<IRelPropDef>().Any(def => string.Equals(def.OwnerPropertyName, propertyName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Whether the candidate's related properties equal the owner's properties (never when they are all null).</summary>
        internal bool MatchesKey(BusinessObject candidate)
        {
            bool anyValue = false;
            foreach (var relPropDef in Def.RelKeyDef)
            {
                var ownerValue = Owner.GetPropertyValue(relPropDef.OwnerPropertyName);
                if (ownerValue != null) anyValue = true;
                if (!Criteria.AreEqual(candidate.GetPropertyValue(relPropDef.RelatedClassPropName), ownerValue)) return false;
            }
            return anyValue;
        }

        /// <summary>The live objects of the related class that match the owner's key.</summary>
        internal List<BusinessObject> FindRelated()
        {
            return BusinessObjectManager.Instance.Find(RelatedClassDef, MatchesKey);
        }

        /// <summary>Asks the object manager to pass on changes of the related class's key properties.</summary>
        internal void Watch()
        {
            Unwatch();
            foreach (var relPropDef in Def.RelKeyDef)
            {
                var key = BusinessObjectManager.WatchKey(RelatedClassDef.Key, relPropDef.RelatedClassPropName,
                                                         Owner.GetPropertyValue(relPropDef.OwnerPropertyName));
                _watchKeys.Add(key);
                BusinessObjectManager.Instance.AddWatcher(key, this);
            }
        }

        internal void Unwatch()
        {
            foreach (var key in _watchKeys) BusinessObjectManager.Instance.RemoveWatcher(key, this);
            _watchKeys.Clear();
        }

        internal void SetRelatedKey(BusinessObject relatedObject, bool clear)
        {
            foreach (var relPropDef in Def.RelKeyDef)
            {
                relatedObject.SetRelationshipPropertyValue(relPropDef.RelatedClassPropName,
                                                           clear ? null : Owner.GetPropertyValue(relPropDef.OwnerPropertyName));
            }
        }

        /// <summary>A related object's key property changed, or its status did.</summary>
        internal abstract void Reconsider(BusinessObject candidate);

        internal abstract void OwnerPropertyChanged(string propertyName);

        /// <summary>The related objects that are not marked for delete.</summary>
        internal abstract IList<BusinessObject> CurrentRelatedObjects { get; }

        /// <summary>The related objects to save with the owner: new, edited or marked for delete.</summary>
        internal abstract IEnumerable<BusinessObject> DirtyRelatedObjects { get; }

        /// <summary>Cancels the edits of the related objects (for an owner that cancels its own).</summary>
        internal abstract void CancelEdits();

        public override string ToString() { return RelationshipName; }
    }

    /// <summary>A relationship to one related object.</summary>
    public class SingleRelationship<T> : Relationship, ISingleRelationship where T : class, IBusinessObject
    {
        private T _related;
        private T _lastNotified;
        private bool _watching;
        private bool _settingRelatedObject;

        public event EventHandler<BOEventArgs> RelatedBusinessObjectChanged;
        /// <summary>Raised when the relationship comes to point at another object.</summary>
        public event EventHandler<BOEventArgs<T>> Updated;

        internal SingleRelationship(BusinessObject owner, RelationshipDef def) : base(owner, def) { }

        public T GetRelatedObject()
        {
            if (!OwnerHasForeignKey && !_watching)
            {
                _watching = true;
                Watch();
            }
            var related = _related as BusinessObject;
            if (related != null && BusinessObjectManager.Instance.Contains(related) && MatchesKey(related)
                && (OwnerHasForeignKey || !related.Status.IsDeleted))
            {
                return _related;
            }
            _related = FindRelated().Where(bo => OwnerHasForeignKey || !bo.Status.IsDeleted).OfType<T>().FirstOrDefault();
            return _related;
        }

        IBusinessObject ISingleRelationship.GetRelatedObject() { return GetRelatedObject(); }
        void ISingleRelationship.SetRelatedObject(IBusinessObject relatedObject) { SetRelatedObject((T) relatedObject); }

        /// <summary>Points the relationship at the given object (or at none), setting the foreign key on whichever side holds it.</summary>
        public void SetRelatedObject(T relatedObject)
        {
            var oldRelated = GetRelatedObject();
            if (ReferenceEquals(oldRelated, relatedObject)) return;
            _settingRelatedObject = true;
            try
            {
                if (OwnerHasForeignKey)
                {
                    foreach (var relPropDef in Def.RelKeyDef)
                    {
                        Owner.SetPropertyValue(relPropDef.OwnerPropertyName,
                                               relatedObject == null ? null : relatedObject.GetPropertyValue(relPropDef.RelatedClassPropName));
                    }
                }
                else
                {
                    if (oldRelated != null) SetRelatedKey((BusinessObject) (IBusinessObject) oldRelated, true);
                    if (relatedObject != null) SetRelatedKey((BusinessObject) (IBusinessObject) relatedObject, false);
                }
            }
            finally
            {
                _settingRelatedObject = false;
            }
            _related = relatedObject;
            FireChanged();
        }

        private void FireChanged()
        {
            if (RelatedBusinessObjectChanged == null && Updated == null) return;
            var current = GetRelatedObject();
            if (ReferenceEquals(current, _lastNotified)) return;
            _lastNotified = current;
            if (RelatedBusinessObjectChanged != null) RelatedBusinessObjectChanged(this, new BOEventArgs(Owner));
            if (Updated != null) Updated(this, new BOEventArgs<T>(current));
        }

        internal override void OwnerPropertyChanged(string propertyName)
        {
            if (!UsesOwnerProperty(propertyName)) return;
            if (!OwnerHasForeignKey && _watching) Watch();
            _related = null;
            if (!_settingRelatedObject) FireChanged();
        }

        internal override void Reconsider(BusinessObject candidate)
        {
            if (!(candidate is T) || _settingRelatedObject) return;
            _related = null;
            FireChanged();
        }

        internal override IList<BusinessObject> CurrentRelatedObjects
        {
            get
            {
                var related = GetRelatedObject() as BusinessObject;
                return related == null || related.Status.IsDeleted ? new List<BusinessObject>() : new List<BusinessObject> {related};
            }
        }

        internal override IEnumerable<BusinessObject> DirtyRelatedObjects
        {
            get
            {
                var related = GetRelatedObject() as BusinessObject;
                if (related != null && (related.Status.IsNew || related.Status.IsDirty)) yield return related;
            }
        }

        internal override void CancelEdits()
        {
            var related = GetRelatedObject() as BusinessObject;
            if (related != null && !related.Status.IsNew) related.CancelEdits();
        }
    }

    /// <summary>A relationship to a collection of related objects, kept in step with their foreign keys.</summary>
    public class MultipleRelationship<T> : Relationship, IMultipleRelationship where T : class, IBusinessObject
    {
        private BusinessObjectCollection<T> _collection;

        internal MultipleRelationship(BusinessObject owner, RelationshipDef def) : base(owner, def) { }

        /// <summary>The related objects (loaded when first asked for).</summary>
        public BusinessObjectCollection<T> BusinessObjectCollection
        {
            get
            {
                if (_collection == null) Load();
                return _collection;
            }
        }

        public BusinessObjectCollection<T> CurrentBusinessObjectCollection { get { return BusinessObjectCollection; } }
        IBusinessObjectCollection IMultipleRelationship.BusinessObjectCollection { get { return BusinessObjectCollection; } }
        IBusinessObjectCollection IMultipleRelationship.CurrentBusinessObjectCollection { get { return BusinessObjectCollection; } }

        private void Load()
        {
            _collection = new BusinessObjectCollection<T>(RelatedClassDef) {Relationship = this};
            if (!string.IsNullOrEmpty(Def.OrderCriteriaString)) _collection.OrderCriteria = OrderCriteria.FromString(Def.OrderCriteriaString);
            var related = FindRelated().Where(bo => !bo.Status.IsDeleted).OfType<T>().ToList();
            if (_collection.OrderCriteria != null) related = related.OrderBy(bo => bo, new OrderComparer<T>(_collection.OrderCriteria)).ToList();
            foreach (var bo in related) _collection.AddInternal(bo, false);
            Watch();
        }

        private bool Belongs(BusinessObject candidate)
        {
            return !candidate.Status.IsDeleted && BusinessObjectManager.Instance.Contains(candidate) && MatchesKey(candidate);
        }

        internal override void Reconsider(BusinessObject candidate)
        {
            var item = candidate as T;
            if (_collection == null || item == null) return;
            bool belongs = Belongs(candidate);
            bool contains = _collection.Contains(item);
            if (belongs && !contains) _collection.AddInternal(item, true);
            else if (!belongs && contains) _collection.RemoveInternal(item);
        }

        internal override void OwnerPropertyChanged(string propertyName)
        {
            if (_collection == null || !UsesOwnerProperty(propertyName)) return;
            Watch();
            Refresh();
        }

        internal void Refresh()
        {
            foreach (var bo in _collection.ToList()) Reconsider((BusinessObject) (IBusinessObject) bo);
            foreach (var bo in FindRelated()) Reconsider(bo);
            if (_collection.OrderCriteria != null) _collection.Sort();
        }

        internal void AddChild(T bo)
        {
            SetRelatedKey((BusinessObject) (IBusinessObject) bo, false);
            if (!_collection.Contains(bo)) _collection.AddInternal(bo, true);
        }

        internal void RemoveChild(T bo)
        {
            SetRelatedKey((BusinessObject) (IBusinessObject) bo, true);
            if (_collection.Contains(bo)) _collection.RemoveInternal(bo);
        }

        internal T CreateChild()
        {
            var bo = (T) RelatedClassDef.CreateNewBusinessObject();
            AddChild(bo);
            return bo;
        }

        internal override IList<BusinessObject> CurrentRelatedObjects
        {
            get { return BusinessObjectCollection.Cast<IBusinessObject>().Cast<BusinessObject>().ToList(); }
        }

        internal override IEnumerable<BusinessObject> DirtyRelatedObjects
        {
            get
            {
                var collection = BusinessObjectCollection;
                var dirty = collection.Where(bo => bo.Status.IsNew || bo.Status.IsDirty).Cast<IBusinessObject>();
                return dirty.Concat(collection.MarkedForDeleteBusinessObjects.Cast<IBusinessObject>())
                    .Concat(collection.RemovedBusinessObjects.Where(bo => bo.Status.IsDirty).Cast<IBusinessObject>())
                    .Cast<BusinessObject>().Distinct().ToList();
            }
        }

        internal override void CancelEdits() { BusinessObjectCollection.CancelEdits(); }
    }

    internal class OrderComparer<T> : IComparer<T> where T : IBusinessObject
    {
        private readonly IOrderCriteria _orderCriteria;
        public OrderComparer(IOrderCriteria orderCriteria) { _orderCriteria = orderCriteria; }
        public int Compare(T x, T y) { return _orderCriteria.Compare(x, y); }
    }
}
