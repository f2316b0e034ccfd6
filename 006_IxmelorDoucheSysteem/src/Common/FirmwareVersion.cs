/*
 * Holds a firmware version as two byte numbers and prints it as "major.minor".
 */
using System;
using System.Xml.Serialization;

namespace Ixmelor.DoucheSysteem.Common
{
    /// <summary>
    /// Firmware version made of a major and a minor number.
    /// </summary>
    [Serializable]
    public class FirmwareVersion
    {
        public Byte MajorVersion { get; set; }
        public Byte MinorVersion { get; set; }
        public FirmwareVersion(Byte majorVersion, Byte minorVersion)
        {
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
        }
        /// <summary>
        /// A parameterless constructor lets XmlSerializer create instances.
        /// </summary>
        public FirmwareVersion()
        {
        }
        public override string ToString()
        {
            // Example: 2 and 10 print as "2.10", so these strings do not sort in numeric order.
            return MajorVersion + "." + MinorVersion;
        }
    }
}
