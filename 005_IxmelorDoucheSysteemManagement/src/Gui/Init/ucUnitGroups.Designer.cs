namespace Ixmelor.DoucheSysteem.Management.Gui.Init
{
    partial class ucUnitGroups
    {
        /// <summary> 
        /// Benodigde designervariabele.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Alle gebruikte bronnen opschonen.
        /// </summary>
        /// <param name="disposing">True als beheerde bronnen moeten worden verwijderd; anders false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Onderdelen gemaakt met de Windows Formulierontwerper

        /// <summary> 
        /// Vereiste methode voor Designer-ondersteuning. 
        /// De inhoud van deze methode met de code-editor niet wijzigen.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tsmiNewGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.seperator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiEditGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.seperator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiDeleteGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.flpGroups = new System.Windows.Forms.FlowLayoutPanel();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.Font = new System.Drawing.Font("Verdana", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.lbTitle.Location = new System.Drawing.Point(3, 5);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(115, 29);
            this.lbTitle.TabIndex = 0;
            this.lbTitle.Text = "Groepen";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BackColor = System.Drawing.Color.DarkGray;
            this.label2.Location = new System.Drawing.Point(9, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(375, 1);
            this.label2.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.BackColor = System.Drawing.Color.DarkGray;
            this.label1.Location = new System.Drawing.Point(0, 341);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(422, 1);
            this.label1.TabIndex = 1;
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.White;
            this.menuStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.menuStrip1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewGroup,
            this.seperator1,
            this.tsmiEditGroup,
            this.seperator2,
            this.tsmiDeleteGroup});
            this.menuStrip1.Location = new System.Drawing.Point(0, 340);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(422, 27);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // tsmiNewGroup
            // 
            this.tsmiNewGroup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(99)))), ((int)(((byte)(99)))));
            this.tsmiNewGroup.Name = "tsmiNewGroup";
            this.tsmiNewGroup.Size = new System.Drawing.Size(52, 23);
            this.tsmiNewGroup.Text = "nieuw";
            this.tsmiNewGroup.Click += new System.EventHandler(this.tsmiNewGroup_Click);
            // 
            // seperator1
            // 
            this.seperator1.Name = "seperator1";
            this.seperator1.Size = new System.Drawing.Size(6, 23);
            // 
            // tsmiEditGroup
            // 
            this.tsmiEditGroup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(99)))), ((int)(((byte)(99)))));
            this.tsmiEditGroup.Name = "tsmiEditGroup";
            this.tsmiEditGroup.Size = new System.Drawing.Size(64, 23);
            this.tsmiEditGroup.Text = "wijzigen";
            this.tsmiEditGroup.Click += new System.EventHandler(this.tsmiEditGroup_Click);
            // 
            // seperator2
            // 
            this.seperator2.Name = "seperator2";
            this.seperator2.Size = new System.Drawing.Size(6, 23);
            // 
            // tsmiDeleteGroup
            // 
            this.tsmiDeleteGroup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(99)))), ((int)(((byte)(99)))), ((int)(((byte)(99)))));
            this.tsmiDeleteGroup.Name = "tsmiDeleteGroup";
            this.tsmiDeleteGroup.Size = new System.Drawing.Size(82, 23);
            this.tsmiDeleteGroup.Text = "verwijderen";
            this.tsmiDeleteGroup.Click += new System.EventHandler(this.tsmiDeleteGroup_Click);
            // 
            // flpGroups
            // 
            this.flpGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flpGroups.AutoScroll = true;
            this.flpGroups.BackColor = System.Drawing.Color.Transparent;
            this.flpGroups.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.flpGroups.Location = new System.Drawing.Point(20, 46);
            this.flpGroups.Name = "flpGroups";
            this.flpGroups.Size = new System.Drawing.Size(399, 292);
            this.flpGroups.TabIndex = 3;
            // 
            // ucUnitGroups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flpGroups);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lbTitle);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.Name = "ucUnitGroups";
            this.Size = new System.Drawing.Size(422, 367);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewGroup;
        private System.Windows.Forms.ToolStripMenuItem tsmiEditGroup;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteGroup;
        private System.Windows.Forms.ToolStripSeparator seperator1;
        private System.Windows.Forms.ToolStripSeparator seperator2;
        private System.Windows.Forms.FlowLayoutPanel flpGroups;






    }
}
