// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO.ClassDefinition;

namespace Habanero.BO.Loaders
{
    /// <summary>
    /// The rules of the class-def XML format (what Habanero's DTDs say): the children each element may have and
    /// the attributes it must have.
    /// </summary>
    public class DtdLoader
    {
        /// <summary>
        /// These tables stand in for the DTD files that Habanero's DtdLoader reads as text and
        /// validates the XML against. This stub reads no DTD. It checks only three things: that
        /// each element is known, that it may sit under its parent, and that it carries the
        /// attributes listed below. Other attributes, and the values of all attributes, pass
        /// unchecked here.
        /// </summary>
        private static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>
        {
            {"classes", new[] {"class"}},
            {"class", new[] {"superClass", "property", "key", "primaryKey", "relationship", "ui"}},
            {"superClass", new string[0]},
            {"property", new[] {"rule", "simpleLookupList", "businessObjectLookupList", "databaseLookupList"}},
            {"rule", new[] {"add"}},
            {"add", new string[0]},
            {"simpleLookupList", new[] {"item"}},
            {"item", new string[0]},
            {"businessObjectLookupList", new string[0]},
            {"databaseLookupList", new string[0]},
            {"key", new[] {"prop"}},
            {"primaryKey", new[] {"prop"}},
            {"prop", new string[0]},
            {"relationship", new[] {"relatedProperty"}},
            {"relatedProperty", new string[0]},
            {"ui", new[] {"grid", "form"}},
            {"grid", new[] {"column", "filter"}},
            {"column", new[] {"parameter"}},
            {"filter", new[] {"filterProperty"}},
            {"filterProperty", new[] {"parameter"}},
            {"form", new[] {"tab"}},
            {"tab", new[] {"columnLayout"}},
            {"columnLayout", new[] {"field"}},
            {"field", new[] {"parameter"}},
            {"parameter", new string[0]},
        };

        private static readonly Dictionary<string, string[]> RequiredAttributes = new Dictionary<string, string[]>
        {
            {"class", new[] {"name"}},
            {"superClass", new[] {"class"}},
            {"property", new[] {"name"}},
            {"rule", new[] {"name"}},
            {"add", new[] {"key", "value"}},
            {"item", new[] {"display", "value"}},
            {"businessObjectLookupList", new[] {"class"}},
            {"prop", new[] {"name"}},
            {"relationship", new[] {"name", "type", "relatedClass"}},
            {"relatedProperty", new[] {"property", "relatedProperty"}},
            {"column", new[] {"property"}},
            {"filterProperty", new[] {"name"}},
            {"field", new[] {"property"}},
            {"parameter", new[] {"name", "value"}},
        };

        /// <summary>Checks an element and its descendants against the format.</summary>
        public void Validate(XElement element)
        {
            var name = element.Name.LocalName;
            string[] allowed;
            if (!Children.TryGetValue(name, out allowed)) throw new InvalidXmlDefinitionException("The element <" + name + "> is not part of the class-def format.");
            string[] required;
            if (RequiredAttributes.TryGetValue(name, out required))
            {
                foreach (var attribute in required.Where(attribute => element.Attribute(attribute) == null))
                {
                    throw new InvalidXmlDefinitionException("The element <" + name + "> must have the attribute '" + attribute + "': " + Describe(element));
                }
            }
            foreach (var child in element.Elements())
            {
                if (!allowed.Contains(child.Name.LocalName))
                {
                    throw new InvalidXmlDefinitionException("The element <" + child.Name.LocalName + "> may not be in <" + name + ">: " + Describe(element));
                }
                Validate(child);
            }
        }

        private static string Describe(XElement element)
        {
            var text = element.ToString(SaveOptions.DisableFormatting);
            return text.Length > 200 ? text.Substring(0, 200) + "..." : text;
        }
    }

    /// <summary>Creates the stand-in's definition objects.</summary>
    public class DefClassFactory : IDefClassFactory
    {
        public ClassDef CreateClassDef(string assemblyName, string className, PrimaryKeyDef primaryKeyDef, PropDefCol propDefCol,
                                       KeyDefCol keyDefCol, RelationshipDefCol relationshipDefCol, UIDefCol uiDefCol)
        {
            return new ClassDef(assemblyName, className, primaryKeyDef, propDefCol, keyDefCol, relationshipDefCol, uiDefCol);
        }

        public PropDef CreatePropDef(string propertyName, string assemblyName, string typeName, PropReadWriteRule readWriteRule,
                                     string databaseFieldName, string defaultValueString, bool compulsory, bool autoIncrementing)
        {
            return new PropDef(propertyName, assemblyName, typeName, readWriteRule, databaseFieldName, defaultValueString, compulsory, autoIncrementing);
        }

        public RelationshipDef CreateRelationshipDef(bool isMultiple, string relationshipName, string relatedAssemblyName, string relatedClassName,
                                                     RelKeyDef relKeyDef, DeleteParentAction deleteParentAction, RelationshipType relationshipType)
        {
            if (isMultiple) return new MultipleRelationshipDef(relationshipName, relatedAssemblyName, relatedClassName, relKeyDef, deleteParentAction, relationshipType);
            return new SingleRelationshipDef(relationshipName, relatedAssemblyName, relatedClassName, relKeyDef, deleteParentAction, relationshipType);
        }

        public virtual IUIDef CreateUIDef(string name, UIForm uiForm, UIGrid uiGrid) { return new UIDef(name, uiForm, uiGrid); }
    }

    /// <summary>Reads class definitions from class-def XML (a &lt;classes&gt; element).</summary>
    public class XmlClassDefsLoader
    {
        private readonly string _xml;
        private readonly DtdLoader _dtdLoader;
        private readonly IDefClassFactory _defClassFactory;

        public XmlClassDefsLoader(string xml, DtdLoader dtdLoader) : this(xml, dtdLoader, new DefClassFactory()) { }

        public XmlClassDefsLoader(string xml, DtdLoader dtdLoader, IDefClassFactory defClassFactory)
        {
            _xml = xml;
            _dtdLoader = dtdLoader ?? new DtdLoader();
            _defClassFactory = defClassFactory ?? new DefClassFactory();
        }

        public ClassDefCol LoadClassDefs()
        {
            var root = XmlDefParser.Parse(_xml, "classes", _dtdLoader);
            var classDefs = new ClassDefCol();
            var parser = new XmlDefParser(_defClassFactory);
            foreach (var classElement in root.Elements("class")) classDefs.Add(parser.ReadClass(classElement));
            XmlDefParser.Link(classDefs);
            return classDefs;
        }
    }

    /// <summary>Reads one class definition from a &lt;class&gt; element.</summary>
    public class XmlClassLoader
    {
        private readonly DtdLoader _dtdLoader;
        private readonly IDefClassFactory _defClassFactory;

        public XmlClassLoader(DtdLoader dtdLoader, IDefClassFactory defClassFactory)
        {
            _dtdLoader = dtdLoader ?? new DtdLoader();
            _defClassFactory = defClassFactory ?? new DefClassFactory();
        }

        public ClassDef LoadClass(string xml)
        {
            var classDef = new XmlDefParser(_defClassFactory).ReadClass(XmlDefParser.Parse(xml, "class", _dtdLoader));
            var classDefs = new ClassDefCol();
            classDefs.Add(classDef);
            XmlDefParser.Link(classDefs);
            return classDef;
        }
    }

    /// <summary>Reads a UI definition from a &lt;ui&gt; element.</summary>
    public class XmlUILoader
    {
        private readonly DtdLoader _dtdLoader;
        private readonly IDefClassFactory _defClassFactory;

        public XmlUILoader(DtdLoader dtdLoader, IDefClassFactory defClassFactory)
        {
            _dtdLoader = dtdLoader ?? new DtdLoader();
            _defClassFactory = defClassFactory ?? new DefClassFactory();
        }

        /// <summary>
        /// Returns the UI definition that the factory makes of the XML; for XML that is not a valid &lt;ui&gt; element,
        /// tells the user (GlobalRegistry.UIExceptionNotifier) what is wrong and returns null.
        /// </summary>
        public IUIDef LoadUIDef(string xml)
        {
            try
            {
                return new XmlDefParser(_defClassFactory).ReadUI(XmlDefParser.Parse(xml, "ui", _dtdLoader));
            }
            catch (InvalidXmlDefinitionException ex)
            {
                GlobalRegistry.UIExceptionNotifier.Notify(ex, "There was a problem parsing the xml:", "Invalid Xml");
                return null;
            }
        }
    }

    /// <summary>Turns class-def XML elements into definition objects.</summary>
    internal class XmlDefParser
    {
        private readonly IDefClassFactory _factory;

        public XmlDefParser(IDefClassFactory factory) { _factory = factory; }

        public static XElement Parse(string xml, string rootName, DtdLoader dtdLoader)
        {
            if (string.IsNullOrEmpty(xml)) throw new InvalidXmlDefinitionException("There is no class-def XML to load.");
            XElement root;
            try
            {
                root = XElement.Parse(xml);
            }
            catch (XmlException ex)
            {
                throw new InvalidXmlDefinitionException("The class-def XML is not well formed: " + ex.Message, ex);
            }
            if (root.Name.LocalName != rootName)
            {
                throw new InvalidXmlDefinitionException("The class-def XML must start with <" + rootName + ">, not <" + root.Name.LocalName + ">.");
            }
            dtdLoader.Validate(root);
            return root;
        }

        /// <summary>Lets the super class and relationship defs of a set of classes find each other before they are registered.</summary>
        public static void Link(ClassDefCol classDefs)
        {
            foreach (ClassDef classDef in classDefs)
            {
                if (classDef.SuperClassDef != null) classDef.SuperClassDef.LoadedWith = classDefs;
                foreach (var relationshipDef in classDef.RelationshipDefCol) relationshipDef.LoadedWith = classDefs;
            }
        }

        private static string Attr(XElement element, string name, string defaultValue = null)
        {
            var attribute = element.Attribute(name);
            return attribute == null ? defaultValue : attribute.Value;
        }

        private static bool BoolAttr(XElement element, string name, bool defaultValue)
        {
            var value = Attr(element, name);
            return value == null ? defaultValue : string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static int IntAttr(XElement element, string name, int defaultValue)
        {
            var value = Attr(element, name);
            int result;
            return value != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        private static T EnumAttr<T>(XElement element, string name, T defaultValue) where T : struct
        {
            var value = Attr(element, name);
            if (string.IsNullOrEmpty(value)) return defaultValue;
            T result;
            if (!Enum.TryParse(value, true, out result))
            {
                throw new InvalidXmlDefinitionException(string.Format("'{0}' is not a valid value of '{1}' in <{2}>.", value, name, element.Name.LocalName));
            }
            return result;
        }

        private static Hashtable Parameters(XElement element)
        {
            var parameters = new Hashtable();
            foreach (var parameter in element.Elements("parameter")) parameters[Attr(parameter, "name")] = Attr(parameter, "value");
            return parameters;
        }

        public ClassDef ReadClass(XElement element)
        {
            var assemblyName = Attr(element, "assembly", "");
            var className = Attr(element, "name");
            var propDefs = new PropDefCol();
            foreach (var propertyElement in element.Elements("property")) propDefs.Add(ReadProperty(propertyElement));

            PrimaryKeyDef primaryKeyDef = null;
            var primaryKeyElement = element.Element("primaryKey");
            if (primaryKeyElement != null)
            {
                primaryKeyDef = new PrimaryKeyDef {IsGuidObjectID = BoolAttr(primaryKeyElement, "isObjectID", true)};
                foreach (var prop in primaryKeyElement.Elements("prop")) primaryKeyDef.Add(FindProp(propDefs, prop, className));
            }

            var keyDefs = new KeyDefCol();
            foreach (var keyElement in element.Elements("key"))
            {
                var keyDef = new KeyDef(Attr(keyElement, "name", "")) {IgnoreIfNull = BoolAttr(keyElement, "ignoreIfNull", false), Message = Attr(keyElement, "message")};
                foreach (var prop in keyElement.Elements("prop")) keyDef.Add(FindProp(propDefs, prop, className));
                if (keyDef.KeyName == "") keyDef.KeyName = string.Join("_", keyDef.Select(def => def.PropertyName).ToArray());
                keyDefs.Add(keyDef);
            }

            var relationshipDefs = new RelationshipDefCol();
            foreach (var relationshipElement in element.Elements("relationship")) relationshipDefs.Add(ReadRelationship(relationshipElement, assemblyName));

            var uiDefs = new UIDefCol();
            foreach (var uiElement in element.Elements("ui")) uiDefs.Add((UIDef) ReadUI(uiElement));

            var classDef = _factory.CreateClassDef(assemblyName, className, primaryKeyDef, propDefs, keyDefs, relationshipDefs, uiDefs);
            classDef.TableName = Attr(element, "table", className);
            classDef.DisplayName = Attr(element, "displayName");
            classDef.TypeParameter = Attr(element, "typeParameter");
            foreach (var relationshipDef in relationshipDefs) relationshipDef.OwningClassDef = classDef;
            var superClassElement = element.Element("superClass");
            if (superClassElement != null)
            {
                classDef.SuperClassDef = new SuperClassDef(classDef, Attr(superClassElement, "assembly", assemblyName), Attr(superClassElement, "class"),
                                                           Attr(superClassElement, "id"), Attr(superClassElement, "discriminator"));
            }
            return classDef;
        }

        private static PropDef FindProp(PropDefCol propDefs, XElement prop, string className)
        {
            var propDef = propDefs[Attr(prop, "name")];
            if (propDef == null)
            {
                throw new InvalidXmlDefinitionException(string.Format("The key property '{0}' is not a property of the class '{1}'.", Attr(prop, "name"), className));
            }
            return propDef;
        }

        private PropDef ReadProperty(XElement element)
        {
            var propDef = _factory.CreatePropDef(Attr(element, "name"), Attr(element, "assembly", "System"), Attr(element, "type", "String"),
                                                 EnumAttr(element, "readWriteRule", PropReadWriteRule.ReadWrite), Attr(element, "databaseField"),
                                                 Attr(element, "default"), BoolAttr(element, "compulsory", false), BoolAttr(element, "autoIncrementing", false));
            propDef.Length = IntAttr(element, "length", 0);
            propDef.Description = Attr(element, "description");
            propDef.DisplayName = Attr(element, "displayName");
            propDef.KeepValuePrivate = BoolAttr(element, "keepValuePrivate", false);
            foreach (var ruleElement in element.Elements("rule"))
            {
                var parameters = ruleElement.Elements("add").ToDictionary(add => Attr(add, "key"), add => (object) Attr(add, "value"));
                propDef.PropRules.Add(new PropRule(Attr(ruleElement, "name"), ErrorLevel.Error, parameters));
            }
            var simple = element.Element("simpleLookupList");
            if (simple != null)
            {
                var items = new Dictionary<string, string>();
                foreach (var item in simple.Elements("item")) items[Attr(item, "display")] = Attr(item, "value");
                propDef.LookupList = new SimpleLookupList(items);
            }
            // A databaseLookupList element passes validation but is never read. The property
            // therefore gets no lookup list from it, whereas Habanero builds a database lookup
            // list from that element.
            var boLookup = element.Element("businessObjectLookupList");
            if (boLookup != null)
            {
                propDef.LookupList = new BusinessObjectLookupList(Attr(boLookup, "assembly", ""), Attr(boLookup, "class"),
                                                                  Attr(boLookup, "criteria"), Attr(boLookup, "sort"));
            }
            return propDef;
        }

        private RelationshipDef ReadRelationship(XElement element, string assemblyName)
        {
            var isMultiple = string.Equals(Attr(element, "type"), "multiple", StringComparison.OrdinalIgnoreCase);
            if (!isMultiple && !string.Equals(Attr(element, "type"), "single", StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidXmlDefinitionException("The relationship '" + Attr(element, "name") + "' must be of type single or multiple.");
            }
            var relKeyDef = new RelKeyDef();
            foreach (var relatedProperty in element.Elements("relatedProperty"))
            {
                relKeyDef.Add(new RelPropDef(Attr(relatedProperty, "property"), Attr(relatedProperty, "relatedProperty")));
            }
            var relationshipDef = _factory.CreateRelationshipDef(isMultiple, Attr(element, "name"), Attr(element, "relatedAssembly", assemblyName),
                Attr(element, "relatedClass"), relKeyDef,
                EnumAttr(element, "deleteAction", isMultiple ? DeleteParentAction.Prevent : DeleteParentAction.DoNothing),
                EnumAttr(element, "relationshipType", RelationshipType.Association));
            relationshipDef.ReverseRelationshipName = Attr(element, "reverseRelationship");
            relationshipDef.OrderCriteriaString = Attr(element, "orderBy");
            relationshipDef.RelatedObjectTypeParameter = Attr(element, "typeParameter");
            if (Attr(element, "owningBOHasForeignKey") != null) relationshipDef.OwningBOHasForeignKey = BoolAttr(element, "owningBOHasForeignKey", true);
            return relationshipDef;
        }

        public IUIDef ReadUI(XElement element)
        {
            UIGrid grid = null;
            var gridElement = element.Element("grid");
            if (gridElement != null)
            {
                grid = new UIGrid {SortColumn = Attr(gridElement, "sortColumn")};
                foreach (var column in gridElement.Elements("column"))
                {
                    grid.Add(new UIGridColumn(Attr(column, "heading"), Attr(column, "property"), Attr(column, "type"), Attr(column, "assembly"),
                                              BoolAttr(column, "editable", true), IntAttr(column, "width", 100), Attr(column, "alignment", "left"),
                                              Parameters(column)));
                }
                var filter = gridElement.Element("filter");
                if (filter != null)
                {
                    grid.FilterDef = new FilterDef();
                    foreach (var filterProperty in filter.Elements("filterProperty"))
                    {
                        grid.FilterDef.Add(new FilterPropertyDef(Attr(filterProperty, "name"), Attr(filterProperty, "label"),
                                                                 Attr(filterProperty, "filterType", "StringTextBoxFilter"), Attr(filterProperty, "filterTypeAssembly"),
                                                                 Attr(filterProperty, "operator", "Like"), Parameters(filterProperty)));
                    }
                }
            }
            UIForm form = null;
            var formElement = element.Element("form");
            if (formElement != null)
            {
                form = new UIForm {Title = Attr(formElement, "title"), Width = IntAttr(formElement, "width", 0), Height = IntAttr(formElement, "height", 0)};
                foreach (var tabElement in formElement.Elements("tab"))
                {
                    var tab = new UIFormTab(Attr(tabElement, "name", ""));
                    foreach (var columnElement in tabElement.Elements("columnLayout"))
                    {
                        var column = new UIFormColumn {Width = IntAttr(columnElement, "width", 0)};
                        foreach (var field in columnElement.Elements("field"))
                        {
                            column.Add(new UIFormField(Attr(field, "label"), Attr(field, "property"), Attr(field, "type", "TextBox"), Attr(field, "assembly"),
                                                       Attr(field, "mapperType"), Attr(field, "mapperAssembly"), BoolAttr(field, "editable", true),
                                                       Attr(field, "toolTipText"), Parameters(field))
                                       {
                                           ShowAsCompulsory = Attr(field, "showAsCompulsory") == null ? (bool?) null : BoolAttr(field, "showAsCompulsory", false)
                                       });
                        }
                        tab.Add(column);
                    }
                    form.Add(tab);
                }
            }
            return _factory.CreateUIDef(Attr(element, "name", "default"), form, grid);
        }
    }
}

namespace Habanero.BO.ClassDefinition
{
    /// <summary>Creates the definition objects that the loaders read.</summary>
    public interface IDefClassFactory
    {
        ClassDef CreateClassDef(string assemblyName, string className, PrimaryKeyDef primaryKeyDef, PropDefCol propDefCol,
                                KeyDefCol keyDefCol, RelationshipDefCol relationshipDefCol, UIDefCol uiDefCol);
        PropDef CreatePropDef(string propertyName, string assemblyName, string typeName, PropReadWriteRule readWriteRule,
                              string databaseFieldName, string defaultValueString, bool compulsory, bool autoIncrementing);
        RelationshipDef CreateRelationshipDef(bool isMultiple, string relationshipName, string relatedAssemblyName, string relatedClassName,
                                              RelKeyDef relKeyDef, DeleteParentAction deleteParentAction, RelationshipType relationshipType);
        IUIDef CreateUIDef(string name, UIForm uiForm, UIGrid uiGrid);
    }
}
