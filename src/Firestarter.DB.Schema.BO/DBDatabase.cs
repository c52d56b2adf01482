using System;
using System.Linq;
using System.Runtime.Serialization;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.DB;
using FireStarter.Base;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents a database.
        /// </summary>
        [Serializable]
        public class DBDatabase : BusinessObject, IDBDatabase
        {
                /// <summary>
                /// Only the connection constructor sets this field. The other constructors leave it
                /// null.
                /// </summary>
                private readonly IDatabaseConnection _databaseConnection;

                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public DBDatabase()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal DBDatabase(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected DBDatabase(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Gets a string representation of the database.
                /// </summary>
                /// <returns>The database name</returns>
                public override string ToString()
                {
                        // Returns null when DatabaseName has not been set.
                        return DatabaseName;
                }

               


                /// <summary>
                /// Constructor to initialise a new database object using the given database connection.
                /// </summary>
                /// <param name="databaseConnection">The database connection</param>
                public DBDatabase(IDatabaseConnection databaseConnection)
                {
                        // This is checked before the connection is dereferenced on the name line
                        // below.
                        if (databaseConnection == null) throw new ArgumentNullException("databaseConnection");
                        _databaseConnection = databaseConnection;
                        // The database name is read from the live connection once, at
                        // construction. Later changes to the connection are not reflected.
                        this.DatabaseName = databaseConnection.GetConnection().Database;
                }

                /// <summary>
                /// Checks whether this database exists.
                /// </summary>
                /// <param name="errors">The errors if any occurred.</param>
                /// <returns>True or False</returns>
                public bool DatabaseExists(out string errors)
                {
                        bool returnValue;
                        try
                        {
                                // Without a connection, this call throws inside the try, so the
                                // method returns false with the error text instead of propagating.
                                var con = _databaseConnection.GetConnection();
                                if (con != null)
                                {
                                        // The connection is opened only to prove it can be reached
                                        // and is closed straight away, so nothing stays open after
                                        // the check.
                                        con.Open();
                                        con.Close();
                                        returnValue = true;
                                }
                                else returnValue = false;
                                // errors is null both on success and when GetConnection returns
                                // null. In that case the method returns false with no message, so
                                // callers must not rely on errors to explain a false result.
                                errors = null;
                        }
                        catch (Exception ex)
                        {
                                returnValue = false;
                                errors = ExceptionUtilities.GetExceptionString(ex, 1, false);
                        }
                        return returnValue;
                }

                /// <summary>
                /// Gets a DBTable by its name.
                /// </summary>
                /// <param name="tableName">The table name</param>
                /// <returns>The DBTable if found, or null if not.</returns>
                public DBTable GetTable(string tableName)
                {
                        // The == comparison is exact and case-sensitive, and the first match in
                        // collection order wins. A null tableName matches a table whose name is
                        // null.
                        return Tables.FirstOrDefault(table => table.TableName == tableName);
                }

                /// <summary>
                /// Gets a DBView by its name.
                /// </summary>
                /// <param name="viewName">The view name</param>
                /// <returns>The DBView if found, or null if not.</returns>
                public DBView GetView(string viewName)
                {
                        // Views are matched on their TableName property, with the same exact,
                        // first-match rule as GetTable.
                        return Views.FirstOrDefault(view => view.TableName == viewName);
                }


                /// <summary>
                /// Gets or sets whether the pending change was approved
                /// </summary>
                public bool PendingChangeApproved
                {
                        // A null Approved reads as false.
                        get { return Approved ?? false; }
                        set { Approved = value; }
                }


                /// <summary>
                /// Gets and sets the DatabaseID property value<br />
                /// </summary>
                public virtual Guid? DatabaseID
                {
                        get { return (Guid?)this.GetPropertyValue("DatabaseID"); }
                        set { this.SetPropertyValue("DatabaseID", value); }
                }
                /// <summary>
                /// Gets and sets the DatabaseName property value<br />
                /// </summary>
                public virtual string DatabaseName
                {
                        get { return (string)this.GetPropertyValue("DatabaseName"); }
                        set { this.SetPropertyValue("DatabaseName", value); }
                }
                /// <summary>
                /// Gets and sets the Catalog property value<br />
                /// </summary>
                public virtual string Catalog
                {
                        get { return (string)this.GetPropertyValue("Catalog"); }
                        set { this.SetPropertyValue("Catalog", value); }
                }
                /// <summary>
                /// Gets and sets the Schema property value<br />
                /// </summary>
                public virtual string Schema
                {
                        get { return (string)this.GetPropertyValue("Schema"); }
                        set { this.SetPropertyValue("Schema", value); }
                }
                /// <summary>
                /// Gets and sets the PendingChangeType property value<br />
                /// </summary>
                public virtual ChangeType PendingChangeType
                { 
                        // Unboxing to the non-nullable ChangeType throws if the stored value is
                        // null.
                        get { return (ChangeType) this.GetPropertyValue("PendingChangeType"); } 
                        set { this.SetPropertyValue("PendingChangeType", value); } 
                }
                /// <summary>
                /// Gets and sets the Approved property value<br />
                /// </summary>
                public virtual Boolean? Approved
                {
                        get { return (Boolean?)this.GetPropertyValue("Approved"); }
                        set { this.SetPropertyValue("Approved", value); }
                }
                /// <summary>
                /// Gets and sets the StoredByReverseEngineering property value<br />
                /// </summary>
                public virtual ReverseEngineering StoredByReverseEngineering
                {
                        get { return this.Relationships.GetRelatedObject<ReverseEngineering>("StoredByReverseEngineering"); }
                        set { this.Relationships.SetRelatedObject("StoredByReverseEngineering", value); }
                }
                /// <summary>
                /// Gets and sets the Tables property value<br />
                /// </summary>
                public virtual BusinessObjectCollection<DBTable> Tables
                {
                        get { return this.Relationships.GetRelatedCollection<DBTable>("Tables"); }
                }

                /// <summary>
                /// Gets the views in this database.
                /// </summary>
                public virtual BusinessObjectCollection<DBView> Views
                {
                        get { return this.Relationships.GetRelatedCollection<DBView>("Views"); }
                }

        }
}
