/*
 * Unit tests for the program's building blocks: number and elapsed-time formatting, meter readings
 * decoded from packed 32-bit raw values, range checks on user settings, the protocol frame round
 * trip, the request-number queue, the mouse-wheel filter and the zoom bar. Raw values are packed
 * through TestEnv.Raw. The zoom bar's protected paint and mouse handlers are reached by
 * reflection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BatteryLink;
using Xunit;

namespace BatteryLink.Tests
{
    public class UnitFormatTests
    {
        [Fact]
        public void ValuesTakeThePrefixThatKeepsThemBelowAThousand()
        {
            // Each value is scaled by a thousand until it falls below a thousand, and takes the
            // matching prefix: 1500 V becomes 1.5kV, 0.5 V becomes 500mV and 0.0045 Ω becomes
            // 4.5mΩ.
            Assert.Equal("1.5kV", Unit.GetStringValue(Unit.UnitType.Volt, 1500));
            Assert.Equal("500mV", Unit.GetStringValue(Unit.UnitType.Volt, 0.5));
            Assert.Equal("4.5mΩ", Unit.GetStringValue(Unit.UnitType.Impedance, 0.0045));
            Assert.Equal("-2mA", Unit.GetStringValue(Unit.UnitType.Ampere, -0.002));
            // Zero takes no prefix, and 12.6 already lies between one and a thousand, so it is
            // printed as given.
            Assert.Equal("0℃", Unit.GetStringValue(Unit.UnitType.Celsius, 0));
            Assert.Equal("12.6V", Unit.GetStringValue(Unit.UnitType.Volt, 12.6));
        }

        [Fact]
        public void ElapsedTimeLayoutFollowsTheLargestValue()
        {
            // The second argument picks the layout and the first is the value printed. 90061 s is
            // one day (86400 s) plus 3661 s, which gives 01d01:01:01.
            Assert.Equal("01d01:01:01", Unit.GetStringElapseTime(90061, 90061));
            // A largest value of 7200 s calls for hours, so 3725 s prints as 01:02:05. With a
            // largest value of 30 s only seconds are shown, and 3725 = 62·60 + 5 prints as 05s.
            Assert.Equal("01:02:05", Unit.GetStringElapseTime(3725, 7200));
            Assert.Equal("02:05", Unit.GetStringElapseTime(125, 125));
            Assert.Equal("05s", Unit.GetStringElapseTime(3725, 30));
            Assert.Equal("-", Unit.GetStringElapseTime(double.NaN, 10));
        }
    }

    public class RawValueTests
    {
        [Fact]
        public void MeterDataDecodesTheFourReadingsAndPackingGivesTheRawNumberBack()
        {
            // Count 45000 with four decimal places is 4.5, and the milli factor makes 0.0045 Ω.
            // Likewise 126000 is 12.6 V, 15 with one place and sign 1 is −1.5 A, and 250 with one
            // place is 25.0 ℃.
            uint impedance = TestEnv.Raw(45000, 4, 0, DEFINE.UNIT_FACTOR_MILLI, DEFINE.UNIT_OHM);
            uint volt = TestEnv.Raw(126000, 4, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_VOLT);
            uint current = TestEnv.Raw(15, 1, 1, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_AMPERE);
            uint temp = TestEnv.Raw(250, 1, 0, DEFINE.UNIT_FACTOR_NONE, DEFINE.UNIT_CELSIUS);
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // A leading 4-byte zero comes before the four readings, giving the constructor 20
            // bytes in all.
            w.Write(0);
            foreach (uint v in new[] { impedance, volt, current, temp })
                w.Write(v);

            MeterData data = new MeterData(ms.ToArray());

            Assert.Equal(0.0045, data.impedance.ValueToFloat(), 6);
            Assert.Equal(12.6, data.volt.ValueToFloat(), 4);
            Assert.Equal(-1.5, data.current.ValueToFloat(), 4);
            Assert.Equal(25.0, data.temp.ValueToFloat(), 4);
            Assert.Equal((uint)DEFINE.UNIT_OHM, data.impedance.unit);
            // Packing the decoded fields again gives exactly the raw number that was read.
            Assert.Equal(volt, TestEnv.Raw(data.volt.count, data.volt.point, data.volt.sign, data.volt.factor, data.volt.unit));
        }

        [Fact]
        public void AShortReadingIsRefused()
        {
            // Twelve bytes cover only the leading field and two readings, so reading the rest runs
            // past the end.
            Assert.Throws<EndOfStreamException>(() => new MeterData(new byte[12]));
        }
    }

    public class UserSettingValueTests
    {
        [Fact]
        public void OutOfRangeValuesAreDropped()
        {
            // Contrast 9 is rejected and 8 is kept. AutoPowerOff −1, KeyBuzzer 2 and TempUnit 3
            // are all dropped, so each field keeps its earlier or default value.
            UserSettingValue s = new UserSettingValue();
            s.Contrast = 8;
            s.Contrast = 9;
            s.AutoPowerOff = -1;
            s.KeyBuzzer = 1;
            s.KeyBuzzer = 2;
            s.TempUnit = 3;

            Assert.Equal(8, s.Contrast);
            Assert.Equal(0, s.AutoPowerOff);
            Assert.Equal(1, s.KeyBuzzer);
            Assert.Equal(0, s.TempUnit);
        }
    }

    public class FrameTests
    {
        [Fact]
        public void AReplyFrameIsReadBackAndABrokenOneRefused()
        {
            Protocol reply = new Protocol();
            reply.Command = DEFINE.PROTOCOL_CMD_SERIAL_NUM;
            reply.Direction = DEFINE.DEVICE_TO_PC;
            reply.Payload = new byte[] { 0x4B, 0x52 };
            // PrepareSend builds RawMessage from the command, direction and payload set above.
            reply.PrepareSend();

            // The receiving object starts as a delete-reference request. A good frame overwrites
            // its command, and DEVICE_TO_PC is read back as a false Direction.
            Protocol received = new ProtocolDelRef();
            received.RawMessage = (byte[])reply.RawMessage.Clone();
            Assert.True(received.PostReceive());
            Assert.Equal(DEFINE.PROTOCOL_CMD_SERIAL_NUM, received.Command);
            Assert.False(received.Direction);
            Assert.Equal(new byte[] { 0x4B, 0x52 }, received.Payload);

            Protocol broken = new ProtocolDelRef();
            broken.RawMessage = (byte[])reply.RawMessage.Clone();
            // Flipping one bit of the frame makes PostReceive fail, and the object keeps its own
            // DEL_REF command.
            broken.RawMessage[7] ^= 0x01;
            Assert.False(broken.PostReceive());
            Assert.Equal(DEFINE.PROTOCOL_CMD_DEL_REF, broken.Command);

            // A hand-made eight-byte frame that begins with START_MARK is also refused.
            broken.RawMessage = new byte[] { Protocol.START_MARK, 13, 0, 5, 0, 0, 0, 0x4B };
            Assert.False(broken.PostReceive());
        }
    }

    public class RequestQueueTests
    {
        [Fact]
        public void RequestNumbersComeBackInTheOrderTheRequestsWereMade()
        {
            // Request numbers go into one queue shared by every instance, and any instance takes
            // them out in creation order. A negative number is not queued, so the third call finds
            // the queue empty.
            ProtocolSendSlotFile first = new ProtocolSendSlotFile(3);
            ProtocolSendSlotFile skipped = new ProtocolSendSlotFile(-1);
            ProtocolSendSlotFile second = new ProtocolSendSlotFile(5);

            Assert.Equal(3, second.GetReqNum());
            Assert.Equal(5, first.GetReqNum());
            Assert.Throws<InvalidOperationException>(() => skipped.GetReqNum());
        }
    }

    public class WheelTests
    {
        [Fact]
        public void WheelMessagesTurnTheDialOnlyWhileThePointerIsOverIt()
        {
            wheel dial = new wheel();
            // A dial with no handler yet turns all the same.
            dial.RotateClockwise();
            WheelRotation? turned = null;
            dial.OnWheelRotated += (sender, e) => turned = e.Direction;
            WheelMessageFilter filter = new WheelMessageFilter(dial);

            // 0x20A is WM_MOUSEWHEEL. Its high word carries the delta, here +120, which turns the
            // dial counterclockwise.
            Message up = Message.Create(IntPtr.Zero, 0x20A, new IntPtr(120 << 16), IntPtr.Zero);
            // Down with Ctrl held, as a 64-bit process gets it: delta 0xFF88 in the high word.
            Message down = Message.Create(IntPtr.Zero, 0x20A, new IntPtr(0xFF880008L), IntPtr.Zero);
            // Onmouse is still false, so the message is ignored.
            filter.PreFilterMessage(ref up);
            Assert.Null(turned);

            dial.Onmouse = true;
            filter.PreFilterMessage(ref up);
            Assert.Equal(WheelRotation.Counterclockwise, turned);
            filter.PreFilterMessage(ref down);
            Assert.Equal(WheelRotation.Clockwise, turned);
            // A zero delta with Ctrl held turns it neither way.
            turned = null;
            // A wParam of 8 has only the Ctrl flag set in its low word, so the delta is zero.
            Message still = Message.Create(IntPtr.Zero, 0x20A, new IntPtr(8), IntPtr.Zero);
            filter.PreFilterMessage(ref still);
            Assert.Null(turned);
        }
    }

    public class ZoomBarTests
    {
        /// <summary>
        /// Builds a mouse event at x with y = 10 and passes it to the named non-public handler.
        /// </summary>
        private static void Mouse(ZoomBar bar, string handler, MouseButtons button, int x, int clicks = 1)
        {
            typeof(ZoomBar).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(bar, new object[] { new MouseEventArgs(button, clicks, x, 10, 0) });
        }

        [Fact]
        public void DraggingTheLeftKnobMovesTheViewStartAndADoubleClickShowsAll()
        {
            // Width 504 is what gives the 400 px track the drag below relies on.
            ZoomBar bar = new ZoomBar();
            bar.Size = new Size(504, 22);
            bar.StartValue = 0;
            bar.EndValue = 100;
            bar.ViewStartValue = 0;
            bar.ViewEndValue = 100;
            using (Bitmap bmp = new Bitmap(504, 22))
            using (Graphics g = Graphics.FromImage(bmp))
                typeof(ZoomBar).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(bar, new object[] { new PaintEventArgs(g, bar.ClientRectangle) });

            // The track is 400 px wide from x = 52, so 100 px is a quarter of the range.
            Mouse(bar, "OnMouseDown", MouseButtons.Left, 55);
            // A drag from 55 to 155 moves 100 of 400 px, so the left knob moves 25 of the 100
            // units. The right end stays at 100.
            Mouse(bar, "OnMouseMove", MouseButtons.Left, 155);
            Assert.Equal(25, bar.ViewStartValue);
            Assert.Equal(100, bar.ViewEndValue);
            Assert.True(bar.MouseIn);

            Mouse(bar, "OnMouseUp", MouseButtons.Left, 155);
            // A double click resets the view to the full range, and afterwards MouseIn is false.
            Mouse(bar, "OnMouseDoubleClick", MouseButtons.Left, 155, 2);
            Assert.Equal(0, bar.ViewStartValue);
            Assert.False(bar.MouseIn);
        }
    }
}
