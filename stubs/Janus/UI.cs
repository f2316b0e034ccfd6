// Stand-in for the Janus Windows UI enums and tab control (Janus.Windows.UI, .UI.Dock, .UI.Tab,
// .Ribbon): only the names the LANRIVEX framework uses, built over System.Windows.Forms.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI
{
    public enum VisualStyle { Standard, Office2003, Office2007 }
    public enum Office2007ColorScheme { Blue, Silver, Custom }
    public enum BackgroundGradientMode { Vertical }
}

namespace Janus.Windows.UI.Dock
{
    public enum PanelVisualStyle { Standard, Office2007 }
}

namespace Janus.Windows.UI.Tab
{
    public enum TabVisualStyle { Windows7, Office2007 }

    public class UITab : TabControl
    {
        public TabVisualStyle VisualStyle { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public Color Office2007CustomColor { get; set; }
    }

    public class UITabPage : TabPage
    {
        /// <summary>The child that holds the focus (a TabPage has no ActiveControl of its own).</summary>
        public Control ActiveControl
        {
            get
            {
                foreach (Control c in Controls)
                    if (c.ContainsFocus) return c;
                return null;
            }
        }
    }
}

namespace Janus.Windows.Ribbon
{
    public enum Office2007ColorScheme { Blue, Silver, Custom }

    /// <summary>Paints a form in an Office colour scheme; the stand-in only keeps the settings.</summary>
    public class OfficeFormAdorner : Component
    {
        public Form Form { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public Color Office2007CustomColor { get; set; }
    }
}

namespace Janus.Windows.CalendarCombo
{
    /// <summary>Date picker that also tells when its check box flips.</summary>
    public class CalendarCombo : DateTimePicker
    {
        private bool lastChecked = true;
        public event System.EventHandler CheckedChanged;

        protected override void OnValueChanged(System.EventArgs e)
        {
            base.OnValueChanged(e);
            if (Checked != lastChecked)
            {
                lastChecked = Checked;
                if (CheckedChanged != null) CheckedChanged(this, e);
            }
        }
    }
}
