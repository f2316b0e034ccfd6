using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Communication
{
    /// <summary>
    /// Class representing one command.
    /// </summary>
    internal class Message
    {
        #region Enumerations

        /// <summary>
        /// The commands in the douche'systeem protocol.
        /// </summary>
        public enum eCommands
        {
            BootTrapMode = 0x00,
            StartBootTrapMode = 0x02,

            ResponseStartBootTrapMode = 0x03,

            GetSoftwareVersion = 0x04,

            ResponseGetSoftwareVersion = 0x05,

            ConfigurationMode = 0x10,

            ResponseConfigurationMode = 0x11,

            GetStatusUnit = 0x20,

            ResponseGetStatusUnit = 0x21,
            StopRunningModeUnit = 0x22,
            ResponseStopRunningModeUnit = 0x23,
            StartRunningModeUnit = 0x24,
            ResponseStartRunningModeUnit = 0x25,

            /// <summary>
            /// Levelpoolystem set water flowing.
            /// </summary>
            SetValve = 0x30,
            ReponseSetPulseValve = 0x31,

            SetThreeWayValve = 0x32,

            ResponseSetThreeWayValve = 0x33,

            /// <summary>
            /// Set the area's button pushed (Whichi is not important).
            /// </summary>
            SetSolidValve = 0x34,

            ResponseSetSolidValve = 0x35,

            /// <summary>
            /// Configuration.
            /// </summary>
            GetConfigUnit = 0x46,
            ResponseGetConfigUnit = 0x47,

            DhcpStartPollSequence = 0xD0,
            DhcpStopPollSequence = 0xD2,
            DhcpGetSerial = 0xE0,
            DhcpResponseGetSerial = 0xE1,
            DhcpSetLanAddress = 0xE2,
            DhcpResponseSetLanAddress = 0xE3,
            DhcpResetLanAddress = 0xFD,

            SetTimeClockAllUnits = 0x80,

            SetDateClockAllUnits = 0x82,

            GetTimeLastAutoSplash = 0x36,

            ResponseGetTimeLastAutoSplash = 0x37,

            GetTimeLastManuelSplash = 0x38,

            ResponseGetTimeLastManuelSplash = 0x39,

            SetTemperatureOffset = 0x40,

            ResponseSetTemperatureOffset = 0x41,
            GetTimeSpanBetweenNowAndLastIrDetection = 0x42,
            ResponseGetTimeSpanBetweenNowAndLastIrDetection = 0x43,

            GetTemperatureOffset = 0x50,
            ResponseGetTemperatureOffset = 0x51,

            /// <summary>
            /// This command has to be implemented because this command is not a normal command. It sends outside the normal procedurecommand sequencel. But the hardware expects this command within the normal command sequence. Not a normal command for levelpooldouche'systeem.
            /// </summary>
            StopBootTrapMode = 0xAA
        }

        #endregion // Enumerations

        #region Fields

        private byte lanAddress;
        private eCommands command;
        private Ixmelor.DoucheSysteem.DataCom.Packet packetReceived;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Address of the unit.
        /// </summary>
        public byte LanAddress
        {
            get { return lanAddress; }
        }

        /// <summary>
        /// Command send to the unit.
        /// </summary>
        internal eCommands Command
        {
            get { return command; }
        }
        #endregion // Properties

        #region (De)Constructor
        /// <summary>
        /// Create a message from a received packet.
        /// </summary>
        internal Message(Ixmelor.DoucheSysteem.DataCom.Packet packet)
        {
            // The byte is cast without checking, so a value outside eCommands is kept as a raw
            // number and is not rejected here.
            this.command = (eCommands)packet.Command;
            this.lanAddress = packet.LanAddress;
            this.packetReceived = packet;
        }
        /// <summary>
        /// Create a packet to sent.
        /// </summary>
        internal Message(eCommands command, byte lanAddress)
        {
            this.command = command;
            this.lanAddress = lanAddress;
        }

        #endregion (De)Constructor
        #region Methods (5)
        /// <summary>
        /// Packet received from the wanted unit.
        /// </summary>
        public Ixmelor.DoucheSysteem.DataCom.Packet GetPacketReceived()
        {
            return this.packetReceived;
        }
        /// <summary>
        /// Set the package data bytes depended on the command.
        /// </summary>
        protected virtual void SetDataBytesToPacketWichMustBeSend(Ixmelor.DoucheSysteem.DataCom.Packet packet) {}
        /// <summary>
        /// Create a packat that can be send to the douche'systeem.
        /// </summary>
        internal Ixmelor.DoucheSysteem.DataCom.Packet GetPacket()
        {
            // The command byte goes first and the data bytes are filled in afterwards by the
            // subclass. Each request class adds only its own payload; every other byte stays as
            // the new Packet leaves it.
            Ixmelor.DoucheSysteem.DataCom.Packet packet = new Packet((byte)Command, this.lanAddress);
            this.SetDataBytesToPacketWichMustBeSend(packet);
            return packet;
        }
        /// <summary>
        /// Picks the response class from the command byte of a received packet. Every response code
        /// is its request code plus one (for example 0x20 gives 0x21). A command without its own
        /// class, including an unknown byte value, falls through to a plain Message that only
        /// carries the command and address.
        /// </summary>
        internal static Message CreateMessage(Ixmelor.DoucheSysteem.DataCom.Packet packet)
        {
            switch (packet.Command)
            {
                // These answers carry only an acknowledge byte in Data1. ResponseAcknowledgement
                // reads that byte and needs nothing else.
                case (byte)Message.eCommands.ResponseConfigurationMode:
                case (byte)Message.eCommands.ResponseSetThreeWayValve:
                case (byte)Message.eCommands.ResponseStartRunningModeUnit:
                case (byte)Message.eCommands.ResponseStopRunningModeUnit:
                case (byte)Message.eCommands.ResponseStartBootTrapMode:
                case (byte)Message.eCommands.ReponseSetPulseValve:
                case (byte)Message.eCommands.ResponseSetSolidValve:
                case (byte)Message.eCommands.DhcpResponseSetLanAddress:
                case (byte)Message.eCommands.ResponseSetTemperatureOffset:
                    //  return a response on command where just an acknowledgement needed.
                    return new ResponseAcknowledgement(packet);
                
                case (byte)Message.eCommands.DhcpResponseGetSerial:
                    return new DhcpResponseGetSerial(packet);

                case (byte)Message.eCommands.ResponseGetStatusUnit:
                    return new ResponseGetStatus(packet);

                case (byte)Message.eCommands.ResponseGetConfigUnit:
                    return new ResponseGetConfig(packet);

                case (byte)Message.eCommands.ResponseGetTimeLastAutoSplash:
                    return new ReponseGetTimeLastAutoSplash(packet);

                case (byte)Message.eCommands.ResponseGetTimeLastManuelSplash:
                    return new ReponseGetTimeLastManuelSplash(packet);

                case (byte)Message.eCommands.ResponseGetTimeSpanBetweenNowAndLastIrDetection:
                    return new ResponseGetTimeSpanBetweenNowAndLastIrDetection(packet);

                case (byte)Message.eCommands.ResponseGetSoftwareVersion:
                    return new ResponseGetFirmwareVersion(packet);

                case (byte)Message.eCommands.ResponseGetTemperatureOffset:
                    return new ResponseGetTemperatureOffset(packet);

                default:
                    return new Message(packet);
            }
        }

        #endregion 

    }
}
