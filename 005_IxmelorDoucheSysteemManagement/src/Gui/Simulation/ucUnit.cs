/*
 * Small bordered tile that shows one UnitSimulator. A bold title with the unit's name, group, type
 * and LAN address is set once, and UpdateData rebuilds a state text under it. The tile does not
 * refresh itself: its owner has to call UpdateData for new simulator values to appear. Close
 * passes straight on to the simulator.
 */
using System;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Domain.Simulation;

namespace Ixmelor.DoucheSysteem.Management.Gui.Simulation
{
    /// <summary>
    /// One simulated unit in the simulator window: its name, group, LAN address and type, and its
    /// simulated state (temperature, valves, run mode), read again on each UpdateData.
    /// </summary>
    public class ucUnit : UserControl
    {
        private UnitSimulator simulator;

        public ucUnit(UnitSimulator simulator)
        {
            InitializeComponent();
            this.simulator = simulator;
            laTitle.Text = simulator.Unit.Name + " " + simulator.Unit.Group + Environment.NewLine
                + simulator.Unit.UnitType + ", adres " + simulator.Unit.LanAddress;
            UpdateData();
        }

        public void UpdateData()
        {
            // The temperature is shown with one decimal, so 21.46 appears as 21.5, with the
            // decimal mark of the current culture.
            laState.Text = simulator.Temperature.ToString("N1") + "°" + Environment.NewLine
                + (simulator.RunMode ? "In bedrijf" : "Buiten bedrijf") + Environment.NewLine
                + "Klep " + (simulator.ValveOpen ? "open" : "dicht") + Environment.NewLine
                + "3-wegklep " + (simulator.ThreeWayValveOpen ? "open" : "dicht");
        }

        /// <summary>
        /// The simulated unit leaves the bus.
        /// </summary>
        public void Close()
        {
            simulator.Close();
        }

        private void InitializeComponent()
        {
            this.laTitle = new System.Windows.Forms.Label();
            this.laState = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // laTitle
            // 
            this.laTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Bold);
            this.laTitle.Location = new System.Drawing.Point(0, 0);
            this.laTitle.Name = "laTitle";
            this.laTitle.Size = new System.Drawing.Size(110, 26);
            // 
            // laState
            // 
            this.laState.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.laState.Location = new System.Drawing.Point(0, 26);
            this.laState.Name = "laState";
            this.laState.Size = new System.Drawing.Size(110, 52);
            // 
            // ucUnit
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.laTitle);
            this.Controls.Add(this.laState);
            this.Name = "ucUnit";
            this.Size = new System.Drawing.Size(112, 80);
            this.ResumeLayout(false);
        }

        private Label laTitle;
        private Label laState;
    }
}
