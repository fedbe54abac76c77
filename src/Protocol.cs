using System;
using System.IO;

namespace BatteryLink
{
    /// <summary>
    /// Base of every request to the tester and of its reply. Frame on the USB link (numbers
    /// little-endian):
    ///   byte 0       0xA5 start mark
    ///   byte 1       command (DEFINE.PROTOCOL_CMD_*)
    ///   byte 2       direction: 1 = PC to device (DEFINE.PC_TO_DEVICE), 0 = device to PC
    ///   bytes 3..6   payload length n
    ///   bytes 7..    payload (n bytes)
    ///   byte 7+n     check: XOR of bytes 1 .. 6+n
    /// A frame is 8 + n bytes long. The reply to a request carries the request's command, or
    /// PROTOCOL_CMD_ACK / PROTOCOL_CMD_NACK.
    /// </summary>
    public class Protocol
    {
        public const byte START_MARK = 0xA5;
        public const int HEADER_LENGTH = 7;

        public int Command { get; set; }
        public bool Direction { get; set; }
        public byte[] Payload { get; set; }
        /// <summary>
        /// Reply timeout in ms; 0 leaves it to the timeout given to Comm.AddCommand.
        /// </summary>
        public int TimeOut { get; set; }
        public byte[] RawMessage { get; set; }

        /// <summary>
        /// Builds RawMessage from Command, Direction and Payload (null sends no payload).
        /// </summary>
        public void PrepareSend()
        {
            int length = Payload == null ? 0 : Payload.Length;
            byte[] frame = new byte[HEADER_LENGTH + length + 1];
            frame[0] = START_MARK;
            frame[1] = (byte)Command;
            frame[2] = (byte)(Direction ? 1 : 0);
            Buffer.BlockCopy(BitConverter.GetBytes(length), 0, frame, 3, 4);
            if (length > 0)
                Buffer.BlockCopy(Payload, 0, frame, HEADER_LENGTH, length);
            frame[frame.Length - 1] = Check(frame, frame.Length - 1);
            RawMessage = frame;
        }

        /// <summary>
        /// Reads a received frame in RawMessage back into Command, Direction and Payload. False,
        /// with the fields left as they were, for a frame that is short, broken or fails its check.
        /// </summary>
        public bool PostReceive()
        {
            byte[] frame = RawMessage;
            if (frame == null || frame.Length < HEADER_LENGTH + 1 || frame[0] != START_MARK)
                return false;
            if (FrameLength(frame) != frame.Length || Check(frame, frame.Length - 1) != frame[frame.Length - 1])
                return false;

            Command = frame[1];
            Direction = frame[2] != 0;
            Payload = new byte[frame.Length - HEADER_LENGTH - 1];
            Buffer.BlockCopy(frame, HEADER_LENGTH, Payload, 0, Payload.Length);
            return true;
        }

        /// <summary>
        /// Whole frame length told by the first HEADER_LENGTH bytes of a frame.
        /// </summary>
        public static long FrameLength(byte[] header)
        {
            return HEADER_LENGTH + (long)BitConverter.ToUInt32(header, 3) + 1;
        }

        private static byte Check(byte[] frame, int end)
        {
            byte check = 0;
            for (int i = 1; i < end; i++)
                check ^= frame[i];
            return check;
        }
    }

    // reference list (REF.DAT) from the tester
    public class ProtocolSendRefFile : Protocol
    {
        public ProtocolSendRefFile()
        {
            Command = DEFINE.PROTOCOL_CMD_SEND_REF_FILE;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
            TimeOut = 10000;
        }

        public void Decoding()
        {
            if (this.PostReceive() && this.Direction == DEFINE.DEVICE_TO_PC)
                File.WriteAllBytes(Path.Combine(Program.comm.DataPath, "REF.DAT"), this.Payload);
        }
    }

    // unit list (ULIST.DAT) from the tester
    public class ProtocolSendUnitFile : Protocol
    {
        public ProtocolSendUnitFile()
        {
            Command = DEFINE.PROTOCOL_CMD_SEND_UNIT_FILE;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
            TimeOut = 10000;
        }

        /// <summary>
        /// Keeps the list as ULIST.DAT and makes the Unit table hold one row per record in use:
        /// 516-byte records from byte 4, in use when either of the first two bytes is not 0.
        /// Record j is unit j + 1.
        /// </summary>
        public void Decoding()
        {
            if (!this.PostReceive() || this.Direction != DEFINE.DEVICE_TO_PC)
                return;

            File.WriteAllBytes(Path.Combine(Program.comm.DataPath, "ULIST.DAT"), this.Payload);
            Program.unitAdapter.DeleteAll();
            Program.unitDataTable.Clear();
            for (int j = 0; 4 + 516 * (j + 1) <= this.Payload.Length; j++)
            {
                int offset = 4 + 516 * j;
                if (this.Payload[offset] == 0 && this.Payload[offset + 1] == 0)
                    continue;

                DataSet.UnitRow row = Program.unitDataTable.NewUnitRow();
                row.Id = j + 1;
                byte[] raw = new byte[516];
                Buffer.BlockCopy(this.Payload, offset, raw, 0, 516);
                row.RawData = raw;
                Program.unitDataTable.AddUnitRow(row);
            }
            Program.unitAdapter.Update(Program.unitDataTable);
        }
    }

    public class ProtocolReset : Protocol
    {
        public ProtocolReset()
        {
            Command = DEFINE.PROTOCOL_CMD_POWER_RESET;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }
    }

    // a key of the tester's keypad or dial (DEFINE.K_*, ENRIGHT, ENLEFT, ENSW)
    public class ProtocolKey : Protocol
    {
        public ProtocolKey(int key)
        {
            Command = DEFINE.PROTOCOL_CMD_KEY;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = BitConverter.GetBytes((ushort)key);
            this.PrepareSend();
        }
    }
}
