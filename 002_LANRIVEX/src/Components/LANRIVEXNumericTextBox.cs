/*
 * Provides a Janus edit box that accepts only numeric input and a Janus button, both styled from
 * GeneralSettings.Style when they are constructed. Each key press goes through textBox_KeyPress.
 * That handler turns Enter into the LANRIVEXEnterPressed event and otherwise lets
 * IsNeedeKey_Numeric decide whether the character reaches the text. textBox_TextChanged then turns
 * both '.' and ',' into the current culture's decimal separator, and the Leave handler pads the
 * value to DecimalPlaces digits. DecMinValue, DecMaxValue, DecimalPlaces and ReadOnly are checked
 * only while keys are filtered, not when Text is assigned in code.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing.Design;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Summary description for LANRIVEXNumericTextBox.
	/// </summary>
	[ToolboxBitmap("H:\\LANRIVEX .Net libraries\\LANRIVEX\\LANRIVEXNumericTextBox.bmp")]	
	public class LANRIVEXNumericTextBox : Janus.Windows.GridEX.EditControls.EditBox
	{
		private System.ComponentModel.Container components = null;

		public LANRIVEXNumericTextBox()
		{
			InitializeComponent();

			this.Text = "";

			// The style is read only once here, so a later change of GeneralSettings.Style does
			// not affect boxes that already exist, and a style not listed keeps the Janus
			// defaults.
			switch (GeneralSettings.Style)
			{
				case eStyles.Standard:
					this.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
					break;

				case eStyles.Office2007Blue:
					this.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
					this.Office2007ColorScheme = Janus.Windows.GridEX.Office2007ColorScheme.Blue;
					break;

				case eStyles.Office2007Silver:
					this.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
					this.Office2007ColorScheme = Janus.Windows.GridEX.Office2007ColorScheme.Silver;
					break;

				case eStyles.Woman:
					this.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
					this.Office2007ColorScheme = Janus.Windows.GridEX.Office2007ColorScheme.Custom;
					this.Office2007CustomColor = Color.SteelBlue;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Maps the Janus TextAlignment to the WinForms HorizontalAlignment: Near is Left and Far
		/// is Right. Any other Janus value reads as Left, and the setter ignores values outside the
		/// three cases.
		/// </summary>
		public HorizontalAlignment TextAlign
		{
			get
			{
				switch (this.TextAlignment)
				{
					case Janus.Windows.GridEX.TextAlignment.Center:
						return HorizontalAlignment.Center;
					case Janus.Windows.GridEX.TextAlignment.Near:
						return HorizontalAlignment.Left;
					case Janus.Windows.GridEX.TextAlignment.Far:
						return HorizontalAlignment.Right;
					default:
						return HorizontalAlignment.Left;
				}
			}

			set
			{
				switch (value)
				{
					case HorizontalAlignment.Center:
						this.TextAlignment = Janus.Windows.GridEX.TextAlignment.Center;
						break;
					case HorizontalAlignment.Left:
						this.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
						break;
					case HorizontalAlignment.Right:
						this.TextAlignment = Janus.Windows.GridEX.TextAlignment.Far;
						break;
				}//switch
			}
		}



		/// <summary>
		/// Limits used by the key filter: how many digits may follow the separator, and the
		/// inclusive integer range that a typed value must stay within.
		/// </summary>
		int m_DecPlaces = 2;
		int m_DecMinValue = -999999999;
		int m_DecMaxValue = 999999999;
		bool m_Readonly = false;

		public int DecMinValue
		{
			get
			{
				return m_DecMinValue;
			}
			set
			{
				m_DecMinValue = value;
			}
		}

		public int DecMaxValue
		{
			get
			{
				return m_DecMaxValue;
			}
			set
			{
				m_DecMaxValue = value;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return m_Readonly;
			}
			set
			{
				m_Readonly = value;
			}
		}

		/// <summary>
		/// Number of decimal places that can be added
		/// </summary>
		public int DecimalPlaces
		{
			get
			{
				return m_DecPlaces;
			}
			set
			{
				// Zero is allowed and means no separator can be typed; the Leave handler then
				// strips a trailing separator.
				if (value >= 0)
					m_DecPlaces = value;
				else
					throw new Exception("DecimalPlaces mag niet negatief zijn.");
			}
		}



		public delegate void LANRIVEXEnterPressedHandler();

		[Category("Action"),
		Description("Fires when mouse clicked.")]
		public event LANRIVEXEnterPressedHandler LANRIVEXEnterPressed;

		/// <summary>
		/// Raised by textBox_KeyPress for Enter in place of passing the key on to the box.
		/// </summary>
		public virtual void OnLANRIVEXEnterPressed()
		{
			if (LANRIVEXEnterPressed != null)
			{
				LANRIVEXEnterPressed();
			}
		}

		/// <summary>
		/// Returns true when the typed character may be inserted by the control. False means the
		/// key is swallowed, either because it is rejected or because this method has already
		/// edited Text itself.
		/// </summary>
		private bool IsNeedeKey_Numeric(char pressedChar)
		{
			// Read-only refuses every key, backspace included; text set in code is not affected.
			if (this.ReadOnly)
			{
				return false;
			}

			// Both '.' and ',' are mapped to the culture's separator, so either key works.
			char sep = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			if (pressedChar == '.') pressedChar = sep;
			if (pressedChar == ',') pressedChar = sep;

			string s = this.Text;
			// hasSep and sepa describe the text before the selection is removed, while s and tl
			// describe it after.
			bool hasSep = (s.IndexOf(sep) > -1);
			int tl = s.Length;
			int ss = this.SelectionStart;
			int sepa = s.IndexOf(sep);


			if (this.SelectionLength > 0)
			{
				s = s.Remove(this.SelectionStart, this.SelectionLength);
				tl = s.Length;
			}

			if (char.IsDigit(pressedChar))
			{
				// Refuses a digit typed at or before an existing minus sign, for example at caret
				// 0 in "-5".
				if (s.IndexOf("-") > -1 && s.IndexOf("-") > ss - 1)
					return false;

				// Blocks a digit right after a leading zero, so "0" cannot become "07".
				if (s.StartsWith("0") && ss == 1 || s.StartsWith("-0") && ss == 2)
					return false;

				string txt;

				// Maximum number of decimal places needs to be respected
				if (hasSep)
				{
					if (ss > sepa)
					{
						// Caret too far past the separator: with 2 places, "1,23" and caret 4, the
						// check gives 4 - 1 = 3 > 2, so the key is refused.
						if (ss - sepa > m_DecPlaces)
						{
							return false;
						}
						// The decimal part is full, so the digit overwrites the one at the caret:
						// with caret 2, "1,23" becomes "1,X3" and the caret moves to 3. Returning
						// false keeps the key from being inserted a second time.
						if (tl - sepa > m_DecPlaces)
						{
							txt = s.Remove(ss, 1);
							txt = txt.Insert(ss, pressedChar.ToString());
							this.Text = txt;
							this.SelectionStart = ss + 1;
							return false;
						}

					}
				}

				// A zero is refused in front of existing digits, either at caret 0 or just after a
				// leading minus.
				if (pressedChar == '0')
				{
					if (s.StartsWith("-") && tl > 1 && (ss == 1))
						return false;
					else if (tl > 0 && (ss == 0))
						return false;
				}

				string newNbr = s.Insert(ss, pressedChar.ToString());

				// Parses the text as it would look after the insertion; text that cannot be parsed
				// counts as 0 and so passes the range check.
				decimal dnewNbr = ConvertToDeciaml(newNbr);
				if (dnewNbr > m_DecMaxValue || dnewNbr < m_DecMinValue)
				{
					return false;
				}


				return true;
			}
			else
			{
				// A separator is allowed once, and only when decimals are permitted and at most
				// DecimalPlaces characters would follow it. For "12345" with 2 places it is
				// accepted at caret 3 (5 - 3 = 2) but not at caret 1 (4 > 2).
				if (pressedChar == sep && !hasSep && m_DecPlaces > 0)
				{
					if (tl - ss > m_DecPlaces)
						return false;
					else
						return true;
				}

				if (pressedChar == '-')
				{
					// A minus is accepted only as the first character, and only when there is none
					// yet.
					if (!s.StartsWith("-") && ss == 0)
						return true;
				}

				// backspace
				if (pressedChar == 8)
					return true;

				// All other characters are refused.
				return false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
            this.SuspendLayout();
            // 
            // textBox
            // 
            this.Name = "textBox";
            this.Size = new System.Drawing.Size(728, 20);
            this.TabIndex = 0;
            this.Text = "";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            this.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // LANRIVEXNumericTextBox
            // 
            this.Name = "LANRIVEXNumericTextBox";
            this.Size = new System.Drawing.Size(768, 24);
            this.Leave += new System.EventHandler(this.LANRIVEXNumericTextBox_Leave);
            this.ResumeLayout(false);

		}
		#endregion



		/// <summary>
		/// Parses with the current culture; any failure, such as empty text or a lone "-", gives 0.
		/// </summary>
		private decimal ConvertToDeciaml(string val)
		{
			decimal dRet = new decimal(0);
			try
			{
				dRet = Convert.ToDecimal(val);
			}
			catch (Exception)
			{
				dRet = new decimal(0);
			}
			return dRet;
		}
		#region Methods

		#endregion

		#region Events
		private void textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter arrives as 13 or 10. It is marked handled so no line break is inserted, and
			// then the event is raised.
			if (e.KeyChar == 13 || e.KeyChar == 10)
			{
				e.Handled = true;
				this.OnLANRIVEXEnterPressed();
			}
			else
			{
				e.Handled = !IsNeedeKey_Numeric(e.KeyChar);
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			// The caret is saved because assigning Text moves it; it is put back only when it was
			// past the start.
			int ss = this.SelectionStart;
			char sep = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
			this.Text = this.Text.Replace(',', sep);
			this.Text = this.Text.Replace('.', sep);
			
			if (ss>0)
                this.SelectionStart = ss;
		}
		#endregion

		/// <summary>
		/// On leaving, completes the typed value. Empty text stays empty, a lone '-' or separator
		/// is cleared, a leading separator gets a '0' in front, and the decimals are padded with
		/// zeros.
		/// </summary>
		private void LANRIVEXNumericTextBox_Leave(object sender, System.EventArgs e)
		{
				try
				{
					if (this.Text == "") return;
				
					if (this.Text == "-")
					{
						this.Text = ""; return;
					}

					if (this.Text == ",")
					{
						this.Text = ""; 
						return;
					}
					if (this.Text == ".")
					{
						this.Text = "";
						return;
					}

					if (this.Text.IndexOf(",") == 0)
					{
						// Turns ",5" into "0,5".
						this.Text = "0" + this.Text;
					}
					if (this.Text.IndexOf(".") == 0)
					{
						this.Text = "0" + this.Text;
					}
					if (this.Text.EndsWith(".") && m_DecPlaces<1)
					{
						this.Text = this.Text.Replace(".","");
					}
					if (this.Text.EndsWith(",") && m_DecPlaces<1)
					{
						this.Text = this.Text.Replace(",","");
					}
				

					int ik = this.Text.IndexOf(Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
					// When decimals are allowed, a missing separator is appended, so "5" becomes
					// "5," before the padding.
					if (ik < 0 && m_DecPlaces > 0)
					{
						this.Text = this.Text +  Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
					}
					ik = this.Text.IndexOf(Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator));
					
					// Pads with zeros to DecimalPlaces digits. For 2 places, "5," has ik 1 and
					// length 2 and needs 2 - (2 - 1 - 1) = 2 zeros, giving "5,00"; "5,1" gets one
					// zero.
					if (m_DecPlaces>0)
						this.Text = this.Text + "000000000000000000000".Substring(0, m_DecPlaces - (this.Text.Length - 1 - ik));

					if (this.Text.EndsWith(".") && m_DecPlaces<1)
					{
						this.Text = this.Text.Replace(".","");
					}
					if (this.Text.EndsWith(",") && m_DecPlaces<1)
					{
						this.Text = this.Text.Replace(",","");
					}

				}	
				catch (Exception ex)
				{
					// Any exception is written to debug output, and the text is left as it stood
					// at that point.
					Debug.WriteLine(ex.Message);
				}

		}
	}

	/// <summary>
	/// Janus button styled from GeneralSettings.Style at construction, in the same way as the
	/// numeric box but with pink as the custom colour.
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.Button))]
	public class BButton : Janus.Windows.EditControls.UIButton
	{
		private System.ComponentModel.IContainer components = null;
		
		public BButton()
		{
			InitializeComponent();

			switch (GeneralSettings.Style)
			{
				case eStyles.Standard:
					this.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
					break;
				case eStyles.Office2007Blue:
					this.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
					this.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
					break;
				case eStyles.Office2007Silver:
					this.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
					this.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Silver;
					break;
				case eStyles.Woman:
					this.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
					this.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Custom;
					this.Office2007CustomColor = System.Drawing.Color.Pink;
					break;
			}//switch
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Size = new System.Drawing.Size(75, 23);
			this.ResumeLayout(false);
		}
		#endregion


		/// <summary>
		/// An empty char array makes TrimStart remove leading white space, so a caption is stored
		/// without leading blanks; null is handed to the base as is.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				if (value != null)
					base.Text = value.TrimStart(new char[0]);
			}
		}
	}
}
