using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using FireStarter.Base;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMProperty: a property of a <see cref="DMClass"/>, with its type, rules,
    /// lookup list and the relationships and keys it takes part in.
    /// </summary>
    [Serializable]
    public class DMProperty : BusinessObject, IDMProperty, IPropDef, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new property
        /// </summary>
        public DMProperty() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMProperty(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMProperty(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Custom rules are set here.
        /// </summary>
        protected override void LoadBusinessObjectRules(IList<IBusinessObjectRule> boRules)
        {
            base.LoadBusinessObjectRules(boRules);
            // These rules are added after the base rules and run alongside them.
            boRules.Add(new DMPropertyNameRule());
            boRules.Add(new DMPropertyNameDoesNotStartWithNumberRule());
            boRules.Add(new DMPropertyNameNoSpecialCharsRule());
            boRules.Add(new DMPropertyNameNotSameAsClassName());
            boRules.Add(new DMPropertyAutoIncrementingMustBeOfTypeInt());
            boRules.Add(new DMPropertyPropertyTypeSameAsBOLookupListClassIDType());
        }

        /// <summary>
        /// Returns the property name, or its ID, or -unnamed DMProperty-
        /// </summary>
        public override string ToString()
        {
            // The name is used first, then the ID, then a placeholder. An empty name counts as
            // missing.
            if (!string.IsNullOrEmpty(PropertyName)) return PropertyName;
            return PropertyID.HasValue ? PropertyID.ToString() : "-unnamed DMProperty-";
        }

        /// <summary>
        /// Returns a display name made from a Pascal-cased property name, e.g. "Customer Name" from "CustomerName"
        /// </summary>
        public static string GetDisplayNameFromPropertyName(string propertyName)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(propertyName)) return propertyName;
            // A space goes between a lower-case letter or digit and a capital, and before the last
            // capital of a run that starts a word. So "CustomerName" gives "Customer Name",
            // "HTMLPage" gives "HTML Page", and "Address1Line" gives "Address1 Line".
            return Regex.Replace(propertyName, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }

        /// <summary>
        /// Gets the full name of the property's type (e.g. System.String), or null when it has no type
        /// </summary>
        public string PropertyTypeString
        {
            // Null when the property has no type, so callers comparing type names get no match
            // instead of an exception.
            get { return PropertyType == null ? null : PropertyType.PropertyTypeFullName; }
        }

        /// <summary>
        /// Gets the full name of the property's type, as a property definition gives it (the same as <see cref="PropertyTypeString"/>)
        /// </summary>
        public string PropertyTypeName
        {
            get { return PropertyTypeString; }
        }

        /// <summary>
        /// Gets the name of the class the property belongs to
        /// </summary>
        public string ClassName
        {
            get { return Class == null ? null : Class.ClassNameBO; }
        }

        /// <summary>
        /// Gets whether the property is compulsory
        /// </summary>
        public bool IsCompulsory
        {
            get { return Compulsory == true; }
        }

        /// <summary>
        /// Gets whether the property is part of its class's object identity
        /// </summary>
        public bool IsPartOfObjectIdentity
        {
            get { return ObjectIdentity != null; }
        }

        /// <summary>
        /// Gets whether the property alone makes up a unique constraint
        /// </summary>
        public bool IsPartOfSingleUniqueConstraint
        {
            get
            {
                // True only when some unique constraint consists of this property alone.
                // Membership of a constraint over several properties does not count.
                return DMUniqueConstraintProperties.Any(ucProperty => ucProperty.UniqueConstraint != null
                        && ucProperty.UniqueConstraint.UniqueConstraintProperties.Count == 1);
            }
        }

        /// <summary>
        /// Returns whether the property is the owner property of a relationship to the given class
        /// </summary>
        public bool IsPartOfRelationshipToClass(IDMClass relatedClass)
        {
            // The related class is compared by reference, and relationship entries with no
            // relationship are skipped.
            return RelationshipProperties.Any(relationshipProperty => relationshipProperty.Relationship != null
                        && relationshipProperty.Relationship.RelatedClass == relatedClass);
        }

        /// <summary>
        /// Gets or sets the lookup list of the property: a <see cref="DMLookupListSimple"/> or a
        /// <see cref="DMLookupListBusinessObject"/>
        /// </summary>
        public IBusinessObject LookupList
        {
            // If both kinds are set, the simple list is returned.
            get { return (IBusinessObject) LookupListSimple ?? LookupListBusinessObject; }
            set
            {
                // Each setter receives null unless the value is of its type. Setting one kind
                // clears the other, and null or any other type clears both.
                LookupListSimple = value as DMLookupListSimple;
                LookupListBusinessObject = value as DMLookupListBusinessObject;
            }
        }

        IDMClass IDMProperty.Class
        {
            get { return Class; }
        }

        IModelElement IModelElement.Parent
        {
            get { return Class; }
            set { throw new HabaneroDeveloperException("Set the parent of the Property by setting the related Class object", ""); }
        }

        #region Properties

        public virtual Guid? PropertyID
        {
            get { return (Guid?) GetPropertyValue("PropertyID"); }
            set { SetPropertyValue("PropertyID", value); }
        }

        public virtual string PropertyName
        {
            get { return (string) GetPropertyValue("PropertyName"); }
            set { SetPropertyValue("PropertyName", value); }
        }

        public virtual string DisplayName
        {
            get { return (string) GetPropertyValue("DisplayName"); }
            set { SetPropertyValue("DisplayName", value); }
        }

        public virtual bool? Compulsory
        {
            get { return (bool?) GetPropertyValue("Compulsory"); }
            set { SetPropertyValue("Compulsory", value); }
        }

        public virtual bool? AutoIncrementing
        {
            get { return (bool?) GetPropertyValue("AutoIncrementing"); }
            set { SetPropertyValue("AutoIncrementing", value); }
        }

        public virtual PropReadWriteRule? ReadWriteRule
        {
            get { return (PropReadWriteRule?) GetPropertyValue("ReadWriteRule"); }
            set { SetPropertyValue("ReadWriteRule", value); }
        }

        public virtual string MappedDBColumnName
        {
            get { return (string) GetPropertyValue("MappedDBColumnName"); }
            set { SetPropertyValue("MappedDBColumnName", value); }
        }

        public virtual Guid? MappedDBColumnID
        {
            get { return (Guid?) GetPropertyValue("MappedDBColumnID"); }
            set { SetPropertyValue("MappedDBColumnID", value); }
        }

        public virtual int? OrdinalPosition
        {
            get { return (int?) GetPropertyValue("OrdinalPosition"); }
            set { SetPropertyValue("OrdinalPosition", value); }
        }

        public virtual string Description
        {
            get { return (string) GetPropertyValue("Description"); }
            set { SetPropertyValue("Description", value); }
        }

        public virtual bool? KeepValuePrivate
        {
            get { return (bool?) GetPropertyValue("KeepValuePrivate"); }
            set { SetPropertyValue("KeepValuePrivate", value); }
        }

        public virtual bool? Generated
        {
            get { return (bool?) GetPropertyValue("Generated"); }
            set { SetPropertyValue("Generated", value); }
        }

        #endregion Properties

        #region Relationships

        public virtual DMClass Class
        {
            get { return Relationships.GetRelatedObject<DMClass>("Class"); }
            set { Relationships.SetRelatedObject("Class", value); }
        }

        public virtual DMPropertyType PropertyType
        {
            get { return Relationships.GetRelatedObject<DMPropertyType>("PropertyType"); }
            set { Relationships.SetRelatedObject("PropertyType", value); }
        }

        /// <summary>
        /// Gets the object identity that this property is part of, if any
        /// </summary>
        public virtual DMObjectIdentity ObjectIdentity
        {
            // Read-only here. Membership is set from the identity side through its Properties
            // collection.
            get { return Relationships.GetRelatedObject<DMObjectIdentity>("ObjectIdentity"); }
        }

        /// <summary>
        /// Gets or sets the rule (with its parameters, e.g. maxLength) of the property
        /// </summary>
        public virtual DMPropRule DefaultPropRule
        {
            // Read-only here. The rule is attached from the DMPropRule side through its DMProperty
            // relationship.
            get { return Relationships.GetRelatedObject<DMPropRule>("DefaultPropRule"); }
        }

        public virtual DMLookupListSimple LookupListSimple
        {
            get { return Relationships.GetRelatedObject<DMLookupListSimple>("LookupListSimple"); }
            set { Relationships.SetRelatedObject("LookupListSimple", value); }
        }

        public virtual DMLookupListBusinessObject LookupListBusinessObject
        {
            get { return Relationships.GetRelatedObject<DMLookupListBusinessObject>("LookupListBusinessObject"); }
            set { Relationships.SetRelatedObject("LookupListBusinessObject", value); }
        }

        public virtual BusinessObjectCollection<DMRelationshipProperty> RelationshipProperties
        {
            get { return Relationships.GetRelatedCollection<DMRelationshipProperty>("RelationshipProperties"); }
        }

        public virtual BusinessObjectCollection<DMUniqueConstraintProperty> DMUniqueConstraintProperties
        {
            get { return Relationships.GetRelatedCollection<DMUniqueConstraintProperty>("DMUniqueConstraintProperties"); }
        }

        public virtual BusinessObjectCollection<UIProp> UIProps
        {
            get { return Relationships.GetRelatedCollection<UIProp>("UIProps"); }
        }

        #endregion Relationships
    }
}
