/*
 * Disposable fixtures for tests. TempFolder makes a uniquely named folder under the system temp
 * path and deletes it with all its contents on Dispose. TestDatabase adds a SQLite file in that
 * folder with one shared connection. Its helpers open that connection, run one statement, query or
 * transaction, and close it again, so the connection stays closed between calls.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace Microsoft.Common.Tests
{
    /// <summary>
    /// A temporary folder that the test makes and removes.
    /// </summary>
    public class TempFolder : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mc-test-" + Guid.NewGuid().ToString("N"));

        public TempFolder() { Directory.CreateDirectory(Path); }

        /// <summary>
        /// Returns the path under the folder. Parent folders are made and the file written only
        /// when text is given, so names may include subfolders.
        /// </summary>
        public string File(string name, string text = null)
        {
            string file = System.IO.Path.Combine(Path, name);
            if (text != null)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                System.IO.File.WriteAllText(file, text);
            }
            return file;
        }

        public virtual void Dispose() { Directory.Delete(Path, true); }
    }

    /// <summary>
    /// A SQLite database file in a temporary folder, made with the given statements.
    /// </summary>
    public class TestDatabase : TempFolder
    {
        public readonly SQLiteConnection Conn;

        public TestDatabase(params string[] statements)
        {
            // The database file does not exist yet; SQLite creates it when the connection first
            // opens.
            Conn = new SQLiteConnection("Data Source=" + File("test.db"));
            foreach (string sql in statements) Exec(sql);
        }

        public void Exec(string sql)
        {
            Conn.Open();
            try { new SQLiteCommand(sql, Conn).ExecuteNonQuery(); }
            finally { Conn.Close(); }
        }

        public void InTransaction(Action<SQLiteTransaction> work)
        {
            Conn.Open();
            using (SQLiteTransaction trans = Conn.BeginTransaction())
            {
                work(trans);
                trans.Commit();
            }
            Conn.Close();
        }

        public object Scalar(string sql)
        {
            Conn.Open();
            try { return new SQLiteCommand(sql, Conn).ExecuteScalar(); }
            finally { Conn.Close(); }
        }

        /// <summary>
        /// The adapter opens and closes the connection itself when it finds it closed, so no Open
        /// call is needed here.
        /// </summary>
        public DataTable Query(string sql)
        {
            DataTable dt = new DataTable();
            new SQLiteDataAdapter(sql, Conn).Fill(dt);
            return dt;
        }

        public override void Dispose()
        {
            // The pools are cleared before the folder is deleted, so no pooled connection is still
            // holding the database file.
            Conn.Dispose();
            SQLiteConnection.ClearAllPools();
            base.Dispose();
        }
    }
}
