/*
 * Reads and writes the eth0 network settings of a Linux host, kept in sysconfig files and
 * resolv.conf. GetInformation builds an instance by parsing those files into fields; callers
 * change the properties and call Save, which generates new file text and writes it with the
 * network service stopped. Each live file is first copied to a backup path under /root, and on any
 * exception the backups taken in that call are copied back and the object is reloaded through
 * Refresh. strOrgHostName holds the host name as last loaded or saved, so SaveHostName knows which
 * text to replace. Static helpers parse dotted addresses and derive network and broadcast
 * addresses for the gateway check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;

namespace Ixmelor.Linux
{
    public class Network
    {
        #region Files and Global Variables
        private const string EthernetConfigFile = @"/etc/sysconfig/network-scripts/ifcfg-eth0";
        private const string NetworkConfigFile = @"/etc/sysconfig/network";
        /// <summary>
        /// Each backup path holds only the copy from the latest save, because a save deletes the
        /// old backup before copying the live file over it.
        /// </summary>
        private const string EthernetConfigBackupFile = @"/root/ifcfg-eth0";
        private const string NetworkConfigBackupFile = @"/root/network";
        private const string NameServerConfigFile = @"/etc/resolv.conf";
        private const string NameServerConfigBackupFile = @"/root/resolv.conf";
        private const string HostsFile = @"/etc/hosts";
        /// <summary>
        /// This is the same path as NetworkConfigFile, so SaveHostName edits the network file that
        /// SaveNetworkSettingsToDisk has just written.
        /// </summary>
        private const string HostNameFile = @"/etc/sysconfig/network";
        private string strHostName = "";
        /// <summary>
        /// Host name as last loaded or saved; SaveHostName replaces its occurrences with HostName
        /// and then sets it to HostName.
        /// </summary>
        private string strOrgHostName = "";
        private bool bDhcp = false;
        private IPAddress ipAdress = null;
        private IPAddress ipSubNetMask = null;
        private IPAddress ipGateway = null;
        private IPAddress ipDns = null;
        #endregion

        #region Public variables
        public string HostName
        {
            get { return strHostName; }
            set { strHostName = value; }
        }

        public IPAddress SubnetMask
        {
            get { return ipSubNetMask; }
            set { ipSubNetMask = value; }
        }

        public IPAddress Gateway
        {
            get { return ipGateway; }
            set { ipGateway = value; }
        }

        public IPAddress Ipddress
        {
            get { return ipAdress; }
            set { ipAdress = value; }
        }

        public bool UseDHCP
        {
            get { return bDhcp; }
            set { bDhcp = value; }
        }

        /// <summary>
        /// Runs ifconfig on every read, through GetMacAdress.
        /// </summary>
        public string MacAddress
        {
            get { return GetMacAdress(); }
        }

        public IPAddress Dns
        {
            get { return ipDns; }
            set { ipDns = value; }
        }
        #endregion

        /// <summary>
        /// Instances come only from GetInformation, which loads the configuration before returning.
        /// </summary>
        private Network()
        {

        }

        #region Save
        /// <summary>
        /// Returns false when a static gateway lies outside the subnet, or when writing failed and
        /// the files were rolled back.
        /// </summary>
        public bool Save()
        {
            if (UseDHCP)
                return SaveWithDHCP();
            else
                return SaveWithFixedNetwork();
        }
        /// <summary>
        /// Writes the same files as Save, but the Reset flag leaves the network service stopped
        /// after a successful write.
        /// </summary>
        internal bool ResetSave()
        {
            if (UseDHCP)
                return SaveWithDHCP(true);
            else
                return SaveWithFixedNetwork(true);
        }

        /// <summary>
        /// Writes no address lines and no name server; the three-argument overload passes
        /// string.Empty, so resolv.conf is left as it is.
        /// </summary>
        private bool SaveWithDHCP(bool ResetSave = false)
        {
            string strEthConfig;
            string strNetConfig;

            strEthConfig = "DEVICE=eth0" + Environment.NewLine + "ONBOOT=yes" + Environment.NewLine + "BOOTPROTO=dhcp";
            strNetConfig = "NETWORKING=yes" + Environment.NewLine +
                    "HOSTNAME=" + HostName;

            return SaveNetworkSettingsToDisk(strEthConfig, strNetConfig, ResetSave);
        }

        private bool SaveWithFixedNetwork(bool ResetSave = false)
        {
            string strEthConfig;
            string strNetConfig;
            List<IPAddress> ips;
            string strNameServerConfig;
            
            strNetConfig = "NETWORKING=yes" + Environment.NewLine +
                    "HOSTNAME=" + HostName + Environment.NewLine +
                    "GATEWAY=" + Gateway.ToString() + Environment.NewLine +
                    "FORWARD_IPV4=false";
            strEthConfig = "DEVICE=eth0" + Environment.NewLine + "ONBOOT=yes" + Environment.NewLine + "BOOTPROTO=static";

            if (!IsGatewayInRange(ipAdress, ipGateway, ipSubNetMask))
                return false;

            // Index 0 is the network address and index 1 the broadcast, in the order
            // CalculateBroadCastAndNetworkAdress adds them.
            ips = CalculateBroadCastAndNetworkAdress(ipAdress, ipSubNetMask);

            strEthConfig += Environment.NewLine + "BROADCAST=" + ips[1].ToString() +
                            Environment.NewLine + "IPADDR=" + Ipddress.ToString() +
                            Environment.NewLine + "NETMASK=" + SubnetMask.ToString() +
                            Environment.NewLine + "NETWORK=" + ips[0].ToString();

            // resolv.conf is replaced with this single nameserver line.
            strNameServerConfig = "nameserver " + Dns.ToString();

            return SaveNetworkSettingsToDisk(strEthConfig, strNetConfig, strNameServerConfig, ResetSave);
        }

        private bool SaveNetworkSettingsToDisk(string AdapterConfig, string NetworkConfig, bool Reset)
        {
            return SaveNetworkSettingsToDisk(AdapterConfig, NetworkConfig, string.Empty, Reset);
        }

        /// <summary>
        /// Stops the service, then for each file deletes the old backup, copies the live file to
        /// the backup path and writes the new text. The flags record which backups this call took
        /// so the rollback restores only those; the network file has no flag and is always
        /// restored.
        /// </summary>
        private bool SaveNetworkSettingsToDisk(string EthernetConfig, string NetworkConfig, string NameServerConfig, bool Reset)
        {
            bool bEthBackedUp = false;
            bool bNameServerBackedUp = false;
            try
            {
                LinuxSystem.ExecuteShellCommando("service", "network stop", 60000);

                LinuxSystem.ExecuteShellCommando("rm", "-f " + NetworkConfigBackupFile, 1000);
                LinuxSystem.ExecuteShellCommando("cp", NetworkConfigFile + " " + NetworkConfigBackupFile, 1000);
                LinuxSystem.SaveTextFile(NetworkConfigFile, NetworkConfig, true);
                // Runs after the new network text is saved, so the host name replacement works on
                // that new content.
                SaveHostName();

                LinuxSystem.ExecuteShellCommando("rm", "-f " + EthernetConfigBackupFile, 1000);
                LinuxSystem.ExecuteShellCommando("cp", EthernetConfigFile + " " + EthernetConfigBackupFile, 1000);
                bEthBackedUp = true;
                LinuxSystem.SaveTextFile(EthernetConfigFile, EthernetConfig, true);

                // The name server file is written only for a static save with non-empty text.
                if (!UseDHCP && NameServerConfig != string.Empty)
                {
                    LinuxSystem.ExecuteShellCommando("rm", "-f " + NameServerConfigBackupFile, 1000);
                    LinuxSystem.ExecuteShellCommando("cp", NameServerConfigFile + " " + NameServerConfigBackupFile, 1000);
                    bNameServerBackedUp = true;
                    LinuxSystem.SaveTextFile(NameServerConfigFile, NameServerConfig, true);
                }
                
                if(!Reset)
                    LinuxSystem.ExecuteShellCommando("service", "network start", 60000);

                return true;
            }
            catch (Exception e)
            {
                // Copies the backups that this call took back over the live files, reloads this
                // object from them and reapplies the reloaded host name. The service is always
                // restarted here, even for a reset save.
                LinuxSystem.ExecuteShellCommando("service", "network stop", 60000);
                LinuxSystem.ExecuteShellCommando("rm", "-f " + NetworkConfigFile, 1000);
                LinuxSystem.ExecuteShellCommando("cp", NetworkConfigBackupFile + " " + NetworkConfigFile, 1000);
                if (bEthBackedUp)
                {
                    LinuxSystem.ExecuteShellCommando("rm", "-f " + EthernetConfigFile, 1000);
                    LinuxSystem.ExecuteShellCommando("cp", EthernetConfigBackupFile + " " + EthernetConfigFile, 1000);
                }
                if (bNameServerBackedUp)
                {
                    LinuxSystem.ExecuteShellCommando("rm", "-f " + NameServerConfigFile, 1000);
                    LinuxSystem.ExecuteShellCommando("cp", NameServerConfigBackupFile + " " + NameServerConfigFile, 1000);
                }

                // Reloads the fields from the restored files, so the HostName passed to the
                // hostname command below is the restored name.
                Refresh();
                LinuxSystem.ExecuteShellCommando("hostname", HostName, 1000);

                LinuxSystem.ExecuteShellCommando("service", "network start", 60000);

                Console.WriteLine("Not good: " + e.Message);
             
                return false;
            }
        }

        private void SaveHostName()
        {
            List<string> lsLines;
            string content;
            List<string> lsHosts;
            string strHosts;

            LinuxSystem.ExecuteShellCommando("hostname", HostName, 1000);

            lsLines = LinuxSystem.LoadTextFile(HostsFile);
            content = "";

            foreach (string strLine in lsLines)
            {
                content += strLine.Replace(strOrgHostName, HostName) + Environment.NewLine;
            }

            LinuxSystem.SaveTextFile(HostsFile, content, true);

            lsHosts = LinuxSystem.LoadTextFile(HostNameFile);
            strHosts = "";

            foreach (string strLine in lsHosts)
            {
                strHosts += strLine.Replace(strOrgHostName, HostName) + Environment.NewLine;
            }

            LinuxSystem.SaveTextFile(HostNameFile, strHosts, true);
            // A second save therefore replaces this new name rather than the one first loaded.
            strOrgHostName = HostName;
        }
        #endregion
   
        #region Load informaton
        /// <summary>
        /// Clears only the address fields; host name and DHCP flag keep their old values when the
        /// files do not set them again, and the hostname fallback runs only while the name is
        /// empty.
        /// </summary>
        public void Refresh()
        {
            ipDns = null;
            ipAdress = null;
            ipGateway = null;
            ipSubNetMask = null;
            LoadNetworkConfig();
        }
        
        internal static Network GetInformation()
        {
            Network nw = new Network();
            nw.LoadNetworkConfig();
            return nw;
        }
        
        private void LoadNetworkConfig()
        {
            try
            {
                List<string> network = LinuxSystem.LoadTextFile(NetworkConfigFile);
                List<string> config = LinuxSystem.LoadTextFile(EthernetConfigFile);
                List<string> nameserver = LinuxSystem.LoadTextFile(NameServerConfigFile);
                List<string> output;

                foreach (string strNetwork in network)
                {
                    if (strNetwork.Contains("HOSTNAME="))
                        strHostName = strNetwork.Trim().Substring(strNetwork.Trim().IndexOf("HOSTNAME=") + 9).Trim();

                    if (strNetwork.Contains("GATEWAY="))
                        ipGateway = ConvertStringToIpAddress(strNetwork.Trim().Substring(strNetwork.Trim().IndexOf("GATEWAY=") + 8).Trim());
                }

                foreach (string strConfig in config)
                {
                    if (strConfig.Contains("BOOTPROTO=static"))
                        bDhcp = false;

                    if (strConfig.Contains("BOOTPROTO=dhcp"))
                        bDhcp = true;

                    if (strConfig.Contains("IPADDR="))
                        ipAdress = ConvertStringToIpAddress(strConfig.Trim().Substring(strConfig.Trim().IndexOf("IPADDR=") + 7).Trim());

                    if (strConfig.Contains("NETMASK="))
                        ipSubNetMask = ConvertStringToIpAddress(strConfig.Trim().Substring(strConfig.Trim().IndexOf("NETMASK=") + 8).Trim());

                    if (ipGateway == null || ipGateway.ToString() == "0.0.0.0")
                        if (strConfig.Contains("GATEWAY="))
                            ipGateway = ConvertStringToIpAddress(strConfig.Trim().Substring(strConfig.Trim().IndexOf("GATEWAY=") + 8).Trim());
                }

                // The first nameserver line wins because of the break.
                foreach (string strNameServer in nameserver)
                {
                    if (strNameServer.Contains("nameserver"))
                    {
                        Dns = ConvertStringToIpAddress(strNameServer.Trim().Substring(strNameServer.Trim().IndexOf("nameserver") + 10).Trim());
                        break;
                    }
                }

                // Falls back to the first line of output from the hostname command.
                if (strHostName == "")
                {
                    output = LinuxSystem.ExecuteShellCommando("hostname", "", 1000);
                    strHostName = output[0];
                }

                strOrgHostName = strHostName;

                // With no usable gateway, the gateway becomes a copy of the host address, which
                // passes IsGatewayInRange for any mask.
                if ((ipGateway == null || ipGateway.ToString() == "0.0.0.0") && Ipddress != null)
                    ipGateway = new IPAddress(Ipddress.GetAddressBytes());
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Looks up eth0 through the .NET interface list by matching Description, formatting the
        /// bytes as uppercase hex pairs joined by colons, such as 00:1A:2B:3C:4D:5E. Returns an
        /// empty string when no interface matches; only IOException is turned into
        /// MacAdressRetrievalException.
        /// </summary>
        public static string GetMacAdressNnet()
        {
            try
            {
                System.Net.NetworkInformation.NetworkInterface[] nics = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
                string sMacAddress = "";
                foreach (System.Net.NetworkInformation.NetworkInterface adapter in nics)
                {
                    if (adapter.Description == "eth0") // Only Indicate the MAC adress of eth0  
                    {
                        System.Net.NetworkInformation.PhysicalAddress address = adapter.GetPhysicalAddress();
                        byte[] bytes = address.GetAddressBytes();
                        for (int i = 0; i < bytes.Length; i++)
                        {
                            sMacAddress += bytes[i].ToString("X2");
                            if (i != bytes.Length - 1)
                                sMacAddress += ":";
                        }
                    }
                }
                return sMacAddress;
            }
            catch (IOException)
            {
                throw new MacAdressRetrievalException("Could not find the mac adress");
            }
        }

        /// <summary>
        /// Returns the last two characters of the first ifconfig line that starts with eth0 after
        /// trimming, and throws MacAdressRetrievalException when no such line exists.
        /// </summary>
        public static string GetMacAdress()
        {
            List<string> lsCommandOutput = LinuxSystem.ExecuteShellCommando("ifconfig", "", 60000);

            foreach(string strLine in lsCommandOutput)
            {
                string trimmedLine = strLine.Trim();
                if (trimmedLine.StartsWith("eth0"))
                {
                    return trimmedLine.Substring(trimmedLine.Length - 2);
                }
            }
            throw new MacAdressRetrievalException("Eth0 could not be found");
        }
        #endregion

        #region Public Functions
        public static IPAddress ConvertStringToIpAddress(string ip)
        {
            try
            {
                String[] soen = ip.Split('.');
                byte[] octet = new byte[soen.Length];

                for (int x = 0; x < soen.Length; x++)
                    octet[x] = Byte.Parse(soen[x].Trim());

                return new IPAddress(octet);
            }
            catch (Exception)
            {
                Console.WriteLine("Exp : " + ip);
                throw;
            }
        }

        /// <summary>
        /// Null addresses are skipped, but GetMacAdress throws when ifconfig shows no eth0 line.
        /// </summary>
        public override string ToString()
        {
            string rtn="";
            if (Dns != null)
                rtn += "DNS Server  : " + Dns.ToString() + Environment.NewLine;
            if (Gateway != null)
                rtn += "Gateway     : " + Gateway.ToString() + Environment.NewLine;
            
            rtn += "Hostname    : " + HostName + Environment.NewLine;
            
            if (Ipddress != null)
                rtn += "IP Adress   : " + Ipddress.ToString() + Environment.NewLine;
            if (SubnetMask != null)
                rtn += "Subnetmask  : " + SubnetMask.ToString() + Environment.NewLine;
            
            rtn += "User DHCP   : " + UseDHCP.ToString() + Environment.NewLine;
            rtn += "Mac Adress : " + GetMacAdress();
            return rtn;
        }
        #endregion
    
        #region Address calculations
        public static List<IPAddress> CalculateBroadCastAndNetworkAdress(IPAddress IPAddress, IPAddress SubnetMask)
        {
            byte[] bBroadcast = IPAddress.GetAddressBytes();
            bBroadcast[3] = 255; // broadcast always ends with 255
            byte[] bNetwork = IPAddress.GetAddressBytes();
            bNetwork[3] = 0; // networkaddres always ends with 0

            if (SubnetMask.ToString() != "255.255.255.0")
            { // if subnet is not 255.255.255.0, it does't always ends with the above broadast/network endings
                byte[] bIpAdress = IPAddress.GetAddressBytes();
                byte[] bSubNetMask = SubnetMask.GetAddressBytes();

                bSubNetMask[0] = (byte)~bSubNetMask[0]; // invert subnetmask
                bSubNetMask[1] = (byte)~bSubNetMask[1]; // in order to calculate
                bSubNetMask[2] = (byte)~bSubNetMask[2]; // broadcast adress
                bSubNetMask[3] = (byte)~bSubNetMask[3];

                bBroadcast[0] = (byte)(bSubNetMask[0] | bIpAdress[0]); // Use logic or to calculate
                bBroadcast[1] = (byte)(bSubNetMask[1] | bIpAdress[1]); // broadcast
                bBroadcast[2] = (byte)(bSubNetMask[2] | bIpAdress[2]); // for first 3 bytes
                bBroadcast[3] = (byte)(bSubNetMask[3] | bIpAdress[3]); // for last of 4 bytes

                // The mask bytes were inverted in place above, so they are fetched again before
                // the AND.
                bSubNetMask = SubnetMask.GetAddressBytes();
                
                bNetwork[0] = (byte)(bSubNetMask[0] & bIpAdress[0]); // Use logic and to calculate
                bNetwork[1] = (byte)(bSubNetMask[1] & bIpAdress[1]); // network address 
                bNetwork[2] = (byte)(bSubNetMask[2] & bIpAdress[2]);
                bNetwork[3] = (byte)(bSubNetMask[3] & bIpAdress[3]);
            }

            IPAddress ipBroadcast = new IPAddress(bBroadcast);
            IPAddress ipNetwork = new IPAddress(bNetwork);

            List<IPAddress> lsIps = new List<IPAddress>();

            lsIps.Add(ipNetwork);
            lsIps.Add(ipBroadcast);
            return lsIps;
        }
    
        public static bool IsGatewayInRange(IPAddress IPAddress, IPAddress Gateway, IPAddress SubnetMask)
        {
            List<IPAddress> IpInRange = CalculateBroadCastAndNetworkAdress(IPAddress, SubnetMask);
            List<IPAddress> GateWayInRange = CalculateBroadCastAndNetworkAdress(Gateway, SubnetMask);

            return (IpInRange[0].Equals(GateWayInRange[0]) && IpInRange[1].Equals(GateWayInRange[1]));
        }


        #endregion
       
        #region Exceptions
        /// <summary>
        /// Thrown by both MAC lookups and carries only the message text.
        /// </summary>
        public class MacAdressRetrievalException : Exception
        {
            public MacAdressRetrievalException(string Message)
                : base(Message)
            {
                
            }
        }
        #endregion
    }
}
