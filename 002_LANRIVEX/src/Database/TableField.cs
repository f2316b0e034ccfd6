/*
 * Holds one named value for a database table as its tag, a data type and a text form, plus an
 * optional date. Every constructor rejects a null or empty tag by showing a message box and then
 * throwing. Numeric constructors store the number as text with commas swapped for dots. The
 * nullable numeric ones store the literal text NULL when there is no value. The nullable
 * constructors share the private tag-only constructor, so they leave dateTime null unless given a
 * date.
 */
using System;
using System.Windows.Forms;

namespace LANRIVEX.Database
{
	public class TableField
	{
		public DataTypes DataType = DataTypes.Text;
		public String Tag = "";
		public String Text = "";

		/// <summary>
		/// Text may be empty but not null. The dateTime is set to the default DateTime, not left
		/// null.
		/// </summary>
		public TableField(DataTypes dt, String tag, String text)
		{
			if (tag == null || tag == "" || text == null)
			{
				MsgBox.Show("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
				throw new System.Exception("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
			}
			DataType = dt;
			Tag = tag;
			Text = text;
			dateTime = new DateTime();
		}

		public TableField(String tag, String data)
		{
			if (tag == null || tag == "")
			{
				MsgBox.Show("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
				throw new System.Exception("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
			}
			DataType = DataTypes.Text;
			Tag = tag;
			// A null data leaves Text as the empty string from its initializer. Otherwise the
			// value is trimmed.
			if (data != null)
			{
				Text = data.Trim();
			}
			dateTime = new DateTime();
		}
		public TableField(String tag, long data)
		{
			if (tag == null || tag == "")
			{
				MsgBox.Show("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
				throw new System.Exception("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
			}
			DataType = DataTypes.Numeric;
			Tag = tag;
			Text = data.ToString();
			dateTime = new DateTime();
		}
		public TableField(String tag, double data)
		{
			if (tag == null || tag == "")
			{
				MsgBox.Show("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
				throw new System.Exception("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
			}
			DataType = DataTypes.Numeric;
			Tag = tag;
			// ToString follows the current culture, so 3.5 may come out as "3,5". The Replace
			// turns that into "3.5".
			Text = data.ToString().Replace(",", ".");
			dateTime = new DateTime();
		}
		public TableField(String tag, decimal data)
		{
			if (tag == null || tag == "")
			{
				MsgBox.Show("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
				throw new System.Exception("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
			}
			DataType = DataTypes.Numeric;
			Tag = tag;
			Text = data.ToString().Replace(",", ".");
			dateTime = new DateTime();
		}
		public TableField(DataTypes dt, String tag, DateTime dateTime)
		{
			if (tag == null || tag == "")
			{
				MsgBox.Show("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
				throw new System.Exception("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
			}
			DataType = dt;
			Tag = tag;
			// Only this constructor sets Text to null. The value lives in dateTime instead.
			Text = null;
			this.dateTime = dateTime;
		}
		//NULLABLE
		private TableField(String _tag)
		{
			// This constructor sets only Tag, so DataType stays Text and dateTime stays null until
			// the calling constructor sets them.
			if (_tag == null || _tag == "")
			{
				MsgBox.Show("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
				throw new System.Exception("Fout opgetreden in constructor TableField. 1 van de attributen is null.");
			}
			Tag = _tag;
		}
		public TableField(String tag, double? data)
			: this(tag)
		{
			DataType = DataTypes.Numeric;
			if (data.HasValue)
			{
				Text = data.Value.ToString().Replace(",", ".");
			}
			else
			{
				// The literal word NULL is stored, not a null reference.
				Text = "NULL";
			}
		}
		public TableField(String tag, decimal? data)
			: this(tag)
		{
			DataType = DataTypes.Numeric;
			if (data.HasValue)
			{
				Text = data.Value.ToString().Replace(",", ".");
			}
			else
			{
				Text = "NULL";
			}
		}
		public TableField(String tag, long? data)
			: this(tag)
		{
			DataType = DataTypes.Numeric;
			if (data.HasValue)
			{
				Text = data.Value.ToString().Replace(",", ".");
			}
			else
			{
				Text = "NULL";
			}
		}
		/// <summary>
		/// This is null only for the nullable constructors when they get no value. The other
		/// constructors always assign it.
		/// </summary>
		public DateTime? dateTime;
		public TableField(String tag, DateTime? datatime)
			: this(tag)
		{
			DataType = DataTypes.DateTime;
			// A null datatime leaves dateTime null and Text as the empty string.
			if (datatime.HasValue)
			{
				dateTime = datatime;
			}
		}
	}
}
