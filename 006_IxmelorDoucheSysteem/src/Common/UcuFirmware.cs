/*
 * Holds a firmware image with its major version. The constructor keeps the given array itself
 * rather than a copy, and both setters are private.
 */
using System;

namespace Ixmelor.DoucheSysteem.Common
{
    public class UcuFirmware
    {
        public byte MayorVersion { get; private set; }
        public byte[] Data { get; private set; }

        public UcuFirmware(byte[] data, byte mayorVersion)
        {
            // Version 0 is rejected, and data must hold at least one byte. A null array throws
            // NullReferenceException at Length.
            if (mayorVersion < 1)
            {
                throw new ArgumentOutOfRangeException("Mayorversion must be greater than 0.");
            }

            if (data.Length < 1)
            {
                throw new ArgumentNullException("Data must be an array with content.");
            }

            this.Data = data;
            this.MayorVersion = mayorVersion;
        }

    }
}
