using System.Collections.Generic;
using System.Linq;
using Firestarter.DB.Schema.BO;
using FireStarter.Base;
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// Imports a database primary key into a class as its object identity
    /// </summary>
    public class DBToDMObjectIdentityImporter : IDBToDMObjectIdentityImporter
    {
        /// <summary>
        /// Maps the class's object identity (a new one if it has none) to the primary key and makes its properties
        /// those mapped to the key's columns. A column whose delete is approved is deleted; a column without a
        /// property gives an error message.
        /// </summary>
        public DMObjectIdentity Import(DMClass dmClass, DBPrimaryKey dbPrimaryKey, out IList<string> errorMessages)
        {
            errorMessages = new List<string>();
            // An existing identity is reused, so re-importing the key keeps it.
            DMObjectIdentity objectIdentity = dmClass.ObjectIdentity ?? new DMObjectIdentity {Class = dmClass};
            objectIdentity.MappedDBPrimaryKey = dbPrimaryKey;
            var properties = new List<DMProperty>();
            // The loop walks a copy, so marking a column for delete cannot change the sequence
            // being walked.
            foreach (DBPrimaryKeyColumn primaryKeyColumn in dbPrimaryKey.PrimaryKeyColumns.ToArray())
            {
                if (primaryKeyColumn.PendingChangeType == ChangeType.Delete && primaryKeyColumn.PendingChangeApproved)
                {
                    primaryKeyColumn.MarkForDelete();
                    continue;
                }
                // A column with no Column or no matching property is skipped with a message. The
                // identity can then have fewer properties than the key has columns.
                DMProperty property = primaryKeyColumn.Column == null ? null : primaryKeyColumn.Column.FindBOProperty(dmClass);
                if (property == null)
                {
                    errorMessages.Add(string.Format("The Object Identity for business object '{0}' could not be fully created since the property for column '{1}' does not exist on the business object",
                                                    dmClass.ClassNameBO, primaryKeyColumn.ColumnName));
                    continue;
                }
                properties.Add(property);
            }
            // Properties no longer in the key are removed before the missing ones are added.
            // Properties already present stay where they are. ToArray is needed because Remove
            // changes the collection being filtered.
            foreach (DMProperty property in objectIdentity.Properties.Where(property => !properties.Contains(property)).ToArray())
            {
                objectIdentity.Properties.Remove(property);
            }
            foreach (DMProperty property in properties.Where(property => !objectIdentity.Properties.Contains(property)))
            {
                objectIdentity.Properties.Add(property);
            }
            return objectIdentity;
        }
    }
}
