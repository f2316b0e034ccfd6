/*
 * Runs a background thread that, once a second, snapshots every registered UnitSimulator and calls
 * DoOneSimulationAction on each, until Stop aborts it or an action throws.
 */
using System;
using System.Threading;

namespace Ixmelor.DoucheSysteem.Domain.Simulation
{
    public class Simulator
    {
        private Thread thread;

        public Simulator()
        {
            thread = new Thread(SimulationThread);
            thread.Start();
        }

        private void SimulationThread()
        {
            try
            { 
                while (true)
                {
                    UnitSimulator[] units;
                    lock (UnitSimulator.lsAllUnits)
                    {
                        // Copying under the lock lets the actions run without holding it, so units
                        // can be added or removed meanwhile.
                        units = UnitSimulator.lsAllUnits.ToArray();
                    }
                    foreach (UnitSimulator item in units)
                    {
                        item.DoOneSimulationAction();
                    }
                    Thread.Sleep(1000);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // Any other exception ends the loop; it is traced and the thread finishes.
                System.Diagnostics.Trace.TraceError("Simulation thread stopped: " + ex);
            }
            // Cleared so a later Stop finds no thread to abort.
            thread = null;
        }

        public void Stop()
        {
            if (thread != null)
            {
                thread.Abort();
            }
        }
    }
}
