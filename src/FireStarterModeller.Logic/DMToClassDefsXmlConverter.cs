using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FireStarter.Base;
using FireStarterModeller.BO;
using Habanero.BO;

namespace FireStarterModeller.Logic
{
    /// <summary>
    /// Converts a part of the domain model (a solution, a class or a UI view) to Habanero class-def XML.
    /// </summary>
    public interface IDMToClassDefsXmlConverter
    {
        /// <summary>
        /// Returns the class-def XML of the solution (&lt;classes&gt;), the class (&lt;class&gt;), the UI view (&lt;ui&gt;) or a part of a UI view.
        /// </summary>
        string ConvertToXml(IModelElement modelElement);
    }

    /// <summary>
    /// Converts the domain model to Habanero class-def XML: each <see cref="DMClass"/> becomes a &lt;class&gt; with its
    /// super class, properties (with their rules and lookup lists), unique constraints, object identity, relationships
    /// and UI views.
    /// </summary>
    public class DMToClassDefsXmlConverter : IDMToClassDefsXmlConverter
    {
        /// <summary>
        /// Returns the &lt;classes&gt; element of all the classes of the solution.
        /// </summary>
        public string ConvertToXml(DMSolution solution)
        {
            if (solution == null) throw new ArgumentNullException("solution");
            return new XElement("classes", solution.AllClasses.Select(CreateClassElement)).ToString();
        }

        /// <summary>
        /// Returns the &lt;class&gt; element of the class.
        /// </summary>
        public string ConvertToXml(DMClass dmClass)
        {
            if (dmClass == null) throw new ArgumentNullException("dmClass");
            return CreateClassElement(dmClass).ToString();
        }

        /// <summary>
        /// Returns the class-def XML of a solution, a class, a UI view or a part of a UI view (e.g. a grid column).
        /// </summary>
        public string ConvertToXml(IModelElement modelElement)
        {
            // Solutions and classes are checked before UI parts; anything else throws
            // ArgumentException.
            if (modelElement is DMSolution) return ConvertToXml((DMSolution) modelElement);
            if (modelElement is DMClass) return ConvertToXml((DMClass) modelElement);
            var uiPartElement = CreateUIPartElement(modelElement);
            if (uiPartElement != null) return uiPartElement.ToString();
            throw new ArgumentException("Only a solution, a class, a UI view or a part of one can be converted to class-def XML.", "modelElement");
        }

        /// <summary>
        /// Creates the &lt;class&gt; element of a class.
        /// </summary>
        protected virtual XElement CreateClassElement(DMClass dmClass)
        {
            var inheritance = dmClass.InheritanceSuperClassRelationship;
            // Any attribute whose value is null or empty is left out by Attr.
            var classElement = new XElement("class",
                Attr("name", GetClassName(dmClass)), Attr("assembly", GetAssemblyName(dmClass)),
                Attr("table", dmClass.MappedTableName), Attr("displayName", dmClass.DisplayName), Attr("typeParameter", GetTypeParameter(dmClass)));
            // The superClass element is written only when the super class has been resolved; an
            // inheritance with no resolved SuperClass writes nothing.
            if (inheritance != null && inheritance.SuperClass != null)
            {
                classElement.Add(new XElement("superClass",
                    Attr("class", GetClassName(inheritance.SuperClass)), Attr("assembly", GetAssemblyName(inheritance.SuperClass)),
                    Attr("id", inheritance.IdentityProperty == null ? null : inheritance.IdentityProperty.PropertyName),
                    Attr("discriminator", inheritance.Discriminator)));
            }
            // Child elements are added in this order: properties, unique-constraint keys, primary
            // key, relationships, UI views.
            classElement.Add(dmClass.Properties.Select(CreatePropertyElement));
            classElement.Add(dmClass.UniqueConstraints.Select(uniqueConstraint => CreateKeyElement(uniqueConstraint.UniqueConstraintName,
                uniqueConstraint.UniqueConstraintProperties.Select(ucProperty => ucProperty.Property))));
            AddPrimaryKey(classElement, dmClass);
            classElement.Add(dmClass.OwnerRelationships.Select(CreateRelationshipElement));
            classElement.Add(dmClass.UIViews.Select(CreateUIElement));
            return classElement;
        }

        /// <summary>
        /// Gets the name that the class has in the class defs.
        /// </summary>
        protected virtual string GetClassName(DMClass dmClass)
        {
            return dmClass.ClassNameBO;
        }

        /// <summary>
        /// Gets the assembly (namespace) that the class has in the class defs.
        /// </summary>
        protected virtual string GetAssemblyName(DMClass dmClass)
        {
            return dmClass.AssemblyName;
        }

        /// <summary>
        /// Gets the type parameter that the class has in the class defs.
        /// </summary>
        protected virtual string GetTypeParameter(DMClass dmClass)
        {
            // Null means no typeParameter attribute. An override can supply one, which is then
            // also used for relationships to this class.
            return null;
        }

        /// <summary>
        /// Adds the &lt;primaryKey&gt; element made from the class's object identity, if it has one.
        /// </summary>
        protected virtual void AddPrimaryKey(XElement classElement, DMClass dmClass)
        {
            var objectIdentity = dmClass.ObjectIdentity;
            if (objectIdentity == null) return;
            // A null IsObjectID is written as "false"; the attribute is always present, because
            // "false" is never empty.
            classElement.Add(new XElement("primaryKey", Attr("isObjectID", objectIdentity.IsObjectID == true),
                objectIdentity.Properties.Select(property => new XElement("prop", Attr("name", property.PropertyName)))));
        }

        /// <summary>
        /// Creates a &lt;key&gt; element with the given name and properties.
        /// </summary>
        protected static XElement CreateKeyElement(string keyName, IEnumerable<DMProperty> properties)
        {
            // Null properties are skipped, so a constraint whose properties are all null gives a
            // key with no prop elements.
            return new XElement("key", Attr("name", keyName),
                properties.Where(property => property != null).Select(property => new XElement("prop", Attr("name", property.PropertyName))));
        }

        private static XElement CreatePropertyElement(DMProperty property)
        {
            var propertyType = property.PropertyType;
            var propertyElement = new XElement("property", Attr("name", property.PropertyName),
                Attr("type", propertyType == null ? null : propertyType.PropertyTypeName), Attr("assembly", propertyType == null ? null : propertyType.AssemblyName),
                Attr("compulsory", property.IsCompulsory), Attr("readWriteRule", property.ReadWriteRule),
                Attr("autoIncrementing", property.AutoIncrementing == true), Attr("displayName", property.DisplayName),
                Attr("databaseField", property.MappedDBColumnName));
            var rule = property.DefaultPropRule;
            if (rule != null)
            {
                // The rule name defaults to the property name; parameters with a null or empty
                // value are not written.
                propertyElement.Add(new XElement("rule", Attr("name", rule.PropRuleName ?? property.PropertyName),
                    rule.PropRuleParameters.Where(parameter => !string.IsNullOrEmpty(parameter.Value))
                        .Select(parameter => new XElement("add", Attr("key", parameter.KeyName), Attr("value", parameter.Value)))));
            }
            var simpleLookup = property.LookupListSimple;
            if (simpleLookup != null)
            {
                propertyElement.Add(new XElement("simpleLookupList",
                    simpleLookup.ListItems.Select(item => new XElement("item", Attr("display", item.Display), Attr("value", item.Value)))));
            }
            var boLookup = property.LookupListBusinessObject;
            if (boLookup != null)
            {
                propertyElement.Add(new XElement("businessObjectLookupList", Attr("class", boLookup.ClassName), Attr("assembly", boLookup.AssemblyName),
                    Attr("sort", boLookup.DMSortOrder == null ? null : boLookup.DMSortOrder.ToString())));
            }
            return propertyElement;
        }

        private XElement CreateRelationshipElement(DMRelationship relationship)
        {
            // The related class may be unresolved; then the names stored on the relationship are
            // used and no typeParameter is written.
            var relatedClass = (DMClass) relationship.RelatedClass;
            var relationshipElement = new XElement("relationship", Attr("name", relationship.RelationshipName),
                Attr("type", relationship.IsSingle ? "single" : "multiple"),
                Attr("relatedClass", relatedClass == null ? relationship.RelatedClassName : GetClassName(relatedClass)),
                Attr("relatedAssembly", relatedClass == null ? relationship.RelatedAssemblyName : GetAssemblyName(relatedClass)),
                Attr("typeParameter", relatedClass == null ? null : GetTypeParameter(relatedClass)),
                Attr("reverseRelationship", relationship.ReverseRelationshipName),
                Attr("relationshipType", relationship.RelationshipType), Attr("deleteAction", relationship.DeleteAction),
                Attr("orderBy", relationship.DMSortOrder == null ? null : relationship.DMSortOrder.ToString()));
            // owningBOHasForeignKey is written only for single relationships, as the inverse of
            // RelatedBOHasForeignKey.
            if (relationship.IsSingle) relationshipElement.Add(Attr("owningBOHasForeignKey", !relationship.RelatedBOHasForeignKey));
            relationshipElement.Add(relationship.RelationshipProperties.Select(relationshipProperty => new XElement("relatedProperty",
                Attr("property", relationshipProperty.OwnerPropertyName), Attr("relatedProperty", relationshipProperty.RelatedPropertyName))));
            return relationshipElement;
        }

        private static XElement CreateUIElement(UIView uiView)
        {
            // Grid and form are optional; a null one is left out.
            return new XElement("ui", Attr("name", uiView.ViewName),
                uiView.UIGridInfo == null ? null : CreateGridElement(uiView.UIGridInfo),
                uiView.UIFormInfo == null ? null : CreateFormElement(uiView.UIFormInfo));
        }

        /// <summary>
        /// Creates the element of a UI view or of one of its parts (grid, column, filter, filter property, form, tab,
        /// column layout, field, parameter), or null for any other model element.
        /// </summary>
        private static XElement CreateUIPartElement(IModelElement modelElement)
        {
            if (modelElement is UIView) return CreateUIElement((UIView) modelElement);
            if (modelElement is UIGridInfo) return CreateGridElement((UIGridInfo) modelElement);
            if (modelElement is UIGridColumnInfo) return CreateColumnElement((UIGridColumnInfo) modelElement);
            if (modelElement is UIGridFilter) return CreateFilterElement((UIGridFilter) modelElement);
            if (modelElement is UIGridFilterProp) return CreateFilterPropElement((UIGridFilterProp) modelElement);
            if (modelElement is UIFormInfo) return CreateFormElement((UIFormInfo) modelElement);
            if (modelElement is UITab) return CreateTabElement((UITab) modelElement);
            if (modelElement is UIColumnLayout) return CreateColumnLayoutElement((UIColumnLayout) modelElement);
            if (modelElement is UIField) return CreateFieldElement((UIField) modelElement);
            if (modelElement is UIParameter) return CreateParameterElement((UIParameter) modelElement);
            return null;
        }

        private static XElement CreateGridElement(UIGridInfo grid)
        {
            return new XElement("grid", Attr("sortColumn", grid.SortColumn), grid.UIColumns.Select(CreateColumnElement),
                grid.UIGridFilter == null ? null : CreateFilterElement(grid.UIGridFilter));
        }

        private static XElement CreateColumnElement(UIGridColumnInfo column)
        {
            return new XElement("column", Attr("property", column.PropertyName), Attr("heading", column.Heading),
                Attr("width", column.Width), Attr("editable", column.Editable), Attr("alignment", column.Alignment),
                column.UIParameters.Select(CreateParameterElement));
        }

        private static XElement CreateFilterElement(UIGridFilter filter)
        {
            return new XElement("filter", Attr("filterMode", filter.FilterMode), filter.UIGridFilterProps.Select(CreateFilterPropElement));
        }

        private static XElement CreateFilterPropElement(UIGridFilterProp filterProp)
        {
            return new XElement("filterProperty", Attr("name", filterProp.PropertyName), Attr("label", filterProp.LabelText),
                Attr("operator", filterProp.FilterClauseOp), filterProp.UIParameters.Select(CreateParameterElement));
        }

        private static XElement CreateFormElement(UIFormInfo form)
        {
            return new XElement("form", Attr("title", form.Title), Attr("width", form.Width), Attr("height", form.Height), form.UITabs.Select(CreateTabElement));
        }

        private static XElement CreateTabElement(UITab tab)
        {
            return new XElement("tab", Attr("name", tab.Name), tab.UIColumnLayouts.Select(CreateColumnLayoutElement));
        }

        private static XElement CreateColumnLayoutElement(UIColumnLayout column)
        {
            return new XElement("columnLayout", Attr("width", column.Width), column.UIFields.Select(CreateFieldElement));
        }

        private static XElement CreateFieldElement(UIField field)
        {
            return new XElement("field", Attr("property", field.PropertyName), Attr("label", field.LabelText),
                Attr("editable", field.Editable), Attr("toolTipText", field.ToolTipText), Attr("showAsCompulsory", field.ShowAsCompulsory));
        }

        private static XElement CreateParameterElement(UIParameter parameter)
        {
            // A null or empty value turns into "", so Attr leaves out the value attribute.
            return new XElement("parameter", Attr("name", parameter.Name), Attr("value", parameter.Value ?? ""));
        }

        /// <summary>
        /// Returns an attribute with the value in class-def form (booleans in lower case), or null (no attribute) for a null or empty value.
        /// </summary>
        protected static XAttribute Attr(string name, object value)
        {
            // Booleans are written in lower case: Convert.ToString would give "True". A null
            // nullable bool arrives as null and is left out.
            if (value is bool) value = (bool) value ? "true" : "false";
            // Invariant culture keeps numbers such as widths the same on every machine; 1.5 stays
            // "1.5", never "1,5".
            var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            // Returning null makes XElement skip the content, so null or empty values leave no
            // attribute.
            return string.IsNullOrEmpty(text) ? null : new XAttribute(name, text);
        }
    }
}
