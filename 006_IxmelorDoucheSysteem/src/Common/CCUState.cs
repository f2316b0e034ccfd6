/*
 * Carries a status snapshot: attachment and online flags, version strings, packet-loss totals with
 * per-LAN-address counts, and disk and CPU text. It turns the snapshot into an XML string and back
 * with XmlSerializer, and GetCCUStateFromXml reads the form GetCCUStateXml writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace Ixmelor.DoucheSysteem.Common
{
    public class CCUState
    {
        public bool IsUsbStickAttached { get; set; }
        public bool IsUpdateServerOnline { get; set; }

        public string DbVersion { get; set; }
        public DateTime StartDateCCU { get; set; }
        public string Version { get; set; }
        public string WebVersion { get; set; }
        public string PacketLoss { get; set; }
        public long PacketLossCount { get; set; }
        public string DiscInfo { get; set; }
        public string CpuTemperature { get; set; }
        public string CpuUtulizationInfo { get; set; }

        public List<PacketLossItem> PacketLossTable { get; set; }
        public class PacketLossItem
        {
            public byte LanAddress { get; set; }
            public long PacketLoss { get; set; }
        }

        /// <summary>
        /// Serializes into memory and decodes the bytes as UTF-8. ToArray still returns the
        /// contents after the stream is closed.
        /// </summary>
        public string GetCCUStateXml()
        {
            XmlSerializer xs = new XmlSerializer(typeof(CCUState));
            MemoryStream ms = new MemoryStream();
            xs.Serialize(ms, this);
            ms.Close();
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static CCUState GetCCUStateFromXml(string xml)
        {
            // Strips a literal "???" and a "?" directly before the XML declaration, so the
            // declaration is the first thing the deserializer reads.
            xml = xml.Replace("???", "");
            xml = xml.Replace("?<?xml", "<?xml");

            XmlSerializer xs = new XmlSerializer(typeof(CCUState));
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xml), false);
            CCUState result = xs.Deserialize(ms) as CCUState;
            ms.Close();
            return result;
        }
    }
}
