// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;
using Habanero.BO.ClassDefinition;

namespace Habanero.BO
{
    /// <summary>
    /// Holds every live business object (new or saved, not deleted) by class, so that relationships can find
    /// related objects before they are saved, and passes changes of key properties on to the relationships
    /// that watch them.
    /// </summary>
    public class BusinessObjectManager
    {
        private static readonly BusinessObjectManager _instance = new BusinessObjectManager();
        private readonly Dictionary<string, HashSet<BusinessObject>> _objectsByClass = new Dictionary<string, HashSet<BusinessObject>>();
        private readonly Dictionary<string, ClassDef> _classDefsByKey = new Dictionary<string, ClassDef>();
        private readonly Dictionary<string, List<Relationship>> _watchers = new Dictionary<string, List<Relationship>>();

        public static BusinessObjectManager Instance { get { return _instance; } }

        public int Count { get { return _objectsByClass.Values.Sum(set => set.Count); } }

        private bool _reloadFromDataStore;

        /// <summary>Forgets every object and every relationship that watched them; saved objects are found again
        /// in the data store when next looked for.</summary>
        public void ClearLoadedObjects()
        {
            _objectsByClass.Clear();
            _classDefsByKey.Clear();
            _watchers.Clear();
            _reloadFromDataStore = true;
        }

        private void ReloadFromDataStore()
        {
            if (!_reloadFromDataStore) return;
            _reloadFromDataStore = false;
            var dataAccessor = BORegistry.DataAccessor as DataAccessorInMemory;
            if (dataAccessor == null) return;
            foreach (BusinessObject bo in dataAccessor.DataStore.AllObjects.Values) Add(bo);
        }

        internal void Add(BusinessObject bo)
        {
            var classDef = bo.ClassDefInternal;
            HashSet<BusinessObject> objects;
            if (!_objectsByClass.TryGetValue(classDef.Key, out objects))
            {
                _objectsByClass[classDef.Key] = objects = new HashSet<BusinessObject>();
            }
            _classDefsByKey[classDef.Key] = classDef;
            objects.Add(bo);
        }

        internal void Remove(BusinessObject bo)
        {
            HashSet<BusinessObject> objects;
            if (bo.ClassDefInternal != null && _objectsByClass.TryGetValue(bo.ClassDefInternal.Key, out objects) && objects.Remove(bo))
            {
                StatusChanged(bo);
            }
        }

        public bool Contains(IBusinessObject bo)
        {
            ReloadFromDataStore();
            var businessObject = bo as BusinessObject;
            HashSet<BusinessObject> objects;
            return businessObject != null && businessObject.ClassDefInternal != null
                   && _objectsByClass.TryGetValue(businessObject.ClassDefInternal.Key, out objects) && objects.Contains(businessObject);
        }

        /// <summary>The live objects of the class (or of its sub classes) that match the predicate.</summary>
        internal List<BusinessObject> Find(ClassDef classDef, Func<BusinessObject, bool> match)
        {
            ReloadFromDataStore();
            var found = new List<BusinessObject>();
            foreach (var entry in _objectsByClass)
            {
                if (entry.Key != classDef.Key && !_classDefsByKey[entry.Key].IsSubClassOf(classDef)) continue;
                found.AddRange(entry.Value.Where(match));
            }
            return found;
        }

        internal static string WatchKey(string classKey, string propertyName, object value)
        {
            return classKey + "|" + propertyName.ToLowerInvariant() + "|" + Criteria.ValueKey(value).ToLowerInvariant();
        }

        internal void AddWatcher(string key, Relationship relationship)
        {
            List<Relationship> relationships;
            if (!_watchers.TryGetValue(key, out relationships)) _watchers[key] = relationships = new List<Relationship>();
            if (!relationships.Contains(relationship)) relationships.Add(relationship);
        }

        internal void RemoveWatcher(string key, Relationship relationship)
        {
            List<Relationship> relationships;
            if (_watchers.TryGetValue(key, out relationships))
            {
                relationships.Remove(relationship);
                if (relationships.Count == 0) _watchers.Remove(key);
            }
        }

        private IEnumerable<Relationship> Watchers(BusinessObject bo, string propertyName, object value)
        {
            foreach (var classDef in bo.ClassDefInternal.Hierarchy)
            {
                List<Relationship> relationships;
                if (_watchers.TryGetValue(WatchKey(classDef.Key, propertyName, value), out relationships))
                {
                    foreach (var relationship in relationships.ToList()) yield return relationship;
                }
            }
        }

        /// <summary>A property of a live object changed: the relationships watching its old or new value reconsider it.</summary>
        internal void PropertyChanged(BusinessObject bo, string propertyName, object oldValue, object newValue)
        {
            if (bo.ClassDefInternal == null || _watchers.Count == 0) return;
            foreach (var relationship in Watchers(bo, propertyName, oldValue).Concat(Watchers(bo, propertyName, newValue)).Distinct().ToList())
            {
                relationship.Reconsider(bo);
            }
        }

        /// <summary>An object was marked for delete, restored or removed: the relationships watching any of its values reconsider it.</summary>
        internal void StatusChanged(BusinessObject bo)
        {
            if (bo.ClassDefInternal == null || _watchers.Count == 0) return;
            foreach (var relationship in bo.Props.SelectMany(prop => Watchers(bo, prop.PropertyName, prop.Value)).Distinct().ToList())
            {
                relationship.Reconsider(bo);
            }
        }
    }
}
