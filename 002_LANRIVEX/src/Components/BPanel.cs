/*
 * A Janus group box that wraps a second group box docked to fill it, so that child controls and
 * the caption land on the inner box while the outer one carries the visual style. The constructor
 * builds the inner box first and then applies the style chosen in GeneralSettings.Style. The
 * Controls and Text members redirect to the inner box, so the inner box must exist before either
 * is used.
 */
using System.Drawing;
using Janus.Windows.EditControls;
using Janus.Windows.UI.Dock;
using System.ComponentModel;
using System.Windows.Forms;

using LANRIVEX;

namespace LANRIVEX.Components
{
    [System.Drawing.ToolboxBitmap(typeof(Panel))]
    class BPanel : Janus.Windows.EditControls.UIGroupBox
    {
        #region Private private
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Inner box docked to fill the panel; it receives the caption and, once it has a parent,
        /// all added child controls.
        /// </summary>
        private Janus.Windows.EditControls.UIGroupBox groupbox;

        #endregion

        #region Public Properties
        /// <summary>
        /// Hides rather than overrides the base property, so callers holding a plain UIGroupBox
        /// reference still reach the outer collection.
        /// </summary>
        public new System.Windows.Forms.Control.ControlCollection Controls
        {
            get
            {
                // While InitializeComponent adds groupbox, its Parent is still null, so that one
                // Add goes to the outer box and every later Add goes to the inner box; in the
                // designer the outer collection is kept.
                if (groupbox.Parent == null || base.DesignMode)
                {
                    return base.Controls;
                }
                else
                {
                    return groupbox.Controls;
                }
            }
        }

        public override string Text
        {
            get { return groupbox.Text; }
            set { groupbox.Text = value; }
        }
        #endregion
        #region Constructor and destructor
        public BPanel()
        {
            InitializeComponent();
            // Styles without a case keep the library defaults; Standard only removes the frame.
            switch (GeneralSettings.Style)
            {
                case eStyles.Office2007Blue:
                    {
                        VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2007;
                        Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
                        BackgroundStyle = Janus.Windows.EditControls.BackgroundStyle.Panel;
                        FrameStyle = Janus.Windows.EditControls.FrameStyle.None;
                    }
                    break;
                case eStyles.Office2007Silver:
                    {
                        VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2007;
                        Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Silver;
                        BackgroundStyle = Janus.Windows.EditControls.BackgroundStyle.Panel;
                        FrameStyle = Janus.Windows.EditControls.FrameStyle.None;
                    }
                    break;
                case eStyles.Woman:
                    {
                        VisualStyle = Janus.Windows.UI.Dock.PanelVisualStyle.Office2007;
                        Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Custom;
                        Office2007CustomColor = System.Drawing.Color.LightPink;
                        BackgroundStyle = Janus.Windows.EditControls.BackgroundStyle.Panel;
                        FrameStyle = Janus.Windows.EditControls.FrameStyle.None;
                    }

                    break;

                case eStyles.Standard:
                    {
                       FrameStyle = Janus.Windows.EditControls.FrameStyle.None;
                    }
                    break;
                default:
                    break;
            }
            UseThemes = false;
            // Clears the placeholder caption that InitializeComponent gave the inner box.
            Text = "";
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupbox = new Janus.Windows.EditControls.UIGroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.groupbox)).BeginInit();
            this.SuspendLayout();
            // 
            // groupbox
            // 
            this.groupbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupbox.Location = new System.Drawing.Point(0, 0);
            this.groupbox.Name = "groupbox";
            this.groupbox.Size = new System.Drawing.Size(200, 100);
            this.groupbox.TabIndex = 0;
            this.groupbox.Text = "uiGroupBox1";
            // 
            // BPanel
            // 
            this.Controls.Add(this.groupbox);
            ((System.ComponentModel.ISupportInitialize)(this.groupbox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
