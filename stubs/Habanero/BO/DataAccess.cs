// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO.ClassDefinition;

namespace Habanero.BO
{
    /// <summary>Reads and writes business objects for the application.</summary>
    public interface IDataAccessor
    {
        IBusinessObjectLoader BusinessObjectLoader { get; }
        ITransactionCommitter CreateTransactionCommitter();
    }

    /// <summary>Loads saved business objects.</summary>
    public interface IBusinessObjectLoader
    {
        T GetBusinessObject<T>(IPrimaryKey primaryKey) where T : class, IBusinessObject;
        T GetBusinessObject<T>(Criteria criteria) where T : class, IBusinessObject;
        BusinessObjectCollection<T> GetBusinessObjectCollection<T>(Criteria criteria) where T : class, IBusinessObject;
        BusinessObjectCollection<T> GetBusinessObjectCollection<T>(Criteria criteria, string orderCriteria) where T : class, IBusinessObject;
        IList<IBusinessObject> GetBusinessObjectCollection(ClassDef classDef, Criteria criteria, string orderCriteria);
    }

    /// <summary>The saved business objects, kept in memory.</summary>
    public class DataStoreInMemory
    {
        private readonly Dictionary<Guid, IBusinessObject> _objects = new Dictionary<Guid, IBusinessObject>();

        public Dictionary<Guid, IBusinessObject> AllObjects { get { return _objects; } }
        public int Count { get { return _objects.Count; } }
        public void Add(IBusinessObject bo) { _objects[((BusinessObject) bo).ObjectID] = bo; }
        public void Remove(IBusinessObject bo) { _objects.Remove(((BusinessObject) bo).ObjectID); }
        public void ClearAllBusinessObjects() { _objects.Clear(); }

        /// <summary>The saved objects of the class (or its sub classes) that match the criteria.</summary>
        public List<IBusinessObject> FindAll(ClassDef classDef, Criteria criteria)
        {
            return _objects.Values.Where(bo =>
            {
                var boClassDef = ((BusinessObject) bo).ClassDefInternal;
                return (boClassDef.Key == classDef.Key || boClassDef.IsSubClassOf(classDef)) && (criteria == null || criteria.IsMatch(bo));
            }).ToList();
        }
    }

    /// <summary>Loads business objects from a <see cref="DataStoreInMemory"/>.</summary>
    public class BusinessObjectLoaderInMemory : IBusinessObjectLoader
    {
        private readonly DataStoreInMemory _dataStore;

        public BusinessObjectLoaderInMemory(DataStoreInMemory dataStore) { _dataStore = dataStore; }

        public T GetBusinessObject<T>(IPrimaryKey primaryKey) where T : class, IBusinessObject
        {
            var bo = GetBusinessObject<T>(Criteria.FromPrimaryKey(primaryKey));
            if (bo == null)
            {
                throw new BusObjDeleteConcurrencyControlException(string.Format(
                    "A '{0}' with the identity '{1}' was not found: it was deleted or never saved.", typeof (T).Name, primaryKey));
            }
            return bo;
        }

        public T GetBusinessObject<T>(Criteria criteria) where T : class, IBusinessObject
        {
            var found = _dataStore.FindAll(ClassDef.ClassDefs[typeof (T)], criteria);
            if (found.Count > 1)
            {
                throw new HabaneroDeveloperException("More than one '" + typeof (T).Name + "' matches " + criteria + ".", "");
            }
            return (T) found.FirstOrDefault();
        }

        public BusinessObjectCollection<T> GetBusinessObjectCollection<T>(Criteria criteria) where T : class, IBusinessObject
        {
            return GetBusinessObjectCollection<T>(criteria, "");
        }

        public BusinessObjectCollection<T> GetBusinessObjectCollection<T>(Criteria criteria, string orderCriteria) where T : class, IBusinessObject
        {
            var collection = new BusinessObjectCollection<T>();
            collection.Load(criteria, orderCriteria);
            return collection;
        }

        public IList<IBusinessObject> GetBusinessObjectCollection(ClassDef classDef, Criteria criteria, string orderCriteria)
        {
            var found = _dataStore.FindAll(classDef, criteria);
            if (!string.IsNullOrEmpty(orderCriteria)) found = found.OrderBy(bo => bo, new OrderComparer<IBusinessObject>(OrderCriteria.FromString(orderCriteria))).ToList();
            return found;
        }
    }

    /// <summary>The data accessor that keeps the application's business objects in memory.</summary>
    public class DataAccessorInMemory : IDataAccessor
    {
        public DataAccessorInMemory() : this(new DataStoreInMemory()) { }

        public DataAccessorInMemory(DataStoreInMemory dataStore)
        {
            DataStore = dataStore;
            BusinessObjectLoader = new BusinessObjectLoaderInMemory(dataStore);
        }

        public DataStoreInMemory DataStore { get; private set; }
        public IBusinessObjectLoader BusinessObjectLoader { get; private set; }
        public ITransactionCommitter CreateTransactionCommitter() { return new TransactionCommitterInMemory(DataStore); }
    }

    /// <summary>The application's data accessor and other registrations.</summary>
    public static class BORegistry
    {
        private static IDataAccessor _dataAccessor = new DataAccessorInMemory();

        public static IDataAccessor DataAccessor
        {
            get { return _dataAccessor; }
            set { _dataAccessor = value; }
        }
    }

    /// <summary>Loads saved business objects through the application's data accessor.</summary>
    public static class Broker
    {
        public static T GetBusinessObject<T>(IPrimaryKey primaryKey) where T : class, IBusinessObject
        {
            return BORegistry.DataAccessor.BusinessObjectLoader.GetBusinessObject<T>(primaryKey);
        }

        public static T GetBusinessObject<T>(Criteria criteria) where T : class, IBusinessObject
        {
            return BORegistry.DataAccessor.BusinessObjectLoader.GetBusinessObject<T>(criteria);
        }

        public static BusinessObjectCollection<T> GetBusinessObjectCollection<T>(Criteria criteria) where T : class, IBusinessObject
        {
            return BORegistry.DataAccessor.BusinessObjectLoader.GetBusinessObjectCollection<T>(criteria);
        }

        public static BusinessObjectCollection<T> GetBusinessObjectCollection<T>(Criteria criteria, string orderCriteria) where T : class, IBusinessObject
        {
            return BORegistry.DataAccessor.BusinessObjectLoader.GetBusinessObjectCollection<T>(criteria, orderCriteria);
        }
    }

    /// <summary>
    /// Saves a set of business objects as one: with the objects they compose or aggregate (at any depth) and their deleted
    /// related objects, deleting or
    /// dereferencing the children of deleted objects as their relationships say, after checking every rule and key.
    /// </summary>
    public class TransactionCommitterInMemory : ITransactionCommitter
    {
        private readonly DataStoreInMemory _dataStore;
        private readonly List<BusinessObject> _businessObjects = new List<BusinessObject>();

        public TransactionCommitterInMemory(DataStoreInMemory dataStore) { _dataStore = dataStore; }

        public IList<BusinessObject> BusinessObjects { get { return _businessObjects; } }

        public void AddBusinessObject(IBusinessObject bo)
        {
            var businessObject = (BusinessObject) bo;
            if (_businessObjects.Contains(businessObject)) return;
            _businessObjects.Add(businessObject);
            if (businessObject.Status.IsDeleted) return;
            foreach (var relationship in ((RelationshipCol) businessObject.Relationships).All)
            {
                if (relationship.RelationshipType == RelationshipType.Association && relationship.OwnerHasForeignKey) continue;
                var related = relationship.RelationshipType == RelationshipType.Association
                    ? relationship.DirtyRelatedObjects.Where(child => child.Status.IsDeleted)
                    : relationship.CurrentRelatedObjects.Concat(relationship.DirtyRelatedObjects);
                foreach (var child in related.ToList()) AddBusinessObject(child);
            }
        }

        public void CommitTransaction()
        {
            var prepared = new HashSet<BusinessObject>();
            for (int i = 0; i < _businessObjects.Count; i++)
            {
                var bo = _businessObjects[i];
                if (!prepared.Add(bo)) continue;
                if (bo.Status.IsDeleted) DeleteChildren(bo);
                else if (bo.Status.IsNew || bo.Status.IsDirty) bo.UpdateObjectBeforePersisting(this);
            }
            var toPersist = _businessObjects.Where(bo => bo.Status.IsNew || bo.Status.IsDirty || bo.Status.IsDeleted).ToList();
            CheckValid(toPersist.Where(bo => !bo.Status.IsDeleted).ToList());
            foreach (var bo in toPersist)
            {
                if (bo.Status.IsDeleted) _dataStore.Remove(bo);
                else _dataStore.Add(bo);
            }
            foreach (var bo in toPersist) bo.AfterPersisted();
        }

        private void DeleteChildren(BusinessObject bo)
        {
            foreach (var relationship in ((RelationshipCol) bo.Relationships).All.Where(rel => !rel.OwnerHasForeignKey))
            {
                switch (relationship.DeleteParentAction)
                {
                    case DeleteParentAction.DeleteRelated:
                        foreach (var child in relationship.CurrentRelatedObjects)
                        {
                            child.MarkForDelete();
                            AddBusinessObject(child);
                        }
                        break;
                    case DeleteParentAction.DereferenceRelated:
                        foreach (var child in relationship.CurrentRelatedObjects)
                        {
                            relationship.SetRelatedKey(child, true);
                            AddBusinessObject(child);
                        }
                        break;
                    case DeleteParentAction.Prevent:
                        ((RelationshipCol) bo.Relationships).CheckDeletePrevented();
                        break;
                }
            }
        }

        private void CheckValid(IList<BusinessObject> businessObjects)
        {
            var errors = new List<string>();
            foreach (var bo in businessObjects)
            {
                string message;
                if (!bo.Status.IsValid(out message)) errors.Add(string.Format("{0} '{1}': {2}", bo.ClassDef.ClassName, bo, message));
            }
            if (errors.Count > 0)
            {
                throw new BusObjectInAnInvalidStateException(string.Join(Environment.NewLine, errors.ToArray()));
            }
            foreach (var bo in businessObjects) CheckKeys(bo, businessObjects);
        }

        private void CheckKeys(BusinessObject bo, IList<BusinessObject> saving)
        {
            foreach (var keyDef in bo.ClassDefInternal.KeysColIncludingInheritance)
            {
                var key = keyDef.CreateBOKey(bo.Props);
                if (key.Count == 0 || (keyDef.IgnoreIfNull && key.HasNullValue)) continue;
                var criteria = key.GetCriteria();
                var others = _dataStore.FindAll(bo.ClassDefInternal, criteria).Cast<BusinessObject>()
                    .Concat(saving.Where(other => other.ClassDefInternal == bo.ClassDefInternal && criteria.IsMatch(other)))
                    .Where(other => !ReferenceEquals(other, bo) && !(other.Status.IsDeleted && saving.Contains(other)) && criteria.IsMatch(other));
                if (others.Any())
                {
                    throw new BusObjDuplicateConcurrencyControlException(!string.IsNullOrEmpty(keyDef.Message) ? keyDef.Message : string.Format(
                        "A '{0}' already exists with the same identifier: {1}.", bo.ClassDef.ClassName,
                        string.Join(", ", key.Select(prop => prop.PropertyName + " = " + prop.PropertyValueString).ToArray())));
                }
            }
        }
    }
}
