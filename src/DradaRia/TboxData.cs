///**************************************************************************
/// @file	TboxData.cs
/// @brief	Tbox model, time stamp, synchro and GPS frame handling
///**************************************************************************
using System;
using AlvatecUart;

namespace DradaRia {
    /// <summary>
    /// Takes its input counts from the product and model. A TBox of model 41 has radio, 4 box
    /// inputs and 8 radio inputs, and any other TBox model has 2 box inputs. A DBox has 4 box
    /// inputs and no radio, and a Wirc has 0 box inputs and 8 radio inputs. Any other product has
    /// none.
    /// </summary>
    public class TboxModel {
        public readonly bool withRadio;
        public readonly byte tboxInputsNumber;
        public readonly byte radioInputsNumber;

        public TboxModel( AlvatecProduct productId, byte model ) {
            withRadio = ( productId == AlvatecProduct.TBox ) || ( productId == AlvatecProduct.Wirc );
            if ( ( ( productId == AlvatecProduct.TBox ) && ( model == 41 ) ) || ( productId == AlvatecProduct.DBox ) ) tboxInputsNumber = 4;
            else if ( productId == AlvatecProduct.TBox ) tboxInputsNumber = 2;
            else tboxInputsNumber = 0;
            radioInputsNumber = (byte)( withRadio ? 8 : 0 );
        }
    }

    public class TimeStamp {
        public readonly byte input;
        public readonly UInt32 time;
        public readonly UInt16 timeMs;
        public readonly UInt16 days;

        /// <summary>
        /// Reads the input at Data[1], then time, milliseconds and days from Data[2] to Data[9] in
        /// BitConverter's machine byte order. A received frame with fewer than 10 data bytes makes
        /// BitConverter throw.
        /// </summary>
        public TimeStamp( Frame frame ) {
            input = frame.Data[1];
            time = BitConverter.ToUInt32( frame.Data, 2 );
            timeMs = BitConverter.ToUInt16( frame.Data, 6 );
            days = BitConverter.ToUInt16( frame.Data, 8 );
        }
    }

    public class SynchroData {
        public readonly bool synchronised;
        public readonly UInt32 time;
        public readonly UInt16 timeMs;
        public readonly UInt16 days;
        public readonly Int16 timeZone;
        public readonly byte type;

        /// <summary>
        /// A polled reply (parameter 30) has its status at Data[2] and the values from Data[3]; a
        /// NEW_SYNCHRO frame is synchronised and has the values from Data[2], as startSynchro
        /// writes them.
        /// </summary>
        public SynchroData( Frame frame, bool polled ) {
            // With polled set, time is at Data[3..6], milliseconds at [7..8], days at [9..10],
            // time zone at [11..12] and type at [13], so 14 data bytes are needed. Otherwise each
            // value sits one byte lower and 13 bytes are needed.
            int offset = polled ? 3 : 2;

            // A frame that was not polled always counts as synchronised.
            synchronised = !polled || ( frame.Data[2] != 0 );
            time = BitConverter.ToUInt32( frame.Data, offset );
            timeMs = BitConverter.ToUInt16( frame.Data, offset + 4 );
            days = BitConverter.ToUInt16( frame.Data, offset + 6 );
            timeZone = BitConverter.ToInt16( frame.Data, offset + 8 );
            type = frame.Data[offset + 10];
        }
    }

    public class GpsPosition {
        public readonly Int32 latitude;
        public readonly Int32 longitude;

        /// <summary>
        /// Reads signed latitude from Data[2..5] and longitude from Data[6..9], so at least 10 data
        /// bytes are needed.
        /// </summary>
        public GpsPosition( Frame frame ) {
            latitude = BitConverter.ToInt32( frame.Data, 2 );
            longitude = BitConverter.ToInt32( frame.Data, 6 );
        }
    }
}
