/*
 * Lets the user browse the tester's logger. The buttons queue list, delete and clear requests on
 * Program.comm, and choosing a slot queues a header request followed by a data request. The Read
 * methods decode replies on the calling thread and pass plain values to the UI thread with
 * BeginInvoke. The header reply stores the start time and interval that the data reply uses to
 * time-stamp each row, so timestamps are right only once a header has been handled.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BatteryLink
{
    /// <summary>
    /// The tester's logger: its slots in use, a chosen slot's header and readings, deleting a slot
    /// and clearing all. Replies arrive on the link's thread.
    /// </summary>
    public class LoggerPannel : UserControl
    {
        private readonly Button buttonList = new Button();
        private readonly Button buttonDelete = new Button();
        private readonly Button buttonClear = new Button();
        private readonly ListBox listSlots = new ListBox();
        private readonly Label labelHeader = new Label();
        private readonly ListView listData = new ListView();
        /// <summary>
        /// These stay at DateTime.MinValue and 0 until a header reply arrives, and they are written
        /// and read only on the UI thread.
        /// </summary>
        private DateTime logStart;
        private int logInterval;

        public LoggerPannel()
        {
            buttonList.SetBounds(10, 10, 110, 25);
            buttonList.Text = "Read slots";
            buttonList.Click += (sender, e) => RequestList();
            buttonDelete.SetBounds(130, 10, 110, 25);
            buttonDelete.Text = "Delete slot";
            buttonDelete.Click += buttonDelete_Click;
            buttonClear.SetBounds(250, 10, 110, 25);
            buttonClear.Text = "Clear all";
            buttonClear.Click += buttonClear_Click;
            listSlots.SetBounds(10, 45, 110, 300);
            listSlots.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            listSlots.SelectedIndexChanged += listSlots_SelectedIndexChanged;
            labelHeader.SetBounds(130, 45, 600, 20);
            labelHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            listData.SetBounds(130, 70, 600, 275);
            listData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listData.View = View.Details;
            listData.FullRowSelect = true;
            foreach (string column in new[] { "No.", "Time", "Impedance", "Voltage", "Current", "Temperature" })
                listData.Columns.Add(column, column == "Time" ? 150 : 85);
            Controls.AddRange(new Control[] { buttonList, buttonDelete, buttonClear, listSlots, labelHeader, listData });
            Size = new Size(740, 355);
        }

        /// <summary>
        /// The list reply holds one byte per logger slot, not 0 for a slot in use; byte i is slot
        /// i + 1.
        /// </summary>
        public static void ReadLoggerSlotUsage(byte[] usage)
        {
            // Static, so it reaches the panel through Program.main, which must already be set when
            // a list reply arrives.
            LoggerPannel pannel = Program.main.loggerPannel1;
            // The controls belong to the UI thread, so the update is marshalled with BeginInvoke,
            // which needs the panel's handle to exist.
            pannel.BeginInvoke(new MethodInvoker(() =>
            {
                pannel.listSlots.Items.Clear();
                pannel.listData.Items.Clear();
                pannel.labelHeader.Text = "";
                for (int i = 0; i < usage.Length; i++)
                {
                    // For example, usage {0, 3, 0, 1} lists slots 2 and 4.
                    if (usage[i] != 0)
                        pannel.listSlots.Items.Add(i + 1);
                }
            }));
        }

        /// <summary>
        /// Header reply: the 2-byte slot number, then the year - 2000, month, day, hour, minute and
        /// second the logging started (a byte each), the interval in seconds and the number of
        /// readings (2 bytes each).
        /// </summary>
        public void ReadLoggerHeader(int id, byte[] payload)
        {
            // Skips the 2-byte slot number and shows id instead; a payload shorter than 2 bytes
            // makes MemoryStream throw.
            BinaryReader br = new BinaryReader(new MemoryStream(payload, 2, payload.Length - 2));
            byte[] t = br.ReadBytes(6);
            // A month, day or time byte out of range makes this constructor throw
            // ArgumentOutOfRangeException on the link's thread.
            DateTime begin = new DateTime(2000 + t[0], t[1], t[2], t[3], t[4], t[5]);
            // BinaryReader reads little-endian, matching the frame's number order.
            int interval = br.ReadUInt16();
            int count = br.ReadUInt16();
            BeginInvoke(new MethodInvoker(() =>
            {
                logStart = begin;
                logInterval = interval;
                labelHeader.Text = string.Format("Slot {0}: started {1}, every {2} s, {3} readings", id, begin, interval, count);
            }));
        }

        /// <summary>
        /// Data reply: the 2-byte slot number, then the readings, each impedance, voltage, current
        /// and temperature as 4-byte RawValue; reading i was taken interval * i after the start.
        /// </summary>
        public void ReadLoggerData(int id, byte[] payload)
        {
            BinaryReader br = new BinaryReader(new MemoryStream(payload, 2, payload.Length - 2));
            // Each reading is four 4-byte values, so 16 bytes; integer division drops a trailing
            // partial reading, e.g. 2 + 50 bytes gives 3 readings.
            int count = (payload.Length - 2) / 16;
            float[][] readings = new float[count][];
            for (int i = 0; i < count; i++)
            {
                readings[i] = new float[4];
                for (int j = 0; j < 4; j++)
                    readings[i][j] = new RawValue(br.ReadUInt32()).ValueToFloat();
            }
            BeginInvoke(new MethodInvoker(() =>
            {
                listData.Items.Clear();
                for (int i = 0; i < count; i++)
                {
                    listData.Items.Add(new ListViewItem(new[] {
                        (i + 1).ToString(), logStart.AddSeconds(logInterval * i).ToString(),
                        Unit.GetStringValue(Unit.UnitType.Impedance, readings[i][0]), Unit.GetStringValue(Unit.UnitType.Volt, readings[i][1]),
                        Unit.GetStringValue(Unit.UnitType.Ampere, readings[i][2]), Unit.GetStringValue(Unit.UnitType.Celsius, readings[i][3]) }));
                }
            }));
        }

        private void RequestList()
        {
            // The first argument, 1000, is the reply timeout in ms.
            Program.comm.AddCommand(1000, new ProtocolSendLogListFile());
        }

        private void listSlots_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listSlots.SelectedItem == null)
                return;
            // Items were added as int slot numbers, so this converts the boxed value back.
            short slot = Convert.ToInt16(listSlots.SelectedItem);
            Program.comm.AddCommand(1000, new ProtocolSendLogHeaderFile(slot));
            // The header is queued first so its reply can set the start and interval that the data
            // rows use; the data reply gets 5000 ms.
            Program.comm.AddCommand(5000, new ProtocolSendLogDataFile(slot));
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (listSlots.SelectedItem == null)
                return;
            Program.comm.AddCommand(1000, new ProtocolDelLogData(Convert.ToInt16(listSlots.SelectedItem)));
            // A fresh list request follows the delete so the slot list shows the change.
            RequestList();
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            Program.comm.AddCommand(1000, new ProtocolClearLogData());
            RequestList();
        }
    }
}
