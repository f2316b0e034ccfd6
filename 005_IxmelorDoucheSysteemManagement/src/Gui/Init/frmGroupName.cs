/*
 * OK and Cancel close through their DialogResult without any check, so after OK GroupName is the
 * trimmed text and may be empty.
 */
using System.Windows.Forms;

namespace Ixmelor.DoucheSysteem.Management.Gui.Init
{
    /// <summary>
    /// Asks a group's name: the given one to rename a group, "" for a new group. A unit holds at
    /// most 12 characters of it.
    /// </summary>
    public class frmGroupName : Form
    {
        public frmGroupName(string groupName)
        {
            InitializeComponent();
            tbName.Text = groupName;
        }

        public string GroupName
        {
            get { return tbName.Text.Trim(); }
        }

        private void InitializeComponent()
        {
            this.tbName = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(12, 12);
            this.tbName.MaxLength = 12;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(200, 20);
            this.tbName.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(56, 44);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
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
            // frmGroupName
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 79);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGroupName";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Groepsnaam";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TextBox tbName;
        private Button btnOk;
        private Button btnCancel;
    }
}
