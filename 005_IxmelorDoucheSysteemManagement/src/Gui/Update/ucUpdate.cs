/*
 * Provides a developer-only page that sends firmware files to the units and lists each unit's
 * firmware version. The constructor checks the user level, builds three grid columns bound by
 * property name, and fills the grid with one UCUFirmwareInfo per unit from the CCU. The two browse
 * buttons put file paths into the text boxes. Start reads each non-empty path and sends it as
 * generation 1 or 2 firmware through the CommunicationManager. The sends run one after the other
 * on the UI thread.
 */
using System;
using System.IO;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

using LANRIVEX;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Units;
using Ixmelor.DoucheSysteem.Communication;


namespace Ixmelor.DoucheSysteem.Management.Gui.Update
{
    public class ucUpdate : UserControl, iCleanupable
    {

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
            this.label19 = new System.Windows.Forms.Label();
            this.tbFirmwareMayorVersion1 = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.btnSendNewHexFile = new System.Windows.Forms.Button();
            this.btnSetFirmwareMayorVersion1 = new System.Windows.Forms.Button();
            this.btnSetFirmwareMayorVersion2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbFirmwareMayorVersion2 = new System.Windows.Forms.TextBox();
            this.grid = new System.Windows.Forms.DataGridView();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(99)))), ((int)(((byte)(99)))));
            this.label19.Location = new System.Drawing.Point(8, 54);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(104, 13);
            this.label19.TabIndex = 6;
            this.label19.Text = "bestand generatie 1:";
            // 
            // tbFirmwareMayorVersion1
            // 
            this.tbFirmwareMayorVersion1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(99)))), ((int)(((byte)(99)))));
            this.tbFirmwareMayorVersion1.Location = new System.Drawing.Point(127, 51);
            this.tbFirmwareMayorVersion1.Name = "tbFirmwareMayorVersion1";
            this.tbFirmwareMayorVersion1.Size = new System.Drawing.Size(293, 20);
            this.tbFirmwareMayorVersion1.TabIndex = 7;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new System.Drawing.Font("Verdana", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.label18.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.label18.Location = new System.Drawing.Point(0, 6);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(291, 29);
            this.label18.TabIndex = 5;
            this.label18.Text = "Update firmware UCU\'s";
            // 
            // btnSendNewHexFile
            // 
            this.btnSendNewHexFile.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(135)))), ((int)(((byte)(137)))));
            this.btnSendNewHexFile.FlatAppearance.BorderSize = 0;
            this.btnSendNewHexFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSendNewHexFile.ForeColor = System.Drawing.Color.White;
            this.btnSendNewHexFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSendNewHexFile.Location = new System.Drawing.Point(338, 108);
            this.btnSendNewHexFile.Name = "btnSendNewHexFile";
            this.btnSendNewHexFile.Size = new System.Drawing.Size(82, 23);
            this.btnSendNewHexFile.TabIndex = 11;
            this.btnSendNewHexFile.Text = "Start";
            this.btnSendNewHexFile.UseVisualStyleBackColor = false;
            this.btnSendNewHexFile.Click += new System.EventHandler(this.btnSendNewFirmware_Click);
            // 
            // btnSetFirmwareMayorVersion1
            // 
            this.btnSetFirmwareMayorVersion1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(135)))), ((int)(((byte)(137)))));
            this.btnSetFirmwareMayorVersion1.FlatAppearance.BorderSize = 0;
            this.btnSetFirmwareMayorVersion1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetFirmwareMayorVersion1.ForeColor = System.Drawing.Color.White;
            this.btnSetFirmwareMayorVersion1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSetFirmwareMayorVersion1.Location = new System.Drawing.Point(397, 51);
            this.btnSetFirmwareMayorVersion1.Name = "btnSetFirmwareMayorVersion1";
            this.btnSetFirmwareMayorVersion1.Size = new System.Drawing.Size(23, 20);
            this.btnSetFirmwareMayorVersion1.TabIndex = 11;
            this.btnSetFirmwareMayorVersion1.Text = "...";
            this.btnSetFirmwareMayorVersion1.UseVisualStyleBackColor = false;
            this.btnSetFirmwareMayorVersion1.Click += new System.EventHandler(this.btnSetFirmwareMayorVersion1_Click);
            // 
            // btnSetFirmwareMayorVersion2
            // 
            this.btnSetFirmwareMayorVersion2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(135)))), ((int)(((byte)(137)))));
            this.btnSetFirmwareMayorVersion2.FlatAppearance.BorderSize = 0;
            this.btnSetFirmwareMayorVersion2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetFirmwareMayorVersion2.ForeColor = System.Drawing.Color.White;
            this.btnSetFirmwareMayorVersion2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSetFirmwareMayorVersion2.Location = new System.Drawing.Point(397, 77);
            this.btnSetFirmwareMayorVersion2.Name = "btnSetFirmwareMayorVersion2";
            this.btnSetFirmwareMayorVersion2.Size = new System.Drawing.Size(23, 20);
            this.btnSetFirmwareMayorVersion2.TabIndex = 14;
            this.btnSetFirmwareMayorVersion2.Text = "...";
            this.btnSetFirmwareMayorVersion2.UseVisualStyleBackColor = false;
            this.btnSetFirmwareMayorVersion2.Click += new System.EventHandler(this.btnSetFirmwareMayorVersion2_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(99)))), ((int)(((byte)(99)))));
            this.label1.Location = new System.Drawing.Point(8, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(104, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "bestand generatie 2:";
            // 
            // tbFirmwareMayorVersion2
            // 
            this.tbFirmwareMayorVersion2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(99)))), ((int)(((byte)(99)))));
            this.tbFirmwareMayorVersion2.Location = new System.Drawing.Point(127, 77);
            this.tbFirmwareMayorVersion2.Name = "tbFirmwareMayorVersion2";
            this.tbFirmwareMayorVersion2.Size = new System.Drawing.Size(293, 20);
            this.tbFirmwareMayorVersion2.TabIndex = 13;
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeColumns = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.grid.Location = new System.Drawing.Point(11, 157);
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(409, 201);
            this.grid.TabIndex = 15;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(99)))), ((int)(((byte)(99)))));
            this.label2.Location = new System.Drawing.Point(8, 141);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "Overzicht UCU\'s:";
            // 
            // ucUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.btnSetFirmwareMayorVersion2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbFirmwareMayorVersion2);
            this.Controls.Add(this.btnSetFirmwareMayorVersion1);
            this.Controls.Add(this.btnSendNewHexFile);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.tbFirmwareMayorVersion1);
            this.Controls.Add(this.label18);
            this.DoubleBuffered = true;
            this.Name = "ucUpdate";
            this.Size = new System.Drawing.Size(426, 376);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #region variabelen

        private Button btnSendNewHexFile;
        private Label label19;
        private TextBox tbFirmwareMayorVersion1;
        private Label label18;
        private Button btnSetFirmwareMayorVersion1;
        private Button btnSetFirmwareMayorVersion2;
        private Label label1;
        private TextBox tbFirmwareMayorVersion2;
        private DataGridView grid;
        private Label label2;

        private CommunicationManager communicationManager;

        #endregion
        
        public ucUpdate(CommunicationManager communicationManager, CCU ccu)
        {
            // The check throws before InitializeComponent, so for any other user level no controls
            // are built and the caller receives the exception.
            if ((eUserLevels)MainForm.Instance.UserCredentials.UserLevel != eUserLevels.Developer)
                throw new Exception("Security exception.");

            this.communicationManager = communicationManager;
            InitializeComponent();

            // With AutoGenerateColumns off, only these three columns appear, each bound through
            // DataPropertyName to the property of the same name.
            grid.AutoGenerateColumns = false;
            grid.Columns.Add("Name", "Naam");
            grid.Columns[0].DataPropertyName = "Name";
            grid.Columns.Add("Group", "Groep");
            grid.Columns[1].DataPropertyName = "Group";
            grid.Columns.Add("FirmwareVersion", "Firmware versie");
            grid.Columns[2].DataPropertyName = "FirmwareVersion";
            grid.Columns[2].Width = 140;
            System.Collections.Generic.List<UCUFirmwareInfoCollection.UCUFirmwareInfo> units = new System.Collections.Generic.List<UCUFirmwareInfoCollection.UCUFirmwareInfo>();
            UCUFirmwareInfoCollection.UCUFirmwareInfo fwIfo;
            foreach (var u in ccu.GetAllUnits())
            {
                fwIfo = new UCUFirmwareInfoCollection.UCUFirmwareInfo();
                // A failure on one unit still adds its row: fields assigned before the failing
                // call keep their values, and later ones stay at their defaults.
                try
                {
                    fwIfo.Group = u.GroupName;
                    fwIfo.LanAddress = u.LanAddress;
                    fwIfo.Name = u.Name;
                    fwIfo.SerialNumber = u.SerialNumber;
                    fwIfo.FirmwareVersion = u.GetFirmwareVersion();
                }
                catch (Exception)
                {
                }
                units.Add(fwIfo);
            }
            // Nothing here rebinds the list, so the versions shown are the ones read when the
            // control was constructed.
            grid.DataSource = units;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000; // Turn on WS_EX_COMPOSITED
                return cp;
            }
        }

        #region event handlers

        private void btnSendNewFirmware_Click(object sender, EventArgs e)
        {
            try
            {
                // This passes when at least one path exists. If box 1 is valid and box 2 holds a
                // misspelled path, generation 1 is sent first, then reading box 2 throws and the
                // error is shown below.
                if (!System.IO.File.Exists(this.tbFirmwareMayorVersion1.Text) && !System.IO.File.Exists(this.tbFirmwareMayorVersion2.Text))
                {
                    MessageBox.Show("Selecteer een geldig bestand.");
                    return;
                }

                if (this.tbFirmwareMayorVersion1.Text.Length > 0)
                {
                    // The whole file is read into memory and passed with generation number 1.
                    byte[] hexKey = File.ReadAllBytes(this.tbFirmwareMayorVersion1.Text);
                    this.Cursor = Cursors.WaitCursor;
                    // DoEvents lets the wait cursor appear before the send blocks the UI thread.
                    Application.DoEvents();
                    communicationManager.SendNewFirmwareToUnit(new UcuFirmware(
                        hexKey, 1), 0);

                    MessageBox.Show("Updaten generatie 1 voltooid.");
                }

                if (this.tbFirmwareMayorVersion2.Text.Length > 0)
                {
                    // Same steps as generation 1, using the second path and generation number 2.
                    byte[] hexKey = File.ReadAllBytes(this.tbFirmwareMayorVersion2.Text);

                    this.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    communicationManager.SendNewFirmwareToUnit(new UcuFirmware(
                        hexKey, 2), 0);

                    MessageBox.Show("Updaten generatie 2 voltooid.");
                }

            }
            catch (Exception ex)
            {

                MessageBox.Show("Er is een fout opgetreden: " + ex.Message);
            }
            finally
            {
                // The cursor is restored whether the sends finish, fail or return early.
                this.Cursor = Cursors.Default;
            }

        }


        private void btnSetFirmwareMayorVersion1_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The dialog only accepts an existing file, starts at the current path and filters on
            // .mck, while generation 2 uses .mck2.
            openFileDialog.CheckFileExists = true;
            openFileDialog.FileName = this.tbFirmwareMayorVersion1.Text;
            openFileDialog.Filter = "M-Check update bestanden (*.mck)|*.mck";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.tbFirmwareMayorVersion1.Text = openFileDialog.FileName;
            }

        }

        private void btnSetFirmwareMayorVersion2_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.FileName = this.tbFirmwareMayorVersion2.Text;
            // The .mck2 filter keeps generation 2 files apart from the .mck files picked for
            // generation 1.
            openFileDialog.Filter = "M-Check update bestanden generatie 2(*.mck2)|*.mck2";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.tbFirmwareMayorVersion2.Text = openFileDialog.FileName;
            }

        }

        #endregion

        #region iCleanupable Members

        public void Cleanup()
        {
            // Only these two click handlers are detached here.
            this.btnSetFirmwareMayorVersion1.Click -= new EventHandler(this.btnSetFirmwareMayorVersion1_Click);
            this.btnSendNewHexFile.Click -= new EventHandler(this.btnSendNewFirmware_Click);
        }

        #endregion
    }
}
