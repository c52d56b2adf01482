using Firestarter.DB.Schema.BO;
using Firestarter.Test.Base;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.Testability;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.BO.TestUtils
{
    /// <summary>
    ///Collection of static helper methods are used to aid in the unit testing of the DBDatabase object
    /// <para>This includes new instance generation</para>
    /// <para>Checking that the required parameters have been added to the DBDatabase object
    /// reference objects</para>
    /// <para>Private properties that need to be set in order to test the DBDatabase object</para>
    ///</summary>
    public class TestUtilsDBDatabase
    {
        /// <summary>
        /// Gets a test factory for automatic generation of test objects
        /// </summary>
        /// <returns>The test factory</returns>
        public static BOTestFactory<DBDatabase> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DBDatabase>();
        }

        /// <summary>
        /// Returns a valid saved populated DBDatabase object
        /// </summary>
        /// <returns></returns>
        public static DBDatabase CreateSavedDBDatabase()
        {
            // DBDatabase needs no related object, so saving it persists just this one record.
            var target = CreateUnsavedValidDBDatabase();
            target.Save();
            return target;

        }

        /// <summary>
        /// Returns a valid unsaved populated DBDatabase object
        /// </summary>
        /// <returns></returns>
        public static DBDatabase CreateUnsavedValidDBDatabase()
        {
            var target = new DBDatabase();

            // DatabaseName is the only string given explicit bounds, keeping its length between 1
            // and 255 characters; the other strings use the generator's default length.
            target.DatabaseName = RandomValueGen.GetRandomString(1, 255);

            target.Catalog = RandomValueGen.GetRandomString();

            target.Schema = RandomValueGen.GetRandomString();

			target.Approved = RandomValueGen.GetRandomBoolean();

            return target;

        }

        /// <summary>
        /// Returns an unsaved instance of the DBDatabase object with default values
        ///</summary>
        public static DBDatabase CreateUnsavedDefaultDBDatabase()
        {
            // Nothing is set here; callers get the class defaults, which may not pass validation
            // on Save.
            var target = new DBDatabase();
            return target;
        }
    }
}
