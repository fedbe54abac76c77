// Replacement of ErikEJ's SqlCeBulkCopy for SQL Server Compact (not served here): the members the
// program calls, inserting the rows through this folder's System.Data.SqlServerCe replacement in
// one transaction.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlServerCe;
using Mono.Data.Sqlite;

namespace ErikEJ.SqlCe
{
    public enum SqlCeBulkCopyOptions
    {
        Default = 0
    }

    public sealed class SqlCeBulkCopy : System.IDisposable
    {
        private readonly SqlCeConnection connection;

        public SqlCeBulkCopy(string connectionString, SqlCeBulkCopyOptions options)
        {
            connection = new SqlCeConnection(connectionString);
        }

        public string DestinationTableName { get; set; }

        /// <summary>
        /// Inserts each row's values into the destination table's columns of the same names.
        /// </summary>
        public void WriteToServer(IEnumerable<DataRow> rows)
        {
            connection.Open();
            try
            {
                using (SqliteTransaction transaction = connection.Inner.BeginTransaction())
                {
                    foreach (DataRow row in rows)
                    {
                        string[] names = row.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
                        using (SqliteCommand cmd = new SqliteCommand("INSERT INTO " + DestinationTableName + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", names.Select(n => "@" + n)) + ")", connection.Inner, transaction))
                        {
                            foreach (string n in names)
                                cmd.Parameters.AddWithValue("@" + n, row[n]);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
            }
            finally
            {
                connection.Close();
            }
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
