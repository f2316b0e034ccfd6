/*
 * Dialog that holds one ucUnitSensors row for a unit above the OK and Annuleren buttons. OK closes
 * it with DialogResult.OK only when the row's SetSensors returns true; otherwise the dialog stays
 * open. Annuleren and Escape close it with Cancel.
 */
using System;
using System.Windows.Forms;

using Ixmelor.DoucheSysteem.Domain.Units;
using Ixmelor.DoucheSysteem.Management.Gui.Init;

namespace Ixmelor.DoucheSysteem.Management.Gui.Service
{
    /// <summary>
    /// The unit's enabled inputs, in the sensor row of the sensors page; OK writes them and
    /// closes unless the row reported an error.
    /// </summary>
    public class frmEnableInput : Form
    {
        public frmEnableInput(Unit unit)
        {
            InitializeComponent();
            row = new ucUnitSensors(unit);
            row.Location = new System.Drawing.Point(12, 12);
            Controls.Add(row);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Enter also lands here, because btnOk is the AcceptButton.
            if (row.SetSensors())
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void InitializeComponent()
        {
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(215, 44);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(296, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Annuleren";
            // 
            // frmEnableInput
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(383, 79);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmEnableInput";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Ingangen";
            this.ResumeLayout(false);
        }

        private ucUnitSensors row;
        private Button btnOk;
        private Button btnCancel;
    }
}
