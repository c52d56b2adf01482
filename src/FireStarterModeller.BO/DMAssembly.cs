using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for DMAssembly: an assembly (project) of a <see cref="DMSolution"/> that holds classes.
    /// </summary>
    [Serializable]
    public class DMAssembly : BusinessObject, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new assembly
        /// </summary>
        public DMAssembly() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new assembly with the given name
        /// </summary>
        public DMAssembly(string assemblyName) : this((ClassDef) null)
        {
            // Name is set after the base constructor has built the object from its class
            // definition.
            Name = assemblyName;
        }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMAssembly(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMAssembly(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Returns the assembly name, or its ID, or -unnamed assembly-
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Name)) return Name;
            // An unsaved assembly may have neither a name nor an ID. The placeholder keeps
            // ToString from returning null or empty.
            return AssemblyID.HasValue ? AssemblyID.ToString() : "-unnamed assembly-";
        }

        /// <summary>
        /// Through the interface the parent is the owning solution. The setter always throws, so
        /// the solution is changed only through Solution.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return Solution; }
            set { throw new HabaneroDeveloperException("Set the parent of the Assembly by setting the related Solution object", ""); }
        }

        #region Properties

        public virtual Guid? AssemblyID
        {
            // These string keys must match the property names in the class definition.
            get { return (Guid?) GetPropertyValue("AssemblyID"); }
            set { SetPropertyValue("AssemblyID", value); }
        }

        public virtual string Name
        {
            get { return (string) GetPropertyValue("Name"); }
            set { SetPropertyValue("Name", value); }
        }

        #endregion Properties

        #region Relationships

        public virtual DMSolution Solution
        {
            // The relationship name must match the one in the class definition; null when no
            // solution is linked.
            get { return Relationships.GetRelatedObject<DMSolution>("Solution"); }
            set { Relationships.SetRelatedObject("Solution", value); }
        }

        public virtual BusinessObjectCollection<DMClass> Classes
        {
            // Holds the classes whose Assembly relationship points at this assembly.
            get { return Relationships.GetRelatedCollection<DMClass>("Classes"); }
        }

        #endregion Relationships
    }
}
