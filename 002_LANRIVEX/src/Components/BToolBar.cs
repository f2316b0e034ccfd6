/*
 * A tool strip styled from the application-wide settings. The constructor hides the grip, picks
 * the render mode and back colour for the current style, and then hooks a Paint handler that fills
 * the bar with a diagonal gradient from light to dark.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LANRIVEX.Components
{    
    public class BToolBar : ToolStrip 
    {        
        /// <summary>
        /// Hides the inherited property, and values assigned through a BToolBar reference are
        /// discarded. The render mode is therefore set only by the constructor writing
        /// base.RenderMode.
        /// </summary>
        public System.Windows.Forms.ToolStripRenderMode RenderMode
        {
            get { return base.RenderMode; }
            set {  }
        }
        private System.ComponentModel.IContainer components = null;
        public BToolBar()
        {
            this.InitializeComponent();
            // Styles not listed keep the ToolStrip defaults. Any exception while reading the
            // settings is swallowed with the same result.
            try {
                switch (GeneralSettings.Style)
                {
                    case eStyles.Office2007Blue:
                        this.BackColor = GeneralSettings.ColorLight;
                        break;
                    case eStyles.Office2007Silver:
                    case eStyles.Woman:
                        base.RenderMode = ToolStripRenderMode.Professional;
                        this.BackColor = GeneralSettings.ColorLight;
                        break;
                    case eStyles.Standard:
                        base.RenderMode = ToolStripRenderMode.System;
                        break;
                }
            }
            catch (Exception ) { }
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BToolBar_Paint);
        }

        private void BToolBar_Paint(object sender, PaintEventArgs e)
        {
                // Covers the full control bounds, drawing from ColorLight at the top left to
                // ColorDark at the bottom right.
                Rectangle rectGrad = new Rectangle(0, 0, this.Width, this.Height);
                LinearGradientBrush br = new LinearGradientBrush(rectGrad, GeneralSettings.ColorLight, GeneralSettings.ColorDark, LinearGradientMode.ForwardDiagonal);
                e.Graphics.FillRectangle(br, rectGrad);
        }

       
        protected override void Dispose(bool disposing)
        {

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
        }
    }
}
