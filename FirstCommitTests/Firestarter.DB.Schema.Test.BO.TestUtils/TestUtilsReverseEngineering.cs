/*
 * Builds ReverseEngineering test objects in three states: bare, with its three foreign IDs filled,
 * or saved after filling.
 */
using Firestarter.DB.Schema.BO;
using Habanero.Testability;

namespace Firestarter.DB.Schema.Test.BO.TestUtils
{
    public class TestUtilsReverseEngineering
    {
        public static ReverseEngineering CreateSavedReverseEngineering()
        {
            ReverseEngineering reverseEngineering = CreateUnsavedValidReverseEngineering();
            reverseEngineering.Save();
            return reverseEngineering;
        }

        public static ReverseEngineering CreateUnsavedValidReverseEngineering()
        {

            ReverseEngineering reverseEngineering = new ReverseEngineering();
            // Each of the three IDs comes from a separate helper call, so the objects from all
            // three helpers must exist before a valid object is built. No other property is set
            // here.
            reverseEngineering.DatabaseConnectionID = TestUtilsDatabaseConnectionInfo.CreateSavedDatabaseConnectionInfo().DatabaseConnectionID;
            reverseEngineering.StoredDatabaseID = TestUtilsDBDatabase.CreateSavedDBDatabase().DatabaseID;
            reverseEngineering.ReverseEngineeringSettingsID = TestUtilsReverseEngineeringSettings.CreateSavedReverseEngineeringSettings().ReverseEngineeringSettingsID;
            
            return reverseEngineering;

        }

        /// <summary>
        /// Returns a new instance with none of the three IDs set.
        /// </summary>
        public static ReverseEngineering CreateUnsavedDefaultReverseEngineering()
        {
            ReverseEngineering reverseEngineering = new ReverseEngineering();
            
            return reverseEngineering;
        }
    }
}
