using System;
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
    /// Business object class for DMSolution: the root of a domain model. It holds the assemblies (and through
    /// them the classes), the property types, the UI control types and the reverse engineering settings.
    /// </summary>
    [Serializable]
    public class DMSolution : BusinessObject, IDMSolution, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new solution
        /// </summary>
        public DMSolution() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new solution with the given name
        /// </summary>
        public DMSolution(string solutionName) : this((ClassDef) null)
        {
            // The name is set only after the def-based constructor has run, because
            // SetPropertyValue needs the loaded class definition.
            SolutionName = solutionName;
        }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal DMSolution(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected DMSolution(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Returns the solution name, or its ID, or -unnamed solution-
        /// </summary>
        public override string ToString()
        {
            // An empty name counts as no name, so the ID is shown instead.
            if (!string.IsNullOrEmpty(SolutionName)) return SolutionName;
            // With neither a name nor an ID, a fixed placeholder is returned, so this never
            // returns null or empty.
            return SolutionID.HasValue ? SolutionID.ToString() : "-unnamed solution-";
        }

        /// <summary>
        /// Returns the first class of the solution that is mapped to the table with the given name (the case is ignored)
        /// </summary>
        public DMClass FindClassByMappedTableName(string tableName)
        {
            // AllClasses is rebuilt and sorted by class name on each call, so among several
            // matches the one with the lowest class name wins. A null tableName matches only
            // classes whose MappedTableName is also null. Returns null when nothing matches.
            return AllClasses.FirstOrDefault(dmClass => string.Equals(dmClass.MappedTableName, tableName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the classes of all the assemblies of the solution, sorted by class name
        /// </summary>
        public BusinessObjectCollection<DMClass> AllClasses
        {
            get
            {
                // A new collection is built on every read, so adding to it or removing from it
                // does not change any assembly's Classes.
                var allClasses = new BusinessObjectCollection<DMClass>();
                foreach (DMAssembly assembly in Assemblies)
                {
                    foreach (DMClass dmClass in assembly.Classes)
                    {
                        allClasses.Add(dmClass);
                    }
                }
                allClasses.Sort("ClassNameBO", true, true);
                return allClasses;
            }
        }

        IModelElement IModelElement.Parent
        {
            get { return null; }
            // A solution is the root of the model: Parent is always null and setting it always
            // throws.
            set { throw new HabaneroDeveloperException("A solution has no parent", ""); }
        }

        #region Properties

        public virtual Guid? SolutionID
        {
            get { return (Guid?) GetPropertyValue("SolutionID"); }
            set { SetPropertyValue("SolutionID", value); }
        }

        public virtual string SolutionName
        {
            get { return (string) GetPropertyValue("SolutionName"); }
            set { SetPropertyValue("SolutionName", value); }
        }

        #endregion Properties

        #region Relationships

        /// <summary>
        /// Gets or sets the assembly that new classes go into. An assembly set here is added to <see cref="Assemblies"/>.
        /// </summary>
        public virtual DMAssembly DefaultAssembly
        {
            get { return Relationships.GetRelatedObject<DMAssembly>("DefaultAssembly"); }
            set
            {
                // The assembly is added before the relationship is set, so the default assembly is
                // always one of Assemblies. Contains keeps it from being added twice. Setting null
                // clears the default but keeps the assemblies.
                if (value != null && !Assemblies.Contains(value)) Assemblies.Add(value);
                Relationships.SetRelatedObject("DefaultAssembly", value);
            }
        }

        public virtual BusinessObjectCollection<DMAssembly> Assemblies
        {
            get { return Relationships.GetRelatedCollection<DMAssembly>("Assemblies"); }
        }

        public virtual BusinessObjectCollection<DMPropertyType> PropertyTypes
        {
            get { return Relationships.GetRelatedCollection<DMPropertyType>("PropertyTypes"); }
        }

        /// <summary>
        /// Gets or sets the settings and stored database of the reverse engineering of this solution
        /// (which then knows this solution as its parent)
        /// </summary>
        public virtual ReverseEngineering ReverseEngineering
        {
            get { return Relationships.GetRelatedObject<ReverseEngineering>("ReverseEngineering"); }
            set
            {
                Relationships.SetRelatedObject("ReverseEngineering", value);
                // The back-link is set after the relationship so the reverse engineering knows
                // this solution as its parent. A replaced or cleared one keeps its old Parent,
                // since nothing resets it here.
                if (value != null) value.Parent = this;
            }
        }

        #endregion Relationships
    }
}
