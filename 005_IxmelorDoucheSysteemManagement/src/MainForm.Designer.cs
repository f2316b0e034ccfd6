namespace Ixmelor.DoucheSysteem.Management
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbServiceQuestionHeader = new System.Windows.Forms.Label();
            this.lbServiceAndQuestions = new System.Windows.Forms.Label();
            this.btnUpdateFirmwareUcu = new System.Windows.Forms.Button();
            this.btnService = new System.Windows.Forms.Button();
            this.btnConfig = new System.Windows.Forms.Button();
            this.btnInit = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tsmiFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiShowSimulator = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiActivate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLoginToCCU = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSetConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOverviewUsingDb = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiClose = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiConnectTo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiConnectToSimulator = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLanguage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDutch = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEnglish = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGerman = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFrancais = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTasks = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGroups = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUnitsSensors = new System.Windows.Forms.ToolStripMenuItem();
            this.paContent = new System.Windows.Forms.Panel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsConnectionState = new System.Windows.Forms.ToolStripStatusLabel();
            this.tssPacketLoss = new System.Windows.Forms.ToolStripStatusLabel();
            this.tiInitWatcher = new System.Windows.Forms.Timer(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.MenuBorderBottom = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.ilShower = new System.Windows.Forms.ImageList(this.components);
            this.ilHandbasin = new System.Windows.Forms.ImageList(this.components);
            this.ilUrinal = new System.Windows.Forms.ImageList(this.components);
            this.ilSluice = new System.Windows.Forms.ImageList(this.components);
            this.ilToilet = new System.Windows.Forms.ImageList(this.components);
            this.ilBCU = new System.Windows.Forms.ImageList(this.components);
            this.ilTCU = new System.Windows.Forms.ImageList(this.components);
            this.ilFCU = new System.Windows.Forms.ImageList(this.components);
            this.ilTCD = new System.Windows.Forms.ImageList(this.components);
            this.panel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.lbServiceQuestionHeader);
            this.panel1.Controls.Add(this.lbServiceAndQuestions);
            this.panel1.Controls.Add(this.btnUpdateFirmwareUcu);
            this.panel1.Controls.Add(this.btnService);
            this.panel1.Controls.Add(this.btnConfig);
            this.panel1.Controls.Add(this.btnInit);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(232, 578);
            this.panel1.TabIndex = 0;
            // 
            // lbServiceQuestionHeader
            // 
            this.lbServiceQuestionHeader.AutoSize = true;
            this.lbServiceQuestionHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lbServiceQuestionHeader.ForeColor = System.Drawing.Color.FromArgb(125, 125, 125);
            this.lbServiceQuestionHeader.Location = new System.Drawing.Point(31, 376);
            this.lbServiceQuestionHeader.Name = "lbServiceQuestionHeader";
            this.lbServiceQuestionHeader.Size = new System.Drawing.Size(128, 20);
            this.lbServiceQuestionHeader.TabIndex = 5;
            this.lbServiceQuestionHeader.Text = "Service & vragen";
            this.lbServiceQuestionHeader.UseMnemonic = false;
            // 
            // lbServiceAndQuestions
            // 
            this.lbServiceAndQuestions.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lbServiceAndQuestions.ForeColor = System.Drawing.Color.FromArgb(125, 125, 125);
            this.lbServiceAndQuestions.Location = new System.Drawing.Point(32, 401);
            this.lbServiceAndQuestions.Name = "lbServiceAndQuestions";
            this.lbServiceAndQuestions.Size = new System.Drawing.Size(151, 170);
            this.lbServiceAndQuestions.TabIndex = 4;
            this.lbServiceAndQuestions.Text = "Heeft u vragen over het gebruik van de M-Check Online, is er een technische storing of een ander probleem? Neem gerust contact met ons op via 0000 - 000 000 of helpdesk@vendor.example ";
            // 
            // btnUpdateFirmwareUcu
            // 
            this.btnUpdateFirmwareUcu.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnUpdateFirmwareUcu.BackgroundImage")));
            this.btnUpdateFirmwareUcu.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnUpdateFirmwareUcu.FlatAppearance.BorderSize = 0;
            this.btnUpdateFirmwareUcu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUpdateFirmwareUcu.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUpdateFirmwareUcu.ForeColor = System.Drawing.Color.FromArgb(125, 125, 125);
            this.btnUpdateFirmwareUcu.Location = new System.Drawing.Point(27, 256);
            this.btnUpdateFirmwareUcu.Name = "btnUpdateFirmwareUcu";
            this.btnUpdateFirmwareUcu.Size = new System.Drawing.Size(156, 45);
            this.btnUpdateFirmwareUcu.TabIndex = 3;
            this.btnUpdateFirmwareUcu.Text = "Update firmware";
            this.btnUpdateFirmwareUcu.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnUpdateFirmwareUcu.UseVisualStyleBackColor = false;
            this.btnUpdateFirmwareUcu.MouseLeave += new System.EventHandler(this.btnMenu_MouseLeave);
            this.btnUpdateFirmwareUcu.Click += new System.EventHandler(this.btnUpdateFirmwareUcu_Click);
            this.btnUpdateFirmwareUcu.MouseEnter += new System.EventHandler(this.btnMenu_MouseEnter);
            // 
            // btnService
            // 
            this.btnService.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnService.BackgroundImage")));
            this.btnService.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnService.FlatAppearance.BorderSize = 0;
            this.btnService.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnService.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnService.ForeColor = System.Drawing.Color.FromArgb(125, 125, 125);
            this.btnService.Location = new System.Drawing.Point(27, 103);
            this.btnService.Name = "btnService";
            this.btnService.Size = new System.Drawing.Size(156, 45);
            this.btnService.TabIndex = 0;
            this.btnService.Text = "Overzicht";
            this.btnService.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnService.UseVisualStyleBackColor = false;
            this.btnService.MouseLeave += new System.EventHandler(this.btnMenu_MouseLeave);
            this.btnService.Click += new System.EventHandler(this.btnService_Click);
            this.btnService.MouseEnter += new System.EventHandler(this.btnMenu_MouseEnter);
            // 
            // btnConfig
            // 
            this.btnConfig.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnConfig.BackgroundImage")));
            this.btnConfig.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnConfig.FlatAppearance.BorderSize = 0;
            this.btnConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnConfig.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConfig.ForeColor = System.Drawing.Color.FromArgb(125, 125, 125);
            this.btnConfig.Location = new System.Drawing.Point(27, 154);
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.Size = new System.Drawing.Size(156, 45);
            this.btnConfig.TabIndex = 2;
            this.btnConfig.Text = "Instellingen";
            this.btnConfig.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnConfig.UseVisualStyleBackColor = true;
            this.btnConfig.MouseLeave += new System.EventHandler(this.btnMenu_MouseLeave);
            this.btnConfig.Click += new System.EventHandler(this.btnConfig_Click);
            this.btnConfig.MouseEnter += new System.EventHandler(this.btnMenu_MouseEnter);
            // 
            // btnInit
            // 
            this.btnInit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnInit.BackgroundImage")));
            this.btnInit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnInit.FlatAppearance.BorderSize = 0;
            this.btnInit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnInit.ForeColor = System.Drawing.Color.FromArgb(125, 125, 125);
            this.btnInit.Location = new System.Drawing.Point(27, 205);
            this.btnInit.Name = "btnInit";
            this.btnInit.Size = new System.Drawing.Size(156, 45);
            this.btnInit.TabIndex = 1;
            this.btnInit.Text = "In bedrijf stellen";
            this.btnInit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnInit.UseVisualStyleBackColor = true;
            this.btnInit.MouseLeave += new System.EventHandler(this.btnMenu_MouseLeave);
            this.btnInit.Click += new System.EventHandler(this.btnInit_Click);
            this.btnInit.MouseEnter += new System.EventHandler(this.btnMenu_MouseEnter);
            // 
            // button1
            // 
            this.button1.BackgroundImage = global::Ixmelor.DoucheSysteem.Management.Properties.Resources.nav_button_background;
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.ForeColor = System.Drawing.Color.FromArgb(125, 125, 125);
            this.button1.Location = new System.Drawing.Point(27, 307);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(156, 45);
            this.button1.TabIndex = 6;
            this.button1.Text = "Desinfectie";
            this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.UseVisualStyleBackColor = false;
            this.button1.MouseLeave += new System.EventHandler(this.btnMenu_MouseLeave);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.button1.MouseEnter += new System.EventHandler(this.btnMenu_MouseEnter);
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.Transparent;
            this.menuStrip1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFile,
            this.tsmiConnectTo,
            this.tsmiLanguage,
            this.tsmiStatus,
            this.tsmiSettings,
            this.tsmiTasks,
            this.tsmiSetup,
            this.tsmiGroups,
            this.tsmiUnitsSensors});
            this.menuStrip1.Location = new System.Drawing.Point(232, 108);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(422, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // tsmiFile
            // 
            this.tsmiFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiShowSimulator,
            this.tsmiActivate,
            this.tsmiLoginToCCU,
            this.tsmiSetConfig,
            this.tsmiOverviewUsingDb,
            this.toolStripMenuItem1,
            this.tsmiClose});
            this.tsmiFile.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiFile.Name = "tsmiFile";
            this.tsmiFile.Size = new System.Drawing.Size(64, 20);
            this.tsmiFile.Text = "Bestand";
            // 
            // tsmiShowSimulator
            // 
            this.tsmiShowSimulator.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiShowSimulator.Name = "tsmiShowSimulator";
            this.tsmiShowSimulator.Size = new System.Drawing.Size(156, 22);
            this.tsmiShowSimulator.Text = "Toon simulator";
            this.tsmiShowSimulator.Visible = false;
            this.tsmiShowSimulator.Click += new System.EventHandler(this.tsmiShowSimulator_Click);
            // 
            // tsmiActivate
            // 
            this.tsmiActivate.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiActivate.Name = "tsmiActivate";
            this.tsmiActivate.Size = new System.Drawing.Size(156, 22);
            this.tsmiActivate.Text = "Activeren";
            this.tsmiActivate.Click += new System.EventHandler(this.tsmiActivate_Click);
            // 
            // tsmiLoginToCCU
            // 
            this.tsmiLoginToCCU.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiLoginToCCU.Name = "tsmiLoginToCCU";
            this.tsmiLoginToCCU.Size = new System.Drawing.Size(156, 22);
            this.tsmiLoginToCCU.Text = "Inloggen CCU";
            this.tsmiLoginToCCU.Click += new System.EventHandler(this.tsmiLoginToCCU_Click);
            // 
            // tsmiSetConfig
            // 
            this.tsmiSetConfig.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiSetConfig.Name = "tsmiSetConfig";
            this.tsmiSetConfig.Size = new System.Drawing.Size(156, 22);
            this.tsmiSetConfig.Text = "Configuratie laden";
            this.tsmiSetConfig.Click += new System.EventHandler(this.tsmiSetConfig_Click);
            // 
            // tsmiOverviewUsingDb
            // 
            this.tsmiOverviewUsingDb.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiOverviewUsingDb.Name = "tsmiOverviewUsingDb";
            this.tsmiOverviewUsingDb.Size = new System.Drawing.Size(156, 22);
            this.tsmiOverviewUsingDb.Text = "Configuratie opslaan via database";
            this.tsmiOverviewUsingDb.Click += new System.EventHandler(this.tsmiOverviewUsingDb_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(153, 6);
            // 
            // tsmiClose
            // 
            this.tsmiClose.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiClose.Name = "tsmiClose";
            this.tsmiClose.Size = new System.Drawing.Size(156, 22);
            this.tsmiClose.Text = "Afsluiten";
            this.tsmiClose.Click += new System.EventHandler(this.tsmiClose_Click);
            // 
            // tsmiConnectTo
            // 
            this.tsmiConnectTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiConnectToSimulator});
            this.tsmiConnectTo.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiConnectTo.Name = "tsmiConnectTo";
            this.tsmiConnectTo.Size = new System.Drawing.Size(78, 20);
            this.tsmiConnectTo.Text = "Verbinding";
            // 
            // tsmiConnectToSimulator
            // 
            this.tsmiConnectToSimulator.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiConnectToSimulator.Name = "tsmiConnectToSimulator";
            this.tsmiConnectToSimulator.Size = new System.Drawing.Size(127, 22);
            this.tsmiConnectToSimulator.Text = "Simulator";
            this.tsmiConnectToSimulator.Visible = false;
            this.tsmiConnectToSimulator.Click += new System.EventHandler(this.tsmiConnectToSimulator_Click);
            // 
            // tsmiLanguage
            // 
            this.tsmiLanguage.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDutch,
            this.tsmiEnglish,
            this.tsmiGerman,
            this.tsmiFrancais});
            this.tsmiLanguage.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiLanguage.Name = "tsmiLanguage";
            this.tsmiLanguage.Size = new System.Drawing.Size(75, 20);
            this.tsmiLanguage.Text = "Language";
            this.tsmiLanguage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tsmiLanguage.Visible = false;
            // 
            // tsmiDutch
            // 
            this.tsmiDutch.Checked = true;
            this.tsmiDutch.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsmiDutch.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiDutch.Name = "tsmiDutch";
            this.tsmiDutch.Size = new System.Drawing.Size(138, 22);
            this.tsmiDutch.Text = "Nederlands";
            this.tsmiDutch.Click += new System.EventHandler(this.nederlandsToolStripMenuItem_Click);
            // 
            // tsmiEnglish
            // 
            this.tsmiEnglish.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiEnglish.Name = "tsmiEnglish";
            this.tsmiEnglish.Size = new System.Drawing.Size(138, 22);
            this.tsmiEnglish.Text = "English";
            this.tsmiEnglish.Click += new System.EventHandler(this.tsmiEnglish_Click);
            // 
            // tsmiGerman
            // 
            this.tsmiGerman.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiGerman.Name = "tsmiGerman";
            this.tsmiGerman.Size = new System.Drawing.Size(138, 22);
            this.tsmiGerman.Text = "Deutsch";
            this.tsmiGerman.Click += new System.EventHandler(this.tsmiGerman_Click);
            // 
            // tsmiFrancais
            // 
            this.tsmiFrancais.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiFrancais.Name = "tsmiFrancais";
            this.tsmiFrancais.Size = new System.Drawing.Size(138, 22);
            this.tsmiFrancais.Text = "Français";
            this.tsmiFrancais.Click += new System.EventHandler(this.tsmiFrancais_Click);
            // 
            // tsmiStatus
            // 
            this.tsmiStatus.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiStatus.Name = "tsmiStatus";
            this.tsmiStatus.Size = new System.Drawing.Size(51, 20);
            this.tsmiStatus.Text = "status";
            this.tsmiStatus.Visible = false;
            this.tsmiStatus.Click += new System.EventHandler(this.tsmiStatus_Click);
            // 
            // tsmiSettings
            // 
            this.tsmiSettings.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiSettings.Name = "tsmiSettings";
            this.tsmiSettings.Size = new System.Drawing.Size(82, 20);
            this.tsmiSettings.Text = "instellingen";
            this.tsmiSettings.Visible = false;
            this.tsmiSettings.Click += new System.EventHandler(this.tsmiSettings_Click);
            // 
            // tsmiTasks
            // 
            this.tsmiTasks.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiTasks.Name = "tsmiTasks";
            this.tsmiTasks.Size = new System.Drawing.Size(49, 20);
            this.tsmiTasks.Text = "taken";
            this.tsmiTasks.Visible = false;
            this.tsmiTasks.Click += new System.EventHandler(this.tsmiTasks_Click);
            // 
            // tsmiSetup
            // 
            this.tsmiSetup.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiSetup.Name = "tsmiSetup";
            this.tsmiSetup.Size = new System.Drawing.Size(49, 20);
            this.tsmiSetup.Text = "setup";
            this.tsmiSetup.Visible = false;
            this.tsmiSetup.Click += new System.EventHandler(this.tsmiSetup_Click);
            // 
            // tsmiGroups
            // 
            this.tsmiGroups.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiGroups.Name = "tsmiGroups";
            this.tsmiGroups.Size = new System.Drawing.Size(65, 20);
            this.tsmiGroups.Text = "groepen";
            this.tsmiGroups.Visible = false;
            this.tsmiGroups.Click += new System.EventHandler(this.tsmiGroups_Click);
            // 
            // tsmiUnitsSensors
            // 
            this.tsmiUnitsSensors.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
            this.tsmiUnitsSensors.Name = "tsmiUnitsSensors";
            this.tsmiUnitsSensors.Size = new System.Drawing.Size(70, 20);
            this.tsmiUnitsSensors.Text = "sensoren";
            this.tsmiUnitsSensors.Visible = false;
            this.tsmiUnitsSensors.Click += new System.EventHandler(this.tsmiUnitsSensors_Click);
            // 
            // paContent
            // 
            this.paContent.BackColor = System.Drawing.Color.Transparent;
            this.paContent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.paContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paContent.Location = new System.Drawing.Point(232, 132);
            this.paContent.Name = "paContent";
            this.paContent.Size = new System.Drawing.Size(422, 367);
            this.paContent.TabIndex = 2;
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.Color.Transparent;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsConnectionState,
            this.tssPacketLoss});
            this.statusStrip1.Location = new System.Drawing.Point(0, 578);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(699, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsConnectionState
            // 
            this.tsConnectionState.AutoSize = false;
            this.tsConnectionState.BackColor = System.Drawing.Color.Transparent;
            this.tsConnectionState.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.tsConnectionState.Name = "tsConnectionState";
            this.tsConnectionState.Size = new System.Drawing.Size(281, 17);
            this.tsConnectionState.Text = "Niet verbonden";
            this.tsConnectionState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tssPacketLoss
            // 
            this.tssPacketLoss.AutoSize = false;
            this.tssPacketLoss.BackColor = System.Drawing.Color.Transparent;
            this.tssPacketLoss.Name = "tssPacketLoss";
            this.tssPacketLoss.Size = new System.Drawing.Size(490, 17);
            this.tssPacketLoss.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tiInitWatcher
            // 
            this.tiInitWatcher.Enabled = true;
            this.tiInitWatcher.Interval = 300;
            this.tiInitWatcher.Tick += new System.EventHandler(this.tiInitWatcher_Tick);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(232, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(422, 108);
            this.panel2.TabIndex = 4;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(654, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(45, 578);
            this.panel3.TabIndex = 5;
            // 
            // MenuBorderBottom
            // 
            this.MenuBorderBottom.BackColor = System.Drawing.Color.FromArgb(144, 144, 144);
            this.MenuBorderBottom.Location = new System.Drawing.Point(235, 130);
            this.MenuBorderBottom.Name = "MenuBorderBottom";
            this.MenuBorderBottom.Size = new System.Drawing.Size(412, 1);
            this.MenuBorderBottom.TabIndex = 0;
            this.MenuBorderBottom.Text = "label1";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(232, 499);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(422, 79);
            this.panel4.TabIndex = 6;
            // 
            // ilShower
            // 
            this.ilShower.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilShower.ImageStream")));
            this.ilShower.TransparentColor = System.Drawing.Color.Transparent;
            this.ilShower.Images.SetKeyName(0, "active-off.png");
            this.ilShower.Images.SetKeyName(1, "active-on.png");
            this.ilShower.Images.SetKeyName(2, "error-off.png");
            this.ilShower.Images.SetKeyName(3, "error-on.png");
            this.ilShower.Images.SetKeyName(4, "inactive-off.png");
            this.ilShower.Images.SetKeyName(5, "inactive-on.png");
            // 
            // ilHandbasin
            // 
            this.ilHandbasin.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilHandbasin.ImageStream")));
            this.ilHandbasin.TransparentColor = System.Drawing.Color.Transparent;
            this.ilHandbasin.Images.SetKeyName(0, "active-off.png");
            this.ilHandbasin.Images.SetKeyName(1, "active-on.png");
            this.ilHandbasin.Images.SetKeyName(2, "error-off.png");
            this.ilHandbasin.Images.SetKeyName(3, "error-on.png");
            this.ilHandbasin.Images.SetKeyName(4, "inactive-off.png");
            this.ilHandbasin.Images.SetKeyName(5, "inactive-on.png");
            // 
            // ilUrinal
            // 
            this.ilUrinal.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilUrinal.ImageStream")));
            this.ilUrinal.TransparentColor = System.Drawing.Color.Transparent;
            this.ilUrinal.Images.SetKeyName(0, "active-off.png");
            this.ilUrinal.Images.SetKeyName(1, "active-on.png");
            this.ilUrinal.Images.SetKeyName(2, "error-off.png");
            this.ilUrinal.Images.SetKeyName(3, "error-on.png");
            this.ilUrinal.Images.SetKeyName(4, "inactive-off.png");
            this.ilUrinal.Images.SetKeyName(5, "inactive-on.png");
            // 
            // ilSluice
            // 
            this.ilSluice.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSluice.ImageStream")));
            this.ilSluice.TransparentColor = System.Drawing.Color.Transparent;
            this.ilSluice.Images.SetKeyName(0, "active-off.png");
            this.ilSluice.Images.SetKeyName(1, "active-on.png");
            this.ilSluice.Images.SetKeyName(2, "error-off.png");
            this.ilSluice.Images.SetKeyName(3, "error-on.png");
            this.ilSluice.Images.SetKeyName(4, "inactive-off.png");
            this.ilSluice.Images.SetKeyName(5, "inactive-on.png");
            // 
            // ilToilet
            // 
            this.ilToilet.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilToilet.ImageStream")));
            this.ilToilet.TransparentColor = System.Drawing.Color.Transparent;
            this.ilToilet.Images.SetKeyName(0, "active-off.png");
            this.ilToilet.Images.SetKeyName(1, "active-on.png");
            this.ilToilet.Images.SetKeyName(2, "error-off.png");
            this.ilToilet.Images.SetKeyName(3, "error-on.png");
            this.ilToilet.Images.SetKeyName(4, "inactive-off.png");
            this.ilToilet.Images.SetKeyName(5, "inactive-on.png");
            // 
            // ilBCU
            // 
            this.ilBCU.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilBCU.ImageStream")));
            this.ilBCU.TransparentColor = System.Drawing.Color.Transparent;
            this.ilBCU.Images.SetKeyName(0, "active-off.png");
            this.ilBCU.Images.SetKeyName(1, "active-on.png");
            this.ilBCU.Images.SetKeyName(2, "error-off.png");
            this.ilBCU.Images.SetKeyName(3, "error-on.png");
            this.ilBCU.Images.SetKeyName(4, "inactive-off.png");
            this.ilBCU.Images.SetKeyName(5, "inactive-on.png");
            // 
            // ilTCU
            // 
            this.ilTCU.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTCU.ImageStream")));
            this.ilTCU.TransparentColor = System.Drawing.Color.Transparent;
            this.ilTCU.Images.SetKeyName(0, "active-off.png");
            this.ilTCU.Images.SetKeyName(1, "active-on.png");
            this.ilTCU.Images.SetKeyName(2, "error-off.png");
            this.ilTCU.Images.SetKeyName(3, "error-on.png");
            this.ilTCU.Images.SetKeyName(4, "inactive-off.png");
            this.ilTCU.Images.SetKeyName(5, "inactive-on.png");
            // 
            // ilFCU
            // 
            this.ilFCU.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilFCU.ImageStream")));
            this.ilFCU.TransparentColor = System.Drawing.Color.Transparent;
            this.ilFCU.Images.SetKeyName(0, "active-off.png");
            this.ilFCU.Images.SetKeyName(1, "active-on.png");
            this.ilFCU.Images.SetKeyName(2, "error-off.png");
            this.ilFCU.Images.SetKeyName(3, "error-on.png");
            this.ilFCU.Images.SetKeyName(4, "inactive-off.png");
            this.ilFCU.Images.SetKeyName(5, "inactive-on.png");
            // 
            // ilTCD
            // 
            this.ilTCD.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTCD.ImageStream")));
            this.ilTCD.TransparentColor = System.Drawing.Color.Transparent;
            this.ilTCD.Images.SetKeyName(0, "active-off.png");
            this.ilTCD.Images.SetKeyName(1, "active-on.png");
            this.ilTCD.Images.SetKeyName(2, "error-off.png");
            this.ilTCD.Images.SetKeyName(3, "error-on.png");
            this.ilTCD.Images.SetKeyName(4, "inactive-off.png");
            this.ilTCD.Images.SetKeyName(5, "inactive-on.png");
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(243, 244, 244);
            this.BackgroundImage = global::Ixmelor.DoucheSysteem.Management.Properties.Resources.large_frame_background;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(699, 600);
            this.Controls.Add(this.paContent);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.MenuBorderBottom);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "M-Check service manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiFile;
        private System.Windows.Forms.ToolStripMenuItem tsmiClose;
        private System.Windows.Forms.ToolStripMenuItem tsmiLanguage;
        private System.Windows.Forms.ToolStripMenuItem tsmiDutch;
        private System.Windows.Forms.ToolStripMenuItem tsmiEnglish;
        private System.Windows.Forms.ToolStripMenuItem tsmiGerman;
        private System.Windows.Forms.ToolStripMenuItem tsmiFrancais;
        private System.Windows.Forms.Button btnConfig;
        private System.Windows.Forms.Button btnInit;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetConfig;
        private System.Windows.Forms.ToolStripMenuItem tsmiOverviewUsingDb;
        private System.Windows.Forms.Panel paContent;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsConnectionState;
        private System.Windows.Forms.Timer tiInitWatcher;
        private System.Windows.Forms.Button btnService;
        private System.Windows.Forms.ToolStripMenuItem tsmiConnectTo;
        private System.Windows.Forms.ToolStripMenuItem tsmiConnectToSimulator;
        private System.Windows.Forms.ToolStripStatusLabel tssPacketLoss;
        private System.Windows.Forms.ToolStripMenuItem tsmiShowSimulator;
        private System.Windows.Forms.Button btnUpdateFirmwareUcu;
        private System.Windows.Forms.ToolStripMenuItem tsmiActivate;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tsmiLoginToCCU;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label MenuBorderBottom;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ToolStripMenuItem tsmiSettings;
        private System.Windows.Forms.ToolStripMenuItem tsmiTasks;
        private System.Windows.Forms.ToolStripMenuItem tsmiStatus;
        private System.Windows.Forms.ToolStripMenuItem tsmiSetup;
        private System.Windows.Forms.ToolStripMenuItem tsmiGroups;
        private System.Windows.Forms.Label lbServiceAndQuestions;
        private System.Windows.Forms.Label lbServiceQuestionHeader;
        internal System.Windows.Forms.ImageList ilShower;
        internal System.Windows.Forms.ImageList ilHandbasin;
        internal System.Windows.Forms.ImageList ilUrinal;
        internal System.Windows.Forms.ImageList ilSluice;
        internal System.Windows.Forms.ImageList ilToilet;
        internal System.Windows.Forms.ImageList ilBCU;
        internal System.Windows.Forms.ImageList ilTCU;
        private System.Windows.Forms.ToolStripMenuItem tsmiUnitsSensors;
        internal System.Windows.Forms.ImageList ilFCU;
        internal System.Windows.Forms.ImageList ilTCD;
    }
}
