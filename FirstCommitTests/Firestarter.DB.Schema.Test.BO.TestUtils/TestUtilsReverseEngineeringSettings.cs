/*
 * Produces ReverseEngineeringSettings test objects. Unlike the other helpers here, the valid
 * builder needs no parent object, so CreateSaved only sets four random values and then calls Save.
 */
using Firestarter.DB.Schema.BO;
using Habanero.Testability;

namespace Firestarter.DB.Schema.Test.BO.TestUtils
{
    public class TestUtilsReverseEngineeringSettings
    {
        public static ReverseEngineeringSettings CreateSavedReverseEngineeringSettings()
        {
            ReverseEngineeringSettings reverseEngineeringSettings = CreateUnsavedValidReverseEngineeringSettings();
            reverseEngineeringSettings.Save();
            return reverseEngineeringSettings;
        }

        public static ReverseEngineeringSettings CreateUnsavedValidReverseEngineeringSettings()
        {

            ReverseEngineeringSettings reverseEngineeringSettings = new ReverseEngineeringSettings();
            reverseEngineeringSettings.ImportTables = RandomValueGen.GetRandomBoolean();
            reverseEngineeringSettings.ImportViews = RandomValueGen.GetRandomBoolean();
            // Both filters get random strings and both import flags are random. A test therefore
            // cannot rely on either kind being imported or on what a filter contains.
            reverseEngineeringSettings.TableNameFilter = RandomValueGen.GetRandomString();
            reverseEngineeringSettings.ViewNameFilter = RandomValueGen.GetRandomString();
            return reverseEngineeringSettings;

        }

        /// <summary>
        /// No property is set here.
        /// </summary>
        public static ReverseEngineeringSettings CreateUnsavedDefaultReverseEngineeringSettings()
        {
            ReverseEngineeringSettings reverseEngineeringSettings = new ReverseEngineeringSettings();
            
            return reverseEngineeringSettings;
        }
    }
}
