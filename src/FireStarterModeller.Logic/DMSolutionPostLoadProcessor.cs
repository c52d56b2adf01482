/*
 * Fills in model data that a freshly loaded solution leaves unset: property display names,
 * pairings between relationships and their reverse relationships (found or newly created),
 * inheritance superclass and identity property links, default unique constraint names, and the
 * classes behind lookup lists. It then resets the cardinality of relationships it created and the
 * delete action of many-to-one relationships. ProcessSolution runs these steps in a fixed order
 * with GlobalRegistry.UIExceptionNotifier swapped for a RecordingExceptionNotifier, so errors
 * caught inside a step go to that notifier, and it restores the caller's notifier afterwards.
 * AllClasses is set at the start of a run and read by the later steps, while CreatedRelationships
 * collects every reverse relationship built by this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using FireStarterModeller.BO;
using Microsoft.Practices.Unity;

namespace FireStarterModeller.Logic
{
    public class DMSolutionPostLoadProcessor
    {
        /// <summary>
        /// Set only by ProcessSolution. The private steps and the public ResetParentDeleteAction()
        /// loop over it, so calling them before ProcessSolution iterates a null list and throws.
        /// </summary>
        protected List<IDMClass> AllClasses { get; set; }

        /// <summary>
        /// Used only by CreateReverseRelationship, to resolve new IDMRelationship instances.
        /// </summary>
        private Microsoft.Practices.Unity.IUnityContainer Container { get; set; }

        /// <summary>
        /// Each relationship built by CreateReverseRelationship is appended here and never removed,
        /// so reusing one instance across solutions keeps earlier entries; ResetAllCardinalities
        /// iterates this list.
        /// </summary>
        public IList<IDMRelationship> CreatedRelationships { get; protected set; }

        public DMSolutionPostLoadProcessor(Microsoft.Practices.Unity.IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            this.Container = container;
            CreatedRelationships = new List<IDMRelationship>();
        }

        /// <summary>
        /// The steps depend on their order: ResetAllCardinalities only sees relationships that
        /// ProcessRelationships created, and ResetParentDeleteAction runs after relationships have
        /// been paired.
        /// </summary>
        public void ProcessSolution(IDMSolution solution)
        {
            // Kept so the finally block restores it even if a step throws.
            var errorNotifier = GlobalRegistry.UIExceptionNotifier;
            try
            {
                // LinkLookupsToClasses and ResetParentDeleteAction have no catch of their own, so
                // their exceptions leave this method after the notifier is restored.
                GlobalRegistry.UIExceptionNotifier = new RecordingExceptionNotifier();
                // The step loops cast each element back to DMClass, outside their try blocks.
                this.AllClasses = solution.AllClasses.Select(dmClass => (IDMClass) dmClass).ToList();
                SetDisplayNames();
                ProcessRelationships(AllClasses);
                ProcessInheritance();
                SetDefaultUniqueConstraintNames();
                LinkLookupsToClasses();
                ResetAllCardinalities();
                ResetParentDeleteAction();
            }
            finally
            {
                GlobalRegistry.UIExceptionNotifier = errorNotifier;
            }
        }

        private void SetDisplayNames()
        {
            // Only null display names are derived; an empty string is kept. One try covers a whole
            // class, so a failure skips that class's remaining properties.
            foreach (DMClass dmClass in AllClasses)
            {
                try
                {
                    BusinessObjectCollection<DMProperty> props = dmClass.Properties;
                    foreach (var dmProperty in props)
                    {
                        if (dmProperty.DisplayName == null)
                        {
                            dmProperty.DisplayName = DMProperty.GetDisplayNameFromPropertyName(dmProperty.PropertyName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                }
            }
        }

        private void ResetAllCardinalities()
        {
            // Only relationships created during this instance's runs are reset; loaded
            // relationships are left alone.
            ResetCardinality(CreatedRelationships);
        }

        private void ProcessInheritance()
        {
            foreach (DMClass dmClass in AllClasses)
            {
                try
                {
                    var inheritanceSuperClassRelationship = dmClass.InheritanceSuperClassRelationship;
                    if (inheritanceSuperClassRelationship.IsNull()) continue;
                    // The same object, read through ISuperClassDef to get the stored AssemblyName,
                    // ClassName and ID.
                    ISuperClassDef inheritanceSuperClass = dmClass.InheritanceSuperClassRelationship;
                    // The superclass is looked up by name only when no SuperClassID is linked; if
                    // FindClass finds nothing, SuperClass is set to null.
                    if (inheritanceSuperClassRelationship.SuperClassID.IsNull())
                    {
                        IDMClass foundSuperClass = FindClass(AllClasses, inheritanceSuperClass.AssemblyName, inheritanceSuperClass.ClassName);
                        inheritanceSuperClassRelationship.SuperClass = (DMClass)foundSuperClass;
                    }
                    // The identity property is resolved by name on the subclass itself, and only
                    // when an ID name is given and no property is linked yet.
                    if (inheritanceSuperClass.ID.IsNotNull() && inheritanceSuperClassRelationship.IdentityPropertyID.IsNull())
                    {
                        IDMProperty dmIdentityProperty = dmClass.GetDMProperty(inheritanceSuperClass.ID);
                        inheritanceSuperClassRelationship.IdentityProperty = (DMProperty) dmIdentityProperty;
                    }
                }
                catch (Exception ex)
                {
                    GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                }
            }
        }

        private void SetDefaultUniqueConstraintNames()
        {
            foreach (DMClass dmClass in AllClasses)
            {
                try
                {
                    // Numbering restarts for each class and counts only unnamed constraints, e.g.
                    // constraints named "", "Key", null become "UC1", "Key", "UC2".
                    var i = 1;
                    var uniqueConstraints = dmClass.UniqueConstraints.Where(uniqueConstraint => uniqueConstraint.UniqueConstraintName.IsNullOrEmpty());
                    foreach (var uniqueConstraint in uniqueConstraints)
                    {
                        uniqueConstraint.UniqueConstraintName = "UC" + i;
                        i++;
                    }
                }
                catch (Exception ex)
                {
                    GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                }
            }
        }

        /// <summary>
        /// For each relationship it links the relationship properties to owner properties. If the
        /// relationship is already paired, it only pairs their properties. Otherwise it finds the
        /// related class by assembly and class name and pairs the relationship with a matching
        /// reverse relationship, creating one when none matches. An error on one relationship is
        /// notified and the loop continues with the next.
        /// </summary>
        public void ProcessRelationships(IEnumerable<IDMClass> classes)
        {
            foreach (DMClass ownerClass in classes)
            {
                // ToArray takes a snapshot, so changes to the collection while processing do not
                // disturb the loop.
                foreach (DMRelationship relationship in ownerClass.RelatedRelationships.ToArray())
                {
                    try
                    {
                        LinkRelPropToProperties(relationship, ownerClass);
                        if (relationship == null) continue;
                        if (relationship.ReverseRelationship != null)
                        {
                            SetAllReverseRelProps(relationship, relationship.ReverseRelationship);
                            continue;
                        }
                        // A relationship with no related class name is skipped without error.
                        if (string.IsNullOrEmpty(relationship.RelatedClassName)) continue;
                        IDMClass relatedClass = FindClass(classes, relationship);
                        // Raised so the catch below notifies it; the loop then moves to the next
                        // relationship.
                        if (relatedClass == null) throw new HabaneroApplicationException(string.Format("The related dmClass '{0}' '{1}' for relationship '{2}' on Class '{3}' could not be loaded", relationship.RelatedAssemblyName, relationship.RelatedClassName, relationship.RelationshipName, relationship.OwnerClassName));

                        IDMRelationship foundReverseRelationship = FindReverseRelationship(relatedClass, relationship);

                        if (foundReverseRelationship != null)
                        {
                            SetReverseRelationship(relationship, foundReverseRelationship);
                            SetAllReverseRelProps(relationship, foundReverseRelationship);
                        }
                        else
                        {
                            // A created reverse relationship gets mirrored properties, and these
                            // are then linked to the related class's properties by name, since the
                            // copies carry no PropertyID.
                            foundReverseRelationship = CreateReverseRelationship(relatedClass, relationship);
                            CreateReverseRelationshipProps(relationship, foundReverseRelationship);
                            LinkRelPropToProperties(foundReverseRelationship, relatedClass);
                        }
                    }
                    catch (Exception ex)
                    {
                        GlobalRegistry.UIExceptionNotifier.Notify(ex, "", "Error ");
                    }
                }
            }
        }

        /// <summary>
        /// Sets DoNothing on every many-to-one relationship of every class in AllClasses whose
        /// one-side delete action is not already DoNothing; unlike the other steps, it catches no
        /// errors.
        /// </summary>
        public void ResetParentDeleteAction()
        {
            foreach (DMClass ownerClass in AllClasses)
            {
                foreach (DMRelationship relationship in ownerClass.RelatedRelationships.ToArray())
                {
                    ResetParentDeleteAction(relationship);
                }
            }
        }

        public void ResetParentDeleteAction(DMRelationship relationship)
        {
            if(relationship.IsManyToOne && !relationship.IsOneDeleteActionDoNothing)
            {
                relationship.DeleteAction = DeleteParentAction.DoNothing;
            }
        }

        /// <summary>
        /// Casts both property collections to the interface and delegates to the overload that does
        /// the pairing.
        /// </summary>
        private void SetAllReverseRelProps(IDMRelationship relationship, IDMRelationship foundReverseRelationship)
        {
            var ownerRelProps = relationship.RelationshipProperties.Select(property => (IDMRelationshipProperty)property);
            var reverseRelProps = foundReverseRelationship.RelationshipProperties.Select(property => (IDMRelationshipProperty)property);
            SetAllReverseRelProps(ownerRelProps, reverseRelProps);
        }

        private void LinkLookupsToClasses()
        {
            foreach (var dmClass in AllClasses)
            {
                LinkLookupsForClass(dmClass);
            }
        }

        /// <summary>
        /// Only lookup lists of type DMLookupListBusinessObject are linked, and DMClass is set to
        /// null when no class matches the lookup's assembly and class name.
        /// </summary>
        private void LinkLookupsForClass(IDMClass dmClass)
        {
            if (dmClass == null) return;
            var lookups = dmClass.Properties
                .Where(property => property.LookupList is DMLookupListBusinessObject)
                .Select(property => (DMLookupListBusinessObject)property.LookupList);
            foreach (var lookup in lookups)
            {
                lookup.DMClass = (DMClass)FindClass(AllClasses, lookup.AssemblyName, lookup.ClassName);
            }
        }

        /// <summary>
        /// Returns null if either argument is null. A single relationship gets a Many reverse;
        /// otherwise the reverse is OneToOne with a DoNothing delete action. For example, a single
        /// Order-to-Customer relationship yields a Many relationship owned by Customer.
        /// Relationship properties are not added here; callers add them with
        /// CreateReverseRelationshipProps.
        /// </summary>
        public IDMRelationship CreateReverseRelationship(IDMClass relatedClass, IDMRelationship relationship)
        {
            if (relatedClass.IsNull() || relationship.IsNull()) return null;
            IDMRelationship reverseRelationship = Container.Resolve<IDMRelationship>();
            SetReverseRelationship(reverseRelationship, relationship);
            reverseRelationship.OwnerClass = relatedClass;
            if (relationship.IsSingle)
            {
                reverseRelationship.Cardinality = Cardinality.Many;
            }
            else
            {
                reverseRelationship.Cardinality = Cardinality.OneToOne;
                reverseRelationship.DeleteAction = DeleteParentAction.DoNothing;
            }
            // The name is generated last, after the reverse link, owner and cardinality are set on
            // the new relationship it is computed from.
            reverseRelationship.RelationshipName = new RelationshipNameGenerator().CreateRelationshipName(reverseRelationship);
            reverseRelationship.GenerateCode = false;
            CreatedRelationships.Add(reverseRelationship);
            return reverseRelationship;
        }

        public static void SetReverseRelationship(IDMRelationship relationship, IDMRelationship reverseRelationship)
        {
            // Both sides are cleared before the new two-way link is assigned, so each side's
            // setter starts with no partner.
            relationship.ReverseRelationship = null;
            reverseRelationship.ReverseRelationship = null;
            relationship.ReverseRelationship = reverseRelationship;
            reverseRelationship.ReverseRelationship = relationship;
        }

        /// <summary>
        /// Creates the reverse relationship properties and adds them to the relevent relationship
        /// </summary>
        public static BusinessObjectCollection<DMRelationshipProperty> CreateReverseRelationshipProps(IDMRelationship relationship, IDMRelationship reverseRelationship)
        {
            BusinessObjectCollection<DMRelationshipProperty> reverseRelProps = reverseRelationship.RelationshipProperties;
            // Each copy swaps owner and related names, e.g. Owner=CustomerID and Related=ID become
            // Owner=ID and Related=CustomerID. The result is the reverse relationship's own
            // collection, not a new one.
            foreach (DMRelationshipProperty prop in relationship.RelationshipProperties.ToArray())
            {
                var newProp = new DMRelationshipProperty(prop)
                                  {
                                      OwnerPropertyName = prop.RelatedPropertyName,
                                      RelatedPropertyName = prop.OwnerPropertyName,
                                  };
                reverseRelProps.Add(newProp);
            }
            return reverseRelProps;
        }

        public void LinkRelPropToProperties(IDMRelationship relationship, IDMClass ownerClass)
        {
            if (ownerClass == null) return;
            if (relationship == null) return;

            foreach (var relProp in relationship.RelationshipProperties.ToArray())
            {
                // Only properties with no PropertyID are linked; they are matched by
                // OwnerPropertyName on the owner class.
                if (!relProp.PropertyID.IsNotNull())
                {
                    relProp.OwnerProperty = ownerClass.GetDMProperty(relProp.OwnerPropertyName);
                }
            }
        }

        /// <summary>
        /// The candidates are the related class's relationships that point back at this
        /// relationship's owner (case-insensitive assembly and class name) and have no reverse yet.
        /// Tries run in order: an exact two-way name match, then a one-sided name match, then a
        /// match by relationship properties. A null owner or assembly name compares as "".
        /// </summary>
        public IDMRelationship FindReverseRelationship(IDMClass relatedClass, IDMRelationship relationship)
        {
            if (relatedClass.IsNull() || relationship.IsNull() || relatedClass.RelationshipsDM.IsNull()) return null;

            var potentialReverseRelationships = relatedClass.RelationshipsDM;
            var relOwnerClassName = ((IHasOwnerClass)relationship).OwnerClassName == null ? "" : ((IHasOwnerClass)relationship).OwnerClassName.ToUpper();
            var relOwnerClassAssemblyName = relationship.OwnerClassAssemblyName == null ? "" : relationship.OwnerClassAssemblyName.ToUpper();

            // This query is lazy, so it is re-evaluated inside each finder below.
            IEnumerable<DMRelationship> revRels = from revRel in potentialReverseRelationships
                                                  where revRel.RelatedClassName.IsNotNull() 
                                                  && revRel.RelatedAssemblyName.IsNotNull() 
                                                  && revRel.RelatedClassName.ToUpper() == relOwnerClassName 
                                                  && revRel.RelatedAssemblyName.ToUpper() == relOwnerClassAssemblyName
                                                  && revRel.ReverseRelationship.IsNull()
                                                  select revRel;
            DMRelationship foundReverseRel = FindReverseRelationshipThatMatchExactly(relationship, revRels);
            if (foundReverseRel.IsNotNull()) return foundReverseRel;

            foundReverseRel = FindReverseRelationshipThatMatchesEitherReverse(relationship, revRels);
            if (foundReverseRel.IsNotNull()) return foundReverseRel;

            // If a reverse name is set but neither name test matched, null is returned without
            // trying the property test, so ProcessRelationships creates a new reverse.
            if (relationship.ReverseRelationshipName.IsNotNullOrEmpty()) return null;
            return FindReverseRelFromRelProps(relationship, revRels);
        }

        /// <summary>
        /// A candidate matches if it has no reverse name and is itself named our
        /// ReverseRelationshipName, or if we have no reverse name and the candidate's reverse name
        /// is ours. Name comparisons here are case-sensitive.
        /// </summary>
        private DMRelationship FindReverseRelationshipThatMatchesEitherReverse(IDMRelationship relationship, IEnumerable<DMRelationship> potentialReverseRelationships)
        {
            return potentialReverseRelationships.FirstOrDefault
                (revRel =>
                    (
                        revRel.ReverseRelationshipName.IsNullOrEmpty() 
                        && (revRel.RelationshipName == relationship.ReverseRelationshipName)
                    )
                    ||
                    (
                        relationship.ReverseRelationshipName.IsNullOrEmpty()
                        && (revRel.ReverseRelationshipName == relationship.RelationshipName)
                    )
                );
        }

        private DMRelationship FindReverseRelationshipThatMatchExactly(IDMRelationship relationship, IEnumerable<DMRelationship> potentialReverseRelationships)
        {
            // String == treats two nulls as equal, so a candidate and a relationship that both
            // have null names and null reverse names match each other.
            return potentialReverseRelationships.FirstOrDefault
                (revRel => revRel.RelationshipName == relationship.ReverseRelationshipName
                           && revRel.ReverseRelationshipName == relationship.RelationshipName);
        }

        /// <summary>
        /// Returns the first candidate that has no reverse name, has at least one property, and has
        /// each of its properties mirrored in this relationship, i.e. our Related equals its Owner
        /// and our Owner equals its Related, with all four names non-empty. Only the candidate's
        /// properties must be mirrored, so this relationship may have extra ones.
        /// </summary>
        private IDMRelationship FindReverseRelFromRelProps(IDMRelationship relationship, IEnumerable<DMRelationship> relationships)
        {
            foreach (var dmOtherRelationship in relationships)
            {
                if (!dmOtherRelationship.ReverseRelationshipName.IsNotNullOrEmpty())
                {
                    var foundProps = dmOtherRelationship.RelationshipProperties.Count > 0;
                    var allRelPropsProps = from potentialRevRelProps in dmOtherRelationship.RelationshipProperties
                                           select new { potentialRevRelProps, ownerPropertyName = potentialRevRelProps.OwnerPropertyName }
                                           into o
                                           select new { o, relatedPropertyName = o.potentialRevRelProps.RelatedPropertyName }
                                           into t
                                           select relationship.RelationshipProperties.FirstOrDefault(property => 
                                               property.RelatedPropertyName.IsNotNullOrEmpty() && t.o.ownerPropertyName.IsNotNullOrEmpty()
                                               && t.relatedPropertyName.IsNotNullOrEmpty() && property.OwnerPropertyName.IsNotNullOrEmpty()
                                               && property.RelatedPropertyName == t.o.ownerPropertyName 
                                               && property.OwnerPropertyName == t.relatedPropertyName);
                    // Any candidate property without a mirror yields null in the projection and
                    // rejects the candidate.
                    if (allRelPropsProps.Any(foundRevRelProp => foundRevRelProp.IsNull()))
                    {
                        foundProps = false;
                    }
                    if (foundProps)
                    {
                        return dmOtherRelationship;
                    }
                }
            }
            return null;
        }

        public IDMClass FindClass(IEnumerable<IDMClass> col, IDMRelationship relationship)
        {
            if (col == null || relationship == null) return null;
            string relatedAssemblyName = relationship.RelatedAssemblyName;
            var relatedClassName = relationship.RelatedClassName;
            return FindClass(col, relatedAssemblyName, relatedClassName);
        }

        /// <summary>
        /// Matches assembly and class name case-insensitively, returning the first match or null; a
        /// null search name compares as "".
        /// </summary>
        private static IDMClass FindClass(IEnumerable<IDMClass> col, string relatedAssemblyName, string relatedClassName)
        {
            var upperRelatedAssemblyname = relatedAssemblyName == null ? "" : relatedAssemblyName.ToUpper();
            var upperClassName = relatedClassName == null ? "" : relatedClassName.ToUpper();
            return (from dmclass in col
                    where (((IClassDef)dmclass).AssemblyName.ToUpper() == upperRelatedAssemblyname
                           && dmclass.ClassNameBO.ToUpper() == upperClassName)
                    select dmclass).FirstOrDefault();
        }

        public void SetReverseRelationshipProperty(DMRelationshipProperty relProp, DMRelationshipProperty reverseRelProp)
        {
            // Same clear-then-assign order as SetReverseRelationship, for a pair of properties.
            relProp.ReverseRelationshipProperty = null;
            reverseRelProp.ReverseRelationshipProperty = null;
            relProp.ReverseRelationshipProperty = reverseRelProp;
            reverseRelProp.ReverseRelationshipProperty = relProp;
        }

        public IDMRelationshipProperty FindReverseRelationshipProperty(IEnumerable<IDMRelationshipProperty> relProps, IDMRelationshipProperty relationshipProperty)
        {
            if (relProps.IsNull() || relationshipProperty.IsNull()) return null;
            
            // Returns the first property whose names are the swapped names of
            // relationshipProperty, compared case-sensitively, or null.
            return relProps.FirstOrDefault
                (property => (property.OwnerPropertyName == relationshipProperty.RelatedPropertyName
                             && property.RelatedPropertyName == relationshipProperty.OwnerPropertyName));
        }

        /// <summary>
        /// Pairs each owner property with its mirror only when neither side is paired yet, so
        /// existing pairings are never overwritten and a reverse property is linked to one owner
        /// property at most.
        /// </summary>
        public void SetAllReverseRelProps(IEnumerable<IDMRelationshipProperty> ownerRelProps, IEnumerable<IDMRelationshipProperty> reverseRelProps)
        {
            if (ownerRelProps.IsNull() || reverseRelProps.IsNull()) return;
            foreach (var ownerRelProp in ownerRelProps)
            {
                if (ownerRelProp.ReverseRelationshipProperty.IsNotNull()) continue;
                var foundReverseProp = FindReverseRelationshipProperty(reverseRelProps, ownerRelProp);
                if (foundReverseProp == null) continue;
                if (foundReverseProp.ReverseRelationshipProperty.IsNotNull()) continue;
                ownerRelProp.ReverseRelationshipProperty = foundReverseProp;
                foundReverseProp.ReverseRelationshipProperty = ownerRelProp;
            }
        }

        public void ResetCardinality(IEnumerable<IDMRelationship> relationships)
        {
            // Each element is cast to DMRelationship to call ResetCardinality.
            foreach (DMRelationship rel in relationships)
            {
                rel.ResetCardinality();
            }
        }
    }

    /// <summary>
    /// Extension methods are static calls, so relationship.IsNull() and similar checks work on null
    /// references without throwing.
    /// </summary>
    public static class TypeExtensions
    {
        public static bool IsNotNullOrEmpty(this string item)
        {
            return !string.IsNullOrEmpty(item);
        }

        public static bool IsNullOrEmpty(this string item)
        {
            return string.IsNullOrEmpty(item);
        }

        public static bool IsNull(this object item)
        {
            return item == null;
        }

        public static bool IsNotNull(this object item)
        {
            return item != null;
        }
    }
}
