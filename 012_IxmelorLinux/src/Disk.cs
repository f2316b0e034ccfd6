using System;
using System.Collections.Generic;

namespace Ixmelor.Linux
{
    /// <summary>
    /// Holds one line of df output. Sizes are kept in kilobytes and converted on each read
    /// according to Unit.
    /// </summary>
    public class Disk
    {
        #region Globvars

        public enum DiskUnit
        {
            KiloByte  = 0,
            KibiByte  = 1,
            MegaByte  = 2,
            MegiByte  = 3,
            GigaByte  = 4,
            GibiByte  = 5,
        }

        private string strDevice;
        private long lTotalDiskSpace;
        private long lUsedSpace;
        private long lFreeSpace;
        /// <summary>
        /// This is df's use-percentage column, kept as text with its percent sign.
        /// </summary>
        private string strCapacity;
        private string strMountPoint;
        private DiskUnit d;
       
        #endregion

        #region Public vars
        public string Device
        {
            get { return strDevice; }
        }

        public DiskUnit Unit
        {
            get
            {
                return d;
            }

            set
            {
                d = value;
            }
        }

        public double DiskSize
        {
            get { return CalculateInUnit(lTotalDiskSpace); }
        }

        public double UsedSpace
        {
            get { return CalculateInUnit(lUsedSpace); }
        }

        public double FreeSpace
        {
            get { return CalculateInUnit(lFreeSpace); }
        }

        public string Capacity
        {
            get { return strCapacity; }
        }

        public string MountPoint
        {
            get { return strMountPoint; }
        }

        public bool IsPrimary
        {
            // Only a disk mounted at the root directory counts as primary.
            get { return MountPoint == "/"; }
        }

        /// <summary>
        /// Debug output
        /// </summary>
        public override string ToString()
        {
            string result="";
            result += "Device        :" + Device + Environment.NewLine;
            result += "Total Capacity: " + Capacity + Environment.NewLine;
            result += "Disk size     : " + DiskSize + Environment.NewLine;
            result += "Freespace     : " + FreeSpace + Environment.NewLine;
            result += "IsPrimary     : " + IsPrimary + Environment.NewLine;
            result += "Mount Point   : " + MountPoint + Environment.NewLine;
            result += "UsedSpace     : " + UsedSpace + Environment.NewLine;
            return result;
        }
        #endregion

        #region Constructor
        internal Disk(string strDevice, long lTotalDiskSpace, long lUsedSpace, long lFreeSpace, string strCapacity, string strMountPoint)
        {
            // With the default unit, the size properties return the raw df kilobyte counts.
            Unit = DiskUnit.KiloByte;
            this.strDevice = strDevice;
            this.lTotalDiskSpace = lTotalDiskSpace;
            this.lUsedSpace = lUsedSpace;
            this.lFreeSpace = lFreeSpace;
            this.strCapacity = strCapacity;
            this.strMountPoint = strMountPoint;
        }
    
        #endregion

        #region Private functions
        #region Retrieving information
        /// <summary>
        /// Replaces the system's disk list on every call. The primary disk is set only when a line
        /// mounted at "/" is found; otherwise the previous value stays.
        /// </summary>
        internal static void GetInformation(LinuxSystem lSystem)
        {
            //use df to check diskspace, output in Kb
            List<string> lsCommandOutput = LinuxSystem.ExecuteShellCommando("df", "-k", 1000);
            //remove first line, which is just a header line
            lsCommandOutput.RemoveAt(0);
            //make an empty list of disks
            List<Disk> disks = new List<Disk>();
            //for each run of df, = each disk of the linux system
            foreach (String output in lsCommandOutput)
            {
                // Runs of spaces produce empty entries, and these are dropped below. For example,
                // "/dev/sda1   100  40  60  40% /" yields 6 fields.
                string[] words = output.Split(' '); //seperators are spaces
                //words will contain the separate strings of a single unbroken string, but will contain empty strings for each space
                List<string> currentLineOutput = new List<string>();
                foreach (String word in words)
                {
                    if (word.Trim() != "") //if it isn't an empty string, add it to a list containing all words, excepth empty strings
                    {
                        currentLineOutput.Add(word.Trim());
                    }
                }
                //excepth(if originally 6 words), add all six elements to a new disk, and add that disk to the list of disks
                try
                {
                    // Lines with any other field count are skipped, such as a long device name
                    // that df wraps onto its own line.
                    if (currentLineOutput.Count == 6)
                    {
                        // long.Parse throws on fields that are not counts. That
                        // throw becomes DiskInformationRetrievalException after the line is
                        // printed.
                        Disk disk = new Disk(currentLineOutput[0],
                                              long.Parse(currentLineOutput[1]),
                                              long.Parse(currentLineOutput[2]),
                                              long.Parse(currentLineOutput[3]),
                                              currentLineOutput[4],
                                              currentLineOutput[5]);
                        disks.Add(disk);
                        if (disk.IsPrimary)
                            lSystem.diPrimary = disk;
                    }
                }
                catch (Exception)
                {
                    Console.WriteLine(output);
                    throw new DiskInformationRetrievalException();
                }
            }
            //attach the list of disks to the Linux System
            lSystem.lsDisk = disks;
        }
        #endregion

        /// <summary>
        /// Calculate the disk size in a different unit
        /// </summary>
        private double CalculateInUnit(long lSizeInKiloBytes)
        {
            // Results are rounded to two decimals, except KiloByte and KibiByte, which return the
            // stored count. As examples, 1048576 gives 1 for GibiByte and 1024 for MegiByte, and
            // 1000 gives 1.02 for MegaByte.
            switch (Unit)
            { //any value is calculated out of KiloBytes
                case DiskUnit.GigaByte:
                    return Math.Round(lSizeInKiloBytes * 1024.0 / Math.Pow(10, 9), 2);
                case DiskUnit.GibiByte:
                    return Math.Round(lSizeInKiloBytes / Math.Pow(1024, 2), 2);
                case DiskUnit.MegiByte:
                    return Math.Round(lSizeInKiloBytes / 1024.0, 2);
                case DiskUnit.MegaByte:
                    return Math.Round(lSizeInKiloBytes * 1024.0 / Math.Pow(10, 6), 2);
                case DiskUnit.KibiByte:
                case DiskUnit.KiloByte:
                default:
                    return lSizeInKiloBytes;
            }
        }
        #endregion

        #region Exceptions
        public class DiskInformationRetrievalException : Exception
        {

        }
        #endregion
    }
}
