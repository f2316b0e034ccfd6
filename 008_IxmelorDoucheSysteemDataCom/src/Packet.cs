using System;
using Ixmelor.DoucheSysteem.Common;

namespace Ixmelor.DoucheSysteem.DataCom
{
    /// <summary>
    /// One 8 byte frame on the bus: command, LAN address, Data1..Data5, check byte (CRC8 over the
    /// first seven bytes). Data bit n is bit n % 8 of Data(1 + n / 8), bit 0 the lowest.
    /// </summary>
    public class Packet
    {
        byte[] bytes = new byte[7];
        byte? customSendCrc;

        /// <summary>
        /// Packet to send; the data bytes start at 0.
        /// </summary>
        public Packet( byte command, byte lanAddress )
        {
            bytes[0] = command;
            bytes[1] = lanAddress;
        }

        /// <summary>
        /// Received packet of exactly 8 bytes; the check byte is not kept (see IsValidMessage).
        /// </summary>
        public Packet( byte[] packetBytes )
        {
            if ( packetBytes == null || packetBytes.Length != 8 )
                throw new ArgumentException( "A packet has 8 bytes." );
            Array.Copy( packetBytes, bytes, 7 );
        }

        public byte Command { get { return bytes[0]; } set { bytes[0] = value; } }
        public byte LanAddress { get { return bytes[1]; } set { bytes[1] = value; } }
        public byte Data1 { get { return bytes[2]; } set { bytes[2] = value; } }
        public byte Data2 { get { return bytes[3]; } set { bytes[3] = value; } }
        public byte Data3 { get { return bytes[4]; } set { bytes[4] = value; } }
        public byte Data4 { get { return bytes[5]; } set { bytes[5] = value; } }
        public byte Data5 { get { return bytes[6]; } set { bytes[6] = value; } }

        /// <summary>
        /// Check byte over the current first seven bytes.
        /// </summary>
        public byte Crc
        {
            get { return CRC.GetCRC8( bytes ); }
        }

        /// <summary>
        /// Check byte to send instead of Crc; null unless set.
        /// </summary>
        public byte? CustomSendCrc
        {
            get { return customSendCrc; }
        }

        public void SetCustomSendCrc( byte crc )
        {
            customSendCrc = crc;
        }

        /// <summary>
        /// Data bit 0..39.
        /// </summary>
        public bool this[int bitIndex]
        {
            get
            {
                if ( bitIndex < 0 || bitIndex >= 40 )
                    throw new IndexOutOfRangeException();
                return ( bytes[2 + bitIndex / 8] & ( 1 << ( bitIndex % 8 ) ) ) != 0;
            }
            set
            {
                if ( bitIndex < 0 || bitIndex >= 40 )
                    throw new IndexOutOfRangeException();
                if ( value )
                    bytes[2 + bitIndex / 8] |= ( byte )( 1 << ( bitIndex % 8 ) );
                else
                    bytes[2 + bitIndex / 8] &= ( byte )~( 1 << ( bitIndex % 8 ) );
            }
        }

        public int GetIntegerValueFromDataBits( int startIndex, int length )
        {
            return General.GetIntegerValueFromDataBits( startIndex, length, new byte[] { Data1, Data2, Data3, Data4, Data5 } );
        }

        /// <summary>
        /// The 8 bytes as sent: the last one is CustomSendCrc when set, else Crc.
        /// </summary>
        public byte[] GetPacketBytes()
        {
            return new byte[] { bytes[0], bytes[1], bytes[2], bytes[3], bytes[4], bytes[5], bytes[6], customSendCrc ?? Crc };
        }

        /// <summary>
        /// True for 8 bytes whose last byte is the CRC8 of the first seven.
        /// </summary>
        public static bool IsValidMessage( byte[] packetBytes )
        {
            if ( packetBytes == null || packetBytes.Length != 8 )
                return false;
            byte[] head = new byte[7];
            Array.Copy( packetBytes, head, 7 );
            return CRC.GetCRC8( head ) == packetBytes[7];
        }

        /// <summary>
        /// CRC-8/MAXIM (Dallas 1-Wire): polynomial 0x31 reflected (0x8C), init 0, no final xor.
        /// </summary>
        public static class CRC
        {
            public static byte GetCRC8( byte[] data )
            {
                byte crc = 0;
                foreach ( byte d in data )
                {
                    byte b = d;
                    for ( int i = 0; i < 8; i++ )
                    {
                        bool mix = ( ( crc ^ b ) & 1 ) != 0;
                        crc >>= 1;
                        if ( mix )
                            crc ^= 0x8C;
                        b >>= 1;
                    }
                }
                return crc;
            }
        }
    }
}
