using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Domain;
using Ixmelor.DoucheSysteem.Domain.Simulation;
using Ixmelor.DoucheSysteem.Management;
using Ixmelor.DoucheSysteem.Management.Gui.Service;
using Xunit;

namespace Tests.Management
{
    /// <summary>
    /// The main window behind the activation check, built with the credentials UserCredentials
    /// reads from the (empty) register, on its own thread with its own message loop. The test
    /// project's App.config is the program's: it connects to the simulator at start.
    /// </summary>
    public class MainFormFixture : IDisposable
    {
        internal MainForm Form;
        readonly Thread thread;

        public MainFormFixture()
        {
            Ui.Init();
            thread = new Thread(() =>
            {
                Form = new MainForm(UserCredentials.GetUserCredentialsFromRegister());
                Application.Run(Form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Ui.Until(() => Form != null && Form.IsHandleCreated, 30);
        }

        internal T On<T>(Func<T> f)
        {
            return Ui.On(Form, f);
        }

        internal ucOverview Overview
        {
            get { return On(() => ((Control)Ui.Get(Form, "paContent")).Controls.OfType<ucOverview>().FirstOrDefault()); }
        }

        internal List<ucUnit> Tiles
        {
            get { return On(() => ((Control)Ui.Get(Overview, "paUnits")).Controls.OfType<ucUnit>().ToList()); }
        }

        internal List<UnitSimulator> Simulators
        {
            get
            {
                Form simulation = (Form)Ui.Get(Form, "frmSimulator");
                return On(() => ((Control)Ui.Get(simulation, "paUnits")).Controls.Cast<Control>()
                    .Select(c => (UnitSimulator)Ui.Get(c, "simulator")).ToList());
            }
        }

        internal UnitSimulator SimulatorOf(ucUnit tile)
        {
            return Simulators.Single(s => s.Unit.SerialNumber.SequenceEqual(tile.Unit.SerialNumber));
        }

        /// <summary>
        /// Clicks an item of the tile's context menu; a message box it opens keeps it waiting,
        /// so the click is posted.
        /// </summary>
        internal void ClickMenu(ucUnit tile, string item)
        {
            Ui.Do(Form, () => Form.BeginInvoke(new MethodInvoker(tile.ContextMenuStrip.Items[item].PerformClick)));
        }

        /// <summary>
        /// How many message loops the window's thread is in: Application.Run's own, and one more
        /// for each dialog (a message box) whose ShowDialog has not returned yet.
        /// </summary>
        int Loops()
        {
            return On(() => new System.Diagnostics.StackTrace().GetFrames().Count(f => f.GetMethod().DeclaringType == typeof(Application) && f.GetMethod().Name == "RunLoop"));
        }

        /// <summary>
        /// Ends the window's thread for certain: a message box still open (a unit that stopped
        /// answering) would keep its loop running, and a second message loop beside a later
        /// test's controls hangs Mono's X11 driver. A dialog's loop runs on after its box has
        /// closed, until the next message, and Invoke runs inside it; the main window closed there
        /// posts no WM_QUIT to Application.Run's loop (Mono posts it only while that loop's own
        /// context is current), so it is closed once every dialog's loop has returned.
        /// </summary>
        public void Dispose()
        {
            Ui.Do(Form, () =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != Form).ToList())
                    open.Close();
            });
            // a repaint is the message that lets a dialog's loop see that its box has gone
            Assert.True(Ui.Until(() => { Ui.Do(Form, Form.Invalidate); return Loops() == 1; }, 30), "a dialog's message loop did not end");
            Ui.Do(Form, () =>
            {
                Form.Close();
                Application.ExitThread();
            });
            // closing stops the controller (address reset, poll thread joined) before Invoke returns
            Assert.True(thread.Join(60000), "the main window's thread did not end");
        }
    }

    public class MainFormTests : IClassFixture<MainFormFixture>
    {
        readonly MainFormFixture main;

        public MainFormTests(MainFormFixture main)
        {
            this.main = main;
            Assert.True(Ui.Until(() => main.Overview != null, 90), "the overview did not open after connecting");
        }

        [Fact]
        public void ConnectsToTheSimulator_OverviewShowsOneTilePerSimulatedUnit()
        {
            List<UnitSimulator> simulators = main.Simulators;
            List<ucUnit> tiles = main.Tiles;

            Assert.Equal(30, simulators.Count);
            Assert.Equal(simulators.Count, tiles.Count);
            Assert.All(tiles, tile => main.SimulatorOf(tile));
            // the tiles follow the units' own order: group, type, name
            for (int i = 1; i < tiles.Count; i++)
                Assert.True(main.On(() => tiles[i - 1].Unit.CompareTo(tiles[i].Unit)) <= 0);

            // a click on a tile opens its unit
            ucUnit clicked = tiles[0];
            Ui.Do(main.Form, () => ((Control)Ui.Get(clicked, "tbTemp")).GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Ui.Get(clicked, "tbTemp"), new object[] { EventArgs.Empty }));
            Assert.Same(clicked, Ui.Get(main.Form, "clickedunit"));
            Ui.Do(main.Form, ((Button)Ui.Get(main.Form, "btnService")).PerformClick);
            Assert.NotNull(main.Overview);
        }

        [Fact]
        public void TileMenu_RunModeAndSplashing_ReachTheSimulatedUnit()
        {
            ucUnit tile = main.Tiles.First(t => t.Unit.UnitType == UnitCfg.eUnitTypes.Shower);
            UnitSimulator simulator = main.SimulatorOf(tile);

            main.ClickMenu(tile, "tsmiStopRunningUnit");
            Assert.True(Ui.Until(() => !simulator.RunMode, 10));
            main.ClickMenu(tile, "tsmiStartRunningUnit");
            Assert.True(Ui.Until(() => simulator.RunMode, 10));

            main.ClickMenu(tile, "tsmiStartSplash");
            Assert.True(Ui.Until(() => simulator.ValveOpen, 10));
            main.ClickMenu(tile, "tsmiStopSplash");
            Assert.True(Ui.Until(() => !simulator.ValveOpen, 10));
        }

        /// <summary>
        /// A unit that no longer answers cannot be started: the exception handler shows the
        /// translated text of that failure.
        /// </summary>
        [Fact]
        public void UnitGone_StartRunningMode_ShowsTranslatedMessage()
        {
            ucUnit tile = main.Tiles.Last(t => t.Unit.UnitType == UnitCfg.eUnitTypes.Shower);
            main.SimulatorOf(tile).Close();

            main.ClickMenu(tile, "tsmiStartRunningUnit");

            string expected = main.On(() => LH.GetPhrases(eLogMessageTypes.CannotStartUnitException));
            Assert.False(string.IsNullOrEmpty(expected));
            Assert.Equal(expected, Ui.ReadAndCloseMessageBox());
        }
    }
}
