using System;
using System.Windows;
using System.Data;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ObreVel.Managers
{
    /// <summary>
    /// Language manager
    /// </summary>
    public class LanguageManager
    {
        /// <summary>
        /// Loading language data from file
        /// </summary>
        /// <param name="fileName">file name</param>
        public void LoadFromFile(string fileName)
        {
            // DataSet.Clear drops rows but keeps tables and columns. A section seen in an earlier
            // file therefore still exists with no rows, and a lookup on it falls back to the
            // default.
            ds.Clear();
            ds.ReadXml(fileName);
        }

        /// <summary>
        /// Get language data from table
        /// </summary>
        /// <param name="Section">Section name</param>
        /// <param name="Field">Filed name</param>
        /// <param name="Default">Default value</param>
        /// <returns>string value</returns>
        public string GetNameField(string Section, string Field, string Default)
        {
            try
            {
                // Each section is a table and each field a column; only the first row holds
                // values.
                if (ds.Tables.IndexOf(Section) > -1 &&
                    ds.Tables[Section].Columns.IndexOf(Field) > -1)
                {
                    // A missing row, a DBNull cell or a non-string value throws here, and the
                    // catch turns every such failure into Default.
                    return (String)ds.Tables[Section].Rows[0][Field];
                }
                return Default;
            }
            catch
            {
                return Default;
            }
        }

        /// <summary>
        /// Protected so that Storage can write into the same DataSet that GetNameField reads.
        /// </summary>
        protected DataSet ds = new DataSet();
    }
}
