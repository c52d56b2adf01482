// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.Util;

namespace Habanero.BO.ClassDefinition
{
    /// <summary>
    /// The definition of a class of business objects: its properties, keys, relationships and UI definitions.
    /// The assembly name is the namespace of the class.
    /// </summary>
    public class ClassDef : IClassDef
    {
        private Type _classType;
        private bool _classTypeLoaded;

        public ClassDef(string assemblyName, string className, PrimaryKeyDef primaryKeyDef, PropDefCol propDefCol,
                        KeyDefCol keysCol, RelationshipDefCol relationshipDefCol, UIDefCol uiDefCol)
        {
            AssemblyName = assemblyName;
            ClassName = className;
            PrimaryKeyDef = primaryKeyDef;
            PropDefcol = propDefCol ?? new PropDefCol();
            KeysCol = keysCol ?? new KeyDefCol();
            RelationshipDefCol = relationshipDefCol ?? new RelationshipDefCol();
            UIDefCol = uiDefCol ?? new UIDefCol();
            foreach (var propDef in PropDefcol) propDef.ClassDef = this;
            foreach (var uiDef in UIDefCol) uiDef.ClassDef = this;
        }

        /// <summary>The class definitions that the application has loaded.</summary>
        public static ClassDefCol ClassDefs { get { return ClassDefCol.LoadedClassDefs; } }

        /// <summary>The loaded class definition of type T.</summary>
        public static ClassDef Get<T>() { return ClassDefs[typeof (T)]; }

        public string AssemblyName { get; private set; }
        public string ClassName { get; private set; }
        public string ClassNameFull { get { return AssemblyName + "." + ClassName; } }
        public string TypeParameter { get; set; }
        public string TableName { get; set; }
        private string _displayName;
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(_displayName) ? ClassName : _displayName; }
            set { _displayName = value; }
        }
        public PrimaryKeyDef PrimaryKeyDef { get; set; }
        public PropDefCol PropDefcol { get; private set; }
        public KeyDefCol KeysCol { get; private set; }
        public RelationshipDefCol RelationshipDefCol { get; private set; }
        public UIDefCol UIDefCol { get; private set; }
        public SuperClassDef SuperClassDef { get; set; }

        IPropDefCol IClassDef.PropDefcol { get { return PropDefcol; } }
        IEnumerable<IKeyDef> IClassDef.KeysCol { get { return KeysCol; } }

        /// <summary>The key under which objects of this class are kept.</summary>
        internal string Key { get { return MakeKey(AssemblyName, ClassName, TypeParameter); } }

        internal static string MakeKey(string assemblyName, string className, string typeParameter)
        {
            var key = (assemblyName + "." + className).ToLowerInvariant();
            return string.IsNullOrEmpty(typeParameter) ? key : key + "_" + typeParameter.ToLowerInvariant();
        }

        /// <summary>The .NET type of the objects of this class; null for a class that no type implements.</summary>
        public Type ClassType
        {
            get
            {
                if (!_classTypeLoaded)
                {
                    _classTypeLoaded = true;
                    _classType = TypeLoader.FindType(AssemblyName, ClassName);
                }
                return _classType;
            }
            set
            {
                _classType = value;
                _classTypeLoaded = true;
            }
        }

        /// <summary>The class def of the super class, if any.</summary>
        public ClassDef SuperClassClassDef { get { return SuperClassDef == null ? null : SuperClassDef.SuperClassClassDef; } }

        /// <summary>This class and its super classes, this class first.</summary>
        public IEnumerable<ClassDef> Hierarchy
        {
            get
            {
                for (var classDef = this; classDef != null; classDef = classDef.SuperClassClassDef) yield return classDef;
            }
        }

        public bool IsSubClassOf(ClassDef classDef)
        {
            return Hierarchy.Skip(1).Any(def => def.Key == classDef.Key);
        }

        /// <summary>The property definitions of this class and its super classes.</summary>
        public IEnumerable<PropDef> PropDefColIncludingInheritance
        {
            get { return Hierarchy.Reverse().SelectMany(def => def.PropDefcol.Cast<PropDef>()); }
        }

        public IEnumerable<RelationshipDef> RelationshipDefColIncludingInheritance
        {
            get { return Hierarchy.Reverse().SelectMany(def => def.RelationshipDefCol); }
        }

        public IEnumerable<KeyDef> KeysColIncludingInheritance
        {
            get { return Hierarchy.Reverse().SelectMany(def => def.KeysCol); }
        }

        /// <summary>The primary key of this class, or of its nearest super class that has one.</summary>
        public PrimaryKeyDef GetPrimaryKeyDef()
        {
            return Hierarchy.Select(def => def.PrimaryKeyDef).FirstOrDefault(pk => pk != null);
        }

        public PropDef GetPropDef(string propertyName)
        {
            var propDef = PropDefColIncludingInheritance.FirstOrDefault(def => string.Equals(def.PropertyName, propertyName, StringComparison.OrdinalIgnoreCase));
            if (propDef == null)
            {
                throw new InvalidPropertyNameException(string.Format("The property '{0}' does not exist on the class '{1}'.", propertyName, ClassName));
            }
            return propDef;
        }

        public UIDef GetUIDef(string uiDefName)
        {
            return Hierarchy.Select(def => def.UIDefCol[uiDefName ?? "default"]).FirstOrDefault(ui => ui != null);
        }

        /// <summary>Creates a new business object of this class.</summary>
        public IBusinessObject CreateNewBusinessObject()
        {
            var classType = ClassType;
            if (classType == null || classType.IsAbstract)
            {
                throw new HabaneroDeveloperException("The class '" + ClassNameFull + "' cannot be instantiated.",
                                                     "No concrete type was found for the class def '" + ClassNameFull + "'.");
            }
            if (ReferenceEquals(ClassDefs.FindByType(classType), this))
            {
                return (IBusinessObject) Activator.CreateInstance(classType, true);
            }
            return (IBusinessObject) Activator.CreateInstance(classType, System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] {this}, null);
        }

        public override string ToString() { return ClassNameFull; }
    }

    /// <summary>The definition of the super class of a class.</summary>
    public class SuperClassDef : ISuperClassDef
    {
        public SuperClassDef(ClassDef subClassDef, string assemblyName, string className, string id, string discriminator)
        {
            SubClassDef = subClassDef;
            AssemblyName = assemblyName;
            ClassName = className;
            ID = id;
            Discriminator = discriminator;
        }

        public ClassDef SubClassDef { get; private set; }
        public string AssemblyName { get; private set; }
        public string ClassName { get; private set; }
        public string ID { get; private set; }
        public string Discriminator { get; private set; }
        internal ClassDefCol LoadedWith { get; set; }

        public ClassDef SuperClassClassDef
        {
            get
            {
                var assemblyName = string.IsNullOrEmpty(AssemblyName) ? SubClassDef.AssemblyName : AssemblyName;
                return (LoadedWith == null ? null : LoadedWith[assemblyName, ClassName]) ?? ClassDef.ClassDefs[assemblyName, ClassName];
            }
        }
    }

}

namespace Habanero.Base
{
    using Habanero.BO.ClassDefinition;

    /// <summary>A collection of class definitions, found by type or by assembly (namespace) and class name.</summary>
    public class ClassDefCol : IEnumerable<IClassDef>
    {
        internal static readonly ClassDefCol LoadedClassDefs = new ClassDefCol();
        private readonly List<ClassDef> _classDefs = new List<ClassDef>();
        private readonly Dictionary<string, ClassDef> _byKey = new Dictionary<string, ClassDef>();
        private readonly Dictionary<Type, ClassDef> _byType = new Dictionary<Type, ClassDef>();

        /// <summary>The class definitions that the application has loaded.</summary>
        public static ClassDefCol GetColClassDef() { return LoadedClassDefs; }

        public int Count { get { return _classDefs.Count; } }

        public void Add(IClassDef classDef)
        {
            var def = (ClassDef) classDef;
            if (_byKey.ContainsKey(def.Key))
            {
                throw new HabaneroDeveloperException("The class def '" + def.ClassNameFull + "' is already loaded.",
                                                     "A class def with the key '" + def.Key + "' is already in the collection.");
            }
            _classDefs.Add(def);
            _byKey[def.Key] = def;
            _byType.Clear();
        }

        public void Add(IEnumerable<IClassDef> classDefs)
        {
            foreach (var classDef in classDefs.ToList()) Add(classDef);
        }

        public void Remove(IClassDef classDef)
        {
            var def = (ClassDef) classDef;
            _classDefs.Remove(def);
            _byKey.Remove(def.Key);
            _byType.Clear();
        }

        public void Clear()
        {
            _classDefs.Clear();
            _byKey.Clear();
            _byType.Clear();
        }

        public bool Contains(Type type) { return FindByType(type) != null; }
        public bool Contains(string assemblyName, string className) { return this[assemblyName, className] != null; }

        /// <summary>The class def of the given type, throwing if there is none.</summary>
        public ClassDef this[Type type]
        {
            get
            {
                var classDef = FindByType(type);
                if (classDef == null)
                {
                    throw new HabaneroDeveloperException("No class definition was found for the type '" + type.FullName + "'.",
                                                         "Load the class definitions (ClassDef.ClassDefs) before creating '" + type.FullName + "' objects.");
                }
                return classDef;
            }
        }

        /// <summary>The class def with the given assembly (namespace) and class name, or null.</summary>
        public ClassDef this[string assemblyName, string className]
        {
            get
            {
                ClassDef classDef;
                _byKey.TryGetValue(ClassDef.MakeKey(assemblyName, className, null), out classDef);
                return classDef;
            }
        }

        public ClassDef FindByType(Type type)
        {
            ClassDef classDef;
            if (_byType.TryGetValue(type, out classDef)) return classDef;
            _byKey.TryGetValue(ClassDef.MakeKey(type.Namespace, type.Name, null), out classDef);
            if (classDef == null) classDef = _classDefs.FirstOrDefault(def => def.ClassType == type);
            _byType[type] = classDef;
            return classDef;
        }

        /// <summary>The class def with the given class name (or class name and type parameter, as in Entity_Customer), or null.</summary>
        public ClassDef FindByClassName(string className)
        {
            return _classDefs.FirstOrDefault(def => string.Equals(def.ClassName, className, StringComparison.OrdinalIgnoreCase))
                ?? _classDefs.FirstOrDefault(def => !string.IsNullOrEmpty(def.TypeParameter)
                    && string.Equals(def.ClassName + "_" + def.TypeParameter, className, StringComparison.OrdinalIgnoreCase));
        }

        internal ClassDef FindByKey(string key)
        {
            ClassDef classDef;
            _byKey.TryGetValue(key, out classDef);
            return classDef;
        }

        public IEnumerator<IClassDef> GetEnumerator() { return _classDefs.Cast<IClassDef>().ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
