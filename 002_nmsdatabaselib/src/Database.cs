using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace nms_database_lib
{
    /// <summary>
    /// The data layer (MariaDB through MySqlConnector). Lists are never null, a single-row getter
    /// gives null when nothing matches, a mutator returns bool and catches its own exceptions, an
    /// insert leaves ID to the table, strings come back as "" and null strings are stored as "".
    /// New SQL takes values as parameters @p0, @p1...; a WHERE clause a caller builds runs as given.
    /// </summary>
    public static partial class Database
    {
        /// <summary>
        /// Connection string; by default the one named "omc" in the program's App.config.
        /// </summary>
        public static string ConnectionString { get; set; } = ReadConnectionString();

        private static string ReadConnectionString()
        {
            try
            {
                ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["omc"];
                return (setting == null) ? null : setting.ConnectionString;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region Helpers (also used by DatabaseRecords.cs)

        /// <summary>
        /// Opens a pooled connection; the caller disposes it.
        /// </summary>
        internal static MySqlConnection OpenConnection()
        {
            MySqlConnection conn = new MySqlConnection(ConnectionString);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// A command with args bound as @p0, @p1...; a null argument is bound as "".
        /// </summary>
        internal static MySqlCommand CreateCommand(MySqlConnection conn, string sql, object[] args)
        {
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, args[i] ?? "");
            }
            return cmd;
        }

        /// <summary>
        /// Runs a statement; the number of rows it touched, or -1 on error.
        /// </summary>
        internal static int ExecuteCount(string sql, params object[] args)
        {
            try
            {
                using (MySqlConnection conn = OpenConnection())
                using (MySqlCommand cmd = CreateCommand(conn, sql, args))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Runs a statement; true when it ran without error.
        /// </summary>
        internal static bool Execute(string sql, params object[] args)
        {
            return ExecuteCount(sql, args) >= 0;
        }

        /// <summary>
        /// Rows read by read; an empty list when none or on error.
        /// </summary>
        internal static List<T> Query<T>(Func<DbDataReader, T> read, string sql, params object[] args)
        {
            List<T> list = new List<T>();
            try
            {
                using (MySqlConnection conn = OpenConnection())
                using (MySqlCommand cmd = CreateCommand(conn, sql, args))
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                        list.Add(read(reader));
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// The first row read by read; null when none or on error.
        /// </summary>
        internal static T QueryFirst<T>(Func<DbDataReader, T> read, string sql, params object[] args) where T : class
        {
            List<T> list = Query(read, sql, args);
            return (list.Count > 0) ? list[0] : null;
        }

        /// <summary>
        /// select + " WHERE (" + where + ")", where being a clause the caller built (values quoted
        /// by doubling '). It runs as given, with backslashes taken literally as in standard SQL
        /// (NO_BACKSLASH_ESCAPES on this connection only), so a backslash in a keyword can neither
        /// break the clause nor end its string early. An empty list when none or on error.
        /// </summary>
        internal static List<T> QueryWhere<T>(Func<DbDataReader, T> read, string select, string where)
        {
            List<T> list = new List<T>();
            try
            {
                using (MySqlConnection conn = OpenConnection())
                {
                    using (MySqlCommand mode = new MySqlCommand(
                        "SET SESSION sql_mode = CONCAT(@@SESSION.sql_mode, ',NO_BACKSLASH_ESCAPES')", conn))
                    {
                        mode.ExecuteNonQuery();
                    }
                    try
                    {
                        using (MySqlCommand cmd = new MySqlCommand(select + " WHERE (" + where + ")", conn))
                        using (DbDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                                list.Add(read(reader));
                        }
                    }
                    finally
                    {
                        using (MySqlCommand mode = new MySqlCommand(
                            "SET SESSION sql_mode = REPLACE(@@SESSION.sql_mode, 'NO_BACKSLASH_ESCAPES', '')", conn))
                        {
                            mode.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// The first column of the first row as int; 0 when NULL, none or on error.
        /// </summary>
        internal static int ScalarInt(string sql, params object[] args)
        {
            try
            {
                using (MySqlConnection conn = OpenConnection())
                using (MySqlCommand cmd = CreateCommand(conn, sql, args))
                {
                    object value = cmd.ExecuteScalar();
                    return (value == null || value is DBNull) ? 0 : Convert.ToInt32(value);
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The whole result as a DataTable; an empty table on error.
        /// </summary>
        internal static DataTable QueryTable(string sql, params object[] args)
        {
            DataTable table = new DataTable();
            try
            {
                using (MySqlConnection conn = OpenConnection())
                using (MySqlCommand cmd = CreateCommand(conn, sql, args))
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    table.Load(reader);
                }
            }
            catch (Exception)
            {
            }
            return table;
        }

        /// <summary>
        /// Column text; "" for NULL.
        /// </summary>
        internal static string GetText(DbDataReader reader, int column)
        {
            return reader.IsDBNull(column) ? "" : Convert.ToString(reader.GetValue(column));
        }

        /// <summary>
        /// Column as int; 0 for NULL.
        /// </summary>
        internal static int GetInt(DbDataReader reader, int column)
        {
            return reader.IsDBNull(column) ? 0 : Convert.ToInt32(reader.GetValue(column));
        }

        /// <summary>
        /// A table name quoted with backticks (embedded backticks doubled).
        /// </summary>
        internal static string QuoteName(string tableName)
        {
            return "`" + (tableName ?? "").Replace("`", "``") + "`";
        }

        #endregion Helpers
    }
}
