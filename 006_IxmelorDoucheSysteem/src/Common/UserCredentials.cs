/*
 * Carries a maintenance login as values each paired with a hash, plus one overall hash, and moves
 * them between an XML answer, the current user's registry and a login URL. The constructor is
 * private, so instances come only from CreateUserCredentialsFromXml or
 * GetUserCredentialsFromRegister. SaveToRegister and GetUserCredentialsFromRegister share value
 * names and the yyyyMMdd date format, so they must change together. Nothing is checked on load;
 * IsValid hands all thirteen fields to Security.IsValidLogin each time it is read.
 */
using System;
using Microsoft.Win32;
using System.Xml;

namespace Ixmelor.DoucheSysteem.Common {
  public class UserCredentials {
    /// <summary>
    /// Each value field has a matching Hash field, and strHashTotal has no value partner; all
    /// thirteen are kept exactly as loaded.
    /// </summary>
    private string strUserFullName;
    private string strHashUserFullName;
    private DateTime dtExpirationDate;
    private string strHashExpirationDate;
    private string strRandomString;
    private string strHashRandomString;
    private eUserLevels userLevel;
    private string strHashUserLevel;
    private string strUserName;
    private string strHashUserName;
    private string strHardwareId;
    private string strHashHardwareId;
    private string strHashTotal;

    public int ExpiresAfter {
      // Whole days left, truncated toward zero: 2.7 days ahead gives 2, half a day past gives 0,
      // and 1.5 days past gives -1.
      get { return (int)this.dtExpirationDate.Subtract(DateTime.Now).TotalDays; }
    }
    /// <summary>
    /// Will get only a valid value if the credentials are valid (IsValid property returns true)
    /// </summary>
    public string UserFullName {
      get { return strUserFullName; }
    }
    /// <summary>
    /// Will get only a valid value if the credentials are valid (IsValid property returns true)
    /// </summary>
    public eUserLevels UserLevel {
      get { return userLevel; }
    }
    
    public bool IsValid {
      get {
        // Any exception from the check counts as invalid, so reading this property never throws.
        try {
          if (Security.IsValidLogin(strUserFullName, strHashUserFullName, dtExpirationDate, strHashExpirationDate, strRandomString, strHashRandomString, userLevel, strHashUserLevel, strUserName, strHashUserName, strHardwareId, strHashHardwareId, strHashTotal)) { return true; }
          return false;
        } catch (Exception) {
          return false;
        }
      }
    }

    private UserCredentials() {
    }

    /// <summary>
    /// Gets the login url to Login to CCU
    /// </summary>
    /// <param name="ccuUrl">b.v. http://127.0.0.1/</param>
    /// <returns></returns>
    public string GetLoginToCCUUrl(string ccuUrl) {
      ccuUrl = ccuUrl.ToLower();
      if (!ccuUrl.EndsWith("/")) { ccuUrl += "/"; }
      ccuUrl += "mCheck/Default.aspx?login=maintenance";
      // Each value is followed by its hash under the same key plus '_h'. Values are appended as
      // they are, with the date as yyyyMMdd and the level as its integer; lan is always 1.
      ccuUrl += "&usr=" + this.strUserName;
      ccuUrl += "&usr_h=" + this.strHashUserName;
      ccuUrl += "&fusr=" + this.strUserFullName;
      ccuUrl += "&fusr_h=" + this.strHashUserFullName;
      ccuUrl += "&exp=" + this.dtExpirationDate.ToString("yyyyMMdd");
      ccuUrl += "&exp_h=" + this.strHashExpirationDate;
      ccuUrl += "&lan=1";
      ccuUrl += "&rnd=" + this.strRandomString;
      ccuUrl += "&rnd_h=" + this.strHashRandomString;
      ccuUrl += "&lvl=" + (int)this.userLevel;
      ccuUrl += "&lvl_h=" + this.strHashUserLevel;
      ccuUrl += "&hid=" + this.strHardwareId;
      ccuUrl += "&hid_h=" + this.strHashHardwareId;
      ccuUrl += "&hash=" + this.strHashTotal;
      return ccuUrl;
    }

    /// <summary>
    /// Writes all thirteen fields as string values under UserSettings, with the date as yyyyMMdd
    /// and the level as its integer, which are the forms GetUserCredentialsFromRegister parses
    /// back.
    /// </summary>
    public void SaveToRegister() {
      // Sets values of UserSettings
      SetRegistryValue("UserSettings", "ExpirationDate", this.dtExpirationDate.ToString("yyyyMMdd"));
      SetRegistryValue("UserSettings", "HardwareId", this.strHardwareId);
      SetRegistryValue("UserSettings", "HashExpirationDate", this.strHashExpirationDate);
      SetRegistryValue("UserSettings", "HashHardwareId", this.strHashHardwareId);
      SetRegistryValue("UserSettings", "HashRandomString", this.strHashRandomString);
      SetRegistryValue("UserSettings", "HashTotal", this.strHashTotal);
      SetRegistryValue("UserSettings", "HashUserFullName", this.strHashUserFullName);
      SetRegistryValue("UserSettings", "HashUserLevel", this.strHashUserLevel);
      SetRegistryValue("UserSettings", "HashUserName", this.strHashUserName);
      SetRegistryValue("UserSettings", "RandomString", this.strRandomString);
      SetRegistryValue("UserSettings", "UserFullName", this.strUserFullName);
      SetRegistryValue("UserSettings", "UserName", this.strUserName);
      SetRegistryValue("UserSettings", "UserLevel", ((int)this.userLevel).ToString());
    }

    public static UserCredentials GetUserCredentialsFromRegister() {
      UserCredentials uc = new UserCredentials();
      // A missing date falls back to 19000101, which is 1 January 1900.
      string exp = GetRegistryValue("UserSettings", "ExpirationDate", "19000101");
      try {
        // Splits yyyyMMdd by position, so 20301231 gives 2030, 12, 31. Any failure in this block
        // is swallowed and leaves that field and every later one at its default; a bad date
        // therefore leaves every string field null.
        uc.dtExpirationDate = new DateTime(int.Parse(exp.Substring(0, 4)), int.Parse(exp.Substring(4, 2)), int.Parse(exp.Substring(6, 2)));
        uc.strHardwareId = GetRegistryValue("UserSettings", "HardwareId", "");
        uc.strHashExpirationDate = GetRegistryValue("UserSettings", "HashExpirationDate", "");
        uc.strHashHardwareId = GetRegistryValue("UserSettings", "HashHardwareId", "");
        uc.strHashRandomString = GetRegistryValue("UserSettings", "HashRandomString", "");
        uc.strHashTotal = GetRegistryValue("UserSettings", "HashTotal", "");
        uc.strHashUserFullName = GetRegistryValue("UserSettings", "HashUserFullName", "");
        uc.strHashUserLevel = GetRegistryValue("UserSettings", "HashUserLevel", "");
        uc.strHashUserName = GetRegistryValue("UserSettings", "HashUserName", "");
        uc.strRandomString = GetRegistryValue("UserSettings", "RandomString", "");
        uc.strUserFullName = GetRegistryValue("UserSettings", "UserFullName", "");
        uc.strUserName = GetRegistryValue("UserSettings", "UserName", "");
        // As the last step, a missing level (an empty default that int.Parse rejects) leaves only
        // the level at its default.
        uc.userLevel = (eUserLevels)int.Parse(GetRegistryValue("UserSettings", "UserLevel", ""));
      } catch (Exception) {}
      return uc;
    }

    internal static UserCredentials CreateUserCredentialsFromXml(string xml) {
      UserCredentials uc = new UserCredentials();
      XmlDocument doc = new XmlDocument();
      // A null resolver stops the document from fetching external DTDs or entities while loading.
      doc.XmlResolver = null;
      doc.LoadXml(xml);
      // Expects the credential element to be the first child of the first child of the root; any
      // other shape makes the following attribute lookup throw.
      XmlElement root = doc.DocumentElement.ChildNodes[0].ChildNodes[0] as XmlElement;
      // Fields are filled only when the valid attribute reads true in any letter case; otherwise
      // an empty instance is returned.
      if (root.Attributes["valid"].Value.ToLower() == "true") {
        uc.strHashTotal = root.Attributes["hash"].Value.ToString().ToUpper();
        // Children are matched by lowercased name with spaces removed, and unknown names are
        // ignored. Each child must be an element with a text value and a hash attribute, or the
        // cast or lookup throws; ToLower then ToUpper leaves every hash uppercase, like the total.
        foreach (XmlElement ele in root.ChildNodes) {
          switch (ele.Name.ToLower().Replace(" ", "")) {
            case "username":
              uc.strUserName = ele.FirstChild.Value;
              uc.strHashUserName = ele.Attributes["hash"].Value.ToLower().ToUpper();
              break;
            case "fullname":
              uc.strUserFullName = ele.FirstChild.Value;
              uc.strHashUserFullName = ele.Attributes["hash"].Value.ToLower().ToUpper();
              break;
            case "expiration":
              string s = ele.FirstChild.Value;
              // Reads fixed positions 0-3, 5-6 and 8-9, so '2030-12-31' gives 2030, 12, 31; the
              // separator characters are not checked.
              uc.dtExpirationDate = new DateTime(int.Parse(s.Substring(0, 4)), int.Parse(s.Substring(5, 2)), int.Parse(s.Substring(8, 2)));
              uc.strHashExpirationDate = ele.Attributes["hash"].Value.ToLower().ToUpper();
              break;
            case "random":
              uc.strRandomString = ele.FirstChild.Value;
              uc.strHashRandomString = ele.Attributes["hash"].Value.ToLower().ToUpper();
              break;
            case "level":
              uc.userLevel = (eUserLevels)int.Parse(ele.FirstChild.Value);
              uc.strHashUserLevel = ele.Attributes["hash"].Value.ToLower().ToUpper();
              break;
            case "hardwareid":
              uc.strHardwareId = ele.FirstChild.Value;
              uc.strHashHardwareId = ele.Attributes["hash"].Value.ToLower().ToUpper();
              break;
            default:
              break;
          }
        }
      }
      return uc;
    }


    private static string GetRegistryValue(string regPath, string regKey, string defVal) {
      string ret = "";
      regPath = "Software\\Example Vendor\\Ixmelor\\" + regPath;
      RegistryKey k = Registry.CurrentUser;
      // CreateSubKey opens the key or creates it, so even a read makes the path exist under
      // HKEY_CURRENT_USER.
      RegistryKey key = k.CreateSubKey(regPath);
      // Returns defVal when the value is absent; a stored value that is not a string makes the
      // cast throw.
      ret = (string)key.GetValue(regKey, defVal);
      return ret;
    }
    private static void SetRegistryValue(string regPath, string regKey, string valKey) {
      regPath = "Software\\Example Vendor\\Ixmelor\\" + regPath;
      RegistryKey k = Registry.CurrentUser;
      RegistryKey key = k.CreateSubKey(regPath);
      // Replaces any earlier value of the same name.
      key.SetValue(regKey, valKey);
    }
  }
}
