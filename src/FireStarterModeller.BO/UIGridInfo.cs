using System;
using System.Runtime.Serialization;
using FireStarter.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for UIGridInfo: the grid of a <see cref="UIView"/>, with its columns and filter.
    /// </summary>
    [Serializable]
    public class UIGridInfo : BusinessObject, IUIGrid, IModelElement
    {
        /// <summary>
        /// Constructor to initialise a new business object
        /// </summary>
        public UIGridInfo() : this((ClassDef) null) { }

        /// <summary>
        /// Constructor to initialise a new business object with a given def
        /// </summary>
        protected internal UIGridInfo(ClassDef def) : base(def) { }

        /// <summary>
        /// Constructor used by the deserialization process
        /// </summary>
        protected UIGridInfo(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public virtual BusinessObjectCollection<UIGridColumnInfo> UIColumns
        {
            get { return Relationships.GetRelatedCollection<UIGridColumnInfo>("UIColumns"); }
        }

        /// <summary>
        /// A grid has a single filter, set through the relationship.
        /// </summary>
        public virtual UIGridFilter UIGridFilter
        {
            get { return Relationships.GetRelatedObject<UIGridFilter>("UIGridFilter"); }
            set { Relationships.SetRelatedObject("UIGridFilter", value); }
        }

        /// <summary>
        /// Read-only here; the link is set from the UIView side.
        /// </summary>
        public virtual UIView UIView
        {
            get { return Relationships.GetRelatedObject<UIView>("UIView"); }
        }

        /// <summary>
        /// Text only; it is not checked against UIColumns here.
        /// </summary>
        public virtual string SortColumn
        {
            get { return (string) GetPropertyValue("SortColumn"); }
            set { SetPropertyValue("SortColumn", value); }
        }

        /// <summary>
        /// The count IUIGrid reports is the number of columns.
        /// </summary>
        int IUIGrid.Count { get { return UIColumns.Count; } }

        /// <summary>
        /// The same relationship as UIView. Setting it always throws.
        /// </summary>
        IModelElement IModelElement.Parent
        {
            get { return (IModelElement) Relationships.GetRelatedObject("UIView"); }
            set { throw new HabaneroDeveloperException("Set the parent of the UIGridInfo by setting the related UIView", ""); }
        }
    }
}
