/*
 * NUnit extension assertion that a schema row describes a view: it reads the row's TABLE_TYPE cell
 * and compares it, upper-cased, with "VIEW", so "view" or "View" also pass.
 */
using System;
using System.Data;
using Firestarter.DB.Schema.Logic;
using NUnit.Framework;

namespace Firestarter.DB.Schema.Test.Logic
{
    public static class DataTableAssertExtensions
    {
        public static void AssertIsView(this DataRow tableInfoDataRow)
        {
            Assert.AreEqual("VIEW", GetTableType(tableInfoDataRow).ToUpper());
        }

        private static string GetTableType(DataRow tableInfoDataRow)
        {
            return (string) DBUtilities.ConvertDBNullToNull(tableInfoDataRow[DBSchemaTemplate.TABLE_TYPE]);
        }
    }
}
