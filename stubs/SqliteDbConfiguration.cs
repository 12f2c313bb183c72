// Stand-in for SQL Server (see README): SQL Server can't be had here, so the Kasa2011 database is a
// SQLite file reached through System.Data.SQLite and its EF6 provider. Web.config names this class
// as the entityFramework codeConfigurationType. On every SQLite connection that opens, it ATTACHes
// the database file named by the connection string's Attach key AS dbo (the main database is
// :memory:), so unqualified and dbo-qualified table names reach the same tables, and binds the SQL
// Server functions that the model's SQL uses: COL_LENGTH and EF's last_rows_affected.
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace ZaltaRio.Stubs
{
    public class SqliteDbConfiguration : DbConfiguration
    {
        public SqliteDbConfiguration()
        {
            SQLiteConnection.Changed -= OnChanged;
            SQLiteConnection.Changed += OnChanged;
        }

        private static void OnChanged(object sender, ConnectionEventArgs e)
        {
            var conn = sender as SQLiteConnection;
            if (conn == null || e.EventType != SQLiteConnectionEventType.Opened)
                return;
            var builder = new DbConnectionStringBuilder { ConnectionString = conn.ConnectionString };
            if (!builder.TryGetValue("Attach", out object file))
                return;
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "ATTACH DATABASE @file AS dbo";
                cmd.Parameters.AddWithValue("@file", ExpandDataDirectory((string)file));
                cmd.ExecuteNonQuery();
            }
            conn.BindFunction(new SQLiteFunctionAttribute("last_rows_affected", 0, FunctionType.Scalar), new LastRowsAffected(conn));
            conn.BindFunction(new SQLiteFunctionAttribute("COL_LENGTH", 2, FunctionType.Scalar), new ColLength(conn));
        }

        /// <summary>
        /// |DataDirectory| is the AppDomain's DataDirectory, else App_Data under its base folder.
        /// </summary>
        private static string ExpandDataDirectory(string file)
        {
            var dir = AppDomain.CurrentDomain.GetData("DataDirectory") as string
                      ?? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            return file.Replace("|DataDirectory|", dir.TrimEnd('/', '\\') + "/");
        }

        private class LastRowsAffected : SQLiteFunction
        {
            private readonly SQLiteConnection _conn;
            public LastRowsAffected(SQLiteConnection conn) { _conn = conn; }
            public override object Invoke(object[] args) => _conn.Changes;
        }

        /// <summary>
        /// Byte length of a column as SQL Server gives it: nvarchar(50) is 100, varchar(50) is 50,
        /// (max) is -1; null for an unknown column or a type without a length.
        /// </summary>
        private class ColLength : SQLiteFunction
        {
            private readonly SQLiteConnection _conn;
            public ColLength(SQLiteConnection conn) { _conn = conn; }

            public override object Invoke(object[] args)
            {
                using (var cmd = _conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT type FROM pragma_table_info(@table, 'dbo') WHERE name = @column COLLATE NOCASE";
                    cmd.Parameters.AddWithValue("@table", Convert.ToString(args[0]));
                    cmd.Parameters.AddWithValue("@column", Convert.ToString(args[1]));
                    var type = cmd.ExecuteScalar() as string;
                    var m = Regex.Match(type ?? "", @"^\s*(n?)\w+\s*\(\s*(\d+|max)\s*\)", RegexOptions.IgnoreCase);
                    if (!m.Success)
                        return null;
                    if (m.Groups[2].Value.Equals("max", StringComparison.OrdinalIgnoreCase))
                        return -1;
                    return int.Parse(m.Groups[2].Value) * (m.Groups[1].Value.Length > 0 ? 2 : 1);
                }
            }
        }
    }
}
