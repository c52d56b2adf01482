/*
 * Holds a sort order as a list of sort properties, which can be parsed from or rendered as a
 * comma-separated string such as "Name DESC, Age". Both constructors subscribe to the collection's
 * added event. Each new sort property without a position therefore gets the next position, and the
 * list is re-sorted by position. Of the IOrderCriteria members, only the single-field Add works;
 * the others throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using FireStarter.Base;
using Habanero.BO;
using Habanero.Base;

namespace FireStarterModeller.BO
{
    /// <summary>
    /// Business object class for a SortOrder.
    /// </summary>
    public class DMSortOrder : BusinessObject, IOrderCriteria, IMergableBo
    {
        public DMSortOrder() : this(null) { }

        protected internal DMSortOrder(IClassDef def) : base(def)
        {
            var DMSortPropertiesRel = ((MultipleRelationship<DMSortProperty>)Relationships["DMSortProperties"]);
            DMSortPropertiesRel.CurrentBusinessObjectCollection.BusinessObjectAdded += HandleDMSortPropAddedEvent;
        }

        protected DMSortOrder(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            var DMSortPropertiesRel = ((MultipleRelationship<DMSortProperty>)Relationships["DMSortProperties"]);
            DMSortPropertiesRel.CurrentBusinessObjectCollection.BusinessObjectAdded += HandleDMSortPropAddedEvent;
        }

        /// <summary>
        /// Only new (unsaved) sort properties are handled, so loaded ones keep their stored
        /// positions. A position of zero or less counts as unset and is replaced by the next
        /// position from FirestarterUtils.
        /// </summary>
        private void HandleDMSortPropAddedEvent(object sender, BOEventArgs<DMSortProperty> e)
        {
            var newSortProp = e.BusinessObject;
            if (newSortProp.Status.IsNew)
            {
                var dmSortProperties = DMSortProperties;
                if (newSortProp.SortPosition <= 0)
                {
                    var sortPosition = FirestarterUtils.GetNextSortPositionOrder(dmSortProperties);
                    newSortProp.SortPosition = sortPosition;
                }
                dmSortProperties.Sort("SortPosition", true, true);
            }
        }

        /// <summary>
        /// Sorts the collection in place before joining, so calling this changes the collection's
        /// order. An empty collection gives an empty string.
        /// </summary>
        public override string ToString()
        {
            var propertyStringList = new List<string>();
            var dmSortPropertyCol = DMSortProperties;
            dmSortPropertyCol.Sort();
            foreach (var dmSortProp in dmSortPropertyCol)
            {
                propertyStringList.Add(dmSortProp.ToString());
            }
            return string.Join(", ", propertyStringList.ToArray());
        }

        /// <summary>
        /// A null or empty string gives an empty sort order. For example, "Name desc, Age" gives
        /// "Name" with direction DESC and "Age" with no direction set. The suffix match ignores
        /// case and needs a leading space.
        /// </summary>
        public static DMSortOrder FromString(string sortString)
        {
            var sortOrder = new DMSortOrder();
            if (string.IsNullOrEmpty(sortString)) return sortOrder;

            string[] sortPropString = sortString.Split(',');
            foreach (string sortProp in sortPropString)
            {
                var sortProperty = sortOrder.DMSortProperties.CreateBusinessObject();

                var sortPropWithoutDirection = sortProp.Trim();
                if (sortPropWithoutDirection.ToUpper().EndsWith(" DESC"))
                {
                    sortProperty.SortDirection = "DESC";
                    sortPropWithoutDirection = sortPropWithoutDirection.Substring(0, sortPropWithoutDirection.ToUpper().IndexOf(" DESC")).Trim();
                }
                else if (sortPropWithoutDirection.ToUpper().EndsWith(" ASC"))
                {
                    sortProperty.SortDirection = "ASC";
                    sortPropWithoutDirection = sortPropWithoutDirection.Substring(0, sortPropWithoutDirection.ToUpper().IndexOf(" ASC")).Trim();
                }
                sortProperty.PropertyName = sortPropWithoutDirection;
            }
            return sortOrder;
        }

        /// <summary>
        /// New properties default to ASC. Adding one goes through the added handler, which gives it
        /// a position. Returns this so calls can be chained.
        /// </summary>
        public IOrderCriteria Add(string field)
        {
            var sortProperty = new DMSortProperty();
            sortProperty.PropertyName = field;
            sortProperty.SortDirection = "ASC";
            DMSortProperties.Add(sortProperty);
            return this;
        }

        public IOrderCriteria Add(string field, SortDirection sortDirection)
        {
            throw new NotSupportedException();
        }

        public IOrderCriteria Add(IOrderCriteriaField orderCriteriaField)
        {
            throw new NotSupportedException();
        }

        public int Compare<T>(T bo1, T bo2) where T : IBusinessObject
        {
            throw new NotSupportedException();
        }

        public List<IOrderCriteriaField> Fields
        {
            get { throw new NotSupportedException(); }
        }

        public int Compare(object x, object y)
        {
            throw new NotSupportedException();
        }

        ChangeType IMergableBo.PendingChangeType { get; set; }

        bool IMergableBo.PendingChangeApproved
        {
            get { return true; }
            set { } // PendingChangeApproved is always true since we don't want to handle SortOrder approval separately.
        }

        #region Generated Code

        /// <summary>
        /// Gets and sets the value of the DMSortOrderID property
        /// </summary>
        /// ///<valuedomain min-length="36" max-length="36">uniqueidentifier</valuedomain>
        public virtual Guid? DMSortOrderID
        {
            get { return (Guid?)GetPropertyValue("DMSortOrderID"); }
            set { SetPropertyValue("DMSortOrderID", value); }
        }

        #region Relationships

        public virtual BusinessObjectCollection<DMSortProperty> DMSortProperties
        {
            get { return this.Relationships.GetRelatedCollection<DMSortProperty>("DMSortProperties"); }
        }
        #endregion
        #endregion
    }
}
