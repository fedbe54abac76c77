/*
 * Defines a typed data set of three tables and the adapters that move them to and from a SQL
 * Server Compact database. The generic Table base builds each table from name and type pairs, with
 * its first columns as primary key, and each row class wraps its columns in typed accessors;
 * RecordRow also decodes one record of a slot file. Adapters read a whole table with SELECT * and
 * write back only rows marked Added, Modified or Deleted, building each statement from the table's
 * columns and key; every call opens and closes the adapter's connection under a lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;

namespace BatteryLink
{
    /// <summary>
    /// Typed data set of the database (schema in Schema.sql): the references (Ref), the units of
    /// the tester (Unit) and the records read from their slot files (Record).
    /// </summary>
    public class DataSet : System.Data.DataSet
    {
        /// <summary>
        /// TypedTableBase lets the table be enumerated as TRow; GetRowType tells DataTable which
        /// row class it holds, and each concrete table's NewRowFromBuilder creates that class.
        /// </summary>
        public abstract class Table<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// columns holds name and type pairs; the first keyCount columns are the primary key.
            /// </summary>
            protected Table(string name, int keyCount, params object[] columns)
            {
                TableName = name;
                // Reads the list two items at a time, so it must hold whole pairs of a string and
                // a Type; the order given is the column order.
                for (int i = 0; i < columns.Length; i += 2)
                    Columns.Add((string)columns[i], (Type)columns[i + 1]);
                // The key columns become unique and not null, so adding a row whose key is already
                // present throws a ConstraintException. For Record, a keyCount of 3 gives the key
                // Unit, Cell, Slot.
                PrimaryKey = Columns.Cast<DataColumn>().Take(keyCount).ToArray();
            }

            public int Count
            {
                // Rows marked Deleted still count until AcceptChanges removes them.
                get { return Rows.Count; }
            }

            protected override Type GetRowType()
            {
                return typeof(TRow);
            }
        }

        public class RefDataTable : Table<RefRow>
        {
            /// <summary>
            /// The six limit columns are long rather than int, so any 4-byte unsigned raw value
            /// fits without turning negative.
            /// </summary>
            public RefDataTable()
                : base("Ref", 1, "Id", typeof(int), "Maker", typeof(string), "Model", typeof(string), "Type", typeof(string),
                       "Capacity", typeof(long), "Volt", typeof(long), "Impedance", typeof(long), "Upper2", typeof(long),
                       "Upper1", typeof(long), "Lower", typeof(long), "NoImpe", typeof(bool), "Cells", typeof(int))
            {
            }

            public RefRow NewRefRow()
            {
                // NewRow goes through NewRowFromBuilder, so the cast holds; the row stays detached
                // until AddRefRow.
                return (RefRow)NewRow();
            }

            public void AddRefRow(RefRow row)
            {
                Rows.Add(row);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RefRow(builder);
            }
        }

        public class UnitDataTable : Table<UnitRow>
        {
            public UnitDataTable()
                : base("Unit", 1, "Id", typeof(int), "Download", typeof(string), "RawData", typeof(byte[]))
            {
            }

            public UnitRow NewUnitRow()
            {
                return (UnitRow)NewRow();
            }

            public void AddUnitRow(UnitRow row)
            {
                Rows.Add(row);
            }

            public UnitRow FindById(int id)
            {
                // Searches by the primary key Id and returns null when no row has it.
                return (UnitRow)Rows.Find(id);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new UnitRow(builder);
            }
        }

        public class RecordDataTable : Table<RecordRow>
        {
            /// <summary>
            /// Keyed on Unit, Cell and Slot, so the table holds at most one record per slot of a
            /// cell of a unit.
            /// </summary>
            public RecordDataTable()
                : base("Record", 3, "Unit", typeof(int), "Cell", typeof(int), "Slot", typeof(int), "State", typeof(int),
                       "Time", typeof(DateTime), "Impedance", typeof(double), "Volt", typeof(double), "Temperature", typeof(double))
            {
            }

            public RecordRow NewRecordRow()
            {
                return (RecordRow)NewRow();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new RecordRow(builder);
            }
        }

        public class RefRow : DataRow
        {
            internal RefRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// These casts throw an InvalidCastException while the column holds DBNull, as it does
            /// in a freshly created row.
            /// </summary>
            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }
            public string Maker { get { return (string)this["Maker"]; } set { this["Maker"] = value; } }
            public string Model { get { return (string)this["Model"]; } set { this["Model"] = value; } }
            public string Type { get { return (string)this["Type"]; } set { this["Type"] = value; } }

            // the limits are 4-byte raw values of the tester (see RawValue)
            public void SetCapacity(byte[] raw) { this["Capacity"] = (long)BitConverter.ToUInt32(raw, 0); }
            /// <summary>
            /// Takes the first 4 bytes in the machine's byte order, so raw needs at least 4 bytes;
            /// widening to long keeps values above int.MaxValue positive, so FF FF FF FF becomes
            /// 4294967295.
            /// </summary>
            public void SetVolt(byte[] raw) { this["Volt"] = (long)BitConverter.ToUInt32(raw, 0); }
            public void SetImpedance(byte[] raw) { this["Impedance"] = (long)BitConverter.ToUInt32(raw, 0); }
            public void SetUpper2(byte[] raw) { this["Upper2"] = (long)BitConverter.ToUInt32(raw, 0); }
            public void SetUpper1(byte[] raw) { this["Upper1"] = (long)BitConverter.ToUInt32(raw, 0); }
            public void SetLower(byte[] raw) { this["Lower"] = (long)BitConverter.ToUInt32(raw, 0); }
            public void SetNoImpe(bool noImpedance) { this["NoImpe"] = noImpedance; }
            public void SetCells(int cells) { this["Cells"] = cells; }
        }

        public class UnitRow : DataRow
        {
            internal UnitRow(DataRowBuilder builder) : base(builder) { }

            public int Id { get { return (int)this["Id"]; } set { this["Id"] = value; } }
            /// <summary>
            /// Unlike Id, these use as, so DBNull reads as null instead of throwing.
            /// </summary>
            public string Download { get { return this["Download"] as string; } set { this["Download"] = value; } }
            public byte[] RawData { get { return this["RawData"] as byte[]; } set { this["RawData"] = value; } }

            /// <summary>
            /// The unit's 516-byte record of ULIST.DAT.
            /// </summary>
            public byte[] ToRawData()
            {
                // The result always has 516 bytes: a shorter RawData is padded with zeros (300
                // stored bytes leave bytes 300 to 515 zero), a longer one is cut, and null gives
                // all zeros.
                byte[] raw = new byte[516];
                if (RawData != null)
                    Buffer.BlockCopy(RawData, 0, raw, 0, Math.Min(raw.Length, RawData.Length));
                return raw;
            }
        }

        public class RecordRow : DataRow
        {
            internal RecordRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Fills the row from a slot file (PLACEnnn.DAT): bytes 0..1 are the unit number and
            /// byte 4 the number of cells N; the state of cell c, slot s (0-based) is the byte at
            /// 5 + 100*c + s, and the record's data lies at 5 + 100*N + 16*(100*c + s): the time in
            /// seconds since 2000-01-01 (4 bytes), then impedance, voltage and temperature as
            /// RawValue. cell and slot are 1-based.
            /// </summary>
            public void GetDataFromRaw(BinaryReader br, int unit, int cell, int slot, int state)
            {
                // Seeks from the start, so the reader may be at any position. The unit number in
                // bytes 0..1 is not read here; the caller passes it in.
                br.BaseStream.Seek(4, SeekOrigin.Begin);
                int cells = br.ReadByte();
                // With 2 cells, cell 2 slot 3 lies at 5 + 200 + 16 * (100 * 1 + 2) = 1837. Each
                // record is 16 bytes: the time and three 4-byte values.
                br.BaseStream.Seek(5 + 100 * cells + 16 * (100 * (cell - 1) + slot - 1), SeekOrigin.Begin);
                this["Unit"] = unit;
                this["Cell"] = cell;
                this["Slot"] = slot;
                this["State"] = state;
                // BinaryReader reads little-endian, so a stored 86400 gives 2000-01-02 00:00; the
                // DateTime's kind is Unspecified.
                this["Time"] = new DateTime(2000, 1, 1).AddSeconds(br.ReadUInt32());
                this["Impedance"] = (double)new RawValue(br.ReadUInt32()).ValueToFloat();
                this["Volt"] = (double)new RawValue(br.ReadUInt32()).ValueToFloat();
                this["Temperature"] = (double)new RawValue(br.ReadUInt32()).ValueToFloat();
            }
        }
    }
}

namespace BatteryLink.DataSetTableAdapters
{
    /// <summary>
    /// Reads and writes one table of the database; each call opens and closes the connection.
    /// </summary>
    public class TableAdapter<TTable> where TTable : DataTable, new()
    {
        private readonly string table;

        protected TableAdapter(string table)
        {
            this.table = table;
            // Each adapter holds its own connection, built from Program.ConnectionString.
            Connection = new SqlCeConnection(Program.ConnectionString);
        }

        public SqlCeConnection Connection { get; set; }

        public TTable GetData()
        {
            return Connected(() =>
            {
                TTable data = new TTable();
                // Fills a new table on each call, and the loaded rows are Unchanged, so an Update
                // straight after GetData writes nothing.
                using (SqlCeCommand cmd = new SqlCeCommand("SELECT * FROM " + table, Connection))
                    data.Load(cmd.ExecuteReader());
                return data;
            });
        }

        /// <summary>
        /// Writes the rows added, changed or deleted since the last update, then accepts them.
        /// </summary>
        public int Update(TTable data)
        {
            int count = 0;
            string[] names = data.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            string[] keys = data.PrimaryKey.Select(c => c.ColumnName).ToArray();
            // The key columns also appear in the SET list, and the WHERE uses their original
            // values, so an edited key is changed in place. For Unit this gives UPDATE Unit SET Id
            // = @Id, Download = @Download, RawData = @RawData WHERE Id = @k_Id.
            string where = " WHERE " + string.Join(" AND ", keys.Select(k => k + " = @k_" + k));
            string insert = "INSERT INTO " + table + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", names.Select(n => "@" + n)) + ")";
            string update = "UPDATE " + table + " SET " + string.Join(", ", names.Select(n => n + " = @" + n)) + where;
            Connected(() =>
            {
                foreach (DataRow row in data.Rows)
                {
                    // Both lists are lazy and read the row only when Run enumerates them. An Added
                    // row has no original version and a Deleted row has no current one, so each
                    // branch passes only the lists its row state can supply.
                    var values = names.Select(n => new KeyValuePair<string, object>("@" + n, row[n]));
                    var keyValues = keys.Select(k => new KeyValuePair<string, object>("@k_" + k, row[k, DataRowVersion.Original]));
                    if (row.RowState == DataRowState.Added)
                        count += Run(insert, values);
                    else if (row.RowState == DataRowState.Modified)
                        count += Run(update, values.Concat(keyValues));
                    else if (row.RowState == DataRowState.Deleted)
                        count += Run("DELETE FROM " + table + where, keyValues);
                }
                return count;
            });
            // Marks every row Unchanged and drops the deleted ones, so the next Update does not
            // write them again; if a statement throws, this step is skipped and the row states are
            // kept.
            data.AcceptChanges();
            return count;
        }

        public int DeleteAll()
        {
            return Execute("DELETE FROM " + table, new KeyValuePair<string, object>[0]);
        }

        protected int Execute(string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            return Connected(() => Run(sql, parameters));
        }

        // Needs the connection open.
        private int Run(string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            using (SqlCeCommand cmd = new SqlCeCommand(sql, Connection))
            {
                foreach (KeyValuePair<string, object> p in parameters)
                    cmd.Parameters.AddWithValue(p.Key, p.Value);
                return cmd.ExecuteNonQuery();
            }
        }

        // Runs work with the connection open, one caller at a time.
        private T Connected<T>(Func<T> work)
        {
            // The lock lets one caller at a time use the connection. Calls must not nest: on the
            // same thread the lock is re-entered and Open would be called on an open connection,
            // which throws, so Update's work calls Run directly rather than Execute.
            lock (Connection)
            {
                Connection.Open();
                try
                {
                    return work();
                }
                finally
                {
                    // Closing in finally leaves the connection closed even when a statement fails.
                    Connection.Close();
                }
            }
        }
    }

    public class RefTableAdapter : TableAdapter<DataSet.RefDataTable>
    {
        public RefTableAdapter() : base("Ref") { }
    }

    public class UnitTableAdapter : TableAdapter<DataSet.UnitDataTable>
    {
        public UnitTableAdapter() : base("Unit") { }
    }

    public class RecordTableAdapter : TableAdapter<DataSet.RecordDataTable>
    {
        public RecordTableAdapter() : base("Record") { }

        public int DeleteByUnit(int unit)
        {
            // Deletes the records of every cell and slot of one unit and returns how many rows
            // went.
            return Execute("DELETE FROM Record WHERE Unit = @unit", new[] { new KeyValuePair<string, object>("@unit", unit) });
        }
    }
}
