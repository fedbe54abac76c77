// Tester stand-in behind the USB library replacement: the link side of one connection. Bytes
// written are collected into frames; each complete frame is answered by TesterMemory and the
// reply queued for reading. Frame (numbers little-endian):
//   byte 0 0xA5, byte 1 command, byte 2 direction (1 = PC to device, 0 = device to PC),
//   bytes 3..6 payload length n, bytes 7.. payload, byte 7+n XOR of bytes 1 .. 6+n.
// A frame with a wrong start mark or check is dropped: one byte is skipped and the next 0xA5 is
// taken as a start. After a reset (command 3) the device is gone and every transfer fails.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    internal class TesterSession
    {
        private const byte StartMark = 0xA5;
        private const int MaxPayload = 64 * 1024 * 1024;

        private readonly object sync = new object();
        private readonly TesterMemory memory;
        private readonly List<byte> input = new List<byte>();
        private readonly Queue<byte[]> replies = new Queue<byte[]>();
        private int replyOffset;
        private bool closed;
        private bool gone;

        public TesterSession(TesterMemory memory)
        {
            this.memory = memory;
        }

        public void Close()
        {
            lock (sync)
            {
                closed = true;
                Monitor.PulseAll(sync);
            }
        }

        public ErrorCode Write(byte[] buffer, out int transferLength)
        {
            transferLength = 0;
            if (buffer == null)
                return ErrorCode.InvalidParam;
            lock (sync)
            {
                ErrorCode state = State();
                if (state != ErrorCode.None)
                    return state;
                input.AddRange(buffer);
                transferLength = buffer.Length;
                HandleFrames();
                Monitor.PulseAll(sync);
                return ErrorCode.None;
            }
        }

        public ErrorCode Read(byte[] buffer, int timeout, out int transferLength)
        {
            transferLength = 0;
            if (buffer == null)
                return ErrorCode.InvalidParam;
            lock (sync)
            {
                Stopwatch waited = Stopwatch.StartNew();
                while (true)
                {
                    ErrorCode state = State();
                    if (state != ErrorCode.None)
                        return state;
                    if (replies.Count > 0)
                        break;
                    long left = timeout - waited.ElapsedMilliseconds;
                    if (left <= 0)
                        return ErrorCode.IoTimedOut;
                    Monitor.Wait(sync, (int)left);
                }

                byte[] reply = replies.Peek();
                int n = Math.Min(buffer.Length, reply.Length - replyOffset);
                Buffer.BlockCopy(reply, replyOffset, buffer, 0, n);
                replyOffset += n;
                if (replyOffset == reply.Length)
                {
                    replies.Dequeue();
                    replyOffset = 0;
                }
                transferLength = n;
                return ErrorCode.None;
            }
        }

        private ErrorCode State()
        {
            if (gone)
                return ErrorCode.DeviceNotFound;
            return closed ? ErrorCode.IoCancelled : ErrorCode.None;
        }

        // Handles every complete frame in the input and keeps the bytes of an incomplete one.
        private void HandleFrames()
        {
            int pos = 0;
            while (!gone)
            {
                while (pos < input.Count && input[pos] != StartMark)
                    pos++;
                if (input.Count - pos < 8)
                    break;
                int n = input[pos + 3] | input[pos + 4] << 8 | input[pos + 5] << 16 | input[pos + 6] << 24;
                bool sane = n >= 0 && n <= MaxPayload;
                if (sane && input.Count - pos < 8 + n)
                    break;
                byte check = 0;
                for (int i = pos + 1; sane && i < pos + 7 + n; i++)
                    check ^= input[i];
                if (!sane || check != input[pos + 7 + n])
                {
                    pos++;
                    continue;
                }
                int command = input[pos + 1];
                byte[] payload = input.GetRange(pos + 7, n).ToArray();
                pos += 8 + n;
                Handle(command, payload);
            }
            if (gone)
                input.Clear();
            else
                input.RemoveRange(0, pos);
        }

        private void Handle(int command, byte[] payload)
        {
            byte[] reply;
            try
            {
                reply = memory.Answer(command, payload);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("tester: command " + command + ": " + ex.Message);
                reply = command == TesterMemory.CmdRecvFile ? null : TesterMemory.Nack;
            }
            if (command == TesterMemory.CmdPowerReset)
                gone = true;
            else if (reply != null)
                replies.Enqueue(reply);
        }
    }
}
