using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMLookupListBusinessObject: a lookup list of a <see cref="DMProperty"/> whose
    /// items are the objects of another class (<see cref="DMClass"/>), filtered by criteria and sorted.
    /// </summary>
    [Serializable]
    public class DMLookupListBusinessObject : BusinessObject
    {
        /// <summary>
        /// These names are returned only while no class is linked. Once one is linked, the getters
        /// ignore them, though the setters still store them.
        /// </summary>
        private string _className;
        private string _assemblyName;

        /// <summary>
        /// Constructor to initialise a new business object lookup list
        /// </summary>
        public DMLookupListBusinessObject() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMLookupListBusinessObject(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMLookupListBusinessObject(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Custom rules are set here.
        /// </summary>
        protected override void LoadBusinessObjectRules(IList<IBusinessObjectRule> boRules)
        {
            base.LoadBusinessObjectRules(boRules);
            // The base rules are loaded first and the sort order rule is appended after them.
            boRules.Add(new DMLookupListSortOrderPropsMustExist());
        }

        /// <summary>
        /// Returns the name of the looked up class, or the list's ID, or -unnamed BOLookupList-
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ClassName)) return ClassName;
            // An unsaved list may have neither a class name nor an ID, so a placeholder is
            // returned instead of null or empty.
            return LookupListID.HasValue ? LookupListID.ToString() : "-unnamed BOLookupList-";
        }

        /// <summary>
        /// Gets or sets the name of the looked up class (taken from <see cref="DMClass"/> when there is one)
        /// </summary>
        public string ClassName
        {
            get { return DMClass == null ? _className : DMClass.ClassNameBO; }
            // The stored name is used only while DMClass is null, and setting it never renames a
            // linked class.
            set { _className = value; }
        }

        /// <summary>
        /// Gets or sets the name of the assembly of the looked up class (taken from <see cref="DMClass"/> when there is one)
        /// </summary>
        public string AssemblyName
        {
            get
            {
                if (DMClass == null) return _assemblyName;
                // A linked class without an assembly gives null, not the stored name.
                return DMClass.Assembly == null ? null : DMClass.Assembly.Name;
            }
            set { _assemblyName = value; }
        }

        #region Properties

        public virtual Guid? LookupListID
        {
            get { return (Guid?) GetPropertyValue("LookupListID"); }
            set { SetPropertyValue("LookupListID", value); }
        }

        #endregion Properties

        #region Relationships

        public virtual DMProperty DMProperty
        {
            // This is the property that owns the list. The relationship name must match the class
            // definition.
            get { return Relationships.GetRelatedObject<DMProperty>("DMProperty"); }
            set { Relationships.SetRelatedObject("DMProperty", value); }
        }

        /// <summary>
        /// Gets or sets the class whose objects are the items of the list
        /// </summary>
        public virtual DMClass DMClass
        {
            get { return Relationships.GetRelatedObject<DMClass>("DMClass"); }
            set { Relationships.SetRelatedObject("DMClass", value); }
        }

        public virtual DMSortOrder DMSortOrder
        {
            // The sort order of the list items, checked by the sort order rule loaded above.
            get { return Relationships.GetRelatedObject<DMSortOrder>("DMSortOrder"); }
            set { Relationships.SetRelatedObject("DMSortOrder", value); }
        }

        #endregion Relationships
    }
}
