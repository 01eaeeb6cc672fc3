/*
 * Attribute that records a column name and a table name, plus optional Sort and Dir strings; it
 * holds them as plain read-write properties and does no checking or query building itself.
 */
using System;
using System.Data.SqlClient;

namespace Sql2005.Framework.Attributes
{
    #region Attributes
    public class SelectAttribute : System.Attribute
    {
        private string _column;

        public string Column
        {
            get { return _column; }
            set { _column = value; }
        }
        private string _table;

        public string Table
        {
            get { return _table; }
            set { _table = value; }
        }
        private string _sort;

        public string Sort
        {
            get { return _sort; }
            set { _sort = value; }
        }
        private string _dir;

        public string Dir
        {
            get { return _dir; }
            set { _dir = value; }
        }

        /// <summary>
        /// Leaves Sort and Dir null, so anything reading the attribute must handle their absence.
        /// </summary>
        public SelectAttribute(string column, string table)
        {
            Column = column;
            Table = table;
        }

        /// <summary>
        /// Stores all four values exactly as given; the direction string is not validated.
        /// </summary>
        public SelectAttribute(string column, string table, string sort, string dir)
        {
            Column = column;
            Table = table;
            Sort = sort;
            Dir = dir;
        }
    }
    #endregion
}
