using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmelor.DoucheSysteem.Domain.Units;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common;
using LANRIVEX;

namespace Ixmelor.DoucheSysteem.Management.Gui.Service
{
    public partial class ucUnit : UserControl, iLanguageSwitchable, iCleanupable
    {
        #region Event stuff
        /// <summary>
        /// Occurs when [click].
        /// </summary>
        public event EventHandler Click;
        #endregion

        #region Enum definitions
        /// <summary>
        /// These values are used as indexes into the unit's image list, so their order must match
        /// the order of images in every list: activeOff is 0, ActiveOn 1, ErrorOff 2, ErrorOn 3,
        /// NotInRunModeOff 4 and NotInRunModeOn 5. Inserting or reordering a value shifts every
        /// tile image.
        /// </summary>
        private enum eImageTypes
        {
            activeOff,
            ActiveOn,
            ErrorOff,
            ErrorOn,
            NotInRunModeOff,
            NotInRunModeOn,
        }
        #endregion

        #region Fields (2)

        /// <summary>
        /// Assigned once in the constructor. Every member reads it without a null check, so a unit
        /// must always be supplied.
        /// </summary>
        private Unit unit;

        #endregion Fields

        #region Properties (3)

        /// <summary>
        /// Gets the active image list.
        /// </summary>
        /// <value>The active image list.</value>
        private ImageList ActiveImageList
        {
            get
            {
                // Each unit type maps to a shared image list on MainForm.Instance, so that form
                // must exist before any tile is built. None and any unlisted type give null, and
                // RefreshUnitToGui then sets only the title.
                switch (unit.UnitType)
                {
                    case UnitCfg.eUnitTypes.NotSet:
                        return null;

                    case UnitCfg.eUnitTypes.Toilet:
                        return MainForm.Instance.ilToilet;

                    case UnitCfg.eUnitTypes.Handbasin:
                        return MainForm.Instance.ilHandbasin;

                    case UnitCfg.eUnitTypes.Sluice:
                        return MainForm.Instance.ilSluice;

                    case UnitCfg.eUnitTypes.Shower:
                        return MainForm.Instance.ilShower;

                    case UnitCfg.eUnitTypes.Urinoir:
                        return MainForm.Instance.ilUrinal;

                    case UnitCfg.eUnitTypes.BCU:
                        return MainForm.Instance.ilBCU;

                    case UnitCfg.eUnitTypes.TCU:
                        return MainForm.Instance.ilTCU;

                    case UnitCfg.eUnitTypes.FCU:
                        return MainForm.Instance.ilFCU;

                    default:
                        return null;                    
                }
            }
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public Unit Unit
        {
            get
            {
                return unit;
            }
        }

        #endregion Properties  

        #region Construction and cleanup     

        /// <summary>
        /// Initializes a new instance of the <see cref="ucUnit"/> class.
        /// </summary>
        /// <param name="unit">The unit.</param>
        public ucUnit(Unit unit)
        {
            // This must run first, because SetLanguage and RefreshUnitToGui write to controls
            // created here.
            InitializeComponent();

            SetLanguage();

            // Set before RefreshUnitToGui, which reads it.
            this.unit = unit;

            RefreshUnitToGui();

            // Calibration, input enabling and their separator are shown only to installers. The
            // check runs once, so a later change of user level does not update an open tile.
            tsmiSeperator.Visible = tsmiSetTempOffset.Visible = tsmiEnableInput.Visible = MainForm.Instance.UserCredentials.UserLevel == eUserLevels.MaintenanceEngineer;
        }

        #endregion

        #region Public methods (2)

        /// <summary>
        /// Refreshes the unit to GUI.
        /// </summary>
        public void RefreshUnitToGui()
        {
            // The title is set before the image-list check, so units without images still show
            // their name.
            laTitle.Text = unit.FriendlyName;

            UnitState aState = unit.CurrentState;

            if (ActiveImageList == null)
            {
                return;
            }

            // unknown state
            if (aState == null)
            {
                // With no known state the error image is shown and no state-based image is chosen.
                tbTemp.Image = ActiveImageList.Images[(int)eImageTypes.ErrorOff];
                return;
            }

            // Only these types show a temperature. Toilets, urinals and FCUs show an image only.
            // N1 uses the current culture, so 37.46 shows as "37.5°", or "37,5°" under Dutch
            // settings.
            if (unit.UnitType == UnitCfg.eUnitTypes.Shower ||
                unit.UnitType == UnitCfg.eUnitTypes.BCU ||
                unit.UnitType == UnitCfg.eUnitTypes.TCU || 
                unit.UnitType == UnitCfg.eUnitTypes.Handbasin ||
                unit.UnitType == UnitCfg.eUnitTypes.Sluice)
            {
                tbTemp.Text = aState.Temperature.ToString("N1") + "°";
            }

            // Normal state
            if (aState.RunMode)
            {
                // In run mode, either valve being open counts as active.
                if (aState.ValveOpen || aState.ThreeWayValveOpen)
                {
                    tbTemp.Image = ActiveImageList.Images[(int)eImageTypes.ActiveOn];
                }
                else
                {
                    tbTemp.Image = ActiveImageList.Images[(int)eImageTypes.activeOff];
                }
            }
            else // Not in runmode
            {
                // Outside run mode only ValveOpen decides the image. ThreeWayValveOpen has no
                // effect here.
                if (aState.ValveOpen)
                {
                    tbTemp.Image = ActiveImageList.Images[(int)eImageTypes.NotInRunModeOn];
                }
                else
                {
                    tbTemp.Image = ActiveImageList.Images[(int)eImageTypes.NotInRunModeOff];
                }
            }
        }
        #endregion

        #region Private methods (10)

        /// <summary>
        /// Starts the running mode unit.
        /// </summary>
        private void StartRunningModeUnit()
        {
            // Errors from the unit are reported through ExceptionHandler so that a failed command
            // does not escape the menu click.
            try
            {
                unit.StartRunningMode();
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }       

        /// <summary>
        /// Stops the running mode unit.
        /// </summary>
        private void StopRunningModeUnit()
        {
            try
            {
                unit.StopRunningMode(false);
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        /// <summary>
        /// Starts the shower.
        /// </summary>
        private void StartSplashing()
        {
            try
            {
                unit.StartSplashing(0); // Use normal pulse
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        /// <summary>
        /// Starts the shower with pulse.
        /// </summary>
        private void StartSplashingWithPulse()
        {
            try
            {
                unit.StartSplashing(0, 2, false); // Use different pulse
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        /// <summary>
        /// Stops the shower.
        /// </summary>
        private void StopSplashing()
        {
            try
            {
                unit.StopSplashing(false);
            }
            catch (Exception exc)
            {
                ExceptionHandler.HandleException(exc);
            }
        }

        /// <summary>
        /// Sets the cursor hand.
        /// </summary>
        private void SetCursorHand()
        {
            // Hover cursor for the tile, its title and its temperature label. All three share the
            // enter and leave handlers.
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Sets the cursor default.
        /// </summary>
        private void SetCursorDefault()
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Handles the click event
        /// </summary>
        private void HandleClick()
        {
            // Only clicks on the temperature label reach this method. Clicks on the title go to an
            // empty handler.
            if (Click != null)
            {
                Click(this, new EventArgs());
            }
        }

        #endregion
        #region UI event handlers

        /// <summary>
        /// Handles the Click event of the tsmiStartRunningUnit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tsmiStartRunningUnit_Click(object sender, EventArgs e)
        {
            StartRunningModeUnit();
        }

        /// <summary>
        /// Handles the Click event of the tsmiStopRunningUnit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tsmiStopRunningUnit_Click(object sender, EventArgs e)
        {
            StopRunningModeUnit();
        }

        /// <summary>
        /// Handles the Click event of the tsmiStartShower control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tsmiStartShower_Click(object sender, EventArgs e)
        {
            StartSplashing();
        }

        /// <summary>
        /// Handles the Click event of the tsmiStopShower control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tsmiStopShower_Click(object sender, EventArgs e)
        {
            StopSplashing();
        }

        /// <summary>
        /// Handles the Click event of the tsmiStartDoucheWithPulse control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tsmiStartDoucheWithPulse_Click(object sender, EventArgs e)
        {
            StartSplashingWithPulse();
        }

        /// <summary>
        /// Handles the MouseLeave event of the tbTemp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tbTemp_MouseLeave(object sender, EventArgs e)
        {
            SetCursorDefault();
        }

        /// <summary>
        /// Handles the MouseEnter event of the tbTemp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tbTemp_MouseEnter(object sender, EventArgs e)
        {
            SetCursorHand();
        }

        /// <summary>
        /// Handles the Click event of the tsmiSetTempOffset control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tsmiSetTempOffset_Click(object sender, EventArgs e)
        {
            // The dialog is modal and the tile is not refreshed after it closes.
            frmSetTempOffset frm = new frmSetTempOffset(unit);
            frm.ShowDialog();
        }

        /// <summary>
        /// Handles the Click event of the tsmiEnableInput control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tsmiEnableInput_Click(object sender, EventArgs e)
        {
            frmEnableInput frm = new frmEnableInput(unit);
            frm.ShowDialog();
        }

        /// <summary>
        /// Handles the Click event of the tbTemp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void tbTemp_Click(object sender, EventArgs e)
        {
            HandleClick();
        }

        /// <summary>
        /// Handles the Click event of the ucUnit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ucUnit_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Handles the Click event of the laTitle control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void laTitle_Click(object sender, EventArgs e)
        {

        }
        #endregion
        #region iLanguageSwitchable Members

        /// <summary>
        /// Sets the language.
        /// </summary>
        public void SetLanguage()
        {
            // The installer-only items keep their designer text. A new menu item needs a line here
            // to follow a language switch.
            tsmiStartRunningUnit.Text = LH.Get(ePhs.StartRunningModeUnit);
            tsmiStartSplash.Text = LH.Get(ePhs.StartSplashing);
            tsmiStopRunningUnit.Text = LH.Get(ePhs.StopRunningModeUnit);
            tsmiStopSplash.Text = LH.Get(ePhs.StopSplashing);
            tsmiStartSplashWithPulse.Text = LH.Get(ePhs.StartSplashingWithPulse);
        }

        #endregion

        #region iCleanupable Members (1)
        /// <summary>
        /// Cleans this instance.
        /// </summary>
        public void Cleanup()
        {
            // A new delegate to the same method on the same instance compares equal to the one
            // added in InitializeComponent, so these removals detach the designer's handlers.
            Click -= new EventHandler(ucUnit_Click);
            tbTemp.Click -= new EventHandler(tbTemp_Click);
            tbTemp.MouseEnter -= new EventHandler(tbTemp_MouseEnter);
            tbTemp.MouseLeave -= new EventHandler(tbTemp_MouseLeave);
            laTitle.Click -= new EventHandler(laTitle_Click);

            tsmiEnableInput.Click -= new EventHandler(tsmiEnableInput_Click);
            tsmiSetTempOffset.Click -= new EventHandler(tsmiSetTempOffset_Click);
            tsmiStartRunningUnit.Click -= new EventHandler(tsmiStartRunningUnit_Click);
            tsmiStopRunningUnit.Click -= new EventHandler(tsmiStopRunningUnit_Click);
            tsmiStopSplash.Click -= new EventHandler(tsmiStopShower_Click);
            tsmiStartSplash.Click -= new EventHandler(tsmiStartShower_Click);
        }

        #endregion
    }
}
