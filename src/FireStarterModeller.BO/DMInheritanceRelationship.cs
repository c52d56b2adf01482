using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMInheritanceRelationship: links a sub class to its super class, with the way the
    /// hierarchy is mapped to tables, the discriminator and the sub class's identity property.
    /// </summary>
    [Serializable]
    public class DMInheritanceRelationship : BusinessObject, ISuperClassDef
    {
        /// <summary>
        /// These names are returned only while no super class is linked. Once one is linked, the
        /// getters ignore them, though the setters still store them.
        /// </summary>
        private string _superClassName;
        private string _superClassAssemblyName;

        /// <summary>
        /// Constructor to initialise a new inheritance relationship
        /// </summary>
        public DMInheritanceRelationship() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMInheritanceRelationship(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMInheritanceRelationship(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Custom rules are set here.
        /// </summary>
        protected override void LoadBusinessObjectRules(IList<IBusinessObjectRule> boRules)
        {
            base.LoadBusinessObjectRules(boRules);
            // The base rules are loaded first and the discriminator rule is appended after them.
            boRules.Add(new DMInheritanceRelationshipDiscriminatorMustBeCompulsoryAndWriteOnceOrWriteNew());
        }

        /// <summary>
        /// Returns "SubClass inherits SuperClass"
        /// </summary>
        public override string ToString()
        {
            // String concatenation shows a missing sub or super class as an empty string.
            return SubClass + " inherits " + SuperClass;
        }

        /// <summary>
        /// Returns the discriminator property (found on the super class or its super classes), or null
        /// </summary>
        public IDMProperty GetDiscriminatorProp()
        {
            // The discriminator is looked up on the super class and its ancestors, not on the sub
            // class. The result is null when no super class is linked or no property has that
            // name.
            return SuperClass == null ? null : SuperClass.GetDMProperty(Discriminator);
        }

        /// <summary>
        /// Gets or sets the name of the super class (taken from the super class when there is one)
        /// </summary>
        public string ClassName
        {
            get { return SuperClass == null ? _superClassName : SuperClass.ClassNameBO; }
            // The stored name is used only while SuperClass is null, and setting it never renames
            // a linked super class.
            set { _superClassName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the assembly of the super class (taken from the super class when there is one)
        /// </summary>
        public string AssemblyName
        {
            get
            {
                if (SuperClass == null) return _superClassAssemblyName;
                // A linked super class without an assembly gives null, not the stored name.
                return SuperClass.Assembly == null ? null : SuperClass.Assembly.Name;
            }
            set { _superClassAssemblyName = value; }
        }

        /// <summary>
        /// Gets the name of the sub class's property that holds the ID of the super class
        /// </summary>
        string ISuperClassDef.ID
        {
            // Null when no identity property is linked.
            get { return IdentityProperty == null ? null : IdentityProperty.PropertyName; }
        }

        #region Properties

        public virtual Guid? SuperClassID
        {
            get { return (Guid?) GetPropertyValue("SuperClassID"); }
            set { SetPropertyValue("SuperClassID", value); }
        }

        public virtual Guid? IdentityPropertyID
        {
            get { return (Guid?) GetPropertyValue("IdentityPropertyID"); }
            set { SetPropertyValue("IdentityPropertyID", value); }
        }

        public virtual ORMapping? InheritanceType
        {
            get { return (ORMapping?) GetPropertyValue("InheritanceType"); }
            set { SetPropertyValue("InheritanceType", value); }
        }

        public virtual string Discriminator
        {
            get { return (string) GetPropertyValue("Discriminator"); }
            set { SetPropertyValue("Discriminator", value); }
        }

        #endregion Properties

        #region Relationships

        public virtual DMClass SuperClass
        {
            get { return Relationships.GetRelatedObject<DMClass>("SuperClass"); }
            set { Relationships.SetRelatedObject("SuperClass", value); }
        }

        public virtual DMClass SubClass
        {
            get { return Relationships.GetRelatedObject<DMClass>("SubClass"); }
            set { Relationships.SetRelatedObject("SubClass", value); }
        }

        public virtual DMProperty IdentityProperty
        {
            get { return Relationships.GetRelatedObject<DMProperty>("IdentityProperty"); }
            set { Relationships.SetRelatedObject("IdentityProperty", value); }
        }

        #endregion Relationships
    }
}
