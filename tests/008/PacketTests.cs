/*
 * Checks Packet's byte layout, its check byte and the bus simulator. A packet is built, turned
 * into bytes and parsed back. A frame with one flipped check bit is refused both by IsValidMessage
 * and by the Communicator. The simulator passes each frame of a list on to its handler.
 */
using System.Collections.Generic;
using System.Text;
using Ixmelor.DoucheSysteem.DataCom;
using Xunit;

namespace Tests.DataCom
{
    public class PacketTests
    {
        [Fact]
        public void PacketToBytesAndBack()
        {
            var packet = new Packet(0x21, 7) { Data2 = 0x15, Data5 = 0x2C };
            // Bit 0 lands in Data1 (0x00 becomes 0x01) and bit 39 is the top bit of Data5 (0x2C
            // becomes 0xAC), as the expected bytes show.
            packet[0] = true;
            packet[39] = true;
            byte[] bytes = packet.GetPacketBytes();
            Assert.Equal(new byte[] { 0x21, 7, 0x01, 0x15, 0, 0, 0xAC, packet.Crc }, bytes);
            Assert.True(Packet.IsValidMessage(bytes));

            var back = new Packet(bytes);
            Assert.Equal(bytes, back.GetPacketBytes());
            Assert.Equal(0x15, back.GetIntegerValueFromDataBits(8, 7));
            Assert.True(back[39]);
            // CRC-8/MAXIM check value
            Assert.Equal(0xA1, Packet.CRC.GetCRC8(Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void FrameWithWrongCheckByteIsRefused()
        {
            byte[] bytes = new Packet(0x21, 7) { Data1 = 0x80 }.GetPacketBytes();
            // Byte 7 is the check byte, and flipping its lowest bit makes the frame invalid.
            bytes[7] ^= 0x01;
            Assert.False(Packet.IsValidMessage(bytes));

            var bus = new SerialPortSimulator();
            bus.DataReceived += (s, e) => { };
            bus.Send(bytes);
            Assert.Null(new Communicator(bus).GetLastReceivedMessage());
        }

        [Fact]
        public void SimulatorHandsOnEveryFrameOfAList()
        {
            var bus = new SerialPortSimulator();
            var seen = new List<byte[]>();
            bus.DataReceived += (s, e) => seen.Add(e.Received);
            // These frames have three bytes, not eight, and the simulator still hands them on
            // unchanged and in order.
            var frames = new List<byte[]> { new byte[] { 0xD1, 1, 0 }, new byte[] { 0xD1, 0, 0 } };
            new Communicator(bus).Send(frames, 20);
            Assert.Equal(frames, seen);
        }
    }
}
