using System;
using System.Runtime.Serialization;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using FireStarter.Base;
using FireStarterModeller.BO;

namespace Firestarter.DB.Schema.BO
{
        /// <summary>
        /// Represents the reverse engineering of a database into a solution: the connection to the
        /// database, the settings used and the database schema stored from the last run.
        /// </summary>
        [Serializable]
        public class ReverseEngineering : BusinessObject, IReverseEngineering, IModelElement
        {
                /// <summary>
                /// Constructor to initialise a new business object with no class definition
                /// </summary>
                public ReverseEngineering()
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object with a given class definition
                /// </summary>
                /// <param name="def">The class definition to use</param>
                protected internal ReverseEngineering(ClassDef def) : base(def)
                {
                }

                /// <summary>
                /// Constructor to initialise a new business object to be deserialized
                /// </summary>
                /// <param name="info">The info to access the SerializationInfo</param>
                /// <param name="context">The context to use</param>
                protected ReverseEngineering(SerializationInfo info, StreamingContext context) : base(info, context)
                {
                }

                /// <summary>
                /// Gets or sets the parent of the model element: the solution that the database
                /// is reverse engineered into.
                /// </summary>
                public IModelElement Parent { get; set; }

                /// <summary>
                /// Gets the solution that the database is reverse engineered into.
                /// </summary>
                /// <returns>The solution, or null if none has been set.</returns>
                public DMSolution GetSolution()
                {
                        // Null both when Parent is unset and when it is some other kind of model
                        // element.
                        return Parent as DMSolution;
                }

                /// <summary>
                /// Implemented explicitly so the interface gets the IDBDatabase type while the
                /// public property keeps the concrete DBDatabase; both read the same relationship.
                /// </summary>
                IDBDatabase IReverseEngineering.StoredDatabase
                {
                        get { return StoredDatabase; }
                }

                /// <summary>
                /// Gets and sets the database schema stored by this reverse engineering<br />
                /// </summary>
                public virtual DBDatabase StoredDatabase
                {
                        // The relationship names here must match those in this class's definition,
                        // because lookups go by that string.
                        get { return this.Relationships.GetRelatedObject<DBDatabase>("StoredDatabase"); }
                        set { this.Relationships.SetRelatedObject("StoredDatabase", value); }
                }
                /// <summary>
                /// Gets and sets the connection to the database that is reverse engineered<br />
                /// </summary>
                public virtual DatabaseConnectionInfo DatabaseConnectionInfo
                {
                        // SchemaMerger.RunMerge reads this without a null check, so it must be set
                        // before a merge.
                        get { return this.Relationships.GetRelatedObject<DatabaseConnectionInfo>("DatabaseConnectionInfo"); }
                        set { this.Relationships.SetRelatedObject("DatabaseConnectionInfo", value); }
                }
                /// <summary>
                /// Gets and sets the settings used to reverse engineer the database<br />
                /// </summary>
                public virtual ReverseEngineeringSettings ReverseEngineeringSettings
                {
                        // May be null; SchemaMerger then imports every table and view with no name
                        // or schema filters.
                        get { return this.Relationships.GetRelatedObject<ReverseEngineeringSettings>("ReverseEngineeringSettings"); }
                        set { this.Relationships.SetRelatedObject("ReverseEngineeringSettings", value); }
                }
        }
}
