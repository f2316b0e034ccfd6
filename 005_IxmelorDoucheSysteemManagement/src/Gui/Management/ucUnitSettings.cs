/*
 * Lists one ucUnitSetting row for the clicked service-page unit for each property that
 * General.GetPropertyTypesList returns for its unit type and the logged-in user's level. The rows
 * sit under a title made of the localized type name and the unit's friendly name. Opslaan calls
 * Save on every row in panel order.
 */
using System;
using System.Windows.Forms;

using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Domain.Units;
using Ixmelor.DoucheSysteem.Management.Gui.Init.Management;

namespace Ixmelor.DoucheSysteem.Management.Gui.Management
{
    /// <summary>
    /// One setting row per property of the unit's type that the user's level may see; Opslaan
    /// saves every row (a row with bad input turns red and leaves the unit unchanged).
    /// </summary>
    public class ucUnitSettings : UserControl
    {
        public ucUnitSettings(Ixmelor.DoucheSysteem.Management.Gui.Service.ucUnit unit)
        {
            InitializeComponent();
            Unit u = unit.Unit;
            lbUnit.Text = LH.GetPhrases(u.UnitType) + " " + u.FriendlyName + ":";
            // The user level is read once, while the page is built, so the set of rows does not
            // change if another user logs in while the page is open.
            foreach (General.Item<UnitCfg.eProperties> property in General.GetPropertyTypesList(u.UnitType, true, MainForm.Instance.UserCredentials.UserLevel))
            {
                flpSettings.Controls.Add(new ucUnitSetting(property, u));
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            foreach (ucUnitSetting row in flpSettings.Controls)
            {
                row.Save();
            }
        }

        private void InitializeComponent()
        {
            this.lbUnit = new System.Windows.Forms.Label();
            this.flpSettings = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSave = new System.Windows.Forms.Button();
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
            // flpSettings
            // 
            this.flpSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flpSettings.AutoScroll = true;
            this.flpSettings.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpSettings.WrapContents = false;
            this.flpSettings.Location = new System.Drawing.Point(7, 51);
            this.flpSettings.Name = "flpSettings";
            this.flpSettings.Size = new System.Drawing.Size(445, 300);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSave.Location = new System.Drawing.Point(7, 358);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 25);
            this.btnSave.Text = LH.Get(ePhs.Save);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // ucUnitSettings
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lbUnit);
            this.Controls.Add(this.flpSettings);
            this.Controls.Add(this.btnSave);
            this.Name = "ucUnitSettings";
            this.Size = new System.Drawing.Size(460, 390);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label lbUnit;
        private FlowLayoutPanel flpSettings;
        private Button btnSave;
    }
}
