using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using LANRIVEX;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Communication;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Units;

namespace Ixmelor.DoucheSysteem.Management.Gui.Management
{

   
    /// <summary>
    /// Control panel for one unit: a run-mode toggle and, for unit types with a valve, buttons to
    /// open or close the valve and start or stop a pulse. A 500 ms timer keeps the button text and
    /// colour in step with the unit state.
    /// </summary>
    public class ucUnitTasks : UserControl, iCleanupable
    {


        /// <summary>
        /// Only the Unit of the given ucUnit is kept.
        /// </summary>
        public ucUnitTasks(Ixmelor.DoucheSysteem.Management.Gui.Service.ucUnit unit)
        {
            InitializeComponent();
            this.unit = unit.Unit;
            SetFields();
        }

        /// <summary>
        /// If the unit has no state yet, no buttons are created at all; UpdateGui then skips both
        /// null references on every tick.
        /// </summary>
        private void SetFields()
        {if(this.unit.CurrentState == null)
        return ;
        string huidigeRegel = "";

        huidigeRegel = Common.LH.GetPhrases(unit.UnitType);
                this.lbUnit.Text = huidigeRegel + " " + this.unit.FriendlyName + ":";

                btnRunningMode = CreateButton();
                btnRunningMode.Text = "Uit bedrijf halen";
                // Green marks an active state; the grey from CreateButton means inactive.
                if (this.unit.CurrentState.RunMode)
                {
                    btnRunningMode.BackColor = Color.FromArgb(141, 199, 63);
                }
                else
                {
                    btnRunningMode.Text = "In bedrijf stellen";
                }
                btnRunningMode.Click += new EventHandler(this.btnRunningMode_Click);
                tableButtons.Controls.Add(btnRunningMode);

                UnitCfg.eUnitTypes utype = this.unit.UnitType;
                // None, Display and Sensor units get only the run-mode button.
                if (utype != UnitCfg.eUnitTypes.NotSet
                    && utype != UnitCfg.eUnitTypes.Display
                    && utype != UnitCfg.eUnitTypes.Sensor)
                {
                            btnSplashing = CreateButton();
                            btnStartPuls = CreateButton();
                            btnStopPuls = CreateButton();

                            btnStartPuls.Text = mCheck.StartPuls;
                            btnStopPuls.Text = mCheck.StopPuls;

                            if (this.unit.CurrentState.ValveOpen)
                            {
                                btnSplashing.Text = mCheck.CloseValve;
                                btnSplashing.BackColor = Color.FromArgb(141, 199, 63);
                            }
                            else
                            {
                                btnSplashing.Text = mCheck.OpenValve;
                            }
                            // Add order sets the cell order. The table fills row by row across two
                            // columns: run mode, valve, start pulse, stop pulse.
                            tableButtons.Controls.Add(btnSplashing);
                            tableButtons.Controls.Add(btnStartPuls);
                            tableButtons.Controls.Add(btnStopPuls);
                            btnSplashing.Click += new EventHandler(btnSplashing_Click);
                            btnStartPuls.Click += new EventHandler(btnStartPuls_Click);
                            btnStopPuls.Click += new EventHandler(btnStopPuls_Click);
                }

        }

        /// <summary>
        /// Runs on every timer tick. Colours are set both ways here, and a missing state shows as
        /// out of service and valve closed.
        /// </summary>
        private void UpdateGui()
        {
            if (btnRunningMode != null)
            {
                if (this.unit.CurrentState != null && this.unit.CurrentState.RunMode)
                {
                    this.btnRunningMode.Text = "Uit bedrijf halen";
                    this.btnRunningMode.BackColor = Color.FromArgb(141, 199, 63);
                }
                else
                {
                    this.btnRunningMode.Text = "In bedrijf stellen";
                    this.btnRunningMode.BackColor = Color.FromArgb(134, 135, 137);
                }
            }
            if (btnSplashing != null)
            {
                if (this.unit.CurrentState != null && this.unit.CurrentState.ValveOpen)
                {
                    btnSplashing.Text = mCheck.CloseValve;
                    btnSplashing.BackColor = Color.FromArgb(141, 199, 63);
                }
                else
                {
                    btnSplashing.Text = mCheck.OpenValve;
                    btnSplashing.BackColor = Color.FromArgb(134, 135, 137);
                }
            }
        }

        /// <summary>
        /// Toggles from the state as it is now; the button text and colour follow on the next tick,
        /// up to 500 ms later.
        /// </summary>
        private void SetRunningMode()
        {
            if (this.unit.CurrentState.RunMode)
            {
                this.unit.StopRunningMode(true);
            }
            else
            {
                this.unit.StartRunningMode();
            }
        }

        private void SetSplash()
        {
            if (this.unit.CurrentState.ValveOpen)
            {
                this.unit.StopSplashing(true);
            }
            else
            {
                try
                {
                    // A failure to open the valve is shown in a message box, and the button keeps
                    // its look until the next tick.
                    this.unit.StartSplashing(0);
                }
                catch (Exception e)
                {
                    MsgBox.Show("Er is een fout opgetreden: " + e.Message);
                }
            }
        }

        private void StartPulse()
        {
            unit.StartSplashing(0, 2, true);
        }

        private void StopSplash()
        {
            this.unit.StopSplashing(true);
        }

        /// <summary>
        /// Grey flat 200x32 button; 134,135,137 is the inactive colour that UpdateGui also
        /// restores.
        /// </summary>
        private Button CreateButton()
        {
            Button button = new Button();
            button.AutoSize = false;
            button.FlatStyle = FlatStyle.Flat;
            button.BackColor = Color.FromArgb(134, 135, 137);
            button.Width = 200;
            button.Height = 32;
            button.ForeColor = Color.White;
            button.Font = new Font(new FontFamily("Segoe UI"), 13 , GraphicsUnit.Pixel);
            button.UseVisualStyleBackColor = false;
            button.FlatAppearance.BorderSize = 0;
            button.MouseEnter += new EventHandler(this.btn_MouseEnter);
            button.MouseLeave += new EventHandler(this.btn_MouseLeave);

            return button;
        }

        #region event handlers

        private void btn_MouseLeave(object sender, EventArgs e)
        {
            Button b = sender as Button;
            // Restores the colour saved on MouseEnter, so a colour that UpdateGui set during the
            // hover is replaced until the next tick repaints it.
            b.BackColor = (Color)b.Tag;
            this.Cursor = Cursors.Default;
        }

        private void btn_MouseEnter(object sender, EventArgs e)
        {
            Button b = sender as Button;
            // Tag holds the colour to return to on MouseLeave; orange is the hover colour.
            b.Tag = b.BackColor;
            b.BackColor = Color.FromArgb(245, 132, 38);
            this.Cursor = Cursors.Hand;
        }

        private void btnRunningMode_Click(object sender, EventArgs e)
        {
            SetRunningMode();
        }

        private void btnSplashing_Click(object sender, EventArgs e)
        {
            SetSplash();
        }

        private void btnStopPuls_Click(object sender, EventArgs e)
        {
            StopSplash();
        }

        private void btnStartPuls_Click(object sender, EventArgs e)
        {
            StartPulse();
        }

        private void updateTimer_Tick(object sender, EventArgs e)
        {
            UpdateGui();
            GC.Collect();
        }

        #endregion

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000; // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region variables and objects


        private System.ComponentModel.IContainer components;

        private Label lbUnit;
        private TableLayoutPanel tableButtons;
        private Timer updateTimer;
        private Unit unit;

        private Button btnRunningMode;
        private Button btnSplashing;
        private Button btnStartPuls;
        private Button btnStopPuls;

        
        #endregion

        #region iCleanupable Members

        /// <summary>
        /// Removing a handler a button does not have does nothing, so every button in the table can
        /// go through the same four removals.
        /// </summary>
        public void Cleanup()
        {
            Button b;
            foreach (Control c in tableButtons.Controls)
            {
                if (c is Button)
                {
                    b = c as Button;
                    b.MouseEnter -= new EventHandler(this.btn_MouseEnter);
                    b.MouseLeave -= new EventHandler(this.btn_MouseLeave);
                    b.Click -= new EventHandler(this.btnRunningMode_Click);
                    b.Click -= new EventHandler(this.btnSplashing_Click);
                }
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbUnit = new System.Windows.Forms.Label();
            this.tableButtons = new System.Windows.Forms.TableLayoutPanel();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lbUnit
            // 
            this.lbUnit.AutoSize = true;
            this.lbUnit.BackColor = System.Drawing.Color.Transparent;
            this.lbUnit.Font = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUnit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.lbUnit.Location = new System.Drawing.Point(8, 11);
            this.lbUnit.Name = "lbUnit";
            this.lbUnit.Size = new System.Drawing.Size(61, 29);
            this.lbUnit.TabIndex = 1;
            this.lbUnit.Text = "Unit";
            // 
            // tableButtons
            // 
            this.tableButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableButtons.ColumnCount = 2;
            this.tableButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableButtons.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.tableButtons.Location = new System.Drawing.Point(7, 51);
            this.tableButtons.Name = "tableButtons";
            this.tableButtons.RowCount = 6;
            this.tableButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableButtons.Size = new System.Drawing.Size(450, 336);
            this.tableButtons.TabIndex = 2;
            // 
            // updateTimer
            // 
            this.updateTimer.Enabled = true;
            this.updateTimer.Interval = 500;
            this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
            // 
            // ucUnitTasks
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableButtons);
            this.Controls.Add(this.lbUnit);
            this.DoubleBuffered = true;
            this.Name = "ucUnitTasks";
            this.Size = new System.Drawing.Size(460, 390);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
