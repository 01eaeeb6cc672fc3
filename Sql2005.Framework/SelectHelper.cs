using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Reflection;
using Sql2005.Framework.Attributes;
using Sql2005.Framework.Library;

namespace Sql2005.Framework
{
    /// <summary>
    /// Counts and pages the selection that the [Select] attribute on T names, with the
    /// parameter object's properties as the SQL's @ parameters.
    /// </summary>
    public static class SelectHelper
    {
        /// <summary>
        /// The number of rows in the selection, as SQL Server's count(*) gives it: a boxed int.
        /// </summary>
        public static object GetCount<T>(PagerParam pager, object parameter)
        {
            SelectAttribute select = GetSelect<T>();
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = CreateCommand(connection, "select count(*) from " + select.Table, parameter))
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Rows Start+1 to Start+Limit of the selection in Sort Dir order; unsorted when Sort is null.
        /// </summary>
        public static List<T> Read<T>(PagerParam pager, object parameter) where T : new()
        {
            SelectAttribute select = GetSelect<T>();
            string order = select.Sort == null ? "(select 0)" : select.Sort + " " + select.Dir;
            string sql = "select * from (select row_number() over (order by " + order + ") as RowNumber, "
                + select.Column + " from " + select.Table
                + ") as Page where RowNumber between @PageFirst and @PageLast order by RowNumber";
            List<T> returnValue = new List<T>();
            using (SqlConnection connection = new SqlConnection(ConnectionString))
            using (SqlCommand command = CreateCommand(connection, sql, parameter))
            {
                command.Parameters.AddWithValue("@PageFirst", pager.Start + 1);
                command.Parameters.AddWithValue("@PageLast", pager.Start + pager.Limit);
                PropertyInfo[] pi = StaticCache<Type, PropertyInfo[]>.Get(typeof(T), t => t.GetProperties());
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        returnValue.Add(PropertyHelper.SetValue<T>(reader, pi));
                }
            }
            return returnValue;
        }

        static SelectAttribute GetSelect<T>()
        {
            return (SelectAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(SelectAttribute));
        }

        static string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["Sql2005"].ConnectionString; }
        }

        static SqlCommand CreateCommand(SqlConnection connection, string sql, object parameter)
        {
            connection.Open();
            SqlCommand command = new SqlCommand(sql, connection);
            command.Parameters.AddRange(PropertyHelper.GetValue(parameter));
            return command;
        }
    }
}
