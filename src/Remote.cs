using System.Drawing;
using System.Windows.Forms;

namespace BatteryLink
{
    /// <summary>
    /// Remote control of the tester: each step of the dial goes to the tester as a key.
    /// </summary>
    public class Remote : UserControl
    {
        /// <summary>
        /// Keypad kinds a tester reports in its version.
        /// </summary>
        public enum KeyPad
        {
            None = 0,
            Rotary = 1,
            Button = 2
        }

        private readonly wheel wheel1;

        public Remote()
        {
            wheel1 = new wheel();
            wheel1.Size = new Size(140, 140);
            wheel1.Location = new Point(20, 20);
            wheel1.OnWheelRotated += wheel1_OnWheelRotated;
            Controls.Add(wheel1);
        }

        private void wheel1_OnWheelRotated(object sender, WheelRotationEventArgs e)
        {
            int key = DEFINE.ENSW;
            if (e.Direction == WheelRotation.Clockwise)
                key = DEFINE.ENRIGHT;
            else if (e.Direction == WheelRotation.Counterclockwise)
                key = DEFINE.ENLEFT;
            Program.comm.AddCommand(1000, new ProtocolKey(key));
        }
    }
}
