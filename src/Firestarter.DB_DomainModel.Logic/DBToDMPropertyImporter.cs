using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    /// <summary>
    /// Imports a database column into a class as a property: the property mapped to the column, or a new one.
    /// </summary>
    public class DBToDMPropertyImporter : IDBToDMPropertyImporter
    {
        public DBToDMPropertyImporter(IDBToDMPropertyUpdater dbToDMPropertyUpdater)
        {
            DBToDMPropertyUpdater = dbToDMPropertyUpdater;
        }

        /// <summary>
        /// The object responsible for using a db column to edit properties of an existing DM property
        /// </summary>
        public IDBToDMPropertyUpdater DBToDMPropertyUpdater { get; private set; }

        /// <summary>
        /// Finds the property of the class mapped to the column, or creates one, maps it to the column (its ID and
        /// current name) and updates it from the column.
        /// </summary>
        /// <param name="dmClass">The class to import the property against</param>
        /// <param name="dbColumn">The db column containing property information</param>
        /// <returns>Returns the property mapped to the db column</returns>
        public DMProperty Import(DMClass dmClass, IDBColumn dbColumn)
        {
            // An existing mapped property is reused so a re-import keeps its edits. Otherwise the
            // class's properties collection creates a new one.
            DMProperty dmProperty = dbColumn.FindBOProperty(dmClass) ?? dmClass.Properties.CreateBusinessObject();
            // The ID and the current name are both stored. FindBOProperty then matches by ID, or
            // by this name when the ID does not match.
            dmProperty.MappedDBColumnID = dbColumn.ColumnID;
            dmProperty.MappedDBColumnName = dbColumn.ColumnName;
            DBToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            return dmProperty;
        }
    }
}
