using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Units;
using LANRIVEX;

namespace Ixmelor.DoucheSysteem.Management.Gui.Service
{
    /// <summary>
    /// The overview after a connection: one tile per unit of the controller, in the units' own
    /// order (group, type, name), refreshed each second. A click on a tile raises UnitClick with
    /// the tile as sender.
    /// </summary>
    public class ucOverview : UserControl, iCleanupable
    {
        public event EventHandler UnitClick;

        public ucOverview(CCU cpu)
        {
            InitializeComponent();

            List<Unit> units = new List<Unit>(cpu.GetAllUnits());
            units.Sort();

            foreach (Unit unit in units)
            {
                ucUnit tile = new ucUnit(unit);
                // ucUnit.Click hides Control.Click; it is raised when the tile's image is clicked.
                tile.Click += new EventHandler(tile_Click);
                paUnits.Controls.Add(tile);
            }
        }

        private void tile_Click(object sender, EventArgs e)
        {
            if (UnitClick != null)
            {
                UnitClick(sender, e);
            }
        }

        private void tiRefresh_Tick(object sender, EventArgs e)
        {
            // A unit's state lapses after 5 s without an answer; the tile then shows the error image.
            foreach (ucUnit tile in paUnits.Controls)
            {
                tile.RefreshUnitToGui();
            }
        }

        public void Cleanup()
        {
            tiRefresh.Stop();
            foreach (ucUnit tile in paUnits.Controls)
            {
                tile.Click -= new EventHandler(tile_Click);
                tile.Cleanup();
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.paUnits = new System.Windows.Forms.FlowLayoutPanel();
            this.tiRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // paUnits
            // 
            this.paUnits.AutoScroll = true;
            this.paUnits.BackColor = System.Drawing.Color.Transparent;
            this.paUnits.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paUnits.Name = "paUnits";
            // 
            // tiRefresh
            // 
            this.tiRefresh.Enabled = true;
            this.tiRefresh.Interval = 1000;
            this.tiRefresh.Tick += new System.EventHandler(this.tiRefresh_Tick);
            // 
            // ucOverview
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.paUnits);
            this.Name = "ucOverview";
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel paUnits;
        private Timer tiRefresh;
    }
}
