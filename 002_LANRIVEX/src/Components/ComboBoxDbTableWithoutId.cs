/*
 * Janus UIComboBox that loads its list from a database table through SqlDBConnection.GetRecordSet,
 * building the SQL from the configured table, id, code, name and sort column names plus an
 * optional filter. Typing runs a search on KeyUp, and opening the list loads every row that
 * matches the filter. Return picks an item and moves focus on with a Tab keystroke. Each item is a
 * Cmb whose ID comes from the id column and whose Description is "code - name". When the user
 * picks an item or leaves the box, the text is cut back to the part before " - ". The listFilling
 * flag keeps the DropDown handler from replacing search results when KeyUp opens the list itself.
 * DataBaseConnection and TableName must be set before the user interacts with the control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Janus.Windows.UI.Dock;
using Janus.Windows.Ribbon;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.CalendarCombo;
using Janus.Windows.UI;
using System.Drawing;
using System.Data;

namespace LANRIVEX.Components
{
    [ToolboxBitmap(typeof(System.Windows.Forms.ComboBox))]
    public class ComboBoxDbTableWithoutId : Janus.Windows.EditControls.UIComboBox
    {
        /// <summary>
        /// While this is null every search and list load stops with a message naming the control.
        /// </summary>
        private LANRIVEX.Database.SqlDBConnection dbCon = null;
        private string tableName;
        private System.ComponentModel.IContainer components;
        private string nameColumnName = "Name";
        private string codeColumnName = "";
        private string sortorderColumnName = "Name";
        /// <summary>
        /// This is true only while KeyUp reopens the list, so that ComboBoxDbTable_DropDown returns
        /// at once.
        /// </summary>
        private bool listFilling = false;
        /// <summary>
        /// The value is stored already normalised by the Filter setter and is appended verbatim
        /// after the WHERE clause of every query.
        /// </summary>
        private string filter = "";
        private string idColumnName = "id";

        public ComboBoxDbTableWithoutId()
        {
            InitializeComponent();
            // These names match the ID and Description properties of the Cmb items bound as
            // DataSource.
            this.ValueMember = "ID";
            this.DisplayMember = "Description";

            // Standard has no case and keeps the Janus default look. Woman uses the Blue scheme
            // here.
            switch (GeneralSettings.Style)
            {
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
                    this.Office2007ColorScheme = Janus.Windows.UI.Office2007ColorScheme.Blue;
                    break;
            }

        }

        public string Filter
        {
            get
            {
                return filter;
            }
            set
            {
                // Trimming and then adding " AND " unless the text already begins with "and" (in
                // any case) lets the filter follow a WHERE condition. For example, "Active = 1"
                // becomes " AND Active = 1 " and "and x=2" becomes " and x=2 ". An empty string
                // stays empty, and a null value throws on Trim.
                filter = value.Trim();
                if (filter.Length > 0)
                {
                    // zorg dat er een Where in de query wordt gevormd
                    if (!filter.ToLower().StartsWith("and"))
                    {
                        filter = " AND " + filter + " ";
                    }
                    else
                    {
                        filter = " " + filter + " ";
                    }
                }
            }
        }

        public LANRIVEX.Database.SqlDBConnection DataBaseConnection
        {
            get { return dbCon; }
            set { dbCon = value; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public string CodeColumnName
        {
            get 
            {
                return codeColumnName;
            }
            set 
            {
                codeColumnName = value;
                // Any non-empty code column also becomes the sort column. Setting CodeColumnName
                // after SortorderColumnName therefore overrides the sort.
                if (codeColumnName != null && codeColumnName != "")
                {
                    sortorderColumnName = codeColumnName;
                }
            }
        }
        public string SortorderColumnName
        {
            get
            {
                return sortorderColumnName;
            }
            set
            {
                sortorderColumnName = value;
            }
        }
        public string NameColumnName
        {
            get 
            {
                return nameColumnName;
            }
            set 
            {
                // The sort column is taken from the name only when it is empty or null. Because it
                // defaults to "Name", this applies only after it has been cleared.
                if (sortorderColumnName == null || sortorderColumnName.Length < 1)
                {
                    sortorderColumnName = value;
                }
                nameColumnName = value; 
            }
        }

        public string IdColumnName
        {
            get { return idColumnName; }
            set { idColumnName = value; }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoComplete = false;
            this.Enter += new System.EventHandler(this.ComboBoxDbTableWithoutId_Enter);
            this.Click += new System.EventHandler(this.ComboBoxDbTableWithoutId_Click);
            this.Leave += new System.EventHandler(this.ComboBoxDbTableWithoutId_Leave);
            this.DropDown += new System.EventHandler(this.ComboBoxDbTable_DropDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ComboBoxDbTable_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ComboBoxDbTable_KeyDown);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Arrow, Tab and Shift keys are ignored so that moving through the list does not run a new
        /// query. For other keys the search first matches the code prefix, ordered by code. When
        /// there is no code column, or the prefix search finds nothing and more than two characters
        /// were typed, it falls back to a name-contains or code-prefix search ordered by the sort
        /// column. For example, "ab" with no code match gives an empty list, while "abc" triggers
        /// the fallback. Any exception is swallowed and the list stays as it was.
        /// </summary>
        private void ComboBoxDbTable_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Tab || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right
                    || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) return;

                if (dbCon == null)
                {
                    MsgBox.Show("Geen database-connection ingesteld voor " + this.Name);
                    return;
                }

                // Pending window messages are processed before the query runs.
                Application.DoEvents();
                double i = 0;
                if (this.Text.Length > 0)
                {
                    DataTable dtData = null;

                    if (codeColumnName != null && codeColumnName.Length > 0)
                    {
                        string sql = "SELECT [" + idColumnName + "] AS [lanrivexID], "
                            + codeColumnName + " + ' - ' + " + nameColumnName + " AS [lanrivexName]"
                            + " FROM " + tableName
                            + " WHERE (" + codeColumnName + " LIKE '" + this.Text.Replace("'", "''") + "%') " + filter + " ORDER BY " + codeColumnName;

                        dtData = dbCon.GetRecordSet(sql);
                    }

                    // A null result from the code search means the SQL failed, so the method stops
                    // with a message rather than falling back.
                    if (dtData == null && codeColumnName != null && codeColumnName.Length > 0)
                    {
                        MsgBox.Show("Fout in de tabel- of colomdefinitie van " + this.Name + ".");
                        return;
                    }

                    // mag ook zonder codeColumn
                    if (dtData == null || (dtData.Rows.Count == 0 && this.Text.Length > 2))
                    {
                        // Single quotes in the typed text are doubled, so text such as O'Brien
                        // stays inside the LIKE literal.
                        dtData = dbCon.GetRecordSet("SELECT [" + idColumnName + "] AS [lanrivexID], "
                            + ((codeColumnName != null && codeColumnName != "") ? codeColumnName + " + ' - ' + " : "") + nameColumnName + " AS [lanrivexName]"
                            + " FROM " + tableName
                            + " WHERE (" + nameColumnName + " LIKE '%" + this.Text.Replace("'", "''") + "%' "
                            + (codeColumnName != null && codeColumnName != "" ? "OR " + codeColumnName + " LIKE '" + this.Text.Replace("'", "''") + "%'" : "") + ") " + filter + " ORDER BY " + sortorderColumnName);
                    }

                    // mag ook zonder codeColumn
                    if (dtData == null && this.Text.Length > 2)
                    {
                        MsgBox.Show("Fout in de tabel- of colomdefinitie van " + this.Name + ".");
                        return;
                    }

                    List<Cmb> recs = new List<Cmb>();
                    foreach (DataRow row in dtData.Rows)
                    {
                        // The aliases lanrivexID and lanrivexName come from the queries above, and
                        // each ID must parse as a long.
                        recs.Add(new Cmb() { Description = row["lanrivexName"].ToString(), ID = long.Parse(row["lanrivexID"].ToString()) });
                    }

                    // Assigning a DataSource replaces the text and caret, so both are saved first
                    // and restored afterwards.
                    int selStart = this.TextBox.SelectionStart;
                    string txt = this.Text;
                    this.DataSource = recs;
                    this.Text = txt;
                    this.TextBox.SelectionStart = selStart;

                    // als maar 1 mogelijkheid, neem deze
                    if (this.Items.Count == 1 && e.KeyCode == Keys.Return)
                    {
                        this.SelectedItem = this.Items[0];
                        TextReplace();
                        SendKeys.Send("{TAB}");
                    }
                    // als meerdere regels terug worden gegeven, kan het direct naar het scherm nadat vaak een hele pagina  is 
                    // teruggegeven. Voorlopig de eerste maar maar nemen.
                    else if (e.KeyCode == Keys.Return && this.Items.Count > 1)
                    {
                        this.SelectedItem = this.Items[0];
                        TextReplace();
                        SendKeys.Send("{TAB}");
                    }
                    else
                    {
                        if (this.Items.Count > 0)
                        {
                            // Closing and reopening the list makes it show the new items, and the
                            // flag stops the DropDown handler from reloading the full table
                            // meanwhile.
                            listFilling = true;
                            this.DroppedDown = false;
                            this.DroppedDown = true;
                            this.Refresh();
                            listFilling = false;
                        }
                        else
                        {
                            this.DroppedDown = false;
                            this.Refresh();
                        }
                    }
                }
                else
                {
                    this.DroppedDown = false;
                    this.Refresh();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Binds an empty list so that no stale items remain.
        /// </summary>
        public void Clear()
        {
            this.DataSource = new List<Cmb>();
        }

        /// <summary>
        /// This loads every row that passes the filter, ordered by the sort column. "WHERE 1=1"
        /// lets a filter that starts with AND be appended without further checks.
        /// </summary>
        private void ComboBoxDbTable_DropDown(object sender, EventArgs e)
        {
            if (listFilling) return;

            if (dbCon == null)
            {
                MsgBox.Show("Geen database-connection ingesteld voor " + this.Name);
                return;
            }

            string codeColumn = "";
            string orderby = "";
            orderby = " ORDER BY " + sortorderColumnName + " ";

            if (codeColumnName != null && codeColumnName != "")
            {
                // Rows with a null or empty code show only the name. For example, code A1 and name
                // Apple give "A1 - Apple", while a null code gives "Apple".
                codeColumn = " CASE WHEN " + codeColumnName + " IS NULL OR " + codeColumnName + " ='' THEN '' ELSE " + codeColumnName + " + ' - ' END + ";
            }

            DataTable dtData = null;

            dtData = dbCon.GetRecordSet("SELECT [" + idColumnName + "] AS [lanrivexID], " +

                codeColumn + nameColumnName + " AS [lanrivexName]"
                + " FROM " + tableName
                + " WHERE 1=1 " + filter + orderby);

            if (dtData == null)
            {
                MsgBox.Show("Fout in de tabel- of colomdefinitie van " + this.Name + ".");
                return;
            }
            else
            {
                List<Cmb> recs = new List<Cmb>();
                foreach (DataRow row in dtData.Rows)
                {
                    recs.Add(new Cmb() { Description = row["lanrivexName"].ToString(), ID = long.Parse(row["lanrivexID"].ToString()) });
                }
                this.DataSource = recs;
            }
        }

        /// <summary>
        /// With Return and nothing selected, the first item is selected and its text copied in.
        /// With a selection, focus moves on through a sent Tab. KeyUp then handles the same Return
        /// as well.
        /// </summary>
        private void ComboBoxDbTable_KeyDown(object sender, KeyEventArgs e)
        {
            // als uiComboBoxControl niet geopend is
            if (e.KeyCode == Keys.Return && this.SelectedItem == null && this.Items.Count > 0)
            {
                this.SelectedIndex = 0;
                this.SelectedItem = this.Items[0];
                this.Text = this.SelectedItem.Text;
                TextReplace();
            }
            // als uiComboBoxControl wel is geopend
            else if (e.KeyCode == Keys.Return && this.SelectedItem != null)
            {
                try
                {
                    SendKeys.Send("{TAB}");
                    TextReplace();
                }
                catch (Exception)
                {
                }
            }
        }

        private void ComboBoxDbTableWithoutId_Leave(object sender, EventArgs e)
        {
            // replace ignore text
            TextReplace();
        }

        /// <summary>
        /// Only the text before the first " - " is kept, and only when that separator starts at
        /// index 2 or later. For example, "A1 - Apple" becomes "A1", but in "X - Apple" the
        /// separator is at index 1 and the text is left unchanged.
        /// </summary>
        private void TextReplace()
        {
            if (this.Text.IndexOf(" - ") > 1)
            {
                this.Text = this.Text.Substring(0, this.Text.IndexOf(" - "));
            }
        }

        /// <summary>
        /// Selecting all the text on entry and on click lets the next keystroke replace it, which
        /// starts a fresh search.
        /// </summary>
        private void ComboBoxDbTableWithoutId_Enter(object sender, EventArgs e)
        {
            this.TextBox.SelectionStart = 0;
            this.TextBox.SelectionLength = this.TextBox.Text.Length;
        }

        private void ComboBoxDbTableWithoutId_Click(object sender, EventArgs e)
        {
            this.TextBox.SelectionStart = 0;
            this.TextBox.SelectionLength = this.TextBox.Text.Length;
        }
    }
}
