using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Test.BO.TestUtils;
using Habanero.Testability;

namespace Firestarter.DB.Schema.Test.BO
{
    ///<summary>
    /// Utility methods for testing the <see cref="DBKeyColumn"/> class
    ///</summary>
    public class TestUtilsDBKeyColumn
    {
        /// <summary>
        /// Returns the <see cref="BOTestFactory{T}"/> used when
        /// creating business objects in the PBT generated tests.
        /// This can be overridden if you would like to create
        /// the business object differently (e.g. create it from a
        /// pool of already created business objects).
        /// </summary>
        /// <returns>The test factory to use for the PBT</returns>
        public static BOTestFactory<DBKeyColumn> GetTestFactory()
        {
            // The factory comes from the shared registry, so whichever factory is registered there
            // for DBKeyColumn is the one used.
            return BOTestFactoryRegistry.Instance.Resolve<DBKeyColumn>();
        }

        ///<summary>
        /// Returns a valid DBKeyColumn that has been saved
        ///</summary>
        ///<returns>A valid DBKeyColumn</returns>
        public static DBKeyColumn CreateSavedDBKeyColumn()
        {
            // The related DBColumn and DBKey are already saved by CreateUnsavedValidDBKeyColumn,
            // so this save only adds the key column itself.
            DBKeyColumn obj = CreateUnsavedValidDBKeyColumn();
            obj.Save();
            return obj;
        }


        /// <summary> 
        ///Returns a valid DBKeyColumn 
        ///</summary>
        /// <returns></returns>
        public static DBKeyColumn CreateUnsavedValidDBKeyColumn()
        {
            DBKeyColumn obj = new DBKeyColumn();
            // Each call saves one new DBColumn and one new DBKey to fill the compulsory IDs.
            // Repeated calls therefore never share a ColumnID and KeyID pair.
            obj.ColumnID = TestUtilsDBColumn.CreateSavedDBColumn().ColumnID;
            obj.KeyID = TestUtilsDBKey.CreateSavedDBKey().KeyID;
            // Approved is random, so tests must not depend on its value.
            obj.Approved = RandomValueGen.GetRandomBoolean();
            return obj;
        }

        ///<summary>
        /// Returns a new DBKeyColumn that has been created with default values
        ///</summary>
        ///<returns>A default valid DBKeyColumn</returns>
        public static  DBKeyColumn CreateUnsavedDefaultDBKeyColumn()
        {
            // No IDs are set, so saving this object fails the compulsory ColumnID and KeyID
            // checks.
            DBKeyColumn obj = new DBKeyColumn();
            return obj;
        }
    }
}
