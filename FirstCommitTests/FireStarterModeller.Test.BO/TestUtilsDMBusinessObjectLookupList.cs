using FireStarterModeller.BO;
using FireStarterModeller.Test;
using NUnit.Framework;
using Habanero.BO;

namespace FireStarterModeller.Test.BO
{
    /// <summary>
    /// This is a utility class for the DMBusinessObjectLookupList class testing 
    /// </summary>
    public class TestUtilsDMBusinessObjectLookupList
    {
        /// <summary>
        /// Creates a Saved DMBusinessObjectLookupList
        /// </summary>
        /// <returns></returns>
        public static DMLookupListBusinessObject CreateSavedDMBusinessObjectLookupList()
        {
            // Only a valid object can be saved, so this builds on the valid factory rather than
            // the default one.
            DMLookupListBusinessObject savedDMBusinessObjectLookupList = CreateUnsavedValidDMBusinessObjectLookupList();
            savedDMBusinessObjectLookupList.Save(); 
            return savedDMBusinessObjectLookupList;
        }

        /// <summary>
        /// Creates an Unsaved DMBusinessObjectLookupList with relevant data. This data will work with the default TestSuite environment from Firestarter without
        /// needing a database connection. 
        /// </summary>
        /// <returns></returns>
        public static DMLookupListBusinessObject CreateUnsavedValidDMBusinessObjectLookupList()
        {
            DMLookupListBusinessObject dmBusinessObjectLookupList = new DMLookupListBusinessObject();

            DMClass envClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            dmBusinessObjectLookupList.DMClass = envClass;

            // Random strings and a random flag make objects from separate calls differ, so saved
            // and reloaded values can be told apart.
            dmBusinessObjectLookupList.AssemblyName = TestUtilsShared.GetRandomString();

            dmBusinessObjectLookupList.Criteria = TestUtilsShared.GetRandomString();

            // The property is created on its own, not as one of envClass's properties.
            DMProperty envProperty = TestUtilsDMProperty.CreateUnsavedValidDMProperty();
            dmBusinessObjectLookupList.DMProperty = envProperty;

            dmBusinessObjectLookupList.Generated = TestUtilsShared.GetRandomBoolean();
            return dmBusinessObjectLookupList;
        }

        /// <summary>
        /// Creates an Unsaved DMBusinessObjectLookupList with default (empty) data. This data may set off class constraints, please take this into account when working with this method.
        /// </summary>
        /// <returns></returns>
        public static DMLookupListBusinessObject CreateUnsavedDefaultDMBusinessObjectLookupList()
        {
            DMLookupListBusinessObject dmBusinessObjectLookupList = new DMLookupListBusinessObject();
            return dmBusinessObjectLookupList;
        }
    }
}
