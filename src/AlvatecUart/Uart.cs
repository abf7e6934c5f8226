/*
 * Turns frames into bytes on a serial port and back, resends a frame that asks for an acknowledge,
 * and sorts what arrives into plain frames and acknowledges that carry data. The caller queues
 * frames with addFrameToTheSendingQueue and keeps calling TxHandle and RxHandle, then reads the
 * two receive queues. The two handles share waitingFrame: TxHandle sets it and stops sending, and
 * Receive clears it when the matching acknowledge arrives, which lets TxHandle go on. Send also
 * updates waitingSends and waitingSentAt, which TxHandle reads to time resends.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace AlvatecUart
{
    /// <summary>
    /// Frame layer over a serial port. On the wire a frame is 0x02, Header[0], Header[1], Length,
    /// the data bytes, then the XOR of Header[0], Header[1], Length and the data bytes. Both handles
    /// are polled by the caller; a non-zero return is a port failure.
    /// </summary>
    public class Uart
    {
        public const byte COM_ALVATEC_SIGNAL_ACK = 2;
        private const byte COM_ALVATEC_SIGNAL_ACK_REQ = 1;
        private const byte FRAME_START = 0x02;
        /// <summary>
        /// Counted from the last send of the waiting frame. The first send is at t=0, and resends
        /// come at 300 ms and 600 ms, each with waitingSends below MAX_SENDS. At 900 ms
        /// waitingSends is 3, so TxHandle fails.
        /// </summary>
        private const int ACK_TIMEOUT_MS = 300;
        private const int MAX_SENDS = 3;

        private readonly SerialPort serialPort;
        private readonly Queue<Frame> txQueue = new Queue<Frame>();
        /// <summary>
        /// Holds every received frame that is not an acknowledge.
        /// </summary>
        private readonly Queue<Frame> rxFrames = new Queue<Frame>();
        /// <summary>
        /// Holds only acknowledges that match the waiting frame and carry data.
        /// </summary>
        private readonly Queue<Frame> rxAckFrames = new Queue<Frame>();
        /// <summary>
        /// Holds bytes across RxHandle calls so that a frame split over several reads can be
        /// rebuilt.
        /// </summary>
        private readonly List<byte> rxBytes = new List<byte>();
        private Frame waitingFrame;
        private int waitingSends;
        private DateTime waitingSentAt;
        /// <summary>
        /// Holds the last number given out. After Reset the first numbered frame gets 1, and in an
        /// unchecked context the number wraps from 255 to 0.
        /// </summary>
        private byte frameNumber;

        /// <summary>
        /// Check this before ReadFrame, because Dequeue on an empty queue throws
        /// InvalidOperationException.
        /// </summary>
        public int RxFrameToRead { get { return rxFrames.Count; } }
        public int RxAckFrameToRead { get { return rxAckFrames.Count; } }

        public Uart(SerialPort sPort)
        {
            serialPort = sPort;
        }

        /// <summary>
        /// TxHandle later overwrites Header[0] unless Header[1] marks an acknowledge, so the caller
        /// sets only Header[1], Data and Length.
        /// </summary>
        public void addFrameToTheSendingQueue(Frame frame)
        {
            txQueue.Enqueue(frame);
        }

        public Frame ReadFrame()
        {
            return rxFrames.Dequeue();
        }

        public Frame ReadAckFrameWithData()
        {
            return rxAckFrames.Dequeue();
        }

        /// <summary>
        /// Clearing waitingFrame also ends a wait that has already failed. waitingSends and
        /// waitingSentAt are set again when the next waiting frame is sent.
        /// </summary>
        public void Reset()
        {
            txQueue.Clear();
            rxFrames.Clear();
            rxAckFrames.Clear();
            rxBytes.Clear();
            waitingFrame = null;
            frameNumber = 0;
        }

        /// <summary>
        /// Sends queued frames while none waits for its acknowledge; a frame that waits is sent
        /// again after ACK_TIMEOUT_MS, and MAX_SENDS sends without an acknowledge fail.
        /// </summary>
        public int TxHandle()
        {
            // An exception from the port write becomes -1.
            try
            {
                if (waitingFrame != null)
                {
                    if ((DateTime.UtcNow - waitingSentAt).TotalMilliseconds >= ACK_TIMEOUT_MS)
                    {
                        if (waitingSends >= MAX_SENDS)
                        {
                            // Every later call also returns -1, because waitingFrame stays set
                            // until an acknowledge arrives or Reset runs.
                            return -1;
                        }
                        Send(waitingFrame);
                    }
                    // While a frame waits, queued frames stay queued, so the send order holds.
                    return 0;
                }
                while ((waitingFrame == null) && (txQueue.Count > 0))
                {
                    Frame frame = txQueue.Dequeue();

                    // An acknowledge keeps the number the caller gave it, because Receive on the
                    // other end matches acknowledges by Header[0].
                    if (frame.Header[1] != COM_ALVATEC_SIGNAL_ACK)
                    {
                        frame.Header[0] = ++frameNumber;
                    }
                    if (frame.Header[1] == COM_ALVATEC_SIGNAL_ACK_REQ)
                    {
                        // Setting this ends the loop, so a frame that requests an acknowledge is
                        // the last one sent in this call. waitingSends starts at 0 and Send makes
                        // it 1.
                        waitingFrame = frame;
                        waitingSends = 0;
                    }
                    Send(frame);
                }
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        private void Send(Frame frame)
        {
            // Adds 5 bytes for the start byte, the two header bytes, the length and the check. A
            // Length of 0 gives 5 bytes.
            byte[] bytes = new byte[frame.Length + 5];

            bytes[0] = FRAME_START;
            bytes[1] = frame.Header[0];
            bytes[2] = frame.Header[1];
            bytes[3] = frame.Length;
            Array.Copy(frame.Data, 0, bytes, 4, frame.Length);
            bytes[frame.Length + 4] = Check(bytes, frame.Length);
            serialPort.Write(bytes, 0, bytes.Length);
            // Updated on every send, but TxHandle reads these only for the waiting frame.
            waitingSends++;
            waitingSentAt = DateTime.UtcNow;
        }

        /// <summary>
        /// Takes IList so that it works on both the outgoing array and rxBytes. It skips the start
        /// byte at index 0. For example, header 1,0, length 1 and data 0x03 give 1^0^1^3 = 3.
        /// </summary>
        private static byte Check(IList<byte> bytes, int length)
        {
            byte check = 0;

            for (int i = 1; i < length + 4; i++)
            {
                check ^= bytes[i];
            }
            return check;
        }

        /// <summary>
        /// Reads what the port holds and queues each whole frame; a partial frame stays for the
        /// next call, and a wrong start or check byte drops one byte.
        /// </summary>
        public int RxHandle()
        {
            try
            {
                int count = serialPort.BytesToRead;

                if (count > 0)
                {
                    byte[] bytes = new byte[count];
                    // Read can return fewer bytes than asked for, so only the returned count is
                    // kept.
                    count = serialPort.Read(bytes, 0, count);
                    rxBytes.AddRange(new ArraySegment<byte>(bytes, 0, count));
                }
            }
            catch
            {
                return -1;
            }

            while (rxBytes.Count > 0)
            {
                if (rxBytes[0] == FRAME_START)
                {
                    // At least 4 bytes are needed to read the length, then Length+5 in all. A
                    // Length of 3 needs 8 buffered bytes.
                    if ((rxBytes.Count < 4) || (rxBytes.Count < rxBytes[3] + 5))
                    {
                        break;
                    }
                    int length = rxBytes[3];

                    // The check byte follows the data, at index length+4.
                    if (Check(rxBytes, length) == rxBytes[length + 4])
                    {
                        Frame frame = new Frame();

                        frame.Header[0] = rxBytes[1];
                        frame.Header[1] = rxBytes[2];
                        frame.Length = (byte)length;
                        // Replaces the 255-byte array with exactly length bytes.
                        frame.Data = rxBytes.GetRange(4, length).ToArray();
                        rxBytes.RemoveRange(0, length + 5);
                        Receive(frame);
                        // Goes on parsing any further frame already in the buffer.
                        continue;
                    }
                }
                // Drops one byte when it is not a start byte or the check fails, so parsing
                // resumes at the next 0x02.
                rxBytes.RemoveAt(0);
            }
            return 0;
        }

        /// <summary>
        /// Drops an acknowledge that arrives when no frame waits or whose number differs. An
        /// acknowledge with no data only ends the wait.
        /// </summary>
        private void Receive(Frame frame)
        {
            if (frame.Header[1] != COM_ALVATEC_SIGNAL_ACK)
            {
                rxFrames.Enqueue(frame);
            }
            else if ((waitingFrame != null) && (frame.Header[0] == waitingFrame.Header[0]))
            {
                waitingFrame = null;
                if (frame.Length > 0)
                {
                    rxAckFrames.Enqueue(frame);
                }
            }
        }
    }
}
