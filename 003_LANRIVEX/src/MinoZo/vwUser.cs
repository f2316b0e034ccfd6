/*
 * Grid view of active users with toolbar and context-menu commands to add, edit, delete, reset a
 * password and export to Excel. The constructor clears isBuildingForm and then loads the grid
 * through SetMainQuery. Every command that changes data refreshes the query and reports the new
 * row count to the base view. Context-menu items call the toolbar handler or the double-click
 * handler, so each action has one code path, and CheckToolBar keeps Delete enabled only while the
 * grid has focus and a selected row.
 */
namespace LANRIVEX.MinoZo
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using LANRIVEX.View;
	using LANRIVEX.Components;

	/// <summary>
	/// Summary description for vwUser.
	/// </summary>
	public class vwUser : vwViewBase
	{
		private System.Windows.Forms.ToolBarButton btnNewUser;
		private System.Windows.Forms.ToolBarButton btnDelete;

		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem miChange;
		private System.Windows.Forms.MenuItem miDelete;
		private System.Windows.Forms.MenuItem miNew;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemResetPassword;
        private System.Windows.Forms.ToolBarButton toolBarButtonResetPassword;
        private System.Windows.Forms.ToolBarButton toolBarButtonToExcel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor maakt de benodigde objecten aan
		/// </summary>
		public vwUser()
		{
			InitializeComponent();
			// Must be cleared before SetMainQuery, which does nothing while this flag is set.
			isBuildingForm = false;
			SetMainQuery();
			CheckToolBar();
		}

		private void SetMainQuery()
		{
			if(isBuildingForm)
			{
				return;
			}

			// Naam joins first name, the optional userAdd and surname. With userAdd "de" the parts
			// give "A de B". With an empty userAdd, RTRIM(' ') yields '' and the result is "A B",
			// and LTRIM removes the leading space when the first name is empty. Rows whose
			// inactive flag is 1 are left out, while NULL counts as active. The ID column is what
			// the edit, delete and reset commands parse.
			mainGrid.SetDataSource("SELECT userID AS ID, userInitials AS [Code], "																			+
									"LTRIM(userFirstName+ RTRIM(' '+userAdd)+' '+userSurName) AS Naam, "										+
									"userPhone as Telefoon, userMobile as [Mobiele telefoon],"															+
									"userFax AS Fax, userEmail as Email, Username, "																			+
									"userStreet + ' ' + userNr + userNrAdd AS Adres, "																			+
									"Userzip AS Postcode, Usercity AS Plaats, "																				+
									"userEmpSince AS [Datum in dienst], "																							+
									"userBirthDate AS [Geboortedatum] "			+
									"FROM tblUsers "																													+
									"WHERE (inactive IS NULL OR inactive<>1) "																			+
									"ORDER BY userSurName", "Users", clsModule.DatabaseConnection, null, false, 3);

			// Reports the total to listeners once the grid is loaded.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(vwUser));
            this.btnNewUser = new System.Windows.Forms.ToolBarButton();
            this.btnDelete = new System.Windows.Forms.ToolBarButton();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.miChange = new System.Windows.Forms.MenuItem();
            this.miNew = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miDelete = new System.Windows.Forms.MenuItem();
            this.menuItemResetPassword = new System.Windows.Forms.MenuItem();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonResetPassword = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonToExcel = new System.Windows.Forms.ToolBarButton();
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
            this.btnNewUser,
            this.toolBarButton1,
            this.btnDelete,
            this.toolBarButtonResetPassword,
            this.toolBarButtonToExcel});
            this.toolbar.ButtonSize = new System.Drawing.Size(143, 22);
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
            this.imgToolbars.Images.SetKeyName(5, "locked.ICO");
            this.imgToolbars.Images.SetKeyName(6, "103_56.ico");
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
            this.laMainTitle.ImageIndex = 3;
            this.laMainTitle.Text = " Gebruikers";
            // 
            // btnNewUser
            // 
            this.btnNewUser.ImageIndex = 3;
            this.btnNewUser.Name = "btnNewUser";
            this.btnNewUser.Tag = "newUser";
            this.btnNewUser.Text = "Nieuwe gebruiker";
            this.btnNewUser.ToolTipText = "Nieuwe gebruiker toevoegen";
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
            this.miDelete,
            this.menuItemResetPassword});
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
            this.miNew.Text = "Nieuwe gebruiker";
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
            // menuItemResetPassword
            // 
            this.menuItemResetPassword.Index = 4;
            this.menuItemResetPassword.Text = "Wachtwoord opnieuw instellen";
            this.menuItemResetPassword.Click += new System.EventHandler(this.menuItemResetPassword_Click);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonResetPassword
            // 
            this.toolBarButtonResetPassword.ImageIndex = 5;
            this.toolBarButtonResetPassword.Name = "toolBarButtonResetPassword";
            this.toolBarButtonResetPassword.Tag = "resetPassword";
            this.toolBarButtonResetPassword.Text = "Wachtwoord opnieuw instellen";
            // 
            // toolBarButtonToExcel
            // 
            this.toolBarButtonToExcel.ImageIndex = 2;
            this.toolBarButtonToExcel.Name = "toolBarButtonToExcel";
            this.toolBarButtonToExcel.Tag = "excel";
            this.toolBarButtonToExcel.Text = "Exporteren";
            // 
            // vwUser
            // 
            this.BottomGridVisible = false;
            this.Name = "vwUser";
            this.ParentChanged += new System.EventHandler(this.vwUser_ParentChanged);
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
            // Dispatches on the Tag strings set in InitializeComponent; a tag matching no case
            // only leads to the CheckToolBar call below.
            switch (e.Button.Tag.ToString())
            {
                case "newUser":
                    try
                    {
                        frmUser frmUser = new frmUser();
                        // The grid is refreshed only on OK, so a cancelled form leaves the list as
                        // it was.
                        if (frmUser.ShowDialog() == DialogResult.OK)
                        {
                            mainGrid.RefreshQuery();
                            OnTotalRowCountChange(new RowCountEventArgs(mainGrid.RowCount));
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.Show("Fout in gebruiker-formulier: " + ex.Message + ". Calling function: LANRIVEX.MinoZo.vwUser.toolbar_ButtonClick");
                    }
                    break;
                case "delete" :
                    // Acts on the current row's ID; when clsUser.DeleteUser returns false, the
                    // grid is not refreshed.
                    if(mainGrid.SelectedItems.Count > 0)
                    {
                        if(clsUser.DeleteUser(long.Parse(mainGrid.GetValue("ID").ToString())))
                        {
                            mainGrid.RefreshQuery();
                            OnTotalRowCountChange(new RowCountEventArgs(mainGrid.RowCount));
                        }
                    }
                    break;
                case "resetPassword":
                    // Passing null sender and args works because the reset handler reads neither.
                    menuItemResetPassword_Click(null, null);
                    break;
                case "excel":
                    ExcelExport.ExportCompleteToExcel(mainGrid, true, null);
                    break;
            }
			CheckToolBar();
		}

		private void mainGrid_LANRIVEXDoubleClicked(long ID)
		{
			// Toon het gebruiker-formulier met het ontvangen gebruiker als basis record
            try
            {
                frmUser frmUser = new frmUser(ID);
                if (frmUser.ShowDialog() == DialogResult.OK)
                {
                    mainGrid.RefreshQuery();
                    OnTotalRowCountChange(new RowCountEventArgs(mainGrid.RowCount));
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show("Fout in gebruiker-formulier: " + ex.Message + ". Calling function: LANRIVEX.MinoZo.vwUser.mainGrid_LANRIVEXDoubleClicked");
            }
		}

		private void miNew_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.ToolBarButtonClickEventArgs evt = null;
			// Wraps btnNewUser in a click event so the menu runs the same "newUser" branch as the
			// toolbar.
			evt = new ToolBarButtonClickEventArgs(btnNewUser);
			toolbar_ButtonClick(this, evt);
		}

		private void miChange_Click(object sender, System.EventArgs e)
		{
            try
            {
                // Any failure reading or parsing the current row's ID is caught and shown in a
                // message box instead of opening the form.
                long ID = long.Parse(mainGrid.GetValue("ID").ToString());
                mainGrid_LANRIVEXDoubleClicked(ID);
            }
            catch (Exception ex)
            {
                MsgBox.Show("Fout in gebruiker-formulier: " + ex.Message + ". Calling function: LANRIVEX.MinoZo.vwUser.miChange_Click");
            }
		}

		private void miDelete_Click(object sender, System.EventArgs e)
		{
			ToolBarButtonClickEventArgs evt = new ToolBarButtonClickEventArgs(btnDelete);
			// Reuses the "delete" branch, which checks the selection itself, so this path does not
			// depend on btnDelete.Enabled.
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

		private void vwUser_ParentChanged(object sender, System.EventArgs e)
		{
			// Reports the count again when the view gets a new parent, so a container that
			// attaches after the constructor still receives it.
			OnTotalRowCountChange(new RowCountEventArgs(mainGrid.RowCount));
		}

		private void menuItemResetPassword_Click(object sender, System.EventArgs e)
		{
            // Does nothing without a selection. The dialog result is ignored and the grid is not
            // refreshed, since the grid shows no password column.
            if (mainGrid.SelectedItems.Count > 0)
            {
                try
                {
                    frmResetPassword frmResetPassword = new frmResetPassword(long.Parse(mainGrid.GetValue("ID").ToString()));
                    frmResetPassword.ShowDialog();
                }
                catch (Exception ex)
                {
                    MsgBox.Show("Fout in wachtwoord-formulier: " + ex.Message + ". Calling function: LANRIVEX.MinoZo.vwUser.menuItemResetPassword_Click");
                }
            }
		}

	}
}
