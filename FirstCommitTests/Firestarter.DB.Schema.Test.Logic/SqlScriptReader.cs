/*
 * Splits a SQL script, read from a named file or from any stream, into batches that are appended
 * to SqlStatements. A line whose trimmed text is exactly "GO" ends a batch, and every other line
 * is kept with a line ending.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Habanero.Base.Exceptions;

namespace Firestarter.DB.Schema.Test.Logic
{
    public class SqlScriptReader
    {
        public string SqlScriptFileName { get; private set; }
        /// <summary>
        /// This list is only ever appended to, so loading a second script adds its batches after
        /// those already held.
        /// </summary>
        public IList<string> SqlStatements { get; private set; }
        public SqlScriptReader()
        {
            this.SqlStatements = new List<string>();
        }

        public virtual void LoadScript(string sqlSctiptFileName)
        {
            this.SqlScriptFileName = sqlSctiptFileName;
            if (string.IsNullOrEmpty(SqlScriptFileName))
                throw new HabaneroDeveloperException("No SQL Script file name was supplied in the consrtuctor");
            using (var fileReader = new FileStream(SqlScriptFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                LoadScript(fileReader);
            }
        }

        public virtual void LoadScript(Stream stream)
        {
            using (StreamReader rdr = new StreamReader(stream))
            {
                StringBuilder strBuilder = new StringBuilder("");
                string line;
                while ((line = rdr.ReadLine()) != null)
                {
                    // The match is case-sensitive, so a line of "go" or "GO;" stays in the batch
                    // as ordinary text.
                    if (line.Trim() == "GO")
                    {
                        TryAddSqlStatment(strBuilder);
                        strBuilder = new StringBuilder("");
                    }
                    else
                    {
                        strBuilder.AppendLine(line);
                    }
                }
                // Flushes the last batch, which has no closing "GO". For "A", "GO", "GO", the
                // first GO stores "A" plus a newline, and the empty batches after it are skipped.
                TryAddSqlStatment(strBuilder);
            }
        }

        private void TryAddSqlStatment(StringBuilder sb)
        {
            // A batch of only blank lines still holds line endings, so it is not empty and is
            // added.
            if (sb.ToString().Length > 0)
            {
                this.SqlStatements.Add(sb.ToString());
            }
        }
    }
}
