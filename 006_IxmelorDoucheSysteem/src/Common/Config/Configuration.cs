/*
 * Holds the whole system setup (units, groups, network and disinfection settings, activation code
 * and password hash) and converts it to and from XML with XmlSerializer. GetConfigXml and
 * GetConfigFromXml do the serializing, and the byte-array variants pass through them by way of
 * UTF-8 strings. XmlSerializer writes every public read-write property, so adding one changes the
 * XML format, while get-only members such as IsActivated are left out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;

namespace Ixmelor.DoucheSysteem.Common.Config {
  public class Configuration {
    /// <summary>
    /// XmlElement on a list writes each unit as its own repeated Units element, with no wrapping
    /// list element around them.
    /// </summary>
    [XmlElement]
    public List<UnitCfg> Units {
      get { return lsUnits; }
      set { lsUnits = value; }
    }
    [XmlElement]
    public List<GroupCfg> Groups {
      get { return lsGroups; }
      set { lsGroups = value; }
    }

    /// <summary>
    /// Derived rather than stored: true as soon as any non-empty activation code is set.
    /// </summary>
    public bool IsActivated {
      get { return !string.IsNullOrEmpty(strActivationCode); }
    }
    public string ActivationCode {
      get { return strActivationCode; }
      set { strActivationCode = value; }
    }
    public string HashedPassword {
      get { return strHashedPassword; }
      set { strHashedPassword = value; }
    }
    /// <summary>
    /// Keeps only the result of Security.GetHash1, never the plain text passed in.
    /// </summary>
    public void ResetPassword(string newPassword) {
      this.strHashedPassword = Security.GetHash1(newPassword);
    }
    public Network Network {
      get {
        // Recreates a default Network when null was assigned, so readers never get null back.
        if (network == null) { network = new Network(); }
        return network;
      }
      set {
        this.network = value;
      }
    }
    public DisinfectionCfg DisinfectionConfig {
      get { return disinfectionConfig; }
      set { disinfectionConfig = value; }
    }

    public string GetConfigXml() {
      XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
      MemoryStream ms = new MemoryStream();
      // Serializes into memory and decodes the bytes as UTF-8; MemoryStream.ToArray still works
      // after Close.
      serializer.Serialize(ms, this);
      ms.Close();
      return Encoding.UTF8.GetString(ms.ToArray());
    }
    public byte[] GetConfigXmlZipped() {
      MemoryStream ms = new MemoryStream();
      GZipStream gZip = new GZipStream(ms, CompressionMode.Compress);
      return Encoding.UTF8.GetBytes(this.GetConfigXml());
    }
    /// <summary>
    /// Returns the unit by corresponding LAN address
    /// </summary>
    /// <param name="lanAddress"></param>
    /// <returns></returns>
    public UnitCfg GetUnitByLanAddress(byte lanAddress) {
      // Returns the first unit whose LanAddress matches, or null when none does; for example, with
      // no unit at address 5, asking for 5 gives null.
      foreach (UnitCfg u in Units) {
        if (u.LanAddress == lanAddress) { return u; }
      }
      return null;
    }

    static public Configuration GetConfigFromXml(string xml) {
      XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
      MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xml), false);
      // The as cast gives null instead of throwing when the result is not a Configuration;
      // malformed XML makes Deserialize throw InvalidOperationException.
      Configuration cfg = serializer.Deserialize(ms) as Configuration;
      ms.Close();
      return cfg;
    }
    static public Configuration GetConfigFromZippedXml(byte[] zippedXml) {
      return GetConfigFromXml(Encoding.UTF8.GetString(zippedXml).Replace("???",""));
    }

    /// <summary>
    /// Fields start non-null, so a fresh configuration serializes with empty lists and default
    /// settings.
    /// </summary>
    private List<UnitCfg> lsUnits = new List<UnitCfg>();
    private List<GroupCfg> lsGroups = new List<GroupCfg>();
    private DisinfectionCfg disinfectionConfig = new DisinfectionCfg();
    private string strActivationCode;
    private Network network = new Network();
    private string strHashedPassword = Security.GetHash1("mcheck"); //default password is 'mcheck'
  }
}
