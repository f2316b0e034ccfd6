/*
 * Lists, per LAN address, a unit's name, group, serial number bytes and firmware version, plus a
 * free-text string of available versions. It turns the whole collection into an XML string and
 * back with XmlSerializer, which writes the serial number bytes as base64 text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Ixmelor.DoucheSysteem.Common
{
    
    [Serializable]
    public class UCUFirmwareInfoCollection
    {
        [Serializable]
        public class UCUFirmwareInfo
        {
            public byte LanAddress { get; set; }
            public string Name { get; set; }
            public string Group { get; set; }
            public Byte[] SerialNumber { get; set; }
            public FirmwareVersion FirmwareVersion { get; set; }
        }

        public List<UCUFirmwareInfo> UCUFirmwareInfoObjects { get; set; }
        public string UcuFirmwareVersionsAvailableString { get; set; }
        

        public string GetUCUFirmwareInfoCollectionXml()
        {
            XmlSerializer xs = new XmlSerializer(typeof(UCUFirmwareInfoCollection));
            MemoryStream ms = new MemoryStream();
            xs.Serialize(ms, this);
            ms.Close();
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static UCUFirmwareInfoCollection GetUCUFirmwareInfoCollectionFromXml(string xml)
        {
            // Removes a literal "???" and a "?" directly before the XML declaration, so the text
            // handed to the deserializer starts with the declaration.
            xml = xml.Replace("???", "");
            xml = xml.Replace("?<?xml", "<?xml");

            XmlSerializer xs = new XmlSerializer(typeof(UCUFirmwareInfoCollection));
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xml), false);
            UCUFirmwareInfoCollection result = xs.Deserialize(ms) as UCUFirmwareInfoCollection;
            ms.Close();
            return result;
        }
    }
}
