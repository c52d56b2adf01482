using System;
using System.Runtime.Serialization;
using Habanero.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for Entity: a runtime object of a modelled class. Its class definition is made from
    /// the <see cref="DMClass"/> (named Entity_ClassName), with the Entity's own EntityID and DMClassID added.
    /// </summary>
    [Serializable]
    public class Entity : BusinessObject
    {
        /// <summary>
        /// Constructor to initialise a new entity with the Entity class definition
        /// </summary>
        public Entity() : this((IClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new entity with the class definition made for a modelled class
        /// </summary>
        public Entity(IClassDef classDef) : base((ClassDef) classDef) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected Entity(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Gets or sets the ID of the entity
        /// </summary>
        public virtual Guid? EntityID
        {
            // The value is read through the class definition the entity was built with, so that
            // definition must hold an EntityID property.
            get { return (Guid?) GetPropertyValue("EntityID"); }
            set { SetPropertyValue("EntityID", value); }
        }

        /// <summary>
        /// Gets or sets the ID of the <see cref="DMClass"/> that the entity is an object of
        /// </summary>
        public virtual Guid? DMClassID
        {
            // Only the Guid is kept, not a relationship, so finding the DMClass itself is left to
            // the caller.
            get { return (Guid?) GetPropertyValue("DMClassID"); }
            set { SetPropertyValue("DMClassID", value); }
        }
    }
}
