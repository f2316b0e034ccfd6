using System;
using System.Collections.Generic;
using System.Reflection;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Communication;
using Ixmelor.DoucheSysteem.DataCom;

namespace Ixmelor.DoucheSysteem.Domain.Simulation
{
    /// <summary>
    /// A simulated unit on the SerialPortSimulator bus. It answers, inside the DataReceived
    /// handler, each request addressed to it, encoding and decoding the values with the message
    /// classes of the communication layer. Its valves and temperature move once a second in
    /// DoOneSimulationAction.
    /// </summary>
    public class UnitSimulator
    {
        /// <summary>
        /// Every simulator created; lock it while enumerating, the bus and the simulation clock
        /// run on different threads.
        /// </summary>
        internal static List<UnitSimulator> lsAllUnits = new List<UnitSimulator>();

        private const byte ACK = 0x06;
        protected object objLock = new object();
        private iSerialDevice serialDevice;
        private UnitCfg unit;
        // The name and group as the unit stores them: 16 and 12 characters, written 4 at a time.
        private string strName;
        private string strGroup;
        private bool[] enabledSensors = new bool[] { true, true, true };
        private decimal dTemperatureOffset;
        private bool bRunMode = true;
        // Seconds the valve stays open, -1 while open without end.
        private int iValveSeconds;
        private DateTime? dtLastSplash;
        protected decimal dTemperature = 20;
        protected bool bThreeWayValveOpen;
        protected ushort sPulses;
        internal BcuSimulator Bcu;

        protected UnitSimulator(UnitCfg unit, iSerialDevice serialDevice)
        {
            this.unit = unit;
            this.serialDevice = serialDevice;
            strName = (unit.Name ?? "").PadRight(16);
            strGroup = (unit.Group ?? "").PadRight(12);
            serialDevice.DataReceived += OnDataReceived;
            lock (lsAllUnits)
            {
                lsAllUnits.Add(this);
            }
        }

        /// <summary>
        /// A BCU gets a BcuSimulator, which heats the water of the units added to it.
        /// </summary>
        public static UnitSimulator CreateUnitSimulatorFromConfig(UnitCfg unit, iSerialDevice serialDevice, int maxBcuTemperature)
        {
            if (unit.UnitType == UnitCfg.eUnitTypes.BCU)
                return new BcuSimulator(unit, serialDevice, maxBcuTemperature);
            return new UnitSimulator(unit, serialDevice);
        }

        /// <summary>
        /// The unit's settings; a configuration change on the bus changes them.
        /// </summary>
        public UnitCfg Unit
        {
            get { return unit; }
        }

        public decimal Temperature
        {
            get { lock (objLock) { return dTemperature; } }
        }

        public bool ValveOpen
        {
            get { lock (objLock) { return iValveSeconds != 0; } }
        }

        public bool ThreeWayValveOpen
        {
            get { lock (objLock) { return bThreeWayValveOpen; } }
        }

        public bool RunMode
        {
            get { lock (objLock) { return bRunMode; } }
        }

        /// <summary>
        /// Leaves the bus and the simulation clock.
        /// </summary>
        public void Close()
        {
            serialDevice.DataReceived -= OnDataReceived;
            lock (lsAllUnits)
            {
                lsAllUnits.Remove(this);
            }
        }

        /// <summary>
        /// One second passes: an open valve counts down, and the water heats toward the hot
        /// water of the BCU while it flows and cools toward 20 °C while it stands.
        /// </summary>
        public virtual void DoOneSimulationAction()
        {
            decimal hotWater = Bcu != null ? Bcu.Temperature - 2 : 20;
            lock (objLock)
            {
                if (iValveSeconds > 0)
                    iValveSeconds--;
                dTemperature = iValveSeconds != 0 ? Toward(dTemperature, hotWater, 1M) : Toward(dTemperature, 20, 0.05M);
            }
        }

        protected static decimal Toward(decimal value, decimal target, decimal step)
        {
            return value < target ? Math.Min(value + step, target) : Math.Max(value - step, target);
        }

        private void OnDataReceived(object sender, iSerialDevice.ByteEventArg e)
        {
            byte[] frame = e.Received;
            // Replies (odd commands, the own ones included) are not requests, but the LAN
            // address reset is.
            if (frame == null || frame.Length != 8 || !Packet.IsValidMessage(frame) || (frame[0] % 2 != 0 && frame[0] != 0xFD))
                return;
            Packet reply;
            try
            {
                lock (objLock)
                {
                    reply = Answer(new Packet(frame));
                }
            }
            catch (Exception)
            {
                // A value the unit cannot hold is not acknowledged.
                return;
            }
            if (reply != null)
                serialDevice.Send(reply.GetPacketBytes());
        }

        private Packet Answer(Packet request)
        {
            byte lan = unit.LanAddress;
            switch (request.Command)
            {
                case 0xFD: // reset LAN address
                    unit.LanAddress = 0;
                    return null;
                case 0xE0: // DHCP: a unit without address tells its serial
                    return lan == 0 ? Reply(0xE1, 0, 4, unit.SerialNumber[0], unit.SerialNumber[1], unit.SerialNumber[2], unit.SerialNumber[3]) : null;
                case 0xE2: // DHCP: the unit with this serial takes the address
                    if (request.Data2 != unit.SerialNumber[0] || request.Data3 != unit.SerialNumber[1]
                        || request.Data4 != unit.SerialNumber[2] || request.Data5 != unit.SerialNumber[3])
                        return null;
                    unit.LanAddress = request.LanAddress;
                    return Reply(0xE3, request.LanAddress, ACK);
            }
            if (lan == 0 || request.LanAddress != lan)
                return null;

            switch (request.Command)
            {
                case 0x02: // boot mode
                    return Reply(0x03, lan, ACK);
                case 0x04: // firmware version 2.0
                    return Reply(0x05, lan, 2);
                case 0x10: // set configuration
                    ResponseGetConfig config = (ResponseGetConfig)Decode(request, 0x47);
                    SetConfigValue(config.Property, config.PropertyValue);
                    return Reply(0x11, lan, ACK);
                case 0x46: // get configuration
                    object value = GetConfigValue((UnitCfg.eProperties)request.Data1);
                    if (value == null)
                        return null;
                    Packet packet = new SetConfig(lan, (UnitCfg.eProperties)request.Data1, value).GetPacket();
                    packet.Command = 0x47;
                    return packet;
                case 0x20: // status
                    byte[] state = new UnitState(lan, false, false, false, iValveSeconds != 0, bThreeWayValveOpen, bRunMode, false,
                        Math.Max(0, dTemperature + dTemperatureOffset), null, null).GetStateInBytes();
                    return Reply(0x21, lan, state[0], state[1], state[2], (byte)(sPulses >> 8), (byte)sPulses);
                case 0x22:
                    bRunMode = false;
                    return Reply(0x23, lan, ACK);
                case 0x24:
                    bRunMode = true;
                    return Reply(0x25, lan, ACK);
                case 0x30: // valve
                case 0x34: // solid valve
                    // The count starts one higher because the next tick may follow at once.
                    iValveSeconds = request.Data3 != 1 ? 0 : request.Data1 == 0 ? -1 : request.Data1 + 1;
                    if (request.Data3 == 1)
                        dtLastSplash = DateTime.Now;
                    return Reply((byte)(request.Command + 1), lan, ACK);
                case 0x32: // three-way valve, BCU only
                    if (!(this is BcuSimulator))
                        return null;
                    bThreeWayValveOpen = request.Data3 == 1;
                    return Reply(0x33, lan, ACK);
                case 0x36: // last automatic splash
                case 0x38: // last manual splash
                    DateTime splash = dtLastSplash ?? DateTime.MinValue;
                    return dtLastSplash == null ? Reply((byte)(request.Command + 1), lan)
                        : Reply((byte)(request.Command + 1), lan, (byte)splash.Day, (byte)splash.Month, (byte)(splash.Year % 100), (byte)splash.Hour, (byte)splash.Minute);
                case 0x40: // set temperature offset
                    dTemperatureOffset = ((ResponseGetTemperatureOffset)Decode(request, 0x51)).Offset;
                    return Reply(0x41, lan, ACK);
                case 0x50: // temperature offset, in the layout it is set with
                    Packet offset = new SetTemperatureOffset(lan, dTemperatureOffset).GetPacket();
                    offset.Command = 0x51;
                    return offset;
                case 0x42: // time since the last person was seen: never
                    return Reply(0x43, lan, 255, 59, 59);
            }
            return null;
        }

        /// <summary>
        /// Reads a request through the reply class of the same layout.
        /// </summary>
        private static Message Decode(Packet request, byte replyCommand)
        {
            Packet packet = new Packet(request.GetPacketBytes());
            packet.Command = replyCommand;
            return Message.CreateMessage(packet);
        }

        private static Packet Reply(byte command, byte lanAddress, params byte[] data)
        {
            Packet packet = new Packet(command, lanAddress);
            byte[] d = new byte[5];
            data.CopyTo(d, 0);
            packet.Data1 = d[0];
            packet.Data2 = d[1];
            packet.Data3 = d[2];
            packet.Data4 = d[3];
            packet.Data5 = d[4];
            return packet;
        }

        private object GetConfigValue(UnitCfg.eProperties property)
        {
            switch (property)
            {
                case UnitCfg.eProperties.GroupNamePart1:
                case UnitCfg.eProperties.GroupNamePart2:
                case UnitCfg.eProperties.GroupNamePart3:
                    return strGroup;
                case UnitCfg.eProperties.NamePart1:
                case UnitCfg.eProperties.NamePart2:
                case UnitCfg.eProperties.NamePart3:
                case UnitCfg.eProperties.NamePart4:
                    return strName;
                case UnitCfg.eProperties.TemperatureProtection:
                    return new byte[] { unit.TemperatureProtectionLowestLimit, unit.TemperatureProtectionHighestLimit };
                case UnitCfg.eProperties.EnableInput:
                    return enabledSensors;
            }
            PropertyInfo pi = typeof(UnitCfg).GetProperty(property.ToString());
            return pi != null ? pi.GetValue(unit, null) : null;
        }

        private void SetConfigValue(UnitCfg.eProperties property, object value)
        {
            switch (property)
            {
                case UnitCfg.eProperties.GroupNamePart1:
                case UnitCfg.eProperties.GroupNamePart2:
                case UnitCfg.eProperties.GroupNamePart3:
                    strGroup = Splice(strGroup, (int)property - (int)UnitCfg.eProperties.GroupNamePart1, (string)value);
                    unit.Group = strGroup.Trim();
                    return;
                case UnitCfg.eProperties.NamePart1:
                case UnitCfg.eProperties.NamePart2:
                case UnitCfg.eProperties.NamePart3:
                case UnitCfg.eProperties.NamePart4:
                    strName = Splice(strName, (int)property - (int)UnitCfg.eProperties.NamePart1, (string)value);
                    unit.Name = strName;
                    return;
                case UnitCfg.eProperties.TemperatureProtection:
                    unit.TemperatureProtectionLowestLimit = ((byte[])value)[0];
                    unit.TemperatureProtectionHighestLimit = ((byte[])value)[1];
                    return;
                case UnitCfg.eProperties.EnableInput:
                    enabledSensors = (bool[])value;
                    return;
            }
            typeof(UnitCfg).GetProperty(property.ToString()).SetValue(unit, value, null);
        }

        /// <summary>
        /// Puts four characters in place of part number <paramref name="part"/> (from 0).
        /// </summary>
        private static string Splice(string text, int part, string value)
        {
            return text.Remove(part * 4, 4).Insert(part * 4, (value ?? "").PadRight(4).Substring(0, 4));
        }
    }
}
