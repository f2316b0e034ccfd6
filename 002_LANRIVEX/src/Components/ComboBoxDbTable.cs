/*
 * A Janus combo box that lists rows of a configured table through SqlDBConnection and keeps the
 * chosen key in the id field. Each KeyUp runs a search and reopens the list with the matches.
 * Opening the list by hand loads every row that passes Filter, and setting ID looks up one row's
 * text. The listFilling flag keeps the DropDown handler from overwriting a search result, and a
 * timer sends Tab once the list closes on a valid key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LANRIVEX.Database;
using System.Data;
using Janus.Windows.EditControls;

namespace LANRIVEX.Components
{
    /// <summary>
    /// Each entry is a Cmb whose ID is the key column value and whose Description is the name. When
    /// a code column is set and the code is not empty, the name is prefixed with "code - ". An id
    /// of 0 means nothing is chosen.
    /// </summary>
    [ToolboxBitmap(typeof(ComboBox))]
    [DefaultEvent("IdChanged")]
    public class ComboBoxDbTable : UIComboBox
    {
        SqlDBConnection dbCon;
        string tableName;  // Names of the corresponding table, view or stored procedure
        long id = 0;
        string idColumnName = "ID";  // Naam van de koppelcolumn in de tabel, de standaard is ID
        string nameColumnName = "Name";  //Omschrijving die wordt getoond in de filterbox
        string codeColumnName = "";  // Optioneel Code wordt ook getoond in de filterbox (bv. Beroepscode en Studierichting)
        /// <summary>
        /// Used as given in the ORDER BY of the search and full-list queries. Setting a non-empty
        /// CodeColumnName replaces it with the code column.
        /// </summary>
        string sortorderColumnName = "Name";
        /// <summary>
        /// Runs only while the box has focus and after Enter. Its Interval keeps the WinForms
        /// default of 100 ms.
        /// </summary>
        System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// True only while KeyUp reopens the list, so the DropDown handler returns without loading
        /// the full table.
        /// </summary>
        bool listFilling = false;
        /// <summary>
        /// Extra condition, normalized by the Filter setter to start with AND. It is appended after
        /// WHERE in the searches and the full-list query, but the ID setter does not use it.
        /// </summary>
        string filter = "";
        string emptyBoxIdNullValue = "";
        /// <summary>
        /// Holds DroppedDown as seen at the previous timer tick. True here and false now means the
        /// list has just closed.
        /// </summary>
        bool prevDroppendDown = false;
        public event EventHandler IdChanged;
        bool goToNextField =false;

        /// <summary>
        /// ValueMember and DisplayMember bind to the Cmb properties. Standard and unlisted styles
        /// keep the Janus default look, and Woman uses the same blue scheme as Office2007Blue.
        /// </summary>
        public ComboBoxDbTable()
        {
            InitializeComponent();

            this.ValueMember = "ID";
            this.DisplayMember = "Description";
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
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ComboBoxDbTable
            // 
            this.AutoComplete = false;
            this.SelectedItemChanged += new System.EventHandler(this.ComboBoxDbTable_SelectedItemChanged);
            this.Leave += new System.EventHandler(this.ComboBoxDbTable_Leave);
            this.Enter += new System.EventHandler(this.ComboBoxDbTable_Enter);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ComboBoxDbTable_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ComboBoxDbTable_KeyDown);
            this.DropDown += new System.EventHandler(this.ComboBoxDbTable_DropDown);
            this.Click += new System.EventHandler(this.ComboBoxDbTable_Click);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private void ComboBoxDbTable_Click(object sender, EventArgs e)
        {
            this.TextBox.SelectionStart = 0;
            this.TextBox.SelectionLength = this.TextBox.Text.Length;
        }

        /// <summary>
        /// Stops the Tab timer and copies the selected key into id. With no selection id keeps its
        /// last value, and the placeholder or an empty text is shown only when that value is 0.
        /// </summary>
        private void ComboBoxDbTable_Leave(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            prevDroppendDown = false;
            if (this.SelectedItem != null)
            {
                id = long.Parse(this.SelectedItem.Value.ToString());
            }
            if (id ==0)
            {
                if (emptyBoxIdNullValue != null && emptyBoxIdNullValue.Trim() != "")
                {   Text = emptyBoxIdNullValue; }
                else
                {   Text = ""; }
            }
        }
        private void ComboBoxDbTable_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Navigation keys and Tab return early, so they neither rerun the queries nor
                // reset id.
                if (e.KeyCode == System.Windows.Forms.Keys.ShiftKey  ||
                    e.KeyCode == System.Windows.Forms.Keys.Tab ||
                    e.KeyCode == System.Windows.Forms.Keys.Left ||
                    e.KeyCode == System.Windows.Forms.Keys.Right ||
                    e.KeyCode == System.Windows.Forms.Keys.Up ||
                    e.KeyCode == System.Windows.Forms.Keys.Down)
                    return;
                if (dbCon == null)
                {
                    MsgBox.Show("Geen database-connection ingesteld voor " + this.Name);
                    return;
                }
                // Pending window messages run before the query. Resetting id means any edit drops
                // the previous choice until an item is picked again.
                Application.DoEvents();
                id = 0;
                // Up to three queries run, each only if the previous found nothing. With a code
                // column and text "123", the first is an exact match on code or on "code - name",
                // the second is code LIKE '123%', and the third is a name containing 123 or a code
                // starting with it. Text "12" skips the second and third, because both need more
                // than two characters. Without a code column dt is still null, so only the third
                // runs, whatever the length.
                if (Text.Length > 0)
                {
                    DataTable dt = null;
                    string SQL;
                    if (codeColumnName != null && codeColumnName.Length > 0)
                    {
                        // Single quotes in the typed text are doubled so the text stays one SQL
                        // string literal.
                        SQL = "SELECT [" + idColumnName + "] AS [lanrivexID],  CASE WHEN " + codeColumnName + " IS NULL OR " + codeColumnName + " ='' THEN '' ELSE " + codeColumnName + " + ' - ' END + " + nameColumnName + " AS [lanrivexName] FROM " + tableName +
                           " WHERE (" + codeColumnName + " = '" + Text.Replace("'", "''") + "' OR " + codeColumnName + " + ' - ' + " + nameColumnName + " = '" + Text.Replace("'", "''") + "') " + filter + " ORDER BY " + sortorderColumnName;
                           dt = dbCon.GetRecordSet(SQL);                     
                    };
                    // With a code column, a null result from the exact query is reported as a
                    // table or column definition error, and the search stops.
                    if (dt == null && codeColumnName != null && codeColumnName.Length > 0)
                    {
                        MsgBox.Show("Fout in de tabel- of colomdefinitie van " + this.Name + ".");
                        return;
                    }
                    if ((dt == null || dt.Rows.Count == 0) && codeColumnName != null && codeColumnName.Length > 0 && Text.Length > 2)
                    {
                        SQL = "SELECT [" + idColumnName + "] AS [lanrivexID],  CASE WHEN " + codeColumnName + " IS NULL OR " + codeColumnName + " ='' THEN '' ELSE " + codeColumnName + " + ' - ' END + " + nameColumnName + " AS [lanrivexName] FROM " + tableName +
                           " WHERE (" + codeColumnName + " LIKE '" + Text.Replace("'", "''") + "%' OR " + codeColumnName + " + ' - ' + " + nameColumnName + " = '" + Text.Replace("'", "''") + "') " + filter + " ORDER BY " + sortorderColumnName;
                        dt = dbCon.GetRecordSet(SQL);
                     };
                    if (dt == null || dt.Rows.Count == 0 && Text.Length > 2)
                    {
                        dt = dbCon.GetRecordSet("SELECT [" + idColumnName + "] AS [lanrivexID], " +
                                (codeColumnName != null && codeColumnName != "" ? " CASE WHEN " + codeColumnName + " IS NULL OR " + codeColumnName + " ='' THEN '' ELSE " + codeColumnName + " + ' - ' END + " : "") +
                                nameColumnName + " AS [lanrivexName] FROM " + tableName +
                                " WHERE (" + nameColumnName + " LIKE '%" + Text.Replace("'", "''") + "%' " +  (codeColumnName != null && codeColumnName != "" ? "OR " + codeColumnName + " LIKE '" + Text.Replace("'", "''") + "%'" : "") + ") " + filter + " ORDER BY " + sortorderColumnName);
                    }
                    if (dt == null && Text.Length > 2)
                    {
                        MsgBox.Show("Fout in de tabel- of colomdefinitie van " + this.Name + ".");                       
                        return;
                    }
                    // lanrivexID must parse as a long, because Cmb.ID and the id field are long.
                    List<Cmb> aList = new List<Cmb>();
                    foreach (DataRow rw in dt.Rows)
                    {
                        Cmb Combo = new Cmb();
                        Combo.Description = rw["lanrivexName"].ToString();
                        Combo.ID = long.Parse(rw["lanrivexID"].ToString());
                        aList.Add(Combo);
                    }
                    // Text and caret are saved before DataSource is replaced and are written back
                    // afterwards. This lets the user keep typing where they were.
                    int cursorpositie = this.TextBox.SelectionStart;
                    string txt = Text;
                    this.DataSource = aList;

                    Text = txt;
                    this.TextBox.SelectionStart = cursorpositie;                
                    // Return with any matches picks the first one, stores its key, sends Tab to
                    // move on and raises IdChanged. The one-match branch and the many-match branch
                    // below do the same.
                    if (this.Items.Count == 1 && e.KeyCode == System.Windows.Forms.Keys.Return)
                    {
                        this.SelectedItem = this.Items[0];
                        id = (long)SelectedValue;
                        e.Handled = true;
                        SendKeys.Send("{TAB}");
                        if(IdChanged !=null) IdChanged(this, null);
                        return;
                    }
                    if (e.KeyCode == System.Windows.Forms.Keys.Return && this.Items.Count >1)
                    {
                        this.SelectedItem = this.Items[0];
                        id = (long)SelectedValue;
                        e.Handled = true;
                        SendKeys.Send("{TAB}");
                        if (IdChanged != null) IdChanged(this, null);
                        return;
                    }

                    // Closing and then reopening the list makes it show the new matches.
                    // listFilling is raised around this so the DropDown handler leaves them in
                    // place.
                    if (this.Items.Count > 0)
                    {
                        listFilling = true;
                        DroppedDown = false;
                        DroppedDown = true;
                        Refresh();
                        listFilling = false;
                    }
                    else
                    {
                        DroppedDown = false;
                        Refresh();
                    }
                }
                else
                {
                    DroppedDown = false;                
                    Refresh();
                }
            }
            catch (Exception )
            {
            }
        }
        public void Clear()
        {
            this.DataSource = new List<Cmb>();
        }
        /// <summary>
        /// Keeps id in step with the selection, setting it to 0 when nothing is selected, and
        /// raises IdChanged on each change. A parse failure is swallowed, which skips the event.
        /// </summary>
        private void ComboBoxDbTable_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.SelectedItem != null)
                {
                    id = long.Parse(this.SelectedItem.Value.ToString());
                }
                else
                {
                    id = 0;
                }
                if (IdChanged != null) IdChanged(this, null);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Loads every row that passes Filter each time the list is opened by hand.
        /// </summary>
        private void ComboBoxDbTable_DropDown(object sender, EventArgs e)
        {
            if (listFilling) return;
            if (dbCon == null)
            {
                MsgBox.Show("Geen database-connection ingesteld voor " + this.Name);
                return;
            }
            
            string SQL ="";
             string orderBy="";           
             orderBy = " ORDER BY " + sortorderColumnName + " ";
             if (codeColumnName != null && codeColumnName != "")
             {
                 SQL = " CASE WHEN " + codeColumnName + " IS NULL OR " + codeColumnName + " ='' THEN '' ELSE " + codeColumnName + " + ' - ' END + ";
             }            
            // WHERE 1=1 lets a filter that starts with AND be appended directly, and the query
            // also works with an empty filter.
            DataTable dt = dbCon.GetRecordSet("SELECT [" + idColumnName + "] AS [lanrivexID], " + SQL + nameColumnName +
                    " AS [lanrivexName] FROM " + tableName +
                    " WHERE 1=1 " + filter +  orderBy );
            if (dt == null)
            {
                MsgBox.Show("Fout in de tabel- of colomdefinitie van " + this.Name + ".");
                return;
            }            
            List<Cmb> aList = new List<Cmb>();
            foreach (DataRow rw in dt.Rows)
            {
                Cmb Combo = new Cmb();
                Combo.Description = rw["lanrivexName"].ToString();
                Combo.ID = long.Parse(rw["lanrivexID"].ToString());
                aList.Add(Combo);
            }
            this.DataSource = aList;
        }
        private void ComboBoxDbTable_KeyDown(object sender, KeyEventArgs e)
        {
            // Return with matches but no selection selects the first item and calls the selection
            // handler directly. That handler sets id and raises IdChanged, and focus stays in the
            // box.
            if (e.KeyCode == System.Windows.Forms.Keys.Return && this.SelectedItem == null && this.Items.Count >  0)
            {
                this.SelectedIndex = 0;
                this.SelectedItem = this.Items[0];
                ComboBoxDbTable_SelectedItemChanged(null, null);
                this.Text = this.SelectedItem.Text;
                id = long.Parse(this.SelectedItem.Value.ToString());
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Return && this.SelectedItem != null)
            {
                // Return on a selected item with a positive key raises IdChanged and sends Tab. A
                // key of 0, or a value that does not parse, leaves focus here.
                try
                {
                    id = long.Parse(this.SelectedItem.Value.ToString());
                    if (id > 0)
                    {
                        if (IdChanged != null) IdChanged(this, null);
                        e.Handled = true;
                        SendKeys.Send("{TAB}");
                        return;
                    }
                }
                catch (Exception )
                { }
            }
        }
        public SqlDBConnection DataBaseConnection
        {
            get { return dbCon; }
            set { dbCon = value; }
        }

        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }
        public string IdColumnName
        {
            get { return idColumnName; }
            set { idColumnName = value; }
        }
        /// <summary>
        /// A non-empty code column also becomes the sort column, so set SortorderColumnName after
        /// this property to sort by something else.
        /// </summary>
        public string CodeColumnName
        {
            get { return codeColumnName; }
            set
            {
                codeColumnName = value;
                if (codeColumnName != null && codeColumnName != "")
                {
                    sortorderColumnName = codeColumnName;
                }
            }
        }
        public string SortorderColumnName
        {
            get { return sortorderColumnName; }
            set
            { sortorderColumnName = value; }
        }
        /// <summary>
        /// Copies the value into the sort column only when that column is null or empty. Because
        /// the sort column starts as "Name", this happens only after it has been cleared.
        /// </summary>
        public string NameColumnName
        {
            get { return nameColumnName; }
            set
            {
                if (sortorderColumnName == null || sortorderColumnName.Length < 1)
                {
                    sortorderColumnName = value;
                }
                nameColumnName = value;
            }
        }
        /// <summary>
        /// Looks up the name alone for the current id, matching on the id column. Returns ""
        /// without a connection or unless exactly one row comes back.
        /// </summary>
        public string NameWithoutCode
        { get { 
                if (dbCon != null)
                {
                    // Uses the stored id field, not the ID getter, so a selection whose key has
                    // not yet been copied into id is not seen.
                    DataTable dtT = dbCon.GetRecordSet("SELECT " + nameColumnName + " FROM " + tableName + " WHERE " + idColumnName + "=" + id);
                    if (dtT == null) { MsgBox.Show("Fout in de tabel- of colomdefinitie van " + this.Name + "."); return ""; }
                    if (dtT.Rows.Count == 1)
                    {
                        return dtT.Rows[0][0].ToString();
                    }
                }
                return "";
            }
        }
        public long ID
        {
            get
            {
                // When no positive key is stored but an item is selected, the key is taken from
                // the selected value and kept in id.
                if (id <1 && SelectedItem != null )
                {
                    id = long.Parse(this.SelectedValue.ToString());
                }
                return id;
            }
            set
            {             
                // Zero clears the text and the selection. Other values need a connection and are
                // ignored without one.
                if (value ==0)
                {
                    id = 0;
                    Text = "";
                    this.SelectedItem = null;
                } 
                else if (dbCon != null)
                {
                    string kode = "";
                    // Matches on the key only, so Filter does not apply here. The list items are
                    // not reloaded, and only Text is set.
                    string filt = " AND " + idColumnName + "=" + value;
                    
                    if (codeColumnName != null && codeColumnName != "")
                    {
                        kode = " CASE WHEN " + codeColumnName + " IS NULL OR " + codeColumnName + " ='' THEN '' ELSE " + codeColumnName + " + ' - ' END + ";
                    }
                    DataTable dt = dbCon.GetRecordSet("SELECT [" + idColumnName + "] AS [lanrivexID], " + kode + nameColumnName +
                                    " AS [lanrivexName] FROM " + tableName +
                                    " WHERE 1=1 " + filt );
                    if (dt == null)
                    {
                        MsgBox.Show("Fout in de tabel- of colomdefinitie van " + this.Name + ".");                      
                    }
                    else
                    {
                        // id changes only when exactly one row comes back, and the text comes from
                        // column 1, the name expression. With no rows or several rows, id and Text
                        // keep their old values.
                        if (dt.Rows.Count == 1)
                        {
                            this.Text = dt.Rows[0][1].ToString();
                            id = value;                           
                        }
                    }
                }
            }
        }
        public string Filter
        {
            get { return filter; }
            set
            {
                // "Active = 1" becomes " AND Active = 1 ", while "and Active = 1" is only padded
                // with spaces. An empty value stays empty.
                filter = value.Trim();
                if (filter.Length > 0)
                {
                    if (! filter.ToLower().StartsWith("and") )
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
        public string EmptyBoxIdNullValue
        {
            get { return emptyBoxIdNullValue; }
            set 
            {
                emptyBoxIdNullValue = value;
                // The placeholder is applied at once when no key is chosen, without waiting for
                // focus to leave.
                if (id == 0)
                {   
                    if (emptyBoxIdNullValue != null && emptyBoxIdNullValue.Trim().Length >0 )
                    {this.Text = emptyBoxIdNullValue; }
                    else { this.Text = "";  }                    
                }
            }
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Sends Tab and stops the timer until the next Enter when goToNextField is set, or
            // when all of these hold: the list was open at the last tick, it is now closed, and ID
            // returns a positive key, as after a mouse pick. Reading ID here may also copy the
            // selected key into id.
            if ((prevDroppendDown && ! DroppedDown  && ID > 0) || goToNextField)
            {
                SendKeys.Send("{TAB}");
                timer1.Enabled = false;
            }
            prevDroppendDown = DroppedDown;
        }

        private void ComboBoxDbTable_Enter(object sender, EventArgs e)
        {
            timer1.Enabled = true;
            prevDroppendDown = false;
        }
    }
}
