/*
 * Shows the groups held by the central control unit in a list box and lets the user add, rename or
 * delete them. Each action calls the unit first and then LoadData rebuilds the list from
 * GetAllGroups, so the list shows the unit's state after each change. Renaming opens frmGroupName
 * filled with the current name, and a double-click on the list takes the same path. The captions
 * come from LH once the designer controls exist.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Management.Properties;
using Ixmelor.DoucheSysteem.Domain.Units;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Common;

namespace Ixmelor.DoucheSysteem.Management.Gui.Init
{
    public class frmManageGroups : Form
    {

        #region Fields (1)

        /// <summary>
        /// All reads and writes of groups go through this unit, and the constructor already uses it
        /// through LoadData.
        /// </summary>
        private CCU cpu;

        #endregion Fields

        #region Construction and cleanup (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="frmManageGroups"/> class.
        /// </summary>
        /// <param name="cpu">The central control unit.</param>
        public frmManageGroups(CCU cpu)
        {
            this.cpu = cpu;

            // This must run first, because the caption assignments and LoadData below use the
            // controls it creates.
            InitializeComponent();

            Text = LH.Get(ePhs.GroupManager);
            tsbNew.Text = LH.Get(ePhs.GroupAddNew);
            tsbChange.Text = LH.Get(ePhs.GroupChangeGroup);
            tsbDelete.Text = LH.Get(ePhs.Delete);
            btnClose.Text = LH.Get(ePhs.Close);

            LoadData();
        }

        #endregion Construction and cleanup

        #region UI Event handlers

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tsbChange_Click(object sender, EventArgs e)
        {
            // With no selection this handler does nothing, so the cast below always has an item to
            // work on.
            if (listBox.SelectedItem != null)
            {
                frmGroupName frm = new frmGroupName(((Group)this.listBox.SelectedItem).Name);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        Cursor = System.Windows.Forms.Cursors.WaitCursor;
                        // DoEvents lets the wait cursor show before the unit call, which may block
                        // the UI thread.
                        Application.DoEvents();
                        cpu.ChangeGroupName((Group)this.listBox.SelectedItem, frm.GroupName);
                        LoadData();
                        Cursor = System.Windows.Forms.Cursors.Default;
                    }
                    catch (Exception exc)
                    {
                        ExceptionHandler.HandleException(exc);
                    }
                }
            }
        }

        private void tsbDelete_Click(object sender, EventArgs e)
        {
            if (listBox.SelectedItem != null)
            {
                try
                {
                    // If RemoveGroup throws, LoadData is skipped, the list keeps its old contents
                    // and the shared handler gets the exception.
                    cpu.RemoveGroup((Group)listBox.SelectedItem);
                    LoadData();
                }
                catch (Exception exc)
                {
                    ExceptionHandler.HandleException(exc);
                }
            }
        }

        private void tsbNew_Click(object sender, EventArgs e)
        {
            // An empty string opens the name dialog blank, so the new group's name comes only from
            // the user.
            frmGroupName frm = new frmGroupName("");
            if (frm.ShowDialog() == DialogResult.OK)
            {
                cpu.AddGroup(frm.GroupName);
                LoadData();
            }
        }

        private void listBox_DoubleClick(object sender, EventArgs e)
        {
            // The rename handler ignores sender and args, so passing null for both is enough here.
            tsbChange_Click(null, null);
        }

        #endregion UI event handlers

        #region Private methods (1)

        /// <summary>
        /// Loads the data.
        /// </summary>
        private void LoadData()
        {
            // DisplayMember is set before the data is bound, so each Group shows by its Name
            // property and not by ToString.
            listBox.DisplayMember = "Name";
            listBox.DataSource = cpu.GetAllGroups();
        }

        #endregion Private methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmManageGroups));
            this.listBox = new System.Windows.Forms.ListBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsbChange = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.Button();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBox
            // 
            this.listBox.FormattingEnabled = true;
            this.listBox.Location = new System.Drawing.Point(12, 39);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(345, 212);
            this.listBox.TabIndex = 0;
            this.listBox.DoubleClick += new System.EventHandler(this.listBox_DoubleClick);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbChange,
            this.toolStripSeparator1,
            this.tsbDelete});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(369, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbNew
            // 
            this.tsbNew.Image = ((System.Drawing.Image)(resources.GetObject("tsbNew.Image")));
            this.tsbNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Size = new System.Drawing.Size(160, 22);
            this.tsbNew.Text = "Nieuwe groep toevoegen";
            this.tsbNew.Click += new System.EventHandler(this.tsbNew_Click);
            // 
            // tsbChange
            // 
            this.tsbChange.Image = ((System.Drawing.Image)(resources.GetObject("tsbChange.Image")));
            this.tsbChange.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbChange.Name = "tsbChange";
            this.tsbChange.Size = new System.Drawing.Size(72, 22);
            this.tsbChange.Text = "Wijzigen";
            this.tsbChange.Click += new System.EventHandler(this.tsbChange_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbDelete
            // 
            this.tsbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbDelete.Image")));
            this.tsbDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Size = new System.Drawing.Size(89, 22);
            this.tsbDelete.Text = "Verwijderen";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(275, 262);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(82, 24);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Afsluiten";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // frmManageGroups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(369, 298);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.listBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmManageGroups";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Beheer groepen";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        /// <summary>
        /// The list holds Group objects bound from the unit, which is why the handlers cast
        /// SelectedItem to Group.
        /// </summary>
        private System.Windows.Forms.ListBox listBox;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbNew;
        private System.Windows.Forms.ToolStripButton tsbChange;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.Button btnClose;
    }
}
