/*
 * Dialog that starts and stops the controller's thermal disinfection and redraws the run's status
 * from a one-second timer. UpdateGui takes the controller's current process whenever there is one.
 * It then writes the process step with its duration, the total duration, and one list line per
 * unit. Without a controller the buttons are disabled, the ticks do nothing, and the status says
 * there is no connection.
 */
using System;
using System.Windows.Forms;

using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Domain;

namespace Ixmelor.DoucheSysteem.Management.Gui.Service
{
    /// <summary>
    /// Starts a thermal disinfection with the controller's running configuration and follows it
    /// each second: the step it is in, how long that step and the whole run take, and each
    /// unit's own step and result. Stop lets the process close the valves and end.
    /// </summary>
    public class frmStartDisinfection : Form
    {
        private CCU cpu;
        // Kept after the run ends, so that its results stay on screen.
        private DisinfectionProcess process;

        public frmStartDisinfection(CCU cpu)
        {
            InitializeComponent();
            Text = LH.Get(ePhs.Disinfection);
            this.cpu = cpu;
            // MainForm opens this form also without a connection.
            if (cpu == null)
            {
                btnStart.Enabled = btnStop.Enabled = false;
                laStatus.Text = "Geen verbinding.";
                return;
            }
            UpdateGui();
        }

        private void UpdateGui()
        {
            if (cpu.CurrentDisinfectionProcess != null)
            {
                process = cpu.CurrentDisinfectionProcess;
            }
            // Until a process has been seen once, the status shows only the controller's run mode
            // and the unit list stays empty.
            if (process == null)
            {
                laStatus.Text = "CCU: " + cpu.CurrentRunMode;
                return;
            }
            // The hh part of the format is the hours component only, so a duration of 25 hours
            // would show as 01:00:00.
            laStatus.Text = process.CurrentMode + ": " + process.DurationCurrentMode.ToString(@"hh\:mm\:ss")
                + ", totaal " + process.DurationTotalDisinfection.ToString(@"hh\:mm\:ss");
            lbUnits.BeginUpdate();
            lbUnits.Items.Clear();
            foreach (DisinfectionProcess.DisinfectionProcessUnit u in process.Units)
            {
                lbUnits.Items.Add(u.Unit.FriendlyName + ": " + u.CurrentMode + ", " + u.Duration.ToString(@"hh\:mm\:ss") + ", " + LH.GetPhrases(u.Result));
            }
            lbUnits.EndUpdate();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                cpu.StartDisinfection();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
            // This runs even after a failed start, so the status shows whatever state the
            // controller is in.
            UpdateGui();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // The effect shows up with the timer's next tick, within a second.
            cpu.StopDisinfection();
        }

        private void tiRefresh_Tick(object sender, EventArgs e)
        {
            if (cpu != null)
            {
                UpdateGui();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // ShowDialog does not dispose the form, and with it the timer.
            tiRefresh.Stop();
            base.OnFormClosed(e);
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
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.laStatus = new System.Windows.Forms.Label();
            this.lbUnits = new System.Windows.Forms.ListBox();
            this.tiRefresh = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(12, 12);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(93, 12);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 1;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // laStatus
            // 
            this.laStatus.Location = new System.Drawing.Point(12, 44);
            this.laStatus.Name = "laStatus";
            this.laStatus.Size = new System.Drawing.Size(420, 20);
            // 
            // lbUnits
            // 
            this.lbUnits.Location = new System.Drawing.Point(12, 70);
            this.lbUnits.Name = "lbUnits";
            this.lbUnits.Size = new System.Drawing.Size(420, 290);
            // 
            // tiRefresh
            // 
            this.tiRefresh.Enabled = true;
            this.tiRefresh.Interval = 1000;
            this.tiRefresh.Tick += new System.EventHandler(this.tiRefresh_Tick);
            // 
            // frmStartDisinfection
            // 
            this.ClientSize = new System.Drawing.Size(444, 372);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.laStatus);
            this.Controls.Add(this.lbUnits);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmStartDisinfection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private Button btnStart;
        private Button btnStop;
        private Label laStatus;
        private ListBox lbUnits;
        private Timer tiRefresh;
    }
}
