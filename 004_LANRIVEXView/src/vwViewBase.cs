/*
 * A base view control that stacks a toolbar, a filter group box and a thin spacing panel above a
 * grid area, where a main grid sits under a styled title bar and an optional bottom grid sits
 * below a splitter. The constructor builds the designer layout, creates both grids, applies
 * style-dependent colors, and forwards the main grid's row-count changes as TotalRowCountChanged
 * events. The bottom panel's height is stored per ViewName through WindowsRegister under
 * "BottomGridPosition". It is saved when the splitter moves and restored when the view's
 * visibility or size changes. Several handlers pin title controls by resetting their position or
 * width from inside their own change events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LANRIVEX.Components;
using Janus.Windows.UI;
using Janus.Windows.EditControls;
using Microsoft.Win32;
using LANRIVEX;

namespace LANRIVEX.View
{
	[ToolboxBitmap("H:\\LANRIVEX .Net libraries\\LANRIVEX\\GarneRix.bmp")]
	public class vwViewBase : System.Windows.Forms.UserControl
	{
		#region Declarations

		// Variables

		public System.Windows.Forms.ImageList imgToolbars;
		public System.Windows.Forms.ToolBar toolbar;
		public System.Windows.Forms.Panel paGrid;
		public System.Windows.Forms.Splitter splitter;
		public System.Windows.Forms.Panel paMainGrid;
		public LANRIVEXGrid mainGrid;
		public System.Windows.Forms.Panel paBottomGrid;
		public LANRIVEXGrid bottomGrid;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.GroupBox gpFilter;
		protected Component currentComponent;
		/// <summary>
		/// Set once, the first time the view is moved while the filter box is visible, so the
		/// 5-pixel upward correction happens only once.
		/// </summary>
		private bool locationCorrected = false;
		private System.Windows.Forms.Panel paMainTitle;
		protected UIGroupBox gbMainTitle;
		private string viewName;
		public Label laMainTitle;
		public Label laBottomTitle;
		private System.Windows.Forms.ImageList imageList1;
		private ToolTip toolTip1;
		private Panel paSpacing;

		// Properties
		[Description("ToolBar"), Category("ToolBar"), Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public virtual ToolStrip ToolBar
		{
			// Always null here and has no setter, so a derived view can supply a toolbar only by
			// overriding the getter.
			get{return null;}  

			// We cannot let the 'set' accessor on purpose, because it is necessary that modules
			// that inherit vwView cannot set the ToolBar property. 
		}

		public MainMenu MainMenu
		{
			get{ return mainMenu; }
		}

		[Category("BottomGridVisible"), Description("Visibility bottom-grid")]
		public bool BottomGridVisible
		{
			// Reads only the grid's own flag, while the setter also toggles its panel and the
			// splitter, so hiding the bottom grid lets the Fill-docked main panel take the freed
			// space.
			get{return bottomGrid.Visible;}
			set 
			{
				bottomGrid.Visible = value;
				paBottomGrid.Visible = value;
				splitter.Visible = value;
			}
		}

		private MainMenu mainMenu;
		#endregion

		#region TotalRowCountChanged

		public delegate void TotalRowCountChangedHandler(object sender, RowCountEventArgs e);

		[Category("Action"),Description("Fires when a the total rows are changed.")]
		public event TotalRowCountChangedHandler TotalRowCountChanged;

		/// <summary>
		/// Only the main grid is wired to this handler, so row changes in the bottom grid raise
		/// nothing; the event carries mainGrid.RowCount and no extra line.
		/// </summary>
		private void mainGrid_RowCountChanged(object sender, EventArgs e)
		{
			if (mainGrid != null)
			{
				this.OnTotalRowCountChange(new RowCountEventArgs(this.mainGrid.RowCount));
			}
		}

		/// <summary>
		/// Derived views may override this to alter or suppress the event; the null check skips
		/// raising it when there are no subscribers.
		/// </summary>
		protected virtual void OnTotalRowCountChange(RowCountEventArgs e)
		{
			if (TotalRowCountChanged != null)
				TotalRowCountChanged(this, e);
		}

		#endregion
		
		#region Constructors/Destructor
		
		public vwViewBase()
		{

			// Must run first, because the panels, labels and filter box it creates are used by
			// every step below.
			this.InitializeComponent();

			//Creates a new BindingContext. If not then upon loading ex will accur

			this.BindingContext = new System.Windows.Forms.BindingContext();

			bottomGrid = new LANRIVEXGrid();
			mainGrid = new LANRIVEXGrid();
			
			//Creates two new LANRIVEXGrids
			bottomGrid.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
			bottomGrid.AutomaticLinkExecution = true;
			bottomGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			bottomGrid.ExternalImageList = this.imgToolbars;
			bottomGrid.GroupByBoxVisible = false;
			bottomGrid.Location = new System.Drawing.Point(0, 28);
			bottomGrid.Name = "bottomGrid";
			bottomGrid.RefreshAfterDoubleClick = true;
			bottomGrid.Size = new System.Drawing.Size(960, 132);
			bottomGrid.TabIndex = 3;

			mainGrid.AllowEdit = Janus.Windows.GridEX.InheritableBoolean.False;
			mainGrid.AutomaticLinkExecution = true;
			mainGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			mainGrid.ExternalImageList = this.imgToolbars;
			mainGrid.GroupByBoxVisible = false;
			mainGrid.Location = new System.Drawing.Point(0, 28);
			mainGrid.Name = "mainGrid";
			mainGrid.RefreshAfterDoubleClick = true;
			mainGrid.Size = new System.Drawing.Size(960, 193);
			mainGrid.TabIndex = 0;

			//Puts the bsvgrids onto their respective panels

			paBottomGrid.Controls.Add(bottomGrid);
			paMainGrid.Controls.Add(mainGrid);
			// Bringing each grid to the front of its panel makes it dock last, so the Fill grid
			// takes only the space left below the top-docked title.
			bottomGrid.BringToFront();		
			mainGrid.BringToFront();

			this.mainGrid.RowCountChanged += new System.EventHandler(this.mainGrid_RowCountChanged);

			// Only the three Office 2007 styles change anything here; other styles keep the
			// designer colors, and in these styles the filter box grows by 2 pixels.
			switch( GeneralSettings.Style)
			{
				case eStyles.Office2007Blue:
				case eStyles.OFFICE2007Green:
				case eStyles.Office2007Silver: gpFilter.BackColor = GeneralSettings.ColorDark;

					laBottomTitle.BackColor = GeneralSettings.ColorLight;
					laMainTitle.ImageAlign = ContentAlignment.MiddleLeft;
					laBottomTitle.BorderStyle = BorderStyle.FixedSingle;
					laBottomTitle.ForeColor = Color.Black;
					gpFilter.Height += 2;
					break;
			}

			switch( GeneralSettings.Style)
			{
				case eStyles.Office2007Blue:
				case eStyles.OFFICE2007Green:
				case eStyles.Office2007Silver: 					 				
					this.gbMainTitle.BorderColor = Color.FromArgb(210,210,210);
					this.laMainTitle.ForeColor = Color.Black;
					this.gbMainTitle.FormatStyle.BackColor = GeneralSettings.ColorLight;
					this.gbMainTitle.FormatStyle.BackColorGradient = GeneralSettings.ColorDark;					
					this.gbMainTitle.FormatStyle.BackgroundGradientMode = BackgroundGradientMode.Vertical;						

					break;

			}
			// Hooked after InitializeComponent, so the designer's initial "Title" text is not
			// padded; only later changes are.
			this.laMainTitle.TextChanged +=new EventHandler(laMainTitle_TextChanged);

			// Only controls added to the title group box after this point are styled, so
			// laMainTitle, which was added earlier, is not affected.
			this.gbMainTitle.ControlAdded +=new ControlEventHandler(gbMainTitle_ControlAdded);           
		}
        
		#endregion

		/// <summary>
		/// Gives the added control DarkGray text under Office 2007 styles or white text under the
		/// Blue style, and leaves it unchanged otherwise. It then hooks ForeColorChanged so that
		/// later changes are reverted.
		/// </summary>
		private void gbMainTitle_ControlAdded(object sender, ControlEventArgs e)
		{             
            switch(GeneralSettings.Style)
			{
                case eStyles.Office2007Blue:
                case eStyles.OFFICE2007Green:
				case eStyles.Office2007Silver: 			
                    e.Control.ForeColor = GeneralSettings.DarkGray;
                    break;
                case eStyles.Blue: 
                    e.Control.ForeColor = Color.White;
                    break;
            }

            e.Control.ForeColorChanged +=new EventHandler(Control_ForeColorChanged);
		}

        /// <summary>
        /// Because it reassigns ForeColor from within ForeColorChanged, a child of the title box
        /// cannot move away from the style color under those styles. Under any other style the
        /// handler does nothing.
        /// </summary>
        private void Control_ForeColorChanged(object sender, EventArgs e)
        {
            switch(GeneralSettings.Style)
			{
                case eStyles.Office2007Blue:
                case eStyles.OFFICE2007Green:
				case eStyles.Office2007Silver: 			
                    ((Control)sender).ForeColor = GeneralSettings.DarkGray;
                    break;
                case eStyles.Blue: 
                    ((Control)sender).ForeColor = Color.White;
                    break;
            }
        }

		private void laMainTitle_TextChanged(object sender, EventArgs e)
		{
			// Trimming before padding keeps the lead at exactly five spaces, even though this
			// assignment re-enters the handler.
			laMainTitle.Text = "     " + laMainTitle.Text.Trim();
		}

		public virtual void SearchKeyPressed()
		{
		}

		/// <summary>
		/// A negative size resets the title panel to its designer height of 29, while zero or more
		/// grows it by that amount. For example, two calls with 10 starting from 29 give 49. The
		/// group box height goes back to 37 either way.
		/// </summary>
		public void IncreaseSizeMainTitle(int size)
		{
			if (size < 0)
			{
				this.paMainTitle.Height = 29;
			}
			else
			{
				this.paMainTitle.Height += size;
			}			
			this.gbMainTitle.Height = 37;
		}

		/// <summary>
		/// Returns the same panel as GetPaMainTitle.
		/// </summary>
		public Panel MainTitlePanel()
		{
			return paMainTitle;
		}

		public Panel GetPaMainTitle()
		{
			return paMainTitle;
		}

		#region component "designer" generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Controls added last dock first, so the toolbar, filter box and spacing panel stack at
		/// the top and paGrid fills the rest. Inside paGrid the bottom panel and splitter dock at
		/// the bottom and paMainGrid fills above them.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(vwViewBase));
			this.imgToolbars = new System.Windows.Forms.ImageList(this.components);
			this.toolbar = new System.Windows.Forms.ToolBar();
			this.paGrid = new System.Windows.Forms.Panel();
			this.splitter = new System.Windows.Forms.Splitter();
			this.paMainGrid = new System.Windows.Forms.Panel();
			this.paMainTitle = new System.Windows.Forms.Panel();
			this.gbMainTitle = new Janus.Windows.EditControls.UIGroupBox();
			this.laMainTitle = new System.Windows.Forms.Label();
			this.paBottomGrid = new System.Windows.Forms.Panel();
			this.laBottomTitle = new System.Windows.Forms.Label();
			this.gpFilter = new System.Windows.Forms.GroupBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.paSpacing = new System.Windows.Forms.Panel();
			this.paGrid.SuspendLayout();
			this.paMainGrid.SuspendLayout();
			this.paMainTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbMainTitle)).BeginInit();
			this.gbMainTitle.SuspendLayout();
			this.paBottomGrid.SuspendLayout();
			this.SuspendLayout();
			// 
			// imgToolbars
			// 
			this.imgToolbars.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgToolbars.ImageStream")));
			this.imgToolbars.TransparentColor = System.Drawing.Color.Transparent;
			this.imgToolbars.Images.SetKeyName(0, "");
			this.imgToolbars.Images.SetKeyName(1, "");
			this.imgToolbars.Images.SetKeyName(2, "");
			// 
			// toolbar
			// 
			this.toolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolbar.ImageList = this.imgToolbars;
			this.toolbar.Name = "toolbar";
			this.toolbar.ShowToolTips = true;
			this.toolbar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolbar.Wrappable = false;
			// 
			// paGrid
			// 
			this.paGrid.AllowDrop = true;
			this.paGrid.Controls.Add(this.splitter);
			this.paGrid.Controls.Add(this.paMainGrid);
			this.paGrid.Controls.Add(this.paBottomGrid);
			this.paGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.paGrid.Location = new System.Drawing.Point(0, 40);
			this.paGrid.Name = "paGrid";
			this.paGrid.Size = new System.Drawing.Size(960, 400);
			this.paGrid.TabIndex = 14;
			// 
			// splitter
			// 
			this.splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter.Location = new System.Drawing.Point(0, 237);
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(960, 3);
			this.splitter.TabIndex = 7;
			this.splitter.TabStop = false;
			this.splitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter_SplitterMoved);
			// 
			// paMainGrid
			// 
			this.paMainGrid.Controls.Add(this.paMainTitle);
			this.paMainGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.paMainGrid.Location = new System.Drawing.Point(0, 0);
			this.paMainGrid.Name = "paMainGrid";
			this.paMainGrid.Size = new System.Drawing.Size(960, 240);
			this.paMainGrid.TabIndex = 15;
			// 
			// paMainTitle
			// 
			this.paMainTitle.BackColor = System.Drawing.Color.Transparent;
			this.paMainTitle.Controls.Add(this.gbMainTitle);
			this.paMainTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.paMainTitle.Location = new System.Drawing.Point(0, 0);
			this.paMainTitle.Name = "paMainTitle";
			this.paMainTitle.Size = new System.Drawing.Size(960, 29);
			this.paMainTitle.TabIndex = 0;
			// 
			// gbMainTitle
			// 
			this.gbMainTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.gbMainTitle.BackColor = System.Drawing.SystemColors.ControlDark;
			this.gbMainTitle.Controls.Add(this.laMainTitle);
			this.gbMainTitle.Location = new System.Drawing.Point(0, -6);
			this.gbMainTitle.Name = "gbMainTitle";
			this.gbMainTitle.Size = new System.Drawing.Size(960, 37);
			this.gbMainTitle.TabIndex = 2;
			this.gbMainTitle.UseThemes = false;
			this.gbMainTitle.LocationChanged += new System.EventHandler(this.gbMainTitle_LocationChanged);
			this.gbMainTitle.SizeChanged += new System.EventHandler(this.gbMainTitle_SizeChanged);
			// 
			// laMainTitle
			// 
			this.laMainTitle.AutoSize = true;
			this.laMainTitle.BackColor = System.Drawing.Color.Transparent;
			this.laMainTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.laMainTitle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.laMainTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.laMainTitle.ImageList = this.imgToolbars;
			this.laMainTitle.Location = new System.Drawing.Point(1 , 11);
			this.laMainTitle.Name = "laMainTitle";
			this.laMainTitle.Size = new System.Drawing.Size(40, 18);
			this.laMainTitle.TabIndex = 1;
			this.laMainTitle.Text = "Title";
			this.laMainTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.laMainTitle.LocationChanged += new System.EventHandler(this.laMainTitle_LocationChanged);
			this.laMainTitle.DoubleClick += new System.EventHandler(this.laMainTitle_DoubleClick);
			// 
			// paBottomGrid
			// 
			this.paBottomGrid.Controls.Add(this.laBottomTitle);
			this.paBottomGrid.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.paBottomGrid.Location = new System.Drawing.Point(0, 240);
			this.paBottomGrid.Name = "paBottomGrid";
			this.paBottomGrid.Size = new System.Drawing.Size(960, 160);
			this.paBottomGrid.TabIndex = 14;
			// 
			// laBottomTitle
			// 
			this.laBottomTitle.BackColor = System.Drawing.SystemColors.ControlDark;
			this.laBottomTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.laBottomTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.laBottomTitle.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.laBottomTitle.ImageList = this.imgToolbars;
			this.laBottomTitle.Location = new System.Drawing.Point(0, 0);
			this.laBottomTitle.Name = "laBottomTitle";
			this.laBottomTitle.Size = new System.Drawing.Size(960, 28);
			this.laBottomTitle.TabIndex = 2;
			this.laBottomTitle.Text = "Title";
			this.laBottomTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// gpFilter
			// 
			this.gpFilter.Dock = System.Windows.Forms.DockStyle.Top;
			this.gpFilter.Location = new System.Drawing.Point(0, 0);
			this.gpFilter.Name = "gpFilter";
			this.gpFilter.Size = new System.Drawing.Size(960, 37);
			this.gpFilter.TabIndex = 23;
			this.gpFilter.TabStop = false;
			this.toolTip1.SetToolTip(this.gpFilter, "Filterinstellingen");
			this.gpFilter.VisibleChanged += new System.EventHandler(this.gpFilter_VisibleChanged);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "PPG.ico");
			// 
			// paSpacing
			// 
			this.paSpacing.Dock = System.Windows.Forms.DockStyle.Top;
			this.paSpacing.Location = new System.Drawing.Point(0, 37);
			this.paSpacing.Name = "paSpacing";
			this.paSpacing.Size = new System.Drawing.Size(960, 3);
			this.paSpacing.TabIndex = 24;
			// 
			// vwViewBase
			// 
			this.Controls.Add(this.paGrid);
			this.Controls.Add(this.paSpacing);
			this.Controls.Add(this.gpFilter);
			this.Controls.Add(this.toolbar);
			this.Name = "vwViewBase";
			this.Size = new System.Drawing.Size(960, 440);
			this.LocationChanged += new System.EventHandler(this.vwViewBase_LocationChanged);
			this.VisibleChanged += new System.EventHandler(this.mdlSjabloon_VisibleChanged);
			this.SizeChanged += new System.EventHandler(this.mdlSjabloon_SizeChanged);
			this.paGrid.ResumeLayout(false);
			this.paMainGrid.ResumeLayout(false);
			this.paMainTitle.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbMainTitle)).EndInit();
			this.gbMainTitle.ResumeLayout(false);
			this.gbMainTitle.PerformLayout();
			this.paBottomGrid.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Private - Functions

		// Onderstaande functies (splitter_SplitterMoved, mdlSjabloon_VisibleChanged, mdlSjabloon_SizeChange)
		// verzorgen het opslaan en laden van de grid-settings.

		protected void splitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// Views with no ViewName, or with the bottom grid hidden, never read or write the
			// stored height.
			if ( viewName == null || viewName == "" || BottomGridVisible == false)
			{
				return;
			}

			try
			{
				WindowsRegister.SetRegistryValue
					(
						enHKeys.HKEY_CURRENT_USER,
						"BottomGridPosition",
						this.ViewName,
						paBottomGrid.Height
					);
			}
			catch (Exception)
			{
				// Any failure of the write is rethrown as a plain Exception carrying this fixed
				// message.
				throw new Exception("When inheriting this component the viewname must be empty when the constructor of vwViewBase is called. Else  this component will not be visible designtime.");
			}
		}

		protected void mdlSjabloon_VisibleChanged(object sender, System.EventArgs e)
		{
			if ( viewName == null || viewName == "" || BottomGridVisible == false)
			{
				return;
			}

			try
			{
				// With no stored value the default is half the grid area; for example, a paGrid
				// height of 400 gives 200. Int32.Parse throws on non-numeric stored text, which
				// lands in the catch.
				paBottomGrid.Height = Int32.Parse(
					WindowsRegister.GetRegistryValue
					(
						enHKeys.HKEY_CURRENT_USER, 
						"BottomGridPosition", this.ViewName,
						(paGrid.Height/2).ToString()
					)
				);
			}
			catch(Exception)
			{
				throw new Exception("When inheriting this component the viewname must be empty when the constructor of vwViewBase is called. Else  this component will not be visible designtime.");
			}
		}

		protected void mdlSjabloon_SizeChanged(object sender, System.EventArgs e)
		{

			// This early return also skips the width and height adjustments below, so unnamed
			// views or views with the bottom grid hidden are not resized here.
			if ( viewName == null || viewName == "" || BottomGridVisible == false)
			{
				return;
			}

			try
			{
				paBottomGrid.Height = Int32.Parse(
					WindowsRegister.GetRegistryValue
					(
						enHKeys.HKEY_CURRENT_USER, 
						"BottomGridPosition", 
						this.ViewName, 
						(paGrid.Height/2).ToString()
					)
				);

				paGrid.Width = this.ClientSize.Width;
				// Fills from the grid's top edge to the client bottom; for example, a client
				// height of 440 and a Top of 40 give 400.
				paGrid.Height = this.ClientSize.Height - paGrid.Top;

				//Responsive layout
				gpFilter.Width = this.ClientSize.Width - gpFilter.Left;
				
			}
			catch(Exception)
			{
				throw new Exception("When inheriting this component the viewname must be empty when the constructor of vwViewBase is called. Else  this component will not be visible designtime.");
			}
		}
		#endregion
        
		#region Properties

		[Category("ViewName"), Description("ViewName")]
		public string ViewName
		{
			get{return this.viewName;}
			set{this.viewName = value;}
		}

		private void laMainTitle_DoubleClick(object sender, System.EventArgs e)
		{
		}

		private void laMainTitle_LocationChanged(object sender, System.EventArgs e)
		{
			// Resetting the position inside its own LocationChanged pins the label at (1,11), so
			// any move is immediately undone.
			laMainTitle.Location = new Point(1,11);
		}

		#endregion

		private void gbMainTitle_SizeChanged(object sender, System.EventArgs e)
		{
			// Keeps the group box exactly as wide as its title panel whenever its size changes.
			gbMainTitle.Width = paMainTitle.Width;
		}

		private void gbMainTitle_LocationChanged(object sender, System.EventArgs e)
		{
			// Pinned at Y = -6 with a height of 37 inside a 29-pixel panel, the box spans -6 to
			// 31, so 6 pixels at the top and 2 at the bottom are clipped.
			gbMainTitle.Location = new Point(0,-6);
		}

		private void vwViewBase_LocationChanged(object sender, System.EventArgs e)
        {
            if(!this.locationCorrected && this.gpFilter.Visible)
            {
                this.locationCorrected = true;
                
                // The flag is set before moving because changing Top raises LocationChanged again,
                // and the check stops that from shifting the view a second time.
                this.Top -= 5;
            }
        }

		protected bool isBuildingForm = true;

		private void gpFilter_VisibleChanged(object sender, EventArgs e)
		{
			// The 3-pixel gap below the filter box is shown only while the filter box is, so the
			// grids move up when it is hidden.
			paSpacing.Visible = gpFilter.Visible;
		}
	}
}
