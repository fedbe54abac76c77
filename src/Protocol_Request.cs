/*
 * Builds the PC-to-device request messages and decodes some device replies, each class deriving
 * from Protocol and setting Command, Direction and Payload, sometimes TimeOut. Most one-argument
 * constructors pack a 16-bit number into a two-byte payload, and many call PrepareSend, whose
 * result some then print through RawMessage. Replies are handled by the Decoding methods, which
 * check PostReceive and the direction. Slot-file replies replace a unit's rows in the Record table
 * and are also saved to disk, while logger replies go to the logger panel. Static FIFO queues
 * record the numbers sent so GetReqNum can return them in send order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BatteryLink
{
    public class ProtocolRequestUnit : Protocol
    {
        public ProtocolRequestUnit()
        {
            Command = DEFINE.PROTOCOL_CMD_SEND_UNIT;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }

        public ProtocolRequestUnit(short num)
        {
            Command = DEFINE.PROTOCOL_CMD_SEND_UNIT;
            Direction = DEFINE.PC_TO_DEVICE;
            // BitConverter uses the machine's byte order, so on a little-endian host num 258 gives
            // the payload {0x02, 0x01}.
            Payload = new byte[] { BitConverter.GetBytes(num)[0], BitConverter.GetBytes(num)[1] };
            this.PrepareSend();
        }
        public void Decoding()
        {
            // Payloads of two bytes or fewer hold only the unit number and nothing after it, so
            // decoding stops here.
            if (this.Payload.Length <= 2)
                return;

            BinaryReader br = new BinaryReader(new MemoryStream(this.Payload));

            short unit = br.ReadInt16();

            byte[] data = new byte[this.Payload.Length];
            Buffer.BlockCopy(this.Payload, 2, data, 0, this.Payload.Length - 2);
        }
    }

    public class ProtocolUnitEdit : Protocol
    {
        public ProtocolUnitEdit(DataSet.UnitRow row)
        {
            Command = DEFINE.PROTOCOL_CMD_RECV_UNIT;
            Direction = DEFINE.PC_TO_DEVICE;
            // A fixed 518-byte buffer holds the 2-byte id followed by the row's raw data, leaving
            // 516 bytes for it; a MemoryStream over an existing array cannot grow, so writing past
            // 518 bytes throws.
            Payload = new byte[518];
            BinaryWriter writer = new BinaryWriter(new MemoryStream(this.Payload));
            writer.Write((UInt16)row.Id);

            writer.Write(row.ToRawData());
        }
    }
    // slot 파일을 GW로 부터 수신
    public class ProtocolSendSlotFile : Protocol
    {
        /// <summary>
        /// Shared by every instance; constructors enqueue each non-negative number sent and
        /// GetReqNum dequeues them in the same order.
        /// </summary>
        private static readonly Queue<short> reqlist = new Queue<short>();
        public ProtocolSendSlotFile(short num)
        {
            Command = DEFINE.PROTOCOL_CMD_SEND_SLOT_FILE;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = new byte[] { BitConverter.GetBytes(num)[0], BitConverter.GetBytes(num)[1] };
            TimeOut = 10000;
            // Negative numbers are still sent but are not queued, so they are never returned by
            // GetReqNum.
            if (num >= 0)
                ProtocolSendSlotFile.reqlist.Enqueue(num);
        }
        public short GetReqNum()
        {
            // Queue.Dequeue throws InvalidOperationException when no number is waiting, so calls
            // must not outnumber the queued requests.
            return ProtocolSendSlotFile.reqlist.Dequeue();
        }
        public void Decoding(int unitNum)
        {
            // Only replies that pass PostReceive and come from the device are processed.
            if (this.PostReceive() && this.Direction == DEFINE.DEVICE_TO_PC)
            {
                // The UI culture set here decides which language ResourceManager uses for the
                // download-status string written further down.
                if ((string)Program.setting["Language"] == "ko-KR")
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ko-KR");
                }
                else
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");


                // Ticks are 100 ns units, so the console lines below divide the difference by 1e7
                // to print elapsed seconds.
                Program.start = DateTime.Now.Ticks;
                BinaryReader br = new BinaryReader(new MemoryStream(this.Payload));
                Program.recordDataTable.BeginLoadData();
                // The unit's old records are deleted in the database before the table is reloaded,
                // so the bulk insert below replaces that unit's data.
                Program.recordAdapter.DeleteByUnit(unitNum);
                Program.recordDataTable = Program.recordAdapter.GetData();
                Program.unitAdapter.Update(Program.unitDataTable);
                Console.WriteLine("1 {0} sec", (DateTime.Now.Ticks - Program.start) / 1e7);

                List<DataSet.RecordRow> records = new List<DataSet.RecordRow>();

                // The state bytes form a table of 100 per cell starting at payload offset 5, one
                // byte per slot.
                for (int i = 0; i < Program.numofCell; i++)
                {
                    for (int j = 0; j < 100; j++)
                    {
                        // For example, cell index 2 and slot index 7 read the state byte at 5 +
                        // 207 = 212.
                        int stateOffset = 5 + (100 * i + j);
                        // A payload shorter than the full table ends this cell's scan early, and
                        // each later cell then breaks on its first slot.
                        if (stateOffset >= this.Payload.Length)
                            break;

                        br.BaseStream.Seek(stateOffset, SeekOrigin.Begin);
                        byte slotState = br.ReadByte();

                        // A zero state byte means an empty slot; any other value marks a record,
                        // and that value minus one is passed to GetDataFromRaw.
                        if (slotState != 0x00)
                        {
                            DataSet.RecordRow row = Program.recordDataTable.NewRecordRow();
                            // Cell and slot numbers are stored 1-based, and the reader is passed
                            // positioned just after the state byte.
                            row.GetDataFromRaw(br, unitNum, i + 1, j + 1, slotState - 1);
                            records.Add(row);
                        }
                    }
                }
                
                Console.WriteLine("21 {0} sec", (DateTime.Now.Ticks - Program.start) / 1e7);
                // The new rows are inserted with SqlCeBulkCopy over the adapter's connection
                // string instead of through the adapter.
                using (ErikEJ.SqlCe.SqlCeBulkCopy bulkCopy = new ErikEJ.SqlCe.SqlCeBulkCopy(Program.recordAdapter.Connection.ConnectionString, ErikEJ.SqlCe.SqlCeBulkCopyOptions.Default))
                {
                    bulkCopy.DestinationTableName = "Record";
                    bulkCopy.WriteToServer(records);
                }
                Console.WriteLine("22 {0} sec", (DateTime.Now.Ticks - Program.start) / 1e7);
                Program.recordDataTable.EndLoadData();
                Console.WriteLine("3 {0} sec", (DateTime.Now.Ticks - Program.start) / 1e7);


                // Unit 테이블에 다운로드 여부 업데이트
                Console.WriteLine(Program.ResourceManager.GetString("STR_DOWNLOADED"));
                // FindById returns null when the unit has no row, and setting Download on it would
                // then throw.
                Program.unitDataTable.FindById(unitNum).Download = Program.ResourceManager.GetString("STR_DOWNLOADED");
                Program.unitAdapter.Update(Program.unitDataTable);
                Console.WriteLine("4 {0} sec", (DateTime.Now.Ticks - Program.start) / 1e7);

                // The report view refreshes only if it exists and its window handle has been
                // created.
                if (Program.report != null && Program.report.IsHandleCreated)
                    Program.report.SlotSelectRefresh();
                Console.WriteLine("5 {0} sec", (DateTime.Now.Ticks - Program.start) / 1e7);

                // 읽어온 slot 파일을 data 폴더에도 자동으로 저장
                File.WriteAllBytes(Program.comm.DataPath + "\\PLACE" + string.Format("{0:000}", unitNum) + ".DAT", this.Payload);
            }
        }
    }

    public class ProtocolDelRef : Protocol
    {
        public ProtocolDelRef()
        {
            Command = DEFINE.PROTOCOL_CMD_DEL_REF;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
            TimeOut = 5000;
        }
        public ProtocolDelRef(short num)
        {
            Command = DEFINE.PROTOCOL_CMD_DEL_REF;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = new byte[] { BitConverter.GetBytes(num)[0], BitConverter.GetBytes(num)[1] };
            this.PrepareSend();
        }
    }
    public class ProtocolDelUnit : Protocol
    {
        public ProtocolDelUnit()
        {
            Command = DEFINE.PROTOCOL_CMD_DEL_UNIT;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }
        public ProtocolDelUnit(short num)
        {
            Command = DEFINE.PROTOCOL_CMD_DEL_UNIT;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = new byte[] { BitConverter.GetBytes(num)[0], BitConverter.GetBytes(num)[1] };
            this.PrepareSend();
            Console.WriteLine(Util.GetHexString(this.RawMessage, 0, this.RawMessage.Length));
        }
    }
    public class ProtocolClearUnit : Protocol
    {
        public ProtocolClearUnit()
        {
            Command = DEFINE.PROTOCOL_CMD_CLEAR_UNIT;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }
        public ProtocolClearUnit(short num)
        {
            Command = DEFINE.PROTOCOL_CMD_CLEAR_UNIT;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = new byte[] { BitConverter.GetBytes(num)[0], BitConverter.GetBytes(num)[1] };
            this.PrepareSend();
            Console.WriteLine(Util.GetHexString(this.RawMessage, 0, this.RawMessage.Length));
        }
    }
    public class ProtocolDelSlot : Protocol
    {
        public ProtocolDelSlot()
        {
            Command = DEFINE.PROTOCOL_CMD_DEL_SLOT;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }

        public ProtocolDelSlot(short unitNum, short cellNum, short slotNum)
        {
            Command = DEFINE.PROTOCOL_CMD_DEL_SLOT;
            Direction = DEFINE.PC_TO_DEVICE;
            // Six bytes: unit, cell and slot numbers, two bytes each in machine byte order.
            Payload = new byte[] { BitConverter.GetBytes(unitNum)[0], BitConverter.GetBytes(unitNum)[1],
                                   BitConverter.GetBytes(cellNum)[0], BitConverter.GetBytes(cellNum)[1],
                                   BitConverter.GetBytes(slotNum)[0], BitConverter.GetBytes(slotNum)[1],
            };
            this.PrepareSend();
            // Prints the message built by PrepareSend as hex on the console.
            Console.WriteLine(Util.GetHexString(this.RawMessage, 0, this.RawMessage.Length));
        }
    }
    public class ProtocolSendFile : Protocol
    {
        public ProtocolSendFile()
        {
            Command = DEFINE.PROTOCOL_CMD_RECV_FILE;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }
        public ProtocolSendFile(string fileName, MemoryStream ims)
        {
            Command = DEFINE.PROTOCOL_CMD_RECV_FILE;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;

            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);

            // The file name occupies the first 20 bytes; the Seek below makes the content always
            // start at offset 20, and a shorter name leaves zero bytes in the gap.
            writer.Write(Util.StrToByteArray(fileName)); // 20 byte FileName
            writer.Seek(20, SeekOrigin.Begin);
            writer.Write(ims.ToArray());

            // Payload is the name field followed by the full contents of ims.
            Payload = memoryStream.ToArray();
            
                                            
            if (fileName == "REF.LZ4")
                Console.WriteLine("-----");
        }
    }
    public class ProtocolReciveFile : Protocol
    {
        public ProtocolReciveFile()
        {
            Command = 91;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }

        public ProtocolReciveFile(string fileName, string path)
        {
            Command = 91;
            Direction = DEFINE.PC_TO_DEVICE;
            byte[] fileNameTmp = Util.StrToByteArray(fileName); // 20byte
            byte[] pathTmp = Util.StrToByteArray(path); // 20 byte
            // Two 20-byte fields: file name at offset 0 and path at offset 20, with unused bytes
            // left zero; a path longer than 20 bytes makes BlockCopy throw.
            Payload = new byte[40]; 

            Buffer.BlockCopy(fileNameTmp, 0, Payload, 0, fileNameTmp.Length);
            Buffer.BlockCopy(pathTmp, 0, Payload, 20, pathTmp.Length);

            this.PrepareSend();
        }
        public void Decoding()
        {
            // Only replies that pass PostReceive and come from the device are processed.
            if (PostReceive() && Direction == DEFINE.DEVICE_TO_PC)
            { 
                    byte[] txData = new byte[2048];

                    for (int len = 0; len < 200; len += 1)
                    {
                        // Blocks are flagged by a bitmap starting at payload offset 3, most
                        // significant bit first.
                        int bitmapIndex = 3 + len / 8;
                        if (bitmapIndex >= this.Payload.Length)
                            break;

                        // For block 10, bitmap byte 3 + 1 = 4 is tested with mask 0x80 >> 2 =
                        // 0x20.
                        if ((this.Payload[bitmapIndex] & (0x80 >> (len % 8))) != 0)
                        {
                            // Flagged 2048-byte blocks start at offset 128, so block 10 begins at
                            // 128 + 20480 = 20608.
                            int blockOffset = 128 + (2048 * len);
                            // Blocks that would run past the end of the payload end the scan.
                            if (blockOffset + 2048 > this.Payload.Length)
                                break;

                            Buffer.BlockCopy(this.Payload, blockOffset, txData, 0, 2048); 
                        }
                    }
            }
        }
    }

    public class ProtocolRequestSlot : Protocol
    {
        public ProtocolRequestSlot(ushort unitnum)
        {
            Command = 18;
            Direction = DEFINE.PC_TO_DEVICE;
            byte[] raw = new byte[2];

            BinaryWriter writer = new BinaryWriter(new MemoryStream(raw));
            // BinaryWriter always writes little-endian, so the payload is the unit number low byte
            // first.
            writer.Write(unitnum);
            Payload = raw;
        }



        public void Decoding()
        {
            byte[] buffer = new byte[65];

            for (int i = 0; i < 200; i += 1)
            {
            }
        }

    
    }

    public class ProtocolSendLogListFile : Protocol
    {
        public ProtocolSendLogListFile()
        {
            Command = DEFINE.PROTOCOL_CMD_LOGGER_LIST;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
            // TimeOut is set to 10000 here, as for the slot-file request.
            TimeOut = 10000;
        }
       
        public void Decoding()
        {
            // Only replies that pass PostReceive and come from the device are processed.
            if (this.PostReceive() && this.Direction == DEFINE.DEVICE_TO_PC)
            {
                // The raw payload is handed whole to the logger panel's slot-usage parser.
                LoggerPannel.ReadLoggerSlotUsage(this.Payload);
            }
        }
    }
  
    public class ProtocolSendLogHeaderFile : Protocol
    {
        /// <summary>
        /// Each logger request class keeps its own queue, so header and data numbers are matched
        /// separately.
        /// </summary>
        private static readonly Queue<short> reqlist = new Queue<short>();
        public ProtocolSendLogHeaderFile()
        {
            Command = DEFINE.PROTOCOL_CMD_LOGGER_HEADER;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }
        
        public ProtocolSendLogHeaderFile(short num)
        {
            Command = DEFINE.PROTOCOL_CMD_LOGGER_HEADER;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = new byte[] { BitConverter.GetBytes(num)[0], BitConverter.GetBytes(num)[1] };
            this.PrepareSend();
            // Every number is queued, unlike the slot-file request, which skips negative ones.
            ProtocolSendLogHeaderFile.reqlist.Enqueue(num);
        }
        public short GetReqNum()
        {
            // Throws InvalidOperationException when the queue is empty.
            return ProtocolSendLogHeaderFile.reqlist.Dequeue();
        }
        public void Decoding(int id)
        {
            // Payloads of two bytes or fewer are ignored, so nothing reaches the panel.
            if (this.Payload.Length <= 2)
                return;

            // The id is passed through with the payload for the panel to parse.
            Program.main.loggerPannel1.ReadLoggerHeader(id, this.Payload);
        }
    }
    public class ProtocolSendLogDataFile : Protocol
    {
        /// <summary>
        /// Holds the numbers sent by this class only, in FIFO order.
        /// </summary>
        private static readonly Queue<short> reqlist = new Queue<short>();
        public ProtocolSendLogDataFile()
        {
            Command = DEFINE.PROTOCOL_CMD_LOGGER_DATA;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }
        public ProtocolSendLogDataFile(short num)
        {
            Command = DEFINE.PROTOCOL_CMD_LOGGER_DATA;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = new byte[] { BitConverter.GetBytes(num)[0], BitConverter.GetBytes(num)[1] };
            this.PrepareSend();
            ProtocolSendLogDataFile.reqlist.Enqueue(num);
        }
        public short GetReqNum()
        {
            return ProtocolSendLogDataFile.reqlist.Dequeue();
        }

        public void Decoding(int id)
        {
            // Payloads of two bytes or fewer are ignored.
            if (this.Payload.Length <= 2)
                return;

            Program.main.loggerPannel1.ReadLoggerData(id, this.Payload);
        }

        
    }
    //logger 관련
    public class ProtocolDelLogData : Protocol
    {
        public ProtocolDelLogData()
        {
            Command = DEFINE.PROTOCOL_CMD_LOGGER_DELETE;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }
        public ProtocolDelLogData(short slot)
        {
            Command = DEFINE.PROTOCOL_CMD_LOGGER_DELETE;
            Direction = DEFINE.PC_TO_DEVICE;
            // Two-byte slot number in machine byte order.
            Payload = new byte[] { BitConverter.GetBytes(slot)[0], BitConverter.GetBytes(slot)[1] };
            this.PrepareSend();
            Console.WriteLine(Util.GetHexString(this.RawMessage, 0, this.RawMessage.Length));
        }
    }
    public class ProtocolClearLogData : Protocol
    {
        public ProtocolClearLogData()
        {
            Command = DEFINE.PROTOCOL_CMD_LOGGER_CLEAR;
            Direction = DEFINE.PC_TO_DEVICE;
            Payload = null;
        }

    }
}
