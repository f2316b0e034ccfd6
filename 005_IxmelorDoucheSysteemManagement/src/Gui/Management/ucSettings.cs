/*
 * Shows the controller's disinfection and network settings in two property grids and writes them
 * back through the controller when Opslaan is clicked. The constructor fills the grids from a copy
 * of the running configuration, made by a round trip through its XML. The save handler fetches the
 * running configuration again, puts the two grid objects into it and passes it to
 * SetConfiguration. Any exception during the save goes to ExceptionHandler.
 */
using System;
using System.Windows.Forms;

using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Domain;

namespace Ixmelor.DoucheSysteem.Management.Gui.Management
{
    /// <summary>
    /// The controller's own settings, which its running configuration keeps beside the units':
    /// the thermal disinfection and the network. Opslaan applies them through the controller.
    /// </summary>
    public class ucSettings : UserControl
    {
        private CCU cpu;

        public ucSettings(CCU cpu)
        {
            InitializeComponent();
            this.cpu = cpu;
            // A copy: the grids change nothing until Opslaan.
            Configuration config = Configuration.GetConfigFromXml(cpu.GetRunningConfig().GetConfigXml());
            // A configuration with no disinfection part gets a new DisinfectionCfg here, so
            // Opslaan then adds one to the running configuration.
            pgDisinfection.SelectedObject = config.DisinfectionConfig ?? new DisinfectionCfg();
            pgNetwork.SelectedObject = config.Network;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The units' settings as they are now, so that only these two parts change.
                Configuration config = cpu.GetRunningConfig();
                config.DisinfectionConfig = (DisinfectionCfg)pgDisinfection.SelectedObject;
                config.Network = (Network)pgNetwork.SelectedObject;
                cpu.SetConfiguration(config);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
        }

        private void InitializeComponent()
        {
            this.laDisinfection = new System.Windows.Forms.Label();
            this.pgDisinfection = new System.Windows.Forms.PropertyGrid();
            this.laNetwork = new System.Windows.Forms.Label();
            this.pgNetwork = new System.Windows.Forms.PropertyGrid();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // laDisinfection
            // 
            this.laDisinfection.AutoSize = true;
            this.laDisinfection.Location = new System.Drawing.Point(7, 8);
            this.laDisinfection.Name = "laDisinfection";
            this.laDisinfection.Text = LH.Get(ePhs.Disinfection);
            // 
            // pgDisinfection
            // 
            this.pgDisinfection.HelpVisible = false;
            this.pgDisinfection.ToolbarVisible = false;
            this.pgDisinfection.Location = new System.Drawing.Point(7, 26);
            this.pgDisinfection.Name = "pgDisinfection";
            this.pgDisinfection.Size = new System.Drawing.Size(445, 180);
            // 
            // laNetwork
            // 
            this.laNetwork.AutoSize = true;
            this.laNetwork.Location = new System.Drawing.Point(7, 212);
            this.laNetwork.Name = "laNetwork";
            this.laNetwork.Text = "Netwerk";
            // 
            // pgNetwork
            // 
            this.pgNetwork.HelpVisible = false;
            this.pgNetwork.ToolbarVisible = false;
            this.pgNetwork.Location = new System.Drawing.Point(7, 230);
            this.pgNetwork.Name = "pgNetwork";
            this.pgNetwork.Size = new System.Drawing.Size(445, 120);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(7, 358);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 25);
            this.btnSave.Text = LH.Get(ePhs.Save);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // ucSettings
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.laDisinfection);
            this.Controls.Add(this.pgDisinfection);
            this.Controls.Add(this.laNetwork);
            this.Controls.Add(this.pgNetwork);
            this.Controls.Add(this.btnSave);
            this.Name = "ucSettings";
            this.Size = new System.Drawing.Size(460, 390);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label laDisinfection;
        private PropertyGrid pgDisinfection;
        private Label laNetwork;
        private PropertyGrid pgNetwork;
        private Button btnSave;
    }
}
