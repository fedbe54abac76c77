// Replacement of the USB library LibUsbDotNet (namespace LibUsbDotNet): only the members the
// program calls. Behind the device is the tester stand-in (TesterSession, TesterMemory), whose
// memory is the folder named by the environment variable BATTERY_TESTER_DIR.
using System;
using System.IO;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public class UsbDevice
    {
        private const int TesterVid = 0x4D8;
        private const int TesterPid = 0x204;

        private readonly TesterSession session;

        private UsbDevice(TesterSession session)
        {
            this.session = session;
        }

        // The tester when BATTERY_TESTER_DIR is set and the finder asks for its ids, else null
        // (no device found). Each call starts a new session on the memory folder.
        public static UsbDevice OpenUsbDevice(UsbDeviceFinder finder)
        {
            string dir = Environment.GetEnvironmentVariable("BATTERY_TESTER_DIR");
            if (finder == null || string.IsNullOrEmpty(dir) || finder.Vid != TesterVid || finder.Pid != TesterPid)
                return null;
            try
            {
                Directory.CreateDirectory(dir);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("tester: cannot use memory folder " + dir + ": " + ex.Message);
                return null;
            }
            return new UsbDevice(new TesterSession(new TesterMemory(dir)));
        }

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID id)
        {
            return new UsbEndpointWriter(session);
        }

        public UsbEndpointReader OpenEndpointReader(ReadEndpointID id)
        {
            return new UsbEndpointReader(session);
        }

        public bool Close()
        {
            session.Close();
            return true;
        }
    }

    public class UsbEndpointWriter
    {
        private readonly TesterSession session;

        internal UsbEndpointWriter(TesterSession session)
        {
            this.session = session;
        }

        // Hands the bytes to the tester, which handles each complete frame at once; the timeout
        // is not needed.
        public ErrorCode Write(byte[] buffer, int timeout, out int transferLength)
        {
            return session.Write(buffer, out transferLength);
        }
    }

    public class UsbEndpointReader
    {
        private readonly TesterSession session;

        internal UsbEndpointReader(TesterSession session)
        {
            this.session = session;
        }

        // Queued reply bytes, at most buffer.Length and never from two replies at once; with
        // nothing queued, waits up to timeout ms and then gives IoTimedOut.
        public ErrorCode Read(byte[] buffer, int timeout, out int transferLength)
        {
            return session.Read(buffer, timeout, out transferLength);
        }
    }
}
