using System;
using Firestarter.DB.Schema.BO;
using FireStarter.Base;
using FireStarter.Base.BusinessObjectMerger;
using Habanero.Base;

namespace Firestarter.DB.Schema.Logic
{
    /// <summary>
    /// Merges a database-schema business object: as <see cref="MergeBO{T}"/>, but the pending change type and
    /// its approval are the merge's own marks, not merged properties.
    /// </summary>
    public class DBMergeBO<T> : MergeBO<T> where T : class, IMergableBo
    {
        /// <summary>
        /// Whether the property is merged: neither a key nor PendingChangeType or Approved.
        /// </summary>
        public override bool MustMergeProperty(IBOProp prop)
        {
            // The merge sets these marks itself, so they are never copied from the live schema
            // onto the stored one.
            return prop.PropertyName != "PendingChangeType" && prop.PropertyName != "Approved" && base.MustMergeProperty(prop);
        }

        /// <summary>
        /// Finds the table's column with the given name, or creates it (marked as added) if the table has none.
        /// </summary>
        protected static DBColumn FindOrCreateColumn(DBTable table, string columnName)
        {
            // Without a table the reference is cleared, not created.
            if (table == null) return null;
            // Exact, case-sensitive name match.
            var column = table.Columns.Find(dbColumn => dbColumn.ColumnName == columnName);
            if (column != null) return column;
            column = table.Columns.CreateBusinessObject();
            column.ColumnName = columnName;
            // Marked Add so the column shows as a pending addition.
            column.PendingChangeType = ChangeType.Add;
            return column;
        }
    }

    /// <summary>
    /// Merges a primary key column: it matches by column name and points at the to table's column.
    /// </summary>
    public class DBMergeDBPrimaryKeyColumn : DBMergeBO<DBPrimaryKeyColumn>
    {
        public override Func<DBPrimaryKeyColumn, bool> MatchBusinessObject(DBPrimaryKeyColumn fromBO)
        {
            // Matching is by column name only, so a renamed column is seen as one removed and one
            // added.
            return toBO => toBO.ColumnName == fromBO.ColumnName;
        }

        protected override bool MergeReferences(DBPrimaryKeyColumn fromBO, DBPrimaryKeyColumn toBO)
        {
            // Looks in the to table, so the key points at a column of the stored schema rather
            // than the live one.
            toBO.Column = FindOrCreateColumn(toBO.PrimaryKeyDB.Table, fromBO.ColumnName);
            return false;
        }
    }

    /// <summary>
    /// Merges a unique key column: it points at the to table's column of the same name.
    /// </summary>
    public class DBMergeDBKeyColumn : DBMergeBO<DBKeyColumn>
    {
        protected override bool MergeReferences(DBKeyColumn fromBO, DBKeyColumn toBO)
        {
            toBO.Column = FindOrCreateColumn(toBO.Key.Table, fromBO.ColumnName);
            return false;
        }
    }

    /// <summary>
    /// Merges a foreign key: it points at the to database's table of the related table's name,
    /// creating that table (marked as added) if the to database has none yet.
    /// </summary>
    public class DBMergeDBForeignKey : DBMergeBO<DBForeignKey>
    {
        protected override bool MergeReferences(DBForeignKey fromBO, DBForeignKey toBO)
        {
            // An unchanged table name means the reference is already correct.
            if (toBO.RelatedTableName == fromBO.RelatedTableName) return false;
            // Throws InvalidCastException if the table's database is any other IDBDatabase.
            var database = (DBDatabase) toBO.ParentTable.Database;
            var relatedTable = database.GetTable(fromBO.RelatedTableName);
            if (relatedTable == null)
            {
                relatedTable = database.Tables.CreateBusinessObject();
                relatedTable.TableName = fromBO.RelatedTableName;
                // Marked Add so the table shows as a pending addition.
                relatedTable.PendingChangeType = ChangeType.Add;
            }
            toBO.RelatedTable = relatedTable;
            return true;
        }
    }

    /// <summary>
    /// Merges a foreign key column: it points at the columns of the same names in the to foreign key's tables.
    /// </summary>
    public class DBMergeDBForeignKeyColumn : DBMergeBO<DBForeignKeyColumn>
    {
        protected override bool MergeReferences(DBForeignKeyColumn fromBO, DBForeignKeyColumn toBO)
        {
            // If either of the foreign key's tables is null, that column reference is cleared
            // instead of created.
            toBO.ParentColumn = FindOrCreateColumn(toBO.ForeignKey.ParentTable, fromBO.ParentColumnName);
            toBO.RelatedColumn = FindOrCreateColumn(toBO.ForeignKey.RelatedTable, fromBO.RelatedColumnName);
            return false;
        }
    }
}
