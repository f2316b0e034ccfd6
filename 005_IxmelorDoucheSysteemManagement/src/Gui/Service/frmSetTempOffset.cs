/*
 * Dialog that reads a unit's temperature offset into a numeric field when it opens and writes the
 * entered value back on OK. Failures in both the read and the write go to ExceptionHandler. A
 * failed write leaves the dialog open, because DialogResult is set only after SetTemperatureOffset
 * returns.
 */
using System;
using System.Windows.Forms;

using Ixmelor.DoucheSysteem.Domain.Units;

namespace Ixmelor.DoucheSysteem.Management.Gui.Service
{
    /// <summary>
    /// Calibration: shows the unit's temperature offset and sets the one entered (-99 to 99
    /// degrees, in tenths).
    /// </summary>
    public class frmSetTempOffset : Form
    {
        private Unit unit;

        public frmSetTempOffset(Unit unit)
        {
            InitializeComponent();
            this.unit = unit;
            Text = unit.FriendlyName + ": temperatuur offset";
            try
            {
                // Setting Value throws for a number outside -99 to 99, and that lands in the catch
                // too; the field then stays at 0, which OK would write.
                nudOffset.Value = unit.GetTemperatureOffset();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                unit.SetTemperatureOffset(nudOffset.Value);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        private void InitializeComponent()
        {
            this.nudOffset = new System.Windows.Forms.NumericUpDown();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // nudOffset
            // 
            this.nudOffset.DecimalPlaces = 1;
            this.nudOffset.Increment = 0.1M;
            this.nudOffset.Location = new System.Drawing.Point(12, 12);
            this.nudOffset.Maximum = 99M;
            this.nudOffset.Minimum = -99M;
            this.nudOffset.Name = "nudOffset";
            this.nudOffset.Size = new System.Drawing.Size(200, 20);
            this.nudOffset.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(56, 44);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(137, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Annuleren";
            // 
            // frmSetTempOffset
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 79);
            this.Controls.Add(this.nudOffset);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetTempOffset";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.nudOffset)).EndInit();
            this.ResumeLayout(false);
        }

        private NumericUpDown nudOffset;
        private Button btnOk;
        private Button btnCancel;
    }
}
