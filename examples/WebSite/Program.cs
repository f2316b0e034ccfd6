using System;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Storage;
using Ixmelor.DoucheSysteem.Weblibs;

namespace Ixmelor.Examples
{
    /// <summary>
    /// Plays the web site's part against the controller's database: log in, list the units, splash
    /// one, save a setting, ask the controller's state and read the log. The controller (CCU) must
    /// be running on the same database, or every command waits for its timeout and comes back
    /// NotResultSet.
    /// Arguments: [password] [connection string] [location name]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string password = args.Length > 0 ? args[0] : "mcheck";
            string connectionString = args.Length > 1 ? args[1] : "Server=localhost;Database=ixmelor;Uid=ixmelor;Pwd=ixmelor;";
            string location = args.Length > 2 ? args[2] : "Example";
            try
            {
                WContext context = WContext.CreateContext("MCheck", password, connectionString, LH.eLanguages.English);
                Console.WriteLine("Logged in as " + context.UserFullName + " (" + context.UserLevel + ")");
            }
            catch (WContext.InvalidLoginException)
            {
                Console.WriteLine("Log-in refused.");
                return 1;
            }

            byte? first = null;
            foreach (WUnit unit in WUnit.GetAllUnits())
            {
                Console.WriteLine("Unit " + unit.LanAddress + " " + unit.GroupName + " / " + unit.Name + " (" + unit.UnitType + "): "
                    + unit.RunMode + ", valve " + unit.ValveState + ", " + unit.LastMeasurement + " at " + unit.LastMeasurementTime);
                if (first == null && unit.RunMode != eRunmodes.NoCommunication)
                    first = unit.LanAddress;
            }
            if (first.HasValue)
            {
                Console.WriteLine("Start splash on " + first + ": " + WUnit.StartSplashing(first.Value, 30));
                System.Threading.Thread.Sleep(2000); // the controller stores the unit states once a second
                Console.WriteLine("Valve of " + first + ": " + WUnit.GetUnitByLanAddress(first.Value).ValveState);
                Console.WriteLine("Stop splash on " + first + ": " + WUnit.StopSplashing(first.Value));
            }

            WCCU.SetLocationName(location);
            Console.WriteLine("Location saved: " + WCCU.GetLocationName());

            CCUState state = WCCU.GetCCUState();
            if (state == null)
                Console.WriteLine("The controller did not answer.");
            else
                Console.WriteLine("Controller " + state.Version + ", database " + state.DbVersion + ", started " + state.StartDateCCU + ", packet loss " + state.PacketLoss);

            foreach (LogItem item in WCCU.GetLogItems(null, 0, 10))
                Console.WriteLine(item.Date + " " + item.Message);
            return 0;
        }
    }
}
