/*
 * Supplies SQLite connections to the shared code, and checks whether the table for a type exists
 * by querying sqlite_master. Both connection methods open the same database file in the app's
 * personal folder.
 */
using IxmeTor.Core;
using Android.App;
using Android.Content.Res;
using SQLite;

using System;
using System.IO;

namespace IxmeTor.Android
{
    public class AndroidSQLite : ISQLite
    {
        public AndroidSQLite()
        {
        }

        #region ISQLite implementation

        /// <summary>
        /// Each call opens a new connection that the caller owns and must dispose. The true
        /// argument is sqlite-net's storeDateTimeAsTicks flag.
        /// </summary>
        public SQLiteConnection GetConnection()
        {
            var sqliteFilename = "Village.db3";

            string documentsPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); // Documents folder
            var path = Path.Combine(documentsPath, sqliteFilename);
            var conn = new SQLite.SQLiteConnection(path, true);
            return conn;
        }

        public SQLiteAsyncConnection GetAsyncConnection()
        {
            var sqliteFilename = "Village.db3";

            string documentsPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); // Documents folder
            var path = Path.Combine(documentsPath, sqliteFilename);
            var conn = new SQLite.SQLiteAsyncConnection(path, true);
            return conn;
        }

        public bool TableExists<T>()
        {
            using (SQLiteConnection sqliteDB = this.GetConnection())
            {
                // The table name is the bare type name (a class Village looks up 'Village'). It is
                // bound as a parameter, and no row gives a null scalar.
                string sql = "SELECT name FROM sqlite_master WHERE type='table' AND name=?";
                return sqliteDB.CreateCommand(sql, typeof(T).Name).ExecuteScalar<string>() != null;
            }
        }

        public bool TableExistsAsync<T>()
        {
            SQLiteAsyncConnection sqliteDB = this.GetAsyncConnection();

            string sql = "SELECT name FROM sqlite_master WHERE type='table' AND name=?";
            // Result blocks the caller until the query ends, so this returns synchronously.
            var tableExist = sqliteDB.ExecuteScalarAsync<string>(sql, typeof(T).Name).Result;
            if (tableExist != null)
                return true;
            return false;

        }

        #endregion
    }
}
