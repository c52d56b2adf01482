/*
 * Makes ModelModification test objects. The valid builder calls the reverse engineering helper,
 * which in turn calls the connection, database and settings helpers. So one saved modification
 * sets off several parent calls before its own Save.
 */
using Firestarter.DB.Schema.BO;
using Habanero.Testability;

namespace Firestarter.DB.Schema.Test.BO.TestUtils
{
    public class TestUtilsModelModification
    {
        public static ModelModification CreateSavedModelModification()
        {
            ModelModification modelModification = CreateUnsavedValidModelModification();
            modelModification.Save();
            return modelModification;
        }

        public static ModelModification CreateUnsavedValidModelModification()
        {

            ModelModification modelModification = new ModelModification();
            modelModification.Description = RandomValueGen.GetRandomString();
            // Only the ID is kept here; this helper does not hold on to the parent object.
            modelModification.ReverseEngineeringID = TestUtilsReverseEngineering.CreateSavedReverseEngineering().ReverseEngineeringID;
            modelModification.Approved = RandomValueGen.GetRandomBoolean(); ;
            return modelModification;

        }

        public static ModelModification CreateUnsavedDefaultModelModification()
        {
            ModelModification modelModification = new ModelModification();
            
            return modelModification;
        }
    }
}
