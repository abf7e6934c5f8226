using System;


/// <summary>
/// Alvatec TBox utilities 
/// </summary>
namespace DradaRia
{

    #region Enumerations

    /// <summary>
    /// None is zero, the default for an unassigned AlvatecProduct; Mled and MledCtrl carry the
    /// same comment but are separate values.
    /// </summary>
    public enum AlvatecProduct
    {
        None,
        TBox,       //!< TBox Rtc
        Wirc,       //!< Wireless receiver
        Disp,       //!< Display with memory
        Winp,       //!< Wireless input box
        Mled,       //!< Wireless mled
        MledCtrl,   //!< Wireless mled
        Wisg,       //!< Wireless SmartGates
        Rcid,       //!< RC Id 
        DBox        //!< Digicron Box
    }

    public enum Protocol
    {
        None,
        Alvatec,
        Thcom08,
        Alge,
        Seiko,
        DisplayTag,
        DisplayAlge,
        Printer,
    }



    /// <summary>
    /// Communication Error Status values
    /// </summary>
    public enum ConnectionErrorSts
    {
        /// <summary>
        /// NoError is pinned to zero; the other states count up from it in order.
        /// </summary>
        NoError = 0,            //!< OK
        ComPortFailed,          //!< Serial port can't be open
        ProtocolVersionNotSupported,//!< The protocol version is not compatible
    }

    /// <summary>
    /// TBox setup parameters values
    /// </summary>
    public enum TboxParameters
    {
        /// <summary>
        /// Protocol version used by ALVATEC applications
        /// </summary>
        ComAlvatecProtocolVersion,
        /// <summary>
        /// Values are implicit and follow declaration order, so inserting or reordering a member
        /// shifts the number of every member after it.
        /// </summary>
        Info,
        RadioInfo,
        BlePassword,
        DeviceName,
        TestStatus,
        Power,
        BleCtrl,
        BuzzerCtrl,
        RunCounter,
        GpsStatus,
        GpsPosition,
        TimePrecision,
        SynchroOutCtrl,
        TimeZone,
        Synchro,
        TboxInputsLockTime,
        TboxInputsChnMapping,
        InputsMerge,
        RadioChn,
        RadioCtrl,
        RadioInputsLockTime,
        RadioInputsChnMapping,
        RadioInputsSn,
        RadioMaxInputsNb,
        Rs232Settings,
        RS232TickOutTime,
        Rs232AuxSettings,
        RS232AuxTickOutTime,
        UsbSettings,
        UsbTickOutTime,
        DisplayMode,
        AutoTmCtrl,
        AutoTmSettings,
        AutoTmLimits,
    } //end enum

    /// <summary>
    /// Disabled is zero, so a default TickOutTime means no periodic time output.
    /// </summary>
    public enum TickOutTime
    {
        Disabled,
        Every100ms,
        EverySec,
        EveryMin,
        InA,
        InAOrB,
        SyncMaster,
    }

    /// <summary>
    /// No value here means unset, so a default BaudRate is 4800 baud; callers wanting another rate
    /// must assign it explicitly.
    /// </summary>
    public enum BaudRate
    {
        Br4800,
        Br9600,
        Br19200,
        Br38400,
        Br57600,

    } //end enum

    #endregion

} //end namespace
