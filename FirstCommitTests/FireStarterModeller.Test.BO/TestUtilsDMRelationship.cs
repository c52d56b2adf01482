/*
 * Builds DMRelationship objects for tests. A registry-resolved test factory supplies a default
 * relationship. Its forward and reverse sides are then filled with random names, saved owner and
 * related classes and fixed settings, and the relationship is optionally saved. Other helpers join
 * a parent and child class into a one-to-many relationship whose reverse is one-to-one. They hang
 * foreign-key relationship properties on the child side and name both sides with a relationship
 * name generator. Reverse relationships and relationship properties are obtained through the
 * domain objects themselves, not constructed directly.
 */
using System;
using Habanero.Base;
using Habanero.BO;
using Habanero.Testability;
using FireStarterModeller.BO;

namespace FireStarterModeller.Test.BO
{
    public class TestUtilsDMRelationship
    {
        #region Test Factory

        /// <summary>
        /// Factory providing a default DMRelationship object.
        /// Objects returned should be used in a read-only manner.
        /// </summary>
        public static BOTestFactory<DMRelationship> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DMRelationship>();
        }

        #endregion

        #region CreateSavedDMRelationship

        /// <summary>
        /// Creates and saves a valid DMRelationship.
        /// This object should be used for read-only purpose.
        /// </summary>
        public static DMRelationship CreateSavedDMRelationship()
        {
            // Save is called only after both sides and a relationship property have been filled in
            // by the unsaved helper.
            DMRelationship dMRelationshipDM = CreateUnsavedValidDMRelationship();
            dMRelationshipDM.Save();
            return dMRelationshipDM;
        }

        #endregion

        #region CreateUnsaved...

        /// <summary>
        /// Creates a valid DMRelationship which can be used as basis for modification.
        /// </summary>
        public static DMRelationship CreateUnsavedValidDMRelationship()
        {
            // Later steps read ClassDM.Solution and ReverseRelationship with no null check, so the
            // factory's default object is expected to carry both.
            var dMRelationship = GetTestFactory().CreateDefaultBusinessObject();
            // The one-argument overload creates and saves a fresh solution for the forward side.
            // The reverse side is given the solution reached through the forward relationship's
            // ClassDM instead.
            UpdateRelationshipValues(dMRelationship);
            UpdateRelationshipValues(dMRelationship.ReverseRelationship, dMRelationship.ClassDM.Solution);
            DMRelationshipProperty dMRelationshipPropertyDM =
                TestUtilsDMRelationshipProperty.CreateUnsavedValidDMRelationshipProperty(dMRelationship);
            // Both the property and its reverse property are pointed at their matching
            // relationship side, so each side holds one linked property.
            dMRelationshipPropertyDM.Relationship = dMRelationship;
            dMRelationshipPropertyDM.ReverseRelationshipProperty.Relationship =
                dMRelationship.ReverseRelationship;
            return dMRelationship;
        }

        /// <summary>
        /// Owner and related classes are kept when already set, and only null ones are replaced
        /// with saved classes in the solution's default assembly. The name, delete action,
        /// generated flag, type and a new mapped foreign key ID are overwritten on every call.
        /// </summary>
        private static void UpdateRelationshipValues(IDMRelationship dMRelationship, IDMSolution solution)
        {
            var dMRelationshipDM = (DMRelationship)dMRelationship;
            if (dMRelationshipDM.OwnerClass == null)
            {
                dMRelationshipDM.OwnerClass = TestUtilsShared.CreateSavedDMClass(solution.DefaultAssembly);
            }
          
            dMRelationshipDM.RelationshipName = TestUtilsShared.GetRandomString();
           
            if (dMRelationshipDM.RelatedClass == null)
            {
                dMRelationshipDM.RelatedClass = TestUtilsShared.CreateSavedDMClass(solution.DefaultAssembly);
            }
         
            dMRelationshipDM.DeleteAction = DeleteParentAction.DoNothing;
            dMRelationshipDM.Generated = false;
            dMRelationshipDM.RelationshipType = RelationshipType.Aggregation;
            dMRelationshipDM.MappedForeignKeyID = Guid.NewGuid();
        }

        public static void UpdateRelationshipValues(IDMRelationship dMRelationship)
        {
            // Each call saves a separate new solution, so repeated calls do not share one.
            IDMSolution solution = TestUtilsDMSolution.CreateSavedDMSolution();
            UpdateRelationshipValues(dMRelationship, solution);
        }

        public static DMRelationship CreateUnsavedDefaultDMRelationship()
        {
            // The plain constructor skips the factory and sets no values.
            var dMRelationship = new DMRelationship();
            return dMRelationship;
        }

        #endregion

        /// <summary>
        /// Creates a one-to-many relationship from the parent class to the child class,
        /// with foreign key properties on the child class.
        /// </summary>
        public static DMRelationship CreateDMRelationshipAsOneToMany(DMClass parentClass, DMClass childClass)
        {
            //Create a regular one-to-many relationship
            DMRelationship parentRelationshipDM = parentClass.RelationshipsDM.CreateBusinessObject();
            parentRelationshipDM.Cardinality = Cardinality.OneToMany;
            parentRelationshipDM.RelatedClass = childClass;
            // The reverse side is read after RelatedClass is set, and the cast expects a
            // DMRelationship.
            DMRelationship childRelationshipDM = (DMRelationship)parentRelationshipDM.ReverseRelationship;
            childRelationshipDM.Cardinality = Cardinality.OneToOne;

            BusinessObjectCollection<DMProperty> pkPropCol = parentClass.ObjectIdentity.Properties;
            // Only the first identity property's type decides the branch, and an identity with no
            // properties fails at index 0. For example, a parent with ClassNameBO "Customer" and a
            // Guid key gets one child property "CustomerID" of System Guid. A key of "Code" and
            // "Region" gets "CodeFK" and "RegionFK", each copying its key's assembly and type
            // name.
            if (pkPropCol[0].PropertyType.PropertyTypeName == "Guid")
            {
                DMProperty parentIdDM = TestUtilsDMProperty.CreateDMProperty(childClass, parentClass.ClassNameBO + "ID", "System", "Guid");
                // Relationship properties belong to the child side: the owner is the child's new
                // foreign key and the related property is the parent key.
                DMRelationshipProperty relationshipPropertyDM = childRelationshipDM.RelationshipProperties.CreateBusinessObject();
                relationshipPropertyDM.OwnerProperty = parentIdDM;
                relationshipPropertyDM.RelatedProperty = pkPropCol[0];
            }
            else
            {
                foreach (DMProperty pkPropDM in pkPropCol)
                {
                    DMProperty parentIdDM = TestUtilsDMProperty.CreateDMProperty(childClass, pkPropDM.PropertyName + "FK", pkPropDM.PropertyType.AssemblyName, pkPropDM.PropertyType.PropertyTypeName );
                    DMRelationshipProperty relationshipPropertyDM = childRelationshipDM.RelationshipProperties.CreateBusinessObject();
                    relationshipPropertyDM.OwnerProperty = parentIdDM;
                    relationshipPropertyDM.RelatedProperty = pkPropDM;
                }
            }


                // Naming comes last, once cardinality, related class and properties are in place
                // on both sides.
                AutoGenerateRelationshipName(parentRelationshipDM);
            AutoGenerateRelationshipName(childRelationshipDM);
            return parentRelationshipDM;
        }

        private static void AutoGenerateRelationshipName(DMRelationship relationship)
        {
            RelationshipNameGenerator nameGenerator = new RelationshipNameGenerator();
            relationship.RelationshipName = nameGenerator.CreateRelationshipName(relationship);
        }

        /// <summary>
        /// Creates a relationship and its reverse relationship for the properties
        /// </summary>
        public static DMRelationship CreateDMRelationshipOnProps(DMProperty pkProp, DMProperty fkProp)
        {
            // The parent is the class of pkProp and the child is the class of fkProp. No property
            // is created; the given ones are linked as owner and related property.
            IDMClass parentClassDM = pkProp.Class;
            IDMClass childClassDM = fkProp.Class;
            DMRelationship parentRelationshipDM = parentClassDM.RelationshipsDM.CreateBusinessObject();
            parentRelationshipDM.Cardinality = Cardinality.OneToMany;
            parentRelationshipDM.RelatedClass = childClassDM;
            var childRelationshipDM = (DMRelationship)parentRelationshipDM.ReverseRelationship;
            childRelationshipDM.Cardinality = Cardinality.OneToOne;

            DMRelationshipProperty relationshipPropertyDM = childRelationshipDM.RelationshipProperties.CreateBusinessObject();
            relationshipPropertyDM.OwnerProperty = fkProp;
            relationshipPropertyDM.RelatedProperty = pkProp;
            AutoGenerateRelationshipName(parentRelationshipDM);
            AutoGenerateRelationshipName(childRelationshipDM);
            return parentRelationshipDM;
        }
    }
}
