// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Habanero.Base;

namespace Habanero.BO.ClassDefinition
{
    /// <summary>A named user-interface definition of a class: a grid and a form.</summary>
    public class UIDef : IUIDef
    {
        public UIDef(string name, UIForm uiForm, UIGrid uiGrid)
        {
            Name = string.IsNullOrEmpty(name) ? "default" : name;
            UIForm = uiForm;
            UIGrid = uiGrid;
        }

        public string Name { get; private set; }
        public UIForm UIForm { get; private set; }
        public UIGrid UIGrid { get; private set; }
        public ClassDef ClassDef { get; internal set; }
        IUIForm IUIDef.UIForm { get { return UIForm; } }
        IUIGrid IUIDef.UIGrid { get { return UIGrid; } }
    }

    /// <summary>The UI definitions of a class, by name.</summary>
    public class UIDefCol : IEnumerable<UIDef>
    {
        private readonly List<UIDef> _uiDefs = new List<UIDef>();
        public void Add(UIDef uiDef) { _uiDefs.Add(uiDef); }
        public int Count { get { return _uiDefs.Count; } }
        public UIDef this[string name] { get { return _uiDefs.FirstOrDefault(def => string.Equals(def.Name, name, StringComparison.OrdinalIgnoreCase)); } }
        public IEnumerator<UIDef> GetEnumerator() { return _uiDefs.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A grid: its columns, sort column and filter.</summary>
    public class UIGrid : List<UIGridColumn>, IUIGrid
    {
        public string SortColumn { get; set; }
        public FilterDef FilterDef { get; set; }
    }

    /// <summary>A column of a grid.</summary>
    public class UIGridColumn
    {
        public UIGridColumn(string heading, string propertyName, string gridControlTypeName, string gridControlAssemblyName,
                            bool editable, int width, string alignment, Hashtable parameters)
        {
            Heading = heading;
            PropertyName = propertyName;
            GridControlTypeName = gridControlTypeName;
            GridControlAssemblyName = gridControlAssemblyName;
            Editable = editable;
            Width = width;
            Alignment = alignment;
            Parameters = parameters ?? new Hashtable();
        }

        public string Heading { get; private set; }
        public string PropertyName { get; private set; }
        public string GridControlTypeName { get; private set; }
        public string GridControlAssemblyName { get; private set; }
        public bool Editable { get; private set; }
        public int Width { get; private set; }
        public string Alignment { get; private set; }
        public Hashtable Parameters { get; private set; }
    }

    /// <summary>The filter of a grid: its filter properties.</summary>
    public class FilterDef : List<FilterPropertyDef> { }

    /// <summary>A property that a grid can be filtered on.</summary>
    public class FilterPropertyDef
    {
        public FilterPropertyDef(string propertyName, string label, string filterType, string filterTypeAssembly, string filterClauseOperator, Hashtable parameters)
        {
            PropertyName = propertyName;
            Label = label;
            FilterType = filterType;
            FilterTypeAssembly = filterTypeAssembly;
            FilterClauseOperator = filterClauseOperator;
            Parameters = parameters ?? new Hashtable();
        }

        public string PropertyName { get; private set; }
        public string Label { get; private set; }
        public string FilterType { get; private set; }
        public string FilterTypeAssembly { get; private set; }
        public string FilterClauseOperator { get; private set; }
        public Hashtable Parameters { get; private set; }
    }

    /// <summary>A form: its tabs.</summary>
    public class UIForm : List<UIFormTab>, IUIForm
    {
        public string Title { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>A tab of a form: its columns.</summary>
    public class UIFormTab : List<UIFormColumn>
    {
        public UIFormTab(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>A column of a form tab: its fields.</summary>
    public class UIFormColumn : List<UIFormField>
    {
        public int Width { get; set; }
    }

    /// <summary>A field of a form: the property it edits, with its control and mapper.</summary>
    public class UIFormField
    {
        public UIFormField(string label, string propertyName, string controlTypeName, string controlAssemblyName,
                           string mapperTypeName, string mapperAssemblyName, bool editable, string toolTipText, Hashtable parameters)
        {
            Label = label;
            PropertyName = propertyName;
            ControlTypeName = controlTypeName;
            ControlAssemblyName = controlAssemblyName;
            MapperTypeName = mapperTypeName;
            MapperAssemblyName = mapperAssemblyName;
            Editable = editable;
            ToolTipText = toolTipText;
            Parameters = parameters ?? new Hashtable();
        }

        public string Label { get; private set; }
        public string PropertyName { get; private set; }
        public string ControlTypeName { get; private set; }
        public string ControlAssemblyName { get; private set; }
        public string MapperTypeName { get; private set; }
        public string MapperAssemblyName { get; private set; }
        public bool Editable { get; private set; }
        public string ToolTipText { get; private set; }
        public bool? ShowAsCompulsory { get; set; }
        public Hashtable Parameters { get; private set; }
    }
}
