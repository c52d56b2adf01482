// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System.Collections;
using System.Collections.Generic;
using Habanero.BO.ClassDefinition;

namespace Habanero.Base
{
    /// <summary>The definition of a class of business objects.</summary>
    public interface IClassDef
    {
        string ClassName { get; }
        string AssemblyName { get; }
        string ClassNameFull { get; }
        string DisplayName { get; }
        IPropDefCol PropDefcol { get; }
        IEnumerable<IKeyDef> KeysCol { get; }
    }

    /// <summary>A definition of a single value: a name and a type.</summary>
    public interface ISingleValueDef
    {
        string PropertyName { get; }
        string PropertyTypeName { get; }
    }

    /// <summary>The definition of a property.</summary>
    public interface IPropDef : ISingleValueDef
    {
    }

    /// <summary>The property definitions of a class.</summary>
    public interface IPropDefCol : IEnumerable<IPropDef>
    {
        void Add(IPropDef propDef);
        bool Contains(IPropDef propDef);
        bool Contains(string propertyName);
        IPropDef this[string propertyName] { get; }
        int Count { get; }
    }

    /// <summary>The definition of a key: a named set of properties.</summary>
    public interface IKeyDef : IEnumerable
    {
        void Add(IPropDef propDef);
        string KeyName { get; set; }
        int Count { get; }
        IPropDef this[string propName] { get; }
        IPropDef this[int index] { get; }
        void Clear();
    }

    /// <summary>The definition of a primary key.</summary>
    public interface IPrimaryKeyDef : IKeyDef
    {
        bool IsGuidObjectID { get; set; }
    }

    /// <summary>A pair of properties that ties an owner to a related class.</summary>
    public interface IRelPropDef
    {
        string OwnerPropertyName { get; }
        string RelatedClassPropName { get; }
    }

    /// <summary>The property pairs of a relationship.</summary>
    public interface IRelKeyDef : IEnumerable<IRelPropDef>
    {
        void Add(IRelPropDef relPropDef);
        IRelPropDef this[string propName] { get; }
    }

    /// <summary>A field of an order criteria.</summary>
    public interface IOrderCriteriaField
    {
        string PropertyName { get; }
        SortDirection SortDirection { get; }
    }

    /// <summary>The order in which business objects are sorted.</summary>
    public interface IOrderCriteria : IComparer
    {
        IOrderCriteria Add(string field);
        IOrderCriteria Add(string field, SortDirection sortDirection);
        IOrderCriteria Add(IOrderCriteriaField orderCriteriaField);
        int Compare<T>(T bo1, T bo2) where T : IBusinessObject;
        List<IOrderCriteriaField> Fields { get; }
    }

    /// <summary>A named user-interface definition of a class: a grid and a form.</summary>
    public interface IUIDef
    {
        string Name { get; }
        IUIForm UIForm { get; }
        IUIGrid UIGrid { get; }
    }

}

namespace Habanero.BO.ClassDefinition
{
    /// <summary>A grid definition.</summary>
    public interface IUIGrid
    {
        int Count { get; }
        string SortColumn { get; }
    }

    /// <summary>A form definition.</summary>
    public interface IUIForm
    {
        int Count { get; }
        string Title { get; }
    }
}
