/*
 * Builds a scrolling column of ucUnitSensors rows, one for each unit the controller returns, and
 * on Opslaan asks every row to write its sensors. Cleanup is passed on to each row, so the owner
 * has to call it when the page is left.
 */
using System;
using System.Windows.Forms;

using LANRIVEX;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Units;

namespace Ixmelor.DoucheSysteem.Management.Gui.Init
{
    /// <summary>
    /// One sensor row per unit of the controller; Opslaan writes the rows that changed.
    /// </summary>
    public class ucUnitsSensors : UserControl, iCleanupable
    {
        public ucUnitsSensors(CCU cpu)
        {
            InitializeComponent();
            foreach (Unit unit in cpu.GetAllUnits())
            {
                flpUnits.Controls.Add(new ucUnitSensors(unit));
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The cast in this loop holds because the constructor puts only ucUnitSensors rows
            // into flpUnits; Cleanup relies on the same thing.
            foreach (ucUnitSensors row in flpUnits.Controls)
            {
                row.SetSensors();
            }
        }

        public void Cleanup()
        {
            foreach (ucUnitSensors row in flpUnits.Controls)
            {
                row.Cleanup();
            }
        }

        private void InitializeComponent()
        {
            this.flpUnits = new System.Windows.Forms.FlowLayoutPanel();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // flpUnits
            // 
            this.flpUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.flpUnits.AutoScroll = true;
            this.flpUnits.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpUnits.WrapContents = false;
            this.flpUnits.Location = new System.Drawing.Point(7, 11);
            this.flpUnits.Name = "flpUnits";
            this.flpUnits.Size = new System.Drawing.Size(445, 340);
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
            // ucUnitsSensors
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flpUnits);
            this.Controls.Add(this.btnSave);
            this.Name = "ucUnitsSensors";
            this.Size = new System.Drawing.Size(460, 390);
            this.ResumeLayout(false);
        }

        private FlowLayoutPanel flpUnits;
        private Button btnSave;
    }
}
