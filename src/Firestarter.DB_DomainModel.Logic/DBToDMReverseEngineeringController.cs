/*
 * Ties reverse engineering to one solution: it builds the importer factory from a type mapper
 * backed by a PropertyTypeStorer for the solution plus a name generator. It also attaches a
 * ReverseEngineering record to the solution at most once.
 */
using Firestarter.DB.Schema.BO;
using FireStarterModeller.BO;
using Habanero.Base.Exceptions;

namespace Firestarter.DB_DomainModel.Logic
{
    public class DBToDMReverseEngineeringController
    {
        public DBToDMReverseEngineeringController(DMSolution solution)
        {
			if (solution == null) throw new HabaneroDeveloperException("Solution is null");
			Solution = solution;
        }

        public DMSolution Solution { get; private set; }

        /// <summary>
        /// Null until CreateDBToDMImporterFactory runs; each call replaces it with a new storer.
        /// </summary>
        protected IPropertyTypeStorer PropertyTypeStorer;

		public IDBToDMImporterFactory CreateDBToDMImporterFactory()
        {
            PropertyTypeStorer = new PropertyTypeStorer( Solution );
            return new DBToDMImporterFactory(new DBTypeToDMPropertyTypeMapper( PropertyTypeStorer ), new RelationshipNameGenerator());
        }

        /// <summary>
        /// Both arguments must be non-null, yet an existing ReverseEngineering on the solution is
        /// returned unchanged and the given settings are ignored.
        /// </summary>
        public ReverseEngineering CreateReverseEngineeringForSolution(ReverseEngineeringSettings reverseEngineeringSettings, DatabaseConnectionInfo databaseConnectionInfo)
        {
			if (reverseEngineeringSettings == null) throw new HabaneroDeveloperException("reverseEngineeringSettings is null");
			if (databaseConnectionInfo == null) throw new HabaneroDeveloperException("databaseConnectionInfo is null");
            if (Solution.ReverseEngineering == null)
            {
                var reverseEng =  new ReverseEngineering {ReverseEngineeringSettings = reverseEngineeringSettings, DatabaseConnectionInfo = databaseConnectionInfo};
                Solution.ReverseEngineering = reverseEng;
            }
            return Solution.ReverseEngineering;
        }
    }
}
