using System.Text;

namespace BatteryLink
{
    public static class Util
    {
        /// <summary>
        /// Hex dump of length bytes from offset, two digits per byte separated by spaces, e.g.
        /// "A5 35 01".
        /// </summary>
        public static string GetHexString(byte[] data, int offset, int length)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = offset; i < offset + length; i++)
            {
                sb.AppendFormat("{0:X2} ", data[i]);
            }
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// UTF-8 bytes: one per character for the device's ASCII file names; a path may hold
        /// any letter.
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }
    }
}
