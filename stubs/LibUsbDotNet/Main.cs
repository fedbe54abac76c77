// Replacement of the USB library LibUsbDotNet (namespace LibUsbDotNet.Main): only the members the
// program calls. The device these find is the tester stand-in (see TesterSession.cs).
namespace LibUsbDotNet.Main
{
    // Which device to open: its vendor and product id.
    public class UsbDeviceFinder
    {
        internal readonly int Vid;
        internal readonly int Pid;

        public UsbDeviceFinder(int vid, int pid)
        {
            Vid = vid;
            Pid = pid;
        }
    }

    // Result of a transfer. Values follow libusb's error numbers.
    public enum ErrorCode
    {
        None = 0,
        InvalidParam = -2,
        DeviceNotFound = -4,
        IoTimedOut = -7,
        IoCancelled = -10,
    }

    public enum WriteEndpointID
    {
        Ep01 = 0x01,
    }

    public enum ReadEndpointID
    {
        Ep01 = 0x81,
    }
}
