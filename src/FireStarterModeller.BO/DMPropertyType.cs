using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FireStarter.Base;
using FireStarterModeller.BO;
using Habanero.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.Util;
using System.Xml.Schema;
using System.Xml.Serialization;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
///<summary>
/// Represents a type of property in the modeller model.  This is used in conjunction with the <see cref="DMProperty"/> object
/// and describes the type that the property will be generated for.
///</summary>
[Serializable]
    public class DMPropertyType : BusinessObject, IModelPropertyType, IModelElement, IMergableBo
{
    /// <summary>
    /// These constants have the same form as PropertyTypeFullName, which is assembly name, a dot,
    /// then type name.
    /// </summary>
    public const string PROP_TYPE_INT32 = "System.Int32";
    public const string PROP_TYPE_STRING = "System.String";
    public const string PROP_TYPE_DECIMAL = "System.Decimal";
    public const string PROP_TYPE_SINGLE = "System.Single";
    public const string PROP_TYPE_DOUBLE = "System.Double";
    public const string PROP_TYPE_DATETIME = "System.DateTime";
    public const string PROP_TYPE_GUID = "System.Guid";
    public const string PROP_TYPE_TIMESPAN = "System.TimeSpan";
    public const string PROP_TYPE_INT64 = "System.Int64";

    /// <summary>
    /// Routes through the ClassDef constructor so that SetUpPropertyLinks runs for a default
    /// instance.
    /// </summary>
    public DMPropertyType() : this((ClassDef)null) {}
    /// <summary>
    /// This chains to the base default constructor, not to the ClassDef one, so SetUpPropertyLinks
    /// is not called here.
    /// </summary>
    public DMPropertyType(string assemblyName, string propertyTypeName)
    {
        AssemblyName = assemblyName;
        PropertyTypeName = propertyTypeName;
    }

    /// <summary>
    /// Any TypeLoader failure reaches the caller. GetTypeObject returns null for the same failure.
    /// </summary>
    public Type GetActualType()
    {
        return TypeLoader.LoadType(AssemblyName, PropertyTypeName);
    }


    protected internal DMPropertyType(ClassDef def) : base(def)
    {
        SetUpPropertyLinks();
    }

    protected DMPropertyType(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        SetUpPropertyLinks();
    }

    private void SetUpPropertyLinks()
    {
    }

    public override string ToString()
    {
        // Fallback order is the name, then the ID, then a fixed placeholder. This keeps the text
        // non-empty for new, unnamed instances.
        if (string.IsNullOrEmpty(PropertyTypeName))
        {
            if (PropertyTypeID.HasValue)
            {
                return Convert.ToString(PropertyTypeID);
            }
            return "-unnamed propertyType-";
        }
        return PropertyTypeName;
    }

    public string PropertyTypeFullName
    {
        // For example, AssemblyName "System" and PropertyTypeName "Int32" give "System.Int32", the
        // same text as PROP_TYPE_INT32. A null AssemblyName gives ".Int32".
        get { return AssemblyName + "." + PropertyTypeName; }
    }

    public override bool IsEditable(out string message)
    {
        if (!base.IsEditable(out message)) return false;
        // A type with no assembly name is always editable. Otherwise any assembly name starting
        // with "System" blocks editing.
        if (string.IsNullOrEmpty(AssemblyName)) return true;
        // The message is set before the check, so it is also filled when true is returned. Read it
        // only on false.
        message = "The Property Type '" + PropertyTypeName + "' with the Assembly Name '" + AssemblyName +
                   "' cannot be edited.";
        return !AssemblyName.StartsWith("System");
    }

    public override bool IsDeletable(out string message)
    {
        if (!base.IsDeletable(out message)) return false;
        if (string.IsNullOrEmpty(AssemblyName)) return true;
        // ForceDelete skips the "System" protection, but the base deletability check above still
        // applies.
        if (ForceDelete) return true;
        message = "The Property Type '" + PropertyTypeName + "' with the Assembly Name '" + AssemblyName +
                  "' cannot be deleted.";
        return !AssemblyName.StartsWith("System");
    }

    /// <summary>
    /// Retrieves a <see cref="DMPropertyType"/> by its path 
    /// with the PropertyType's Solution
    /// </summary>
    /// <param name="solution">The solution that contains this <see cref="DMPropertyType"/></param>
    /// <param name="assembly">The assembly to search for</param>
    /// <param name="typeName">The type to search for within the given assembly</param>
    public static DMPropertyType Find(DMSolution solution, string assembly, string typeName)
    {
        // The match is exact and case-sensitive on both names. A null solution throws here,
        // because only FindOrCreate checks for it.
        return solution.PropertyTypes.Find(type => type.AssemblyName == assembly && type.PropertyTypeName == typeName);
    }


    IModelElement IModelElement.Parent
    {
        get { return this.Solution; }
        // The parent is derived from Solution, so this interface path refuses writes.
        set { throw new HabaneroDeveloperException("Set the parent of the PropertyType by setting the related Solution object", "");}
    }

    bool IModelPropertyType.IsValueType
    {
        get
        {
            var type = GetTypeObject();
            // False when the type cannot be loaded, so an unresolvable type counts as a reference
            // type.
            return type != null && (type.IsValueType || type.IsEnum);
        }
    }

    private Type GetTypeObject()
    {
        // Every load failure is swallowed so that IsValueType can be read for types that do not
        // resolve.
        try
        {
            var type = TypeLoader.LoadType(AssemblyName, PropertyTypeName);
            return type;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Uses the supplied parameters to locate the matching <see cref="DMPropertyType"/> object.  If
    /// none exists, a new one will be created.
    /// </summary>
    /// <param name="solution">The <see cref="DMSolution"/> to look under for the <see cref="DMPropertyType"/></param>
    /// <param name="assembly">The name of the assembly</param>
    /// <param name="typeName">The name of the type in the assembly</param>
    /// <returns>The new or existing <see cref="DMPropertyType"/>"/></returns>
    public static DMPropertyType FindOrCreate(DMSolution solution, string assembly, string typeName)
    {
        if (solution == null) throw new ArgumentNullException("solution");
        DMPropertyType propType = Find(solution, assembly, typeName);
        if (propType == null)
        {
            // Created through the solution's own collection, so the new type belongs to that
            // solution's PropertyTypes.
            propType = solution.PropertyTypes.CreateBusinessObject();
            propType.AssemblyName = assembly;
            propType.PropertyTypeName = typeName;
        }
        return propType;
    }

    ChangeType IMergableBo.PendingChangeType { get; set; }
    /// <summary>
    /// Approval is not tracked for property types: reads are always true and writes are ignored.
    /// </summary>
    bool IMergableBo.PendingChangeApproved { get { return true; } set { } }

    /// <summary>
    /// Held in memory only. It is not a business object property, so it does not survive a reload.
    /// </summary>
    public bool ForceDelete { get; set; }
    public virtual string PropertyTypeName
    {
        get { return (string)this.GetPropertyValue("PropertyTypeName"); }
        set { this.SetPropertyValue("PropertyTypeName", value); }
    }

    ///<summary>
    /// What assembly the type will be in. <br/>
    /// </summary>
    public virtual string AssemblyName
    {
        get { return (string)this.GetPropertyValue("AssemblyName"); }
        set { this.SetPropertyValue("AssemblyName", value); }
    }

///<summary>
/// A unique Identifier to represent a <see cref="DMPropertyType"/>. See <see cref="Guid"/> for more information.
///</summary>
public virtual System.Nullable<System.Guid> PropertyTypeID
{
    get { return (System.Nullable<System.Guid>)this.GetPropertyValue("PropertyTypeID"); }
    set { this.SetPropertyValue("PropertyTypeID", value); }
}

///<summary>
/// A unique Identifier to represent a <see cref="DMSolution"/>. See <see cref="Guid"/> for more information.
///</summary>
public virtual System.Nullable<System.Guid> SolutionID
{
    get { return (System.Nullable<System.Guid>)this.GetPropertyValue("SolutionID"); }
    set { this.SetPropertyValue("SolutionID", value); }
}


///<summary>
/// A one-to-many relationship accessor property used for navigating among related objects
///</summary>
public virtual DMSolution Solution
{
    get { return this.Relationships.GetRelatedObject<DMSolution>("Solution"); }
    set { this.Relationships.SetRelatedObject("Solution", value); }
}



}
}
