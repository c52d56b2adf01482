using Habanero.Base;
using FireStarterModeller.BO;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// Convers DMClass objects into Entity objects
    /// </summary>
    public static class DMClassEntityCreator
    {
        /// <summary>
        /// Creates an instance of an Entity object from the specs of the given dmClass object
        /// </summary>
        /// <param name="dmClass">The DMClass object that defines the class of the entity.</param>
        /// <param name="classDefs">The class defs</param>
        /// <returns>The Entity object</returns>
        public static Entity CreateEntity(DMClass dmClass, ClassDefCol classDefs)
        {
            // The entity's class def is found by assembly name and "Entity_" plus the class's BO
            // name; the entity then records its class's ID.
            IClassDef entityClassDef = classDefs["FirestarterModeller.BO", "Entity_" + dmClass.ClassNameBO];
            Entity entity = CreateEntity(entityClassDef);
            entity.DMClassID = dmClass.ClassID;
            return entity;
        }

        /// <summary>
        /// Creates an instance of an Entity object from the specs of the given entity classDef
        /// </summary>
        /// <param name="classDef">The entity ClassDef object</param>
        /// <returns>The Entity object</returns>
        public static Entity CreateEntity(IClassDef classDef)
        {
            var entity = new Entity(classDef);

            //Hack to ensure that guid pks are populated.  This should be done in the business logic for the entity class... somehow...
            var keyDef = FindKeyDef(classDef, "DomainPrimaryKey");
            // Only a key of exactly one property is filled; with no such key, or a composite one,
            // the entity is returned as created.
            if (keyDef == null || keyDef.Count != 1)
            {
                return entity;
            }
            var propDef = keyDef[0];
            // Only a Guid property is set, and it takes the EntityID, so the domain key equals the
            // entity's ID.
            if (((ISingleValueDef)propDef).PropertyTypeName == "System.Guid")
            {
                entity.SetPropertyValue(((ISingleValueDef)propDef).PropertyName, entity.EntityID);
            }
            
            return entity;
        }

        private static Habanero.BO.ClassDefinition.KeyDef FindKeyDef(IClassDef classDef, string keyName)
        {
            foreach (Habanero.BO.ClassDefinition.KeyDef keyDef in classDef.KeysCol)
            {
                // Matches the exact name or the name with a suffix, e.g.
                // "DomainPrimaryKey_Customer"; the first match in KeysCol wins.
                if (keyDef.KeyName == keyName || keyDef.KeyName.StartsWith(keyName + "_"))
                {
                    return keyDef;
                }
            }
            return null;
        }
    }
}
