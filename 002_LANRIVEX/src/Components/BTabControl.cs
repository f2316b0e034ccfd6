/*
 * Janus UITab whose tab visual style is chosen once, at construction, from GeneralSettings.Style.
 * The public VisualStyle setter is then made a no-op, so the look cannot be changed afterwards
 * through this type. It also carries a helper that walks up the parent chain to find the enclosing
 * frmLanrivexBaseForm.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.UI.Tab;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using Janus.Windows.CalendarCombo;
using System.Drawing;
using Janus.Windows.UI;

namespace LANRIVEX.Components
{
    public class BTabControl : UITab
    {
        #region Member Vars

        private UITab tabcontrol;

        private System.ComponentModel.IContainer components = null;

        #endregion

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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BTabControl
            // 
            this.Size = new System.Drawing.Size(289, 154);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Reading gives the base style, but setting through a BTabControl reference does nothing.
        /// The constructor therefore writes base.VisualStyle directly.
        /// </summary>
        new public TabVisualStyle VisualStyle
        {
            get
            {
                return base.VisualStyle;
            }
            set
            {
            }
        }

        #region constructor

        private bool inited = false;

        public BTabControl()
        {
            InitializeComponent();
            // The style is read only here. Tab controls that already exist keep their look when
            // GeneralSettings.Style changes later.
            switch (GeneralSettings.Style)
            {
                case eStyles.Standard:
                    base.VisualStyle = Janus.Windows.UI.Tab.TabVisualStyle.Windows7;
                    break;
                case eStyles.Office2007Blue:
                    base.VisualStyle = Janus.Windows.UI.Tab.TabVisualStyle.Office2007;
                    base.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
                    break;
                case eStyles.Office2007Silver:
                    base.VisualStyle = Janus.Windows.UI.Tab.TabVisualStyle.Office2007;
                    base.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Silver;
                    break;
                case eStyles.Woman:
                    base.VisualStyle = Janus.Windows.UI.Tab.TabVisualStyle.Office2007;
                    base.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Custom;
                    // Unlike the check box, the Woman style uses Pink as its custom colour here.
                    base.Office2007CustomColor = Color.Pink;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// This checks the given control first and then each Parent in turn, returning the first
        /// frmLanrivexBaseForm found, or null when the chain ends. For example, tab → panel → form
        /// returns the form. The argument must not be null, because parent.Parent is read.
        /// </summary>
        private frmLanrivexBaseForm FindBaseParentForm(Control parent)
        {
            frmLanrivexBaseForm form = parent as frmLanrivexBaseForm;
            if (form != null)
            {
                return form;
            }
            else
            {
                if (parent.Parent != null)
                {
                    return this.FindBaseParentForm(parent.Parent);
                }
            }
            return null;
        }
    }
}
