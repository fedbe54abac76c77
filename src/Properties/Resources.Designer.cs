using System.Drawing;
using System.Resources;

namespace BatteryLink.Properties
{
    /// <summary>
    /// The program's images and icon (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("BatteryLink.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap add_16 { get { return (Bitmap)ResourceManager.GetObject("add_16"); } }
        internal static Bitmap CameraIcon161 { get { return (Bitmap)ResourceManager.GetObject("CameraIcon161"); } }
        internal static Bitmap cancel_16 { get { return (Bitmap)ResourceManager.GetObject("cancel_16"); } }
        internal static Bitmap check_16 { get { return (Bitmap)ResourceManager.GetObject("check_16"); } }
        internal static Bitmap DOWN16 { get { return (Bitmap)ResourceManager.GetObject("DOWN16"); } }
        internal static Bitmap refresh_16 { get { return (Bitmap)ResourceManager.GetObject("refresh_16"); } }
        internal static Bitmap save_16 { get { return (Bitmap)ResourceManager.GetObject("save_16"); } }
        internal static Bitmap splash { get { return (Bitmap)ResourceManager.GetObject("splash"); } }
        internal static Bitmap wheelCenter { get { return (Bitmap)ResourceManager.GetObject("wheelCenter"); } }
        internal static Icon DALTETEC { get { return (Icon)ResourceManager.GetObject("DALTETEC"); } }
    }
}
