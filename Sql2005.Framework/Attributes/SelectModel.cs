/*
 * Plain data holder pairing a column name with a table name, like SelectAttribute but with no sort
 * settings and no constructor.
 */
using System.Data.SqlClient;

namespace Sql2005.Framework.Attributes
{
    public class SelectModel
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
    }
}
