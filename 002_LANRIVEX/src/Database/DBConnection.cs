/*
 * Turns form controls and field descriptors into SQL literal text and assembles UPDATE and INSERT
 * statements from them, which run through the abstract GetRecordSet and ExecuteQuery that a
 * concrete connection supplies. Each control's Tag holds its column name. The value text comes
 * from the SafeSQL overload matching the control's exact runtime type. The most recently
 * constructed connection is kept in a static field, so other code can reach it without holding a
 * reference. Date literals depend on DatabaseType, which must be set before dates are formatted;
 * otherwise they come out as null.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using LANRIVEX.LANRIVEXException;
using LANRIVEX.Components;

namespace LANRIVEX.Database
{
	/// <summary>
	/// Base for concrete connections; subclasses supply the two query primitives, and everything
	/// else here builds SQL text on top of them.
	/// </summary>
	public abstract class DBConnection
	{	
		/// <summary>
		/// Chooses the date literal syntax in SafeSQL(DateTime); only MSAccess and MSSQLServer
		/// yield a value.
		/// </summary>
		private DatabaseTypes databaseType;
		/// <summary>
		/// Overwritten by every constructor call, so it refers to the most recently created
		/// connection, not necessarily the one a caller is using.
		/// </summary>
		public static DBConnection dbCon;

		/// <summary>
		/// Returns the result rows; the ODBC implementation returns null on failure, which
		/// UpdateSQL checks for.
		/// </summary>
		public abstract DataTable GetRecordSet(string sQuery);
		/// <summary>
		/// True means the statement ran without an exception, not that any row was affected.
		/// </summary>
		public abstract bool ExecuteQuery(string sQuery);
		public DatabaseTypes DatabaseType 
		{
			get 
			{
				return databaseType;
			}
			set
			{
				databaseType = value;
			}
		}


		public DBConnection()
		{
			// Registers each new instance as the shared connection.
			dbCon = this;
		}

		// SqlSafe methods

		public string SafeSQL(TableField tfField)
		{
			// The result is a complete SQL literal: text comes back already quoted, and an absent
			// value comes back as the keyword NULL.
			switch (tfField.DataType)
			{
				case DataTypes.Numeric:
					// A blank value or the literal text NULL both map to SQL NULL.
					if (tfField.Text.Trim() == "" || tfField.Text == "NULL")
					{
						return "NULL";
					}
					else
					{
						// Comma decimals are normalised, so "1,5" becomes 1.5.
						return NumericLiteral(tfField.Text);
					}
				case DataTypes.Text:
					// Only a null Text becomes NULL; an empty string becomes the empty literal ''.
					if (tfField.Text == null)
					{
						return "NULL";
					}
					else
					{
						// Quotes are doubled after trimming, so " O'Brien " becomes 'O''Brien'.
						return "'" + (tfField.Text.Trim().Replace("'", "''") ) + "'";
					}
				case DataTypes.DateTime:
					if (tfField.dateTime != null)
					{
						return this.SafeSQL((DateTime)tfField.dateTime);
					}
					else
					{
						return "NULL";
					}

				default:
					// An unrecognised data type shows a message and yields null instead of a
					// literal.
					MsgBox.Show("Unknown TableField");
					return null;
			}
		}
		public string SafeSQL(string sql)
		{
			// Doubles single quotes and trims but adds no surrounding quotes; callers wrap the
			// result themselves, so "it's " becomes it''s.
			return sql.Replace("'", "''").Trim();
		}

		public string SafeSQL(System.Windows.Forms.TextBox tb)
		{
			// Returns unquoted text from OdbcDB.SafeSQL, which is why UpdateSQL and InsertSQL add
			// the quotes around it.
			return OdbcDB.SafeSQL(tb.Text);
		}

	
		public string SafeSQL(LANRIVEX.Components.BTextBox tb)
		{
			return OdbcDB.SafeSQL(tb.Text);
		}


		public string SafeSQL(LANRIVEX.Components.LANRIVEXNumericTextBox tb)
		{
			// An empty or whitespace-only box means NULL rather than zero.
			if (((string)tb.Text.Trim()) == "")
			{
				return "NULL";
			}
			else
			{
				return NumericLiteral((string)tb.Text);
			}
		}

		/// <summary>
		/// Turns a decimal comma into a dot, then parses with the invariant culture. Float allows
		/// surrounding whitespace, a sign, a decimal point and an exponent, but not group
		/// separators. "  12,50 " returns 12.50, while "1.234,5" becomes 1.234.5, which fails to
		/// parse and returns null.
		/// </summary>
		private static string NumericLiteral(string text)
		{
			string value = text.Trim().Replace(",", ".");
			decimal parsed;
			if (decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
			{
				// The normalised text is returned rather than the parsed decimal, so the digits
				// are kept exactly as typed.
				return value;
			}
			return null;
		}
		
		public string SafeSQL(DateTime dt)
		{
			switch (this.databaseType)
			{
				// Produces #MM/dd/yyyy#, which drops the time of day.
				case DatabaseTypes.MSAccess:
					// De Access databases maken een privé verbinding
					// Datums worden dan in Amerikaans formaat opgetekend
					return "#" + dt.ToString("MM/dd/yyyy") + "#";

				// The sortable "s" pattern gives yyyy-MM-ddTHH:mm:ss, so the time of day is kept.
				case DatabaseTypes.MSSQLServer:
					// Voor role based databases maken we een public verbinding.
					// We gebruiken een universeel datum formaat.
					return "'" + dt.ToString("s") + "'";

				// Any other database type yields null.
				default:
					return null;
			}

		}

		#region Undefined Controls
		public string SafeSQL(System.Windows.Forms.DateTimePicker dt)
		{
			// An unticked picker stands for no date.
			if (dt.Checked)
			{
				return this.SafeSQL(dt.Value);
			}
			else
			{
				return("NULL");
			}
		}

		public string SafeSQL(System.Windows.Forms.ComboBox cb)
		{
			try
			{
				// The selected item is cast to Cmb and its ID is used; no selection or an item of
				// another type raises an exception.
				return ((Cmb)cb.SelectedItem).ID.ToString();
			}
			catch(Exception)
			{
				// Any failure falls back to the id 0.
				return ("0");
			}
		}

		public string SafeSQL(LANRIVEX.Components.LANRIVEXComboBox cb)
		{
			try
			{
				// Reads SelectedValue rather than SelectedItem, unlike the plain ComboBox
				// overload.
				return ((Cmb)(object)cb.SelectedValue).ID.ToString();
			}
			catch(Exception)
			{
				return ("0");
			}
		}

		public string SafeSQL(System.Windows.Forms.NumericUpDown nu)
		{
			if (nu.Value.ToString() != "")
			{
				// A comma decimal separator is turned into a dot, so 3,25 becomes 3.25.
				return nu.Value.ToString().Replace(",", ".");
			}
			else
			{
				return("NULL");
			}
		}

		public string SafeSQL(System.Windows.Forms.CheckBox cb)
		{
			// Booleans are written as 1 or 0.
			return (cb.Checked ? "1" : "0");
		}
		public string SafeSQL(LANRIVEX.Components.BCheckBox cb)
		{
			return (cb.Checked ? "1" : "0");
		}
		#endregion


		public bool UpdateSQL(ArrayList flds, string tableName, long ID)
		{
			// Uses the column name Id as the key.
			return UpdateSQL(flds,tableName,ID,"Id");
		}

		public bool UpdateSQL(ArrayList flds, string tableName, long ID, string IdColumnName)
		{
			flds.TrimToSize();
			return UpdateSQL(flds.ToArray(),tableName,ID, IdColumnName);
		}

		public bool UpdateSQL(object[] fields, string tableName, long ID)
		{
			return UpdateSQL(fields,tableName,ID,"Id");
		}

		/// <summary>
		/// First confirms that exactly one row has the given key, then builds one SET clause per
		/// field in array order. The numeric ID is concatenated directly into both the check and
		/// the final WHERE.
		/// </summary>
		public virtual bool UpdateSQL(object[] fields, string tableName, long ID, string IdColumnName)
		{
			//-----------------------------------------------------------
			// Controle of het te updaten record kan worden gevonden.   
			//-----------------------------------------------------------
			DataTable dtRSet = GetRecordSet("SELECT ["+ IdColumnName + "] FROM " + tableName + " WHERE [" + IdColumnName + "]=" + ID);
			// A failed query (null) or zero or several matching rows stops the update before any
			// SQL is built.
			if (dtRSet == null || dtRSet.Rows.Count != 1)
			{
				MsgBox.Show("Record niet gevonden.");
				return false;
			}


			//-----------------------------------------
			// Genereer SQL Update String
			//-----------------------------------------
			string sql;
			sql = "UPDATE " + tableName + " SET ";
			for (int i = 0; i < fields.Length; i++)
			{
				if (i>0) sql += ", ";

				// Matching uses exact runtime types, so a subclass of any of these controls falls
				// through to the unknown branch.
				if (fields[i].GetType() == typeof(LANRIVEXComboBox))
				{
					// Unlike InsertSQL, a missing Tag only warns here, and the assignment is still
					// appended with that Tag.
					if (((LANRIVEXComboBox)fields[i]).Tag == null || ((LANRIVEXComboBox)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((LANRIVEXComboBox)fields[i]).Name);
					// Combo values go in as their raw ID, unquoted.
					sql += "[" + ((LANRIVEXComboBox)fields[i]).Tag + "]=" + ((LANRIVEXComboBox)fields[i]).ID;

				}
				else if (fields[i].GetType() == typeof(LANRIVEXMultiColumnCombo))
				{
					if (((LANRIVEXMultiColumnCombo)fields[i]).Tag == null || ((LANRIVEXMultiColumnCombo)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((LANRIVEXMultiColumnCombo)fields[i]).Name);
					sql += "[" + ((LANRIVEXMultiColumnCombo)fields[i]).Tag + "]=" + ((LANRIVEXMultiColumnCombo)fields[i]).ID;

				}
				else if (fields[i].GetType() == typeof(LANRIVEXNumericTextBox))
				{
					if (((LANRIVEXNumericTextBox)fields[i]).Tag == null || ((LANRIVEXNumericTextBox)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((LANRIVEXNumericTextBox)fields[i]).Name);
					// Numeric text goes through NumericLiteral, so a blank box writes NULL.
					sql += "[" + ((LANRIVEXNumericTextBox)fields[i]).Tag + "]=" + SafeSQL((LANRIVEXNumericTextBox)fields[i]);
				}
				else if (fields[i].GetType() == typeof(NumericUpDown))
				{
					if (((NumericUpDown)fields[i]).Tag == null || ((NumericUpDown)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((NumericUpDown)fields[i]).Name);
					sql += "[" + ((NumericUpDown)fields[i]).Tag + "]=" + SafeSQL((NumericUpDown)fields[i]);
				}
				else if (fields[i].GetType() == typeof(CheckBox))
				{
					if (((CheckBox)fields[i]).Tag == null || ((CheckBox)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((CheckBox)fields[i]).Name);
					sql += "[" + ((CheckBox)fields[i]).Tag + "]=" + SafeSQL((CheckBox)fields[i]);
				}
				else if (fields[i].GetType() == typeof(BCheckBox))
				{
					if (((BCheckBox)fields[i]).Tag == null || ((BCheckBox)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((BCheckBox)fields[i]).Name);
					sql += "[" + ((BCheckBox)fields[i]).Tag + "]=" + SafeSQL((BCheckBox)fields[i]);
				}
				else if (fields[i].GetType() == typeof(TextBox))
				{
					if (((TextBox)fields[i]).Tag == null || ((TextBox)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((TextBox)fields[i]).Name);
					// Plain text boxes get their quotes here, because their SafeSQL overload
					// returns unquoted text.
					sql += "[" + ((TextBox)fields[i]).Tag + "]='" + SafeSQL((TextBox)fields[i]) + "'";
				}
				else if (fields[i].GetType() == typeof(BTextBox))
				{
					if (((BTextBox)fields[i]).Tag == null || ((BTextBox)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((BTextBox)fields[i]).Name);
					sql += "[" + ((BTextBox)fields[i]).Tag + "]='" + SafeSQL((BTextBox)fields[i]) + "'";
				}
				else if (fields[i].GetType() == typeof(LANRIVEXTextBoxWithSelection))
				{
					if (((LANRIVEXTextBoxWithSelection)fields[i]).Tag == null || ((LANRIVEXTextBoxWithSelection)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((LANRIVEXTextBoxWithSelection)fields[i]).Name);
					// The text is escaped through the string overload and quoted here.
					sql += "[" + ((LANRIVEXTextBoxWithSelection)fields[i]).Tag + "]='" + SafeSQL(((LANRIVEXTextBoxWithSelection)fields[i]).Text) + "'";
				}
				else if (fields[i].GetType() == typeof(DateTimePicker))
				{
					if (((DateTimePicker)fields[i]).Tag == null || ((DateTimePicker)fields[i]).Tag.ToString() == "")
						MsgBox.Show("Missing Tag: " + ((DateTimePicker)fields[i]).Name);
					sql += "[" + ((DateTimePicker)fields[i]).Tag + "]=" + SafeSQL((DateTimePicker)fields[i]);
				}
				else if (fields[i].GetType() == typeof(TableField))
				{
					// A TableField gets no Tag check, and its SafeSQL already returns a complete
					// literal, so no quotes are added.
					sql += "[" + ((TableField)fields[i]).Tag + "]=" + SafeSQL((TableField)fields[i]);
				}
				else
				{
					// An unsupported object only shows a message; nothing is appended after the
					// separator already written.
					MsgBox.Show("Unknown update field.");
				}
			} 
			// The WHERE clause limits the update to the row verified above.
			sql += " WHERE [" + IdColumnName + "] = " + ID;
			
			return (ExecuteQuery(sql));
		}

		public virtual long InsertSQL(ArrayList flds, string tableName)
		{
			flds.TrimToSize();
			return InsertSQL(flds.ToArray(),tableName);
		}

		/// <summary>
		/// Builds the column list and the value list in two passes over the same array. Any type
		/// added to one loop must be added to the other in the same place, or columns and values
		/// misalign. Returns the new row's id, or 0 on any failure.
		/// </summary>
		public virtual long InsertSQL(object[] fields, string tableName)
		{
			//-----------------------------------------
			// Genereer SQL Insert String
			//-----------------------------------------
			string sql;
			sql = "INSERT INTO " + tableName + "( ";
			// Every failure while building, including the deliberate throws after a message, ends
			// at the catch below and returns 0 without running anything.
			try
			{
				for (int i = 0; i < fields.Length; i++)
				{
					if (i>0) sql += ", ";

					if (fields[i].GetType() == typeof(LANRIVEXComboBox))
					{
						if (((LANRIVEXComboBox)fields[i]).Tag == null || ((LANRIVEXComboBox)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((LANRIVEXComboBox)fields[i]).Name);
							// Unlike UpdateSQL, a missing Tag aborts the insert.
							throw new Exception();
						}
						sql += "[" + ((LANRIVEXComboBox)fields[i]).Tag.ToString() + "]";

					}
					else if (fields[i].GetType() == typeof(LANRIVEXMultiColumnCombo))
					{
						if (((LANRIVEXMultiColumnCombo)fields[i]).Tag == null || ((LANRIVEXMultiColumnCombo)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((LANRIVEXMultiColumnCombo)fields[i]).Name);
							throw new Exception();
						}
						sql += "[" + ((LANRIVEXMultiColumnCombo)fields[i]).Tag.ToString() + "]";

					}
					else if (fields[i].GetType() == typeof(LANRIVEXNumericTextBox))
					{
						if (((LANRIVEXNumericTextBox)fields[i]).Tag == null || ((LANRIVEXNumericTextBox)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((LANRIVEXNumericTextBox)fields[i]).Name);
							throw new Exception();
						}
						sql += "[" + ((LANRIVEXNumericTextBox)fields[i]).Tag.ToString() + "]";

					}
					else if (fields[i].GetType() == typeof(NumericUpDown))
					{
						if (((NumericUpDown)fields[i]).Tag == null || ((NumericUpDown)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((NumericUpDown)fields[i]).Name);
							throw new Exception();
						}
						sql += "[" + ((NumericUpDown)fields[i]).Tag.ToString() + "]";
					}
					else if (fields[i].GetType() == typeof(CheckBox))
					{
						if (((CheckBox)fields[i]).Tag == null || ((CheckBox)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((CheckBox)fields[i]).Name);
							throw new Exception();
						}
						sql += "[" + ((CheckBox)fields[i]).Tag.ToString() + "]";
					}
					else if (fields[i].GetType() == typeof(BCheckBox))
					{
						if (((BCheckBox)fields[i]).Tag == null || ((BCheckBox)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((BCheckBox)fields[i]).Name);
							throw new Exception();
						}
						sql += "[" + ((BCheckBox)fields[i]).Tag.ToString() + "]";
					}
					else if (fields[i].GetType() == typeof(TextBox))
					{
						if (((TextBox)fields[i]).Tag == null || ((TextBox)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((TextBox)fields[i]).Name);
							throw new Exception();
						}
						sql += "[" + ((TextBox)fields[i]).Tag.ToString() + "]";
					}
					else if (fields[i].GetType() == typeof(BTextBox))
					{
						if (((BTextBox)fields[i]).Tag == null || ((BTextBox)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((BTextBox)fields[i]).Name);
							throw new Exception();
						}
						sql += "[" + ((BTextBox)fields[i]).Tag.ToString() + "]";
					}
					else if (fields[i].GetType() == typeof(LANRIVEXTextBoxWithSelection))
					{
						if (((LANRIVEXTextBoxWithSelection)fields[i]).Tag == null || ((LANRIVEXTextBoxWithSelection)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((LANRIVEXTextBoxWithSelection)fields[i]).Name);
							throw new Exception();
						}
						sql += "[" + ((LANRIVEXTextBoxWithSelection)fields[i]).Tag.ToString() + "]";

					}
					else if (fields[i].GetType() == typeof(TableField))
					{
						// A TableField Tag is not checked; a null Tag raises an exception and also
						// ends in the catch.
						sql += "[" + ((TableField)fields[i]).Tag.ToString() + "]";

					}
					else if (fields[i].GetType() == typeof(DateTimePicker))
					{
						if (((DateTimePicker)fields[i]).Tag == null || ((DateTimePicker)fields[i]).Tag.ToString() == "")
						{
							MsgBox.Show("Missing Tag: " + ((DateTimePicker)fields[i]).Name);
							throw new Exception();
						}
						sql += "[" + ((DateTimePicker)fields[i]).Tag.ToString() + "]";
					}
					else
					{
						MsgBox.Show("Unknown insert field.");
						throw new Exception();
					}
				}

				// Second pass: values in the same order as the columns.
				sql += ") VALUES(";
				for (int i = 0; i < fields.Length; i++)
				{
					if (i>0) sql += ", ";

					if (fields[i].GetType() == typeof(LANRIVEXComboBox))
					{
						// Combos contribute their ID unquoted.
						sql += ((LANRIVEXComboBox)fields[i]).ID.ToString();

					}
					else if (fields[i].GetType() == typeof(LANRIVEXMultiColumnCombo))
					{
						sql += ((LANRIVEXMultiColumnCombo)fields[i]).ID.ToString();

					}
					else if (fields[i].GetType() == typeof(LANRIVEXNumericTextBox))
					{
						sql += SafeSQL((LANRIVEXNumericTextBox)fields[i]);
					}
					else if (fields[i].GetType() == typeof(NumericUpDown))
					{
						sql += this.SafeSQL((NumericUpDown)fields[i]);
					}
					else if (fields[i].GetType() == typeof(CheckBox))
					{
						sql += this.SafeSQL((CheckBox)fields[i]);
					}
					else if (fields[i].GetType() == typeof(BCheckBox))
					{
						sql += this.SafeSQL((BCheckBox)fields[i]);
					}
					else if (fields[i].GetType() == typeof(TextBox))
					{
						sql += "'" + this.SafeSQL((TextBox)fields[i]) + "'";
					}
					else if (fields[i].GetType() == typeof(BTextBox))
					{
						sql += "'" + this.SafeSQL((BTextBox)fields[i]) + "'";
					}
					else if (fields[i].GetType() == typeof(LANRIVEXTextBoxWithSelection))
					{
						sql += "'" + this.SafeSQL(((LANRIVEXTextBoxWithSelection)fields[i]).Text) + "'";
					}
					else if (fields[i].GetType() == typeof(TableField))
					{
						sql += SafeSQL((TableField)fields[i]);
					}
					else if (fields[i].GetType() == typeof(DateTimePicker))
					{
						sql += SafeSQL((DateTimePicker)fields[i]);
					}
					else
					{
						MsgBox.Show("Unknown update field.");
						throw new Exception();
					}
				}
				sql += ")";
			}
			catch(Exception)
			{
				// 0 signals failure without saying why.
				return 0;
			}


			if (this.ExecuteQuery(sql))
			{
				
				// Asks the connection for the last identity value it generated.
				DataTable dtID = GetRecordSet("SELECT @@IDENTITY");
				if (dtID.Rows.Count == 1 && ((string)dtID.Rows[0][0].ToString()) != "")
				{
					return (long.Parse(dtID.Rows[0][0].ToString()));
				}
				else
				{
					// Fallback reads the largest ID column value in the table.
					DataTable dtRSet = this.GetRecordSet("SELECT MAX(ID) as mID FROM "  + tableName);

					if (dtRSet.Rows.Count == 1)
					{
						return long.Parse(((string)dtRSet.Rows[0]["mID"].ToString()));
					}
					else
					{
						return 0;
					}
				}
			}
			else
			{
				// A failed execution also returns 0.
				return 0;
			}
		}
	}
}
