/*
 * Builds DBView test objects in the same three ways as the table helper: a bare new instance, one
 * with its properties set to random values, or that filled instance after Save.
 */
using Firestarter.DB.Schema.BO;
using Habanero.Testability;

namespace Firestarter.DB.Schema.Test.BO.TestUtils
{
    public class TestUtilsDBView
    {
        public static BOTestFactory<DBView> GetTestFactory()
        {
            return BOTestFactoryRegistry.Instance.Resolve<DBView>();
        }

        public static DBView CreateSavedDBView()
        {
            DBView dBView = CreateUnsavedValidDBView();
            dBView.Save();
            return dBView;
        }

        public static DBView CreateUnsavedValidDBView()
        {

            DBView dBView = new DBView();
            dBView.DateCreated = RandomValueGen.GetRandomDate();
            dBView.Owner = RandomValueGen.GetRandomString();
            // Only TableName uses the overload with bounds 1 and 255. The other strings use the
            // parameterless one.
            dBView.TableName = RandomValueGen.GetRandomString(1, 255);
            // The ID is taken from a fresh helper result, so each view is linked to its own
            // database object rather than to a shared one.
            dBView.DatabaseID = TestUtilsDBDatabase.CreateSavedDBDatabase().DatabaseID;
            dBView.TableType = RandomValueGen.GetRandomString();
            dBView.TableComment = RandomValueGen.GetRandomString();
            dBView.CreateTime = RandomValueGen.GetRandomDate();;
            dBView.UpdateTime = RandomValueGen.GetRandomDate();;
            dBView.Approved = RandomValueGen.GetRandomBoolean();;
            
            return dBView;

        }

        public static DBView CreateUnsavedDefaultDBView()
        {
            DBView dBView = new DBView();
            
            return dBView;
        }
    }
}
