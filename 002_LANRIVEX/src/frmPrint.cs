/*
 * A print preview form for a GridEX grid. The constructor rejects grids without records, builds
 * the controls, and then Init binds one GridEXPrintDocument to the preview, print dialog and
 * page-setup dialog. Column visibility is stored per column index under the HKCU path
 * PrinterSettings\key, along with the landscape flag and printer name. Toolbar buttons are told
 * apart by their Tag strings, and the settings and field-selection actions rerun Init so the
 * preview picks up changes. On close, visibility is saved again and a LANRIVEXGrid re-runs its
 * query.
 */
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using System.Drawing;
using System;
using System.Drawing.Printing;

namespace LANRIVEX
{
	public class frmPrint : LANRIVEX.Components.frmLanrivexBaseForm
	{
		private GridEXPrintDocument printer;
		public PrintPreviewControl printPreview;
		private PrintDialog printDialog;
		private ImageList imageList;
		private PageSetupDialog pageSetupDialog;
		private ToolBarButton print;
		private ToolBarButton settings;
		private ToolBar toolBar;
		internal System.Windows.Forms.ImageList imgToolbars;
		internal System.Windows.Forms.ImageList icons;
		private System.Windows.Forms.ToolBarButton btnUp;
		private System.Windows.Forms.ToolBarButton btnDown;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton btnOnePage;
		private System.Windows.Forms.ToolBarButton btnTwoPages;
		private System.Windows.Forms.ToolBarButton btnActualSize;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton btnSelectField;

		private System.ComponentModel.IContainer components;

		string key;
		GridEX grid;
		String title;
		Boolean landscape;
		/// <summary>
		/// This is false until the first Init finishes its restore. Each later Init saves the
		/// current visibility before reading it back.
		/// </summary>
		Boolean restored;

		public frmPrint(Janus.Windows.GridEX.GridEX grid, String title, String key)
			: this(grid, title, key, false)
		{
		}
		public frmPrint(Janus.Windows.GridEX.GridEX grid, String title, String key, Boolean landscape)
		{
			this.key = key;
			this.grid = grid;
			this.title = title;
			this.landscape = landscape;
			// This check runs before any control is created, so an empty grid never gets a form.
			if (grid.RecordCount < 1)
			{
				MsgBox.Show("Geen te printen records gevonden.");
				throw new Exception("Geen te printen records gevonden.");
			}
			InitializeComponent();
			Init();
		}

		private void Init()
		{
			// Any exception in Init is swallowed, which can leave the preview only partly set up.
			try
			{
				printer.GridEX = grid;
				// On later runs, column visibility is written to the registry before being read
				// back, so the stored values end up matching the grid's current columns.
				if (restored && key != null && key != "" && printer != null)
				{
					for (int i = 0; i < grid.RootTable.Columns.Count; i++)
					{
						WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "PrinterSettings\\" + key, i.ToString(), grid.RootTable.Columns[i].Visible ? "1" : "0");
					}
				}
				printer.FitColumns = FitColumnsMode.SizingColumns;
				printer.PrintHierarchical = true;
				if (key != null && key != "")
				{
					// Each value is looked up by column position. An empty result means nothing is
					// stored and the column is left alone. Any stored value other than "1" hides
					// the column.
					for (int i = 0; i < grid.RootTable.Columns.Count; i++)
					{
						String found = WindowsRegister.GetRegistryValue(enHKeys.HKEY_CURRENT_USER, "PrinterSettings\\" + key, i.ToString(), "");
						if( found !="" ) grid.RootTable.Columns[i].Visible = found == "1";
					}
				}
				restored = true;
				
				printer.DocumentName = title;
				printPreview.AutoZoom = true;
				printPreview.Document = printer;
				printDialog.Document = printer;
				pageSetupDialog.Document = printer;
				// A stored Landscape value wins over the constructor argument. The argument only
				// serves as the default when nothing is stored.
				pageSetupDialog.PageSettings.Landscape = WindowsRegister.GetRegistryValue(enHKeys.HKEY_CURRENT_USER, "PrinterSettings\\" + key, "Landscape", landscape ? "1":"0" )=="1";
				printer.PrepareDocument();
				printer.PageHeaderCenter = title;
			}
			catch (System.Exception)
			{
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

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrint));
			this.printer = new Janus.Windows.GridEX.GridEXPrintDocument();
			this.printPreview = new System.Windows.Forms.PrintPreviewControl();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.btnUp = new System.Windows.Forms.ToolBarButton();
			this.btnDown = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.btnActualSize = new System.Windows.Forms.ToolBarButton();
			this.btnOnePage = new System.Windows.Forms.ToolBarButton();
			this.btnTwoPages = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.print = new System.Windows.Forms.ToolBarButton();
			this.settings = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.btnSelectField = new System.Windows.Forms.ToolBarButton();
			this.icons = new System.Windows.Forms.ImageList(this.components);
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.printDialog = new System.Windows.Forms.PrintDialog();
			this.pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
			this.imgToolbars = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// printer
			// 
			this.printer.FitColumns = Janus.Windows.GridEX.FitColumnsMode.SizingColumns;
			this.printer.PrintHierarchical = true;
			// 
			// printPreview
			// 
			this.printPreview.AutoZoom = false;
			this.printPreview.BackColor = System.Drawing.SystemColors.ControlLight;
			this.printPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.printPreview.Document = this.printer;
			this.printPreview.Location = new System.Drawing.Point(0, 28);
			this.printPreview.Name = "printPreview";
			this.printPreview.Size = new System.Drawing.Size(678, 559);
			this.printPreview.TabIndex = 0;
			this.printPreview.UseAntiAlias = true;
			this.printPreview.Zoom = 1;
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.btnUp,
            this.btnDown,
            this.toolBarButton3,
            this.btnActualSize,
            this.btnOnePage,
            this.btnTwoPages,
            this.toolBarButton5,
            this.print,
            this.settings,
            this.toolBarButton1,
            this.btnSelectField});
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.icons;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(678, 28);
			this.toolBar.TabIndex = 1;
			this.toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// btnUp
			// 
			this.btnUp.ImageIndex = 0;
			this.btnUp.Name = "btnUp";
			this.btnUp.Tag = "up";
			this.btnUp.ToolTipText = "Vorige pagina";
			// 
			// btnDown
			// 
			this.btnDown.ImageIndex = 1;
			this.btnDown.Name = "btnDown";
			this.btnDown.Tag = "down";
			this.btnDown.ToolTipText = "Volgende pagina";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Name = "toolBarButton3";
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnActualSize
			// 
			this.btnActualSize.ImageIndex = 3;
			this.btnActualSize.Name = "btnActualSize";
			this.btnActualSize.Pushed = true;
			this.btnActualSize.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnActualSize.Tag = "actualsize";
			this.btnActualSize.ToolTipText = "Ware groote";
			// 
			// btnOnePage
			// 
			this.btnOnePage.ImageIndex = 2;
			this.btnOnePage.Name = "btnOnePage";
			this.btnOnePage.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnOnePage.Tag = "onepage";
			this.btnOnePage.ToolTipText = "1 pagina";
			// 
			// btnTwoPages
			// 
			this.btnTwoPages.ImageIndex = 4;
			this.btnTwoPages.Name = "btnTwoPages";
			this.btnTwoPages.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnTwoPages.Tag = "twopages";
			this.btnTwoPages.ToolTipText = "2 pagina\'s";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Name = "toolBarButton5";
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// print
			// 
			this.print.ImageIndex = 5;
			this.print.Name = "print";
			this.print.Tag = "print";
			this.print.Text = "Print";
			// 
			// settings
			// 
			this.settings.ImageIndex = 6;
			this.settings.Name = "settings";
			this.settings.Tag = "settings";
			this.settings.Text = "Instellingen";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Name = "toolBarButton1";
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnSelectField
			// 
			this.btnSelectField.ImageIndex = 3;
			this.btnSelectField.Name = "btnSelectField";
			this.btnSelectField.Tag = "selectfield";
			this.btnSelectField.Text = "Selecteer velden";
			// 
			// icons
			// 
			this.icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("icons.ImageStream")));
			this.icons.TransparentColor = System.Drawing.Color.Transparent;
			this.icons.Images.SetKeyName(0, "");
			this.icons.Images.SetKeyName(1, "");
			this.icons.Images.SetKeyName(2, "");
			this.icons.Images.SetKeyName(3, "");
			this.icons.Images.SetKeyName(4, "");
			this.icons.Images.SetKeyName(5, "");
			this.icons.Images.SetKeyName(6, "");
			this.icons.Images.SetKeyName(7, "");
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			// 
			// printDialog
			// 
			this.printDialog.AllowSelection = true;
			this.printDialog.AllowSomePages = true;
			this.printDialog.Document = this.printer;
			this.printDialog.UseEXDialog = true;
			// 
			// pageSetupDialog
			// 
			this.pageSetupDialog.Document = this.printer;
			// 
			// imgToolbars
			// 
			this.imgToolbars.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgToolbars.ImageStream")));
			this.imgToolbars.TransparentColor = System.Drawing.Color.Transparent;
			this.imgToolbars.Images.SetKeyName(0, "");
			this.imgToolbars.Images.SetKeyName(1, "");
			this.imgToolbars.Images.SetKeyName(2, "");
			this.imgToolbars.Images.SetKeyName(3, "");
			this.imgToolbars.Images.SetKeyName(4, "");
			this.imgToolbars.Images.SetKeyName(5, "");
			this.imgToolbars.Images.SetKeyName(6, "");
			this.imgToolbars.Images.SetKeyName(7, "");
			this.imgToolbars.Images.SetKeyName(8, "Copy.ico");
			this.imgToolbars.Images.SetKeyName(9, "Cut.ico");
			this.imgToolbars.Images.SetKeyName(10, "Paste.ico");
			this.imgToolbars.Images.SetKeyName(11, "New.ico");
			this.imgToolbars.Images.SetKeyName(12, "Delete.ico");
			this.imgToolbars.Images.SetKeyName(13, "Back.ico");
			this.imgToolbars.Images.SetKeyName(14, "Forward.ico");
			this.imgToolbars.Images.SetKeyName(15, "Print.ico");
			this.imgToolbars.Images.SetKeyName(16, "Refresh.ico");
			this.imgToolbars.Images.SetKeyName(17, "ExtraSearchOpen.ico");
			this.imgToolbars.Images.SetKeyName(18, "ExtraSearchClose.ico");
			this.imgToolbars.Images.SetKeyName(19, "Setup.ico");
			this.imgToolbars.Images.SetKeyName(20, "Skin.ico");
			this.imgToolbars.Images.SetKeyName(21, "Documents.ico");
			this.imgToolbars.Images.SetKeyName(22, "Todo.ico");
			this.imgToolbars.Images.SetKeyName(23, "Econext.ico");
			this.imgToolbars.Images.SetKeyName(24, "Icoontjes_2007_Misc32_065.ico");
			this.imgToolbars.Images.SetKeyName(25, "Icoontjes_2007_Misc32_109.ico");
			this.imgToolbars.Images.SetKeyName(26, "Icoontjes_2007_Misc32_105.ico");
			this.imgToolbars.Images.SetKeyName(27, "Icoontjes_2007_Misc32_098.ico");
			this.imgToolbars.Images.SetKeyName(28, "Document_View.ico");
			this.imgToolbars.Images.SetKeyName(29, "Mail_View.ico");
			this.imgToolbars.Images.SetKeyName(30, "Image_View.ico");
			this.imgToolbars.Images.SetKeyName(31, "Question.ico");
			this.imgToolbars.Images.SetKeyName(32, "Users.ico");
			this.imgToolbars.Images.SetKeyName(33, "Q_A_Large.ico");
			this.imgToolbars.Images.SetKeyName(34, "Q_A_Grpbox.ico");
			this.imgToolbars.Images.SetKeyName(35, "filter_txtbox.ico");
			// 
			// frmPrint
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(678, 587);
			this.Controls.Add(this.printPreview);
			this.Controls.Add(this.toolBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmPrint";
			this.ShowInTaskbar = true;
			this.Text = "Document afdrukken";
			this.WindowState = FormWindowState.Maximized;
			this.Closed += new System.EventHandler(this.frmPrint_Closed);
			this.Resize += new System.EventHandler(this.frmPrint_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void frmPrint_Resize(object sender, EventArgs e)
		{
			// The preview is sized to the form's outer size, not its client area.
			printPreview.Width = Width;
			printPreview.Height = Height;
		}

		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The Tag strings set in InitializeComponent pick the action. Button tags with no case
			// here do nothing.
			switch (e.Button.Tag.ToString())
			{
				case "print":
					try
					{
						// Settings are saved and the form closes only after the dialog returns OK
						// and printing does not throw. Any error is shown in a message box
						// instead.
						if (printDialog.ShowDialog(this) == DialogResult.OK)
						{
							printPreview.Document.Print();
							WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "PrinterSettings\\" + key, "Landscape", pageSetupDialog.PageSettings.Landscape ? "1" : "0");
							WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "PrinterSettings\\" + key, "PrinterName", pageSetupDialog.PrinterSettings.PrinterName);
							Close();
						}
					}
					catch (Exception windowsException)
					{
						MsgBox.Show(windowsException.Message);
					}
					break;
				case "settings":
					// The dialog result is not checked, so the current page settings are saved
					// even after Cancel.
					pageSetupDialog.ShowDialog(this);
					landscape = pageSetupDialog.PageSettings.Landscape;
					WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "PrinterSettings\\" + key, "Landscape", pageSetupDialog.PageSettings.Landscape ? "1" : "0");
					WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "PrinterSettings\\" + key, "PrinterName", pageSetupDialog.PrinterSettings.PrinterName);
					printPreview.Document = printer;
					// Because restored is now true, Init writes the visibility and reads it back,
					// then reads Landscape from the value just saved.
					Init();
					break;
				case "onepage":
					printPreview.AutoZoom = true;
					printPreview.Rows = 1;
					printPreview.Columns = 1;
					// The three view toggles are kept mutually exclusive by hand: the other two
					// are unpushed.
					this.btnActualSize.Pushed = false;
					this.btnTwoPages.Pushed = false;
					this.printPreview.Refresh();
					break;
				case "twopages":
					printPreview.AutoZoom = true;
					printPreview.Rows = 1;
					printPreview.Columns = 2;
					this.btnActualSize.Pushed = false;
					this.btnOnePage.Pushed = false;
					this.printPreview.Refresh();
					break;
				case "actualsize":
					printPreview.AutoZoom = false;
					printPreview.Rows = 1;
					printPreview.Columns = 1;
					this.btnOnePage.Pushed = false;
					this.btnTwoPages.Pushed = false;
					this.printPreview.Refresh();
					break;
				case "up":
					// Page numbers are kept at 0 or higher.
					printPreview.StartPage = Math.Max(printPreview.StartPage - 1, 0);
					break;
				case "down":
					printPreview.StartPage = printPreview.StartPage + 1;
					break;
				case "selectfield":
					// The selector gets the same registry path. Init afterwards reapplies what is
					// stored there.
					LANRIVEX.Components.frmGridFieldSelector frmSelectPrintFields = new LANRIVEX.Components.frmGridFieldSelector(grid, "PrinterSettings\\" + key);
					frmSelectPrintFields.ShowDialog();
					Init();
					break;
			}
		}

		private void frmPrint_Closed(object sender, EventArgs e)
		{
			// This uses the same key guard as Init, so an empty key saves nothing.
			if (key != null && key != "")
			{
				for (int i = 0; i < grid.RootTable.Columns.Count; i++)
				{
					WindowsRegister.SetRegistryValue(enHKeys.HKEY_CURRENT_USER, "PrinterSettings\\" + key, i.ToString(), grid.RootTable.Columns[i].Visible ? "1" : "0");
				}
			}
			LANRIVEX.Components.LANRIVEXGrid _grid = grid as LANRIVEX.Components.LANRIVEXGrid;
			// Grids that are not a LANRIVEXGrid are not refreshed.
			if (_grid != null) _grid.RefreshQuery(true);
		}
	}
}
