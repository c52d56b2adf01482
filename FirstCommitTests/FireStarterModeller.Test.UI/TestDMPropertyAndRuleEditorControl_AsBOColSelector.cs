/*
 * Runs the shared editable-grid selector tests from TestBOSelectorEditableGridControlWin against
 * DMPropertyAndRuleEditorControl. The base class builds its cases from the DMProperty objects and
 * collections supplied by the factory overrides here. SetSelectedIndex and SelectedIndex convert
 * between row positions and the control's inner grid, reached through GridControl.Grid, so the
 * inherited tests can drive and read the selection. The overridden tests fix this control's
 * behaviour: before loading, it shows one row, with row 0 selected and no business object. Loading
 * a collection auto-selects its first object unless AutoSelectFirstItem is cleared first.
 * Selecting an object outside the collection clears the selection.
 */
using System;
using System.Windows.Forms;
using FireStarterModeller.BO;
using FireStarterModeller.UI;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.DB.Test;
using Habanero.Faces.Base;
using Habanero.Faces.Test.Base;
using Habanero.Faces.Win;
using Habanero.Faces.Test.Win;
using Habanero.Faces.Test.Win.Selectors;
using Habanero.Testability;
using NUnit.Framework;

namespace FireStarterModeller.Test.UI
{
    [TestFixture]
    public class TestDMPropertyAndRuleEditorControl_AsBOColSelector : TestBOSelectorEditableGridControlWin
    {
        /// <summary>
        /// Both setup methods delegate to UITestUtils: NUnit runs SetupFixture once before the
        /// fixture and SetupTest before every test.
        /// </summary>
        [TestFixtureSetUp]
        public void SetupFixture()
        {
            UITestUtils.SetupFixture();
        }
        [SetUp]
        public virtual void SetupTest()
        {
            UITestUtils.SetupTest();
        }

        /// <summary>
        /// Each new property gets a random 10-character name, so two calls give objects that differ
        /// by name as well as by reference.
        /// </summary>
        protected override IBusinessObject CreateNewBO()
        {
            return new DMProperty{PropertyName = TestUtilsShared.GetRandomString(10)};
        }
        /// <summary>
        /// Unlike CreateNewBO, the caller chooses the name, so GetCollectionWith_4_Objects can
        /// build a known set.
        /// </summary>
        protected static DMProperty CreateNewDMProperty(string boName)
        {
            return new DMProperty { PropertyName = boName };
        }

        /// <summary>
        /// The selector is added to a new Form so the control has a parent window during the test.
        /// The form is neither kept nor shown.
        /// </summary>
        protected override IBOColSelectorControl CreateSelector()
        {
            DMPropertyAndRuleEditorControl selector = new DMPropertyAndRuleEditorControl(GetControlFactory());
            Form f = new Form();
            f.Controls.Add(selector);
            return selector;
        }

        /// <summary>
        /// Properties named b, d, c and a are added in that order, which is not alphabetical, so
        /// insertion order and sorted order differ.
        /// </summary>
        protected override IBusinessObjectCollection GetCollectionWith_4_Objects()
        {
            DMProperty dm = CreateNewDMProperty("b");
            DMProperty dm1 = CreateNewDMProperty("d");
            DMProperty dm2 = CreateNewDMProperty("c");
            DMProperty dm3 = CreateNewDMProperty("a");
            return new BusinessObjectCollection<DMProperty> { dm, dm1, dm2, dm3 };
        }

        protected override IBusinessObjectCollection GetCollectionWithNoItems()
        {
            return new BusinessObjectCollection<DMProperty>();
        }

        /// <summary>
        /// The out parameter returns the single member so the test can compare it with the
        /// selector's SelectedBusinessObject.
        /// </summary>
        protected override IBusinessObjectCollection GetCollectionWithOneBO(out IBusinessObject bo)
        {
            bo = CreateNewBO();
            return new BusinessObjectCollection<DMProperty> { (DMProperty)bo };
        }

        /// <summary>
        /// The first object comes back through the out parameter and sits at index 0. The second is
        /// reachable only as col[1], and the not-in-list test selects it.
        /// </summary>
        protected override IBusinessObjectCollection GetCollectionWithTowBOs(out IBusinessObject bo)
        {
            bo = CreateNewBO();
            DMProperty dm = (DMProperty)CreateNewBO();

            return new BusinessObjectCollection<DMProperty> { (DMProperty)bo, dm };
        }

        /// <summary>
        /// Selects through the control's SelectedBusinessObject property, not the grid's own
        /// selection. It walks the grid rows, counting non-null ones, and when the count reaches
        /// index it fetches the business object at that row and assigns it. For example, index 1
        /// with two loaded rows assigns the object in the second row. An index past the last row
        /// leaves the selection unchanged.
        /// </summary>
        protected override void SetSelectedIndex(IBOColSelectorControl colSelector, int index)
        {
            int iRow = 0;
            IGridBase grid = ((DMPropertyAndRuleEditorControl)colSelector).GridControl.Grid;
            foreach (IDataGridViewRow row in grid.Rows)
            {
                if (row == null) continue;
                if (iRow == index)
                {
                    IBusinessObject Bo = grid.GetBusinessObjectAtRow(iRow);
                    colSelector.SelectedBusinessObject = Bo;
                }
                iRow++;
            }
        }

        /// <summary>
        /// Returns the position in grid.Rows of the first selected row, or -1 when no row is
        /// selected. A control with no objects still has its single row selected, so it gives 0,
        /// not -1.
        /// </summary>
        protected override int SelectedIndex(IBOColSelectorControl colSelector)
        {
            IGridBase grid = ((DMPropertyAndRuleEditorControl)colSelector).GridControl.Grid;
            IDataGridViewRow theSelectedRow = null;
            if (grid.SelectedRows.Count > 0)
            {
                theSelectedRow = grid.SelectedRows[0];   //since there are no duplicate BOs (they're always new) and this is single select, this should be the select BO.
            }
            if (theSelectedRow == null)
            {
                return -1;
            }
            return grid.Rows.IndexOf(theSelectedRow);
        }

        /// <summary>
        /// Overrides the inherited constructor test to check only that CreateSelector yields this
        /// control type.
        /// </summary>
        [Test]
        public override void Test_Constructor_EditableGridControlSet()
        {
            IBOColSelectorControl selector = CreateSelector();
            Assert.IsInstanceOf(typeof(DMPropertyAndRuleEditorControl), selector);
        }

        /// <summary>
        /// Selects the second of two objects and confirms its row index and object. It then assigns
        /// a fresh object that is not in the collection. The row count stays at the two collection
        /// rows, while SelectedBusinessObject becomes null and the grid selection becomes -1.
        /// </summary>
        [Test]
        public override void Test_Set_SelectedBusinessObject_ItemNotInList_SetsItemNull()
        {
            IBOColSelectorControl selector = CreateSelector();
            IBusinessObject theBO;
            IBusinessObjectCollection col = GetCollectionWithTowBOs(out theBO);
            IBusinessObject bo2 = col[1];
            selector.BusinessObjectCollection = col;
            SetSelectedIndex(selector, ActualIndex(1));
            Assert.AreEqual(ActualNumberOfRows(col.Count), selector.NoOfItems, "The blank item and others");
            Assert.AreEqual(ActualIndex(1), SelectedIndex(selector));   //when first item is blank, look for index 2 
            Assert.AreEqual(bo2, selector.SelectedBusinessObject);
            selector.SelectedBusinessObject = CreateNewBO();

            Assert.AreEqual(ActualNumberOfRows(2), selector.NoOfItems, "The blank item");
            Assert.IsNull(selector.SelectedBusinessObject);
            Assert.AreEqual(-1, SelectedIndex(selector));
        }

        /// <summary>
        /// Before any collection is assigned, the control shows one row, with row 0 selected but no
        /// business object. Assigning the two-object collection must then select the first object,
        /// theBO, and its row.
        /// </summary>
        [Test]
        public override void Test_SetBOCollection_WhenAutoSelectsFirstItem_ShouldSelectFirstItem()
        {
            IBOColSelectorControl selector = CreateSelector();
            IBusinessObject theBO;
            IBusinessObjectCollection col = GetCollectionWithTowBOs(out theBO);
            Assert.AreEqual(1, selector.NoOfItems);
            Assert.AreEqual(0, SelectedIndex(selector));
            Assert.AreEqual(null, selector.SelectedBusinessObject);
            selector.BusinessObjectCollection = col;
            Assert.AreEqual(ActualNumberOfRows(col.Count), selector.NoOfItems, "The blank item");
            Assert.AreSame(theBO, selector.SelectedBusinessObject);
            Assert.AreEqual(ActualIndex(0), SelectedIndex(selector));   //when first item is blank, look for next index 
        }

        /// <summary>
        /// Loading an empty collection leaves the control as a freshly created one is: same row
        /// count, row 0 selected, no business object.
        /// </summary>
        [Test]
        public override void Test_AutoSelectsFirstItem_NoItems()
        {
            IBOColSelectorControl selector = CreateSelector();
            IBusinessObjectCollection col = GetCollectionWithNoItems();
            Assert.AreEqual(ActualNumberOfRows(0), selector.NoOfItems);
            Assert.AreEqual(0, SelectedIndex(selector));
            Assert.AreEqual(null, selector.SelectedBusinessObject);
            selector.BusinessObjectCollection = col;
            Assert.AreEqual(ActualNumberOfRows(0), selector.NoOfItems, "The blank item");
            Assert.AreSame(null, selector.SelectedBusinessObject);
            Assert.AreEqual(0, SelectedIndex(selector));
        }
        /// <summary>
        /// AutoSelectFirstItem is cleared before the collection is assigned, so loading two objects
        /// must leave SelectedBusinessObject null. The row index is not checked after loading.
        /// </summary>
        [Test]
        public override void Test_SetBOCollection_WhenAutoSelectFalse_ShouldNot_AutoSelectsFirstItem()
        {
            IBOColSelectorControl selector = CreateSelector();
            IBusinessObject theBO;
            IBusinessObjectCollection col = GetCollectionWithTowBOs(out theBO);
            selector.AutoSelectFirstItem = false;
            Assert.AreEqual(1, selector.NoOfItems);
            Assert.AreEqual(0, SelectedIndex(selector));
            Assert.AreEqual(null, selector.SelectedBusinessObject);
            Assert.IsFalse(selector.AutoSelectFirstItem);
            selector.BusinessObjectCollection = col;
            Assert.AreEqual(ActualNumberOfRows(col.Count), selector.NoOfItems, "The blank item");
            Assert.IsNull(selector.SelectedBusinessObject);
        }

    }
}
