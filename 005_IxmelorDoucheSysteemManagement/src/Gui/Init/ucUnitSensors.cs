/*
 * Shows which of a unit's three sensors (the IR sensor and two contact inputs) are enabled, and
 * writes changes back to the unit. The constructor stores the unit and calls SetFields, which
 * reads the enabled-sensor flags into the checkboxes and stores the loaded state in each
 * checkbox's Tag. A caller later invokes SetSensors, which compares each Checked value with its
 * Tag. Only when something differs does it write a new flag set to the unit and reload the fields.
 * Cleanup drops the unit reference, so neither method should be called after it.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LANRIVEX;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Communication;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Units;

namespace Ixmelor.DoucheSysteem.Management.Gui.Init
{
    public class ucUnitSensors : UserControl, iCleanupable
    {

        #region fields


        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkIrSensor = new System.Windows.Forms.CheckBox();
            this.chkContact2 = new System.Windows.Forms.CheckBox();
            this.chkContact1 = new System.Windows.Forms.CheckBox();
            this.lbName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // chkIrSensor
            // 
            this.chkIrSensor.AutoSize = true;
            this.chkIrSensor.Location = new System.Drawing.Point(96, 2);
            this.chkIrSensor.Name = "chkIrSensor";
            this.chkIrSensor.Size = new System.Drawing.Size(71, 17);
            this.chkIrSensor.TabIndex = 3;
            this.chkIrSensor.Text = "IR sensor";
            this.chkIrSensor.UseVisualStyleBackColor = true;
            // 
            // chkContact2
            // 
            this.chkContact2.AutoSize = true;
            this.chkContact2.Location = new System.Drawing.Point(268, 3);
            this.chkContact2.Name = "chkContact2";
            this.chkContact2.Size = new System.Drawing.Size(89, 17);
            this.chkContact2.TabIndex = 5;
            this.chkContact2.Text = "Druksensor 2";
            this.chkContact2.UseVisualStyleBackColor = true;
            // 
            // chkContact1
            // 
            this.chkContact1.AutoSize = true;
            this.chkContact1.Location = new System.Drawing.Point(173, 2);
            this.chkContact1.Name = "chkContact1";
            this.chkContact1.Size = new System.Drawing.Size(89, 17);
            this.chkContact1.TabIndex = 4;
            this.chkContact1.Text = "Druksensor 1";
            this.chkContact1.UseVisualStyleBackColor = true;
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(3, 3);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(35, 13);
            this.lbName.TabIndex = 6;
            this.lbName.Text = "label1";
            // 
            // ucUnitSensors
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.chkContact2);
            this.Controls.Add(this.chkContact1);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.chkIrSensor);
            this.DoubleBuffered = true;
            this.Name = "ucUnitSensors";
            this.Size = new System.Drawing.Size(359, 20);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion




        private Unit unit;
        private CheckBox chkIrSensor;
        private CheckBox chkContact2;
        private CheckBox chkContact1;
        private Label lbName;
        private bool bSomethingChanged;


        #endregion

        #region constructor

        /// <summary>
        /// Constructor, initializes the control.
        /// </summary>
        public ucUnitSensors(Unit unit)
        {
            InitializeComponent();

            this.unit = unit;
            SetFields();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_COMPOSITED makes Windows paint the control and its children together with
                // double buffering, which reduces flicker when they redraw.
                cp.ExStyle |= 0x02000000; // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }
        #endregion

        #region set fields


        private void SetFields()
        {
            this.lbName.Text = unit.FriendlyName;

            this.chkContact1.Checked = false;
            this.chkContact2.Checked = false;
            this.chkIrSensor.Checked = false;

            // Tag holds the value as loaded from the unit, the baseline SetSensors compares
            // against; it must stay a bool because SetSensors casts it with (bool).
            chkContact1.Tag = false;
            chkContact2.Tag = false;
            chkIrSensor.Tag = false;

            try
            {
                // Each flag is tested with a bitwise AND on the byte value: if s has the Input1
                // and IrSensor bits set, those two boxes are ticked and contact 2 stays clear.
                eSensors s = unit.GetEnabledSensors(this.unit);
                if (((byte)s & (byte)eSensors.Input1) > 0)
                {
                    chkContact1.Checked = true;
                    chkContact1.Tag = true;
                }
                if (((byte)s & (byte)eSensors.Input2) > 0)
                {
                    chkContact2.Checked = true;
                    chkContact2.Tag = true;
                }
                if (((byte)s & (byte)eSensors.IrSensor) > 0)
                {
                    chkIrSensor.Checked = true;
                    chkIrSensor.Tag = true;
                }
            }
            catch (Exception ex)
            {
                // A failed read is shown rather than thrown and leaves all three boxes unchecked
                // with Tag false.
                MsgBox.Show("Er is een fout opgetreden: " + ex.Message);
            }
        } 
        #endregion

        #region public methods

        public bool SetSensors()
        {
            bSomethingChanged = false;
            // The else-if chain stops at the first differing checkbox, because only whether
            // anything changed matters.
            if (this.chkContact1.Checked != (bool)chkContact1.Tag)
            {
                bSomethingChanged = true;
            }
            else
                if (this.chkContact2.Checked != (bool)chkContact2.Tag)
                {
                    bSomethingChanged = true;
                }
                else
                    if (this.chkIrSensor.Checked != (bool)chkIrSensor.Tag)
                    {
                        bSomethingChanged = true;
                    }

            if (bSomethingChanged)
            {
                try
                {
                    // The unit is first set to Input1 alone and read back; if it then reports
                    // anything other than exactly Input1, the real value is never written and the
                    // error asks for the UCU to be updated first.
                    eSensors sensors = 0;

                    sensors = eSensors.Input1;
                    this.unit.SetEnabledSensors(unit, sensors);

                    if (this.unit.GetEnabledSensors(unit) != eSensors.Input1)
                    {
                        throw new Exception("UCU moet eerst geüpdate worden.");
                    }

                    // Flags are summed with +, and each bit is added at most once, so the sum
                    // equals a bitwise OR: contact 2 plus IR gives Input2 + IrSensor.
                    sensors = 0;

                    if (this.chkContact1.Checked)
                        sensors += (byte)eSensors.Input1;
                    if (this.chkContact2.Checked)
                        sensors += (byte)eSensors.Input2;
                    if (this.chkIrSensor.Checked)
                        sensors += (byte)eSensors.IrSensor;
                    
                    this.unit.SetEnabledSensors(unit, sensors);

                    // Reloading turns the written state into the new Tag baseline, so a second
                    // SetSensors call with no edits writes nothing.
                    SetFields();
                }
                catch (Exception e)
                {
                    MsgBox.Show("Er is een fout opgetreden: " + e.Message);
                    // On failure the user's edits are discarded and the boxes are reset to what
                    // the unit now reports, which may be Input1 alone if the probe write
                    // succeeded.
                    SetFields();
                    return false;
                }
            }

            // Also returns true when nothing changed and nothing was written.
            return true;
        }

        #endregion

        #region iCleanupable Members

        public void Cleanup()
        {
            this.unit = null;
        }

        #endregion
    }
}
