///**************************************************************************
/// @file	Alvatec-Tbox/TboxCom/TboxInfo.cs
/// @brief	Alvatec Tbox Info frame handling
/// @date	October 25, 2023
///**************************************************************************
using System;
using System.Windows.Forms;
using AlvatecUart;

namespace DradaRia {
    public class TboxInfo {
        public readonly TboxModel tboxModel;
        public readonly UInt32 serialNumber;
        public readonly AlvatecProduct productId;
        public readonly byte model;
        public readonly byte firmVersion;
        public readonly byte firmRevision;
        public readonly byte hardwareVersion;
        public readonly byte bleFirmVersion;
        public readonly byte bleFirmRevision;
        public readonly byte comProtocolVersion;
        public readonly byte comProtocolRevision;
        public readonly byte gpsVersion;
        public readonly byte extentions;

        /// <summary>
        /// Fields are read at fixed offsets from byte 2 of frame.Data; bytes 0 and 1 are skipped
        /// here. A frame with fewer than 15 data bytes, or 17 when comProtocolVersion is above 4,
        /// throws an index exception.
        /// </summary>
        public TboxInfo( Frame frame ) {
            // BitConverter uses the machine's byte order, which on Windows x86/x64 is
            // little-endian, so bytes 2..5 are read least significant first.
            serialNumber = BitConverter.ToUInt32( frame.Data, 2 );
            productId = (AlvatecProduct)frame.Data[6];
            // Provides a backward compatible patch for older tboxes
            model = frame.Data[7];
            hardwareVersion = frame.Data[8];
            firmVersion = frame.Data[9];
            firmRevision = frame.Data[10];
            bleFirmVersion = frame.Data[11];
            bleFirmRevision = frame.Data[12];
            comProtocolVersion = frame.Data[13];
            comProtocolRevision = frame.Data[14];
            // Only protocol versions 5 and up carry the GPS and extension bytes; older frames are
            // shorter, so reading 15 and 16 there would run past the data.
            if ( comProtocolVersion > 4 ) {
                gpsVersion = frame.Data[15];
                extentions = frame.Data[16];
            } else {
                gpsVersion = 0; // no GPS
                extentions = 0; // no extentions
            }
            tboxModel = new TboxModel( productId, model );
        }
    }

    public class RadioInfo {
        public readonly byte RadioLoc;
        public readonly short RadioFreqOffset;


        public RadioInfo( Frame frame ) {
            RadioLoc = frame.Data[2];

            // Reads a signed 8 bit number
            if ( frame.Data[3] < 128 ) RadioFreqOffset = frame.Data[3];
            else RadioFreqOffset = (short)(frame.Data[3] - 256);
        }
    }

    public class AutoTmSettings {
        public readonly byte start;
        public readonly byte finish;
        public readonly byte inter1;
        public readonly byte inter2;
        public readonly byte dispFormat;
        public readonly byte dispHoldTime;
        public readonly bool dispRadio;
        public readonly bool bibAuto;
        public readonly bool singleRacer;

        public AutoTmSettings(Frame frame ) {
            start = frame.Data[2];
            finish = frame.Data[3];
            inter1 = frame.Data[4];
            inter2 = frame.Data[5];
            dispFormat = frame.Data[6];
            // This special case is for tboxes like the Gen3 which store non-bitfield
            //  data in the same register as the bitfield data.  When this data is
            //  sent to the tbox, this needs to be converted back to normal format
            //  for bitfield data to be stored correctly.  Refer to AlvatecTboxSettings
            //  for the inverse of this code.
            if ( dispFormat > 0 ) dispFormat -= 1;
            dispHoldTime = frame.Data[7];
            // Bit 0 is bibAuto, bit 1 dispRadio and bit 2 singleRacer; other bits of byte 8 are
            // ignored.
            bibAuto = ( frame.Data[8] & 0b001 ) == 0b001;
            dispRadio = ( frame.Data[8] & 0b010 ) == 0b010;
            singleRacer = ( frame.Data[8] & 0b100 ) == 0b100;
        }
    }

    public class AutoTmLimits {
        public readonly UInt16 finishMinTime;
        public readonly UInt16 finishMaxTime;
        public readonly UInt16 inter1MinTime;
        public readonly UInt16 inter1MaxTime;
        public readonly UInt16 inter2MinTime;
        public readonly UInt16 inter2MaxTime;

        public AutoTmLimits( Frame frame ) {
            // Six consecutive 16-bit values in machine byte order fill data bytes 2..13, so the
            // frame needs at least 14 data bytes.
            finishMinTime = BitConverter.ToUInt16( frame.Data, 2 );
            finishMaxTime = BitConverter.ToUInt16( frame.Data, 4 );
            inter1MinTime = BitConverter.ToUInt16( frame.Data, 6 );
            inter1MaxTime = BitConverter.ToUInt16( frame.Data, 8 );
            inter2MinTime = BitConverter.ToUInt16( frame.Data, 10 );
            inter2MaxTime = BitConverter.ToUInt16( frame.Data, 12 );
        }
    }
}
