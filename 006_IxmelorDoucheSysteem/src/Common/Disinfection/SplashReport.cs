/*
 * Holds a LAN address, a date and the IsManuelStarted flag for one splash.
 */
using System;

namespace Ixmelor.DoucheSysteem.Common.Disinfection {
  public class SplashReport {
    public byte LanAddress { get; set;}
    public DateTime Date {get;set;}
    public bool IsManuelStarted { get; set;}
  }
}
