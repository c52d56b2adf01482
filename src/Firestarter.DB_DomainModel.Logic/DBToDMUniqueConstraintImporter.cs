/*
 * Keeps one domain-model unique constraint in step with one database key. Import finds or creates
 * the constraint, then makes two passes. The first pass marks for delete every constraint property
 * whose key column is gone or approved for deletion. The second adds properties for new key
 * columns and flags each handled key column as an update. Columns with no database column, or with
 * no matching business-object property, are skipped and reported through errorMessages instead of
 * throwing. FindKeyColumn and FindUCProperty do the pairing between the two sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FireStarter.Base;
using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    public class DBToDMUniqueConstraintImporter : IDBToDMUniqueConstraintImporter
    {
        public DMUniqueConstraint Import(DMClass dmClass, DBKey dbKey, out IList<string> errorMessages)
        {
            // The list is created first, so on return it is non-null, and it is empty when every
            // column was handled.
            errorMessages = new List<string>();
            if (dmClass == null) throw new ArgumentNullException("dmClass");
            if (dbKey == null) throw new ArgumentNullException("dbKey");
            DMUniqueConstraint uniqueConstraint = FindUniqueConstraint(dmClass, dbKey);
            // The constraint is given the key's name on every import, so a constraint found
            // through its mapping is renamed to match the key.
            uniqueConstraint.UniqueConstraintName = dbKey.KeyName;
            
            // This pass works from the model side: a property is kept only if a key column still
            // pairs with it and that column is not an approved delete.
            foreach (IBusinessObject boprop in GetBusinessObjectArray(uniqueConstraint.UniqueConstraintProperties))
            {
                DMUniqueConstraintProperty property = (DMUniqueConstraintProperty)boprop;
                DBKeyColumn column = FindKeyColumn(dbKey.KeyColumns, property);
                if (column == null || ApprovedDelete(column))
                {
                    property.MarkForDelete();
                }
            }

            // This pass works from the database side; a branch that hits continue leaves that
            // column's PendingChangeType untouched.
            foreach (IBusinessObject bocolumn in GetBusinessObjectArray(dbKey.KeyColumns))
            {
                DBKeyColumn dbKeyColumn = (DBKeyColumn)bocolumn;
                DBColumn column = dbKeyColumn.Column;
                if (column == null)
                {
                    AppendColumnMissingErrMessage(dmClass, dbKey, dbKeyColumn, errorMessages);
                    continue;
                }

                DMUniqueConstraintProperty uniqueConstraintProperty = FindUCProperty(uniqueConstraint.UniqueConstraintProperties, dbKeyColumn);
                // A column approved for deletion never gets a new property, even when no property
                // exists for it yet.
                if (uniqueConstraintProperty == null && !ApprovedDelete(dbKeyColumn))
                {
                    DMProperty property = column.FindBOProperty(dmClass);
                    if (property == null)
                    {
                        AppendErrMessage(dmClass, dbKey, dbKeyColumn, errorMessages);
                        continue;
                    }
                    uniqueConstraint.AddPropertyInfo(property);
                }

                // An approved delete removes both the key column and its paired property, when one
                // was found.
                if (ApprovedDelete(dbKeyColumn))
                {
                    dbKeyColumn.MarkForDelete();
                    if(uniqueConstraintProperty != null) uniqueConstraintProperty.MarkForDelete();
                }
                // Every column that was not skipped reaches this line, including columns that were
                // just marked for delete.
                dbKeyColumn.PendingChangeType = ChangeType.Update;
            }

            return uniqueConstraint;
        }

        /// <summary>
        /// Copies the collection into an array, so the loops walk a fixed snapshot while items in
        /// it are marked for delete.
        /// </summary>
        private IBusinessObject[] GetBusinessObjectArray(IBusinessObjectCollection fromBOCol)
        {
            IBusinessObject[] businessObjects = new IBusinessObject[fromBOCol.Count];
            fromBOCol.CopyTo(businessObjects, 0);
            return businessObjects;
        }

        private static void AppendColumnMissingErrMessage(DMClass dmClass, DBKey dbKey, DBKeyColumn columnInfo, IList<string> errorMessages)
        {
            string msg = string.Format("The Unique Constraint '{0}' for business object '{1}' could not be created since the column '{2}' does not exist on the DB PK",
                dbKey.KeyName, dmClass.ClassNameBO, columnInfo.ColumnName);
            errorMessages.Add(msg);
        }

        private static void AppendErrMessage(DMClass dmClass, DBKey dbKey, DBKeyColumn columnInfo, IList<string> errorMessages)
        {
            string msg = string.Format("The Unique Constraint '{0}' for business object '{1}' could not be created since the property for column '{2}' does not exist on the business object",
                dbKey.KeyName, dmClass.ClassNameBO, columnInfo.ColumnName);
            errorMessages.Add(msg);
        }

        /// <summary>
        /// A delete counts only when it is both pending and approved; an unapproved pending delete
        /// keeps the column.
        /// </summary>
        private bool ApprovedDelete(IMergableBo column)
        {
            return column.PendingChangeType == ChangeType.Delete && column.PendingChangeApproved;
        }
        /// <summary>
        /// Checks to see whether the supplied DBKeyColumn corresponds to the given property in a unique constraint
        /// </summary>
        /// <param name="keyColumns">The DBKeyColumns to search through to find the correct one</param>
        /// <param name="ucProp">The unique constraint property to compare against</param>
        /// <returns>The DBKeyColumn corresponding to the property if one was found in the first param</returns>
        public DBKeyColumn FindKeyColumn(IEnumerable<DBKeyColumn> keyColumns, DMUniqueConstraintProperty ucProp)
        {
            string propertyName = ucProp.PropertyName;
            string mappedDBColumnName = ucProp.Property.MappedDBColumnName;
            Guid? mappedDBColumnID = ucProp.Property.MappedDBColumnID;

            DBKeyColumn keyColumn;
            // Matching tries the column ID first, then the property's mapped column name, then the
            // property name derived from the column; the first hit at the earliest stage wins.
            keyColumn = keyColumns.FirstOrDefault(column => column.ColumnID == mappedDBColumnID);
            if (keyColumn == null) keyColumn = keyColumns.FirstOrDefault(column => column.ColumnName == mappedDBColumnName);
            if (keyColumn == null) keyColumn = keyColumns.FirstOrDefault(column => column.GetPropertyName() == propertyName);
            return keyColumn;
        }

        public DMUniqueConstraintProperty FindUCProperty(IEnumerable<DMUniqueConstraintProperty> ucProps, DBKeyColumn keyColumn)
        {
            string propertyName = keyColumn.GetPropertyName();
            string mappedDBColumnName = keyColumn.ColumnName;
            Guid? mappedDBColumnID = keyColumn.ColumnID;

            DMUniqueConstraintProperty ucProp;
            // Runs the same three-stage match as FindKeyColumn, this time starting from the key
            // column.
            ucProp = ucProps.FirstOrDefault(prop => prop.Property.MappedDBColumnID == mappedDBColumnID);
            if (ucProp == null) ucProp = ucProps.FirstOrDefault(prop => prop.Property.MappedDBColumnName == mappedDBColumnName);
            if (ucProp == null) ucProp = ucProps.FirstOrDefault(prop => prop.PropertyName == propertyName);
            return ucProp;
        }


        private DMUniqueConstraint FindUniqueConstraint(DMClass dmClass, DBKey dbKey)
        {
            DMUniqueConstraint dmUniqueConstraint;
            dmUniqueConstraint = dbKey.GetMappedDMUniqueConstraint();
            // A constraint mapped to this key that belongs to a different class is unlinked from
            // the key and ignored.
            if (dmUniqueConstraint != null && dmUniqueConstraint.Class != dmClass)
            {
                dmUniqueConstraint.MappedDBKey = null;
                dmUniqueConstraint = null;
            }
            if (dmUniqueConstraint == null)
            {
                // Falls back to a constraint on this class with the same name as the key; it is
                // returned without MappedDBKey being set.
                dmUniqueConstraint = dmClass.UniqueConstraints.Find(constraint => constraint.UniqueConstraintName == dbKey.KeyName);
            }

            if (dmUniqueConstraint == null)
            {
                // When nothing matches, a new constraint is created already linked to both the
                // class and the key.
                dmUniqueConstraint = new DMUniqueConstraint { Class = dmClass, MappedDBKey = dbKey };
            }
            return dmUniqueConstraint;
        }
    }
}
