/*
 * Drives a CommunicationManager against a fake unit on a simulated bus. Each test hands Connect a
 * reply function, and Connect hooks that function to the bus's receive event, so the manager's
 * requests come back through it as answer packets. The tests check how the manager decodes a state
 * answer and how it counts lost packets when nothing answers. They also check how it encodes and
 * decodes every kind of property value, with the fake unit echoing the bytes of the matching set
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Communication;
using Ixmelor.DoucheSysteem.DataCom;
using Xunit;
using static Ixmelor.DoucheSysteem.Common.Config.UnitCfg;

namespace Tests.Communication
{
    public class CommunicationManagerTests
    {
        /// <summary>Not the exact simulator type, so the manager keeps the given limits (2 attempts, 6 ms).</summary>
        class Bus : SerialPortSimulator { }

        const byte Lan = 5;

        /// <summary>A unit at Lan that answers each request with reply(request); null = silent.</summary>
        static CommunicationManager Connect(Func<Packet, Packet> reply)
        {
            var bus = new Bus();
            bus.DataReceived += (s, e) =>
            {
                // The manager's requests to this double all have an even command byte and the
                // answers have odd ones (0x21, 0x11, 0x47). Because Send raises DataReceived on
                // the same bus, skipping odd first bytes keeps the double from answering its own
                // replies.
                if (e.Received.Length != 8 || e.Received[0] % 2 == 1 || !Packet.IsValidMessage(e.Received))
                    return;
                var request = new Packet(e.Received);
                Packet answer = request.LanAddress == Lan ? reply(request) : null;
                if (answer != null)
                    bus.Send(answer.GetPacketBytes());
            };
            return new CommunicationManager(new Communicator(bus), 2, 6, "YOUR_COMMUNICATION_KEY");
        }

        [Fact]
        public void UnitStateIsReadWithinAShortWindow()
        {
            // 0x89 has bits 0, 3 and 7 set, which gives the three true flags below. Data2 = 61 and
            // Data3 = 5 make 61.5. Data4 and Data5 = 0x01 and 0x2C make 1 * 256 + 44 = 300 pulses.
            var cm = Connect(r => r.Command == 0x20 ? new Packet(0x21, Lan) { Data1 = 0x89, Data2 = 61, Data3 = 5, Data4 = 0x01, Data5 = 0x2C } : null);
            UnitState state = cm.GetUnitState(Lan);
            Assert.True(state.IrSensorActive && state.ValveOpen && state.RunMode);
            Assert.False(state.Contact1Active || state.ThreeWayValveOpen || state.RelaisActive);
            Assert.Equal(61.5m, state.Temperature);
            Assert.Equal((ushort)300, state.ConsumptionInPulses);
            Assert.Equal(0, cm.PacketLoss);
        }

        [Fact]
        public void NoAnswerGivesNullAndCountsTheLoss()
        {
            var cm = Connect(r => null);
            Assert.Null(cm.GetUnitState(Lan));
            // Two attempts with neither answered count as two lost packets, and both are charged
            // to Lan in the per-address table.
            Assert.Equal(2, cm.PacketLoss);
            Assert.Equal(2L, cm.PacketLossTable[Lan]);
        }

        [Fact]
        public void EachValueKindIsSetAndReadBack()
        {
            var stored = new Dictionary<byte, Packet>();
            var cm = Connect(r =>
            {
                if (r.Command == 0x10)
                {
                    // The dictionary is keyed by Data1, so a later get request has to carry the
                    // same Data1 as the set request it reads back.
                    stored[r.Data1] = r;
                    return new Packet(0x11, Lan) { Data1 = 0x06 };
                }
                // The answer is the stored set packet with only its command changed, so
                // GetProperty must decode exactly the bytes that SetProperty encoded.
                var answer = new Packet(stored[r.Data1].GetPacketBytes());
                answer.Command = 0x47;
                return answer;
            });
            var values = new Dictionary<eProperties, object>
            {
                { eProperties.UnitType, eUnitTypes.BCU },
                { eProperties.SerialNumber, new byte[] { 1, 2, 3, 4 } },
                { eProperties.MaxIdleTimeNoUse, new TimeSpan(1, 2, 5, 9) },
                { eProperties.SetPointTemperature, (byte)62 },
                { eProperties.MaxSplashTimes, (byte)3 },
                { eProperties.TemperatureProtection, new byte[] { 55, 70 } },
                { eProperties.PID, new byte[] { 10, 20, 30 } },
                { eProperties.AutoSplashCalendar, new AutoSplashCalendar { Days = AutoSplashCalendar.DaysOfWeek.Monday | AutoSplashCalendar.DaysOfWeek.Friday, StartTime = new TimeSpan(6, 30, 0) } },
                { eProperties.IntervalAvailable, new TimeInterval { StartTime = new TimeSpan(7, 15, 0), EndTime = new TimeSpan(24, 0, 0) } },
                { eProperties.EnableInput, new[] { true, false, true } },
            };
            foreach (var v in values)
            {
                Assert.True(cm.SetProperty(Lan, v.Key, v.Value));
                Assert.Equal(v.Value, cm.GetProperty(Lan, v.Key));
            }

            const string name = "Douche links 3";
            var parts = new[] { eProperties.NamePart1, eProperties.NamePart2, eProperties.NamePart3, eProperties.NamePart4 };
            foreach (var part in parts)
                Assert.True(cm.SetProperty(Lan, part, name));
            Assert.Equal(name, string.Concat(parts.Select(p => cm.GetProperty(Lan, p))).Trim());
        }
    }
}
