using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace BatteryLink
{
    /// <summary>
    /// The USB link to the tester. One worker thread connects (again each second while no tester
    /// is found), sends each queued request, reads its whole reply and hands it to the request's
    /// decoder. While nothing is queued and the screen measurement is not stopped it asks a
    /// reading once a second for the monitor.
    /// </summary>
    public class Comm
    {
        private readonly object sync = new object();
        private readonly Queue<KeyValuePair<int, Protocol>> queue = new Queue<KeyValuePair<int, Protocol>>();
        private int inFlight;
        private Thread worker;
        private DateTime lastMeasure;

        public UsbDevice Device { get; private set; }
        public UsbEndpointWriter Writer { get; private set; }
        public UsbEndpointReader Reader { get; private set; }
        public string SerialNum { get; private set; }
        public VersionValue Version { get; private set; }
        /// <summary>
        /// Folder under DataDirectory where the files read from the tester are kept.
        /// </summary>
        public string DataPath { get; private set; }

        public Comm()
        {
            DataPath = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "Data");
            Directory.CreateDirectory(DataPath);
        }

        /// <summary>
        /// Tries the tester at once, then leaves the link to the worker thread.
        /// </summary>
        public void Connect()
        {
            Open();
            worker = new Thread(Run);
            worker.IsBackground = true;
            worker.Start();
        }

        public void Disconnect()
        {
            lock (sync)
            {
                if (Device != null)
                    Device.Close();
                Device = null;
                Writer = null;
                Reader = null;
            }
        }

        /// <summary>
        /// Queues a request; timeout is its reply timeout in ms when it sets no TimeOut itself.
        /// </summary>
        public void AddCommand(int timeout, Protocol cmd)
        {
            lock (sync)
                queue.Enqueue(new KeyValuePair<int, Protocol>(timeout, cmd));
        }

        /// <summary>
        /// Requests queued plus the one in flight, so 0 means every reply has been handled.
        /// </summary>
        public int PacketCount()
        {
            lock (sync)
                return queue.Count + inFlight;
        }

        private void Run()
        {
            while (true)
            {
                if (Device == null && !Open())
                {
                    Thread.Sleep(1000);
                    continue;
                }

                KeyValuePair<int, Protocol> next = new KeyValuePair<int, Protocol>();
                lock (sync)
                {
                    if (queue.Count > 0)
                        next = queue.Dequeue();
                    inFlight = 1;
                }
                try
                {
                    if (next.Value != null)
                        HandOn(next.Value, Transfer(next.Value, next.Value.TimeOut > 0 ? next.Value.TimeOut : next.Key));
                    else if (!Program.StopScreenMeasure && DateTime.Now - lastMeasure >= TimeSpan.FromSeconds(1))
                        Measure();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                lock (sync)
                    inFlight = 0;
                if (next.Value == null)
                    Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Opens the tester and asks its version and serial number. The version reply is a float
        /// hardware version, 3 bytes of firmware version, the keypad kind, a 2-byte number of
        /// units, then the numbers of cells and of slots, one byte each.
        /// </summary>
        private bool Open()
        {
            UsbDevice device = UsbDevice.OpenUsbDevice(new UsbDeviceFinder(DEFINE.VID, DEFINE.PID));
            if (device == null)
                return false;
            lock (sync)
            {
                Writer = device.OpenEndpointWriter(WriteEndpointID.Ep01);
                Reader = device.OpenEndpointReader(ReadEndpointID.Ep01);
                Device = device;
            }

            Protocol version = Request(DEFINE.PROTOCOL_CMD_VERSION);
            if (version != null)
            {
                BinaryReader br = new BinaryReader(new MemoryStream(version.Payload));
                VersionValue value = new VersionValue();
                value.HwVersion = br.ReadSingle();
                value.FwVersion = new int[] { br.ReadByte(), br.ReadByte(), br.ReadByte() };
                value.KeyVersion = (Remote.KeyPad)br.ReadByte();
                value.NumOfUnit = br.ReadUInt16();
                value.NumOfCell = br.ReadByte();
                value.NumOfSlot = br.ReadByte();
                value.Valid = true;
                Version = value;
                Program.numofCell = value.NumOfCell;
            }
            Protocol serial = Request(DEFINE.PROTOCOL_CMD_SERIAL_NUM);
            if (serial != null)
                SerialNum = Encoding.ASCII.GetString(serial.Payload);
            return Device != null;
        }

        /// <summary>
        /// A reading: 4 bytes, then impedance, voltage, current and temperature (see MeterData).
        /// </summary>
        private void Measure()
        {
            lastMeasure = DateTime.Now;
            Protocol reading = Request(DEFINE.PROTOCOL_CMD_MEASURE);
            MainForm main = Program.main;
            if (reading == null || main == null || !main.IsHandleCreated)
                return;
            MeterData data = new MeterData(reading.Payload);
            data.Time = lastMeasure;
            main.BeginInvoke(new Action(() => main.monitorChart1.AddPoint(data)));
        }

        private Protocol Request(int command)
        {
            Protocol cmd = new Protocol();
            cmd.Command = command;
            cmd.Direction = DEFINE.PC_TO_DEVICE;
            return Transfer(cmd, 1000) ? cmd : null;
        }

        /// <summary>
        /// Sends the request and reads its whole reply into it. False when the link fails or the
        /// reply is broken, or is not the request's own (a NACK).
        /// </summary>
        private bool Transfer(Protocol cmd, int timeout)
        {
            UsbEndpointWriter writer = Writer;
            UsbEndpointReader reader = Reader;
            if (writer == null || reader == null)
                return false;

            int command = cmd.Command;
            int length;
            cmd.PrepareSend();
            if (writer.Write(cmd.RawMessage, timeout, out length) != ErrorCode.None)
            {
                Disconnect();
                return false;
            }

            MemoryStream reply = new MemoryStream();
            byte[] buffer = new byte[4096];
            long total = long.MaxValue;
            while (reply.Length < total)
            {
                ErrorCode ec = reader.Read(buffer, timeout, out length);
                if (ec != ErrorCode.None)
                {
                    if (ec != ErrorCode.IoTimedOut)
                        Disconnect();
                    return false;
                }
                reply.Write(buffer, 0, length);
                if (total == long.MaxValue && reply.Length >= Protocol.HEADER_LENGTH)
                    total = Protocol.FrameLength(reply.GetBuffer());
            }
            cmd.RawMessage = reply.ToArray();
            return cmd.PostReceive() && cmd.Command == command;
        }

        /// <summary>
        /// Gives a reply to its request's decoder. The queued request numbers are taken even when
        /// the transfer failed, so they stay in step with the requests.
        /// </summary>
        private static void HandOn(Protocol cmd, bool received)
        {
            if (cmd is ProtocolSendSlotFile)
            {
                short num = ((ProtocolSendSlotFile)cmd).GetReqNum();
                if (received)
                    ((ProtocolSendSlotFile)cmd).Decoding(num);
            }
            else if (cmd is ProtocolSendLogHeaderFile)
            {
                short num = ((ProtocolSendLogHeaderFile)cmd).GetReqNum();
                if (received)
                    ((ProtocolSendLogHeaderFile)cmd).Decoding(num);
            }
            else if (cmd is ProtocolSendLogDataFile)
            {
                short num = ((ProtocolSendLogDataFile)cmd).GetReqNum();
                if (received)
                    ((ProtocolSendLogDataFile)cmd).Decoding(num);
            }
            else if (!received)
                return;
            else if (cmd is ProtocolSendLogListFile)
                ((ProtocolSendLogListFile)cmd).Decoding();
            else if (cmd is ProtocolSendRefFile)
                ((ProtocolSendRefFile)cmd).Decoding();
            else if (cmd is ProtocolSendUnitFile)
                ((ProtocolSendUnitFile)cmd).Decoding();
        }
    }
}
