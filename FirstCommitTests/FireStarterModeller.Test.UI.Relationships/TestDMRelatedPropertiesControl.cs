/*
 * NUnit tests for DMRelatedPropertiesControl, built with the Windows control factory. Each test
 * hands the control a relationship through either the Relationship or the BusinessObject property.
 * It then checks the control's state: the collection the grid shows, whether the control is
 * enabled, and the add, edit and delete permissions, which follow the relationship's Generated
 * flag. Other tests check the item counts of the two lookup combo columns, "PropertyID" for the
 * owner side and "ReverseRelationshipProperty.PropertyID" for the related side. The helpers build
 * classes with known property counts, so each expected count is the class's own properties plus
 * any superclass properties.
 */
using System;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.Faces.Base;
using Habanero.Faces.Win;
using Habanero.Test.BO;
using Habanero.Testability;
using NUnit.Framework;
using System.Windows.Forms;

namespace FireStarterModeller.Test.UI.Relationships
{
    /// <summary>
    /// Tests the DMRelatedPropertiesControl class
    /// </summary>
    [TestFixture]
    public class TestDMRelatedPropertiesControl
    {
        /// <summary>
        /// Runs once before any test in the fixture; UITestUtils.SetupFixture does the shared UI
        /// and test-environment preparation.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }

        /// <summary>
        /// Runs before every test so that each test starts from the state UITestUtils.SetupTest
        /// leaves, rather than from data created by an earlier test.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Asserts in order that the named grid column exists, is a combo box column, has a data
        /// source bound, and holds exactly expectedItemCount items. Each later assert relies on the
        /// earlier ones; for example, the cast below is only reached once the type check has
        /// passed.
        /// </summary>
        private static void AssertColumnComboBoxItems(int expectedItemCount, DMRelatedPropertiesControl actualControl, string columnName)
        {
            Assert.IsTrue(actualControl.SelectorAndBOEditorControl.Grid.Columns.Contains(columnName));
            // The column is looked up by its name; the tests pass "PropertyID" or
            // "ReverseRelationshipProperty.PropertyID".
            IDataGridViewColumn column = actualControl.SelectorAndBOEditorControl.Grid.Columns[columnName];
            Assert.IsInstanceOf(typeof(IDataGridViewComboBoxColumn), column);
            IDataGridViewComboBoxColumn comboBoxColumn = (IDataGridViewComboBoxColumn)column;
            // A data source is required even when zero items are expected, so a cleared lookup
            // must still be bound and simply empty.
            Assert.IsNotNull(comboBoxColumn.DataSource);
            Assert.AreEqual(expectedItemCount, comboBoxColumn.Items.Count,
                            "Count of the items in the combo box column was expected to be " + expectedItemCount);
        }

        /// <summary>
        /// A null control factory must make the constructor throw ArgumentNullException.
        /// </summary>
        [Test]
        public void Test_Construction_NullControlFactory_ShouldRaiseError()
        {
            //---------------Set up test pack-------------------
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            try
            {
                // The constructed instance is discarded; only the exception matters here.
                new DMRelatedPropertiesControl(null);
                // Reached only if no exception was thrown. Assert.Fail raises an NUnit assertion
                // exception, which the ArgumentNullException catch below does not intercept, so
                // the test fails.
                Assert.Fail("expected ArgumentNullException");
            }
            //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                // The standard ArgumentNullException message begins with this text.
                StringAssert.Contains("Value cannot be null", ex.Message);
                StringAssert.Contains("", ex.ParamName);
            }
        }

        /// <summary>
        /// Checks the control's type and layout straight after construction.
        /// </summary>
        [Test]
        public void TestConstruction()
        {
            //---------------Set up test pack-------------------
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin());
            
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsInstanceOf(typeof(UserControlWin), control);
            Assert.IsInstanceOf(typeof(IFormControl), control);
            // Exactly one direct child is expected; GetGridControl depends on this, because it
            // reads the first child of that child.
            Assert.AreEqual(1, control.Controls.Count);
            Assert.IsInstanceOf(typeof(IGridControl), GetGridControl(control));
            IGridControl gridControl = GetGridControl(control);
            // The grid's filter control is hidden.
            Assert.IsFalse(gridControl.FilterControl.Visible);
            // The Save button is hidden; the lookup by the key "Save" expects a button registered
            // under that name.
            Assert.IsFalse(gridControl.Buttons["Save"].Visible);

        }

        /// <summary>
        /// Walks the control tree to reach the inner grid: its first child, then that child's first
        /// child. It breaks if the control's layout changes.
        /// </summary>
        private IGridControl GetGridControl(DMRelatedPropertiesControl control)
        {
            return (IGridControl) control.Controls[0].Controls[0];
        }

        /// <summary>
        /// Setting Relationship must make the grid show the relationship's own
        /// RelationshipProperties collection.
        /// </summary>
        [Test]
        public void TestSetRelationship_LoadsRelatedPropertyInfos()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationshipInfo = TestUtilsShared.CreateSavedRelationshipInfoWithTwoRelatedProperties();
            // The control is created after the relationship but before it is assigned, so the
            // assignment is what loads the grid.
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin());
            IGridControl grid = GetGridControl(control);
            //---------------Assert Precondition----------------
            Assert.GreaterOrEqual(relationshipInfo.RelationshipProperties.Count, 1);
            //---------------Execute Test ----------------------
            control.Relationship = relationshipInfo;
            //---------------Test Result -----------------------
            Assert.AreSame(relationshipInfo, control.Relationship);
            // Relationship and BusinessObject expose the same object: setting one sets the other.
            Assert.AreSame(relationshipInfo, control.BusinessObject);
            IBusinessObjectCollection actual = grid.BusinessObjectCollection;
            // AreSame checks reference identity, so the grid is bound to the relationship's live
            // collection instance, not to a copy.
            Assert.AreSame(actual, relationshipInfo.RelationshipProperties);
            // The control's own BusinessObjectCollection is that same instance.
            Assert.AreSame(actual, control.BusinessObjectCollection);
            Assert.AreEqual(actual.Count, relationshipInfo.RelationshipProperties.Count);
        }

        /// <summary>
        /// A null relationship clears the control.
        /// </summary>
        [Test]
        public void TestSetRelationship_ToNull_LoadsEmptyCollection()
        {
            //---------------Set up test pack-------------------
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin());
            //---------------Execute Test ----------------------
            control.Relationship= null;
            //---------------Test Result -----------------------
            Assert.IsNull(control.Relationship);
            Assert.IsNull(control.BusinessObject);
            // After null the control's collection is empty, not null, so Count can be read without
            // a null check.
            Assert.AreEqual(0, control.BusinessObjectCollection.Count);
        }


        /// <summary>
        /// Mirrors the Relationship test but assigns through BusinessObject. The identical asserts
        /// show both setters take the same path.
        /// </summary>
        [Test]
        public void TestSetBusinessObject_LoadsRelatedPropertyInfos()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationshipInfo = TestUtilsShared.CreateSavedRelationshipInfoWithTwoRelatedProperties();
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin());
            IGridControl grid = GetGridControl(control);
            //---------------Assert Precondition----------------
            Assert.GreaterOrEqual(relationshipInfo.RelationshipProperties.Count, 1);
            //---------------Execute Test ----------------------
            control.BusinessObject = relationshipInfo;
            //---------------Test Result -----------------------
            Assert.AreSame(relationshipInfo, control.Relationship);
            // Assigning through BusinessObject also fills Relationship.
            Assert.AreSame(relationshipInfo, control.BusinessObject);
            IBusinessObjectCollection actual = grid.BusinessObjectCollection;
            // As before, the grid is bound to the relationship's own collection.
            Assert.AreSame(actual, relationshipInfo.RelationshipProperties);
            Assert.AreSame(actual, control.BusinessObjectCollection);
            Assert.AreEqual(actual.Count, relationshipInfo.RelationshipProperties.Count);
        }

        /// <summary>
        /// Null through BusinessObject clears both properties and leaves an empty collection.
        /// </summary>
        [Test]
        public void TestSetBusinessObject_ToNull_LoadsEmptyCollection()
        {
            //---------------Set up test pack-------------------
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin());
            //---------------Execute Test ----------------------
            control.BusinessObject = null;
            //---------------Test Result -----------------------
            Assert.IsNull(control.BusinessObject);
            Assert.IsNull(control.Relationship);
            Assert.AreEqual(0, control.BusinessObjectCollection.Count);
        }

        /// <summary>
        /// With no relationship yet, the control starts disabled.
        /// </summary>
        [Test]
        public void TestDisabledAtCreation()
        {
            //---------------Set up test pack-------------------
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin());
            //---------------Assert Precondition----------------
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsFalse(control.Enabled);
            
        }

        /// <summary>
        /// Assigning a relationship enables the control.
        /// </summary>
        [Test]
        public void TestSetBusinessObject_EnablesControl()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationshipInfo = TestUtilsShared.CreateSavedRelationshipInfoWithTwoRelatedProperties();
            // The object initializer sets Relationship right after the constructor runs, which is
            // the same as a separate assignment.
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin())
                {Relationship = relationshipInfo};
            //---------------Execute Test ----------------------
            //---------------Test Result -----------------------
            Assert.IsTrue(control.Enabled);
        }

        /// <summary>
        /// Assigning a relationship and then null disables the control again.
        /// </summary>
        [Test]
        public void TestSetBusinessObject_ToNull_DisablesControl()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationshipInfo = TestUtilsShared.CreateSavedRelationshipInfoWithTwoRelatedProperties();
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin());
            // The control is enabled first so that the null assignment below is what disables it.
            control.Relationship = relationshipInfo;
            //---------------Execute Test ----------------------
            control.Relationship = null;
            //---------------Test Result -----------------------
            Assert.IsFalse(control.Enabled);
        }

        /// <summary>
        /// A relationship that is not generated allows adding, deleting and editing of its related
        /// properties.
        /// </summary>
        [Test]
        public void TestSetBusinessObject_SetsPermissionOnEditorControl()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationshipInfo = TestUtilsShared.CreateSavedRelationshipInfoWithTwoRelatedProperties();
            // The precondition below reads Generated.Value, so Generated must hold a value here.
            // The test relies on the shared factory creating the relationship with Generated
            // false.
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin());
            //---------------Assert Precondition----------------
            Assert.IsFalse(relationshipInfo.Generated.Value);
            //---------------Execute Test ----------------------
            control.Relationship = relationshipInfo;
            //---------------Test Result -----------------------
            Assert.IsTrue(control.Enabled);
            // SelectorAndBOEditorControl is used through the IGridControl interface, which carries
            // the permission flags.
            IGridControl gridControl = control.SelectorAndBOEditorControl;
            Assert.IsTrue(gridControl.AllowUsersToAddBO);
            Assert.IsTrue(gridControl.AllowUsersToDeleteBO);
            Assert.IsTrue(gridControl.AllowUsersToEditBO);
        }

        /// <summary>
        /// A generated relationship keeps the control enabled but makes the grid read-only.
        /// </summary>
        [Test]
        public void TestSetBusinessObject_Generated_SetsPermissionOnEditorControl()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationshipInfo = TestUtilsShared.CreateSavedRelationshipInfoWithTwoRelatedProperties();
            // Setting Generated before the assignment is what drives the permissions; the control
            // reads the flag when the relationship is set.
            relationshipInfo.Generated = true;
            DMRelatedPropertiesControl control =
                new DMRelatedPropertiesControl(new ControlFactoryWin());
            //---------------Assert Precondition----------------
            Assert.IsTrue(relationshipInfo.Generated.Value);
            //---------------Execute Test ----------------------
            control.Relationship = relationshipInfo;
            //---------------Test Result -----------------------
            Assert.IsTrue(control.Enabled);
            IGridControl gridControl = control.SelectorAndBOEditorControl;
            // Add, delete and edit are all turned off for a generated relationship. The control
            // stays enabled, so the grid can still be viewed.
            Assert.IsFalse(gridControl.AllowUsersToAddBO);
            Assert.IsFalse(gridControl.AllowUsersToDeleteBO);
            Assert.IsFalse(gridControl.AllowUsersToEditBO);
        }

        #region OwnerColumn

        /// <summary>
        /// The owner-side lookup lists every property of the relationship's owner class.
        /// </summary>
        [Test]
        public void Test_Relationship_SetsUpOwnerColumnLookupItems_WhenNotNullRelationship_ShouldHaveAllOwnerProps()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship;
            // The helper returns a relationship whose owner class has two properties and a control
            // with no relationship yet.
            DMRelatedPropertiesControl control = GetRelationshipControlWithOwnerClassWithTwoProps(out relationship);
            //---------------Assert Precondition----------------
            Assert.IsNull(control.Relationship);
            Assert.IsNotNull(relationship.OwnerClass);
            // The owner class has exactly two properties. Three saved properties were also created
            // in the helper, yet the expected count stays two, so the lookup does not list
            // properties from outside the owner class.
            Assert.AreEqual(2, relationship.OwnerClass.Properties.Count);
            //---------------Execute Test ----------------------
            control.Relationship = relationship;
            //---------------Test Result -----------------------
            AssertColumnComboBoxItems(2, control, "PropertyID");
        }

        /// <summary>
        /// The owner-side lookup also includes properties inherited from a superclass.
        /// </summary>
        [Test]
        public void Test_Relationship_SetsUpOwnerColumnLookupItems_WhenNotNullRelationship_ShouldHaveAllOwnerProps_InclSuperclassProps()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship;
            DMRelatedPropertiesControl control = GetRelationshipControlWithOwnerClassWithTwoProps(out relationship);
            // The superclass link is added to the class returned by ClassDM.
            DMClass ownerClassocation = (DMClass) relationship.ClassDM;
            // The superclass is created in the same solution as the owner class.
            var superClass = TestUtilsShared.CreateUnsavedValidDMClass(ownerClassocation.Solution);
            TestUtilsShared.CreateUnsavedValidDMProperty(superClass);
            TestUtilsShared.CreateUnsavedValidDMProperty(superClass);
            // Attaching a superclass with class-table inheritance. The lookup then counts 2 own
            // properties plus 2 inherited ones, giving the 4 expected below.
            ownerClassocation.InheritanceSuperClassRelationship = new DMInheritanceRelationship() { SuperClass = superClass, InheritanceType = ORMapping.ClassTableInheritance };
            //---------------Assert Precondition----------------
            Assert.IsNull(control.Relationship);
            Assert.AreEqual(2, ownerClassocation.Properties.Count);
            // The superclass holds exactly the two properties created just above.
            Assert.AreEqual(2, superClass.Properties.Count);
            //---------------Execute Test ----------------------
            control.Relationship = relationship;
            //---------------Test Result -----------------------
            AssertColumnComboBoxItems(4, control, "PropertyID");
        }

        /// <summary>
        /// Setting the relationship back to null empties the owner-side lookup.
        /// </summary>
        [Test]
        public void Test_Relationship_SetsUpOwnerColumnLookupItems_WhenNullRelationship_ShouldHaveNoItems()
        {
            //---------------Set up test pack-------------------
            DMRelationship relationship;
            DMRelatedPropertiesControl control = GetRelationshipControlWithOwnerClassWithTwoProps(out relationship);
            // The relationship is assigned first so the lookup holds 2 items, proving that the
            // null assignment clears it rather than leaving it unfilled.
            control.Relationship = relationship;
            //---------------Assert Precondition----------------
            AssertColumnComboBoxItems(2, control, "PropertyID");
            //---------------Execute Test ----------------------
            control.Relationship = null;
            //---------------Test Result -----------------------
            AssertColumnComboBoxItems(0, control, "PropertyID");
        }

        /// <summary>
        /// Creates three saved properties and a saved relationship, then returns a fresh control
        /// with no relationship assigned. Callers decide when to set it.
        /// </summary>
        private DMRelatedPropertiesControl GetRelationshipControlWithOwnerClassWithTwoProps(out DMRelationship relationship)
        {
            TestUtilsDMProperty.CreateSavedDMProperty();
            TestUtilsDMProperty.CreateSavedDMProperty();
            TestUtilsDMProperty.CreateSavedDMProperty();
            // The relationship is saved, unlike the unsaved one built by the related-side helper.
            relationship = TestUtilsShared.CreateSavedRelationshipInfoWithTwoRelatedProperties();
            return new DMRelatedPropertiesControl(new ControlFactoryWin());
        }

        /// <summary>
        /// Switching to a relationship with no owner class empties the owner-side lookup.
        /// </summary>
        [Test]
        public void Test_Relationship_SetsUpOwnerColumnLookupItems_WhenRelationshipWithNullOwner_ShouldHaveNoItems()
        {
            //---------------Set up test pack-------------------
            DMRelationship ownerRelationship;
            DMRelatedPropertiesControl control = GetRelationshipControlWithOwnerClassWithTwoProps(out ownerRelationship);
            // The default relationship from this factory has no owner class, as the precondition
            // below confirms.
            DMRelationship relationship = Test.BO.TestUtilsDMRelationship.CreateUnsavedDefaultDMRelationship();
            control.Relationship = ownerRelationship;
            //---------------Assert Precondition----------------
            Assert.IsNull(relationship.OwnerClass);
            // The lookup holds the first relationship's 2 owner properties before the switch.
            AssertColumnComboBoxItems(2, control, "PropertyID");
            
            //---------------Execute Test ----------------------
            control.Relationship = relationship;
            //---------------Test Result -----------------------
            AssertColumnComboBoxItems(0, control, "PropertyID");
        }

        #endregion

        #region RelatedColumn

        /// <summary>
        /// Builds an unsaved relationship whose related class ends up with exactly three
        /// properties, and hands back both that class and a new control with no relationship set.
        /// The tests count on that three.
        /// </summary>
        private static DMRelationship GetRelationshipWithRelatedClassWith3Props(out DMClass relatedClass, out DMRelatedPropertiesControl control)
        {
            // These three saved properties are not counted in the related-side lookup.
            TestUtilsDMProperty.CreateSavedDMProperty();
            TestUtilsDMProperty.CreateSavedDMProperty();
            TestUtilsDMProperty.CreateSavedDMProperty();
            DMRelationship relationship = TestUtilsShared.CreateUnsavedRelationshipInfoWithTwoRelatedProperties();
            control = new DMRelatedPropertiesControl(new ControlFactoryWin());
            // The cast assumes the relationship's RelatedClass is a DMClass.
            relatedClass = (DMClass)relationship.RelatedClass;
            // Tests assert the related class has exactly 3 properties after these three calls, so
            // it must start with none.
            relatedClass.Properties.CreateBusinessObject();
            relatedClass.Properties.CreateBusinessObject();
            relatedClass.Properties.CreateBusinessObject();
            return relationship;
        }

        /// <summary>
        /// The related-side lookup lists every property of the related class.
        /// </summary>
        [Test]
        public void
            Test_Relationship_SetsUpRelatedColumnLookupItems_WhenNotNullRelationship_ShouldHaveAllRelatedClassProps()
        {
            //---------------Set up test pack-------------------
            DMClass relatedClass;
            DMRelatedPropertiesControl control;
            DMRelationship relationship = GetRelationshipWithRelatedClassWith3Props(out relatedClass, out control);
            //---------------Assert Precondition----------------
            Assert.IsNull(control.Relationship);
            // Three properties gives three lookup items.
            Assert.AreEqual(3, relatedClass.Properties.Count);
            //---------------Execute Test ----------------------
            control.Relationship = relationship;
            //---------------Test Result -----------------------
            AssertColumnComboBoxItems(3, control, "ReverseRelationshipProperty.PropertyID");
        }

        /// <summary>
        /// The related-side lookup adds superclass properties to the related class's own.
        /// </summary>
        [Test]
        public void
            Test_Relationship_SetsUpRelatedColumnLookupItems_WhenNotNullRelationship_ShouldHaveAllRelatedClassProps_InclSuperclassProps()
        {
            //---------------Set up test pack-------------------
            DMClass relatedClass;
            DMRelatedPropertiesControl control;
            DMRelationship relationship = GetRelationshipWithRelatedClassWith3Props(out relatedClass, out control);
            // The superclass shares the related class's solution.
            var superClass = TestUtilsShared.CreateUnsavedValidDMClass(relatedClass.Solution);
            TestUtilsShared.CreateUnsavedValidDMProperty(superClass);
            TestUtilsShared.CreateUnsavedValidDMProperty(superClass);
            // Class-table inheritance links the superclass. The expected count is 3 own plus 2
            // inherited, which is 5.
            relatedClass.InheritanceSuperClassRelationship = new DMInheritanceRelationship() { SuperClass = superClass, InheritanceType = ORMapping.ClassTableInheritance };
            //---------------Assert Precondition----------------
            Assert.IsNull(control.Relationship);
            Assert.AreEqual(3, relatedClass.Properties.Count);
            Assert.AreEqual(2, superClass.Properties.Count);
            //---------------Execute Test ----------------------
            control.Relationship = relationship;
            //---------------Test Result -----------------------
            AssertColumnComboBoxItems(5, control, "ReverseRelationshipProperty.PropertyID");
        }

        /// <summary>
        /// Setting the relationship to null empties the related-side lookup.
        /// </summary>
        [Test]
        public void Test_Relationship_SetsUpRelatedColumnLookupItems_WhenNullRelationship_ShouldHaveNoItems()
        {
            //---------------Set up test pack-------------------
            DMClass relatedClass;
            DMRelatedPropertiesControl control;
            DMRelationship relationship = GetRelationshipWithRelatedClassWith3Props(out relatedClass, out control);
            //---------------Assert Precondition----------------
            control.Relationship = relationship;
            // The lookup is confirmed at 3 before clearing, so the drop to 0 below comes from the
            // null assignment.
            AssertColumnComboBoxItems(3, control, "ReverseRelationshipProperty.PropertyID");

            //---------------Execute Test ----------------------
            control.Relationship = null;
            //---------------Test Result -----------------------
            AssertColumnComboBoxItems(0, control, "ReverseRelationshipProperty.PropertyID");
        }

        /// <summary>
        /// Switching to a relationship with no related class empties the related-side lookup.
        /// </summary>
        [Test]
        public void
            Test_Relationship_SetsUpRelatedColumnLookupItems_WhenRelationshipWithNullRelatedClass_ShouldHaveNoItems()
        {
            //---------------Set up test pack-------------------
            DMClass relatedClass;
            DMRelatedPropertiesControl control;
            DMRelationship relationshipWithRelatedClass = GetRelationshipWithRelatedClassWith3Props(out relatedClass, out control);
            control.Relationship = relationshipWithRelatedClass;
            // The factory's default relationship has no related class, as asserted below.
            DMRelationship relationship = Test.BO.TestUtilsDMRelationship.CreateUnsavedDefaultDMRelationship();
            //---------------Assert Precondition----------------
            Assert.IsNull(relationship.RelatedClass);
            AssertColumnComboBoxItems(3, control, "ReverseRelationshipProperty.PropertyID");
            
            //---------------Execute Test ----------------------
            control.Relationship = relationship;
            //---------------Test Result -----------------------
            AssertColumnComboBoxItems(0, control, "ReverseRelationshipProperty.PropertyID");
        }

        /// <summary>
        /// The control follows later changes to RelatedClass on the relationship it already holds,
        /// not only reassignment of its Relationship property.
        /// </summary>
        [Test]
        public void Test_Relationship_WithNullRelatedClass_WhenSetRelationshipsRelatedClass_ShouldHaveRelatedClassProps()
        {
            //---------------Set up test pack-------------------
            DMClass relatedClass;
            DMRelatedPropertiesControl control;
            DMRelationship relationship = GetRelationshipWithRelatedClassWith3Props(out relatedClass, out control);
            // Cleared before assignment, so the lookup starts with zero items.
            relationship.RelatedClass = null;
            control.Relationship = relationship;
            //---------------Assert Precondition----------------
            Assert.IsNull(relationship.RelatedClass);
            Assert.AreEqual(3, relatedClass.Properties.Count);
            // Zero items here, even though the related class exists, because it is no longer
            // linked to the relationship.
            AssertColumnComboBoxItems(0, control, "ReverseRelationshipProperty.PropertyID");
            //---------------Execute Test ----------------------
            relationship.RelatedClass = relatedClass;
            //---------------Test Result -----------------------
            AssertColumnComboBoxItems(3, control, "ReverseRelationshipProperty.PropertyID");
        }

        /// <summary>
        /// Clearing RelatedClass on the held relationship empties the related-side lookup.
        /// </summary>
        [Test]
        public void Test_Relationship_WithRelatedClass_WhenGetsNullRelatedClass_ShouldHaveRelatedClassProps()
        {
            //---------------Set up test pack-------------------
            DMClass relatedClass;
            DMRelatedPropertiesControl control;
            DMRelationship relationship = GetRelationshipWithRelatedClassWith3Props(out relatedClass, out control);
            control.Relationship = relationship;
            //---------------Assert Precondition----------------
            Assert.IsNotNull(relationship.RelatedClass);
            Assert.AreEqual(3, relatedClass.Properties.Count);
            // The lookup holds 3 items before RelatedClass is cleared.
            AssertColumnComboBoxItems(3, control, "ReverseRelationshipProperty.PropertyID");
            //---------------Execute Test ----------------------
            relationship.RelatedClass = null;
            //---------------Test Result -----------------------
            Assert.IsNull(relationship.RelatedClass);
            // The control reacted to the RelatedClass change alone and dropped to 0 items.
            AssertColumnComboBoxItems(0, control, "ReverseRelationshipProperty.PropertyID");
        }

        /// <summary>
        /// Swapping the held relationship's RelatedClass for another class replaces the lookup
        /// items with the new class's properties.
        /// </summary>
        [Test]
        public void Test_Relationship_WithRelatedClass_WhenGetsDifferentRelatedClass_ShouldHaveRelatedClassProps()
        {
            //---------------Set up test pack-------------------
            DMClass relatedClass;
            DMRelatedPropertiesControl control;
            DMRelationship relationship = GetRelationshipWithRelatedClassWith3Props(out relatedClass, out control);
            control.Relationship = relationship;
            // The new class has 5 properties, so the expected count visibly moves from 3 to 5.
            DMClass differentRelatedClass = GetClassWith5Properties();
            //---------------Assert Precondition----------------
            Assert.AreSame(relatedClass, relationship.RelatedClass);
            Assert.AreEqual(3, relatedClass.Properties.Count);
            Assert.AreEqual(5, differentRelatedClass.Properties.Count);
            // Before the swap the lookup reflects the original related class.
            AssertColumnComboBoxItems(3, control, "ReverseRelationshipProperty.PropertyID");
            //---------------Execute Test ----------------------
            relationship.RelatedClass = differentRelatedClass;
            //---------------Test Result -----------------------
            Assert.AreSame(differentRelatedClass, relationship.RelatedClass);
            // After the swap the lookup holds only the five properties of the new class; none of
            // the original three remain.
            AssertColumnComboBoxItems(5, control, "ReverseRelationshipProperty.PropertyID");
        }

        /// <summary>
        /// Returns a new unsaved class with exactly five properties. The tests assert that count,
        /// so the class must start with none.
        /// </summary>
        private static DMClass GetClassWith5Properties()
        {
            // The class is unsaved; its properties are added below through the collection's
            // CreateBusinessObject, one call per property.
            DMClass differentRelatedClass = TestUtilsDMClass.CreateUnsavedValidDMClass();
            differentRelatedClass.Properties.CreateBusinessObject();
            differentRelatedClass.Properties.CreateBusinessObject();
            differentRelatedClass.Properties.CreateBusinessObject();
            differentRelatedClass.Properties.CreateBusinessObject();
            differentRelatedClass.Properties.CreateBusinessObject();
            return differentRelatedClass;
        }

        #endregion
    }
}
