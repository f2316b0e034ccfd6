/*
 * Shows one unit's live state and its recent state history, and refreshes both every 500 ms from a
 * timer that starts as soon as the control is built. UpdateGui rebuilds the state text and the
 * history list from scratch on each call. The constructor calls it once, so the page is filled
 * before the first tick. Cleanup stops the timer, and Dispose releases it through the components
 * container.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using LANRIVEX;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Domain.Units;

namespace Ixmelor.DoucheSysteem.Management.Gui.Management
{
    /// <summary>
    /// The clicked unit: its current state and its states of the last five minutes, newest first.
    /// A 500 ms timer keeps both in step with the unit, as in ucUnitTasks.
    /// </summary>
    public class ucUnitState : UserControl, iCleanupable
    {
        private Unit unit;

        public ucUnitState(Ixmelor.DoucheSysteem.Management.Gui.Service.ucUnit unit)
        {
            InitializeComponent();
            this.unit = unit.Unit;
            lbUnit.Text = LH.GetPhrases(this.unit.UnitType) + " " + this.unit.FriendlyName + ":";
            UpdateGui();
        }

        private void UpdateGui()
        {
            // The state is null when the unit has not answered for 5 s.
            UnitState state = unit.CurrentState;
            string text = LH.Get(ePhs.GroupName) + ": " + unit.GroupName + "\r\nLAN: " + unit.LanAddress + "\r\n";
            // A null state yields only the group, the LAN address and the no-communication phrase,
            // so none of the state's fields are read.
            if (state == null)
            {
                text += LH.GetPhrases(eRunmodes.NoCommunication);
            }
            else
            {
                text += LH.Get(ePhs.Temperature) + ": " + state.Temperature.ToString("N1") + "°\r\n"
                    + LH.GetPhrases(state.RunMode ? eRunmodes.On : eRunmodes.Off) + "\r\n"
                    + "Klep: " + LH.GetPhrases(state.ValveOpen ? eValveStates.Open : eValveStates.Closed) + "\r\n"
                    + "Driewegklep: " + LH.GetPhrases(state.ThreeWayValveOpen ? eValveStates.Open : eValveStates.Closed) + "\r\n"
                    + "IR: " + state.IrSensorActive + ", contact 1: " + state.Contact1Active + ", contact 2: " + state.Contact2Active + ", relais: " + state.RelaisActive + "\r\n"
                    + LH.Get(ePhs.WaterConsumption) + ": " + state.ConsumptionInLitres;
            }
            laState.Text = text;

            // The history covers the states from five minutes before now. The list is cleared and
            // refilled on every tick instead of being appended to.
            List<UnitState> history = unit.GetStateHistory(DateTime.Now.AddMinutes(-5));
            lbHistory.BeginUpdate();
            lbHistory.Items.Clear();
            // The loop runs from the last entry to the first, so the list shows the entries in the
            // reverse of the order GetStateHistory returns them. An empty history just leaves the
            // list cleared.
            for (int i = history.Count - 1; i >= 0; i--)
            {
                lbHistory.Items.Add(history[i].StartTime.ToLongTimeString() + "  " + history[i]);
            }
            lbHistory.EndUpdate();
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            UpdateGui();
        }

        public void Cleanup()
        {
            updateTimer.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbUnit = new System.Windows.Forms.Label();
            this.laState = new System.Windows.Forms.Label();
            this.lbHistory = new System.Windows.Forms.ListBox();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lbUnit
            // 
            this.lbUnit.AutoSize = true;
            this.lbUnit.Font = new System.Drawing.Font("Verdana", 18F);
            this.lbUnit.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.lbUnit.Location = new System.Drawing.Point(8, 11);
            this.lbUnit.Name = "lbUnit";
            // 
            // laState
            // 
            this.laState.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.laState.Location = new System.Drawing.Point(12, 51);
            this.laState.Name = "laState";
            this.laState.Size = new System.Drawing.Size(440, 110);
            // 
            // lbHistory
            // 
            this.lbHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbHistory.Location = new System.Drawing.Point(12, 170);
            this.lbHistory.Name = "lbHistory";
            this.lbHistory.Size = new System.Drawing.Size(440, 210);
            // 
            // updateTimer
            // 
            this.updateTimer.Enabled = true;
            this.updateTimer.Interval = 500;
            this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
            // 
            // ucUnitState
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lbUnit);
            this.Controls.Add(this.laState);
            this.Controls.Add(this.lbHistory);
            this.Name = "ucUnitState";
            this.Size = new System.Drawing.Size(460, 390);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private Label lbUnit;
        private Label laState;
        private ListBox lbHistory;
        private Timer updateTimer;
    }
}
