/*
 * Shows the units of the given CCU in a list, refilled whole from cpu.GetAllUnits each time. The
 * search button asks the controller for new units and refills the list, marking those it reports,
 * and shows their count. Errors from the search go to ExceptionHandler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Units;

namespace Ixmelor.DoucheSysteem.Management.Gui.Init
{
    /// <summary>
    /// Commissioning: the units the controller knows, and a search for units on the bus that have
    /// no address yet; the controller gives each one found an address and the list shows it.
    /// </summary>
    public class ucUnitSetup : UserControl
    {
        private CCU cpu;

        public ucUnitSetup(CCU cpu)
        {
            InitializeComponent();
            this.cpu = cpu;
            // An empty list means no unit is marked on first display.
            FillList(new List<Unit>());
        }

        /// <summary>
        /// Units just found are marked with a "*".
        /// </summary>
        private void FillList(List<Unit> found)
        {
            lvUnits.BeginUpdate();
            lvUnits.Items.Clear();
            foreach (Unit unit in cpu.GetAllUnits())
            {
                // found.Contains uses Unit's equality, so a unit is marked only when GetAllUnits
                // returns one equal to a found one. The serial number shows as hyphen-separated
                // hex pairs, e.g. bytes 0x0A and 0xFF become "0A-FF".
                lvUnits.Items.Add(new ListViewItem(new string[] {
                    (found.Contains(unit) ? "* " : "") + unit.LanAddress,
                    unit.FriendlyName,
                    LH.GetPhrases(unit.UnitType),
                    unit.GroupName,
                    BitConverter.ToString(unit.SerialNumber) }));
            }
            lvUnits.EndUpdate();
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                List<Unit> found = cpu.FindNewUnits();
                FillList(found);
                laFound.Text = found.Count + " nieuwe unit(s) gevonden.";
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
            }
            // Placed after the catch, so a failed search also restores the normal cursor.
            Cursor = Cursors.Default;
        }

        private void InitializeComponent()
        {
            this.lvUnits = new System.Windows.Forms.ListView();
            this.btnFind = new System.Windows.Forms.Button();
            this.laFound = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lvUnits
            // 
            this.lvUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvUnits.Columns.Add("LAN", 50);
            this.lvUnits.Columns.Add(LH.Get(ePhs.UnitName), 110);
            this.lvUnits.Columns.Add(LH.Get(ePhs.UnitType), 80);
            this.lvUnits.Columns.Add(LH.Get(ePhs.GroupName), 100);
            this.lvUnits.Columns.Add(LH.Get(ePhs.SerialNumber), 100);
            this.lvUnits.FullRowSelect = true;
            this.lvUnits.Location = new System.Drawing.Point(7, 11);
            this.lvUnits.Name = "lvUnits";
            this.lvUnits.Size = new System.Drawing.Size(445, 340);
            this.lvUnits.View = System.Windows.Forms.View.Details;
            // 
            // btnFind
            // 
            this.btnFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnFind.Location = new System.Drawing.Point(7, 358);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(150, 25);
            this.btnFind.Text = "Nieuwe units zoeken";
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // laFound
            // 
            this.laFound.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.laFound.AutoSize = true;
            this.laFound.Location = new System.Drawing.Point(165, 364);
            this.laFound.Name = "laFound";
            // 
            // ucUnitSetup
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lvUnits);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.laFound);
            this.Name = "ucUnitSetup";
            this.Size = new System.Drawing.Size(460, 390);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ListView lvUnits;
        private Button btnFind;
        private Label laFound;
    }
}
