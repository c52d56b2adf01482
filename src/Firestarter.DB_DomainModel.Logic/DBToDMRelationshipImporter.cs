/*
 * Turns one database foreign key into a domain-model relationship, reusing the relationship
 * already mapped to that key or creating a new one. Import first resolves the owner and related
 * classes, returning null with a message if either is missing. It then gathers validation messages
 * without stopping. Next it reconciles the relationship's properties with the key's columns,
 * matching them by owner and related property names: properties with no column, or with a column
 * approved for deletion, are dropped, and columns without a property get one built from the
 * classes' mapped properties. Empty relationship names are filled in last by the injected name
 * generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firestarter.DB.Schema.BO;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Logic;
using Habanero.Base;
using Habanero.BO.ClassDefinition;

namespace Firestarter.DB_DomainModel.Logic
{
    public class DBToDMRelationshipImporter : IDBToDMRelationshipImporter
    {
        /// <summary>
        /// Backing field for ClassFactory; stays null until it is set or first read.
        /// </summary>
        private IDefClassFactory _classFactory;

        /// <summary>
        /// Both dependencies are required here; null for either throws ArgumentNullException.
        /// </summary>
        public DBToDMRelationshipImporter(IRelationshipNameGenerator relationshipNameGenerator, IDefClassFactory classFactory)
        {
            if (relationshipNameGenerator == null)
            {
                throw new ArgumentNullException("relationshipNameGenerator");
            }
            if (classFactory == null)
            {
                throw new ArgumentNullException("classFactory");
            }
            RelationshipNameGenerator = relationshipNameGenerator;
            ClassFactory = classFactory;
        }

        /// <summary>
        /// Leaves ClassFactory unset, so its getter later supplies an FMDefClassFactory.
        /// </summary>
        public DBToDMRelationshipImporter(IRelationshipNameGenerator relationshipNameGenerator)
        {
            if (relationshipNameGenerator == null)
            {
                throw new ArgumentNullException("relationshipNameGenerator");
            }
            RelationshipNameGenerator = relationshipNameGenerator;
        }

		public IRelationshipNameGenerator RelationshipNameGenerator { get; private set; }

    	public IDefClassFactory ClassFactory {
			// Lazily creates and caches an FMDefClassFactory on first read if none was assigned;
			// assigning null brings the default back on the next read.
			get { return _classFactory ?? (_classFactory = new FMDefClassFactory()); }
			set { _classFactory = value; }
		}

    	///<summary>
    	/// Imports a db foreign key into a domain model as a DMRelationship object
    	///</summary>
    	///<param name="dbForeignKey"></param>
    	///<param name="errorMessages"></param>
    	///<returns></returns>
        public DMRelationship Import(DBForeignKey dbForeignKey, out IList<string> errorMessages)
        {
            if (dbForeignKey == null)
                throw new ArgumentNullException("dbForeignKey");
			// Always a fresh list, so callers see only this call's messages. A null result with
			// messages means nothing was imported, while a non-null result can still come with
			// messages.
			errorMessages = new List<string>(4);
            
            //1. find the classes, if either does not exist then flag it and return null
            DMClass parentDMClass = dbForeignKey.ParentDMClass() as DMClass;
            DMClass relatedDMClass = dbForeignKey.RelatedDMClass() as DMClass;
            // Without both classes no relationship is built, and the only message is the standard
            // text plus the missing-class reason.
            string standardErrorMessage = CreateStandardErrorMessage(dbForeignKey);
            if (parentDMClass == null || relatedDMClass == null)
            {
                string errorMessage = standardErrorMessage +
                                      " since it does not have a related or owner Class";
                errorMessages.Add(errorMessage);
                return null;
            }
            //2. Check for errors
            Validate(dbForeignKey, errorMessages);

            //3. map the db foreign key to a new or existing relationship 
            DMRelationship relationship = GetMappedRelationship(dbForeignKey);

            //mark for delete each relationship property that has no foreign key column
            //or whose foreign key column has an approved delete
            foreach (var busObj in GetBusinessObjectArray(relationship.RelationshipProperties))
            {
                var relationshipProperty = (DMRelationshipProperty)busObj;
                // Matching is by the owner/related property-name pair; the first matching column
                // wins.
                var findForeignKeyColumn = FindForeignKeyColumn(dbForeignKey.ForeignKeyColumns, relationshipProperty);
                if (findForeignKeyColumn == null || ApprovedDelete(findForeignKeyColumn))
                {
                    relationshipProperty.MarkForDelete();
                }
            }

            // Loops over a copied array of the key's columns, so marking a column for delete
            // inside the loop works on a fixed list.
            foreach (var busObj in GetBusinessObjectArray(dbForeignKey.ForeignKeyColumns))
            {
                var fkc = (DBForeignKeyColumn) busObj;
                var parentColumn = fkc.ParentColumn;
                var relatedColumn = fkc.RelatedColumn;
                // Columns missing either end are reported and skipped; ValidateFKColumns may
                // already have reported the same column.
                bool keyColumnChecksOut = CheckColumns(parentDMClass, dbForeignKey, fkc, errorMessages);
                if (!keyColumnChecksOut) continue;
                DMRelationshipProperty relationshipProperty = FindRelationshipProperty(relationship.RelationshipProperties, fkc);
                // A property is only created for a column that has no matching property and is not
                // an approved delete; an existing match is left as it is.
                if (relationshipProperty == null && !ApprovedDelete(fkc))
                {
                    // The owner side is looked up in the parent class and the related side in the
                    // related class.
                    DMProperty parentProp = parentColumn == null ? null : parentColumn.FindBOProperty(parentDMClass);
                    DMProperty relatedProp = relatedColumn == null ? null : relatedColumn.FindBOProperty(relatedDMClass);

                    // If either property is missing, a message is recorded and this column is
                    // skipped, so the relationship gets no property for it.
                    bool propsChecksOut = CheckProps(dbForeignKey, parentDMClass, errorMessages, parentColumn, relatedColumn, parentProp, relatedProp);
                    if (!propsChecksOut) continue;
                    DMRelationshipProperty relationShipProperty = CreateRelationshipProperty(parentProp, relatedProp);

                    relationship.RelationshipProperties.Add(relationShipProperty);
                    // Flags the column as a pending creation.
                    fkc.PendingChangeType = ChangeType.Create;
                }

                // Only a property found by name can be deleted here. A property created above
                // can't reach this branch, because creation requires that the delete is not
                // approved.
                if (ApprovedDelete(fkc))
                {
                    fkc.MarkForDelete();
                    if (relationshipProperty != null)
                    {
                        DMRelationshipPropertyDeleter deleter = new DMRelationshipPropertyDeleter(relationshipProperty);
                        deleter.Delete();
                    }
                }
            }

            // Names are generated only when blank, so names already on an existing relationship
            // are kept. The reverse relationship is named from its own side.
            if (String.IsNullOrEmpty(relationship.RelationshipName))
            {
                relationship.RelationshipName = RelationshipNameGenerator.CreateRelationshipName(relationship);
            }

            if (String.IsNullOrEmpty(relationship.ReverseRelationship.RelationshipName))
            {
                relationship.ReverseRelationship.RelationshipName = RelationshipNameGenerator.CreateRelationshipName(relationship.ReverseRelationship);
            }
            return relationship;
        }

		/// <summary>
		/// Checks the owner property first, so when both are missing only the parent column is
		/// reported. The message always names the parent class, even for the related property.
		/// </summary>
		private bool CheckProps(DBForeignKey dbForeignKey, DMClass parentDMClass, IList<string> errorMessages, DBColumn parentColumn, DBColumn relatedColumn, DMProperty parentProp, DMProperty relatedProp)
		{
			if (parentProp == null)
			{
				AppendPropMissingErrMessage(parentDMClass, dbForeignKey, parentColumn, errorMessages);
				return false;
			}
			if (relatedProp == null)
			{
				AppendPropMissingErrMessage(parentDMClass, dbForeignKey, relatedColumn, errorMessages);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns false on the first missing column end. Both cases produce the same message,
		/// which doesn't say which end is missing.
		/// </summary>
		private bool CheckColumns(DMClass parentDMClass, DBForeignKey dbForeignKey, DBForeignKeyColumn keyColumn, IList<string> errorMessages)
		{
			DBColumn parentColumn = keyColumn.ParentColumn;
			DBColumn relatedColumn = keyColumn.RelatedColumn;
			if (parentColumn == null)
			{
				AppendColumnMissingErrMessage(parentDMClass, dbForeignKey, errorMessages);
				return false;
			}
			if (relatedColumn == null)
			{
				AppendColumnMissingErrMessage(parentDMClass, dbForeignKey, errorMessages);
				return false;
			}
			return true;
		}

		/// <summary>
		/// A null column gives an empty column name in the message.
		/// </summary>
		private static void AppendPropMissingErrMessage(DMClass dmClass, DBForeignKey dbKey, DBColumn column, IList<string> errorMessages)
		{
			string errorMessage = String.Format(
				"The Foreign Key '{0}' for business object '{1}' could not be imported since the Property for Column '{2}' does not exist on the DMClass",
				dbKey.ForeignKeyName,
				dmClass.ClassNameBO,
				column == null ? "" : column.ColumnName
				);
			errorMessages.Add(errorMessage);
		}

		/// <summary>
		/// The key name fills both {0} slots.
		/// </summary>
		private static void AppendColumnMissingErrMessage(DMClass dmClass, DBForeignKey dbKey, IList<string> errorMessages)
		{
			string errorMessage = String.Format(
				"The Foreign Key '{0}' for business object '{1}' could not be imported since the column that relates to the foreign key '{0}' column does not exist",
				dbKey.ForeignKeyName,
				dmClass.ClassNameBO
				);
			errorMessages.Add(errorMessage);
		}

		/// <summary>
		/// Copies the collection into an array sized to its current Count, giving a fixed list to
		/// loop over.
		/// </summary>
		private IBusinessObject[] GetBusinessObjectArray(IBusinessObjectCollection fromBOCol)
		{
			IBusinessObject[] busObjCol = new IBusinessObject[fromBOCol.Count];
			fromBOCol.CopyTo(busObjCol, 0);
			return busObjCol;
		}

        /// <summary>
        /// Only adds messages and never stops the import. A key with zero columns yields the
        /// no-columns message and then no per-column messages.
        /// </summary>
        private void Validate(DBForeignKey dbForeignKey, IList<string> errorMessages)
        {
            string standardErrorMessage = CreateStandardErrorMessage(dbForeignKey);
            if (dbForeignKey.ForeignKeyColumns.Count == 0)
            {
                string errMessg = standardErrorMessage + " since it does not have any columns";
                errorMessages.Add(errMessg);
            }
            if (dbForeignKey.ParentDMClass() == null)
            {
                string errorMessage = standardErrorMessage +
                                      " since the owner Class cannot be determined";
                errorMessages.Add(errorMessage);
            }
            if (dbForeignKey.RelatedDMClass() == null)
            {
                string errorMessage = standardErrorMessage +
                                      " since the related Class cannot be determined";
                errorMessages.Add(errorMessage);
            }
        	// Each column is validated on its own, giving at most one message per column.
        	var dbForeignKeyColumns = dbForeignKey.ForeignKeyColumns.ToArray();
			foreach (DBForeignKeyColumn foreignKeyColumn in dbForeignKeyColumns)
			{
				ValidateFKColumns(foreignKeyColumn, errorMessages);
			}
        }

		/// <summary>
		/// Uses the same keep-or-drop rule as Import's first loop, but deletes through
		/// DMRelationshipPropertyDeleter instead of marking. The query is deferred, so each
		/// property is matched only when the foreach reaches it.
		/// </summary>
		public void DeleteAllRelPropsWithNoFKColumn(IEnumerable<IDMRelationshipProperty> relationshipProperties, IEnumerable<DBForeignKeyColumn> foreignKeyColumns)
		{
			IEnumerable<IDMRelationshipProperty> deleteRelProps =
				relationshipProperties.Select(relProp => new {relProp, findForeignKeyColumn = FindForeignKeyColumn(foreignKeyColumns, relProp)})
				.Where(z => z.findForeignKeyColumn == null || ApprovedDelete(z.findForeignKeyColumn))
				.Select(z => z.relProp);
			foreach (IDMRelationshipProperty relationshipProperty in deleteRelProps)
			{
				DMRelationshipPropertyDeleter relPropDeleter = new DMRelationshipPropertyDeleter(relationshipProperty);
				relPropDeleter.Delete();
			}
		}

		/// <summary>
		/// Returns the first column whose parent and related property names equal the property's
		/// owner and related names, or null. For example, owner CustomerID with related ID matches
		/// only a column reporting exactly CustomerID and ID; string == is case-sensitive.
		/// </summary>
		public DBForeignKeyColumn FindForeignKeyColumn(IEnumerable<DBForeignKeyColumn> dbForeignKeyColumns, IDMRelationshipProperty relationshipProperty)
		{
			string ownerPropertyName = relationshipProperty.OwnerPropertyName;
			string relatedPropertyName = relationshipProperty.RelatedPropertyName;
			return dbForeignKeyColumns.FirstOrDefault(column => column.GetParentPropertyName() == ownerPropertyName && column.GetRelatedPropertyName() == relatedPropertyName);
		}

		/// <summary>
		/// The inverse lookup of FindForeignKeyColumn, with the same name-pair rule and first-match
		/// result.
		/// </summary>
		public DMRelationshipProperty FindRelationshipProperty(IEnumerable<DMRelationshipProperty> relationshipProperties, DBForeignKeyColumn foreignKeyColumn)
		{
			string ownerPropertyName = foreignKeyColumn.GetParentPropertyName();
			string relatedPropertyName = foreignKeyColumn.GetRelatedPropertyName();
			return relationshipProperties.FirstOrDefault(prop => prop.OwnerPropertyName == ownerPropertyName && prop.RelatedPropertyName == relatedPropertyName);
		}


		/// <summary>
		/// True only when the pending change is a delete and it has been approved; an unapproved
		/// delete counts as keeping the item.
		/// </summary>
		private bool ApprovedDelete(IMergableBo pkColumn)
		{
			return pkColumn.PendingChangeType == ChangeType.Delete && pkColumn.PendingChangeApproved;
		}

        /// <summary>
        /// Builds the property detached from any relationship; the caller adds it to the
        /// relationship's collection.
        /// </summary>
        public DMRelationshipProperty CreateRelationshipProperty(DMProperty parentProp, DMProperty relatedProp)
        {
            DMRelationshipProperty relationShipProperty =
                new DMRelationshipProperty()
                    {
                        OwnerProperty = parentProp,
						RelatedProperty = relatedProp
                    };
            return relationShipProperty;
        }

        /// <summary>
        /// The key name goes in the first quoted slot and the table in the second, despite the
        /// placeholder index order.
        /// </summary>
        private static string CreateStandardErrorMessage(DBForeignKey dbForeignKey)
        {
            return String.Format("A relationship could not be created for the foreign key called '{1}' on table '{0}'", dbForeignKey.ParentTable, dbForeignKey.ForeignKeyName);
        }

        /// <summary>
        /// Walks from the parent column to its property and that property's class, then from the
        /// related column to its table and that table's class. It stops at the first missing link,
        /// so each column yields at most one message.
        /// </summary>
        private static void ValidateFKColumns(DBForeignKeyColumn foreignKeyColumnInfo, IList<string> errorMessages)
        {
            string standardErrorMessage = CreateStandardErrorMessage(foreignKeyColumnInfo.ForeignKey);

            DBColumn parentColumn = foreignKeyColumnInfo.ParentColumn;
            if (parentColumn == null)
            {
                errorMessages.Add(CreateParentColumnNullMessage(standardErrorMessage));
                return;
            }

            DMProperty dmParentProperty = parentColumn.GetMappedDMProperty();
            if (dmParentProperty == null)
            {
                errorMessages.Add(CreatePropertyNullMessage(standardErrorMessage, foreignKeyColumnInfo));
                return;
            }

            if (dmParentProperty.Class == null)
            {
                errorMessages.Add(CreatePropertyClassNullMessage(standardErrorMessage, foreignKeyColumnInfo));
                return;
            }

            DBColumn relatedColumn = foreignKeyColumnInfo.RelatedColumn;
            if (relatedColumn == null)
            {
                errorMessages.Add(CreateRelatedColumnNullMessage(standardErrorMessage, foreignKeyColumnInfo));
                return;
            }

            DBTable relatedTable = relatedColumn.Table;
            if (relatedTable == null)
            {
                errorMessages.Add(CreateRelatedTableNullErrorMessage(standardErrorMessage, foreignKeyColumnInfo));
                return;
            }

            DMClass dmChildClass = relatedTable.GetMappedDMClass();
            if (dmChildClass == null)
            {
                errorMessages.Add(CreateRelatedClassNullErrorMessage(standardErrorMessage, foreignKeyColumnInfo));
            }
        }

        /// <summary>
        /// Gets an existing DMRelationship that maps to the specified foreign key or creates new ones (a pair of
        /// relationships).
        /// </summary>
        /// <param name="dbForeignKey"></param>
        /// <returns></returns>
        public DMRelationship GetMappedRelationship(DBForeignKey dbForeignKey)
        {
            // Either class may be null when this is called directly; Import calls it only after
            // both were found.
            var parentClass = dbForeignKey.ParentDMClass() as DMClass;
            var relatedClass = dbForeignKey.RelatedDMClass() as DMClass;

            // An existing mapping is reused with its cardinality and delete settings intact; only
            // the owner and related classes are reassigned below.
            DMRelationship relationship = dbForeignKey.GetMappedDMRelationship();
            if (relationship == null)
            {
                // A missing related class selects the DMRelationship(null) constructor; otherwise
                // the parameterless one is used.
                relationship = (relatedClass == null ? new DMRelationship(null) : new DMRelationship());
                relationship.MappedDBForeignKey = dbForeignKey;
                // New relationships default to one-to-many association with Prevent; a reverse
                // relationship, if present, gets one-to-one with DoNothing.
                relationship.Cardinality = Cardinality.OneToMany;
                relationship.DeleteAction = DeleteParentAction.Prevent;
                relationship.RelationshipType = RelationshipType.Association;
                if (relationship.ReverseRelationship != null)
                {
                    relationship.ReverseRelationship.Cardinality = Cardinality.OneToOne;
                    relationship.ReverseRelationship.DeleteAction = DeleteParentAction.DoNothing;
                    relationship.RelationshipType = RelationshipType.Association;
                }
            }

            // Set on every call, so even an existing relationship is repointed at the classes the
            // key currently resolves to.
            relationship.OwnerClass = parentClass;
            relationship.RelatedClass = relatedClass;

            return relationship;
        }

        /// <summary>
        /// Each of these helpers appends a reason to the text from CreateStandardErrorMessage.
        /// </summary>
        private static string CreateParentColumnNullMessage(string strandardStringMessage)
        {
            return strandardStringMessage + String.Format(" since the foreign key Parent column is null");
        }

        private static string CreatePropertyNullMessage(string strandardStringMessage, DBForeignKeyColumn foreignKeyColumnInfo)
        {
            return strandardStringMessage + String.Format(" since the foreign key column '{0}' is not mapped to a domain model class property", foreignKeyColumnInfo.ParentColumnName);
        }
        
        private static string CreatePropertyClassNullMessage(string strandardStringMessage, DBForeignKeyColumn foreignKeyColumnInfo)
        {
            return strandardStringMessage + String.Format(" since the foreign key column '{0}' do not exist on the domain model class", foreignKeyColumnInfo.ParentColumnName);
        }

        private static string CreateRelatedClassNullErrorMessage(string strandardStringMessage, DBForeignKeyColumn foreignKeyColumnInfo)
        {
            return strandardStringMessage + String.Format(" since the related table '{0}' for column '{1}' is not mapped to a domain model class", foreignKeyColumnInfo.RelatedTableName, foreignKeyColumnInfo.RelatedColumnName);
        }

        private static string CreateRelatedTableNullErrorMessage(string strandardStringMessage, DBForeignKeyColumn foreignKeyColumnInfo)
        {
            return strandardStringMessage + String.Format(" since the table for the related column '{0}' does not exist", foreignKeyColumnInfo.RelatedColumnName);
        }

        private static string CreateRelatedColumnNullMessage(string strandardStringMessage, DBForeignKeyColumn foreignKeyColumnInfo)
        {
            return strandardStringMessage + String.Format(" since the column that relates to the foreign key column called '{0}' does not exist", foreignKeyColumnInfo.ParentColumnName);
        }
    }
}
