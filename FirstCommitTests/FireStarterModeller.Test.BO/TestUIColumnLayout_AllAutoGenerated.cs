/*
 * Tests for the UIColumnLayout business object, covering how it behaves as an IUIFormColumn, as an
 * IModelElement child of a UITab, and as a persisted object with properties, rules and
 * relationships. The interface tests build layouts and fields through the TestUtils helpers, then
 * compare what the interface members return with the concrete properties and the UIFields
 * collection. The persistence tests save, clear the loaded-object cache, reload through Broker and
 * compare values. Most of those persistence tests first call CheckIfTestShouldBeIgnored, which
 * skips a test if its name is in _ignoreList. Several tests switch BORegistry.DataAccessor to an
 * in-memory accessor before they create objects.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.DB;
using Habanero.Smooth;
using NUnit.Framework;
using Rhino.Mocks;

#endregion

namespace FireStarterModeller.Test.BO
{
	/// <summary>
	/// Test class for UIColumnLayout
	/// </summary>
	[TestFixture]
	public class TestUIColumnLayout : TestBase
	{
		/// <summary>
		/// Maps a test method name to the reason for skipping it; CheckIfTestShouldBeIgnored looks
		/// up the calling test here and passes the stored reason to Assert.Ignore when the name is
		/// present.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, string> _ignoreList = new Dictionary<string, string>();

		#region Test Setup/Teardown

		/// <summary>
		/// Setup the tests
		/// </summary>
		[TestFixtureSetUp]
		public void SetupTestFixture()
		{
			// Runs the shared TestBase fixture setup once, before any test in this class.
			SetupFixture();
		}

		/// <summary>
		/// A width set on the concrete class must come back unchanged through the
		/// IUIFormColumn.Width getter, which returns a nullable int.
		/// </summary>
		[Test]
		public void Test_IUIFormColumn_Width_Get()
		{
			//---------------Set up test pack-------------------
			IUIFormColumn uiFormColumn = new UIColumnLayout();
			int width = TestUtilsShared.GetRandomInt();
			((UIColumnLayout)uiFormColumn).Width = width;
			// Confirms the random width is positive before it is read back through the interface.
			Assert.Greater(width, 0);
			//---------------Execute Test ----------------------
			int? result = uiFormColumn.Width;
			//---------------Test Result -----------------------
			Assert.AreEqual(width, result);
		}

		[Test]
		public void Test_IUIFormColumn_Width_Set()
		{
			//---------------Set up test pack-------------------
			UIColumnLayout uiColumnLayout = new UIColumnLayout();
			// Views the same object through the interface, so the setter under test is the
			// interface one while the check reads the concrete property.
			IUIFormColumn uiFormColumn = uiColumnLayout;
			int width = TestUtilsShared.GetRandomInt();
			// Precondition: the random value must differ from the current width, otherwise the
			// final equality would pass even if the interface setter did nothing.
			Assert.AreNotEqual(uiColumnLayout.Width, width);
			//---------------Execute Test ----------------------
			uiFormColumn.Width = width;
			//---------------Test Result -----------------------
			Assert.AreEqual(width, uiColumnLayout.Width);
		}

		/// <summary>
		/// The interface's UIFormTab getter must return the very same UITab instance as the
		/// concrete UITab relationship; AreSame checks reference identity, not equality.
		/// </summary>
		[Test]
		public void Test_IUIFormColumn_UIFormTab_Get()
		{
			//---------------Set up test pack-------------------
			UIColumnLayout uiColumnLayout = TestUtilsShared.CreateUnsavedValidUIColumnLayoutInfo();
			UITab uiTab = uiColumnLayout.UITab;
			IUIFormColumn uiFormColumn = uiColumnLayout;
			// The helper builds the layout with a tab attached, so the identity check below cannot
			// pass by comparing two nulls.
			Assert.IsNotNull(uiTab);
			//---------------Execute Test ----------------------
			IUIFormTab uiFormTab = uiFormColumn.UIFormTab;
			//---------------Test Result -----------------------
			Assert.AreSame(uiTab, uiFormTab);
		}

		/// <summary>
		/// Assigning UIFormTab through the interface is rejected with NotImplementedException; the
		/// tab can only be set through the UITab relationship.
		/// </summary>
		[Test]
		public void Test_IUIFormColumn_UIFormTab_Set()
		{
			//---------------Set up test pack-------------------
			IUIFormColumn uiFormColumn = new UIColumnLayout();
			//---------------Execute Test ----------------------
			try
			{
				// If this assignment returns normally, the Assert.Fail below throws an assertion
				// exception that the NotImplementedException catch does not handle, so the test
				// fails.
				uiFormColumn.UIFormTab = new UIFormTab();
				//---------------Test Result -----------------------
				Assert.Fail("Expected to throw an NotImplementedException");
			}
				//---------------Test Result -----------------------
			catch (NotImplementedException ex)
			{
				// The message points callers to the UITab relationship instead.
				StringAssert.Contains("Please set this via the UITab relationship.", ex.Message);
			}
		}
		/// <summary>
		/// Contains through the interface must agree with membership in the concrete UIFields
		/// collection.
		/// </summary>
		[Test]
		public void Test_IUIFormColumn_Contains_ReturnsTrue()
		{
			//---------------Set up test pack-------------------
			UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
			// CreateUnsavedValidUIField attaches the new field to a column layout, so the layout
			// under test is taken from the field rather than built separately.
			UIColumnLayout uiColumnLayout = uiField.UIColumnLayout;
			IUIFormColumn uiFormColumn = uiColumnLayout;
			Assert.IsNotNull(uiColumnLayout);
			// Precondition: the field is already in the layout's UIFields collection.
			Assert.IsTrue(uiColumnLayout.UIFields.Contains(uiField));
			//---------------Execute Test ----------------------
			bool contains = uiFormColumn.Contains(uiField);
			//---------------Test Result -----------------------
			Assert.IsTrue(contains);
		}

		/// <summary>
		/// Contains must return false for a field that belongs to another column or to none.
		/// </summary>
		[Test]
		public void Test_IUIFormColumn_Contains_ReturnsFalse()
		{
			//---------------Set up test pack-------------------
			UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
			UIColumnLayout uiColumnLayout = uiField.UIColumnLayout;
			IUIFormColumn uiFormColumn = uiColumnLayout;
			// A freshly constructed UIField is not added to this layout's UIFields, so it serves
			// as the non-member.
			UIField newUIField = new UIField();
			Assert.IsNotNull(uiColumnLayout);
			Assert.IsFalse(uiColumnLayout.UIFields.Contains(newUIField));
			//---------------Execute Test ----------------------
			bool contains = uiFormColumn.Contains(newUIField);
			//---------------Test Result -----------------------
			Assert.IsFalse(contains);
		}

		/// <summary>
		/// The non-generic ICollection.Count on the layout must match the number of fields in
		/// UIFields.
		/// </summary>
		[Test]
		public void Test_ICollection_Count()
		{
			//---------------Set up test pack-------------------
			UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
			UIColumnLayout uiColumnLayout = uiField.UIColumnLayout;
			IUIFormColumn uiFormColumn = uiColumnLayout;
			Assert.IsNotNull(uiColumnLayout);
			// The helper gives the layout exactly one field, so the expected count here is 1.
			Assert.AreEqual(1, uiColumnLayout.UIFields.Count);
			//---------------Execute Test ----------------------
			int count = ((System.Collections.ICollection)uiFormColumn).Count;
			//---------------Test Result -----------------------
			Assert.AreEqual(uiColumnLayout.UIFields.Count, count);
		}

		/// <summary>
		/// The interface indexer must return fields from UIFields by position.
		/// </summary>
		[Test]
		public void Test_IUIFormColumn_this()
		{
			//---------------Set up test pack-------------------
			UIField uiField = TestUtilsShared.CreateUnsavedValidUIField();
			UIColumnLayout uiColumnLayout = uiField.UIColumnLayout;
			// Adds a second field to the same layout, so it becomes the second entry in UIFields.
			UIField uiField2 = TestUtilsShared.CreateUnsavedValidUIField(uiColumnLayout);
			IUIFormColumn uiFormColumn = uiColumnLayout;
			// Precondition: exactly two fields, the helper's field at index 0 and uiField2 at
			// index 1.
			Assert.AreEqual(2, uiColumnLayout.UIFields.Count);
			//---------------Execute Test ----------------------
			IUIFormField uiField1 = uiFormColumn[1];
			//---------------Test Result -----------------------
			Assert.IsNotNull(uiField1);
			// Index 1 returns the field that was added second, the same instance, which shows the
			// indexer is zero-based in creation order.
			Assert.AreSame(uiField2, uiField1);
		}

		/// <summary>
		/// Fields created through the UIFields collection should receive increasing ordinal
		/// positions.
		/// </summary>
		[Test]
		public void Test_CreateNewUIFields_ShouldSetOrdinals()
		{
			//---------------Set up test pack-------------------
			UIColumnLayout column = new UIColumnLayout();
			// Each CreateBusinessObject call creates a field and adds it to this column; the six
			// fields are then checked to be in the order they were created.
			UIField uiField0 = column.UIFields.CreateBusinessObject();
			UIField uiField1 = column.UIFields.CreateBusinessObject();
			UIField uiField2 = column.UIFields.CreateBusinessObject();
			UIField uiField3 = column.UIFields.CreateBusinessObject();
			UIField uiField4 = column.UIFields.CreateBusinessObject();
			UIField uiField5 = column.UIFields.CreateBusinessObject();
			//---------------Execute Test ----------------------
			//---------------Test Result -----------------------
			TestUtilsShared.AssertItemsAreInOrder(new IOrderableObject[] { uiField0, uiField1, uiField2, uiField3, uiField4, uiField5 });
		}

		/// <summary>
		/// The layout's parent, read through IModelElement, is the tab whose UIColumnLayouts
		/// collection holds it.
		/// </summary>
		[Test]
		public void Test_GetParent()
		{
			//---------------Set up test pack-------------------
			UITab uiTab = new UITab();
			UIColumnLayout uiColumnLayout = new UIColumnLayout();
			// Adding the layout to the tab's collection is the only step that links the two here,
			// so Parent must come from that relationship.
			uiTab.UIColumnLayouts.Add(uiColumnLayout);
			//---------------Execute Test ----------------------
			IModelElement parent = ((IModelElement)uiColumnLayout).Parent;
			//---------------Test Result -----------------------
			Assert.AreSame(uiTab, parent);
		}

		/// <summary>
		/// Assigning Parent directly through IModelElement is rejected; the parent must be set
		/// through the UITab relationship.
		/// </summary>
		[Test]
		public void Test_SetParentExceptionThrown()
		{
			//---------------Set up test pack-------------------
			IModelElement uiColumnLayout = new UIColumnLayout();
			// The exception is captured rather than expected by attribute, so both its type and
			// its message can be checked afterwards.
			Exception exception = null;
			//---------------Execute Test ----------------------
			try
			{
				// This assignment is expected to throw; if it does not, exception stays null and
				// the IsNotNull check fails.
				uiColumnLayout.Parent = new UITab();
			}
			catch (Exception ex)
			{
				exception = ex;
			}
			//---------------Test Result -----------------------
			Assert.IsNotNull(exception);
			// The error is a HabaneroDeveloperException, not a NotImplementedException as in the
			// UIFormTab setter test.
			Assert.IsInstanceOf(typeof(HabaneroDeveloperException), exception);
			StringAssert.Contains("Set the parent of the UIColumnLayout by setting the related UITab object", exception.Message);
		}
		/// <summary>
		/// With no tab, ToString is an underscore followed by the ordinal, so ordinal 42 gives
		/// "_42".
		/// </summary>
		[Test]
		public void Test_ToString_WhenUITabNull_ShouldRetOrdinalPosition()
		{
			//------------Set up test pack-------------------
			var uiColumnLayout = new UIColumnLayout();
			// A random ordinal makes sure the string really comes from OrdinalPosition and not
			// from a default value.
			int positionOrdinal = TestUtilsShared.GetRandomInt();
			uiColumnLayout.OrdinalPosition = positionOrdinal;
			Assert.IsNotNull(uiColumnLayout.OrdinalPosition);
			// Precondition: no tab is attached, so the name part of the string is empty.
			Assert.IsNull(uiColumnLayout.UITab);
			//------------Execute Test ---------------------- 
			string actual = uiColumnLayout.ToString();
			//------------Assert Results -------------------
			Assert.AreEqual("_" + positionOrdinal, actual);
		}

		/// <summary>
		/// With a tab, ToString is the tab name, an underscore and the ordinal, so a tab named
		/// "Main" with ordinal 3 gives "Main_3".
		/// </summary>
		[Test]
		public void Test_ToString_WhenUITabNotNull_ShouldRetTabPlusOrdinalPosition()
		{
			//------------Set up test pack-------------------
			var uiColumnLayout = TestUtilsUIColumnLayout.CreateUnsavedValidUIColumnLayout();
			int positionOrdinal = TestUtilsShared.GetRandomInt();
			uiColumnLayout.OrdinalPosition = positionOrdinal;
			Assert.IsNotNull(uiColumnLayout.OrdinalPosition);
			// Precondition: the helper supplies a tab whose name becomes the prefix.
			Assert.IsNotNull(uiColumnLayout.UITab);
			//------------Execute Test ---------------------- 
			string actual = uiColumnLayout.ToString();
			//------------Assert Results -------------------
			Assert.AreEqual(uiColumnLayout.UITab.Name + "_" + positionOrdinal, actual);
		}

		/// <summary>
		/// Check if the developer has chosen to ignore this test
		/// </summary>
		private void CheckIfTestShouldBeIgnored()
		{
			// Frame 1 is the direct caller of this method, so it must be called straight from the
			// test method; called through another helper, it would look up that helper's name
			// instead.
			StackFrame callStack = new StackTrace().GetFrame(1);
			string testName = callStack.GetMethod().Name;
			// Only names present in _ignoreList are skipped; any other test carries on normally.
			if (this._ignoreList.ContainsKey(testName))
			{
				// Assert.Ignore ends the test as ignored, not failed, and reports the stored
				// reason.
				Assert.Ignore("The developer has chosen to ignore this test: " + testName + ", " +
				              "Reason: " + this._ignoreList[testName]);
			}
		}

		/// <summary>
		/// A new layout must give defaults for its ID, Width and Generated properties, but no tab
		/// ID.
		/// </summary>
		[Test]
		public void Test_CreateUIColumnLayoutWithDefaults()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			
			//---------------Execute Test ----------------------
			UIColumnLayout uientColumnLayout = new UIColumnLayout();

			//---------------Test Result -----------------------
			//Test Defaults

			Assert.IsNotNull(uientColumnLayout.UIColumnLayoutID);
			// Each defaulted value must be non-null and of the type declared in that property's
			// definition, reached through Props by property name.
			Assert.IsInstanceOf(uientColumnLayout.Props["UIColumnLayoutID"].PropertyType, uientColumnLayout.UIColumnLayoutID);

			Assert.IsNotNull(uientColumnLayout.Width);
			Assert.IsInstanceOf(uientColumnLayout.Props["Width"].PropertyType, uientColumnLayout.Width);

			Assert.IsNotNull(uientColumnLayout.Generated);
			Assert.IsInstanceOf(uientColumnLayout.Props["Generated"].PropertyType, uientColumnLayout.Generated);

			// UITabID has no default, so a new layout belongs to no tab until one is assigned.
			Assert.IsNull(uientColumnLayout.UITabID);
		}

		/// <summary>
		/// Saving a valid new layout must clear its new status and add one row to the store.
		/// </summary>
		[Test]
		public void Test_SaveUIColumnLayout()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			// The helper returns a valid layout that has not been saved, so its status is still
			// new.
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateUnsavedValidUIColumnLayout();
			Assert.IsTrue(uiColumnLayout.Status.IsNew);
			BusinessObjectCollection<UIColumnLayout> uiColumnLayoutCol = new BusinessObjectCollection<UIColumnLayout>();
			uiColumnLayoutCol.LoadAll();
			// Precondition: no UIColumnLayout rows exist yet, so the count after saving can be
			// exactly 1.
			Assert.AreEqual(0, uiColumnLayoutCol.Count);
			//---------------Execute Test ----------------------
			uiColumnLayout.Save();
			//---------------Test Result -----------------------
			Assert.IsFalse(uiColumnLayout.Status.IsNew);
			// LoadAll is called again so the collection reflects the store after the save.
			uiColumnLayoutCol.LoadAll();
			Assert.AreEqual(1, uiColumnLayoutCol.Count);
		}

		/// <summary>
		/// A saved layout loaded back by ID must have the same property values.
		/// </summary>
		[Test]
		public void Test_LoadUIColumnLayout()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			// The helper creates and saves the layout, so the broker can find it by ID.
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();
			//---------------Execute Test ----------------------
			UIColumnLayout uiColumnLayoutLoaded = Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
			//---------------Test Result -----------------------
			Assert.AreEqual(uiColumnLayout.UIColumnLayoutID, uiColumnLayoutLoaded.UIColumnLayoutID);
			Assert.AreEqual(uiColumnLayout.Width, uiColumnLayoutLoaded.Width);
			Assert.AreEqual(uiColumnLayout.Generated, uiColumnLayoutLoaded.Generated);
			Assert.AreEqual(uiColumnLayout.UITabID, uiColumnLayoutLoaded.UITabID);
		}

		/// <summary>
		/// Deleting a saved layout must remove it from the store.
		/// </summary>
		[Test]
		public void Test_DeleteUIColumnLayout()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();
			// MarkForDelete only flags the object; the Save that follows carries out the delete.
			uiColumnLayout.MarkForDelete();
			//---------------Execute Test ----------------------
			uiColumnLayout.Save();
			//---------------Test Result -----------------------
			try
			{
				// Loading the deleted object is expected to throw; reaching Assert.Fail means it
				// was still found.
				Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
				Assert.Fail("expected Err");
			}
			catch (BusObjDeleteConcurrencyControlException ex)
			{
				// Both message fragments must appear: a general note about the deleted object and
				// one naming the class with no records.
				StringAssert.Contains("A Error has occured since the object you are trying to refresh has been deleted by another user", ex.Message);
				StringAssert.Contains("There are no records in the database for the Class: UIColumnLayout", ex.Message);
			}
		}

		/// <summary>
		/// Changed values must survive a save and a reload from the store.
		/// </summary>
		[Test]
		public void Test_UpdateUIColumnLayout()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();
			//---------------Assert PreConditions--------------- 
    		//---------------Execute Test ----------------------
    		            object width=TestUtilsShared.GetRandomInt(); uiColumnLayout.Width=(int)width;
            // Values are held as object so the final AreEqual calls compare the exact generated
            // values; the casts are needed for the typed setters.
            object generated=TestUtilsShared.GetRandomBoolean(); uiColumnLayout.Generated=(bool)generated;
        				// A saved tab is created so the new UITabID refers to a tab that exists in
        				// the store.
        				object uiTabID; uiTabID = TestUtilsUITab.CreateSavedUITab().UITabID; uiColumnLayout.UITabID = (Guid)uiTabID;
        				
    		uiColumnLayout.Save();
    		// Clearing the loaded objects and collecting garbage makes the following broker call
    		// load a new instance from the store, not return the one still in memory.
    		BusinessObjectManager.Instance.ClearLoadedObjects();
    		GC.Collect();
    		TestUtilsDomain.WaitForGC();
    		UIColumnLayout uiColumnLayoutLoaded = Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
    		//---------------Test Result -----------------------
    		            Assert.AreEqual(width, uiColumnLayoutLoaded.Width);
            Assert.AreEqual(generated, uiColumnLayoutLoaded.Generated);
            Assert.AreEqual(uiTabID, uiColumnLayoutLoaded.UITabID);
        		}

		/// <summary>
		/// Typed getters must return the values just set on an unsaved layout.
		/// </summary>
		[Test]
		public void Test_PropertyGetters()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			UIColumnLayout uiColumnLayout = new UIColumnLayout();
			object width=TestUtilsShared.GetRandomInt(); uiColumnLayout.Width=(int)width;
            object generated=TestUtilsShared.GetRandomBoolean(); uiColumnLayout.Generated=(bool)generated;
        			// The tab ID is taken from a saved tab so it refers to an existing tab; this
        			// test never saves the layout itself.
        			Guid? uiTabID = TestUtilsUITab.CreateSavedUITab().UITabID; uiColumnLayout.UITabID = uiTabID;
        			//---------------Assert PreConditions---------------
			
    		//---------------Execute Test ----------------------
    		            //---------------Test Result -----------------------
			Assert.AreEqual(width, uiColumnLayout.Width);
			Assert.AreEqual(generated, uiColumnLayout.Generated);
			Assert.AreEqual(uiTabID, uiColumnLayout.UITabID);

        		}

		/// <summary>
		/// Typed setters must write to the properties named "Width", "Generated" and "UITabID".
		/// </summary>
		[Test]
		public void Test_PropertyGettersUseCorrectPropertyNames()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			UIColumnLayout uiColumnLayout = new UIColumnLayout();
			object width=TestUtilsShared.GetRandomInt(); uiColumnLayout.Width=(int)width;
            object generated=TestUtilsShared.GetRandomBoolean(); uiColumnLayout.Generated=(bool)generated;
        			Guid? uiTabID = TestUtilsUITab.CreateSavedUITab().UITabID; uiColumnLayout.UITabID = uiTabID;
        			//---------------Assert PreConditions---------------
			
			//---------------Test Result -----------------------
			Assert.AreEqual(width, uiColumnLayout.GetPropertyValue("Width"));
			// GetPropertyValue reads by name, so a match here ties each typed property to its
			// declared property name.
			Assert.AreEqual(generated, uiColumnLayout.GetPropertyValue("Generated"));
			Assert.AreEqual(uiTabID, uiColumnLayout.GetPropertyValue("UITabID"));

        		}

		/// <summary>
		/// The reverse of the previous test: values written by name must come back through the
		/// typed getters.
		/// </summary>
		[Test]
		public void Test_PropertySettersUseCorrectPropertyNames()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			UIColumnLayout uiColumnLayout = new UIColumnLayout();

			//---------------Assert PreConditions---------------

			//---------------Execute Test ----------------------
			object width=TestUtilsShared.GetRandomInt(); uiColumnLayout.SetPropertyValue("Width", width);
            object generated=TestUtilsShared.GetRandomBoolean(); uiColumnLayout.SetPropertyValue("Generated", generated);
        			// SetPropertyValue takes an untyped object, so the Guid tab ID is passed
        			// boxed.
        			object uiTabID; uiTabID = TestUtilsUITab.CreateSavedUITab().UITabID; uiColumnLayout.SetPropertyValue("UITabID", uiTabID);
        			//---------------Test Result -----------------------
			Assert.AreEqual(width, uiColumnLayout.Width);
			Assert.AreEqual(generated, uiColumnLayout.Generated);
			Assert.AreEqual(uiTabID, uiColumnLayout.UITabID);

		}

  		/// <summary>
  		/// Width is nullable: a null width survives a save and a fresh reload.
  		/// </summary>
  		[Test]
		public void Test_SetPropertyValue_Null()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();
			// Setting Width to null on a saved layout still lets Save succeed, so Width is not a
			// compulsory property.
			uiColumnLayout.Width = null;
			uiColumnLayout.Save();
			// Forces the later load to read from the store, so the null really comes from saved
			// data.
			BusinessObjectManager.Instance.ClearLoadedObjects();
			GC.Collect();
			TestUtilsDomain.WaitForGC();
			//---------------Execute Test ----------------------
			UIColumnLayout uiColumnLayoutLoaded = Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
			//---------------Test Result -----------------------
			Assert.IsNull(uiColumnLayoutLoaded.Width);
		}

		/// <summary>
		/// Saving with the compulsory properties empty must fail validation.
		/// </summary>
		[Test]
		public void Test_NotSettingCompulsoryPropertiesThrowsException()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			// Uses an in-memory data accessor, so this save attempt needs no database.
			BORegistry.DataAccessor = new DataAccessorInMemory();
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateUnsavedValidUIColumnLayout();

			// All three compulsory properties are cleared together, so one failed save must report
			// all of them.
			uiColumnLayout.UIColumnLayoutID = null;
			uiColumnLayout.Generated = null;
			uiColumnLayout.UITabID = null;


			//---------------Execute Test ----------------------
			try
			{
				// Save validates first and throws BusObjectInAnInvalidStateException; reaching
				// Assert.Fail means validation let the object through.
				uiColumnLayout.Save();
				//---------------Test Result -----------------------
				Assert.Fail("Should throw an exception when compulsory properties are null");
			}
			catch (BusObjectInAnInvalidStateException ex)
			{
				// The message uses the properties' display names with spaces, and each missing
				// property appears in the same message.
				StringAssert.Contains("UI Column Layout ID' is a compulsory field and has no value", ex.Message);
				StringAssert.Contains("Generated' is a compulsory field and has no value", ex.Message);
				StringAssert.Contains("UI Tab ID' is a compulsory field and has no value", ex.Message);
			}
		}

		/// <summary>
		/// Checks the read-write rule in the class definition for each property, inherited
		/// properties included.
		/// </summary>
		[Test]
		public void Test_ReadWriteRules()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			ClassDef classDef = ClassDef.Get<UIColumnLayout>();
			// The ID has the WriteNew rule, unlike the ReadWrite rule of the other three
			// properties.
			Assert.AreEqual("WriteNew", classDef.PropDefColIncludingInheritance["UIColumnLayoutID"].ReadWriteRule.ToString());
			Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Width"].ReadWriteRule.ToString());
			Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["Generated"].ReadWriteRule.ToString());
			Assert.AreEqual("ReadWrite", classDef.PropDefColIncludingInheritance["UITabID"].ReadWriteRule.ToString());
		}

		[Test]
		public void Test_NonIDPrimaryKey_ChecksForUniqueness()
		{
			CheckIfTestShouldBeIgnored();
		}

		[Test]
		[Ignore(" ")]
		public void Test_LoadThroughSingleRelationship_UIForm()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			// The in-memory accessor keeps this relationship test away from the database.
			BORegistry.DataAccessor = new DataAccessorInMemory();
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();
			UIFormInfo uiFormInfo = TestUtilsShared.CreateSavedUIFormInfo();
			// The tab is created through the form's UITabs collection, so it belongs to
			// uiFormInfo.
			UITab tab = uiFormInfo.UITabs.CreateBusinessObject();
			uiColumnLayout.UITab = tab;
			uiColumnLayout.Save();
			BusinessObjectManager.Instance.ClearLoadedObjects();
			GC.Collect();
			TestUtilsDomain.WaitForGC();
			//---------------Execute Test ----------------------
			UIFormInfo uiFormInfoLoaded = Broker.GetBusinessObject<UIFormInfo>(uiFormInfo.ID);
			UIColumnLayout uiColumnLayoutLoaded = Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
			//---------------Test Result -----------------------
			Assert.AreEqual(tab, uiColumnLayoutLoaded.UITab);
			// Both the reloaded layout and the original instance must reach the same form through
			// their tab.
			Assert.AreEqual(uiFormInfoLoaded, uiColumnLayoutLoaded.UITab.UIFormInfo);
			Assert.AreEqual(uiFormInfoLoaded, uiColumnLayout.UITab.UIFormInfo);
		}

		/// <summary>
		/// A layout assigned to a tab must reload with that same tab.
		/// </summary>
		[Test]
		[Ignore(" ")]
		public void Test_LoadThroughSingleRelationship_UITab()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			BORegistry.DataAccessor = new DataAccessorInMemory();
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();
			UITab uiTab = TestUtilsUITab.CreateSavedUITab();
			// The link is made through the UITab relationship, and the save that follows persists
			// it.
			uiColumnLayout.UITab = uiTab;
			uiColumnLayout.Save();
			BusinessObjectManager.Instance.ClearLoadedObjects();
			GC.Collect();
			TestUtilsDomain.WaitForGC();
			//---------------Execute Test ----------------------
			UITab uiTabLoaded = Broker.GetBusinessObject<UITab>(uiTab.ID);
			UIColumnLayout uiColumnLayoutLoaded = Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
			//---------------Test Result -----------------------
			Assert.AreEqual(uiTab, uiColumnLayoutLoaded.UITab);
			// The original and the reloaded tab instances must both equal the reloaded layout's
			// tab.
			Assert.AreEqual(uiTabLoaded, uiColumnLayoutLoaded.UITab);
			Assert.AreEqual(uiTabLoaded, uiColumnLayout.UITab);
		}

		/// <summary>
		/// A field linked by foreign key must appear in the layout's UIFields after a reload.
		/// </summary>
		[Test]
		public void Test_LoadThroughMultipleRelationship_UIFields()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			BORegistry.DataAccessor = new DataAccessorInMemory();
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();
			UIField uiField = TestUtilsUIField.CreateUnsavedValidUIField();
			// The link is made by copying the layout's ID into the field's foreign key, not by
			// adding the field to the collection.
			uiField.UIColumnLayoutID = uiColumnLayout.UIColumnLayoutID;
			uiField.Save();
			BusinessObjectManager.Instance.ClearLoadedObjects();
			GC.Collect();
			TestUtilsDomain.WaitForGC();
			// Even the original layout instance sees one field after the save and cache clear.
			Assert.AreEqual(1, uiColumnLayout.UIFields.Count);
			//---------------Execute Test ----------------------
			UIField uiFieldLoaded = Broker.GetBusinessObject<UIField>(uiField.ID);
			UIColumnLayout uiColumnLayoutLoaded = Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
			//---------------Test Result -----------------------
			Assert.AreEqual(1, uiColumnLayoutLoaded.UIFields.Count);
			// The original field, the reloaded field and the fields seen through both layout
			// instances must all compare equal.
			Assert.AreEqual(uiField, uiColumnLayoutLoaded.UIFields[0]);
			Assert.AreEqual(uiFieldLoaded, uiColumnLayoutLoaded.UIFields[0]);
			Assert.AreEqual(uiFieldLoaded, uiColumnLayout.UIFields[0]);
		}
		/// <summary>
		/// Deleting a layout must also delete its fields, because the UIFields relationship uses
		/// the DeleteRelated action.
		/// </summary>
		[Test]
		public void Test_MultipleRelationshipDeletion_DeleteRelated_UIFields()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();
			UIField uiField = TestUtilsUIField.CreateUnsavedValidUIField();
			uiField.UIColumnLayoutID = uiColumnLayout.UIColumnLayoutID;
			uiField.Save();
			Assert.AreEqual(1, uiColumnLayout.UIFields.Count);
			// The variable holds the single UIFields relationship definition looked up by name.
			IRelationshipDef relationshipDefCol = ClassDef.Get<UIColumnLayout>().RelationshipDefCol["UIFields"];
			// Precondition: DeleteRelated is what makes the field's removal expected below.
			Assert.AreEqual(DeleteParentAction.DeleteRelated, relationshipDefCol.DeleteParentAction);
			// Marking and saving the layout deletes it and, through the relationship, its field.
			uiColumnLayout.MarkForDelete();
			uiColumnLayout.Save();
			BusinessObjectManager.Instance.ClearLoadedObjects();
			GC.Collect();
			TestUtilsDomain.WaitForGC();
			//---------------Execute Test ----------------------
			//---------------Test Result -----------------------
			try
			{
				// The layout must be gone; the catch checks the message names UIColumnLayout.
				Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
				Assert.Fail("BO should no longer exist and exception should be thrown");
			}
			catch (BusObjDeleteConcurrencyControlException ex)
			{
				Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: UIColumnLayout"));
			}
			try
			{
				// The field must be gone as well, which shows the delete spread through the
				// relationship.
				Broker.GetBusinessObject<UIField>(uiField.ID);
				Assert.Fail("BO should no longer exist and exception should be thrown");
			}
			catch (BusObjDeleteConcurrencyControlException ex)
			{
				Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: UIField"));
			}
		}
		/// <summary>
		/// Deleting a layout must leave its tab in place, because the UITab relationship uses the
		/// DoNothing action.
		/// </summary>
		[Test]
		[Ignore(" ")]
		public void Test_SingleRelationshipDeletion_DoNothing_UITab()
		{
			//---------------Set up test pack-------------------
			CheckIfTestShouldBeIgnored();
			UIColumnLayout uiColumnLayout = TestUtilsUIColumnLayout.CreateSavedUIColumnLayout();
			UITab uiTab = TestUtilsUITab.CreateSavedUITab();
			uiColumnLayout.UITab = uiTab;
			uiColumnLayout.Save();
			IRelationshipDef relationshipDef = ClassDef.Get<UIColumnLayout>().RelationshipDefCol["UITab"];
			// Precondition: the DoNothing action is what keeps the tab in the store below.
			Assert.AreEqual(DeleteParentAction.DoNothing, relationshipDef.DeleteParentAction);
			uiColumnLayout.MarkForDelete();
			uiColumnLayout.Save();
			BusinessObjectManager.Instance.ClearLoadedObjects();
			GC.Collect();
			TestUtilsDomain.WaitForGC();
			//---------------Execute Test ----------------------
			//---------------Test Result -----------------------
			try
			{
				// The layout itself must be gone after the delete.
				Broker.GetBusinessObject<UIColumnLayout>(uiColumnLayout.ID);
				Assert.Fail("BO should no longer exist and exception should be thrown");
			}
			catch (BusObjDeleteConcurrencyControlException ex)
			{
				Assert.IsTrue(ex.Message.Contains("There are no records in the database for the Class: UIColumnLayout"));
			}
			// Loading the tab must succeed after the layout is deleted, and it must equal the
			// original tab.
			UITab uiTabLoaded = Broker.GetBusinessObject<UITab>(uiTab.ID);
			Assert.AreEqual(uiTabLoaded, uiTab);
		}
		#endregion
	}
}
