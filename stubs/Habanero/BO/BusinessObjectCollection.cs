// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO.ClassDefinition;

namespace Habanero.BO
{
    /// <summary>
    /// A collection of business objects that tracks the objects created in it, added to it, removed from it and
    /// marked for delete. The collection of a relationship sets and clears the foreign keys of what is added and removed.
    /// </summary>
    public class BusinessObjectCollection<T> : IList<T>, IBusinessObjectCollection where T : class, IBusinessObject
    {
        private readonly List<T> _list = new List<T>();
        private IClassDef _classDef;

        public event EventHandler<BOEventArgs<T>> BusinessObjectAdded;
        public event EventHandler<BOEventArgs<T>> BusinessObjectRemoved;
        public event EventHandler<BOEventArgs<T>> BusinessObjectUpdated;
        public event EventHandler<BOPropUpdatedEventArgs<T>> BusinessObjectPropertyUpdated;

        public BusinessObjectCollection() { }
        public BusinessObjectCollection(IClassDef classDef) { _classDef = classDef; }

        public IClassDef ClassDef
        {
            get { return _classDef ?? (_classDef = Habanero.BO.ClassDefinition.ClassDef.ClassDefs.FindByType(typeof (T))); }
            set { _classDef = value; }
        }

        internal MultipleRelationship<T> Relationship { get; set; }
        public IOrderCriteria OrderCriteria { get; set; }

        public List<T> CreatedBusinessObjects { get; } = new List<T>();
        public List<T> AddedBusinessObjects { get; } = new List<T>();
        public List<T> RemovedBusinessObjects { get; } = new List<T>();
        public List<T> MarkedForDeleteBusinessObjects { get; } = new List<T>();

        public int Count { get { return _list.Count; } }
        public bool IsReadOnly { get { return false; } }

        public T this[int index]
        {
            get { return _list[index]; }
            set
            {
                RemoveAt(index);
                Insert(index, value);
            }
        }

        IBusinessObject IBusinessObjectCollection.this[int index] { get { return _list[index]; } }

        /// <summary>Adds an object; in a relationship's collection this sets its foreign key.</summary>
        public virtual void Add(T bo)
        {
            if (bo == null) throw new ArgumentNullException("bo");
            if (_list.Contains(bo)) return;
            if (Relationship != null) Relationship.AddChild(bo);
            else AddInternal(bo, true);
        }

        void IBusinessObjectCollection.Add(IBusinessObject bo) { Add((T) bo); }

        public void Add(IEnumerable<T> bos)
        {
            foreach (var bo in bos.ToList()) Add(bo);
        }

        public void AddRange(IEnumerable<T> bos) { Add(bos); }

        public void Insert(int index, T bo)
        {
            Add(bo);
            if (_list.Remove(bo)) _list.Insert(Math.Min(index, _list.Count), bo);
        }

        /// <summary>Removes an object; in a relationship's collection this clears its foreign key.</summary>
        public virtual bool Remove(T bo)
        {
            if (bo == null || !_list.Contains(bo)) return false;
            if (Relationship != null) Relationship.RemoveChild(bo);
            else RemoveInternal(bo);
            return true;
        }

        bool IBusinessObjectCollection.Remove(IBusinessObject bo) { return Remove(bo as T); }

        public void RemoveAt(int index) { Remove(_list[index]); }

        /// <summary>Marks an object of the collection for delete: it leaves the collection, to be deleted when the collection is saved.</summary>
        public void MarkForDelete(T bo) { bo.MarkForDelete(); }

        /// <summary>Empties the collection without touching the objects.</summary>
        public void Clear()
        {
            foreach (var bo in _list.ToList()) Unsubscribe(bo);
            _list.Clear();
        }

        public bool Contains(T bo) { return bo != null && _list.Contains(bo); }
        bool IBusinessObjectCollection.Contains(IBusinessObject bo) { return Contains(bo as T); }
        public int IndexOf(T bo) { return _list.IndexOf(bo); }
        public void CopyTo(T[] array, int arrayIndex) { _list.CopyTo(array, arrayIndex); }
        void IBusinessObjectCollection.CopyTo(Array array, int index) { ((ICollection) _list).CopyTo(array, index); }
        public T Find(Predicate<T> match) { return _list.Find(match); }
        public List<T> FindAll(Predicate<T> match) { return _list.FindAll(match); }
        public List<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter) { return _list.ConvertAll(converter); }
        public bool Exists(Predicate<T> match) { return _list.Exists(match); }
        public void ForEach(Action<T> action) { _list.ToList().ForEach(action); }
        public T[] ToArray() { return _list.ToArray(); }

        /// <summary>Creates a new object of the collection's class in the collection.</summary>
        public virtual T CreateBusinessObject()
        {
            T bo;
            if (Relationship != null)
            {
                bo = Relationship.CreateChild();
            }
            else
            {
                bo = (T) ((ClassDef) ClassDef).CreateNewBusinessObject();
                AddInternal(bo, false);
            }
            AddedBusinessObjects.Remove(bo);
            if (!CreatedBusinessObjects.Contains(bo)) CreatedBusinessObjects.Add(bo);
            return bo;
        }

        IBusinessObject IBusinessObjectCollection.CreateBusinessObject() { return CreateBusinessObject(); }

        internal void AddInternal(T bo, bool track)
        {
            if (_list.Contains(bo)) return;
            _list.Add(bo);
            MarkedForDeleteBusinessObjects.Remove(bo);
            RemovedBusinessObjects.Remove(bo);
            if (track && !CreatedBusinessObjects.Contains(bo) && !AddedBusinessObjects.Contains(bo)) AddedBusinessObjects.Add(bo);
            Subscribe(bo);
            if (BusinessObjectAdded != null) BusinessObjectAdded(this, new BOEventArgs<T>(bo));
        }

        internal void RemoveInternal(T bo)
        {
            if (!_list.Remove(bo)) return;
            if (bo.Status.IsDeleted)
            {
                if (!MarkedForDeleteBusinessObjects.Contains(bo)) MarkedForDeleteBusinessObjects.Add(bo);
            }
            else if (!CreatedBusinessObjects.Remove(bo) && !AddedBusinessObjects.Remove(bo) && !RemovedBusinessObjects.Contains(bo))
            {
                RemovedBusinessObjects.Add(bo);
            }
            if (!bo.Status.IsDeleted) Unsubscribe(bo);
            if (BusinessObjectRemoved != null) BusinessObjectRemoved(this, new BOEventArgs<T>(bo));
        }

        private void Subscribe(T bo)
        {
            Unsubscribe(bo);
            bo.Updated += OnUpdated;
            bo.PropertyUpdated += OnPropertyUpdated;
            bo.Saved += OnSaved;
            bo.MarkedForDeletion += OnMarkedForDeletion;
            bo.Restored += OnRestored;
        }

        private void Unsubscribe(T bo)
        {
            bo.Updated -= OnUpdated;
            bo.PropertyUpdated -= OnPropertyUpdated;
            bo.Saved -= OnSaved;
            bo.MarkedForDeletion -= OnMarkedForDeletion;
            bo.Restored -= OnRestored;
        }

        private void OnUpdated(object sender, BOEventArgs e)
        {
            if (BusinessObjectUpdated != null) BusinessObjectUpdated(this, new BOEventArgs<T>((T) e.BusinessObject));
        }

        private void OnPropertyUpdated(object sender, BOPropUpdatedEventArgs e)
        {
            if (BusinessObjectPropertyUpdated != null) BusinessObjectPropertyUpdated(this, new BOPropUpdatedEventArgs<T>((T) e.BusinessObject, e.Prop));
        }

        private void OnSaved(object sender, BOEventArgs e)
        {
            var bo = (T) e.BusinessObject;
            CreatedBusinessObjects.Remove(bo);
            AddedBusinessObjects.Remove(bo);
            RemovedBusinessObjects.Remove(bo);
            if (bo.Status.IsDeleted)
            {
                MarkedForDeleteBusinessObjects.Remove(bo);
                Unsubscribe(bo);
            }
        }

        private void OnMarkedForDeletion(object sender, BOEventArgs e)
        {
            var bo = (T) e.BusinessObject;
            if (!_list.Contains(bo)) return;
            RemoveInternal(bo);
        }

        private void OnRestored(object sender, BOEventArgs e)
        {
            var bo = (T) e.BusinessObject;
            if (Relationship == null && MarkedForDeleteBusinessObjects.Remove(bo)) AddInternal(bo, false);
        }

        private Criteria _loadCriteria;
        private string _loadOrder = "";

        /// <summary>Loads every saved object of the collection's class.</summary>
        public void LoadAll() { Load(null, ""); }

        /// <summary>Reloads the collection: a relationship's related objects, in its order, or the objects that the last load's criteria match.</summary>
        public void Refresh()
        {
            if (Relationship != null) Relationship.Refresh();
            else Load(_loadCriteria, _loadOrder);
        }

        /// <summary>Loads the saved objects of the collection's class that match the criteria, in the given order.</summary>
        public void Load(Criteria criteria, string orderCriteria)
        {
            _loadCriteria = criteria;
            _loadOrder = orderCriteria;
            Clear();
            CreatedBusinessObjects.Clear();
            AddedBusinessObjects.Clear();
            RemovedBusinessObjects.Clear();
            MarkedForDeleteBusinessObjects.Clear();
            foreach (var bo in BORegistry.DataAccessor.BusinessObjectLoader.GetBusinessObjectCollection((ClassDef) ClassDef, criteria, orderCriteria))
            {
                AddInternal((T) bo, false);
            }
        }

        /// <summary>Saves the objects of the collection, with those removed from it and marked for delete.</summary>
        public void SaveAll()
        {
            var committer = BORegistry.DataAccessor.CreateTransactionCommitter();
            foreach (var bo in _list.Concat(MarkedForDeleteBusinessObjects).Concat(RemovedBusinessObjects).Distinct().ToList())
            {
                committer.AddBusinessObject(bo);
            }
            committer.CommitTransaction();
        }

        /// <summary>Cancels the edits of the objects; new objects leave the collection.</summary>
        public void CancelEdits()
        {
            foreach (var bo in _list.Concat(MarkedForDeleteBusinessObjects).Concat(RemovedBusinessObjects).Distinct().ToList())
            {
                if (bo.Status.IsNew)
                {
                    RemoveInternal(bo);
                    CreatedBusinessObjects.Remove(bo);
                    RemovedBusinessObjects.Remove(bo);
                    BusinessObjectManager.Instance.Remove((BusinessObject) (IBusinessObject) bo);
                    continue;
                }
                bo.CancelEdits();
            }
        }

        /// <summary>Sorts by the collection's order criteria, or by the objects' own order.</summary>
        public void Sort()
        {
            if (OrderCriteria != null) _list.Sort(new OrderComparer<T>(OrderCriteria));
            else if (typeof (IComparable<T>).IsAssignableFrom(typeof (T)) || typeof (IComparable).IsAssignableFrom(typeof (T))) _list.Sort();
        }

        /// <summary>Sorts by the value of a property (isBoProperty) or of a .NET property.</summary>
        public void Sort(string propertyName, bool isBoProperty, bool isAscending)
        {
            Func<T, object> value = bo => isBoProperty ? bo.GetPropertyValue(propertyName) : bo.GetType().GetProperty(propertyName).GetValue(bo, null);
            var sorted = _list.OrderBy(value, Comparer<object>.Default).ToList();
            if (!isAscending) sorted.Reverse();
            _list.Clear();
            _list.AddRange(sorted);
        }

        public void Sort(IComparer<T> comparer) { _list.Sort(comparer); }
        public void Sort(Comparison<T> comparison) { _list.Sort(comparison); }

        public IEnumerator<T> GetEnumerator() { return _list.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
