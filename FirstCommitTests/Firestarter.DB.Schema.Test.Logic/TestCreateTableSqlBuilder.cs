/*
 * Tests the rules for building table-creation SQL that a CreateTableSqlBuilder follows, using a
 * stub derived from the MySQL builder. Each test makes a builder through the virtual CreateBuilder
 * factories, calls AddColumn, AddPrimaryKeyColumn, AddForeignKey or AddUniqueKey, then compares
 * the stored fragments in Columns, PrimaryKeyColumns, ForeignKeys and UniqueKeys with strings
 * built from Enclose and the builder's own type mappings. A derived fixture for another database
 * can override the factories and Enclose and rerun the same checks. Data types are resolved
 * through DMToDBTypeMappings, whose ToType is the text that appears in the SQL. Other tests cover
 * GetForeignKeyScript, the "TableName must be set first" checks, and ClearLists.
 */
using System;
using System.Collections.Generic;
using Firestarter.DB.Schema.BO;
using Firestarter.DB.Schema.Logic;
using Firestarter.Test.Base;
using Habanero.Base;
using Habanero.Base.Exceptions;
using Habanero.Testability;
using NUnit.Framework;
using RandomValueGen=Habanero.Testability.RandomValueGen;

namespace Firestarter.DB.Schema.Test.Logic
{
    /// <summary>
    /// Provides tests for the CreateTableSqlBuilder class
    /// </summary>
    [TestFixture]
    public class TestCreateTableSqlBuilder : TestBase
    {
        /// <summary>
        /// You should create a subclass for each database type that must override this method.
        /// </summary>
        /// <returns>Returns a new instance of an ICreateTableSqlBuilder() created with a random table name.</returns>
        protected CreateTableSqlBuilder CreateBuilder()
        {
            // Uses a fresh random table name so that no test depends on a fixed name; tests that
            // check the table name call the overload below directly.
            return CreateBuilder(GetRandomString());
        }

        /// <summary>
        /// Thin wrapper so every test draws names from the same Habanero random string generator.
        /// </summary>
        private static string GetRandomString()
        {
            return RandomValueGen.GetRandomString();
        }

        /// <summary>
        /// You should create a subclass for each database type that must override this method.
        /// </summary>
        /// <param name="tableName">Name of table to use.</param>
        /// <returns>Returns a new instance of an CreateTableSqlBuilder() for the given table name.</returns>
        protected virtual CreateTableSqlBuilder CreateBuilder(string tableName)
        {
            // The default fixture always gets the MySQL-derived stub, so the backtick quoting and
            // the AUTO_INCREMENT text expected below follow that dialect.
            return new CreateTableSqlBuilder_Stub(tableName);
        }

        /// <summary>
        /// Every expected identifier is built through this method, so a subclass for a database
        /// with other quoting rules only needs to override it for most assertions to stay valid.
        /// With the default, a name abc becomes `abc`.
        /// </summary>
        protected virtual string Enclose(string name)
        {
            return "`" + name + "`";
        }

        /// <summary>
        /// Used by the tests that check defaults and the guards against a missing table name; the
        /// builder made here has no TableName.
        /// </summary>
        protected virtual CreateTableSqlBuilder CreateBuilderNoTableName()
        {
            return new CreateTableSqlBuilder_Stub();
        }

        /// <summary>
        /// Checks only that the constructor keeps the given table name unchanged in TableName.
        /// </summary>
        [Test]
        public void Test_ConstructSqlBuilderCreateTable()
        {
            //---------------Set up test pack-------------------
            //---------------Execute Test ----------------------
            string randomTable = GetRandomString();
            // A random name is used, so the assertion shows the value is stored as given and is
            // not a fixed default.
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            //---------------Test Result -----------------------
            Assert.AreEqual(randomTable, builder.TableName);
        }

        /// <summary>
        /// Tests the AddColumn method to ensure that columns to the create sql statement are correctly added
        /// when specifying a varchar
        /// </summary>
        [Test]
        public virtual void Test_AddColumn_WithLength()
        {
            // Each AddColumn test creates its own builder, so Columns starts empty and the new
            // column is always at index 0.
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            string varchar = "VARCHAR";

            // VARCHAR must be a FromType in the mapping list; the matching ToType is the type name
            // the builder is expected to write, so the expectation follows whatever the mapping
            // holds.
            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == varchar);
            Assert.IsNotNull(mapping);

            // The arguments, in order, are column name, type, data length, an unused null here,
            // the nullable flag and the auto-increment flag. Passing true for nullable is what
            // gives the trailing NULL below.
            builder.AddColumn(randomName, varchar, 50, null, true, false);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.Columns.Count);
            // For a column named abc this expects "`abc` <ToType>(50) NULL": enclosed name, mapped
            // type, length in parentheses, then nullability, each separated by a single space.
            string expectSubstring = String.Format("{0} {1}({2}) NULL", Enclose(randomName), mapping.ToType, 50);
            // Columns holds each column clause as its own string, so the test compares the whole
            // fragment for exact equality and not as a substring.
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Tests the AddColumn method to ensure that columns to the create sql statement are correctly added
        /// when specifying a varchar
        /// </summary>
        [Test]
        public virtual void Test_AddColumn_WithLengthEQZero_ShouldSetDefaultLength()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            string varchar = "VARCHAR";
            // The length the builder is expected to use for a length-typed column when it is given
            // zero.
            int defaultDataLength = 50;

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == varchar);
            Assert.IsNotNull(mapping);

            // Passing 0 as the length must not produce VARCHAR(0); the expected string below shows
            // that zero is replaced with the default of 50.
            builder.AddColumn(randomName, varchar, 0, null, true, false);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.Columns.Count);
            // Same format as the explicit-length test, so a column added with length 0 comes out
            // the same as one added with length 50.
            string expectSubstring = String.Format("{0} {1}({2}) NULL", Enclose(randomName), mapping.ToType, defaultDataLength);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Covers the path where the given type is neither a known FromType nor usable as is, so
        /// AddColumn must reject it and not emit bad SQL.
        /// </summary>
        [Test]
        public void Test_AddColumn_WithInvalidDataType_ShouldThrowException()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            // A random string stands in for the type name; the next assertion confirms it matches
            // no FromType, so the test cannot pass by chance.
            string dataType = GetRandomString();

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == dataType);
            // Guards the premise of the test: if a random string ever equalled a mapped FromType,
            // the test would fail here and not at the exception check.
            Assert.IsNull(mapping);
            
            //---------------Execute Test ----------------------
            try
            {
                builder.AddColumn(randomName, dataType, 50, null, true, false);
                
                // Assert.Fail throws an NUnit assertion exception, not a UserException, so it
                // escapes the catch below and fails the test if AddColumn did not throw.
                Assert.Fail("Expected to throw an UserException");
            }
                //---------------Test Result -----------------------
            catch (UserException ex)
            {
                // The message must name the data type, the column and the table, which lets a user
                // find the faulty column definition in a larger model.
                StringAssert.Contains("The data type '" + dataType + "' for column '" + randomName + "' on table '" + randomTable + "' is not a valid database data type.", ex.Message);
            }
        }
        
        /// <summary>
        /// Tests the AddColumn method to ensure that columns to the create sql statement are correctly added
        /// when specifying a varchar
        /// </summary>
        [Test]
        public virtual void Test_AddColumn_ShouldSetCorrectDatatype()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            string dataType = "VARCHAR";

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == dataType);
            // Same premise as the earlier VARCHAR tests: the mapping must exist before its ToType
            // can be used in the expected text.
            Assert.IsNotNull(mapping);

            builder.AddColumn(randomName, dataType, 50, null, true, false);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.Columns.Count);
            string expectSubstring = String.Format("{0} {1}({2}) NULL", Enclose(randomName), mapping.ToType, 50);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }


        /// <summary>
        /// Tests the AddColumn method to ensure that columns to the create sql statement are correctly added
        /// when specifying a varchar - when this actually matches the ToType
        /// </summary>
        [Test]
        public virtual void Test_AddColumn_WhenHasCorrectDatatype_ShouldNotThrowException()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            // INT is chosen because it is a database-side type name, that is a ToType, but not a
            // FromType.
            string dataType = "INT";

            // The case-insensitive search confirms that INT has no FromType mapping in any casing,
            // so success below cannot come from the normal mapping path.
            TypeMapping mappingwithFromType = builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType.ToUpper() == dataType.ToUpper());
            Assert.IsNull(mappingwithFromType);
            List<TypeMapping> mappingwithToType = builder.DMToDBTypeMappings().FindAll(mappingInner => mappingInner.ToType.ToUpper() == dataType.ToUpper());
            // At least one mapping must produce INT as its ToType; the builder is expected to
            // accept a type that is already a valid ToType instead of throwing the invalid type
            // error.
            Assert.Greater(mappingwithToType.Count, 0);
            
            //---------------Execute Test ----------------------
            builder.AddColumn(randomName, dataType, 50, null, true, false);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.Columns.Count);
            // The type is written as given and without a length, even though 50 was passed, so a
            // type that is accepted directly is treated as one without a data length.
            string expectSubstring = String.Format("{0} {1} NULL", Enclose(randomName), dataType);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Tests the AddColumn method to ensure that columns to the create sql statement are correctly added
        /// when specifying a varchar
        /// </summary>
        [Test]
        public virtual void Test_AddColumn_WithDataTypeThatHasDataLength_ShouldIncludeDataLengthInSql()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            string varchar = "VARCHAR";

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == varchar);
            Assert.IsNotNull(mapping);
            // IsDataLengthDataType decides whether the length is written; for VARCHAR it must be
            // true, which is why "(50)" appears in the expected clause.
            Assert.IsTrue(builder.IsDataLengthDataType(varchar));

            builder.AddColumn(randomName, varchar, 50, null, true, false);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.Columns.Count);
            string expectSubstring = String.Format("{0} {1}({2}) NULL", Enclose(randomName), mapping.ToType, 50);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Tests the AddColumn method to ensure that columns to the create sql statement are correctly added
        /// when specifying a varchar
        /// </summary>
        [Test]
        public virtual void TestAddColumn_WithDataTypeThatHasNoDataLength_ShouldNotIncludeDataLengthInSql()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            // DATETIME is the contrasting case: a mapped type that takes no length.
            string dateTime = "DATETIME";

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == dateTime);
            Assert.IsNotNull(mapping);
            // Confirms the builder reports DATETIME as not length-bearing before checking that the
            // length is dropped.
            Assert.IsFalse(builder.IsDataLengthDataType(dateTime));

            // A length of 50 is passed on purpose; the expected text shows it is ignored for a
            // type that takes no length and is not an error.
            builder.AddColumn(randomName, dateTime, 50, null, true, false);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.Columns.Count);
            // Expects "`name` <ToType> NULL" with no parentheses, the same shape as a column added
            // with a null length.
            string expectSubstring = String.Format("{0} {1} NULL", Enclose(randomName), mapping.ToType);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        [Test]
        public virtual void Test_AddColumn_UniqueIdentifier_ShouldSetCorrectDatatypeWithDataLength()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            // UNIQUEIDENTIFIER is mapped to a type that needs a fixed length whatever the caller
            // passes.
            string uniqueIdentifier = "UNIQUEIDENTIFIER";

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == uniqueIdentifier);
            Assert.IsNotNull(mapping);

            // The caller asks for 50, but the expected clause below shows 38, so for this type the
            // builder overrides the supplied length.
            builder.AddColumn(randomName, uniqueIdentifier, 50, null, true, false);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.Columns.Count);
            string expectSubstring = String.Format("{0} {1}({2}) NULL", Enclose(randomName), mapping.ToType, 38);
            // With a column abc this expects "`abc` <ToType>(38) NULL"; a change to the override
            // would show here as a mismatch in the number.
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Tests the AddColumn method where the data length is not given
        /// </summary>
        [Test]
        public void Test_AddColumn_WithoutLength()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            string dateTime = "DATETIME";

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == dateTime);
            Assert.IsNotNull(mapping);

            // A null length is allowed; for DATETIME it gives the same clause as passing a number,
            // because the type takes no length anyway.
            builder.AddColumn(randomName, dateTime, null, null, true, false);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.Columns.Count);
            string expectSubstring = String.Format("{0} {1} NULL", Enclose(randomName), mapping.ToType);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Tests the AddColumn method that two columns can be added
        /// </summary>
        [Test]
        public virtual void Test_AddTwoColumn()
        {
            // Checks that a second AddColumn appends to Columns and keeps insertion order, with
            // each clause built from its own mapping.
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();

            // The first column is added before the mappings are looked up; the lookups below read
            // the mapping list and do not change the builder's state.
            builder.AddColumn(randomName, "VARCHAR", 50, null, true, false);
            Assert.AreEqual(1, builder.Columns.Count);

            string varchar = "VARCHAR";
            TypeMapping mapping = builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == varchar);
            Assert.IsNotNull(mapping);

            string char1 = "CHAR";
            TypeMapping mapping2 = builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == char1);
            Assert.IsNotNull(mapping2);

            // Appending "_2" keeps the second name distinct from the first, so the two expected
            // clauses cannot be confused.
            string randomName2 = randomName + "_2";

            // CHAR also takes a length here, so both clauses expect "(50)" even though they map to
            // different ToType values.
            builder.AddColumn(randomName2, char1, 50, null, true, false);
            Assert.AreEqual(2, builder.Columns.Count);

            string exp1 = String.Format("{0} {1}({2}) NULL", Enclose(randomName), mapping.ToType, 50);
            string exp2 = String.Format("{0} {1}({2}) NULL", Enclose(randomName2), mapping2.ToType, 50);

            // Order matters: index 0 must be the first column added, which the final CREATE
            // statement would rely on for column order.
            Assert.AreEqual(exp1, builder.Columns[0]);
            Assert.AreEqual(exp2, builder.Columns[1]);
        }

        /// <summary>
        /// Tests the AddColumn method has no nullable and non auto_increment
        /// </summary>
        [Test]
        public virtual void Test_AddColumn_NotNullable_NotAutoIncrement()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            // INTEGER is used for the nullability and auto-increment matrix; the four tests below
            // cover each combination of the two flags.
            string number = "INTEGER";

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == number);
            Assert.IsNotNull(mapping);

            // Nullable false and auto-increment false: the clause must end in NOT NULL with
            // nothing after it.
            builder.AddColumn(randomName, number, null, null, false, false);

            // No length is written, since the length argument is null; only nullability follows
            // the type.
            string expectSubstring = String.Format("{0} {1} NOT NULL", Enclose(randomName), mapping.ToType);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Tests the AddColumn method has no nullable and auto_increment
        /// </summary>
        [Test]
        public virtual void Test_AddColumn_NotNullable_AutoIncrement()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            string number = "INTEGER";

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == number);
            Assert.IsNotNull(mapping);

            // Nullable false with auto-increment true: AUTO_INCREMENT is appended after the
            // nullability keyword, not before it.
            builder.AddColumn(randomName, number, null, null, false, true);

            // For a column id this expects "`id` <ToType> NOT NULL AUTO_INCREMENT".
            string expectSubstring = String.Format("{0} {1} NOT NULL AUTO_INCREMENT", Enclose(randomName), mapping.ToType);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Tests the AddColumn method has nullable and non auto_increment
        /// </summary>
        [Test]
        public virtual void Test_AddColumn_Nullable_NotAutoIncrement()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            string number = "INTEGER";

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == number);
            Assert.IsNotNull(mapping);

            // Nullable true with no auto-increment yields the plain NULL suffix, the same as the
            // length tests above.
            builder.AddColumn(randomName, number, null, null, true, false);

            string expectSubstring = String.Format("{0} {1} NULL", Enclose(randomName), mapping.ToType);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Tests the AddColumn method has nullable and auto_increment
        /// </summary>
        [Test]
        public virtual void Test_AddColumn_Nullable_AutoIncrement()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            string number = "INTEGER";

            TypeMapping mapping =
                builder.DMToDBTypeMappings().Find(mappingInner => mappingInner.FromType == number);
            Assert.IsNotNull(mapping);

            // Both flags set: the builder does not reject a nullable auto-increment column and
            // writes both keywords.
            builder.AddColumn(randomName, number, null, null, true, true);

            // Expected order is NULL then AUTO_INCREMENT, matching the NOT NULL case.
            string expectSubstring = String.Format("{0} {1} NULL AUTO_INCREMENT", Enclose(randomName), mapping.ToType);
            Assert.AreEqual(expectSubstring, builder.Columns[0]);
        }

        /// <summary>
        /// Tests the AddPrimaryKeyColumn to ensure the primary key is added
        /// </summary>
        [Test]
        public void Test_AddPrimaryKeyColumn()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();

            // Primary key columns are kept in a list separate from Columns, so adding one does not
            // need a matching AddColumn call.
            builder.AddPrimaryKeyColumn(randomName);

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.PrimaryKeyColumns.Count);
            // The stored entry is just the enclosed name, ready to be joined into a key list; no
            // type or other text is attached.
            string expectSubstring = Enclose(randomName);
            Assert.AreEqual(expectSubstring, builder.PrimaryKeyColumns[0]);
        }

        /// <summary>
        /// Tests the AddPrimaryKeyColumn method that two columns can be added
        /// </summary>
        [Test]
        public void Test_AddTwoPrimaryKeyColumns()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();

            // Each AddPrimaryKeyColumn call appends, which is how a composite key is built.
            builder.AddPrimaryKeyColumn(randomName);
            Assert.AreEqual(1, builder.PrimaryKeyColumns.Count);

            string randomName2 = randomName + "_2";
            builder.AddPrimaryKeyColumn(randomName2);
            // Two entries means the second call did not replace the first.
            Assert.AreEqual(2, builder.PrimaryKeyColumns.Count);

            string expectedSubString = Enclose(randomName);
            Assert.AreEqual(expectedSubString, builder.PrimaryKeyColumns[0]);

            expectedSubString = Enclose(randomName2);
            // Insertion order is kept, which fixes the order of the columns in the composite key.
            Assert.AreEqual(expectedSubString, builder.PrimaryKeyColumns[1]);
        }

        /// <summary>
        /// Tests the AddForeignKey
        /// </summary>
        [Test]
        public virtual void Test_AddForeignKey_ShouldCreateFKConstraint()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string sourceTable = GetRandomString();
            string fkConstraintName = GetRandomString();
            // The builder is expected to split the comma-separated input "field1FK, field2FK" and
            // enclose each name on its own, giving "`field1FK`, `field2FK`".
            string sourceFieldList = Enclose("field1FK") + ", " + Enclose("field2FK");
            string targetFieldList = Enclose("field1") + ", " + Enclose("field2");

            // Arguments are constraint name, local field list, referenced table and referenced
            // field list; both field lists are plain comma-separated strings.
            builder.AddForeignKey(fkConstraintName, "field1FK, field2FK", sourceTable, "field1, field2");

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.ForeignKeys.Count);
            string tableNameSql = Enclose(fkConstraintName);
            // The constraint name is used twice in the format: once after CONSTRAINT and again
            // after FOREIGN KEY, with the referenced table also enclosed.
            string expectSubstring = string.Format("CONSTRAINT {0} FOREIGN KEY {0} ({1}) REFERENCES {2} ({3})", tableNameSql, sourceFieldList, Enclose(sourceTable), targetFieldList);
            // ForeignKeys stores each constraint as a fragment without ADD or ALTER TABLE; those
            // are added later by GetForeignKeyScript.
            Assert.AreEqual(expectSubstring, builder.ForeignKeys[0]);
        }

        /// <summary>
        /// Tests the AddForeignKey method to see if two foreign keys can be created
        /// </summary>
        [Test]
        public virtual void Test_AddTwoForeignKeys()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string sourceTable = GetRandomString();
            string fkConstraintName = GetRandomString();

            builder.AddForeignKey(fkConstraintName, "field1FK, field2FK", sourceTable, "field1, field2");

            Assert.AreEqual(1, builder.ForeignKeys.Count);

            // Appending 1 changes each value, so "field1FK, field2FK" + 1 becomes "field1FK,
            // field2FK1"; only the count is asserted, which shows a second key is kept next to the
            // first.
            builder.AddForeignKey(fkConstraintName + 1, "field1FK, field2FK" + 1, sourceTable + 1, "field1, field2" + 1);

            //---------------Test Result -----------------------
            Assert.AreEqual(2, builder.ForeignKeys.Count);
        }

        /// <summary>
        /// Checks the fragment for a single-field unique constraint.
        /// </summary>
        [Test]
        public virtual void Test_AddUniqueKey_Simple()
        {
            // -------------Setup ------------------
            string statementTableName = GetRandomString();
            string fieldName = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(statementTableName);

            // -------------Test ----------------------
            builder.AddUniqueKey("uniqueKeyname", fieldName);

            // -------------Assert -----------------------
            Assert.AreEqual(1, builder.UniqueKeys.Count);
            // For field f this expects "CONSTRAINT `uniqueKeyname` UNIQUE (`f`)".
            string expectSubstring = string.Format("CONSTRAINT {0} UNIQUE ({1})",
                                                   Enclose("uniqueKeyname"),
                                                   Enclose(fieldName));
            Assert.AreEqual(expectSubstring, builder.UniqueKeys[0]);
        }

        /// <summary>
        /// Tests the GetForeignKeySQL to ensure it returns the correct sql when only one item exists in the ForeignKeys collection
        /// </summary>
        [Test]
        public virtual void Test_GetForeignKeysSQL_OneFK_ShouldReturnCorrectSQL()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string sourceTable = GetRandomString();
            string fkConstraintName = GetRandomString();
            string sourceFieldList = Enclose("field1FK") + ", " + Enclose("field2FK");
            string targetFieldList = Enclose("field1") + ", " + Enclose("field2");

            // The same key as in the AddForeignKey test, so the fragment checked there is what
            // gets wrapped into the script here.
            builder.AddForeignKey(fkConstraintName, "field1FK, field2FK", sourceTable, "field1, field2");

            //---------------Execute Test ----------------------
            string FKSQL = builder.GetForeignKeyScript();

            //---------------Test Result -----------------------
            Assert.AreEqual(1, builder.ForeignKeys.Count);
            // The script must start with the builder's table name in backticks followed by a
            // space.
            string expectSubstringPart1 = String.Format("ALTER TABLE `{0}` ", randomTable);
            // Each fragment is prefixed with ADD; with a single key the clause is followed by a
            // trailing space, which the EndsWith check below needs.
            string expectSubstringPart2 = String.Format("ADD CONSTRAINT {0} FOREIGN KEY {0} ({1}) REFERENCES {2} ({3}) ", Enclose(fkConstraintName), sourceFieldList, Enclose(sourceTable), targetFieldList);

            // StartsWith and EndsWith together show that a single key adds nothing before the
            // ALTER TABLE part or after the one ADD clause.
            Assert.IsTrue(FKSQL.StartsWith(expectSubstringPart1), FKSQL + " should start with " + expectSubstringPart1);
            StringAssert.Contains(expectSubstringPart2, FKSQL);
            Assert.IsTrue(FKSQL.EndsWith(expectSubstringPart2), FKSQL + " should end with " + expectSubstringPart2);
        }

        /// <summary>
        /// Tests the GetForeignKeysSQL to ensure it returns the correct sql when two items exist in the ForeignKeys collection
        /// </summary>
        [Test]
        public virtual void Test_GetForeignKeysSQL_TwoFK_ShouldReturnCorrectSQL()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string sourceTable = GetRandomString();
            string fkConstraintName = GetRandomString();
            string sourceFieldList = Enclose("field1FK") + ", " + Enclose("field2FK");
            string targetFieldList = Enclose("field1") + ", " + Enclose("field2");
            builder.AddForeignKey(fkConstraintName, "field1FK, field2FK", sourceTable, "field1, field2");

            string sourceTable2 = GetRandomString();
            string fkConstraintName2 = GetRandomString();
            string sourceField3 = Enclose("field3FK");
            string targetField3 = Enclose("field3");
            // A single field on each side gives a simpler second clause, so the two clauses are
            // easy to tell apart in the script.
            builder.AddForeignKey(fkConstraintName2, "field3FK", sourceTable2, "field3");

            Assert.AreEqual(2, builder.ForeignKeys.Count);
            //---------------Execute Test ----------------------
            string FKSQL = builder.GetForeignKeyScript();

            //---------------Test Result -----------------------
            Assert.AreEqual(2, builder.ForeignKeys.Count);
            string exptectedSubStringPart1 = String.Format("ALTER TABLE `{0}` ", randomTable);
            // The first clause is expected without a trailing space, because the separator goes
            // before the following clause instead.
            string exptectedSubStringPart2 = String.Format("ADD CONSTRAINT {0} FOREIGN KEY {0} ({1}) REFERENCES {2} ({3})",
                                                           Enclose(fkConstraintName), sourceFieldList, Enclose(sourceTable), targetFieldList);
            // Traced through, the script reads "ALTER TABLE `t` ADD CONSTRAINT ... (`field1`,
            // `field2`), ADD CONSTRAINT ... (`field3`) ": later clauses are joined with ", " and
            // only the last ends with a space.
            string exptectedSubStringPart3 = String.Format(", ADD CONSTRAINT {0} FOREIGN KEY {0} ({1}) REFERENCES {2} ({3}) ",
                                                           Enclose(fkConstraintName2), sourceField3, Enclose(sourceTable2), targetField3);
            Assert.IsTrue(FKSQL.StartsWith(exptectedSubStringPart1), FKSQL + " should start with " + exptectedSubStringPart1);
            StringAssert.Contains(exptectedSubStringPart2, FKSQL);
            StringAssert.Contains(exptectedSubStringPart3, FKSQL);
            // Ending with the second clause shows fragments are written in the order they were
            // added.
            Assert.IsTrue(FKSQL.EndsWith(exptectedSubStringPart3), FKSQL + " should end with " + exptectedSubStringPart3);
        }

        /// <summary>
        /// Tests the GetForeignKeySQL method to ensure it returns an empty string when no items exist in the ForeignKeys collection
        /// </summary>
        [Test]
        public virtual void Test_GetForeignKeysSQL_WithNoFK_ShouldReturnEmptyString()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);

            // A fresh builder has no foreign keys, which is the precondition for the empty-script
            // case.
            Assert.AreEqual(0, builder.ForeignKeys.Count);
            //---------------Execute Test ----------------------
            string FKSQL = builder.GetForeignKeyScript();

            //---------------Test Result -----------------------
            Assert.AreEqual(0, builder.ForeignKeys.Count);
            // With no keys the result is an empty string and not a bare ALTER TABLE, so callers
            // can skip running it.
            Assert.AreEqual("", FKSQL);
        }

        /// <summary>
        /// The parameterless constructor must still create every collection and the mapping
        /// sources, so later calls do not hit null lists.
        /// </summary>
        [Test]
        public void Constructor_WithNoTableName_ShouldSetupDefaults()
        {
            //---------------Execute Test ----------------------
            CreateTableSqlBuilder builder = CreateBuilderNoTableName();

            //---------------Test Result -----------------------
            Assert.IsNullOrEmpty(builder.TableName);
            Assert.IsNotNull(builder.Columns);
            Assert.IsNotNull(builder.ForeignKeys);
            Assert.IsNotNull(builder.PrimaryKeyColumns);
            Assert.IsNotNull(builder.UniqueKeys);
            Assert.IsNotNull(builder.DMToDBTypeMappings());
            // DbDataTypeMapping is checked as well as DMToDBTypeMappings, so both type lookups are
            // set up by construction.
            Assert.IsNotNull(builder.DbDataTypeMapping);
        }

        [Test]
        public void GetForeignKeyScript_WhenTableNameNotSet_ShouldThrowException()
        {
            //---------------Set up test pack-------------------
            CreateTableSqlBuilder builder = CreateBuilderNoTableName();
            // Confirms the precondition that no table name is set before calling the method under
            // test.
            Assert.IsNullOrEmpty(builder.TableName);
            //---------------Execute Test ----------------------
            try
            {

                // The script names the table, so it cannot be built without one; a UserException
                // is expected instead of SQL with an empty table name.
                builder.GetForeignKeyScript();

                Assert.Fail("Expected to throw an UserException");
            }
                //---------------Test Result -----------------------
            catch (UserException ex)
            {
                // Only part of the message is matched, so more text may follow.
                StringAssert.Contains("The TableName must be set first", ex.Message);
            }
        }

        [Test]
        public void AddColumn_WhenTableNameNotSet_ShouldThrowException()
        {
            //---------------Set up test pack-------------------
            CreateTableSqlBuilder builder = CreateBuilderNoTableName();
            Assert.IsNullOrEmpty(builder.TableName);
            //---------------Execute Test ----------------------
            try
            {
                // The column name and the type are random, so the type is almost surely not valid;
                // the expected message is still about the table name.
                string varchar = RandomValueGen.GetRandomString();
                string varchar1 = RandomValueGen.GetRandomString();
                // As the type is not valid, getting the table-name message shows AddColumn checks
                // TableName before it looks at the data type.
                builder.AddColumn(varchar, varchar1, null, null, true, false);

                Assert.Fail("Expected to throw an UserException");
            }
                //---------------Test Result -----------------------
            catch (UserException ex)
            {
                StringAssert.Contains("The TableName must be set first", ex.Message);
            }
        }

        [Test]
        public void GetSql_WhenTableNameNotSet_ShouldThrowException()
        {
            //---------------Set up test pack-------------------
            CreateTableSqlBuilder builder = CreateBuilderNoTableName();
            Assert.IsNullOrEmpty(builder.TableName);
            //---------------Execute Test ----------------------
            try
            {
                // GetSql makes the same table-name check as GetForeignKeyScript and AddColumn.
                builder.GetSql();

                Assert.Fail("Expected to throw an UserException");
            }
                //---------------Test Result -----------------------
            catch (UserException ex)
            {
                StringAssert.Contains("The TableName must be set first", ex.Message);
            }
        }

        /// <summary>
        /// ClearLists must empty all four collections at once; each one is filled with a single
        /// entry first so a skipped list would show.
        /// </summary>
        [Test]
        public void ClearLists_ShouldClearAllLists()
        {
            string randomTable = GetRandomString();
            CreateTableSqlBuilder builder = CreateBuilder(randomTable);
            string randomName = GetRandomString();
            // The column and primary key share a name, the way a key column is normally added.
            builder.AddColumn(randomName, "VARCHAR", 10, null, true, false);
            builder.AddPrimaryKeyColumn(randomName);
            builder.AddUniqueKey(RandomValueGen.GetRandomString(7), RandomValueGen.GetRandomString(6));
            // Random seven-character values are enough here, since only the count in ForeignKeys
            // is checked and not the SQL text.
            builder.AddForeignKey(RandomValueGen.GetRandomString(7), RandomValueGen.GetRandomString(7),
                                RandomValueGen.GetRandomString(7), RandomValueGen.GetRandomString(7));
            Assert.AreEqual(1, builder.ForeignKeys.Count);
            Assert.AreEqual(1, builder.UniqueKeys.Count);
            Assert.AreEqual(1, builder.Columns.Count);
            Assert.AreEqual(1, builder.PrimaryKeyColumns.Count);

            //---------------Test Result -----------------------
            builder.ClearLists();
            Assert.AreEqual(0, builder.ForeignKeys.Count);
            Assert.AreEqual(0, builder.UniqueKeys.Count);
            Assert.AreEqual(0, builder.Columns.Count);
            // All four counts must be zero; one list left unchanged would carry stale clauses into
            // the next generated statement.
            Assert.AreEqual(0, builder.PrimaryKeyColumns.Count);
        }

        /// <summary>
        /// Provides a simple stub implementation of a CreateTable sql builder, 
        /// which does not override the SQL functionality.
        /// </summary>
        public class CreateTableSqlBuilder_Stub : CreateTableSqlBuilder_MySql
        {
            /// <summary>
            /// Constructor to initialise a new stub builder object
            /// </summary>
            /// <param name="tableName">Name of table to use.</param>
            public CreateTableSqlBuilder_Stub(string tableName): base(tableName)
            {
            }

            /// <summary>
            /// Parameterless constructor used by CreateBuilderNoTableName to get a builder with
            /// TableName unset.
            /// </summary>
            public CreateTableSqlBuilder_Stub() : base()
            {
            }
        }
    }
}
