/*
 * A small dialog for adding or renaming one named entry in a lookup table, where the table, ID
 * column, name column, FieldTypeID and connection all come from the passed-in selection text box.
 * The one-argument constructor opens it empty for a new entry, and the two-argument one loads the
 * current name by ID. On OK the trimmed name is checked for blanks and for duplicates within the
 * same FieldTypeID, then inserted or updated, and the dialog closes with DialogResult.OK.
 */
using LANRIVEX.Database;
using LANRIVEX.Components;
using System;
using System.Data;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Dialog that adds or renames one entry in the lookup table described by the given
	/// LANRIVEXTextBoxWithSelection, which supplies the connection, table, ID column and name
	/// column.
	/// </summary>
	public class frmField : LANRIVEX.Components.frmLanrivexBaseForm
	{
        private LANRIVEX.Components.LANRIVEXTextBoxWithSelection lanriVexTextBoxWithSelection;
		private System.Windows.Forms.TextBox tbName;
		private System.Windows.Forms.Label label1;
        private LANRIVEX.Components.BButton btnOK;
        private LANRIVEX.Components.BButton btnCancel;
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Zero marks a new entry; any other value is the ID of the row being renamed.
        /// </summary>
        private long fieldID = 0;

        public frmField(LANRIVEXTextBoxWithSelection lanriVexTextBoxWithSelection)
        {
            this.lanriVexTextBoxWithSelection = lanriVexTextBoxWithSelection;
            InitializeComponent();
        }

        public frmField(LANRIVEXTextBoxWithSelection lanriVexTextBoxWithSelection, long fieldID)
        {
            // Runs before loading so that tbName exists when the stored name is written into it.
            InitializeComponent();
            
            this.lanriVexTextBoxWithSelection = lanriVexTextBoxWithSelection;
            this.fieldID = fieldID;
            
            DataTable value = lanriVexTextBoxWithSelection.DataBaseConnection.GetRecordSet("SELECT * FROM " + lanriVexTextBoxWithSelection.TableName + " WHERE " + lanriVexTextBoxWithSelection.IDFieldName + "=" + fieldID);
            // Needs exactly one matching row; otherwise a message is shown, but the dialog still
            // opens with an empty name.
            if (value != null && value.Rows.Count == 1)
            {
                try
                {
                    // Throws if the name column is missing from the row, which the catch below
                    // reports.
                    this.tbName.Text = value.Rows[0][lanriVexTextBoxWithSelection.NameFieldName].ToString();
                    this.Text = this.tbName.Text + " - Veld";                    
                }
                catch (Exception ex)
                {
                    MsgBox.Show("Fout opgetreden bij: LANRIVEXTextBoxWithSelection. De naam van het veld is onjuist. De tabel " + lanriVexTextBoxWithSelection.TableName + " bevat geen veld " + lanriVexTextBoxWithSelection.NameFieldName + ". Error: " + ex.Message);                
                }
            }
            else
            {
                MsgBox.Show("Veld niet gevonden.");          
            }
        }


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}



		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmField));
            this.tbName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new LANRIVEX.Components.BButton();
            this.btnCancel = new LANRIVEX.Components.BButton();
            this.SuspendLayout();
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(96, 17);
            this.tbName.MaxLength = 60;
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(240, 21);
            this.tbName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "Naam:";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(152, 60);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(248, 60);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 25);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Annuleren";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmField
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(354, 103);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbName);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmField";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Nieuw veld toevoegen - Veld";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (tbName.Text.Trim() == "")
            {
                MsgBox.Show("Het naam-veld is verplicht.");        
            }
            else
            {
                DBConnection conn = lanriVexTextBoxWithSelection.DataBaseConnection;
                // Looks for another row with the same FieldTypeID and trimmed name. The ID test
                // excludes the row being edited, so renaming entry 5 to its current name finds
                // nothing. Single quotes are doubled to keep the name literal intact.
                DataTable ownTable = conn.GetRecordSet("SELECT * FROM " + lanriVexTextBoxWithSelection.TableName + " WHERE fieldTypeID=" + lanriVexTextBoxWithSelection.FieldTypeID + " AND " + lanriVexTextBoxWithSelection.NameFieldName + "='" + tbName.Text.Trim().Replace("'", "''") + "' AND " + lanriVexTextBoxWithSelection.IDFieldName + "<>" + fieldID);
                if (ownTable.Rows.Count > 0)
                {
                    MsgBox.Show("Veld bestaat al.");         
                }
                else
                {
                    if (fieldID == 0)
                    {
                        // New rows get only the FieldTypeID and the name; the ID column is not set
                        // here.
                        lanriVexTextBoxWithSelection.DataBaseConnection.InsertSQL(new object[] { new TableField(DataTypes.Numeric, ("FieldTypeID"), lanriVexTextBoxWithSelection.FieldTypeID.ToString()),
                                                                       new TableField(DataTypes.Text, lanriVexTextBoxWithSelection.NameFieldName, tbName.Text.Trim()) }, lanriVexTextBoxWithSelection.TableName);
                    }
                    else
                    {
                        // Only the name column changes; FieldTypeID stays as stored.
                        lanriVexTextBoxWithSelection.DataBaseConnection.UpdateSQL(new object[] { new TableField(DataTypes.Text, lanriVexTextBoxWithSelection.NameFieldName,tbName.Text.Trim()) }, lanriVexTextBoxWithSelection.TableName, fieldID);
                    }

                    // With DialogResult set to OK, the base form's closing handler skips its save
                    // prompt.
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    Close();
                }
            }

        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();        
        }
    }
}
