/*
 * Builds DMUniqueConstraintProperty objects for tests at several stages: bare default, linked to a
 * saved property with no constraint, linked to a unique constraint, or saved. Each valid builder
 * starts from the null-constraint builder, which creates and saves a new DMProperty on every call.
 */
using FireStarterModeller.BO;

namespace FireStarterModeller.Test.BO
{
    public class TestUtilsDMUniqueConstraintProperty
    {
        public static DMUniqueConstraintProperty CreateSavedDMUniqueConstraintProperty()
        {
            DMUniqueConstraintProperty dmUniqueConstraintProperty = CreateUnsavedValidDMUniqueConstraintProperty();
            // Saving happens only after the valid builder has set both Property and
            // UniqueConstraint.
            dmUniqueConstraintProperty.Save();
            return dmUniqueConstraintProperty;
        }

        public static DMUniqueConstraintProperty CreateUnsavedValidDMUniqueConstraintProperty()
        {
            DMUniqueConstraintProperty dmUniqueConstraintProperty =
                CreateUnsavedValidDMUniqueConstraintProperty_WNullUniqueConstraint();
            // The constraint is created on the property's own Class, so the property and its
            // constraint share one class.
            dmUniqueConstraintProperty.UniqueConstraint = TestUtilsDMUniqueConstraint.
                CreateUniqueConstraint(dmUniqueConstraintProperty.Property.Class);
            return dmUniqueConstraintProperty;
        }

        public static DMUniqueConstraintProperty CreateUnsavedDefaultDMUniqueConstraintProperty()
        {
            // Sets neither Property nor UniqueConstraint, unlike the other builders.
            DMUniqueConstraintProperty dmUniqueConstraintProperty = new DMUniqueConstraintProperty();
            return dmUniqueConstraintProperty;
        }

        public static DMUniqueConstraintProperty CreateUnsavedValidDMUniqueConstraintProperty_WNullUniqueConstraint()
        {
            DMUniqueConstraintProperty dmUniqueConstraintProperty = new DMUniqueConstraintProperty
                ()
            {
                Property = TestUtilsShared.CreateSavedDMProperty(),
            };
            return dmUniqueConstraintProperty;
        }

        public static DMUniqueConstraintProperty
            CreateUnsavedValidDMUniqueConstraintProperty(DMUniqueConstraint dmUniqueConstraint)
        {
            DMUniqueConstraintProperty dmUniqueConstraintProperty =
                CreateUnsavedValidDMUniqueConstraintProperty_WNullUniqueConstraint();
            // The given constraint is assigned as is, and its class is not compared with the
            // property's class.
            dmUniqueConstraintProperty.UniqueConstraint = dmUniqueConstraint;
            return dmUniqueConstraintProperty;
        }
    }
}
