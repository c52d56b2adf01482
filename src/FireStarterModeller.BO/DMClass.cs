using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using FireStarter.Base;
using Firestarter.DB.Schema.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMClass: a class (entity) of the domain model, with its properties, object identity,
    /// unique constraints, relationships, inheritance and UI views.
    /// </summary>
    [Serializable]
    public class DMClass : BusinessObject, IDMClass, IClassDef, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new class
        /// </summary>
        public DMClass() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMClass(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMClass(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Custom rules are set here.
        /// </summary>
        protected override void LoadBusinessObjectRules(IList<IBusinessObjectRule> boRules)
        {
            base.LoadBusinessObjectRules(boRules);
            // The base rules are loaded first and the custom rule is appended after them.
            boRules.Add(new DMClassSubClassPropertyNameNotSameAsSuperClassPropertyName());
        }

        /// <summary>
        /// Returns the class name, or its ID, or -unnamed DMClass-
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ClassNameBO)) return ClassNameBO;
            // An unsaved class may have neither a name nor an ID, so a placeholder is returned
            // instead of null or empty.
            return ClassID.HasValue ? ClassID.ToString() : "-unnamed DMClass-";
        }

        /// <summary>
        /// Gets the solution that the class's assembly belongs to
        /// </summary>
        public IDMSolution Solution
        {
            // Null both when there is no assembly and when the assembly has no solution.
            get { return Assembly == null ? null : Assembly.Solution; }
        }

        /// <summary>
        /// Gets whether the class is a sub class of another class
        /// </summary>
        public bool HasSuperClass
        {
            get { return SuperClass != null; }
        }

        /// <summary>
        /// Gets the super class of this class, if it inherits from one
        /// </summary>
        public DMClass SuperClass
        {
            // Null when there is no inheritance relationship or it has no super class linked.
            get { return InheritanceSuperClassRelationship == null ? null : InheritanceSuperClassRelationship.SuperClass; }
        }

        /// <summary>
        /// Gets the properties of this class followed by those of its super classes
        /// </summary>
        public BusinessObjectCollection<DMProperty> AllProperties
        {
            get
            {
                // A new collection is built on every call, so adding to it changes no class.
                var allProperties = new BusinessObjectCollection<DMProperty>();
                // This class's own properties come first, then each super class's, nearest first.
                // The super class chain must end, because the loop follows it until a class has
                // none.
                for (DMClass dmClass = this; dmClass != null; dmClass = dmClass.SuperClass)
                {
                    foreach (DMProperty property in dmClass.Properties)
                    {
                        allProperties.Add(property);
                    }
                }
                return allProperties;
            }
        }

        /// <summary>
        /// Returns whether this class has a property with the given name
        /// </summary>
        public bool OwnsProperty(string propertyName)
        {
            return FindPropByName(propertyName) != null;
        }

        /// <summary>
        /// Returns the property of this class with the given name, or null
        /// </summary>
        public DMProperty FindPropByName(string propertyName)
        {
            // Only this class's own properties are searched. The first exact, case-sensitive match
            // wins.
            return Properties.Find(property => property.PropertyName == propertyName);
        }

        /// <summary>
        /// Returns the property of this class or of one of its super classes with the given name, or null
        /// </summary>
        public IDMProperty GetDMProperty(string propertyName)
        {
            // This class is searched before its super classes, so an own property is returned
            // before an inherited one of the same name.
            return AllProperties.Find(property => property.PropertyName == propertyName);
        }

        /// <summary>
        /// Returns the object identity of this class, or of its nearest super class that has one
        /// </summary>
        public DMObjectIdentity GetObjectID()
        {
            // The nearest identity wins, so a sub class's own identity hides its super class's.
            for (DMClass dmClass = this; dmClass != null; dmClass = dmClass.SuperClass)
            {
                if (dmClass.ObjectIdentity != null) return dmClass.ObjectIdentity;
            }
            return null;
        }

        /// <summary>
        /// Gets whether the object identity of this class is a single Guid object ID
        /// </summary>
        public bool PrimaryKeyIsID
        {
            get
            {
                DMObjectIdentity objectIdentity = GetObjectID();
                // IsObjectID is compared with true, so a null value counts as false. The result is
                // also false when no class in the chain has an identity.
                return objectIdentity != null && objectIdentity.IsObjectID == true;
            }
        }

        /// <summary>
        /// Gets whether any relationship of this class has its foreign key on the related class
        /// </summary>
        public bool HasRelationshipsWithRelatedFK
        {
            // Only relationships this class owns are checked, and a class with none gives false.
            get { return RelationshipsDM.Any(relationship => relationship.RelatedBOHasForeignKey); }
        }

        /// <summary>
        /// Creates a new (unsaved) unique constraint on this class made up of the given properties
        /// </summary>
        public DMUniqueConstraint CreateUnsavedUniqueConstraint(IList<DMProperty> properties)
        {
            // Created through the collection, so the constraint belongs to this class without
            // being saved. An empty list gives a constraint with no properties.
            DMUniqueConstraint uniqueConstraint = UniqueConstraints.CreateBusinessObject();
            foreach (DMProperty property in properties)
            {
                // Properties are added in list order.
                uniqueConstraint.AddPropertyInfo(property);
            }
            return uniqueConstraint;
        }

        /// <summary>
        /// Gives a class that has no object identity one made of a new Guid property named after the class
        /// (e.g. CustomerID).
        /// </summary>
        public void CreateObjectIdWithDefaultProp()
        {
            // Does nothing when an identity already exists, even one that is not a Guid ID.
            if (ObjectIdentity != null) return;
            DMProperty idProperty = Properties.CreateBusinessObject();
            // String concatenation turns a null class name into "", so "Customer" gives
            // "CustomerID" and a null name gives "ID".
            idProperty.PropertyName = ClassNameBO + "ID";
            // Solution is null when the class has no assembly, and that null is passed on as it
            // is.
            idProperty.PropertyType = DMPropertyType.FindOrCreate((DMSolution) Solution, "System", "Guid");
            // Setting Class links the identity to this class. ObjectIdentity has no setter, so
            // this is the only way to link it.
            var objectIdentity = new DMObjectIdentity {Class = this};
            objectIdentity.Properties.Add(idProperty);
            // IsObjectID is set after the property has been added.
            objectIdentity.IsObjectID = true;
        }

        /// <summary>
        /// Returns the view name if no other view of this class has it, else the view name followed by the
        /// lowest number that makes it unique.
        /// </summary>
        public string GetUniqueViewNameWithSuffix(string viewName)
        {
            // Two or more views must share the name before a suffix is added. A view checking its
            // own name is not counted against itself.
            if (UIViews.Count(view => view.ViewName == viewName) <= 1) return viewName;
            int suffix = 1;
            while (UIViews.Any(view => view.ViewName == viewName + suffix)) suffix++;
            // The lowest free number is used, e.g. views "Edit", "Edit", "Edit1" give "Edit2".
            return viewName + suffix;
        }

        #region IClassDef Implementation

        /// <summary>
        /// Gets the name of the assembly that the class belongs to
        /// </summary>
        public string AssemblyName
        {
            // Null when the class has no assembly.
            get { return Assembly == null ? null : Assembly.Name; }
        }

        string IClassDef.ClassName
        {
            get { return ClassNameBO; }
        }

        string IClassDef.ClassNameFull
        {
            // A null assembly name gives a leading dot, e.g. ".Customer".
            get { return AssemblyName + "." + ClassNameBO; }
        }

        IPropDefCol IClassDef.PropDefcol
        {
            get
            {
                // A new collection is built on every call, so later changes to Properties do not
                // reach an earlier copy.
                var propDefCol = new DMPropertyCollection();
                foreach (DMProperty property in Properties)
                {
                    propDefCol.Add(property);
                }
                return propDefCol;
            }
        }

        IEnumerable<IKeyDef> IClassDef.KeysCol
        {
            // The cast runs lazily as the sequence is read. Every unique constraint must implement
            // IKeyDef, or enumeration throws InvalidCastException.
            get { return UniqueConstraints.Cast<IKeyDef>(); }
        }

        #endregion IClassDef Implementation

        /// <summary>
        /// The setter always throws, so a class is moved only by setting Assembly.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return Assembly; }
            set { throw new HabaneroDeveloperException("Set the parent of the Class by setting the related Assembly object", ""); }
        }

        #region Properties

        public virtual Guid? ClassID
        {
            get { return (Guid?) GetPropertyValue("ClassID"); }
            set { SetPropertyValue("ClassID", value); }
        }

        public virtual string ClassNameBO
        {
            get { return (string) GetPropertyValue("ClassNameBO"); }
            set { SetPropertyValue("ClassNameBO", value); }
        }

        public virtual string DisplayName
        {
            get { return (string) GetPropertyValue("DisplayName"); }
            set { SetPropertyValue("DisplayName", value); }
        }

        public virtual string ClassDescription
        {
            get { return (string) GetPropertyValue("ClassDescription"); }
            set { SetPropertyValue("ClassDescription", value); }
        }

        public virtual string MappedTableName
        {
            get { return (string) GetPropertyValue("MappedTableName"); }
            set { SetPropertyValue("MappedTableName", value); }
        }

        public virtual string MappedSchemaName
        {
            get { return (string) GetPropertyValue("MappedSchemaName"); }
            set { SetPropertyValue("MappedSchemaName", value); }
        }

        public virtual Guid? MappedTableID
        {
            get { return (Guid?) GetPropertyValue("MappedTableID"); }
            set { SetPropertyValue("MappedTableID", value); }
        }

        public virtual bool? Generated
        {
            get { return (bool?) GetPropertyValue("Generated"); }
            set { SetPropertyValue("Generated", value); }
        }

        #endregion Properties

        #region Relationships

        public virtual DMAssembly Assembly
        {
            get { return Relationships.GetRelatedObject<DMAssembly>("Assembly"); }
            set { Relationships.SetRelatedObject("Assembly", value); }
        }

        /// <summary>
        /// Gets or sets the database table that this class was imported from
        /// </summary>
        public virtual IDBTable MappedDBTable
        {
            // The relationship is read as the concrete DBTable although the property is typed
            // IDBTable.
            get { return Relationships.GetRelatedObject<DBTable>("MappedDBTable"); }
            set { Relationships.SetRelatedObject("MappedDBTable", value); }
        }

        public virtual BusinessObjectCollection<DMProperty> Properties
        {
            get { return Relationships.GetRelatedCollection<DMProperty>("Properties"); }
        }

        public virtual DMObjectIdentity ObjectIdentity
        {
            // There is no setter; the identity is linked by setting DMObjectIdentity.Class.
            get { return Relationships.GetRelatedObject<DMObjectIdentity>("ObjectIdentity"); }
        }

        public virtual BusinessObjectCollection<DMUniqueConstraint> UniqueConstraints
        {
            get { return Relationships.GetRelatedCollection<DMUniqueConstraint>("UniqueConstraints"); }
        }

        /// <summary>
        /// Gets the relationships that this class owns
        /// </summary>
        public virtual BusinessObjectCollection<DMRelationship> OwnerRelationships
        {
            get { return Relationships.GetRelatedCollection<DMRelationship>("OwnerRelationships"); }
        }

        /// <summary>
        /// Gets the relationships that this class owns (the same collection as <see cref="OwnerRelationships"/>)
        /// </summary>
        public virtual BusinessObjectCollection<DMRelationship> RelationshipsDM
        {
            // This returns the same collection object, so a change made through one name shows
            // through the others.
            get { return OwnerRelationships; }
        }

        /// <summary>
        /// Gets the relationships that this class owns (the same collection as <see cref="OwnerRelationships"/>)
        /// </summary>
        public virtual BusinessObjectCollection<DMRelationship> RelatedRelationships
        {
            // This is the owned relationships again, not a separate set of relationships from
            // other classes.
            get { return OwnerRelationships; }
        }

        /// <summary>
        /// Gets or sets the inheritance relationship to this class's super class
        /// </summary>
        public virtual DMInheritanceRelationship InheritanceSuperClassRelationship
        {
            get { return Relationships.GetRelatedObject<DMInheritanceRelationship>("InheritanceSuperClassRelationship"); }
            set { Relationships.SetRelatedObject("InheritanceSuperClassRelationship", value); }
        }

        public virtual BusinessObjectCollection<DMInheritanceRelationship> SubClassRelationships
        {
            get { return Relationships.GetRelatedCollection<DMInheritanceRelationship>("SubClassRelationships"); }
        }

        public virtual BusinessObjectCollection<DMLookupListBusinessObject> DMLookupListBusinessObjects
        {
            get { return Relationships.GetRelatedCollection<DMLookupListBusinessObject>("DMLookupListBusinessObjects"); }
        }

        public virtual BusinessObjectCollection<UIView> UIViews
        {
            get { return Relationships.GetRelatedCollection<UIView>("UIViews"); }
        }

        #endregion Relationships
    }
}
