/*
 * Gathers a debug snapshot of the CCU: its state, hardware id, configured units and groups,
 * network settings, a date and a count of database items, all as plain settable properties.
 */
using System;
using System.Collections.Generic;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;

namespace Ixmelor.DoucheSysteem.Common {
  public class CCUDebugInfo {
    public Ixmelor.DoucheSysteem.Common.CCUState CCUState { get; set;}
    public string HardwareId { get; set;}
    public List<Ixmelor.DoucheSysteem.Common.Config.UnitCfg> Units { get; set;}
    public List<Ixmelor.DoucheSysteem.Common.Config.GroupCfg> Groups { get; set;}
    public DateTime Date { get; set;}
    public long ItemsInDatabaseCount { get; set; }
    public Ixmelor.DoucheSysteem.Common.Config.Network Network { get; set; }
  }
}
