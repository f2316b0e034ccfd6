/*
 * Drives the main window held by MainFormFixture through its menus, tiles and dialogs. xUnit
 * shares that fixture among all tests of this class. Each test checks that its change reaches the
 * simulated units, or the controller in the form's private cpu field. Open waits for a new control
 * in the paContent panel, and Shower and OpenUnit build on Open. Because the form persists, each
 * test uses a different shower index, so settings saved in one test stay off the units the others
 * check.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.DataCom;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Simulation;
using Ixmelor.DoucheSysteem.Management.Gui.Init;
using Ixmelor.DoucheSysteem.Management.Gui.Init.Management;
using Ixmelor.DoucheSysteem.Management.Gui.Management;
using Ixmelor.DoucheSysteem.Management.Gui.Service;
using Xunit;

namespace Tests.Management
{
    /// <summary>
    /// The views and dialogs that MainForm and the tiles open, on the main window behind the
    /// activation check, connected to the simulator.
    /// </summary>
    public class ViewTests : IClassFixture<MainFormFixture>
    {
        /// <summary>
        /// Shared by every test in this class, so state one test changes on the form, tiles or
        /// simulators is still there in the next.
        /// </summary>
        readonly MainFormFixture main;

        public ViewTests(MainFormFixture main)
        {
            this.main = main;
            // The constructor runs before every test. It allows 120, a longer limit than the other
            // waits, for the overview or any content control to appear after connecting.
            Assert.True(Ui.Until(() => main.Overview != null || main.On(() => Content<Control>()) != null, 120), "no view after connecting");
        }

        CCU Cpu
        {
            // The private cpu field is read again on each access, not cached.
            get { return (CCU)Ui.Get(main.Form, "cpu"); }
        }

        T Content<T>() where T : Control
        {
            // Only the first control of type T in the content panel counts. FirstOrDefault gives
            // null when there is none.
            return ((Control)Ui.Get(main.Form, "paContent")).Controls.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Clicks a menu item or a control; what it opens may be modal, so the click is posted.
        /// A button is clicked through OnClick: its PerformClick does nothing on a window that
        /// is not the active one.
        /// </summary>
        void Click(Control on, string field)
        {
            object item = Ui.Get(on, field);
            // The field is fetched on the calling thread before posting. The click itself runs
            // later on the form's thread.
            Ui.Do(main.Form, () => main.Form.BeginInvoke(new MethodInvoker(() =>
            {
                if (item is ToolStripItem)
                    ((ToolStripItem)item).PerformClick();
                else
                    OnClick(item);
            })));
        }

        static void OnClick(object item)
        {
            // OnClick is protected, hence the NonPublic lookup. If the type has no such method,
            // GetMethod gives null and Invoke then throws.
            item.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(item, new object[] { EventArgs.Empty });
        }

        T Open<T>(Control on, string field) where T : Control
        {
            // The content before the click is kept so that the old control is not mistaken for the
            // new one. Reopening a view of the same type therefore needs a new instance.
            Control before = main.On(() => Content<Control>());
            Click(on, field);
            T view = null;
            // view is assigned inside the condition, so the control found on the last check is the
            // one returned.
            Assert.True(Ui.Until(() => (view = main.On(() => Content<T>())) != null && view != before, 30), typeof(T).Name + " did not open");
            return view;
        }

        /// <summary>
        /// The n-th shower tile of a fresh overview.
        /// </summary>
        ucUnit Shower(int index)
        {
            // The overview is opened again each time, so the tiles are fresh. ElementAt throws if
            // there are fewer than index + 1 shower tiles; for example, Shower(2) needs three.
            Open<ucOverview>(main.Form, "btnService");
            return main.Tiles.Where(t => t.Unit.UnitType == UnitCfg.eUnitTypes.Shower).ElementAt(index);
        }

        /// <summary>
        /// A click on the tile's image opens its unit.
        /// </summary>
        ucUnit OpenUnit(int index)
        {
            ucUnit tile = Shower(index);
            // tbTemp is a control, not a ToolStripItem, so Click reaches it through OnClick.
            Click(tile, "tbTemp");
            return tile;
        }

        [Fact]
        public void UnitState_ShowsTheCurrentStateAndTheRecentOnes()
        {
            ucUnit tile = OpenUnit(0);
            ucUnitState view = null;
            // OpenUnit returns the tile, not the view, so the test waits for the ucUnitState
            // itself.
            Assert.True(Ui.Until(() => (view = main.On(() => Content<ucUnitState>())) != null, 30));
            UnitSimulator simulator = main.SimulatorOf(tile);

            // The label must contain the simulator's temperature formatted with N1 plus a degree
            // sign. For example, 21.5 must appear as 21.5° under a culture that uses a period as
            // decimal separator.
            Assert.True(Ui.Until(() => main.On(() => ((Label)Ui.Get(view, "laState")).Text).Contains(simulator.Temperature.ToString("N1") + "°"), 10));
            // At least two history entries are required, so earlier states are listed as well as
            // the current one.
            Assert.True(Ui.Until(() => main.On(() => ((ListBox)Ui.Get(view, "lbHistory")).Items.Count) >= 2, 10));
        }

        [Fact]
        public void UnitSettings_ASavedSettingReachesTheSimulatedUnit()
        {
            ucUnit tile = OpenUnit(1);
            ucUnitSettings view = Open<ucUnitSettings>(main.Form, "tsmiSettings");
            // The row is chosen by its private property field holding SplashTime. Single throws if
            // no row or more than one matches.
            ucUnitSetting row = main.On(() => ((Control)Ui.Get(view, "flpSettings")).Controls.OfType<ucUnitSetting>()
                .Single(r => ((General.Item<UnitCfg.eProperties>)Ui.Get(r, "property")).Value == UnitCfg.eProperties.SplashTime));

            // The value is typed as the text 17, and the simulated unit must then hold a splash
            // time of 17 seconds.
            Ui.Do(main.Form, () => ((TextBox)Ui.Get(row, "tbInput")).Text = "17");
            Click(view, "btnSave");

            UnitSimulator simulator = main.SimulatorOf(tile);
            Assert.True(Ui.Until(() => simulator.Unit.SplashTime == TimeSpan.FromSeconds(17), 10));
        }

        [Fact]
        public void UnitsSensors_SavedSensorsReachTheUnit()
        {
            Open<ucUnitSetup>(main.Form, "btnInit");
            ucUnitsSensors view = Open<ucUnitsSensors>(main.Form, "tsmiUnitsSensors");
            ucUnitSensors row = main.On(() => ((Control)Ui.Get(view, "flpUnits")).Controls.OfType<ucUnitSensors>().First());
            Ixmelor.DoucheSysteem.Domain.Units.Unit unit = (Ixmelor.DoucheSysteem.Domain.Units.Unit)Ui.Get(row, "unit");
            // The test requires the IR sensor to be enabled before the change, so the later check
            // proves the save took effect.
            Assert.Equal(eSensors.IrSensor, unit.GetEnabledSensors(unit) & eSensors.IrSensor);

            Ui.Do(main.Form, () => ((CheckBox)Ui.Get(row, "chkIrSensor")).Checked = false);
            Click(view, "btnSave");

            // Both must hold at once: IrSensor cleared and Input2 set in the unit's enabled-sensor
            // flags.
            Assert.True(Ui.Until(() => (unit.GetEnabledSensors(unit) & eSensors.IrSensor) == 0 && (unit.GetEnabledSensors(unit) & eSensors.Input2) != 0, 10));
        }

        [Fact]
        public void Groups_AGroupMadeWithFrmGroupName()
        {
            Open<ucUnitSetup>(main.Form, "btnInit");
            ucUnitGroups view = Open<ucUnitGroups>(main.Form, "tsmiGroups");
            Click(view, "tsmiNewGroup");
            Form dialog = Ui.WaitFor("frmGroupName");
            Assert.NotNull(dialog);

            // The name is typed with surrounding spaces, but both the controller and the group
            // list must show it as Testgroep, trimmed.
            Ui.Do(dialog, () => ((TextBox)Ui.Get(dialog, "tbName")).Text = " Testgroep ");
            Click(dialog, "btnOk");

            Assert.True(Ui.Until(() => Cpu.GetGroupByName("Testgroep") != null, 10));
            Assert.True(Ui.Until(() => main.On(() => ((Control)Ui.Get(view, "flpGroups")).Controls.Cast<Control>().Any(c => c.Text == "Testgroep")), 10));
        }

        [Fact]
        public void TemperatureOffset_SetThroughTheTileReachesTheUnit()
        {
            ucUnit tile = Shower(2);
            main.ClickMenu(tile, "tsmiSetTempOffset");
            Form dialog = Ui.WaitFor("frmSetTempOffset");
            Assert.NotNull(dialog);

            // The offset is a decimal, the value type of NumericUpDown.
            Ui.Do(dialog, () => ((NumericUpDown)Ui.Get(dialog, "nudOffset")).Value = -1.5M);
            Click(dialog, "btnOk");

            // The offset is only read once the dialog has closed.
            Assert.True(Ui.Until(() => Ui.Find("frmSetTempOffset") == null, 10));
            Assert.Equal(-1.5M, tile.Unit.GetTemperatureOffset());
        }

        [Fact]
        public void UnitSetup_FindsANewUnitOnTheBusAndGivesItAnAddress()
        {
            // Adds a new shower with LAN address 0 and its own serial number on the form's serial
            // device, so btnFind has an unaddressed unit to discover.
            UnitSimulator added = UnitSimulator.CreateUnitSimulatorFromConfig(new UnitCfg(UnitCfg.eUnitTypes.Shower)
            {
                SerialNumber = new byte[] { 99, 98, 97, 96 },
                Name = "Nieuw",
                Group = "Herendouches",
                LanAddress = 0
            }, (iSerialDevice)Ui.Get(main.Form, "serialDevice"), 70);
            // It stays on the bus: a controller's unit that no longer answers makes every later
            // change of all units wait for it.
            ucUnitSetup view = Open<ucUnitSetup>(main.Form, "btnInit");
            Click(view, "btnFind");

            // The search counts as finished once laFound shows any text.
            Assert.True(Ui.Until(() => main.On(() => ((Label)Ui.Get(view, "laFound")).Text) != "", 60));
            // A non-zero LanAddress shows the unit was given an address. The controller and the
            // list must then agree on it, and the list marks the entry with a leading "* "; for
            // example, address 5 appears as "* 5".
            Assert.NotEqual(0, added.Unit.LanAddress);
            Assert.Contains(Cpu.GetAllUnits(), u => u.LanAddress == added.Unit.LanAddress && u.Name.Trim() == "Nieuw");
            Assert.True(main.On(() => ((ListView)Ui.Get(view, "lvUnits")).Items.Cast<ListViewItem>().Any(i => i.Text == "* " + added.Unit.LanAddress)));
        }

        [Fact]
        public void LoadConfiguration_FromAnXmlFileReachesTheUnits()
        {
            Configuration config = Cpu.GetRunningConfig();
            // The fourth shower is used, apart from the showers the other tests change. Its
            // 23-second splash time only goes into the configuration written to the file.
            UnitCfg shower = config.Units.Where(u => u.UnitType == UnitCfg.eUnitTypes.Shower).ElementAt(3);
            shower.SplashTime = TimeSpan.FromSeconds(23);
            // A GUID in the name keeps the temporary file unique, and finally deletes it whatever
            // the outcome.
            string file = Path.Combine(Path.GetTempPath(), "ixmelor-config-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, config.GetConfigXml());
            try
            {
                ToolStripMenuItem menu = (ToolStripMenuItem)Ui.Get(main.Form, "tsmiFile");
                // The File menu is made visible and opened first, so tsmiSetConfig can be clicked.
                Ui.Do(main.Form, () => { menu.Visible = true; menu.ShowDropDown(); });
                Click(main.Form, "tsmiSetConfig");
                Form dialog = Ui.WaitFor("DialogForm");
                Assert.NotNull(dialog);
                Ui.Do(dialog, () =>
                {
                    // The only editable (DropDown-style) combo box takes the file path, and Single
                    // throws if there is not exactly one. The accept button is then clicked
                    // through OnClick.
                    Descendants(dialog).OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                    OnClick(dialog.AcceptButton);
                });

                // The simulator is matched to the edited shower by serial number.
                UnitSimulator simulator = main.Simulators.Single(s => s.Unit.SerialNumber.SequenceEqual(shower.SerialNumber));
                Assert.True(Ui.Until(() => simulator.Unit.SplashTime == TimeSpan.FromSeconds(23), 20));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Walks the tree depth first, yielding each child before its own children, so controls
        /// nested in panels are found too.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control c in Descendants(child))
                    yield return c;
            }
        }

        [Fact]
        public void Disinfection_StartedFromTheDialogAdvancesAndStopped()
        {
            Click(main.Form, "button1");
            Form dialog = Ui.WaitFor("frmStartDisinfection");
            Assert.NotNull(dialog);
            try
            {
                Click(dialog, "btnStart");

                DisinfectionProcess process = null;
                // Stop acts from opening the three-way valves on; the steps before end in that.
                eDisinfectionProcessModes[] stoppable = { eDisinfectionProcessModes.StartOpenThreeWayValve, eDisinfectionProcessModes.OpeningThreeWayValve,
                    eDisinfectionProcessModes.InitPreHeatingUp, eDisinfectionProcessModes.PreHeatingUp, eDisinfectionProcessModes.Disinfecting };
                // If no stoppable mode is reached, the failure message holds the text of an open
                // message box, which is read and closed, or otherwise the controller's run mode.
                Assert.True(Ui.Until(() => (process = Cpu.CurrentDisinfectionProcess) != null && stoppable.Contains(process.CurrentMode), 60),
                    "not started: " + (Ui.Find("MessageBoxForm") != null ? Ui.ReadAndCloseMessageBox() : Cpu.CurrentRunMode.ToString()));
                Assert.Equal(CCU.eModes.Disinfection, Cpu.CurrentRunMode);
                // The status label must begin with the current mode's name, and the unit list must
                // have one entry per unit in the process. On failure, the message shows the label
                // text, the list count and the expected count.
                Assert.True(Ui.Until(() => Ui.On(dialog, () => ((Label)Ui.Get(dialog, "laStatus")).Text.StartsWith(process.CurrentMode.ToString())
                    && ((ListBox)Ui.Get(dialog, "lbUnits")).Items.Count == process.Units.Count), 10),
                    Ui.On(dialog, () => ((Label)Ui.Get(dialog, "laStatus")).Text + " / " + ((ListBox)Ui.Get(dialog, "lbUnits")).Items.Count + " / " + process.Units.Count));

                // Stopped, the process closes the valves; it ends after the valves' time window.
                Click(dialog, "btnStop");
                // Only the move to ClosingThreeWayValve is awaited, not the end of the process.
                Assert.True(Ui.Until(() => process.CurrentMode == eDisinfectionProcessModes.ClosingThreeWayValve, 20), "not stopped: " + process.CurrentMode);
            }
            finally
            {
                // Closing the dialog in finally keeps it from staying open on the shared form for
                // the other tests.
                Ui.Do(dialog, dialog.Close);
            }
        }
    }
}
