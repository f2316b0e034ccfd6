/*
 * Grid view of all user groups with commands to add, edit and delete them. It mirrors the user
 * view, but hands the rights list from its constructor to every group form it opens. The
 * constructor stores that list, clears isBuildingForm and loads the grid, and each successful
 * change refreshes the query and reports the new row count. Menu items reuse the toolbar and
 * double-click handlers, and CheckToolBar enables Delete only while the focused grid has a
 * selected row.
 */
namespace LANRIVEX.MinoZo
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using LANRIVEX.View;
	using LANRIVEX.Components;
	using System.Collections.Generic;

	/// <summary>
	/// Summary description for vwUserGroup.
	/// </summary>
	public class vwUserGroup : vwViewBase
	{

		private System.Windows.Forms.ToolBarButton btnNewuserGroup;
		private System.Windows.Forms.ToolBarButton btnDelete;

		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem miChange;
		private System.Windows.Forms.MenuItem miDelete;
		private System.Windows.Forms.MenuItem miNew;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.MenuItem menuItem1;
        /// <summary>
        /// Rights list received once at construction and passed unchanged to frmUserGroup for both
        /// new and existing groups.
        /// </summary>
        private List<Right> lstRights;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		public vwUserGroup(List<Right> lstRights)
		{
			InitializeComponent();
            this.lstRights = lstRights;
			// Must be false before SetMainQuery, which returns at once while it is set.
			isBuildingForm = false;
			SetMainQuery();
			CheckToolBar();
		}

		private void SetMainQuery()
		{
			if (isBuildingForm)
			{
				return;
			}

			// Unlike the user query, this has no inactive filter, so every group row is listed,
			// sorted by name; the ID column feeds edit and delete.
			mainGrid.SetDataSource("SELECT ID, groupName AS Gebruikersgroep, description AS Omschrijving "	+
									"FROM tblUserGroups "																					+
									"ORDER BY groupName", "Usergroups", clsModule.DatabaseConnection, null, false, 4);

			OnTotalRowCountChange(new RowCountEventArgs(mainGrid.RowCount));
		}


		#region Component Designer generated code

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


		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(vwUserGroup));
            this.btnNewuserGroup = new System.Windows.Forms.ToolBarButton();
            this.btnDelete = new System.Windows.Forms.ToolBarButton();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.miChange = new System.Windows.Forms.MenuItem();
            this.miNew = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miDelete = new System.Windows.Forms.MenuItem();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.paGrid.SuspendLayout();
            this.paMainGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainGrid)).BeginInit();
            this.paBottomGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bottomGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // toolbar
            // 
            this.toolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.btnNewuserGroup,
            this.toolBarButton1,
            this.btnDelete});
            this.toolbar.ButtonSize = new System.Drawing.Size(137, 22);
            this.toolbar.Size = new System.Drawing.Size(960, 28);
            this.toolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolbar_ButtonClick);
            // 
            // imgToolbars
            // 
            this.imgToolbars.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgToolbars.ImageStream")));
            this.imgToolbars.Images.SetKeyName(0, "");
            this.imgToolbars.Images.SetKeyName(1, "");
            this.imgToolbars.Images.SetKeyName(2, "");
            this.imgToolbars.Images.SetKeyName(3, "user.ico");
            this.imgToolbars.Images.SetKeyName(4, "");
            // 
            // paGrid
            // 
            this.paGrid.Location = new System.Drawing.Point(0, 28);
            this.paGrid.Size = new System.Drawing.Size(960, 412);
            // 
            // splitter
            // 
            this.splitter.Location = new System.Drawing.Point(0, 249);
            // 
            // paMainGrid
            // 
            this.paMainGrid.Size = new System.Drawing.Size(960, 412);
            // 
            // mainGrid
            // 
            this.mainGrid.ContextMenu = this.contextMenu;
            this.mainGrid.Size = new System.Drawing.Size(960, 384);
            this.mainGrid.Leave += new System.EventHandler(this.mainGrid_Leave);
            this.mainGrid.Enter += new System.EventHandler(this.mainGrid_Enter);
            this.mainGrid.LANRIVEXDoubleClicked += new LANRIVEX.Components.LANRIVEXGrid.LANRIVEXDoubleClickedHandler(this.mainGrid_LANRIVEXDoubleClicked);
            // 
            // paBottomGrid
            // 
            this.paBottomGrid.Location = new System.Drawing.Point(0, 252);
            // 
            // gpFilter
            // 
            this.gpFilter.Size = new System.Drawing.Size(960, 0);
            this.gpFilter.Visible = false;
            // 
            // laMainTitle
            // 
            this.laMainTitle.ImageIndex = 4;
            this.laMainTitle.Text = " Gebruikersgroepen";
            // 
            // btnNewuserGroup
            // 
            this.btnNewuserGroup.ImageIndex = 4;
            this.btnNewuserGroup.Name = "btnNewuserGroup";
            this.btnNewuserGroup.Tag = "newUserGroup";
            this.btnNewuserGroup.Text = "Nieuwe gebruikergroep";
            this.btnNewuserGroup.ToolTipText = "Nieuwe gebruikersgroep toevoegen";
            // 
            // btnDelete
            // 
            this.btnDelete.ImageIndex = 1;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Tag = "delete";
            this.btnDelete.Text = "Verwijderen";
            this.btnDelete.ToolTipText = "Item verwijderen";
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miChange,
            this.miNew,
            this.menuItem1,
            this.miDelete});
            // 
            // miChange
            // 
            this.miChange.Index = 0;
            this.miChange.Text = "Wijzigen";
            this.miChange.Click += new System.EventHandler(this.miChange_Click);
            // 
            // miNew
            // 
            this.miNew.Index = 1;
            this.miNew.Text = "Nieuwe gebruikersgroep";
            this.miNew.Click += new System.EventHandler(this.miNew_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 2;
            this.menuItem1.Text = "-";
            // 
            // miDelete
            // 
            this.miDelete.Index = 3;
            this.miDelete.Text = "Verwijderen";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // vwUserGroup
            // 
            this.BottomGridVisible = false;
            this.Name = "vwUserGroup";
            this.ParentChanged += new System.EventHandler(this.vwUserGroup_ParentChanged);
            this.paGrid.ResumeLayout(false);
            this.paMainGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainGrid)).EndInit();
            this.paBottomGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bottomGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private void toolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Only "newUserGroup" and "delete" are handled; these tags are assigned to the buttons
			// in InitializeComponent.
			switch(e.Button.Tag.ToString())
			{
				case "newUserGroup" :
                    try
                    {
                        frmUserGroup frmUserGroup = new frmUserGroup(lstRights);
                        // Refreshes only on OK, so a cancelled form leaves the grid untouched.
                        if (frmUserGroup.ShowDialog() == DialogResult.OK)
                        {
                            mainGrid.RefreshQuery();
                            OnTotalRowCountChange(new RowCountEventArgs(mainGrid.RowCount));
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.Show("Fout in gebruikersgroep-formulier: " + ex.Message +". Calling function: LANRIVEX.MinoZo.vwUserGroup.toolbar_ButtonClick");
                    }
					break;
				case "delete" :
					if(mainGrid.SelectedItems.Count > 0)
					{
						// Removes the group through clsUser.DeleteUserGroup using the current
						// row's ID; a false result leaves the grid as it is.
						if(clsUser.DeleteUserGroup(long.Parse(mainGrid.GetValue("ID").ToString())))
						{
							mainGrid.RefreshQuery();
							OnTotalRowCountChange(new RowCountEventArgs(mainGrid.RowCount));
						}
					}
					break;
			}
			CheckToolBar();
		}

		private void mainGrid_LANRIVEXDoubleClicked(long ID)
		{
			// Toon het gebruikersgroep-formulier met het ontvangen gebruikersgroep als basis record
            try
            {
                frmUserGroup frmUserGroup = new frmUserGroup(ID, lstRights);
                if (frmUserGroup.ShowDialog() == DialogResult.OK)
                {
                    mainGrid.RefreshQuery();
                    OnTotalRowCountChange(new RowCountEventArgs(mainGrid.RowCount));
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show("Fout in gebruikersgroep-formulier: " + ex.Message + ". Calling function: LANRIVEX.MinoZo.vwUserGroup.mainGrid_LANRIVEXDoubleClicked");
            }
		}

		private void miNew_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.ToolBarButtonClickEventArgs evt = null;
			// The menu's new command goes through the toolbar handler so both share the
			// "newUserGroup" branch.
			evt = new ToolBarButtonClickEventArgs(btnNewuserGroup);
			toolbar_ButtonClick(this, evt);
		}

		private void miChange_Click(object sender, System.EventArgs e)
		{
            try
            {
                // Any failure reading or parsing the current row's ID is caught and shown instead
                // of opening the form.
                long ID = long.Parse(mainGrid.GetValue("ID").ToString());
                mainGrid_LANRIVEXDoubleClicked(ID);
            }
            catch (Exception ex)
            {
                MsgBox.Show("Fout in gebruikersgroep-formulier: " + ex.Message + ". Calling function: LANRIVEX.MinoZo.vwUserGroup.miChange_Click");
            }
		}

		private void miDelete_Click(object sender, System.EventArgs e)
		{
			ToolBarButtonClickEventArgs evt = new ToolBarButtonClickEventArgs(btnDelete);
			// Goes through the "delete" branch, which checks the selection itself, independent of
			// btnDelete.Enabled.
			toolbar_ButtonClick(this, evt);
		}

		private void CheckToolBar()
		{
			// Set new is alweas true
			// Set Update and delete depending gridEx
			if(currentComponent == mainGrid && mainGrid.SelectedItems.Count > 0)
			{
				btnDelete.Enabled = true;
			}
			else
			{
				btnDelete.Enabled = false;
			}
		}

		private void mainGrid_Enter(object sender, System.EventArgs e)
		{
			currentComponent = mainGrid;
			CheckToolBar();
		}

		private void mainGrid_Leave(object sender, System.EventArgs e)
		{
			currentComponent = null;
			CheckToolBar();
		}

		private void vwUserGroup_ParentChanged(object sender, System.EventArgs e)
		{
			// Re-reports the count when the view is placed in a container, for listeners attached
			// after the constructor's first report.
			OnTotalRowCountChange(new RowCountEventArgs(mainGrid.RowCount));
		}

	}
}
