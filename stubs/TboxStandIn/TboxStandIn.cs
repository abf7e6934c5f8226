// A plain stand-in for the timing box, which is a device: it answers what TboxCom sends on its
// own serial port, at the other end of a socat pseudo-terminal pair, from one value it holds for
// each parameter. It is no model of a real box's timing or inputs.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using AlvatecUart;
using DradaRia;

namespace TboxStandIn
{
    public class TboxStandIn
    {
        private const byte COM_ALVATEC_MSGID_PARAM_WR = 2;
        private const byte COM_ALVATEC_MSGID_PARAM_RD = 3;
        private const byte COM_ALVATEC_MSGID_PARAM = 4;
        private const byte COM_ALVATEC_MSGID_START_SYNC = 10;
        private const byte COM_ALVATEC_MSGID_PRINT_TEXT = 13;
        private const byte COM_ALVATEC_MSGID_DISPLAY_RADIO_TEXT = 42;
        private const byte COM_ALVATEC_MSGID_NEW_SYNCHRO = 128;
        private const byte COM_PARAMID_TIME_SYNCHRO_STATUS = 30;

        // Value sizes, in the order of TboxCom.paramIdTbl, as TboxCom.ProcessMessage reads them.
        private static readonly byte[] valueSizes =
        {
            2, 13, 2, 16, 16, 1, 6, 1, 1, 2, 2, 8, 2, 1, 2, 12, 8, 4, 1, 1, 1, 16, 8, 16, 1, 3, 1, 3, 1, 2, 1, 1, 1, 7, 12
        };

        public readonly Uart uart;
        public readonly Dictionary<byte, byte[]> parameters = new Dictionary<byte, byte[]>();
        public readonly List<Frame> received = new List<Frame>();

        public TboxStandIn(string portName, AlvatecProduct product, byte model)
        {
            for (int i = 0; i < valueSizes.Length; i++)
            {
                parameters[TboxCom.paramIdTbl[i]] = new byte[valueSizes[i]];
            }
            parameters[TboxCom.paramIdTbl[(int)TboxParameters.ComAlvatecProtocolVersion]][0] = 4;
            byte[] info = parameters[TboxCom.paramIdTbl[(int)TboxParameters.Info]];
            info[4] = (byte)product;
            info[5] = model;
            info[11] = 4;

            SerialPort serialPort = new SerialPort(portName, 115200);
            serialPort.ReadTimeout = 10;
            serialPort.Open();
            uart = new Uart(serialPort);
        }

        /// <summary>
        /// Reads and answers what has come in, then sends; non-zero when the port fails.
        /// </summary>
        public int Poll()
        {
            int error = uart.RxHandle();

            while (uart.RxFrameToRead > 0)
            {
                Answer(uart.ReadFrame());
            }
            return error != 0 ? error : uart.TxHandle();
        }

        private void Answer(Frame frame)
        {
            Console.WriteLine("frame {0}: {1}", frame.Header[0], BitConverter.ToString(frame.Data));
            received.Add(frame);

            Frame reply = new Frame();
            byte[] value;

            switch (frame.Data[0])
            {
                case COM_ALVATEC_MSGID_PARAM_RD:
                    if (parameters.TryGetValue(frame.Data[1], out value))
                    {
                        reply.Data[0] = COM_ALVATEC_MSGID_PARAM;
                        reply.Data[1] = frame.Data[1];
                        value.CopyTo(reply.Data, 2);
                        reply.Length = (byte)(value.Length + 2);
                    }
                    Acknowledge(frame, reply);
                    break;
                case COM_ALVATEC_MSGID_PARAM_WR:
                    value = new byte[frame.Length - 2];
                    Array.Copy(frame.Data, 2, value, 0, value.Length);
                    parameters[frame.Data[1]] = value;
                    Acknowledge(frame, reply);
                    break;
                case COM_ALVATEC_MSGID_START_SYNC:
                    value = new byte[frame.Length - 1];
                    value[0] = 1;
                    Array.Copy(frame.Data, 2, value, 1, value.Length - 1);
                    parameters[COM_PARAMID_TIME_SYNCHRO_STATUS] = value;
                    Array.Copy(frame.Data, reply.Data, frame.Length);
                    reply.Data[0] = COM_ALVATEC_MSGID_NEW_SYNCHRO;
                    reply.Length = frame.Length;
                    uart.addFrameToTheSendingQueue(reply);
                    break;
                case COM_ALVATEC_MSGID_PRINT_TEXT:
                    Console.WriteLine("print: " + Encoding.ASCII.GetString(frame.Data, 2, frame.Length - 3));
                    break;
                case COM_ALVATEC_MSGID_DISPLAY_RADIO_TEXT:
                    Console.WriteLine("radio text: " + Encoding.ASCII.GetString(frame.Data, 6, frame.Data[5]));
                    break;
            }
        }

        private void Acknowledge(Frame frame, Frame reply)
        {
            reply.Header[0] = frame.Header[0];
            reply.Header[1] = Uart.COM_ALVATEC_SIGNAL_ACK;
            uart.addFrameToTheSendingQueue(reply);
        }

        /// <summary>
        /// TboxStandIn.exe PORT [PRODUCT MODEL], by default a TBox of model 41.
        /// </summary>
        public static void Main(string[] args)
        {
            AlvatecProduct product = args.Length > 1 ? (AlvatecProduct)Enum.Parse(typeof(AlvatecProduct), args[1], true) : AlvatecProduct.TBox;
            byte model = args.Length > 2 ? byte.Parse(args[2]) : (byte)41;
            TboxStandIn box = new TboxStandIn(args[0], product, model);

            Console.WriteLine("timing box stand-in: {0} model {1} on {2}", product, model, args[0]);
            while (box.Poll() == 0)
            {
                Thread.Sleep(2);
            }
        }
    }
}
