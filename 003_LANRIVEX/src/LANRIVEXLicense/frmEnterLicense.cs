/*
 * Collects a 25-character product key in five 5-character boxes, then either accepts it after a
 * key check (OK) or, when activation is required, runs a two-step activation. The first step
 * checks the key and shows an activation number made from the key plus a CPU hash. The second step
 * gets an activation code by phone, by mail, or from a server over a UniCom connection. The server
 * callbacks only write the actLog, activationKeyFromServer and activationMessage fields. A 200 ms
 * timer copies these onto the controls and, once a key arrives, fills the code boxes and re-runs
 * the completion step. On success the form sets DialogResult to OK and exposes the created license
 * through the LANRIVEXLicense property.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using UniCom;
using LANRIVEX.ActivationLib;

namespace LANRIVEX.LANRIVEXLicense
{
	/// <summary>
	/// Implements iUniComEvents so the UniCom instance built in the constructor can report
	/// connection and message events back to this form.
	/// </summary>
	internal class frmEnterLicense : System.Windows.Forms.Form, iUniComEvents
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnActivate;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TextBox tbGroup1;
		private System.Windows.Forms.TextBox tbGroup2;
		private System.Windows.Forms.TextBox tbGroup3;
		private System.Windows.Forms.TextBox tbGroup4;
		private System.Windows.Forms.TextBox tbGroup5;
		private System.Windows.Forms.CheckBox chkDemo;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Passed unchanged, with trialLicenseApplicationId, into every validator built here.
		/// </summary>
		private int applicationID;
		/// <summary>
		/// The trial counts only decide whether the demo checkbox is shown.
		/// </summary>
		private int trialDaysCount;
		private int trialStartupTimesCount;
		private int trialLicenseApplicationId;
		private RadioButton raPhone;
		private RadioButton raInternet;
		private Label label6;
		private Panel paActivate;
		private Panel paByPhone;
		private Button btnCompleteActivation;
		private Label label7;
		private Label laActivationNumber;
		private Label label9;
		private Label label10;
		/// <summary>
		/// Chooses which of OK or Activate is shown and is passed to the validator at completion;
		/// the first key check in btnActivate_Click passes false instead.
		/// </summary>
		private bool activationRequired = false;
		private RadioButton raPerMail;
		private Label label19;
		private Label label18;
		private Label label17;
		private Label label16;
		private Label label15;
		private Label label11;
		private Label label12;
		private Label label13;
		private Label label14;
		private TextBox tbAGroup5;
		private TextBox tbAGroup4;
		private TextBox tbAGroup3;
		private TextBox tbAGroup2;
		private TextBox tbAGroup1;
		private Label label8;
		private Panel paActCode;
		private Panel paMail;
		private Label label20;
		private ImageList imageList1;
		private Button btnSendMail;
		private Label laWaitForMail;
		private Label laActLog;
		private LANRIVEXLicense lanrivexLicense;
		private UniCom.UniCom unicom;
		/// <summary>
		/// Server-supplied text shown after a successful activation; while null, the default
		/// thank-you text is shown.
		/// </summary>
		private string activationMessage = null;
		/// <summary>
		/// Status text written by the UniCom callbacks and copied into laActLog by the timer.
		/// </summary>
		private string actLog = "";
		/// <summary>
		/// Set when the server reports the product as activated; while non-null, the next timer
		/// tick slices it into five 5-character groups, so it must hold at least 25 characters.
		/// </summary>
		private string activationKeyFromServer = null;

		internal frmEnterLicense(int applicationID, int trialLicenseApplicationId, int trialDaysCount, int trialStartupTimesCount, bool activationRequired, string productKey)
		{
			this.InitializeComponent();
			// The key is split only when it is exactly 25 characters long; null or any other
			// length leaves the boxes empty.
			if (productKey != null && productKey.Length == 25)
			{
				this.tbGroup1.Text = productKey.Substring(0, 5);
				this.tbGroup2.Text = productKey.Substring(5, 5);
				this.tbGroup3.Text = productKey.Substring(10, 5);
				this.tbGroup4.Text = productKey.Substring(15, 5);
				this.tbGroup5.Text = productKey.Substring(20, 5);
			}

			this.applicationID = applicationID;
			this.trialDaysCount = trialDaysCount;
			this.trialStartupTimesCount = trialStartupTimesCount;
			this.activationRequired = activationRequired;
			// For example, 30 trial days and 0 startups gives 30 > 0, so the checkbox shows; 0 and
			// 0 hide it.
			chkDemo.Visible = trialDaysCount + trialStartupTimesCount > 0;
			// OK and Activate sit at the same position, so exactly one of them is made visible.
			btnActivate.Visible = activationRequired;
			btnOK.Visible = !activationRequired;
			this.trialLicenseApplicationId = trialLicenseApplicationId;

			// Passing this makes the form the receiver of the OnUC* callbacks.
			unicom = new UniCom.UniCom(this);
			unicom.SetSettings("unicom_act.ini");

			// The timer is enabled immediately and keeps ticking every 200 ms for the life of the
			// form.
			Timer timer = new Timer();
			timer.Enabled = true;
			timer.Interval = 200;
			timer.Tick += new EventHandler(timer_Tick);
		}

		void timer_Tick(object sender, EventArgs e)
		{
			// Assigns only on change, so the label is not rewritten on every tick.
			if (laActLog.Text != actLog)
			{
				laActLog.Text = actLog;
			}
			if (activationKeyFromServer != null)
			{
				tbAGroup1.Text = activationKeyFromServer.Substring(0, 5);
				tbAGroup2.Text = activationKeyFromServer.Substring(5, 5);
				tbAGroup3.Text = activationKeyFromServer.Substring(10, 5);
				tbAGroup4.Text = activationKeyFromServer.Substring(15, 5);
				tbAGroup5.Text = activationKeyFromServer.Substring(20, 5);
				// The server key is still set at this point, so the completion handler validates
				// with it instead of connecting again.
				this.btnCompleteActivation_Click(null, null);
				activationKeyFromServer = null;
			}
		}

		/// <summary>
		/// Null until OK or completed activation creates a license; a demo start or cancel leaves
		/// it null.
		/// </summary>
		internal LANRIVEXLicense LANRIVEXLicense
		{
			get
			{
				return lanrivexLicense;
			}
		}

		/// <summary>
		/// The connection is closed whatever disposing is; the null assignment keeps this from
		/// repeating the close already done in FormClosed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (unicom != null)
			{
				unicom.Close();
				unicom = null;
			}
			if (disposing)
			{
				if (this.components != null) 
					this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEnterLicense));
			this.label1 = new System.Windows.Forms.Label();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.tbGroup1 = new System.Windows.Forms.TextBox();
			this.tbGroup2 = new System.Windows.Forms.TextBox();
			this.tbGroup3 = new System.Windows.Forms.TextBox();
			this.tbGroup4 = new System.Windows.Forms.TextBox();
			this.tbGroup5 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnActivate = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.chkDemo = new System.Windows.Forms.CheckBox();
			this.paActivate = new System.Windows.Forms.Panel();
			this.raPerMail = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.raInternet = new System.Windows.Forms.RadioButton();
			this.raPhone = new System.Windows.Forms.RadioButton();
			this.paByPhone = new System.Windows.Forms.Panel();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.laActivationNumber = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.laActLog = new System.Windows.Forms.Label();
			this.btnCompleteActivation = new System.Windows.Forms.Button();
			this.label19 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.tbAGroup5 = new System.Windows.Forms.TextBox();
			this.tbAGroup4 = new System.Windows.Forms.TextBox();
			this.tbAGroup3 = new System.Windows.Forms.TextBox();
			this.tbAGroup2 = new System.Windows.Forms.TextBox();
			this.tbAGroup1 = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.paActCode = new System.Windows.Forms.Panel();
			this.paMail = new System.Windows.Forms.Panel();
			this.laWaitForMail = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.btnSendMail = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.paActivate.SuspendLayout();
			this.paByPhone.SuspendLayout();
			this.paActCode.SuspendLayout();
			this.paMail.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label1.ImageIndex = 0;
			this.label1.ImageList = this.imageList;
			this.label1.Location = new System.Drawing.Point(16, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 32);
			this.label1.TabIndex = 0;
			this.label1.Text = "Productcode:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			// 
			// tbGroup1
			// 
			this.tbGroup1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbGroup1.Location = new System.Drawing.Point(128, 16);
			this.tbGroup1.MaxLength = 5;
			this.tbGroup1.Name = "tbGroup1";
			this.tbGroup1.Size = new System.Drawing.Size(48, 21);
			this.tbGroup1.TabIndex = 0;
			this.tbGroup1.KeyUp += new KeyEventHandler(tbGroup1_KeyUp);
			this.tbGroup1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbGroup1_KeyDown);
			// 
			// tbGroup2
			// 
			this.tbGroup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbGroup2.Location = new System.Drawing.Point(200, 16);
			this.tbGroup2.MaxLength = 5;
			this.tbGroup2.Name = "tbGroup2";
			this.tbGroup2.Size = new System.Drawing.Size(48, 21);
			this.tbGroup2.TabIndex = 1;
			this.tbGroup2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbGroup2_KeyDown);
			// 
			// tbGroup3
			// 
			this.tbGroup3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbGroup3.Location = new System.Drawing.Point(272, 16);
			this.tbGroup3.MaxLength = 5;
			this.tbGroup3.Name = "tbGroup3";
			this.tbGroup3.Size = new System.Drawing.Size(48, 21);
			this.tbGroup3.TabIndex = 2;
			this.tbGroup3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbGroup3_KeyDown);
			// 
			// tbGroup4
			// 
			this.tbGroup4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbGroup4.Location = new System.Drawing.Point(344, 16);
			this.tbGroup4.MaxLength = 5;
			this.tbGroup4.Name = "tbGroup4";
			this.tbGroup4.Size = new System.Drawing.Size(48, 21);
			this.tbGroup4.TabIndex = 3;
			this.tbGroup4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbGroup4_KeyDown);
			// 
			// tbGroup5
			// 
			this.tbGroup5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbGroup5.Location = new System.Drawing.Point(416, 16);
			this.tbGroup5.MaxLength = 5;
			this.tbGroup5.Name = "tbGroup5";
			this.tbGroup5.Size = new System.Drawing.Size(48, 21);
			this.tbGroup5.TabIndex = 4;
			this.tbGroup5.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbGroup5_KeyDown);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(184, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(8, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "_";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(256, 16);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(8, 16);
			this.label3.TabIndex = 6;
			this.label3.Text = "_";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(328, 16);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(8, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "_";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(400, 16);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(8, 16);
			this.label5.TabIndex = 8;
			this.label5.Text = "_";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(264, 208);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(96, 24);
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnActivate
			// 
			this.btnActivate.Location = new System.Drawing.Point(264, 208);
			this.btnActivate.Name = "btnActivate";
			this.btnActivate.Size = new System.Drawing.Size(96, 24);
			this.btnActivate.TabIndex = 6;
			this.btnActivate.Text = "Activeren";
			this.btnActivate.Visible = false;
			this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(368, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Annuleren";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// chkDemo
			// 
			this.chkDemo.Location = new System.Drawing.Point(16, 40);
			this.chkDemo.Name = "chkDemo";
			this.chkDemo.Size = new System.Drawing.Size(128, 16);
			this.chkDemo.TabIndex = 5;
			this.chkDemo.Text = "Demo-versie";
			this.chkDemo.Visible = false;
			this.chkDemo.CheckedChanged += new System.EventHandler(this.chkDemo_CheckedChanged);
			// 
			// paActivate
			// 
			this.paActivate.Controls.Add(this.raPerMail);
			this.paActivate.Controls.Add(this.label6);
			this.paActivate.Controls.Add(this.raInternet);
			this.paActivate.Controls.Add(this.raPhone);
			this.paActivate.Location = new System.Drawing.Point(16, 64);
			this.paActivate.Name = "paActivate";
			this.paActivate.Size = new System.Drawing.Size(464, 32);
			this.paActivate.TabIndex = 10;
			this.paActivate.Visible = false;
			// 
			// raPerMail
			// 
			this.raPerMail.Location = new System.Drawing.Point(232, 4);
			this.raPerMail.Name = "raPerMail";
			this.raPerMail.Size = new System.Drawing.Size(104, 24);
			this.raPerMail.TabIndex = 14;
			this.raPerMail.Text = "Per mail";
			this.raPerMail.CheckedChanged += new System.EventHandler(this.raPerMail_CheckedChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(16, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(80, 23);
			this.label6.TabIndex = 13;
			this.label6.Text = "Activeren: ";
			// 
			// raInternet
			// 
			this.raInternet.Checked = true;
			this.raInternet.Location = new System.Drawing.Point(352, 4);
			this.raInternet.Name = "raInternet";
			this.raInternet.Size = new System.Drawing.Size(104, 24);
			this.raInternet.TabIndex = 12;
			this.raInternet.TabStop = true;
			this.raInternet.Text = "Via het internet";
			this.raInternet.CheckedChanged += new System.EventHandler(this.raInternet_CheckedChanged);
			// 
			// raPhone
			// 
			this.raPhone.Location = new System.Drawing.Point(112, 4);
			this.raPhone.Name = "raPhone";
			this.raPhone.Size = new System.Drawing.Size(104, 24);
			this.raPhone.TabIndex = 11;
			this.raPhone.Text = "Telefonisch";
			this.raPhone.CheckedChanged += new System.EventHandler(this.raPhone_CheckedChanged);
			// 
			// paByPhone
			// 
			this.paByPhone.Controls.Add(this.label10);
			this.paByPhone.Controls.Add(this.label9);
			this.paByPhone.Controls.Add(this.laActivationNumber);
			this.paByPhone.Controls.Add(this.label7);
			this.paByPhone.Location = new System.Drawing.Point(0, 96);
			this.paByPhone.Name = "paByPhone";
			this.paByPhone.Size = new System.Drawing.Size(544, 48);
			this.paByPhone.TabIndex = 11;
			this.paByPhone.Visible = false;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(128, 8);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(96, 23);
			this.label10.TabIndex = 18;
			this.label10.Text = "0000 - 00 00 00";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(32, 8);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(96, 23);
			this.label9.TabIndex = 17;
			this.label9.Text = "Telefoonnummer:";
			// 
			// laActivationNumber
			// 
			this.laActivationNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.laActivationNumber.Location = new System.Drawing.Point(128, 32);
			this.laActivationNumber.Name = "laActivationNumber";
			this.laActivationNumber.Size = new System.Drawing.Size(400, 23);
			this.laActivationNumber.TabIndex = 15;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(32, 32);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(96, 23);
			this.label7.TabIndex = 14;
			this.label7.Text = "Activatienummer: ";
			// 
			// laActLog
			// 
			this.laActLog.Location = new System.Drawing.Point(33, 106);
			this.laActLog.Name = "laActLog";
			this.laActLog.Size = new System.Drawing.Size(467, 23);
			this.laActLog.TabIndex = 15;
			// 
			// btnCompleteActivation
			// 
			this.btnCompleteActivation.Location = new System.Drawing.Point(264, 208);
			this.btnCompleteActivation.Name = "btnCompleteActivation";
			this.btnCompleteActivation.Size = new System.Drawing.Size(96, 23);
			this.btnCompleteActivation.TabIndex = 12;
			this.btnCompleteActivation.Text = "Voltooien";
			this.btnCompleteActivation.Visible = false;
			this.btnCompleteActivation.Click += new System.EventHandler(this.btnCompleteActivation_Click);
			// 
			// label19
			// 
			this.label19.Location = new System.Drawing.Point(400, 0);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(16, 16);
			this.label19.TabIndex = 32;
			this.label19.Text = "5";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(328, 0);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(16, 16);
			this.label18.TabIndex = 31;
			this.label18.Text = "4";
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(256, 0);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(16, 16);
			this.label17.TabIndex = 30;
			this.label17.Text = "3";
			// 
			// label16
			// 
			this.label16.Location = new System.Drawing.Point(184, 0);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(16, 16);
			this.label16.TabIndex = 29;
			this.label16.Text = "2";
			// 
			// label15
			// 
			this.label15.Location = new System.Drawing.Point(112, 0);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(16, 16);
			this.label15.TabIndex = 28;
			this.label15.Text = "1";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(368, 16);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(8, 16);
			this.label11.TabIndex = 27;
			this.label11.Text = "_";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(296, 16);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(8, 16);
			this.label12.TabIndex = 26;
			this.label12.Text = "_";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(224, 16);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(8, 16);
			this.label13.TabIndex = 25;
			this.label13.Text = "_";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(152, 16);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(8, 16);
			this.label14.TabIndex = 24;
			this.label14.Text = "_";
			// 
			// tbAGroup5
			// 
			this.tbAGroup5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbAGroup5.Location = new System.Drawing.Point(384, 16);
			this.tbAGroup5.MaxLength = 5;
			this.tbAGroup5.Name = "tbAGroup5";
			this.tbAGroup5.Size = new System.Drawing.Size(48, 21);
			this.tbAGroup5.TabIndex = 23;
			this.tbAGroup5.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbAGroup5_KeyDown);
			// 
			// tbAGroup4
			// 
			this.tbAGroup4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbAGroup4.Location = new System.Drawing.Point(312, 16);
			this.tbAGroup4.MaxLength = 5;
			this.tbAGroup4.Name = "tbAGroup4";
			this.tbAGroup4.Size = new System.Drawing.Size(48, 21);
			this.tbAGroup4.TabIndex = 22;
			this.tbAGroup4.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbAGroup4_KeyDown);
			// 
			// tbAGroup3
			// 
			this.tbAGroup3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbAGroup3.Location = new System.Drawing.Point(240, 16);
			this.tbAGroup3.MaxLength = 5;
			this.tbAGroup3.Name = "tbAGroup3";
			this.tbAGroup3.Size = new System.Drawing.Size(48, 21);
			this.tbAGroup3.TabIndex = 21;
			this.tbAGroup3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbAGroup3_KeyDown);
			// 
			// tbAGroup2
			// 
			this.tbAGroup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbAGroup2.Location = new System.Drawing.Point(168, 16);
			this.tbAGroup2.MaxLength = 5;
			this.tbAGroup2.Name = "tbAGroup2";
			this.tbAGroup2.Size = new System.Drawing.Size(48, 21);
			this.tbAGroup2.TabIndex = 20;
			this.tbAGroup2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbAGroup2_KeyDown);
			// 
			// tbAGroup1
			// 
			this.tbAGroup1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tbAGroup1.Location = new System.Drawing.Point(96, 16);
			this.tbAGroup1.MaxLength = 5;
			this.tbAGroup1.Name = "tbAGroup1";
			this.tbAGroup1.Size = new System.Drawing.Size(48, 21);
			this.tbAGroup1.TabIndex = 19;
			this.tbAGroup1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbAGroup1_KeyDown);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(0, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(96, 23);
			this.label8.TabIndex = 16;
			this.label8.Text = "Activatiecode: ";
			// 
			// paActCode
			// 
			this.paActCode.Controls.Add(this.label15);
			this.paActCode.Controls.Add(this.label19);
			this.paActCode.Controls.Add(this.label17);
			this.paActCode.Controls.Add(this.label11);
			this.paActCode.Controls.Add(this.label8);
			this.paActCode.Controls.Add(this.label12);
			this.paActCode.Controls.Add(this.label16);
			this.paActCode.Controls.Add(this.tbAGroup2);
			this.paActCode.Controls.Add(this.tbAGroup5);
			this.paActCode.Controls.Add(this.label14);
			this.paActCode.Controls.Add(this.tbAGroup3);
			this.paActCode.Controls.Add(this.label18);
			this.paActCode.Controls.Add(this.label13);
			this.paActCode.Controls.Add(this.tbAGroup1);
			this.paActCode.Controls.Add(this.tbAGroup4);
			this.paActCode.Location = new System.Drawing.Point(32, 152);
			this.paActCode.Name = "paActCode";
			this.paActCode.Size = new System.Drawing.Size(448, 40);
			this.paActCode.TabIndex = 13;
			this.paActCode.Visible = false;
			// 
			// paMail
			// 
			this.paMail.Controls.Add(this.laWaitForMail);
			this.paMail.Controls.Add(this.label20);
			this.paMail.Controls.Add(this.btnSendMail);
			this.paMail.Location = new System.Drawing.Point(0, 96);
			this.paMail.Name = "paMail";
			this.paMail.Size = new System.Drawing.Size(480, 48);
			this.paMail.TabIndex = 14;
			this.paMail.Visible = false;
			// 
			// laWaitForMail
			// 
			this.laWaitForMail.Location = new System.Drawing.Point(280, 8);
			this.laWaitForMail.Name = "laWaitForMail";
			this.laWaitForMail.Size = new System.Drawing.Size(184, 32);
			this.laWaitForMail.TabIndex = 16;
			this.laWaitForMail.Text = "Wacht op antwoord (email) van Licensedesk LANRIVEX  B.V.";
			this.laWaitForMail.Visible = false;
			// 
			// label20
			// 
			this.label20.Location = new System.Drawing.Point(32, 8);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(80, 23);
			this.label20.TabIndex = 14;
			this.label20.Text = "Actie:";
			// 
			// btnSendMail
			// 
			this.btnSendMail.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSendMail.ImageIndex = 1;
			this.btnSendMail.ImageList = this.imageList1;
			this.btnSendMail.Location = new System.Drawing.Point(128, 8);
			this.btnSendMail.Name = "btnSendMail";
			this.btnSendMail.Size = new System.Drawing.Size(144, 23);
			this.btnSendMail.TabIndex = 15;
			this.btnSendMail.Text = "Aanvraag versturen";
			this.btnSendMail.Click += new System.EventHandler(this.btnSendMail_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			// 
			// frmEnterLicense
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(482, 247);
			this.Controls.Add(this.laActLog);
			this.Controls.Add(this.paActCode);
			this.Controls.Add(this.paActivate);
			this.Controls.Add(this.chkDemo);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnActivate);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbGroup5);
			this.Controls.Add(this.tbGroup4);
			this.Controls.Add(this.tbGroup3);
			this.Controls.Add(this.tbGroup2);
			this.Controls.Add(this.tbGroup1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCompleteActivation);
			this.Controls.Add(this.paByPhone);
			this.Controls.Add(this.paMail);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmEnterLicense";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Invoeren productcode";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmEnterLicense_FormClosed);
			this.paActivate.ResumeLayout(false);
			this.paByPhone.ResumeLayout(false);
			this.paActCode.ResumeLayout(false);
			this.paActCode.PerformLayout();
			this.paMail.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}


		/// <summary>
		/// First activation step: confirms the product key on its own and switches the form into
		/// choosing an activation route.
		/// </summary>
		private void btnActivate_Click(object sender, System.EventArgs e)
		{
			// Each of the five boxes must hold exactly 5 characters before any validation is
			// attempted.
			if (tbGroup1.Text.Length == 5 && tbGroup2.Text.Length == 5 && tbGroup3.Text.Length == 5 && tbGroup4.Text.Length == 5 && tbGroup5.Text.Length == 5)
			{
				Cursor = Cursors.WaitCursor;
				try
				{
					// Passing false and null asks for a key-only check with no activation code.
					LANRIVEXLicenseValidator blv = new LANRIVEXLicenseValidator(tbGroup1.Text + tbGroup2.Text + tbGroup3.Text + tbGroup4.Text + tbGroup5.Text, applicationID, trialLicenseApplicationId, 0, 0, false, null);
					blv.CheckLicense();
					paActivate.Visible = true;
					btnCompleteActivation.Visible = true;
					// Locks the key boxes so the shown activation number stays tied to the key
					// that was checked.
					tbGroup1.Enabled = tbGroup2.Enabled = tbGroup3.Enabled = tbGroup4.Enabled = tbGroup5.Enabled = chkDemo.Enabled = false;
					string hash = EncryptionLib.GetCPUHash();
					// Gives seven groups, for example "AAAAA - BBBBB - CCCCC - DDDDD - EEEEE -
					// hhhhh - hhhhh", where the last two are the first ten characters of the CPU
					// hash.
					laActivationNumber.Text = this.tbGroup1.Text + " - " + this.tbGroup2.Text + " - " + this.tbGroup3.Text + " - " + this.tbGroup4.Text + " - " + this.tbGroup5.Text + " - " + hash.Substring(0, 5) + " - " + hash.Substring(5, 5);
					btnActivate.Visible = false;
				}
				catch (InvalidKeyException ike)
				{
					if (ike.Message != null && ike.Message.Length > 0)
					{
						MsgBox.Show("Ongeldige productsleutel: " + ike.Message);
					}
					else
					{
						MsgBox.Show("Ongeldige productsleutel");
					}
				} 
				catch (InvalidKeyLengthException)
				{
					MsgBox.Show("Productsleutel niet volledig ingevoerd.");
				}
				catch (Exception ex)
				{
					MsgBox.Show("Algemene fout opgetreden: " + ex.Message + ".");
				}
			}
			else
			{
				MsgBox.Show("De productcode is nog niet ingevoerd.");
			}
			// Reached on every path because all exceptions are caught above.
			Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Second step: over the internet this only opens a connection, and the result returns
		/// later through the callbacks; otherwise it validates key plus activation code and closes
		/// the form on success.
		/// </summary>
		private void btnCompleteActivation_Click(object sender, EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				if (this.raInternet.Checked && activationKeyFromServer == null)
				{
					actLog = "Bezig met verbinden activatie-server";
					this.laActLog.Visible = true;
					// Lets pending events, including a timer tick that shows the status text, run
					// before CreateConnection.
					System.Windows.Forms.Application.DoEvents();
					unicom.CreateConnection();
				}
				else
				{
					LANRIVEXLicenseValidator blv = null;
					if (activationKeyFromServer != null)
					{
						// The field is cleared before validating, so a later click with the
						// internet route selected connects again instead of reusing this key.
						string tmp = activationKeyFromServer;
						activationKeyFromServer = null;
						blv = new LANRIVEXLicenseValidator(tbGroup1.Text + tbGroup2.Text + tbGroup3.Text + tbGroup4.Text + tbGroup5.Text, applicationID, trialLicenseApplicationId, 0, 0, activationRequired, tmp);
					}
					else
					{
						// Phone and mail routes read the typed code; an incomplete code surfaces
						// as InvalidActivationCodeLength.
						blv = new LANRIVEXLicenseValidator(tbGroup1.Text + tbGroup2.Text + tbGroup3.Text + tbGroup4.Text + tbGroup5.Text, applicationID, trialLicenseApplicationId, 0, 0, activationRequired, tbAGroup1.Text + tbAGroup2.Text + tbAGroup3.Text + tbAGroup4.Text + tbAGroup5.Text);
					}
					blv.CheckLicense();
					// DialogResult is set before the license is created and the form closed, so
					// the caller sees OK only after CheckLicense passed.
					DialogResult = DialogResult.OK;
					lanrivexLicense = blv.CreateLANRIVEXLicense();
					if (activationMessage != null)
					{
						MsgBox.Show(activationMessage, MessageBoxIcon.Information);
					}
					else
					{
						MsgBox.Show("Hartelijk dank voor het activeren van uw product.", MessageBoxIcon.Information);
					}
					Close();
				}
			}
			catch (InvalidKeyException)
			{
				MsgBox.Show("Ongeldige productsleutel.");
			}
			catch (InvalidKeyLengthException)
			{
				MsgBox.Show("Productsleutel niet volledig ingevoerd.");
			}
			catch (InvalidActivationCodeException)
			{
				MsgBox.Show("Ongeldige activatiecode.");
			}
			catch (InvalidActivationCodeLength)
			{
				MsgBox.Show("Activatiecode niet volledig ingevoerd.");
			}
			Cursor = Cursors.Arrow;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			// A demo start closes the form without setting DialogResult, and lanrivexLicense stays
			// null.
			if (chkDemo.Checked)
			{
				// This is a demo start
				Close();
			}
			else
			{
				try
				{
					// Same key-only check as the first activation step, but here success finishes
					// immediately.
					LANRIVEXLicenseValidator blv = new LANRIVEXLicenseValidator(tbGroup1.Text + tbGroup2.Text + tbGroup3.Text + tbGroup4.Text + tbGroup5.Text, applicationID, trialLicenseApplicationId, 0, 0, false, null);
					blv.CheckLicense();
					DialogResult = DialogResult.OK;
					lanrivexLicense = blv.CreateLANRIVEXLicense();
					Close();
				}
				catch (InvalidKeyException)
				{
					MsgBox.Show("Ongeldige productsleutel.");
				}
				catch (InvalidKeyLengthException)
				{
					MsgBox.Show("Productsleutel niet volledig ingevoerd.");
				}
				catch (Exception ex)
				{
					MsgBox.Show("Algemene fout opgetreden: " + ex.Message + ".");
				}
				Cursor = Cursors.Arrow;
			}
		}

		/// <summary>
		/// Checking demo disables the key boxes, shows OK and hides Activate; unchecking reverses
		/// all of these.
		/// </summary>
		private void chkDemo_CheckedChanged(object sender, System.EventArgs e)
		{

			tbGroup1.Enabled = !chkDemo.Checked;
			tbGroup2.Enabled = !chkDemo.Checked;
			tbGroup3.Enabled = !chkDemo.Checked;
			tbGroup4.Enabled = !chkDemo.Checked;
			tbGroup5.Enabled = !chkDemo.Checked;
			btnOK.Visible = chkDemo.Checked;
			btnActivate.Visible = !chkDemo.Checked;
		}

		private void tbGroup1_KeyDown(object sender, KeyEventArgs e)
		{
			
		}

		/// <summary>
		/// Wired to KeyUp: focus moves on when the box is full (5 characters, caret at 5) and the
		/// key was not an arrow, or whenever Backspace is released; for example, typing the fifth
		/// character moves to the next box.
		/// </summary>
		private void tbGroup2_KeyDown(object sender, KeyEventArgs e)
		{
			if (((tbGroup2.SelectionStart == 5 && tbGroup2.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				tbGroup3.Focus();
			}
		}

		private void tbGroup3_KeyDown(object sender, KeyEventArgs e)
		{
			if (((tbGroup3.SelectionStart == 5 && tbGroup3.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				tbGroup4.Focus();
			}
		}

		/// <summary>
		/// The last box sends focus to whichever of OK or Activate is visible.
		/// </summary>
		private void tbGroup5_KeyDown(object sender, KeyEventArgs e)
		{
			if (((tbGroup5.SelectionStart == 5 && tbGroup5.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				if (btnOK.Visible)
				{
					btnOK.Focus();
				}
				else
				{
					btnActivate.Focus();
				}

			}
		}

		/// <summary>
		/// Releasing a radio button also raises its CheckedChanged, so every panel is recomputed
		/// from all three radio states.
		/// </summary>
		private void raPhone_CheckedChanged(object sender, EventArgs e)
		{
			paByPhone.Visible = this.raPhone.Checked;
			paActCode.Visible = this.raPhone.Checked || this.raPerMail.Checked;
			paMail.Visible = this.raPerMail.Checked;
		}

		/// <summary>
		/// paActCode and paMail are not touched here; they are hidden by the handler of the radio
		/// that was unchecked.
		/// </summary>
		private void raInternet_CheckedChanged(object sender, EventArgs e)
		{
			paByPhone.Visible = this.raPhone.Checked;
			laActLog.Visible = this.raInternet.Checked;
			laActLog.Text = "";
		}

		private void tbAGroup1_KeyDown(object sender, KeyEventArgs e)
		{
			if (((tbAGroup1.SelectionStart == 5 && tbAGroup1.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				tbAGroup2.Focus();
			}
		}

		private void tbAGroup2_KeyDown(object sender, KeyEventArgs e)
		{
			if (((tbAGroup2.SelectionStart == 5 && tbAGroup2.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				tbAGroup3.Focus();
			}
		}

		private void tbAGroup3_KeyDown(object sender, KeyEventArgs e)
		{
			if (((tbAGroup3.SelectionStart == 5 && tbAGroup3.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				tbAGroup4.Focus();
			}
		}

		private void tbAGroup4_KeyDown(object sender, KeyEventArgs e)
		{
			if (((tbAGroup4.SelectionStart == 5 && tbAGroup4.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				tbAGroup5.Focus();
			}
		}

		private void tbAGroup5_KeyDown(object sender, KeyEventArgs e)
		{
			if (((tbAGroup5.SelectionStart == 5 && tbAGroup5.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				btnCompleteActivation.Focus();
			}
		}

		private void raPerMail_CheckedChanged(object sender, EventArgs e)
		{
			paByPhone.Visible = this.raPhone.Checked;
			paActCode.Visible = this.raPhone.Checked || this.raPerMail.Checked;
			paMail.Visible = this.raPerMail.Checked;
		}

		/// <summary>
		/// Builds a mailto link whose body, with %0D%0A line breaks, carries the activation number;
		/// shell execution hands it to the default mail handler.
		/// </summary>
		private void btnSendMail_Click(object sender, EventArgs e)
		{
			string link = "mailto:licensedesk@vendor.example?subject=Aanvraag activatiecode&body=Geachte heer/mevrouw%0D%0A%0D%0AGraag zou ik een activatiecode ontvangen voor het volgende product: %0D%0A%0D%0A" + laActivationNumber.Text + ".%0D%0A%0D%0AMet vriendelijke groet, %0D%0A%0D%0A";
			System.Diagnostics.Process ie = new System.Diagnostics.Process();
			ie.StartInfo.FileName = link;
			ie.StartInfo.UseShellExecute = true;
			ie.StartInfo.RedirectStandardOutput = false;
			ie.Start();
			// The reply's code is then typed into the activation-code boxes and completed by hand.
			laWaitForMail.Visible = true;
		}

		/// <summary>
		/// Empty handlers exist only to satisfy iUniComEvents.
		/// </summary>
		public void OnUCClientConnected(int connectionID)
		{
		}

		public void OnUCConnectionEstablished(int connectionID)
		{
			actLog = "Bezig met verzenden activatierequest";
			System.Windows.Forms.Application.DoEvents();
			// The request carries the 25-character key followed by the CPU id, tagged as a CpuId
			// hardware type, and is sent serialized to bytes.
			ActivationRequest ar = new ActivationRequest(tbGroup1.Text + tbGroup2.Text + tbGroup3.Text + tbGroup4.Text + tbGroup5.Text + EncryptionLib.GetCPUId(), ActivationRequest.HardwareTypes.CpuId);
			unicom.SendMessage(connectionID, unicom.ParseObjectToBytes(ar));
		}

		public void OnUCConnectionEstablishedFailed()
		{
			actLog = "Kan niet verbinden met activatie-server";
			System.Windows.Forms.Application.DoEvents();
			Cursor = Cursors.Arrow;
		}

		public void OnUCConnectionLost(int connectionID)
		{
		}

		public void OnUCError(UniComError ue)
		{
		}

		/// <summary>
		/// Only a ProductActivated response stores a key and closes the connection; any other type
		/// just shows the server's message.
		/// </summary>
		public void OnUCMessageReceived(int connectionID, UniComMessage message)
		{
			try
			{
				actLog = "Antwoord van activatie-server ontvangen";
				System.Windows.Forms.Application.DoEvents();
				ActivationResponse ar = (ActivationResponse)unicom.ParseBytesToObject(message.Data);
				if (ar.ResponseType == ActivationResponse.ReponseType.ProductActivated)
				{
					activationKeyFromServer = ar.ActivationKey;
					activationMessage = ar.Message;
					unicom.Disconnect(connectionID);
					Cursor = Cursors.Arrow;
				}
				else
				{
					MsgBox.Show(ar.Message);
				}
			}
			catch (Exception ex)
			{
				actLog = "Fout tijdens activeren: " + ex.Message + ".";
				System.Windows.Forms.Application.DoEvents();
			}
		}

		public void OnUCMessageSent(int connectionID, int messageID)
		{
		}

		public void OnUCMessageSentFailed(int connectionID, int messageID)
		{
			actLog = "Fout tijdens verzenden activatierequest";
			Cursor = Cursors.Arrow;
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// Closes the connection when the form closes; the null assignment lets Dispose skip a
		/// second close.
		/// </summary>
		private void frmEnterLicense_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (unicom != null)
			{
				unicom.Close();
				unicom = null;
			}
		}

		/// <summary>
		/// The actual handler for the first box; tbGroup1_KeyDown does nothing.
		/// </summary>
		private void tbGroup1_KeyUp(object sender, KeyEventArgs e)
		{
			if (((tbGroup1.SelectionStart == 5 && tbGroup1.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				tbGroup2.Focus();
			}
		}

		private void tbGroup4_KeyDown(object sender, KeyEventArgs e)
		{
			if (((tbGroup4.SelectionStart == 5 && tbGroup4.Text.Length == 5 && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right) || e.KeyCode == Keys.Back))
			{
				tbGroup5.Focus();
			}
		}

	}
}
