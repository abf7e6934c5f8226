/*
 * Drives a serial-connected timing box through an AlvatecUart.Uart. Outgoing requests are built as
 * frames and queued, and incoming frames are decoded into cached properties and events. OpenPort
 * configures and opens the port and queues a protocol-version read; the caller must then call
 * HandleCom repeatedly to push queued frames out and decode replies. A supported protocol-version
 * reply requests device info, and the first device-info reply sets connected and starts a grouped
 * parameter reload that ReloadParameters and ProcessMessage advance together through
 * loadParamGroup. Setter methods only queue write frames and never change the cached properties,
 * which change only when the box sends values back.
 */
using System;
using System.IO.Ports;
using AlvatecUart;

namespace DradaRia
{
    /// <summary>
    /// Not thread-safe by construction: HandleCom, the setters and the event handlers all share
    /// tBoxUart's queue and the cached properties, so calls are expected from one polling thread.
    /// </summary>
    public class TboxCom
    {
        /// <summary>
        /// Highest protocol version accepted; a higher version in the version reply makes
        /// ProcessMessage close the port with ProtocolVersionNotSupported.
        /// </summary>
        public readonly byte COM_ALVATEC_PROTOCOL_VERSION_SUPPORTED = 4;

        /// <summary>
        /// Radio region codes, exposed as readonly instance fields rather than constants, so
        /// callers reach them through a TboxCom instance.
        /// </summary>
        public readonly byte RADIO_LOC_EUROPE = 0;
        public readonly byte RADIO_LOC_US = 1;
        public readonly byte RADIO_LOC_INDIA = 2;
        public readonly byte RADIO_LOC_JAPAN = 3;
        public readonly byte RADIO_LOC_RUSSIA = 4;

        /* pwr_sts register bits */
        public readonly byte PWR_STS_POWER_ON_FLAG = 0x01;
        /// <summary>
        /// Like the power-on flag above it, each PWR_STS_* value is a single-bit mask to test
        /// against paramPwrSts, e.g. (paramPwrSts &amp; PWR_STS_USB_POWER_FLAG) != 0.
        /// </summary>
        public readonly byte PWR_STS_USB_POWER_FLAG = 0x02;
        public readonly byte PWR_STS_BATT_CHARGING_FLAG = 0x04;
        public readonly byte PWR_STS_BATT_CHARGED_FLAG = 0x08;
        public readonly byte PWR_STS_BATT_CHARGE500_FLAG = 0x10;

        /// <summary>
        /// Upper bound for the precision argument of setTimePrecision; larger values are dropped
        /// without sending anything.
        /// </summary>
        public readonly byte TIME_MAX_PRECISION = 5;                        /* com use */

        // Messages to send
        private const byte COM_ALVATEC_MSGID_PARAM_WR = 2;
        /// <summary>
        /// Outgoing message IDs go in Data[0] of a frame. Parameter reads use PARAM_RD with the
        /// parameter ID in Data[1]; writes use PARAM_WR with the ID in Data[1] and the value from
        /// Data[2] on.
        /// </summary>
        private const byte COM_ALVATEC_MSGID_PARAM_RD = 3;
        /// <summary>
        /// Incoming parameter values arrive under this ID, with the parameter ID in Data[1];
        /// ProcessMessage dispatches on it.
        /// </summary>
        private const byte COM_ALVATEC_MSGID_PARAM = 4;            /* par-action */
        private const byte COM_ALVATEC_MSGID_FS = 5;
        private const byte COM_ALVATEC_MSGID_RESET_BATT = 6;
        /// <summary>
        /// Used by startSynchro, which is the only sender here that puts a message other than a
        /// parameter read or write in Data[0].
        /// </summary>
        private const byte COM_ALVATEC_MSGID_START_SYNC = 10;
        private const byte COM_ALVATEC_MSGID_DOWNLOAD_RUN = 11;
        private const byte COM_ALVATEC_MSGID_RECALL_TIME = 12;
        private const byte COM_ALVATEC_MSGID_PRINT_TEXT = 13;
        /// <summary>
        /// Used by sendMledRadioText.
        /// </summary>
        private const byte COM_ALVATEC_MSGID_DISPLAY_RADIO_TEXT = 42;       // dev side

        // Messages received
        private const byte COM_ALVATEC_MSGID_NEW_SYNCHRO = 128;
        /// <summary>
        /// Of the incoming IDs, ProcessMessage acts on NEW_SYNCHRO, NEW_TIME and TIME_TICK_OUT plus
        /// PARAM; any other Data[0] value falls through its switch without effect.
        /// </summary>
        private const byte COM_ALVATEC_MSGID_NEW_TIME = 129;
        private const byte COM_ALVATEC_MSGID_RECALLED_TIME = 130;
        private const byte COM_ALVATEC_MSGID_TIME_TICK_OUT = 131;
        private const byte COM_ALVATEC_MSGID_RADIO_TEST = 132;

        /// <summary>
        /// Parameter IDs sit in Data[1] of read, write and reply frames. The ones received back are
        /// also listed in paramIdTbl, whose order decides what readParameter sends.
        /// </summary>
        private const byte COM_PARAMID_ALVATEC_PROTOCOL_VERSION = 1;
        private const byte COM_PARAMID_DEVICE_INFO = 2;
        private const byte COM_PARAMID_POWER_STATUS = 4;
        private const byte COM_PARAMID_RADIO_INFO = 5;
        private const byte COM_PARAMID_TEST_STATUS = 6;
        private const byte COM_PARAMID_BUZZER_CTRL = 10;
        private const byte COM_PARAMID_RUN_CNT = 11;
        private const byte COM_PARAMID_BLE_CTRL = 12;
        private const byte COM_PARAMID_BLE_PASSWORD = 13;
        private const byte COM_PARAMID_TBOX_NAME = 14;
        private const byte COM_PARAMID_PRINTER_CTRL = 15;               // dev side
        private const byte COM_PARAMID_RADIO_GROUP = 17;
        private const byte COM_PARAMID_RADIO_CTRL = 18;
        private const byte COM_PARAMID_GPS_STATUS = 20;
        private const byte COM_PARAMID_GPS_LOCATION = 21;
        private const byte COM_PARAMID_TIME_SYNCHRO_STATUS = 30;
        private const byte COM_PARAMID_TIME_TIMEZONE = 31;
        private const byte COM_PARAMID_TIME_PRECISION = 32;             // on dev side it's displayed result precision
        private const byte COM_PARAMID_DEVICE_TIME = 33;
        private const byte COM_PARAMID_SYNCHRO_REG_CTRL = 34;
        private const byte COM_PARAMID_TBOX_INPUTS_LOCKTIME = 40;
        private const byte COM_PARAMID_TBOX_INPUTS_CHN_MAPPING = 41;
        private const byte COM_PARAMID_RADIO_INPUTS_LOCKTIME = 42;
        private const byte COM_PARAMID_RADIO_INPUTS_CHN_MAPPING = 43;
        private const byte COM_PARAMID_RADIO_INPUTS_SN = 44;
        private const byte COM_PARAMID_RADIO_INPUTS_NB = 45;
        private const byte COM_PARAMID_INPUTS_DISABLE_STS = 46;
        private const byte COM_PARAMID_INPUTS_MERGE = 49;
        private const byte COM_PARAMID_RS232_1_SETTINGS = 50;
        private const byte COM_PARAMID_RS232_1_TIME_TICK_OUT = 51;
        private const byte COM_PARAMID_RS232_2_SETTINGS = 52;
        private const byte COM_PARAMID_RS232_2_TIME_TICK_OUT = 53;
        private const byte COM_PARAMID_USB_CDC_SETTINGS = 60;
        private const byte COM_PARAMID_USB_TIME_TICK_OUT = 61;
        private const byte COM_PARAMID_DISPLAY_MODE = 65;               // ALVATEC device side only
        private const byte COM_PARAMID_AUTOTIMING_CTRL = 81;
        private const byte COM_PARAMID_AUTOTIMING_SETTINGS = 82;
        private const byte COM_PARAMID_AUTOTIMING_TIME_LIMITS = 83;

        /// <summary>
        /// Value placed in Header[1] of each frame; every setter here asks for an acknowledgement
        /// except startSynchro, printLine and sendMledRadioText.
        /// </summary>
        private const byte COM_ALVATEC_SIGNAL_NO_ACK_REQ = 0;
        private const byte COM_ALVATEC_SIGNAL_ACK_REQ = 1;

        // Parameters ID received from the TBox
        public static readonly byte[] paramIdTbl =
        {
            COM_PARAMID_ALVATEC_PROTOCOL_VERSION,
            COM_PARAMID_DEVICE_INFO,
            COM_PARAMID_RADIO_INFO,
            COM_PARAMID_BLE_PASSWORD,
            COM_PARAMID_TBOX_NAME,
            COM_PARAMID_TEST_STATUS,
            COM_PARAMID_POWER_STATUS,
            COM_PARAMID_BLE_CTRL,
            COM_PARAMID_BUZZER_CTRL,
            COM_PARAMID_RUN_CNT,
            COM_PARAMID_GPS_STATUS,
            COM_PARAMID_GPS_LOCATION,
            COM_PARAMID_TIME_PRECISION,
            COM_PARAMID_SYNCHRO_REG_CTRL,
            COM_PARAMID_TIME_TIMEZONE,
            COM_PARAMID_TIME_SYNCHRO_STATUS,
            COM_PARAMID_TBOX_INPUTS_LOCKTIME,
            COM_PARAMID_TBOX_INPUTS_CHN_MAPPING,
            COM_PARAMID_INPUTS_MERGE,
            COM_PARAMID_RADIO_GROUP,
            COM_PARAMID_RADIO_CTRL,
            COM_PARAMID_RADIO_INPUTS_LOCKTIME,
            COM_PARAMID_RADIO_INPUTS_CHN_MAPPING,
            COM_PARAMID_RADIO_INPUTS_SN,
            COM_PARAMID_RADIO_INPUTS_NB,
            COM_PARAMID_RS232_1_SETTINGS,
            COM_PARAMID_RS232_1_TIME_TICK_OUT,
            COM_PARAMID_RS232_2_SETTINGS,
            COM_PARAMID_RS232_2_TIME_TICK_OUT,
            COM_PARAMID_USB_CDC_SETTINGS,
            COM_PARAMID_USB_TIME_TICK_OUT,
            COM_PARAMID_DISPLAY_MODE,
            COM_PARAMID_AUTOTIMING_CTRL,
            COM_PARAMID_AUTOTIMING_SETTINGS,
            COM_PARAMID_AUTOTIMING_TIME_LIMITS,
        };

        #region  Events

        /// <summary>
        /// Raised for each NEW_TIME message with a TimeStamp built from the frame; the value is not
        /// cached on this object.
        /// </summary>
        public event EventHandler<TimeStamp> NewTimeStamp;

        /// <summary>
        /// Null-conditional invoke, so raising with no subscribers is a no-op; overriding lets a
        /// subclass intercept every timestamp.
        /// </summary>
        protected virtual void NewTimeStampReceived(TimeStamp time)
        {
            NewTimeStamp?.Invoke(this, time);
        }

        /// <summary>
        /// Raised for each TIME_TICK_OUT message, separately from NewTimeStamp.
        /// </summary>
        public event EventHandler<TimeStamp> NewTimeTick;

        protected virtual void NewTimeTickReceived(TimeStamp time)
        {
            NewTimeTick?.Invoke(this, time);
        }
        /// <summary>
        /// Raised by ClosePort with the close reason, and with NoError when the first device-info
        /// reply marks the link connected.
        /// </summary>
        public event EventHandler<ConnectionErrorSts> NewConnectionSts;

        protected virtual void NewConnectionStatus(ConnectionErrorSts status)
        {
            NewConnectionSts?.Invoke(this, status);
        }

        /// <summary>
        /// The argument tells which cached property has just been refreshed; it fires after the
        /// property is assigned, so handlers can read the new value.
        /// </summary>
        public event EventHandler<TboxParameters> NewParameters;

        protected virtual void NewParametersReceived( TboxParameters paramNb)
        {
            NewParameters?.Invoke(this, paramNb);
        }
        #endregion

        #region  Attributes
        /// <summary>
        /// Becomes true only when the first device-info reply is decoded, not when OpenPort
        /// succeeds; ClosePort is the only place it returns to false.
        /// </summary>
        public bool connected { get; private set; }

        /// <summary>
        /// Taken from Data[2] of the version reply.
        /// </summary>
        public byte comProtocolVersion { get; private set; }
        /// <summary>
        /// Read from Data[3] only when the version is above 1; for versions 0 and 1 it is forced to
        /// 0.
        /// </summary>
        public byte comProtocolRevision { get; private set; }
       
        /// <summary>
        /// Assigned only by the device-info reply. ReloadParameters and the input-array decoders
        /// read its model and input counts, so they depend on that reply having been processed
        /// first.
        /// </summary>
        public TboxInfo deviceInfo { get; private set; }

        public RadioInfo radioInfo { get; private set; }

        /// <summary>
        /// Bit field tested with the PWR_STS_* masks.
        /// </summary>
        public byte paramPwrSts { get; private set; }
        public byte paramPwrSoc { get; private set; }
        /// <summary>
        /// Decoded from Data[4..5] with BitConverter, i.e. in host byte order.
        /// </summary>
        public Int16 paramPwrBattCurrent { get; private set; }
        public byte paramPwrBattVoltage { get; private set; }
        /// <summary>
        /// Widened from a single signed byte in Data[6]; see the two's-complement step in
        /// ProcessMessage.
        /// </summary>
        public Int16 paramPwrTemperature { get; private set; }
        public byte paramRadioMaxInputsNb { get; private set; }
        /// <summary>
        /// The four input arrays below are preallocated in the constructor (4 entries for box
        /// inputs, 8 for radio inputs) so they are never null before the first reply; most decoders
        /// later replace them with fresh arrays.
        /// </summary>
        public UInt16[] paramTboxInputsLockTime { get; private set; }
        public byte[] paramTboxInputsChnMapping { get; private set; }
        public UInt16[] paramRadioInputsLockTime { get; private set; }
        public byte[] paramRadioInputsChnMapping { get; private set; }
        public UInt16[] paramRadioInputsSn { get; private set; }
        /// <summary>
        /// Bit mask in the format described in setInputsMergeRegister.
        /// </summary>
        public byte paramInputsMerge { get; private set; }
        public byte paramGpsStatus { get; private set; }
        public byte paramGpsSv { get; private set; }
        public GpsPosition paramGpsPosition { get; private set; }
        public SynchroData paramSynchro { get; private set; }
        public byte paramTimePrecision { get; private set; }
        public byte paramDispResultPrecision { get; private set; }
        /// <summary>
        /// Signed 16-bit value from Data[2..3]; setTimeZone only sends multiples of 30 strictly
        /// between -720 and 720.
        /// </summary>
        public Int16 paramTimeZone { get; private set; }
        public byte paramSynchroOutCtrl { get; private set; }
        /// <summary>
        /// The protocol, baud-rate and tick-out properties are only assigned after the raw byte
        /// passes a range check in ProcessMessage; an out-of-range reply leaves the previous value
        /// in place.
        /// </summary>
        public Protocol paramRs232EventProtocol { get; private set; }
        public BaudRate paramRs232BaudRate { get; private set; }
        public TickOutTime paramRs232TickOutTime { get; private set; }
        public Protocol paramRs232AuxEventProtocol { get; private set; }
        public BaudRate paramRs232AuxBaudRate { get; private set; }
        public TickOutTime paramRs232AuxTickOutTime { get; private set; }
        public byte paramDisplayMode { get; private set; }
        public Protocol paramUsbEventProtocol { get; private set; }
        public TickOutTime paramUsbTickOutTime { get; private set; }

        public UInt16 paramRunCounter { get; private set; }
        /// <summary>
        /// True for any nonzero byte in the reply, not just 1.
        /// </summary>
        public bool paramBuzzerOn { get; private set; }
        public bool paramBleOn { get; private set; }
        /// <summary>
        /// Inverted sense: true when bit 0x02 of the control byte is clear.
        /// </summary>
        public bool paramBlePswdOn { get; private set; }

        /// <summary>
        /// Always decoded from exactly 16 bytes, so trailing zero padding stays in the string as
        /// '\0' characters; trim them before comparing with user text.
        /// </summary>
        public string paramBlePassword { get; private set; }
        public string paramDeviceName { get; private set; }

        /// <summary>
        /// Read back from the RADIO_GROUP parameter, which setRadioChn writes.
        /// </summary>
        public byte paramRadioChn { get; private set; }
        public byte paramRadioCtrl { get; private set; }

        /// <summary>
        /// Reduced to 0 or 1 from bit 0x80 of the reply; the other bits are dropped.
        /// </summary>
        public byte paramAutoTmCtrl { get; private set; }
        public AutoTmSettings paramAutoTm {get; private set;}
        public AutoTmLimits  paramAutoTmLimits {get; private set; }
        #endregion
        /// <summary>
        /// Owns the outgoing frame queue and the receive buffers; every sender here goes through
        /// addFrameToTheSendingQueue, and only HandleCom actually moves bytes.
        /// </summary>
        public AlvatecUart.Uart tBoxUart;

        /// <summary>
        /// Same SerialPort instance passed to the Uart, so opening or closing it here affects the
        /// Uart's I/O.
        /// </summary>
        private SerialPort serialPort;

        /// <summary>
        /// True while a full reload started with group 0 is in progress; a reload called directly
        /// with groups 1 to 4 leaves it false and stops after that group.
        /// </summary>
        private bool loadParamAllGroup;
        /// <summary>
        /// Group to request when a group-ending reply arrives; 0 means no reload is pending.
        /// Replies for name, run counter, time precision, synchro control and box channel mapping
        /// check it.
        /// </summary>
        private byte loadParamGroup;

        #region  methods

        /// <summary>
        /// Only wires objects together; the port is not opened until OpenPort, and connected starts
        /// false.
        /// </summary>
        public TboxCom(SerialPort sPort)
        {
            serialPort = sPort;
            connected = false;
            loadParamAllGroup = false;
            tBoxUart = new Uart(serialPort);

            paramTboxInputsLockTime = new UInt16[4];
            paramTboxInputsChnMapping = new byte[4];
            paramRadioInputsLockTime = new UInt16[8];
            paramRadioInputsChnMapping = new byte[8];
            paramRadioInputsSn = new UInt16[8];
        }
        /// <summary>
        /// Openport
        /// </summary>
        /// <param name="portName">port name from or to connect</param>
        /// <param name="speed">speed to connect</param>
        /// <returns>-1 : connection impossible, -2 : portName invalid, else 0 </returns>
        public int OpenPort(String portName, int speed)
        {
            // Returns -2 on an empty name without touching the port. Otherwise the first attempt
            // opens, resets the Uart and queues a protocol version request; any exception closes
            // the port and a second attempt does the same.
            if (portName != "")
            {
                // Use to remove the last char in "portCb.SelectedItem.toString()" (compatibility with) linux). on Ubuntu 15.04
                // portCb.SelectedItem.ToString() is /dev/ttyUSB03 and SerialPort.open doesn't make anything, because it reads the last char.
                if (portName.Length > 4)
                {
                    // Names longer than four characters lose one trailing non-digit character;
                    // only one is removed, and a name like "COM3" (length 4) is never touched.
                    if ((portName[portName.Length - 1] > '9') || (portName[portName.Length - 1] < '0'))
                    {
                        portName = (portName.Substring(0, portName.Length - 1));

                    }
                }

                // Writes may block up to one second before throwing TimeoutException.
                serialPort.WriteTimeout = 1000;
                serialPort.ReadTimeout = 10;                                /* 10ms "read timeout" to deal with data according to a certain time interval */
                serialPort.PortName = portName;
                serialPort.BaudRate = speed;
                serialPort.RtsEnable = true;
                serialPort.DtrEnable = true;                                /* Enable newline processing with \r\n, for linux */
                serialPort.NewLine = "\r\n";

                try
                {
                    // Any exception from Open, Uart.Reset or queueing the request jumps to the
                    // catch and leads to the retry below.
                    serialPort.Open();
                    tBoxUart.Reset();
                    // Version is requested first; its reply, decoded later in HandleCom, drives
                    // the rest of the handshake.
                    ReadParameter(COM_PARAMID_ALVATEC_PROTOCOL_VERSION);
                    return 0;
                }
                catch 
                {
                    // Closing before the retry lets the second Open start from a closed port.
                    if(serialPort.IsOpen)serialPort.Close();
                }

                // Maybe port hasn't been reset, redo an openning opérations
                try
                {
                    serialPort.Open();
                    tBoxUart.Reset();
                    ReadParameter(COM_PARAMID_ALVATEC_PROTOCOL_VERSION);
                    return 0;
                }
                catch
                {
                    // A second failure returns -1; the name was not empty, so -2 is reserved for
                    // that case.
                    return -1;
                }
            }

            return -2;
        }
        /// <summary>
        /// closePort, close the port, and notify the reason.
        /// </summary>
        /// <param name="status">tells the reason</param>
        public void ClosePort(ConnectionErrorSts status)
        {
            // Exceptions from Close are swallowed so that connected is always cleared and
            // listeners always get the status.
            try
            {
                if (serialPort.IsOpen)
                {
                    serialPort.Close();

                }
            }
            catch { }

            connected = false;
            // Raised even when the port was already closed, so ClosePort can also be used just to
            // report a state.
            NewConnectionStatus(status);
        }

        /// <summary>
        /// HandleCom() manages port reading and writting
        /// </summary>
        public int HandleCom()
        {
            // Returns 0 without touching the Uart when the port is closed, so a caller polling
            // after a close sees no error.
            int error = 0;
            if (serialPort.IsOpen)
            {
                // Transmit runs first and receive only if it returned 0; one call moves at most
                // one step of each.
                error = tBoxUart.TxHandle();

                if (error == 0)
                {
                    error = tBoxUart.RxHandle();

                    if (error == 0)
                    {
                        // Acknowledgement frames carrying data are drained before plain frames, so
                        // replies to our own reads are decoded ahead of unsolicited messages
                        // received in the same call.
                        while (tBoxUart.RxAckFrameToRead > 0)
                        {
                            ProcessMessage(tBoxUart.ReadAckFrameWithData());
                        }
                        while (tBoxUart.RxFrameToRead > 0)
                        {
                            ProcessMessage(tBoxUart.ReadFrame());
                        }
                    }

                }
                // Any nonzero Uart code closes the port with ComPortFailed; the code is also
                // returned so the caller can stop polling.
                if (error != 0)
                {
                    ClosePort(ConnectionErrorSts.ComPortFailed);
                }
            }
            return error;
        }

        /// <summary>
        /// Requests one group of parameters. Group 0 also switches on full-reload mode: the reply
        /// to each group's last request re-enters here through ProcessMessage with the next group
        /// number, until group 5 ends it. Values other than 0 to 5 do nothing.
        /// </summary>
        public void ReloadParameters(byte group)
        {
            switch (group)
            {
                case 0:
                    // Radio info is only requested when the model reports a radio.
                    if (deviceInfo.tboxModel.withRadio == true)
                    {
                        readParameter(TboxParameters.RadioInfo);
                    }
                    // Power status is requested only for the TBox product.
                    if (deviceInfo.productId == AlvatecProduct.TBox)
                    {
                        readParameter(TboxParameters.Power);
                    }
                    // Last request of group 0; its reply calls back with group 1.
                    readParameter(TboxParameters.TimePrecision);

                    // Group 0 always sets full-reload mode, so the next group is always 1 here.
                    loadParamAllGroup = true;
                    if (loadParamAllGroup == true)
                        loadParamGroup = 1;
                    else
                        loadParamGroup = 0;
                    break;
                case 1:
                    // Radio input settings and merge are skipped on models without a radio.
                    if (deviceInfo.tboxModel.withRadio == true)
                    {
                        readParameter(TboxParameters.RadioInputsLockTime);
                        readParameter(TboxParameters.RadioInputsChnMapping);
                        readParameter(TboxParameters.RadioInputsSn);
                        readParameter(TboxParameters.RadioChn);
                        readParameter(TboxParameters.RadioCtrl);
                        readParameter(TboxParameters.InputsMerge);
                    }

                    readParameter(TboxParameters.TboxInputsLockTime);
                    // Last request of group 1; the channel-mapping reply triggers group 2.
                    readParameter(TboxParameters.TboxInputsChnMapping);

                    if (loadParamAllGroup == true)
                        loadParamGroup = 2;
                    else
                        loadParamGroup = 0;
                    break;
                case 2:
                    // The auxiliary RS232 port is only read on a TBox with model 41, or on a DBox.
                    if (((deviceInfo.productId == AlvatecProduct.TBox) && (deviceInfo.model == 41)) ||
                        (deviceInfo.productId == AlvatecProduct.DBox))
                    {
                        readParameter(TboxParameters.Rs232AuxSettings);
                        readParameter(TboxParameters.RS232AuxTickOutTime);
                    }

                    readParameter(TboxParameters.Rs232Settings);
                    readParameter(TboxParameters.RS232TickOutTime);
                    readParameter(TboxParameters.UsbSettings);
                    readParameter(TboxParameters.UsbTickOutTime);

                    // Last request of group 2; the synchro-control reply triggers group 3.
                    readParameter(TboxParameters.SynchroOutCtrl);

                    if (loadParamAllGroup == true)
                        loadParamGroup = 3;
                    else
                        loadParamGroup = 0;
                    break;
                case 3:
                    readParameter(TboxParameters.BleCtrl);
                    readParameter(TboxParameters.BuzzerCtrl);
                    // Last request of group 3; the name reply triggers group 4.
                    readParameter(TboxParameters.DeviceName);
                    if (loadParamAllGroup == true)
                        loadParamGroup = 4;
                    else
                        loadParamGroup = 0;
                    break;
                case 4:
                    // Auto-timing parameters are only read on a TBox with model 41.
                    if ((deviceInfo.productId == AlvatecProduct.TBox) && (deviceInfo.model == 41))
                    {
                        readParameter(TboxParameters.AutoTmCtrl);
                        readParameter(TboxParameters.AutoTmSettings);
                        readParameter(TboxParameters.AutoTmLimits);
                    }

                    // Last request of group 4; the run-counter reply triggers group 5.
                    readParameter(TboxParameters.RunCounter);

                    if (loadParamAllGroup == true)
                        loadParamGroup = 5;
                    else
                        loadParamGroup = 0;
                    break;
                // Final group: its replies do not advance anything, and both flags are cleared
                // here so later group-ending replies stop triggering reloads.
                case 5:
                    readParameter(TboxParameters.Synchro);
                    readParameter(TboxParameters.TimeZone);

                    loadParamGroup = 0;
                    loadParamAllGroup = false;
                    break;
            }


        }
        /// <summary>
        /// readParameter(), send param Id
        /// </summary>
        /// <param name="paramId">paramId to send</param>
        void ReadParameter(byte paramId)
        {
            // A read is just the PARAM_RD ID and the parameter ID, two bytes with an
            // acknowledgement requested; the value comes back later as a PARAM message.
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_RD;
            frame.Data[1] = paramId;
            frame.Length = 2;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);

        }

        /// <summary>
        /// ProcessMessage(), process message for each category of parameters
        /// </summary>
        /// <param name="frame">frame contains the message to process </param>
        void ProcessMessage(Frame frame)
        {
            // Decodes one received frame. Data[0] selects the message; for PARAM messages Data[1]
            // selects the parameter and its value starts at Data[2]. Each branch stores the value,
            // raises NewParameters, and for the five group-ending parameters moves the reload to
            // the next group. Unknown IDs are ignored.
            byte param;
            int i;
            {
               
                    param = frame.Data[0];
                    switch (param)
                    {
                        case COM_ALVATEC_MSGID_PARAM:
                            param = frame.Data[1];

                            switch (param)
                            {
                                // Version byte first, optional revision after it.
                                case COM_PARAMID_ALVATEC_PROTOCOL_VERSION:
                                    comProtocolVersion = frame.Data[2];
                                    if (comProtocolVersion > 1)
                                    {
                                        comProtocolRevision = frame.Data[3];
                                    }
                                    else
                                    {
                                        comProtocolRevision = 0;
                                    }
                                    // A version newer than COM_ALVATEC_PROTOCOL_VERSION_SUPPORTED
                                    // closes the port instead of continuing the handshake.
                                    if (comProtocolVersion <= COM_ALVATEC_PROTOCOL_VERSION_SUPPORTED)
                                    {
                                        // Device info is requested only while not connected, so a
                                        // later version reply does not restart the handshake.
                                        if (connected == false)
                                        {
                                            readParameter(TboxParameters.Info);
                                        }
                                        NewParametersReceived(TboxParameters.ComAlvatecProtocolVersion);

                                    }
                                    else
                                    {
                                        // A version above the supported one ends the session here;
                                        // nothing else is requested.
                                        ClosePort(ConnectionErrorSts.ProtocolVersionNotSupported);
                                    }
                                    break;

                                case COM_PARAMID_DEVICE_INFO:
                                    // Rebuilt on every device-info reply, including ones after
                                    // connection.
                                    deviceInfo = new TboxInfo(frame);
                                    if (connected == false)
                                    {
                                        // First device info completes the handshake: the full
                                        // reload starts, and NoError is reported after group 0 has
                                        // been queued.
                                        connected = true;
                                        loadParamGroup = 1;
                                        ReloadParameters(0);
                                        NewConnectionStatus(ConnectionErrorSts.NoError);
                                    }
                                    NewParametersReceived(TboxParameters.Info);

                                    break;
                                case COM_PARAMID_RADIO_INFO:
                                    radioInfo = new RadioInfo(frame);

                                    NewParametersReceived(TboxParameters.RadioInfo);
                                    break;

                                case COM_PARAMID_BLE_PASSWORD:
                                    // Always 16 bytes from Data[2], decoded as UTF-8; see
                                    // paramBlePassword about zero padding.
                                    paramBlePassword = System.Text.Encoding.UTF8.GetString(frame.Data, 2, 16);

                                    NewParametersReceived(TboxParameters.BlePassword);
                                    break;

                                case COM_PARAMID_TBOX_NAME:
                                    paramDeviceName = System.Text.Encoding.UTF8.GetString(frame.Data, 2, 16);

                                    NewParametersReceived(TboxParameters.DeviceName);
                                    // Name is the last request of group 3, so a pending reload
                                    // moves on from here.
                                    if (loadParamGroup != 0)
                                        ReloadParameters(loadParamGroup);
                                    break;
                                case COM_PARAMID_POWER_STATUS:
                                    paramPwrSts = frame.Data[2];
                                    paramPwrSoc = frame.Data[3];
                                    // Current occupies Data[4..5]; the temperature byte follows at
                                    // Data[6].
                                    paramPwrBattCurrent = BitConverter.ToInt16(frame.Data, 4);
                                    // Example: Data[6] = 0xF6 (246) is above 0x7F, so the
                                    // temperature is 246 - 256 = -10; 0x19 stays 25.
                                    if (frame.Data[6] > 0x7f)
                                        paramPwrTemperature = (Int16)(frame.Data[6] - 0x100);   //using a two's complement for negative numbers
                                    else
                                        paramPwrTemperature = frame.Data[6];
                                    paramPwrBattVoltage = frame.Data[7];

                                    NewParametersReceived(TboxParameters.Power);
                                    break;
                                case COM_PARAMID_RUN_CNT:
                                    paramRunCounter = BitConverter.ToUInt16(frame.Data, 2);

                                    NewParametersReceived(TboxParameters.RunCounter);
                                    // Run counter ends group 4; with a reload pending this
                                    // requests group 5.
                                    if (loadParamGroup != 0)
                                        ReloadParameters(loadParamGroup);
                                    break;
                                case COM_PARAMID_BLE_CTRL:
                                    // Bit 0 is the BLE enable flag, the same layout setBleCtrl
                                    // writes.
                                    paramBleOn = ((frame.Data[2] & 0x01) == 0x01);
                                    paramBlePswdOn = ((frame.Data[2] & 0x02) == 0x00);

                                    NewParametersReceived(TboxParameters.BleCtrl);
                                    break;
                                case COM_PARAMID_BUZZER_CTRL:
                                    if (frame.Data[2] != 0)
                                        paramBuzzerOn = true;
                                    else
                                        paramBuzzerOn = false;

                                    NewParametersReceived(TboxParameters.BuzzerCtrl);
                                    break;
                                case COM_PARAMID_RADIO_GROUP:
                                    paramRadioChn = frame.Data[2];

                                    NewParametersReceived(TboxParameters.RadioChn);

                                    break;
                                case COM_PARAMID_RADIO_CTRL:
                                    paramRadioCtrl = frame.Data[2];

                                    NewParametersReceived(TboxParameters.RadioCtrl);
                                    break;
                                case COM_PARAMID_GPS_STATUS:
                                    paramGpsStatus = frame.Data[2];
                                    paramGpsSv = frame.Data[3];

                                    NewParametersReceived(TboxParameters.GpsStatus);
                                    break;
                                case COM_PARAMID_GPS_LOCATION:
                                    paramGpsPosition = new GpsPosition(frame);

                                    NewParametersReceived(TboxParameters.GpsPosition);
                                    break;
                                case COM_PARAMID_TIME_TIMEZONE:
                                    paramTimeZone = BitConverter.ToInt16(frame.Data, 2);

                                    NewParametersReceived(TboxParameters.TimeZone);
                                    break;
                                case COM_PARAMID_TIME_PRECISION:
                                    paramTimePrecision = frame.Data[2];
                                    paramDispResultPrecision = frame.Data[3];

                                    NewParametersReceived(TboxParameters.TimePrecision);
                                    // Time precision ends group 0; the pending group here is 1.
                                    if (loadParamGroup != 0)
                                        ReloadParameters(loadParamGroup);
                                    break;
                                case COM_PARAMID_SYNCHRO_REG_CTRL:
                                    paramSynchroOutCtrl = frame.Data[2];

                                    NewParametersReceived(TboxParameters.SynchroOutCtrl);

                                    // Synchro control ends group 2.
                                    if (loadParamGroup != 0)
                                        ReloadParameters(loadParamGroup);
                                    break;
                                case COM_PARAMID_TIME_SYNCHRO_STATUS:
                                    // Built with a second argument of true here and false for
                                    // NEW_SYNCHRO messages; both store into paramSynchro and raise
                                    // the same Synchro notice.
                                    paramSynchro = new SynchroData(frame, true);

                                    NewParametersReceived(TboxParameters.Synchro);
                                    break;

                                case COM_PARAMID_RADIO_INPUTS_LOCKTIME:
                                    // A new 8-entry array is created on each reply, so references
                                    // taken earlier keep the old values; entries beyond the
                                    // model's radio input count stay 0.
                                    paramRadioInputsLockTime = new UInt16[8];

                                    for (i = 0; i < deviceInfo.tboxModel.radioInputsNumber; i++)
                                    {
                                        // Input i is read from Data[2 + 2i]; for i = 3 that is
                                        // bytes 8 and 9.
                                        paramRadioInputsLockTime[i] = BitConverter.ToUInt16(frame.Data, i * 2 + 2);
                                    }
                                    NewParametersReceived(TboxParameters.RadioInputsLockTime);
                                    break;
                                case COM_PARAMID_RADIO_INPUTS_CHN_MAPPING:
                                    paramRadioInputsChnMapping = new byte[8];
                                    // Only radioInputsNumber bytes are copied; the rest of the
                                    // fresh array stays 0.
                                    Array.Copy(frame.Data, 2, paramRadioInputsChnMapping, 0, deviceInfo.tboxModel.radioInputsNumber);
                                    NewParametersReceived(TboxParameters.RadioInputsChnMapping);
                                    break;
                                case COM_PARAMID_RADIO_INPUTS_SN:
                                    paramRadioInputsSn = new UInt16[8];

                                    for (i = 0; i < deviceInfo.tboxModel.radioInputsNumber; i++)
                                    {
                                        paramRadioInputsSn[i] = BitConverter.ToUInt16(frame.Data, i * 2 + 2);
                                    }
                                    NewParametersReceived(TboxParameters.RadioInputsSn);
                                    break;
                                case COM_PARAMID_RADIO_INPUTS_NB:
                                    paramRadioMaxInputsNb = frame.Data[2];

                                    NewParametersReceived(TboxParameters.RadioMaxInputsNb);
                                    break;
                                // Unlike the other input decoders, this one reuses the existing
                                // array and explicitly zeroes entries beyond the model's box input
                                // count.
                                case COM_PARAMID_TBOX_INPUTS_LOCKTIME:
                                    for (i = 0; i < 4; i++)
                                    {
                                        if (i < deviceInfo.tboxModel.tboxInputsNumber)
                                        {
                                            paramTboxInputsLockTime[i] = BitConverter.ToUInt16(frame.Data, i * 2 + 2);
                                        }
                                        else
                                        {
                                            paramTboxInputsLockTime[i] = 0;
                                        }
                                    }
                                    NewParametersReceived(TboxParameters.TboxInputsLockTime);
                                    break;
                                case COM_PARAMID_TBOX_INPUTS_CHN_MAPPING:
                                    paramTboxInputsChnMapping = new byte[4];
                                    // Copies tboxInputsNumber bytes starting at Data[2] into a
                                    // fresh 4-entry array.
                                    Array.Copy(frame.Data, 2, paramTboxInputsChnMapping, 0, deviceInfo.tboxModel.tboxInputsNumber);
                                    NewParametersReceived(TboxParameters.TboxInputsChnMapping);
                                    // Box channel mapping ends group 1; the pending group here is
                                    // 2.
                                    if (loadParamGroup != 0)
                                        ReloadParameters(loadParamGroup);
                                    break;
                                case COM_PARAMID_INPUTS_MERGE:
                                    paramInputsMerge = frame.Data[2];

                                    NewParametersReceived(TboxParameters.InputsMerge);
                                    break;
                                case COM_PARAMID_RS232_1_SETTINGS:
                                    // Data[2] is not read. Protocol must be at most 7 and baud
                                    // rate at most 4; otherwise the reply is dropped without an
                                    // event.
                                    if ((frame.Data[3] <= 7) && (frame.Data[4] <= 4))
                                    {
                                        paramRs232EventProtocol = (Protocol)frame.Data[3];
                                        paramRs232BaudRate = (BaudRate)frame.Data[4];

                                        NewParametersReceived(TboxParameters.Rs232Settings);
                                    }
                                    break;
                                case COM_PARAMID_RS232_2_SETTINGS:
                                    if ((frame.Data[3] <= 7) && (frame.Data[4] <= 4))
                                    {
                                        paramRs232AuxEventProtocol = (Protocol)frame.Data[3];
                                        paramRs232AuxBaudRate = (BaudRate)frame.Data[4];

                                        NewParametersReceived(TboxParameters.Rs232AuxSettings);
                                    }
                                    break;
                                case COM_PARAMID_RS232_1_TIME_TICK_OUT:
                                    // The main RS232 tick-out accepts raw values up to 3, while
                                    // the auxiliary port below accepts up to 6.
                                    if (frame.Data[2] <= 3)
                                    {
                                        paramRs232TickOutTime = (TickOutTime)frame.Data[2];

                                        NewParametersReceived(TboxParameters.RS232TickOutTime);
                                    }
                                    break;
                                case COM_PARAMID_RS232_2_TIME_TICK_OUT:
                                    if (frame.Data[2] <= 6)
                                    {
                                        paramRs232AuxTickOutTime = (TickOutTime)frame.Data[2];

                                        NewParametersReceived(TboxParameters.RS232AuxTickOutTime);
                                    }
                                    break;
                                case COM_PARAMID_USB_CDC_SETTINGS:
                                    // USB accepts protocol values up to 4, the same limit
                                    // setUsbSetting applies when sending.
                                    if (frame.Data[3] <= 4)
                                    {
                                        paramUsbEventProtocol = (Protocol)frame.Data[3];

                                        NewParametersReceived(TboxParameters.UsbSettings);
                                    }
                                    break;
                                case COM_PARAMID_USB_TIME_TICK_OUT:
                                    if (frame.Data[2] <= 3)
                                    {
                                        paramUsbTickOutTime = (TickOutTime)frame.Data[2];

                                        NewParametersReceived(TboxParameters.UsbTickOutTime);
                                    }
                                    break;
                                case COM_PARAMID_DISPLAY_MODE:
                                    paramDisplayMode = frame.Data[2];

                                    NewParametersReceived(TboxParameters.DisplayMode);
                                    break;
                                case COM_PARAMID_AUTOTIMING_CTRL:
                                    // Only bit 7 matters: 0x80 or 0xFF give 1, 0x7F gives 0.
                                    if ((frame.Data[2] & 0x80) == 0x80)
                                    {
                                        paramAutoTmCtrl = 1;
                                    }
                                    else
                                    {
                                        paramAutoTmCtrl = 0;
                                    }
                                    NewParametersReceived(TboxParameters.AutoTmCtrl);
                                    break;
                                case COM_PARAMID_AUTOTIMING_SETTINGS:
                                    paramAutoTm = new AutoTmSettings(frame);

                                    NewParametersReceived(TboxParameters.AutoTmSettings);
                                    break;
                                case COM_PARAMID_AUTOTIMING_TIME_LIMITS :
                                    paramAutoTmLimits = new AutoTmLimits(frame);

                                    NewParametersReceived(TboxParameters.AutoTmLimits);
                                    break;
                            }
                            break;

                        case COM_ALVATEC_MSGID_NEW_SYNCHRO:
                            // Spontaneous synchro messages overwrite the same property the
                            // parameter reply fills.
                            paramSynchro = new SynchroData(frame, false);

                            NewParametersReceived(TboxParameters.Synchro);
                            break;


                        case COM_ALVATEC_MSGID_NEW_TIME:
                            // Time messages are not cached; they are only forwarded to
                            // NewTimeStamp subscribers.
                            NewTimeStampReceived(new TimeStamp(frame));
                            break;
                        case COM_ALVATEC_MSGID_TIME_TICK_OUT:
                            NewTimeTickReceived(new TimeStamp(frame));
                            break;

                    }
                
                
            }

        }

        /// <summary>
        /// readParameter(), read a parameter.
        /// </summary>
        /// <param name="param">param to read</param>
        public void readParameter(TboxParameters param)                     /* public version */
        {
            // The enum's integer value indexes paramIdTbl, so TboxParameters values must stay in
            // the table's order; a value past the table's end throws IndexOutOfRangeException.
            ReadParameter(paramIdTbl[(int)param]);
        }

        /// <summary>
        /// setTimePrecision(),set the time of precision to COM_PARAMID_TIME_PRECISION
        /// and requests the value to update of result precision
        /// </summary>
        public void setTimePrecision(byte precision, byte disp_result_precision)
        {
            /* limit it to the allowed values */
            if (precision <= TIME_MAX_PRECISION)
            {
                // Only precision is range-checked; disp_result_precision is sent as given. Nothing
                // is sent when precision exceeds TIME_MAX_PRECISION.
                Frame frame = new Frame();

                frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
                frame.Data[1] = COM_PARAMID_TIME_PRECISION;
                frame.Data[2] = precision;
                frame.Data[3] = disp_result_precision;
                frame.Length = 4;
                frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
                tBoxUart.addFrameToTheSendingQueue(frame);

            }
        }

        /// <summary>
        /// setBlePassword(string password)
        /// </summary>
        /// <param name="password"> password to replace </param>
        public void setBlePassword(string password)
        {
            // Copies at most 16 UTF-8 bytes and stops early at a zero byte, then pads with zeros,
            // so the payload is always 16 bytes. Example: "abc" fills Data[2..4] and zeroes
            // Data[5..17]. Longer input is cut at 16 bytes, possibly inside a multi-byte
            // character.
            byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
            int i;
            int j = 0;
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_BLE_PASSWORD;

            for (i = 0; (i < 16) && (i < passwordBytes.Length) && (passwordBytes[i] > 0); i++)
            {
                frame.Data[i + 2] = passwordBytes[i];
            }
            for (j = i; j < 16; j++)
            {
                frame.Data[j + 2] = 0;
            }
            frame.Length = 18;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        /// <summary>
        /// setDeviceName(string name), sets the name of the device 
        /// </summary>
        /// <param name="name">string replace the current name</param>
        public void setDeviceName(string name)
        {
            // Same 16-byte truncate-and-pad encoding as setBlePassword, read back into
            // paramDeviceName.
            byte[] nameBytes = System.Text.Encoding.UTF8.GetBytes(name);
            int i;
            int j = 0;
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_TBOX_NAME;

            for (i = 0; (i < 16) && (i < nameBytes.Length) && (nameBytes[i] > 0); i++)
            {
                frame.Data[i + 2] = nameBytes[i];
            }
            for (j = i; j < 16; j++)
            {
                frame.Data[j + 2] = 0;
            }
            frame.Length = 18;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);

        }

        /// <summary>
        /// setBleCtrl(byte reg), sends COM_PARAMID_BLE_CTRL to set bluetooth parameters
        /// </summary>
        /// <param name="reg">register to interprate</param>
        public void setBleCtrl(byte reg)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_BLE_CTRL;
            // Written raw. As decoded in ProcessMessage, bit 0x01 enables BLE and a clear bit 0x02
            // means the password is on.
            frame.Data[2] = reg;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        /// <summary>
        /// setRadioChn(byte reg), sets radioChn parameter
        /// </summary>
        /// <param name="reg">register to interprate</param>
        public void setRadioChn(byte reg)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RADIO_GROUP;
            // Written under the RADIO_GROUP parameter ID; the value comes back into paramRadioChn.
            frame.Data[2] = reg;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        /// <summary>
        /// setRadioCtrl(byte reg), sets radio control parameter
        /// </summary>
        /// <param name="reg">register to interprate</param>
        public void setRadioCtrl(byte reg)
        {
            Frame frame = new Frame();
            /*
            Data =   (1 << 0)   RADIO_RX_FLAG,              
                     (1 << 1)   RADIO_TX_FLAG,              
                     (1 << 2)   RADIO_INFO_FLAG,            
                     (1 << 3)   RADIO_IR_ENABLE_FLAG,       
                     (1 << 4)   RADIO_MBED_FLAG,            
                     (1 << 5)   RADIO_MLED_FLAG,            
                     (1 << 6)   RADIO_CTRL_MLED_GPS_AUTO,   
                     (1 << 7)   RADIO_STANDBY_LP_FLAG,      
             */
            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RADIO_CTRL;
            // Written raw; the bit meanings are listed in the comment above.
            frame.Data[2] = reg;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        /// <summary>
        ///  setBuzzerCtrl(bool buzzerOn), activate or desactivate the buzzer sound of the TBox
        /// </summary>
        /// <param name="buzzerOn">True if buzzer beeps when a signal appears on an input of the box</param>
        public void setBuzzerCtrl(bool buzzerOn)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_BUZZER_CTRL;
            // Sent as 1 or 0; the decoder treats any nonzero byte as on.
            if (buzzerOn)
            {
                frame.Data[2] = 1;
            }
            else
            {
                frame.Data[2] = 0;
            }
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void clearRunCounter()
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RUN_CNT;
            // Zeroes the 16-bit counter, which is decoded from Data[2..3].
            frame.Data[2] = 0;
            frame.Data[3] = 0;
            frame.Length = 4;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setTboxInputsLockTime(UInt16 lt1, UInt16 lt2, UInt16 lt3 = 0, UInt16 lt4 = 0)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_TBOX_INPUTS_LOCKTIME;
            // Each value is sent low byte first. Example: 300 = 0x012C gives Data[2] = 0x2C and
            // Data[3] = 0x01. All four slots are always sent, with 0 for defaulted inputs.
            frame.Data[2] = (byte)lt1;
            frame.Data[3] = (byte)(lt1 >> 8);
            frame.Data[4] = (byte)lt2;
            frame.Data[5] = (byte)(lt2 >> 8);
            frame.Data[6] = (byte)lt3;
            frame.Data[7] = (byte)(lt3 >> 8);
            frame.Data[8] = (byte)lt4;
            frame.Data[9] = (byte)(lt4 >> 8);
            frame.Length = 10;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setRadioInputsLockTime(UInt16 lt1, UInt16 lt2, UInt16 lt3, UInt16 lt4, UInt16 lt5, UInt16 lt6, UInt16 lt7, UInt16 lt8)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RADIO_INPUTS_LOCKTIME;
            // Same low-byte-first layout as the box lock times, for all eight radio inputs,
            // Data[2..17].
            frame.Data[2] = (byte)lt1;
            frame.Data[3] = (byte)(lt1 >> 8);
            frame.Data[4] = (byte)lt2;
            frame.Data[5] = (byte)(lt2 >> 8);
            frame.Data[6] = (byte)lt3;
            frame.Data[7] = (byte)(lt3 >> 8);
            frame.Data[8] = (byte)lt4;
            frame.Data[9] = (byte)(lt4 >> 8);
            frame.Data[10] = (byte)lt5;
            frame.Data[11] = (byte)(lt5 >> 8);
            frame.Data[12] = (byte)lt6;
            frame.Data[13] = (byte)(lt6 >> 8);
            frame.Data[14] = (byte)lt7;
            frame.Data[15] = (byte)(lt7 >> 8);
            frame.Data[16] = (byte)lt8;
            frame.Data[17] = (byte)(lt8 >> 8);
            frame.Length = 18;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setTboxInputsChnMapping(byte in1Chn, byte in2Chn, byte in3Chn = 0, byte in4Chn = 0)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_TBOX_INPUTS_CHN_MAPPING;
            // One byte per input in Data[2..5]; unused inputs default to channel 0.
            frame.Data[2] = in1Chn;
            frame.Data[3] = in2Chn;
            frame.Data[4] = in3Chn;
            frame.Data[5] = in4Chn;
            frame.Length = 6;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setInputsMergeRegister(byte data)
        {
            Frame frame = new Frame();

            /* ÏNT1-4_MERGE macro for data param 
             * 0x01 - merge with Int1
             * 0x02 - merge with Int2
             * 0x04 - merge with Int3
             * 0x08 - merge with Int4
             * 0x10 - Radio can reset merge configuration after 10s
             * 
             * example set all inputs to merge configuration data = 0x0F */
            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            // Written raw; the bit layout is the macro list above.
            frame.Data[1] = COM_PARAMID_INPUTS_MERGE;
            frame.Data[2] = data;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setRadioInputsChnMapping(byte in1Chn, byte in2Chn, byte in3Chn = 0, byte in4Chn = 0,
                                             byte in5Chn = 0, byte in6Chn = 0, byte in7Chn = 0, byte in8Chn = 0)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RADIO_INPUTS_CHN_MAPPING;
            // Eight mapping bytes, one per radio input, always sent in full.
            frame.Data[2] = in1Chn;
            frame.Data[3] = in2Chn;
            frame.Data[4] = in3Chn;
            frame.Data[5] = in4Chn;
            frame.Data[6] = in5Chn;
            frame.Data[7] = in6Chn;
            frame.Data[8] = in7Chn;
            frame.Data[9] = in8Chn;

            frame.Length = 10;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setRadioInputsDeviceSn(UInt16 in1Sn, UInt16 in2Sn, UInt16 in3Sn = 0, UInt16 in4Sn = 0,
                                           UInt16 in5Sn = 0, UInt16 in6Sn = 0, UInt16 in7Sn = 0, UInt16 in8Sn = 0)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RADIO_INPUTS_SN;
            // Eight serial numbers, low byte first, in the same slots the SN decoder reads back.
            frame.Data[2] = (byte)in1Sn;
            frame.Data[3] = (byte)(in1Sn >> 8);
            frame.Data[4] = (byte)in2Sn;
            frame.Data[5] = (byte)(in2Sn >> 8);
            frame.Data[6] = (byte)in3Sn;
            frame.Data[7] = (byte)(in3Sn >> 8);
            frame.Data[8] = (byte)in4Sn;
            frame.Data[9] = (byte)(in4Sn >> 8);
            frame.Data[10] = (byte)in5Sn;
            frame.Data[11] = (byte)(in5Sn >> 8);
            frame.Data[12] = (byte)in6Sn;
            frame.Data[13] = (byte)(in6Sn >> 8);
            frame.Data[14] = (byte)in7Sn;
            frame.Data[15] = (byte)(in7Sn >> 8);
            frame.Data[16] = (byte)in8Sn;
            frame.Data[17] = (byte)(in8Sn >> 8);
            frame.Length = 18;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);

        }

        public void setTimeZone(Int16 timeZone)
        {
            // Accepts only multiples of 30 strictly between -720 and 720. Example: 90 and -60 are
            // sent, 45 (remainder 15) and 720 are dropped without notice.
            if ((timeZone > -720) && (timeZone < 720) && ((timeZone % 30) == 0))
            {
                Frame frame = new Frame();

                frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
                frame.Data[1] = COM_PARAMID_TIME_TIMEZONE;
                // Low byte first; -60 is 0xFFC4, so Data[2] = 0xC4 and Data[3] = 0xFF.
                frame.Data[2] = (byte)timeZone;
                frame.Data[3] = (byte)(timeZone >> 8);
                frame.Length = 4;
                frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
                tBoxUart.addFrameToTheSendingQueue(frame);

            }
        }

        public void setRs232Setting(Protocol eventProtocol, BaudRate baudRate)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RS232_1_SETTINGS;
            // Data[2] is sent as 0; the reply decoder skips that byte.
            frame.Data[2] = 0;
            // Unlike the decoder, no range check is applied before sending.
            frame.Data[3] = (byte)eventProtocol;
            frame.Data[4] = (byte)baudRate;
            frame.Length = 5;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setRs232TickOutTime(TickOutTime time)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RS232_1_TIME_TICK_OUT;
            frame.Data[2] = (byte)time;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setRs232AuxSetting(Protocol eventProtocol, BaudRate baudRate)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RS232_2_SETTINGS;
            // Same three-byte layout as the main port setting, under the auxiliary port's
            // parameter ID.
            frame.Data[2] = 0;
            frame.Data[3] = (byte)eventProtocol;
            frame.Data[4] = (byte)baudRate;
            frame.Length = 5;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setRs232AuxTickOutTime(TickOutTime time)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_RS232_2_TIME_TICK_OUT;
            frame.Data[2] = (byte)time;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setDisplayMode(byte mode)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_DISPLAY_MODE;
            frame.Data[2] = mode;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);

        }

        public void setUsbSetting(Protocol eventProtocol)
        {
            // Protocols above 4 are not sent, matching the decoder's limit for USB.
            if ((int)eventProtocol <= 4)
            {
                Frame frame = new Frame();

                frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
                frame.Data[1] = COM_PARAMID_USB_CDC_SETTINGS;
                // Data[2] is sent as 0, as for the RS232 settings.
                frame.Data[2] = 0;
                frame.Data[3] = (byte)eventProtocol;
                frame.Length = 4;
                frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
                tBoxUart.addFrameToTheSendingQueue(frame);
            }
        }

        public void setUsbTickOutTime(TickOutTime time)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_USB_TIME_TICK_OUT;
            frame.Data[2] = (byte)time;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setSynchroCtrlReg(byte ctrl)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_SYNCHRO_REG_CTRL;
            // Written raw; the reply is the last one of group 2 during a reload.
            frame.Data[2] = ctrl;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);

        }

        public void setPrinterCtrl(bool on)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            // Written under the printer control ID; there is no matching decoder, so no cached
            // property reflects it.
            frame.Data[1] = COM_PARAMID_PRINTER_CTRL;

            if (on == true)
            {
                frame.Data[2] = 1;
            }
            else
            {
                frame.Data[2] = 0;
            }

            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setAutoTmCtrl(byte ctrl)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_AUTOTIMING_CTRL;
            // Written raw, while the decoder keeps only bit 0x80 of the reply.
            frame.Data[2] = ctrl;
            frame.Length = 3;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setAutoTmSettings(byte start, byte finish, byte inter1, byte inter2, byte dispFormat, byte dispHold,
                                      bool bibAuto, bool dispRadio, bool singleRacer)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_AUTOTIMING_SETTINGS;
            frame.Data[2] = start;
            frame.Data[3] = finish;
            frame.Data[4] = inter1;
            frame.Data[5] = inter2;
            // The display format is incremented before sending, so the device gets one more than
            // the argument: 0 goes out as 1, and 255 wraps to 0 in the default unchecked context.
            frame.Data[6] = ++dispFormat;
            frame.Data[7] = dispHold;
            // The three booleans are packed into Data[8]: 0x01, 0x02 and 0x04.
            frame.Data[8] = 0;
            if (bibAuto == true) frame.Data[8] |= 0x01;
            if (dispRadio == true) frame.Data[8] |= 0x02;
            if (singleRacer == true) frame.Data[8] |= 0x04;
            frame.Length = 9;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void setAutoTmLimits(UInt16 fmin, UInt16 fmax, UInt16 i1min, UInt16 i1max, UInt16 i2min, UInt16 i2max)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_AUTOTIMING_TIME_LIMITS;
            // Six limits, low byte first, in Data[2..13].
            frame.Data[2] = (byte)fmin;
            frame.Data[3] = (byte)(fmin >> 8);
            frame.Data[4] = (byte)fmax;
            frame.Data[5] = (byte)(fmax >> 8);
            frame.Data[6] = (byte)i1min;
            frame.Data[7] = (byte)(i1min >> 8);
            frame.Data[8] = (byte)i1max;
            frame.Data[9] = (byte)(i1max >> 8);
            frame.Data[10] = (byte)i2min;
            frame.Data[11] = (byte)(i2min >> 8);
            frame.Data[12] = (byte)i2max;
            frame.Data[13] = (byte)(i2max >> 8);
            frame.Length = 14;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }
        /// <summary>
        /// Uses its own message ID, not a parameter write, and asks for no acknowledgement.
        /// </summary>
        public void startSynchro(UInt32 time, UInt16 timeMs, UInt16 days, Int16 timeZone, byte type)
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_START_SYNC;
            frame.Data[1] = 0;
            // Time is written as 32 bits, low byte first: 0x01020304 becomes Data[2..5] = 04 03 02
            // 01.
            frame.Data[2] = (byte)time;
            frame.Data[3] = (byte)(time >> 8);

            frame.Data[4] = (byte)(time >> 16);
            frame.Data[5] = (byte)(time >> 24);
            frame.Data[6] = (byte)timeMs;
            frame.Data[7] = (byte)(timeMs >> 8);

            frame.Data[8] = (byte)days;
            frame.Data[9] = (byte)(days >> 8);
            // Zone goes in Data[10..11] with the same byte order as setTimeZone, and the type byte
            // follows at Data[12].
            frame.Data[10] = (byte)timeZone;
            frame.Data[11] = (byte)(timeZone >> 8);

            frame.Data[12] = type;

            frame.Length = 13;
            frame.Header[1] = COM_ALVATEC_SIGNAL_NO_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);
        }

        public void printLine(string text)                                  /* The 1st element is is control: 0x00, 0x01 = normal char, centered char, 
                                                                             * the 2nd the the Font(A,B,C,D) use, the rest is the ACSii text.
                                                                             * Use a  zero nb.to go back on the next line */
        {
            // Texts longer than 32 characters are dropped entirely.
            if (text.Length <= 32)
            {
                Frame frame = new Frame();

                frame.Data[0] = COM_ALVATEC_MSGID_PRINT_TEXT;

                frame.Data[1] = 0x00;

                for (int i = 0; i < text.Length; i++)
                {
                    // Each char is cast to byte, so only the low 8 bits survive; characters above
                    // U+00FF lose their high bits.
                    frame.Data[i + 2] = (byte)text[i];
                }

                // Zero terminator after the text. Length counts ID, control, text and terminator:
                // "HELLO" gives 5 + 3 = 8.
                frame.Data[text.Length + 2] = 0;
                frame.Length = (byte)(text.Length + 3);
                frame.Header[1] = COM_ALVATEC_SIGNAL_NO_ACK_REQ;
                tBoxUart.addFrameToTheSendingQueue(frame);
            }
        }


        public void sendMledRadioText(string text)
        {
            // Limited to 8 characters; longer text sends nothing.
            if (text.Length <= 8)
            {
                Frame frame = new Frame();

                frame.Data[0] = COM_ALVATEC_MSGID_DISPLAY_RADIO_TEXT;

                frame.Data[1] = 0x00;
                frame.Data[2] = 0x01;
                frame.Data[3] = 0x01;
                frame.Data[4] = 0x03;
                // Text length goes into Data[5] and the characters follow from Data[6], with no
                // terminator.
                frame.Data[5] = (byte)text.Length;
                for (int i = 0; i < text.Length; i++)
                {
                    frame.Data[i + 6] = (byte)text[i];
                }

                // Six header bytes plus the text: "12:30" gives a length of 11.
                frame.Length = (byte)(text.Length + 6);
                frame.Header[1] = COM_ALVATEC_SIGNAL_NO_ACK_REQ;
                tBoxUart.addFrameToTheSendingQueue(frame);
            }
        }

        public void enableAllInputs()
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_INPUTS_DISABLE_STS;
            // Both disable bytes set to 0.
            frame.Data[2] = 0;
            frame.Data[3] = 0;
            frame.Length = 4;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);

        }

        public void disableAllInputs()
        {
            Frame frame = new Frame();

            frame.Data[0] = COM_ALVATEC_MSGID_PARAM_WR;
            frame.Data[1] = COM_PARAMID_INPUTS_DISABLE_STS;
            // Sets the low four bits of both disable bytes; enableAllInputs clears the same bytes.
            frame.Data[2] = 0x0F;
            frame.Data[3] = 0x0F;
            frame.Length = 4;
            frame.Header[1] = COM_ALVATEC_SIGNAL_ACK_REQ;
            tBoxUart.addFrameToTheSendingQueue(frame);

        }

        #endregion
    }
}
