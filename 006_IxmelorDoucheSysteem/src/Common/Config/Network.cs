/*
 * Keeps a unit's network settings: either automatic addressing, or a static address, netmask,
 * gateway, DNS server and host name. Addresses are held as IPAddress objects but exposed as dotted
 * strings, so each address setter parses through ConvertStringToIpAddress and each getter formats
 * through ConvertIpAddressToString. Empty input resets a value to its default. Equals and IsEmpty
 * let the automatic flag override the static fields.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using Ixmelor.Linux;

namespace Ixmelor.DoucheSysteem.Common.Config {
  public class Network {
    private IPAddress ipAddress = new IPAddress(new byte[] { 0, 0, 0, 0 });
    private IPAddress gateway = new IPAddress(new byte[] { 0, 0, 0, 0 });
    private IPAddress dnsServer1 = new IPAddress(new byte[] { 0, 0, 0, 0 });
    private string strNetmask = "255.255.255.0";
    private string strHostName = "mcheck.unit.example";
    private bool bObtainAnIpAddressAutomatically;

    public bool IsEmpty {
      get {
        // Empty means static mode with no address; automatic mode is never empty.
        if (!bObtainAnIpAddressAutomatically && this.IpAddress == "0.0.0.0") { return true; }
        return false;
      }
    }
    public string HostName {
      get { return strHostName; }
      set {
        if (value != null) {
          // Lowercased and trimmed before the check: labels of 2 to 62 letters or digits, each
          // followed by a dot, then a 2 to 20 letter ending. For example, 'Unit1.Local ' becomes
          // 'unit1.local', while hyphens or one-letter labels are refused. Null skips the check
          // and is stored.
          value = value.ToLower().Trim();
          if (!Regex.Match(value, "^([a-z0-9]{2,62}\\.)+([a-z]{2,20})$").Success) {
            throw new InvalidOperationException("Invalid name");
          }
        }
        strHostName = value;
      }
    }
    public string Netmask {
      get { return strNetmask; }
      set {
        if (string.IsNullOrEmpty(value)) { strNetmask = "255.255.255.0"; return; }
        // Parsed only to validate, which throws on bad input; the string as given is what gets
        // stored.
        ConvertStringToIpAddress(value);
        strNetmask = value;
      }
    }
    public bool ObtainAnIpAddressAutomatically {
      get { return bObtainAnIpAddressAutomatically; }
      set { bObtainAnIpAddressAutomatically = value; }
    }
    public string Gateway {
      get { return ConvertIpAddressToString(this.gateway); }
      set {
        if (string.IsNullOrEmpty(value)) { this.gateway = new IPAddress(new byte[] { 0, 0, 0, 0 }); return; }
        this.gateway = ConvertStringToIpAddress(value);
      }
    }
    public string DnsServer1 {
      get { return ConvertIpAddressToString(this.dnsServer1); }
      set {
        if (string.IsNullOrEmpty(value)) { this.dnsServer1 = new IPAddress(new byte[] { 0, 0, 0, 0 }); return; }
        this.dnsServer1 = ConvertStringToIpAddress(value);
      }
    }
    public string IpAddress {
      get { return ConvertIpAddressToString(ipAddress); }
      set {
        if (string.IsNullOrEmpty(value)) { this.ipAddress = new IPAddress(new byte[] { 0, 0, 0, 0 }); return; }
        this.ipAddress = ConvertStringToIpAddress(value);
      }
    }

    public Network() {
    }

    public bool Check() {
      // Only automatic mode returns true; static settings always give false.
      if (this.ObtainAnIpAddressAutomatically) { return true; }
      return false;
    }

    public override bool Equals(object obj) {
      Config.Network net = obj as Network;
      if (net != null) {
        // Two automatic configurations are equal whatever their static fields hold; mixed modes
        // are never equal; two static ones compare all five fields as strings.
        if (net.ObtainAnIpAddressAutomatically && this.ObtainAnIpAddressAutomatically) { return true; }
        if (!net.ObtainAnIpAddressAutomatically && this.ObtainAnIpAddressAutomatically) { return false; }
        if (net.ObtainAnIpAddressAutomatically && !this.ObtainAnIpAddressAutomatically) { return false; }
        if (net.Netmask == this.Netmask && net.IpAddress.Equals(this.IpAddress) && net.DnsServer1.Equals(this.DnsServer1) && net.Gateway.Equals(this.Gateway) && net.HostName == this.HostName) { return true; }
        return false;
      }
      return base.Equals(obj);
    }

    static public IPAddress ConvertStringToIpAddress(string ip) {
      string[] ipStrings = ip.Split('.');
      byte[] ipBytes = new byte[ipStrings.Length];
      for (int i = 0; i < ipStrings.Length; i++) {
        ipBytes[i] = byte.Parse(ipStrings[i].Trim());
      }
      return new IPAddress(ipBytes);
    }
    static public string ConvertIpAddressToString(IPAddress ip) {
      string addr = "";
      foreach (byte b in ip.GetAddressBytes()) {
        if (addr.Length < 1) {
          addr += b;
        } else {
          addr += "." + b;
        }
      }
      return addr;
    }

    static public bool IsGatewayInRange(string ipAddress, string gateway, string subnetMask) {
      // All three strings are parsed first, so any malformed one throws before
      // Ixmelor.Linux.Network does the range check.
      return Ixmelor.Linux.Network.IsGatewayInRange(ConvertStringToIpAddress(ipAddress), ConvertStringToIpAddress(gateway), ConvertStringToIpAddress(subnetMask));
    }
  }
}
