// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace Habanero.Base
{
    /// <summary>How serious a broken rule is: errors stop a save, warnings and suggestions don't.</summary>
    public enum ErrorLevel { Error, Warning, Suggestion }

    /// <summary>When a property may be written.</summary>
    public enum PropReadWriteRule { ReadWrite, ReadOnly, WriteOnce, WriteNotNew, WriteNew }

    /// <summary>What happens to the related objects when the owner is deleted.</summary>
    public enum DeleteParentAction { DeleteRelated, DereferenceRelated, Prevent, DoNothing }

    /// <summary>How strongly the owner holds the related objects.</summary>
    public enum RelationshipType { Association, Aggregation, Composition }

    /// <summary>Sort direction of an order criteria field.</summary>
    public enum SortDirection { Ascending, Descending }

    /// <summary>A business object: properties, relationships and a persistence status, defined by a class def.</summary>
    public interface IBusinessObject
    {
        IClassDef ClassDef { get; }
        IPrimaryKey ID { get; }
        IBOPropCol Props { get; }
        IRelationshipCol Relationships { get; }
        IBOStatus Status { get; }
        object GetPropertyValue(string propName);
        void SetPropertyValue(string propName, object propValue);
        void Save();
        void MarkForDelete();
        void CancelEdits();
        bool IsEditable(out string message);
        bool IsDeletable(out string message);
        event EventHandler<BOEventArgs> Updated;
        event EventHandler<BOPropUpdatedEventArgs> PropertyUpdated;
        event EventHandler<BOEventArgs> Saved;
        event EventHandler<BOEventArgs> Deleted;
        event EventHandler<BOEventArgs> MarkedForDeletion;
        event EventHandler<BOEventArgs> Restored;
    }

    /// <summary>A property value of a business object.</summary>
    public interface IBOProp
    {
        string PropertyName { get; }
        object Value { get; set; }
        object PersistedPropertyValue { get; }
        string PropertyValueString { get; }
        bool IsDirty { get; }
        bool IsValid { get; }
        string InvalidReason { get; }
        IPropDef PropDef { get; }
        Type PropertyType { get; }
        string DisplayName { get; }
        IBusinessObject BusinessObject { get; }
        void BackupPropValue();
        event EventHandler<BOPropEventArgs> Updated;
    }

    /// <summary>The properties of a business object, by name.</summary>
    public interface IBOPropCol : IEnumerable<IBOProp>
    {
        IBOProp this[string propName] { get; }
        bool Contains(string propName);
        int Count { get; }
    }

    /// <summary>The persistence and validity status of a business object.</summary>
    public interface IBOStatus
    {
        bool IsNew { get; }
        bool IsDirty { get; }
        bool IsDeleted { get; }
        bool IsEditing { get; }
        bool IsValid();
        bool IsValid(out string message);
        string IsValidMessage { get; }
        bool HasWarnings(out IList<IBOError> warnings);
        IBusinessObject BusinessObject { get; }
    }

    /// <summary>A broken rule, with its level, for a business object.</summary>
    public interface IBOError
    {
        string Message { get; }
        ErrorLevel Level { get; }
        IBusinessObject BusinessObject { get; set; }
    }

    /// <summary>A broken rule, with its level.</summary>
    public class BOError : IBOError
    {
        public BOError(string message, ErrorLevel level)
        {
            Message = message;
            Level = level;
        }

        public string Message { get; private set; }
        public ErrorLevel Level { get; private set; }
        public IBusinessObject BusinessObject { get; set; }
        public override string ToString() { return Message; }
    }

    /// <summary>A rule over a whole business object.</summary>
    public interface IBusinessObjectRule
    {
        bool IsValid();
        bool IsValid(IBusinessObject bo);
        string Name { get; }
        string Message { get; }
        ErrorLevel ErrorLevel { get; }
    }

    /// <summary>The values of a key of a business object.</summary>
    public interface IBOKey : IEnumerable<IBOProp>
    {
        string KeyName { get; }
        int Count { get; }
        IBOProp this[int index] { get; }
        IBOProp this[string propName] { get; }
    }

    /// <summary>The primary key of a business object.</summary>
    public interface IPrimaryKey : IBOKey
    {
        Guid ObjectID { get; }
        object GetAsValue();
        Guid GetAsGuid();
    }

    /// <summary>The values that tie an object to its related objects.</summary>
    public interface IRelKey
    {
        Criteria Criteria { get; }
        bool HasRelatedObject();
    }

    /// <summary>A relationship from a business object to others.</summary>
    public interface IRelationship
    {
        string RelationshipName { get; }
        RelationshipDef RelationshipDef { get; }
        IBusinessObject OwningBO { get; }
        RelationshipType RelationshipType { get; }
        DeleteParentAction DeleteParentAction { get; }
        IClassDef RelatedObjectClassDef { get; }
    }

    /// <summary>A relationship to one object.</summary>
    public interface ISingleRelationship : IRelationship
    {
        IBusinessObject GetRelatedObject();
        void SetRelatedObject(IBusinessObject relatedObject);
        event EventHandler<BOEventArgs> RelatedBusinessObjectChanged;
    }

    /// <summary>A relationship to a collection of objects.</summary>
    public interface IMultipleRelationship : IRelationship
    {
        IBusinessObjectCollection BusinessObjectCollection { get; }
        IBusinessObjectCollection CurrentBusinessObjectCollection { get; }
    }

    /// <summary>The relationships of a business object, by name.</summary>
    public interface IRelationshipCol : IEnumerable<IRelationship>
    {
        IRelationship this[string relationshipName] { get; }
        bool Contains(string relationshipName);
        int Count { get; }
        IBusinessObject GetRelatedObject(string relationshipName);
        T GetRelatedObject<T>(string relationshipName) where T : class, IBusinessObject;
        void SetRelatedObject(string relationshipName, IBusinessObject relatedObject);
        IBusinessObjectCollection GetRelatedCollection(string relationshipName);
        BusinessObjectCollection<T> GetRelatedCollection<T>(string relationshipName) where T : class, IBusinessObject;
        SingleRelationship<T> GetSingle<T>(string relationshipName) where T : class, IBusinessObject;
        MultipleRelationship<T> GetMultiple<T>(string relationshipName) where T : class, IBusinessObject;
    }

    /// <summary>A collection of business objects.</summary>
    public interface IBusinessObjectCollection : IEnumerable
    {
        int Count { get; }
        IBusinessObject this[int index] { get; }
        IClassDef ClassDef { get; }
        IBusinessObject CreateBusinessObject();
        void Add(IBusinessObject bo);
        bool Remove(IBusinessObject bo);
        bool Contains(IBusinessObject bo);
        void CopyTo(Array array, int index);
        void LoadAll();
        void SaveAll();
        void CancelEdits();
    }

    /// <summary>Saves a set of business objects together.</summary>
    public interface ITransactionCommitter
    {
        void AddBusinessObject(IBusinessObject bo);
        void CommitTransaction();
    }

    /// <summary>Shows an error to the user.</summary>
    public interface IExceptionNotifier
    {
        void Notify(Exception ex, string furtherMessage, string title);
    }

    /// <summary>The application-wide settings and services.</summary>
    public static class GlobalRegistry
    {
        public static IExceptionNotifier UIExceptionNotifier { get; set; }
        public static string ApplicationName { get; set; }
        public static string ApplicationVersion { get; set; }
    }

    /// <summary>An event about a business object.</summary>
    public class BOEventArgs : EventArgs
    {
        public BOEventArgs(IBusinessObject bo) { BusinessObject = bo; }
        public IBusinessObject BusinessObject { get; private set; }
    }

    /// <summary>An event about a business object of type T.</summary>
    public class BOEventArgs<T> : BOEventArgs where T : IBusinessObject
    {
        public BOEventArgs(T bo) : base(bo) { }
        public new T BusinessObject { get { return (T) base.BusinessObject; } }
    }

    /// <summary>An event about a change to a property of a business object.</summary>
    public class BOPropUpdatedEventArgs : BOEventArgs
    {
        public BOPropUpdatedEventArgs(IBusinessObject bo, IBOProp prop) : base(bo) { Prop = prop; }
        public IBOProp Prop { get; private set; }
    }

    /// <summary>An event about a change to a property of a business object of type T.</summary>
    public class BOPropUpdatedEventArgs<T> : BOEventArgs<T> where T : IBusinessObject
    {
        public BOPropUpdatedEventArgs(T bo, IBOProp prop) : base(bo) { Prop = prop; }
        public IBOProp Prop { get; private set; }
    }

    /// <summary>An event about a property.</summary>
    public class BOPropEventArgs : EventArgs
    {
        public BOPropEventArgs(IBOProp prop) { Prop = prop; }
        public IBOProp Prop { get; private set; }
    }
}
