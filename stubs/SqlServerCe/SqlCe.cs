// Replacement of SQL Server Compact (System.Data.SqlServerCe), which is Windows-only and not
// served here: the classes and members the program calls, handing on to SQLite through Mono's
// Mono.Data.Sqlite. The database file named by "Data Source" (with |DataDirectory| expanded) is
// an SQLite file.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Inner;

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
            Inner = new SqliteConnection("Data Source=" + FileOf(connectionString) + ";Version=3");
        }

        public string ConnectionString { get; private set; }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        public void Open()
        {
            // A missing file throws InvalidOperationException in this stub, where SQL Server
            // Compact throws SqlCeException with the same message.
            if (!File.Exists(FileOf(ConnectionString)))
                throw new InvalidOperationException("The database file cannot be found: " + FileOf(ConnectionString));
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }

        internal static string FileOf(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            string file = (string)builder["Data Source"];
            string dir = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
            file = file.Replace("|DataDirectory|", dir + "\\");
            return file.Replace('\\', Path.DirectorySeparatorChar).Replace(new string(Path.DirectorySeparatorChar, 2), new string(Path.DirectorySeparatorChar, 1));
        }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        private readonly SqliteCommand inner;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            inner = new SqliteCommand(commandText, connection.Inner);
            Parameters = new SqlCeParameterCollection(inner.Parameters);
        }

        public SqlCeParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return inner.ExecuteNonQuery();
        }

        public DbDataReader ExecuteReader()
        {
            return inner.ExecuteReader();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    public sealed class SqlCeParameterCollection
    {
        private readonly SqliteParameterCollection inner;

        internal SqlCeParameterCollection(SqliteParameterCollection inner)
        {
            this.inner = inner;
        }

        public void AddWithValue(string parameterName, object value)
        {
            inner.AddWithValue(parameterName, value ?? DBNull.Value);
        }
    }

    public sealed class SqlCeEngine
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Makes a new, empty database file; an existing one is an error, as in SQL Server Compact.
        /// </summary>
        public void CreateDatabase()
        {
            string file = SqlCeConnection.FileOf(connectionString);
            // An existing file throws InvalidOperationException in this stub, where SQL Server
            // Compact throws SqlCeException.
            if (File.Exists(file))
                throw new InvalidOperationException("The database file already exists: " + file);
            SqliteConnection.CreateFile(file);
        }
    }
}
