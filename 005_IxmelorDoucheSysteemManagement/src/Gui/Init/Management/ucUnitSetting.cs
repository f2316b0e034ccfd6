/*
 * Shows and edits one setting of a Unit as a row with a name label, a text box and a unit label.
 * The constructor reads the current value from the Unit through SetFields, converting time spans
 * to whole seconds, minutes or hours and adding the matching suffix. Save parses the text back,
 * writes it to the Unit, then redraws through SetFields so the box shows what was stored. On any
 * failure Save colours the row red and returns false. Three properties are entered as text formats
 * and get a format hint in a message box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Domain.Units;
using LANRIVEX;
using Ixmelor.DoucheSysteem.Common;
using static Ixmelor.DoucheSysteem.Common.General;
using Ixmelor.DoucheSysteem.Common.Config;


namespace Ixmelor.DoucheSysteem.Management.Gui.Init.Management
{
    /// <summary>
    /// Use for unit settings.
    /// </summary>
    public partial class ucUnitSetting : UserControl
    {
        /// <summary>
        /// The setting this row edits; its Name is the label text and its Value picks the case in
        /// SetFields and Save.
        /// </summary>
        private Item<UnitCfg.eProperties> property;
        /// <summary>
        /// The unit whose property is read and written; Save changes it directly.
        /// </summary>
        private Unit unit;

        /// <summary>
        /// The text and unit label are cleared before SetFields, so a property with no case there
        /// shows an empty box and no suffix.
        /// </summary>
        public ucUnitSetting(Item<UnitCfg.eProperties> property,Unit unit)
        {
            InitializeComponent();
            this.unit = unit;
            this.property = property;
            this.lbName.Text = property.Name;
            this.lbUnit.Text = "";
            this.tbInput.Text = "";
            SetFields();

        }
        private void SetFields()
        {
            // Each case converts the stored value into the same number Save expects back. For
            // example, a BlockadeTime of 1 minute 30 seconds shows as 90 with the seconds suffix.
            switch (property.Value)
            {
                case UnitCfg.eProperties.AutoSpashMax:
                case UnitCfg.eProperties.SplashCounterAutoMax:
                    break;
                case UnitCfg.eProperties.BlockadeTime:
                    this.tbInput.Text = this.unit.BlockadeTime.TotalSeconds.ToString();
                    this.lbUnit.Text = mCheck.SecondShort;
                    break;
                case UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse:
                    this.tbInput.Text = this.unit.SplashTimeAfterMaxIdleTimeNoUse.TotalSeconds.ToString();
                    this.lbUnit.Text = mCheck.SecondShort;
                    break;
                case UnitCfg.eProperties.MaxIdleTimeNoUse:
                    // The cast to int drops part-hours, so 90 minutes shows as 1. Saving that
                    // writes back exactly 1 hour.
                    this.tbInput.Text = ((int)this.unit.MaxIdleTimeNoUse.TotalHours).ToString();
                    this.lbUnit.Text = mCheck.Hour;
                    break;
                case UnitCfg.eProperties.MaxSplashTimeTotal:
                    this.tbInput.Text = this.unit.MaxSplashTimeTotal.TotalMinutes.ToString();
                    this.lbUnit.Text = mCheck.MinuteShort;
                    break;
                case UnitCfg.eProperties.MaxSplashTimes:
                    this.tbInput.Text = this.unit.MaxSplashTimes.ToString();
                    break;
                case UnitCfg.eProperties.PreSplashingTime:
                    this.tbInput.Text = this.unit.PreSplashingTime.TotalSeconds.ToString();
                    this.lbUnit.Text = mCheck.SecondShort;
                    break;
                case UnitCfg.eProperties.Weg:
                    break;
                case UnitCfg.eProperties.SetPointTemperature:
                    this.tbInput.Text = this.unit.SetPointTemperature.ToString();
                    this.lbUnit.Text = "C°";
                    break;
                case UnitCfg.eProperties.SplashTime:
                    this.tbInput.Text = this.unit.SplashTime.TotalSeconds.ToString();
                    this.lbUnit.Text = mCheck.SecondShort;
                    break;
                case UnitCfg.eProperties.TimeFactorAverageTemperature:
                    this.tbInput.Text = this.unit.TimeFactorAverageTemperature.TotalMinutes.ToString();
                    this.lbUnit.Text = mCheck.MinuteShort;
                    break;
                case UnitCfg.eProperties.AutoSplashCalendar:
                    this.tbInput.Text = this.unit.AutoSplashCalendar.ToString(LH.eLanguages.Dutch);
                    break;
                case UnitCfg.eProperties.IntervalAvailable:
                    this.tbInput.Text = this.unit.IntervalAvailable.ToString();
                    break;
                case UnitCfg.eProperties.TemperatureProtectionHighestLimit:
                    this.tbInput.Text = this.unit.TemperatureProtectionHighestLimit.ToString();
                    this.lbUnit.Text = "C°";
                    break;
                case UnitCfg.eProperties.TemperatureProtectionLowestLimit:
                    this.tbInput.Text = this.unit.TemperatureProtectionLowestLimit.ToString();
                    this.lbUnit.Text = "C°";
                    break;
                case UnitCfg.eProperties.RelaisFunction:
                    tbInput.Text = unit.RelaisFunction.ToString();
                    break;
                case UnitCfg.eProperties.PID:
                    // Shows the three PID bytes as "a;b;c", the same form Save splits on ';'.
                    tbInput.Text = unit.PID[0] + ";" + unit.PID[1] + ";" + unit.PID[2];
                    break;
            }
        }
        public bool Save()
        {
            try
            {
                // Stays 0 for the three text-format properties, which are parsed in their own
                // cases below.
                int temp = 0;
                try
                {

                    if (this.property.Value != UnitCfg.eProperties.AutoSplashCalendar &&
                        this.property.Value != UnitCfg.eProperties.IntervalAvailable &&
                        this.property.Value != UnitCfg.eProperties.PID)
                    {
                        // A failed parse lands in the inner catch and clears the box, so the
                        // empty-text check below rejects it.
                        temp = int.Parse(this.tbInput.Text);
                        // Writes back the normalised number, so input like " 007" is shown as "7".
                        tbInput.Text = temp.ToString();
                    }
                }
                catch (Exception)
                {
                    this.tbInput.Text = "";
                }

                // An empty box is only accepted for the three text-format properties. Any other
                // property marks the row red, puts focus in the box and returns false without
                // touching the unit.
                if (this.tbInput.Text.Length < 1 && this.property.Value != UnitCfg.eProperties.AutoSplashCalendar &&
                        this.property.Value != UnitCfg.eProperties.IntervalAvailable &&
                        this.property.Value != UnitCfg.eProperties.PID)
                {
                    this.tbInput.Focus();
                    this.tbInput.ForeColor = Color.Red;
                    this.lbName.ForeColor = Color.Red;
                    return false;
                }

                // Treats an empty PID as three zeros, so it gets through the split and parse
                // below.
                if (this.property.Value == UnitCfg.eProperties.PID && this.tbInput.Text == "")
                {
                    this.tbInput.Text = "0;0;0";
                }

                switch (this.property.Value)
                {
                    case UnitCfg.eProperties.AutoSpashMax:
                    case UnitCfg.eProperties.SplashCounterAutoMax:
                        break;
                    case UnitCfg.eProperties.BlockadeTime:
                        // temp is taken as seconds, and values above 59 carry over: 90 becomes 1
                        // minute 30 seconds.
                        unit.BlockadeTime = new TimeSpan(0, 0, temp);
                        break;
                    case UnitCfg.eProperties.SplashTimeAfterMaxIdleTimeNoUse:
                        unit.SplashTimeAfterMaxIdleTimeNoUse = new TimeSpan(0, 0, temp);
                        break;
                    case UnitCfg.eProperties.MaxIdleTimeNoUse:
                        unit.MaxIdleTimeNoUse = new TimeSpan(temp, 0, 0);
                        break;
                    case UnitCfg.eProperties.MaxSplashTimeTotal:
                        unit.MaxSplashTimeTotal = new TimeSpan(0, temp, 0);
                        break;
                    case UnitCfg.eProperties.MaxSplashTimes:
                        // Caps the value at 250 so the checked byte cast never overflows upward. A
                        // negative value still throws OverflowException, which the outer catch
                        // turns into a red row.
                        if (temp > 250)
                            temp = 250;

                        unit.MaxSplashTimes = checked((byte)temp);
                        break;
                    case UnitCfg.eProperties.PreSplashingTime:
                        unit.PreSplashingTime = new TimeSpan(0, 0, temp);
                        break;
                    case UnitCfg.eProperties.Weg:
                        break;
                    case UnitCfg.eProperties.SplashTime:
                        unit.SplashTime = new TimeSpan(0, 0, temp);
                        break;
                    case UnitCfg.eProperties.TimeFactorAverageTemperature:
                        unit.TimeFactorAverageTemperature = new TimeSpan(0, temp, 0);
                        break;
                    case UnitCfg.eProperties.SetPointTemperature:
                        if (temp > 250)
                            temp = 250;

                        unit.SetPointTemperature = checked((byte)temp);
                        break;
                    case UnitCfg.eProperties.PID:
                        byte[] pid = new byte[3];
                        // Fewer than three parts throws IndexOutOfRangeException, and a part above
                        // 255 or a non-number throws in byte.Parse. Both reach the outer catch and
                        // show the PID format message.
                        pid[0] = byte.Parse(tbInput.Text.Split(';')[0]);
                        pid[1] = byte.Parse(tbInput.Text.Split(';')[1]);
                        pid[2] = byte.Parse(tbInput.Text.Split(';')[2]);
                        unit.PID = pid;
                        break;
                    case UnitCfg.eProperties.AutoSplashCalendar:
                        unit.AutoSplashCalendar = AutoSplashCalendar.Parse(tbInput.Text, LH.eLanguages.Dutch);
                        break;
                    case UnitCfg.eProperties.IntervalAvailable:
                        unit.IntervalAvailable = TimeInterval.Parse(tbInput.Text);
                        break;
                    case UnitCfg.eProperties.TemperatureProtectionHighestLimit:
                        if (temp > 250)
                            temp = 250;

                        unit.TemperatureProtectionHighestLimit = checked((byte)temp);
                        break;
                    case UnitCfg.eProperties.TemperatureProtectionLowestLimit:
                        if (temp > 250)
                            temp = 250;

                        unit.TemperatureProtectionLowestLimit = checked((byte)temp);
                        break;
                    case UnitCfg.eProperties.RelaisFunction:
                        // This case has no cap, so 256 or more throws in the checked cast and the
                        // row turns red.
                        unit.RelaisFunction = checked((byte)temp);
                        break;
                }
                // Restores the grey used in the designer after an earlier failed Save had turned
                // the row red.
                this.lbName.ForeColor = this.tbInput.ForeColor = Color.FromArgb(125, 125, 125);
                SetFields();

            }
            catch
            {
                // Every exception, from parsing or from a Unit setter, ends here. Only the three
                // text-format properties also get a message box.
                this.tbInput.ForeColor = Color.Red;
                this.lbName.ForeColor = Color.Red;
                if (this.property.Value == UnitCfg.eProperties.AutoSplashCalendar)
                {
                    MsgBox.Show("Het formaat van de Cyclusspoeling kalender moet zijn: 9:00(ma,wo,do,za).");
                }
                else if (this.property.Value == UnitCfg.eProperties.IntervalAvailable)
                {
                    MsgBox.Show("Het formaat van de beschikbaarheid moet zijn: 8:00-15:00.");
                }
                else if (this.property.Value == UnitCfg.eProperties.PID)
                {
                    MsgBox.Show("Het formaat van de PID moet zijn 0;0;0.");
                }
                return false;
            }
            return true;
        }
    }
}
