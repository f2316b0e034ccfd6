/*
 * A small focusable label that shows one chosen item's display name followed by a semicolon, owned
 * by a tbMultipleSelectionBox. Focus highlights the label. Delete, Backspace or the context menu's
 * delete entry asks the owning box to remove this control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LANRIVEX.Components
{
    public class ucSelectedItem : UserControl
    {
        private System.Windows.Forms.Label laTitle;
        private System.Windows.Forms.ContextMenuStrip csMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiDelete;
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
        /// Vereiste methode voor ontwerpondersteuning - wijzig de inhoud 
        /// van deze methode niet met de code-editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.laTitle = new System.Windows.Forms.Label();
            this.csMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.csMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // laTitle
            // 
            this.laTitle.AutoSize = true;
            this.laTitle.BackColor = System.Drawing.Color.Transparent;
            this.laTitle.ContextMenuStrip = this.csMenu;
            this.laTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.laTitle.Location = new System.Drawing.Point(0, 1);
            this.laTitle.Name = "laTitle";
            this.laTitle.Size = new System.Drawing.Size(27, 13);
            this.laTitle.TabIndex = 3;
            this.laTitle.Text = "Titel";
            this.laTitle.Click += new System.EventHandler(this.ucSelectedItem_Click);
            // 
            // csMenu
            // 
            this.csMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDelete});
            this.csMenu.Name = "csMenu";
            this.csMenu.Size = new System.Drawing.Size(137, 26);
            // 
            // tsmiDelete
            // 
            this.tsmiDelete.Name = "tsmiDelete";
            this.tsmiDelete.Size = new System.Drawing.Size(152, 22);
            this.tsmiDelete.Text = "Verwijderen";
            this.tsmiDelete.Click += new System.EventHandler(this.tsmiDelete_Click);
            // 
            // ucSelectedItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.laTitle);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ucSelectedItem";
            this.Size = new System.Drawing.Size(30, 16);
            this.Click += new System.EventHandler(this.ucSelectedItem_Click);
            this.Leave += new System.EventHandler(this.ucSelectedItem_Leave);
            this.Enter += new System.EventHandler(this.ucSelectedItem_Enter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ucSelectedItem_KeyDown);
            this.csMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public iSelectableObject Item { get; private set; } 
        public tbMultipleSelectionBox BoxParent { get; private set; }
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// InitializeComponent must run before Refresh, which writes the label. The item must not
        /// be null, because Refresh reads its DisplayName.
        /// </summary>
        public ucSelectedItem(iSelectableObject item, tbMultipleSelectionBox boxParent)
        {
            InitializeComponent();
            Item = item;
            BoxParent = boxParent;
            Refresh();
        }

        /// <summary>
        /// Rebuilds the label text from Item each time, so call it after the item's DisplayName
        /// changes.
        /// </summary>
        public override void Refresh()
        {
            laTitle.Text = Item.DisplayName + ";";
            base.Refresh();
        }

        /// <summary>
        /// Undoes the Enter highlight and gives the label the control's own back colour.
        /// </summary>
        private void ucSelectedItem_Leave(object sender, EventArgs e)
        {
            laTitle.ForeColor = Color.Black;
            laTitle.BackColor = BackColor;
        }

        private void ucSelectedItem_Enter(object sender, EventArgs e)
        {
            laTitle.ForeColor = Color.White;
            laTitle.BackColor = SystemColors.Highlight;
        }

        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            BoxParent.Remove(this);
        }

        /// <summary>
        /// Also wired to the label's Click, so clicking the text focuses the control and lets the
        /// key handler receive Delete.
        /// </summary>
        private void ucSelectedItem_Click(object sender, EventArgs e)
        {
            this.Focus();
        }

        private void ucSelectedItem_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                BoxParent.Remove(this);
            }
        }
    }
}
