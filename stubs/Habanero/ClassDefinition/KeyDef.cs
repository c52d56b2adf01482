// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;

namespace Habanero.BO.ClassDefinition
{
    /// <summary>The definition of a key: a named set of properties whose values are unique among the objects of a class.</summary>
    public class KeyDef : IKeyDef, IEnumerable<PropDef>
    {
        private readonly List<PropDef> _propDefs = new List<PropDef>();

        public KeyDef() : this("") { }
        public KeyDef(string keyName) { KeyName = keyName; }

        public string KeyName { get; set; }
        public bool IgnoreIfNull { get; set; }
        public string Message { get; set; }
        public int Count { get { return _propDefs.Count; } }
        public bool IsCompositeKey { get { return Count > 1; } }

        public void Add(PropDef propDef) { _propDefs.Add(propDef); }
        void IKeyDef.Add(IPropDef propDef) { Add((PropDef) propDef); }
        public void Clear() { _propDefs.Clear(); }

        public PropDef this[int index] { get { return _propDefs[index]; } }

        public PropDef this[string propName]
        {
            get { return _propDefs.FirstOrDefault(def => string.Equals(def.PropertyName, propName, StringComparison.OrdinalIgnoreCase)); }
        }

        IPropDef IKeyDef.this[int index] { get { return this[index]; } }
        IPropDef IKeyDef.this[string propName] { get { return this[propName]; } }

        /// <summary>The key's values on the given properties.</summary>
        public virtual BOKey CreateBOKey(IBOPropCol props)
        {
            return new BOKey(this, _propDefs.Select(def => props[def.PropertyName]));
        }

        public IEnumerator<PropDef> GetEnumerator() { return _propDefs.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>The definition of the primary key of a class.</summary>
    public class PrimaryKeyDef : KeyDef, IPrimaryKeyDef
    {
        public PrimaryKeyDef() : base("PrimaryKey") { IsGuidObjectID = true; }

        /// <summary>Whether the key is one Guid property that a new object fills with a new Guid.</summary>
        public bool IsGuidObjectID { get; set; }

        public override BOKey CreateBOKey(IBOPropCol props)
        {
            return new BOPrimaryKey(this, this.Select(def => props[def.PropertyName]));
        }
    }

    /// <summary>The keys of a class.</summary>
    public class KeyDefCol : IEnumerable<KeyDef>
    {
        private readonly List<KeyDef> _keyDefs = new List<KeyDef>();

        public void Add(KeyDef keyDef) { _keyDefs.Add(keyDef); }
        public int Count { get { return _keyDefs.Count; } }
        public KeyDef this[string keyName] { get { return _keyDefs.FirstOrDefault(def => def.KeyName == keyName); } }
        public IEnumerator<KeyDef> GetEnumerator() { return _keyDefs.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
