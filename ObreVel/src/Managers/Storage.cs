/*
 * Extends the read-only section/field lookup with writing and saving. Each section is a DataTable
 * with a single row, and each field is a column of that row. Missing tables, rows and columns are
 * created on demand, and SaveToFile writes the whole DataSet as XML.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ObreVel.Managers
{
    /// <summary>
    /// Storage
    /// </summary>
    public class Storage: LanguageManager
    {
        /// <summary>
        /// Save data
        /// </summary>
        /// <param name="Section">Section name</param>
        /// <param name="Field">Filed name</param>
        /// <param name="Value">string value</param>
        public void SetNameField(string Section, string Field, string Value)
        {
            if (ds == null)
            {
                ds = new DataSet();
            }

            if (ds.Tables.IndexOf(Section) < 0)
            {
                ds.Tables.Add(Section);
            }

            if (ds.Tables[Section].Rows.Count < 1)
            {
                ds.Tables[Section].Rows.Add(ds.Tables[Section].NewRow());
            }

            // A column added without a type is a string column, so every stored value is text.
            if (ds.Tables[Section].Columns.IndexOf(Field) < 0)
            {
                ds.Tables[Section].Columns.Add(Field);
            }

            // Worked example: SetNameField("Window","Width","800") on an empty set creates table
            // Window with one row and a Width column holding "800". A second call with "900"
            // overwrites row 0.
            ds.Tables[Section].Rows[0][Field] = Value;
        }

        /// <summary>
        /// Save data into file
        /// </summary>
        /// <param name="fileName">file name</param>
        public void SaveToFile(string fileName)
        {
            ds.WriteXml(fileName);
        }
    }
}
