/*
 * Builds a fixed in-memory configuration of three shower groups, each with one BCU unit and a list
 * of shower units, and turns it into simulators shown in a scrolling panel. The constructor
 * creates a UnitSimulator and a ucUnit view for at most maxUnits of these units, taken in
 * configuration order. It then attaches every non-BCU simulator to the BCU simulator of the same
 * group. A one-second timer refreshes the views while the form is visible. Closing the window only
 * hides it; CloseSimulators closes every view and stops the Simulator the constructor created, so
 * the owner has to call it to end the simulation.
 */
using System;
using System.Collections.Generic;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.DataCom;
using Ixmelor.DoucheSysteem.Domain.Simulation;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Management.Gui.Simulation;
using Ixmelor.DoucheSysteem.Domain;

namespace Ixmelor.DoucheSysteem.Management
{
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Form that owns the simulators it creates. Because closing only hides it, the same instance
    /// and its simulators stay alive across repeated show and hide cycles until CloseSimulators and
    /// Dispose are called.
    /// </summary>
    public class frmSimulationOverview : Form
    {
        /// <summary>
        /// serialDevice and maxBcuTemperature are passed unchanged to every
        /// CreateUnitSimulatorFromConfig call, for BCU and shower units alike. maxUnits caps how
        /// many configured units get a simulator and a view.
        /// </summary>
        public frmSimulationOverview( iSerialDevice serialDevice, int maxUnits, int maxBcuTemperature )
        {
            // Must run before the unit loop, which adds views to paUnits; paUnits is created by
            // this call and is null before it.
            InitializeComponent(  );
            // Local only: the configuration is used to build the simulators and is not stored on
            // the form.
            Configuration config = new Configuration(  );

            // Create simulators

            // Create men units
            config.Groups.Add(new GroupCfg { Name = "Herendouches" });
            // These group entries are not read again below. Units are linked by comparing their
            // Group strings directly, so a shower's Group must match its BCU's Group exactly, case
            // included.
            config.Groups.Add(new GroupCfg { Name = "Damesdouches" });
            config.Groups.Add(new GroupCfg {Name = "Docenten"});

            // First configured unit, so any positive maxUnits creates this BCU. Only the BCU
            // entries set ConsumptionPulsesPerLitre; the shower entries leave it unset.
            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.BCU )
            {
                SerialNumber = new byte[]{12, 34, 65, 100},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "3",
                LanAddress = 7,
                Group = "Herendouches",
                ConsumptionPulsesPerLitre = 100
            } );

            // Each group's showers follow its BCU in configuration order, and that order decides
            // which units survive the maxUnits cap.
            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[] {12, 34, 65, 35},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "3",
                LanAddress = 12,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 36},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "4",
                LanAddress = 6,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 38},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "6",
                LanAddress = 11,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 39},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "7",
                LanAddress = 16,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 40},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "8",
                LanAddress = 17,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 41},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "9",
                LanAddress = 18,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 42},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "10",
                LanAddress = 65,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 98},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "11",
                LanAddress = 26,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 99},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "12",
                LanAddress = 27,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 35},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "13",
                LanAddress = 21,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 36},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "14",
                LanAddress = 22,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 37},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "15",
                LanAddress = 23,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 38},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "16",
                LanAddress = 24,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 39},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "17",
                LanAddress = 25,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 40},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "18",
                LanAddress = 37,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 41},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "19",
                LanAddress = 38,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 42},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "20",
                LanAddress = 35,
                Group = "Herendouches"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 98},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "21",
                LanAddress = 36,
                Group = "Herendouches"
            } );

            // Last Herendouches shower. This group's BCU and its 19 showers fill the first 20
            // configuration positions, so maxUnits = 20 creates only Herendouches simulators.
            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 34, 65, 99},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "22",
                LanAddress = 47,
                Group = "Herendouches"
            } );

            // Create women units
            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.BCU )
            {
                SerialNumber = new byte[]{12, 33, 65, 220},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "1",
                LanAddress = 5,
                Group = "Damesdouches",
                ConsumptionPulsesPerLitre = 100
            } );

            // The Damesdouches showers use a 30 second SplashTime, while the Herendouches showers
            // use 10 seconds.
            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 33, 65, 20},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.01",
                LanAddress = 101,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 32, 65, 21},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.02",
                LanAddress = 103,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 31, 65, 22},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.03",
                LanAddress = 112,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 23},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.04",
                LanAddress = 106,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 24},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.05",
                LanAddress = 109,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 24, 65, 25},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.06",
                LanAddress = 111,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 38, 65, 26},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.07",
                LanAddress = 116,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 35, 65, 27},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.08",
                LanAddress = 117,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 44, 65, 34},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.09",
                LanAddress = 118,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 34},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.10",
                LanAddress = 125,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 14, 65, 34},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G1.11",
                LanAddress = 126,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 40, 65, 34},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.01",
                LanAddress = 127,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 31, 65, 22},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.02",
                LanAddress = 212,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 34, 65, 23},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.03",
                LanAddress = 206,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 34, 65, 24},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.04",
                LanAddress = 209,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 24, 65, 25},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.05",
                LanAddress = 211,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 38, 65, 26},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.06",
                LanAddress = 216,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 35, 65, 27},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.07",
                LanAddress = 217,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 44, 65, 34},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.08",
                LanAddress = 218,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 34, 65, 34},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.09",
                LanAddress = 225,
                Group = "Damesdouches",
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 14, 65, 34},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.10",
                LanAddress = 226,
                Group = "Damesdouches",
            } );

            // Last Damesdouches shower, at position 43. The Docenten BCU is the 44th unit, so
            // maxUnits must be at least 44 before any Docenten unit is created.
            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{15, 40, 65, 34},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "G2.11",
                LanAddress = 227,
                Group = "Damesdouches",
            } );

            // Create teacher units
            config.Units.Add( new UnitCfg(UnitCfg.eUnitTypes.BCU )
            {
                SerialNumber = new byte[]{12, 33, 65, 120},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "2",
                LanAddress = 131,
                Group = "Docenten",
                ConsumptionPulsesPerLitre = 100
            } );

            // The Docenten showers mix 10 and 30 second SplashTime values, and several share a
            // Name. Nothing in this form reads Name, so the repeats do not affect creation or
            // linking.
            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 37},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "5",
                LanAddress = 9,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 34},
                SplashTime = new TimeSpan( 0, 0, 10 ),
                Name = "2",
                LanAddress = 3,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 32, 65, 121},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "2",
                LanAddress = 132,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 31, 65, 122},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "3",
                LanAddress = 133,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 123},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "4",
                LanAddress = 134,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 124},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "5",
                LanAddress = 135,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 24, 65, 125},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "6",
                LanAddress = 136,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 38, 65, 126},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "7",
                LanAddress = 137,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 35, 65, 127},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "8",
                LanAddress = 138,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 44, 65, 137},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "9",
                LanAddress = 139,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 34, 65, 136},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "10",
                LanAddress = 140,
                Group = "Docenten"
            } );

            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{12, 14, 65, 134},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "1",
                LanAddress = 141,
                Group = "Docenten"
            } );

            // Last of the 57 configured units; a maxUnits of 57 or more creates a simulator for
            // every one of them.
            config.Units.Add( new UnitCfg( UnitCfg.eUnitTypes.Shower )
            {
                SerialNumber = new byte[]{13, 40, 65, 135},
                SplashTime = new TimeSpan( 0, 0, 30 ),
                Name = "2",
                LanAddress = 142,
                Group = "Docenten"
            } );

            // List for women and men units
            List<UnitSimulator> menUnits = new List<UnitSimulator>();
            // Every non-BCU simulator from all three groups is added here, whatever the list name
            // says; menUnits likewise collects the BCU simulators of all three groups.
            List<UnitSimulator> ladiesUnits = new List<UnitSimulator>();

            // Counts units in configuration order. The loop keeps going after the cap, so once
            // count passes maxUnits every later unit is skipped. A maxUnits of zero or less
            // creates nothing.
            int count = 0;
            // Create and add men and women units to form
            foreach ( UnitCfg cfgUnit in config.Units )
            {
                // We will not create more closures than we can display with the current maximum
                if ( ++count <= maxUnits )
                {
                    // Both branches create the simulator and its view the same way. The only
                    // difference is which list receives the simulator, and that decides its role
                    // in the linking step below.
                    switch ( cfgUnit.UnitType )
                    {
                        case UnitCfg.eUnitTypes.BCU:
                            {
                                UnitSimulator simulator = UnitSimulator.CreateUnitSimulatorFromConfig( cfgUnit, serialDevice, maxBcuTemperature );
                                // The view wraps this simulator. Adding it to paUnits is what lets
                                // the timer and CloseSimulators reach it later.
                                ucUnit uiSimulator = new ucUnit( simulator );
                                // Add units to form
                                paUnits.Controls.Add( uiSimulator );

                                // Recorded as a BCU, so the linking loop below can attach showers
                                // to it.
                                menUnits.Add( simulator );
                            }
                            break;
                        default:
                            {
                                UnitSimulator simulator = UnitSimulator.CreateUnitSimulatorFromConfig( cfgUnit, serialDevice, maxBcuTemperature );
                                ucUnit uiSimulator = new ucUnit( simulator );
                                // Add units to form
                                paUnits.Controls.Add( uiSimulator );

                                // Recorded as a unit to attach to a BCU. Each group's BCU comes
                                // before its showers in the configuration, so any shower that
                                // passes the cap also has its BCU created.
                                ladiesUnits.Add( simulator );
                            }
                            break;
                    }
                }
            }

            // Add units to BCU's
            foreach (UnitSimulator menUnit in menUnits)
            {
                // Each BCU is checked against every non-BCU simulator, so a shower is attached to
                // every BCU that shares its group. With one BCU per group here, each shower gets
                // exactly one.
                foreach ( UnitSimulator ladyUnit in ladiesUnits)
                {
                    // Units with an empty Group never link. For example, BCU '1' in Damesdouches
                    // takes the 22 Damesdouches showers and none of the others. The cast expects
                    // the factory to return a BcuSimulator for a BCU config; any other type throws
                    // InvalidCastException here.
                    if (menUnit.Unit.Group != "" && menUnit.Unit.Group == ladyUnit.Unit.Group)
                    {
                        ((BcuSimulator)menUnit).AddUnit( ladyUnit );
                    }
                }
            }

            // Start the simulator
            simulator = new Simulator();
        }

        /// <summary>
        /// Cancelling turns every close request on this form into a hide. The views, timer and
        /// simulators survive and the form can be shown again, so shutdown has to go through
        /// CloseSimulators and disposal.
        /// </summary>
        private void frmSimulationOverview_FormClosing( object sender, FormClosingEventArgs e )
        {
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Runs on the UI thread once a second, because timer1 is enabled with a 1000 ms interval
        /// in InitializeComponent. While the form is hidden it keeps ticking but skips the refresh.
        /// </summary>
        private void timer1_Tick( object sender, EventArgs e )
        {
            if ( Visible )
            {
                // Only ucUnit children are refreshed; the as-cast and null check skip any other
                // control in the panel.
                foreach ( Control control in paUnits.Controls )
                {
                    ucUnit unit = control as ucUnit;

                    if ( unit != null )
                        unit.UpdateData();
                }
            }
        }

        /// <summary>
        /// Same effect as the window's close box: it hides the form without ending the simulation.
        /// </summary>
        private void btnHide_Click( object sender, EventArgs e )
        {
            Hide();
        }

        /// <summary>
        /// Created after all unit simulators are built and linked; CloseSimulators calls Stop on
        /// it.
        /// </summary>
        private Simulator simulator;

        /// <summary>
        /// Disposing components also disposes timer1, which was created in that container, so the
        /// refreshes stop. The unit simulators and the Simulator are not stopped here, only in
        /// CloseSimulators.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Lays out the form: a FlowLayoutPanel with AutoScroll inside the 'Simulatie' group box
        /// places the unit views in rows and scrolls when they overflow its 738x450 area. The timer
        /// is created in components so Dispose releases it, and the icon is loaded from the form's
        /// resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( frmSimulationOverview ) );
            this.paUnits = new System.Windows.Forms.FlowLayoutPanel();
            this.timer1 = new System.Windows.Forms.Timer( this.components );
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnHide = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // paUnits
            // 
            this.paUnits.AutoScroll = true;
            this.paUnits.Location = new System.Drawing.Point( 19, 24 );
            this.paUnits.Name = "paUnits";
            this.paUnits.Size = new System.Drawing.Size( 738, 450 );
            this.paUnits.TabIndex = 0;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler( this.timer1_Tick );
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add( this.paUnits );
            this.groupBox1.Location = new System.Drawing.Point( 12, 12 );
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size( 774, 491 );
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Simulatie";
            // 
            // btnHide
            // 
            this.btnHide.Location = new System.Drawing.Point( 704, 511 );
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new System.Drawing.Size( 82, 23 );
            this.btnHide.TabIndex = 2;
            this.btnHide.Text = "Sluiten";
            this.btnHide.UseVisualStyleBackColor = true;
            this.btnHide.Click += new System.EventHandler( this.btnHide_Click );
            // 
            // frmSimulationOverview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 798, 544 );
            this.Controls.Add( this.btnHide );
            this.Controls.Add( this.groupBox1 );
            this.Icon = ((System.Drawing.Icon)(resources.GetObject( "$this.Icon" )));
            this.Name = "frmSimulationOverview";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Simulatie";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.frmSimulationOverview_FormClosing );
            this.groupBox1.ResumeLayout( false );
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Closes every unit view in the panel first, then stops the Simulator. The form's own
        /// close path never calls this, so whoever owns the form must call it to end the
        /// simulation.
        /// </summary>
        public void CloseSimulators()
        {
            foreach ( Control control in paUnits.Controls )
            {
                // Controls that are not ucUnit views come back null from the cast and are skipped.
                ucUnit unit = control as ucUnit;

                if ( unit != null )
                    unit.Close();
            }
            // The constructor always assigns simulator, so it is set by the time this runs.
            simulator.Stop();
        }

        /// <summary>
        /// Container that holds timer1; Dispose disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Parent of every ucUnit view. The timer and CloseSimulators reach the units only by
        /// walking its Controls.
        /// </summary>
        private FlowLayoutPanel paUnits;
        private Timer timer1;
        private GroupBox groupBox1;
        private Button btnHide;
    }
}
