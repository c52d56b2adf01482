using System;
using FireStarterModeller.BO;
using Firestarter.DB.Schema.BO;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;

namespace Firestarter.DB_DomainModel.Logic
{
    public class DBToDMClassImporter : IDBToDMClassImporter    {
        /// <summary>
        /// The table name prefix to exclude when setting the class name,
        /// according to the Hungarian notation
        /// </summary>
        public virtual string TableNamePrefix { get; set; }
        /// <summary>
        /// The primary key column suffix to exclude from the created class name,
        /// according to the Hungarian notation
        /// </summary>
        public virtual string PrimaryKeyColumnSuffix { get; set; }

        /// <summary>
        /// Attempts to a DM class in a DM solution for the database table provided
        /// </summary>
        /// <param name="dmSolution">The DM solution to import into</param>
        /// <param name="dbTable">The db table to import</param>
        /// <returns>Returns the analogous DM class for the db table</returns>
        public DMClass Import(DMSolution dmSolution, IDBTable dbTable)
        {
            // Must run first, because it may set the solution's default assembly, which
            // CreateDMClass assigns to new classes.
            CheckSolution(dmSolution);
            if (dbTable == null) throw new ArgumentNullException("dbTable");

            // A class already mapped to this table wins. Its name and description are only filled
            // when empty, while table and schema names are refreshed so a renamed table carries
            // over.
            DMClass dmClass = dbTable.GetMappedDMClass();
            if (dmClass != null)
            {
                UpdateClassDescription(dbTable, dmClass);
                UpdateClassName(dbTable, dmClass);
                dmClass.MappedTableName = dbTable.TableName;
                dmClass.MappedSchemaName = dbTable.SchemaName;
                return dmClass;
            }

            // Fallback match on table name. The class is adopted only if it has no mapped table
            // ID; one already mapped to another table falls through and a new class is created.
            dmClass = dmSolution.FindClassByMappedTableName(dbTable.TableName);
            if (dmClass != null)
            {
                if (!dmClass.MappedTableID.HasValue)
                {
                    dmClass.MappedSchemaName = dbTable.SchemaName;
                    dmClass.MappedDBTable = dbTable;
                    UpdateClassDescription(dbTable, dmClass); 
                    return dmClass;
                }
            }
            return CreateDMClass(dmSolution, dbTable);
        }

        private static void CheckSolution(IDMSolution dmSolution)
        {
            if (dmSolution == null) throw new ArgumentNullException("dmSolution");
            // With no default set, the first assembly becomes the default. A solution with no
            // assemblies throws.
            if (dmSolution.DefaultAssembly == null && dmSolution.Assemblies.Count > 0)
            {
                dmSolution.DefaultAssembly = dmSolution.Assemblies[0];
            }
            if (dmSolution.DefaultAssembly == null)
                throw new HabaneroDeveloperException
                    ("You cannot create a DM Importer if the Solution does not have a default assembly",
                    "You cannot create a DM Importer if the Solution does not have a default assembly");
        }

        private void UpdateClassName(IDBTable dbTable, DMClass foundDBClass)
        {
            // A class name that is already set is never overwritten.
            if (string.IsNullOrEmpty(foundDBClass.ClassNameBO))
            {
                foundDBClass.ClassNameBO = GetClassName(dbTable);
            }
        }

        private DMClass CreateDMClass(IDMSolution dmSolution, IDBTable dbTable)
        {
            return new DMClass
                       {
                           MappedDBTable = dbTable,
                           MappedTableName = dbTable.TableName,
                           MappedSchemaName = dbTable.SchemaName,
                           ClassNameBO = GetClassName(dbTable),
                           Assembly = dmSolution.DefaultAssembly,
                           ClassDescription = dbTable.TableComment
                       };
        }

        private string GetClassName(IDBTable dbTable)
        {
            return dbTable.GetClassName(TableNamePrefix, PrimaryKeyColumnSuffix);
        }

        private void UpdateClassDescription(IDBTable dbTable, DMClass mappedClass)
        {
            // An existing description is kept; the table comment only fills a blank one.
            if (string.IsNullOrEmpty(mappedClass.ClassDescription))
            {
                mappedClass.ClassDescription = dbTable.TableComment;
            }
        }
    }
}
