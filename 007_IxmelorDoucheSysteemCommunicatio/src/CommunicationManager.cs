/*
 * Drives a request-and-reply exchange with units over a Communicator. Each query or command method
 * builds a Message, and SendMessage sends its packet, polls the communicator for the last received
 * packet within a short window, and retries up to the configured attempt count. A reply becomes a
 * Message subclass, and callers accept it only when its type, and usually its LAN address or
 * command, match the request; otherwise they return null. Some operations send packets without
 * reading any reply. A shared lock keeps send-and-poll rounds and multi-packet sequences from
 * interleaving, and timed-out attempts are counted in a total and in a per-address table.
 */
using System;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.DataCom;
using System.Collections.Generic;
using System.Text;
using System.Collections;


namespace Ixmelor.DoucheSysteem.Communication
{
    public class CommunicationManager
    {
        /// <summary>
        /// Number of send-and-wait rounds SendMessage makes before giving up; the constructor
        /// replaces this default.
        /// </summary>
        int iMaxAttempts = 2;
        /// <summary>
        /// Milliseconds SendMessage keeps polling for a reply, counted from just before each send;
        /// it is also the pause after each clock packet in UpdateDatetimeOfAllUnits.
        /// </summary>
        int iCommunicationManagerMaxWaitForReponseMiliseconds = 6;
        Communicator communicator;
        /// <summary>
        /// Held by SendMessage and by the fixed multi-packet sequences, so one caller's
        /// send-and-poll round does not interleave with another's.
        /// </summary>
        object objLockSend = "lockForSending";
        /// <summary>
        /// Total of timed-out attempts for every address, including 0 and 254 or 255, which the
        /// per-address table skips.
        /// </summary>
        long iPacketLoss;
        /// <summary>
        /// Per-address count of timed-out attempts: keys are the boxed byte LAN address, values are
        /// boxed longs.
        /// </summary>
        Hashtable dcPacketLoss = new Hashtable();

       
        public long PacketLoss
        {
            get { return iPacketLoss; }
        }

        public bool UseSimulator
        {
            get { return communicator.UseSimulator; }
        }

        public Hashtable PacketLossTable
        {
            get { return dcPacketLoss; }
        }
        #region IICommunicationManager Members

        /// <summary>
        /// Throws InvalidOperationException unless key equals the expected constant string, before
        /// any field is set.
        /// </summary>
        public CommunicationManager(Communicator communicator, int MaxAttempts, int MaxWaitForReponseMiliseconds, string key)
        {
            if (key != "YOUR_COMMUNICATION_KEY")
                throw new InvalidOperationException("Invalid key.");
            iMaxAttempts = MaxAttempts;
            iCommunicationManagerMaxWaitForReponseMiliseconds = MaxWaitForReponseMiliseconds;
            this.communicator = communicator;

            // With the simulator the arguments are overridden: 2 attempts and a 20 ms window are
            // used whatever was passed.
            if (communicator.UseSimulator == true)
            {
                iMaxAttempts = 2;
                iCommunicationManagerMaxWaitForReponseMiliseconds = 20;
            }

            System.Diagnostics.Trace.WriteLine("", 13.ToString());
        }

        public void ResetPacketLoss()
        {
            iPacketLoss = 0;
            // Assigns a new table rather than clearing the old one, so a reference taken earlier
            // from PacketLossTable keeps its old counts.
            dcPacketLoss = new Hashtable();
        }

        public void Close()
        {
            communicator.Close();            
            System.Diagnostics.Trace.WriteLine("", 14.ToString());
        }

        /// <summary>
        /// Sends the reset packet without reading any reply; with quick false it goes out four
        /// times in total, 500 ms apart, and the send lock is held for about 1.5 s.
        /// </summary>
        public void ResetAllLanAddressesToFactoryDefault(bool quick)
        {
            lock (objLockSend)
            {
                DhcpResetLanAddress messageToSend = new DhcpResetLanAddress();
                communicator.Send(messageToSend.GetPacket());
                if (!quick)
                {
                    System.Threading.Thread.Sleep(500);
                    communicator.Send(messageToSend.GetPacket());
                    System.Threading.Thread.Sleep(500);
                    communicator.Send(messageToSend.GetPacket());
                    System.Threading.Thread.Sleep(500);
                    communicator.Send(messageToSend.GetPacket());
                }
            }
        }

        /// <summary>
        /// Assigns a LAN address to one newly attached unit and returns it. It returns 0 when no
        /// unit answers with a non-zero serial, when the address is not acknowledged, or when an
        /// exception is thrown inside the try. If config lists a unit with the same four serial
        /// bytes, that unit's stored LanAddress is reused instead of nextFreeLanAddress.
        /// </summary>
        public byte FindNewUnit(byte nextFreeLanAddress, byte[] lastSerialFound, Ixmelor.DoucheSysteem.Common.Config.Configuration config)
        {
            try
            {

                //Stop alle units met sturen beatmessage.
                System.Threading.Thread.Sleep(100);
                DhcpStopPollSequence stopPollSequenceMessage = new DhcpStopPollSequence();
                communicator.Send(stopPollSequenceMessage.GetPacket());

                //Start alle units op nieuw.
                DhcpStartPollSequence starttPollSequenceMessage = new DhcpStartPollSequence();
                communicator.Send(starttPollSequenceMessage.GetPacket());

                List<byte[]> list = new List<byte[]>();

                // Builds one three-byte packet for each address from 31 down to 0: the fixed byte
                // 0xD1, the address, and a CRC8 over those two bytes; for i = 5 that is D1, 05 and
                // the CRC8 of {D1, 05}.
                for (int i = 31; i >= 0; i--)
                {
                    //i = Adressen reeks van 31 tot 0
                    byte[] item = new byte[] { 0xD1, (byte)i, 0x00 };
                    item[2] = Packet.CRC.GetCRC8(new byte[] { 0xD1, (byte)i });

                    list.Add(item);
                }
                communicator.Send(list,20);

                DhcpGetSerial getSerialMessage = new DhcpGetSerial();

                bool unitFound = false;
                byte[] serial = new byte[4];

                // A missing reply, a reply of another type and an all-zero serial all count as no
                // unit found.
                if (SendMessage(getSerialMessage) is DhcpResponseGetSerial response)
                    if (response.Serial[0] != 0 || response.Serial[1] != 0 || response.Serial[2] != 0 || response.Serial[3] != 0)
                    {
                        unitFound = true;
                        serial = response.Serial;
                    }

                if (unitFound)
                {

                    //One unit is connected and no configuration yet or configuration from before.
                    //Find the last known lanaddress on basis of the serial number.
                    if (config != null)
                    {
                        // Only the first four serial bytes are compared, and the first matching
                        // unit wins.
                        foreach (UnitCfg unitcfg in config.Units)
                            if ((serial[0] == unitcfg.SerialNumber[0]) && (serial[1] == unitcfg.SerialNumber[1])
                                && (serial[2] == unitcfg.SerialNumber[2]) && (serial[3] == unitcfg.SerialNumber[3]))
                            {
                                nextFreeLanAddress = unitcfg.LanAddress;
                                break;
                            }
                    }

                    DhcpSetLanAddress setLanAddressMessage = new DhcpSetLanAddress(nextFreeLanAddress, serial);
                    // Only a positive acknowledgement counts as success; a negative one or no
                    // reply falls through to the failure path below.
                    if (SendMessage(setLanAddressMessage) is ResponseAcknowledgement res && res.Acknowledgement)
                    {
                        //Stop alle units met sturen beatmessage.
                        DhcpStopPollSequence stopPollSequenceMessage2 = new DhcpStopPollSequence();
                        // The success path stops poll sequencing itself and returns, so the stop
                        // packet below is sent only on failure.
                        communicator.Send(stopPollSequenceMessage2.GetPacket());
                        return nextFreeLanAddress;

                    }
                }

            }
            catch(Exception)
            {
            }
            // This send is outside the try, so an exception thrown here reaches the caller instead
            // of being swallowed.
            DhcpStopPollSequence stopPollSequenceMessageEnd = new DhcpStopPollSequence();
            communicator.Send(stopPollSequenceMessageEnd.GetPacket());
            return 0;
        }

        /// <summary>
        /// Returns true only for a positive acknowledgement; no reply, a reply of another type and
        /// a negative acknowledgement all give false, and the reply's LAN address is not compared.
        /// </summary>
        public bool ChangeLanAddress(byte lanAddress, byte[] serial)
        {
            DhcpSetLanAddress message = new DhcpSetLanAddress(lanAddress, serial);

            if (SendMessage(message) is ResponseAcknowledgement response && response.Acknowledgement)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each attempt sends the packet, waits 15 ms, then reads GetLastReceivedMessage, sleeping
        /// 1 ms between empty reads until the window ends. The first packet read is converted with
        /// Message.CreateMessage and returned without checking that it answers this request, so
        /// callers check its type and address. If every attempt times out, null is returned; with 2
        /// attempts, the total packet loss rises by 2.
        /// </summary>
        Message SendMessage(Message messageToSend)
        {
            lock (objLockSend)
            {
                for (int i = 0; i < iMaxAttempts; i++)
                {
                    Packet tempReceivedPacket = null;
                    int iStartTickCount = Environment.TickCount;
                    communicator.Send(messageToSend.GetPacket());
                    System.Threading.Thread.Sleep(15);
                    // Polls at least once, so a window shorter than the 15 ms still reads the reply.
                    // TickCount addition wraps after about 24.9 days of uptime; at that point the
                    // loop can exit after the first poll.
                    do
                    {
                        tempReceivedPacket = communicator.GetLastReceivedMessage();
                        if (tempReceivedPacket == null)
                            General.Sleep(1);
                    }
                    while (iStartTickCount + iCommunicationManagerMaxWaitForReponseMiliseconds > Environment.TickCount && tempReceivedPacket == null);

                    if (tempReceivedPacket != null)
                    {
                        return Message.CreateMessage(tempReceivedPacket);
                    }
                    else
                    {
                        //Packet Loss
                        iPacketLoss++;
                        // Per-address counting covers only addresses 1 to 253; 0 and values from
                        // 254 up are counted in the total alone.
                        if (messageToSend.LanAddress > 0 && messageToSend.LanAddress < byte.MaxValue - 1)
                        {
                            // Values are boxed longs, so the stored count is unboxed, incremented
                            // and stored again.
                            if (dcPacketLoss.ContainsKey(messageToSend.LanAddress))
                                dcPacketLoss[messageToSend.LanAddress] = (long)dcPacketLoss[messageToSend.LanAddress] + 1;
                            else
                                dcPacketLoss[messageToSend.LanAddress] = (long)1;
                        }
                    }                
                }
                return null;
            }
        }

        /// <summary>
        /// Sends the start packet with the firmware's MayorVersion, waits 1 s, streams
        /// firmware.Data, waits 5 s, then sends the stop packet, with no reply read at any step.
        /// The send lock is held throughout, so other requests block for over 6 s.
        /// </summary>
        public void SendNewFirmwareToUnit(UcuFirmware firmware, byte lanAddress)
        {
            lock (objLockSend)
            {
                StartBootStrap startBootStrap = new StartBootStrap(lanAddress, firmware.MayorVersion);
                communicator.Send(startBootStrap.GetPacket());
                General.Sleep(1000);
                communicator.SendMessage(firmware.Data);
                General.Sleep(5000);
                StopBootStrap stopBootStrap = new StopBootStrap();
                communicator.Send(stopBootStrap.GetPacket());
            }
        }

        /// <summary>
        /// Returns the state only from a status reply with the same LAN address; anything else
        /// gives null.
        /// </summary>
        public UnitState GetUnitState(byte lanAddress)
        {
            GetStatus message = new GetStatus(lanAddress);

            if (SendMessage(message) is ResponseGetStatus response && response.LanAddress == lanAddress)
            {
                return response.State;
            }
            return null;
        }

        /// <summary>
        /// Three outcomes: null when no matching acknowledgement from this address came back, and
        /// otherwise the acknowledgement flag itself, so false means the unit answered negatively.
        /// </summary>
        public bool? SetProperty(byte lanAddress, UnitCfg.eProperties property, object propertyValue)
        {
            SetConfig message = new SetConfig(lanAddress, property, propertyValue);

            if (SendMessage(message) is ResponseAcknowledgement response && response.LanAddress == lanAddress)
            {
                return response.Acknowledgement;
            }
            return null;
        }

        public TimeSpan? GetTimeSpanBetweenNowAndLastIrDetection(byte lanAddress)
        {
            GetTimeSpanBetweenNowAndLastIrDetection message = new GetTimeSpanBetweenNowAndLastIrDetection(lanAddress);

            if (SendMessage(message) is ResponseGetTimeSpanBetweenNowAndLastIrDetection response && response.LanAddress == lanAddress)
            {
                return response.TimeSpan;
            }
            return null;
        }

        /// <summary>
        /// The reply must also name the same property and carry a non-null value; any mismatch
        /// gives null.
        /// </summary>
        public object GetProperty(byte lanAddress, UnitCfg.eProperties property)
        {
            GetConfig message = new GetConfig(lanAddress, property);

            if (SendMessage(message) is ResponseGetConfig response && response.LanAddress == lanAddress && response.Property == property && response.PropertyValue != null)
            {
                return response.PropertyValue;
            }
            return null;
        }

        /// <summary>
        /// The acknowledgement must also carry the ResponseStartRunningModeUnit command, so an
        /// acknowledgement for another command is rejected.
        /// </summary>
        public bool? StartRunningMode(byte lanAddress)
        {
            StartRunningMode message = new StartRunningMode(lanAddress);

            if (SendMessage(message) is ResponseAcknowledgement response && response.Command == Message.eCommands.ResponseStartRunningModeUnit && response.LanAddress == lanAddress)
            {
                return response.Acknowledgement;
            }
            return null;
        }

        public bool? StopRunningMode(byte lanAddress)
        {
            StopRunningMode message = new StopRunningMode(lanAddress);

            if (SendMessage(message) is ResponseAcknowledgement response && response.Command == Message.eCommands.ResponseStopRunningModeUnit && response.LanAddress == lanAddress)
            {
                return response.Acknowledgement;
            }
            return null;
        }

        /// <summary>
        /// Unlike SetProperty, this returns only true or null: a negative acknowledgement also
        /// yields null, the same as no reply.
        /// </summary>
        public bool? SetValve(byte lanAddress, byte durationInSeconds, byte pulseTimeInSeconds, bool runStop)
        {
            SetValve message = new SetValve(lanAddress, durationInSeconds, pulseTimeInSeconds, runStop);
            if (SendMessage(message) is ResponseAcknowledgement response && response.LanAddress == lanAddress && response.Acknowledgement == true)
            {
                return true;
            }
            return null;
        }

        /// <summary>
        /// Same true-or-null result as SetValve.
        /// </summary>
        public bool? SetSolidValve(byte lanAddress, byte durationInSeconds, byte pulseTimeInSeconds, bool runStop)
        {
            SetSolidValve message = new SetSolidValve(lanAddress, durationInSeconds, pulseTimeInSeconds, runStop);
            if (SendMessage(message) is ResponseAcknowledgement response && response.LanAddress == lanAddress && response.Acknowledgement == true)
            {
                return true;
            }
            return null;
        }

        /// <summary>
        /// Same true-or-null result as SetValve, for a positive acknowledgement from this address.
        /// </summary>
        public bool? SetTemperatureOffset(byte lanAddress, decimal temperatureOffset)
        {
            SetTemperatureOffset message = new SetTemperatureOffset(lanAddress, temperatureOffset);

            if (SendMessage(message) is ResponseAcknowledgement response && response.LanAddress == lanAddress && response.Acknowledgement == true)
            {
                return true;
            }
            return null;
        }

        /// <summary>
        /// Sends the date packet and then the time packet, pausing for the reply window after each,
        /// without reading replies; the lock keeps other sends from falling between them.
        /// </summary>
        public void UpdateDatetimeOfAllUnits()
        {
            lock (objLockSend)
            {
                //Setting date
                SetDateClockAllUnits setDatePacket = new SetDateClockAllUnits();
                communicator.Send(setDatePacket.GetPacket());
                General.Sleep(iCommunicationManagerMaxWaitForReponseMiliseconds);

                SetTimeClockAllUnits setTimePacket = new SetTimeClockAllUnits();
                communicator.Send(setTimePacket.GetPacket());
                General.Sleep(iCommunicationManagerMaxWaitForReponseMiliseconds);
            }
        }

        /// <summary>
        /// Returns true only for a positive acknowledgement from this address, else null.
        /// </summary>
        public bool? SetThreeWayValve(byte lanAddress, byte durationInSeconds, byte pulseTimeInSeconds, bool runStop)
        {
            SetThreeWayValve message = new SetThreeWayValve(lanAddress, 0, pulseTimeInSeconds, runStop);

            if (SendMessage(message) is ResponseAcknowledgement response && response.LanAddress == lanAddress && response.Acknowledgement == true)
            {
                return true;
            }
            return null;
        }

        /// <summary>
        /// Returns the decoded offset from a reply by the same address, else null.
        /// </summary>
        public decimal? GetTemperatureOffset(byte lanAddress)
        {
            GetTemperatureOffset message = new GetTemperatureOffset(lanAddress);

            if (SendMessage(message) is ResponseGetTemperatureOffset response && response.LanAddress == lanAddress)
            {
                return response.Offset;
            }
            return null;
        }

        #endregion

        #region ***** Commands to test with inside CustomMessage *******

        /// <summary>
        /// Sends a caller-chosen command with five data bytes and an optional CRC. Whatever packet
        /// comes back is formatted as upper-case hex bytes, each followed by a space, such as "0A
        /// FF ", and the reply's address is not checked. When all attempts time out, the text "No
        /// response" is returned.
        /// </summary>
        public string SendCustomCommand(byte LanAddress, byte Command, byte Data1, byte Data2, byte Data3, byte Data4, byte Data5, byte? Crc)
        {
            CustomMessage message = new CustomMessage(LanAddress, Command, Data1, Data2, Data3, Data4, Data5, Crc);
            Message returnMessage = SendMessage(message);
            if (returnMessage != null)
            {
                StringBuilder s = new StringBuilder("");
                foreach (byte b in returnMessage.GetPacketReceived().GetPacketBytes())
                {
                    s.Append(b.ToString("X2") + " ");
                }
                return s.ToString();
            }
            return "No response";
        }
        #endregion

        /// <summary>
        /// Returns null when no matching reply arrives, when the reply's date failed to parse, or
        /// when the date lies more than two days after the local clock; a time three days ahead is
        /// rejected, while one a day ahead is returned.
        /// </summary>
        public DateTime? GetTimeLastAutoSplash(byte lanAddress)
        {
            GetTimeLastAutoSplash message = new GetTimeLastAutoSplash(lanAddress);

            if (SendMessage(message) is ReponseGetTimeLastAutoSplash response && response.LanAddress == lanAddress)
            {
                if (response.TimeLastAutoSplash != null && response.TimeLastAutoSplash > DateTime.Now.AddDays(2))
                    return null;

                return response.TimeLastAutoSplash;
            }
            return null;
        }

        /// <summary>
        /// Same acceptance rules as GetTimeLastAutoSplash, applied to the manual splash time.
        /// </summary>
        public DateTime? GetTimeLastManuelSplash(byte lanAddress)
        {
            GetTimeLastManuelSplash message = new GetTimeLastManuelSplash(lanAddress);
            if (SendMessage(message) is ReponseGetTimeLastManuelSplash response && response.LanAddress == lanAddress)
            {
                if (response.TimeLastManuelSplash != null && response.TimeLastManuelSplash > DateTime.Now.AddDays(2))
                    return null;

                return response.TimeLastManuelSplash;
            }
            return null;
        }

        /// <summary>
        /// Returns the version from a reply by the same address, else null.
        /// </summary>
        public FirmwareVersion GetFirmwareVersion(byte lanAddress)
        {
            GetFirmwareVersion message = new GetFirmwareVersion(lanAddress);

            if (SendMessage(message) is ResponseGetFirmwareVersion response && response.LanAddress == lanAddress)
            {
                return response.FirmwareVersion;
            }
            return null;
        }
    }
}
