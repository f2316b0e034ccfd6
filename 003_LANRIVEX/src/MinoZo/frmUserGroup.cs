/*
 * Edits a user group in three tabs: name and description, members, and rights. A groupID of 0
 * marks a new group; Save inserts the group and replaces it with the new ID, or updates an
 * existing group, and stores the checked rights. Member changes are written to tblUsers_UserGroups
 * at once. For a new group, each member action first calls Save so a real groupID exists, and the
 * grids are refreshed afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using LANRIVEX.Database;
using LANRIVEX.Components;
using LANRIVEX.MinoZo;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LANRIVEX.MinoZo {
	/// <summary>
	/// Summary description for frmUserGroup.
	/// </summary>
	public class frmUserGroup : LANRIVEX.Components.frmLanrivexBaseForm
	{
		[DllImport("user32.dll", EntryPoint="GetKeyState")]
		private static extern int GetKeyState( int nVirtKey);
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Zero until the group row exists; the member queries, the rights query and SaveRights all
		/// use this value.
		/// </summary>
		private long groupID = 0;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private LANRIVEX.Components.LANRIVEXGrid availGrid;
		private LANRIVEX.Components.LANRIVEXGrid selectedGrid;
		private System.Windows.Forms.Button btnAddAll;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnRemoveAll;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbGroupName;
		private System.Windows.Forms.TextBox tbDescription;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabUserGroup;
		private System.Windows.Forms.TabPage tabUsers;
		private System.Windows.Forms.TabPage tabRights;
        /// <summary>
        /// Ordered flat list: a right with a null Parent becomes a root node, and each later right
        /// is attached under the most recent root.
        /// </summary>
        private List<Right> lstRights;
		private TreeView treeViewRights;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
	
		/// <summary>
		/// New group: every active user is offered, while selectedGrid gets no data source until
		/// Save assigns an ID.
		/// </summary>
		public frmUserGroup(List<Right> lstRights)
		{
			InitializeComponent();
			this.lstRights = lstRights;
			this.Text = "Nieuwe gebruikersgroep toevoegen - Gebruikersgroep";
			/*when new, we dont have groupID so every user can be added*/
			availGrid.SetDataSource("SELECT userID AS ID, LTRIM(userFirstName+ RTRIM(' '+userAdd)+' '+userSurName) as Gebruiker FROM tblUsers WHERE (inactive IS NULL OR inactive<>1) ORDER BY userSurName","AvailUserGrid",clsModule.DatabaseConnection,new int[]{0,170},false);
            this.SetRightGrids();
		}
	
		public frmUserGroup(long groupID, List<Right> lstRights)
		{
			this.groupID = groupID;
            this.lstRights = lstRights;
			// With groupID 0 the constructor returns before InitializeComponent, so none of the
			// form's controls are created.
			if (groupID == 0)
			{
				MsgBox.Show("Geen geldig groupID");
				return;
			}
			InitializeComponent();
			DataTable tblUserGroup;
			tblUserGroup = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUserGroups WHERE ID=" + groupID);

			// Any row count other than exactly one ends in an exception.
			if (tblUserGroup != null && tblUserGroup.Rows.Count == 1)
			{
				tbGroupName.Text = tblUserGroup.Rows[0]["groupName"].ToString();
				tbDescription.Text = tblUserGroup.Rows[0]["description"].ToString();

				this.Text = tbGroupName.Text + " - Gebruikersgroep";

				// Offers only active users who are not yet linked to this group.
				availGrid.SetDataSource(
					"SELECT mi.userID AS ID, LTRIM(mi.userFirstName+ RTRIM(' '+mi.userAdd)+' '+mi.userSurName) AS Gebruiker " + 
					" FROM tblUsers mi WHERE (mi.inactive IS NULL OR mi.inactive<>1) AND mi.userID NOT IN " + 
					"(SELECT ur.userID FROM tblUsers_UserGroups AS ur WHERE ur.usergroupID=" + groupID + ") " + 
					" ORDER BY mi.userSurName"
					,"AvailUserGrid",clsModule.DatabaseConnection,new int[]{0,170},false);

				// The ID column here is the link row's ID in tblUsers_UserGroups, not the user's
				// ID; the remove actions delete by it.
				selectedGrid.SetDataSource("SELECT ur.ID, mi.userFirstName+ RTRIM(' '+mi.userAdd)+' '+mi.userSurName AS Gebruiker " + 
					"FROM tblUsers_UserGroups AS ur LEFT JOIN tblUsers AS mi ON mi.userID=ur.userID WHERE ur.userGroupID=" + groupID +
					" ORDER BY mi.userSurName "
					,"SelectedUserGrid",clsModule.DatabaseConnection,new int[]{0,170},false);
				this.SetRightGrids();
			}
			else
				throw new System.Exception("Gebruikersgroep niet gevonden");
		}

		/// <summary>
		/// Rebuilds the checkbox tree from lstRights and checks each right whose Id, compared as a
		/// string, appears in tblUserGroups_Rights for the current groupID. The first right must
		/// have a null Parent, because child rights are attached to lastAddedNode.
		/// </summary>
		private void SetRightGrids()
		{
			this.treeViewRights.Nodes.Clear();
		    TreeNode lastAddedNode = null;
			DataTable dtRightsUserGroups = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUserGroups_Rights WHERE UserGroupId="+this.groupID);
			foreach (Right r in this.lstRights)
			{
				bool found = false;
				foreach (DataRow drRightUserGroup in dtRightsUserGroups.Rows)
				{
                    if (drRightUserGroup["rightId"].ToString() == r.Id.ToString())
                    {
                        found = true;
                        break;
                    }
				}
			    RightTreeNode ntRight = new RightTreeNode(r);
                if (found)
                {
                    ntRight.Checked = true;
                }
                else
                {
                    ntRight.Checked = false;
                }
				if (r.Parent == null)
			    {
			        lastAddedNode = ntRight;
			        this.treeViewRights.Nodes.Add(ntRight);
			    }
                else
                {
                    // Every non-root right attaches to the latest root, whatever its Parent, so
                    // the tree has only two levels.
                    lastAddedNode.Nodes.Add(ntRight);
                }
			}
			this.treeViewRights.ExpandAll();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUserGroup));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.tbGroupName = new System.Windows.Forms.TextBox();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabUserGroup = new System.Windows.Forms.TabPage();
			this.tbDescription = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tabUsers = new System.Windows.Forms.TabPage();
			this.btnRemoveAll = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnAddAll = new System.Windows.Forms.Button();
			this.selectedGrid = new LANRIVEX.Components.LANRIVEXGrid();
			this.availGrid = new LANRIVEX.Components.LANRIVEXGrid();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.tabRights = new System.Windows.Forms.TabPage();
			this.treeViewRights = new System.Windows.Forms.TreeView();
			this.label6 = new System.Windows.Forms.Label();
			this.tabControl.SuspendLayout();
			this.tabUserGroup.SuspendLayout();
			this.tabUsers.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.selectedGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.availGrid)).BeginInit();
			this.tabRights.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(307, 304);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 10;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(411, 304);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 11;
			this.btnCancel.Text = "Annuleren";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 24;
			this.label1.Text = "Groepnaam:";
			// 
			// tbGroupName
			// 
			this.tbGroupName.Location = new System.Drawing.Point(128, 16);
			this.tbGroupName.Name = "tbGroupName";
			this.tbGroupName.Size = new System.Drawing.Size(312, 20);
			this.tbGroupName.TabIndex = 1;
			this.tbGroupName.Tag = "groupName";
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabUserGroup);
			this.tabControl.Controls.Add(this.tabUsers);
			this.tabControl.Controls.Add(this.tabRights);
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(499, 288);
			this.tabControl.TabIndex = 47;
			// 
			// tabUserGroup
			// 
			this.tabUserGroup.Controls.Add(this.tbDescription);
			this.tabUserGroup.Controls.Add(this.label2);
			this.tabUserGroup.Controls.Add(this.label1);
			this.tabUserGroup.Controls.Add(this.tbGroupName);
			this.tabUserGroup.Location = new System.Drawing.Point(4, 22);
			this.tabUserGroup.Name = "tabUserGroup";
			this.tabUserGroup.Size = new System.Drawing.Size(491, 262);
			this.tabUserGroup.TabIndex = 0;
			this.tabUserGroup.Text = "Gebruikersgroep";
			// 
			// tbDescription
			// 
			this.tbDescription.Location = new System.Drawing.Point(128, 40);
			this.tbDescription.Multiline = true;
			this.tbDescription.Name = "tbDescription";
			this.tbDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbDescription.Size = new System.Drawing.Size(312, 88);
			this.tbDescription.TabIndex = 3;
			this.tbDescription.Tag = "description";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 25;
			this.label2.Text = "Omschrijving:";
			// 
			// tabUsers
			// 
			this.tabUsers.Controls.Add(this.btnRemoveAll);
			this.tabUsers.Controls.Add(this.btnRemove);
			this.tabUsers.Controls.Add(this.btnAdd);
			this.tabUsers.Controls.Add(this.btnAddAll);
			this.tabUsers.Controls.Add(this.selectedGrid);
			this.tabUsers.Controls.Add(this.availGrid);
			this.tabUsers.Controls.Add(this.label4);
			this.tabUsers.Controls.Add(this.label3);
			this.tabUsers.Location = new System.Drawing.Point(4, 22);
			this.tabUsers.Name = "tabUsers";
			this.tabUsers.Size = new System.Drawing.Size(491, 262);
			this.tabUsers.TabIndex = 1;
			this.tabUsers.Text = "Gebruikers van deze groep";
			// 
			// btnRemoveAll
			// 
			this.btnRemoveAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnRemoveAll.Location = new System.Drawing.Point(232, 152);
			this.btnRemoveAll.Name = "btnRemoveAll";
			this.btnRemoveAll.Size = new System.Drawing.Size(24, 24);
			this.btnRemoveAll.TabIndex = 7;
			this.btnRemoveAll.Text = "<<";
			this.btnRemoveAll.Click += new System.EventHandler(this.btnRemoveAll_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnRemove.Location = new System.Drawing.Point(232, 184);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(24, 24);
			this.btnRemove.TabIndex = 6;
			this.btnRemove.Text = "<";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnAdd.Location = new System.Drawing.Point(232, 40);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(24, 24);
			this.btnAdd.TabIndex = 5;
			this.btnAdd.Text = ">";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnAddAll
			// 
			this.btnAddAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnAddAll.Location = new System.Drawing.Point(232, 72);
			this.btnAddAll.Name = "btnAddAll";
			this.btnAddAll.Size = new System.Drawing.Size(24, 24);
			this.btnAddAll.TabIndex = 4;
			this.btnAddAll.Text = ">>";
			this.btnAddAll.Click += new System.EventHandler(this.btnAddAll_Click);
			// 
			// selectedGrid
			// 
			this.selectedGrid.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
			this.selectedGrid.AutomaticLinkExecution = true;
			this.selectedGrid.EnterKeyBehavior = Janus.Windows.GridEX.EnterKeyBehavior.Default;
			this.selectedGrid.Font = new System.Drawing.Font("Arial", 9F);
			this.selectedGrid.GroupByBoxVisible = false;
			this.selectedGrid.HideSelection = Janus.Windows.GridEX.HideSelection.None;
			this.selectedGrid.Location = new System.Drawing.Point(264, 32);
			this.selectedGrid.Name = "selectedGrid";
			this.selectedGrid.RefreshAfterDoubleClick = true;
			this.selectedGrid.Size = new System.Drawing.Size(208, 184);
			this.selectedGrid.TabIndex = 3;
			this.selectedGrid.ThemedAreas = Janus.Windows.GridEX.ThemedArea.None;
			this.selectedGrid.UseEmailLink = true;
			this.selectedGrid.UseFieldSelector = false;
			this.selectedGrid.LANRIVEXDoubleClicked += new LANRIVEX.Components.LANRIVEXGrid.LANRIVEXDoubleClickedHandler(this.selectedGrid_LANRIVEXDoubleClicked);
			// 
			// availGrid
			// 
			this.availGrid.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
			this.availGrid.AutomaticLinkExecution = true;
			this.availGrid.EnterKeyBehavior = Janus.Windows.GridEX.EnterKeyBehavior.Default;
			this.availGrid.Font = new System.Drawing.Font("Arial", 9F);
			this.availGrid.GroupByBoxVisible = false;
			this.availGrid.HideSelection = Janus.Windows.GridEX.HideSelection.None;
			this.availGrid.Location = new System.Drawing.Point(16, 32);
			this.availGrid.Name = "availGrid";
			this.availGrid.RefreshAfterDoubleClick = true;
			this.availGrid.Size = new System.Drawing.Size(208, 184);
			this.availGrid.TabIndex = 2;
			this.availGrid.ThemedAreas = Janus.Windows.GridEX.ThemedArea.None;
			this.availGrid.UseEmailLink = true;
			this.availGrid.UseFieldSelector = false;
			this.availGrid.LANRIVEXDoubleClicked += new LANRIVEX.Components.LANRIVEXGrid.LANRIVEXDoubleClickedHandler(this.availGrid_LANRIVEXDoubleClicked);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(264, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(160, 16);
			this.label4.TabIndex = 1;
			this.label4.Text = "Gebruikers van deze groep:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 16);
			this.label3.TabIndex = 0;
			this.label3.Text = "Beschikbare gebruikers:";
			// 
			// tabRights
			// 
			this.tabRights.Controls.Add(this.treeViewRights);
			this.tabRights.Controls.Add(this.label6);
			this.tabRights.Location = new System.Drawing.Point(4, 22);
			this.tabRights.Name = "tabRights";
			this.tabRights.Size = new System.Drawing.Size(491, 262);
			this.tabRights.TabIndex = 2;
			this.tabRights.Text = "Rechten";
			// 
			// treeViewRights
			// 
			this.treeViewRights.CheckBoxes = true;
			this.treeViewRights.Location = new System.Drawing.Point(19, 35);
			this.treeViewRights.Name = "treeViewRights";
			this.treeViewRights.Size = new System.Drawing.Size(342, 212);
			this.treeViewRights.TabIndex = 9;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(16, 16);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(128, 16);
			this.label6.TabIndex = 8;
			this.label6.Text = "Rechten:";
			// 
			// frmUserGroup
			// 
			this.AcceptButtonForSave = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(518, 335);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmUserGroup";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmUser_KeyPress);
			this.tabControl.ResumeLayout(false);
			this.tabUserGroup.ResumeLayout(false);
			this.tabUserGroup.PerformLayout();
			this.tabUsers.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.selectedGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.availGrid)).EndInit();
			this.tabRights.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns false after showing a message when the name is blank or already used, or when
		/// the existing row is missing. Otherwise it returns the result of the update, or whether
		/// the insert produced a nonzero ID.
		/// </summary>
		private bool Save()
		{
			DataTable tblGroups, tblUserGroup;

			//CHECKS
			if (tbGroupName.Text.Trim() == "")
			{
				tabControl.SelectedTab = tabUserGroup;
				tbGroupName.Focus();
				MsgBox.Show("Het veld groepnaam is verplicht.");
				return false;
			}
			
			// Quotes are doubled for the SQL literal, and the group's own ID is excluded, so
			// renaming a group to its own name passes. A null result is treated as a duplicate.
			tblGroups = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUserGroups WHERE groupname='" + tbGroupName.Text.Replace("'", "''") + "' AND ID<>" + groupID);
			if (tblGroups == null || tblGroups.Rows.Count > 0)
			{
				tabControl.SelectedTab = tabUserGroup;
				tbGroupName.Focus();
				MsgBox.Show("Gebruikersgroep bestaat al.");
				return false;
			}

			if (groupID > 0)
			{
				tblUserGroup = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUserGroups WHERE ID=" + groupID);
				if (tblUserGroup == null || tblUserGroup.Rows.Count != 1)
				{
					MsgBox.Show("Gebruikersgroep niet gevonden.");
					return false;
				}
				
				// Rights are saved before the group row is updated, and saving them does not
				// depend on the update's result.
				SaveRights();

                // The controls passed carry their column names in their Tag values ("description",
                // "groupName").
                return clsModule.DatabaseConnection.UpdateSQL(new object[]{tbDescription,tbGroupName}, "tblUserGroups",groupID);
			}
			else
			{
				// Must come before the grid queries below, because they embed groupID as a
				// literal.
				groupID = clsModule.DatabaseConnection.InsertSQL(new object[]{tbDescription,tbGroupName},"tblUserGroups");
				
				/*groupID changed now => refresh query*/
				availGrid.SetDataSource(
					"SELECT mi.userID AS ID, LTRIM(mi.userFirstName+ RTRIM(' '+mi.userAdd)+' '+mi.userSurName) AS Gebruiker " + 
					" FROM tblUsers mi WHERE (mi.inactive IS NULL OR mi.inactive<>1) AND mi.userID NOT IN " + 
					"(SELECT ur.userID FROM tblUsers_UserGroups AS ur WHERE ur.usergroupID=" + groupID + ") " + 
					" ORDER BY mi.userSurName"
					,"AvailUserGrid",clsModule.DatabaseConnection, new int[]{0,170},false);

				selectedGrid.SetDataSource("SELECT ur.ID, mi.userFirstName+ RTRIM(' '+mi.userAdd)+' '+mi.userSurName AS Gebruiker " + 
					"FROM tblUsers_UserGroups AS ur LEFT JOIN tblUsers AS mi ON mi.userID=ur.userID WHERE ur.userGroupID=" + groupID +
					" ORDER BY mi.userSurName "
					,"SelectedUserGrid",clsModule.DatabaseConnection,new int[]{0,170},false);
				
                // Rights are saved under the new ID first, and SetRightGrids then reloads the tree
                // from the stored rows.
                this.SaveRights();
                this.SetRightGrids();
				return groupID != 0;
			}
		}

		/// <summary>
		/// Visits only top-level nodes; each RightTreeNode saves itself for the current groupID.
		/// </summary>
		private void SaveRights()
		{
			foreach (TreeNode ntRight in treeViewRights.Nodes)
			{
				RightTreeNode rightNode = ntRight as RightTreeNode;
				if (rightNode != null)
				{
					rightNode.Save(groupID);
				}
			}
		}
		
		/// <summary>
		/// The dialog closes only when Save succeeds; on failure Save has already shown a message
		/// and the form stays open.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (this.Save())
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#region grid stuff

		/// <summary>
		/// Proceeds only if the group already exists or Save succeeds now, and a row is selected;
		/// ID here is the user's ID.
		/// </summary>
		private void availGrid_LANRIVEXDoubleClicked(long ID)
		{
			if (!(groupID <= 0 && !Save() || availGrid.GridEX.SelectedItems.Count == 0))
			{
				base.SomethingChanged = true;
				clsModule.DatabaseConnection.ExecuteQuery("INSERT INTO tblUsers_UserGroups( userID, usergroupID ) VALUES(" + ID + "," + groupID + ")");
				availGrid.RefreshQuery();
				selectedGrid.RefreshQuery();
			}
		}

		/// <summary>
		/// ID is the link row's ID, so only that one membership is deleted.
		/// </summary>
		private void selectedGrid_LANRIVEXDoubleClicked(long ID)
		{
			if (!(groupID <= 0 && !Save() || selectedGrid.GridEX.SelectedItems.Count == 0))
			{
				base.SomethingChanged = true;
				clsModule.DatabaseConnection.ExecuteQuery("DELETE FROM tblUsers_UserGroups WHERE ID=" + ID);
				availGrid.RefreshQuery();
				selectedGrid.RefreshQuery();
			}
		}

		#endregion

		#region buttons
		/// <summary>
		/// Enter and Return are turned into Tab, so pressing Enter moves focus to the next control.
		/// </summary>
		private void frmUser_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\n' || e.KeyChar == '\r')
			{
				e.Handled = true;
				SendKeys.Send("{TAB}");
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			if (availGrid.GridEX.SelectedItems.Count > 0)
			{
				// Column 0 holds the user ID. It is read before Save, because saving a new group
				// rebinds availGrid.
				string selGemeenteID = availGrid.GridEX.GetValue(0).ToString();
				if (groupID <= 0 && !Save())
				{
					return;
				}
				base.SomethingChanged = true;
				clsModule.DatabaseConnection.ExecuteQuery("INSERT INTO tblUsers_UserGroups( userID, userGroupID ) VALUES(" + selGemeenteID + "," + groupID + ")");
				availGrid.RefreshQuery();
				selectedGrid.RefreshQuery();
			}
		}

		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			if (!(groupID <= 0 && !Save() || selectedGrid.GridEX.SelectedItems.Count == 0))
			{
				base.SomethingChanged = true;
				// Column 0 of selectedGrid is the link row ID.
				clsModule.DatabaseConnection.ExecuteQuery("DELETE FROM tblUsers_UserGroups WHERE ID=" + selectedGrid.GridEX.GetValue(0));
				availGrid.RefreshQuery();
				selectedGrid.RefreshQuery();
			}
		}

		/// <summary>
		/// Deletes every membership of the group, not just the selected rows.
		/// </summary>
		private void btnRemoveAll_Click(object sender, System.EventArgs e)
		{
			if (!(groupID <= 0 && !Save()))
			{
				base.SomethingChanged = true;
				clsModule.DatabaseConnection.ExecuteQuery("DELETE FROM tblUsers_UserGroups WHERE usergroupID=" + groupID);
				availGrid.RefreshQuery();
				selectedGrid.RefreshQuery();
			}
		}

		private void btnAddAll_Click(object sender, System.EventArgs e)
		{
			// Runs before the Save check, with whatever groupID holds at this moment, and clears
			// the existing links so no user is linked twice.
			clsModule.DatabaseConnection.ExecuteQuery("DELETE FROM tblUsers_UserGroups WHERE usergroupID=" + groupID);
			DataTable tblAllGemeentes = clsModule.DatabaseConnection.GetRecordSet("SELECT * FROM tblUsers WHERE inactive IS NULL OR inactive<>1");
			
			if (!(tblAllGemeentes == null || groupID <= 0 && !Save()))
			{
				base.SomethingChanged = true;
				// Inserts one link per active user; the grids are refreshed even when the table is
				// null or Save failed.
				for(int i = 0;i<tblAllGemeentes.Rows.Count;i++)
				{
					clsModule.DatabaseConnection.ExecuteQuery("INSERT INTO tblUsers_UserGroups( userID, userGroupID) VALUES(" + tblAllGemeentes.Rows[i]["userID"] + "," + groupID + ")");
				}
			}
			
			availGrid.RefreshQuery();
			selectedGrid.RefreshQuery();
		}

		#endregion
	}
}
