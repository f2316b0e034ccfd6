/*
 * Hosts the service manager's main window: it reads the application settings, opens the database
 * store if one is configured, connects to a serial port or the simulator, and swaps views into the
 * content panel from the navigation buttons and menu. Connecting is split in two. Connect stops
 * any previous session and starts a background worker, and StartCCU then builds the Communicator,
 * CommunicationManager and CCU off the UI thread and marshals back to show the overview. The cpu
 * field acts as the connected flag: LoadMenuOption refuses to open any view until it is set, and
 * the 300 ms timer reports the connection once it exists.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;

using LANRIVEX;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Management.Gui;
using Ixmelor.DoucheSysteem.DataCom;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Storage;
using Ixmelor.DoucheSysteem.Communication;
using Ixmelor.DoucheSysteem.Management.Gui.Service;

namespace Ixmelor.DoucheSysteem.Management
{
    public partial class MainForm : Form, iLanguageSwitchable
    {
        # region"private definitions"

        /// <summary>
        /// Null until StartCCU has finished on the background worker; LoadMenuOption and
        /// SetNewConfig return early while it is null.
        /// </summary>
        CCU cpu = null;
        /// <summary>
        /// The current port or simulator. Connect replaces it, and a manual port switch closes the
        /// old one first.
        /// </summary>
        iSerialDevice serialDevice;
        Communicator communicator;
        /// <summary>
        /// Only created when Connect gets a SerialPortSimulator; ShutDown asks it to close its
        /// simulators.
        /// </summary>
        frmSimulationOverview frmSimulator = null;

        /// <summary>
        /// Stays null when the DbConnectionString setting is empty; StartCCU passes it to the CCU
        /// as it is, and the database menu item does nothing while it is null.
        /// </summary>
        StorageManager storageManager = null;
        CommunicationManager communicationManager = null;

        UserCredentials usercredentials;

      

        /// <summary>
        /// Read through Instance by tsmiLoginToCCU_Click to check the user level.
        /// </summary>
        public UserCredentials UserCredentials
        {
            get { return usercredentials; }
        }


       
        /// <summary>
        /// The unit last clicked in the overview; the UnitState, UnitSettings and UnitTasks views
        /// need it and show nothing while it is null.
        /// </summary>
        ucUnit clickedunit;
   

        /// <summary>
        /// Points to the most recently constructed MainForm, so other code can reach the form and
        /// its credentials through Instance.
        /// </summary>
        private static MainForm instance;

        public static MainForm Instance
        {
            get { return instance; }
        }


        # region "disposing"
        /// <summary>
        /// The components container holds the init timer and every image list, so disposing it
        /// stops the timer and frees the images.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        # endregion
        #endregion

        #region"constructors"

        public MainForm(UserCredentials usercredentials)
        {
            
            // Set before InitializeComponent so that Instance is already valid while the designer
            // code runs.
            instance = this;

            InitializeComponent();

            // Forces the Dutch UI culture on this thread, whatever the system culture is.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("Nl");
                
            // Warns in the title bar when the activation is close to running out; for example, an
            // ExpiresAfter of 7 appends " (activatie verloopt over 7 dagen)" to the caption.
            if (usercredentials.ExpiresAfter < 15)
            {
                Text = Text+" (activatie verloopt over "+usercredentials.ExpiresAfter+" dagen)";
            }

            this.usercredentials = usercredentials;


            // Plain users lose commissioning, firmware update and CCU login; other levels keep all
            // three.
            if (usercredentials.UserLevel == eUserLevels.User)
            {
                btnInit.Visible = false;
                btnUpdateFirmwareUcu.Visible = false;
                tsmiLoginToCCU.Visible = false;
            }


            // language


            switch (LH.CurrentLanguage)
            {
                case LH.eLanguages.Dutch:
                    tsmiLanguage.Checked = true;
                    break;
                case LH.eLanguages.English:
                    tsmiEnglish.Checked = true;
                    break;
                case LH.eLanguages.Francais:
                    tsmiFrancais.Checked = true;
                    break;
                case LH.eLanguages.German:
                    tsmiGerman.Checked = true;
                    break;
            }

            // Overwrites the designer's Dutch texts with those for LH.CurrentLanguage, here and in
            // every language-aware child control.
            SetLanguage();


            // connection to SQL database 

            if (System.Configuration.ConfigurationManager.AppSettings["DbConnectionString"].Length > 0)
            {
                // The store is created before any connection is started, so the CCU built later in
                // StartCCU receives it.
                storageManager = new StorageManager(System.Configuration.ConfigurationManager.AppSettings["DbConnectionString"]);
                storageManager.ShrinkDatabaseIfNecesarry();
            }

            // connection to CCU

            string com = System.Configuration.ConfigurationManager.AppSettings["SerialCommunicationComPort"].Trim();


            if (com.Length > 0)
            {
                try
                {
                    // A port setting containing "simulator" in any case selects the in-process
                    // simulator instead of a real serial port; any other value is used as the port
                    // name, with request-to-send on only when the setting reads "true".
                    if (com.ToLower().Contains("simulator"))
                    {
                        serialDevice = new SerialPortSimulator();
                    }
                    else
                    {
                        serialDevice = new SerialDevice(com, System.Configuration.ConfigurationManager.AppSettings["SerialCommunicationUseRequestToSend"].ToLower().Trim() == "true");
                    }

                    Connect(serialDevice);
                    // Hidden once a configured port connects, so the user cannot pick a second
                    // one; a failure goes to the exception handler and leaves the menu visible.
                    tsmiConnectTo.Visible = false;
                }
                catch (Exception Ex)
                {
                    ExceptionHandler.HandleException(Ex);
                }
            }

            // show menu items to connect to comports
            
            foreach (string s in SerialDevice.GetAllComPorts())
            {
                // Each port name is stored in Tag so the shared click handler knows which port to
                // open.
                ToolStripMenuItem tsmiConntectToPort = new System.Windows.Forms.ToolStripMenuItem(s);
                tsmiConntectToPort.ForeColor = System.Drawing.Color.FromArgb(99, 99, 99);
                tsmiConntectToPort.Tag = s;
                tsmiConntectToPort.Click += new System.EventHandler(this.tsmiConntectToPort_Click);
                tsmiConnectTo.DropDownItems.Add(tsmiConntectToPort);
                
            }
        }
        #endregion


        /// <summary>
        /// Runs on the BackgroundWorker thread started by Connect, which keeps the CCU setup from
        /// blocking the window.
        /// </summary>
        private void bck_DoWork(Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            StartCCU();
        }
       
           

        /// <summary>
        /// Stops the current session, unticks every entry under the Connection menu, including the
        /// simulator, and then ticks and opens the chosen port.
        /// </summary>
        void tsmiConntectToPort_Click(object sender, EventArgs e)
        {
            ShutDown();
            foreach (ToolStripMenuItem mi in tsmiConnectTo.DropDownItems)
            {
                mi.Checked = false;
            }

            ToolStripMenuItem tsmiConntectToPort = sender as ToolStripMenuItem;
            try
            {
                tsmiConntectToPort.Checked = true;

                if (serialDevice != null)
                {
                    // The previous port is closed before the new SerialDevice is opened, which
                    // matters when the user picks the same port again.
                    serialDevice.Close();
                }

                SerialDevice device = new SerialDevice(tsmiConntectToPort.Tag.ToString(), System.Configuration.ConfigurationManager.AppSettings["SerialCommunicationUseRequestToSend"].ToLower().Trim() == "true");
                Connect(device);
            }
            catch(Exception Ex)
            {
                // A failure to open the port is shown to the user; the item stays ticked.
                System.Windows.Forms.MessageBox.Show("Fout bij verbinden: " + Ex.Message);
            }
        }

        void tsmiShowSimulator_Click(object sender, EventArgs e)
        {
            frmSimulator.Show();
        }



        void tsmiClose_Click(object sender, EventArgs e)
        {
           this.Close();
        }

        /// <summary>
        /// Runs every 300 ms, as set in the designer. It shows "connected" once cpu exists and the
        /// packet loss once a CommunicationManager exists, and it swallows every exception so the
        /// timer keeps running.
        /// </summary>
        void tiInitWatcher_Tick(object sender, EventArgs e)
        {
            try
            {

                if (cpu != null)
                {

                    tsConnectionState.Text = LH.Get(ePhs.Connected);
                }

                if (communicationManager != null)
                {
                    tssPacketLoss.Text = "Pckloss " + communicationManager.PacketLoss;
                }
                else
                {
                    tssPacketLoss.Text = "";
                }
            }
            catch (Exception)
            { }
           // Forces a full garbage collection on every tick, whether or not the update above
           // succeeded.
           GC.Collect();
        }

       

       

        void btnConfig_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.Config);
        }

        void btnHome_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.Home);
        }

        void btnInit_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.InitSetup);
        }

        void btnWashReport_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.WashReport);
        }

        void btnDisinfection_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.Disinfection);
        }

        void btnService_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.Overview);
        }

        void btnUpdateFirmwareUcu_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.UpdateFirmware);
        }




       

        /// <summary>
        /// Connects to the simulator and then disables the Connection menu, even when connecting
        /// threw, so no port can be chosen afterwards.
        /// </summary>
        void tsmiConnectToSimulator_Click(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem mi in tsmiConnectTo.DropDownItems)
            {
                mi.Checked = false;
            }
            
            try
            {
                Connect(new SerialPortSimulator());
                tsmiConnectToSimulator.Checked = true;
            }
            catch (Exception)
            { 
            }

            tsmiConnectTo.Enabled = false;
        }

        void tsmiOverviewUsingDb_Click(object sender, EventArgs e)
        {
            if (storageManager != null)
            {
                
                // Reads the configuration currently stored in the database, adds one second to the
                // splash time of the first unit, and sends it back to the CCU; the result text is
                // shown in a message box. This expects at least one unit in the configuration.
                Configuration config = storageManager.GetRunningConfigFromDb();

                config.Units[0].SplashTime = config.Units[0].SplashTime.Add(new TimeSpan(0, 0, 1));


                System.Windows.Forms.MessageBox.Show("Configuratie opslaan resultaat: " + storageManager.SaveNewConfigToCpu(config));
            }
        }

        void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            ShutDown();
        }

      

        /// <summary>
        /// Each language handler sets LH.CurrentLanguage, ticks only its own item, clears the other
        /// three and refreshes all texts.
        /// </summary>
        void nederlandsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LH.CurrentLanguage = LH.eLanguages.Dutch;
            tsmiDutch.Checked = true;
            tsmiEnglish.Checked = false;
            tsmiFrancais.Checked = false;
            tsmiGerman.Checked = false;
            SetLanguage();
        }

        void tsmiEnglish_Click(object sender, EventArgs e)
        {
            LH.CurrentLanguage = LH.eLanguages.English;
            tsmiDutch.Checked = false;
            tsmiEnglish.Checked = true;
            tsmiFrancais.Checked = false;
            tsmiGerman.Checked = false;
            SetLanguage();
        }

        void tsmiGerman_Click(object sender, EventArgs e)
        {
            LH.CurrentLanguage = LH.eLanguages.German;
            tsmiDutch.Checked = false;
            tsmiEnglish.Checked = false;
            tsmiFrancais.Checked = false;
            tsmiGerman.Checked = true;
            SetLanguage();
        }

        void tsmiFrancais_Click(object sender, EventArgs e)
        {
            LH.CurrentLanguage = LH.eLanguages.Francais;
            tsmiDutch.Checked = false;
            tsmiEnglish.Checked = false;
            tsmiFrancais.Checked = true;
            tsmiGerman.Checked = false;
            SetLanguage();
        }

        void tsmiLoginToCCU_Click(object sender, EventArgs e)
        {

            // Non-admin users get an exception instead of the login dialog; the menu item itself
            // is hidden only for plain users.
            if (MainForm.Instance.UserCredentials.UserLevel != eUserLevels.Admin)
            {
                throw new Exception("Security exception.");
            }

            Gui.Activation.frmLoginToCCU f = new Gui.Activation.frmLoginToCCU();
            f.ShowDialog();
        }

        void tsmiSetConfig_Click(object sender, EventArgs e)
        {
            SetNewConfig();
        }

        void tsmiActivate_Click(object sender, EventArgs e)
        {
            Gui.Activation.frmActivate f = new Gui.Activation.frmActivate();
            f.ShowDialog();
        }

        /// <summary>
        /// Shared by all five navigation buttons: it swaps in the hover background and a hand
        /// cursor, and MouseLeave restores both.
        /// </summary>
        void btnMenu_MouseEnter(object sender, EventArgs e)
        {
            Button b = sender as Button;
            b.BackgroundImage = Properties.Resources.nav_button_background_hover;
            this.Cursor = Cursors.Hand;
        }

        void btnMenu_MouseLeave(object sender, EventArgs e)
        {
            Button b = sender as Button;
            b.BackgroundImage = Properties.Resources.nav_button_background;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Raised by the overview control; the clicked ucUnit is remembered so the unit status,
        /// settings and tasks menus can open views for it.
        /// </summary>
        void overview_UnitClick(object sender, EventArgs e)
        {
            clickedunit = sender as ucUnit;

            LoadMenuOption(eMenuOptions.UnitState);
        }

        void tsmiStatus_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.UnitState);
        }
        void tsmiSettings_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.UnitSettings);
        }
        void tsmiTasks_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.UnitTasks);
        }

        void tsmiGroups_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.InitGroups);
        }
        void tsmiSetup_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.InitSetup);
        }

        void tsmiUnitsSensors_Click(object sender, EventArgs e)
        {
            LoadMenuOption(eMenuOptions.UnitSensors);
        }


        /// <summary>
        /// Needs a connected CCU. The user picks an XML file, which is parsed into a Configuration
        /// and sent to the CCU; parse or send errors go to the exception handler.
        /// </summary>
        private void SetNewConfig()
        {
            if (cpu == null)
            {
                return;
            }

            OpenFileDialog ofd = new OpenFileDialog();

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Configuration config = Configuration.GetConfigFromXml(System.IO.File.ReadAllText(ofd.FileName));
                    cpu.SetConfiguration(config);
                }
                catch (Exception Ex)
                {
                    ExceptionHandler.HandleException(Ex);
                }
            }

        }

        private void StartCCU()
        {
            try
            {
                if (serialDevice.GetType() == typeof(SerialPortSimulator))
                {
                    communicator = new Communicator(serialDevice);
                }
                else
                {
                    communicator = new Communicator(serialDevice);
                }

                // Defaults used when a setting is missing or not a number: 2 attempts and a 6 ms
                // response wait. Each bad setting shows its own message, and the default is kept.
                int maxAttempts = 2;
                int responseTimeout = 6;

                try
                {
                    maxAttempts = int.Parse(System.Configuration.ConfigurationManager.AppSettings["CommunicationManagerMaxAttempts"].Trim());
                }
                catch (Exception Ex)
                {
                    System.Windows.Forms.MessageBox.Show("Error in application setting: CommunicationManagerMaxAttempts " + Ex.Message);
                }
                try
                {
                    responseTimeout = int.Parse(System.Configuration.ConfigurationManager.AppSettings["CommunicationManagerMaxWaitForReponseMiliseconds"].Trim());
                }
                catch (Exception Ex)
                {
                    System.Windows.Forms.MessageBox.Show("Error in application setting: CommunicationManagerMaxWaitForReponseMiliseconds " + Ex.Message);
                }

                // The CommunicationManager wraps the Communicator with the retry and timeout
                // limits, and the CCU is built on top of it together with the optional database
                // store.
                communicationManager = new CommunicationManager(communicator, maxAttempts, responseTimeout, "YOUR_COMMUNICATION_KEY");
                cpu = new CCU(communicationManager, storageManager, "YOUR_COMMUNICATION_KEY");
                try
                {
                    // Control.Invoke runs the overview load on the UI thread, because this method
                    // runs on the background worker; any exception from the call is ignored.
                    this.Invoke(new LoadOverviewCallback(LoadOverviewMenuItem));
                }
                catch (Exception) { }
            }
            catch (Exception Ex)
            {
                ExceptionHandler.HandleException(Ex);
            }
        }

        delegate void LoadOverviewCallback();

        void LoadOverviewMenuItem()
        {
            LoadMenuOption(eMenuOptions.Overview);
        }

        /// <summary>
        /// Rebuilds the content panel for one menu choice. It first resets the top menu to File and
        /// Connection only, lets every current view that implements iCleanupable clean up before
        /// the panel is cleared, and then adds the new view docked to fill. Commissioning choices
        /// call ShowSetupButtons and unit choices call ShowUnitButtons, which change that menu
        /// again.
        /// </summary>
        private void LoadMenuOption(eMenuOptions menuOption)
        {

            // Every view needs the CCU, so nothing changes until StartCCU has finished.
            if (cpu == null)
            {
                System.Windows.Forms.MessageBox.Show("Geen verbinding.");
                return;
            }

            tsmiFile.Visible = true;
            tsmiConnectTo.Visible = true;
            
            tsmiUnitsSensors.Visible = false;
            tsmiGroups.Visible = false;
            tsmiSetup.Visible = false;

            tsmiSettings.Visible = false;
            tsmiStatus.Visible = false;
            tsmiTasks.Visible = false;

            foreach (Control c in paContent.Controls)
            {
                if (c is iCleanupable)
                {
                    iCleanupable clean = c as iCleanupable;
                    clean.Cleanup();
                }
            }

            paContent.Controls.Clear();

            Control newcontrol = null;

            switch (menuOption)
            {
                // Home, like the enum values that have no case here, leaves the content panel
                // empty.
                case eMenuOptions.Home:
                    break;
                case eMenuOptions.Config:
                    newcontrol = new Gui.Management.ucSettings(cpu);
                    break;
                case eMenuOptions.InitSetup:
                    ShowSetupButtons();
                    newcontrol = new Gui.Init.ucUnitSetup(cpu);
                    break;
                case eMenuOptions.InitGroups:
                    ShowSetupButtons();
                    newcontrol = new Gui.Init.ucUnitGroups(cpu);
                    break;
                case eMenuOptions.Overview:
                    newcontrol = new ucOverview(cpu);

                    ucOverview ucOverview = newcontrol as ucOverview;
                    // Clicking a unit in the overview leads to overview_UnitClick, which sets
                    // clickedunit and reopens this method with UnitState.
                    ucOverview.UnitClick += new EventHandler(overview_UnitClick);
                    break;
                case eMenuOptions.UpdateFirmware:
                    newcontrol = new Gui.Update.ucUpdate(communicationManager, cpu);
                    break;
                case eMenuOptions.UnitState:
                    // Without a clicked unit, the panel stays empty and the unit menu items stay
                    // hidden.
                    if (clickedunit != null)
                    {
                        ShowUnitButtons();
                        newcontrol = new Gui.Management.ucUnitState(clickedunit);
                    }
                    break;
                case eMenuOptions.UnitSettings:
                    if (clickedunit != null)
                    {
                        ShowUnitButtons();
                        newcontrol = new Gui.Management.ucUnitSettings(clickedunit);
                    }
                    break;
                case eMenuOptions.UnitTasks:
                    if (clickedunit != null)
                    {
                        ShowUnitButtons();
                        newcontrol = new Gui.Management.ucUnitTasks(clickedunit);
                    }
                    break;
                case eMenuOptions.UnitSensors:
                    ShowSetupButtons();
                    newcontrol = new Gui.Init.ucUnitsSensors(cpu);
                    break;
            }

            if (newcontrol != null)
            {
                newcontrol.Dock = DockStyle.Fill;
                paContent.Controls.Add(newcontrol);
            }

        }

       
        /// <summary>
        /// Shows the commissioning menu (setup, groups, sensors) and hides File, Connection and the
        /// unit items, so the top menu shows one group at a time.
        /// </summary>
        private void ShowSetupButtons()
        {
            tsmiFile.Visible = false;
            tsmiConnectTo.Visible = false;
            tsmiTasks.Visible = false;
            tsmiStatus.Visible = false;
            tsmiSettings.Visible = false;
            tsmiSetup.Visible = true;
            tsmiGroups.Visible = true;
            tsmiUnitsSensors.Visible = true;
        }
        
        /// <summary>
        /// The unit counterpart: shows status, settings and tasks and hides File, Connection and
        /// the commissioning items.
        /// </summary>
        private void ShowUnitButtons()
        {
            tsmiFile.Visible = false;
            tsmiConnectTo.Visible = false;
            tsmiSetup.Visible = false;
            tsmiGroups.Visible = false;
            tsmiUnitsSensors.Visible = false;

            tsmiTasks.Visible = true;
            tsmiStatus.Visible = true;
            tsmiSettings.Visible = true;

        }
        
        /// <summary>
        /// Stops any running session first, then remembers the device, so ShutDown still acts on
        /// the old CCU and simulator.
        /// </summary>
        private void Connect(iSerialDevice device)
        {
            ShutDown();

            serialDevice = device;

            if (serialDevice.GetType() == typeof(SerialPortSimulator))
            {
                // The two simulator limits come from the application settings; if either is
                // missing or not a number, int.Parse throws and no worker is started.
                frmSimulator = new frmSimulationOverview(serialDevice, int.Parse(System.Configuration.ConfigurationManager.AppSettings["SimulatorMaximumUnitCount"]), int.Parse(System.Configuration.ConfigurationManager.AppSettings["SimulatorMaximumTemperatureBcu"]));
                tsmiShowSimulator.Visible = true;
            }
            

            // StartCCU runs on this worker. Until it finishes, cpu keeps its previous value and
            // the status bar shows "connecting...".
            System.ComponentModel.BackgroundWorker bck = new System.ComponentModel.BackgroundWorker();
            bck.DoWork += new System.ComponentModel.DoWorkEventHandler(bck_DoWork);
            bck.RunWorkerAsync();

            tsConnectionState.Text = LH.Get(ePhs.Connecting) + "...";
        }

        /// <summary>
        /// Resets all LAN addresses to their factory defaults and then stops the CCU process; any
        /// error is ignored, so closing the form or switching ports always goes on.
        /// </summary>
        private void ShutDown()
        {
            if (cpu != null)
            {
                try
                {
                    cpu.ResetAllLanAddressesToFactoryDefault();
                    cpu.StopProcess();
                }
                catch (Exception) { }
            }

            if (frmSimulator != null)
            {
                try
                {
                    frmSimulator.CloseSimulators();
                }
                catch (Exception) { }
            }
        }

        #region "language"
        
        /// <summary>
        /// Called at startup, on every language switch and by parents through iLanguageSwitchable.
        /// It resets the connection label to "disconnected"; while connected, the next timer tick
        /// sets it back within 300 ms.
        /// </summary>
        public void SetLanguage()
        {
            btnConfig.Text = LH.Get(ePhs.Settings); //settings
            btnInit.Text = LH.Get(ePhs.Init);   //setup
            btnService.Text = LH.Get(ePhs.Overview); //service
            button1.Text = LH.Get(ePhs.Disinfection);
            tsmiSetConfig.Text = LH.Get(ePhs.LoadConfig);

            tsConnectionState.Text = LH.Get(ePhs.Disconnected);
            
            tsmiConnectTo.Text = LH.Get(ePhs.Connection); //con
            tsmiFile.Text = LH.Get(ePhs.File);

            // The walk starts at this form's child controls, not at the form itself, so this
            // method does not call itself again.
            foreach (Control c in Controls)
            {
                SetLanguageRecursive(c);
            }
        }



        /// <summary>
        /// Walks the whole control tree depth first and calls SetLanguage on every control that
        /// implements iLanguageSwitchable, including views placed in paContent.
        /// </summary>
        private void SetLanguageRecursive(Control ctrl)
        {
            iLanguageSwitchable ils = ctrl as iLanguageSwitchable;

            if (ils != null)
            {
                ils.SetLanguage();
            }

            foreach (Control ctrl2 in ctrl.Controls)
            {
                SetLanguageRecursive(ctrl2);
            }
        }

        #endregion

        /// <summary>
        /// Opens the disinfection dialog modally for the current CCU, without the connection check
        /// that LoadMenuOption makes.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Gui.Service.frmStartDisinfection f = new frmStartDisinfection(cpu);

            f.ShowDialog();
        }

        /// <summary>
        /// The views LoadMenuOption can show; the explicit numbers only name the choices and are
        /// not used in any calculation here.
        /// </summary>
        private enum eMenuOptions
        {
            Home = 0,
            InitSetup = 1,
            InitGroups = 2,
            Config = 3,
            WashReport = 4,
            Disinfection = 5,
            GBS = 6,
            Overview = 7,
            UpdateFirmware = 8,
            UnitState = 9,
            UnitSettings = 10,
            UnitTasks = 11,
            UnitSensors = 12
        }
    }
}
