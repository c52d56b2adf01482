/*
 * Checks that DBToDMPropertyUpdater.UpdateValues copies a database column's name, comment,
 * nullability, auto-increment flag, ordinal position and mapped type onto a DMProperty, and
 * derives from them a privacy flag and a string length rule. Class definitions are loaded once for
 * the fixture, and each test gets a fresh in-memory data accessor. Tests that need a column build
 * it through the virtual GetDBColumn factory, so the derived fixture reruns every one of them
 * against view columns. Most tests use a stubbed type mapper, type-specific tests stub
 * GetDMPropertyType for the column's exact DataType and DataLength, and one test uses the real
 * mapper.
 */
using System;
using Firestarter.DB.Schema.BO;
using FireStarter.Base;
using FireStarterModeller.BO;
using FireStarterModeller.Test;
using FireStarterModeller.Test.BO;
using Habanero.BO;
using Habanero.BO.ClassDefinition;
using Habanero.BO.Loaders;
using Habanero.Testability;
using NUnit.Framework;
using Rhino.Mocks;

namespace Firestarter.DB_DomainModel.Logic.Test
{
    /// <summary>
    /// This class tests the DBToDMPropertyUpdater class, and is inherited by the TestDBViewToDMPropertyUpdater
    /// class which just runs the same tests, subbing in DBViewColumns instead of DBColumns.
    /// This method of diverging code is preferable to just cutting and pasting almost identical tests with
    /// a few differences.  To avoid overkill, self-explanatory test methods that do not make use of a DBColumn
    /// do not use this structure.
    /// </summary>
    [TestFixture]
    public class TestDBToDMPropertyUpdater : TestBase
    {
        /// <summary>
        /// Runs once for the whole fixture, and also for the derived view-column fixture, which
        /// inherits it. It loads both the domain-model and the schema class definitions so that
        /// DMProperty, DBColumn and DBViewColumn objects can be created.
        /// </summary>
        [TestFixtureSetUp]
        public virtual void TestFixtureSetup()
        {
            // Load Domain Model class Defs from Xml
            ClassDef.ClassDefs.Clear();
            // The registry is cleared first so that definitions left by other fixtures are not
            // added a second time before the domain-model XML definitions are loaded.
            ClassDef.ClassDefs.Add(new XmlClassDefsLoader(BOBroker.GetClassDefsXml(), new DtdLoader()).LoadClassDefs());
            // Load Firestarter Schema definitions as class Defs.
            ClassDefLoader.LoadSchemaClassDefs();
        }

        /// <summary>
        /// Runs before every test, so no test sees business objects created by an earlier one.
        /// </summary>
        [SetUp]
        public virtual void SetupTest()
        {
            // Forces a full collection and waits for finalizers, so that objects from the previous
            // test are reclaimed before the new data accessor is installed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // A new in-memory accessor for each test means nothing saved in one test is visible to
            // the next, and no real database is touched.
            BORegistry.DataAccessor = new DataAccessorInMemory();
        }

        /// <summary>
        /// Creates a new DBToDMPropertyUpdater for testing purposes with a stub DBTypeToDMPropertyTypeMapper
        /// </summary>
        private static DBToDMPropertyUpdater CreateDBToDMPropertyUpdater()
        {
            // A Rhino Mocks stub with nothing configured returns null from GetDMPropertyType.
            // Tests using this helper therefore exercise every UpdateValues mapping except the
            // property type.
            IDBTypeToDMPropertyTypeMapper dbTypeToDMPropertyTypeMapper = MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>();
            DBToDMPropertyUpdater dbToDMPropertyUpdater = new DBToDMPropertyUpdater(dbTypeToDMPropertyTypeMapper);
            return dbToDMPropertyUpdater;
        }

        [Test]
        public void Test_Construct()
        {
            //---------------Set up test pack-------------------
            IDBTypeToDMPropertyTypeMapper dbTypeToDMPropertyTypeMapper = MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>();
            //---------------Execute Test ----------------------
            DBToDMPropertyUpdater updater = new DBToDMPropertyUpdater(dbTypeToDMPropertyTypeMapper);
            //---------------Test Result -----------------------
            Assert.IsNotNull(updater);
            // AreSame proves the updater keeps the exact mapper instance it was given, which the
            // type-mapping tests below rely on.
            Assert.AreSame(dbTypeToDMPropertyTypeMapper, updater.DBTypeToDMPropertyTypeMapper);
        }

        /// <summary>
        /// Null must be rejected at construction, not later inside UpdateValues.
        /// </summary>
        [Test]
        public void Test_Construct_WhenNullDBTypeToDMPropertyTypeMapper_ShouldThrowError()
        {
            //---------------Set up test pack-------------------

            //---------------Execute Test ----------------------
            try
            {
                // The return value is discarded because only the exception matters here.
                new DBToDMPropertyUpdater(null);
                // Assert.Fail throws an assertion exception, which the ArgumentNullException
                // handler does not catch, so the test fails if the constructor returns normally.
                Assert.Fail("Expected to throw an ArgumentNullException");
            }
                //---------------Test Result -----------------------
            catch (ArgumentNullException ex)
            {
                // This ties the test to the constructor's parameter name, so renaming that
                // parameter breaks the test.
                Assert.AreEqual("typeMapper", ex.ParamName);
            }
        }

        /// <summary>
        /// Example: the column name "  FieldName  " must become the property name "FieldName".
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenHasLeadingAndTrailingWhiteSpace_ShouldUpdatePropertyName()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = new DMProperty();
            // The column comes from the overridable factory, so this input is also checked for
            // view columns.
            IDBColumn dbColumn = GetDBColumn("  FieldName  ");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            //---------------Execute Test ----------------------

            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------

            Assert.AreEqual(dbColumn.ColumnName.Trim(), dmProperty.PropertyName);
        }


        /// <summary>
        /// Whitespace inside the name is removed as well as at its ends: "  Field  Name  " must
        /// become "FieldName", not a name containing spaces.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenHasWhiteSpaceInFieldName_ShouldUpdatePropertyName()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = new DMProperty();
            IDBColumn dbColumn = GetDBColumn("  Field  Name  ");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------

            Assert.AreEqual("FieldName", dmProperty.PropertyName);
        }

        /// <summary>
        /// Underscore-separated lower-case names are turned into Pascal case: "field_name" must
        /// become "FieldName".
        /// </summary>
        [Test]
        public void Test_UpdateValues_ShouldUpdatePropertyName_AndDelimitPascalCase()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = new DMProperty();
            IDBColumn dbColumn = GetDBColumn("field_name");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual("FieldName", dmProperty.PropertyName);            
        }

        /// <summary>
        /// The column comment is copied into the property description unchanged.
        /// </summary>
        [Test]
        public void Test_UpdateValues_ShouldUpdateDescriptionFromFieldComment()
        {
            //---------------Set up test pack-------------------
            DMProperty dmProperty = new DMProperty();
            // A hyphenated name is used here, but only the description is asserted, so name
            // conversion has no effect on this test.
            IDBColumn dbColumn = GetDBColumn("field-name");
            DBToDMPropertyUpdater updater = CreateDBToDMPropertyUpdater();
            // The comment is set after the updater is built. Order does not matter, because
            // UpdateValues reads the column only when it is called.
            dbColumn.Comment = "This is what this field is for";
            // This guard checks that the column really stores the comment, so a failure below can
            // only come from the updater.
            Assert.AreEqual("This is what this field is for", dbColumn.Comment);
            //---------------Execute Test ----------------------
            updater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------            
            Assert.AreEqual("This is what this field is for", dmProperty.Description);            
        }

        /// <summary>
        /// Compulsory is the inverse of Nullable: a column that does not accept null gives a
        /// compulsory property.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenDBColumnNotNullable_ShouldUpdateCompulsoryToTrue()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            // Nullable is a nullable bool, so it can be set to true, false or null. The null case
            // is covered further down.
            dbColumn.Nullable = false;
            DMProperty dmProperty;
            Assert.IsFalse(dbColumn.Nullable.Value);
            dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(dmProperty.Compulsory.GetValueOrDefault());
        }

        /// <summary>
        /// A nullable column must give Compulsory false. GetValueOrDefault means an unset
        /// Compulsory would also pass.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenDBColumnNullable_ShouldUpdateCompulsoryToFalse()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            dbColumn.Nullable = true;
            DMProperty dmProperty;
            Assert.IsTrue(dbColumn.Nullable.Value);
            dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(dmProperty.Compulsory.GetValueOrDefault());
        }

        /// <summary>
        /// This is the one test that uses the real mapper rather than a stub. It checks the full
        /// path from a TINYINT column of length 1 to a Boolean property type.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenDBColumnTinyInt1_ShouldUpdateToBoolean()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            // The real mapper needs a property type storer, which in turn is built on an empty
            // DMSolution.
            IPropertyTypeStorer propertyTypeStorer = new PropertyTypeStorer(new DMSolution());
            IDBTypeToDMPropertyTypeMapper dbTypeMapper = new DBTypeToDMPropertyTypeMapper(propertyTypeStorer);
            DBToDMPropertyUpdater dbToDMPropertyUpdater = new DBToDMPropertyUpdater(dbTypeMapper);
            dbColumn.DataType = "TINYINT";
            // The length of 1 is what decides the mapping. It is asserted below so that the setter
            // is known to have stored it.
            dbColumn.DataLength = 1;
            Assert.AreEqual(1, dbColumn.DataLength);
            DMProperty dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            StringAssert.Contains("Boolean", dmProperty.PropertyTypeString);
        }

        /// <summary>
        /// An unknown nullability (null) is treated like a nullable column, so the property is not
        /// made compulsory.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenDBColumnNullableIsNull_ShouldUpdateCompulsoryToFalse()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            dbColumn.Nullable = null;
            Assert.IsNull(dbColumn.Nullable);
            DMProperty dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(dmProperty.Compulsory.GetValueOrDefault());
        }

        /// <summary>
        /// No value is set for the flag. The test relies on a newly built column defaulting
        /// IsAutoIncrementing to a non-null false, which the two asserts below confirm.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenDBColumnAutoIncrementFalse_ShouldUpdateAutoIncrementingToFalse()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            Assert.IsNotNull(dbColumn.IsAutoIncrementing);
            DMProperty dmProperty;
            Assert.IsFalse(dbColumn.IsAutoIncrementing.Value);
            dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(dmProperty.AutoIncrementing.GetValueOrDefault());
        }

        /// <summary>
        /// A true auto-increment flag on the column must appear as AutoIncrementing true on the
        /// property.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenDBColumnAutoIncrementTrue_ShouldUpdateAutoIncrementingToTrue()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            dbColumn.IsAutoIncrementing = true;
            DMProperty dmProperty;
            Assert.IsTrue(dbColumn.IsAutoIncrementing.Value);
            dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(dmProperty.AutoIncrementing.GetValueOrDefault());
        }

        /// <summary>
        /// A null auto-increment flag must not make the property auto-incrementing.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenDBColumnIsAutoIncrementingIsNull_ShouldUpdateAutoIncrementingToFalse()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            dbColumn.IsAutoIncrementing = null;
            Assert.IsNull(dbColumn.IsAutoIncrementing);
            DMProperty dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(dmProperty.AutoIncrementing.GetValueOrDefault());
        }

        /// <summary>
        /// KeepValuePrivate is derived from the column name. Without the word "Password" the
        /// property stays non-private.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenColumnNameDoesntContainPassword_ShouldUpdateKeepValuePrivateToFalse()
        {
            //---------------Set up test pack-------------------

            IDBColumn dbColumn = GetDBColumn("FieldName");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            // String.Contains is case-sensitive, so this guard only proves the exact casing
            // "Password" is absent. "FieldName" has no such word in any casing.
            Assert.IsFalse(dbColumn.ColumnName.Contains("Password"));
            DMProperty dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsFalse(dmProperty.KeepValuePrivate.GetValueOrDefault());
        }

        /// <summary>
        /// A column name that contains "Password" anywhere, here in the middle, must mark the value
        /// as private.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenColumnNameContinsPassword_ShouldUpdateKeepValuePrivateToTrue()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldNamePasswordColumn");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            DMProperty dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(dmProperty.KeepValuePrivate.GetValueOrDefault());
        }

        /// <summary>
        /// The mixed casing "paSsWoRd" shows the updater must match the word without regard to
        /// case.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenColumnNameContinsPassword_WhenVaryingCase_ShouldUpdateKeepValuePrivateToTrue()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldNamepaSsWoRdcolumn");
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            DMProperty dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsTrue(dmProperty.KeepValuePrivate.GetValueOrDefault());
        }

        /// <summary>
        /// OrdinalPosition is copied only when the property has none yet. Example: column position
        /// 4 and property position null gives the property position 4.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenOrdinalPositionIsNull_ShouldUpdateOrdinalPosition()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            dbColumn.OrdinalPosition = 4;
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            DMProperty dmProperty = new DMProperty();
            // Both preconditions are asserted so that the result can only come from the copy done
            // in UpdateValues.
            Assert.IsNull(dmProperty.OrdinalPosition);
            Assert.AreEqual(4, dbColumn.OrdinalPosition);

            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual(4, dmProperty.OrdinalPosition);
        }

        /// <summary>
        /// An ordinal position already on the property is kept. Example: column 4 and property 2
        /// leaves 2, so a position set earlier is not overwritten.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenOrdinalPositionIsNotNull_ShouldNotUpdateOrdinalPosition()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            dbColumn.OrdinalPosition = 4;
            DMProperty dmProperty = new DMProperty {OrdinalPosition = 2};
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            Assert.AreEqual(2, dmProperty.OrdinalPosition);
            Assert.AreEqual(4, dbColumn.OrdinalPosition);
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual(2, dmProperty.OrdinalPosition);
        }

        /// <summary>
        /// The updater must assign exactly the instance the mapper returns. AreSame rules out a
        /// copy or a lookup by name.
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenDBColumnHasDataType_ShouldSetCorrectPropertyType()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            // A random data type gives a value no real mapping would recognise, so only the stub
            // can supply the result.
            dbColumn.DataType = TestUtilsShared.GetRandomString();
            DMPropertyType dmPropertyType = new DMPropertyType();
            // The stub is set up after DataType is assigned, because it captures the values the
            // column holds at this moment.
            IDBTypeToDMPropertyTypeMapper dbTypeToDMPropertyTypeMapper = CreateTypeMapperWithReturnPropertyType(dbColumn, dmPropertyType);
            DBToDMPropertyUpdater dbToDMPropertyUpdater = new DBToDMPropertyUpdater(dbTypeToDMPropertyTypeMapper);
            DMProperty dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.AreSame(dmPropertyType, dmProperty.PropertyType);
        }

        /// <summary>
        /// Builds a stub that returns the given property type only when GetDMPropertyType receives
        /// the data type and length the column holds at this point. Any other arguments return
        /// null.
        /// </summary>
        private static IDBTypeToDMPropertyTypeMapper CreateTypeMapperWithReturnPropertyType(IDBColumn dbColumn, DMPropertyType propertyType)
        {
            IDBTypeToDMPropertyTypeMapper dbTypeToDMPropertyTypeMapper = MockRepository.GenerateStub<IDBTypeToDMPropertyTypeMapper>();
            // The arguments are read from the column now, when the stub is set up. A test must set
            // DataType and DataLength before calling this helper, or the updater's call will not
            // match and the property type will be null.
            dbTypeToDMPropertyTypeMapper.Stub(t => t.GetDMPropertyType(dbColumn.DataType, dbColumn.DataLength)).Return(propertyType);
            return dbTypeToDMPropertyTypeMapper;
        }

        /// <summary>
        /// For a String property type, the updater must add a default property rule whose maxLength
        /// parameter equals the column's data length.
        /// </summary>
        [Test]
        public void Test_ImportAddedDBColumn_WhenPropertyTypeIsString_ShouldAddMaxLengthParameterToDefaultPropertyRule()
        {
            //---------------Set up test pack-------------------
            int expectedMaxLength = TestUtilsShared.GetRandomInt(50, 255);
            IDBColumn dbColumn = GetDBColumn("MyField");
            // The length is set before the stub is created, because the stub only matches the
            // length the column has at that time.
            dbColumn.DataLength = expectedMaxLength;
            // This is a string type built by hand, so the rule logic is tested without relying on
            // any real type mapping.
            DMPropertyType propertyTypeString = new DMPropertyType("System", "String");
            IDBTypeToDMPropertyTypeMapper dbTypeToDMPropertyTypeMapper = CreateTypeMapperWithReturnPropertyType(dbColumn, propertyTypeString);
            IDBToDMPropertyUpdater dbToDMPropertyUpdater = new DBToDMPropertyUpdater(dbTypeToDMPropertyTypeMapper);
            DMProperty dmProperty = new DMProperty();
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsNotNull(dmProperty.DefaultPropRule);
            // The rule parameters are searched by key name, so the position of maxLength among
            // other parameters does not matter.
            DMPropRuleParameter param = dmProperty.DefaultPropRule.PropRuleParameters.Find(
                parameter => parameter.KeyName == "maxLength");
            Assert.IsNotNull(param);
            // Parameter values are stored as strings, so the expected length is compared in its
            // string form.
            Assert.AreEqual(expectedMaxLength.ToString(), param.Value);
        }

        /// <summary>
        /// A negative column length is replaced by 500. Example: DataLength -1 gives the maxLength
        /// parameter "500".
        /// </summary>
        [Test]
        public void Test_UpdateValues_WhenLengthLT0_ShouldSetMaxLengthTo500_FIXBUG760()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("MyField");
            // The stub is keyed on this -1 length, so it must be assigned before the type mapper
            // is built below.
            dbColumn.DataLength = -1;
            DMPropertyType propertyTypeString = new DMPropertyType("System", "String");
            IDBTypeToDMPropertyTypeMapper dbTypeToDMPropertyTypeMapper = CreateTypeMapperWithReturnPropertyType(dbColumn, propertyTypeString);
            IDBToDMPropertyUpdater dbToDMPropertyUpdater = new DBToDMPropertyUpdater(dbTypeToDMPropertyTypeMapper);
            DMProperty dmProperty = new DMProperty();
            int expectedMaxLength = 500;
            Assert.AreEqual(-1, dbColumn.DataLength);
            // The property starts with no rule, which proves that UpdateValues creates the rule
            // itself.
            Assert.IsNull(dmProperty.DefaultPropRule);
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.IsNotNull(dmProperty.DefaultPropRule);
            DMPropRuleParameter param = dmProperty.DefaultPropRule.PropRuleParameters.Find(
                parameter => parameter.KeyName == "maxLength");
            // Find returns null when no parameter is named maxLength. In that case reading
            // param.Value throws, and the test fails with an error rather than an assertion
            // failure.
            Assert.AreEqual(expectedMaxLength.ToString(), param.Value, "Max Length should be " + expectedMaxLength);
        }

        /// <summary>
        /// A property with no name takes the column's name. Other tests that start from a new
        /// DMProperty go through this same path.
        /// </summary>
        [Test]
        public void Test_UpdateValues_whenPropNameNull_ShouldRenameToColumnName()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            DMProperty dmProperty = new DMProperty();
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            Assert.IsNull(dmProperty.PropertyName);
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual(dbColumn.ColumnName, dmProperty.PropertyName);
        }

        /// <summary>
        /// An empty name is treated the same as a null name, so the property is renamed.
        /// </summary>
        [Test]
        public void Test_UpdateValues_whenPropNameEmpty_ShouldRenameToColumnName()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            // The object initializer sets the empty name before the updater runs.
            DMProperty dmProperty = new DMProperty { PropertyName = "" };
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            Assert.IsNullOrEmpty("", dmProperty.PropertyName);
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.AreEqual(dbColumn.ColumnName, dmProperty.PropertyName);
        }

        /// <summary>
        /// A name the property already has is never replaced by the column name. Only null or empty
        /// names trigger a rename.
        /// </summary>
        [Test]
        public void Test_UpdateValues_whenPropNameNotEmpty_ShouldNotRenameColumnName()
        {
            //---------------Set up test pack-------------------
            IDBColumn dbColumn = GetDBColumn("FieldName");
            // A random string is almost certain to differ from "FieldName", so the AreNotEqual
            // check below is meaningful.
            string expectedValue = RandomValueGen.GetRandomString();
            DMProperty dmProperty = new DMProperty { PropertyName = expectedValue };
            DBToDMPropertyUpdater dbToDMPropertyUpdater = CreateDBToDMPropertyUpdater();
            Assert.IsNullOrEmpty("", dmProperty.PropertyName);
            //---------------Execute Test ----------------------
            dbToDMPropertyUpdater.UpdateValues(dbColumn, dmProperty);
            //---------------Test Result -----------------------
            Assert.AreNotEqual(dbColumn.ColumnName, dmProperty.PropertyName);
            // The property keeps exactly the name it was given, so a user's renaming survives a
            // later update.
            Assert.AreEqual(expectedValue, dmProperty.PropertyName);
        }

        /// <summary>
        /// This factory is overridden by the view-column fixture to return a DBViewColumn, so code
        /// written against it runs for both column kinds.
        /// </summary>
        protected virtual IDBColumn GetDBColumn()
        {
            // Returns a table column with no name set.
            return new DBColumn();
        }

        /// <summary>
        /// The tests create their columns through this overload, so overriding it switches every
        /// test to DBViewColumn without copying any test.
        /// </summary>
        protected virtual IDBColumn GetDBColumn(string columnName)
        {
            // The name is passed through unchanged. Trimming and case conversion are left to the
            // updater, which is what the name tests check.
            return new DBColumn(columnName);
        }
    }
}
