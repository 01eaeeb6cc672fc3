using System;
using System.Data.SqlClient;
using System.Reflection;
using System.Data;

namespace Sql2005.Framework.Library
{
    /// <summary>
    /// The property helper class makes reflection based assignment of field values
    /// and other SQL-parameter consumption sort of operations
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Reflection based object value setting using a sql data reader
        /// T must have a default constructor for this to work
        /// </summary>
        public static T SetValue<T>(SqlDataReader reader, PropertyInfo[] pi) where T : new()
        {
            T returnValue = new T();
            foreach (PropertyInfo p in pi)
            {
                // Indexing the reader by name throws IndexOutOfRangeException when no column
                // matches a property, so every property in pi needs a same-named column; DBNull
                // values are skipped and leave the property at its default.
                if (!Object.Equals(reader[p.Name], null) &&
                    !Object.Equals(reader[p.Name], DBNull.Value))
                    p.SetValue(returnValue, reader[p.Name], null);
            }
            return returnValue;
        }

        /// <summary>
        /// Way cooler reflection based parameter based value collection and conversion
        /// </summary>
        public static SqlParameter[] GetValue(object parameter)
        {
            // Property arrays are cached per runtime type, so repeated calls for one type reflect
            // only once.
            var pi = StaticCache<Type, PropertyInfo[]>
                .Get(parameter.GetType(), p => p.GetProperties());
            SqlParameter[] returnValue = new SqlParameter[pi.Length];
            for (int i = 0; i < pi.Length; i++)
            {
                // Parameter names are "@" plus the property name, e.g. property Id becomes @Id, so
                // the SQL text must use those names.
                returnValue[i] = new SqlParameter("@" + pi[i].Name, GetSqlDbType(pi[i].PropertyType.ToString()));
                returnValue[i].Value = pi[i].GetValue(parameter, null);
            }
            return returnValue;
        }

        /// <summary>
        /// Maps a type's full name to SqlDbType; any unlisted type, including nullable ones such as
        /// "System.Nullable`1[System.Int32]", falls back to VarChar.
        /// </summary>
        static SqlDbType GetSqlDbType(string type)
        {
            SqlDbType returnValue = SqlDbType.VarChar;
            switch (type)
            {
                case "System.Int64": returnValue = SqlDbType.BigInt;
                    break;
                case "System.Byte": returnValue = SqlDbType.TinyInt;
                    break;
                case "System.Boolean": returnValue = SqlDbType.Bit;
                    break;
                case "System.DateTime": returnValue = SqlDbType.DateTime;
                    break;
                case "System.Decimal": returnValue = SqlDbType.Decimal;
                    break;
                case "System.Byte[]": returnValue = SqlDbType.Image;
                    break;
                case "System.Int32": returnValue = SqlDbType.Int;
                    break;
                case "System.String": returnValue = SqlDbType.VarChar;
                    break;
                case "System.Guid": returnValue = SqlDbType.UniqueIdentifier;
                    break;
            }
            return returnValue;
        }
    }
}
