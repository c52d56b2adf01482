using System.Linq;
using System.Xml.Linq;
using FireStarterModeller.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// Converts the domain model to class-def XML for <see cref="Entity"/> objects: each <see cref="DMClass"/> becomes the
    /// class Entity with the class name as its type parameter (Entity_ClassName), holding the Entity's own properties
    /// (EntityID, its object ID, and DMClassID) besides the class's. The class's object identity becomes the key
    /// DomainPrimaryKey.
    /// </summary>
    public class DMToEntityClassDefsXmlConverter : DMToClassDefsXmlConverter
    {
        /// <summary>
        /// The name of the key made from the object identity of the class.
        /// </summary>
        public const string DomainPrimaryKeyName = "DomainPrimaryKey";

        /// <summary>
        /// Adds the Entity's own properties to each class without a super class, ahead of the
        /// class's own properties.
        /// </summary>
        protected override XElement CreateClassElement(DMClass dmClass)
        {
            var classElement = base.CreateClassElement(dmClass);
            // A class with a super class gets none of them here, just as AddPrimaryKey gives it no
            // key.
            if (dmClass.SuperClass == null)
            {
                // Read from the loaded class def of Entity, so that definition must already be in
                // ClassDef.ClassDefs.
                var entityProperties = ClassDef.ClassDefs[typeof (Entity)].PropDefcol.Cast<PropDef>().Select(propDef => new XElement("property",
                    Attr("name", propDef.PropertyName), Attr("type", propDef.TypeName), Attr("assembly", propDef.PropertyTypeAssemblyName),
                    Attr("compulsory", propDef.Compulsory), Attr("readWriteRule", propDef.ReadWriteRule)));
                // Inserting before the first property puts the Entity's properties first; with no
                // property element they are added at the end.
                var firstProperty = classElement.Element("property");
                if (firstProperty == null) classElement.Add(entityProperties);
                else firstProperty.AddBeforeSelf(entityProperties);
            }
            return classElement;
        }

        /// <summary>
        /// Every model class maps to the one class Entity; GetTypeParameter tells them apart, e.g.
        /// Customer gives Entity_Customer.
        /// </summary>
        protected override string GetClassName(DMClass dmClass)
        {
            return typeof (Entity).Name;
        }

        protected override string GetAssemblyName(DMClass dmClass)
        {
            // The namespace of Entity serves as the assembly name of every entity class.
            return typeof (Entity).Namespace;
        }

        protected override string GetTypeParameter(DMClass dmClass)
        {
            return dmClass.ClassNameBO;
        }

        /// <summary>
        /// Gives a class without a super class the Entity's primary key, and makes its object identity the key DomainPrimaryKey.
        /// </summary>
        protected override void AddPrimaryKey(XElement classElement, DMClass dmClass)
        {
            if (dmClass.SuperClass != null) return;
            // Without an object identity the class gets no DomainPrimaryKey, only the primary key
            // below.
            if (dmClass.ObjectIdentity != null)
            {
                classElement.Add(CreateKeyElement(DomainPrimaryKeyName, dmClass.ObjectIdentity.Properties));
            }
            var primaryKeyDef = ClassDef.ClassDefs[typeof (Entity)].PrimaryKeyDef;
            // The primary key copies the Entity's: the same object-ID flag and the same property
            // names.
            classElement.Add(new XElement("primaryKey", Attr("isObjectID", primaryKeyDef.IsGuidObjectID),
                primaryKeyDef.Select(propDef => new XElement("prop", Attr("name", propDef.PropertyName)))));
        }
    }
}
