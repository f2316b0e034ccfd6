namespace Ixmelor.DoucheSysteem.Management.Gui.Service
{
    partial class ucUnit
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label laTitle;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem tsmiStartRunningUnit;
        private System.Windows.Forms.ToolStripMenuItem tsmiStopRunningUnit;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiStartSplash;
        private System.Windows.Forms.ToolStripMenuItem tsmiStopSplash;
        private System.Windows.Forms.Label tbTemp;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem tsmiStartSplashWithPulse;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetTempOffset;
        private System.Windows.Forms.ToolStripSeparator tsmiSeperator;
        private System.Windows.Forms.ToolStripMenuItem tsmiEnableInput;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.laTitle = new System.Windows.Forms.Label();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiStartRunningUnit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiStopRunningUnit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiStartSplash = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiStopSplash = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiStartSplashWithPulse = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSeperator = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSetTempOffset = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEnableInput = new System.Windows.Forms.ToolStripMenuItem();
            this.tbTemp = new System.Windows.Forms.Label();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // laTitle
            // 
            this.laTitle.AutoSize = true;
            this.laTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.laTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(131)))), ((int)(((byte)(133)))), ((int)(((byte)(138)))));
            this.laTitle.Location = new System.Drawing.Point(-1, 1);
            this.laTitle.Name = "laTitle";
            this.laTitle.Size = new System.Drawing.Size(25, 13);
            this.laTitle.TabIndex = 0;
            this.laTitle.Text = "Titel";
            this.laTitle.MouseLeave += new System.EventHandler(this.tbTemp_MouseLeave);
            this.laTitle.Click += new System.EventHandler(this.laTitle_Click);
            this.laTitle.MouseEnter += new System.EventHandler(this.tbTemp_MouseEnter);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiStartRunningUnit,
            this.tsmiStopRunningUnit,
            this.toolStripMenuItem1,
            this.tsmiStartSplash,
            this.tsmiStopSplash,
            this.toolStripMenuItem2,
            this.tsmiStartSplashWithPulse,
            this.tsmiSeperator,
            this.tsmiSetTempOffset,
            this.tsmiEnableInput});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(240, 176);
            // 
            // tsmiStartRunningUnit
            // 
            this.tsmiStartRunningUnit.Name = "tsmiStartRunningUnit";
            this.tsmiStartRunningUnit.Size = new System.Drawing.Size(239, 22);
            this.tsmiStartRunningUnit.Text = "Start running unit";
            this.tsmiStartRunningUnit.Click += new System.EventHandler(this.tsmiStartRunningUnit_Click);
            // 
            // tsmiStopRunningUnit
            // 
            this.tsmiStopRunningUnit.Name = "tsmiStopRunningUnit";
            this.tsmiStopRunningUnit.Size = new System.Drawing.Size(239, 22);
            this.tsmiStopRunningUnit.Text = "Stop running unit";
            this.tsmiStopRunningUnit.Click += new System.EventHandler(this.tsmiStopRunningUnit_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(236, 6);
            // 
            // tsmiStartSplash
            // 
            this.tsmiStartSplash.Name = "tsmiStartSplash";
            this.tsmiStartSplash.Size = new System.Drawing.Size(239, 22);
            this.tsmiStartSplash.Text = "Start spoelen";
            this.tsmiStartSplash.Click += new System.EventHandler(this.tsmiStartShower_Click);
            // 
            // tsmiStopSplash
            // 
            this.tsmiStopSplash.Name = "tsmiStopSplash";
            this.tsmiStopSplash.Size = new System.Drawing.Size(239, 22);
            this.tsmiStopSplash.Text = "Stop spoelen";
            this.tsmiStopSplash.Click += new System.EventHandler(this.tsmiStopShower_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(236, 6);
            // 
            // tsmiStartSplashWithPulse
            // 
            this.tsmiStartSplashWithPulse.Name = "tsmiStartSplashWithPulse";
            this.tsmiStartSplashWithPulse.Size = new System.Drawing.Size(239, 22);
            this.tsmiStartSplashWithPulse.Text = "Start spoelen pulserend";
            this.tsmiStartSplashWithPulse.Click += new System.EventHandler(this.tsmiStartDoucheWithPulse_Click);
            // 
            // tsmiSeperator
            // 
            this.tsmiSeperator.Name = "tsmiSeperator";
            this.tsmiSeperator.Size = new System.Drawing.Size(236, 6);
            // 
            // tsmiSetTempOffset
            // 
            this.tsmiSetTempOffset.Name = "tsmiSetTempOffset";
            this.tsmiSetTempOffset.Size = new System.Drawing.Size(239, 22);
            this.tsmiSetTempOffset.Text = "Temperatuursensor calibreren";
            this.tsmiSetTempOffset.Click += new System.EventHandler(this.tsmiSetTempOffset_Click);
            // 
            // tsmiEnableInput
            // 
            this.tsmiEnableInput.Name = "tsmiEnableInput";
            this.tsmiEnableInput.Size = new System.Drawing.Size(239, 22);
            this.tsmiEnableInput.Text = "Sensoren activeren/deactiveren";
            this.tsmiEnableInput.Click += new System.EventHandler(this.tsmiEnableInput_Click);
            // 
            // tbTemp
            // 
            this.tbTemp.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tbTemp.BackColor = System.Drawing.Color.Transparent;
            this.tbTemp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tbTemp.Font = new System.Drawing.Font("Segoe UI Semibold", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbTemp.ForeColor = System.Drawing.Color.White;
            this.tbTemp.ImageKey = "(none)";
            this.tbTemp.Location = new System.Drawing.Point(0, 13);
            this.tbTemp.Name = "tbTemp";
            this.tbTemp.Size = new System.Drawing.Size(69, 69);
            this.tbTemp.TabIndex = 1;
            this.tbTemp.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.tbTemp.MouseLeave += new System.EventHandler(this.tbTemp_MouseLeave);
            this.tbTemp.Click += new System.EventHandler(this.tbTemp_Click);
            this.tbTemp.MouseEnter += new System.EventHandler(this.tbTemp_MouseEnter);
            // 
            // ucUnit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Controls.Add(this.tbTemp);
            this.Controls.Add(this.laTitle);
            this.DoubleBuffered = true;
            this.Name = "ucUnit";
            this.Size = new System.Drawing.Size(70, 83);
            this.MouseLeave += new System.EventHandler(this.tbTemp_MouseLeave);
            this.Click += new System.EventHandler(this.ucUnit_Click);
            this.MouseEnter += new System.EventHandler(this.tbTemp_MouseEnter);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
