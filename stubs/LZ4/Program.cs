// Stand-in of the LZ4.exe compressor the program runs from its folder: it hands on to Debian's
// lz4. "-c0 IN OUT" compresses and "-d IN OUT" decompresses; an existing OUT is overwritten and
// lz4's exit code is passed on. Backslashes in the paths the program builds become slashes.
using System.Diagnostics;
using System.Linq;

namespace LZ4
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3 || (args[0] != "-c0" && args[0] != "-d"))
            {
                System.Console.Error.WriteLine("usage: LZ4.exe -c0|-d IN OUT");
                return 1;
            }
            string[] files = args.Skip(1).Select(a => "\"" + a.Replace('\\', '/') + "\"").ToArray();
            ProcessStartInfo info = new ProcessStartInfo("lz4", (args[0] == "-d" ? "-d " : "") + "-f -q " + string.Join(" ", files));
            info.UseShellExecute = false;
            using (Process lz4 = Process.Start(info))
            {
                lz4.WaitForExit();
                return lz4.ExitCode;
            }
        }
    }
}
