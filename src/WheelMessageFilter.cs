using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BatteryLink
{
    /// <summary>
    /// Installed as an application message filter, it turns wheel messages into dial rotation
    /// steps, but only while the dial reports the pointer over it.
    /// </summary>
    public class WheelMessageFilter : IMessageFilter
    {
        private readonly wheel w;

        public WheelMessageFilter(wheel w) { this.w = w; }
        public wheel W { get { return w; } }

        public bool PreFilterMessage(ref Message msg)
        {
            // 0x20A is the mouse-wheel message. Returning false always lets it pass on to normal
            // dispatch too.
            if (0x20A == msg.Msg && true == w.Onmouse)
            {
                // The signed delta is the high word of the low 32 bits; the low word holds the
                // keys and buttons held.
                int nDelta = (short)((long)msg.WParam >> 16);

                if(nDelta > 0)
                {
                    Console.WriteLine("반시계방향회전");
                    w.RotateCounterclockwise();
                }
                // A zero delta rotates neither way.
                if (nDelta < 0)
                {
                    Console.WriteLine("시계방향회전");
                    w.RotateClockwise();
                }
            }

            return false;
        }
    
    } 
}
