// Stand-in for Janus.Windows.EditControls (UIButton, UICheckBox, UIRadioButton, UIComboBox,
// UIGroupBox): each is the matching System.Windows.Forms control plus the style members the
// LANRIVEX framework sets.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI;

namespace Janus.Windows.EditControls
{
    public enum BackgroundStyle { Default, Panel }
    public enum FrameStyle { Default, None }

    public class UIButton : Button
    {
        public VisualStyle VisualStyle { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public Color Office2007CustomColor { get; set; }
    }

    public class UICheckBox : CheckBox
    {
        public VisualStyle VisualStyle { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public Color Office2007CustomColor { get; set; }
    }

    public class UIRadioButton : RadioButton
    {
        public VisualStyle VisualStyle { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public Color Office2007CustomColor { get; set; }
    }

    /// <summary>One entry of a UIComboBox: the value (ValueMember) and the text shown.</summary>
    public class UIComboBoxItem
    {
        internal readonly object Item;
        public object Value { get; private set; }
        public string Text { get; private set; }

        internal UIComboBoxItem(object item, object value, string text)
        {
            Item = item;
            Value = value;
            Text = text;
        }
    }

    public class UIComboBoxItemCollection
    {
        private readonly UIComboBox owner;
        internal UIComboBoxItemCollection(UIComboBox owner) { this.owner = owner; }

        public int Count { get { return owner.BaseItems.Count; } }

        public UIComboBoxItem this[int index]
        {
            get { return owner.Wrap(owner.BaseItems[index]); }
        }
    }

    /// <summary>The text part of a UIComboBox, read and written through the combo itself.</summary>
    public class UIComboBoxTextBox
    {
        private readonly ComboBox owner;
        internal UIComboBoxTextBox(ComboBox owner) { this.owner = owner; }
        public int SelectionStart { get { return owner.SelectionStart; } set { owner.SelectionStart = value; } }
        public int SelectionLength { get { return owner.SelectionLength; } set { owner.SelectionLength = value; } }
        public string Text { get { return owner.Text; } }
    }

    public class UIComboBox : ComboBox
    {
        public VisualStyle VisualStyle { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public bool AutoComplete { get; set; }
        public event EventHandler SelectedItemChanged;

        public UIComboBox()
        {
            TextBox = new UIComboBoxTextBox(this);
            Items = new UIComboBoxItemCollection(this);
        }

        public UIComboBoxTextBox TextBox { get; private set; }
        public new UIComboBoxItemCollection Items { get; private set; }
        internal ObjectCollection BaseItems { get { return base.Items; } }

        internal UIComboBoxItem Wrap(object item)
        {
            object value = string.IsNullOrEmpty(ValueMember) ? item : FilterItemOnProperty(item, ValueMember);
            return new UIComboBoxItem(item, value, GetItemText(item));
        }

        public new UIComboBoxItem SelectedItem
        {
            get { return SelectedIndex < 0 ? null : Items[SelectedIndex]; }
            set
            {
                if (value == null)
                {
                    // once leaves a data-bound combo at index 0 on Mono
                    SelectedIndex = -1;
                    SelectedIndex = -1;
                }
                else
                {
                    SelectedIndex = base.Items.IndexOf(value.Item);
                }
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedItemChanged != null) SelectedItemChanged(this, e);
        }
    }

    public class UIGroupBoxFormatStyle
    {
        public Color BackColor { get; set; }
        public Color BackColorGradient { get; set; }
        public BackgroundGradientMode BackgroundGradientMode { get; set; }
    }

    public class UIGroupBox : GroupBox, ISupportInitialize
    {
        private readonly UIGroupBoxFormatStyle formatStyle = new UIGroupBoxFormatStyle();
        public UI.Dock.PanelVisualStyle VisualStyle { get; set; }
        public Office2007ColorScheme Office2007ColorScheme { get; set; }
        public Color Office2007CustomColor { get; set; }
        public BackgroundStyle BackgroundStyle { get; set; }
        public FrameStyle FrameStyle { get; set; }
        public bool UseThemes { get; set; }
        public Color BorderColor { get; set; }
        public UIGroupBoxFormatStyle FormatStyle { get { return formatStyle; } }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
