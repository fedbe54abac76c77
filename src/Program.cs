/*
 * Entry point and shared static state. It shows a splash, points |DataDirectory| at the program
 * folder, and picks the UI culture from the Language setting. It then creates the SQL CE database
 * if missing and loads three tables into static fields that other classes use directly. Finally it
 * connects the link and runs the main form, disconnecting once that form closes.
 */
using System;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using BatteryLink.DataSetTableAdapters;

namespace BatteryLink
{
    public static class Program
    {
        /// <summary>
        /// |DataDirectory| resolves from the AppDomain's DataDirectory value, so Main sets it
        /// before any connection opens.
        /// </summary>
        public const string ConnectionString = @"Data Source=|DataDirectory|\BatteryLink.sdf";

        public static Properties.Settings setting = Properties.Settings.Default;
        /// <summary>
        /// The UI strings (Strings.resx).
        /// </summary>
        public static ResourceManager ResourceManager = new ResourceManager("BatteryLink.Strings", typeof(Program).Assembly);

        public static Comm comm;
        public static MainForm main;
        public static Report report;
        public static int numofCell;
        public static long start;
        /// <summary>
        /// Set while a transfer needs the link, so the link asks no readings for the monitor.
        /// </summary>
        public static bool StopScreenMeasure;

        public static RefTableAdapter refAdapter;
        public static UnitTableAdapter unitAdapter;
        public static RecordTableAdapter recordAdapter;
        public static DataSet.RefDataTable refDataTable;
        public static DataSet.UnitDataTable unitDataTable;
        public static DataSet.RecordDataTable recordDataTable;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Splash splash = new Splash();
            splash.Show();
            // DoEvents lets the splash paint before the slow database and link setup block this
            // thread.
            Application.DoEvents();

            // LZ4.exe, the schema and the database live beside the program.
            AppDomain.CurrentDomain.SetData("DataDirectory", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'));
            // Any value other than ko-KR falls back to en-US, so an empty or unknown setting still
            // gives a valid culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo((string)setting["Language"] == "ko-KR" ? "ko-KR" : "en-US");
            // Runs before the link starts because reply decoding writes through the adapters and
            // tables set up here.
            OpenDatabase();

            comm = new Comm();
            comm.Connect();
            main = new MainForm();
            splash.formClose();
            Application.Run(main);
            // Reached only after the main window closes and Application.Run returns.
            comm.Disconnect();
        }

        /// <summary>
        /// Creates the database from Schema.sql on the first start, then loads its tables.
        /// </summary>
        public static void OpenDatabase()
        {
            string dir = (string)AppDomain.CurrentDomain.GetData("DataDirectory");
            // Only a missing file triggers creation; an existing database is used as it is.
            if (!File.Exists(Path.Combine(dir, "BatteryLink.sdf")))
            {
                new SqlCeEngine(ConnectionString).CreateDatabase();
                SqlCeConnection conn = new SqlCeConnection(ConnectionString);
                conn.Open();
                // The schema is split on every ';', so a statement must not contain a semicolon
                // inside a literal; blank pieces, such as the one after the last ';', are skipped.
                foreach (string sql in File.ReadAllText(Path.Combine(dir, "Schema.sql")).Split(';'))
                {
                    if (sql.Trim().Length > 0)
                        using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                            cmd.ExecuteNonQuery();
                }
                conn.Close();
            }

            refAdapter = new RefTableAdapter();
            unitAdapter = new UnitTableAdapter();
            recordAdapter = new RecordTableAdapter();
            // Each GetData returns a new table filled with every row.
            refDataTable = refAdapter.GetData();
            unitDataTable = unitAdapter.GetData();
            recordDataTable = recordAdapter.GetData();
        }
    }
}
