/*
 * Names a group: the name is normalized when it is assigned, and two groups whose names are equal
 * count as equal.
 */
using System;
using System.Diagnostics;

namespace Ixmelor.DoucheSysteem.Common.Config {
  /// <summary>
  /// Group Configuration
  /// </summary>
  [DebuggerDisplay("Group: {Name}")]
  public class GroupCfg {
    private string strName;

    public string Name {
      get { return strName;}
      set {
        // Null becomes empty, then the name is trimmed and cut to 12 characters; each character
        // keeps only its low byte, so 'é' (U+00E9) survives but U+0100 becomes U+0000.
        string n = value;
        if (n == null) { n = ""; }
        n = n.Trim();
        if (n.Length > 12) { n = n.Substring(0,12); }
        string newName = "";
        foreach (char c in n.Trim().ToCharArray()) {
          newName += (char) ((byte)c);
        }
        n = newName;
        if (strName != n) { strName = n; }
      }
    }
    public override bool Equals(object obj) {
      GroupCfg g = obj as GroupCfg;
      // Equal non-null names make two groups equal; otherwise this falls back to reference
      // equality.
      if (g != null && g.Name!=null && this.Name!=null && g.Name == this.Name) { return true; }
      return base.Equals(obj);
    }
  }
}
