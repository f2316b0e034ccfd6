/*
 * Janus UICheckBox that applies the application-wide GeneralSettings.Style every time its
 * visibility changes. It pins UseVisualStyleBackColor and FlatStyle to fixed values by hiding the
 * inherited properties.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using Janus.Windows.CalendarCombo;
using Janus.Windows.GridEX.EditControls;
using System.Drawing;
using Janus.Windows.UI;

namespace LANRIVEX.Components
{
    /// <summary>
    /// The toolbox shows the standard WinForms CheckBox bitmap for this control.
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.CheckBox))]
    public class BCheckBox : Janus.Windows.EditControls.UICheckBox
    {
        private System.ComponentModel.IContainer components = null;

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BCheckBox
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Size = new System.Drawing.Size(150, 16);
            this.VisibleChanged += new System.EventHandler(this.BCheckBox_VisibleChanged);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Because this hides the base member with new, the getter always gives true and the setter
        /// discards its value. This holds only when the property is reached through a BCheckBox
        /// reference.
        /// </summary>
        new public bool UseVisualStyleBackColor
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// The getter always reports FlatStyle.Flat and assignments are ignored, again only through
        /// a BCheckBox reference.
        /// </summary>
        new public FlatStyle FlatStyle
        {
            get
            {
                return FlatStyle.Flat;
            }
            set
            {
            }
        }

        #region constructor

        public BCheckBox()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// This runs both when the control is shown and when it is hidden. A change to
        /// GeneralSettings.Style therefore takes effect at the next visibility change. Standard
        /// keeps the Control back colour set during initialisation, while the other styles make the
        /// background transparent. A style not listed here leaves the current appearance unchanged.
        /// </summary>
        private void BCheckBox_VisibleChanged(object sender, EventArgs e)
        {
            switch (GeneralSettings.Style)
            {
                case eStyles.Standard:
                    base.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
                    break;

                case eStyles.Office2007Blue:
                    base.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
                    base.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
                    this.BackColor = Color.Transparent;
                    break;

                case eStyles.Office2007Silver:
                    base.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
                    base.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Silver;
                    this.BackColor = Color.Transparent;
                    break;

                case eStyles.Woman:
                    base.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
                    base.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Custom;
                    // For Woman the Office2007 custom scheme uses SeaGreen.
                    base.Office2007CustomColor = Color.SeaGreen;
                    this.BackColor = Color.Transparent;
                    break;
            }
        }
    }
}
