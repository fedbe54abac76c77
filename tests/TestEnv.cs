using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BatteryLink;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BatteryLink.Tests
{
    /// <summary>
    /// One program environment for all tests, joined as Program.Main joins it: the data folder
    /// (with LZ4.exe and Schema.sql) and the tester's memory in a fresh temporary folder, the
    /// database opened and the link connected to the tester stand-in.
    /// </summary>
    public static class TestEnv
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "batterylink-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string AppDir = Path.Combine(Root, "app");
        public static readonly string Tester = Path.Combine(Root, "tester");

        static TestEnv()
        {
            Directory.CreateDirectory(AppDir);
            Directory.CreateDirectory(Tester);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in new[] { "LZ4.exe", "Schema.sql" })
                File.Copy(Path.Combine(bin, file), Path.Combine(AppDir, file));
            AppDomain.CurrentDomain.SetData("DataDirectory", AppDir);
            Environment.SetEnvironmentVariable("BATTERY_TESTER_DIR", Tester);
            Program.OpenDatabase();
            Program.comm = new Comm();
            Program.comm.Connect();
        }

        public static void Start()
        {
            WaitFor(() => Program.comm.Device != null);
        }

        /// <summary>
        /// Pumps this thread's messages until cond holds; false after timeout ms.
        /// </summary>
        public static bool WaitFor(Func<bool> cond, int timeout = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            while (!cond())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Waits until every queued request has been answered and handled.
        /// </summary>
        public static void WaitIdle()
        {
            Assert.True(WaitFor(() => Program.comm.PacketCount() == 0), "the link did not finish");
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>
        /// A 32-bit raw value packed from its fields by the program's own PrimitiveConversion.
        /// </summary>
        public static uint Raw(uint count, uint point, uint sign, uint factor, uint unit)
        {
            RawValue v = new RawValue();
            v.count = count;
            v.point = point;
            v.sign = sign;
            v.factor = factor;
            v.unit = unit;
            MethodInfo toLong = typeof(RawValue).Assembly.GetType("BatteryLink.PrimitiveConversion").GetMethod("ToLong").MakeGenericMethod(typeof(RawValue));
            return (uint)(long)toLong.Invoke(null, new object[] { v });
        }
    }
}
